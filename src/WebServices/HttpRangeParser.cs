using System;

namespace BraraVia.WebServices
{
    class HttpRangeParser
    {
        private string sRangesSpecifier;
        private Range[] _RangeSet; 

        public Range [] RangeSet
        {
            get { return (_RangeSet); }
            set { _RangeSet = value; }
        }

        public HttpRangeParser(string RangeString)
        {
            _RangeSet = null;
            sRangesSpecifier = RangeString;
            ParseRangeString();
        }

        void ParseRangeString()
        {
            try
            {
                //just in case an exception happens
                string[] split = sRangesSpecifier.Split(new char[]{'='});

                //String "Bytes" should always be followed by a "=" 
                if (split.Length != 2)
                {
                    _RangeSet = null;
                    return;
                }

                string key = split[0];
                string val = split[1];                                                
                string[] ranges = val.Split(new char[]{','});
                Range [] ranges_byte = new Range[ranges.Length];
                int i = 0;

                foreach (string rang in ranges)
                {
                    string[] s = rang.Split(new char[]{'-'});

                    if (s.Length != 2)
                    {
                        _RangeSet = null;
                        return;
                    }

                    // form is -XX, means give us the last XX bytes of file
                    // in this case the header will look something like "Range: Bytes=-5000"
                    if (s[0] == "")
                    {
                        s[0] = "0";
                        s[1] = "-" + s[1];
                    }
 
                    // form is XX-, means give us all bytes after and including XX
                    // in this case the header will look something like "Range: Bytes=5000-"
                    if (s[1] == "")
                        s[1] = "0";

                   ranges_byte.SetValue(new Range(key, long.Parse(s[0]), long.Parse(s[1])), i++);
                }
                 _RangeSet = ranges_byte;
            }
            catch (Exception)
            {
                _RangeSet = null;
                return;
            }       
        }
    }

    public class Range
    {
        private long _LowValue;
        private long _HighValue;
        public long Low
        {
            get { return (_LowValue); }
            set { _LowValue = value; }
        }

        public long High
        {
            get { return (_HighValue); }
            set { _HighValue = value; }
        }
        public Range(string sKey, long uLow, long uHigh)
        {
            _LowValue = uLow;
            _HighValue = uHigh;
        }
    }
}
