/*
 * Holds the license data and the per-camera settings list, persisted as XML. LoadFromFile
 * deserializes a file, records its path and sorts the cameras. Save writes the record back to that
 * path and then grants the current Windows user full control. Cameras are looked up by CamNumber,
 * and DeleteCamera renumbers the rest so numbers run 0 to n-1 in list order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BraraVia
{
    //gets serialized in xml to .dll.config
    public class ConfigRecord
    {
        private UInt64 mSnNumber;
        private UInt16 mPcode; // product code
        private UInt16 mStreams;
        private UInt16 mLicenseType;
        private string mSnKey;
        private string mregistrationEmail;
        /// <summary>
        /// Starts as an empty list, so NumCamsDefined is 0 for a new record.
        /// </summary>
        private List<CameraSettings> _CameraSettingsList = new List<CameraSettings>();
        private int mMaxCams;

        /// <summary>
        /// Private, so XmlSerializer does not write it. A record read from XML has no path until
        /// SetFilename, and Save returns false without one.
        /// </summary>
        private string _MyFileName;

        /// <summary>
        /// Scalars are copied, but the camera list is a reference, so both records share the same
        /// list and CameraSettings objects.
        /// </summary>
        public ConfigRecord(ConfigRecord LoadFromConfig)
        {
            _MyFileName = LoadFromConfig._MyFileName;
            mSnNumber = LoadFromConfig.mSnNumber;
            mPcode = LoadFromConfig.mPcode;
            mStreams = LoadFromConfig.mStreams;
            mLicenseType = LoadFromConfig.mLicenseType;
            mSnKey = LoadFromConfig.mSnKey;
            mregistrationEmail = LoadFromConfig.mregistrationEmail;
            CameraSettingsList = LoadFromConfig.CameraSettingsList;
            mMaxCams = LoadFromConfig.mMaxCams;
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public ConfigRecord() { }

        public void SetFilename(string fname)
        {
            _MyFileName = fname;
        }

        /// <summary>
        /// Any read or parse error writes the message to the console and returns null, so callers
        /// must check for null.
        /// </summary>
        public static ConfigRecord LoadFromFile(string ConfigFileName) //if we toss in a "cfc extension" here we dont need code on the other side .. someone might just rename it?
        {
            ConfigRecord mConfigRec = new ConfigRecord();
            XmlSerializer mySerializer = new XmlSerializer(mConfigRec.GetType());
            try
            {
                using (System.IO.StreamReader myReader = new StreamReader(ConfigFileName))
                    mConfigRec = (ConfigRecord)mySerializer.Deserialize(myReader);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }

            mConfigRec.SetFilename(ConfigFileName);
            // Sort uses the default comparison of CameraSettings.
            mConfigRec._CameraSettingsList.Sort();

            return mConfigRec;
        }

        public bool Save()
        {
            if (_MyFileName == null) return false;
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(this.GetType());
                using (StreamWriter myStreamWriter = new StreamWriter(_MyFileName))
                    mySerializer.Serialize(myStreamWriter, this);

                // This runs after the file is written, so a false return from an error here does
                // not mean the XML was not saved.
                DirectoryInfo di = new DirectoryInfo(_MyFileName); // dont need any compiler assumptions
                DirectorySecurity ds = di.GetAccessControl();

                // Set the new access settings: full control for the user who saves it, not for everyone.
                SecurityIdentifier securityIdentifier = WindowsIdentity.GetCurrent().User;
                // FileSystemAccessRule
                ds.AddAccessRule(new FileSystemAccessRule(securityIdentifier, FileSystemRights.FullControl, AccessControlType.Allow));
                di.SetAccessControl(ds);
            }
            catch (PlatformNotSupportedException)
            {
                // no file ACLs on this platform: the file is written
            }
            catch
            {
                // directory / permission write erro
                return false;
            }
            return true;
        }

        public void SetCamConfigRecord(CameraSettings cs, UInt16 CameraID)
        {
            // FindIndex gives -1 when no camera has that number, and the indexer then throws
            // ArgumentOutOfRangeException; SetDummyCamera behaves the same way.
            int iIndex = _CameraSettingsList.FindIndex(r => r.CamNumber == CameraID);
            _CameraSettingsList[iIndex] = cs;
        }

        public void SetDummyCamera(UInt16 CameraID)
        {
            int iIndex = _CameraSettingsList.FindIndex(r => r.CamNumber == CameraID);
            // CameraSettings is a reference type, so the fields set below change the stored entry
            // in place.
            CameraSettings cs = _CameraSettingsList[iIndex];

            cs.UniqueIdentifier = "1111-1111-1111-1111";
            cs.FriendlyName = "No Camera Defined";
            cs.UsersDescription = "No Camera Defined";
            cs.IsIPCamera = false;
        }

        private void ResequenceCameraNumbers() 
        {
            // Example: numbers 0,1,2,3 with 1 deleted become 0,1,2, with the former 2 and 3 each
            // moving down by one.
            UInt16 j = 0;
            foreach(CameraSettings c in _CameraSettingsList)
            {
                c.CamNumber = j++;
            }
        }

        /// <summary>
        /// Returns the first match or null. The result is the live list entry, so edits to it
        /// change this record.
        /// </summary>
        public CameraSettings GetCameraConfig(UInt16 CameraID)
        {
            foreach (CameraSettings c in _CameraSettingsList)
            {
                if (c.CamNumber == CameraID)
                {
                    return c;
                }
            }
            return null;
        }

        public void DeleteCamera(UInt16 CameraID)
        {
            foreach (CameraSettings c in _CameraSettingsList)
            {
                if (c.CamNumber == CameraID)
                {
                    _CameraSettingsList.Remove(c);
                    ResequenceCameraNumbers();
                    // The break is required: removing from a list while foreach goes on over it
                    // would throw InvalidOperationException.
                    break;
                }
            }
        }



        #region XMLSerializable methods - must be public
        /// <summary>
        /// Make available to server handling of homepage requests
        /// </summary>
        [XmlIgnore]
        public string LicenseString
        {
            get
            {

                // Each part is zero-padded but never cut. Pcode 12, LicenseType 3, Streams 4 and
                // SnNumber 789 give "0012-0304-000789", and a Pcode of 12345 stays five digits.
                string ls = Pcode.ToString("D4") + "-" + LicenseType.ToString("D2") + Streams.ToString("D2") + "-" + SnNumber.ToString("D6");
                return ls;

            }
        } // xml ignore needed?

        [XmlIgnore]
        public int NumCamsDefined {
            get {return _CameraSettingsList.Count;}
        }
        

        /// <summary>
        /// Public read-write property names become XML element names, so after renaming one, an
        /// older file's value for it is ignored on load.
        /// </summary>
        public UInt64 SnNumber
        {
            get { return mSnNumber; }
            set { mSnNumber = value; }
        }
        public UInt16 Pcode
        {
            get { return mPcode; }
            set { mPcode = value; }
        }
        public UInt16 LicenseType
        {
            get { return mLicenseType; }
            set { mLicenseType = value; }
        }
        public UInt16 Streams
        {
            get { return mStreams; }
            set { mStreams = value; }
        }
        public int MaxCams
        {
            get { return mMaxCams; }
            set { mMaxCams = value; }
        }
        public string SnKey
        {
            get { return mSnKey; }
            set { mSnKey = value; }
        }

        public string RegistrationEmail
        {
            get { return mregistrationEmail; }
            set { mregistrationEmail = value; }
        }
        /// <summary>
        /// Replacing the list here does not sort or renumber it.
        /// </summary>
        public List<CameraSettings> CameraSettingsList
        {
            set { _CameraSettingsList = value; }
            get { return _CameraSettingsList; }
        }
        #endregion
    }
}
