/*
 * Application options stored as one XML file with Server, Publish and Other sections. LoadFromFile
 * reads an existing file, DefaultOptions builds a filled-in record for a path, and Save writes
 * either one back to its stored path before adding an allow rule for the built-in Users group. The
 * section classes are plain get/set holders. XmlSerializer writes their public properties, and the
 * public fields of GeneralOptionsRecord, as elements named after them.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Security.AccessControl;
using System.Security.Principal;

namespace BraraVia
{
    /// <summary>
    /// Network and startup switches. A record built with new has port 0 and every switch false
    /// until DefaultOptions or the XML sets them.
    /// </summary>
    public class ServerOptionsRecord
    {
        private UInt16 mHttpPort;
        private bool bAnnounce;
        private bool bReportNames;
        private bool bUsePortFowarding;
        private bool bAutoStartServer;

        /// <summary>
        /// A ushort, so any value from 0 to 65535 fits; DefaultOptions uses 81.
        /// </summary>
        public UInt16 HttpPort
        {
            get
            {
                return mHttpPort;
            }
            set
            {
                mHttpPort = value;
            }
        }
        public bool Announce
        {
            get
            {
                return bAnnounce;
            }
            set
            {
                bAnnounce = value;
            }
        }
        public bool ReportNames
        {
            get
            {
                return bReportNames;
            }
            set
            {
                bReportNames = value;
            }
        }
        public bool UsePortForwarding
        {
            get
            {
                return bUsePortFowarding;
            }
            set
            {
                bUsePortFowarding = value;
            }
        }
        /// <summary>
        /// DefaultOptions never sets this, so a default record leaves it false.
        /// </summary>
        public bool AutoStartServer
        {
            get
            {
                return bAutoStartServer;
            }
            set
            {
                bAutoStartServer = value;
            }
        }
    }

    public class GeneralOptionsRecord
    {
        /// <summary>
        /// Not serialized. It is set by LoadFromFile, DefaultOptions or SetFilename, and Save needs
        /// it.
        /// </summary>
        private string _MyFileName;
     
        // consolidate into an 'server' style like record
        public PublishingOptions Publish;
        /// <summary>
        /// These are public fields, not properties, but XmlSerializer still writes them as
        /// elements.
        /// </summary>
        public ServerOptionsRecord Server;
        public OtherOptionsRecord Other;

        public static GeneralOptionsRecord LoadFromFile(string OptionsFileName) //if we toss in a "cfc extension" here we dont need code on the other side .. someone might just rename it?
        {
            GeneralOptionsRecord myOptionsRec = new GeneralOptionsRecord();
            // Deserialize returns a new object, so the sections created here are replaced. A
            // section missing from the file comes back null.
            myOptionsRec.Publish = new PublishingOptions();
            myOptionsRec.Other = new OtherOptionsRecord();
            XmlSerializer mySerializer = new XmlSerializer(myOptionsRec.GetType());
            try
            {
                // Callers get null, not an exception, for a missing file or invalid XML.
                using (System.IO.StreamReader myReader = new StreamReader(OptionsFileName))
                    myOptionsRec = (GeneralOptionsRecord)mySerializer.Deserialize(myReader);
            }
            catch 
            {
                return null;
            }

            // Recording the path here is what lets Save write back to the same file.
            myOptionsRec.SetFilename(OptionsFileName);
           return myOptionsRec; 
        }

        /// <summary>
        /// Builds a complete record without reading any file; the path is only stored for a later
        /// Save.
        /// </summary>
        public static GeneralOptionsRecord DefaultOptions(string OptionsFileName)
        {
            GeneralOptionsRecord myRec = new GeneralOptionsRecord();
            // set defaults
            myRec.Publish = new PublishingOptions();
            myRec.Other = new OtherOptionsRecord();
            myRec.Server = new ServerOptionsRecord();
            if (myRec.Server != null)
            {
                myRec.Server = new ServerOptionsRecord();
                // Defaults: announce on, HTTP port 81, names not reported and port forwarding on;
                // AutoStartServer stays false.
                myRec.Server.Announce = true;
                myRec.Server.HttpPort = 81;
                myRec.Server.ReportNames = false;
                myRec.Server.UsePortForwarding = true;

            }
            if (myRec.Publish != null)
            {
                myRec.Publish = new PublishingOptions();
                // HomePageURL is not given a default and stays null.
                myRec.Publish.PublishCam = true;
                myRec.Publish.CameraCategory = "General";
                myRec.Publish.CameraDescription = "No description provided";
                myRec.Publish.OfflineURLImage = "http://www.vendor.example/offline.jpg";
            }
            if (myRec.Other != null)
            {
                myRec.Other = new OtherOptionsRecord();
                myRec.Other.DetailedLog = false;
                // WebFolderPath is a Pages folder beside the executable, and RecordingsFolderPath
                // is BraraVia\Recordings in the user's Videos folder. DaysToKeep stays 0.
                myRec.Other.WebFolderPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName
                                        (System.Windows.Forms.Application.ExecutablePath), "Pages");
                myRec.Other.RecordingsFolderPath = System.IO.Path.Combine(Environment.GetFolderPath(
                                        Environment.SpecialFolder.MyVideos), "BraraVia\\Recordings");
            }
            myRec.SetFilename(OptionsFileName);
            return myRec;
        }

        /// <summary>
        /// Hmm should we make some synchronize / lock mechanism for various threads
        /// making changes?
        /// </summary>
        /// <param name="fname"></param>
        public void SetFilename(string fname)
        {
            _MyFileName = fname;
        }

        public bool Save()
        {
             // Without a stored path nothing is written and false is returned.
             if (_MyFileName == null) 
                    return false;
             try
             {
                 XmlSerializer mySerializer = new XmlSerializer(this.GetType());
                 using (StreamWriter myStreamWriter = new StreamWriter(_MyFileName))
                     mySerializer.Serialize(myStreamWriter, this);

                 // The ACL step runs after the XML is written, so false can follow a completed
                 // write. A platform without file ACLs still returns true.
                 DirectoryInfo di = new DirectoryInfo(_MyFileName); 
                 DirectorySecurity ds = di.GetAccessControl();

                 // Unlike ConfigRecord.Save, which names the current user, this rule names the
                 // built-in Users group.
                 SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                 ds.AddAccessRule(new FileSystemAccessRule(securityIdentifier, FileSystemRights.FullControl, AccessControlType.Allow));
                 di.SetAccessControl(ds );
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
    }

    /// <summary>
    /// Logging and folder settings; the fields default to false, null and 0 until set.
    /// </summary>
    public class OtherOptionsRecord
    {
        private bool mbDetailedLog;
        private string sWebFolderPath;
        private string sRecordingsFolderPath;
        /// <summary>
        /// No range is enforced, and 0 is what a record gets when neither DefaultOptions nor the
        /// file sets it.
        /// </summary>
        private int _DaysToKeep;

        public bool DetailedLog
        {
            get
            {
                return mbDetailedLog;
            }
            set
            {
                mbDetailedLog = value;
            }
        }
        public string WebFolderPath
        {
            get
            {
                return sWebFolderPath;
            }
            set
            {
                sWebFolderPath = value;
            }
        }
        public string RecordingsFolderPath
        {
            get
            {
                return sRecordingsFolderPath;
            }
            set
            {
                sRecordingsFolderPath = value;
            }
        }
        public int DaysToKeep
        {
            get { return _DaysToKeep; }
            set { _DaysToKeep = value; }
        }
    }

    /// <summary>
    /// Camera publishing settings; DefaultOptions fills all of them except HomePageURL.
    /// </summary>
    public class PublishingOptions
    {
        private bool mPublishCam;
        private string mCameraCategory;
        private string mCamDescription;
        private string mOfflineURLImage;
        private string mHomePageURL;

        public bool PublishCam
        {
            get
            {
                return mPublishCam;
            }
            set
            {
                mPublishCam = value;
            }
        }
        public string CameraCategory
        {
            get
            {
                return mCameraCategory;
            }
            set
            {
                mCameraCategory = value;
            }
        }
        public string CameraDescription
        {
            get
            {
                return mCamDescription;
            }
            set
            {
                mCamDescription = value;
            }
        }
        public string OfflineURLImage
        {
            get
            {
                return mOfflineURLImage;
            }
            set
            {
                mOfflineURLImage = value;
            }
        }
        public string HomePageURL
        {
            get
            {
                return mHomePageURL;
            }
            set
            {
                mHomePageURL = value;
            }
        }
    }
}
