/*
 * Writes timestamped, tagged log lines from any thread through one background worker. Logger is
 * the static front: the form sets LoggerBox and ShowDebugMessages, then Start creates a
 * LoggingWorker, hands it the list box and the flag, and runs its Run loop on a thread named
 * "Logger Worker". Append forwards to AddMessage, which prefixes the text by category and enqueues
 * it under a lock. Run dequeues each record, prints it to the console and, unless it is a debug
 * message while debug output is off, writes it to the log file and the list box. Stop requests
 * shutdown and waits until the queue has been drained.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace BraraVia
{
    /// <summary>
    /// One queued log entry; its time is taken when AddMessage enqueues it, not when Run writes it
    /// out.
    /// </summary>
    class LogMessageRecord
    {
        bool _Debug;
        string _Text;
        DateTime _LogTime;

        public bool Debug { get { return _Debug; } set { _Debug = value; } }
        public string Text { get { return _Text; } set { _Text = value; } }
        public DateTime LogTime { get { return _LogTime; } set { _LogTime = value; } }

        public LogMessageRecord(bool Dbg, DateTime tm, string Txt)
        {
            _Debug = Dbg;
            _LogTime = tm;
            _Text = Txt;
        }
    }
    static class Logger
    {
        private static ListBox _LoggerBox;
        static LoggingWorker lt;
        static Thread LoggingThread;
        static bool _LogDebugMessages = false;

        public enum LogType
        {
            MAIN,
            ANN,
            CAP,
            HHTP,
            UPNP,
            MON,
            OTHER
        }

        public static ListBox LoggerBox { get { return _LoggerBox; } set { _LoggerBox = value; } }

        public static bool ShowDebugMessages
        {
            get
            {
                return _LogDebugMessages;
            }
            set
            {
                _LogDebugMessages = value;
                // Passes the flag on to a running worker; Start hands it to a worker created later.
                if (lt != null)
                {
                    lt.ShowDebugMessages = value;
                }
            }
        }

        public static void Start()
        {
            lt = new LoggingWorker();
            lt.OutBoxControl = _LoggerBox;
            lt.ShowDebugMessages = _LogDebugMessages;

            LoggingThread = new Thread(new ThreadStart(lt.Run));
            LoggingThread.Name = "Logger Worker";
            LoggingThread.Start();
        }

        public static void Stop()
        {
            lt.ShutDownRequest();
            LoggingThread.Join();
            _LoggerBox = null;
        }
        
        /// <summary>
        /// Messages appended before Start has created the worker are dropped without any notice.
        /// </summary>
        public static void Append(bool bDebug,LogType logtype, string s)
        {
            if (lt == null) return;
            lt.AddMessage(bDebug,logtype, s);
        }

    }

    class LoggingWorker
    {

        bool _ShutDown;
        /// <summary>
        /// Shared by every caller of AddMessage and by the Run thread; each Enqueue and Dequeue
        /// happens under a lock on this queue, and the same lock guards the debug flag.
        /// </summary>
        Queue<LogMessageRecord> MessageQueue = new Queue<LogMessageRecord>();
        ListBox _lb;
        bool _ShowDebugMessages;
        string _LogFileName;

        internal LoggingWorker()
        {
            // GetDirectoryName strips the last segment of the common application data path, so the
            // log file sits in that folder's parent.
            _LogFileName =  System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.CommonAppDataPath), @"BraraVia.Log");
            _ShutDown = false;
        }

        internal ListBox OutBoxControl
        {
            set
            {
                _lb = value;
            }
        }

        internal bool ShowDebugMessages
        {
            set
            {
                lock (MessageQueue)
                {
                    _ShowDebugMessages = value;
                }
            }
        }

        internal void AddMessage(bool Dbg, Logger.LogType t, string s)
        {
            string Prefix;
            lock (MessageQueue)
            {
                // HHTP is written with the prefix "HTTP:", and any value outside the enum gets
                // "UNKNOWN:". For example, Append(false, LogType.CAP, "x") enqueues the text
                // "CAP:x".
                switch (t)
                {
                    case Logger.LogType.MAIN:
                        Prefix="MAIN:";
                        break;
                    case Logger.LogType.ANN:
                        Prefix="ANN:";
                        break;
                    case Logger.LogType.HHTP:
                        Prefix="HTTP:";
                        break;
                    case Logger.LogType.CAP:
                        Prefix="CAP:";
                        break;
                    case Logger.LogType.UPNP:
                        Prefix="UPNP:";
                        break;
                    case Logger.LogType.OTHER:
                        Prefix="OTHER:";
                        break;
                    case Logger.LogType.MON:
                        Prefix="MON:";
                        break;
                    default:
                        Prefix = "UNKNOWN:";
                        break;
                }
                MessageQueue.Enqueue(new LogMessageRecord(Dbg,DateTime.Now, Prefix + s));
            }
        }

        internal void ShutDownRequest()
        {
            _ShutDown = true;
        }

        /// <summary>
        /// Opens, appends to and closes the file for each line. Any exception is caught and
        /// discarded, so a failed write loses that line instead of ending the Run loop.
        /// </summary>
        private void WriteToLogFile(string s)
        {
            try
            {
                using (System.IO.StreamWriter fs = System.IO.File.AppendText(_LogFileName))
                {
                    fs.Write(s + "\r\n");
                    fs.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public void Run()
        {
            bool bGotItem;
            string DisplayText;
            LogMessageRecord msg;

            // Messages still queued when shutdown is asked for are written before the worker ends.
            while (!_ShutDown || MessageQueue.Count > 0)
            {
                lock (MessageQueue)
                {
                    if (MessageQueue.Count > 0)
                    {
                        bGotItem = true;
                        msg = MessageQueue.Dequeue();
                        DisplayText = msg.LogTime.ToLongTimeString() + " ";
                        DisplayText += msg.Text;

                        Console.WriteLine(DisplayText);
                        // The console receives every line. Non-debug lines always reach the list
                        // box and the file; debug lines reach them only while ShowDebugMessages is
                        // on.
                        if (!msg.Debug)
                        {
                            WriteToListBox(_lb, DisplayText);
                            WriteToLogFile(DisplayText);
                        }
                        else
                        {
                            if (_ShowDebugMessages)
                            {
                                WriteToLogFile(DisplayText);
                                WriteToListBox(_lb, DisplayText);                            	
                            }
                        }
                    }
                    else
                    {
                        bGotItem = false;
                    }
                }

                // Sleeps only after finding the queue empty, so a backlog is written out without
                // pauses.
                if (!bGotItem)
                {
                    Thread.Sleep(10);
                }
            }
            _lb = null;
        }
        private delegate void AddToListBoxDelegate(ListBox lb, string item);


        /// <summary>
        /// Run calls this on the worker thread, so it re-posts itself to the list box's UI thread
        /// with BeginInvoke and returns without waiting. On the UI thread it appends the line and,
        /// once the count passes 999, removes the oldest one: adding the 1000th line drops the
        /// count back to 999, which keeps the box at most 999 lines.
        /// </summary>
        private void WriteToListBox(ListBox lb, string s)
        {
            if (lb.InvokeRequired)
            {
                lb.BeginInvoke(new AddToListBoxDelegate(WriteToListBox), new object[] { lb, s });
            }
            else
            {
                lb.Items.Add(s);
                if (lb.Items.Count > 999)
                {
                    lb.Items.RemoveAt(0);
                }
            }
        }
    }
}
