/*
 * Plain data holders. ListenerConfiguration carries three settings that its constructor sets and
 * that stay writable afterwards. CamDescriptor and XmlStatusObject are public-field records, and
 * XmlStatusObject holds a list of CamDescriptor plus details of the active camera.
 */
using System;
using System.Collections.Generic;

namespace BraraVia
{
    internal class ListenerConfiguration
    {
        private bool _ReportNames;
        private bool _DetailedLog;
        private string _WebFolder;

        public bool ReportNames
        {
            get { return _ReportNames; }
            set { _ReportNames = value; }
        }


        public bool DetailedLog
        {
            get { return _DetailedLog; }
            set { _DetailedLog = value; }
        }

        public string WebFolder
        {
            get { return _WebFolder; }
            set { _WebFolder = value; }
        }


        public ListenerConfiguration(bool  bReportNames,
                                        bool bDetailedLog, 
                                        string sWebFolder)
        {
            _ReportNames = bReportNames;
            _DetailedLog = bDetailedLog;
            _WebFolder = sWebFolder;

        }
    }
    public class CamDescriptor
    {
        public int CamNumber;
        public string CamDescription;
        public bool RCMEnabled;
        public bool RCMZOOMEnabled;
        public bool SupportsAudio;
    }
    public class XmlStatusObject
    {
        public string Version;
        public string ID;
        /// <summary>
        /// Starts null, because nothing here creates the list; assign it before adding cameras.
        /// </summary>
        public List<CamDescriptor> Cameras;
        /// <summary>
        /// This is a string, while CamDescriptor.CamNumber is an int.
        /// </summary>
        public string ActiveCamera;
        public bool ActiveCamRCMEnabled;
        public bool ActiveCamRCMZoomEnabled;
        public bool ActiveCamAudioSupported;
    }
}
