namespace BraraVia {
    using BraraVia.Announcer.Models;
    using BraraVia.IPNetSupport;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// The license, email, camera and port values are held in write-only properties and are read
    /// only in AboutBox_Shown. Setting them after the dialog has appeared therefore changes nothing
    /// on screen.
    /// </summary>
    internal class AboutBox : Form {
        private ApiState _apiStateRecord;
        private LIILicenseNumber _LicenseNumber;
        private string _RegistrationEmail;
        private int _MaxCameras;
        private int _HttpPort;
        private IContainer components;
        private PictureBox logoPictureBox;
        private Label labelVersion;
        private Label labelCopyright;
        private Button okButton;
        private Label labelLookupURL;
        private Label labelCurrentVersion;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private LinkLabel linkWebSite;
        private Label label5;
        private Label labelLicenseNumber;
        private Label label6;
        private Label labelStreams;
        private Label label7;
        private Label labelCameras;
        private Label label8;
        private Label labelType;
        private Label label9;
        private Label labelRegisteredEmail;
        private Label label10;
        private Label labelLocalUrl;
        private Label lblReleaseDebug;

        public ApiState ApiStateRecord {
            get {
                return this._apiStateRecord;
            }
            set {
                this._apiStateRecord = value;
            }
        }

        public LIILicenseNumber licenseNumber {
            set {
                this._LicenseNumber = value;
            }
        }

        public string RegEmail {
            set {
                this._RegistrationEmail = value;
            }
        }

        public int MaxCameras {
            set {
                this._MaxCameras = value;
            }
        }

        public int HttpPort {
            set {
                this._HttpPort = value;
            }
        }

        /// <summary>
        /// Runs InitializeComponent first, because the labels it writes to do not exist before that
        /// call.
        /// </summary>
        public AboutBox() {
            this.InitializeComponent();
            this.Text = string.Format("About {0} ", this.AssemblyTitle);
            this.labelVersion.Text = string.Format("{0}", this.AssemblyVersion);
            this.labelCopyright.Text = this.AssemblyCopyright;
        }

        /// <summary>
        /// Falls back to the CodeBase file name when the title attribute is missing or empty. For
        /// example, ".../BraraVia.exe" gives "BraraVia".
        /// </summary>
        public string AssemblyTitle {
            get {
                object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (customAttributes.Length > 0) {
                    AssemblyTitleAttribute title = (AssemblyTitleAttribute)customAttributes[0];
                    if (title.Title != "") {
                        return title.Title;
                    }
                }
                return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion {
            get {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Returns an empty string when the attribute is absent. AssemblyTitle instead falls back
        /// to a file name.
        /// </summary>
        public string AssemblyDescription {
            get {
                object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (customAttributes.Length == 0) {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)customAttributes[0]).Description;
            }
        }

        public string AssemblyProduct {
            get {
                object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (customAttributes.Length == 0) {
                    return "";
                }
                return ((AssemblyProductAttribute)customAttributes[0]).Product;
            }
        }

        public string AssemblyCopyright {
            get {
                object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (customAttributes.Length == 0) {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)customAttributes[0]).Copyright;
            }
        }

        public string AssemblyCompany {
            get {
                object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (customAttributes.Length == 0) {
                    return "";
                }
                return ((AssemblyCompanyAttribute)customAttributes[0]).Company;
            }
        }

        private void linkWebSite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            // Hands the label text to the shell, so an http text opens in the default browser;
            // editing the link text changes the target.
            Process.Start(this.linkWebSite.Text);
        }

        private void AboutBox_Shown(object sender, EventArgs e) {
            if (this._apiStateRecord != null) {
                this.labelCurrentVersion.Text = Utilities.VersionNumberToString(this._apiStateRecord.CurrentBraraViaVersion);
            }
            else {
                this.labelCurrentVersion.Text = "<not available>";
            }
            if (this._LicenseNumber != null) {
                this.labelLicenseNumber.Text = this._LicenseNumber.ToString();
                this.labelType.Text = this._LicenseNumber.Type;
                this.labelStreams.Text = this._LicenseNumber.Streams.ToString();
                this.labelRegisteredEmail.Text = this._RegistrationEmail;
                this.labelCameras.Text = this._MaxCameras.ToString();
                this.GetLocalIPAddresses();
                this.labelLocalUrl.Text = "http://" + this.GetLocalIpAddress() + ":" + this._HttpPort.ToString();
                this.labelLookupURL.Text = CompileInfo.LookupServerUrl + "/" + this._LicenseNumber.Id.ToString();
            }
        }

        private void AboutBox_Load(object sender, EventArgs e) { }

        private List<string> GetLocalIPAddresses() {
            string ip4local = "127.0.0.1";
            List<string> a = new List<string>();
            IPHostEntry iphostentry = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ipaddress in iphostentry.AddressList) {
                if (ipaddress.AddressFamily == AddressFamily.InterNetwork) {
                    a.Add(ipaddress.ToString());
                }
            }
            if (a.Count == 0) {
                a.Add(ip4local);
            }
            return a;
        }

