/*
 * JSON shapes for the online state exchange. OnlineClient fills OnlineState and posts it, then
 * reads OnlineStateResponse and decodes its SessionKey before returning it. LicenseBenefits also
 * travels in registration messages.
 */
using System.Collections.Generic;

namespace BraraVia.Announcer.Models
{
    //Report current online state
    public class OnlineState
    {
        public int BraraViaId { get; set; }  // key for the online state record
        
        public string Key { get; set; }

        public int Port {get;set;}

        public string internalNetworkIP;

        public string OfflineURL { get; set; }

        public bool Publish { get; set; }

        public string HomePageUrl { get; set; }

        public bool refer;

        public LicenseBenefits License { get; set; }

        public List<CameraDescriptor> Cameras { get; set; }
     
    }

    public class LicenseBenefits
    {
        /// <summary>
        /// The ushort fields limit each code or count to 0..65535. OnlineClient copies ProductCode,
        /// StateCode, Streams and Id into this type from the parsed license number.
        /// </summary>
        public ushort ProductCode { get; set; }
        public ushort StateCode { get; set; }
        public ushort Streams { get; set; }
        public ushort Cams { get; set; }
        public ulong Id { get; set; }
    }

    public class OnlineStateResponse
    {
        public bool Succeeded { get; set; }

        public string ReasonPhrase { get; set; }

        public int ReasonCode { get; set; }

        public LicenseBenefits NewLicenseInfo { get; set; }

        /// <summary>
        /// Message is a public field, so it is still bound from JSON like the properties.
        /// </summary>
        public string Message;

        public string SessionKey { get; set; }
    }

    public class CameraDescriptor
    {
        public int CamNumber { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
    }
    
}
