// Stand-in for DirectShow and its interop (DsNetSnap): the interfaces, classes and helpers the
// program's camera code calls, written for machines with no DirectShow. The graph here is plain
// managed code: a capture filter makes frames, the filters joined by RenderStream pass them on,
// and the sample grabber hands each frame to the program's callback as a bottom-up DIB.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;

namespace DsNetSnap
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");
    }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
    }

    public static class MediaSubType
    {
        public static readonly Guid RGB24 = new Guid("e436eb7d-524f-11ce-9f53-0020af0ba770");
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");
    }

    public enum CameraControlProperty { Pan = 0, Tilt, Roll, Zoom, Exposure, Iris, Focus }

    [Flags]
    public enum CameraControlFlags { None = 0, Auto = 1, Manual = 2, Relative = 0x10 }

    public enum VfwCompressDialogs { Config = 1, About = 2, QueryConfig = 4, QueryAbout = 8 }

    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int ImageSize;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }

    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        public Guid formatType;
        public int formatSize;
        public IntPtr formatPtr;
    }

    public struct PinInfo
    {
        public IBaseFilter filter;
        public string name;
    }

    public struct FilterInfo
    {
        public string achName;
        public IFilterGraph2 pGraph;
    }

    public struct DsCAUUID
    {
        public int cElems;
        public IntPtr pElems;
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
                Marshal.ThrowExceptionForHR(hr);
        }
    }

    public static class DsUtils
    {
        public static void FreeAMMediaType(AMMediaType mt)
        {
            if (mt.formatPtr != IntPtr.Zero)
                Marshal.FreeCoTaskMem(mt.formatPtr);
            mt.formatPtr = IntPtr.Zero;
            mt.formatSize = 0;
        }

        /// <summary>
        /// Does nothing in this stub, while DirectShowLib's FreePinInfo releases the COM reference
        /// held in the filter field.
        /// </summary>
        public static void FreePinInfo(PinInfo pinfo)
        {
        }

        /// <summary>A 320x240 RGB24 video type whose format block lives in unmanaged memory.</summary>
        internal static AMMediaType Rgb24(long avgTimePerFrame)
        {
            VideoInfoHeader v = new VideoInfoHeader { AvgTimePerFrame = avgTimePerFrame };
            v.BmiHeader = new BitmapInfoHeader { Size = 40, Width = 320, Height = 240, Planes = 1, BitCount = 24, ImageSize = 320 * 240 * 3 };
            AMMediaType mt = new AMMediaType { majorType = MediaType.Video, subType = MediaSubType.RGB24, formatType = FormatType.VideoInfo };
            mt.formatSize = Marshal.SizeOf(typeof(VideoInfoHeader));
            mt.formatPtr = Marshal.AllocCoTaskMem(mt.formatSize);
            Marshal.StructureToPtr(v, mt.formatPtr, false);
            return mt;
        }
    }

    public static class DsFindPin
    {
        public static IPin ByCategory(IBaseFilter filter, Guid category, int index)
        {
            CaptureFilter cap = filter as CaptureFilter;
            return (cap != null && category == PinCategory.Capture && index == 0) ? cap.CapturePin : null;
        }
    }

    public interface IBaseFilter
    {
        int EnumPins(out IEnumPins ppEnum);
        int QueryFilterInfo(out FilterInfo pInfo);
        int GetClassID(out Guid pClassID);
    }

    public interface IPin
    {
        int QueryPinInfo(out PinInfo pInfo);
    }

    public interface IEnumPins
    {
        int Next(int cPins, IPin[] ppPins, IntPtr pcFetched);
    }

    public interface IEnumFilters
    {
        int Next(int cFilters, IBaseFilter[] ppFilter, IntPtr pcFetched);
    }

    public interface ISpecifyPropertyPages
    {
        int GetPages(out DsCAUUID pPages);
    }

    public interface IAMVfwCompressDialogs
    {
        int ShowDialog(VfwCompressDialogs iDialog, IntPtr hwnd);
    }

    public interface IFileSinkFilter
    {
    }

    public interface IMediaSample
    {
        int GetPointer(out IntPtr ppBuffer);
    }

    public interface ISampleGrabberCB
    {
        int SampleCB(double SampleTime, IMediaSample pSample);
        int BufferCB(double SampleTime, IntPtr pBuffer, int BufferLen);
    }

    public interface ISampleGrabber
    {
        int SetMediaType(AMMediaType pType);
        int GetConnectedMediaType(AMMediaType pType);
        int SetCallback(ISampleGrabberCB pCallback, int WhichMethodToCallback);
    }

    public interface IAMStreamConfig
    {
        int SetFormat(AMMediaType pmt);
        int GetNumberOfCapabilities(out int piCount, out int piSize);
        int GetStreamCaps(int iIndex, out AMMediaType ppmt, IntPtr pSCC);
    }

    public interface IAMCameraControl
    {
        int GetRange(CameraControlProperty Property, out int pMin, out int pMax, out int pSteppingDelta, out int pDefault, out CameraControlFlags pCapsFlags);
        int Set(CameraControlProperty Property, int lValue, CameraControlFlags Flags);
        int Get(CameraControlProperty Property, out int lValue, out CameraControlFlags Flags);
    }

    public interface IKsPropertySet
    {
        int Get(Guid guidPropSet, int dwPropID, IntPtr pInstanceData, int cbInstanceData, IntPtr pPropData, int cbPropData, out int pcbReturned);
    }

    public interface IMediaControl
    {
        int Run();
        int Pause();
        int Stop();
    }

    public interface IFilterGraph2
    {
        int AddFilter(IBaseFilter pFilter, string pName);
        int RemoveFilter(IBaseFilter pFilter);
        int EnumFilters(out IEnumFilters ppEnum);
        int AddSourceFilterForMoniker(DsMoniker pMoniker, object pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IFilterGraph2 pfg);
        int RenderStream(Guid? PinCategory, Guid? MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer);
    }

    /// <summary>A device's moniker: binding it makes a new capture filter for the device.</summary>
    public class DsMoniker
    {
        private readonly Func<IBaseFilter> _create;

        internal DsMoniker(Func<IBaseFilter> create)
        {
            _create = create;
        }

        public void BindToObject(object pbc, object pmkToLeft, ref Guid riidResult, out object ppvResult)
        {
            ppvResult = _create();
        }
    }

    /// <summary>
    /// The video input devices of this machine: two local cameras (the first with pan, tilt and
    /// zoom) and one network camera.
    /// </summary>
    public class DsDevice
    {
        public static readonly Guid IPCamClassID = new Guid("{6D69E6D9-6720-4BAF-823D-86E1315E99EA}");
        public static readonly Guid LocalCamClassID = new Guid("{17CCA71B-ECD7-11D0-B908-00A0C9223196}");

        public string Name { get; private set; }
        public string DevicePath { get; private set; }
        public Guid ClassID { get; private set; }
        public DsMoniker Mon { get; private set; }

        public static DsDevice[] GetDevicesOfCat(Guid category)
        {
            if (category != FilterCategory.VideoInputDevice)
                return new DsDevice[0];
            return new DsDevice[]
            {
                new DsDevice("Stand-in PTZ Camera", @"\\?\stub#ptzcam#0001", LocalCamClassID, n => new PtzCaptureFilter(n)),
                new DsDevice("Stand-in Camera", @"\\?\stub#cam#0002", LocalCamClassID, n => new CaptureFilter(n, LocalCamClassID)),
                new DsDevice("Stand-in Network Camera", @"\\?\stub#ipcam#0003", IPCamClassID, n => new IPCamCaptureFilter(n)),
            };
        }

        private DsDevice(string name, string path, Guid classId, Func<string, IBaseFilter> create)
        {
            Name = name;
            DevicePath = path;
            ClassID = classId;
            Mon = new DsMoniker(() => create(name));
        }
    }

    /// <summary>Base of the stand-in filters: a name, a class id, and the filter it feeds.</summary>
    public abstract class StubFilter : IBaseFilter, ISpecifyPropertyPages
    {
        internal string Name;
        internal Guid ClassID;
        internal StubFilter Downstream;
        internal FilterGraph Graph;

        public virtual int EnumPins(out IEnumPins ppEnum)
        {
            ppEnum = new PinEnum(new IPin[0]);
            return 0;
        }

        public int QueryFilterInfo(out FilterInfo pInfo)
        {
            // pGraph is always null here, even for a filter that is in a graph, whereas DirectShow
            // fills it with the graph the filter belongs to.
            pInfo = new FilterInfo { achName = Name, pGraph = null };
            return 0;
        }

        public int GetClassID(out Guid pClassID)
        {
            pClassID = ClassID;
            return 0;
        }

        /// <summary>
        /// Always reports no property pages, while a real filter may list page class ids.
        /// </summary>
        public int GetPages(out DsCAUUID pPages)
        {
            pPages = new DsCAUUID { cElems = 0, pElems = IntPtr.Zero };
            return 0;
        }

        /// <summary>Takes one frame (top-down, 24 bpp) and passes it on.</summary>
        internal virtual void Receive(Bitmap frame, double time)
        {
            if (Downstream != null)
                Downstream.Receive(frame, time);
        }
    }

    /// <summary>A camera's capture filter; its frames show a moving bar and a frame counter.</summary>
    public class CaptureFilter : StubFilter
    {
        internal readonly CapturePin CapturePin;
        private long _frameNumber;

        internal CaptureFilter(string name, Guid classId)
        {
            Name = name;
            ClassID = classId;
            CapturePin = CreatePin();
        }

        internal virtual CapturePin CreatePin()
        {
            return new CapturePin(this);
        }

        public override int EnumPins(out IEnumPins ppEnum)
        {
            ppEnum = new PinEnum(new IPin[] { CapturePin });
            return 0;
        }

        /// <summary>
        /// Held while text is drawn: libgdiplus's font code is not safe to run on several frame
        /// threads at once.
        /// </summary>
        internal static readonly object TextLock = new object();

        /// <summary>Makes the next frame, 320x240 top-down.</summary>
        internal Bitmap NextFrame()
        {
            Bitmap bmp = new Bitmap(320, 240, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(bmp))
                Draw(g, _frameNumber++);
            return bmp;
        }

        protected virtual void Draw(Graphics g, long frame)
        {
            g.Clear(Color.DarkSlateGray);
            int x = (int)(frame * 4 % 320);
            g.FillRectangle(Brushes.Orange, x, 0, 16, 240);
            lock (TextLock)
                using (Font f = new Font(FontFamily.GenericSansSerif, 10))
                    g.DrawString(Name + " #" + frame, f, Brushes.White, 4, 110);
        }
    }

    /// <summary>The first local camera: it pans and tilts (-100..100) and zooms (0..100).</summary>
    public class PtzCaptureFilter : CaptureFilter, IAMCameraControl
    {
        private readonly Dictionary<CameraControlProperty, int> _values = new Dictionary<CameraControlProperty, int>
        {
            { CameraControlProperty.Pan, 0 }, { CameraControlProperty.Tilt, 0 }, { CameraControlProperty.Zoom, 0 }
        };

        internal PtzCaptureFilter(string name) : base(name, DsDevice.LocalCamClassID)
        {
        }

        public int GetRange(CameraControlProperty p, out int min, out int max, out int step, out int def, out CameraControlFlags flags)
        {
            min = max = step = def = 0;
            flags = CameraControlFlags.Manual;
            if (!_values.ContainsKey(p))
                return unchecked((int)0x80070490); // E_PROP_ID_UNSUPPORTED
            min = p == CameraControlProperty.Zoom ? 0 : -100;
            max = 100;
            step = 1;
            return 0;
        }

        public int Set(CameraControlProperty p, int value, CameraControlFlags flags)
        {
            int min, max, step, def;
            CameraControlFlags caps;
            int hr = GetRange(p, out min, out max, out step, out def, out caps);
            if (hr != 0)
                return hr;
            lock (_values)
                _values[p] = Math.Max(min, Math.Min(max, value));
            return 0;
        }

        public int Get(CameraControlProperty p, out int value, out CameraControlFlags flags)
        {
            flags = CameraControlFlags.Manual;
            lock (_values)
                return _values.TryGetValue(p, out value) ? 0 : unchecked((int)0x80070490);
        }

        protected override void Draw(Graphics g, long frame)
        {
            base.Draw(g, frame);
            int pan, tilt, zoom;
            lock (_values)
            {
                pan = _values[CameraControlProperty.Pan];
                tilt = _values[CameraControlProperty.Tilt];
                zoom = _values[CameraControlProperty.Zoom];
            }
            int size = 20 + zoom;
            g.DrawRectangle(Pens.Yellow, 160 + pan * 140 / 100 - size / 2, 120 - tilt * 100 / 100 - size / 2, size, size);
            lock (TextLock)
                using (Font f = new Font(FontFamily.GenericSansSerif, 10))
                    g.DrawString("Pan " + pan + " Tilt " + tilt + " Zoom " + zoom, f, Brushes.Yellow, 4, 130);
        }
    }

    /// <summary>A capture pin offering one format: 320x240 RGB24 at 25 frames a second.</summary>
    public class CapturePin : IPin, IAMStreamConfig
    {
        internal const long FrameTime = 400000;
        internal readonly CaptureFilter Filter;

        internal CapturePin(CaptureFilter filter)
        {
            Filter = filter;
        }

        public int QueryPinInfo(out PinInfo pInfo)
        {
            pInfo = new PinInfo { filter = Filter, name = "Capture" };
            return 0;
        }

        public int SetFormat(AMMediaType pmt)
        {
            // Accepts any RGB24 type whatever its size or frame rate, where a real pin rejects
            // formats it cannot produce.
            return pmt.subType == MediaSubType.RGB24 ? 0 : unchecked((int)0x80040200); // VFW_E_INVALIDMEDIATYPE
        }

        public int GetNumberOfCapabilities(out int piCount, out int piSize)
        {
            piCount = 1;
            piSize = 128;
            return 0;
        }

        /// <summary>
        /// Ignores iIndex and leaves pSCC unfilled, while a real pin checks the index against its
        /// capability count and writes the capability structure.
        /// </summary>
        public int GetStreamCaps(int iIndex, out AMMediaType ppmt, IntPtr pSCC)
        {
            ppmt = DsUtils.Rgb24(FrameTime);
            return 0;
        }
    }

    internal class PinEnum : IEnumPins
    {
        private readonly IPin[] _pins;
        private int _next;

        internal PinEnum(IPin[] pins)
        {
            _pins = pins;
        }

        /// <summary>
        /// Hands out at most one pin per call and never writes pcFetched, ignoring cPins, while
        /// IEnumPins.Next fills up to cPins entries and reports how many it fetched.
        /// </summary>
        public int Next(int cPins, IPin[] ppPins, IntPtr pcFetched)
        {
            if (_next >= _pins.Length)
                return 1;
            ppPins[0] = _pins[_next++];
            return 0;
        }
    }

    internal class FilterEnum : IEnumFilters
    {
        private readonly IBaseFilter[] _filters;
        private int _next;

        internal FilterEnum(IBaseFilter[] filters)
        {
            _filters = filters;
        }

        /// <summary>
        /// Like PinEnum.Next, this gives one filter per call and leaves pcFetched untouched, unlike
        /// IEnumFilters.Next.
        /// </summary>
        public int Next(int cFilters, IBaseFilter[] ppFilter, IntPtr pcFetched)
        {
            if (_next >= _filters.Length)
                return 1;
            ppFilter[0] = _filters[_next++];
            return 0;
        }
    }

    /// <summary>The grabber: gives each frame to the callback's BufferCB, rows bottom-up.</summary>
    public class SampleGrabber : StubFilter, ISampleGrabber
    {
        private ISampleGrabberCB _callback;
        private IntPtr _buffer = IntPtr.Zero;

        public SampleGrabber()
        {
            Name = "SampleGrabber";
        }

        /// <summary>
        /// Accepts and ignores any type, while a real sample grabber keeps it to restrict what it
        /// will connect to.
        /// </summary>
        public int SetMediaType(AMMediaType pType)
        {
            return 0;
        }

        /// <summary>
        /// Reports the fixed 320x240 RGB24 type even when nothing is connected, where the real
        /// grabber fails with VFW_E_NOT_CONNECTED.
        /// </summary>
        public int GetConnectedMediaType(AMMediaType pType)
        {
            AMMediaType mt = DsUtils.Rgb24(CapturePin.FrameTime);
            pType.majorType = mt.majorType;
            pType.subType = mt.subType;
            pType.formatType = mt.formatType;
            pType.formatSize = mt.formatSize;
            pType.formatPtr = mt.formatPtr;
            return 0;
        }

        /// <summary>
        /// WhichMethodToCallback is ignored, and Receive always calls BufferCB, while the real
        /// grabber calls SampleCB for 0 and BufferCB for 1.
        /// </summary>
        public int SetCallback(ISampleGrabberCB pCallback, int WhichMethodToCallback)
        {
            _callback = pCallback;
            return 0;
        }

        internal override void Receive(Bitmap frame, double time)
        {
            if (_callback == null)
                return;
            int stride = frame.Width * 3;
            int size = stride * frame.Height;
            if (_buffer == IntPtr.Zero)
                _buffer = Marshal.AllocHGlobal(size);
            BitmapData data = frame.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            byte[] row = new byte[stride];
            for (int y = 0; y < frame.Height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, stride);
                Marshal.Copy(row, 0, _buffer + (frame.Height - 1 - y) * stride, stride);
            }
            frame.UnlockBits(data);
            _callback.BufferCB(time, _buffer, size);
        }
    }

    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        private FilterGraph _graph;

        public int SetFiltergraph(IFilterGraph2 pfg)
        {
            _graph = pfg as FilterGraph;
            return 0;
        }

        /// <summary>Joins source to renderer (through the compressor, if one is given).</summary>
        public int RenderStream(Guid? PinCategory, Guid? MediaType, object pSource, IBaseFilter pfCompressor, IBaseFilter pfRenderer)
        {
            StubFilter source = pSource as StubFilter;
            StubFilter middle = pfCompressor as StubFilter;
            StubFilter sink = pfRenderer as StubFilter;
            if (_graph == null || source == null || sink == null)
                return unchecked((int)0x80004003); // E_POINTER
            source.Downstream = middle ?? sink;
            if (middle != null)
                middle.Downstream = sink;
            return 0;
        }
    }

    /// <summary>
    /// The graph: its filters, and while it runs a thread that takes a frame from the capture
    /// filter every frame time and pushes it down the joined filters.
    /// </summary>
    public class FilterGraph : IFilterGraph2, IMediaControl
    {
        private readonly List<StubFilter> _filters = new List<StubFilter>();
        private Thread _thread;
        private volatile bool _running;

        public int AddFilter(IBaseFilter pFilter, string pName)
        {
            StubFilter f = pFilter as StubFilter;
            if (f == null)
                return unchecked((int)0x80004003);
            f.Graph = this;
            lock (_filters)
                _filters.Add(f);
            return 0;
        }

        public int RemoveFilter(IBaseFilter pFilter)
        {
            lock (_filters)
                return _filters.Remove(pFilter as StubFilter) ? 0 : 1;
        }

        public int EnumFilters(out IEnumFilters ppEnum)
        {
            lock (_filters)
                ppEnum = new FilterEnum(_filters.ToArray());
            return 0;
        }

        public int AddSourceFilterForMoniker(DsMoniker pMoniker, object pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter)
        {
            object filter;
            Guid iid = typeof(IBaseFilter).GUID;
            pMoniker.BindToObject(pCtx, null, ref iid, out filter);
            ppFilter = (IBaseFilter)filter;
            return AddFilter(ppFilter, lpcwstrFilterName);
        }

        public int Run()
        {
            if (_running)
                return 0;
            CaptureFilter source;
            lock (_filters)
                source = _filters.Find(f => f is CaptureFilter) as CaptureFilter;
            if (source == null)
                return unchecked((int)0x80040209); // VFW_E_NOT_CONNECTED
            _running = true;
            _thread = new Thread(() => Stream(source)) { IsBackground = true, Name = "Stand-in graph: " + source.Name };
            _thread.Start();
            return 0;
        }

        public int Pause()
        {
            // Stops the stream thread, unlike DirectShow's Pause, which keeps the graph paused and
            // ready to run.
            return Stop();
        }

        public int Stop()
        {
            _running = false;
            if (_thread != null && _thread != Thread.CurrentThread)
                _thread.Join();
            _thread = null;
            return 0;
        }

        private void Stream(CaptureFilter source)
        {
            DateTime start = DateTime.Now;
            while (_running)
            {
                using (Bitmap frame = source.NextFrame())
                    source.Receive(frame, (DateTime.Now - start).TotalSeconds);
                Thread.Sleep((int)(CapturePin.FrameTime / 10000));
            }
        }
    }
}
