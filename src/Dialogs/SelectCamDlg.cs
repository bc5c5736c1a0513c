/*
 * Fills a list box with the given camera objects, shown by their ToString text, and returns the
 * chosen one after OK. Double-clicking the list also closes the dialog with OK.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BraraVia
{
    /// <summary>
    /// Lists the capture devices; SelectedCamera is the chosen one after OK, or null.
    /// </summary>
    public class SelectCamDlg : Form
    {
        private ListBox lbCameras;

        public SelectCamDlg(List<WDMCamera> cameras, bool firstTime)
        {
            DialogLayout.Setup(this, "Select Camera", 360, 230, new Button { Text = "OK" }, new Button { Text = "Cancel" });
            DialogLayout.AddText(this, firstTime ? "No camera is set up yet. Choose the camera to use:" : "Choose a camera:", 12, 20);
            lbCameras = new ListBox { Location = new Point(12, 36), Size = new Size(336, 140) };
            foreach (WDMCamera cam in cameras)
                lbCameras.Items.Add(cam);
            // With an empty camera list nothing is selected, so SelectedCamera is null even after
            // OK.
            if (lbCameras.Items.Count > 0)
                lbCameras.SelectedIndex = 0;
            lbCameras.DoubleClick += delegate { DialogResult = DialogResult.OK; };
            Controls.Add(lbCameras);
        }

        public WDMCamera SelectedCamera
        {
            // Returns the current selection whichever way the dialog closed, so callers check the
            // dialog result first.
            get { return lbCameras.SelectedItem as WDMCamera; }
        }
    }
}
