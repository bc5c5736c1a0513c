using System.Windows.Forms;

namespace BraraVia
{
    /// <summary>
    /// Says that the web server could not listen on its port. OK tries again, Cancel gives up.
    /// </summary>
    public class HttpPermissionsDlg : Form
    {
        public HttpPermissionsDlg(int port)
        {
            DialogLayout.Setup(this, "Web Server", 400, 120, new Button { Text = "Retry" }, new Button { Text = "Cancel" });
            DialogLayout.AddText(this, "The web server could not listen on port " + port + ". The port may be in use by another " +
                "program, or this account may not be allowed to use it. Free the port or change it in the options, then retry.", 12, 60);
        }
    }
}
