/*
 * Shows a modal message with one OK button that closes itself a given number of seconds after it
 * appears. The constructor is private, so Show is the only way to use it from outside, and it
 * builds, shows and disposes the box.
 */
using System.Windows.Forms;

namespace BraraVia
{
    /// <summary>
    /// A message box that closes itself after a number of seconds.
    /// </summary>
    public class TimedMessageBox : Form
    {
        private Timer _timer = new Timer();

        private TimedMessageBox(string text, string caption, int seconds)
        {
            DialogLayout.Setup(this, caption, 380, 110, new Button { Text = "OK" }, null);
            DialogLayout.AddText(this, text, 12, 50);
            _timer.Interval = seconds * 1000;
            _timer.Tick += delegate { _timer.Stop(); Close(); };
            // Starting the timer on Shown counts the time from when the box appears, not from
            // construction.
            Shown += delegate { _timer.Start(); };
        }

        public static void Show(string text, string caption, int seconds)
        {
            using (TimedMessageBox box = new TimedMessageBox(text, caption, seconds))
                box.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
