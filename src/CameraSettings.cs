/*
 * Holds the settings of one camera (identity, frame size, network stream access, caption
 * appearance, lead-in and trailer timing, recording options) in a form that can be stored as XML
 * and copied. The full constructor fills in defaults for a newly found camera. The parameterless
 * constructor exists for XML deserialization, which then sets values through the public
 * properties. Colors and the caption font are not stored directly: colors pass through HTML color
 * strings, and the font is reduced to a plain record of its values. Cameras sort by camera number
 * through CompareTo.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace BraraVia
{
    [Serializable]
    public class CameraSettings : IComparable
    {
        /// <summary>
        /// Builds the entry for a newly detected camera. The description starts out equal to the
        /// friendly name, and the other options get fixed defaults: network credentials, caption
        /// layout, five-unit lead-in and trailer holds, and recording turned off with MP4 format, 5
        /// frames per second and 600 seconds per segment. CompressionFactor is not set here, so it
        /// stays 0.
        /// </summary>
        public CameraSettings(ushort mCamNumber, string mUniqueID, string sFriendlyName, ushort mWidth, ushort mHeight, bool bIsIP)
        {
            _CamNumber = mCamNumber;
            _UniqueIdentifier = mUniqueID;
            _FriendlyName = sFriendlyName;
            _UsersDescription = sFriendlyName;
            _height = mHeight;
            _width = mWidth;
            _InputPin = 0;
            _IsIPCamera = bIsIP;
            _sBaseURL = "http://";
            _sStreamPage = "";
            _sUsername = "admin";
            _sPassword = "admin";
            _jpg_factor = 75;
            _capPosition = CaptionPosition.BOTTOM_LEFT;
            _datestamp = CaptionDateStampFormat.NODATESTAMP;
            _timestamp = CaptionTimeStampFormat.HHMMSS24;
            _enable_leadin = false;
            _leadin_hold = 5;
            _enable_trailer = false;
            _enable_loop = false;
            _trailer_hold = 5;
            _push_maximum = 60;
            _CaptionTextColor = Color.White;
            _CaptionTextBackground = Color.Black;
            // A temporary monospace 12-point font is created only to read its resolved family
            // name, style, size and unit into the record. The using block disposes the font's
            // native resources right afterwards.
            using (Font mFont = new Font(FontFamily.GenericMonospace, 12, FontStyle.Regular, GraphicsUnit.Point))
            {
                _CapFontRec.FamilyName = mFont.Name;
                _CapFontRec.Style = mFont.Style;
                _CapFontRec.EmSize = mFont.Size;
                _CapFontRec.Unit = mFont.Unit;
            }
            _CaptionText = "NetSnap";
            //Recording on off, 
            _enableRecording = false;
            _VideoRecordingFormat = RecordingFormat.MP4;
            _maxFramesPerSecond = 5;
            _MaxSecondsPerSegment = 600;
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor. Only the network fields get defaults
        /// here; every other field keeps its type default unless the loaded XML supplies a value.
        /// </summary>
        public CameraSettings()
        {
            _IsIPCamera = false;
            _sBaseURL = "http://";
            _sStreamPage = "";
            _sUsername = "admin";
            _sPassword = "admin";
        }

        /// <summary>
        /// Copy constructor, going field by field through the public properties. CompressionFactor
        /// is not among the copied values, so the copy holds 0 for it.
        /// </summary>
        public CameraSettings(CameraSettings LoadFromCamSetting)
        {
            _CamNumber = LoadFromCamSetting.CamNumber;
            _UniqueIdentifier = LoadFromCamSetting.UniqueIdentifier;
            _FriendlyName = LoadFromCamSetting.FriendlyName;
            _UsersDescription = LoadFromCamSetting.UsersDescription;
            _height = LoadFromCamSetting.Height;
            _width = LoadFromCamSetting.Width;
            _InputPin = LoadFromCamSetting.InputPin;
            _IsIPCamera = LoadFromCamSetting.IsIPCamera;
            _sBaseURL = LoadFromCamSetting.BaseUrl;
            _sStreamPage = LoadFromCamSetting.StreamPage;
            _sUsername = LoadFromCamSetting.Username;
            _sPassword = LoadFromCamSetting.Password;
            _jpg_factor = LoadFromCamSetting.JpgFactor;
            _capPosition = LoadFromCamSetting.CapPosition;
            _datestamp = LoadFromCamSetting.DateStampFormat;
            _timestamp = LoadFromCamSetting.TimeStampFormat;
            _enable_leadin = LoadFromCamSetting.Enable_Leadin;
            _leadin_hold = LoadFromCamSetting.LeadinHold;
            _enable_trailer = LoadFromCamSetting.EnableTrailer;
            _enable_loop = LoadFromCamSetting.EnableTrailerLoop;
            _trailer_hold = LoadFromCamSetting.TrailerHold;
            _push_maximum = LoadFromCamSetting.PushMaximum;
            _CaptionTextColor = LoadFromCamSetting.CaptionTextColor;
            _CaptionTextBackground = LoadFromCamSetting.CaptionTextBackground;
            // A new record is built, so the copy and the source do not share one font object, and
            // a change to one camera's caption font does not show up in the other.
            _CapFontRec = new SerializableFontRec();
            _CapFontRec.FamilyName = LoadFromCamSetting.CaptionFontRecord.FamilyName;
            _CapFontRec.Style = LoadFromCamSetting.CaptionFontRecord.Style;
            _CapFontRec.Unit = LoadFromCamSetting.CaptionFontRecord.Unit;
            _CapFontRec.EmSize = LoadFromCamSetting.CaptionFontRecord.EmSize;
            _CaptionText = LoadFromCamSetting.CaptionText;
            _enableRecording = LoadFromCamSetting.EnableRecording;
            _VideoRecordingFormat = LoadFromCamSetting.VideoRecordingFormat;
            _maxFramesPerSecond = LoadFromCamSetting.MaxFramesPerSecond;
            _MaxSecondsPerSegment = LoadFromCamSetting.MaxSecondsPerSegment;
        }
        public ushort CamNumber
        {
            get { return _CamNumber; }
            set { _CamNumber = value; }
        }
        public string UniqueIdentifier
        {
            get { return _UniqueIdentifier; }
            set { _UniqueIdentifier = value; }
        }

        public string FriendlyName
        {
            get { return _FriendlyName; }
            set { _FriendlyName = value; }
        }

        public string UsersDescription
        {
            get { return _UsersDescription; }
            set { _UsersDescription = value; }
        }


        public ushort Height
        {
            get { return _height; }
            set { _height = value; }
        }
        public ushort Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public ushort InputPin
        {
            get { return _InputPin; }
            set { _InputPin = value; }
        }
        public bool IsIPCamera
        {
            get { return _IsIPCamera; }
            set { _IsIPCamera = value; }
        }

        public string BaseUrl 
        { 
            get { return _sBaseURL; }
            set { _sBaseURL = value; }
        }

        public string StreamPage 
        { 
            get { return _sStreamPage; }
            set { _sStreamPage = value; }
        }

        public string Username
        {
            get { return _sUsername; }
            set { _sUsername = value; }
        }
        public string Password
        {
            get { return _sPassword; }
            set { _sPassword = value; }
        }

        public ushort JpgFactor
        { 
            get { return _jpg_factor; } 
            set { _jpg_factor = value; }
        }
        public CaptionPosition CapPosition
        { 
            get { return _capPosition; }
            set { _capPosition = value; }
        }
        public CaptionDateStampFormat DateStampFormat
        { 
            get { return _datestamp; }
            set { _datestamp = value; }
        }
        public CaptionTimeStampFormat TimeStampFormat
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }
        public string CaptionText
        {
            get { return _CaptionText; }
            set { _CaptionText = value; }
        }

        /// <summary>
        /// Color does not serialize to XML as a usable value, so it is left out here and written
        /// through the string property below.
        /// </summary>
        [XmlIgnore]
        public Color CaptionTextColor
        {
            get { return _CaptionTextColor; }
            set { _CaptionTextColor = value; }
        }

        /// <summary>
        /// Stores the caption text color under the XML element ClrCaptionText as an HTML color
        /// string. Deserialization calls this setter, which converts the string back and sets
        /// CaptionTextColor.
        /// </summary>
        [XmlElement("ClrCaptionText")]
        public string clrCaptionTextHtml
        {
            get { return ColorTranslator.ToHtml(_CaptionTextColor); }
            set { this.CaptionTextColor = ColorTranslator.FromHtml(value);  }
        }

        [XmlIgnore]
        public Color CaptionTextBackground
        {
            get { return _CaptionTextBackground; }
            set { _CaptionTextBackground = value; }
        }

        /// <summary>
        /// Same string proxy as the text color, stored under the XML element ClrCaptionBackground.
        /// </summary>
        [XmlElement("ClrCaptionBackground")]
        public string clrCaptionBackgroundHtml
        {
            get { return ColorTranslator.ToHtml(_CaptionTextBackground); }
            set { this.CaptionTextBackground = ColorTranslator.FromHtml(value); }
        }

        /// <summary>
        /// Returns the stored record itself and not a copy, so changing its members changes this
        /// camera's font directly.
        /// </summary>
        public SerializableFontRec CaptionFontRecord
        {
            get { return _CapFontRec; }
            set { _CapFontRec = value; }
        }

        public bool Enable_Leadin
        {
            get { return _enable_leadin; }
            set { _enable_leadin = value; }
        }

        public ushort LeadinHold
        {
            get { return _leadin_hold; }
            set { _leadin_hold=  value; }
        }
        public bool EnableTrailer
        {
            get { return _enable_trailer; }
            set { _enable_trailer=value; }
        }

        public bool EnableTrailerLoop
        {
            get { return _enable_loop; }
            set { _enable_loop = value; }
        }

        public ushort TrailerHold
        {
            get { return _trailer_hold; }
            set { _trailer_hold = value; }
        }

        public ushort PushMaximum
        {
            get { return _push_maximum; }
            set { _push_maximum = value; }
        }

        public bool EnableRecording
        {
            get { return _enableRecording; }
            set { _enableRecording = value; }
        }

        public RecordingFormat VideoRecordingFormat
        {
            get { return _VideoRecordingFormat; }
            set { _VideoRecordingFormat = value; }
        }

        public ushort MaxFramesPerSecond
        {
            get {return _maxFramesPerSecond;}
            set {_maxFramesPerSecond = value;}
        }

        ushort _compressionFactor;

        /// <summary>
        /// None of the constructors assign this value, so it reads 0 until something sets it.
        /// </summary>
        public ushort CompressionFactor
        {
            get { return _compressionFactor; }
            set { _compressionFactor = value; }
        }




        int _MaxSecondsPerSegment;

        /// <summary>
        /// Kept as an int, unlike the ushort timing values above.
        /// </summary>
        public int MaxSecondsPerSegment
        {
            get { return _MaxSecondsPerSegment; }
            set { _MaxSecondsPerSegment = value; }
        }
        #region IComparable Members

        /// <summary>
        /// Orders cameras by CamNumber only, so two entries with the same number compare as equal.
        /// For example, camera 2 compared with camera 5 gives a negative result. A null or
        /// non-CameraSettings argument gives 1, which places this instance after it.
        /// </summary>
        public int CompareTo(object obj)
        {
            int iresult = 1;
            if (obj != null && obj is CameraSettings)
            {
                CameraSettings oCam = (CameraSettings)obj;
                iresult = this.CamNumber.CompareTo(oCam.CamNumber);
            }
            return iresult;
        }

        #endregion
        #region Private Variables
        ushort _CamNumber;
        string _UniqueIdentifier;
        string _FriendlyName;
        string _UsersDescription;
        ushort _height;
        ushort _width;
        ushort _InputPin;
        bool _IsIPCamera;
        string _sBaseURL;
        string _sStreamPage;
        string _sUsername;
        string _sPassword;
        ushort _jpg_factor;
        CaptionPosition _capPosition;
        CaptionDateStampFormat _datestamp;
        CaptionTimeStampFormat _timestamp;
        string _CaptionText;
        Color _CaptionTextColor;
        Color _CaptionTextBackground;
        /// <summary>
        /// The initializer makes the record exist before any constructor body runs, which the full
        /// constructor relies on when it writes into its members.
        /// </summary>
        SerializableFontRec _CapFontRec = new SerializableFontRec();
        bool _enable_leadin;
        ushort _leadin_hold;
        bool _enable_trailer;
        bool _enable_loop;
        ushort _trailer_hold;
        ushort _push_maximum;

        bool _enableRecording;
        RecordingFormat _VideoRecordingFormat;
        ushort _maxFramesPerSecond;
        #endregion
    }

    /// <summary>
    /// A plain, serializable copy of a font's family name, size, style and unit. These are enough
    /// to rebuild a Font later, and unlike a Font they hold no native handle.
    /// </summary>
    public class SerializableFontRec
    {
        public string FamilyName
        {
            get { return _FamilyName; }
            set { _FamilyName = value; }
        }



        string _FamilyName;
        

        public float EmSize
        {
            get { return _emSize; }
            set { _emSize = value; }
        }
        float _emSize ;


        public FontStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }
        FontStyle _style ;

        public GraphicsUnit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        GraphicsUnit _unit;
    }
}
