/*
 * Serializable, int-backed session kinds numbered 1 to 4. They count up one by one rather than as
 * bit flags, so 3 equals 1 | 2 and values cannot be combined.
 */
using System;
using System.IO.Compression;
using System.Net.Cache;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using BraraVia.WebServices;
using System.Web;

namespace BraraVia.WebServices
{
    [global::System.Serializable]
    public enum WebSessionType : int
    {
        HttpPage = 0x1,
        HttpPushstream = 0x2,
        WebSocketChat = 0x3,
        WebSocketVideo = 0x4
    }
}
