using System;

namespace BraraVia.Announcer.Models
{
    public class RegisterMessage
    {
        public int BraraViaId { get; set; }  // licenseID

        public string Key { get; set; } // braraviaId / key works as lookup for a license

        public LicenseBenefits LicenseBenefit { get; set; }
        
        public string email { get; set; }

        public int Version { get; set; }
    }

    public class RefreshMessage
    {
        public int BraraViaId { get; set; }  // licenseID

        public string Key { get; set; } // braraviaId / key works as lookup for a license

        
        public string email { get; set; }

        public int Version { get; set; }
    }

    public class RegisterResponse
    {
        public bool Succeeded { get; set; }

        public string ReasonPhrase { get; set; }

        public int ReasonCode { get; set; }

        
        public LicenseBenefits License { get; set; }
    }
}
