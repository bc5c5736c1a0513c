/*
 * Tests the web server end to end. A class fixture starts one NetSnapWebServer on a free loopback
 * port with two camera controls, and each test talks to it over raw TCP or a WebSocket client.
 * Request writes an HTTP/1.1 request by hand and splits the reply at the first blank line into
 * head and body. The body is compared with files from the Pages folder or decoded as an image.
 * Stream counts live in the static BraraViaMain.WebSessions, so tests that open push streams wait
 * for that count to fall back to zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace BraraVia.Tests
{
    /// <summary>The web server on a free port with the two local stand-in cameras, as StartWebServer runs it.</summary>
    public class WebServerFixture : IDisposable
    {
        public readonly int Port = Net.FreePort();
        public readonly WDMCamControl Ptz, Plain;
        private readonly NetSnapWebServer _server;

        public WebServerFixture()
        {
            // Ptz is device index 0 and Plain index 1. The tests' assertions show that camera=1 in
            // a URL addresses Ptz and camera=2 addresses Plain.
            Ptz = Ui.Camera(0, CameraTests.FrontDoor(0));
            Plain = Ui.Camera(1, CameraTests.FrontDoor(1));
            // what BuildLicense sets from a configuration with two streams
            BraraViaMain.LicenseNumber = new LIILicenseNumber("0012-2002-004321");
            // This matches the licence's last group, which the status page prints as 004321.
            BraraViaMain.ulCameraIDNumber = 4321;
            // Only two stream sessions are allowed at once; the push test relies on a third being
            // turned away.
            BraraViaMain.WebSessions.SessionLimit = 2;
            _server = new NetSnapWebServer
            {
                ServerOptions = new ServerOptionsRecord { HttpPort = (ushort)Port },
                CamList = new List<WDMCamControlBase> { Ptz, Plain },
                WebFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pages")
            };
            Assert.True(_server.Run());
            // Run can return before connections are accepted, so this retries a connection up to
            // 50 times, 100 ms apart.
            for (int i = 0; i < 50; i++)
            {
                try { new TcpClient("127.0.0.1", Port).Close(); break; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public void Dispose()
        {
            // The server is stopped before the cameras it serves from are released.
            _server.Stop();
            Ui.Release(Ptz);
            Ui.Release(Plain);
        }
    }

    public class WebServerTests : IClassFixture<WebServerFixture>
    {
        private readonly WebServerFixture _web;

        public WebServerTests(WebServerFixture web)
        {
            _web = web;
        }

        private class Reply
        {
            public string Head;
            public byte[] Body;
            /// <summary>
            /// Text and Picture decode the body on every access; Picture throws if the body is not
            /// an image.
            /// </summary>
            public string Text { get { return Encoding.ASCII.GetString(Body); } }
            public Image Picture { get { return Image.FromStream(new MemoryStream(Body)); } }
        }

        /// <summary>
        /// Returns the first index at which what occurs in data, or -1. When what is longer than
        /// data, the loop never runs.
        /// </summary>
        private static int IndexOf(byte[] data, byte[] what)
        {
            for (int i = 0; i <= data.Length - what.Length; i++)
            {
                int k = 0;
                while (k < what.Length && data[i + k] == what[k])
                    k++;
                if (k == what.Length)
                    return i;
            }
            return -1;
        }

        /// <summary>Sends a request and reads the reply until the server closes or readFor ms pass.</summary>
        private Reply Request(string path, string method = "GET", string body = null, int readFor = 5000)
        {
            using (TcpClient c = new TcpClient("127.0.0.1", _web.Port))
            {
                NetworkStream s = c.GetStream();
                // Connection: close asks the server to end the connection after the reply, which
                // is what normally ends the read loop below.
                string req = method + " " + path + " HTTP/1.1\r\nHost: 127.0.0.1\r\nConnection: close\r\n";
                // Content-Length uses the string length, which equals the byte count because the
                // body is sent as ASCII.
                if (body != null)
                    req += "Content-Type: application/x-www-form-urlencoded\r\nContent-Length: " + body.Length + "\r\n";
                byte[] bytes = Encoding.ASCII.GetBytes(req + "\r\n" + (body ?? ""));
                s.Write(bytes, 0, bytes.Length);
                MemoryStream all = new MemoryStream();
                byte[] buf = new byte[65536];
                DateTime end = DateTime.Now.AddMilliseconds(readFor);
                // The deadline is checked only between reads. ReadTimeout bounds a read that
                // blocks, as on a push stream that never closes, and the IOException it raises
                // just ends reading.
                s.ReadTimeout = readFor;
                try
                {
                    int n;
                    while (DateTime.Now < end && (n = s.Read(buf, 0, buf.Length)) > 0)
                        all.Write(buf, 0, n);
                }
                catch (IOException) { }
                byte[] data = all.ToArray();
                int split = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"));
                // split is where the blank line after the headers starts, and the body begins 4
                // bytes later.
                Assert.True(split > 0, "no reply to " + path);
                return new Reply { Head = Encoding.ASCII.GetString(data, 0, split), Body = data.Skip(split + 4).ToArray() };
            }
        }

        private static byte[] Served(string file)
        {
            return File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pages", file));
        }

        [Fact]
        public void ServesPagesAndNothingOutsideTheWebFolder()
        {
            Reply index = Request("/");
            Assert.StartsWith("HTTP/1.1 200", index.Head);
            Assert.Matches("Content-Type: ?text/html", index.Head);
            // The body must match, byte for byte, index.htm in the Pages folder next to the test
            // binaries.
            Assert.Equal(Served("index.htm"), index.Body);

            Assert.StartsWith("HTTP/1.1 404", Request("/nosuch.htm").Head);
            // hyphen, tilde and percent-encoding are valid in a URL
            Assert.StartsWith("HTTP/1.1 404", Request("/no-such~page%20.htm").Head);
            // A path climbing out of the web folder gets 404, like any missing page.
            Assert.StartsWith("HTTP/1.1 404", Request("/../BraraVia.exe.config").Head);
        }

        [Fact]
        public void SnapshotsScaleAndMissingCamerasGetTheOfflinePicture()
        {
            Reply full = Request("/netsnap.jpg");
            Assert.Matches("Content-Type: ?image/jpeg", full.Head);
            Assert.Equal(new Size(320, 240), full.Picture.Size);
            // scale=50 halves each side of the 320×240 picture to 160×120.
            Assert.Equal(new Size(160, 120), Request("/netsnap.jpg?camera=2&scale=50&compress=30").Picture.Size);
            // A camera number with no camera behind it gets the offline.gif bytes.
            Assert.Equal(Served("offline.gif"), Request("/netsnap.jpg?camera=9").Body);
        }

        private static int Parts(Reply r)
        {
            // Each occurrence of the multipart boundary string counts as one part.
            return Regex.Matches(Encoding.ASCII.GetString(r.Body), "--PritaNiaNetSnap").Count;
        }

        [Fact]
        public void PushStreamsJpegsUntilTheStreamLimit()
        {
            // Streams from earlier tests can still be counted until the server notices they are
            // closed.
            NoStreamsLeft();
            Reply push = Request("/push", readFor: 1500);
            Assert.Contains("multipart/x-mixed-replace", push.Head);
            Assert.Contains("PritaNiaNetSnap", push.Head);
            Assert.True(Parts(push) >= 2, Parts(push) + " parts");
            // FF D8 FF opens a JPEG; it has to come after some part headers, hence an index above
            // 0.
            Assert.True(IndexOf(push.Body, new byte[] { 0xFF, 0xD8, 0xFF }) > 0, "no JPEG in the stream");

            Assert.True(Parts(Request("/push_always", readFor: 1500)) >= 2);

            // two streams are licensed: a third gets busy.jpg
            NoStreamsLeft();
            // Both clients send a push request and never read, holding two sessions open while a
            // third asks.
            using (TcpClient a = OpenStream(), b = OpenStream())
            {
                // Gives the server time to register both sessions before the count is checked.
                Thread.Sleep(500);
                Assert.Equal(2, BraraViaMain.WebSessions.ActiveStreamSessions);
                Reply busy = Request("/push", readFor: 1500);
                // The third client's body carries busy.jpg in place of camera pictures.
                Assert.True(IndexOf(busy.Body, Served("busy.jpg")) >= 0, "not busy.jpg");
            }
            NoStreamsLeft();
        }

        /// <summary>The server notices a closed stream at its next write.</summary>
        private static void NoStreamsLeft()
        {
            // Waits up to 100 × 100 ms for every stream to be counted off.
            for (int i = 0; i < 100 && BraraViaMain.WebSessions.ActiveStreamSessions > 0; i++)
                Thread.Sleep(100);
            Assert.Equal(0, BraraViaMain.WebSessions.ActiveStreamSessions);
        }

        private TcpClient OpenStream()
        {
            TcpClient c = new TcpClient("127.0.0.1", _web.Port);
            // Without Connection: close the server keeps streaming until the client is disposed.
            byte[] req = Encoding.ASCII.GetBytes("GET /push HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n");
            c.GetStream().Write(req, 0, req.Length);
            return c;
        }

        [Fact]
        public void StatusPagesNameTheLicenceAndTheCameras()
        {
            string status = Request("/status?camera=1").Text;
            // The version line carries the licence number set by the fixture, and the ID is
            // zero-padded to six digits.
            Assert.Contains("NetSnap Version: 2.0.0.9 - 0012-2002-004321\r\n", status);
            Assert.Contains("ID Number: 004321", status);
            Assert.Contains("Available Cameras: 0, 1", status);
            // camera=1 is the pan-tilt control, so remote control shows TRUE there and FALSE for
            // camera 2.
            Assert.Contains("RCM enabled: TRUE", status);
            Assert.Contains("RCM enabled: FALSE", Request("/status?camera=2").Text);

            Reply x = Request("/xstatus");
            Assert.Contains("text/xml", x.Head);
            Assert.Equal("2.0.0.9", Xml(x.Text, "Version"));
        }

        private static string Xml(string text, string tag)
        {
            // Returns the text inside the first tag of that name, or an empty string when none is
            // found.
            return Regex.Match(text, "<" + tag + ">([^<]*)</" + tag + ">").Groups[1].Value;
        }

        [Fact]
        public void RemoteControlUnderALock()
        {
            // A granted lock gives a non-zero session id and a ttl from 110 to 120.
            Reply lockReply = Request("/requestlock?camera=1");
            string id = Xml(lockReply.Text, "ID");
            Assert.NotEqual("0", id);
            Assert.InRange(int.Parse(Xml(lockReply.Text, "ttl")), 110, 120);
            // While the lock is held, nslocked.gif serves the locked picture, and a second lock
            // request gets ID 0.
            Assert.Equal(Served("nslocked.gif"), Request("/nslocked.gif?camera=1").Body);
            Assert.Equal("0", Xml(Request("/requestlock?camera=1").Text, "ID"));

            // A snapshot request carrying the lock's session id also moves the camera.
            Request("/netsnap.jpg?camera=1&pan=100&tilt=20&sessionid=" + id);
            Assert.Equal(100, _web.Ptz.PanPos);
            Assert.Equal(20, _web.Ptz.TiltPos);
            // rcm answers with remote control availability, then the current positions as
            // name:value fields separated by commas.
            Assert.StartsWith("RCMV:1,Pan:100,Tilt:20,", Request("/rcm?camera=1").Text);

            // another session's moves are ignored while the lock is held
            Request("/netsnap.jpg?camera=1&pan=50&sessionid=" + (int.Parse(id) + 1));
            Assert.Equal(100, _web.Ptz.PanPos);

            // A form POST to rcm from the lock holder moves pan, tilt and zoom, including to a
            // negative pan.
            Request("/rcm?camera=1", "POST", "pan=-30&tilt=10&zoom=40&sessionid=" + id);
            Assert.Equal(-30, _web.Ptz.PanPos);
            Assert.Equal(10, _web.Ptz.TiltPos);
            Assert.Equal(40, _web.Ptz.ZoomPos);

            // Releasing answers ID 0, and the lock picture switches to the unlocked one.
            Assert.Equal("0", Xml(Request("/releaselock?camera=1&sessionid=" + id).Text, "ID"));
            Assert.Equal(Served("nsunlocked.gif"), Request("/nslocked.gif?camera=1").Body);

            // Camera 2 has no remote control, so its rcm reply starts with RCMV:0.
            Assert.StartsWith("RCMV:0,", Request("/rcm?camera=2").Text);
        }

        private ClientWebSocket Socket(string path)
        {
            ClientWebSocket ws = new ClientWebSocket();
            // Wait(5000) returns false on timeout without throwing, so the state check is what
            // fails a slow connect.
            ws.ConnectAsync(new Uri("ws://127.0.0.1:" + _web.Port + path), CancellationToken.None).Wait(5000);
            Assert.Equal(WebSocketState.Open, ws.State);
            return ws;
        }

        private static void SendText(ClientWebSocket ws, string text)
        {
            ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None).Wait(5000);
        }

        private static KeyValuePair<WebSocketMessageType, byte[]> Receive(ClientWebSocket ws)
        {
            MemoryStream ms = new MemoryStream();
            byte[] buf = new byte[65536];
            WebSocketReceiveResult r;
            // A message may come in several frames. The pieces are joined until EndOfMessage, and
            // the last frame's type is returned.
            do
            {
                var t = ws.ReceiveAsync(new ArraySegment<byte>(buf), CancellationToken.None);
                // Fails after 5 s instead of blocking the test run.
                Assert.True(t.Wait(5000), "nothing received");
                r = t.Result;
                ms.Write(buf, 0, r.Count);
            } while (!r.EndOfMessage);
            return new KeyValuePair<WebSocketMessageType, byte[]>(r.MessageType, ms.ToArray());
        }

        private static string ReceiveText(ClientWebSocket ws)
        {
            return Encoding.UTF8.GetString(Receive(ws).Value);
        }

        [Fact]
        public void ChatReachesEveryoneWithHtmlStripped()
        {
            NoStreamsLeft();
            // Each join announcement goes to every client, the sender included, so each side reads
            // one message per join before the next step.
            ClientWebSocket ann = Socket("/chat"), bob = Socket("/chat");
            SendText(ann, "joined:Ann");
            Assert.Contains("Ann", ReceiveText(ann));
            Assert.Contains("Ann", ReceiveText(bob));
            SendText(bob, "joined:Bob");
            ReceiveText(ann);
            ReceiveText(bob);

            // Tags are stripped from chat text before it is sent on, and the sender gets the
            // stripped copy too.
            SendText(ann, "text:<b>hello");
            string toBob = ReceiveText(bob);
            Assert.Contains("hello", toBob);
            Assert.DoesNotContain("<b>hello", toBob);
            Assert.Contains("hello", ReceiveText(ann));

            // a message longer than one read, in frames that arrive together
            string longText = new string('x', 300);
            // Both are sent before bob reads anything, and bob must still get them as two messages
            // in order.
            SendText(ann, "text:" + longText);
            SendText(ann, "text:again");
            Assert.Contains(longText, ReceiveText(bob));
            Assert.Contains("again", ReceiveText(bob));

            ann.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(5000);
            bob.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(5000);
            Assert.Equal(WebSocketState.Closed, ann.State);
        }

        [Fact]
        public void VideoSocketSendsScaledJpegs()
        {
            // scale=50 halves every frame from 320×240.
            ClientWebSocket ws = Socket("/video?camera=1&scale=50");
            for (int i = 0; i < 3; i++)
            {
                var m = Receive(ws);
                Assert.Equal(WebSocketMessageType.Binary, m.Key);
                Assert.Equal(new Size(160, 120), Image.FromStream(new MemoryStream(m.Value)).Size);
            }
            // Abort drops the connection without a closing handshake.
            ws.Abort();

            // No camera has number 9.
            ClientWebSocket bad = Socket("/video?camera=9");
            var first = Receive(bad);
            // the test pattern with "Invalid Camera Number" written on it, then the close
            Assert.Equal(WebSocketMessageType.Binary, first.Key);
            Assert.Equal(new Size(320, 240), Image.FromStream(new MemoryStream(first.Value)).Size);
            // then the server's Close frame with a normal closure
            Assert.Equal(WebSocketMessageType.Close, Receive(bad).Key);
            Assert.Equal(WebSocketCloseStatus.NormalClosure, bad.CloseStatus);
            bad.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(5000);
        }
    }
}
