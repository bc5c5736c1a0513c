/*
 * Wraps one DirectShow video input device. It builds a filter graph from the device through a text
 * overlay filter into a sample grabber, runs and stops it, and hands out single frames as 24-bit
 * bitmaps. The constructor reads the device's property pages and class ID, and the ID decides
 * whether its capture pin receives URL and credential parameters. InitCaptureGraph must run before
 * Start, frame reads or camera control, and SetipCamParameters before Start. A frame read sets a
 * volatile flag and blocks on an event until the grabber callback copies the next sample into a
 * shared bitmap under a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using BraraVia.Video.NSTextOverlayFilter;  
using BraraVia.Video.NSipCamFilter;
using DsNetSnap;

namespace BraraVia
{
    /// <summary>
    /// Implements ISampleGrabberCB so the grabber calls back into this instance on its streaming
    /// thread, and IDisposable so the graph is stopped and released.
    /// </summary>
    public class WDMCamera : ISampleGrabberCB, IDisposable
    {
        private string        _name;
        private IntPtr        _myHwnd;
        private bool          _HasPropertyPages;
        private Guid          _MyGuid;
        private bool          _isNetSnapIPCam;
        private string        _sBaseURL;
        private string        _sStreamPage;
        private string        _sUsername;
        private string        _sPassword;
        private string        _CaptureFname;
        private DsDevice      _dsDevice;
        private IBaseFilter   capFilter;
        private IFilterGraph2 _filterGraph;
        private ISampleGrabber sampGrabber;
        private IFileSinkFilter _pFilewriter_sink;
        private IAMCameraControl _icc;
        private IMediaControl _mediaCtrl;
        private INsTextOverlayFilter  _txtWriter;
        private INSipCamFilterPin     _CamFilterPin;
        /// <summary>
        /// Set by Start and cleared by Pause, Stop and Dispose; it only keeps the same media
        /// control call from being repeated.
        /// </summary>
        private bool       _running;
        private double     _LastImageTime;       
        private int        _videoWidth;
        private int        _videoHeight;
        private int        _stride;
        /// <summary>
        /// Written by the thread asking for a frame and read by the grabber callback thread;
        /// volatile makes each change visible across the two.
        /// </summary>
        private volatile   bool _capturePicture;
        /// <summary>
        /// Shared frame buffer filled by the callback; pixel copies into and out of it happen
        /// inside _CaptureLock.
        /// </summary>
        private Bitmap     m_Frame;

        /// <summary>
        /// Raw block copy that moves whole frames between unmanaged sample buffers and locked
        /// bitmap memory.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static extern void CopyMemory(IntPtr Destination, IntPtr Source, [MarshalAs(UnmanagedType.U4)] int Length);

        /// <summary>
        /// Shows the standard modal property sheet; DisplayPropertyPage passes one filter together
        /// with its page CLSIDs.
        /// </summary>
        [DllImport("oleaut32.dll", CharSet=CharSet.Unicode, ExactSpelling=true)]
        public static extern int OleCreatePropertyFrame(
                [In] IntPtr hwndOwner,            // Parent window
                [In] int x,                       // x (Horizontal position of dialog box)
                [In] int y,                       // y (Vertical position of dialog box)
                [In, MarshalAs(UnmanagedType.LPWStr)] string lpszCaption,  // Caption for dialog box
                [In] int cObjects,                // Number of pointers in lppUnk
                [In, MarshalAs(UnmanagedType.Interface, ArraySubType=UnmanagedType.IUnknown)]
                         ref Object ppUnk,             // Pointer to the objects' IUnknown interfaces
                [In] int cPages,                  // Number of property pages to display
                [In] IntPtr lpPageClsID,          // Pointer to the object's CLSIDs
                [In] int lcid,                    // Locale identifier for the dialog box
                [In] int dwReserved,              // Reserved
                [In] IntPtr lpvReserved           // Reserved
        );

        public string FriendlyName
        {
            get { return _name; }
        }

        public override string ToString()
        {
            return FriendlyName ;
        }

        private IntPtr    _bitmapMemory = IntPtr.Zero;
        private Object    _CaptureLock = new Object();
        /// <summary>
        /// Manual-reset event that frame readers reset and wait on, and that the grabber callback
        /// sets after copying a frame.
        /// </summary>
        private ManualResetEvent _captureReady = new ManualResetEvent(false);

        /// <summary>
        /// Property-page probing runs here and also sets the class ID and IP-camera flag. If it
        /// throws, EnumerateWDMCams skips the device.
        /// </summary>
        public WDMCamera(DsDevice dsDevice)
        {          
            _CaptureFname = null;

            _name = dsDevice.Name;
            _dsDevice =dsDevice;
            _HasPropertyPages = CheckForCamPropertyPages();
        }


        public DsDevice CamDevice
        {
            get { return _dsDevice; }
        }

        public IntPtr ParentsHwnd
        {
            get { return _myHwnd; }
            set { _myHwnd = value; }
        }

        public string UniqueID
        {
            get
            {
                // Falls back to an empty ID when no device is attached; otherwise the device path
                // serves as the identifier.
                if (_dsDevice == null)
                   return "";
                return _dsDevice.DevicePath ; // just use the path
            }
        }
        
        public bool isNetsnapIPCam
        {
           get { return _isNetSnapIPCam ; }
        }

        public bool hasControl
        { 
           get
           {
              // _icc is assigned at the end of InitCaptureGraph by casting the capture filter.
              // This is therefore false before that call, and for filters without
              // IAMCameraControl.
              if (_icc == null)
                 return false;
             return true;
           }
        }

        public Guid CamGuid
        { get { return _MyGuid; } }

        public IBaseFilter camFilter
        { 
            get { return capFilter; } 
        }

        public void SetOverlayText(string s, uint x, uint y, Color c)
        {
           // Without an overlay filter, before InitCaptureGraph or after DeleteGraph, the text
           // request is dropped.
           if (_txtWriter == null)
               return;

            // convert color to hex ABRG
           ulong hexcolor = 0;           
           // Packs alpha into the top byte, then red, green and blue. For A=255, R=0x10, G=0x20,
           // B=0x30 the sum is 0x30 + 0x2000 + 0x100000 + 0xFF000000 = 0xFF102030.
           hexcolor = (uint)c.B;
           hexcolor += (uint)(c.G << 8);
           hexcolor += (uint)(c.R << 16);
           hexcolor += (uint) (c.A << 24);

           _txtWriter.SetText(s, x, y, hexcolor);
        }

        public void SetBackGroundColor(Color c)
        {
           if (_txtWriter == null)
               return;

            // convert color to hex ABRG
           ulong hexcolor = 0;           
           // Same byte packing as SetOverlayText, with alpha highest and blue lowest.
           hexcolor = (uint)c.B;
           hexcolor += (uint)(c.G << 8);
           hexcolor += (uint)(c.R << 16);
           hexcolor += (uint) (c.A << 24);

           _txtWriter.SetBackGroundColor(hexcolor);
        }

        public void SetOverlayFont(string fontName, int fontSize, FontStyle fontStyle)
        {
            _txtWriter.SetFontName(fontName, fontSize, (int)fontStyle);
        }



        // get / set Camera settings, if any
        public void ControlSet(CameraControlProperty p, int value, CameraControlFlags f)
        {
            // Silently does nothing when the capture filter has no IAMCameraControl.
            if (_icc == null)
                return;

            _icc.Set(p, value, f);
            return ;
        }

        public bool ControlGet(CameraControlProperty p, ref int value, ref CameraControlFlags flags)
        {
           // Returns true only for a zero HRESULT, so any other success code also gives false.
           int hr = _icc.Get(p, out value, out flags);
           return (hr == 0 ? true : false);
        }

        public bool ControlGetRange(CameraControlProperty property, 
                                    ref int MinVal, ref int MaxVal, 
                                    ref int StepVal, 
                                    ref int DefaultVal,
                                    ref CameraControlFlags iFlags
                                    )
        {
           int hr = _icc.GetRange(property, out MinVal, out MaxVal, out StepVal, out DefaultVal, out iFlags);
           return (hr == 0 ? true: false);
        }

        /// <summary>
        /// Only stored here; SendIPCamParameters passes them to the capture pin each time Start
        /// runs the graph.
        /// </summary>
        public void SetipCamParameters(string sUrl, string sUsername, string sPassword, string sPage)
        {
            _sBaseURL = sUrl;
            _sStreamPage = sPage;
            _sUsername = sUsername;
            _sPassword = sPassword;
        }

        // Return all the cameras we can find
        public static IEnumerable<WDMCamera> EnumerateWDMCams()
        {
            // for ( cameras .. ) build the cam list
            List<WDMCamera> CamList = new List<WDMCamera>();
            // Wraps each device in the video input category. A device whose constructor throws,
            // for instance because its filter cannot be created from the moniker, is left out of
            // the list.
            DsDevice[] videoInputs = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
            foreach (DsDevice devicex in videoInputs)
            {
              // Compose a WDMCamera Object around the Directshow DsDevice
              try
              {
                   CamList.Add(new WDMCamera(devicex));
              }
              catch(System.Exception)
              {
                  continue;
              }
            }

            return CamList;
        }


        // Helper functions
        static void checkHR(int hr, string msg)
        {
            // Negative HRESULTs are failures: the message goes to the console and the matching
            // exception is thrown.
            if (hr < 0)
            {
                System.Console.WriteLine(msg);
                DsError.ThrowExceptionForHR(hr);
            }
        }

        static IPin GetPin(IBaseFilter filter, string pinname)
        {
            IEnumPins epins;
            int hr = filter.EnumPins(out epins);
            checkHR(hr, "Can't enumerate pins");
            IntPtr fetched = Marshal.AllocCoTaskMem(4);
            IPin[] pins = new IPin[1];
            // Fetches pins one at a time and returns the first whose name matches exactly, case
            // included.
            while (epins.Next(1, pins, fetched) == 0)
            {
                PinInfo pinfo;
                pins[0].QueryPinInfo(out pinfo);
                bool found = (pinfo.name == pinname);
                DsUtils.FreePinInfo(pinfo);
                if (found)
                    return pins[0];
            }
            // Passing -1 forces the exception path, so a missing pin surfaces as an exception
            // rather than a null result.
            checkHR(-1, "Pin not found");
            return null;
        }

        /// <summary>
        /// Builds the graph in a fixed order: create the objects, add the capture filter, and set
        /// its format. It then configures and adds the grabber and overlay, connects capture to
        /// overlay to grabber, and reads the final frame size. Errors come back as WDMErrorCode
        /// values instead of exceptions.
        /// </summary>
        internal int InitCaptureGraph()
        {
           // The graph object also serves as the media control used by Start, Pause, Stop and
           // Dispose.
           _filterGraph = new FilterGraph() as IFilterGraph2;
           _mediaCtrl = _filterGraph as IMediaControl;

            ICaptureGraphBuilder2 captureGraphBuilder = null;
            try
            {
                // Get the Capture Graph Builder
                captureGraphBuilder = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;

                // Get the SampleGrabber interface
                sampGrabber = new SampleGrabber() as ISampleGrabber;

                _txtWriter = new NSTextOverlayFilter() as INsTextOverlayFilter;
            }
            catch (Exception ex)
            {
                // Each null check names the object that failed to be created. A failure leaves the
                // later objects null, so more than one line may be logged for a single exception.
                if (captureGraphBuilder == null)
                   Logger.Append(false, Logger.LogType.HHTP, "Capture Graph Builder - Exception: " + ex.Message);

                if (sampGrabber == null)
                   Logger.Append(false, Logger.LogType.HHTP, "Sample Grabber - Exception: "+ ex.Message);

                if (_txtWriter == null)
                   Logger.Append(false, Logger.LogType.HHTP, "Text Writer Exception: " + ex.Message);

                return WDMErrorCode.CamInitializeFailed;
            }

            int hr ;
            try
            {
                // link the Capture Graph to us
                hr = captureGraphBuilder.SetFiltergraph(_filterGraph);
                DsError.ThrowExceptionForHR(hr);

                // Add Capture filter to Filter Graph. Use moniker if avaiable
                 hr = _filterGraph.AddSourceFilterForMoniker(_dsDevice.Mon, null, "Video input", out capFilter);
                 DsError.ThrowExceptionForHR(hr);

                // initilize the selected cam
                ConfigureCaptureDevice(capFilter);
  
                // Netsnap IPCam E6D9
                if (isNetsnapIPCam)
                {
                    // For an IP camera the capture pin is kept through its custom interface; other
                    // devices leave _CamFilterPin null.
                    IPin pCap = DsFindPin.ByCategory(capFilter, PinCategory.Capture, 0);
                    if (pCap != null)
                    _CamFilterPin = pCap as INSipCamFilterPin;
                }
                
                // Get a BaseFilter interface
                IBaseFilter baseGrabFlt = sampGrabber as IBaseFilter;

                // Fixing the grabber to RGB24 makes the graph builder insert whatever conversion
                // is needed between the device output and the grabber.
                ConfigureSampleGrabber(sampGrabber);

                // Add the 2 filters to the graph
                hr = _filterGraph.AddFilter(baseGrabFlt, ".net grabber" );
                DsError.ThrowExceptionForHR(hr);

                hr = _filterGraph.AddFilter(_txtWriter as IBaseFilter, "NS Txt Overlay");
                DsError.ThrowExceptionForHR(hr);

                // Render the stream from the V/A cap device ... via the grabber, throw it away
                hr = captureGraphBuilder.RenderStream(PinCategory.Capture, MediaType.Video,
                                                            capFilter, null             ,
                                                            _txtWriter as IBaseFilter); 
                DsError.ThrowExceptionForHR(hr);

                // Initial overlay text and background, shown until SetOverlayText or
                // SetBackGroundColor replaces them.
                _txtWriter.SetText("starting...",10, 10, 0xFFFF8855);
                _txtWriter.SetBackGroundColor(0xFF0000FF);

                // Connects the overlay's output to the grabber, so every frame the grabber sees
                // already carries the overlay text. The connected media type read next exists only
                // once this link is made.
                hr = captureGraphBuilder.RenderStream(null, null, 
                                                      _txtWriter as IBaseFilter , null, 
                                                      baseGrabFlt);

               // Read and store the video info into _videoWidth / _videoHeight
               SaveSizeInfo(sampGrabber);

               _icc = capFilter as IAMCameraControl;
            }
            catch (Exception ex)
            {
                // Any failure while building the graph is reported only as CamInitializeFailed,
                // and the exception itself is discarded.
                return WDMErrorCode.CamInitializeFailed;
            }
            finally
            {
              // The builder is needed only while building, so it is released on both the success
              // and failure paths.
              if (captureGraphBuilder != null)
                 if (Marshal.IsComObject(captureGraphBuilder)) Marshal.ReleaseComObject(captureGraphBuilder);
            }

            return WDMErrorCode.NoError;  // no error
        }

        // graph maintainance
        internal int DeleteGraph()
        {
            // Tears down the graph built by InitCaptureGraph; InitCaptureGraph must run again
            // before the camera can be started.
            int hr = 0;
            IEnumFilters filterum;
            // Filters are collected first and removed afterwards, because removing a filter while
            // its enumerator is in use puts the enumerator out of sync with the graph.
            ArrayList arraylist = new ArrayList(); 
            hr = _filterGraph.EnumFilters(out filterum);
            DsError.ThrowExceptionForHR(hr);

            IBaseFilter[] filters = new IBaseFilter[1];
            IntPtr fetched = IntPtr.Zero;
            while (filterum.Next(filters.Length, filters, fetched) == 0)
            {
               arraylist.Add(filters[0]);
            }

            foreach (IBaseFilter filter in arraylist)
            {
                 hr = _filterGraph.RemoveFilter(filter);
                // Releases the runtime wrapper repeatedly until its reference count reaches zero.
                do
                {
                } while (Marshal.IsComObject(filter) && Marshal.ReleaseComObject(filter) > 0);
            }
          
            if (Marshal.IsComObject(filterum)) Marshal.FinalReleaseComObject(filterum);

            if (Marshal.IsComObject(sampGrabber)) Marshal.FinalReleaseComObject(sampGrabber);
            sampGrabber = null;

            // Each field is fully released and then set to null, so later calls find null rather
            // than a released wrapper.
            if (Marshal.IsComObject(capFilter)) Marshal.FinalReleaseComObject(capFilter);
            capFilter = null;
            _icc = null;

            if (Marshal.IsComObject(_mediaCtrl)) Marshal.FinalReleaseComObject(_mediaCtrl);
            _mediaCtrl = null;              
          
            if (Marshal.IsComObject(_txtWriter)) Marshal.FinalReleaseComObject(_txtWriter);
            _txtWriter = null;
            
            // must free last
            if (Marshal.IsComObject(_filterGraph)) Marshal.FinalReleaseComObject(_filterGraph);
            _filterGraph = null;
            
            return WDMErrorCode.NoError;          
        }

        public Bitmap CurrentFrame
        {
           // Retrieve one frame from the camera
           get
           {
              // Resetting before raising the flag means the wait below completes only for a frame
              // copied after this call.
              _captureReady.Reset();
              _capturePicture = true;
              _captureReady.WaitOne();   // wait indefinatly for the capture

              // Clearing the flag stops further copies. A callback that already passed its check
              // can still be copying, which is why the clone is taken under the lock.
              _capturePicture = false;

              // data is in m_frame
              Bitmap bb;
              lock (_CaptureLock)       
              {
                  // A clone keeps 24bpp; libgdiplus leaves a 32bpp copy unflipped by RotateFlip.
                  bb = (Bitmap)m_Frame.Clone();
                  // Rotate180FlipX amounts to a vertical flip, turning the grabber's bottom-up
                  // rows into top-down order.
                  bb.RotateFlip(RotateFlipType.Rotate180FlipX);
             }
              return bb;
           }
        }


        public bool GetBitMap(Bitmap bmDst)
        {
            // Capture an image
            _captureReady.Reset();
            _capturePicture = true;
            _captureReady.WaitOne();   // wait indefinatly for the capture

            _capturePicture = false;

            // The null checks come after the wait, so the caller blocks for a frame even when
            // bmDst is null.
            if (m_Frame == null)
                return false;

            if (bmDst == null)
                return false;

            // lock source and destination rectangle memory 
            // copy memory from Source to destination 
            BitmapData destData = bmDst.LockBits(new Rectangle(0,0, _videoWidth, _videoHeight),
                                                ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            // bmDst is locked with the camera's own size and 24bpp format, so it must be at least
            // _videoWidth by _videoHeight or LockBits throws.
            IntPtr dstplaceholder = destData.Scan0;

            lock(_CaptureLock)
            {
               BitmapData srcData = m_Frame.LockBits(new Rectangle(0,0, _videoWidth, _videoHeight),
                                                      ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                IntPtr srcplaceholder = srcData.Scan0;

                // Copies stride times height bytes in one block; at 320x240 and 24 bits that is
                // 960 x 240 = 230400 bytes.
                int size =  _stride * _videoHeight;

                CopyMemory(dstplaceholder  , srcplaceholder , size);
              
                // unlock
                m_Frame.UnlockBits(srcData);
                bmDst.UnlockBits(destData);

                // it's bottom up ; change it
                bmDst.RotateFlip(RotateFlipType.Rotate180FlipX);
            }

            return true;
        }

        public double ImageTime
        {
            get { return _LastImageTime; }
        }

        public int OriginalWidth
        {
            get { return _videoWidth; }
        }

        public int OriginalHeight
        {
            get { return _videoHeight; }
        }

        public bool HasPropertyPages
        {
            get { return _HasPropertyPages; }
        }
        
        // camera control
        public void Start()
        {
            // The IP parameters are pushed each time the graph goes from stopped or paused to
            // running.
            if (!_running)
            {
                // send filtergraph information
                SendIPCamParameters();
 
                // Start the grabber
                int hr = _mediaCtrl.Run();
                DsError.ThrowExceptionForHR( hr );
                _running = true;
            }
        }

        public void Pause()
        {
            // Stop the grabber
            if (_running)
            {
                int hr = _mediaCtrl.Pause();
                DsError.ThrowExceptionForHR(hr);
                // Clearing _running lets a later Start call Run again and resend the IP
                // parameters.
                _running = false;
            }
        }
        
        public void Stop()
        {
            // Stop the grabber
            if (_running)
            {
                int hr = _mediaCtrl.Stop();
                DsError.ThrowExceptionForHR(hr);
                _running = false;
            }
        }

       private void SendIPCamParameters()
       {
            IPin pCap = DsFindPin.ByCategory(capFilter, PinCategory.Capture, 0);

            // Only devices flagged as IP cameras by their class ID receive the stored URL, user
            // name, password and page.
            if (isNetsnapIPCam)
            { 
                INSipCamFilterPin cs = pCap as INSipCamFilterPin;
                cs.put_IPParameters(_sBaseURL, _sUsername, _sPassword, _sStreamPage);               
            }
        }

       // Set the Framerate, and video size
       private void ConfigureCaptureDevice(IBaseFilter CaptureDevice)
       {           
            // The capture pin is expected to expose IAMStreamConfig for listing and setting
            // formats.
            IPin pCap = DsFindPin.ByCategory(CaptureDevice, PinCategory.Capture, 0);
            IAMStreamConfig videoStreamConfig = pCap as IAMStreamConfig;

            AMMediaType media;
            IntPtr     streamConfig;
            int idx1 = -1;
            int idx2 = -1;
         
            int count = 0;
            int size = 0;
            videoStreamConfig.GetNumberOfCapabilities(out count, out size);

            // One buffer of the size reported for the capability structure is reused for every
            // GetStreamCaps call, and freed on both branches below.
            streamConfig = Marshal.AllocCoTaskMem(size);
            System.Console.WriteLine("All " + count + " Style");
            for (int i = 0; i < count; i++)
            {
                videoStreamConfig.GetStreamCaps(i, out media, streamConfig);
                VideoInfoHeader v = new VideoInfoHeader();
                Marshal.PtrToStructure(media.formatPtr, v);
                DsUtils.FreeAMMediaType(media);

              // Check if this frame desc is what we want.. if it is .. its first priority
              if (v.BmiHeader.Height == 240 && v.BmiHeader.Width == 320 && media.subType == DsNetSnap.MediaSubType.RGB24)
              {
                  idx1 = i;
                  break;
              }
              // Consider any other 320x240 format as second best
              else if (v.BmiHeader.Height == 240 && v.BmiHeader.Width == 320 && idx2 == -1)
              {
                  // Only the first non-RGB24 320x240 entry is remembered, because idx2 is set only
                  // while it is still -1.
                  idx2 = i;
              }
            }

            // Example: capabilities 0 = 640x480, 1 = 320x240 non-RGB24 and 2 = 320x240 RGB24 give
            // idx2 = 1 and idx1 = 2, so index 2 is used. Without entry 2, index 1 is used. With no
            // 320x240 entry at all, the device keeps its current format.
            int useIdx;
            if (idx1 != -1)
                useIdx = idx1;
            else
                useIdx = idx2;

            if (useIdx != -1)
            {
                  videoStreamConfig.GetStreamCaps(useIdx, out media, streamConfig);
                  VideoInfoHeader v = new VideoInfoHeader();
                  Marshal.PtrToStructure(media.formatPtr, v);
                  int hr = videoStreamConfig.SetFormat(media);
                  // AvgTimePerFrame is in 100-nanosecond units, so 333333 gives 10000000 / 333333
                  // = 30 frames per second.
                  System.Console.WriteLine("FPS = " + 10000000 / v.AvgTimePerFrame);
                  Marshal.FreeCoTaskMem(streamConfig);
                  DsError.ThrowExceptionForHR(hr);
                  DsUtils.FreeAMMediaType(media);
            }
            else
                  Marshal.FreeCoTaskMem(streamConfig);
        }

        private void ConfigureSampleGrabber(ISampleGrabber sampGrabber)
        {
            AMMediaType media;
            int hr;

            // Set the media type to Video/RBG24
            media = new AMMediaType();
            media.majorType = MediaType.Video;
            media.subType = MediaSubType.RGB24;
            media.formatType = FormatType.VideoInfo;
            // Only major type, subtype and format type are set, so the grabber accepts RGB24 video
            // of any size.
            hr = sampGrabber.SetMediaType(media);
            DsError.ThrowExceptionForHR(hr);

            DsUtils.FreeAMMediaType(media);
            media = null;
           
            // Callback type 1 makes the grabber call BufferCB with a pointer to the sample data;
            // SampleCB would be called only with type 0.
            hr = sampGrabber.SetCallback(this, 1);
            DsError.ThrowExceptionForHR(hr);
        }


        private void SaveSizeInfo(ISampleGrabber sampGrabber)
        {
            int hr;

            // Get the media type from the SampleGrabber
            AMMediaType media = new AMMediaType();
            // Valid only after the grabber's input is connected, which is why InitCaptureGraph
            // calls this after RenderStream.
            hr = sampGrabber.GetConnectedMediaType(media);
            DsError.ThrowExceptionForHR(hr);

            if ((media.formatType != FormatType.VideoInfo) || (media.formatPtr == IntPtr.Zero))
            {
               throw new NotSupportedException("Unknown Grabber Media Format");
            }

            // Grab the size info

            VideoInfoHeader videoInfoHeader = (VideoInfoHeader)Marshal.PtrToStructure(media.formatPtr, typeof(VideoInfoHeader));
            _videoWidth = videoInfoHeader.BmiHeader.Width;
            _videoHeight= videoInfoHeader.BmiHeader.Height;
            // Row size in bytes without padding: 320 pixels at 24 bits gives 320 x 3 = 960.
            // Math.Abs keeps the result non-negative.
            _stride     = Math.Abs(_videoWidth * (videoInfoHeader.BmiHeader.BitCount / 8));

            DsUtils.FreeAMMediaType(media);
            media = null;
        }

        // Initialize the bitmap used to store the data from the callback. 
        private void InitializeBitmapFrame(int width, int height)
        {
            if (m_Frame != null)
            {
                m_Frame.Dispose();
            }
            m_Frame = new Bitmap(width, height, PixelFormat.Format24bppRgb);
        }

        // The two callbacks the Sample Grabber requires from this class.
        #region ISampleGrabberCB Members
        public int SampleCB(double sampleTime, IMediaSample pSample)
        {
            // Frames that arrive while no reader has raised the flag are ignored.
            if (_capturePicture)
            {
                if (m_Frame == null)
                {
                    // The bitmap is created on the first requested frame, by which time
                    // SaveSizeInfo has set the size.
                    InitializeBitmapFrame(_videoWidth, _videoHeight);
                }
                if (m_Frame == null)
                {
                    return 0;
                }

                lock (_CaptureLock)
                {
                    BitmapData bmData = m_Frame.LockBits(new Rectangle(0, 0, _videoWidth, _videoHeight), 
                                                         ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

                    IntPtr dstScan = bmData.Scan0;

                    IntPtr sampleBuffer;
                    pSample.GetPointer(out sampleBuffer);

                    int size = _stride * _videoHeight;
                    CopyMemory(dstScan, sampleBuffer, size);

                    m_Frame.UnlockBits(bmData);
                }
      
                _LastImageTime = sampleTime;
                _captureReady.Set();
            }

            // Releases the wrapper for the sample passed in on every call, whether or not a frame
            // was copied.
            if (Marshal.IsComObject(pSample)) Marshal.ReleaseComObject(pSample);

            return 0;
        }

        public int BufferCB(double sampleTime, IntPtr pBuffer, int bufferLen)
        {
            if (_capturePicture)
            {
                if (m_Frame == null)
                {
                    InitializeBitmapFrame(_videoWidth, _videoHeight);
                }
                if (m_Frame == null)
                {
                    return 0;
                }

                // A buffer larger than one frame of stride times height bytes is rejected with an
                // exception on the grabber's thread.
                if (bufferLen > (_stride * _videoHeight))
                {
                    throw new ArgumentException("Buffer has the wrong size");
                }

                lock (_CaptureLock)
                {
                    BitmapData bmData = m_Frame.LockBits(new Rectangle(0, 0, _videoWidth, _videoHeight), 
                                                         ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                   
                    IntPtr dstScan = bmData.Scan0;

                    int size = _stride * _videoHeight;
                    CopyMemory(dstScan, pBuffer, size);

                    m_Frame.UnlockBits(bmData);
                }
                
                // The time is stored before the event is set, so a reader woken by it sees this
                // frame's time in ImageTime.
                _LastImageTime = sampleTime;
                _captureReady.Set();
             }

            return 0;
        }
        #endregion

        // Stop capture and release the filter graph
        public void Dispose()
        {
            try
            {
                // Stops a running graph before release; a failure here is logged and does not
                // prevent the release below.
                if (_mediaCtrl != null)
                {
                   _mediaCtrl.Stop();
                   _running = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Append(true, Logger.LogType.CAP, ex.Message);
            }

            if (_filterGraph != null)
            {
                // Only the graph's wrapper is released here; the other filter fields are released
                // and cleared by DeleteGraph.
                if (Marshal.IsComObject(_filterGraph)) Marshal.ReleaseComObject(_filterGraph); 
                _filterGraph = null;
            }
        }

        private IBaseFilter CreateFilter(Guid category, string RequestedDevicePath)
        {
            object source = null;
            Guid iid = typeof(IBaseFilter).GUID;

            DsDevice[] videoInputs = DsDevice.GetDevicesOfCat(category);

            foreach (DsDevice device in videoInputs)
            {
                // An exact, case-sensitive path match picks the device. When none matches, source
                // stays null and so does the result.
                if (device.DevicePath.CompareTo(RequestedDevicePath) == 0)
                {
                    // Binding the moniker creates a new filter instance, separate from the one
                    // inside the capture graph.
                    device.Mon.BindToObject(null, null, ref iid, out source);
                    break;
                }
            }

            return (IBaseFilter)source;
        }

        internal void ShowPropertyDlg()
        {
            // Uses its own filter instance, so the dialog can open whether or not the capture
            // graph exists.
            IBaseFilter cam = CreateFilter(FilterCategory.VideoInputDevice, _dsDevice.DevicePath);
            DisplayPropertyPage(cam);
            if (Marshal.IsComObject(cam)) Marshal.ReleaseComObject(cam);
        }

        private void DisplayPropertyPage(IBaseFilter dev)
        {
            // retrieve filter name 
            int hr = 0;

            // Retrieve the filter's property page(s)
            DsCAUUID caGUID;
            ISpecifyPropertyPages pPropPages = dev as ISpecifyPropertyPages ;

            if (pPropPages == null)
            {
                // A filter without property pages may still offer a configuration dialog through
                // IAMVfwCompressDialogs; with neither, nothing is shown.
                IAMVfwCompressDialogs compressDialog = dev as IAMVfwCompressDialogs;
                if (compressDialog != null)
                {
                    hr = compressDialog.ShowDialog(VfwCompressDialogs.Config, IntPtr.Zero);
                    DsError.ThrowExceptionForHR(hr);
                }
                return;
            }

            FilterInfo filterInfo;
            hr = dev.QueryFilterInfo(out filterInfo);
            DsError.ThrowExceptionForHR(hr);

            // Get the propertypages from the property bag
            hr = pPropPages.GetPages(out caGUID);
            DsError.ThrowExceptionForHR(hr);

            // Create and display the OlePropertyFrame
            object oDevice = dev;
                        
            // A modal call that returns once the dialog closes; the filter's name is the caption
            // and all of its pages are shown.
            hr = OleCreatePropertyFrame(_myHwnd, 0, 0, filterInfo.achName, 1, ref oDevice, caGUID.cElems, caGUID.pElems, 0, 0, IntPtr.Zero);
            DsError.ThrowExceptionForHR(hr);

            // Release COM objects
            Marshal.FreeCoTaskMem(caGUID.pElems);
            if (Marshal.IsComObject(pPropPages)) Marshal.ReleaseComObject(pPropPages);

            // QueryFilterInfo adds a reference to the owning graph when there is one, and that
            // reference is released here.
            if (filterInfo.pGraph != null)
            {
                if (Marshal.IsComObject(filterInfo.pGraph)) Marshal.ReleaseComObject(filterInfo.pGraph);
            }
        }

        // Determine if the Cam has property pages to configure
        private bool CheckForCamPropertyPages()
        {
            IBaseFilter cam ;
            bool found = false;
            
            cam =CreateFilter(FilterCategory.VideoInputDevice, _dsDevice.DevicePath);
            try
            {
                // Get the propertypages from the property bag
                ISpecifyPropertyPages pPropPages = cam as ISpecifyPropertyPages ;
                int hr = 0;
                // Returning here skips the class ID read below, so such a device keeps the default
                // _MyGuid and is not treated as an IP camera.
                if (pPropPages == null)
                {
                   if (Marshal.IsComObject(cam)) Marshal.ReleaseComObject(cam); 
                   return false;
                }

                DsCAUUID caGUID;
                hr = pPropPages.GetPages(out caGUID);
                DsError.ThrowExceptionForHR(hr);

                // The device counts as having property pages only when it lists at least one page.
                if (caGUID.cElems > 0)
                   found = true;
                Marshal.FreeCoTaskMem(caGUID.pElems);
            }
            catch
            {
               // A failure in GetPages reports no pages but still falls through to the class ID
               // read.
               found=false;
            }

            // The following lines have to be called here, because the above Get Pages will return false
            // for some hardware, and we don't want to miss the ID of that cam ( NetSnap WiFi Cam needs CamGuid)
            cam.GetClassID(out _MyGuid);
            // Compares the class ID with one fixed value; only an exact match marks the device as
            // an IP camera.
            if (_MyGuid.CompareTo( new Guid("{6D69E6D9-6720-4BAF-823D-86E1315E99EA}")) == 0 )
                _isNetSnapIPCam = true;
            else
                _isNetSnapIPCam = false;

            if (Marshal.IsComObject(cam)) Marshal.ReleaseComObject(cam); 
            return found;
        }
    }
}
