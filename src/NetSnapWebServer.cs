/*
 * Runs an HTTP listener for the camera list on its own thread and lets another thread start and
 * stop it. NetSnapWebServer collects settings through its properties. Run packs the report-names
 * flag, the detailed-log flag and the web folder into a ListenerConfiguration and hands it, with
 * the camera list and server options, to a WebServerThread. That object's Run starts the listener
 * and raises a started notification. It then polls a shutdown flag once a second, stops the
 * listener, ends all web sessions and raises a stopped notification. Stop sets the flag and joins
 * the thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BraraVia;

namespace BraraVia
{
    /// <summary>
    /// Controls the execution of the WebServer ...
    /// </summary>
    public class NetSnapWebServer
    {
       private int _port = 8081;
       private bool    _IsOnline;
       private ServerOptionsRecord _ServerOptions;

       private bool    _ReportNames;       // list unique cam names servername/NAME instead of /prop
       private bool    _detailedLogs;      // include headers in log ?
       private string  _WebFolderPath;     // webserver root folder ..

       ManualResetEvent ev = new ManualResetEvent(false) ;
       private WebServerThread wst;
       private Thread          workerThread;
       private List<WDMCamControlBase> _CamList;
        
        
       public int port
       {
          get { return _port;}
          set { _port = value; }
       }

       public bool DetailedLog
       {
          get { return _detailedLogs; }
          set { _detailedLogs = value; }
       }

       public string WebFolderPath
       {
          get { return _WebFolderPath; }
          set { _WebFolderPath = value; }
       }

       /// <summary>
       /// True from a successful Run until Stop.
       /// </summary>
       public bool IsOnline
       {
          get
          {
             return _IsOnline;
          }
       }

       public int ActiveStreams
       { get; set; }

       public int ActiveConnections
       {
          get 
          {
              if (wst != null)
                 return wst.ActiveConnections;
              else return 0;
          }
       }

       public List<WDMCamControlBase> CamList
       {
          get { return _CamList ; }
          set { _CamList = value ; }
       }

       public ServerOptionsRecord ServerOptions
       {
          get { return _ServerOptions; }
          set { _ServerOptions = value ; }
       }

       public bool ReportNames
       {
             get { return _ReportNames; }
             set { _ReportNames = value ;}
       }

       // Run the webserver thread
       public bool Run()
       {
          // The configuration is built fresh on each Run, so changes to ReportNames, DetailedLog
          // or WebFolderPath take effect only at the next Run.
          ListenerConfiguration ListenerConfig = new ListenerConfiguration(_ReportNames, _detailedLogs, WebFolderPath);

          wst = new WebServerThread(CamList, _ServerOptions, ListenerConfig);
          // create a thread to spawn accept listeners
          workerThread = new Thread(new ThreadStart(wst.Run));
          workerThread.Name = "NetSnap WebServer Thread";
          try
          {
              // _IsOnline turns true as soon as the thread starts, before the listener inside
              // WebServerThread.Run has begun listening. The method returns false only when
              // Thread.Start throws.
              workerThread.Start();          
              _IsOnline = true;
          }
          catch 
          {
              return false;
          }

          if (_IsOnline == true)
             return true;
          else
             return false;
       }  
   
       // called from UI thread, signal TCP accepter thread to die gracefull
       internal void Stop()
       {
          _IsOnline = false;

          // Returns here when Run was never called; _IsOnline has already been cleared above.
          if (workerThread == null) return;

          if (workerThread.IsAlive)
             wst.RequestShutDown();
          
          // Join blocks the caller until the worker leaves its polling loop. That can take up to
          // one second of sleep plus listener and session teardown. If the thread has already
          // ended, Join returns at once.
          workerThread.Join();
       }

       public void Destroy()
       {
           Stop();
       }
    }   

    internal class WebServerThread
    {
        private NetSnapHttpListener httpListener;
        private bool                _ShutDownRequest;
        private List<WDMCamControlBase> _CamList;
        private ServerOptionsRecord _ServerOptions;
        private ListenerConfiguration _ListenerConfig;
        private bool _running;
        public WebServerThread(List<WDMCamControlBase> CamList, 
                               ServerOptionsRecord cr,
                               ListenerConfiguration lc
                              )
        {
            _ShutDownRequest = false;
            _running = false;
            _CamList = CamList;
            _ServerOptions = cr;
            _ListenerConfig = lc;
        }

        public int ActiveConnections
        {
           get 
           {
              // _running is set only after httpListener is assigned in Run, and cleared after
              // teardown, so the listener is read only while it exists.
              if (_running)
                return httpListener.ActiveTCPConnections;
              else return 0;
           }
        }

        public bool Running
        { get { return _running; } }
 
        // called from UI thread, ask to die ASAP
        public void RequestShutDown()
        {
            // Only sets the flag. The worker notices it at its next one-second check, and the
            // teardown itself runs on the worker thread.
            _ShutDownRequest = true;  
        }

        // main worker function
        public void Run()
        {
            httpListener = new NetSnapHttpListener(_CamList, _ServerOptions, _ListenerConfig);
            _running = true;
            httpListener.StartListening();

            ActionNotifier.Action(ActionNotifier.ActionType.WebServerStarted);

            // The one-second sleep bounds how long a shutdown request waits before teardown
            // begins.
            while ((_ShutDownRequest == false))       
            {
                 Thread.Sleep(1000);
            }
           
            httpListener.StopListening();

            BraraViaMain.WebSessions.StopAllSession();

            // Close all other connections
            _running = false;
            ActionNotifier.Action(ActionNotifier.ActionType.WebServerStopped);
        }
    }
}
