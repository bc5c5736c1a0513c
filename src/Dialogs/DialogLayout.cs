/*
 * Builds the common frame of the small dialogs. Setup fixes the title, border, size and OK and
 * Cancel buttons. AddField and AddText size their rows from the form's client width, so Setup must
 * run before them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BraraVia
{
    /// <summary>
    /// Shared layout of the program's small dialogs: a fixed dialog with labelled rows and OK and
    /// Cancel buttons at the bottom right.
    /// </summary>
    internal static class DialogLayout
    {
        internal static void Setup(Form dlg, string title, int width, int height, Button ok, Button cancel)
        {
            dlg.Text = title;
            dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
            dlg.MaximizeBox = false;
            dlg.MinimizeBox = false;
            dlg.ShowInTaskbar = false;
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.ClientSize = new Size(width, height);
            // Buttons are placed right to left from 12 pixels inside the right edge, each 81
            // pixels (75 wide plus a 6-pixel gap) further left. Example: width 420 puts Cancel at
            // x 327 and OK at x 246, both 35 pixels above the bottom.
            int x = width - 12;
            foreach (Button b in new[] { cancel, ok })
            {
                // A null button takes no slot, so a lone OK sits where Cancel would be.
                if (b == null)
                    continue;
                b.Size = new Size(75, 23);
                x -= 81;
                b.Location = new Point(x, height - 35);
                dlg.Controls.Add(b);
            }
            if (ok != null)
            {
                ok.DialogResult = DialogResult.OK;
                dlg.AcceptButton = ok;
            }
            if (cancel != null)
            {
                cancel.DialogResult = DialogResult.Cancel;
                dlg.CancelButton = cancel;
            }
        }

        /// <summary>Adds a label and a text box in the given row; returns the text box.</summary>
        internal static TextBox AddField(Form dlg, string label, int row, int top)
        {
            // Rows are 30 pixels apart, and the label sits 3 pixels lower than its box. Example:
            // row 2 with top 12 puts the box at y 72.
            Label l = new Label { Text = label, AutoSize = true, Location = new Point(12, top + row * 30 + 3) };
            // Example: at width 420 the box starts at x 130, is 278 wide and ends 12 pixels from
            // the right edge.
            TextBox t = new TextBox { Location = new Point(130, top + row * 30), Width = dlg.ClientSize.Width - 142 };
            dlg.Controls.Add(l);
            dlg.Controls.Add(t);
            return t;
        }

        internal static Label AddText(Form dlg, string text, int top, int height)
        {
            Label l = new Label { Text = text, Location = new Point(12, top), Size = new Size(dlg.ClientSize.Width - 24, height) };
            dlg.Controls.Add(l);
            return l;
        }
    }
}
