/*
 * Drives a camera's pan, tilt and zoom through DirectShow camera control for one WDMCamControl.
 * The constructor probes the device: SetCameraControlValues reads each property's range into a
 * PTZItem and detects relative mode, and these items gate every later move. Callers use a generic
 * scale of 128 steps (64 centre for pan and tilt, 0 fully out for zoom) through SetPan, SetTilt
 * and SetZoom, which scale it onto the device range and pass it to the Raw methods or ControlTo.
 * In relative mode the device takes deltas, so the module keeps its own pan and tilt positions and
 * reports those instead of reading the camera. Sets and current-value reads go through
 * CamControl.Invoke, except RawPanVal, which queries the filter directly.
 */
using DsNetSnap;
using System;

using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

namespace BraraVia.PanTiltZoom
{
    class PtzModule
    {
        /// <summary>
        /// Filter taken from the camera at construction; only the vendor probe and RawPanVal use it
        /// directly, casting it to the interfaces they need.
        /// </summary>
        IBaseFilter _CamFilter;
        WDMCamControl CamControl;
        string _controllerName;
        /// <summary>
        /// A range item stays null when the device reports no range for that property, and a null
        /// item makes the matching Set and Raw methods do nothing.
        /// </summary>
        PTZItem controlZoom;
        PTZItem controlPan;
        PTZItem controlTilt;

        bool _bSupportsPTZ;
        bool _bSupportsPan;
        bool _bSupportsTilt;
        bool _bSupportsZoom;
        /// <summary>
        /// _bUsesRelative is taken from the tilt range's flags only, and it switches pan, tilt and
        /// the flags sent by ControlTo to delta moves.
        /// </summary>
        bool _bUsesRelative;

        /// <summary>
        /// Tracked positions in device units for relative mode; in absolute mode they hold the last
        /// raw value passed to RawPan or RawTilt.
        /// </summary>
        int _iRelativePanPos;
        int _iRelativeTiltPos;
        /// <summary>
        /// Last generic values requested, used by the Set methods to skip repeated requests; they
        /// are stored before the range item check, so they change even when that axis has no range
        /// item and nothing is sent.
        /// </summary>
        int _currentPan;
        int _currentTilt;
        int _CurrentZoom;
      
        public PtzModule(WDMCamControl owner, string ControllerName)
        {
            CamControl = owner;
            _CamFilter = CamControl.Camera.camFilter;
            _controllerName = ControllerName;

            // Probing must come first: it creates the range items that SupportsPanTilt and the Set
            // methods test, so without it the moves below would be skipped.
            _bSupportsPTZ = TestPTZSupport();
            // 64 is the centre of the generic scale, and zoom 0 is fully out. The stored zoom starts
            // apart from 0, so SetZoom(0) reaches the camera.
            SetPan(64);
            SetTilt(64);
            _CurrentZoom = -1;
            SetZoom(0);
        }

        public bool SupportsPanTilt
        {
            get
            {
                // True as soon as either range item exists, even one whose minimum equals its
                // maximum, which _bSupportsPan and _bSupportsTilt count as unsupported.
                return controlPan != null || controlTilt != null;
            }

        }

        public bool SupportsZoom
        {
            get
            {
                return controlZoom != null ? true : false;
            }
        }

        public int CurrentRawPan
        {
            get {
                if (_bUsesRelative)
                {
                    return _iRelativePanPos;
                }
                return GetRawPanValue();
            }
        }
        public int CurrentRawTilt
        {
            get
            {
                if (_bUsesRelative)
                {
                    return _iRelativeTiltPos;
                }
                return GetRawTiltValue();
            }
        }

        public int CurrentRawZoom
        {
            get
            {
                return GetRawZoomValue();
            }
        }

        public int currentPan
        {
            get
            {
                return _currentPan;
            }
        }
        public int currentTilt
        {
            get
            {
                return _currentTilt;
            }
        }

        public int currentZoom
        {
            get
            {
                return _CurrentZoom;
            }
        }

