using System;
namespace BraraVia
{
	class Utilities
	{
		public static String VersionNumberToString(int num)
		{
			int num0 = num/1000;
			int num1 = (num-num0*1000)/100;
			int num2 = (num-num0*1000-num1*100)/10;
			int num3 = num-num0*1000-num1*100-num2*10;
			return num0.ToString()+"."+num1.ToString()+"."+num2.ToString()+"."+num3.ToString();
		}
		
		public static int VersionNumberToInt(String sVerNumber)
		{
			string [] SubTokens = sVerNumber.Split('.');
			int nSubTokens = SubTokens.Length;
			//we expect no more than 4 ints separated by .; missing parts count as 0
			int Increment = 1000;
			int retVal = 0;
			if(nSubTokens > 4 )
				return 0;
			for(int i = 0; i < nSubTokens; i++)
			{
				// int.Parse throws on empty or non-numeric parts; a part above 9 spills into the
				// next digit, so "1.12" gives 2200.
				int val = int.Parse(SubTokens[i])*Increment;
				retVal+= val;
				Increment /= 10;
			}
			return retVal;
		}
	}
}
