/*
 * Records one camera to a series of MP4 segment files. Initialize must run first, since it creates
 * the lock and stores the camera and base path; Start then opens a timestamped file, runs an
 * EncoderJob on it and starts a rotator thread. That thread counts seconds, and once a segment
 * reaches MaxSecondsPerSegment, RotateEncoder starts a second encoder on a new file before
 * stopping the old one, alternating between the EncoderJob1 and EncoderJob2 slots. Stop ends the
 * thread, then stops whichever encoder is active.
 */
using System;
using System.Threading;
using System.IO;
using BraraVia.Encoder;

namespace BraraVia.Recording
{
    /// <summary>
    /// Plain int codes returned by Recorder's Initialize, Start and Stop.
    /// </summary>
    public sealed class RecorderErrorCode
    {
        /// <summary>
        /// No error
        /// </summary>
        public const int NoError = 0;

        /// <summary>
        /// Recorder Path null
        /// </summary>
        public const int CamCaptureFilenameNull = 1;

        /// <summary>
        /// Recorder path doesnt exist
        /// </summary>
        public const int InvalidRecordingsPath = 2;

        /// <summary>
        /// Encoder could not be started
        /// </summary>
        public const int InitFailed = 3;
    }

    class Recorder
    {
        #region PrivateFields
        WDMCamControlBase _cameraControl;
        EncoderJob EncoderJob1;
        EncoderJob EncoderJob2;
        Thread rotatorThread;
        bool _bRunTimerThread;
        string RecordingsBasePath;
        bool _recording;
        string CurrentRecordingFileName;
        /// <summary>
        /// Seconds written to the current segment; reset to 0 only by a successful rotation.
        /// </summary>
        int CurrentRecordingFileDuration;
        int iFileNumber;
        /// <summary>
        /// Whichever of the two slots is currently recording; Stop and RotateEncoder act on it.
        /// </summary>
        EncoderJob ActiveEncoder;
        #endregion

        public bool recording
        {
            get
            {
                return _recording;
            }
        }

        public int Initialize(string sRecorderBasePath, WDMCamControlBase CamControl)
        {
            RotatorLock = new object();
            _cameraControl = CamControl;
            RecordingsBasePath = sRecorderBasePath;
            // Building a name here also creates the camera folder, so a bad base path or an
            // unsupported format is reported before any recording starts.
            if (!BuildCaptureFileName())
            {
                return RecorderErrorCode.InvalidRecordingsPath;
            }

            return RecorderErrorCode.NoError;
        }

        internal int Start()
        {
            if (!BuildCaptureFileName())
            {
                return RecorderErrorCode.CamCaptureFilenameNull;
            }

            EncoderJob1 = new EncoderJob();
            EncoderJob1.Init(CurrentRecordingFileName, _cameraControl);
            ActiveEncoder = EncoderJob1;
            if (!EncoderJob1.Run())
            {
                _recording = false;
                return RecorderErrorCode.InitFailed;
            }
            _recording = true;
            // The rotator thread is started only after the encoder runs, so a failed start leaves
            // no thread behind. Its flag is set before it runs, so a Stop right after Start is not
            // undone by the thread.
            _bRunTimerThread = true;
            rotatorThread = new Thread(new ParameterizedThreadStart(TimerWorker));
            rotatorThread.Name = "Rotator - Cam: " + _cameraControl.FriendlyName;
            rotatorThread.Start();
            return RecorderErrorCode.NoError;
        }

        internal int Stop()
        {
            // The flag is cleared and the thread joined before the encoder is stopped, so a
            // rotation cannot swap ActiveEncoder after it is read; the join waits for at most
            // about one 250 ms sleep plus any rotation in progress.
            _bRunTimerThread = false;
            if (rotatorThread.IsAlive)
            {
                rotatorThread.Join();
            }

            ActiveEncoder.Stop();

            _recording = false;

            return RecorderErrorCode.NoError;
        }

