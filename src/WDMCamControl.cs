/*
 * Shows live video from a camera object on a Windows Forms control and keeps a caption with date
 * and time drawn into the video. Callers assign Camera (BuildCamControl does this), then call
 * Intitalize, which builds the capture graph, copies the caption settings from CamConfigRecord and
 * creates the pan/tilt/zoom module. Start then runs the camera and two background threads. The
 * capture thread copies frames into a bitmap and paints them through Invoke. The timer thread
 * refreshes the overlay about once a second. Stop clears the flags those loops poll and waits for
 * both threads before stopping the camera, and ReleaseCamera deletes the graph and disposes the
 * camera. CameraItem wraps a control for lists sorted by camera number.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace BraraVia
{
	/// <summary>
	/// Default CamControl for WDM (Window Driver Model) Camera
	/// 
	/// </summary>
	public class WDMCamControl : WDMCamControlBase
	{
		/// <summary>
		/// Runs CaptureThread; Start sets it and Stop waits for it to end.
		/// </summary>
		private System.Threading.Thread workerThread = null;
		/// <summary>
		/// Runs TimerWorker; it lives from Start until Stop clears _bRunTimerThread.
		/// </summary>
		private System.Threading.Thread timerThread = null;
        
		private object _WDMCamLock = new object();
		private WDMCamera _camera = null;

		/// <summary>
		/// Stays null until Intitalize succeeds; every pan/tilt/zoom member then falls back to 0 or
		/// false.
		/// </summary>
		private PanTiltZoom.PtzModule _ptzController = null;
		//control pan/tilt locks
		private TimeSpan _ptzTimeLocked = TimeSpan.Zero;
		/// <summary>
		/// Zero means no session holds the lock.
		/// </summary>
		private int _ptzSessionID = 0;
		/// <summary>
		/// Counter behind ptzNewSessionID; the pre-increment makes the first id handed out 1.
		/// </summary>
		private int _ptzNextSessionID = 0;

		//Text Overlay
		private string _OverlayText = null;
		private Color cBackgroundColor;
		private Color cTextColor;
		private int _OverlayTextSize = 12;
		private string _OverlayFontName = "Arial";
		private FontStyle _OverlayFontStyle = FontStyle.Regular;
        private CaptionDateStampFormat _DateStampFormat = CaptionDateStampFormat.NODATESTAMP;
        private CaptionTimeStampFormat _TimeStampFormat = CaptionTimeStampFormat.NOTIMESTAMP;
		private CaptionPosition _OverlayPosition = CaptionPosition.TOP_LEFT;

		//
		private volatile bool _started = false;
		/// <summary>
		/// Raised by CaptureImage while it reads the camera's current frame; while it is true the
		/// capture loop fetches but does not paint.
		/// </summary>
		private volatile bool _currentlyCaptureingImage = false;
		private System.Threading.ManualResetEvent _captureEvent = new System.Threading.ManualResetEvent(false);
		/// <summary>
		/// Cleared by Stop; TimerWorker tests it every 250 ms.
		/// </summary>
		private bool _bRunTimerThread = false;
		private volatile bool _maintainAspectRatio = false;
		/// <summary>
		/// Setting it also marks Resized, so the next painted frame recalculates the draw size and
		/// clears the background.
		/// </summary>
		public bool MaintainAspectRatio
		{
			get
			{ return _maintainAspectRatio; }
			set
			{ _maintainAspectRatio = value; _maintainAspectRatioInfo.Resized = true; }
		}

		/// <summary>
		/// A struct held in a field, so the code changes its members in place through the field.
		/// </summary>
		private MaintainAspectRatioInfo _maintainAspectRatioInfo = new MaintainAspectRatioInfo();

		/// <summary>
		/// Caption defaults are "CAM", white on blue, at the top left; Intitalize overwrites them
		/// from CamConfigRecord.
		/// </summary>
		public WDMCamControl()
		{
			_OverlayText = "CAM";
			_OverlayTextSize = 12;
			_OverlayFontName = "Arial";
			_OverlayFontStyle = FontStyle.Regular;
			cTextColor = Color.White;
			cBackgroundColor = Color.Blue;
			_OverlayPosition = CaptionPosition.TOP_LEFT;

			_camera = null;
			_ptzController = null;
		}

		//Utility Functions
		public static WDMCamControl BuildCamControl(WDMCamera cam, Control Parent)
		{
			// Gives a 320x240 control at the origin, then assigns the camera through the Camera
			// setter.
			WDMCamControl wdmCamControl = new WDMCamControl();
			wdmCamControl.BackColor = System.Drawing.SystemColors.ControlLightLight;
			wdmCamControl.ForeColor = System.Drawing.SystemColors.ControlText;
			wdmCamControl.Location = new System.Drawing.Point(0, 0);
			wdmCamControl.MaintainAspectRatio = false;
			wdmCamControl.Name = "wdmCamControl";
			wdmCamControl.Size = new System.Drawing.Size(320, 240);
			wdmCamControl.TabIndex = 1;
			wdmCamControl.Camera = cam;

			return wdmCamControl;
		}

		//Vendor Control Virtuals

		public override string FriendlyName
		{
			get { if (_camera != null) return _camera.FriendlyName; else return "No Camera Device Attached"; }
		}

		public override string UniqueID
		{
			get { if (_camera != null) return _camera.UniqueID; else return "2222-2222-2222-2222"; }
		}

		public override bool isNetsnapIPCam
		{
			get { if (_camera != null) return _camera.isNetsnapIPCam; else return false; }
		}

		//Vendor Specific properties
		public WDMCamera Camera
		{
			get { return _camera; }
			// An existing camera is stopped and disposed before the new one is stored, so the
			// control disposes whatever camera it holds when replaced.
			set
			{
				if (_camera != null)
				{
					Stop();
					_camera.Dispose();
					_camera = null;
				}
				_camera = value;
			}
		}

		/// <summary>
		/// The caption text and stamp setters repaint the overlay at once; the font, colour and
		/// position setters only store values, which appear at the next overlay refresh.
		/// </summary>
		public string OverLayText
		{
			get { return _OverlayText; }
			set
			{
				_OverlayText = value;
				UpdateTextOverlay();
			}
		}

        public CaptionDateStampFormat OverlayDateStampFormat
		{
            get { return _DateStampFormat; }
			set
			{
                _DateStampFormat = value;
				UpdateTextOverlay();
			}
		}
        public CaptionTimeStampFormat OverLayTimeStampFormat
		{
            get { return _TimeStampFormat; }
			set
			{
                _TimeStampFormat = value;
				UpdateTextOverlay();
			}
		}

		public int OverlayTextSize
		{
			get { return _OverlayTextSize; }
			set
			{
				_OverlayTextSize = value;
			}
		}
		public string OverLayFontName
		{
			get { return _OverlayFontName; }
			set
			{
				_OverlayFontName = value;
			}
		}
		public FontStyle OverlayFontStyle
		{
			get { return _OverlayFontStyle; }
			set
			{
				_OverlayFontStyle = value;
			}
		}
		public Color OverlayTextColor
		{
			get { return cTextColor; }
			set
			{
				cTextColor = value;
			}
		}
		public Color OverlayBackground
		{
			get { return cBackgroundColor; }
			set
			{
				cBackgroundColor = value;
			}
		}

		public CaptionPosition OverlayPosition
		{
			get { return _OverlayPosition; }
			set
			{
				_OverlayPosition = value;
			}
		}

		//ptz controllers
		public override int PanPos
		{
			get { if (_ptzController != null) return _ptzController.currentPan; else return 0; }
		}

		public override int TiltPos
		{
			get { if (_ptzController != null) return _ptzController.currentTilt; else return 0; }
		}

		public override int ZoomPos
		{
			get { if (_ptzController != null) return _ptzController.currentZoom; else return 0; }
		}

		public override void PanTo(int iPanValue)
		{
			if (_ptzController != null) _ptzController.SetPan(iPanValue);
		}

		public override void TiltTo(int iTiltValue)
		{
			if (_ptzController != null) _ptzController.SetTilt(iTiltValue);
		}

		public override void ZoomTo(int iZoomValue)
		{
			if (_ptzController != null) _ptzController.SetZoom(iZoomValue);
		}

		public override bool SupportsPanTilt
		{
			get { if (_ptzController != null) return _ptzController.SupportsPanTilt; else return false; }
		}

		public override bool SupportsZoom
		{
			get { if (_ptzController != null) return _ptzController.SupportsZoom; else return false; }
		}

		public override int ptzLockTTL
		{
			// Gives the seconds left of a 120 s lock and clears the session once expired. Example:
			// locked 30.4 s ago gives 120 - 30.4 = 89.6, returned as 89.
			get
			{
				if (_ptzSessionID == 0)
					return 0;

				if (_ptzTimeLocked == TimeSpan.Zero)
				{
					// not locked?
					_ptzSessionID = 0;
					return 0;
				}

				TimeSpan elapsed = TimeSpan.FromTicks(DateTime.Now.Ticks) - _ptzTimeLocked;
				if (elapsed.TotalSeconds > 120)
				{
					//timer is expired
					_ptzSessionID = 0;
					return 0;
				}

				return (int)(120 - elapsed.TotalSeconds);
			}
		}

		/// <summary>
		/// Tests only for a non-zero id; expiry is applied only when ptzLockTTL is read.
		/// </summary>
		public override bool ptzIsLocked
		{
			get
			{ return (_ptzSessionID != 0); }
		}

		public override int ptzSessionID
		{
			get
			{ return _ptzSessionID; }
			set
			{ _ptzSessionID = value; }
		}

		public override void ptzReleaseSession()
		{
			_ptzSessionID = 0;
		}

		/// <summary>
		/// Succeeds only while no id is held, taking a fresh id and timestamp; an expired lock
		/// still blocks until ptzLockTTL has been read.
		/// </summary>
		public override bool ptzLockSession()
		{
			if (_ptzSessionID == 0)
			{
				_ptzSessionID = ptzNewSessionID;
				_ptzTimeLocked = TimeSpan.FromTicks(DateTime.Now.Ticks);
				return true;
			}
			return false;
		}

		public int ptzNewSessionID
		{
			// Every read consumes an id, so reading it twice skips one.
			get { return ++_ptzNextSessionID; }
		}

		// Virtual Function Overrides

		public override int Intitalize(string sRecorderBasePath)
		{
			// If InitCaptureGraph throws, the method returns CamInitializeFailed before applying
			// any configuration.
			int hr = 0;

			_RecordingsFolder = sRecorderBasePath;

			try
			{
				//initialize the camera object 
				hr = _camera.InitCaptureGraph();
			}
			catch (Exception)
			{
				return WDMErrorCode.CamInitializeFailed;
			}

			// IP camera parameters and caption settings are applied whatever hr InitCaptureGraph
			// returned.
			if (Camera.isNetsnapIPCam)
			{
				Camera.SetipCamParameters(CamConfigRecord.BaseUrl,
					CamConfigRecord.Username,
					CamConfigRecord.Password,
					CamConfigRecord.StreamPage);
			}

			OverlayTextColor = CamConfigRecord.CaptionTextColor;
			OverlayBackground = CamConfigRecord.CaptionTextBackground;
			OverLayText = CamConfigRecord.CaptionText;
			OverlayTextSize = (int)CamConfigRecord.CaptionFontRecord.EmSize;
			OverLayFontName = CamConfigRecord.CaptionFontRecord.FamilyName;
			OverlayFontStyle = CamConfigRecord.CaptionFontRecord.Style;
			_OverlayPosition = CamConfigRecord.CapPosition;

			//initialize ptz controller 
			if (hr == WDMErrorCode.NoError)
			{
				_ptzController = new PanTiltZoom.PtzModule(this, CamConfigRecord.FriendlyName);
			}

			return hr;
		}

		public override int ReleaseCamera()
		{
			try
			{
				// The graph is deleted before the camera is disposed; any exception makes the
				// result 1, success gives 0.
				TearDown();
				_camera.Dispose();
				_camera = null;
			}
			catch (Exception)
			{
				return 1;
			}
			return 0;
		}

		public override void Start()
		{
			if (_camera == null) return;

			try
			{
				//start the recorders
				_camera.Start();
			}
			catch (Exception)
			{
				// If the camera fails to start, no threads are created and _started stays false,
				// so a later Stop returns before waiting on threads.
				Logger.Append(false, Logger.LogType.CAP, CamConfigRecord.UsersDescription + @" busy");
				return;
			}

			Logger.Append(false, Logger.LogType.CAP, @"Start capture: " + CamConfigRecord.UsersDescription);

			//start the worker threads
			workerThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(CaptureThread));
			workerThread.Name = "Capture Thread - Cam: " + this.Camera.FriendlyName;
			workerThread.Start();
			_started = true;

			//start the worker thread and events; the flag is set before the thread runs, so a Stop
			//right after Start is not undone by it
			_bRunTimerThread = true;
			timerThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(TimerWorker));
			timerThread.Name = "Update Thread - Cam: " + this.Camera.FriendlyName;
			timerThread.Start();
		}

		public override void ShowPropertyDlg()
		{
			//Video config
			Camera.ShowPropertyDlg();

		}

		public override void Stop()
		{
			base.Stop();	// notify ptzController
			
			Logger.Append(false, Logger.LogType.CAP, @"Stop capture: " + CamConfigRecord.UsersDescription);

			if (_camera == null) return;

			//stop the timer thread
			_bRunTimerThread = false;
			// Waits while pumping messages: TimerWorker calls Invoke, which needs this UI thread,
			// so a plain Join here could wait on a thread blocked in Invoke.
			if (timerThread != null)
			{
				while (timerThread.IsAlive)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(50);
				}
				timerThread.Join(5000);
			}

			// The monitor on the camera object makes the test and clear of _started one step, so
			// of two Stop calls only one goes on; the return inside still releases it in finally.
			bool lockTaken = false;
			WDMCamera cam = _camera;

			try
			{
				System.Threading.Monitor.Enter(cam, ref lockTaken);

				//check for multiple calls
				if (_started == false) return;

				//flag to stop the worker thread
				_started = false;
			}
			finally
			{
				if (lockTaken)
					System.Threading.Monitor.Exit(cam);
			}

			//stop the worker thread and events
			if (workerThread != null)
			{
				// Same message pumping as above, because the capture loop paints through Invoke.
				while (workerThread.IsAlive)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(50);
				}
				workerThread.Join(1000);
			}

			//stop the recorders			
			_camera.Stop();
			//post actionnotifier
			ActionNotifier.Action(ActionNotifier.ActionType.RecoderStopped, CameraNumber);
		}

		internal void TearDown()
		{
			// Uses Camera, so it needs a camera to be assigned.
			Logger.Append(true, Logger.LogType.CAP, "Tear Down Graph for:" + Camera.FriendlyName);
			_camera.DeleteGraph();
		}

		/// <summary>
		/// Update the textOverlay with the current caption, date and time
		/// </summary>
		internal void UpdateTextOverlay()
		{
			// A zero OriginalWidth means the camera has no frame size yet; the settings stay in
			// the fields and are applied on a later call.
			if (_camera == null) return;

			//if we haven't started yet, just save it for later
			if (_camera.OriginalWidth == 0)
				return;

			_camera.SetOverlayFont(_OverlayFontName, _OverlayTextSize, _OverlayFontStyle);
			_camera.SetBackGroundColor(this.OverlayBackground);
			// Example: text "CAM", no date, 24-hour time gives "CAM  14:05:09"; the separating
			// spaces stay even when a stamp is empty.
			string OverlayString = this.OverLayText + " " + this.FormatDate() + " " + this.FormatTime();			

			//FindOverlayUpperLeftCorner
			Font f = new Font(_OverlayFontName, _OverlayTextSize, _OverlayFontStyle);
            // The position is computed in the camera's original frame pixels from the config font
            // record, not from the control's size.
            Point p = Video.Utility.GetOverlayPositionCoordinates(OverlayString, new Rectangle(0, 0, this.Camera.OriginalWidth, this.Camera.OriginalHeight), _OverlayPosition,CamConfigRecord.CaptionFontRecord);
            _camera.SetOverlayText(OverlayString, (uint)p.X, (uint)p.Y, cTextColor);
			f.Dispose();
		}

		/// <summary>
		/// Get the specififed time stamp to overlay on the caption
		/// </summary>
		/// <returns></returns>
		private string FormatTime()
		{
			string sTimeFormat;
			// The format comes from CamConfigRecord, not _TimeStampFormat. In .NET format strings
			// ":" and "/" become the current culture's separators, and "tt" its AM/PM text.
			switch (CamConfigRecord.TimeStampFormat)
			{
                case CaptionTimeStampFormat.NOTIMESTAMP:
					sTimeFormat = "";
					break;
                case CaptionTimeStampFormat.HHMMSS24:
					sTimeFormat = DateTime.Now.ToString("HH:mm:ss");
					break;
                case CaptionTimeStampFormat.HHMMSSAMPM:
					sTimeFormat = DateTime.Now.ToString("h:mm:ss tt");
					break;
                case CaptionTimeStampFormat.HHMM24:
					sTimeFormat = DateTime.Now.ToString("HH:mm");
					break;
                case CaptionTimeStampFormat.HHMMAMPM:
					sTimeFormat = DateTime.Now.ToString("h:mm tt");
					break;
				default:
					sTimeFormat = "";
					break;
			}
			return sTimeFormat;
		}

        private string FormatDate()
		{
			string sDateFormat;
			switch (CamConfigRecord.DateStampFormat)
			{
                case CaptionDateStampFormat.NODATESTAMP:
					sDateFormat = "";
					break;
                case CaptionDateStampFormat.MMDDYY:
					sDateFormat = DateTime.Now.ToString("MM-dd-yy");
					break;
                case CaptionDateStampFormat.DDMMYY:
					sDateFormat = DateTime.Now.ToString("dd-MM-yy");
					break;
                case CaptionDateStampFormat.YY_MM_DD:
					sDateFormat = DateTime.Now.ToString("yy/MM/dd");
					break;
                case CaptionDateStampFormat.MM_DD_YY:
					sDateFormat = DateTime.Now.ToString("MM/dd/yy");
					break;
                case CaptionDateStampFormat.DDdMMdYY:
					sDateFormat = DateTime.Now.ToString("dd.MM.yy");
					break;
				default:
					sDateFormat = "";
					break;
			}

			return sDateFormat;

		}

		/// <summary>
		/// Worker thread for image capture
		/// </summary>
		/// <param name="state"></param>
		private void CaptureThread(Object state)
		{
			// The bitmap has the camera's original size at 24 bits per pixel and is reused for
			// every frame, which GetBitMap fills in place.
			Graphics g = CreateGraphics();
			Bitmap currentBitMap = new Bitmap(Camera.OriginalWidth, Camera.OriginalHeight, PixelFormat.Format24bppRgb);
			
			System.Windows.Forms.MethodInvoker invoke = null;
			
			if (currentBitMap == null) return;
			System.Threading.Thread.Sleep(200);

			while (_started)
			{
				// Frames are fetched even on passes where painting is skipped.
				_camera.GetBitMap(currentBitMap);

				// Don't Paint until all the plugins have had a chance to get in and paint over us
				if (_currentlyCaptureingImage == false)
				{
					if (invoke == null)
					{
						// The delegate is built once and reused. It captures g and currentBitMap;
						// the bitmap stays the same for the whole run of the thread.
						invoke = delegate{
							// A fresh Graphics each frame: Mono clips one to the sibling windows
							// that covered the control when it was made.
							g.Dispose(); g = CreateGraphics();
							// Letterboxing example: client 400x400, camera 320x240 gives a draw
							// size of 400x300, placed at y = (400 - 300) / 2 = 50.
							if (_maintainAspectRatio)
							{ 
								if (_maintainAspectRatioInfo.Resized)
								{
									RecalculateDrawSize();
									_maintainAspectRatioInfo.Resized = false;
									using (SolidBrush back = new SolidBrush(this.BackColor))
										g.FillRectangle(back, this.ClientRectangle);
								}


                                g.DrawImage(currentBitMap,
                                    new Rectangle((int)((this.ClientSize.Width - _maintainAspectRatioInfo.ImageWidth) / 2d),
                                    (int)((this.ClientSize.Height - _maintainAspectRatioInfo.ImageHeight) / 2d),
                                        _maintainAspectRatioInfo.ImageWidth,
                                        _maintainAspectRatioInfo.ImageHeight),
                                           new Rectangle(0, 0, currentBitMap.Width, currentBitMap.Height),
                                    GraphicsUnit.Pixel);
							}
							else
							{
                                g.DrawImage(currentBitMap, ClientRectangle,
                                          new Rectangle(0, 0, currentBitMap.Width, currentBitMap.Height),
                                          GraphicsUnit.Pixel);
							}
						};
					}
					// Invoke blocks until the UI thread has painted, so the next GetBitMap cannot
					// overwrite the bitmap mid-draw; the loop then sleeps 60 ms.
					this.Invoke(invoke);
				}

				System.Threading.Thread.Sleep(60);
			}

			// Reached only after Stop has cleared _started.
			currentBitMap.Dispose();
			currentBitMap = null;
			g.Dispose();
		}

		public override Bitmap CaptureImage(out double ImageTime)
		{
			// Returns the camera's CurrentFrame and its ImageTime, holding off painting in the
			// capture loop meanwhile.
			_currentlyCaptureingImage = true;
			Bitmap bMap = _camera.CurrentFrame;
			ImageTime = _camera.ImageTime;
			_currentlyCaptureingImage = false;

			return bMap;
		}

		//Special handling for this events so we can maintain the correct aspect ratio
		private struct MaintainAspectRatioInfo
		{
			public bool Resized;
			public Size LastClientSize;
			public int ImageWidth;
			public int ImageHeight;
		}

		/// <summary>
		/// Resize is tracked only while the aspect ratio is kept, and Resized is set only when the
		/// client size actually changed.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (_maintainAspectRatio)
			{
				if (this.ClientSize != _maintainAspectRatioInfo.LastClientSize)
				{
					_maintainAspectRatioInfo.LastClientSize = this.ClientSize;
					_maintainAspectRatioInfo.Resized = true;
				}
			}
		}

		/// <summary>
		/// Fits the frame inside the client area, filling the side that limits it. Example: client
		/// 640x360 (1.78) is wider than 320x240 (1.33), so the height is 360 and the width 360 *
		/// 1.33 = 480.
		/// </summary>
		private void RecalculateDrawSize()
		{
			Size s = this.ClientSize;
			double dControlAspectRatio = (double)s.Width / (double)this.ClientSize.Height;
			if (_camera == null) return;
			double dImageAspectRatio = (double)(_camera.OriginalWidth) / (double)(_camera.OriginalHeight);
			if (dControlAspectRatio > dImageAspectRatio)
			{
				_maintainAspectRatioInfo.ImageHeight = this.ClientSize.Height;
				_maintainAspectRatioInfo.ImageWidth = (int)((double)this.ClientSize.Height * dImageAspectRatio);
			}
			else
			{
				_maintainAspectRatioInfo.ImageWidth = this.ClientSize.Width;
				_maintainAspectRatioInfo.ImageHeight = (int)((double)this.ClientSize.Width / dImageAspectRatio);
			}
		}

		/// <summary>
		/// OnTimer event wrapper
		/// </summary>
		private void TimerEventTask()
		{
			UpdateTextOverlay();
		}

		/// <summary>
		/// Every fourth 250 ms tick (about one second), the overlay is refreshed on the UI thread
		/// so the caption clock advances. The loop ends up to 250 ms after Stop clears the flag.
		/// </summary>
		private void TimerWorker(Object state)
		{
			int iCount = 0;
			Logger.Append(true, Logger.LogType.OTHER, "Timer Thread starting");
			System.Windows.Forms.MethodInvoker invoke = null;
			while (_bRunTimerThread)
			{
				System.Threading.Thread.Sleep(250);
				if (++iCount >= 4)
				{
					if (invoke == null)
					{
						invoke = delegate { TimerEventTask();};
					}
					this.Invoke(invoke);
					iCount = 0;
				}
			}
			Logger.Append(true, Logger.LogType.OTHER, "Timer Thread exiting");
		}
	}//endofclass

	//The CameraItem is the 'business object implementation' for a camera in the computer.


	/// <summary>
	/// Summary description for CameraItem.
	/// </summary>
	public class CameraItem : IComparable
	{
		/// <summary>
		/// Copied once at construction, so later changes to the config description are not
		/// reflected.
		/// </summary>
		private string _Description;
		private int _cameraNumber; //generic camera number
		private WDMCamControlBase _CamControl;

		/// <summary>
		/// Sets the control's CameraItemOwner back-reference to this item.
		/// </summary>
		public CameraItem(WDMCamControlBase wc)
		{
			_Description = wc.CamConfigRecord.UsersDescription;
			_cameraNumber = wc.CameraNumber;
			_CamControl = wc;
			wc.CameraItemOwner = this;
		}

		public string Description
		{
		    get { return _Description; }
		}
		public int CameraNumber
		{
		    get { return _cameraNumber; }
		}

		public WDMCamControlBase CameraControl
		{
		    get { return _CamControl; }
		}

		public override string ToString()
		{
			// Example: camera 3 described as "Lobby" gives "3 Lobby".
			return _cameraNumber.ToString() + @" " + _Description;
		}

		public int CompareTo(Object obj)
		{
			// Null or non-CameraItem arguments give 1, ordering this item after them; otherwise
			// camera numbers decide, so 2 against 5 is negative.
			int iResult = 1;

			if (obj != null && obj is CameraItem)
			{
				CameraItem cRef = (CameraItem)obj;
				iResult = _cameraNumber.CompareTo(cRef._cameraNumber);
			}
			return iResult;
		}
	}
}
