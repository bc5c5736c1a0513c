/*
 * Tests recording and clean-up against a real capture device and the ffprobe tool. Record starts a
 * camera control on the window thread through Ui and records for a set time with a set maximum
 * segment length. It then releases the control and returns the mp4 files found in the CAM2 folder,
 * and Probe reads each file's frame size and frame count. The clean-up tests give
 * RecordingsManager a folder holding one file older than the days to keep and one new file, then
 * check which survive.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BraraVia.Recording;
using Xunit;

namespace BraraVia.Tests
{
    public class RecordingTests
    {
        /// <summary>ffprobe's "width,height,frames" of the file's video stream.</summary>
        private static string Probe(string file)
        {
            // The -count_frames option with nb_read_frames decodes the whole stream to count
            // frames, and csv=p=0 prints only the values, as width,height,frames.
            ProcessStartInfo psi = new ProcessStartInfo("ffprobe",
                "-v error -count_frames -select_streams v:0 -show_entries stream=width,height,nb_read_frames -of csv=p=0 \"" + file + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process p = Process.Start(psi))
            {
                // Output is read to the end before WaitForExit, so a full output pipe cannot leave
                // the child blocked.
                string s = p.StandardOutput.ReadToEnd().Trim();
                p.WaitForExit();
                return s;
            }
        }

        /// <summary>
        /// beforeStart receives the path of the CAM2 folder before recording begins, so a test can
        /// prepare it; the folder itself is not created here.
        /// </summary>
        private static string[] Record(int seconds, int maxSecondsPerSegment, Action<string> beforeStart = null)
        {
            string folder = Dirs.NewTemp();
            if (beforeStart != null)
                beforeStart(Path.Combine(folder, "CAM2"));
            CameraSettings cs = CameraTests.FrontDoor(1);
            cs.MaxSecondsPerSegment = maxSecondsPerSegment;
            WDMCamControl ctrl = Ui.Camera(1, cs, folder);
            try
            {
                // Start and stop go through Ui.Run, so they run from a timer tick on the window
                // thread; 0 is the expected result of each.
                Assert.Equal(0, Ui.Run(() => ctrl.StartRecording()));
                Assert.True(ctrl.Recording);
                Thread.Sleep(seconds * 1000);
                Assert.Equal(0, Ui.Run(() => ctrl.StopRecording()));
                Assert.False(ctrl.Recording);
            }
            finally
            {
                // Released in finally, so a failed assertion still frees the device for the next
                // test.
                Ui.Release(ctrl);
            }
            return Directory.GetFiles(Path.Combine(folder, "CAM2"), "CAM2-*.mp4");
        }

        [Fact]
        public void StartsANewFileEverySegment()
        {
            // Five seconds with two-second segments should give at least two files, each 320×240
            // with more than one frame.
            string[] files = Record(5, 2);
            Assert.True(files.Length >= 2, files.Length + " files");
            Assert.All(files, f =>
            {
                string[] probe = Probe(f).Split(',');
                Assert.Equal("320,240", probe[0] + "," + probe[1]);
                Assert.True(int.Parse(probe[2]) > 1, "frames: " + probe[2]);
            });
        }

        [Fact]
        public void KeepsRecordingWhenTheNextSegmentCannotBeWritten()
        {
            // directories in the place of the next seconds' segment files
            string[] files = Record(3, 1, cam =>
            {
                // Waits until the clock is no more than 300 ms into a second. The names made below
                // for the next nine whole seconds are then still in the future when recording
                // starts.
                while (DateTime.Now.Millisecond > 300)
                    Thread.Sleep(20);
                DateTime now = DateTime.Now;
                // Each directory takes the CAM2-yy-MM-dd-HH-mm-ss.mp4 name a segment for that
                // second would have, so no segment file can be made under it.
                for (int i = 1; i < 10; i++)
                    Directory.CreateDirectory(Path.Combine(cam, "CAM2" + now.AddSeconds(i).ToString("-yy-MM-dd-HH-mm-ss") + ".mp4"));
            });
            // Only the first segment could be created. More than 30 frames in it is taken as proof
            // that recording went on writing there instead of stopping when the next segment
            // failed.
            string first = files.Single(File.Exists);
            string probe = Probe(first);
            Assert.True(int.Parse(probe.Split(',')[2]) > 30, "frames: " + probe);
        }

        private static string OldAndNew(string folder)
        {
            string cam = Path.Combine(folder, "CAM1");
            Directory.CreateDirectory(cam);
            string old = Path.Combine(cam, "CAM1-old.mp4");
            File.WriteAllText(old, "x");
            // Four days old against three days to keep, while the other file is current.
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-4));
            File.WriteAllText(Path.Combine(cam, "CAM1-new.mp4"), "x");
            return old;
        }

        [Fact]
        public void DeletesRecordingsOlderThanTheDaysToKeep()
        {
            string folder = Dirs.NewTemp();
            string old = OldAndNew(folder);
            RecordingsManager rm = new RecordingsManager(folder, 3);
            rm.Run();
            try
            {
                // The manager works on its own thread, so this polls up to 50 × 100 ms for the
                // deletion.
                for (int i = 0; i < 50 && File.Exists(old); i++)
                    Thread.Sleep(100);
                Assert.False(File.Exists(old));
                Assert.True(File.Exists(Path.Combine(folder, "CAM1", "CAM1-new.mp4")));
            }
            finally
            {
                rm.Stop();
            }

            // a recordings folder that is not there yet fails the clean-up, not its thread
            RecordingsManager missing = new RecordingsManager(Path.Combine(folder, "none"), 3);
            missing.Run();
            Thread.Sleep(1500);
            // workerThread is private, so reflection reads it to check that the thread is still
            // alive after the failed pass.
            Thread monitor = (Thread)typeof(RecordingsManager).GetField("workerThread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(missing);
            Assert.True(monitor.IsAlive);
            missing.Stop();
        }

        [Fact]
        public void KeepsEverythingWithZeroDays()
        {
            string folder = Dirs.NewTemp();
            string old = OldAndNew(folder);
            RecordingsManager rm = new RecordingsManager(folder, 0);
            rm.Run();
            // Two seconds are allowed for a pass; with zero days to keep both files must remain.
            Thread.Sleep(2000);
            rm.Stop();
            Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "CAM1")).Length);
        }
    }
}
