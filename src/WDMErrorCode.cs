/*
 * Integer result codes for camera operations, where zero means no error.
 */
namespace BraraVia
{
    public sealed class WDMErrorCode
    {
       public const int NoError = 0;
       public const int CamInitializeFailed = 1;
       public const int CamCaptureFilenameNull = 2;
       public const int RecorderExists = 3;
    }
}
