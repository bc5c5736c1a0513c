/*
 * Collects the licence number, key and e-mail address in three rows below a message whose wording
 * changes on first use. The getters return the box contents trimmed of surrounding white space,
 * while the setters store values as given.
 */
using System.Windows.Forms;

namespace BraraVia
{
    /// <summary>
    /// Asks for the licence number, key and e-mail address to register with the lookup service.
    /// </summary>
    public class RegistrationDlg : Form
    {
        private TextBox tbLicenseNumber;
        private TextBox tbKey;
        private TextBox tbEmail;

        public RegistrationDlg(bool firstTime)
        {
            DialogLayout.Setup(this, "BraraVia Registration", 420, 190, new Button { Text = "OK" }, new Button { Text = "Cancel" });
            DialogLayout.AddText(this, firstTime
                ? "Welcome to BraraVia. Enter your licence to register this installation with the lookup service."
                : "Enter the licence to register this installation with the lookup service.", 12, 36);
            // Fields start at 52, so the 36-pixel message that begins at y 12 ends at 48, just
            // above the first row.
            tbLicenseNumber = DialogLayout.AddField(this, "License number:", 0, 52);
            tbKey = DialogLayout.AddField(this, "Key:", 1, 52);
            tbEmail = DialogLayout.AddField(this, "E-mail address:", 2, 52);
        }

        public string LicenseNumber
        {
            // Trimmed on every read, so a value set with leading or trailing spaces reads back
            // without them.
            get { return tbLicenseNumber.Text.Trim(); }
            set { tbLicenseNumber.Text = value; }
        }

        public string Key
        {
            get { return tbKey.Text.Trim(); }
            set { tbKey.Text = value; }
        }

        public string EmailAddress
        {
            get { return tbEmail.Text.Trim(); }
            set { tbEmail.Text = value; }
        }
    }
}
