/*
 * Numeric error codes 0 to 10, with a parallel list of their texts indexed by code.
 */
using System.Collections.Generic;

namespace BraraVia.Announcer.Models
{
    class AnnouncerResponse
    {
        public const int NoError = 0;
        public const int ConnectFailed = 1;
        public const int UnknownSessionKey = 2;
        public const int ResponseParseError = 3;
        public const int SessionInitiationError = 4;
        public const int UnkownID = 5;
        public const int LicenseNotRegistered = 6;
        public const int StateRecordNotFound = 7;
        public const int IdRequestMistmatch = 8;
        public const int LicenseExpired = 9;
        public const int InvalidKey = 10;

        public static List<string> Descriptions = new List<string>(new string[] {
            "No Error","Connect Failed","Unknown Session","Response Parse Error",
            "Session Intiation failed","Unknown License","Not Registered",
            "No State Record","ID / Request mismatch","License Expired","Invalid Key" });

        public static string GetDescription(int code)
        {
            // Codes outside 0..InvalidKey get a generated text: 12 gives "<No Description for
            // error code:12>", while 9 gives "License Expired". A new code needs a matching
            // Descriptions entry in the same position and a new upper bound here.
            return ((code >= 0) && (code <= InvalidKey)) ? Descriptions[code] : "<No Description for error code:" + code.ToString() + ">";
        }

        public AnnouncerResponse()
        {
        }
    }

}
