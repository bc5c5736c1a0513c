/*
 * Reply shape of api/ApiState; ApiStateInfo exposes Version and CurrentBraraViaVersion from it, or
 * 0 when it is absent.
 */
namespace BraraVia.Announcer.Models
{
    public class ApiState
    {
        public ApiState()
        {
        }
        public int Version { get; set; }
        public int CurrentBraraViaVersion { get; set; }
        public string preferredURL { get; set; }
        public string BraraViaDownloadURL { get; set; }
    }
}
