/*
 * Holds a DsDevice's name, device path and class ID, read once in the constructor, so the values
 * stay available without keeping a reference to the DsDevice. ToString returns the name for
 * display in list controls.
 */
namespace BraraVia.Recording
{
    using DsNetSnap;
    using System;

    internal class CompressorDescriptor
    {
        private string _Name;
        private string _DevicePath;
        private System.Guid _ClassID;

        /// <summary>
        /// device must be non-null; later changes to it are not reflected here, and the setters
        /// change only this copy.
        /// </summary>
        public CompressorDescriptor(DsDevice device)
        {
            this._Name = device.Name;
            this._DevicePath = device.DevicePath;
            this._ClassID = device.ClassID;
        }

        public override string ToString()
        {
            return this._Name;
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public string DevicePath
        {
            get
            {
                return this._DevicePath;
            }
            set
            {
                this._DevicePath = value;
            }
        }

        public System.Guid ClassID
        {
            get
            {
                return this._ClassID;
            }
            set
            {
                this._ClassID = value;
            }
        }
    }
}
