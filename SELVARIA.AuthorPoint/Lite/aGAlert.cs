using System;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using System.Xml;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// The update alert. CheckForAlerts reads the update feed of the product's site; when it names a
    /// newer version than this program's, the window shows the feed's message and download link.
    /// </summary>
    public class aGAlert : Form
    {
        private const string updatesFeedUrl = "http://www.vendor.example/aplite/updates.xml";
        private bool isAlertAvailable = false;
        private bool isConnectedToInternet = false;
        private string alertMessage = "";
        private string alertLink = "";

        /// <summary>
        /// Made on the UI thread (Main invokes it there); CheckForAlerts then runs on a worker thread,
        /// and the window's controls are made when it is shown.
        /// </summary>
        public aGAlert()
        {
            Text = "aP Lite Updates";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ClientSize = new Size(440, 96);
        }

        public bool IsAlertAvailable
        {
            get { return isAlertAvailable; }
        }

        /// <summary>True when the update feed could be read.</summary>
        public bool IsConnectedToInternet
        {
            get { return isConnectedToInternet; }
        }

        public double AlertWidth
        {
            get { return Width; }
        }

        /// <summary>Reads the update feed; an unreachable feed leaves both flags false.</summary>
        public void CheckForAlerts()
        {
            XmlDocument feed = new XmlDocument();
            try
            {
                using (WebResponse response = WebRequest.Create(updatesFeedUrl).GetResponse())
                {
                    feed.Load(response.GetResponseStream());
                }
            }
            catch (WebException)
            {
                return;
            }
            isConnectedToInternet = true;
            isAlertAvailable = new Version(feed.SelectSingleNode("updates/version").InnerText.Trim()) > typeof(aGAlert).Assembly.GetName().Version;
            alertMessage = feed.SelectSingleNode("updates/message").InnerText;
            alertLink = feed.SelectSingleNode("updates/link").InnerText;
        }

        /// <summary>
        /// Shows the feed's message and link. The callers place the alert by its bottom-left
        /// corner: it opens upward from there.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Label messageLabel = new Label();
            messageLabel.Text = alertMessage;
            messageLabel.SetBounds(10, 10, 420, 48);
            LinkLabel downloadLinkLabel = new LinkLabel();
            downloadLinkLabel.Text = alertLink;
            downloadLinkLabel.SetBounds(10, 62, 420, 24);
            downloadLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(downloadLinkLabel_LinkClicked);
            Controls.Add(messageLabel);
            Controls.Add(downloadLinkLabel);
            base.OnLoad(e);
            Top -= Height;
        }

        private void downloadLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(alertLink);
            }
            catch
            {
            }
        }
    }
}
