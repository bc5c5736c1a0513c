using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BraraVia.Video
{
    /// <summary>
    /// A <see cref="Bitmap"/> which additionally holds the memory reference to the COM memory.
    /// The memory is freed as soon as the ComBitmap is disposed.
    /// </summary>
    public class ComBitmap : IDisposable
    {
        private IntPtr _bitmapData;
        private Bitmap _myBitmap;

        /// <summary>
        /// Gives access to the System.Drawing.Bitmap that is linked to the unmanaged bitmap data
        /// </summary>
        public Bitmap Bitmap {
            get { return _myBitmap; }
        }

        /// <summary>
        /// Creates a new instance of a <see cref="ComBitmap"/>.
        /// </summary>
        /// <param name="bitmapData"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="stride"></param>
        /// <param name="format"></param>
        internal ComBitmap(IntPtr bitmapData, int width, int height, int stride, PixelFormat format) {
            _bitmapData = bitmapData;
            _myBitmap = new Bitmap(width, height, stride, format, bitmapData);
            // Rotate180FlipX is the same as reversing the row order top to bottom.
            _myBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
        }

        /// <summary>
        /// Disposes the bitmap and frees the COM memory.
        /// </summary>
        public void Dispose() {
            // Clearing the pointer makes a second Dispose do nothing.
            if (_bitmapData != IntPtr.Zero) {
                _myBitmap.Dispose();
                Marshal.FreeCoTaskMem(_bitmapData);
                _bitmapData = IntPtr.Zero;
            }
        }
    }
   }
