using System;
using System.Drawing;
using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// One presentation of the library in Main's list: its thumbnail, title, duration and status
    /// (animations, narration, uploads). A click selects it through PresentationClickedEvent.
    /// </summary>
    public class PresentationThumbnail : UserControl
    {
        public delegate void PresentationClicked(ref Common.PresenationsInfo presentationInfo, PresentationThumbnail sender);
        public event PresentationClicked PresentationClickedEvent;

        public PictureBox slideImagePictureBox;
        private Label titleLabel;
        private Label durationLabel;
        private Label statusLabel;
        private Common.PresenationsInfo presentationInfo;

        public PresentationThumbnail(Common.PresenationsInfo presentation, ref Common commonObject)
        {
            presentationInfo = presentation;

            slideImagePictureBox = new PictureBox();
            slideImagePictureBox.SetBounds(8, 6, 180, 135);
            slideImagePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            slideImagePictureBox.Image = Common.LoadImage(presentation.presentationThumbnail);
            titleLabel = new Label();
            titleLabel.SetBounds(8, 143, 180, 16);
            titleLabel.AutoEllipsis = true;
            titleLabel.Font = new Font(Font, FontStyle.Bold);
            titleLabel.Text = presentation.presentationTitle;
            durationLabel = new Label();
            durationLabel.SetBounds(8, 159, 60, 16);
            statusLabel = new Label();
            statusLabel.SetBounds(68, 159, 120, 16);
            statusLabel.TextAlign = ContentAlignment.TopRight;
            Controls.AddRange(new Control[] { slideImagePictureBox, titleLabel, durationLabel, statusLabel });
            foreach (Control part in Controls)
            {
                part.Click += new EventHandler(Thumbnail_Click);
            }
            Click += new EventHandler(Thumbnail_Click);
            Size = new Size(196, 180);
            Margin = new Padding(4);
            if (presentation.duration.Length > 3) SetTimings(presentation.duration.Substring(3));
            ShowStatus();
        }

        public Common.PresenationsInfo GetPresentationInfo
        {
            get { return presentationInfo; }
        }

        public void RaiseClickEvent()
        {
            if (PresentationClickedEvent != null) PresentationClickedEvent(ref presentationInfo, this);
        }

        /// <summary>Shows the thumbnail as not selected when normal is true, else as selected.</summary>
        public void SetSelectionBackGround(bool normal)
        {
            BackColor = normal ? SystemColors.Control : SystemColors.Highlight;
            ForeColor = normal ? SystemColors.ControlText : SystemColors.HighlightText;
        }

        public void SetTimings(string duration)
        {
            durationLabel.Text = duration;
        }

        /// <summary>The presentation was uploaded to authorSTREAM; statusPosition is the place of its mark.</summary>
        public void UpdateStatus(int statusPosition)
        {
            ShowStatus();
        }

        /// <summary>The presentation was uploaded to WiZiQ; statusPosition is the place of its mark.</summary>
        public void UpdateStatusWiziq(int statusPosition)
        {
            ShowStatus();
        }

        /// <summary>An upload the server no longer has was cleared; statusPosition is where the marks end.</summary>
        public void SyncNonExisting(int statusPosition)
        {
            ShowStatus();
        }

        private void ShowStatus()
        {
            string status = "";
            if (presentationInfo.hasAnimations) status += " Anim";
            if (presentationInfo.hasAudio) status += " Audio";
            if (presentationInfo.isUploadedOnaS) status += " aS";
            if (presentationInfo.isUploadedOnWiziq) status += " WiZiQ";
            statusLabel.Text = status.Trim();
        }

        private void Thumbnail_Click(object sender, EventArgs e)
        {
            RaiseClickEvent();
        }
    }
}
