using System;
using System.Drawing;
using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// A small modal "Please wait" window shown while another thread works. That thread sets
    /// ShouldCloseNow when it is done, and the window closes itself.
    /// </summary>
    public class WaitDialog : Form
    {
        private volatile bool shouldCloseNow = false;
        private Timer closeTimer;

        public WaitDialog()
        {
            Label waitLabel = new Label();
            waitLabel.Text = "Please wait...";
            waitLabel.TextAlign = ContentAlignment.MiddleCenter;
            waitLabel.Dock = DockStyle.Fill;
            Controls.Add(waitLabel);
            Text = "authorPOINT Lite - Please wait";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(240, 70);
            closeTimer = new Timer();
            closeTimer.Interval = 100;
            closeTimer.Tick += new EventHandler(closeTimer_Tick);
            closeTimer.Start();
        }

        public bool ShouldCloseNow
        {
            get { return shouldCloseNow; }
            set { shouldCloseNow = value; }
        }

        private void closeTimer_Tick(object sender, EventArgs e)
        {
            // A disabled form ignores Close; it is disabled while another thread shows a modal window.
            if (shouldCloseNow && Visible && Enabled)
            {
                closeTimer.Stop();
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) closeTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
