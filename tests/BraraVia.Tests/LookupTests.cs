/*
 * Runs LookupService.exe under mono as a separate process on a free port, reporting version 2010,
 * and shares it among the lookup tests as a class fixture. The fixture collects every line the
 * service prints, so a test can wait until a request has shown up. The tests cover the version
 * check, refused registrations, a malformed licence number and an unreachable server, and the
 * announcer reporting its port and camera descriptions. Nowhere is a port that was free when taken
 * and has no listener, and it serves as the unreachable server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BraraVia.Announcer;
using BraraVia.Announcer.Models;
using Xunit;

namespace BraraVia.Tests
{
    /// <summary>The lookup stand-in run as its own process, reporting version 2010.</summary>
    public class LookupFixture : IDisposable
    {
        public readonly string Url;
        private readonly Process _service;
        /// <summary>
        /// The process's output thread adds to this list while tests read it, so every access locks
        /// it.
        /// </summary>
        private readonly List<string> _printed = new List<string>();

        public LookupFixture()
        {
            int port = Net.FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            // The arguments are the port and the version 2010 that the version test expects.
            _service = Process.Start(new ProcessStartInfo("mono",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LookupService.exe") + " " + port + " 2010")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The event gives null Data once the output stream closes, which is why WaitFor skips
            // null lines.
            _service.OutputDataReceived += (s, e) => { lock (_printed) _printed.Add(e.Data); };
            _service.BeginOutputReadLine();
            // The banner is printed only after the listener has started, so no request can come
            // before the service accepts it.
            WaitFor("Lookup stand-in on");
        }

        /// <summary>The first line the stand-in printed that holds all the parts, waiting up to 10 s.</summary>
        public string WaitFor(params string[] parts)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (_printed)
                {
                    // All lines printed so far are searched, including those from earlier tests in
                    // the class, so any request made before matches too.
                    string line = _printed.FirstOrDefault(l => l != null && parts.All(l.Contains));
                    if (line != null)
                        return line;
                }
                Thread.Sleep(100);
            }
            // On timeout, everything printed so far goes into the message.
            lock (_printed)
                throw new Exception("the lookup stand-in printed no line with " + string.Join(", ", parts) + ":\n" + string.Join("\n", _printed));
        }

        public void Dispose()
        {
            _service.Kill();
        }
    }

    public class LookupTests : IClassFixture<LookupFixture>
    {
        private readonly LookupFixture _lookup;
        /// <summary>
        /// Computed once for the class. Requests to it fail to connect.
        /// </summary>
        private static readonly string Nowhere = "http://127.0.0.1:" + Net.FreePort() + "/";

        public LookupTests(LookupFixture lookup)
        {
            _lookup = lookup;
        }

        private static ApiState ApiStateFrom(string url)
        {
            ApiStateInfo info = new ApiStateInfo();
            info.Start(url);
            // Start is polled up to 50 × 100 ms = 5 s. GetResult stays null when no answer
            // arrives, and that null is returned.
            for (int i = 0; i < 50 && info.GetResult() == null; i++)
                Thread.Sleep(100);
            return info.GetResult();
        }

        [Fact]
        public void VersionCheckReadsTheServicesVersion()
        {
            // 2010 is the version the fixture passed on the command line.
            Assert.Equal(2010, ApiStateFrom(_lookup.Url).CurrentBraraViaVersion);
            Assert.Null(ApiStateFrom(Nowhere));
        }

        private static int Register(string url, string licence, out string error)
        {
            // The server address is a static setting, so it is set before each job is built, and
            // it stays set for later tests.
            CompileInfo.LookupServerUrl = url;
            QuickRegistrationJob job = new QuickRegistrationJob(new BackgroundWorker { WorkerReportsProgress = true }, new ConfigRecord());
            int r = job.Run(licence, "KEY", "me@example.org", false);
            error = job.ErrorMsg;
            return r;
        }

        [Fact]
        public void RegistrationIsRefused()
        {
            string error;
            // The service answers a register request with Succeeded false, and the job gives 4
            // with the service's reason phrase as its error.
            Assert.Equal(4, Register(_lookup.Url, "0012-2005-004321", out error));
            Assert.Equal("This lookup service grants no licences", error);
            _lookup.WaitFor("/api/Register/");

            // The shorter number gives the same 4 but a different message.
            Assert.Equal(4, Register(_lookup.Url, "12-2005-4321", out error));
            Assert.Equal("Invalid License Number", error);

            // With no server answering, the code is 3.
            Assert.Equal(3, Register(Nowhere, "0012-2005-004321", out error));
        }

        [Fact]
        public void AnnouncerReportsPortAndCamerasAndStops()
        {
            Ui.Run(() => { }); // the notifier the announcer reports to
            CompileInfo.LookupServerUrl = _lookup.Url;
            // These are the licence fields of a registered installation.
            ConfigRecord cfg = new ConfigRecord { Pcode = 12, LicenseType = 2, Streams = 5, SnNumber = 4321, SnKey = "KEY", RegistrationEmail = "me@example.org" };
            cfg.CameraSettingsList.Add(new CameraSettings(0, "a", "a", 320, 240, false) { UsersDescription = "Front door" });
            cfg.CameraSettingsList.Add(new CameraSettings(1, "b", "b", 320, 240, false) { UsersDescription = "Back yard" });
            GeneralOptionsRecord opt = GeneralOptionsRecord.DefaultOptions(Path.Combine(Dirs.NewTemp(), "BraraVia.opt"));
            opt.Server.HttpPort = 8181;

            AnnouncerJob job = new AnnouncerJob("test", cfg, opt);
            job.Run();
            // All four parts must appear in one printed OnlineState request: the HTTP port and
            // both cameras' descriptions.
            _lookup.WaitFor("/api/OnlineState/", "8181", "Front door", "Back yard");
            Assert.True(job.IsRunning); // refused, it keeps trying
            job.Stop();
            // Stop must leave the job stopped by the time it returns.
            Assert.False(job.IsRunning);
        }
    }
}
