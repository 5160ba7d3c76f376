using System;
using System.IO;
using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// Main's slide pane: the selected slide's image, title and notes, with buttons to the
    /// previous and next slide. Edits go into the slide's SlideInfo and mark it and its
    /// presentation edited.
    /// </summary>
    public class Slide : UserControl
    {
        public delegate void SetSlide(string slideNumber, string frameNumber);
        public delegate void ChangeSaveStatus(bool showHide);
        public event SetSlide SetSlideEvent;
        public event ChangeSaveStatus changeSaveStatusObject;

        private Common.PresenationsInfo presentation;
        private Common.SlideInfo slideInfo;
        /// <summary>Set while the fields are filled from a slide, so that is not taken as an edit.</summary>
        private bool filling;
        private bool loadFirstTime;
        private PictureBox slidePictureBox = new PictureBox();
        private TextBox titleTextBox = new TextBox();
        private TextBox notesTextBox = new TextBox();
        private Button previousButton = new Button();
        private Button nextButton = new Button();

        public Slide()
        {
            slidePictureBox.Dock = DockStyle.Fill;
            slidePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            titleTextBox.Dock = DockStyle.Top;
            notesTextBox.Dock = DockStyle.Bottom;
            notesTextBox.Multiline = true;
            notesTextBox.ScrollBars = ScrollBars.Vertical;
            notesTextBox.Height = 80;
            titleTextBox.TextChanged += new EventHandler(Field_TextChanged);
            notesTextBox.TextChanged += new EventHandler(Field_TextChanged);
            Panel buttonsPanel = new Panel();
            buttonsPanel.Dock = DockStyle.Bottom;
            buttonsPanel.Height = 28;
            previousButton.Text = "< Previous";
            previousButton.Dock = DockStyle.Left;
            previousButton.Click += new EventHandler(MoveButton_Click);
            nextButton.Text = "Next >";
            nextButton.Dock = DockStyle.Right;
            nextButton.Click += new EventHandler(MoveButton_Click);
            buttonsPanel.Controls.AddRange(new Control[] { previousButton, nextButton });
            // Docked from the last control to the first: labels above their fields, the image fills the rest.
            Controls.AddRange(new Control[] { slidePictureBox, titleTextBox, NewLabel("Slide title", DockStyle.Top),
                NewLabel("Notes", DockStyle.Bottom), notesTextBox, buttonsPanel });
        }

        /// <summary>Main's Common object; the slide pane needs nothing from it.</summary>
        public Common SetCommonObject
        {
            set { }
        }

        /// <summary>Set by Main before it loads a presentation or slide; every slide loads the same way here.</summary>
        public bool LoadFirstTime
        {
            get { return loadFirstTime; }
            set { loadFirstTime = value; }
        }

        public void SetFieldStatus(bool enable)
        {
            foreach (Control field in Controls) field.Enabled = enable;
        }

        public void LoadPresentationInfo(ref Common.PresenationsInfo presentation)
        {
            this.presentation = presentation;
        }

        /// <summary>Shows the slide; frameNumber is the frame of its Flash movie to start at, not shown here.</summary>
        public void ChangeMoveSlide(ref Common.SlideInfo slideInfo, string frameNumber)
        {
            ClearSlide();
            this.slideInfo = slideInfo;
            filling = true;
            titleTextBox.Text = slideInfo.slideTitle;
            notesTextBox.Text = slideInfo.slideNotes;
            filling = false;
            if (slideInfo.slideImage != null && File.Exists(slideInfo.slideImage)) slidePictureBox.Image = Common.LoadImage(slideInfo.slideImage);
            previousButton.Enabled = titleTextBox.Enabled && slideInfo.slideNumber > 1;
            nextButton.Enabled = titleTextBox.Enabled && slideInfo.slideNumber < presentation.slideObjects.Length;
        }

        public void ClearSlide()
        {
            slideInfo = null;
            filling = true;
            titleTextBox.Text = notesTextBox.Text = "";
            filling = false;
            if (slidePictureBox.Image != null) slidePictureBox.Image.Dispose();
            slidePictureBox.Image = null;
            previousButton.Enabled = nextButton.Enabled = false;
        }

        private static Label NewLabel(string text, DockStyle dock)
        {
            Label label = new Label();
            label.Text = text;
            label.Dock = dock;
            label.Height = 18;
            return label;
        }

        private void Field_TextChanged(object sender, EventArgs e)
        {
            if (filling || slideInfo == null) return;
            if (sender == titleTextBox) slideInfo.slideTitle = titleTextBox.Text;
            else slideInfo.slideNotes = notesTextBox.Text;
            slideInfo.edited = true;
            presentation.edited = true;
            if (changeSaveStatusObject != null) changeSaveStatusObject(true);
        }

        private void MoveButton_Click(object sender, EventArgs e)
        {
            int slideNumber = slideInfo.slideNumber + (sender == nextButton ? 1 : -1);
            if (SetSlideEvent != null) SetSlideEvent(slideNumber.ToString(), "1");
        }
    }
}