        private bool BuildCaptureFileName()
        {
            // Files go in a CAM{n} subfolder of the base path, named CAM{n} plus a local timestamp
            // to the second; camera 2 gives <base>\CAM2\CAM2-yy-MM-dd-HH-mm-ss.mp4.
            string camLocation = RecordingsBasePath + "\\CAM" + _cameraControl.CameraNumber.ToString();

            if (!Directory.Exists(camLocation))
            {
                try
                {
                    Logger.Append(false, Logger.LogType.CAP, "Creating: " + camLocation);

                    Directory.CreateDirectory(camLocation);
                }
                catch (Exception ex)
                {
                    Logger.Append(false, Logger.LogType.CAP, "Can not create Recording Folder");
                    return false;
                }
               
            }

            DateTime date = DateTime.Now;
            string fileName = camLocation + "\\"
                             + "CAM" + _cameraControl.CameraNumber.ToString() + date.ToString("-yy-MM-dd-HH-mm-ss");

            string ext;
            // MP4 is the only accepted format; any other leaves CurrentRecordingFileName unchanged
            // and fails, which Initialize reports as InvalidRecordingsPath and Start as
            // CamCaptureFilenameNull.
            switch (_cameraControl.CamConfigRecord.VideoRecordingFormat)
            {
                case RecordingFormat.MP4:
                    ext = ".mp4";
                    break;
                default:
                    ext = "";
                    return false;
            }

            fileName += ext;

            CurrentRecordingFileName = fileName;

            return true;
        }

        /// <summary>
        /// Serialises rotations; it is created in Initialize, so RotateEncoder needs Initialize to
        /// have run.
        /// </summary>
        object RotatorLock;

        internal void RotateEncoder()
        {
            lock (RotatorLock)
            {
                if (recording == false)
                {
                    return;
                }

                Logger.Append(true, Logger.LogType.CAP, "Rotate fname on :" + _cameraControl.FriendlyName);

                // Without a new file name or a new encoder the active one keeps recording, and the
                // rotation is tried again a second later.
                if (!BuildCaptureFileName())
                    return;

                EncoderJob NewEncoder = new EncoderJob();
                NewEncoder.Init(CurrentRecordingFileName, _cameraControl);

                // The new encoder is started before the old one is stopped, so the two files
                // overlap rather than leaving a gap; if it fails to run, the old encoder stays
                // active and its slot reference is kept.
                if (ActiveEncoder == EncoderJob1)
                {
                    EncoderJob2 = NewEncoder;
                    if (!EncoderJob2.Run())
                        return;
                    ActiveEncoder.Stop();
                    ActiveEncoder = EncoderJob2;
                    EncoderJob1 = null;
                }
                else
                {
                    EncoderJob1 = NewEncoder;
                    if (!EncoderJob1.Run())
                        return;
                    ActiveEncoder.Stop();
                    ActiveEncoder = EncoderJob1;
                    EncoderJob2 = null;
                }

                CurrentRecordingFileDuration = 0;
                iFileNumber++;
            }
        }
        internal void Dispose()
        {
            EncoderJob1 = null;
        }
        private void TimerEventTask()
        {
            CurrentRecordingFileDuration += 1;
            // Called once per second, so the count is in seconds; with MaxSecondsPerSegment 600,
            // the 600th call triggers a rotation.
            if (CurrentRecordingFileDuration >= _cameraControl.CamConfigRecord.MaxSecondsPerSegment)
            {
                RotateEncoder();
            }
        }

        private void TimerWorker(Object state)
        {
            int ticks = 0;
            Logger.Append(true, Logger.LogType.OTHER, "Timer Thread starting");
            while (_bRunTimerThread)
            {
                // Four 250 ms sleeps make one second, and the short sleeps let the loop see a
                // cleared flag soon after Stop.
                Thread.Sleep(250);
                ticks+=1;
                if (ticks >= 4)
                {
                    TimerEventTask();
                    ticks = 0;
                }
            }
            Logger.Append(true, Logger.LogType.OTHER, "Timer Thread exiting");
        }
    }
}