        private bool SetCameraControlValues()
        {
            // Support flags are cleared first so a repeated probe keeps no result from an earlier
            // one; range items are only replaced when a query succeeds, never cleared.
            _bSupportsPan = _bSupportsTilt = _bSupportsZoom = false;
            // Without camera control the probe reports no support and leaves every range item as
            // it was.
            if (CamControl.Camera.hasControl == false)
            {
                _bSupportsPTZ = false;
                return _bSupportsPTZ;
            }

            int iMax = 0;
            int iMin = 0;
            int iDefaultValue = 0;
            int iStep = 0;

            DsNetSnap.CameraControlFlags cameraControlFlags = new DsNetSnap.CameraControlFlags();

            if (CamControl.Camera.ControlGetRange(DsNetSnap.CameraControlProperty.Pan, ref iMin, ref iMax, ref iStep, ref iDefaultValue, ref cameraControlFlags))
            {
                // Now we have the pan range we can fill the control

                // Reset values for user to later screw
                controlPan = new PTZItem();
                controlPan.MaxValue = iMax;
                controlPan.MinValue = iMin;
                controlPan.DefaultValue = iDefaultValue;
                controlPan.StepValue = iStep;
                controlPan.Flags = (int)cameraControlFlags;

                // A range whose min equals max cannot move, so the item is still stored but the
                // axis counts as unsupported; min 0 and max 0 gives false.
                _bSupportsPan = iMax == iMin ? false : true;

            }

            if (CamControl.Camera.ControlGetRange(DsNetSnap.CameraControlProperty.Tilt, ref iMin, ref iMax, ref iStep, ref iDefaultValue, ref cameraControlFlags))
            {
                controlTilt = new PTZItem();
                controlTilt.MaxValue = iMax;
                controlTilt.MinValue = iMin;
                controlTilt.DefaultValue = iDefaultValue;
                controlTilt.StepValue = iStep;
                controlTilt.Flags = (int)cameraControlFlags;
                _bSupportsTilt = iMax == iMin ? false : true;
                // Relative mode is decided here from the tilt flags alone and then also applies to
                // pan.
                _bUsesRelative = ((int)cameraControlFlags & (int)DsNetSnap.CameraControlFlags.Relative) == 0 ? false : true;
            }

            if (CamControl.Camera.ControlGetRange(DsNetSnap.CameraControlProperty.Zoom, ref iMin, ref iMax, ref iStep, ref iDefaultValue, ref cameraControlFlags))
            {
                controlZoom = new PTZItem();
                controlZoom.MaxValue = iMax;
                controlZoom.MinValue = iMin;
                controlZoom.DefaultValue = iDefaultValue;
                controlZoom.StepValue = iStep;
                controlZoom.Flags = (int)cameraControlFlags;
                _bSupportsZoom = iMax == iMin ? false : true;
            }

            // Any one movable axis is enough for PTZ support.
            return (_bSupportsPan || _bSupportsTilt || _bSupportsZoom);
        }
        private void ControlTo(DsNetSnap.CameraControlProperty which, int to)
        {

            // ControlSet runs through CamControl.Invoke; Manual is always set and Relative is
            // added in relative mode, making 'to' a delta rather than a target.
            CamControl.Invoke(new MethodInvoker(delegate() {
                CamControl.Camera.ControlSet(which, to,
                     DsNetSnap.CameraControlFlags.Manual | (_bUsesRelative ? DsNetSnap.CameraControlFlags.Relative : 0));
                
            }));
        }



        private bool TestCameraControlSupport()
        {
            return SetCameraControlValues();
        }

        private bool TestLogitechPTZSupport()
        {
            int iSupport;
            KSPROPERTY_LP1_VERSION_S km = new KSPROPERTY_LP1_VERSION_S();
            KSPROPERTY_LP1_VERSION_S k = new KSPROPERTY_LP1_VERSION_S();
            // Both buffers are unmanaged copies of the structures and are released in the finally
            // block whichever return is taken.
            int kmSize = Marshal.SizeOf(km);
            IntPtr kmPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(km));
            IntPtr kPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(k));

            Marshal.StructureToPtr(km, kmPtr, true);
            Marshal.StructureToPtr(k, kPtr, true);

