/*
 * Periodically sends old recording files to the recycle bin. RecordingsManager owns one
 * MonitorThread and its worker thread: Run creates them, Stop asks the monitor to end and joins
 * it, and DaysToKeep forwards changes to a running monitor. The monitor wakes every 100 ms, runs a
 * test about every 60 seconds, and each test removes MP4, AVI and MPG files older than the
 * retention period from every immediate subfolder of the recordings path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using System.Linq;
using System.Threading;



namespace BraraVia.Recording
{
    /// <summary>
    /// Manages recordings on disk
    /// Single instance class
    /// </summary>
    class RecordingsManager
    {
        bool _IsRunning;
        MonitorThread mt;
        Thread workerThread;
        string _RecordingsFolder;
        int _DaysOfLife;

        public RecordingsManager(string RecordingsFolder, int DaysToKeep)
        {
            _IsRunning = false;
            _RecordingsFolder = RecordingsFolder;
            _DaysOfLife = DaysToKeep;
        }

        public bool IsRunning
        {
            get
            {
                return _IsRunning;
            }
        }

        public int DaysToKeep
        {
            get
            {
                return _DaysOfLife;
            }
            set
            {
                // The new value reaches a running monitor at once and is used from its next test.
                _DaysOfLife = value;
                if (mt != null)
                {
                    mt.DaysToLive = value;
                }
            }
        }

        public void Run()
        {
            mt = new MonitorThread();
            mt.DaysToLive = _DaysOfLife;
            mt.RecordingsPath = _RecordingsFolder;
            workerThread = new Thread(mt.Run);
            workerThread.Name = "Monitor thread";
            workerThread.Start();
            _IsRunning = true;
        }

        public void Stop()
        {
            if (mt == null)
            {
                return;
            }

            // The request is only a flag; Join then waits up to about 100 ms for the loop to see
            // it, or longer if a test is in progress.
            mt.RequestShutDown();

            workerThread.Join();
            mt = null;
            workerThread = null;
            _IsRunning = false;
            Logger.Append(true, Logger.LogType.MON, "Monitor stopped");
        }
    }

    class MonitorThread
    {
        bool _ShutDownRequest;
        /// <summary>
        /// Loop counters: _CountToNextSecond counts 100 ms sleeps down from 10, and
        /// _SecondsToNextTest counts seconds down from 60; it starts at 0, so the first test runs
        /// about one second after start.
        /// </summary>
        int _SecondsToNextTest;
        int _CountToNextSecond;
        string _RecordingsPath;
        int _DaysToLive;

        internal string RecordingsPath
        {
            set
            {
                _RecordingsPath = value;
            }
        }

        internal int DaysToLive
        {
            set
            {
                _DaysToLive = value;
            }
        }

        internal void RequestShutDown()
        {
            _ShutDownRequest = true;
        }

        public void Run()
        {
            _CountToNextSecond = 10;
            Logger.Append(true, Logger.LogType.MON, "Monitor started");
            while (!_ShutDownRequest)
            {
                Thread.Sleep(100);

                if (--_CountToNextSecond <= 0)
                {
                    // wait until we reach zero
                    if (--_SecondsToNextTest <= 0)
                    {
                        // A missing or unreadable recordings folder fails this test only.
                        try
                        {
                            PerformTests();
                        }
                        catch (Exception ex)
                        {
                            Logger.Append(false, Logger.LogType.MON, "Monitor Test failed: " + ex.Message);
                        }
                        _SecondsToNextTest = 60;
                    }

                    _CountToNextSecond = 10;
                }
            }
            Logger.Append(true, Logger.LogType.MON, "Monitor stopping");
            // Clearing the request lets the same instance run again after a stop.
            _ShutDownRequest = false;
        }

        private void PerformTests()
        {
            Logger.Append(true, Logger.LogType.MON, "Monitor Test");
            // A retention of 0 days turns deletion off.
            if (_DaysToLive == 0)
            {
                return;
            }
            List<string> AllDirectories = GetAllDirectories(_RecordingsPath);
            foreach (string aDirectory in AllDirectories)
            {
                DeleteOldRecordings(aDirectory);
            }

        }

        /// <summary>
        /// A file qualifies when its lower-cased path contains .mp4, .avi or .mpg anywhere and its
        /// last write is more than _DaysToLive days before now; with 7 days, a file written 8 days
        /// ago goes and one written 6 days ago stays.
        /// </summary>
        private void DeleteOldRecordings(string directory)
        {
            // Keep files of the last DaysToLive days, Move the rest to ReceycleBin
            var tempFiles = from file in Directory.EnumerateFiles(directory)
                            where (file.ToLower().Contains(".mp4") || file.ToLower().Contains(".avi") || file.ToLower().Contains(".mpg")) &&
                               ((DateTime.Now) - File.GetLastWriteTime(file) > TimeSpan.FromDays(_DaysToLive))
                            select file;
            // Each file goes to the recycle bin with error dialogs only; the first failure
            // abandons the rest of this folder until the next test.
            foreach (string recordedFile in tempFiles)
            {
                Console.WriteLine("Delete: {0}", recordedFile);
                try
                {
                    FileSystem.DeleteFile(recordedFile, UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin, UICancelOption.DoNothing);
                }
                catch (Exception)
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Get all Directories on RecordingsPath
        /// </summary>
        /// <param name="RootPath">Top level RecordingsPath</param>
        /// <returns></returns>
        private List<string> GetAllDirectories(string RootPath)
        {
            // Only the top level is listed, so files lying directly in the recordings path are not
            // checked; the path comes from _RecordingsPath rather than the argument.
            return new List<string>(Directory.EnumerateDirectories(_RecordingsPath));
        }
    }
}
