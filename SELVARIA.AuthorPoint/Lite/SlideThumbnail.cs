/*
 * Builds a 143 by 126 tile with a zoomed slide image, the slide number and a right-aligned time.
 * Clicks on the tile or any of its parts go to RaiseClickEvent, which raises
 * ThumbnailClickedEvent. The owner calls SetSelectionBackGround to mark the selection and
 * SetSlideTimings to change the time.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// One slide of the selected presentation in Main's slide strip: its image, number and time.
    /// A click selects it through ThumbnailClickedEvent.
    /// </summary>
    public class SlideThumbnail : UserControl
    {
        /// <summary>
        /// slideInfo is passed by ref to the stored field, so a handler that assigns a new object
        /// replaces this tile's slide.
        /// </summary>
        public delegate void ThumbnailClicked(ref Common.SlideInfo slideInfo, SlideThumbnail sender, string frameNumber);
        public event ThumbnailClicked ThumbnailClickedEvent;

        public PictureBox slidePictureBox;
        private Label numberLabel;
        private Label timeLabel;
        private Common.SlideInfo slideInfo;

        public SlideThumbnail(Common.SlideInfo slide, ref Common commonObject)
        {
            slideInfo = slide;

            slidePictureBox = new PictureBox();
            slidePictureBox.SetBounds(5, 5, 133, 100);
            slidePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            // A null or missing image path leaves the picture box empty.
            if (slide.slideImage != null && File.Exists(slide.slideImage))
            {
                slidePictureBox.Image = Common.LoadImage(slide.slideImage);
            }
            numberLabel = new Label();
            numberLabel.SetBounds(5, 107, 60, 16);
            numberLabel.Text = slide.slideNumber.ToString();
            timeLabel = new Label();
            timeLabel.SetBounds(70, 107, 68, 16);
            timeLabel.TextAlign = ContentAlignment.TopRight;
            Controls.AddRange(new Control[] { slidePictureBox, numberLabel, timeLabel });
            // Child controls take their own clicks, so each part gets the tile's handler;
            // otherwise clicking the image would not select the slide.
            foreach (Control part in Controls)
            {
                part.Click += new EventHandler(Thumbnail_Click);
            }
            Click += new EventHandler(Thumbnail_Click);
            Size = new Size(143, 126);
            // The first three characters are dropped, so "00:01:25" shows as "01:25". A duration
            // of three characters or fewer leaves the label blank.
            if (slide.duration.Length > 3) SetSlideTimings(slide.duration.Substring(3));
        }

        public Common.SlideInfo GetSlideInfoObject
        {
            get { return slideInfo; }
        }

        public void RaiseClickEvent()
        {
            // A thumbnail click always asks for frame "1".
            if (ThumbnailClickedEvent != null) ThumbnailClickedEvent(ref slideInfo, this, "1");
        }

        /// <summary>Shows the slide as not selected when normal is true, else as selected.</summary>
        public void SetSelectionBackGround(bool normal)
        {
            BackColor = normal ? SystemColors.Control : SystemColors.Highlight;
            ForeColor = normal ? SystemColors.ControlText : SystemColors.HighlightText;
        }

        public void SetSlideTimings(string slideTime)
        {
            timeLabel.Text = slideTime;
        }

        private void Thumbnail_Click(object sender, EventArgs e)
        {
            RaiseClickEvent();
        }
    }
}
