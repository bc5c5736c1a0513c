/*
 * Runs the options dialog, which edits a camera configuration and the general options in memory
 * and writes both back to their files when Save is pressed. The constructor loads both records and
 * fills every page. Camera rows are edited through the list view on the Cameras page, and each
 * change is applied to the edited configuration copy. The Caption and Recording pages share one
 * set of per-camera fields. Choosing a camera in either combo first writes the fields back into
 * the previous camera and then loads the new one. ControlValueChanged is the common sink that
 * marks the dialog modified and enables Save, and bPopulatingListBox mutes it while code fills
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BraraVia.Controls;
using BraraVia.Properties;
using BraraVia.Video;

namespace BraraVia
{
    public partial class OptionsDlg : Form
    {
        public OptionsDlg(string ConfigFileName, string OptionsFileName)
        {
            // The controls must exist before the records are loaded, because the Set/Load helpers
            // below write straight into them.
            InitializeComponent();
            CurrentConfig = ConfigRecord.LoadFromFile(ConfigFileName);
            // The dialog edits this copy, so CurrentConfig keeps the values as they were loaded.
            _EditedConfigRecord = new ConfigRecord(CurrentConfig);

            _GeneralOptions = GeneralOptionsRecord.LoadFromFile(OptionsFileName);
            // A null result from loading falls back to default options built for the same file
            // name, so the dialog always has a record to edit and save.
            if (_GeneralOptions == null)
                _GeneralOptions = GeneralOptionsRecord.DefaultOptions(OptionsFileName);
            // The link target is held in the link's LinkData, and linkuPnPSupport_LinkClicked_1
            // opens whatever is stored there.
            LinkLabel.Link nLink = new LinkLabel.Link();
            nLink.LinkData = "http://www.camsite.example/KBArticleDetail?id=2";
            linkuPnPSupport.Links.Add(nLink);

            _ServerOptions = _GeneralOptions.Server;
            _CurrentCamSelected = null;

            SetGeneralOptionValues();
            SetPublishTabValues();
            SetCamTabValues();
            LoadServerTabValues();
            // Filling the controls fires TextChanged/CheckedChanged handlers that set bModified
            // and enable Save, so the flags are reset afterwards to open the dialog in an
            // unmodified state.
            bModified = false;
            bPendingErrors = false;
            bSave.Enabled = false;
            // Properties needs a selected camera row, and none is selected yet.
            bCamOptions.Enabled = false;
        }

        /// <summary>
        /// Copies the publish settings into the Publish page; SaveOptionsValues does the reverse.
        /// </summary>
        private void SetPublishTabValues()
        {
            cbCamCategory.Text = _GeneralOptions.Publish.CameraCategory;
            tbCamDescription.Text = _GeneralOptions.Publish.CameraDescription;
            cbPublish.Checked = _GeneralOptions.Publish.PublishCam;
            tbHomePageURL.Text = _GeneralOptions.Publish.HomePageURL;
            tbOfflineImageURL.Text = _GeneralOptions.Publish.OfflineURLImage;
        }

        /// <summary>
        /// Shows the stored folders and logging flag on the Miscellaneous page; SaveOtherValues
        /// reads the labels back, so the label text is the edited value.
        /// </summary>
        private void SetGeneralOptionValues()
        {
            cbDetailedLogs.Checked = _GeneralOptions.Other.DetailedLog;
            lbWebFolderPath.Text = _GeneralOptions.Other.WebFolderPath;
            lbRecordingFolderPath.Text = _GeneralOptions.Other.RecordingsFolderPath;
        }

        /// <summary>
        /// Rebuilds the camera list from the edited record, one row per settings entry, in list
        /// order.
        /// </summary>
        private void SetCamTabValues()
        {
            int nIndex = 0;
            lvCamList.Items.Clear();
            foreach (CameraSettings cs in _EditedConfigRecord.CameraSettingsList)
            {
                ListViewItem newRow = new ListViewItem();
                // The Tag holds the zero-based row index, which the move and source handlers use
                // as the camera number and as an index into lvCamList.Items.
                newRow.Tag = nIndex;
                lvCamList.Items.Add(newRow);
                // Rows are labelled from one: index 0 shows "Cam 1", index 2 shows "Cam 3".
                newRow.Text = "Cam " + (nIndex + 1);
                CamListViewSubItem newCam = new CamListViewSubItem(cs);
                newRow.SubItems.Add(newCam);
                nIndex += 1;
            }
            // After a rebuild nothing is selected, so this disables these buttons until
            // lvCamList_SelectedIndexChanged enables them for a chosen row.
            bRemove.Enabled = bClear.Enabled = bMoveUp.Enabled = bMoveDown.Enabled = bSource.Enabled = (lvCamList.SelectedIndices.Count == 1);
        }

        /// <summary>
        /// Offers the devices that are not already assigned and returns the one picked, or null
        /// when the picker is cancelled or returns no camera.
        /// </summary>
        private WDMCamera GetUnassignedCameraSelection()
        {

            List<WDMCamera> ValidWDMCams = BuildUnusedCamList();
            SelectCamDlg camSelectDlg = new SelectCamDlg(ValidWDMCams, false);
            if (camSelectDlg.ShowDialog() == DialogResult.OK)
                return camSelectDlg.SelectedCamera;
            return null;
        }

        /// <summary>
        /// The next camera number is the current count, used as a zero-based index; with two
        /// cameras defined the new one is number 2, shown as "Cam 3".
        /// </summary>
        private UInt16 GetNewCameraNumber()
        {
            return (UInt16)_EditedConfigRecord.CameraSettingsList.Count;

        }

        /// <summary>
        /// Returns the edited settings when the properties dialog is confirmed, or null on cancel;
        /// callers treat null as "leave things unchanged".
        /// </summary>
        private CameraSettings GetCameraOptions(CameraSettings camSettings)
        {
            CameraSettings newSettings;
            using (CamOptionsDlg camOptsDlg = new CamOptionsDlg(camSettings))
            {
                if (camOptsDlg.ShowDialog() == DialogResult.OK)
                    newSettings = camOptsDlg.EditedRecord;
                else
                    newSettings = null;
            }
            return newSettings;
        }


        private void bNewCamera_Click(object sender, EventArgs e)
        {
            // The camera count is capped by the record's MaxCams; at the limit a message box is
            // shown instead of the picker.
            if (_EditedConfigRecord.NumCamsDefined < _EditedConfigRecord.MaxCams)
            {
                WDMCamera cameraSelected = GetUnassignedCameraSelection();
                if (cameraSelected == null)
                    return;

                WDMCamControl camControl = WDMCamControl.BuildCamControl(cameraSelected, this);
                // A new camera starts from default settings at 320 by 240 and takes the next free
                // number.
                CameraSettings cameraSettings = new CameraSettings(GetNewCameraNumber(), camControl.UniqueID, camControl.FriendlyName, 320, 240, camControl.isNetsnapIPCam);
                // IP cameras need their options entered before they can be added; cancelling that
                // dialog abandons the whole addition.
                if (cameraSettings.IsIPCamera == true)
                {
                    cameraSettings = GetCameraOptions(cameraSettings);
                    if (cameraSettings == null)
                        return;
                }

                _EditedConfigRecord.CameraSettingsList.Add(cameraSettings);
                // The list view is rebuilt from the record, so the new camera shows up as the last
                // row.
                SetCamTabValues();
                ControlValueChanged(this, null);
            }
            else
                MessageBox.Show(this, "Camera count exceeds license. Please upgrade your license to add more cameras.", "Max Camera count reached", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }
        /// <summary>
        /// Replaces the device behind the selected row while keeping its camera number, taken from
        /// the row's Tag.
        /// </summary>
        private void bSource_Click(object sender, EventArgs e)
        {
            List<WDMCamera> ValidWDMCams = BuildUnusedCamList();
            SelectCamDlg camSelectDlg = new SelectCamDlg(ValidWDMCams, false);
            if (camSelectDlg.ShowDialog() == DialogResult.OK)
            {
                WDMCamera cameraSelected = camSelectDlg.SelectedCamera;
                if (cameraSelected != null)
                {
                    WDMCamControlBase camControl = WDMCamControl.BuildCamControl(cameraSelected, this);
                    int CamNumber = (int)lvCamList.SelectedItems[0].Tag;
                    // The settings are rebuilt from defaults, so caption and recording values from
                    // the old source are not carried over.
                    CameraSettings cameraSettings = new CameraSettings((UInt16)CamNumber, camControl.UniqueID, camControl.FriendlyName, 320, 240, camControl.isNetsnapIPCam);
                    if (camControl.isNetsnapIPCam)
                    {
                        cameraSettings = GetCameraOptions(cameraSettings);
                        if (cameraSettings == null)
                            return;
                    }

                    // Change the source of the camera but reset the other fields to defaults.
                    CamListViewSubItem camList = (CamListViewSubItem)lvCamList.SelectedItems[0].SubItems[1];
                    camList.CamSetting = cameraSettings;
                    // Writes the new settings into the record at the row's camera number as well
                    // as into the row, so the list and record stay in step.
                    _EditedConfigRecord.SetCamConfigRecord(cameraSettings, (UInt16)CamNumber);
                    ControlValueChanged(this, null);
                    bCamOptions.Enabled = true;
                }
            }
        }
        private void lvCamList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndexChanged also fires when the selection is cleared, and then there is no
            // row to inspect.
            if (lvCamList.SelectedItems.Count < 1)
                return;
            int CamNumber = (int)lvCamList.SelectedItems[0].Tag;
            CamListViewSubItem camList = (CamListViewSubItem)lvCamList.SelectedItems[0].SubItems[1];
            bool bCameraSelected = camList.CamSetting != null;
            // Up is offered for every row but the first and Down for every row but the last; with
            // three rows, row index 2 enables only Up.
            bMoveUp.Enabled = CamNumber > 0;
            bMoveDown.Enabled = CamNumber < (lvCamList.Items.Count - 1);
            bSource.Enabled = (lvCamList.SelectedItems.Count == 1);
            // A row emptied by Remove has null settings, so Remove, Clear and Properties stay
            // disabled for it.
            bRemove.Enabled = bCameraSelected;
            bCamOptions.Enabled = false;
            bClear.Enabled = bCameraSelected;
            if (bCameraSelected)
                bCamOptions.Enabled = true;
        }

        /// <summary>
        /// Swaps the settings of the selected row with the row above and renumbers both, while the
        /// rows and their "Cam n" labels and Tags stay where they are.
        /// </summary>
        private void bMoveUp_Click(object sender, EventArgs e)
        {
            if (lvCamList.SelectedItems.Count != 1)
                return;

            int CamNumber = (int)lvCamList.SelectedItems[0].Tag;
            CamListViewSubItem camList = (CamListViewSubItem)lvCamList.SelectedItems[0].SubItems[1];
            // CamNumber - 1 is a valid index only because the button is disabled on the first row.
            CamListViewSubItem camListAbove = (CamListViewSubItem)lvCamList.Items[CamNumber - 1].SubItems[1];
            CameraSettings C, D;
            C = camList.CamSetting;
            if (C != null)
                C.CamNumber = (ushort)(CamNumber - 1);
            D = camListAbove.CamSetting;
            if (D != null)
                D.CamNumber = (ushort)(CamNumber);
            camListAbove.CamSetting = C;
            camList.CamSetting = D;
            // Moving the selection with the settings makes repeated clicks keep shifting the same
            // camera.
            lvCamList.Items[CamNumber].Selected = false;
            lvCamList.Items[CamNumber - 1].Selected = true;
            ControlValueChanged(this, null);
        }

        /// <summary>
        /// Mirror image of bMoveUp_Click: swaps with the row below, whose index exists because the
        /// button is disabled on the last row.
        /// </summary>
        private void bMoveDown_Click(object sender, EventArgs e)
        {
            if (lvCamList.SelectedItems.Count != 1)
                return;

            int CamNumber = (int)lvCamList.SelectedItems[0].Tag;
            CamListViewSubItem camList = (CamListViewSubItem)lvCamList.SelectedItems[0].SubItems[1];
            CamListViewSubItem camListBelow = (CamListViewSubItem)lvCamList.Items[CamNumber + 1].SubItems[1];
            CameraSettings C, D;
            C = camList.CamSetting;
            if (C != null)
                C.CamNumber = (ushort)(CamNumber + 1);
            D = camListBelow.CamSetting;
            if (D != null)
                D.CamNumber = (ushort)(CamNumber);
            camListBelow.CamSetting = C;
            camList.CamSetting = D;
            lvCamList.Items[CamNumber].Selected = false;
            lvCamList.Items[CamNumber + 1].Selected = true;
            ControlValueChanged(this, null);
        }

        /// <summary>
        /// Opens the properties dialog for the selected row and, on OK, stores the result in the
        /// row and in the record under its own camera number.
        /// </summary>
        private void bCamOptions_Click(object sender, EventArgs e)
        {
            if (lvCamList.SelectedItems.Count != 1)
                return;
            CamListViewSubItem camList = (CamListViewSubItem)lvCamList.SelectedItems[0].SubItems[1];
            CameraSettings camSettings = camList.CamSetting;
            camSettings = GetCameraOptions(camSettings);
            if (camSettings == null)
                return;

            camList.CamSetting = camSettings;
            _EditedConfigRecord.SetCamConfigRecord(camSettings, camSettings.CamNumber);
            ControlValueChanged(this, null);

        }

        /// <summary>
        /// The selected row is assumed to hold settings, since Remove is disabled for empty rows.
        /// </summary>
        private void bRemove_Click(object sender, EventArgs e)
        {
            if (lvCamList.SelectedItems.Count != 1)
                return;
            CamListViewSubItem camList = (CamListViewSubItem)lvCamList.SelectedItems[0].SubItems[1];
            // The row stays in the list with empty settings, and the record deletes the camera by
            // its number. Remove, Clear and Properties are disabled for the emptied row.
            lvCamList.SelectedItems[0].SubItems[1] = new CamListViewSubItem(null);
            _EditedConfigRecord.DeleteCamera(camList.CamSetting.CamNumber);
            bRemove.Enabled = bClear.Enabled = bCamOptions.Enabled = false;
            ControlValueChanged(this, null);
        }

        /// <summary>
        /// Puts a placeholder camera from the record into the slot and shows what the record now
        /// holds for that number, so the row stays populated.
        /// </summary>
        private void bClear_Click(object sender, EventArgs e)
        {
            if (lvCamList.SelectedItems.Count != 1)
                return;
            CamListViewSubItem camList = (CamListViewSubItem)lvCamList.SelectedItems[0].SubItems[1];
            _EditedConfigRecord.SetDummyCamera(camList.CamSetting.CamNumber);
            lvCamList.SelectedItems[0].SubItems[1] = new CamListViewSubItem(_EditedConfigRecord.GetCameraConfig(camList.CamSetting.CamNumber));
            ControlValueChanged(this, null);
        }

        /// <summary>
        /// Loads one combo with every camera of the edited record and selects the first; the flag
        /// stops ControlValueChanged and the caption handler from treating this fill as a user
        /// edit.
        /// </summary>
        private void FillComboBoxWithCams(ComboBox cb)
        {
            bPopulatingListBox = true;
            cb.Items.Clear();
            foreach (CameraSettings cs in _EditedConfigRecord.CameraSettingsList)
            {
                cb.Items.Add(new CamListComboEntryItem(cs, cs.CamNumber));
            }
            if (cb.Items.Count > 0)
                cb.SelectedIndex = 0;
            bPopulatingListBox = false;
        }

        /// <summary>
        /// Lists the devices that may be offered for a row: IP cameras are offered every time,
        /// while other devices are dropped if any row already uses their unique ID.
        /// </summary>
        private List<WDMCamera> BuildUnusedCamList()
        {
            List<WDMCamera> ValidWDMCams = new List<WDMCamera>();
            bool bAlreadyDefined;
            foreach (WDMCamera vwc in WDMCamera.EnumerateWDMCams())
            {
                // Enumeration stops at the first null entry, so any devices after it are not
                // offered.
                if (vwc == null)
                    break;
                bAlreadyDefined = false;
                if (vwc.isNetsnapIPCam) 
                {
                    ValidWDMCams.Add(vwc);
                }
                else
                {
                    foreach (ListViewItem lvi in lvCamList.Items)
                    {
                        CamListViewSubItem camItem = (CamListViewSubItem)lvi.SubItems[1];
                        // Empty rows (null settings) never count as using a device.
                        if (camItem.CamSetting != null && camItem.CamSetting.UniqueIdentifier.CompareTo(vwc.UniqueID) == 0)
                        {
                            bAlreadyDefined = true;
                            break;
                        }
                    }
                    if (!bAlreadyDefined)
                        ValidWDMCams.Add(vwc);
                }
            }
            return ValidWDMCams;
        }

        /// <summary>
        /// Copies every page into the two records before saving. The button's DialogResult is OK,
        /// so the dialog closes even when a save fails and only a message box reports it.
        /// </summary>
        private void bSave_Click(object sender, EventArgs e)
        {
            SaveOptionsValues();
            SaveServerValues();
            // This captures the caption and recording fields of the camera currently shown, which
            // otherwise are only stored when another camera is chosen.
            SaveValuesForSelectedCamera();
            SaveOtherValues();

            Logger.Append(false, Logger.LogType.MAIN, "Saving Configuration");
            // The configuration is saved first, and a failure there does not stop the options from
            // being saved.
            if (!_EditedConfigRecord.Save())
                MessageBox.Show("Unable to save configuration record");
            Logger.Append(false, Logger.LogType.MAIN, "Saving Options");
            if (!_GeneralOptions.Save())
                MessageBox.Show("Unable to save options record");
        }

        private void SaveOtherValues()
        {
            _GeneralOptions.Other.DetailedLog = cbDetailedLogs.Checked;
            _GeneralOptions.Other.WebFolderPath = lbWebFolderPath.Text;
            _GeneralOptions.Other.RecordingsFolderPath = lbRecordingFolderPath.Text;
        }
        private void SaveOptionsValues()
        {
            _GeneralOptions.Publish.CameraCategory = cbCamCategory.Text;
            _GeneralOptions.Publish.CameraDescription = tbCamDescription.Text;
            _GeneralOptions.Publish.PublishCam = cbPublish.Checked;
            _GeneralOptions.Publish.HomePageURL = tbHomePageURL.Text;
            _GeneralOptions.Publish.OfflineURLImage = tbOfflineImageURL.Text;

        }
        /// <summary>
        /// Enables the publish fields only while publishing is checked, then marks the dialog
        /// modified.
        /// </summary>
        private void cbPublish_CheckedChanged(object sender, EventArgs e)
        {
            cbCamCategory.Enabled = cbPublish.Checked;
            tbCamDescription.Enabled = cbPublish.Checked;
            tbHomePageURL.Enabled = cbPublish.Checked;
            ControlValueChanged(this, null);
        }

        private void linkuPnPSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("http://www.camsite.example/upnp.htm");
        }

        /// <summary>
        /// True once any edit is made; drives the Save button.
        /// </summary>
        private bool bModified;
        /// <summary>
        /// While true, ControlValueChanged and the caption camera handler ignore events caused by
        /// code filling controls.
        /// </summary>
        private bool bPopulatingListBox;
        /// <summary>
        /// The combo entry whose settings the Caption and Recording controls currently show; null
        /// until a camera is chosen.
        /// </summary>
        private CamListComboEntryItem _CurrentCamSelected;
        /// <summary>
        /// The caption font being edited, built from the selected camera's font record and changed
        /// through the font dialog.
        /// </summary>
        private Font currentFont;
        private CaptionPosition currentCapPosition;
        /// <summary>
        /// Server section of the general options.
        /// </summary>
        private ServerOptionsRecord _ServerOptions;
        private GeneralOptionsRecord _GeneralOptions;
        /// <summary>
        /// The working copy that all camera edits go to and that Save writes out.
        /// </summary>
        private ConfigRecord _EditedConfigRecord;
        /// <summary>
        /// The configuration as loaded from the file.
        /// </summary>
        private ConfigRecord CurrentConfig;
        /// <summary>
        /// Common handler for every editable control: marks the dialog modified, redraws the
        /// caption preview and enables Save.
        /// </summary>
        private void ControlValueChanged(object sender, EventArgs e)
        {
            if (bPopulatingListBox)
                return;
            bModified = true;
            DrawFontOnImageBox(currentFont);
            bSave.Enabled = this.bModified;
        }
        private void bWebFolderPathButtonClick(object sender, EventArgs e)
        {
            // The dialog opens at the current folder, and the label changes only when OK is
            // pressed.
            folderBrowserDialog1.SelectedPath = lbWebFolderPath.Text;
            DialogResult result = folderBrowserDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                lbWebFolderPath.Text = folderBrowserDialog1.SelectedPath;
                ControlValueChanged(this, null);
            }
        }

        private void bRecordingsFolderPath_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.SelectedPath = lbRecordingFolderPath.Text;
            DialogResult result = folderBrowserDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                try
                {
                    // Both the Miscellaneous label and the Recording page's information label show
                    // the chosen folder.
                    lbRecordingFolder.Text = lbRecordingFolderPath.Text = folderBrowserDialog1.SelectedPath;

                    // The DirectoryInfo constructor throws on a malformed path, and the catch
                    // below then reports the folder and skips marking the dialog modified; it does
                    // not check that the folder exists.
                    DirectoryInfo di = new DirectoryInfo(lbRecordingFolderPath.Text);
                }
                catch (Exception)
                {
                    MessageBox.Show("Unable to access this folder.");
                    return;
                }
                ControlValueChanged(this, null);
            }
        }

        /// <summary>
        /// The flag suppresses ControlValueChanged while the server controls are filled.
        /// </summary>
        private void LoadServerTabValues()
        {
            bPopulatingListBox = true;
            this.tbHttpPort.Text = _GeneralOptions.Server.HttpPort.ToString();
            this.cbAnnounceToLocator.Checked = _GeneralOptions.Server.Announce;
            this.cbReportMachineNames.Checked = _GeneralOptions.Server.ReportNames;
            this.cbPortForwarding.Checked = _GeneralOptions.Server.UsePortForwarding;
            this.cbAutoStartWebServer.Checked = _GeneralOptions.Server.AutoStartServer;

            bPopulatingListBox = false;
        }

        /// <summary>
        /// Copies the server page into the options. A port that does not parse as a 16-bit unsigned
        /// number, such as "abc" or "70000", shows a message and returns before the remaining
        /// server fields are copied.
        /// </summary>
        private void SaveServerValues()
        {
            try
            {
                _GeneralOptions.Server.HttpPort = UInt16.Parse(tbHttpPort.Text);
            }
            catch
            {
                MessageBox.Show("Invalid HTTP Port number. Try 81..85 or 8080..8085");
                return;
            }
            _GeneralOptions.Server.Announce = cbAnnounceToLocator.Checked;
            _GeneralOptions.Server.ReportNames = cbReportMachineNames.Checked;
            _GeneralOptions.Server.UsePortForwarding = cbPortForwarding.Checked;
            _GeneralOptions.Server.AutoStartServer = cbAutoStartWebServer.Checked;

            return;
        }

        private void linkuPnPSupport_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the target stored in the clicked link's LinkData.
            Process.Start((string)e.Link.LinkData);
        }

        /// <summary>
        /// Filling the combo must not count as a user edit, so the previous modified state is
        /// restored and Save shows it again.
        /// </summary>
        private void tabPageCaption_Enter(object sender, EventArgs e)
        {
            bool bOriginallyModified = bModified;
            FillComboBoxWithCams(cbCaptionCameraList);
            bModified = bOriginallyModified;
            bSave.Enabled = this.bModified;
        }

        /// <summary>
        /// Also wired to the option pages' SelectedIndexChanged, so switching pages runs it as
        /// well. A pending validation error or a fill in progress stops it from saving and
        /// reloading.
        /// </summary>
        private void cbCaptionCameraList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bPendingErrors)
                return;
            if (this.bPopulatingListBox)
                return;
            // The outgoing camera's values are written back before _CurrentCamSelected is
            // replaced, otherwise edits would be lost or land on the new camera.
            SaveValuesForSelectedCamera();
            _CurrentCamSelected = (CamListComboEntryItem)cbCaptionCameraList.SelectedItem;
            LoadSettingValuesForSelectedCamera();
        }

        private void bTextColor_Click(object sender, EventArgs e)
        {
            // The swatch button's BackColor is the stored color: it seeds the dialog and receives
            // the result.
            dlgCaptionColor.SolidColorOnly = true;
            dlgCaptionColor.Color = bTextColor.BackColor;
            if (dlgCaptionColor.ShowDialog() == DialogResult.OK)
            {
                bTextColor.BackColor = dlgCaptionColor.Color;
                ControlValueChanged(this, null);
            }
        }

        private void bBackgroundColor_Click(object sender, EventArgs e)
        {
            dlgCaptionColor.SolidColorOnly = true;
            dlgCaptionColor.Color = bBackgroundColor.BackColor;
            if (dlgCaptionColor.ShowDialog() == DialogResult.OK)
            {
                bBackgroundColor.BackColor = dlgCaptionColor.Color;
                ControlValueChanged(this, null);
            }

        }

        private void cbDateFormat_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Limits the font dialog to fonts that exist, 6 to 24 points, without effects or color;
        /// ControlValueChanged runs even when the dialog is cancelled.
        /// </summary>
        private void bFont_Click(object sender, EventArgs e)
        {
            this.fontDialog1.Font = this.currentFont;
            this.fontDialog1.ShowColor = false;
            this.fontDialog1.ShowEffects = false;
            this.fontDialog1.ShowApply = false;
            this.fontDialog1.AllowVerticalFonts = false;
            this.fontDialog1.ShowColor = false;
            this.fontDialog1.ShowEffects = false;
            this.fontDialog1.FontMustExist = true;
            this.fontDialog1.MaxSize = 24;
            this.fontDialog1.MinSize = 6;
            if (fontDialog1.ShowDialog() == DialogResult.OK)
            {
                this.currentFont = this.fontDialog1.Font;
            }
            ControlValueChanged(this, null);
        }

        /// <summary>
        /// Redraws the preview with the caption at the newly chosen position and marks the dialog
        /// modified.
        /// </summary>
        private void capPositioner1_SelectionChanged()
        {
            DrawFontOnImageBox(this.currentFont);
            ControlValueChanged(this, null);
        }

        /// <summary>
        /// Draws a sample caption on a fresh test-pattern image: the font name and point size, for
        /// example "Arial Size: 12", drawn in the text color over a background-colored box placed
        /// by the caption position.
        /// </summary>
        private void DrawFontOnImageBox(Font fontToUse)
        {
            // The previous preview bitmap is disposed only after the box holds the new one, so the
            // control never shows a disposed image.
            Image oldPreview = this.pbFontPreview.Image;
            this.pbFontPreview.Image = Resources.TestPattern320;
            if (oldPreview != null)
                oldPreview.Dispose();
            // With no font chosen yet, the plain test pattern is left showing.
            if (currentFont == null)
                return;
            Graphics g = Graphics.FromImage(this.pbFontPreview.Image);
            SolidBrush tbBrush = new SolidBrush(this.bTextColor.BackColor);
            PointF ptText;
            SizeF szBack;
            RectangleF rectBack;
            string pname = String.Format("{0} Size: {1}", fontToUse.Name, fontToUse.SizeInPoints);

            // The text position is computed for a 320 by 240 frame, the size of the preview image.
            ptText = Utility.GetOverlayPositionCoordinates(pname, // Text to draw.
                new Rectangle(0, 0, 320, 240), // Rectangle to paint on
                 this.capPositioner1.SelectedPosition,   // Caption position
                FontRec(currentFont.Name, currentFont.Style, currentFont.Unit, currentFont.SizeInPoints));

            // The background box is measured from the same string, font and origin, so it exactly
            // covers the drawn text.
            szBack = g.MeasureString(pname, fontToUse, ptText, StringFormat.GenericDefault);
            rectBack = new RectangleF(ptText, szBack);
            using (SolidBrush bgBrush = new SolidBrush(this.bBackgroundColor.BackColor))
                g.FillRectangle(bgBrush, rectBack);
            g.DrawString(pname, fontToUse, tbBrush, ptText);
            g.Dispose();
            tbBrush.Dispose();
            this.pbFontPreview.Invalidate();
        }

        /// <summary>
        /// Same as tabPageCaption_Enter for the Recording page; here the fill also reaches
        /// cbRecordingCameraList_SelectedIndexChanged, which loads the first camera.
        /// </summary>
        private void tabPageRecording_Enter(object sender, EventArgs e)
        {
            bool bOriginallyModified = bModified;
            FillComboBoxWithCams(cbRecordingCameraList);
            bModified = bOriginallyModified;
            bSave.Enabled = this.bModified;
        }

        /// <summary>
        /// Unlike the caption handler this one does not check bPopulatingListBox, so it also runs
        /// when FillComboBoxWithCams selects the first entry.
        /// </summary>
        private void cbRecordingCameraList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bPendingErrors)
                return;

            SaveValuesForSelectedCamera();
            this.lbRecordingFolder.Text = this.lbRecordingFolderPath.Text;
            _CurrentCamSelected = (CamListComboEntryItem)cbRecordingCameraList.SelectedItem;
            LoadSettingValuesForSelectedCamera();
        }

        private void cbEnableRecording_CheckedChanged(object sender, EventArgs e)
        {
            ControlValueChanged(this, null);
        }
        private void cbVideoFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            ControlValueChanged(this, null);
        }

        /// <summary>
        /// Copies the selected camera's settings into the Caption and Recording controls; the flag
        /// keeps these programmatic changes from marking the dialog modified.
        /// </summary>
        private void LoadSettingValuesForSelectedCamera()
        {
            if (_CurrentCamSelected == null)
                return;
            if (_CurrentCamSelected.CamSetting == null)
                return;
            bPopulatingListBox = true;

            // A stored format with no matching RecordingFormat value is replaced by MP4 in the
            // settings themselves.
            if (!Enum.IsDefined(typeof(RecordingFormat), _CurrentCamSelected.CamSetting.VideoRecordingFormat))
                _CurrentCamSelected.CamSetting.VideoRecordingFormat = RecordingFormat.MP4;

            // DaysToKeep is a general option, yet it is loaded and saved together with the
            // per-camera fields.
            tbDaysToKeep.Text = _GeneralOptions.Other.DaysToKeep.ToString();
            cbEnableRecording.Checked = _CurrentCamSelected.CamSetting.EnableRecording;
            // Enum values are used directly as combo positions, so their order has to match the
            // combo items.
            cbVideoFormat.SelectedIndex = (int)_CurrentCamSelected.CamSetting.VideoRecordingFormat;
            // Stored in seconds but shown in minutes: 900 seconds shows as "15".
            tbMaxFileDuration.Text = (_CurrentCamSelected.CamSetting.MaxSecondsPerSegment / 60).ToString();
            bTextColor.BackColor = _CurrentCamSelected.CamSetting.CaptionTextColor;
            bBackgroundColor.BackColor = _CurrentCamSelected.CamSetting.CaptionTextBackground;
            tbCaptionText.Text = _CurrentCamSelected.CamSetting.CaptionText;
            cbDateFormat.SelectedIndex = (int)_CurrentCamSelected.CamSetting.DateStampFormat;
            cbTimeFormat.SelectedIndex = (int)_CurrentCamSelected.CamSetting.TimeStampFormat;
            this.currentCapPosition = _CurrentCamSelected.CamSetting.CapPosition;
            this.capPositioner1.SelectedPosition = _CurrentCamSelected.CamSetting.CapPosition;

            currentFont = new Font(_CurrentCamSelected.CamSetting.CaptionFontRecord.FamilyName, _CurrentCamSelected.CamSetting.CaptionFontRecord.EmSize,
                _CurrentCamSelected.CamSetting.CaptionFontRecord.Style, _CurrentCamSelected.CamSetting.CaptionFontRecord.Unit);
            // The preview is redrawn with the loaded font, position and colors.
            DrawFontOnImageBox(currentFont);

            bPopulatingListBox = false;
        }

        /// <summary>
        /// Writes the Caption and Recording controls back into the settings of _CurrentCamSelected;
        /// does nothing when no camera or an empty slot is selected.
        /// </summary>
        private void SaveValuesForSelectedCamera()
        {
            if (_CurrentCamSelected != null)
            {
                if (_CurrentCamSelected.CamSetting == null)
                    return;

                // Parse throws on text that is not a number; the Validating handlers are the step
                // that rejects such text first.
                _GeneralOptions.Other.DaysToKeep = Int32.Parse(this.tbDaysToKeep.Text);
                _CurrentCamSelected.CamSetting.EnableRecording = cbEnableRecording.Checked;
                _CurrentCamSelected.CamSetting.VideoRecordingFormat = (RecordingFormat)cbVideoFormat.SelectedIndex;
                // Minutes back to seconds: "15" becomes 900.
                _CurrentCamSelected.CamSetting.MaxSecondsPerSegment = UInt16.Parse(tbMaxFileDuration.Text) * 60;
                _CurrentCamSelected.CamSetting.CaptionTextColor = bTextColor.BackColor;
                _CurrentCamSelected.CamSetting.CaptionTextBackground = bBackgroundColor.BackColor;
                _CurrentCamSelected.CamSetting.CaptionText = tbCaptionText.Text;
                _CurrentCamSelected.CamSetting.DateStampFormat = (CaptionDateStampFormat)cbDateFormat.SelectedIndex;
                _CurrentCamSelected.CamSetting.TimeStampFormat = (CaptionTimeStampFormat)cbTimeFormat.SelectedIndex;

                // Name, style and unit come from the edited font, and EmSize comes from Font.Size,
                // which is in that unit.
                _CurrentCamSelected.CamSetting.CaptionFontRecord.FamilyName = currentFont.Name;
                _CurrentCamSelected.CamSetting.CaptionFontRecord.Style = this.currentFont.Style;
                _CurrentCamSelected.CamSetting.CaptionFontRecord.Unit = this.currentFont.Unit;
                _CurrentCamSelected.CamSetting.CaptionFontRecord.EmSize = currentFont.Size;
                _CurrentCamSelected.CamSetting.CapPosition = capPositioner1.SelectedPosition;
            }

        }
        /// <summary>
        /// Packs font fields into the record type that Utility.GetOverlayPositionCoordinates takes.
        /// </summary>
        private SerializableFontRec FontRec(string sname, FontStyle fsStyle, GraphicsUnit guu, float fsize)
        {
            return new SerializableFontRec()
            {
                FamilyName = sname,
                Style = fsStyle,
                Unit = guu,
                EmSize = fsize
            };
        }
        private void tbRecordingBaseFname_TextChanged(object sender, EventArgs e)
        {
            ControlValueChanged(this, null);
        }

        /// <summary>
        /// Once the field passes validation, the block on switching cameras is lifted.
        /// </summary>
        private void tbMaxFileDuration_Validated(object sender, EventArgs e)
        {
            bPendingErrors = false;
        }

        /// <summary>
        /// Accepts whole minutes from 1 to 60. Setting e.Cancel keeps focus in the box, and
        /// bPendingErrors blocks camera switching until the value is valid. "0" is rejected by the
        /// range check, and "abc" or "70000" by the parse failing.
        /// </summary>
        private void ValidateMaxSegmentLength(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                int nv = UInt16.Parse(tbMaxFileDuration.Text);
                if (nv < 1 || nv > 60)
                {
                    e.Cancel = true;
                    MessageBox.Show("Use a value between 1 and 60 minutes");
                    bPendingErrors = true;
                    tbMaxFileDuration.Select(0, tbMaxFileDuration.Text.Length);
                    return;
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
                MessageBox.Show("Must be a number between 1 and 60");
                bPendingErrors = true;
                tbMaxFileDuration.Select(0, tbMaxFileDuration.Text.Length);
            }
        }

        /// <summary>
        /// Set by either Validating handler on bad input and cleared by the matching Validated
        /// handler; while set, the camera combos do not switch cameras.
        /// </summary>
        bool bPendingErrors;

        private void tbDaysToKeep_Validated(object sender, EventArgs e)
        {
            bPendingErrors = false;
        }

        /// <summary>
        /// Accepts any whole number of 0 or more; "-5" fails the range check and text that is not a
        /// number fails to parse, with the same focus and flag handling as
        /// ValidateMaxSegmentLength.
        /// </summary>
        private void ValidateDaysToKeep(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                int nv = Int32.Parse(tbDaysToKeep.Text);
                if (nv < 0)
                {
                    e.Cancel = true;
                    MessageBox.Show("Use numeric value of 0 or greater");
                    bPendingErrors = true;
                    tbDaysToKeep.Select(0, tbDaysToKeep.Text.Length);
                    return;
                }
            }
            catch (Exception)
            {
                e.Cancel = true;
                MessageBox.Show("Must be a number greater or equal to 0");
                bPendingErrors = true;
                tbDaysToKeep.Select(0, tbDaysToKeep.Text.Length);
            }
        }

        private void treePreferences_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode tn = e.Node;
            // Each tree node's Tag holds the Name of the page it shows, so the page is selected by
            // that name.
            ntbOptionPages.SelectTab((string)tn.Tag);
        }

        private void bHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // The help file path is relative, and any exception from opening it is reported as
                // a missing help file.
                Help.ShowHelp(this, "help/BraraVia.chm", "OptionDialogs.htm");
            }
            catch (Exception)
            {
                MessageBox.Show("Could not find help file", "No Help File", MessageBoxButtons.OK, MessageBoxIcon.Warning);  // No Help Found
            }        
        }
    }
}
