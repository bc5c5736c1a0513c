using System;
using System.Collections.Generic;

namespace BraraVia.Video.Device
{
    /// <summary>
    /// Access information about devices of category <see cref="DsNetSnap.FilterCategory.VideoInputDevice"/>.
    /// </summary>
    public class Device
    {
        private DsNetSnap.DsDevice _dsDevice;

        internal DsNetSnap.DsDevice DsDevice {
            get { return _dsDevice; }
        }

        /// <summary>
        /// Gives access to the device path.
        /// </summary>
        public String DevicePath {
            get {
                return _dsDevice.DevicePath;
            }
        }

        /// <summary>
        /// Gives access to the friendly name of the device.
        /// </summary>
        public String FriendlyName
        {
            get
            {
                return _dsDevice.Name;
            }
        }

        /// <summary>
        /// Creates a new instance of device. Only used internally to create device instances.
        /// </summary>
        /// <param name="dsDevice">instance of a DsDevice</param>
        internal Device(DsNetSnap.DsDevice dsDevice)
        {
            _dsDevice = dsDevice;
        }

        /// <summary>
        /// Gives access to the FriendlyName of the device.
        /// </summary>
        /// <returns>returns the FriendlyName of the device</returns>
        public override String ToString() {
            return FriendlyName;
        }

        /// <summary>
        /// Returns the device object for the given path or null if no device matches the path.
        /// </summary>
        /// <param name="path">a device path given by the devicePath property of the device.</param>
        /// <returns>The Device instance matching the given path.</returns>
        public static Device FindDeviceByPath(String path) {
            // Enumerates every device again on each call and returns the first whose path matches.
            // The comparison is ordinal and case-sensitive, and a null path matches nothing, so
            // the result is null.
            foreach (Device dsDevice in FindDevices()) {
                if (dsDevice._dsDevice.DevicePath.Equals(path)) {
                    return dsDevice;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a list of all device objects found on the system.
        /// </summary>
        /// <returns>a (possibly emmpty) list of devices</returns>
        public static IEnumerable<Device> FindDevices()
        {
            // Builds new wrappers on every call, so Device objects from separate calls are never
            // the same instance. Compare devices by DevicePath instead.
            List<Device> deviceList = new List<Device>();
            foreach (DsNetSnap.DsDevice dsDevice in DsNetSnap.DsDevice.GetDevicesOfCat(DsNetSnap.FilterCategory.VideoInputDevice)) {
                deviceList.Add(new Device(dsDevice));
            }
            return deviceList;
        }
    }
}
