/*
 * Routes status events from any thread to one background worker that holds references to the
 * form's indicators. The form assigns the LEDs, status strip and count labels through the static
 * properties, then calls Start, which copies them into a new ActionNotifierWorker and runs that
 * worker's Run method on a thread named "Action Worker". Action wraps each event type and its
 * parameter in an ActionSourceEvent and passes it to the worker's AddAction. Stop asks the worker
 * to shut down, waits for its thread and then clears the LED references.
 */
using System;
using System.Windows.Forms;
using System.Threading;
namespace BraraVia
{
    static class ActionNotifier
    {
        static Braravia.Controls.Led _WebLED;
        static Braravia.Controls.Led _AnnouncerLED;
        static Braravia.Controls.Led _RecorderLED;
        static StatusStrip _StatusLine;
        static ToolStripStatusLabel _ConnectionCountBox;
        static ToolStripStatusLabel _ServedCountBox;
        static ToolStripStatusLabel _StreamCountBox;

        /// <summary>
        /// Created by Start; Action and Stop both call through it, so both need Start to have run
        /// first.
        /// </summary>
        static ActionNotifierWorker aw;
        static Thread ActionThread;

        public static Braravia.Controls.Led WebLED { get { return _WebLED; } set { _WebLED = value; } }
        public static Braravia.Controls.Led AnnouncerLED { get { return _AnnouncerLED; } set { _AnnouncerLED = value; } }
        public static Braravia.Controls.Led RecorderLED { get { return _RecorderLED; } set { _RecorderLED = value; } }
        public static StatusStrip StatusLine { get { return _StatusLine; } set { _StatusLine = value; } }
        public static ToolStripStatusLabel ConnectionCountBox { get { return _ConnectionCountBox; } set { _ConnectionCountBox=value; } }
        public static ToolStripStatusLabel StreamCountTextBox { get { return _StreamCountBox; } set { _StreamCountBox = value; } }
        public static ToolStripStatusLabel ServedCountTextBox { get { return _ServedCountBox; } set { _ServedCountBox = value; } }

        public enum ActionType
        {
            WebServerStarted,
            WebServerStopped,
            WebServing,
            WebIdle,
            AnnouncerStarted,
            AnnouncerStopped,
            Announcing,
            AnnouncerIdle,
            uPnPWorkerStarted,
            uPnPWorkerStopped,
            RecorderStarted,
            RecoderStopped,
            RecorderStartFailed,
            bMonitorStarted,
            bMonitorStopped,
            TCP_Connect,
            TCP_Disconnect,
            TCP_Reset,
            StreamCountChanged,
            ImageServed
        }
        /// <summary>
        /// The parameter travels with the event to the worker unchanged; the overload below sends 0
        /// instead.
        /// </summary>
        public static void Action(ActionType at, int actionParameter)
        {
            aw.AddAction(new ActionSourceEvent(at,actionParameter));
        }

        public static void Action(ActionType at)
        {
            aw.AddAction(new ActionSourceEvent(at,0));
        }
        
        /// <summary>
        /// The control references are copied into the worker at this point, so controls assigned to
        /// the properties after Start never reach it.
        /// </summary>
        internal static void Start()
        {
            aw = new ActionNotifierWorker();
            aw.WebLed = _WebLED;
            aw.AnnLed = _AnnouncerLED;
            aw.RecLed = _RecorderLED;
            aw.CntBox = _ConnectionCountBox;
            aw.StrmBox = _StreamCountBox;
            aw.SrvdBox = _ServedCountBox;
            aw.StatusLine = _StatusLine;

            ActionThread = new Thread(new ThreadStart(aw.Run));
            ActionThread.Name = "Action Worker";
            ActionThread.Start();
        }

        /// <summary>
        /// Join blocks until the worker's Run returns, so the LED fields are cleared only after the
        /// thread has ended. The status strip and label fields keep their references.
        /// </summary>
        public static void Stop()
        {
            aw.ShutDownRequest();
            ActionThread.Join();
            
            _WebLED = null;
            _AnnouncerLED = null;
            _RecorderLED = null;
        }
    }

    /// <summary>
    /// Pairs an event type with its integer parameter; this is the unit Action passes to the
    /// worker.
    /// </summary>
    class ActionSourceEvent
    {
        ActionNotifier.ActionType atype;
        int asource;

        public ActionNotifier.ActionType Atype { get { return atype; } set { atype = value; } }
        public int Asource { get { return asource; } set { asource = value; } }

        public ActionSourceEvent(ActionNotifier.ActionType t, int i)
        {
            atype = t;
            asource = i;
        }

    }

}