            try
            {
                // A filter without IKsPropertySet cannot answer the vendor query.
                IKsPropertySet propSet = _CamFilter as IKsPropertySet;
                if (propSet == null)
                {
                    return false;
                }

                // Asks the vendor property set from LogitechDef for its version item into kmPtr;
                // any nonzero HRESULT ends the probe.
                int hr = propSet.Get(LogitechDef.PROPSETID_LOGITECH_PUBLIC1, (int)LogitechDef.KSPROPERTY_LP1_PROPERTY.KSPROPERTY_LP1_VERSION,
                     IntPtr.Zero, 0, kmPtr, Marshal.SizeOf(km), out iSupport);
                if (hr != 0)
                {
                    return false;
                }

                km = (KSPROPERTY_LP1_VERSION_S)Marshal.PtrToStructure(kmPtr, typeof(KSPROPERTY_LP1_VERSION_S));

                return false;
            }
            finally
            {
                Marshal.FreeCoTaskMem(kmPtr);
                Marshal.FreeCoTaskMem(kPtr);
            }
        }

        /// <summary>
        /// Converts a raw device value to the generic 128-step scale: a range with a negative
        /// minimum is shifted to start at 0, then divided by (|min| + |max|) / 128 raw units per
        /// step. With min -100 and max 100, raw 0 becomes 100, one step is 1.5625, and the result
        /// is 64; raw -100 gives 0 and raw 100 gives 128. A null item gives 0.
        /// </summary>
        private int RawToGeneric(int RawValue, PTZItem device)
        {
            if (device == null)
            {
                return 0;
            }

            int iConvertedValue;
            if (device.MinValue < 0)
            {
                iConvertedValue = RawValue - device.MinValue;
            }
            else
            {
                iConvertedValue = RawValue;
            }

            int iLow = Math.Abs(device.MinValue) + Math.Abs(device.MaxValue);
            double iNTicks = ((double)iLow / (double)128);
            int iResult = (int)((double)iConvertedValue / iNTicks);

            return iResult;
        }

        /// <summary>
        /// Standard camera control is tried first; the vendor probe is reached only when no axis is
        /// movable.
        /// </summary>
        public bool TestPTZSupport()
        {
            bool bResult;
            bResult = TestCameraControlSupport();
            if (bResult)
            {
                return true;
            }

            bResult = TestLogitechPTZSupport();
            if (bResult)
            {
                return true;
            }

            return false;

        }

        public void SetPan(int iPan)
        {
            // Pan and tilt share this gate, so a camera with only a tilt range still passes here
            // and stops at the controlPan check below.
            if (!SupportsPanTilt)
            {
                return;
            }

            if (_currentPan == iPan)
            {
                return;
            }
            _currentPan = iPan;
           
            // Bug fix:
            // center == 64 (and not 128 but we live u to 32 and not 64)
            // nn = New position - current position is the delta
            iPan = iPan - 64;



            DsNetSnap.CameraControlProperty dp = DsNetSnap.CameraControlProperty.Pan;
            if (controlPan == null)
            {
                return;
            }

            // Relative devices get the difference between the wanted centred offset and the
            // tracked position; generic 96 is offset 32, and with a tracked position of 10 the
            // camera is moved by 22.
            if (_bUsesRelative)
            {
                int nn = iPan - _iRelativePanPos;
                RawPan(nn);
                return;
            }

            

            // Absolute devices get the centred offset scaled by (max - min) / 128 raw units per
            // step, sent straight to ControlTo, so the tracked position is not updated here; with
            // min -100 and max 100, generic 96 gives 32 × 1.5625 = 50.
            double ratio = (((double)controlPan.MaxValue - (double)controlPan.MinValue) / (double)128);

            ControlTo(dp, (int)(iPan * ratio));
        }
        public void SetTilt(int iTilt)
        {
            if (!SupportsPanTilt)
            {
                return;
            }

            if (_currentTilt == iTilt)
            { return;
            }
            _currentTilt = iTilt;

            // Bug fix:
            // center == 64 (and not 128 but we live u to 32 and not 64)
            iTilt = iTilt - 64;

            if (controlTilt == null)
            {
                return;
            }

            if (_bUsesRelative)
            {
                int nn = iTilt - _iRelativeTiltPos;
                RawTilt(nn);
                return;
            }

            // Same scaling as pan, but sent through RawTilt, which also records the value in
            // _iRelativeTiltPos.
            double ratio = (((double)controlTilt.MaxValue - (double)controlTilt.MinValue) / (double)128);
            RawTilt((int)(iTilt * ratio));
        }

        public void SetZoom(int iZoom)
        {
            if (_CurrentZoom == iZoom)
            {
                return;
            }

            _CurrentZoom = iZoom;

            if (controlZoom == null)
            {
                return;
            }

            // Zoom is absolute from the range minimum: with min 100 and max 500 one step is 3.125,
            // so generic 64 gives 100 + 200 + 1 = 301 and generic 0 gives 101.
            double ratio = (((double)controlZoom.MaxValue - (double)controlZoom.MinValue) / (double)128);
            RawZoom(controlZoom.MinValue + (int)(iZoom * ratio) + 1 /*+1 to avoid 0*/);
        }

        public void RawPan(int iPan)
        {
            if (controlPan == null)
            {
                return;
            }

            ControlTo(DsNetSnap.CameraControlProperty.Pan, iPan);

            if (_bUsesRelative)
            {
                // The tracked position changes only when the sum stays strictly inside min..max,
                // while the command above is sent either way; with max 100 and a tracked 90, a
                // move of 10 reaches 100 and leaves the tracked value at 90.
                int newv = _iRelativePanPos + iPan;
                if (newv >= controlPan.MaxValue || newv <= controlPan.MinValue)
                {
                    return;
                }

                _iRelativePanPos = _iRelativePanPos + iPan;
            }
            else
            {
                // In absolute mode the raw value sent is stored as it is.
                _iRelativePanPos = iPan;
            }

        }
        public void RawTilt(int iTilt)
        {
            if (controlTilt == null)
            {
                return;
            }

            ControlTo(DsNetSnap.CameraControlProperty.Tilt, iTilt);

            if (_bUsesRelative)
            {
                // Same bookkeeping as RawPan: the tracked tilt changes only when the sum stays
                // strictly inside the tilt range.
                int newv = _iRelativeTiltPos + iTilt;
                if (newv >= controlTilt.MaxValue || newv <= controlTilt.MinValue)
                {
                    return;
                }

                _iRelativeTiltPos = _iRelativeTiltPos + iTilt;
            }
            else
            {
                _iRelativeTiltPos = iTilt;
            }

        }
        public void RawZoom(int iZoom)
        {

            if (controlZoom == null)
            {
                return;
            }

            // Zoom keeps no tracked value; CurrentRawZoom reads it back from the device each time.
            ControlTo(DsNetSnap.CameraControlProperty.Zoom, iZoom);
        }

        /// <summary>
        /// Returns the Raw zoom value for the selected camera source
        /// </summary>
        /// <returns></returns>
        private int GetRawZoomValue()
        {
            DsNetSnap.CameraControlFlags iFlags = 0;
            int iZoomValue = 0;

            // The anonymous delegate writes into the captured locals, which are read once Invoke
            // has returned.
            CamControl.Invoke(new MethodInvoker(delegate()
            {
                CamControl.Camera.ControlGet(DsNetSnap.CameraControlProperty.Zoom, ref iZoomValue, ref iFlags);
            }));

            return iZoomValue;
        } 

        /// <summary>
        /// Reads the camera's Raw PAN value.
        /// </summary>
        /// <returns></returns>
        private int GetRawPanValue()
        {
            int iPanValue;

            // In relative mode no device read is made and the tracked position is returned.
            if (_bUsesRelative)
            {
                return _iRelativePanPos;
            }

            DsNetSnap.CameraControlFlags iFlags = 0;
            iPanValue = 0;

            CamControl.Invoke(new MethodInvoker(delegate()
            {
                CamControl.Camera.ControlGet(DsNetSnap.CameraControlProperty.Pan, ref iPanValue, ref iFlags);
            }));

            return iPanValue;
        }

        /// <summary>
        /// Read the camera's Raw TILT value
        /// </summary>
        /// <returns></returns>
        private int GetRawTiltValue()
        {
            int iTiltValue;
            if (_bUsesRelative)
            {
                return _iRelativeTiltPos;
            }

            DsNetSnap.CameraControlFlags iFlags = 0;
            iTiltValue = 0;

            CamControl.Invoke(new MethodInvoker(delegate()
            {
                CamControl.Camera.ControlGet(DsNetSnap.CameraControlProperty.Tilt, ref iTiltValue, ref iFlags);
            }));

            return iTiltValue;
        }


        /// <summary>
        /// Set the PTZ to its Default or middle position
        /// Also set _iRelativeTiltPos and _iRelativePanPos to 0
        /// </summary>
        public void Home()
        {
            // The whole method is gated on a movable pan range, so a device with only tilt or zoom
            // is not homed.
            if (_bSupportsPan == false)
            {
                return;
            }

            // The relative sequence sends four delta moves with pauses between them so each move
            // can run before the next is sent, blocking the caller for about 2.5 seconds in total.
            if (_bUsesRelative)
            {

                // For relative we need to zero both components out.
                // move extreme right
                int dist = Math.Abs(controlPan.MaxValue) + Math.Abs(controlPan.MinValue);
                // With a pan range of -100..100, dist is 200, a delta as wide as the whole range.
                RawPan(dist);
                Thread.Sleep(1000);

                // move extreme up
                dist = Math.Abs(controlTilt.MaxValue) + Math.Abs(controlTilt.MinValue);
                RawTilt(-dist);
                Thread.Sleep(750);

                // Bring Pan back to the center
                dist = controlPan.MinValue;

                RawPan(dist);
                Thread.Sleep(750);
                
                // Now take the cam down to the center
                dist = (controlTilt.MaxValue + Math.Abs(controlTilt.MinValue))/2;

                // With a tilt range of -50..50 this delta is (50 + 50) / 2 = 50, half the span.
                RawTilt(dist);
                // Resetting both tracked positions to 0 makes the final pose the reference that
                // relative SetPan and SetTilt deltas are measured from, so generic 64 then means
                // no move.
                _iRelativePanPos = _iRelativeTiltPos = 0;
                return;
            }

            if (controlPan != null)
            {
                // Absolute devices are sent each axis's reported default.
                RawPan(controlPan.DefaultValue);
            }

            if (controlTilt != null)
            {
                RawTilt(controlTilt.DefaultValue);
            }

            if (controlZoom != null)
            {
                // The default is a raw device value, so it is sent raw like pan and tilt above.
                RawZoom(controlZoom.DefaultValue);
            }

        }

        /// <summary>
        /// Reads pan straight from the filter's IAMCameraControl without Invoke; a missing filter,
        /// a missing interface or a nonzero HRESULT all give 0.
        /// </summary>
        public int RawPanVal
        {
            get
            {
                if (_CamFilter == null)
                {
                    return 0;
                }

                int iPan;
                IAMCameraControl icc = _CamFilter as IAMCameraControl;
                if (icc == null)
                {
                    return 0;
                }
                CameraControlFlags f = CameraControlFlags.Manual | CameraControlFlags.Relative;

                int hr = icc.Get(CameraControlProperty.Pan, out iPan, out f);
                if (hr != 0)
                {
                    return 0;
                }
                return iPan;
            }
        }

        public void Position(int iPan, int iTilt)
        {

        }


    }

    /// <summary>
    /// Holds one property's range, step, default and flags as reported by ControlGetRange; Flags
    /// keeps the CameraControlFlags value as an int.
    /// </summary>
    public class PTZItem
    {
        private int _MaxValue;

        public int MaxValue
        {
            get
            {
                return _MaxValue;
            }
            set
            {
                _MaxValue = value;
            }
        }

        private int _MinValue;
        public int MinValue
        {
            get
            {
                return _MinValue;
            }
            set
            {
                _MinValue = value;
            }
        }

        private int _DefaultValue;
        public int DefaultValue
        {
            get
            {
                return _DefaultValue;
            }
            set
            {
                _DefaultValue = value;
            }
        }

        private int _StepValue;
        public int StepValue
        {
            get
            {
                return _StepValue;
            }
            set
            {
                _StepValue = value;
            }
        }



        private int _flags;
        public int Flags
        {
            get
            {
                return _flags;
            }
            set
            {
                _flags = value;
            }
        }

    }
}
