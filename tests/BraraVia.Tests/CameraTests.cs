/*
 * Exercises the camera controls end to end. The tests check that live frames change over time and
 * carry a caption, how pan, tilt and zoom positions land on the device, that a device without a
 * controller refuses movement, and that a network camera shows a JPEG fetched from a local HTTP
 * server with Basic authentication. They also check the matrix panel's cell layout, selection and
 * removal, and that the placeholder camera hands out a fresh bitmap each time. The helpers build a
 * captioned settings record, grab one frame and measure the caption's black background in the
 * bottom-left corner.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace BraraVia.Tests
{
    public class CameraTests
    {
        /// <summary>
        /// Also used by MainWindowTests. The caption is white on black at the bottom left, so
        /// CaptionBackground can find it.
        /// </summary>
        internal static CameraSettings FrontDoor(ushort number = 0)
        {
            CameraSettings cs = new CameraSettings(number, "x", "cam", 320, 240, false);
            cs.CaptionText = "Front door";
            cs.CaptionTextColor = Color.White;
            cs.CaptionTextBackground = Color.Black;
            cs.CapPosition = CaptionPosition.BOTTOM_LEFT;
            cs.TimeStampFormat = CaptionTimeStampFormat.HHMMSS24;
            return cs;
        }

        /// <summary>
        /// The capture time is discarded; only the bitmap matters to these tests.
        /// </summary>
        private static Bitmap Frame(WDMCamControlBase ctrl)
        {
            double t;
            return ctrl.CaptureImage(out t);
        }

        /// <summary>Share of the pixels in the caption's corner that are the caption's black background.</summary>
        private static double CaptionBackground(Bitmap b)
        {
            // The scan covers x 5..59 and y 222..233, which is 55 × 12 = 660 pixels, so a share
            // above 0.2 needs at least 133 pure black pixels. Pixels are compared through ToArgb
            // because Color equality also compares whether a colour is named, and GetPixel never
            // gives the named Color.Black.
            int black = 0, all = 0;
            for (int x = 5; x < 60; x++)
                for (int y = 222; y < 234; y++, all++)
                    if (b.GetPixel(x, y).ToArgb() == Color.Black.ToArgb()) black++;
            return (double)black / all;
        }

        /// <summary>The position the device holds, read as PtzModule reads it.</summary>
        private static int DevicePosition(WDMCamControl ctrl, DsNetSnap.CameraControlProperty p)
        {
            int value = 0;
            DsNetSnap.CameraControlFlags flags = 0;
            // The read must succeed. The flags are filled in but not checked.
            Assert.True(Ui.Run(() => ctrl.Camera.ControlGet(p, ref value, ref flags)));
            return value;
        }

        [Fact]
        public void LiveFramesMoveAndCarryTheCaption()
        {
            // This is camera 0, which has pan, tilt and zoom, as the asserts below require.
            WDMCamControl ctrl = Ui.Camera(0, FrontDoor());
            try
            {
                using (Bitmap a = Frame(ctrl))
                {
                    Thread.Sleep(1200); // the caption's time is set once a second
                    using (Bitmap b = Frame(ctrl))
                    {
                        Assert.Equal(new Size(320, 240), a.Size);
                        // Every second pixel of row 10 is compared, and the loop stops at the
                        // first difference. Both colours come from GetPixel, so != compares their
                        // values alone.
                        bool differ = false;
                        for (int x = 0; x < 320 && !differ; x += 2)
                            differ = a.GetPixel(x, 10) != b.GetPixel(x, 10);
                        Assert.True(differ, "successive frames are the same");
                        // The second frame is used because by then the caption's time has been
                        // drawn at least once.
                        Assert.True(CaptionBackground(b) > 0.2, "no caption at the bottom left");
                    }
                }
                Assert.True(ctrl.SupportsPanTilt);
                Assert.True(ctrl.SupportsZoom);
                ctrl.PanTo(100);
                ctrl.TiltTo(20);
                ctrl.ZoomTo(90);
                // 0..128 mapped onto the device's -100..100 (centre 64) and 0..100 (+1)
                Assert.Equal(56, DevicePosition(ctrl, DsNetSnap.CameraControlProperty.Pan));
                Assert.Equal(-68, DevicePosition(ctrl, DsNetSnap.CameraControlProperty.Tilt));
                Assert.Equal(71, DevicePosition(ctrl, DsNetSnap.CameraControlProperty.Zoom));
            }
            finally
            {
                // The release sits in finally so that the camera is freed even when an assert
                // fails.
                Ui.Release(ctrl);
            }
        }

        [Fact]
        public void SecondCameraHasNoPanTilt()
        {
            // a control not yet initialised, as /status may find it, answers without a controller
            WDMCamControl idle = Ui.Run(() => WDMCamControl.BuildCamControl(new System.Collections.Generic.List<WDMCamera>(WDMCamera.EnumerateWDMCams())[0], Ui.Host));
            Assert.False(idle.SupportsPanTilt);
            Assert.False(idle.SupportsZoom);
            Ui.Run(() => idle.Dispose());

            WDMCamControl ctrl = Ui.Camera(1, FrontDoor(1));
            try
            {
                Assert.False(ctrl.SupportsPanTilt);
                Assert.False(ctrl.SupportsZoom);
                // A camera without pan or tilt ignores the move and keeps PanPos at 0, yet it
                // still delivers 320-pixel frames.
                ctrl.PanTo(100);
                Assert.Equal(0, ctrl.PanPos);
                using (Bitmap b = Frame(ctrl))
                    Assert.Equal(320, b.Width);
            }
            finally
            {
                Ui.Release(ctrl);
            }
        }

        [Fact]
        public void NetworkCameraShowsTheFetchedPicture()
        {
            // The camera's HTTP server gets its own free port.
            int port = Net.FreePort();
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            string auth = null;
            // Each request records its Authorization header and is answered with a 640×480 all-red
            // JPEG. The loop ends when server.Stop in finally makes GetContext throw, and that
            // exception is swallowed. IsBackground keeps the thread from holding the test process
            // open.
            Thread t = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = server.GetContext();
                        auth = c.Request.Headers["Authorization"];
                        using (Bitmap red = new Bitmap(640, 480))
                        using (Graphics g = Graphics.FromImage(red))
                        {
                            g.Clear(Color.Red);
                            red.Save(c.Response.OutputStream, ImageFormat.Jpeg);
                        }
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true };
            t.Start();
            // The picture comes from BaseUrl followed by StreamPage, the address the server above
            // answers.
            CameraSettings cs = new CameraSettings(2, "x", "ip", 320, 240, true)
            {
                BaseUrl = "http://127.0.0.1:" + port, StreamPage = "/snap.jpg", Username = "user", Password = "pw", CaptionText = "IP"
            };
            // The caption is moved to the top left so that it stays clear of the sampled pixel at
            // (200, 200).
            cs.CapPosition = CaptionPosition.TOP_LEFT;
            WDMCamControl ctrl = Ui.Camera(2, cs);
            try
            {
                Thread.Sleep(500);
                using (Bitmap b = Frame(ctrl))
                {
                    // The picture is scaled to 320×240, so (200, 200) lies inside it. The loose
                    // bounds allow for the JPEG not keeping pure red.
                    Color c = b.GetPixel(200, 200);
                    Assert.True(c.R > 200 && c.G < 60 && c.B < 60, "not the camera's picture: " + c);
                }
                // The header must hold Basic authentication built from the Username and Password
                // above, Base64 of "user:pw" joined by a colon.
                Assert.Equal("Basic dXNlcjpwdw==", auth);
            }
            finally
            {
                Ui.Release(ctrl);
                // The camera is released before the server stops, so it does not fetch from a
                // stopped server.
                server.Stop();
            }
        }

        [Fact]
        public void MatrixPanelPlacesSelectsAndRemovesCameras()
        {
            Ui.Run(() =>
            {
                // The panel must sit in a hosted form for its layout to be checked.
                ViewPointPanel panel = new ViewPointPanel { Size = new Size(400, 300) };
                Ui.Host.Controls.Add(panel);
                panel.LayOut = LayOutMode.MultiImage;
                DummyCamera a = new DummyCamera { CameraNumber = 1 }, b = new DummyCamera { CameraNumber = 2 };
                CameraItem ia = new CameraItem(a), ib = new CameraItem(b);
                panel.Add(ia);
                panel.Add(ib);
                // the camera added in the matrix takes the second 160x120 cell
                Assert.Equal(new Size(160, 120), b.Size);
                // The expected x of 164 is the first cell's width of 160 plus 4 pixels.
                Assert.Equal(new Point(164, 2), b.Location);

                // a double click names the camera clicked, not the one selected
                Assert.Same(ib, panel.SelectedCamera);
                CameraItem clicked = null;
                panel.DoubleClickOnCamera += (s, e) => clicked = e.CamCtrl;
                // OnDoubleClick is protected, so it is invoked through reflection on camera a. The
                // event must name ia even though ib is selected.
                typeof(System.Windows.Forms.Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(a, new object[] { EventArgs.Empty });
                Assert.Same(ia, clicked);

                // the removed selected camera is no longer selected
                Assert.Same(ib, panel.RemoveLast());
                Assert.Null(panel.SelectedCamera);
                Ui.Host.Controls.Remove(panel);
                panel.Dispose();
                b.Dispose();
            });
        }

        [Fact]
        public void PlaceholderCameraServesACopyEachTime()
        {
            DummyCamera dc = Ui.Run(() => new DummyCamera());
            // The first frame is disposed. The second must still read blue, which shows that each
            // call returns its own bitmap and not a shared one spoiled by that dispose.
            Frame(dc).Dispose();
            using (Bitmap b = Frame(dc))
                Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(10, 10).ToArgb());
        }
    }
}
