/*
 * Streams one camera as a sequence of JPEG images over a WebSocket. Connect performs the
 * handshake, reads scale, compress and camera from the query string, starts a read loop that
 * ignores text, and starts a background job that captures, resizes, encodes and sends a frame
 * about every 200 ms. The job and StopSession share QuitRequest, which is guarded by a lock, and
 * the job also stops once the socket is no longer connected. When the stream limit is exceeded or
 * the camera number is out of range, a test pattern with a message is sent and the session closes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Threading.Tasks;
using BraraVia.Properties;

namespace BraraVia.WebServices
{
    class VideoServer : WebSocketRequestHandler
    {
        private class VideoOptions
        {
            private int _scale;
            private int _camera;
            private int _compress;


            public int scale { get => _scale; set => _scale = value; }
            public int compress { get => _compress; set => _compress = value; }
            public int camera { get => _camera; set => _camera = value; }
        }

        Task RequestHandlerTask;
        Task VideoTask;
        private List<WDMCamControlBase> _CamList;


        private object locker = new object();
        private bool _QuitRequest = false;
        private bool _StreamLimitExceeded;

        public VideoServer(HttpRequestContext Request, HttpResponseContext Response, List<WDMCamControlBase> CamList )
            : base(WebSessionType.WebSocketVideo,Request, Response)
        {
            _CamList = CamList;
        }


        /// <summary>
        /// Defaults are scale 100, camera index 0 and compress 33; values outside their ranges are
        /// ignored and keys match without regard to case. The camera number is one-based in the
        /// query and stored zero-based, so "camera=2" selects camlist[1], while "scale=5" leaves
        /// scale at 100.
        /// </summary>
        VideoOptions ParseParameters( HttpRequestContext Request)
        {
            VideoOptions p = new VideoOptions();
            p.scale = 100;
            p.camera = 0;
            p.compress = 33;
            foreach (string k in Request.QueryString)
            {
                string key = k.ToLower();
                try
                {
                    if (key == "scale")
                    {
                        int scale = Convert.ToInt32(Request.QueryString[k]);
                        if (scale >= 10 && scale <= 100) p.scale = scale;
                    }
                    else if (key == "compress")
                    {
                        int i = Convert.ToInt32(Request.QueryString[k]);
                        if (i >= 10 && i <= 100) p.compress = i;
                    }
                    else if (key == "camera")
                    {
                        int i = Convert.ToInt32(Request.QueryString[k]);
                        if (i >= 1 && i <= 10) p.camera = i - 1;
                    }
                }
                catch (Exception)
                {
                    // a value that is not a number is skipped; the other parameters still count
                    continue;
                }
            }
            return p;
        }

        /// <summary>
        /// Locked because the video job reads it on its own thread while StopSession and the job
        /// itself set it.
        /// </summary>
        internal bool QuitRequest
        {
            get
            {
                lock (locker)
                {
                    return _QuitRequest;
                }
            }
            set
            {
                lock (locker)
                {
                    _QuitRequest = value;
                }
            }
        }
        internal bool StreamLimitExceeded { get { return _StreamLimitExceeded; } }
        internal void Connect(HttpRequestContext Request, HttpResponseContext  Response)
        {
            if (Connect(WebSessionType.WebSocketVideo))
            {
                VideoOptions o = ParseParameters(Request);
                RequestHandlerTask = HandleRequests(OnMessage, null);
                // Ninety seconds between pings, instead of the default thirty.
                KeepAliveInterval = 90;
                _StreamLimitExceeded = StreamLimitReached;
                // The options are parsed here and captured by the job together with the session's
                // camera list.
                VideoTask = Task.Factory.StartNew(() => { VideoStreamerJob(this, _CamList, o); });
            }
        }

        internal void OnMessage(string text)
        {

        }

        /// <summary>
        /// When KeepAlive reports the end, waits for the read loop and then the video job; if the
        /// read loop was never started, neither is waited for.
        /// </summary>
        internal bool VideoIsActive()
        {
            bool Keep = KeepAlive();
            if (Keep == false)
            {
                if (RequestHandlerTask != null)
                {
                    RequestHandlerTask.Wait();
                    if (VideoTask != null) VideoTask.Wait();
                }
            }
            return Keep;
        }


        static Bitmap GetImage(WDMCamControlBase Cam, VideoOptions options)
        {
            double imageTime;
            Bitmap frame = Cam.CaptureImage(out imageTime);
            if (frame == null)
            {
                return null;
            }
            // Output size is 320x240 scaled by percent with integer division, so scale 50 gives
            // 160x120 and scale 33 gives 105x79.
            int targetwidth = 320;
            int targetheight = 240;
            if (options.scale != 100)
            {
                targetwidth = 320 * options.scale / 100;
                targetheight = 240 * options.scale / 100;
            }
            Bitmap bitmap = new Bitmap(targetwidth, targetheight);
            Graphics g = Graphics.FromImage(bitmap);
            g.DrawImage(frame, 0, 0, targetwidth, targetheight);
            // The captured frame is disposed here; the caller owns only the resized bitmap.
            frame.Dispose();
            g.Dispose();
            return bitmap;
        }

        private static void WriteTextToImage(Bitmap bm, String s)
        {
            Graphics g = Graphics.FromImage(bm);
            SolidBrush br = new SolidBrush(Color.White);
            PointF p = new PointF(0, 0);
            Font f= new System.Drawing.Font("Arial",12.0f,FontStyle.Bold);
            SizeF strSize = g.MeasureString(s, f, p, StringFormat.GenericDefault);
            // Centres the text by offsetting half its measured size from the image centre.
            p = new PointF(bm.Width / 2 - strSize.Width / 2, bm.Height / 2 - strSize.Height / 2);
            g.DrawString(s, f, br, p);

            br.Dispose();
            f.Dispose();
            g.Dispose();
        }

        private static void VideoStreamerJob(VideoServer vs , List<WDMCamControlBase> camlist, VideoOptions vo)
        {
            EncoderParameters encoderParameters = null;
            ImageCodecInfo Encoder=null;
            // The JPEG encoder's quality parameter is set from the compress option, 10 to 100.
            ImageCodecInfo [] codecs = ImageCodecInfo.GetImageEncoders();
            foreach(ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == ImageFormat.Jpeg.Guid)
                {
                    Encoder = codec;
                    System.Drawing.Imaging.Encoder myEncoder= System.Drawing.Imaging.Encoder.Quality;
                     encoderParameters = new EncoderParameters(1);
                    EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, vo.compress);
                     encoderParameters.Param[0] = myEncoderParameter;
                }
            }
            if (Encoder == null)  // this is bad because we can't send a jpeg without this.
                return;

            // Each pass sleeps 200 ms before sending, which caps the rate at about five frames a
            // second plus capture and encode time.
            while (!vs.QuitRequest && vs.Connected)
            {
                Thread.Sleep(200);
                {
                    Bitmap image;
                    if (vs.StreamLimitExceeded)
                    {
                        image = Properties.Resources.TestPattern320;
                        WriteTextToImage(image, "Stream limit reached");
                        SendImage(image, Encoder, encoderParameters, vs);
                        // Setting QuitRequest ends the loop at its next check, after the notice
                        // has been sent.
                        vs.QuitRequest = true;
                        vs.close();
                        Logger.Append(false, Logger.LogType.HHTP, "Stream limit reached.");
                    }
                    else
                    {
                        if (vo.camera >= camlist.Count )
                        {
                            image = Properties.Resources.TestPattern320;
                            WriteTextToImage(image, "Invalid Camera Number");
                            SendImage(image, Encoder, encoderParameters, vs);
                            // Cleared because SendImage has already disposed the pattern; the
                            // SendImage call below then returns at once on null.
                            image = null;
                            vs.QuitRequest = true;
                            vs.close();
                        }
                        else
                        {
                             // GetImage returns null when capture fails, and SendImage skips a
                             // null image, so that pass sends nothing.
                             image = GetImage(camlist[vo.camera], vo);
                        }


                        try
                        {
                            SendImage(image, Encoder, encoderParameters, vs);
                        }
                        catch (Exception)
                        { // this will happed if we fail to send the image above
                            // Any exception from encoding or sending ends the job; a failed socket
                            // write itself does not throw but clears Connected, which ends the
                            // loop at its next check.
                            break;
                        }
                    } 
                }
           }
        }

        private static void SendImage(Bitmap ImageToSend, ImageCodecInfo Encoder, EncoderParameters Parameters, VideoServer vs)
        {
            if (ImageToSend == null)  // this is bad because we can't send a jpeg without this.
                return;
            MemoryStream memoryStream = new MemoryStream();
            // Encodes to JPEG in memory and sends it as one binary frame; the bitmap is disposed
            // afterwards, so callers must not use it again.
            ImageToSend.Save(memoryStream, Encoder, Parameters);
            vs.SendBlob(memoryStream);
            ImageToSend.Dispose();
            memoryStream.Close();
        }
        public override void StopSession()
        {
            // QuitRequest is set and the video job awaited before close, so no frame is written
            // after the close frame; Quit then waits for the read loop.
            QuitRequest = true;
            if (VideoTask != null)
                VideoTask.Wait();
            close();
            Quit();
        }

        internal void Quit()
        {
            if (RequestHandlerTask != null)
                RequestHandlerTask.Wait();
            if (VideoTask != null)
                VideoTask.Wait();
        }
    }
}
