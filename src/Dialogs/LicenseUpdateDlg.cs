/*
 * Shows the licence text and whether it has expired, and asks whether to fetch the current
 * licence. The message is built in OnLoad, so LicenseString and isExpired must be set before the
 * dialog is shown.
 */
using System.Windows.Forms;

namespace BraraVia
{
    /// <summary>
    /// Offers to update the licence from the lookup service. OK asks for the update.
    /// </summary>
    public class LicenseUpdateDlg : Form
    {
        private Label lbLicense;

        public LicenseUpdateDlg()
        {
            DialogLayout.Setup(this, "License Update", 380, 120, new Button { Text = "Update" }, new Button { Text = "Cancel" });
            // Left empty here because the text depends on properties set after construction.
            lbLicense = DialogLayout.AddText(this, "", 12, 60);
        }

        public string LicenseString { get; set; }

        public bool isExpired { get; set; }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            lbLicense.Text = "License: " + LicenseString + "\r\n" +
                (isExpired ? "This license has expired. " : "") + "Get the current license from the lookup service?";
        }
    }
}
