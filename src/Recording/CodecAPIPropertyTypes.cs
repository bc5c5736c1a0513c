/*
 * Named GUID keys for encoder settings: mean, maximum and minimum bit rate, and rate control mode.
 * They are gathered in one static class so callers can refer to them by name.
 */
using System;

namespace BraraVia.Recording
{
    public static class CodecAPIPropertyTypes
    {
        /// <summary>
        /// Null equals Guid.Empty, which gives a key distinct from each of the four defined keys
        /// below.
        /// </summary>
        public static readonly System.Guid Null = System.Guid.Empty;

        public static readonly System.Guid STATIC_CODECAPI_AVEncCommonMeanBitRate = new Guid(0xf7222374, 0x2144, 0x4815, 0xb5, 0x50, 0xa3, 0x7f, 0x8e, 0x12, 0xee, 0x52);
        public static readonly System.Guid STATIC_CODECAPI_AVEncCommonMaxBitRate = new Guid(0x9651eae4, 0x39b9, 0x4ebf, 0x85, 0xef, 0xd7, 0xf4, 0x44, 0xec, 0x74, 0x65);
        public static readonly System.Guid STATIC_CODECAPI_AVEncCommonMinBitRate = new System.Guid(0x101405b2, 0x2083, 0x4034, 0xa8, 0x6, 0xef, 0xbe, 0xdd, 0xd7, 0xc9, 0xff);
        public static readonly System.Guid STATIC_CODECAPI_AVEncCommonRateControlMode = new System.Guid(0x1c0608e9, 0x370c, 0x4710, 0x8a, 0x58, 0xcb, 0x61, 0x81, 0xc4, 0x24, 0x23);
    }
}