        /// <summary>
        /// Hands the address choice to IpChecker.DetermineLocalIP with a fixed host name; the
        /// result goes straight into the local URL.
        /// </summary>
        private string GetLocalIpAddress() {
            return new IpChecker().DetermineLocalIP("locator.vendor.example");
        }

        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK button returns DialogResult.Cancel and is also the AcceptButton, so clicking it
        /// or pressing Enter closes the dialog with Cancel. The Load and Shown handlers are
        /// attached at the end of this method.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(AboutBox));
            this.logoPictureBox = new PictureBox();
            this.labelVersion = new Label();
            this.labelCopyright = new Label();
            this.labelLookupURL = new Label();
            this.okButton = new Button();
            this.labelCurrentVersion = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.linkWebSite = new LinkLabel();
            this.label5 = new Label();
            this.labelLicenseNumber = new Label();
            this.label6 = new Label();
            this.labelStreams = new Label();
            this.label7 = new Label();
            this.labelCameras = new Label();
            this.label8 = new Label();
            this.labelType = new Label();
            this.label9 = new Label();
            this.labelRegisteredEmail = new Label();
            this.label10 = new Label();
            this.labelLocalUrl = new Label();
            this.lblReleaseDebug = new Label();
            ((ISupportInitialize)this.logoPictureBox).BeginInit();
            base.SuspendLayout();
            this.logoPictureBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.logoPictureBox.Image = (Image)manager.GetObject("logoPictureBox.Image");
            this.logoPictureBox.InitialImage = (Image)manager.GetObject("logoPictureBox.InitialImage");
            this.logoPictureBox.Location = new Point(12, 12);
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.Size = new Size(411, 74);
            this.logoPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.logoPictureBox.TabIndex = 12;
            this.logoPictureBox.TabStop = false;
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new Point(131, 91);
            this.labelVersion.Margin = new Padding(6, 0, 3, 0);
            this.labelVersion.MaximumSize = new Size(0, 17);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new Size(42, 13);
            this.labelVersion.TabIndex = 1;
            this.labelVersion.Text = "Version";
            this.labelVersion.TextAlign = ContentAlignment.MiddleLeft;
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.Location = new Point(131, 107);
            this.labelCopyright.Margin = new Padding(6, 0, 3, 0);
            this.labelCopyright.MaximumSize = new Size(0, 17);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new Size(121, 13);
            this.labelCopyright.TabIndex = 2;
            this.labelCopyright.Text = "Copyright (C) 1998-2014";
            this.labelCopyright.TextAlign = ContentAlignment.MiddleLeft;
            this.labelLookupURL.AutoSize = true;
            this.labelLookupURL.Location = new Point(131, 128);
            this.labelLookupURL.Margin = new Padding(6, 0, 3, 0);
            this.labelLookupURL.MaximumSize = new Size(0, 17);
            this.labelLookupURL.Name = "labelLookupURL";
            this.labelLookupURL.Size = new Size(29, 13);
            this.labelLookupURL.TabIndex = 4;
            this.labelLookupURL.Text = "URL";
            this.labelLookupURL.TextAlign = ContentAlignment.MiddleLeft;
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.Cancel;
            this.okButton.Location = new Point(339, 242);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 20);
            this.okButton.TabIndex = 21;
            this.okButton.Text = "&OK";
            this.labelCurrentVersion.AutoSize = true;
            this.labelCurrentVersion.Location = new Point(131, 224);
            this.labelCurrentVersion.Name = "labelCurrentVersion";
            this.labelCurrentVersion.Size = new Size(98, 13);
            this.labelCurrentVersion.TabIndex = 18;
            this.labelCurrentVersion.Text = "labelCurrentVersion";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(77, 90);
            this.label1.Name = "label1";
            this.label1.Size = new Size(45, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Version:";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(32, 128);
            this.label2.Name = "label2";
            this.label2.Size = new Size(90, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Public Web URL:";
            this.label2.TextAlign = ContentAlignment.TopRight;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(40, 224);
            this.label3.Name = "label3";
            this.label3.Size = new Size(82, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "Current Version:";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(68, 238);
            this.label4.Name = "label4";
            this.label4.Size = new Size(54, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "Web Site:";
            this.linkWebSite.AutoSize = true;
            this.linkWebSite.Location = new Point(131, 238);
            this.linkWebSite.Name = "linkWebSite";
            this.linkWebSite.Size = new Size(126, 13);
            this.linkWebSite.TabIndex = 20;
            this.linkWebSite.TabStop = true;
            this.linkWebSite.Text = "http://www.vendor.example";
            this.linkWebSite.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkWebSite_LinkClicked);
            this.label5.AutoSize = true;
            this.label5.Location = new Point(65, 156);
            this.label5.Name = "label5";
            this.label5.Size = new Size(57, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "License #:";
            this.label5.TextAlign = ContentAlignment.TopRight;
            this.labelLicenseNumber.AutoSize = true;
            this.labelLicenseNumber.Location = new Point(131, 156);
            this.labelLicenseNumber.Name = "labelLicenseNumber";
            this.labelLicenseNumber.Size = new Size(103, 13);
            this.labelLicenseNumber.TabIndex = 8;
            this.labelLicenseNumber.Text = "labelLicenseNumber";
            this.label6.AutoSize = true;
            this.label6.Location = new Point(74, 183);
            this.label6.Name = "label6";
            this.label6.Size = new Size(48, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "Streams:";
            this.label6.TextAlign = ContentAlignment.TopRight;
            this.labelStreams.AutoSize = true;
            this.labelStreams.Location = new Point(131, 183);
            this.labelStreams.Name = "labelStreams";
            this.labelStreams.Size = new Size(67, 13);
            this.labelStreams.TabIndex = 12;
            this.labelStreams.Text = "labelStreams";
            this.label7.AutoSize = true;
            this.label7.Location = new Point(71, 197);
            this.label7.Name = "label7";
            this.label7.Size = new Size(51, 13);
            this.label7.TabIndex = 13;
            this.label7.Text = "Cameras:";
            this.label7.TextAlign = ContentAlignment.TopRight;
            this.labelCameras.AutoSize = true;
            this.labelCameras.Location = new Point(131, 197);
            this.labelCameras.Name = "labelCameras";
            this.labelCameras.Size = new Size(70, 13);
            this.labelCameras.TabIndex = 14;
            this.labelCameras.Text = "labelCameras";
            this.label8.AutoSize = true;
            this.label8.Location = new Point(88, 169);
            this.label8.Name = "label8";
            this.label8.Size = new Size(34, 13);
            this.label8.TabIndex = 9;
            this.label8.Text = "Type:";
            this.label8.TextAlign = ContentAlignment.TopRight;
            this.labelType.AutoSize = true;
            this.labelType.Location = new Point(131, 169);
            this.labelType.Name = "labelType";
            this.labelType.Size = new Size(53, 13);
            this.labelType.TabIndex = 10;
            this.labelType.Text = "labelType";
            this.label9.AutoSize = true;
            this.label9.Location = new Point(33, 210);
            this.label9.Name = "label9";
            this.label9.Size = new Size(89, 13);
            this.label9.TabIndex = 15;
            this.label9.Text = "Registered Email:";
            this.labelRegisteredEmail.AutoSize = true;
            this.labelRegisteredEmail.Location = new Point(132, 210);
            this.labelRegisteredEmail.Name = "labelRegisteredEmail";
            this.labelRegisteredEmail.Size = new Size(105, 13);
            this.labelRegisteredEmail.TabIndex = 16;
            this.labelRegisteredEmail.Text = "labelRegisteredEmail";
            this.label10.AutoSize = true;
            this.label10.Location = new Point(61, 143);
            this.label10.Name = "label10";
            this.label10.Size = new Size(61, 13);
            this.label10.TabIndex = 5;
            this.label10.Text = "Local URL:";
            this.labelLocalUrl.AutoSize = true;
            this.labelLocalUrl.Location = new Point(132, 143);
            this.labelLocalUrl.Name = "labelLocalUrl";
            this.labelLocalUrl.Size = new Size(68, 13);
            this.labelLocalUrl.TabIndex = 6;
            this.labelLocalUrl.Text = "labelLocalUrl";
            this.lblReleaseDebug.AutoSize = true;
            this.lblReleaseDebug.Location = new Point(371, 89);
            this.lblReleaseDebug.Name = "lblReleaseDebug";
            this.lblReleaseDebug.Size = new Size(52, 13);
            this.lblReleaseDebug.TabIndex = 22;
            this.lblReleaseDebug.Text = "(Release)";
            this.lblReleaseDebug.TextAlign = ContentAlignment.TopRight;
            base.AcceptButton = this.okButton;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(435, 283);
            base.Controls.Add(this.lblReleaseDebug);
            base.Controls.Add(this.labelLocalUrl);
            base.Controls.Add(this.label10);
            base.Controls.Add(this.labelRegisteredEmail);
            base.Controls.Add(this.label9);
            base.Controls.Add(this.labelType);
            base.Controls.Add(this.label8);
            base.Controls.Add(this.labelCameras);
            base.Controls.Add(this.label7);
            base.Controls.Add(this.labelStreams);
            base.Controls.Add(this.label6);
            base.Controls.Add(this.labelLicenseNumber);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.linkWebSite);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.labelCurrentVersion);
            base.Controls.Add(this.labelVersion);
            base.Controls.Add(this.logoPictureBox);
            base.Controls.Add(this.labelCopyright);
            base.Controls.Add(this.labelLookupURL);
            base.Controls.Add(this.okButton);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "AboutBox";
            base.Padding = new Padding(9);
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "AboutBox";
            base.Load += new EventHandler(this.AboutBox_Load);
            base.Shown += new EventHandler(this.AboutBox_Shown);
            ((ISupportInitialize)this.logoPictureBox).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
