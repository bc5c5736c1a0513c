/*
 * Drains a queue of action events on a worker thread and shows them on status LEDs and status-bar
 * counters of a Windows Forms window. Producers call AddAction from any thread. Run loops until
 * ShutDownRequest is called, dequeuing one event at a time under the same lock and dispatching it
 * by type to a handler that updates private counters or a bit mask. Control changes go through
 * TurnLED, TurnOnLED and the Update methods, which marshal onto the UI thread with BeginInvoke.
 * The LED and label properties must be set before events that use them arrive.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
namespace BraraVia {
    internal class ActionNotifierWorker {
        /// <summary>
        /// Set by ShutDownRequest and checked once per pass in Run; once it is true, the loop exits
        /// after finishing the current pass.
        /// </summary>
        private bool _ShutDown;

        /// <summary>
        /// Shared between producers calling AddAction and the thread in Run; every access takes a
        /// lock on the queue object itself.
        /// </summary>
        private Queue<ActionSourceEvent> ActionQueue = new Queue<ActionSourceEvent>();

        #region Get/Set

        internal Braravia.Controls.Led WebLed {
            get { return _WebLed; }
            set { _WebLed = value; }
        }

        private Braravia.Controls.Led _WebLed;

        internal Braravia.Controls.Led AnnLed {
            get { return _AnnLed; }
            set { _AnnLed = value; }
        }

        private Braravia.Controls.Led _AnnLed;

        internal Braravia.Controls.Led RecLed {
            get { return _RecLed; }
            set { _RecLed = value; }
        }

        private Braravia.Controls.Led _RecLed;

        internal StatusStrip StatusLine {
            get { return _StatusLine; }
            set { _StatusLine = value; }
        }

        private StatusStrip _StatusLine;

        internal ToolStripStatusLabel CntBox {
            get { return _CntBox; }
            set { _CntBox = value; }
        }

        private ToolStripStatusLabel _CntBox;

        internal ToolStripStatusLabel StrmBox {
            get { return _StrmBox; }
            set { _StrmBox = value; }
        }

        private ToolStripStatusLabel _StrmBox;

        internal ToolStripStatusLabel SrvdBox {
            get { return _SrvdBox; }
            set { _SrvdBox = value; }
        }

        private ToolStripStatusLabel _SrvdBox;

        #endregion

        /// <summary>
        /// Only raises the flag. Run notices it at the top of its next pass, so an event being
        /// handled, or up to 10 ms of sleep, can finish first. Events still queued are not handled.
        /// </summary>
        internal void ShutDownRequest ()
        {
            _ShutDown = true;
        }

        /// <summary>
        /// Runs on its own thread and handles at most one event per pass. It sleeps 10 ms only when
        /// the queue was empty, so a backlog drains without pauses.
        /// </summary>
        public void Run ()
        {
            bool haveAction;

            while (!_ShutDown)
            {
                lock (ActionQueue)
                {
                    if (ActionQueue.Count > 0)
                    {
                        haveAction = true;
                        // The handler runs while the queue lock is held, so AddAction callers wait
                        // until it returns; handlers post UI work with BeginInvoke rather than
                        // waiting on it.
                        HandleAction(ActionQueue.Dequeue());
                    }
                    else
                        haveAction = false;
                }

                if (!haveAction)
                    Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Routes each event by Atype. Asource is read only for recorder events, as the camera ID,
        /// and for StreamCountChanged, as the new count. The uPnP and monitor types, and any
        /// unlisted type, are consumed with no effect.
        /// </summary>
        private void HandleAction (ActionSourceEvent ae)
        {
            switch (ae.Atype) {
                case ActionNotifier.ActionType.WebServerStarted:
                case ActionNotifier.ActionType.WebServerStopped:
                case ActionNotifier.ActionType.WebServing:
                case ActionNotifier.ActionType.WebIdle:
                    HandleWebServerAction (ae.Atype);
                    break;
                case ActionNotifier.ActionType.AnnouncerStarted:
                case ActionNotifier.ActionType.AnnouncerStopped:
                case ActionNotifier.ActionType.Announcing:
                case ActionNotifier.ActionType.AnnouncerIdle:
                    HandleAnnouncerAction (ae.Atype);
                    break;
                case ActionNotifier.ActionType.RecorderStarted:
                case ActionNotifier.ActionType.RecoderStopped:
                    HandleRecorderAction (ae.Atype, ae.Asource);
                    break;
                case ActionNotifier.ActionType.TCP_Connect:
                case ActionNotifier.ActionType.TCP_Disconnect:
                case ActionNotifier.ActionType.TCP_Reset:
                    HandleTCPAction (ae.Atype);
                    break;
                case ActionNotifier.ActionType.StreamCountChanged:
                    // The new total arrives in Asource and replaces the count rather than being
                    // added to it.
                    StreamCount = ae.Asource;
                    HandleStreamAction (ae.Atype);
                    break;
                case ActionNotifier.ActionType.ImageServed:
                    HandleImageServed (ae.Atype);
                    break;
                case ActionNotifier.ActionType.uPnPWorkerStarted:
                case ActionNotifier.ActionType.uPnPWorkerStopped:
                case ActionNotifier.ActionType.bMonitorStarted:
                case ActionNotifier.ActionType.bMonitorStopped:
                    break;
            }
        }

        /// <summary>
        /// One bit per camera ID, set while that camera records; zero means no camera is recording.
        /// </summary>
        private uint CamRecorderStatus;

        private void HandleRecorderAction (ActionNotifier.ActionType at, int CameraID)
        {
            switch (at) {
                case ActionNotifier.ActionType.RecorderStarted:
                    // Example: CameraID 3 sets bit value 8. Starting the same camera twice leaves
                    // one bit set, so duplicate starts are not counted twice.
                    CamRecorderStatus |= (uint)1 << CameraID;
                    break;
                case ActionNotifier.ActionType.RecoderStopped:
                    // Clears only this camera's bit, so stopping a camera that was not recording
                    // changes nothing.
                    CamRecorderStatus &= ~((uint)1 << CameraID);
                    break;
            }

            // The LED stays on and red while any bit is set. For example, after cameras 0 and 2
            // start (mask 5) and camera 0 stops (mask 4), it stays lit.
            if (CamRecorderStatus == 0) {
                TurnOnLED (RecLed, false);
            } else {
                TurnOnLED (RecLed, true);
                TurnLED (RecLed, Color.Red);
            }
        }

        /// <summary>
        /// On/off follows announcer start and stop, while the colour tracks activity: red while
        /// announcing, green when idle.
        /// </summary>
        private void HandleAnnouncerAction (ActionNotifier.ActionType at)
        {
            switch (at) {
                case ActionNotifier.ActionType.AnnouncerStarted:
                    TurnOnLED (AnnLed, true);
                    break;
                case ActionNotifier.ActionType.AnnouncerStopped:
                    TurnOnLED (AnnLed, false);
                    break;
                case ActionNotifier.ActionType.Announcing:
                    TurnLED (AnnLed, Color.Red);
                    break;
                case ActionNotifier.ActionType.AnnouncerIdle:
                    TurnLED (AnnLed, Color.Green);
                    break;
            }
        }

        /// <summary>
        /// Same scheme as the announcer LED: start and stop switch it on and off, serving turns it
        /// red and idle turns it green.
        /// </summary>
        private void HandleWebServerAction (ActionNotifier.ActionType at)
        {
            switch (at) {
                case ActionNotifier.ActionType.WebServerStarted:
                    TurnOnLED (WebLed, true);
                    break;
                case ActionNotifier.ActionType.WebServerStopped:
                    TurnOnLED (WebLed, false);
                    break;
                case ActionNotifier.ActionType.WebServing:
                    TurnLED (WebLed, Color.Red);
                    break;
                case ActionNotifier.ActionType.WebIdle:
                    TurnLED (WebLed, Color.Green);
                    break;
            }
        }

        /// <summary>
        /// Running count shown in CntBox. Connect adds one, disconnect subtracts one, and TCP_Reset
        /// forces it back to zero.
        /// </summary>
        private int TCPConnections;

        private void HandleTCPAction (ActionNotifier.ActionType at)
        {
            switch (at) {
                case ActionNotifier.ActionType.TCP_Connect:
                    TCPConnections++;
                    break;
                case ActionNotifier.ActionType.TCP_Disconnect:
                    TCPConnections--;
                    break;
                case ActionNotifier.ActionType.TCP_Reset:
                    TCPConnections = 0;
                    break;
            }
            UpdateConnectionCount ();
        }
        /// <summary>
        /// Sets the color of the LED
        /// </summary>
        private void TurnLED (Braravia.Controls.Led ld, Color color)
        {

            // When called off the UI thread, the method re-posts itself through BeginInvoke so the
            // colour is set on the control's own thread; the call returns at once.
            if (ld.InvokeRequired) {
                ld.BeginInvoke (new TurnLedDelegate (TurnLED), ld, color);
            } else {
                ld.color = color;
            }
        }

        private void TurnOnLED (Braravia.Controls.Led ld, bool p)
        {
            if (ld.InvokeRequired) {
                // Marshals the same way as TurnLED, re-posting itself with the on/off flag.
                ld.BeginInvoke (new EnableWebLEDDelegate (TurnOnLED), ld, p);
            } else {
                ld.on = p;
            }
        }

        private void UpdateConnectionCount ()
        {
            // TCPConnections is read when updateTBMethod runs on the UI thread, not when the
            // update is posted. Several quick changes may therefore show only the latest value.
            if (_StatusLine.InvokeRequired) {
                _StatusLine.BeginInvoke (new UpdateConnectionCountDelegate (updateTBMethod));
            } else {
                updateTBMethod ();
            }
        }

        public  void updateTBMethod ()
        {
            _CntBox.Text = TCPConnections.ToString ();
        }
        private int StreamCount;

        private void HandleStreamAction (ActionNotifier.ActionType at)
        {
            if (at == ActionNotifier.ActionType.StreamCountChanged)
                UpdateStreamCount ();
        }

        private void UpdateStreamCount ()
        {
            // When the status strip needs marshaling, posts updateSTMethod, which reads
            // StreamCount as it stands when it runs on the UI thread.
            if (_StatusLine.InvokeRequired) {
                _StatusLine.BeginInvoke (new UpdateStreamCountDelegate (updateSTMethod));
            }

        }

        public  void updateSTMethod ()
        {
            _StrmBox.Text = StreamCount.ToString ();
        }
        private int ServedCount;

        /// <summary>
        /// Each ImageServed event adds one to ServedCount, which SrvdBox displays.
        /// </summary>
        private void HandleImageServed (ActionNotifier.ActionType at)
        {
            switch (at) {
                case ActionNotifier.ActionType.ImageServed:
                    ServedCount++;
                    break;
            }
            UpdateImagesServedCount ();
        }

        private void UpdateImagesServedCount ()
        {
            if (_StatusLine.InvokeRequired) {
                _StatusLine.BeginInvoke (new UpdateServedCountDelegate (updateServedMethod));
            }
        }

        public  void updateServedMethod ()
        {
            _SrvdBox.Text = ServedCount.ToString ();
        }

        /// <summary>
        /// Callable from any thread. It only enqueues under the lock; the event is handled later on
        /// the thread running Run.
        /// </summary>
        internal void AddAction (ActionSourceEvent ae)
        {
            lock (ActionQueue) {
                ActionQueue.Enqueue (ae);
            }
        }

        #region delagate's
        /// <summary>
        /// Signatures used with BeginInvoke to re-post TurnOnLED, TurnLED and the three label
        /// updaters onto the UI thread.
        /// </summary>
        private delegate void EnableWebLEDDelegate (Braravia.Controls.Led ld, bool bEnable);
        private delegate void TurnLedDelegate (Braravia.Controls.Led ld, Color c);
        private delegate void UpdateConnectionCountDelegate ();
        private delegate void UpdateServedCountDelegate ();
        private delegate void UpdateStreamCountDelegate ();
        #endregion
    }
}
