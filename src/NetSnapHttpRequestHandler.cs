/*
 * Answers one HTTP request for a webcam server. Depending on the URL path it serves static files
 * from a configured web folder, single JPEG snapshots, endless JPEG push streams, plain-text and
 * XML status replies, or pan/tilt/zoom (RCM) control guarded by a per-camera lock. ProcessRequest
 * drives the work in a fixed order: it reads the Range header, turns the query string into the
 * shared SessionOptions instance, picks the active camera, applies pan/tilt/zoom, then dispatches
 * on the path. The options, the active camera and the stay-alive flag are instance state written
 * early in that sequence and read by later steps, so the order of those calls matters.
 * ProcessRequest's boolean result tells the caller whether to keep the connection open.
 */
using BraraVia.WebServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BraraVia
{
    partial class NetSnapHttpRequestHandler : WebSession
    {

        /// <summary>
        /// Holds the client settings taken from the query string: image scale and JPEG quality in
        /// percent, pan/tilt/zoom targets, the zero-based camera index, the RCM session ID and a
        /// lock request code. In the lock code, 0 asks to release, 1 asks to lock and 2 asks for
        /// neither.
        /// </summary>
        private class SessionOptions
        {
            private int _scale; 
            private int _delay;
            private int _compress;
            private int _pan; 
            private int _tilt; 
            private int _zoom;
            private int _camera;
            private int _lockRequest;
            private int _SessionID;

            public int scale
            {
                get { return _scale; }
                set { _scale = value;	}
            }

            public int delay
            {
                    get { return _delay; }
                    set { _delay = value;}
            }

            public int compress
            {
                get { return _compress; }
                set { _compress = value;}
            }

            public int pan
            {
                get { return _pan; }
                set { _pan = value;}
            }

            public int tilt
            {
                get { return _tilt; }
                set { _tilt = value;}
            }
            
            public int zoom
            {
                get { return _zoom; }
                set { _zoom = value;}
            }

            public int camera
            {
                get { return _camera; }
                set { _camera = value; }
            }

            public int SessionID
            {
                get { return _SessionID; }
                set { _SessionID = value; }
            }

            public int lockRequest
            {
                get { return _lockRequest; }
                set {	_lockRequest = value;}
            }

            /// <summary>
            /// set the objects variables
            /// </summary>
            public SessionOptions(int iscale, int idelay, int icompress, int ipan, int itilt, int izoom, int icamera, int SessionID, int lockRequest)
            {
                _scale = iscale;
                _delay = idelay;
                _compress = icompress;
                _pan = ipan;
                _tilt = itilt;
                _zoom = izoom;
                _camera = icamera;
                _SessionID = SessionID;
                _lockRequest = lockRequest;
            }
        }


        /// <summary>
        /// Cleared by Send, or by a failed frame save, once the client can no longer be written to;
        /// ServerPushImage keeps streaming while it is true.
        /// </summary>
        private bool bContinueStreaming;
        private ListenerConfiguration _ServerOptions;
        private List<WDMCamControlBase> _CamList;


        /// <summary>
        /// Value returned by ProcessRequest. It starts as the request's keep-alive flag and is
        /// overwritten with false when the camera index is out of range, or with the result of the
        /// status and RCM handlers.
        /// </summary>
        private bool bStayAlive;
        /// <summary>
        /// Camera chosen from _CamList by options.camera. It is null when that index is past the
        /// end of the list, which skips pan/tilt/zoom and makes ProcessPathRequest answer with
        /// offline.gif.
        /// </summary>
        private WDMCamControlBase activeCam;
        /// <summary>
        /// Byte ranges from the request's Range header, reset to null at the start of each
        /// ParseHTTPHeaders call.
        /// </summary>
        private Range[] Ranges;


        /// <summary>
        /// Defaults before any query string is read: full scale (320x240), JPEG quality 100, pan
        /// and tilt 63, zoom 0, first camera, session 0 and lock code 2 (no lock change). Pan, tilt
        /// and zoom are replaced by the camera's current position in SetCurrentOptionValues
        /// whenever the camera index is valid.
        /// </summary>
        private SessionOptions options = new SessionOptions(100,0,100,63,63,0,0,0,2);


        /// <summary>
        /// Codec and Quality parameter chosen by SetEncoder and passed to Bitmap.Save for every
        /// JPEG written, so SetEncoder has to run before any image is saved.
        /// </summary>
        private ImageCodecInfo  jpgEncoder;
        private EncoderParameters myEncoderParameters;



        /// <summary>
        /// Stores the camera list and listener settings, tags the response with a Server header and
        /// logs the caller's address; the request itself is handled later by ProcessRequest.
        /// </summary>
        public NetSnapHttpRequestHandler(HttpRequestContext Request, HttpResponseContext Response, List<WDMCamControlBase> CamList, ListenerConfiguration lc)
            : base(WebSessionType.HttpPage ,Request, Response)
        {
            _CamList = CamList;
            _ServerOptions = lc;
            activeCam = null;
            _response.Headers.Add(System.Net.HttpResponseHeader.Server, "NetSnap/2.0");
            
           IPAddress remoteEndpoint = _request.RemoteEndPoint.Address;

            if (lc.ReportNames)
            {
                string hostname;
                
                try
                {
                    // Reverse DNS lookup of the caller, done only when ReportNames is set. A
                    // failed lookup logs the bare address with an "Unknown host:" prefix instead
                    // of stopping the request.
                    hostname = Dns.GetHostEntry(remoteEndpoint).HostName ;
                }
                catch (Exception)
                {
                    hostname = "Unknown host:" + remoteEndpoint;
                
                }
                Logger.Append(false, Logger.LogType.HHTP, "Request From: " + remoteEndpoint + " (" + hostname  + ")");
            }
            else
            {
                Logger.Append(false, Logger.LogType.HHTP, "Request from: " + remoteEndpoint);
            }

            Logger.Append(true, Logger.LogType.HHTP, "Local end point: " + _request.LocalEndPoint);

            if (lc.DetailedLog)
            {
                // DetailedLog adds every request header to the log when the handler is built.
                DumpRequestHeadersToLog();
            }



        }

       


        /// <summary>
        /// Ends the session: after the base stop it clears the stay-alive flag and closes the
        /// request's input stream.
        /// </summary>
        public override void StopSession()
        {
            base.StopSession();
            bStayAlive = false;
            _request.InputStream.Close();
            
            
        }


        /// <summary>
        /// Handles one request and returns true when the connection should stay open. With as404
        /// set it only sends the 404 page and returns false, skipping header and parameter parsing.
        /// Otherwise the camera index from the query string picks activeCam. An index past the list
        /// end, for example camera=3 with two cameras, leaves activeCam null and forces the
        /// connection closed.
        /// </summary>
        public bool ProcessRequest(bool as404)
        {
           

            // Raised before any check, so 404 replies are reported as web serving too.
            ActionNotifier.Action(ActionNotifier.ActionType.WebServing);
            bStayAlive = _request.KeepAlive;

            if (as404)
            {
                RespondNotFound();
                return false;
            }

            ParseHTTPHeaders();
            ProcessRequestParameters();

            if (options.camera >= _CamList.Count)
            {
                activeCam = null;
                bStayAlive = false;
            }
            else
            {
                activeCam = _CamList[options.camera];
            }



            // Runs for every path, not only /rcm. Because SetCurrentOptionValues preloads the
            // camera's current position, a request without pan, tilt or zoom parameters sends the
            // camera the position it already reports.
            ProcessPTZParameters();
            ProcessPathRequest();

            return bStayAlive;
        }

        /// <summary>
        /// Logs all request headers. When a Range header is present, it stores and logs each
        /// range's low and high bounds.
        /// </summary>
        private void ParseHTTPHeaders()
        {

            // check for range header (used by mplayer to play mjpeg stream...
            DebugShowHeaders(_request.Headers);
            string range = _request.Headers["Range"];
            Ranges = null;
            if (range != null)
            {
                HttpRangeParser parser = new HttpRangeParser(range);
                if (parser != null)
                {
                    Ranges = parser.RangeSet;
                }

                if (Ranges != null)
                {
                    foreach (Range r in Ranges)
                    {
                        Logger.Append(false, Logger.LogType.HHTP,"Range: " + r.Low + "-" + r.High);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the RCM lock reply. For example, ID 42 and TTL 30 give &lt;?xml version="1.0"
        /// encoding="utf-8"?&gt;&lt;NetSnapRCM&gt;&lt;session&gt;&lt;ID&gt;42&lt;/ID&gt;&lt;ttl&gt;30&lt;/ttl&gt;&lt;/session&gt;&lt;/NetSnapRCM&gt;.
        /// The lock handlers send ID 0 when no lock was granted or after a release.
        /// </summary>
        private string GetNewSessionIDasXML(int IDValue, int TTL)
        {
            XmlDocument myDoc = new XmlDocument();
            XmlDeclaration declaration = myDoc.CreateXmlDeclaration("1.0", "utf-8", null);

            myDoc.AppendChild(declaration);

            XmlElement rootElement = myDoc.CreateElement("NetSnapRCM");
            myDoc.AppendChild(rootElement);

            XmlElement sessionElement = myDoc.CreateElement("session");
            rootElement.AppendChild(sessionElement);
            XmlElement ID = myDoc.CreateElement("ID");
            ID.InnerText =   IDValue.ToString();
            sessionElement.AppendChild(ID);
            XmlElement ttl = myDoc.CreateElement("ttl");
            ttl.InnerText = TTL.ToString();
            sessionElement.AppendChild(ttl);
            

             

            return myDoc.OuterXml;
        }

      
        /// <summary>
        /// Sends the XML lock reply with keep-alive off. The content length is the string's
        /// character count, which equals its byte count because the reply holds only ASCII
        /// characters.
        /// </summary>
        private void SendRcmSessionID(int IDvalue, int TTL) {
            
            string XMLMessage = GetNewSessionIDasXML(IDvalue,TTL);
            _response.KeepAlive = false;
            _response.ContentLength64 = XMLMessage.Length;
            _response.ContentType = "text/xml";
            Send(XMLMessage);
        }

        /// <summary>
        /// Answers /requestlock. If the active camera grants the lock, the reply carries its
        /// session ID, which the client then sends back as sessionid to move or release the camera.
        /// If the lock is refused, the reply carries ID 0 together with the camera's TTL.
        /// </summary>
        private void RequestRcmLock() {

            if (activeCam.ptzLockSession())
            {
                SendRcmSessionID(activeCam.ptzSessionID, activeCam.ptzLockTTL);
            }
            else
            {
                SendRcmSessionID(0, activeCam.ptzLockTTL);
            }

        }

        /// <summary>
        /// Answers /releaselock. The lock is dropped only when the sessionid query value equals the
        /// camera's current session ID, so a different ID leaves the lock in place; the reply
        /// always reports ID 0.
        /// </summary>
        private void ReleaseRcmLock() {

            if (activeCam.ptzSessionID  == options.SessionID) {
                activeCam.ptzReleaseSession();
            }
            SendRcmSessionID(0, activeCam.ptzLockTTL);
        }

        /// <summary>
        /// Applies the query's pan, tilt, zoom, session ID and lock code to the active camera; with
        /// no active camera there is nothing to move.
        /// </summary>
        private void ProcessPTZParameters() {
            if (activeCam == null) {
                return;
            }

            RCMActions(options.pan, options.tilt, options.zoom, options.SessionID, options.lockRequest);
        }

        /// <summary>
        /// Dispatches on the URL path. The fixed names are tested first, so a web-folder file
        /// called status or push cannot be reached by name. After them, a path that is only an
        /// integer, such as /12, is treated as a history image number, and / maps to index.htm.
        /// Everything else is looked up in the web folder.
        /// </summary>
        private void ProcessPathRequest()
        {

            if (activeCam == null) {
                SendFileFromWebFolder("offline.gif");
                return;
            }

            if (_request.Url.AbsolutePath == "/netsnap.jpg")
            {
                ProcessSingleImageRequest();
                return;
            }

            if (_request.Url.AbsolutePath == "/push")
            {
                ServerPushImage(false);
                return;
            }

            if (_request.Url.AbsolutePath == "/push_always")
            {
                ServerPushImage(true);
                return;
            }

            if (_request.Url.AbsolutePath == "/status")
            {
                // rcm uses the status page...
                bStayAlive = SendStatusPage();
                return;
            }

            if (_request.Url.AbsolutePath == "/xstatus") {
                // Both status handlers return false, so the connection closes after either status
                // reply.
                bStayAlive = SendXmlStatusPage();
                return;
            }

            if (_request.Url.AbsolutePath == "/rcm")
            {
                // RCMConnection returns the response's keep-alive flag, so a polling RCM client
                // can reuse one connection.
                bStayAlive = RCMConnection();
                return ;
            }

            if (_request.Url.AbsolutePath == "/requestlock") {
                RequestRcmLock();
                return ;
            }

            if (_request.Url.AbsolutePath == "/releaselock") {
                ReleaseRcmLock();
                return;
            }

            // new locked icons for rcm drag window

            if (_request.Url.AbsolutePath == "/nslocked.gif") {
                // Reports the lock state as an image: nslocked.gif while any session holds the
                // camera, nsunlocked.gif otherwise.
                if (activeCam.ptzIsLocked) {
                    SendFileFromWebFolder("nslocked.gif");
                }
                else {
                    SendFileFromWebFolder("nsunlocked.gif");
                }
                return; 
            }

            // special filenames - just a number after the leading "/"..
            int historyNumber;
            // TryParse also accepts a sign, so /-1 reaches SendHistoryImage with -1. The empty
            // text after a bare / does not parse and falls through to the index.htm case.
            if (Int32.TryParse(_request.Url.AbsolutePath.Substring(1), out historyNumber)) {
                SendHistoryImage(historyNumber);
                return;
            }

            if (_request.Url.AbsolutePath == "/")
            {
                SendFileFromWebFolder("index.htm");
                return;
            }

            // The leading slash is dropped and the rest is taken relative to the web folder;
            // containment is checked in SendFileFromWebFolder.
            SendFileFromWebFolder(_request.Url.AbsolutePath.Substring(1));
        }

        /// <summary>
        /// Copies a whole memory stream to the response as text/xml. It sets the length from the
        /// stream and rewinds it, because the position sits at the end after writing. It then
        /// copies up to 1024 bytes per read until a read returns 0. Write errors are swallowed.
        /// </summary>
        private void SendFileStream(MemoryStream ms) {

            byte[] buffer = new byte[2048];
            int count;
            try
            {
                _response.ContentType = "text/xml"; 
                _response.ContentLength64 = ms.Length;
                ms.Seek(0, SeekOrigin.Begin);
                do
                {
                    count = ms.Read(buffer, 0, 1024);
                    _response.OutputStream.Write(buffer, 0, count);
                } while (count > 0);
            }
            catch (Exception)
            {
            }
           
        }


        /// <summary>
        /// SendFileFromWebFolder
        /// </summary>
        /// <param name="requestedFile">file to send, relative to the web folder</param>
        private void SendFileFromWebFolder(string requestedFile)
        {

            // look for the file in the my document web folder (read from config)
            string filename = _ServerOptions.WebFolder + "\\" + requestedFile;



            // create a bufffer to hold the data
            byte[] bufferBytes = new byte[2048];


            // Both checks must pass before anything is written. A path that resolves outside the
            // web folder, for example one containing ..\, gets the 404 page, and so does a missing
            // file.
            if (!IsInsideWebFolder(filename) || !File.Exists(filename))
            {
                RespondNotFound();
                return;
            }


            // Chosen from the file extension; extensions not in the table fall back to text/plain.
            SetContentType(filename);


            // write the file back (stream it)...now uses the content location for all files
            int sendCount = 0;
            // Opened only after the checks, with read access. The handle is closed after the copy
            // loop whether or not a write failed, since errors are caught inside.
            FileStream fs = new FileStream(filename, FileMode.Open, System.IO.FileAccess.Read);
            try
            {
                // reading the file 1k at a time
               
                _response.ContentLength64 = fs.Length;
                _response.KeepAlive = _request.KeepAlive;
                do
                {
                    
                    // Reads at most 1024 bytes into the 2048-byte buffer. The final read returns
                    // 0, so the last write sends nothing and the loop ends.
                    sendCount = fs.Read(bufferBytes, 0, 1024);

                    // write it into the out going stream 
                    _response.OutputStream.Write(bufferBytes, 0, sendCount);

                } while (sendCount > 0);// loop until the file ends
            }
            catch (Exception)
            {
                // ignore errors (could be the user disconnecting)
                
            }
            fs.Close();

        }

        /// <summary>
        /// Resolves both paths to absolute form, so "." and ".." segments collapse, then requires
        /// the file's path to start with the web folder plus a trailing separator, compared without
        /// case. The separator keeps a sibling such as C:\web2\a.htm from matching a folder C:\web.
        /// Any exception from path resolution, such as illegal characters, counts as outside.
        /// </summary>
        private bool IsInsideWebFolder(string filename)
        {
            try
            {
                string baseFolder = Path.GetFullPath(_ServerOptions.WebFolder + "\\");
                if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFolder += Path.DirectorySeparatorChar;
                }
                string fullName = Path.GetFullPath(filename);
                return fullName.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Captures a frame from the active camera and redraws it onto a new bitmap sized from
        /// options.scale, so every served image is based on 320x240 whatever the capture size.
        /// Integer arithmetic truncates: scale 50 gives 160x120, and scale 33 gives 105x79. The
        /// captured frame is disposed here and the caller owns the returned bitmap; a null capture
        /// returns null.
        /// </summary>
        private Bitmap GetImage()
        {
            double imageTime;
            Bitmap frame = activeCam.CaptureImage(out imageTime);

            if (frame != null)
            {
                
                int width = 320;
                int height = 240;

                if (options.scale != 100)
                {
                    // scale the image down by the scale factor
                    width = 320 * options.scale / 100;
                    height = 240 * options.scale / 100;
                }
                // scale object..used to scale the video feed when needed
                Bitmap scaled = new Bitmap(width, height);
                Graphics g = Graphics.FromImage(scaled);

                // draw the image at 'width' and 'height'
                g.DrawImage(frame, 0, 0, width, height);

                // dispose our frame
                frame.Dispose();
                g.Dispose();

                return scaled;
            }
            return null;
        }

        /// <summary>
        /// Used to compress the jpeg as required by web  client...(client saty 100 is best quality)
        /// </summary>
        /// <param name="format">image formate [JPEG, PNG, MEMORYBMP etc.]</param>
        /// <param name="CompressionFactor">quality setting (100= best on client side)</param>
        private void SetEncoder(ImageFormat format, int CompressionFactor)
        {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageDecoders();

            // Scans the codec list from GetImageDecoders for an entry whose format GUID matches.
            // It stores that entry and builds a single Quality parameter from CompressionFactor,
            // so compress=60 gives quality 60. If nothing matches, jpgEncoder becomes null.
            foreach (ImageCodecInfo ici in encoders)
            {
                if (ici.FormatID == format.Guid)
                {
                    jpgEncoder = ici;

                        // gathering the parameters for the encoder.
                        System.Drawing.Imaging.Encoder e = System.Drawing.Imaging.Encoder.Quality;
                        myEncoderParameters = new EncoderParameters(1);
                        EncoderParameter ep = new EncoderParameter(e, CompressionFactor);
                        myEncoderParameters.Param[0] = ep;
                    
                    return;
                }
            }
            jpgEncoder = null;
        }




        /// <summary>
        /// Single image request
        /// </summary>
        private void ProcessSingleImageRequest()
        {

            // Single image request picks up the latest image served by the 'live video' thread 
            // this code will wait until an image has been served event
            // - ie wait for the web camera thread

            _response.KeepAlive = true;
            _response.ContentType = "image/jpeg";
            if (_request.UrlReferrer != null)
            {
                Logger.Append(false, Logger.LogType.HHTP,"REF: " + _request.UrlReferrer); 
            }
            // Turns off caching and sets Expires ten seconds ahead, so browsers refetch the
            // snapshot.
            SetHeadersForImages();
            SetContentLocation("netsnap.jpg");

            Bitmap  image = GetImage();

            try
            {
                if (image != null)
                {
                    // Encodes into memory first so the exact content length is known before the
                    // body is written. A null capture leaves the response without a body.
                    MemoryStream ms = new MemoryStream();

                    // The encoder is rebuilt for each snapshot from the current compress option.
                    SetEncoder(ImageFormat.Jpeg, options.compress);
                    image.Save(ms, jpgEncoder, myEncoderParameters);

                    _response.ContentLength64 = ms.Length;
                    ms.WriteTo( _response.OutputStream);
                    image.Dispose();
                    ms.Close();
                }
            }
            catch
            {
                Logger.Append(true, Logger.LogType.HHTP, "Lost connection while sending image");
            }

            // Raised whether or not the image actually reached the client.
            ActionNotifier.Action(ActionNotifier.ActionType.ImageServed);
        }

        private void DumpRequestHeadersToLog()
        {
            // Logs each header name with its combined value, one log line per header.
            foreach (string Header in _request.Headers)
            {
                Logger.Append(true, Logger.LogType.HHTP, "Req Header: " + Header + " - " + _request.Headers[Header]);
            }
        }

        private void DebugShowHeaders(System.Collections.Specialized.NameValueCollection headers)
        {
            // Logs every key of the collection, with the name on one line and each of its values
            // on its own line. Here it runs for request headers on every request and for response
            // headers when a push stream starts.
            foreach (string key in headers.AllKeys)
            {
                string[] values = headers.GetValues(key);
                if (values.Length > 0)
                {
                    Logger.Append(true, Logger.LogType.HHTP, string.Format("Header: {0} is ", key));
                    foreach (string value in values)
                    {
                        Logger.Append(true, Logger.LogType.HHTP,   string.Format(" {0}", value));
                    }
                }
            }
        }


        /// <summary>
        /// Server push image method
        /// </summary>
        /// <param name="PushAppletMethod"></param>
        private void ServerPushImage(bool PushAppletMethod)
        {

            // The session type is switched to push stream before the limit check and set back to
            // page when the limit is reached, so only an accepted stream keeps the push-stream
            // type.
            SessionType =  WebSessionType.HttpPushstream;


            // is server busy? 
            if (StreamLimitReached)
            {
                SessionType = WebSessionType.HttpPage;
                SendFileFromWebFolder("busy.jpg");
                Logger.Append(false, Logger.LogType.HHTP, "Stream limit reached.");
                return;
            }

            // Set before the loop. A failed Send or frame save clears it, which ends the stream.
            bContinueStreaming = true;
            Logger.Append(false, Logger.LogType.HHTP, "Started streaming.");
            // build an http response
            // send the non chunk response
            _response.KeepAlive = false;

           _response.ContentType = "image/jpeg";
                            
            // send out the un chunked header with content type set
            SetHeadersForImages();
		    SetContentLocation("push");
		    if (!PushAppletMethod) {
                // In browser mode the body is multipart/x-mixed-replace. Each frame is a
                // "Content-Type" part followed by the "--PritaNiaNetSnap" boundary line, so the
                // client replaces the picture on every part.
                _response.ContentType = "multipart/x-mixed-replace;boundary=PritaNiaNetSnap";
		    }
		    else {
                // Applet mode sends raw JPEGs separated by the same boundary line but without a
                // per-part Content-Type, and lets any origin read the stream.
                _response.AddHeader("Access-Control-Allow-Origin", "*");
                _response.ContentType = "video/x-netsnap";
		    }
		    DebugShowHeaders(_response.Headers);
		    if (!PushAppletMethod) {
                // Browser mode opens the body with a boundary line so the first part is well
                // formed; each loop pass adds the part header.
                Send("\r\n--PritaNiaNetSnap\r\n");
		    }
            // The encoder is built once, so the quality stays at the starting request's compress
            // value for the whole stream.
            SetEncoder(ImageFormat.Jpeg, options.compress);

            // stream images
            do {
                if (!PushAppletMethod)
                {
                    Send("Content-Type: image/jpeg\r\n\r\n");
                }

                // When GetImage returns null, this pass writes only the part header (in browser
                // mode) and the boundary line.
                Bitmap image = GetImage();

                    
                if (image != null)
                {
                    // A client that has gone ends the loop here too, as in Send.
                    try { image.Save(_response.OutputStream, jpgEncoder, myEncoderParameters); }
                    catch (Exception) { bContinueStreaming = false; }
                    image.Dispose();
                }

                // Every pass ends with the boundary, frame or not; a write failure here also
                // clears the flag and ends the loop.
                Send("\r\n--PritaNiaNetSnap\r\n");
            } while (bContinueStreaming);

            try
            {
                // Closing the output stream ends the response; a failure is only logged.
                _response.OutputStream.Close();
            }
            catch
            {
                Logger.Append(true, Logger.LogType.HHTP, "No stream to close");
            }
            Logger.Append(false, Logger.LogType.HHTP, "Stopped streaming.");
        }

        /// <summary>
        /// Push an arbitrary string to the response, logging failure.
        /// </summary>
        private void Send(string p)
        {
            byte[] data;
            // Text is UTF-8 encoded and flushed on every call, so each multipart piece goes out at
            // once. Any write failure clears bContinueStreaming, which is how the push loop learns
            // the client has gone.
            data = System.Text.Encoding.UTF8.GetBytes(p);
            try
            {
                _response.OutputStream.Write(data, 0, data.Length);
                _response.OutputStream.Flush();	
            }
            catch   
            {
                bContinueStreaming = false;
                Logger.Append(true, Logger.LogType.HHTP, "Setting ContinueStreaming to false"); 
		
            }
        }


        private void SetHeadersForImages()
        {
           // Forbids caching and stamps Last-Modified with the current time and Expires ten
           // seconds later, both from HttpTime. A request at 12:00:00 UTC therefore gets Expires
           // 12:00:10 GMT.
           _response.Headers.Add(HttpResponseHeader.CacheControl, "no-cache");

           _response.Headers.Add(HttpResponseHeader.LastModified, HttpTime(0));
           _response.Headers.Add(HttpResponseHeader.Expires, HttpTime(10));  
        }

        // adds content location 
        private void SetContentLocation(string p)
        {
        }




        /// <summary>
        /// Send the status page for this camera.
        /// </summary>
        private bool SendXmlStatusPage()
        {
            XmlStatusObject status = new XmlStatusObject();
            status.Version = BraraViaMain.sVersion;
            // The license ID is padded to six digits: 42 becomes 000042.
            status.ID = BraraViaMain.LicenseNumber.Id.ToString("D6");
            status.ActiveCamera = options.camera.ToString();


            // using the xml object from the firefox camera client
            // to get available cameras
            List<CamDescriptor> cameras = new List<CamDescriptor>();

            // Lists every non-null camera with its zero-based index, description and pan/tilt and
            // zoom support; audio is always reported as false.
            for (int i = 0; i < _CamList.Count; i++) {
                WDMCamControlBase cam = _CamList[i];
                if (cam != null) {
                    CamDescriptor descriptor = new CamDescriptor();
                    descriptor.CamNumber = i;
                    descriptor.CamDescription = cam.CamConfigRecord.UsersDescription;
                    descriptor.RCMEnabled = cam.SupportsPanTilt;
                    descriptor.RCMZOOMEnabled = cam.SupportsZoom;
                    descriptor.SupportsAudio = false;
                    cameras.Add(descriptor);
                }
            }
            status.Cameras = cameras;
            
            // get the current camera
            CameraSettings set = _CamList[options.camera].CamConfigRecord;
            // The active camera's capability flags are filled in only when its list slot is
            // non-null.
            WDMCamControlBase active = _CamList[options.camera];
            if (active != null)
            {
                status.ActiveCamRCMEnabled = active.SupportsPanTilt;
                status.ActiveCamRCMZoomEnabled = active.SupportsZoom;
                status.ActiveCamAudioSupported = false;
            }

            // The status object is serialized with XmlSerializer into memory and sent by
            // SendFileStream, which sets the text/xml type and the length. Returning false closes
            // the connection afterwards.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(XmlStatusObject));
            MemoryStream memoryStream = new MemoryStream();
            
            xmlSerializer.Serialize(memoryStream, status);

            SendFileStream(memoryStream);
            memoryStream.Close();
            return false;
        }

        private bool SendStatusPage()
        {
            // Writes a plain-text report line by line through Send, with no content length.
            // Returning false means the connection is not kept.
            _response.ContentType = "text/plain";
            _response.KeepAlive = false;
            Send("NetSnap Status\r\n");
            Send("NetSnap Version: " + BraraViaMain.sVersion);
            Send(" - ");
            Send(BraraViaMain.LicenseNumber.ToString() + "\r\n");
            Send("ID Number: " + BraraViaMain.LicenseNumber.Id.ToString("D6") + "\r\n");
            Send("Active Camera: " + options.camera.ToString() + "\r\n");
            Send("Available Cameras: ");

            // list cameras 
            bool first = true;
            for (int i = 0; i < _CamList.Count; i++)
            {
                WDMCamControlBase cam = _CamList[i];
                if (cam != null)
                {
                    // Joins the indexes of non-null cameras with commas, skipping null slots: with
                    // slot 1 null and three slots, the line reads 0, 2.
                    if (!first)
                    {
                        Send(", ");
                    }
                    Send(i.ToString());
                    first = false;
                }
            }
            Send("\r\n");
            
            // get the current camera
            CameraSettings set = _CamList[options.camera].CamConfigRecord;
            WDMCamControlBase active = _CamList[options.camera];
            if (active != null)
            {
                // These settings lines appear only when the active camera's slot is non-null.
                Send("Leadin: " + (set.Enable_Leadin ? "YES":"NO") +  "\r\n");
                Send("Leadin Hold: " + set.LeadinHold.ToString() + "\r\n");
                Send("Trailer: " + (set.EnableTrailer?"YES":"NO") + "\r\n");
                Send("Trailer Loop: " + (set.EnableTrailerLoop?"YES":"NO") + "\r\n");
                Send("Trailer Hold: " + set.TrailerHold.ToString() + "\r\n");
                Send("Push Max: " + set.PushMaximum.ToString() + "\r\n");
                Send("RCM enabled: " + (active.SupportsPanTilt ? "TRUE" : "FALSE") + "\r\n");
                Send("RCM ZOOM enabled: " + (active.SupportsZoom ? "TRUE":"FALSE") + " NOQUEUE\r\n");
                Send("Audio: FALSE\r\n");
            }
            return false;
        }





        private bool RCMConnection()
        {
            int sessionId;
            int ttl;
            int p, t, z;

            // Answers /rcm with one text line of camera state, for example
            // RCMV:1,Pan:10,Tilt:-5,Zoom:0,Session:7,TTL:30. A camera with neither pan/tilt nor
            // zoom gets the fixed RCMV:0 line with every value 0, and the connection closes.
            WDMCamControlBase active = _CamList[options.camera];
            if (active == null)
            {
                return false;
            }

            if (!active.SupportsPanTilt && !active.SupportsZoom)
            {
                _response.ContentType = "text/plain";

                _response.KeepAlive = false;
                
                Send("RCMV:0,Pan:0,Tilt:0,Zoom:0,Session:0,TTL:0\r\n");
                 return false;
            }

            // A POST body is applied before the state is read, so the reply shows the values after
            // the posted commands. A body that fails to parse ends the request with no reply and a
            // false result.
            if (_request.HttpMethod == "POST")
            {


                Logger.Append(true, Logger.LogType.HHTP, "RCM Post: " + _request.RawUrl);

                // supports post application/x-www-form-urlencoded
                // could be easily adapted to any other encoding method...
                if (!ProcessPostedData(_request))
                {
                    return false;
                }
            }


            // the result is outputted with a string (instead of xml)
            // so is easier to build...
            sessionId = active.ptzSessionID;
            ttl = active.ptzLockTTL;
            p = active.PanPos;
            t = active.TiltPos;
            z = active.ZoomPos;

            string sresult = "RCMV:1,"
                + "Pan:" + p + ","
                + "Tilt:" + t + ","
                + "Zoom:" + z + ","
                + "Session:" + sessionId + ","
                + "TTL:" + ttl + "\r\n";
            _response.ContentType = "text/plain";
            _response.KeepAlive = _request.KeepAlive;
            // Length is the character count; the line is all ASCII, so it matches the bytes sent.
            _response.ContentLength64 = sresult.Length;
            Send(sresult);
            // The keep-alive flag, copied from the request, becomes ProcessRequest's return value.
            return _response.KeepAlive;
        }


        private bool ProcessPostedData(HttpRequestContext request)
        {
            // Reads an application/x-www-form-urlencoded body such as
            // pan=10&tilt=-5&zoom=0&sessionid=7 and hands it to RCMActions. Fields left out stay
            // 0, and unknown names are ignored. Any part without exactly one '=' rejects the whole
            // body. The lock code stays at 2, so a POST can move a camera but never lock or
            // release it.
            int p, t, z, sessionId, lockRequest;

            sessionId = 0; lockRequest = 2; t = 0; p = 0; z = 0;


            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            byte[] data = new byte[1000];
            // The body length comes from the Content-Length header; a missing header converts to
            // 0, and then nothing is read. Lengths over 1000 are refused before reading.
            int nBytes = Convert.ToInt32(request.Headers["Content-Length"]);
            if (nBytes > 1000)
            {
                // waaaay too much data
                return false;
            }
            Stream stream;
            // read the input stream from the request
            try
            {
                stream = request.InputStream;
                int cnt = 0;
                while (nBytes > 0)
                {
                    // Reads one byte at a time until the header's count is used up. The size check
                    // follows each store, so a 1000-byte body is refused as well, and accepted
                    // bodies run from 0 to 999 bytes.
                    data[cnt++] = (byte)stream.ReadByte();
                    nBytes--;
                    if (cnt >= 1000) {
                        return false;
                    }
                }

            }
            catch (Exception )
            {
                // Any stream error while reading rejects the body.
                return false;
            }

            // convert to string.
            string dataDecoded = encoding.GetString(data);

            // convert into a series of var=name pairs.
            char[] seps1 = new char[] { '&' };
            string[] all = dataDecoded.Split(seps1);


            foreach (string a in all)
            {
                // split into pairs of strings
                char[] seps2 = new Char[] {'='};
                string[] pair = a.Split(seps2);
                if (pair.Length != 2) {
                    return false;
                }
                // Names are matched without case, so PAN=5 sets the pan value.
                switch (pair[0].ToLower())
                {
                    case "pan":
                        p = Convert.ToInt32(pair[1]);
                        break;
                    case "tilt":
                        t = Convert.ToInt32(pair[1]);
                        break;
                    case "zoom":
                        z = Convert.ToInt32(pair[1]);
                        break;
                    case "sessionid":
                        sessionId = Convert.ToInt32(pair[1]);
                        break;
                }
            }

            // move the rcm motors...
            RCMActions(p, t, z, sessionId, lockRequest);
            return true;
        }

        private void RCMActions(int pan, int tilt, int zoom, int SessionID, int lockRequest)
        {
            // Enforces the lock rules before moving, and does nothing for a camera without
            // pan/tilt, even if it can zoom. If the camera is locked under a matching SessionID,
            // code 0 releases it without moving and any other code moves it. If another session
            // holds the lock, the call is ignored. If the camera is unlocked, code 1 first tries
            // to take the lock without checking the result, and the move follows either way.
            if (!activeCam.SupportsPanTilt)
            {
                return;
            }


            // if session is locked and matching
            if (activeCam.ptzIsLocked && (SessionID == activeCam.ptzSessionID))
            {
                if (lockRequest == 0)
                {
                    // held by this session and unlock requested
                    activeCam.ptzReleaseSession();
                }
                else
                {
                    // held by this session - continue
                    activeCam.PanTo(pan);
                    activeCam.TiltTo(tilt);
                    activeCam.ZoomTo(zoom);
                }
                return;
            }

            // locked by another session
            if (activeCam.ptzIsLocked)
            {
                return;
            }

            // not locked
            if (lockRequest == 1)
            {
                // caller requests exclusive use
                activeCam.ptzLockSession();
            }
           
            activeCam.PanTo(pan);
            activeCam.TiltTo(tilt);
            activeCam.ZoomTo(zoom);
        }

        // set the small number of options we have for the client UI...
        private void SetCurrentOptionValues()
        {
            // Copies the selected camera's current pan, tilt and zoom into options, so query
            // values override them one at a time. An index past the list or a null slot leaves the
            // previous values.
            if (options.camera >= _CamList.Count)
            {
                return;
            }
            WDMCamControlBase cam = _CamList[options.camera];
            if (cam == null)
            {
                return;
            }

            options.pan = cam.PanPos;
            options.tilt = cam.TiltPos;
            options.zoom = cam.ZoomPos;
        }

        // convert the camera and options from the query string..
        private void ProcessRequestParameters()
        {
            // The camera index is reset on every call. Scale, compress, session ID and lock code
            // keep any value set earlier on this instance unless the query string sets them again.
            options.camera = 0;

            bool log = _ServerOptions.DetailedLog;


            try
            {
                string sCam = _request.QueryString["camera"];
                if (sCam != null)
                {
                    int camera = Convert.ToInt32(sCam);
                    // The query uses camera numbers 1 to 10 and stores them zero-based, so
                    // camera=2 selects index 1. Anything outside that range leaves index 0, and so
                    // does a non-number, which throws and is caught.
                    if (camera >= 1 && camera <= 10)
                        options.camera = camera - 1;
                }
            }
            catch (Exception)
            {
            }

            // With the index past the end of the list, nothing else is parsed; ProcessRequest then
            // treats the camera as offline.
            if (options.camera >= _CamList.Count)
            {
                return;
            }

            // cam is valid - set pan/tilt, zoom to current camera value..
            SetCurrentOptionValues();

            try
            {
                foreach (string optionName in _request.QueryString)
                {

                    // lower case the option so dont have to care about sring case
                    string option = optionName.ToLower();

                    // Values outside a range are ignored and the earlier value is kept: scale and
                    // compress 10 to 100, pan and tilt -127 to 127, zoom 0 to 127. A non-numeric
                    // value throws, which is logged once and stops the parsing of any parameters
                    // after it.
                    if (option == "scale")
                    {
                        int qscale = Convert.ToInt32(_request.QueryString[optionName]);
                        if ((qscale >= 10) && (qscale <= 100))
                        {
                            options.scale = qscale;
                        }
                    }

                    if (option == "compress")
                    {
                        int qcompress = Convert.ToInt32(_request.QueryString[optionName]);
                        if ((qcompress >= 10) && (qcompress <= 100))
                        {
                            options.compress = qcompress;
                        }
                    }

                    if (option == "pan")
                    {
                        int pan = Convert.ToInt32(_request.QueryString[optionName]);
                        if (pan > -128 && pan < 128)
                        {
                            options.pan = pan;
                        }
                    }

                    if (option == "tilt")
                    {
                        int tilt = Convert.ToInt32(_request.QueryString[optionName]);
                        if (tilt > -128 && tilt < 128)
                        {
                            options.tilt = tilt;
                        }
                    }

                    if (option == "zoom")
                    {
                        int zoom = Convert.ToInt32(_request.QueryString[optionName]);
                        if (zoom >= 0 && zoom < 128)
                        {
                            options.zoom = zoom;
                        }
                    }

                    if (option == "sessionid") {
                        int sessionIDValue = Convert.ToInt32(_request.QueryString[optionName]);
                        // Any integer is accepted here; it is compared with the camera's lock in
                        // RCMActions and ReleaseRcmLock.
                        options.SessionID = sessionIDValue;
                    }

                    if (option == "unlock") {
                        // unlock=true asks to release (0), unlock=false asks to lock (1), and any
                        // other value clears the request (2). Without the parameter, the previous
                        // code stays.
                        string unlockstring = _request.QueryString[optionName].ToLower();

                        switch (unlockstring) {
                            case "false":
                                options.lockRequest = 1;
                                break;
                            case "true":
                                options.lockRequest = 0;
                                break;
                            default :
                                options.lockRequest = 2;
                                break;
                        }

                       
                    }
                }
            }
            catch (Exception)
            {
                Logger.Append(true, Logger.LogType.HHTP, "Invalid Parameter passed by browser");
            }
        }

        private void RespondNotFound()
        {
            // Sends a small HTML 404 page and closes the output stream, so nothing more can be
            // written to this response. Write errors are logged, not thrown.
            byte [] buffer;
            string response = "<html>\r\n<head>\r\n<title>404 - Not found</title>\r\n";
            response += "</head>\r\n<body>Not found</body>\r\n</html>\r\n";
            buffer = System.Text.Encoding.UTF8.GetBytes(response);
            try
            {
                _response.ContentType = "text/html";
                _response.StatusCode = 404;
                _response.StatusDescription = "Not Found";
                _response.ContentLength64 = buffer.Length;
                _response.OutputStream.Write(buffer, 0, buffer.Length);
                _response.OutputStream.Close();
            }
            catch (Exception e)
            {
                Logger.Append(true, Logger.LogType.HHTP, "ERR: ResponNotFound: " + e.Message);
            }
        }

        private string HttpTime(int offsetseconds)
        {
            // Formats UTC now plus the offset as an HTTP date in the form ddd, dd MMM yyyy
            // HH:mm:ss GMT. The invariant culture keeps day and month names in English whatever
            // the machine's culture.
            DateTime now = DateTime.Now.ToUniversalTime();
            now = now.AddSeconds(offsetseconds);
            return now.ToString("ddd, dd MMM yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + " GMT";
        }

        private void SetContentType(string fname)
        {
            // read mime extensions
            Dictionary<string, string > mime = new Dictionary<string, string>();

            mime.Add(".htm", "text/html");
            mime.Add(".html", "text/html");
            mime.Add(".css", "text/css");
            mime.Add(".js", "text/javascript");
            mime.Add(".jpg", "image/jpeg");
            mime.Add(".jpeg", "image/jpeg");
            mime.Add(".jpe", "image/jpeg");
            mime.Add(".png", "image/png");
            mime.Add(".gif", "image/gif");
            mime.Add(".txt", "text/plain");
            mime.Add(".text", "text/plain");
            mime.Add(".class", "application/octet-stream");
            mime.Add(".wav", "audio/x-wav");
            mime.Add(".mid", "audio/midi");
            mime.Add(".jar", "application/java-archive");
            mime.Add(".mp4", "video/mp4");
            mime.Add(".ts", "video/mp2t");
            mime.Add(".m3u8", "application/x-mpegURL");

            try
            {
                _response.ContentType = mime[Path.GetExtension(fname)];
            }
            catch (Exception)
            {
                _response.ContentType = "text/plain";
                Logger.Append(true, Logger.LogType.HHTP, "Unknown mime type");
            }
		
        }
    }
}
