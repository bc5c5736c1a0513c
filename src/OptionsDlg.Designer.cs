namespace BraraVia
{
    partial class OptionsDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Cameras");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Caption");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Recording");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Web Server");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Publish");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Miscellaneous");
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treePreferences = new System.Windows.Forms.TreeView();
            this.ntbOptionPages = new BraraVia.NoTabControl();
            this.tbCameras = new System.Windows.Forms.TabPage();
            this.bClear = new System.Windows.Forms.Button();
            this.bNewCamera = new System.Windows.Forms.Button();
            this.bCamOptions = new System.Windows.Forms.Button();
            this.bRemove = new System.Windows.Forms.Button();
            this.bMoveDown = new System.Windows.Forms.Button();
            this.bMoveUp = new System.Windows.Forms.Button();
            this.bSource = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lvCamList = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tbCaption = new System.Windows.Forms.TabPage();
            this.capPositioner1 = new BraraVia.Controls.capPositioner();
            this.pbFontPreview = new System.Windows.Forms.PictureBox();
            this.bFont = new System.Windows.Forms.Button();
            this.label22 = new System.Windows.Forms.Label();
            this.cbTimeFormat = new System.Windows.Forms.ComboBox();
            this.label21 = new System.Windows.Forms.Label();
            this.cbDateFormat = new System.Windows.Forms.ComboBox();
            this.label20 = new System.Windows.Forms.Label();
            this.tbCaptionText = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.bBackgroundColor = new System.Windows.Forms.Button();
            this.label18 = new System.Windows.Forms.Label();
            this.bTextColor = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.cbCaptionCameraList = new System.Windows.Forms.ComboBox();
            this.tbRecording = new System.Windows.Forms.TabPage();
            this.gpRecInfo = new System.Windows.Forms.GroupBox();
            this.lbRecordingFolderPrompt = new System.Windows.Forms.Label();
            this.lbRecordingFolder = new System.Windows.Forms.Label();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.cbRecordingCameraList = new System.Windows.Forms.ComboBox();
            this.lbFileFormat = new System.Windows.Forms.Label();
            this.cbEnableRecording = new System.Windows.Forms.CheckBox();
            this.cbVideoFormat = new System.Windows.Forms.ComboBox();
            this.lbCamera = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.tbMaxFileDuration = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.tbDaysToKeep = new System.Windows.Forms.TextBox();
            this.tbWebServer = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.linkuPnPSupport = new System.Windows.Forms.LinkLabel();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cbPortForwarding = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.cbAutoStartWebServer = new System.Windows.Forms.CheckBox();
            this.cbReportMachineNames = new System.Windows.Forms.CheckBox();
            this.cbAnnounceToLocator = new System.Windows.Forms.CheckBox();
            this.tbHttpPort = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tbMisc = new System.Windows.Forms.TabPage();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.lbWebFolderPath = new System.Windows.Forms.Label();
            this.bRecordingsFolderPath = new System.Windows.Forms.Button();
            this.lbWebFolder = new System.Windows.Forms.Label();
            this.lbRecordingFolderPath = new System.Windows.Forms.Label();
            this.bWebFolderPath = new System.Windows.Forms.Button();
            this.label13 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label12 = new System.Windows.Forms.Label();
            this.cbDetailedLogs = new System.Windows.Forms.CheckBox();
            this.tbPublish = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tbOfflineImageURL = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cbPublish = new System.Windows.Forms.CheckBox();
            this.tbHomePageURL = new System.Windows.Forms.TextBox();
            this.cbCamCategory = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbCamDescription = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.bSave = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.dlgCaptionColor = new System.Windows.Forms.ColorDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.bHelp = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.ntbOptionPages.SuspendLayout();
            this.tbCameras.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tbCaption.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFontPreview)).BeginInit();
            this.tbRecording.SuspendLayout();
            this.gpRecInfo.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.tbWebServer.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tbMisc.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.tbPublish.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treePreferences);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ntbOptionPages);
            this.splitContainer1.Size = new System.Drawing.Size(615, 374);
            this.splitContainer1.SplitterDistance = 98;
            this.splitContainer1.TabIndex = 0;
            // 
            // treePreferences
            // 
            this.treePreferences.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treePreferences.Location = new System.Drawing.Point(0, 0);
            this.treePreferences.Name = "treePreferences";
            treeNode1.Name = "ndCameras";
            treeNode1.Tag = "tbCameras";
            treeNode1.Text = "Cameras";
            treeNode2.Name = "ndCaption";
            treeNode2.Tag = "tbCaption";
            treeNode2.Text = "Caption";
            treeNode3.Name = "ndRecording";
            treeNode3.Tag = "tbRecording";
            treeNode3.Text = "Recording";
            treeNode4.Name = "ntWebServer";
            treeNode4.Tag = "tbWebServer";
            treeNode4.Text = "Web Server";
            treeNode5.Name = "ndPublish";
            treeNode5.Tag = "tbPublish";
            treeNode5.Text = "Publish";
            treeNode6.Name = "ndMisc";
            treeNode6.Tag = "tbMisc";
            treeNode6.Text = "Miscellaneous";
            this.treePreferences.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode5,
            treeNode6});
            this.treePreferences.Size = new System.Drawing.Size(98, 374);
            this.treePreferences.TabIndex = 0;
            this.treePreferences.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treePreferences_AfterSelect);
            // 
            // ntbOptionPages
            // 
            this.ntbOptionPages.Controls.Add(this.tbCameras);
            this.ntbOptionPages.Controls.Add(this.tbCaption);
            this.ntbOptionPages.Controls.Add(this.tbRecording);
            this.ntbOptionPages.Controls.Add(this.tbWebServer);
            this.ntbOptionPages.Controls.Add(this.tbMisc);
            this.ntbOptionPages.Controls.Add(this.tbPublish);
            this.ntbOptionPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.helpProvider1.SetHelpKeyword(this.ntbOptionPages, "MiscOptions.htm");
            this.helpProvider1.SetHelpNavigator(this.ntbOptionPages, System.Windows.Forms.HelpNavigator.Topic);
            this.ntbOptionPages.Location = new System.Drawing.Point(0, 0);
            this.ntbOptionPages.Name = "ntbOptionPages";
            this.ntbOptionPages.SelectedIndex = 0;
            this.helpProvider1.SetShowHelp(this.ntbOptionPages, true);
            this.ntbOptionPages.ShowTabs = false;
            this.ntbOptionPages.Size = new System.Drawing.Size(513, 374);
            this.ntbOptionPages.TabIndex = 0;
            this.ntbOptionPages.SelectedIndexChanged += new System.EventHandler(this.cbCaptionCameraList_SelectedIndexChanged);
            // 
            // tbCameras
            // 
            this.tbCameras.Controls.Add(this.bClear);
            this.tbCameras.Controls.Add(this.bNewCamera);
            this.tbCameras.Controls.Add(this.bCamOptions);
            this.tbCameras.Controls.Add(this.bRemove);
            this.tbCameras.Controls.Add(this.bMoveDown);
            this.tbCameras.Controls.Add(this.bMoveUp);
            this.tbCameras.Controls.Add(this.bSource);
            this.tbCameras.Controls.Add(this.groupBox1);
            this.helpProvider1.SetHelpNavigator(this.tbCameras, System.Windows.Forms.HelpNavigator.Topic);
            this.helpProvider1.SetHelpKeyword(this.tbCameras, "Camera_Options.htm");
            this.tbCameras.Location = new System.Drawing.Point(4, 22);
            this.tbCameras.Name = "tbCameras";
            this.tbCameras.Padding = new System.Windows.Forms.Padding(3);
            this.helpProvider1.SetShowHelp(this.tbCameras, true);
            this.tbCameras.Size = new System.Drawing.Size(505, 348);
            this.tbCameras.TabIndex = 0;
            this.tbCameras.Text = "Cameras";
            this.tbCameras.UseVisualStyleBackColor = true;
            // 
            // bClear
            // 
            this.bClear.Location = new System.Drawing.Point(423, 241);
            this.bClear.Name = "bClear";
            this.bClear.Size = new System.Drawing.Size(75, 23);
            this.bClear.TabIndex = 7;
            this.bClear.Text = "&Clear";
            this.bClear.UseVisualStyleBackColor = true;
            this.bClear.Click += new System.EventHandler(this.bClear_Click);
            // 
            // bNewCamera
            // 
            this.bNewCamera.Location = new System.Drawing.Point(423, 40);
            this.bNewCamera.Name = "bNewCamera";
            this.bNewCamera.Size = new System.Drawing.Size(75, 23);
            this.bNewCamera.TabIndex = 0;
            this.bNewCamera.Text = "&New";
            this.bNewCamera.UseVisualStyleBackColor = true;
            this.bNewCamera.Click += new System.EventHandler(this.bNewCamera_Click);
            // 
            // bCamOptions
            // 
            this.bCamOptions.Location = new System.Drawing.Point(423, 181);
            this.bCamOptions.Name = "bCamOptions";
            this.bCamOptions.Size = new System.Drawing.Size(75, 23);
            this.bCamOptions.TabIndex = 3;
            this.bCamOptions.Text = "&Properties";
            this.bCamOptions.UseVisualStyleBackColor = true;
            this.bCamOptions.Click += new System.EventHandler(this.bCamOptions_Click);
            // 
            // bRemove
            // 
            this.bRemove.Location = new System.Drawing.Point(423, 69);
            this.bRemove.Name = "bRemove";
            this.bRemove.Size = new System.Drawing.Size(75, 23);
            this.bRemove.TabIndex = 5;
            this.bRemove.Text = "&Remove";
            this.bRemove.UseVisualStyleBackColor = true;
            this.bRemove.Click += new System.EventHandler(this.bRemove_Click);
            // 
            // bMoveDown
            // 
            this.bMoveDown.Location = new System.Drawing.Point(423, 151);
            this.bMoveDown.Name = "bMoveDown";
            this.bMoveDown.Size = new System.Drawing.Size(75, 23);
            this.bMoveDown.TabIndex = 2;
            this.bMoveDown.Text = "Move &Down";
            this.bMoveDown.UseVisualStyleBackColor = true;
            this.bMoveDown.Click += new System.EventHandler(this.bMoveDown_Click);
            // 
            // bMoveUp
            // 
            this.bMoveUp.Location = new System.Drawing.Point(423, 121);
            this.bMoveUp.Name = "bMoveUp";
            this.bMoveUp.Size = new System.Drawing.Size(75, 23);
            this.bMoveUp.TabIndex = 1;
            this.bMoveUp.Text = "Move &Up";
            this.bMoveUp.UseVisualStyleBackColor = true;
            this.bMoveUp.Click += new System.EventHandler(this.bMoveUp_Click);
            // 
            // bSource
            // 
            this.bSource.Enabled = false;
            this.bSource.Location = new System.Drawing.Point(423, 211);
            this.bSource.Name = "bSource";
            this.bSource.Size = new System.Drawing.Size(75, 23);
            this.bSource.TabIndex = 4;
            this.bSource.Text = "&Source";
            this.bSource.UseVisualStyleBackColor = true;
            this.bSource.Click += new System.EventHandler(this.bSource_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lvCamList);
            this.groupBox1.Location = new System.Drawing.Point(16, 20);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(381, 243);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Camera assigments";
            // 
            // lvCamList
            // 
            this.lvCamList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvCamList.FullRowSelect = true;
            this.helpProvider1.SetHelpKeyword(this.lvCamList, "Camera_Options.htm");
            this.helpProvider1.SetHelpNavigator(this.lvCamList, System.Windows.Forms.HelpNavigator.Topic);
            this.lvCamList.HideSelection = false;
            this.lvCamList.Location = new System.Drawing.Point(6, 19);
            this.lvCamList.MultiSelect = false;
            this.lvCamList.Name = "lvCamList";
            this.helpProvider1.SetShowHelp(this.lvCamList, true);
            this.lvCamList.Size = new System.Drawing.Size(364, 218);
            this.lvCamList.TabIndex = 0;
            this.lvCamList.UseCompatibleStateImageBehavior = false;
            this.lvCamList.View = System.Windows.Forms.View.Details;
            this.lvCamList.SelectedIndexChanged += new System.EventHandler(this.lvCamList_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Camera";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Source";
            this.columnHeader2.Width = 285;
            // 
            // tbCaption
            // 
            this.tbCaption.Controls.Add(this.capPositioner1);
            this.tbCaption.Controls.Add(this.pbFontPreview);
            this.tbCaption.Controls.Add(this.bFont);
            this.tbCaption.Controls.Add(this.label22);
            this.tbCaption.Controls.Add(this.cbTimeFormat);
            this.tbCaption.Controls.Add(this.label21);
            this.tbCaption.Controls.Add(this.cbDateFormat);
            this.tbCaption.Controls.Add(this.label20);
            this.tbCaption.Controls.Add(this.tbCaptionText);
            this.tbCaption.Controls.Add(this.label19);
            this.tbCaption.Controls.Add(this.bBackgroundColor);
            this.tbCaption.Controls.Add(this.label18);
            this.tbCaption.Controls.Add(this.bTextColor);
            this.tbCaption.Controls.Add(this.label17);
            this.tbCaption.Controls.Add(this.label16);
            this.tbCaption.Controls.Add(this.cbCaptionCameraList);
            this.helpProvider1.SetHelpKeyword(this.tbCaption, "Caption_Options.htm");
            this.helpProvider1.SetHelpNavigator(this.tbCaption, System.Windows.Forms.HelpNavigator.Topic);
            this.tbCaption.Location = new System.Drawing.Point(4, 22);
            this.tbCaption.Name = "tbCaption";
            this.tbCaption.Padding = new System.Windows.Forms.Padding(3);
            this.helpProvider1.SetShowHelp(this.tbCaption, true);
            this.tbCaption.Size = new System.Drawing.Size(505, 348);
            this.tbCaption.TabIndex = 1;
            this.tbCaption.Text = "Caption";
            this.tbCaption.UseVisualStyleBackColor = true;
            this.tbCaption.Enter += new System.EventHandler(this.tabPageCaption_Enter);
            // 
            // capPositioner1
            // 
            this.capPositioner1.Location = new System.Drawing.Point(13, 150);
            this.capPositioner1.Name = "capPositioner1";
            this.capPositioner1.SelectedPosition = BraraVia.CaptionPosition.TOP_LEFT;
            this.capPositioner1.Size = new System.Drawing.Size(90, 101);
            this.capPositioner1.TabIndex = 28;
            this.capPositioner1.SelectionChanged += new BraraVia.Controls.capPositioner.OnSelectionChanged(this.capPositioner1_SelectionChanged);
            // 
            // pbFontPreview
            // 
            this.pbFontPreview.Image = global::BraraVia.Properties.Resources.TestPattern320;
            this.pbFontPreview.InitialImage = null;
            this.pbFontPreview.Location = new System.Drawing.Point(165, 75);
            this.pbFontPreview.Name = "pbFontPreview";
            this.pbFontPreview.Size = new System.Drawing.Size(320, 240);
            this.pbFontPreview.TabIndex = 26;
            this.pbFontPreview.TabStop = false;
            // 
            // bFont
            // 
            this.bFont.Location = new System.Drawing.Point(20, 123);
            this.bFont.Name = "bFont";
            this.bFont.Size = new System.Drawing.Size(76, 23);
            this.bFont.TabIndex = 25;
            this.bFont.Text = "Font";
            this.bFont.UseVisualStyleBackColor = true;
            this.bFont.Click += new System.EventHandler(this.bFont_Click);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(204, 264);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(31, 13);
            this.label22.TabIndex = 24;
            this.label22.Text = "Font:";
            // 
            // cbTimeFormat
            // 
            this.cbTimeFormat.FormattingEnabled = true;
            this.cbTimeFormat.Items.AddRange(new object[] {
            "None",
            "HH:MM:SS",
            "HH:MM:SS AM/PM",
            "HH:MM",
            "HH:MM AM/PM"});
            this.cbTimeFormat.Location = new System.Drawing.Point(370, 48);
            this.cbTimeFormat.Name = "cbTimeFormat";
            this.cbTimeFormat.Size = new System.Drawing.Size(116, 21);
            this.cbTimeFormat.TabIndex = 23;
            this.cbTimeFormat.TextChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(331, 52);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(33, 13);
            this.label21.TabIndex = 22;
            this.label21.Text = "Time:";
            // 
            // cbDateFormat
            // 
            this.cbDateFormat.FormattingEnabled = true;
            this.cbDateFormat.Items.AddRange(new object[] {
            "None",
            "MM-DD-YY",
            "DD-MM-YY",
            "YY/MM/DD",
            "MM/DD/YY",
            "DD.MM.YY"});
            this.cbDateFormat.Location = new System.Drawing.Point(236, 49);
            this.cbDateFormat.Name = "cbDateFormat";
            this.cbDateFormat.Size = new System.Drawing.Size(80, 21);
            this.cbDateFormat.TabIndex = 21;
            this.cbDateFormat.SelectedIndexChanged += new System.EventHandler(this.cbDateFormat_SelectedIndexChanged);
            this.cbDateFormat.TextChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(202, 52);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(33, 13);
            this.label20.TabIndex = 20;
            this.label20.Text = "Date:";
            // 
            // tbCaptionText
            // 
            this.tbCaptionText.Location = new System.Drawing.Point(95, 49);
            this.tbCaptionText.MaxLength = 14;
            this.tbCaptionText.Name = "tbCaptionText";
            this.tbCaptionText.Size = new System.Drawing.Size(100, 20);
            this.tbCaptionText.TabIndex = 19;
            this.tbCaptionText.TextChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(24, 52);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(65, 13);
            this.label19.TabIndex = 18;
            this.label19.Text = "Header text:";
            // 
            // bBackgroundColor
            // 
            this.bBackgroundColor.BackColor = System.Drawing.Color.White;
            this.bBackgroundColor.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.bBackgroundColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bBackgroundColor.ForeColor = System.Drawing.Color.White;
            this.bBackgroundColor.Location = new System.Drawing.Point(111, 98);
            this.bBackgroundColor.Name = "bBackgroundColor";
            this.bBackgroundColor.Size = new System.Drawing.Size(15, 15);
            this.bBackgroundColor.TabIndex = 17;
            this.bBackgroundColor.UseVisualStyleBackColor = false;
            this.bBackgroundColor.Click += new System.EventHandler(this.bBackgroundColor_Click);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(10, 99);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(95, 13);
            this.label18.TabIndex = 16;
            this.label18.Text = "Background Color:";
            // 
            // bTextColor
            // 
            this.bTextColor.BackColor = System.Drawing.Color.White;
            this.bTextColor.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.bTextColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bTextColor.ForeColor = System.Drawing.Color.White;
            this.bTextColor.Location = new System.Drawing.Point(111, 77);
            this.bTextColor.Name = "bTextColor";
            this.bTextColor.Size = new System.Drawing.Size(15, 15);
            this.bTextColor.TabIndex = 15;
            this.bTextColor.UseVisualStyleBackColor = false;
            this.bTextColor.Click += new System.EventHandler(this.bTextColor_Click);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(47, 78);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(58, 13);
            this.label17.TabIndex = 14;
            this.label17.Text = "Text Color:";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(43, 22);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(46, 13);
            this.label16.TabIndex = 13;
            this.label16.Text = "Camera:";
            // 
            // cbCaptionCameraList
            // 
            this.cbCaptionCameraList.FormattingEnabled = true;
            this.cbCaptionCameraList.Location = new System.Drawing.Point(95, 19);
            this.cbCaptionCameraList.Name = "cbCaptionCameraList";
            this.cbCaptionCameraList.Size = new System.Drawing.Size(390, 21);
            this.cbCaptionCameraList.TabIndex = 12;
            this.cbCaptionCameraList.SelectedIndexChanged += new System.EventHandler(this.cbCaptionCameraList_SelectedIndexChanged);
            // 
            // tbRecording
            // 
            this.tbRecording.Controls.Add(this.gpRecInfo);
            this.tbRecording.Controls.Add(this.groupBox8);
            this.helpProvider1.SetHelpKeyword(this.tbRecording, "Recording_Options.htm");
            this.helpProvider1.SetHelpNavigator(this.tbRecording, System.Windows.Forms.HelpNavigator.Topic);
            this.tbRecording.Location = new System.Drawing.Point(4, 22);
            this.tbRecording.Name = "tbRecording";
            this.tbRecording.Padding = new System.Windows.Forms.Padding(3);
            this.helpProvider1.SetShowHelp(this.tbRecording, true);
            this.tbRecording.Size = new System.Drawing.Size(505, 348);
            this.tbRecording.TabIndex = 2;
            this.tbRecording.Text = "Recording";
            this.tbRecording.UseVisualStyleBackColor = true;
            this.tbRecording.Enter += new System.EventHandler(this.tabPageRecording_Enter);
            // 
            // gpRecInfo
            // 
            this.gpRecInfo.Controls.Add(this.lbRecordingFolderPrompt);
            this.gpRecInfo.Controls.Add(this.lbRecordingFolder);
            this.gpRecInfo.Location = new System.Drawing.Point(6, 218);
            this.gpRecInfo.Name = "gpRecInfo";
            this.gpRecInfo.Size = new System.Drawing.Size(496, 56);
            this.gpRecInfo.TabIndex = 27;
            this.gpRecInfo.TabStop = false;
            this.gpRecInfo.Text = "Information";
            // 
            // lbRecordingFolderPrompt
            // 
            this.lbRecordingFolderPrompt.AutoSize = true;
            this.lbRecordingFolderPrompt.Location = new System.Drawing.Point(8, 21);
            this.lbRecordingFolderPrompt.Name = "lbRecordingFolderPrompt";
            this.lbRecordingFolderPrompt.Size = new System.Drawing.Size(91, 13);
            this.lbRecordingFolderPrompt.TabIndex = 18;
            this.lbRecordingFolderPrompt.Text = "Recording Folder:";
            // 
            // lbRecordingFolder
            // 
            this.lbRecordingFolder.AutoEllipsis = true;
            this.lbRecordingFolder.Location = new System.Drawing.Point(96, 21);
            this.lbRecordingFolder.Name = "lbRecordingFolder";
            this.lbRecordingFolder.Size = new System.Drawing.Size(377, 14);
            this.lbRecordingFolder.TabIndex = 19;
            this.lbRecordingFolder.Text = "<path>";
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.cbRecordingCameraList);
            this.groupBox8.Controls.Add(this.lbFileFormat);
            this.groupBox8.Controls.Add(this.cbEnableRecording);
            this.groupBox8.Controls.Add(this.cbVideoFormat);
            this.groupBox8.Controls.Add(this.lbCamera);
            this.groupBox8.Controls.Add(this.label14);
            this.groupBox8.Controls.Add(this.label15);
            this.groupBox8.Controls.Add(this.tbMaxFileDuration);
            this.groupBox8.Controls.Add(this.label24);
            this.groupBox8.Controls.Add(this.label23);
            this.groupBox8.Controls.Add(this.tbDaysToKeep);
            this.groupBox8.Location = new System.Drawing.Point(6, 6);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(496, 205);
            this.groupBox8.TabIndex = 26;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Cam Recording Options";
            // 
            // cbRecordingCameraList
            // 
            this.cbRecordingCameraList.FormattingEnabled = true;
            this.cbRecordingCameraList.Location = new System.Drawing.Point(71, 47);
            this.cbRecordingCameraList.Name = "cbRecordingCameraList";
            this.cbRecordingCameraList.Size = new System.Drawing.Size(390, 21);
            this.cbRecordingCameraList.TabIndex = 16;
            this.cbRecordingCameraList.SelectedIndexChanged += new System.EventHandler(this.cbRecordingCameraList_SelectedIndexChanged);
            // 
            // lbFileFormat
            // 
            this.lbFileFormat.AutoSize = true;
            this.lbFileFormat.Location = new System.Drawing.Point(68, 104);
            this.lbFileFormat.Name = "lbFileFormat";
            this.lbFileFormat.Size = new System.Drawing.Size(133, 13);
            this.lbFileFormat.TabIndex = 15;
            this.lbFileFormat.Text = "Video file Encoding format:";
            // 
            // cbEnableRecording
            // 
            this.cbEnableRecording.AutoSize = true;
            this.cbEnableRecording.Location = new System.Drawing.Point(71, 74);
            this.cbEnableRecording.Name = "cbEnableRecording";
            this.cbEnableRecording.Size = new System.Drawing.Size(125, 17);
            this.cbEnableRecording.TabIndex = 13;
            this.cbEnableRecording.Text = "Auto Start Recording";
            this.cbEnableRecording.UseVisualStyleBackColor = true;
            this.cbEnableRecording.CheckedChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // cbVideoFormat
            // 
            this.cbVideoFormat.FormattingEnabled = true;
            this.cbVideoFormat.Items.AddRange(new object[] {
            "Recording Disabled",
            "MP4 (.mp4)"});
            this.cbVideoFormat.Location = new System.Drawing.Point(207, 101);
            this.cbVideoFormat.Name = "cbVideoFormat";
            this.cbVideoFormat.Size = new System.Drawing.Size(203, 21);
            this.cbVideoFormat.TabIndex = 14;
            this.cbVideoFormat.SelectedIndexChanged += new System.EventHandler(this.cbVideoFormat_SelectedIndexChanged);
            // 
            // lbCamera
            // 
            this.lbCamera.AutoSize = true;
            this.lbCamera.Location = new System.Drawing.Point(22, 47);
            this.lbCamera.Name = "lbCamera";
            this.lbCamera.Size = new System.Drawing.Size(46, 13);
            this.lbCamera.TabIndex = 17;
            this.lbCamera.Text = "Camera:";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(50, 131);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(151, 13);
            this.label14.TabIndex = 20;
            this.label14.Text = "Max. Duration of recorder files:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(255, 131);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(73, 13);
            this.label15.TabIndex = 22;
            this.label15.Text = "minutes (1-60)";
            // 
            // tbMaxFileDuration
            // 
            this.tbMaxFileDuration.Location = new System.Drawing.Point(207, 128);
            this.tbMaxFileDuration.Name = "tbMaxFileDuration";
            this.tbMaxFileDuration.Size = new System.Drawing.Size(42, 20);
            this.tbMaxFileDuration.TabIndex = 21;
            this.tbMaxFileDuration.TextChanged += new System.EventHandler(this.ControlValueChanged);
            this.tbMaxFileDuration.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateMaxSegmentLength);
            this.tbMaxFileDuration.Validated += new System.EventHandler(this.tbMaxFileDuration_Validated);
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(255, 158);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(116, 13);
            this.label24.TabIndex = 25;
            this.label24.Text = "days (0 = keep forever)";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(79, 158);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(122, 13);
            this.label23.TabIndex = 23;
            this.label23.Text = "Delete Recordings after:";
            // 
            // tbDaysToKeep
            // 
            this.tbDaysToKeep.Location = new System.Drawing.Point(208, 155);
            this.tbDaysToKeep.Name = "tbDaysToKeep";
            this.tbDaysToKeep.Size = new System.Drawing.Size(41, 20);
            this.tbDaysToKeep.TabIndex = 24;
            this.tbDaysToKeep.TextChanged += new System.EventHandler(this.ControlValueChanged);
            this.tbDaysToKeep.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateDaysToKeep);
            this.tbDaysToKeep.Validated += new System.EventHandler(this.tbDaysToKeep_Validated);
            // 
            // tbWebServer
            // 
            this.tbWebServer.Controls.Add(this.groupBox5);
            this.tbWebServer.Controls.Add(this.groupBox4);
            this.helpProvider1.SetHelpKeyword(this.tbWebServer, "Web_Server_Options.htm");
            this.helpProvider1.SetHelpNavigator(this.tbWebServer, System.Windows.Forms.HelpNavigator.Topic);
            this.tbWebServer.Location = new System.Drawing.Point(4, 22);
            this.tbWebServer.Name = "tbWebServer";
            this.tbWebServer.Padding = new System.Windows.Forms.Padding(3);
            this.helpProvider1.SetShowHelp(this.tbWebServer, true);
            this.tbWebServer.Size = new System.Drawing.Size(505, 348);
            this.tbWebServer.TabIndex = 3;
            this.tbWebServer.Text = "Web Server";
            this.tbWebServer.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.linkuPnPSupport);
            this.groupBox5.Controls.Add(this.label11);
            this.groupBox5.Controls.Add(this.label10);
            this.groupBox5.Controls.Add(this.label9);
            this.groupBox5.Controls.Add(this.cbPortForwarding);
            this.groupBox5.Location = new System.Drawing.Point(308, 25);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(200, 107);
            this.groupBox5.TabIndex = 3;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Port Forwarding";
            // 
            // linkuPnPSupport
            // 
            this.linkuPnPSupport.AutoSize = true;
            this.linkuPnPSupport.Location = new System.Drawing.Point(27, 84);
            this.linkuPnPSupport.Name = "linkuPnPSupport";
            this.linkuPnPSupport.Size = new System.Drawing.Size(151, 13);
            this.linkuPnPSupport.TabIndex = 4;
            this.linkuPnPSupport.TabStop = true;
            this.linkuPnPSupport.Text = "For more information click here";
            this.linkuPnPSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkuPnPSupport_LinkClicked_1);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(27, 39);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(33, 13);
            this.label11.TabIndex = 3;
            this.label11.Text = "Note:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(27, 69);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(103, 13);
            this.label10.TabIndex = 2;
            this.label10.Text = "work with all routers.";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(27, 54);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(146, 13);
            this.label9.TabIndex = 1;
            this.label9.Text = "uPnP port forwarding may not";
            // 
            // cbPortForwarding
            // 
            this.cbPortForwarding.AutoSize = true;
            this.cbPortForwarding.Location = new System.Drawing.Point(6, 17);
            this.cbPortForwarding.Name = "cbPortForwarding";
            this.cbPortForwarding.Size = new System.Drawing.Size(165, 17);
            this.cbPortForwarding.TabIndex = 0;
            this.cbPortForwarding.Text = "Enable uPnP Port Forwarding";
            this.cbPortForwarding.UseVisualStyleBackColor = true;
            this.cbPortForwarding.CheckedChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.cbAutoStartWebServer);
            this.groupBox4.Controls.Add(this.cbReportMachineNames);
            this.groupBox4.Controls.Add(this.cbAnnounceToLocator);
            this.groupBox4.Controls.Add(this.tbHttpPort);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Location = new System.Drawing.Point(15, 16);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(280, 116);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Web Server";
            // 
            // cbAutoStartWebServer
            // 
            this.cbAutoStartWebServer.AutoSize = true;
            this.cbAutoStartWebServer.Location = new System.Drawing.Point(9, 87);
            this.cbAutoStartWebServer.Name = "cbAutoStartWebServer";
            this.cbAutoStartWebServer.Size = new System.Drawing.Size(188, 17);
            this.cbAutoStartWebServer.TabIndex = 4;
            this.cbAutoStartWebServer.Text = "Auto Start when application opens";
            this.cbAutoStartWebServer.UseVisualStyleBackColor = true;
            this.cbAutoStartWebServer.CheckedChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // cbReportMachineNames
            // 
            this.cbReportMachineNames.AutoSize = true;
            this.cbReportMachineNames.Location = new System.Drawing.Point(9, 63);
            this.cbReportMachineNames.Name = "cbReportMachineNames";
            this.cbReportMachineNames.Size = new System.Drawing.Size(148, 17);
            this.cbReportMachineNames.TabIndex = 3;
            this.cbReportMachineNames.Text = "Report connection names";
            this.cbReportMachineNames.UseVisualStyleBackColor = true;
            this.cbReportMachineNames.CheckedChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // cbAnnounceToLocator
            // 
            this.cbAnnounceToLocator.AutoSize = true;
            this.cbAnnounceToLocator.Location = new System.Drawing.Point(9, 39);
            this.cbAnnounceToLocator.Name = "cbAnnounceToLocator";
            this.cbAnnounceToLocator.Size = new System.Drawing.Size(159, 17);
            this.cbAnnounceToLocator.TabIndex = 2;
            this.cbAnnounceToLocator.Text = "Announce to locator service";
            this.cbAnnounceToLocator.UseVisualStyleBackColor = true;
            this.cbAnnounceToLocator.CheckedChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // tbHttpPort
            // 
            this.tbHttpPort.Location = new System.Drawing.Point(113, 13);
            this.tbHttpPort.Name = "tbHttpPort";
            this.tbHttpPort.Size = new System.Drawing.Size(75, 20);
            this.tbHttpPort.TabIndex = 1;
            this.tbHttpPort.TextChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(6, 16);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(101, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "HTTP Port Number:";
            // 
            // tbMisc
            // 
            this.tbMisc.Controls.Add(this.groupBox7);
            this.tbMisc.Controls.Add(this.groupBox6);
            this.tbMisc.Location = new System.Drawing.Point(4, 22);
            this.tbMisc.Name = "tbMisc";
            this.tbMisc.Padding = new System.Windows.Forms.Padding(3);
            this.tbMisc.Size = new System.Drawing.Size(505, 348);
            this.tbMisc.TabIndex = 4;
            this.tbMisc.Text = "Miscellaneous";
            this.tbMisc.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.lbWebFolderPath);
            this.groupBox7.Controls.Add(this.bRecordingsFolderPath);
            this.groupBox7.Controls.Add(this.lbWebFolder);
            this.groupBox7.Controls.Add(this.lbRecordingFolderPath);
            this.groupBox7.Controls.Add(this.bWebFolderPath);
            this.groupBox7.Controls.Add(this.label13);
            this.groupBox7.Location = new System.Drawing.Point(6, 6);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(501, 100);
            this.groupBox7.TabIndex = 14;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Folders";
            // 
            // lbWebFolderPath
            // 
            this.lbWebFolderPath.Location = new System.Drawing.Point(103, 28);
            this.lbWebFolderPath.Name = "lbWebFolderPath";
            this.lbWebFolderPath.Size = new System.Drawing.Size(356, 13);
            this.lbWebFolderPath.TabIndex = 8;
            this.lbWebFolderPath.Text = "WebFolderPath";
            // 
            // bRecordingsFolderPath
            // 
            this.bRecordingsFolderPath.Location = new System.Drawing.Point(465, 52);
            this.bRecordingsFolderPath.Name = "bRecordingsFolderPath";
            this.bRecordingsFolderPath.Size = new System.Drawing.Size(30, 23);
            this.bRecordingsFolderPath.TabIndex = 13;
            this.bRecordingsFolderPath.Text = "...";
            this.bRecordingsFolderPath.UseVisualStyleBackColor = true;
            this.bRecordingsFolderPath.Click += new System.EventHandler(this.bRecordingsFolderPath_Click);
            // 
            // lbWebFolder
            // 
            this.lbWebFolder.AutoSize = true;
            this.lbWebFolder.Location = new System.Drawing.Point(36, 28);
            this.lbWebFolder.Name = "lbWebFolder";
            this.lbWebFolder.Size = new System.Drawing.Size(67, 13);
            this.lbWebFolder.TabIndex = 9;
            this.lbWebFolder.Text = "Page Folder:";
            // 
            // lbRecordingFolderPath
            // 
            this.lbRecordingFolderPath.Location = new System.Drawing.Point(103, 57);
            this.lbRecordingFolderPath.Name = "lbRecordingFolderPath";
            this.lbRecordingFolderPath.Size = new System.Drawing.Size(356, 13);
            this.lbRecordingFolderPath.TabIndex = 12;
            this.lbRecordingFolderPath.Text = "RecordingFolderPath";
            // 
            // bWebFolderPath
            // 
            this.bWebFolderPath.Location = new System.Drawing.Point(465, 23);
            this.bWebFolderPath.Name = "bWebFolderPath";
            this.bWebFolderPath.Size = new System.Drawing.Size(30, 23);
            this.bWebFolderPath.TabIndex = 10;
            this.bWebFolderPath.Text = "...";
            this.bWebFolderPath.UseVisualStyleBackColor = true;
            this.bWebFolderPath.Click += new System.EventHandler(this.bWebFolderPathButtonClick);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(7, 57);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(96, 13);
            this.label13.TabIndex = 11;
            this.label13.Text = "Recordings Folder:";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.label12);
            this.groupBox6.Controls.Add(this.cbDetailedLogs);
            this.groupBox6.Location = new System.Drawing.Point(6, 112);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(498, 67);
            this.groupBox6.TabIndex = 7;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Trouble shooting";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(20, 38);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(170, 13);
            this.label12.TabIndex = 1;
            this.label12.Text = "(May slow system down if enabled)";
            // 
            // cbDetailedLogs
            // 
            this.cbDetailedLogs.AutoSize = true;
            this.cbDetailedLogs.Location = new System.Drawing.Point(6, 19);
            this.cbDetailedLogs.Name = "cbDetailedLogs";
            this.cbDetailedLogs.Size = new System.Drawing.Size(160, 17);
            this.cbDetailedLogs.TabIndex = 0;
            this.cbDetailedLogs.Text = "Show detailed log messages";
            this.cbDetailedLogs.UseVisualStyleBackColor = true;
            this.cbDetailedLogs.CheckedChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // tbPublish
            // 
            this.tbPublish.Controls.Add(this.groupBox3);
            this.tbPublish.Controls.Add(this.groupBox2);
            this.tbPublish.Controls.Add(this.label4);
            this.tbPublish.Controls.Add(this.label3);
            this.helpProvider1.SetHelpKeyword(this.tbPublish, "PublishOptions.htm");
            this.helpProvider1.SetHelpNavigator(this.tbPublish, System.Windows.Forms.HelpNavigator.Topic);
            this.tbPublish.Location = new System.Drawing.Point(4, 22);
            this.tbPublish.Name = "tbPublish";
            this.tbPublish.Padding = new System.Windows.Forms.Padding(3);
            this.helpProvider1.SetShowHelp(this.tbPublish, true);
            this.tbPublish.Size = new System.Drawing.Size(505, 348);
            this.tbPublish.TabIndex = 5;
            this.tbPublish.Text = "Publish";
            this.tbPublish.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.tbOfflineImageURL);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Location = new System.Drawing.Point(15, 235);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(471, 52);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Offline Referal";
            // 
            // tbOfflineImageURL
            // 
            this.tbOfflineImageURL.Location = new System.Drawing.Point(114, 18);
            this.tbOfflineImageURL.Name = "tbOfflineImageURL";
            this.tbOfflineImageURL.Size = new System.Drawing.Size(307, 20);
            this.tbOfflineImageURL.TabIndex = 1;
            this.tbOfflineImageURL.TextChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 21);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(97, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Offline Image URL:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.cbPublish);
            this.groupBox2.Controls.Add(this.tbHomePageURL);
            this.groupBox2.Controls.Add(this.cbCamCategory);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.tbCamDescription);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Location = new System.Drawing.Point(15, 56);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(471, 169);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Publishing";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 138);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(77, 13);
            this.label6.TabIndex = 6;
            this.label6.Text = "Web site URL:";
            // 
            // cbPublish
            // 
            this.cbPublish.AutoSize = true;
            this.cbPublish.Location = new System.Drawing.Point(6, 16);
            this.cbPublish.Name = "cbPublish";
            this.cbPublish.Size = new System.Drawing.Size(156, 17);
            this.cbPublish.TabIndex = 0;
            this.cbPublish.Text = "Publish Camera information.";
            this.cbPublish.UseVisualStyleBackColor = true;
            this.cbPublish.CheckedChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // tbHomePageURL
            // 
            this.tbHomePageURL.Location = new System.Drawing.Point(114, 135);
            this.tbHomePageURL.Name = "tbHomePageURL";
            this.tbHomePageURL.Size = new System.Drawing.Size(307, 20);
            this.tbHomePageURL.TabIndex = 7;
            this.tbHomePageURL.TextChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // cbCamCategory
            // 
            this.cbCamCategory.FormattingEnabled = true;
            this.cbCamCategory.Items.AddRange(new object[] {
            "Adult",
            "Animals",
            "Beach",
            "Building",
            "Business",
            "Campus",
            "City",
            "Construction",
            "Education",
            "General",
            "Humor",
            "Other",
            "Outdoor",
            "People",
            "Radio",
            "Research",
            "Security",
            "Society",
            "Street",
            "Studio",
            "Surfing",
            "Television",
            "Workplace"});
            this.cbCamCategory.Location = new System.Drawing.Point(114, 33);
            this.cbCamCategory.Name = "cbCamCategory";
            this.cbCamCategory.Size = new System.Drawing.Size(160, 21);
            this.cbCamCategory.TabIndex = 2;
            this.cbCamCategory.SelectionChangeCommitted += new System.EventHandler(this.ControlValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(111, 114);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(296, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "Enter a short descripton (200 characters or less) for your cam.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Category:";
            // 
            // tbCamDescription
            // 
            this.tbCamDescription.Location = new System.Drawing.Point(114, 60);
            this.tbCamDescription.MaxLength = 200;
            this.tbCamDescription.Multiline = true;
            this.tbCamDescription.Name = "tbCamDescription";
            this.tbCamDescription.Size = new System.Drawing.Size(307, 51);
            this.tbCamDescription.TabIndex = 4;
            this.tbCamDescription.TextChanged += new System.EventHandler(this.ControlValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Description:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(12, 27);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(267, 16);
            this.label4.TabIndex = 5;
            this.label4.Text = "By publishing your camera others can find it.";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(12, 11);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(350, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "Publish your camera to the BraraVia cam location service.";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(615, 374);
            this.panel1.TabIndex = 1;
            // 
            // bSave
            // 
            this.bSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bSave.Location = new System.Drawing.Point(355, 380);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(75, 23);
            this.bSave.TabIndex = 2;
            this.bSave.Text = "&Save";
            this.bSave.UseVisualStyleBackColor = true;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(438, 380);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 3;
            this.bCancel.Text = "&Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // bHelp
            // 
            this.bHelp.Location = new System.Drawing.Point(521, 380);
            this.bHelp.Name = "bHelp";
            this.bHelp.Size = new System.Drawing.Size(75, 23);
            this.bHelp.TabIndex = 4;
            this.bHelp.Text = "&Help";
            this.bHelp.UseVisualStyleBackColor = true;
            this.bHelp.Click += new System.EventHandler(this.bHelp_Click);
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = "Help\\BraraVia.chm";
            // 
            // OptionsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(615, 411);
            this.Controls.Add(this.bHelp);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bSave);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.helpProvider1.SetHelpKeyword(this, "OptionsDialog.htm");
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.HelpButton = true;
            this.Name = "OptionsDlg";
            this.helpProvider1.SetShowHelp(this, true);
            this.Text = "Options";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ntbOptionPages.ResumeLayout(false);
            this.tbCameras.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tbCaption.ResumeLayout(false);
            this.tbCaption.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFontPreview)).EndInit();
            this.tbRecording.ResumeLayout(false);
            this.gpRecInfo.ResumeLayout(false);
            this.gpRecInfo.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.tbWebServer.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tbMisc.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.tbPublish.ResumeLayout(false);
            this.tbPublish.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView treePreferences;
        private NoTabControl ntbOptionPages;
        private System.Windows.Forms.TabPage tbCameras;
        private System.Windows.Forms.TabPage tbCaption;
        private System.Windows.Forms.Button bRemove;
        private System.Windows.Forms.Button bMoveDown;
        private System.Windows.Forms.Button bMoveUp;
        private System.Windows.Forms.Button bSource;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ListView lvCamList;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ComboBox cbTimeFormat;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ComboBox cbDateFormat;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox tbCaptionText;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Button bBackgroundColor;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Button bTextColor;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.ComboBox cbCaptionCameraList;
        private System.Windows.Forms.TabPage tbRecording;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox tbMaxFileDuration;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label lbRecordingFolder;
        private System.Windows.Forms.Label lbRecordingFolderPrompt;
        private System.Windows.Forms.Label lbCamera;
        private System.Windows.Forms.ComboBox cbRecordingCameraList;
        private System.Windows.Forms.Label lbFileFormat;
        private System.Windows.Forms.ComboBox cbVideoFormat;
        private System.Windows.Forms.CheckBox cbEnableRecording;
        private System.Windows.Forms.TabPage tbWebServer;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.LinkLabel linkuPnPSupport;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox cbPortForwarding;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox cbAutoStartWebServer;
        private System.Windows.Forms.CheckBox cbReportMachineNames;
        private System.Windows.Forms.CheckBox cbAnnounceToLocator;
        private System.Windows.Forms.TextBox tbHttpPort;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TabPage tbMisc;
        private System.Windows.Forms.Button bRecordingsFolderPath;
        private System.Windows.Forms.Label lbRecordingFolderPath;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button bWebFolderPath;
        private System.Windows.Forms.Label lbWebFolder;
        private System.Windows.Forms.Label lbWebFolderPath;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox cbDetailedLogs;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button bSave;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.TabPage tbPublish;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox tbOfflineImageURL;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox cbPublish;
        private System.Windows.Forms.TextBox tbHomePageURL;
        private System.Windows.Forms.ComboBox cbCamCategory;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbCamDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ColorDialog dlgCaptionColor;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button bFont;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.PictureBox pbFontPreview;
        private Controls.capPositioner capPositioner1;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox tbDaysToKeep;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Button bCamOptions;
        private System.Windows.Forms.Button bNewCamera;
        private System.Windows.Forms.Button bClear;
        private System.Windows.Forms.Button bHelp;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.GroupBox gpRecInfo;
        private System.Windows.Forms.HelpProvider helpProvider1;
    }
}
