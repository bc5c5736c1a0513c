/*
 * Main window of the camera tool. When the form is first shown, it does the following in order:
 * reads the config file, or runs first-time registration if there is none; builds the licence;
 * enumerates capture devices and matches them to the configured camera settings; starts each
 * camera; and creates the web server, announcer, port mapper and recordings manager. Those
 * services share the options record and the camera list. UnloadAllConfigurations stops and drops
 * them before a reload, an options change or closing. Camera selection is kept in step across the
 * radio buttons, the toolbar combo box and MultiViewPanel, whose selection event drives the other
 * two. Layout code sizes the form around the panel's grid and saves the view choices to
 * application settings on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Threading;

using BraraVia.MonitorDlgs;
using BraraVia.WebServices;

using BraraVia.Announcer;
using BraraVia.Recording;

namespace BraraVia
{
    /// <summary>
    /// Several members are static, so they are shared by every instance of the form and by any code
    /// that reads them through the class. BuildLicense overwrites LicenseNumber, ulCameraIDNumber
    /// and the session limit on each licence change.
    /// </summary>
    public class BraraViaMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Read once, when the class is first used, from the assembly's product version.
        /// </summary>
        static public string sVersion = System.Windows.Forms.Application.ProductVersion;
        public static int HelpIDOverView = 2;

        /// <summary>
        /// Camera controls built from the configured settings and sorted by BuildCamControls. The
        /// web server is given this same list instance while it exists. For that reason
        /// DestroyWebServer detaches it before UnloadAllConfigurations clears the list.
        /// </summary>
        private List<WDMCamControlBase> camControlList;
        /// <summary>
        /// Devices found by enumeration. BuildCamControlForSetting removes each device it matches,
        /// so two settings never claim the same device. IP cameras are the exception: they are put
        /// back as a fresh WDMCamera.
        /// </summary>
        private List<WDMCamera> ListOfPhysicalCams;
        private NetSnapWebServer WebServer;
        private AnnouncerJob Announcer;
        private upnpSupport UpnpMapper;
        private RecordingsManager RecordManager;
        private ConfigRecord BraraViaConfig;
        private GeneralOptionsRecord GeneralOptions;
        private ApiStateInfo ApiState;
        /// <summary>
        /// The radio buttons inside gpCam, in Controls order. The slot for a camera is index
        /// CameraNumber - 1, so every camera number must lie in 1..Count. The designer creates ten
        /// buttons.
        /// </summary>
        private List<System.Windows.Forms.RadioButton> CamRadioButtonList;

        /// <summary>
        /// CheckForLaterVersion tests this flag before it shows the newer-version notice, and sets
        /// it once the notice is shown.
        /// </summary>
        private bool bShowedUpdateAvailableBox = false;
        /// <summary>
        /// Drives the start/stop toggles, the menu text and the server button image. StartWebServer
        /// sets it true after its run loop. StopWebServer and CreateWebServer set it false.
        /// </summary>
        private bool bWebServerRunning = false;
        /// <summary>
        /// Starts true, so BraraVia_FormClosing refuses to close the form until
        /// LoadAllConfigurations has finished and cleared it. Closing sets it again to refuse a
        /// second close during teardown.
        /// </summary>
        private bool bBusyLoading = true;

        
        /// <summary>
        /// Both file names sit in the parent of CommonAppDataPath. Path.GetDirectoryName drops the
        /// last folder, which Windows Forms names after the product version, so the same files are
        /// used whatever that folder is called.
        /// </summary>
        private string ConfigFileName;
        private string OptionsFileName;

        /// <summary>
        /// Null while no session monitor window is open. The window's FormClosed handler resets it.
        /// </summary>
        private SocketMonitorWnd SessionMonitorForm;

        /// <summary>
        /// Built from the config by BuildLicense and null until then. CheckLicenseState treats a
        /// null licence as false.
        /// </summary>
        internal static LIILicenseNumber LicenseNumber;
        /// <summary>
        /// Copy of the config's SnNumber, refreshed by every BuildLicense call.
        /// </summary>
        public static ulong ulCameraIDNumber;

        /// <summary>
        /// One tracker shared by the whole process. BuildLicense sets its SessionLimit from the
        /// licensed stream count, and StopWebServer ends all of its sessions.
        /// </summary>
        internal static WebSessionTracker WebSessions = new WebSessionTracker();

        /// <summary>
        /// Builds only UI state. Config files, cameras and services are loaded later in
        /// BraraVia_Shown, so the visible window shows the Initializing label meanwhile.
        /// SetMatrixChoices must run before SetMatrixImageSize and SetOurFormLayout, because
        /// GetSelectedMatrixSize reads the Tags it sets.
        /// </summary>
        public BraraViaMain()
        {
            InitializeComponent();

            // The tracker is static, so this subscription lasts as long as the tracker does, not
            // just as long as this form.
            WebSessions.OnSessionCountChanged += new WebSessionTracker.onSessionCountChangedHandler(WebSessions_OnSessionCountChanged);

            this.SessionMonitorForm = null;


            // Only the file paths are fixed here. The files themselves are read in
            // LoadAllConfigurations and by the options dialog.
            ConfigFileName = Path.Combine( Path.GetDirectoryName( Application.CommonAppDataPath ), "BraraVia.cfg" );
            OptionsFileName = Path.Combine(Path.GetDirectoryName(Application.CommonAppDataPath), "BraraVia.opt");

            camControlList = new List<WDMCamControlBase>();

            InitializeCamSelectRadioButtons();
            this.SetMatrixChoices();
            this.SetMatrixImageSize();
            this.SetOurFormLayout();
        }

        /// <summary>
        /// Forwards the tracker's active stream count to ActionNotifier, which
        /// LoadAllConfigurations gave the status strip labels to update.
        /// </summary>
        private void WebSessions_OnSessionCountChanged()
        {
            ActionNotifier.Action(ActionNotifier.ActionType.StreamCountChanged, WebSessions.ActiveStreamSessions);
        }

        #region FormHandling

        /// <summary>
        /// Collects the radio buttons from gpCam in Controls order. The designer adds them as 1
        /// through 10, so list index i is button i+1. Every slot starts disabled with no Tag, and
        /// BuildMultiView later tags and enables the slots that have a camera.
        /// </summary>
        private void InitializeCamSelectRadioButtons() 
        {
            CamRadioButtonList = new List<System.Windows.Forms.RadioButton>();

            foreach (Control c in gpCam.Controls)
            {
                if (c is System.Windows.Forms.RadioButton)
                {
                    System.Windows.Forms.RadioButton r = (System.Windows.Forms.RadioButton)c;

                    CamRadioButtonList.Add(r);

                    r.Tag = null;

                    r.Enabled = false;
                }
            }

        }

        /// <summary>
        /// Returns true only when LicenseNumber exists and its StateCode equals 4. For StateCode 3
        /// it shows a TimedMessageBox, passing 90, and returns false. Any other code, or no
        /// licence, returns false. Callers pass false, so with code 3 BraraVia_Shown shows the
        /// warning once for each of its two calls.
        /// </summary>
        private bool CheckLicenseState(bool silent)
        {
            if( LicenseNumber == null )
                return false;

            int ExpirationState = LicenseNumber.StateCode;
           
            if( ExpirationState == 4 )
                return true;

            if( ExpirationState == 3 )
            {
                TimedMessageBox.Show(
                    "Demo License expires soon. Please upgrade to full license.",
                    "License Expiration", 
                    90); 
                return false;
            }
            
            return false;
        }

        /// <summary>
        /// Loops LicenseUpdateDlg, then RegProgressDlg, until CheckLicenseState returns false. It
        /// returns false only when the user dismisses the first dialog and true once the loop ends.
        /// LicenseNumber must be non-null, because ToString is called on it for both dialogs.
        /// </summary>
        private bool OfferLicenseUpdate()
        {
            bool isLicenseExpired;

            do
            {
                LicenseUpdateDlg LicDlg = new LicenseUpdateDlg();

                LicDlg.LicenseString = LicenseNumber.ToString();
                // The update dialog receives the current result of CheckLicenseState, re-read on
                // each pass so it reflects the last registration attempt.
                LicDlg.isExpired = CheckLicenseState(true);

                DialogResult dlgRet = LicDlg.ShowDialog();

                if ( dlgRet != DialogResult.OK )
                    return false;

                // inherits from ProgressDlg
                RegProgressDlg ProgressDlg = new RegProgressDlg(LicenseNumber.ToString(), 
                                                                BraraViaConfig.SnKey, 
                                                                BraraViaConfig.RegistrationEmail, 
                                                                true);

                ProgressDlg.Config = BraraViaConfig;

                // Modal with this form as owner. Only an OK result changes the config and licence.
                if (ProgressDlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Takes the dialog's Config as the live record before saving, so the following
                    // BuildLicense reads the updated Pcode, LicenseType, Streams and SnNumber.
                    BraraViaConfig = ProgressDlg.Config;

                    BraraViaConfig.Save();

                    BuildLicense();
                }

                // Re-tested after every attempt, including a failed registration. The loop
                // therefore ends only when CheckLicenseState is false or the user cancels at the
                // top.
                isLicenseExpired = CheckLicenseState(false);
                if (isLicenseExpired)
                {
                    MessageBox.Show(this, 
                                    "The license number is still expired",
                                    "Expired License",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning
                                    );
                }
            }
            while (isLicenseExpired);

            return true;
        }

        /// <summary>
        /// Runs when the form first appears. If loading fails, which happens only when first-time
        /// registration is abandoned, it calls Close. If CheckLicenseState returns true, it offers
        /// a licence update, and if it still returns true after that the form closes. Close works
        /// here because LoadAllConfigurations clears bBusyLoading on both of its return paths.
        /// </summary>
        private void BraraVia_Shown(object sender, EventArgs e)
        {
            
            if (LoadAllConfigurations() == false)
                Close();

            if (CheckLicenseState(false))
                OfferLicenseUpdate();

            if (CheckLicenseState(false))
                Close();

        }

        /// <summary>
        /// Rebuilds the licence from the numeric config fields with fixed zero padding. For
        /// example, Pcode 12, LicenseType 1, Streams 5 and SnNumber 4321 give "0012-1005-004321".
        /// It also copies SnNumber and Streams into the shared static state, so it must run after
        /// any change to BraraViaConfig.
        /// </summary>
        private void BuildLicense()
        {
            // if they have a license, parse it, and call it good
            string IIILicenseNumber = BraraViaConfig.Pcode.ToString("D4") + "-" +
                                      BraraViaConfig.LicenseType.ToString("D1") + BraraViaConfig.Streams.ToString("D3") + "-" +
                                      BraraViaConfig.SnNumber.ToString("D6");

            LicenseNumber = new LIILicenseNumber(IIILicenseNumber);

            ulCameraIDNumber = BraraViaConfig.SnNumber;

            WebSessions.SessionLimit = BraraViaConfig.Streams;
        }

        /// <summary>
        /// Builds everything in a fixed order, because each step uses what the earlier steps made.
        /// Logging and ActionNotifier come first so that later steps can report. Then come the
        /// config (or registration), the licence, the device list, the options, the camera
        /// controls, the multi-view, the cameras, and finally the services. Returns false only when
        /// there is no config and registration is abandoned.
        /// </summary>
        private bool LoadAllConfigurations()
        {
            this.bBusyLoading = true;

            // The logger is bound to the event list box before Start, so messages from the steps
            // below appear in the window.
            Logger.LoggerBox = this.lbEventList;
            Logger.Start();

            this.SetOurFormLayout();

            // ActionNotifier receives the LEDs and status strip labels it updates when the server,
            // announcer or recorder state changes.
            ActionNotifier.AnnouncerLED = this.ledAnnouncer;
            ActionNotifier.WebLED = this.ledWebServer;
            ActionNotifier.RecorderLED = this.ledRecord;
            ActionNotifier.StatusLine = this.statusStrip1;

            ActionNotifier.ConnectionCountBox = this.StatusStripConnections;
            ActionNotifier.StreamCountTextBox = this.StatusStripStreamCount;
            ActionNotifier.ServedCountTextBox = this.StatusStripServed;

            ActionNotifier.Start();

            Logger.Append(false, Logger.LogType.MAIN, "Loading configuration");

            // Starts fetching from the lookup server before anything else loads, so
            // CheckForLaterVersion and the About box can read the result later.
            CreateApiInfoDownloader();

            // A null result means no usable config file. That is treated as a first run and sent
            // to registration.
            BraraViaConfig = ConfigRecord.LoadFromFile(this.ConfigFileName);

            if (BraraViaConfig == null)
            {
                if (!PerformFistTimeRegistration())
                {
                    this.bBusyLoading = false;
                    return false;
                }
            }

            // Runs on both paths, loaded config and fresh registration, so LicenseNumber is set
            // before any licence check.
            BuildLicense();

            // Enumeration must come before both GetFirstTimeCamSelection and BuildCamControls,
            // which both read ListOfPhysicalCams.
            BuildListOfPhysicalCams();

            if (BraraViaConfig.NumCamsDefined == 0)
            {
                GetFirstTimeCamSelection();
            }

            Logger.Append(false, Logger.LogType.MAIN, "Loading options");

            // A missing or unreadable options file is replaced by defaults, which are written back
            // at once so the next start finds a file.
            GeneralOptions = GeneralOptionsRecord.LoadFromFile(this.OptionsFileName);


            if (GeneralOptions == null)
            {
                GeneralOptions = GeneralOptionsRecord.DefaultOptions(this.OptionsFileName);

                if (!GeneralOptions.Save())
                {
                    MessageBox.Show("Unable to save Default Options record");
                }

            }

            // Set before the cameras and services are built, so their detailed messages follow the
            // saved choice.
            Logger.ShowDebugMessages = GeneralOptions.Other.DetailedLog;

            // BuildMultiView reads camControlList, so the controls must be built first.
            BuildCamControls();

            BuildMultiView();

            foreach (WDMCamControlBase cc in camControlList)
            {
                if (cc != null)
                {
                    // Intitalize returns 0 on success, and only then is Start called. A camera
                    // that fails is reported but stays in the list and the panel. The recordings
                    // folder comes from the options, which is why the options load earlier.
                    if (cc.Intitalize(GeneralOptions.Other.RecordingsFolderPath) == WDMErrorCode.NoError)
                    {
                        cc.Start();
                    }
                    else
                    {
                        MessageBox.Show("Can not intitialize Camera: " + cc.FriendlyName,
                                          "Camera Problem",
                                          MessageBoxButtons.OK,
                                          MessageBoxIcon.Error);
                    }
                }

            }

            this.lbInitializing.Hide();

            ShowFirstCamControl();

            // The services are only created here. The announcer starts later, when StartWebServer
            // finds the server online.
            CreateWebServer();
            CreateAnnouncer();
            CreatePortForwarder();
            CreateRecordManager();

            this.menuStrip1.Enabled = true;
            UpdateMenuControls();

            if (GeneralOptions.Server.AutoStartServer)
            {
                // The click handler does not read its arguments, so null EventArgs is acceptable
                // here.
                toolStripButtonStartServer_Click(this, null);
            }

            // Must follow CreateRecordManager, because StartRecorder calls StartRecordManager,
            // which does nothing while RecordManager is null.
            this.StartRecordersOnCams();

            SetRecorderButtonState();

            this.bBusyLoading = false;

            return true;
        }

        /// <summary>
        /// Stops every service before dropping any of them. It empties the multi-view before
        /// disposing the camera controls, because the panel's CameraItems hold those controls.
        /// Logger and ActionNotifier stop last, so the teardown messages are still logged. Always
        /// returns true.
        /// </summary>
        private bool UnloadAllConfigurations()
        {
            this.StopWebServer();
            this.StopAnnouncer();
            this.StopPortForwarder();
            this.StopRecordManager();

            this.DestroyAnnouncer();
            this.DestroyPortForwarder();
            this.DestroyWebServer();
            this.DestroyRecordManager();
            this.DestroyMultiView();

            foreach (WDMCamControlBase cc in camControlList)
            {
                if (cc != null)
                {
                    // CameraNumber - 1 indexes the slot list, so the number must lie within
                    // 1..CamRadioButtonList.Count.
                    CamRadioButtonList[cc.CameraNumber - 1].Enabled = false;
                    cc.Stop();
                    cc.ReleaseCamera();
                    cc.Dispose();
                }

            }

            // Cleared so that the next LoadAllConfigurations rebuilds the list from the config
            // instead of appending to old controls.
            camControlList.Clear();

            Logger.Stop();

            ActionNotifier.Stop();

            return true;
        }

        /// <summary>
        /// Creates a new ApiStateInfo on every load and starts it against
        /// CompileInfo.LookupServerUrl. The previous one is simply replaced.
        /// </summary>
        private void CreateApiInfoDownloader()
        {
            ApiState = new ApiStateInfo();

            ApiState.Start( CompileInfo.LookupServerUrl );
        }

        /// <summary>
        /// Runs the registration dialogs until a license is validated or the user cancels
        /// </summary>
        private bool PerformFistTimeRegistration()
        {
            // Only cancelling RegistrationDlg clears this flag. A failed validation shows a
            // warning and returns to the same dialog, so the user can retry indefinitely. The
            // method returns true only after RegProgressDlg reports OK and the new config is
            // saved.
            bool bContinue = true;

            RegistrationDlg regdlg = new RegistrationDlg(true);

            do
            {
                if (regdlg.ShowDialog(this) == DialogResult.OK)
                {
                    string LicenseNumber = regdlg.LicenseNumber;
                    string Key = regdlg.Key;
                    string EmailAddress = regdlg.EmailAddress;

                    RegProgressDlg pdlg = new RegProgressDlg(LicenseNumber, Key, EmailAddress, false);

                    // A fresh ConfigRecord for the progress dialog to fill. BraraViaConfig is
                    // replaced only on success.
                    pdlg.Config = new ConfigRecord();

                    if (pdlg.ShowDialog(this) == DialogResult.OK)
                    {
                        BraraViaConfig = pdlg.Config;

                        // A new record has no file name yet, so SetFilename must run before Save
                        // writes it to ConfigFileName.
                        SetConfigurationDefaults();

                        BraraViaConfig.Save();

                        return true;
                    }

                    MessageBox.Show(this,
                                    "A validated License number registration is required to run BraraVia",
                                    "Registration Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);

                }
                else
                {
                    MessageBox.Show(this,
                                    "BraraVia must be registered with the lookup service in order to run.",
                                    "Not Registered",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    bContinue = false;
                }
            } while (bContinue);

            return false;
        }

        /// <summary>
        /// Lets the user pick and set up the first camera
        /// </summary>
        private void GetFirstTimeCamSelection()
        {
            // Runs only when the config defines no cameras. The chosen device's settings record is
            // added to the config before the options dialog opens, so cancelling that dialog still
            // keeps the camera. Cancelling the selection dialog, or choosing nothing, adds no
            // camera.
            SelectCamDlg cams = new SelectCamDlg(this.ListOfPhysicalCams, true);

            if (cams.ShowDialog() == DialogResult.OK)
            {
                WDMCamera cam = cams.SelectedCamera;

                if (cam == null)
                    return;

                WDMCamControl ctrl = WDMCamControl.BuildCamControl(cam, this);

                CameraSettings cs;

                // Built from the control's UniqueID, FriendlyName and isNetsnapIPCam. The first
                // argument is 0, and BuildCamControls turns a CamNumber of 0 into CameraNumber 1.
                cs = new CameraSettings(0, ctrl.UniqueID, ctrl.FriendlyName, 320, 240, ctrl.isNetsnapIPCam);
               
                BraraViaConfig.CameraSettingsList.Add(cs);


                CamOptionsDlg CamOptsDlg = new CamOptionsDlg(cs);

                if (CamOptsDlg.ShowDialog(this) == DialogResult.OK)
                {
                    CameraSettings EditedSettings;

                    EditedSettings = CamOptsDlg.EditedRecord;

                    // Only the description, URL, stream page, username and password are copied
                    // back from the edited record. Its other fields are ignored.
                    cs.UsersDescription = EditedSettings.UsersDescription;
                    cs.BaseUrl = EditedSettings.BaseUrl;
                    cs.StreamPage = EditedSettings.StreamPage;
                    cs.Username = EditedSettings.Username;
                    cs.Password = EditedSettings.Password;

                }
                // Saved whether or not the options dialog was accepted, so the camera record added
                // above persists.
                BraraViaConfig.Save();
            }
            else
            {
                MessageBox.Show("Use the Options menu item to add cameras before using BraraVia",
                                 "No Cameras Selected",
                                  MessageBoxButtons.OK,
                                   MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Sets the configuration defaults.
        /// </summary>
        private void SetConfigurationDefaults()
        {
            // Points the config at ConfigFileName so that a later Save writes the shared file.
            BraraViaConfig.SetFilename(ConfigFileName);
        }

        /// <summary>
        /// Sets the general options record defaults.
        /// </summary>
        private void SetGeneralOptionsRecordDefaults(GeneralOptionsRecord optrec)
        {
            // Fills only the sections that are null, so a partly read record keeps its own values.
            // For example, a file with Server but no Publish gets default publishing options and
            // keeps its server settings. Server defaults to HTTP port 81 with announcing and port
            // forwarding on.
            if (optrec.Server == null)
            {
                optrec.Server = new ServerOptionsRecord();

                optrec.Server.Announce = true;
                optrec.Server.HttpPort = 81;
                optrec.Server.ReportNames = false;
                optrec.Server.UsePortForwarding = true;
            }

            if (optrec.Publish == null)
            {
                optrec.Publish = new PublishingOptions();

                optrec.Publish.PublishCam = true;
                optrec.Publish.CameraCategory = "General";
                optrec.Publish.CameraDescription = "No description provided";
                optrec.Publish.OfflineURLImage = "http://www.camimages.example/offline.jpg";
            }

            if (optrec.Other == null)
            {
                optrec.Other = new OtherOptionsRecord();

                optrec.Other.DetailedLog = false;
                // The web pages folder defaults to a Pages folder beside the executable.
                optrec.Other.WebFolderPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Pages");
                optrec.Other.DaysToKeep = 0;
            }
        }

        /// <summary>
        /// XML-deserialises the options file straight into GeneralOptions. Any read or parse
        /// failure installs defaults on the pre-built record and returns false. A successful read
        /// that lacks a section gets that section filled and returns true.
        /// </summary>
        private bool LoadGeneralOptionsRecord()
        {
            GeneralOptionsRecord grec = new GeneralOptionsRecord();

            grec.Publish = new PublishingOptions();
            grec.Other = new OtherOptionsRecord();

            XmlSerializer schema = new XmlSerializer(grec.GetType());


            try
            {

                using (StreamReader sr = new StreamReader(OptionsFileName))
                    grec = (GeneralOptionsRecord)(schema.Deserialize(sr));

            }
            catch
            {
                SetGeneralOptionsRecordDefaults(grec);
                GeneralOptions = grec;

                return false;
            }

            // Any missing section triggers the defaults routine, which fills only the null
            // sections.
            if (grec.Publish == null || grec.Server == null || grec.Other == null)
            {
                SetGeneralOptionsRecordDefaults(grec);
            }

            GeneralOptions = grec;

            return true;
        }

        /// <summary>
        /// Writes GeneralOptions as XML to the options file, replacing its contents. Any exception
        /// is caught and shown as a message box.
        /// </summary>
        private void SaveGeneralOptionsRecord()
        {
            try
            {
                XmlSerializer schema = new XmlSerializer(GeneralOptions.GetType());

                using (StreamWriter sw = new StreamWriter(this.OptionsFileName))
                    schema.Serialize(sw, GeneralOptions);

            }
            catch
            {
                MessageBox.Show("Unable to save options record");
            }
        }


        /// <summary>
        /// Brings the menu text and the server button into line with bWebServerRunning, so call it
        /// after that flag changes. It re-enables the recorder button, which SetRecorderButtonState
        /// disables when no camera is selected.
        /// </summary>
        private void UpdateMenuControls()
        {
            this.startServerToolStripMenuItem.Text = (bWebServerRunning) ? "Stop Server" : "Start Server";

            this.toolStripButtonRecorder.Enabled = true;

            SetWebServerStartStopButtonState();
        }

        /// <summary>
        /// The image and tooltip show the action a click will take. The button is re-enabled here
        /// after toolStripButtonStartServer_Click disabled it for the toggle.
        /// </summary>
        private void SetWebServerStartStopButtonState()
        {
            if( bWebServerRunning)
            {
                this.toolStripButtonStartServer.Image = global::BraraVia.Properties.Resources.StopServer;
                this.toolStripButtonStartServer.ToolTipText = "Stop BraraVia Server";
            }
            else
            {
                this.toolStripButtonStartServer.Image = global::BraraVia.Properties.Resources.StartServer;
                this.toolStripButtonStartServer.ToolTipText = "Start BraraVia Server";
            }

            this.toolStripButtonStartServer.Enabled = true;

        }

        /// <summary>
        /// Polls the announcer's IsRunning for the announcer LED and writes
        /// WebServer.ActiveConnections into the stream-count label. WebServer must exist whenever
        /// the timer ticks.
        /// </summary>
        private void timerControlUpdates_Tick(object sender, EventArgs e)
        {
            bool bIsRunning = false;

            if (Announcer != null )
            {
                bIsRunning = this.Announcer.IsRunning;
            }

            this.ledAnnouncer.color = (bIsRunning == true ? Color.Green : Color.Transparent);

            this.StatusStripStreamCount.Text = this.WebServer.ActiveConnections.ToString();
        }

        #endregion

        #region Webserver
        /// <summary>
        /// Gives the server the shared options record and camera list without starting it.
        /// StartWebServer copies the remaining options just before Run.
        /// </summary>
        private void CreateWebServer()
        {
            Logger.Append(true, Logger.LogType.MAIN, "Creating Webserver");

            WebServer = new NetSnapWebServer();
            this.WebServer.ServerOptions = GeneralOptions.Server;
            this.WebServer.CamList = this.camControlList;

            bWebServerRunning = false;
        }

        /// <summary>
        /// Does nothing when no server exists, so repeated teardown skips it. The references are
        /// cleared before Destroy.
        /// </summary>
        private void DestroyWebServer()
        {
            if (WebServer == null)
                return;

            Logger.Append(true, Logger.LogType.MAIN, "Destroying Webserver Object");

            WebServer.ServerOptions = null;
            WebServer.CamList = null;
            WebServer.Destroy();
            WebServer = null;
        }

        /// <summary>
        /// Compares the version reported by ApiState with CompileInfo.iVersion. It shows a timed
        /// notice only when the reported number is greater and the flag is still false.
        /// </summary>
        private void CheckForLaterVersion()
        {
            if ( !bShowedUpdateAvailableBox )
            {
                if (ApiState != null)
                {
                    if (ApiState.BraraViaVersion > CompileInfo.iVersion)
                    {
                        TimedMessageBox.Show("Version: " + Utilities.VersionNumberToString( ApiState.BraraViaVersion ) + " of BraraVia is available",
                                    "Notice",
                                    10);
                        bShowedUpdateAvailableBox = true;
                    }
                }
            }
        }

        /// <summary>
        /// The order matters. The licence check may replace the licence. An empty panel aborts
        /// before anything starts. The port mapper starts before the server, and options are copied
        /// onto the server before each Run. Run is retried for as long as the HTTP permissions
        /// dialog is accepted, and cancelling leaves the loop. Afterwards IsOnline decides between
        /// starting the announcer and StopWebServer, which sets bWebServerRunning false again and
        /// refreshes the menus.
        /// </summary>
        private void StartWebServer()
        {
            // Just pops a notice about another version being available
            CheckForLaterVersion();

            if( CheckLicenseState(true) )
                OfferLicenseUpdate();

            // MultiViewPanel.count is the number of CameraItems added by BuildMultiView, so zero
            // means no camera control was built.
            if (MultiViewPanel.count < 1)
            {
                MessageBox.Show("No Cameras are configured.", 
                                "No Cameras",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                SetWebServerStartStopButtonState();
                return;
            }

            StartPortForwarder();

            WebServer.ReportNames = GeneralOptions.Server.ReportNames;
            WebServer.DetailedLog = GeneralOptions.Other.DetailedLog;
            WebServer.WebFolderPath = GeneralOptions.Other.WebFolderPath;

            do
            {
                Logger.Append(false, Logger.LogType.MAIN, "Start Webserver");

                if (WebServer.Run())
                    break;
            }
            while (DisplayHttpPermissionsDlg());

            bWebServerRunning = true; 

            if ( WebServer.IsOnline )
            {
                this.StartAnnouncer();

                this.UpdateMenuControls();

                // Called after StartAnnouncer even when the Announce option left the announcer
                // unstarted.
                this.Announcer.SetOnlineState(true);
            }
            else
            {
                this.StopWebServer();
            }
        }

        /// <summary>
        /// Reverses StartWebServer. It marks the announcer offline and stops it, ends every tracked
        /// session, stops the server and the port mapper, then refreshes the menus. Each step
        /// checks for null, so the method also runs during teardown after a partial load.
        /// </summary>
        private void StopWebServer()
        {
            // Cancel the keep alive job
            if( this.Announcer != null )
                if (this.Announcer.IsRunning == true)
                {
                    this.Announcer.SetOnlineState(false);
                    StopAnnouncer();
                }

            // Ends the streams on the shared tracker before the server stops, so no session
            // outlives it.
            WebSessions.StopAllSession();

            if (WebServer != null)
            {
                Logger.Append(false, Logger.LogType.MAIN, "Stop Webserver");
                WebServer.Stop();
            }

            bWebServerRunning = false;

            StopPortForwarder();

            this.UpdateMenuControls();
        }
        #endregion

        #region port forwarding
        /// <summary>
        /// Only when forwarding is enabled. Otherwise UpnpMapper stays null, and StartPortForwarder
        /// and StopPortForwarder skip it.
        /// </summary>
        private void CreatePortForwarder()
        {
            if (GeneralOptions.Server.UsePortForwarding == true)
            {
                Logger.Append(true, Logger.LogType.UPNP, "Creating Port forwarding helper");
                UpnpMapper = new upnpSupport();
            }
        }

        private void DestroyPortForwarder()
        {
            Logger.Append(true, Logger.LogType.MAIN, "Destroy Port Forwarder Object");

            StopPortForwarder();

            UpnpMapper = null;
        }

        /// <summary>
        /// Creates the mapper lazily when forwarding was switched on after load, then maps the
        /// configured HTTP port, for example 81 from the defaults.
        /// </summary>
        private void StartPortForwarder()
        {
            if (GeneralOptions.Server.UsePortForwarding == true && UpnpMapper == null)
                this.CreatePortForwarder();  

            if (UpnpMapper != null)
            {
                this.UpnpMapper.SetPortToMap(GeneralOptions.Server.HttpPort);

                Logger.Append(true, Logger.LogType.UPNP, "Starting Port forwarding helper");

                this.UpnpMapper.Run();
            }
 
        }

        private void StopPortForwarder()
        {
            if( this.UpnpMapper != null )
            {
                Logger.Append(true, Logger.LogType.UPNP, "Stopping Port forwarding helper");
                this.UpnpMapper.Stop();
            }

        }
        #endregion

        #region Announcer
        /// <summary>
        /// The announcer keeps the config and options records it is given here, so a reload creates
        /// a new one with fresh records.
        /// </summary>
        private void CreateAnnouncer()
        {
            Logger.Append(true, Logger.LogType.MAIN, "Creating Announcer");
            Announcer = new AnnouncerJob("BasicHttpBinding_ILookup", BraraViaConfig, GeneralOptions );
        }

        /// <summary>
        /// Drops the reference without stopping the announcer. UnloadAllConfigurations calls
        /// StopAnnouncer first.
        /// </summary>
        private void DestroyAnnouncer()
        {
            if (this.Announcer == null)
                return;

            Logger.Append(true, Logger.LogType.MAIN, "Destroying Announcer");
            Announcer = null;
        }

        /// <summary>
        /// Runs the announcer only when the Announce option is set. Otherwise IsRunning stays false
        /// and the announcer LED shows transparent.
        /// </summary>
        private void StartAnnouncer()
        {
            if (GeneralOptions.Server.Announce == true)
            {
                Logger.Append(true, Logger.LogType.MAIN, "Starting Announcer");
                Announcer.Run();
            }
        }

        /// <summary>
        /// Stops only a running announcer. A null announcer returns at once.
        /// </summary>
        private void StopAnnouncer()
        {
            if (this.Announcer == null)
                return;

            if (this.Announcer.IsRunning == true)
            {
                Logger.Append(true, Logger.LogType.ANN, "Stopping Announcer");
                Announcer.Stop();
            }
        }

        #endregion

        #region Record Management
        /// <summary>
        /// The folder and days-to-keep are read from the options at creation. Changed values take
        /// effect through the rebuild that follows the options dialog.
        /// </summary>
        private void CreateRecordManager()
        {
            Logger.Append(true, Logger.LogType.MAIN, "Creating Record Manager");
            RecordManager = new RecordingsManager( this.GeneralOptions.Other.RecordingsFolderPath, GeneralOptions.Other.DaysToKeep);
        }

        /// <summary>
        /// Skips when the manager is not created or is already running, so StartRecorder can call
        /// it for every camera.
        /// </summary>
        private void StartRecordManager()
        {
            if (RecordManager == null)
                return;

            if (RecordManager.IsRunning == true)
                return;

            Logger.Append(true, Logger.LogType.MAIN, "Start Record Manager");

            RecordManager.Run();
        }

        private void StopRecordManager()
        {
            if (RecordManager == null)
                return;

            Logger.Append(true, Logger.LogType.MAIN, "Stop Record Manager");

            RecordManager.Stop();
        }

        /// <summary>
        /// Stops the manager and drops it. With a null RecordManager, StartRecordManager does
        /// nothing until CreateRecordManager runs again.
        /// </summary>
        private void DestroyRecordManager()
        {
            if (RecordManager == null)
                return;

            Logger.Append(true, Logger.LogType.MAIN, "Destroy Record Manager");

            RecordManager.Stop();
            RecordManager = null;
        }
        #endregion

        /// <summary>
        /// Returns true only when the dialog for the configured port is accepted. That result tells
        /// StartWebServer to try Run again.
        /// </summary>
        private bool DisplayHttpPermissionsDlg()
        {
            HttpPermissionsDlg dlg = new HttpPermissionsDlg(GeneralOptions.Server.HttpPort);

            if (dlg.ShowDialog(this) == DialogResult.OK)
                return true;

            return false;
        }


        #region Menus and Toolbar

        /// <summary>
        /// Refuses to close while loading or unloading. Otherwise it sets the busy flag so a second
        /// close request during teardown is refused too. It then unloads and saves the view menu
        /// states, which the designer code reads back on the next start.
        /// </summary>
        private void BraraVia_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (bBusyLoading)
            {
                e.Cancel = true;
                return;
            }


            bBusyLoading = true;

            UnloadAllConfigurations();

            Properties.Settings.Default.ShowEventList = eventListToolStripMenuItem.Checked;
            Properties.Settings.Default.UseHorizontalLayout = horizontalLayoutToolStripMenuItem.Checked;
            Properties.Settings.Default.ShowMatrix = matrixViewToolStripMenuItem.Checked;
            Properties.Settings.Default.ShowButtons = showSelectButtonsToolStripMenuItem.Checked;
            Properties.Settings.Default.MatrixView = this.GetCheckedMatrixView();
            Properties.Settings.Default.SmallImages = smallImagesToolStripMenuItem.Checked;
            Properties.Settings.Default.Save();

        }

        /// <summary>
        /// Returns a DummyCamera for the fixed identifier without touching the device list.
        /// Otherwise it finds the first device whose UniqueID compares equal to the setting's
        /// identifier. Returns null and logs when no device matches.
        /// </summary>
        private WDMCamControlBase BuildCamControlForSetting(CameraSettings cs, List<WDMCamera> ListOfCams)
        {
            if (cs.UniqueIdentifier == "1111-1111-1111-1111")
            {
                DummyCamera dc = new DummyCamera();
                dc.CamConfigRecord = cs;
                return dc;
            }

            foreach (WDMCamera cam in ListOfCams )
            {
                // CompareTo is culture-sensitive, so equality here means a result of 0, not
                // ordinal equality.
                if (cs.UniqueIdentifier.CompareTo(cam.UniqueID) == 0)
                {
                    WDMCamControl wcc = WDMCamControl.BuildCamControl(cam, null);
                    wcc.CamConfigRecord = cs;

                    // Removing from the list being enumerated works only because the method
                    // returns straight after. A second matching setting then finds no device.
                    ListOfCams.Remove(cam);

                    // IP cameras are put back as a new WDMCamera for the same device, so further
                    // settings can match it again.
                    if (cam.isNetsnapIPCam)
                        ListOfCams.Add(new WDMCamera(cam.CamDevice));

                    return wcc;
                }
            }


            Logger.Append(false, Logger.LogType.MAIN, "Camera not found: " + cs.FriendlyName);
            return null;
        }

        /// <summary>
        /// Makes a fresh list on every load, so a reload restores the devices consumed by earlier
        /// matching.
        /// </summary>
        private void BuildListOfPhysicalCams()
        {
            Logger.Append(false, Logger.LogType.MAIN, "Finding capture devices");

            ListOfPhysicalCams = new List<WDMCamera>();

            foreach (WDMCamera wc in WDMCamera.EnumerateWDMCams())
            {
                this.ListOfPhysicalCams.Add(wc);
            }

        }

        /// <summary>
        /// Disables every slot, then builds a control for each setting in config order until
        /// MaxCams controls exist. For example, with MaxCams 2 and three valid settings it logs the
        /// licence message at the third and stops. Skipped settings do not count toward the limit.
        /// </summary>
        private void BuildCamControls()
        {
            int iTotalSlots = this.CamRadioButtonList.Count;
            int index;

            // disable all the slots
            
            for (index = 0; index < iTotalSlots; index++)
                this.CamRadioButtonList[index].Enabled = false;

            WDMCamControlBase camctrl;

           
            foreach (CameraSettings cs in BraraViaConfig.CameraSettingsList)
            {
                camctrl = null;
                
                if( camControlList.Count >= this.BraraViaConfig.MaxCams )
                {
                    Logger.Append(false, Logger.LogType.MAIN, "Configuration exceeds licensed camera count");
                    break;
                }

                if (cs != null && cs.UniqueIdentifier != null)
                {
                    // Settings with a one-character or empty identifier are skipped along with
                    // null ones.
                    if (cs.UniqueIdentifier.Length > 1)
                    {
                        camctrl = BuildCamControlForSetting(cs, ListOfPhysicalCams);

                        if (camctrl != null)
                            camctrl.Hide();
                    }

                    if (camctrl != null)
                    {
                        // Stored CamNumber is zero-based. For example, CamNumber 0 becomes
                        // CameraNumber 1, which maps to radio slot index 0.
                        camctrl.CameraNumber = cs.CamNumber + 1;

                        camControlList.Add(camctrl);

                    }
                }
            }

            // List.Sort uses the default comparer of WDMCamControlBase, so the control order comes
            // from that type's own comparison.
            camControlList.Sort();
        }

        /// <summary>
        /// Process.Start on a folder path opens it in the shell. Any exception, such as a missing
        /// folder, shows the error box instead.
        /// </summary>
        private void ShowRecordingsFolder()
        {
            try
            {
                Process.Start(this.GeneralOptions.Other.RecordingsFolderPath);
            }
            catch (Exception )
            {
                MessageBox.Show(this, 
                                "Could not open recordings folder",
                                "Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Keeps at most one monitor window. An open one is shown and restored to normal size. A
        /// new one is subscribed to the shared session-count event and to FormClosed, and
        /// FormClosed undoes both.
        /// </summary>
        private void ShowSessionMonitor()
        {
            if (SessionMonitorForm != null)
            {
                this.SessionMonitorForm.Show();
                this.SessionMonitorForm.WindowState = FormWindowState.Normal;
                return;
            }

            this.SessionMonitorForm = new SocketMonitorWnd( );

            this.SessionMonitorForm.SessionTracker = WebSessions;

            this.SessionMonitorForm.FormClosed += new FormClosedEventHandler(SessionMonitorForm_FormClosed);

            WebSessions.OnSessionCountChanged += new WebSessionTracker.onSessionCountChangedHandler(SessionMonitorForm.SessionCountChanged);

            this.SessionMonitorForm.Show( );
        }

        void SessionMonitorForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            SocketMonitorWnd smw = (SocketMonitorWnd)sender;

            // Unsubscribes from the static tracker first. Otherwise the tracker would keep calling
            // the closed window.
            WebSessions.OnSessionCountChanged -= smw.SessionCountChanged;

            smw.FormClosed -= this.SessionMonitorForm_FormClosed;

            smw.Close();
        
            this.SessionMonitorForm = null;
        }

        /// <summary>
        /// Selects the panel's first camera and applies the layout that matches the Matrix View
        /// check mark.
        /// </summary>
        private void ShowFirstCamControl()
        {
            MultiViewPanel.SelectFirstCamera();
            MultiViewPanel.LayOut = ( matrixViewToolStripMenuItem.Checked == true ) ? LayOutMode.MultiImage : LayOutMode.SingleImage;
        }

        /// <summary>
        /// Fires for both the button being cleared and the one being set. Only a checked button
        /// with a CameraItem Tag acts, so slots without a camera are ignored.
        /// </summary>
        private void CamRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;

            if (rb.Checked)
            {
                if (rb.Tag == null)
                    return;

                Logger.Append(true, Logger.LogType.MAIN, "Button Select Camera: " + ( (CameraItem)rb.Tag).CameraNumber );

                MultiViewPanel.SelectedCamera = (CameraItem)rb.Tag;
            }
        }


        /// <summary>
        /// The combo box holds the same CameraItems that BuildMultiView adds to the panel, so the
        /// cast and selection line up.
        /// </summary>
        private void cbActiveCamera_SelectedIndexChanged(object sender, EventArgs e)
        {
            CameraItem citem = (CameraItem)cbActiveCamera.SelectedItem;

            MultiViewPanel.SelectedCamera = citem;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
           Close();
        }

        private void startStopServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (bWebServerRunning)
                this.StopWebServer();
            else
                this.StartWebServer();
        }

        private void stopServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StopWebServer();
        }

        /// <summary>
        /// Disabled for the toggle. UpdateMenuControls re-enables it, and is reached from
        /// StopWebServer and from an online start.
        /// </summary>
        private void toolStripButtonStartServer_Click(object sender, EventArgs e)
        {
            this.toolStripButtonStartServer.Enabled = false;

            if (bWebServerRunning)
                this.StopWebServer();
            else
                this.StartWebServer();
        }

        /// <summary>
        /// Both recorder controls are disabled while the toggle runs, then re-enabled.
        /// </summary>
        private void toolStripButtonRecorder_Click(object sender, EventArgs e)
        {
            this.toolStripButtonRecorder.Enabled = false;
            this.toolStripMenuItemStartStopRecorder.Enabled = false;

            StartStopRecorder();

            this.toolStripButtonRecorder.Enabled = true;
            this.toolStripMenuItemStartStopRecorder.Enabled = true;

        }

        /// <summary>
        /// Reads the API state result, licence and config values at the moment the box opens.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox AboutDlg = new AboutBox();

            AboutDlg.ApiStateRecord     = ApiState.GetResult();
            AboutDlg.licenseNumber      = LicenseNumber;
            AboutDlg.RegEmail           = BraraViaConfig.RegistrationEmail;
            AboutDlg.MaxCameras         = BraraViaConfig.MaxCams;
            AboutDlg.HttpPort           = GeneralOptions.Server.HttpPort;

            AboutDlg.ShowDialog(this);
        }

        /// <summary>
        /// Opens the property dialog of the first control in camControlList, so the list must not
        /// be empty.
        /// </summary>
        private void cameraToolStripMenuItem_Click(object sender, EventArgs e)
        {
            camControlList[0].ShowPropertyDlg();
        }

        /// <summary>
        /// After the options dialog is accepted, everything is unloaded and rebuilt from the files
        /// the dialog edited. The first camera is then selected again.
        /// </summary>
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OptionsDlg dlg = new OptionsDlg(this.ConfigFileName, this.OptionsFileName);

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                UnloadAllConfigurations();
                LoadAllConfigurations();
                ShowFirstCamControl();
            }
        }

        /// <summary>
        /// puts the Camera controls in a list according to their camera numbers
        /// </summary>
        private void BuildMultiView()
        {
            // Creates one CameraItem per control and shares it between the combo box, the radio
            // slot's Tag and the panel, so all three refer to the same object. DestroyMultiView
            // relies on this to remove each item from the combo box.
            this.MultiViewPanel.Show();

            foreach (WDMCamControlBase cc in camControlList)
            {
                if (cc != null)
                {
                    CameraItem ci = new CameraItem(cc);

                    cbActiveCamera.Items.Add(ci);

                    CamRadioButtonList[ci.CameraNumber - 1].Tag = ci;
                    CamRadioButtonList[ci.CameraNumber - 1].Enabled = true;

                    MultiViewPanel.Add(ci);
                }
            }

        }

        /// <summary>
        /// Pops items from the panel until it is empty. Each one is removed from the combo box and
        /// its slot is disabled and untagged, so CamRadioButton_CheckedChanged ignores it.
        /// </summary>
        private void DestroyMultiView()
        {
            while (MultiViewPanel.count > 0)
            {
                CameraItem ci = MultiViewPanel.RemoveLast();

                cbActiveCamera.Items.Remove(ci);

                CamRadioButtonList[ci.CameraNumber - 1].Enabled = false;
                CamRadioButtonList[ci.CameraNumber - 1].Tag = null;
            }

            cbActiveCamera.SelectedText = "";
            cbActiveCamera.SelectedItem = -1;
        }

        /// <summary>
        /// Handler for the panel's selection event. It selects the matching radio slot (number
        /// minus one) and the combo box entry, then refreshes the recorder controls for the new
        /// camera.
        /// </summary>
        private void SelectedCamChanged( object sender, CamNIdentityEventArgs e )
        {
            Logger.Append(true, Logger.LogType.MAIN, "Selected Cam: " + e.CamCtrl.CameraNumber);

            int iCamNumber = e.CamCtrl.CameraNumber;
            int iIndex = iCamNumber - 1;

            CamRadioButtonList[iIndex].Select();

            this.cbActiveCamera.SelectedItem = e.CamCtrl;

            SetRecorderButtonState();
            
        }

        /// <summary>
        /// Selects the clicked camera and switches a single-image view to the grid. In grid view
        /// only the selection changes.
        /// </summary>
        private void MultiViewPanel_SingleClickOnCamera(object sender, CamNIdentityEventArgs e)
        {
            MultiViewPanel.SelectedCamera = e.CamCtrl;

            if (MultiViewPanel.LayOut == LayOutMode.SingleImage)
                MultiViewPanel.LayOut = LayOutMode.MultiImage;
            
        }

        /// <summary>
        /// From any layout other than single image, a double click selects the clicked camera and
        /// shows it alone. In single view it does nothing.
        /// </summary>
        private void MultiViewPanel_DoubleClickOnCamera(object sender, CamNIdentityEventArgs e)
        {
            if (MultiViewPanel.LayOut != LayOutMode.SingleImage)
            {
                MultiViewPanel.SelectedCamera = e.CamCtrl;
                MultiViewPanel.LayOut = LayOutMode.SingleImage;

            }

        }

        /// <summary>
        /// Keeps the Matrix View check mark in step when the panel changes layout itself.
        /// </summary>
        private void MultiViewPanel_LayOutChangedEvent(object sender, EventArgs e)
        {
            matrixViewToolStripMenuItem.Checked = (MultiViewPanel.LayOut == LayOutMode.MultiImage);
        }


        /// <summary>
        /// Tag n from SetMatrixChoices maps to an (n+1)x(n+1) grid. For example, Tag 3 gives 4x4. A
        /// result of 0, meaning nothing checked, and any unknown value fall back to 2x2.
        /// </summary>
        private Size GetSelectedMatrixSize()
        {

            switch (GetCheckedMatrixView())
            {
                case 1:
                    return new Size(2, 2);

                case 2:
                    return new Size(3, 3);

                case 3:
                    return new Size(4, 4);

                case 4:
                    return new Size(5, 5);

                case 5:
                    return new Size(6, 6);

                case 6:
                    return new Size(7, 7);

                case 7:
                    return new Size(8, 8);

                default:
                    return new Size(2, 2);
            }
        }

        /// <summary>
        /// Returns the Tag of the first checked grid item, or 0 when none is checked. The unboxing
        /// cast needs an int Tag, which SetMatrixChoices sets before checking any item.
        /// </summary>
        private int GetCheckedMatrixView()
        {
            foreach (ToolStripMenuItem menu in matrixViewToolStripMenuItem.DropDownItems)
            {
                if (menu.Checked)
                {
                    return (int)(menu.Tag);
                }
            }

            return 0;
        }

        /// <summary>
        /// Tags the items 1..7 for 2x2..8x8 and checks the one saved in settings. A saved 0 also
        /// checks 2x2. A value outside 0..7 checks nothing, and GetSelectedMatrixSize then uses
        /// 2x2.
        /// </summary>
        private void SetMatrixChoices()
        {
            this.MenuItem2x2.Tag = 1;
            if ((Properties.Settings.Default.MatrixView == 1) || (Properties.Settings.Default.MatrixView == 0))
                this.MenuItem2x2.Checked = true;

            this.MenuItem3x3.Tag = 2;
            if (Properties.Settings.Default.MatrixView == 2)
                this.MenuItem3x3.Checked = true;

            this.MenuItem4x4.Tag = 3;
            if (Properties.Settings.Default.MatrixView == 3)
                this.MenuItem4x4.Checked = true;

            this.MenuItem5x5.Tag = 4;
            if (Properties.Settings.Default.MatrixView == 4)
                this.MenuItem5x5.Checked = true;

            this.MenuItem6x6.Tag = 5;
            if (Properties.Settings.Default.MatrixView == 5)
                this.MenuItem6x6.Checked = true;

            this.MenuItem7x7.Tag = 6;
            if (Properties.Settings.Default.MatrixView == 6)
                this.MenuItem7x7.Checked = true;

            this.MenuItem8x8.Tag = 7;
            if (Properties.Settings.Default.MatrixView == 7)
                this.MenuItem8x8.Checked = true;
        }

        /// <summary>
        /// The small option halves each tile, from 160x120 to 80x60, and the panel size follows the
        /// tile size.
        /// </summary>
        private void SetMatrixImageSize()
        {
            if( smallImagesToolStripMenuItem.Checked )
                MultiViewPanel.MatrixImageSize = new Size(80, 60) ;
            else
                MultiViewPanel.MatrixImageSize = new Size(160, 120);
        }

        /// <summary>
        /// Unchecks every grid item and then checks the clicked one, so exactly one is checked
        /// afterwards. It also ticks Matrix View, re-lays out the form for the new panel size and
        /// shows the matrix.
        /// </summary>
        private void MatrixSelectionClick(object sender, EventArgs e)
        {
            this.MenuItem2x2.Checked = false;
            this.MenuItem3x3.Checked = false;
            this.MenuItem4x4.Checked = false;
            this.MenuItem5x5.Checked = false;
            this.MenuItem6x6.Checked = false;
            this.MenuItem7x7.Checked = false;
            this.MenuItem8x8.Checked = false;

            if (sender == this.MenuItem2x2)
                this.MenuItem2x2.Checked = true;
            else
                if (sender == this.MenuItem3x3)
                    this.MenuItem3x3.Checked = true;
                else
                    if (sender == this.MenuItem4x4)
                        this.MenuItem4x4.Checked = true;
                    else
                        if (sender == this.MenuItem5x5)
                            this.MenuItem5x5.Checked = true;
                        else
                            if (sender == this.MenuItem6x6)
                                this.MenuItem6x6.Checked = true;
                            else
                                if (sender == this.MenuItem7x7)
                                    this.MenuItem7x7.Checked = true;
                                else
                                    if (sender == this.MenuItem8x8)
                                        this.MenuItem8x8.Checked = true;

            this.matrixViewToolStripMenuItem.Checked = true;

            this.SetOurFormLayout();
            this.MultiViewPanel.LayOut = LayOutMode.MultiImage;
        }

        /// <summary>
        /// Runs after CheckOnClick flips the item. It resizes the tiles, re-lays out the form and
        /// forces matrix view on.
        /// </summary>
        private void smallImagesToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            this.SetMatrixImageSize();
            this.SetOurFormLayout();
            this.matrixViewToolStripMenuItem.Checked = true;
            this.MultiViewPanel.LayOut = ( matrixViewToolStripMenuItem.Checked == true )? LayOutMode.MultiImage : LayOutMode.SingleImage;
        }

        /// <summary>
        /// These items do not have CheckOnClick set, so each handler flips its own check mark
        /// before re-laying out.
        /// </summary>
        private void eventListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            eventListToolStripMenuItem.Checked = !eventListToolStripMenuItem.Checked;
            SetOurFormLayout();
        }

        private void horizontalLayoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            horizontalLayoutToolStripMenuItem.Checked = !horizontalLayoutToolStripMenuItem.Checked;
            SetOurFormLayout();
        }

        private void matrixViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.matrixViewToolStripMenuItem.Checked = !this.matrixViewToolStripMenuItem.Checked;
            this.MultiViewPanel.LayOut = (matrixViewToolStripMenuItem.Checked == true) ? LayOutMode.MultiImage : LayOutMode.SingleImage;
        }

        private void showSelectButtonsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.showSelectButtonsToolStripMenuItem.Checked = !this.showSelectButtonsToolStripMenuItem.Checked;
            this.SetOurFormLayout();
        }

        /// <summary>
        /// Keeps the first panel exactly as large as the grid. The splitter goes at the panel's
        /// width in horizontal layout, or at its height in vertical layout.
        /// </summary>
        private void BraraViaMain_SizeChanged(object sender, EventArgs e)
        {
            Size PanelSize = MultiViewPanel.GetPanelSize(GetSelectedMatrixSize());

            if (this.horizontalLayoutToolStripMenuItem.Checked)
            {
                this.splitBraravia.SplitterDistance = PanelSize.Width;
            }
            else
            {
                this.splitBraravia.SplitterDistance = PanelSize.Height;
            }

        }

        /// <summary>
        /// Spaces the ten buttons over the group box. Horizontal layout stacks them from (9,16)
        /// downward in steps of (Height-15)/10; for example, a 239-pixel box gives 22-pixel steps.
        /// Vertical layout spreads them from (3,12) across in steps of (Width-10)/10. Each control
        /// in gpCam is cast to RadioButton, so the box must hold nothing else.
        /// </summary>
        private void AllignRadioButtons()
        {
            Point pnt;
            int y_interval;
            Point pntinv;
            int x_interval;

            if (this.horizontalLayoutToolStripMenuItem.Checked)
            {
                pnt = new Point(9, 16);
                y_interval = (gpCam.Height - 15) / 10;

                foreach (RadioButton c in gpCam.Controls)
                {
                    c.Location = pnt;
                    pnt.Y = pnt.Y + y_interval;
                }
            }
            else
            {
                pntinv = new Point(3, 12);
                x_interval = (gpCam.Width - 10) / 10;

                foreach (RadioButton c in gpCam.Controls)
                {
                    c.Location = pntinv;
                    pntinv.X = pntinv.X + x_interval;
                }
            }
        }

        /// <summary>
        /// Sizes the form to fit the grid panel exactly, plus the optional area for buttons and the
        /// event list. Horizontal layout puts that area to the right; vertical layout puts it
        /// below. The minimum size is dropped first so ClientSize can shrink. At the end it is
        /// raised to the new client size plus window borders, so the form cannot be made smaller
        /// than the grid.
        /// </summary>
        private void SetOurFormLayout()
        {
            bool bEventlist         = this.eventListToolStripMenuItem.Checked;
            bool bSelectbuttons     = this.showSelectButtonsToolStripMenuItem.Checked;

            if (bEventlist )
            {
                this.lbEventList.Show();
            }
            else
            {
                this.lbEventList.Hide();
            }

            if (bSelectbuttons )
            {
                this.gpCam.Show();
            }
            else
            {
                this.gpCam.Hide();
            }

            Size s = this.GetSelectedMatrixSize();

            if (this.horizontalLayoutToolStripMenuItem.Checked)
            {
              this.SuspendLayout();

              // A minimum size left over from a larger layout would stop ClientSize from
              // shrinking, so it is reset first.
              this.MinimumSize = new Size(10, 10);
              this.splitBraravia.Panel2Collapsed = false;

                Size objsize = this.MultiViewPanel.GetPanelSize(s);

                // The buttons column is 48 pixels wide and as tall as the grid.
                gpCam.Size = new Size(48, objsize.Height);

                // The vertical space taken by the menu, tool strip, status strip and LED panel,
                // added to the grid height.
                int menuheight = menuStrip1.Height + toolStrip1.Height + statusStrip1.Height + statusPanel.Height;
                int formheight = objsize.Height + menuheight;
                // For example, a 322-pixel-wide grid with a 3-pixel splitter, the event list and
                // 48-pixel buttons gives 322+3+280+48 = 653 client pixels of width.
                int formwidth = objsize.Width + this.splitBraravia.SplitterWidth;

                if (bEventlist)
                {
                    formwidth = formwidth + 280;
                }

                if (bSelectbuttons)
                {
                    formwidth = formwidth + gpCam.Width;
                }

                Size newsize = new Size(formwidth, formheight);
 
                this.ClientSize = newsize;

                this.MultiViewPanel.Location = new Point(0, 0);
                this.MultiViewPanel.Size = objsize;

                splitBraravia.SuspendLayout();

                this.splitBraravia.Orientation = Orientation.Vertical;
                // The first panel's minimum is the grid width, so the splitter cannot squeeze the
                // grid. The second panel only needs room for the buttons when they are shown.
                this.splitBraravia.Panel1MinSize = objsize.Width;
                this.splitBraravia.Panel2MinSize = (bSelectbuttons) ? gpCam.Width : 0;

                splitBraravia.ResumeLayout();

                this.ResumeLayout();

                // Set after layout resumes so the new minimum sizes already apply.
                this.splitBraravia.SplitterDistance = objsize.Width;


                this.gpCam.Location = new Point(0, 0);
                int ListStartcoord;
                if (bSelectbuttons)
                {
                    ListStartcoord = this.gpCam.Width + 3;
                    this.gpCam.Show();
                }
                else
                {
                    ListStartcoord = 0;
                    this.gpCam.Hide();
                }

                this.lbEventList.Location = new Point(ListStartcoord, 0);
                // The event list fills the rest of the second panel beside the buttons, less 2
                // pixels, at grid height.
                this.lbEventList.Size = new Size(this.splitBraravia.Panel2.Size.Width - ListStartcoord - 2, objsize.Height);

                // The second panel collapses only when both the buttons and the event list are
                // hidden.
                this.splitBraravia.Panel2Collapsed = (!bSelectbuttons && !bEventlist);

                // Do this last to set minimum size
                int formhOff = this.Size.Width - this.ClientSize.Width;
                int formvOff = this.Size.Height - this.ClientSize.Height;

                // The border offsets come from Size minus ClientSize, so the minimum matches the
                // client size just set.
                this.MinimumSize = new Size(newsize.Width + formhOff, newsize.Height + formvOff);
            }
            else
            {
              this.SuspendLayout();

              this.MinimumSize = new Size(10, 10);
              this.splitBraravia.Panel2Collapsed = false;
             
               Size objsize = this.MultiViewPanel.GetPanelSize(s);

                // In vertical layout the buttons form a 40-pixel strip as wide as the grid.
                gpCam.Size = new Size( objsize.Width, 40);

                // Same chrome sum as the horizontal branch, plus 2 pixels.
                int menuheight = menuStrip1.Height + toolStrip1.Height + statusStrip1.Height + statusPanel.Height+2;
                int formheight = objsize.Height + menuheight;
                
                if( bEventlist )
                {
                    formheight = formheight + 200;
                }

                if( bSelectbuttons )
                {
                    formheight = formheight + gpCam.Height;
                }

                Size newsize = new Size( objsize.Width, formheight);

                this.ClientSize = newsize;

                this.MultiViewPanel.Location = new Point(0, 0);
                this.MultiViewPanel.Size = objsize;

                splitBraravia.SuspendLayout();

                this.splitBraravia.Orientation = Orientation.Horizontal;
                this.splitBraravia.Panel1MinSize = objsize.Height;
                this.splitBraravia.Panel2MinSize = (bSelectbuttons) ? gpCam.Height : 0;

                splitBraravia.ResumeLayout();

                this.ResumeLayout();
                this.splitBraravia.SplitterDistance = objsize.Height;


                this.gpCam.Location = new Point(0, 0);
                
                int ListStartCoord;

                if ( bSelectbuttons  )
                {
                    ListStartCoord = this.gpCam.Size.Height + 2;
                    this.gpCam.Show();
                }
                else
                {
                    ListStartCoord = 0;
                    this.gpCam.Hide();
                }
       

                this.splitBraravia.Panel2Collapsed = (!bSelectbuttons && !bEventlist);

                this.lbEventList.Location = new Point(0, ListStartCoord);
                // The list fills the second panel's height below the buttons, at grid width.
                this.lbEventList.Size = new Size(objsize.Width, this.splitBraravia.Panel2.Size.Height - ListStartCoord);

                // Do this last to set minimum size
                int formhOff = this.Size.Width - this.ClientSize.Width;
                int formvOff = this.Size.Height - this.ClientSize.Height;

                this.MinimumSize = new Size(newsize.Width + formhOff, newsize.Height + formvOff);
            }

            // Runs last because gpCam's size has just changed and the button spacing depends on
            // it.
            AllignRadioButtons();
        }

        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.lbEventList.Items.Clear();
        }

       /// <summary>
       /// The Reload item is disabled while everything is torn down and rebuilt, so it cannot be
       /// triggered again mid-way.
       /// </summary>
       private void reloadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.reloadToolStripMenuItem.Enabled = false;

            UnloadAllConfigurations();
            
            LoadAllConfigurations();

           this.reloadToolStripMenuItem.Enabled = true;
       }


        /// <summary>
        /// Prefills the dialog with the current email, licence string and key. A successful
        /// RegProgressDlg saves the returned config and rebuilds the licence. On failure nothing is
        /// saved. Unlike OfferLicenseUpdate, it does not loop on the licence state.
        /// </summary>
        private void registrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RegistrationDlg regdlg = new RegistrationDlg(false);

            regdlg.EmailAddress = BraraViaConfig.RegistrationEmail;
            regdlg.LicenseNumber = LicenseNumber.ToString();
            regdlg.Key = BraraViaConfig.SnKey;

            if (regdlg.ShowDialog(this) == DialogResult.OK)
            {
                RegProgressDlg rpd = new RegProgressDlg(regdlg.LicenseNumber, regdlg.Key, regdlg.EmailAddress, false);
                rpd.Config = BraraViaConfig;

                if (rpd.ShowDialog(this) == DialogResult.OK)
                {
                    BraraViaConfig = rpd.Config;
                    BraraViaConfig.Save();
                    BuildLicense();
                }
                else
                {
                    MessageBox.Show(this, 
                                    "Registation update failed, changes not saved");
                }
            }
        }
        #endregion

        #region RecordManagement

        /// <summary>
        /// Starts the recorders configured to automatically record
        /// </summary>
        private void StartRecordersOnCams()
        {
            // Starts recording only on cameras whose settings have EnableRecording set. Null
            // entries are skipped.
            foreach (WDMCamControlBase cam in camControlList)
            {
                if (cam != null )
                {
                    if (cam.CamConfigRecord.EnableRecording)
                    {
                        this.StartRecorder(cam);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the selected camera's Recording flag in the button image and both texts. With no
        /// selection, both recorder controls are disabled. It is called after every selection
        /// change and recorder toggle.
        /// </summary>
        private void SetRecorderButtonState()
        { 
            if (MultiViewPanel.SelectedCamera == null)
            {
                this.toolStripButtonRecorder.Enabled = false;
                this.toolStripMenuItemStartStopRecorder.Enabled = false;
                return;
            }

            if (MultiViewPanel.SelectedCamera.CameraControl.Recording)
            {
                this.toolStripButtonRecorder.Image = global::BraraVia.Properties.Resources.NetSnapRecorderOn;
                this.toolStripButtonRecorder.Text = "Stop Recording";
                this.toolStripMenuItemStartStopRecorder.Text = "Stop Recorder";
            }
            else
            {
                this.toolStripButtonRecorder.Image = global::BraraVia.Properties.Resources.NetsnapRecorderOff;
                this.toolStripButtonRecorder.Text = "Start Recording";
                this.toolStripMenuItemStartStopRecorder.Text = "Start Recorder";
            }

        }

        /// <summary>
        /// Starting any camera also starts the shared RecordingsManager if it is not already
        /// running.
        /// </summary>
        private void StartRecorder(WDMCamControlBase cam)
        {
            if (cam == null)
                return;

            cam.StartRecording();

            SetRecorderButtonState();

            this.StartRecordManager();
        }

        /// <summary>
        /// Stops only this camera. The RecordingsManager keeps running even when no camera is
        /// recording.
        /// </summary>
        private void StopRecorder(WDMCamControlBase cam)
        {
            if (cam == null)
                return;

            cam.StopRecording();

            SetRecorderButtonState();
        }

        /// <summary>
        /// Toggles recording on the panel's selected camera and does nothing when none is selected.
        /// </summary>
        private void StartStopRecorder()
        {
            if (MultiViewPanel.SelectedCamera == null)
            {
                return;
            }

            WDMCamControlBase ctrl = MultiViewPanel.SelectedCamera.CameraControl;

            if (ctrl.Recording)
            {
                StopRecorder(ctrl);
            }
            else
            {
                StartRecorder(ctrl);
            }


        }
        #endregion

        #region Help

        /// <summary>
        /// Any exception from ShowHelp is reported as a missing help file.
        /// </summary>
        private void helpToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            HelpNavigator hmode = HelpNavigator.TableOfContents;

            try
            {
                 Help.ShowHelp(this, "help/BraraVia.chm", hmode);
            }
            catch ( Exception )
            {
                 MessageBox.Show("Could not find help file",
                                 "No Help File",
                                  MessageBoxButtons.OK,
                                  MessageBoxIcon.Warning);
            }
        }

        #endregion

        private void updatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Updates not available from test version of BraraVia",
                "No Updates",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            return;
        }

        /// <summary>
        /// Confirms only when OfferLicenseUpdate returns true, which means the loop ended because
        /// CheckLicenseState became false, not because the user cancelled.
        /// </summary>
        private void refreshLicenseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (OfferLicenseUpdate())
            {
                MessageBox.Show("License Downloaded",
                "Confirmation",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            }

        }

        private void recordingsFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowRecordingsFolder();
        }

        private void toolStripRecordings_Click(object sender, EventArgs e)
        {
            ShowRecordingsFolder();
        }

        private void MenuItemSessionMonitor_Click(object sender, EventArgs e)
        {
            ShowSessionMonitor();
        }

        #region Designer

        /// <summary>
        /// Holds designer components such as the context menu and the timer, which are disposed
        /// with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls. Menu, 50-pixel tool strip, LED status panel, split container and
        /// status strip are stacked by docking. The menu strip and the server and recorder buttons
        /// start disabled until loading enables them. The view menu check states come from
        /// application settings and are assigned before their handlers are attached.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BraraViaMain));
            this.lbEventList = new System.Windows.Forms.ListBox();
            this.lbInfoContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.serverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemStartStopRecorder = new System.Windows.Forms.ToolStripMenuItem();
            this.reloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eventListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.horizontalLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.matrixViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem2x2 = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem3x3 = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem4x4 = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem5x5 = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem6x6 = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem7x7 = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem8x8 = new System.Windows.Forms.ToolStripMenuItem();
            this.smallImagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showSelectButtonsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemSessionMonitor = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemRecordingsFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.registrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshLicenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonStartServer = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRecorder = new System.Windows.Forms.ToolStripButton();
            this.toolStripRecordings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cbActiveCamera = new System.Windows.Forms.ToolStripComboBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusStripStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusStripConnectionsLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusStripConnections = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusStripStreamCountLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusStripStreamCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusStripServedLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusStripServed = new System.Windows.Forms.ToolStripStatusLabel();
            this.lbhttp = new System.Windows.Forms.Label();
            this.lbANN = new System.Windows.Forms.Label();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.radioButton7 = new System.Windows.Forms.RadioButton();
            this.radioButton8 = new System.Windows.Forms.RadioButton();
            this.radioButton9 = new System.Windows.Forms.RadioButton();
            this.gpCam = new System.Windows.Forms.GroupBox();
            this.radioButton10 = new System.Windows.Forms.RadioButton();
            this.splitBraravia = new System.Windows.Forms.SplitContainer();
            this.lbInitializing = new System.Windows.Forms.Label();
            this.MultiViewPanel = new ViewPointPanel();
            this.statusPanel = new System.Windows.Forms.Panel();
            this.ledRecord = new Braravia.Controls.Led();
            this.lbRec = new System.Windows.Forms.Label();
            this.ledWebServer = new Braravia.Controls.Led();
            this.ledAnnouncer = new Braravia.Controls.Led();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.timerControlUpdates = new System.Windows.Forms.Timer(this.components);
            this.lbInfoContextMenu.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.gpCam.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitBraravia)).BeginInit();
            this.splitBraravia.Panel1.SuspendLayout();
            this.splitBraravia.Panel2.SuspendLayout();
            this.splitBraravia.SuspendLayout();
            this.statusPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbEventList
            // 
            this.lbEventList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbEventList.ContextMenuStrip = this.lbInfoContextMenu;
            this.lbEventList.FormattingEnabled = true;
            this.lbEventList.HorizontalScrollbar = true;
            this.lbEventList.Location = new System.Drawing.Point(55, 0);
            this.lbEventList.Name = "lbEventList";
            this.lbEventList.Size = new System.Drawing.Size(275, 238);
            this.lbEventList.TabIndex = 0;
            // 
            // lbInfoContextMenu
            // 
            this.lbInfoContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearToolStripMenuItem});
            this.lbInfoContextMenu.Name = "lbInfoContextMenu";
            this.lbInfoContextMenu.Size = new System.Drawing.Size(100, 26);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(99, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Enabled = false;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serverToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(664, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // serverToolStripMenuItem
            // 
            this.serverToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startServerToolStripMenuItem,
            this.toolStripMenuItemStartStopRecorder,
            this.reloadToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.serverToolStripMenuItem.Name = "serverToolStripMenuItem";
            this.serverToolStripMenuItem.Size = new System.Drawing.Size(51, 20);
            this.serverToolStripMenuItem.Text = "Server";
            // 
            // startServerToolStripMenuItem
            // 
            this.startServerToolStripMenuItem.Name = "startServerToolStripMenuItem";
            this.startServerToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.startServerToolStripMenuItem.Text = "Start Server";
            this.startServerToolStripMenuItem.Click += new System.EventHandler(this.startStopServerToolStripMenuItem_Click);
            // 
            // toolStripMenuItemStartStopRecorder
            // 
            this.toolStripMenuItemStartStopRecorder.Name = "toolStripMenuItemStartStopRecorder";
            this.toolStripMenuItemStartStopRecorder.Size = new System.Drawing.Size(145, 22);
            this.toolStripMenuItemStartStopRecorder.Text = "Start Recorder";
            this.toolStripMenuItemStartStopRecorder.Click += new System.EventHandler(this.toolStripButtonRecorder_Click);
            // 
            // reloadToolStripMenuItem
            // 
            this.reloadToolStripMenuItem.Name = "reloadToolStripMenuItem";
            this.reloadToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.reloadToolStripMenuItem.Text = "Reload";
            this.reloadToolStripMenuItem.Click += new System.EventHandler(this.reloadToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(142, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.eventListToolStripMenuItem,
            this.horizontalLayoutToolStripMenuItem,
            this.matrixViewToolStripMenuItem,
            this.smallImagesToolStripMenuItem,
            this.showSelectButtonsToolStripMenuItem,
            this.toolStripSeparator3,
            this.MenuItemSessionMonitor,
            this.MenuItemRecordingsFolder});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // eventListToolStripMenuItem
            // 
            this.eventListToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.eventListToolStripMenuItem.Checked = global::BraraVia.Properties.Settings.Default.ShowEventList;
            this.eventListToolStripMenuItem.Name = "eventListToolStripMenuItem";
            this.eventListToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.eventListToolStripMenuItem.Text = "Event List";
            this.eventListToolStripMenuItem.ToolTipText = "Show/Hide Event List";
            this.eventListToolStripMenuItem.Click += new System.EventHandler(this.eventListToolStripMenuItem_Click);
            // 
            // horizontalLayoutToolStripMenuItem
            // 
            this.horizontalLayoutToolStripMenuItem.Checked = global::BraraVia.Properties.Settings.Default.UseHorizontalLayout;
            this.horizontalLayoutToolStripMenuItem.Name = "horizontalLayoutToolStripMenuItem";
            this.horizontalLayoutToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.horizontalLayoutToolStripMenuItem.Text = "Horizontal Layout";
            this.horizontalLayoutToolStripMenuItem.ToolTipText = "Vertical / Horizontal layout";
            this.horizontalLayoutToolStripMenuItem.Click += new System.EventHandler(this.horizontalLayoutToolStripMenuItem_Click);
            // 
            // matrixViewToolStripMenuItem
            // 
            this.matrixViewToolStripMenuItem.Checked = global::BraraVia.Properties.Settings.Default.ShowMatrix;
            this.matrixViewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItem2x2,
            this.MenuItem3x3,
            this.MenuItem4x4,
            this.MenuItem5x5,
            this.MenuItem6x6,
            this.MenuItem7x7,
            this.MenuItem8x8});
            this.matrixViewToolStripMenuItem.Name = "matrixViewToolStripMenuItem";
            this.matrixViewToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.matrixViewToolStripMenuItem.Text = "Matrix View";
            this.matrixViewToolStripMenuItem.ToolTipText = "View single image or a matrix of cameras";
            this.matrixViewToolStripMenuItem.Click += new System.EventHandler(this.matrixViewToolStripMenuItem_Click);
            // 
            // MenuItem2x2
            // 
            this.MenuItem2x2.Name = "MenuItem2x2";
            this.MenuItem2x2.Size = new System.Drawing.Size(98, 22);
            this.MenuItem2x2.Text = "2 x 2";
            this.MenuItem2x2.Click += new System.EventHandler(this.MatrixSelectionClick);
            // 
            // MenuItem3x3
            // 
            this.MenuItem3x3.Name = "MenuItem3x3";
            this.MenuItem3x3.Size = new System.Drawing.Size(98, 22);
            this.MenuItem3x3.Text = "3 x 3";
            this.MenuItem3x3.Click += new System.EventHandler(this.MatrixSelectionClick);
            // 
            // MenuItem4x4
            // 
            this.MenuItem4x4.Name = "MenuItem4x4";
            this.MenuItem4x4.Size = new System.Drawing.Size(98, 22);
            this.MenuItem4x4.Text = "4 x 4";
            this.MenuItem4x4.Click += new System.EventHandler(this.MatrixSelectionClick);
            // 
            // MenuItem5x5
            // 
            this.MenuItem5x5.Name = "MenuItem5x5";
            this.MenuItem5x5.Size = new System.Drawing.Size(98, 22);
            this.MenuItem5x5.Text = "5 x 5";
            this.MenuItem5x5.Click += new System.EventHandler(this.MatrixSelectionClick);
            // 
            // MenuItem6x6
            // 
            this.MenuItem6x6.Name = "MenuItem6x6";
            this.MenuItem6x6.Size = new System.Drawing.Size(98, 22);
            this.MenuItem6x6.Text = "6 x 6";
            this.MenuItem6x6.Click += new System.EventHandler(this.MatrixSelectionClick);
            // 
            // MenuItem7x7
            // 
            this.MenuItem7x7.Name = "MenuItem7x7";
            this.MenuItem7x7.Size = new System.Drawing.Size(98, 22);
            this.MenuItem7x7.Text = "7 x 7";
            this.MenuItem7x7.Click += new System.EventHandler(this.MatrixSelectionClick);
            // 
            // MenuItem8x8
            // 
            this.MenuItem8x8.Name = "MenuItem8x8";
            this.MenuItem8x8.Size = new System.Drawing.Size(98, 22);
            this.MenuItem8x8.Text = "8 x 8";
            this.MenuItem8x8.Click += new System.EventHandler(this.MatrixSelectionClick);
            // 
            // smallImagesToolStripMenuItem
            // 
            this.smallImagesToolStripMenuItem.Checked = global::BraraVia.Properties.Settings.Default.SmallImages;
            this.smallImagesToolStripMenuItem.CheckOnClick = true;
            this.smallImagesToolStripMenuItem.Name = "smallImagesToolStripMenuItem";
            this.smallImagesToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.smallImagesToolStripMenuItem.Text = "Small Images";
            this.smallImagesToolStripMenuItem.CheckedChanged += new System.EventHandler(this.smallImagesToolStripMenuItem_CheckedChanged);
            // 
            // showSelectButtonsToolStripMenuItem
            // 
            this.showSelectButtonsToolStripMenuItem.Checked = global::BraraVia.Properties.Settings.Default.ShowButtons;
            this.showSelectButtonsToolStripMenuItem.Name = "showSelectButtonsToolStripMenuItem";
            this.showSelectButtonsToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.showSelectButtonsToolStripMenuItem.Text = "Select Buttons";
            this.showSelectButtonsToolStripMenuItem.ToolTipText = "Show / Hide camera select buttons";
            this.showSelectButtonsToolStripMenuItem.Click += new System.EventHandler(this.showSelectButtonsToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(157, 6);
            // 
            // MenuItemSessionMonitor
            // 
            this.MenuItemSessionMonitor.Name = "MenuItemSessionMonitor";
            this.MenuItemSessionMonitor.Size = new System.Drawing.Size(160, 22);
            this.MenuItemSessionMonitor.Text = "Session Monitor";
            this.MenuItemSessionMonitor.Click += new System.EventHandler(this.MenuItemSessionMonitor_Click);
            // 
            // MenuItemRecordingsFolder
            // 
            this.MenuItemRecordingsFolder.Name = "MenuItemRecordingsFolder";
            this.MenuItemRecordingsFolder.Size = new System.Drawing.Size(160, 22);
            this.MenuItemRecordingsFolder.Text = "Recordings Folder";
            this.MenuItemRecordingsFolder.Click += new System.EventHandler(this.recordingsFolderToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.optionsToolStripMenuItem.Text = "Options";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.registrationToolStripMenuItem,
            this.refreshLicenseToolStripMenuItem,
            this.helpToolStripMenuItem1});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.ToolTipText = "Displays info about your version of BraraVia.";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // registrationToolStripMenuItem
            // 
            this.registrationToolStripMenuItem.Name = "registrationToolStripMenuItem";
            this.registrationToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.registrationToolStripMenuItem.Text = "&Registration";
            this.registrationToolStripMenuItem.ToolTipText = "Check your registration information.";
            this.registrationToolStripMenuItem.Click += new System.EventHandler(this.registrationToolStripMenuItem_Click);
            // 
            // refreshLicenseToolStripMenuItem
            // 
            this.refreshLicenseToolStripMenuItem.Name = "refreshLicenseToolStripMenuItem";
            this.refreshLicenseToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.refreshLicenseToolStripMenuItem.Text = "Refresh &License";
            this.refreshLicenseToolStripMenuItem.ToolTipText = "Download updates to license.";
            this.refreshLicenseToolStripMenuItem.Click += new System.EventHandler(this.refreshLicenseToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.helpToolStripMenuItem1.Text = "&Help";
            this.helpToolStripMenuItem1.ToolTipText = "Open Help";
            this.helpToolStripMenuItem1.Click += new System.EventHandler(this.helpToolStripMenuItem1_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonStartServer,
            this.toolStripButtonRecorder,
            this.toolStripRecordings,
            this.toolStripSeparator2,
            this.cbActiveCamera});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(664, 50);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonStartServer
            // 
            this.toolStripButtonStartServer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonStartServer.Enabled = false;
            this.toolStripButtonStartServer.Image = global::BraraVia.Properties.Resources.StopServer;
            this.toolStripButtonStartServer.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonStartServer.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonStartServer.Name = "toolStripButtonStartServer";
            this.toolStripButtonStartServer.Size = new System.Drawing.Size(36, 47);
            this.toolStripButtonStartServer.Text = "Start BraraVia Server";
            this.toolStripButtonStartServer.Click += new System.EventHandler(this.toolStripButtonStartServer_Click);
            // 
            // toolStripButtonRecorder
            // 
            this.toolStripButtonRecorder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRecorder.Enabled = false;
            this.toolStripButtonRecorder.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonRecorder.Image")));
            this.toolStripButtonRecorder.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonRecorder.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRecorder.Name = "toolStripButtonRecorder";
            this.toolStripButtonRecorder.Size = new System.Drawing.Size(36, 47);
            this.toolStripButtonRecorder.Text = "Start Recorder";
            this.toolStripButtonRecorder.Click += new System.EventHandler(this.toolStripButtonRecorder_Click);
            // 
            // toolStripRecordings
            // 
            this.toolStripRecordings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripRecordings.Image = ((System.Drawing.Image)(resources.GetObject("toolStripRecordings.Image")));
            this.toolStripRecordings.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripRecordings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripRecordings.Name = "toolStripRecordings";
            this.toolStripRecordings.Size = new System.Drawing.Size(36, 47);
            this.toolStripRecordings.Text = "Open recordings folder";
            this.toolStripRecordings.Click += new System.EventHandler(this.toolStripRecordings_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 50);
            // 
            // cbActiveCamera
            // 
            this.cbActiveCamera.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.cbActiveCamera.Name = "cbActiveCamera";
            this.cbActiveCamera.Size = new System.Drawing.Size(190, 50);
            this.cbActiveCamera.SelectedIndexChanged += new System.EventHandler(this.cbActiveCamera_SelectedIndexChanged);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusStripStatus,
            this.StatusStripConnectionsLabel,
            this.StatusStripConnections,
            this.StatusStripStreamCountLabel,
            this.StatusStripStreamCount,
            this.StatusStripServedLabel,
            this.StatusStripServed});
            this.statusStrip1.Location = new System.Drawing.Point(0, 342);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(664, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // StatusStripStatus
            // 
            this.StatusStripStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StatusStripStatus.Name = "StatusStripStatus";
            this.StatusStripStatus.Padding = new System.Windows.Forms.Padding(0, 0, 200, 0);
            this.StatusStripStatus.Size = new System.Drawing.Size(445, 17);
            this.StatusStripStatus.Spring = true;
            this.StatusStripStatus.Text = "F1 for Help";
            this.StatusStripStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StatusStripConnectionsLabel
            // 
            this.StatusStripConnectionsLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StatusStripConnectionsLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.StatusStripConnectionsLabel.Name = "StatusStripConnectionsLabel";
            this.StatusStripConnectionsLabel.Size = new System.Drawing.Size(70, 17);
            this.StatusStripConnectionsLabel.Text = "Connections:";
            // 
            // StatusStripConnections
            // 
            this.StatusStripConnections.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StatusStripConnections.Name = "StatusStripConnections";
            this.StatusStripConnections.Size = new System.Drawing.Size(13, 17);
            this.StatusStripConnections.Text = "0";
            // 
            // StatusStripStreamCountLabel
            // 
            this.StatusStripStreamCountLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StatusStripStreamCountLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.StatusStripStreamCountLabel.Name = "StatusStripStreamCountLabel";
            this.StatusStripStreamCountLabel.Size = new System.Drawing.Size(50, 17);
            this.StatusStripStreamCountLabel.Text = "Streams:";
            this.StatusStripStreamCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.StatusStripStreamCountLabel.ToolTipText = "# of active streams";
            // 
            // StatusStripStreamCount
            // 
            this.StatusStripStreamCount.AutoToolTip = true;
            this.StatusStripStreamCount.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StatusStripStreamCount.Name = "StatusStripStreamCount";
            this.StatusStripStreamCount.Size = new System.Drawing.Size(13, 17);
            this.StatusStripStreamCount.Text = "0";
            this.StatusStripStreamCount.ToolTipText = "# of active streams";
            // 
            // StatusStripServedLabel
            // 
            this.StatusStripServedLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StatusStripServedLabel.Name = "StatusStripServedLabel";
            this.StatusStripServedLabel.Size = new System.Drawing.Size(45, 17);
            this.StatusStripServedLabel.Text = "Served:";
            this.StatusStripServedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StatusStripServed
            // 
            this.StatusStripServed.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.StatusStripServed.Name = "StatusStripServed";
            this.StatusStripServed.Size = new System.Drawing.Size(13, 17);
            this.StatusStripServed.Text = "0";
            // 
            // lbhttp
            // 
            this.lbhttp.AutoSize = true;
            this.lbhttp.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbhttp.Location = new System.Drawing.Point(5, 2);
            this.lbhttp.Name = "lbhttp";
            this.lbhttp.Size = new System.Drawing.Size(31, 13);
            this.lbhttp.TabIndex = 6;
            this.lbhttp.Text = "HTTP";
            // 
            // lbANN
            // 
            this.lbANN.AutoSize = true;
            this.lbANN.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbANN.Location = new System.Drawing.Point(93, 2);
            this.lbANN.Name = "lbANN";
            this.lbANN.Size = new System.Drawing.Size(28, 13);
            this.lbANN.TabIndex = 8;
            this.lbANN.Text = "ANN";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(9, 16);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(31, 17);
            this.radioButton1.TabIndex = 9;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "1";
            this.radioButton1.UseMnemonic = false;
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.CamRadioButton_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(9, 37);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(31, 17);
            this.radioButton2.TabIndex = 10;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "2";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.CamRadioButton_CheckedChanged);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(9, 58);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(31, 17);
            this.radioButton3.TabIndex = 11;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "3";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.CheckedChanged += new System.EventHandler(this.CamRadioButton_CheckedChanged);
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(9, 79);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(31, 17);
            this.radioButton4.TabIndex = 12;
            this.radioButton4.TabStop = true;
            this.radioButton4.Text = "4";
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton4.CheckedChanged += new System.EventHandler(this.CamRadioButton_CheckedChanged);
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.Location = new System.Drawing.Point(9, 100);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(31, 17);
            this.radioButton5.TabIndex = 13;
            this.radioButton5.TabStop = true;
            this.radioButton5.Text = "5";
            this.radioButton5.UseVisualStyleBackColor = true;
            this.radioButton5.CheckedChanged += new System.EventHandler(this.CamRadioButton_CheckedChanged);
            // 
            // radioButton6
            // 
            this.radioButton6.AutoSize = true;
            this.radioButton6.Location = new System.Drawing.Point(9, 121);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(31, 17);
            this.radioButton6.TabIndex = 14;
            this.radioButton6.TabStop = true;
            this.radioButton6.Text = "6";
            this.radioButton6.UseVisualStyleBackColor = true;
            this.radioButton6.CheckedChanged += new System.EventHandler(this.CamRadioButton_CheckedChanged);
            // 
            // radioButton7
            // 
            this.radioButton7.AutoSize = true;
            this.radioButton7.Location = new System.Drawing.Point(9, 142);
            this.radioButton7.Name = "radioButton7";
            this.radioButton7.Size = new System.Drawing.Size(31, 17);
            this.radioButton7.TabIndex = 15;
            this.radioButton7.TabStop = true;
            this.radioButton7.Text = "7";
            this.radioButton7.UseVisualStyleBackColor = true;
            this.radioButton7.CheckedChanged += new System.EventHandler(this.CamRadioButton_CheckedChanged);
            // 
            // radioButton8
            // 
            this.radioButton8.AutoSize = true;
            this.radioButton8.Location = new System.Drawing.Point(9, 163);
            this.radioButton8.Name = "radioButton8";
            this.radioButton8.Size = new System.Drawing.Size(31, 17);
            this.radioButton8.TabIndex = 16;
            this.radioButton8.TabStop = true;
            this.radioButton8.Text = "8";
            this.radioButton8.UseVisualStyleBackColor = true;
            this.radioButton8.CheckedChanged += new System.EventHandler(this.CamRadioButton_CheckedChanged);
            // 
            // radioButton9
            // 
            this.radioButton9.AutoSize = true;
            this.radioButton9.Location = new System.Drawing.Point(9, 184);
            this.radioButton9.Name = "radioButton9";
            this.radioButton9.Size = new System.Drawing.Size(31, 17);
            this.radioButton9.TabIndex = 17;
            this.radioButton9.TabStop = true;
            this.radioButton9.Text = "9";
            this.radioButton9.UseVisualStyleBackColor = true;
            this.radioButton9.CheckedChanged += new System.EventHandler(this.CamRadioButton_CheckedChanged);
            // 
            // gpCam
            // 
            this.gpCam.Controls.Add(this.radioButton1);
            this.gpCam.Controls.Add(this.radioButton2);
            this.gpCam.Controls.Add(this.radioButton3);
            this.gpCam.Controls.Add(this.radioButton4);
            this.gpCam.Controls.Add(this.radioButton5);
            this.gpCam.Controls.Add(this.radioButton6);
            this.gpCam.Controls.Add(this.radioButton7);
            this.gpCam.Controls.Add(this.radioButton8);
            this.gpCam.Controls.Add(this.radioButton9);
            this.gpCam.Controls.Add(this.radioButton10);
            this.gpCam.Location = new System.Drawing.Point(3, 0);
            this.gpCam.Name = "gpCam";
            this.gpCam.Size = new System.Drawing.Size(48, 239);
            this.gpCam.TabIndex = 18;
            this.gpCam.TabStop = false;
            this.gpCam.Text = "Cam";
            // 
            // radioButton10
            // 
            this.radioButton10.AutoSize = true;
            this.radioButton10.Location = new System.Drawing.Point(9, 205);
            this.radioButton10.Name = "radioButton10";
            this.radioButton10.Size = new System.Drawing.Size(37, 17);
            this.radioButton10.TabIndex = 18;
            this.radioButton10.TabStop = true;
            this.radioButton10.Text = "10";
            this.radioButton10.UseVisualStyleBackColor = true;
            this.radioButton10.CheckedChanged += new System.EventHandler(this.CamRadioButton_CheckedChanged);
            // 
            // splitBraravia
            // 
            this.splitBraravia.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitBraravia.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitBraravia.Location = new System.Drawing.Point(0, 94);
            this.splitBraravia.Name = "splitBraravia";
            // 
            // splitBraravia.Panel1
            // 
            this.splitBraravia.Panel1.Controls.Add(this.lbInitializing);
            this.splitBraravia.Panel1.Controls.Add(this.MultiViewPanel);
            this.splitBraravia.Panel1MinSize = 352;
            // 
            // splitBraravia.Panel2
            // 
            this.splitBraravia.Panel2.Controls.Add(this.gpCam);
            this.splitBraravia.Panel2.Controls.Add(this.lbEventList);
            this.splitBraravia.Size = new System.Drawing.Size(664, 248);
            this.splitBraravia.SplitterDistance = 377;
            this.splitBraravia.SplitterWidth = 3;
            this.splitBraravia.TabIndex = 19;
            // 
            // lbInitializing
            // 
            this.lbInitializing.AutoSize = true;
            this.lbInitializing.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbInitializing.Location = new System.Drawing.Point(92, 99);
            this.lbInitializing.Name = "lbInitializing";
            this.lbInitializing.Size = new System.Drawing.Size(152, 29);
            this.lbInitializing.TabIndex = 0;
            this.lbInitializing.Text = "Initializing...";
            // 
            // MultiViewPanel
            // 
            this.MultiViewPanel.BackColor = System.Drawing.SystemColors.Control;
            this.MultiViewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MultiViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MultiViewPanel.LayOut = LayOutMode.SingleImage;
            this.MultiViewPanel.Location = new System.Drawing.Point(0, 0);
            this.MultiViewPanel.MatrixImageSize = new System.Drawing.Size(160, 120);
            this.MultiViewPanel.Name = "MultiViewPanel";
            this.MultiViewPanel.SelectedCamera = null;
            this.MultiViewPanel.Size = new System.Drawing.Size(377, 248);
            this.MultiViewPanel.TabIndex = 1;
            this.MultiViewPanel.SelectedCameraChangedEvent += new System.EventHandler<CamNIdentityEventArgs>(this.SelectedCamChanged);
            this.MultiViewPanel.SingleClickOnCamera += new System.EventHandler<CamNIdentityEventArgs>(this.MultiViewPanel_SingleClickOnCamera);
            this.MultiViewPanel.DoubleClickOnCamera += new System.EventHandler<CamNIdentityEventArgs>(this.MultiViewPanel_DoubleClickOnCamera);
            this.MultiViewPanel.LayOutChangedEvent += new System.EventHandler<System.EventArgs>(this.MultiViewPanel_LayOutChangedEvent);
            // 
            // statusPanel
            // 
            this.statusPanel.Controls.Add(this.ledRecord);
            this.statusPanel.Controls.Add(this.lbRec);
            this.statusPanel.Controls.Add(this.ledWebServer);
            this.statusPanel.Controls.Add(this.lbhttp);
            this.statusPanel.Controls.Add(this.ledAnnouncer);
            this.statusPanel.Controls.Add(this.lbANN);
            this.statusPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.statusPanel.Location = new System.Drawing.Point(0, 74);
            this.statusPanel.Name = "statusPanel";
            this.statusPanel.Size = new System.Drawing.Size(664, 20);
            this.statusPanel.TabIndex = 20;
            // 
            // ledRecord
            // 
            this.ledRecord.BackColor = System.Drawing.Color.Transparent;
            this.ledRecord.blink = false;
            this.ledRecord.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ledRecord.color = System.Drawing.Color.Green;
            this.ledRecord.Location = new System.Drawing.Point(215, 7);
            this.ledRecord.Name = "ledRecord";
            this.ledRecord.on = false;
            this.ledRecord.rate = 1;
            this.ledRecord.Size = new System.Drawing.Size(27, 5);
            this.ledRecord.TabIndex = 10;
            // 
            // lbRec
            // 
            this.lbRec.AutoSize = true;
            this.lbRec.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.lbRec.Location = new System.Drawing.Point(181, 2);
            this.lbRec.Name = "lbRec";
            this.lbRec.Size = new System.Drawing.Size(28, 13);
            this.lbRec.TabIndex = 9;
            this.lbRec.Text = "REC";
            // 
            // ledWebServer
            // 
            this.ledWebServer.BackColor = System.Drawing.Color.Transparent;
            this.ledWebServer.blink = false;
            this.ledWebServer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ledWebServer.color = System.Drawing.Color.Green;
            this.ledWebServer.Location = new System.Drawing.Point(40, 7);
            this.ledWebServer.Name = "ledWebServer";
            this.ledWebServer.on = false;
            this.ledWebServer.rate = 1;
            this.ledWebServer.Size = new System.Drawing.Size(27, 5);
            this.ledWebServer.TabIndex = 5;
            // 
            // ledAnnouncer
            // 
            this.ledAnnouncer.BackColor = System.Drawing.Color.Transparent;
            this.ledAnnouncer.blink = false;
            this.ledAnnouncer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ledAnnouncer.color = System.Drawing.Color.Green;
            this.ledAnnouncer.Location = new System.Drawing.Point(125, 7);
            this.ledAnnouncer.Name = "ledAnnouncer";
            this.ledAnnouncer.on = false;
            this.ledAnnouncer.rate = 1;
            this.ledAnnouncer.Size = new System.Drawing.Size(27, 5);
            this.ledAnnouncer.TabIndex = 7;
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = "Help\\BraraVia.chm";
            // 
            // timerControlUpdates
            // 
            this.timerControlUpdates.Tick += new System.EventHandler(this.timerControlUpdates_Tick);
            // 
            // BraraViaMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(664, 364);
            this.Controls.Add(this.splitBraravia);
            this.Controls.Add(this.statusPanel);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.HelpButton = true;
            this.helpProvider1.SetHelpKeyword(this, "Welcome.htm");
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.helpProvider1.SetHelpString(this, "");
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "BraraViaMain";
            this.helpProvider1.SetShowHelp(this, true);
            this.Text = "BraraVia";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BraraVia_FormClosing);
            this.Shown += new System.EventHandler(this.BraraVia_Shown);
            this.SizeChanged += new System.EventHandler(this.BraraViaMain_SizeChanged);
            this.lbInfoContextMenu.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.gpCam.ResumeLayout(false);
            this.gpCam.PerformLayout();
            this.splitBraravia.Panel1.ResumeLayout(false);
            this.splitBraravia.Panel1.PerformLayout();
            this.splitBraravia.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitBraravia)).EndInit();
            this.splitBraravia.ResumeLayout(false);
            this.statusPanel.ResumeLayout(false);
            this.statusPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Logger writes its messages into this list. Its context menu's Clear item empties it.
        /// </summary>
        private System.Windows.Forms.ListBox lbEventList;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem serverToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startServerToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel StatusStripStatus;
        private System.Windows.Forms.ToolStripButton toolStripButtonStartServer;
        /// <summary>
        /// ActionNotifier drives this LED and the announcer and record LEDs. The timer also sets
        /// the announcer LED's colour.
        /// </summary>
        private Braravia.Controls.Led ledWebServer;
        private System.Windows.Forms.Label lbhttp;
        private Braravia.Controls.Led ledAnnouncer;
        private System.Windows.Forms.Label lbANN;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.RadioButton radioButton7;
        private System.Windows.Forms.RadioButton radioButton8;
        private System.Windows.Forms.RadioButton radioButton9;
        /// <summary>
        /// Holds the ten camera select buttons. The layout and slot code assume it contains only
        /// radio buttons, in the order 1 to 10.
        /// </summary>
        private System.Windows.Forms.GroupBox gpCam;
        private System.Windows.Forms.RadioButton radioButton10;
        /// <summary>
        /// The first panel holds the grid and the Initializing label. The second holds the buttons
        /// and the event list, and is the fixed panel when the form resizes.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitBraravia;
        private System.Windows.Forms.Panel statusPanel;
        private System.Windows.Forms.ToolStripMenuItem eventListToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem horizontalLayoutToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip lbInfoContextMenu;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reloadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem registrationToolStripMenuItem;
        private System.Windows.Forms.Label lbInitializing;
        private System.Windows.Forms.Label lbRec;
        private Braravia.Controls.Led ledRecord;
        private System.Windows.Forms.ToolStripButton toolStripButtonRecorder;
        /// <summary>
        /// Shows one camera or a grid. It is the source of the selection, click and layout events
        /// that keep the other controls in step.
        /// </summary>
        private ViewPointPanel MultiViewPanel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Holds the same CameraItem objects that are stored in the radio buttons' Tags.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox cbActiveCamera;
        private System.Windows.Forms.ToolStripMenuItem matrixViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showSelectButtonsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuItem2x2;
        private System.Windows.Forms.ToolStripMenuItem MenuItem3x3;
        private System.Windows.Forms.ToolStripMenuItem MenuItem4x4;
        private System.Windows.Forms.ToolStripMenuItem MenuItem5x5;
        private System.Windows.Forms.ToolStripMenuItem MenuItem6x6;
        private System.Windows.Forms.ToolStripMenuItem MenuItem7x7;
        private System.Windows.Forms.ToolStripMenuItem MenuItem8x8;
        private System.Windows.Forms.ToolStripMenuItem smallImagesToolStripMenuItem;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemStartStopRecorder;
        /// <summary>
        /// Its Tick handler polls the announcer state and the server's connection count.
        /// </summary>
        private System.Windows.Forms.Timer timerControlUpdates;
        private System.Windows.Forms.ToolStripMenuItem refreshLicenseToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem MenuItemRecordingsFolder;
        private System.Windows.Forms.ToolStripButton toolStripRecordings;
        private System.Windows.Forms.ToolStripStatusLabel StatusStripStreamCountLabel;
        private System.Windows.Forms.ToolStripStatusLabel StatusStripStreamCount;
        private System.Windows.Forms.ToolStripStatusLabel StatusStripConnectionsLabel;
        private System.Windows.Forms.ToolStripStatusLabel StatusStripConnections;
        private System.Windows.Forms.ToolStripStatusLabel StatusStripServedLabel;
        private System.Windows.Forms.ToolStripStatusLabel StatusStripServed;
        private System.Windows.Forms.ToolStripMenuItem MenuItemSessionMonitor;

        #endregion
    }
}
