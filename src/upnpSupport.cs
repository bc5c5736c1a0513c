/*
 * Starts and stops a background UPnP port-mapping worker. SetPortToMap has to be called before
 * Run, which copies the port into a new upnpThread, runs it on a thread named "uPnP worker" and
 * reports uPnPWorkerStarted. Stop requests shutdown, joins the thread and reports
 * uPnPWorkerStopped.
 */
using System;
using System.Linq;
using System.Threading;

namespace BraraVia
{
    class upnpSupport
    {
        upnpThread ut;
        Thread workerThread;
        int _port;

        bool IsRunning
        {
            get
            {
                if (workerThread == null)
                {
                    return false;
                }
                else
                {
                    return workerThread.IsAlive;
                }
            }
        }

        public void SetPortToMap(int port)
        {
            _port = port;
        }

        public void Run()
        {

            ut = new upnpThread();
            ut.PortToOpen = _port;

            workerThread = new Thread(new ThreadStart(ut.Run));
            workerThread.Name = "uPnP worker";
            workerThread.Start(); 
            ActionNotifier.Action(ActionNotifier.ActionType.uPnPWorkerStarted);
        }

        public void Stop()
        {
            // Calling Stop before Run, or a second time after a Stop, does nothing.
            if (ut == null) return;
            ut.RequestShutDown();
            workerThread.Join();
            ut = null;
            ActionNotifier.Action(ActionNotifier.ActionType.uPnPWorkerStopped);
            Logger.Append(true, Logger.LogType.UPNP, "Stopped uPnP Helper task");
        }
    }
}
