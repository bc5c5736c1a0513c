// Stand-in for the vendor's native MP4 encoder (NsEncoder): it hands the frames to ffmpeg,
// which writes the MP4 file.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace NsEncoder
{
    public class StreamingEncoder
    {
        private const int Width = 320, Height = 240;
        private Process _ffmpeg;
        private Stream _input;
        // Frames can come from several timer callbacks at once, and (under Mono, whose
        // Timer.Dispose(WaitHandle) does not wait for them) after Finish: one frame at a time,
        // and none once the stream has ended.
        private readonly object _sync = new object();

        /// <summary>Starts writing an MP4 to fileName; 0 when the output can't be opened.</summary>
        public int Init(string fileName)
        {
            // The program's paths use backslashes; ffmpeg gets the path as this platform writes it.
            string path = fileName.Replace('\\', Path.DirectorySeparatorChar);
            try
            {
                File.Create(path).Dispose();
                ProcessStartInfo psi = new ProcessStartInfo("ffmpeg",
                    "-loglevel error -y -f rawvideo -pix_fmt bgr24 -s " + Width + "x" + Height +
                    " -r 25 -i - -c:v libx264 -preset ultrafast -pix_fmt yuv420p -f mp4 \"" + path + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                };
                _ffmpeg = Process.Start(psi);
                _input = _ffmpeg.StandardInput.BaseStream;
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>Passes one frame, scaled to 320x240 if it is not that size.</summary>
        public void EncodeFrame(Bitmap frame, ulong ticks)
        {
            lock (_sync)
            using (Bitmap sized = new Bitmap(Width, Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(sized))
                    g.DrawImage(frame, 0, 0, Width, Height);
                BitmapData data = sized.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                byte[] row = new byte[Width * 3];
                try
                {
                    for (int y = 0; y < Height && _input != null; y++)
                    {
                        System.Runtime.InteropServices.Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                        _input.Write(row, 0, row.Length);
                    }
                }
                finally
                {
                    sized.UnlockBits(data);
                }
            }
        }

        /// <summary>Ends the stream and waits until ffmpeg has written the file.</summary>
        public void Finish()
        {
            lock (_sync)
            {
                _input.Close();
                _input = null;
            }
            _ffmpeg.WaitForExit();
            _ffmpeg.Dispose();
        }
    }
}
