/*
 * Base user control for one camera, which subclasses extend by overriding its virtual members; the
 * base versions report no capabilities and return zeros, nulls or fixed text. It owns at most one
 * Recorder at a time: StartRecording creates it, and StopRecording releases it, whether called
 * directly, through Stop or from Dispose. Recording reflects that recorder's state. CompareTo
 * orders controls by CameraNumber, so a sorted list of controls follows camera numbering.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BraraVia.Recording;

namespace BraraVia
{
    public class WDMCamControlBase : System.Windows.Forms.UserControl, IComparable
    {
        private System.ComponentModel.IContainer components;
        private int iCamNumber;
        private CameraSettings _CamConfigRecord;
        private CameraItem _ItemOwner;
        private Recorder _Recorder;
        /// <summary>
        /// Set by other code in the assembly and passed to Recorder.Initialize; it has to be set
        /// before StartRecording.
        /// </summary>
        internal string _RecordingsFolder;

        public WDMCamControlBase()
        {
            InitializeComponent();
            _CamConfigRecord = null;
            iCamNumber = 0;
            _ItemOwner = null;
        }

        public int CameraNumber
        {
            get { return iCamNumber; }
            set { iCamNumber = value; }
        }

        public virtual string FriendlyName
        {
            get { return "Base Cam"; }
        }
        public virtual string UniqueID
        {
            get { return "0000-0000-0000-0000"; }
        }
        public virtual bool isNetsnapIPCam
        {
            get { return false; }
        }
        public virtual int ptzSessionID
        {
            get { return 0; }
            // The base setter ignores the value, so the getter keeps returning 0 unless a subclass
            // overrides both.
            set { ; }
        }
        public virtual int ptzLockTTL
        {
            get { return 0; }
        }
        public virtual bool ptzIsLocked
        {
            get { return false; }
        }
        public virtual bool SupportsPanTilt
        {
            get { return false; }
        }
        public virtual bool SupportsZoom
        {
            get { return false; }
        }

        public virtual int PanPos
        {
            get { return 0; }
        }
        public virtual int TiltPos
        {
            get { return 0; }
        }
        public virtual int ZoomPos
        {
            get { return 0; }
        }

        public CameraSettings CamConfigRecord
        {
            set { _CamConfigRecord = value; }
            get { return _CamConfigRecord;}
        }

        public CameraItem CameraItemOwner
        {
            set { _ItemOwner = value; }
            get { return _ItemOwner;}
        }

        public bool Recording
        {
            get
            {
                if (_Recorder == null) return false;
                return _Recorder.recording;
            }
        }

        /// <summary>
        /// The base does nothing and reports 0 as success; recorder setup is not done here but in
        /// StartRecording.
        /// </summary>
        public virtual int Intitalize(string sRecorderBasePath)
        {
            return 0;
        }

        public virtual void Start()
        {

        }
        public virtual void Stop()
        {
            // Subclass overrides that skip calling base leave any running recorder alive until
            // StopRecording or Dispose.
            StopRecording();
        }

        public virtual int ReleaseCamera()
        {
            return 0;
        }
        public virtual bool ptzLockSession()
        {
            return true;
        }
        public virtual void ptzReleaseSession()
        {
        }
        public virtual void PanTo(int i)
        {
        }
        public virtual void TiltTo(int i)
        {
        }
        public virtual void ZoomTo(int i)
        {
        }

        /// <summary>
        /// The base returns no frame and a time of 0, so callers must expect null from a camera
        /// that does not override this.
        /// </summary>
        public virtual Bitmap CaptureImage(out double ImageTime)
        {
            // this method should be override to return a capture frame
            ImageTime = 0;
            return null;
        }

        /// <summary>
        /// Returns 0 on success, the recorder's own error code, or WDMErrorCode.RecorderExists when
        /// a recorder is already assigned.
        /// </summary>
        public int StartRecording()
        {
            int r = 0;
            if (_Recorder == null)
            {
                // CamConfigRecord must be set before this call, because its description is read
                // here.
                Logger.Append(false,Logger.LogType.CAP, "Starting Recorder: " + CamConfigRecord.UsersDescription);

                _Recorder = new Recorder();

                // If Initialize or Start fails, the new recorder stays assigned, so a later call
                // returns RecorderExists until StopRecording clears it.
                r = _Recorder.Initialize(_RecordingsFolder, this);
                if (r != 0) return r;

                r = _Recorder.Start();
                if (r != 0) return r;

                // Start can return 0 without recording; that case still returns 0 but sends
                // RecorderStartFailed and logs it.
                bool b = _Recorder.recording;
                ActionNotifier.Action(b ? ActionNotifier.ActionType.RecorderStarted : ActionNotifier.ActionType.RecorderStartFailed, this.CameraNumber);
                if (!b)
                {
                    Logger.Append(false, Logger.LogType.CAP, "Recording disabled on: " + CamConfigRecord.UsersDescription);
                }
            }
            else
                r = WDMErrorCode.RecorderExists;

            return r;
        }

        public int StopRecording()
        {
            // With no recorder this is a no-op returning 0, which lets Stop and Dispose call it
            // unconditionally.
            if (_Recorder == null) return 0;

            Logger.Append(false, Logger.LogType.CAP, "Stopping Recorder: " + CamConfigRecord.UsersDescription);
            int r = _Recorder.Stop();
            // On a nonzero stop code the recorder is kept and no stop notice is sent, so a retry
            // can stop it again.
            if (r != 0) return r;
            _Recorder.Dispose();
            _Recorder = null;
            ActionNotifier.Action(ActionNotifier.ActionType.RecoderStopped, this.CameraNumber);

            return r;
        }
        public virtual void ShowPropertyDlg()
        {

        }

        public int CompareTo(Object obj)
        {
            // Null or a non-camera object makes this instance sort after it; for cameras 2 and 5,
            // 2.CompareTo(5) is negative, so camera 2 comes first.
            int iResult = 1;

            if (obj != null && obj is WDMCamControlBase)
            {
                WDMCamControlBase src = (WDMCamControlBase)obj;
                iResult = this.CameraNumber.CompareTo(src.CameraNumber);
            }
            return iResult;
        }

        #region Component Designer generated code
        /// <summary>
        /// Dispose of the component when it is destroyed.
        /// </summary>
        protected override void Dispose(bool disposing) 
		{
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // A recording still running when the control goes is stopped with it.
            if (disposing)
                StopRecording();
            base.Dispose(disposing);
        }

		/// <summary>
		/// Component Designer generated method to initialize the component. Do
		/// not modify the contents of this method with the code editor.
		/// </summary> 
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // WDMCamControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WDMCamControl";
            this.Size = new System.Drawing.Size(320, 240);
            this.ResumeLayout(false);

        }
		#endregion
    }
}
