/*
 * JSON shapes for the current online state call: OnlineClient posts CurrentState to
 * api/CurrentOnlineState/{id} and reads CurrentStateResponse back.
 */
namespace BraraVia.Announcer.Models
{
    public class LicenseType
    {
        public int Id { get; set; }
        public int ProductState { get; set; }
        public string Description { get; set; }
    }

    public class CurrentState
    {
        /// <summary>
        /// These are public fields, not properties, and the JSON formatter writes them all the
        /// same.
        /// </summary>
        public int BraraViaId;
        public string Key;
        public bool isOnline;
    }
    
    public class CurrentStateResponse
    {
        public bool Succeeded { get; set; }
        public string ReasonPhrase { get; set; }

        public int ReasonCode { get; set; }

        public int SecondsToUpdate { get; set; }
    
    }

}
