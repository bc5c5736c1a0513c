/*
 * Static build values: the request version, a build date, and the lookup server URL from
 * application settings.
 */
using System;

namespace BraraVia
{
    public static class CompileInfo
    {
        public static int iVersion = 2009;
        public static DateTime CompileDate = new DateTime(2014, 8, 15);
        public static string LookupServerUrl = Properties.Settings.Default.LookupServerUrl;
    }
}
