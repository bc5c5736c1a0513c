/*
 * Finds the top-left point for drawing caption text on an image. The text is measured on a scratch
 * bitmap of the image's size, using a font rebuilt from the serializable record. Its box is then
 * placed in one of nine positions, 5 pixels in from the image edges.
 */
namespace BraraVia.Video
{
    using System.Drawing;
    using System.Drawing.Imaging;

    internal class Utility
    {
        public static Point GetOverlayPositionCoordinates(string sText, Rectangle ImageSize, CaptionPosition DesiredPosition, SerializableFontRec f)
        {
        
            Font font = new Font(f.FamilyName, f.EmSize, f.Style, f.Unit);
            Rectangle r;
            Bitmap rTestBitmap = new Bitmap(ImageSize.Width, ImageSize.Height);
            Graphics rGraphics = Graphics.FromImage(rTestBitmap);
            SizeF rSizeF = rGraphics.MeasureString(sText, font);
            rTestBitmap.Dispose();
            rGraphics.Dispose();
            font.Dispose();
            // The measured width and height are truncated to whole pixels before positioning.
            r = new Rectangle(0, 0, (int)rSizeF.Width, (int)rSizeF.Height);
            switch (DesiredPosition)
            {
                case CaptionPosition.TOP_LEFT: return new Point (5,5);
                // Each half is taken separately with integer division. For a 640x480 image and
                // 100x20 text this gives (5, 230), and BOTTOM_RIGHT gives (535, 455). Text larger
                // than the image yields negative coordinates.
                case CaptionPosition.CENTER_LEFT: return new Point(5, ImageSize.Height/2 - r.Height / 2); 
                case CaptionPosition.BOTTOM_LEFT: return new Point(5, ImageSize.Height - 5 - r.Height);
                case CaptionPosition.TOP_MIDDLE: return new Point(ImageSize.Width / 2 - r.Width / 2, 5);
                case CaptionPosition._CENTER_MIDDLE: return new Point(ImageSize.Width/2 - r.Width/2, ImageSize.Height/2 - r.Height/2);
                case CaptionPosition.BOTTOM_MIDDLE: return new Point(ImageSize.Width / 2 - r.Width / 2, ImageSize.Height - 5 - r.Height);
                case CaptionPosition.TOP_RIGHT: return new Point(ImageSize.Width - 5 - r.Width,5);
                case CaptionPosition.CENTER_RIGHT: return new Point(ImageSize.Width - 5 - r.Width, ImageSize.Height / 2 - r.Height / 2);
                case CaptionPosition.BOTTOM_RIGHT: return new Point(ImageSize.Width - 5 - r.Width, ImageSize.Height - 5 - r.Height);
            }
            return new Point(5, 5); //should not occur
        }
    }
}
