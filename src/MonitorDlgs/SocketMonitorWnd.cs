/*
 * Lists a tracker's web sessions in four columns and rebuilds the whole list on load and on every
 * SessionCountChanged call. That call hands the rebuild to the window's thread with BeginInvoke
 * rather than touching the list itself. Setting SessionTracker does not refresh the list; the new
 * tracker is read at the next rebuild.
 */
using System;
using System.Windows.Forms;
using BraraVia.WebServices;

namespace BraraVia.MonitorDlgs
{
    /// <summary>
    /// Lists the web sessions of a tracker: id, client address, type and start time.
    /// </summary>
    public class SocketMonitorWnd : Form
    {
        private ListView lvSessions;
        private WebSessionTracker _tracker;

        public SocketMonitorWnd()
        {
            Text = "Session Monitor";
            ClientSize = new System.Drawing.Size(520, 260);
            lvSessions = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            lvSessions.Columns.Add("ID", 50);
            lvSessions.Columns.Add("Client", 140);
            lvSessions.Columns.Add("Type", 150);
            lvSessions.Columns.Add("Started", 160);
            Controls.Add(lvSessions);
            Load += delegate { RefreshList(); };
        }

        public WebSessionTracker SessionTracker
        {
            get { return _tracker; }
            set { _tracker = value; }
        }

        /// <summary>
        /// Raised by the tracker on server threads; the list is refreshed on the window's thread.
        /// </summary>
        public void SessionCountChanged()
        {
            // Calls before the handle exists or after disposal are dropped, because BeginInvoke
            // needs a live handle; the Load refresh picks up sessions that already exist when the
            // window opens.
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new MethodInvoker(RefreshList));
        }

        private void RefreshList()
        {
            lvSessions.BeginUpdate();
            // Clearing and re-adding every row drops sessions that have ended. BeginUpdate and
            // EndUpdate stop the list from repainting after each row.
            lvSessions.Items.Clear();
            // With no tracker set, the list is simply left empty.
            if (_tracker != null)
            {
                foreach (WebSession ws in _tracker.SessionList)
                {
                    ListViewItem item = new ListViewItem(ws.SessionID.ToString());
                    item.SubItems.Add(ws.ClientIP);
                    item.SubItems.Add(ws.SessionType.ToString());
                    item.SubItems.Add(ws.StartTime.ToString());
                    lvSessions.Items.Add(item);
                }
            }
            lvSessions.EndUpdate();
        }
    }
}
