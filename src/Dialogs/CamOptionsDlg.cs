/*
 * Shows a copy of a camera's settings in five text boxes and writes the boxes back into that copy
 * only when the dialog closes with OK. The caller reads the result from EditedRecord, so edits
 * never go to the object passed in.
 */
using System.Windows.Forms;

namespace BraraVia
{
    /// <summary>
    /// Edits a copy of a camera's settings: its description and, for a network camera, its
    /// address, stream page, user name and password. EditedRecord is the copy.
    /// </summary>
    public class CamOptionsDlg : Form
    {
        private CameraSettings _edited;
        private TextBox tbDescription, tbBaseUrl, tbStreamPage, tbUsername, tbPassword;

        public CamOptionsDlg(CameraSettings cs)
        {
            // The copy is made with the CameraSettings copy constructor, and this dialog writes
            // only to the copy.
            _edited = new CameraSettings(cs);
            DialogLayout.Setup(this, "Camera Options", 420, 215, new Button { Text = "OK" }, new Button { Text = "Cancel" });
            tbDescription = DialogLayout.AddField(this, "Description:", 0, 12);
            tbBaseUrl = DialogLayout.AddField(this, "Camera URL:", 1, 12);
            tbStreamPage = DialogLayout.AddField(this, "Stream page:", 2, 12);
            tbUsername = DialogLayout.AddField(this, "User name:", 3, 12);
            tbPassword = DialogLayout.AddField(this, "Password:", 4, 12);
            tbPassword.UseSystemPasswordChar = true;
            tbDescription.Text = _edited.UsersDescription;
            tbBaseUrl.Text = _edited.BaseUrl;
            tbStreamPage.Text = _edited.StreamPage;
            tbUsername.Text = _edited.Username;
            tbPassword.Text = _edited.Password;
            // For a camera that is not a network camera only the description can be edited; the
            // other boxes still show their loaded values and are written back on OK.
            tbBaseUrl.Enabled = tbStreamPage.Enabled = tbUsername.Enabled = tbPassword.Enabled = _edited.IsIPCamera;
            FormClosing += (s, e) =>
            {
                // Closing with Cancel, Escape or the close box keeps the copy exactly as it was
                // loaded.
                if (DialogResult != DialogResult.OK)
                    return;
                _edited.UsersDescription = tbDescription.Text;
                _edited.BaseUrl = tbBaseUrl.Text;
                _edited.StreamPage = tbStreamPage.Text;
                _edited.Username = tbUsername.Text;
                _edited.Password = tbPassword.Text;
            };
        }

        /// <summary>
        /// After Cancel this still returns the copy, unchanged since the constructor.
        /// </summary>
        public CameraSettings EditedRecord
        {
            get { return _edited; }
        }
    }
}
