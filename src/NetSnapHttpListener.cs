namespace BraraVia {
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Collections.Generic;

    class NetSnapHttpListener {
        public NetSnapHttpListener(List<WDMCamControlBase> CamList, ServerOptionsRecord cr, ListenerConfiguration lc) {
            this._CamList = CamList;
            this._ServerOptions = cr;
            this._ListenerConfiguration = lc;
            this.m_port = cr.HttpPort;
            this.m_Connect_ID = 0;
            this.m_activeCount = 0;

            //create the TCP Listener
            m_TcpListener = new TcpListener(IPAddress.Any, m_port);
        }

        //the number of active connections
        public int ActiveTCPConnections {
            get {
                lock (m_lockObject) {
                    return this.m_activeCount;
                }
            }
        }

        //dispose
        public void Dispose() {
            if (m_TcpListener != null) {
                m_TcpListener.Stop();
            }
        }

        //start listening
        public void StartListening() {
            //start the TcpListener
            try {
                // If the port cannot be bound, listening never begins and no accept is posted; the
                // reason is logged.
                m_TcpListener.Start();
            } catch (Exception e) {
                Logger.Append(false, Logger.LogType.HHTP, "Could not listen on port " + m_port + ": " + e.Message);
                return;
            }
            m_TcpListener.BeginAcceptTcpClient(new AsyncCallback(ConnectionReceivedCallback), m_TcpListener);
        }

        //stop listening
        public void StopListening() {
            m_TcpListener.Stop();
        }

        //        
        //**************** PRIVATE METHODS ****************

        private void ConnectionReceivedCallback(IAsyncResult asyncResult) {
            int dbug_connectsequencenumber = 0;

            HttpProcessor p = null;  // a wrapper class defined elsewhere

            //receive the Tcp connection
            TcpClient clientSocket;
            try {
                clientSocket = m_TcpListener.EndAcceptTcpClient(asyncResult);
            } catch (ObjectDisposedException) { // this happens when the the stopListening state happens
                return;
            } catch (Exception) {
                // a failed accept (e.g. a client that reset) still posts the next accept below
                clientSocket = null;
            }

            if (clientSocket != null) {               
                lock (m_lockObject) {
                    // The sequence number is taken under the same lock as the count so each
                    // connection gets a distinct id, passed to the processor for logging.
                    dbug_connectsequencenumber = (++m_Connect_ID); // m_Connect_ID = m_Connect_ID + 1
                    ++m_activeCount;
                }
                // WebServing is raised once per accepted client, before any request is read.
                ActionNotifier.Action(ActionNotifier.ActionType.WebServing);

                //Create the processor that handles the specific requests
                p = new HttpProcessor(clientSocket, _CamList, _ListenerConfiguration, dbug_connectsequencenumber);
            }

            //Start listening for the next connection
            try {
                // Each callback re-arms the accept before serving its own client, so the next
                // browser is accepted while this one is still served on this thread.
                m_TcpListener.BeginAcceptTcpClient(new AsyncCallback(ConnectionReceivedCallback), null);
            } catch (Exception ExceptionData){                
                Logger.Append(true, Logger.LogType.HHTP, "BeginAccept exception: " + ExceptionData.Message);
            }


            //process the page requests
            if (clientSocket != null) {

                 ActionNotifier.Action(ActionNotifier.ActionType.TCP_Connect);
                  p.process();  
                  ActionNotifier.Action(ActionNotifier.ActionType.TCP_Disconnect);
            }
           
           //bookkeeping
            lock (m_lockObject) {
                // Only a connection that was counted is uncounted.
                if (clientSocket != null)
                    m_activeCount--;
            }

            if (clientSocket != null) {
                clientSocket.Close();
            }

            // Read outside the lock, so two connections finishing together may both see zero or
            // neither may; WebIdle is a hint, not an exact edge.
            if (m_activeCount == 0) {
                ActionNotifier.Action(ActionNotifier.ActionType.WebIdle);
            }

        }

        /// <summary>
        /// Static, so every listener instance in the process shares this one lock for its counters.
        /// </summary>
        private static object m_lockObject = new object();

        //        
        //**************** PRIVATE FIELDS ****************

        List<WDMCamControlBase> _CamList;
        ServerOptionsRecord _ServerOptions = null;
        ListenerConfiguration _ListenerConfiguration = null;

        protected int m_port;                      // local TCP port number this class is listening to for connections
        private TcpListener m_TcpListener;         // class used to listen for connections
        private int m_Connect_ID;
        private int m_activeCount;                 // updated with lock to use a protected varible
    }
}
