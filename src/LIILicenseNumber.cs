/*
 * Parses and formats a 16-character license string of the form dddd-dX dd-dddddd, written without
 * the space, into a product code, a state digit, a stream count and a six-digit id. Validity is
 * decided once, in the constructor.
 */
using System;

class LIILicenseNumber
{
    ushort mProductCode;
    ushort mSnState;
    ushort mStreams;
    ulong mSnIdNumber; //really only 6-digits on this one, but parse as a uint

    string sLicenseNumber;
    bool mbIsValid;

    /// <summary>
    /// A null string throws here, because the parser reads its length before its try block.
    /// </summary>
    public LIILicenseNumber(string sLicenseNumber)
    {
        this.sLicenseNumber = sLicenseNumber;
        mbIsValid = this.ParseLicenseNumber(sLicenseNumber);

    }

    public bool IsValid
    {
        get { return mbIsValid; }
    }

    public ushort ProductCode
    {
        get { return this.mProductCode; }
        set { this.mProductCode = value; }
    }
    public ushort StateCode
    {
        get { return this.mSnState; }
        set { this.mSnState = value; }
    }

    /// <summary>
    /// The state digit gives the label: for example, 3 gives "Expires soon", and any value outside
    /// 1 to 4 gives "Unknown".
    /// </summary>
    public string Type
    {
        get
        {
            switch ( this.StateCode )
            {
                case 1 : return "Demo";
                case 2 : return "Full";
                case 3 : return "Expires soon";
                case 4 : return "Expired";
                default : return "Unknown";
            }

        }
    }
    public ushort Streams
    {
        get { return this.mStreams; }
        set { this.mStreams = value; }
    }
    public ulong Id
    {
        get { return this.mSnIdNumber; }
        set { this.mSnIdNumber = value; }
    }

    /// <summary>
    /// Rebuilds the string with a literal 0 in the position the parser skips. Product 12, state 3,
    /// streams 5 and id 123456 give "0012-3005-123456".
    /// </summary>
    public override string ToString()
    {
        string s = string.Format("{0:d4}-{1:d1}0{2:d2}-{3:d6}",this.mProductCode,this.mSnState,this.mStreams,this.mSnIdNumber);
        return s;
    }

    /// <summary>
    /// Reads positions 0-3 as the product, 5 as the state, 7-8 as the streams and 10-15 as the id,
    /// with position 6 ignored. Any non-numeric part returns false, but fields parsed before the
    /// failure keep their new values.
    /// </summary>
    bool ParseLicenseNumber(string sln)
    {
        int ilen = sln.Length;
        if (ilen != 16)
            return false;

        //find dash at 4 and 9
        if (sln[4] != '-' || sln[9] != '-')
            return false;

        try
        {
            string s = sln.Substring(0, 4);
            this.mProductCode = ushort.Parse(s);
            s = sln.Substring(5, 1);
            this.mSnState = ushort.Parse(s);
            s = sln.Substring(7,2);
            this.mStreams = ushort.Parse(s);
            s = sln.Substring(10, 6);
            this.mSnIdNumber = uint.Parse(s);

        }
        catch 
        {
            return false; 
        }
        
        
        return true;
    }
}
