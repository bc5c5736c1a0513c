/*
 * Stands in for a capture device: a control that shows a solid blue 320×240 image scaled to its
 * client area, with a fixed name, ID and capture result. The constructor builds the settings
 * record, fills the bitmap and draws it. OnPaint redraws the same bitmap, and CaptureImage hands
 * out copies of it.
 */
using System.Drawing;

namespace BraraVia
{
    public class DummyCamera : WDMCamControlBase
    {
        private Bitmap _tBitMap = new Bitmap(320, 240);

        public DummyCamera ()
        {
            CamConfigRecord = new CameraSettings();
            CamConfigRecord.CamNumber = (ushort)(CameraNumber - 1);
            CamConfigRecord.FriendlyName = "Fake camera";
            InitDummyBitMap ();
            DrawBitMapOnOurControlSurface ();
        }

        public override string FriendlyName
        {
            get { return "Undefined Camera"; }
        }

        public override string UniqueID
        {
            get { return "1111-1111-1111-1111"; }
        }

        public override bool isNetsnapIPCam
        {
            get { return false; }
        }
        private void DrawBitMapOnOurControlSurface ()
        {
            // Draws straight onto the control surface, stretching the bitmap to the current client
            // size.
            using (var gr = CreateGraphics ())
                gr.DrawImage (_tBitMap , 0 , 0 ,ClientSize.Width, ClientSize.Height);
        }

        private void InitDummyBitMap ()
        {
            // Fills every pixel one at a time, 320 × 240 = 76,800 SetPixel calls, done once at
            // construction.
            for (int i = 0 ; i < _tBitMap .Width ; i++) {
                for (int j = 0 ; j < _tBitMap .Height ; j++) {
                    _tBitMap .SetPixel (i , j ,Color .Blue );
                }
            }
        }

        protected override void OnPaint (System.Windows.Forms.PaintEventArgs e)
        {
            DrawBitMapOnOurControlSurface ();
        }
        /// <summary>
        /// Returns a copy of the blue bitmap on every call, with time 0; the caller owns and
        /// disposes it.
        /// </summary>
        public override Bitmap CaptureImage(out double ImageTime)
        {
            ImageTime = 0;
            return new Bitmap(_tBitMap);
        }

    }
}
