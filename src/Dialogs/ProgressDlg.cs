using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BraraVia.Announcer;

namespace BraraVia
{
    /// <summary>
    /// A window that shows the progress of a job running in the background.
    /// </summary>
    public class ProgressDlg : Form
    {
        protected Label lbProgress;
        protected ProgressBar pbProgress;

        public ProgressDlg()
        {
            DialogLayout.Setup(this, "Please wait", 360, 90, null, null);
            ControlBox = false;
            lbProgress = DialogLayout.AddText(this, "", 12, 20);
            pbProgress = new ProgressBar { Location = new Point(12, 45), Size = new Size(336, 20), Style = ProgressBarStyle.Marquee };
            Controls.Add(pbProgress);
        }
    }

    /// <summary>
    /// Registers (or refreshes) the licence with the lookup service while it is shown. On success
    /// Config is the updated record and the dialog closes with OK; otherwise it shows the reason
    /// and closes with Cancel.
    /// </summary>
    public class RegProgressDlg : ProgressDlg
    {
        private readonly string _licenseNumber, _key, _email;
        private readonly bool _refreshOnly;
        private readonly BackgroundWorker _worker = new BackgroundWorker { WorkerReportsProgress = true };
        private QuickRegistrationJob _job;

        internal ConfigRecord Config { get; set; }

        public RegProgressDlg(string licenseNumber, string key, string email, bool refreshOnly)
        {
            _licenseNumber = licenseNumber;
            _key = key;
            _email = email;
            _refreshOnly = refreshOnly;
            Text = refreshOnly ? "Refreshing License" : "Registering";
            _worker.DoWork += (s, e) => e.Result = _job.Run(_licenseNumber, _key, _email, _refreshOnly);
            _worker.ProgressChanged += (s, e) => lbProgress.Text = _job.ProgressMessage;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Shown += (s, e) =>
            {
                _job = new QuickRegistrationJob(_worker, Config);
                _worker.RunWorkerAsync();
            };
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && (int)e.Result == 0)
            {
                Config = _job.UpdatedConfigRecord;
                DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show(this, e.Error != null ? e.Error.Message : _job.ErrorMsg, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            DialogResult = DialogResult.Cancel;
        }
    }
}
