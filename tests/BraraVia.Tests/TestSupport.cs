using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BraraVia.Tests
{
    /// <summary>
    /// A window thread for the controls under test: the camera controls paint and move the camera
    /// through Invoke, as they do inside the main window.
    /// </summary>
    public static class Ui
    {
        private static Form _host;

        public static Form Host
        {
            get { return _host; }
        }

        static Ui()
        {
            // the window thread must not touch this class's statics while this constructor runs
            ManualResetEvent ready = new ManualResetEvent(false);
            Form host = new Form { ShowInTaskbar = false, Size = new Size(700, 560) };
            Thread t = new Thread(() =>
            {
                host.Load += delegate
                {
                    Notifier.HandTheLeds(host);
                    ready.Set();
                };
                Application.Run(host);
            });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            ready.WaitOne();
            _host = host;
        }

        /// <summary>
        /// Runs f on the window thread from a timer tick, as a menu click runs: under Mono, work
        /// run inside Invoke can't let the camera threads' own Invoke calls through.
        /// </summary>
        public static T Run<T>(Func<T> f)
        {
            T result = default(T);
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            _host.BeginInvoke(new Action(() =>
            {
                System.Windows.Forms.Timer tick = new System.Windows.Forms.Timer { Interval = 1 };
                tick.Tick += delegate
                {
                    tick.Stop();
                    try { result = f(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                };
                tick.Start();
            }));
            done.WaitOne();
            if (error != null)
                throw new Exception("on the window thread", error);
            return result;
        }

        public static void Run(Action a)
        {
            Run(() => { a(); return 0; });
        }

        /// <summary>Builds a camera control on the window thread and initialises it as the main window does.</summary>
        public static WDMCamControl Camera(int index, CameraSettings cs, string recordings = null)
        {
            return Run(() =>
            {
                WDMCamera cam = new System.Collections.Generic.List<WDMCamera>(WDMCamera.EnumerateWDMCams())[index];
                WDMCamControl ctrl = WDMCamControl.BuildCamControl(cam, _host);
                ctrl.CamConfigRecord = cs;
                ctrl.CameraNumber = cs.CamNumber + 1;
                _host.Controls.Add(ctrl);
                Assert.Equal(0, ctrl.Intitalize(recordings ?? Path.GetTempPath()));
                ctrl.Start();
                return ctrl;
            });
        }

        public static void Release(WDMCamControl ctrl)
        {
            Run(() => { ctrl.Stop(); ctrl.ReleaseCamera(); _host.Controls.Remove(ctrl); ctrl.Dispose(); });
        }
    }

    /// <summary>The notifier the camera, recorder, server and announcer report to.</summary>
    public static class Notifier
    {
        /// <summary>
        /// Gives the notifier LEDs and counters on the host and starts it, as the main window
        /// does; again after a main window under test has stopped it.
        /// </summary>
        public static void HandTheLeds(Form host)
        {
            StatusStrip strip = new StatusStrip();
            ToolStripStatusLabel[] labels = { new ToolStripStatusLabel(), new ToolStripStatusLabel(), new ToolStripStatusLabel() };
            strip.Items.AddRange(labels);
            host.Controls.Add(strip);
            ActionNotifier.WebLED = new Braravia.Controls.Led();
            ActionNotifier.AnnouncerLED = new Braravia.Controls.Led();
            ActionNotifier.RecorderLED = new Braravia.Controls.Led();
            ActionNotifier.StatusLine = strip;
            ActionNotifier.ConnectionCountBox = labels[0];
            ActionNotifier.StreamCountTextBox = labels[1];
            ActionNotifier.ServedCountTextBox = labels[2];
            ActionNotifier.Start();
        }

    }

    public static class Net
    {
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }

    public static class Dirs
    {
        public static string NewTemp()
        {
            string d = Path.Combine(Path.GetTempPath(), "bv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }
    }
}
