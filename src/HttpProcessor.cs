namespace BraraVia {
    using System;
    using System.Net.Sockets;
    using System.Collections.Generic;

    using BraraVia.WebServices;

    public class HttpProcessor {
        public TcpClient client;              // newly connected client from an incoming TCP connection
        internal HttpProcessor(TcpClient s, List<WDMCamControlBase> CamList, ListenerConfiguration lc, int TcpConnectionID) {
            //set some vars; instance performed for each incoming TCP connection
            m_ConnectID = TcpConnectionID;
            client = s;
            _CamList = CamList;
            _ListenerConfiguration = lc;
        }

        private void FlushInputStream() {
            // A short read timeout makes the drain end soon after the client stops sending; the
            // timeout exception ends the loop.
            Request.InputStream.ReadTimeout = 100;
            try {
                int b = Request.InputStream.ReadByte();
                while (b != -1) {
                    b = Request.InputStream.ReadByte();
                }
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Serves requests on one connection until a handler asks to stop or the client goes away;
        /// each pass gets a fresh request and response pair.
        /// </summary>
        public void process() {
            bool keepGoing = false;
            do { 
                if (client.Connected) {
                   //fresh set for the request
                   Request = new HttpRequestContext(this);
                   Response = new HttpResponseContext(this);             
                } else {
                    return;
                }

                if (Request.InputStream.CanRead == false) {
                    return;
                }

                //Retrieve the Header and Content but don't process anything
                if (Request.ReadRequest() == false) {  // go read the full HTTP request
                    // On the first pass a failed read just returns; after a kept-alive request,
                    // leftover input is drained before the socket is closed by the listener.
                    if (keepGoing == true) {
                        //this only occurs after the first go round
                        //it flushes the input stream before the connection closes
                        try {
                          FlushInputStream();  // if the request has input content we need to read it as part of the process
                        } catch (System.ObjectDisposedException) { }
                    }
                    return;
                }

                if (Request.HttpMethod == null) {
                    return;
                }

                if (ThisIsWebSocketRequest() == true) {
                  // handle the specific request
                   keepGoing = handleWebSocketRequest();
                }
                else {
                    //hande a single web request            
                    try {
                        // Exceptions from page handling are swallowed so this thread still reaches
                        // the listener's bookkeeping and socket close.
                        keepGoing = handleWebRequest(false);  
                     } catch (Exception) { keepGoing = false; } // exception already happened and reported -- we are just catching unhandled exceptions to keep the thread alive to respond
                    //Housekeeping
                    Request = null;
                    Response = null;
                }
            } while (keepGoing);
        }

        public bool ThisIsWebSocketRequest() {
            try {
                // A missing Connection or Upgrade header makes the lookup throw or return null,
                // which the catch turns into false.
                string connectheader = Request.Headers["Connection"].ToLower();
                if (connectheader.Contains("upgrade")) {
                    string upgraderequest = Request.Headers["Upgrade"].ToLower();
                    // Only an exact "websocket" value matches after lowercasing; a list such as
                    // "websocket, foo" does not.
                    if (upgraderequest == "websocket") {
                        return true;
                    }
                }
                return false;  // upgrade was not found in the header
            } catch(Exception) {}
            return false;
        }

        //Each request should perform any actions allowed specific to the interface (mobile or web) 
        //and must post a response back to the HttpResponce class or it's decedents. Do not write to
        //Response's Stream directly - it's too low level
        public bool handleWebSocketRequest() {
            if (Request.Page == "/chat") {
                //deal with web based chat
                ChatServer serve = new ChatServer(Request, Response);
                serve.Connect();

                Logger.Append(false, Logger.LogType.HHTP, "Chat session connect");

                // Busy-waits on this thread until the session ends, holding one CPU core for the
                // session's lifetime.
                do{
                } while (serve.ChatIsActive());
                   
                serve.QuitSession();
                Logger.Append(false, Logger.LogType.HHTP, "Chat session disconnect");
                // Upgraded sessions always end the connection loop; the socket is not reused after
                // chat or video.
                return false;
            }
            if (Request.Page == "/video") {
                VideoServer serve = new VideoServer(Request, Response, _CamList);
                serve.Connect(Request, Response);
                Logger.Append(false, Logger.LogType.HHTP, "Video session connect");
                do {
                } while (serve.VideoIsActive());

                serve.QuitSession();
                Logger.Append(false, Logger.LogType.HHTP, "Video session disconnect");
                return false;
            }

            // Other upgrade paths get no response and close the connection.
            return false;
        }

        public bool handleWebRequest(bool as404) {

            NetSnapHttpRequestHandler NRH = new NetSnapHttpRequestHandler(Request, Response, _CamList, _ListenerConfiguration);
            // The handler decides keep-alive; the response is closed after the session quits
            // either way.
            bool keepgoing = false;
            try {
                keepgoing = NRH.ProcessRequest(as404);
            } finally {
                NRH.QuitSession();
                Response.Close();
            }
            return keepgoing;
        }

        List<WDMCamControlBase> _CamList;
        private ListenerConfiguration _ListenerConfiguration;
        public int m_ConnectID;

        HttpRequestContext Request;
        HttpResponseContext Response;
    }
}
