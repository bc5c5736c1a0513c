/*
 * Captures camera frames on a timer and feeds them to a streaming encoder until a shutdown is
 * requested. InitEncoder must succeed first. Run then starts a thread-pool timer every 40 ms and
 * waits. When a shutdown is requested, Run disposes the timer, waits until all pending ticks are
 * done, and finishes the file.
 */
using System;
using System.Text;
using NsEncoder;
using System.Drawing;
using System.Threading;

namespace BraraVia.Encoder
{
    class EncoderThread
    {
        bool _ShutDownRequest;

        NsEncoder.StreamingEncoder _encoder;
        WDMCamControlBase _activeCam;
        Timer t;
        long FrameCount;
        long StreamingStartTime;
        int _FrameRate;
        bool _TimerIsDisposed;

        WaitHandle TimerWaitHandle;
        internal  void RequestShutDown()
        {
            this._ShutDownRequest = true;
        }

        /// <summary>
        /// Returns false if the encoder's Init reports 0, in which case the caller must not start
        /// Run.
        /// </summary>
        public bool InitEncoder(string outfilename, WDMCamControlBase cam)
        {
            _activeCam = cam;
            _encoder = new StreamingEncoder();
            if (_encoder.Init(outfilename) == 0)
                return false;
            this._FrameRate = 25; //25 fps - 1/25th of a second

            TimerWaitHandle = new AutoResetEvent(false);

            return true;
            
        }

        /// <summary>
        /// Scales every captured image to 320x240 regardless of its aspect ratio and disposes the
        /// original. Returns null when the camera gives no image.
        /// </summary>
        private  Bitmap GetCamImage(out double TimeOfImage)
        {
            //get image

            Bitmap bmp = _activeCam.CaptureImage(out TimeOfImage);

            if (bmp != null)
            {
                //resize it
                int wd = 320;
                int ht = 240;
                Bitmap bmpRet = new Bitmap(wd, ht);
                Graphics g = Graphics.FromImage(bmpRet);
                g.DrawImage(bmp, 0, 0, wd,ht);
                bmp.Dispose();
                g.Dispose();
                return bmpRet;
            }
            return null; //should spot null before attempting to save
        }

        /// <summary>
        /// Timer callbacks run on thread-pool threads and can overlap, so the encoder object
        /// doubles as a lock. The timestamp is counted in DateTime ticks of 100 ns since streaming
        /// began, so a frame one second in is stamped 10,000,000. The early return for a null frame
        /// still releases the lock through the finally block.
        /// </summary>
        private  void OnTimerWriteFrame(object stateInfo)
        {
            // A tick that comes while the previous frame is still being encoded is skipped.
            if (!Monitor.TryEnter(_encoder))
                return;
            try
            {
                //capture an image, rescale it as required, and pass it onto the encoder
                double TimeOfImage;
                Bitmap frame = GetCamImage(out TimeOfImage);
                if (frame == null)
                    return;
                long currentTime = DateTime.Now.Ticks;
                this._encoder.EncodeFrame(frame, (ulong)(currentTime - this.StreamingStartTime));
                frame.Dispose();
                this.FrameCount++;
            }
            finally
            {
                Monitor.Exit(_encoder);
            }
        }

        private void OnTimerDisposed()
        {
            this._TimerIsDisposed = true;
        }

      


        public  void Run()
        {
            _TimerIsDisposed = false;
            //start timer and stop timer
            this.StreamingStartTime = DateTime.Now.Ticks;
            this.FrameCount = 0;
            t = new Timer(this.OnTimerWriteFrame);
            // First tick after 200 ms, then every 1000 / 25 = 40 ms.
            this.t.Change(200, 1000 / this._FrameRate);

            do
            {
                System.Threading.Thread.Sleep(100);
            }
            while (!_ShutDownRequest );

            // Dispose with a wait handle signals once all queued callbacks have completed. Waiting
            // on it before Finish keeps any frame from reaching the encoder after the file is
            // closed.
            this.t.Dispose(this.TimerWaitHandle);
            this.TimerWaitHandle.WaitOne();
            //finished, so close the file and finish off
            this._encoder.Finish();
        }

     
    }
}
