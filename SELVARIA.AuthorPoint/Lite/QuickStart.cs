/*
 * AddButton makes each of the three buttons and stores the window name in its Tag, so one click
 * handler serves all of them. A click closes the window, then raises ShowWindowsEvent with that
 * name. Every toggle of the check box raises QuickStartOptionChangedEvent with the new state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// The window shown at start while the quick start option is on: its buttons ask Main to open
    /// Import, Upload and Share or Options (ShowWindowsEvent with "import", "upload", "options")
    /// and close it; its check box turns the option on or off.
    /// </summary>
    public class QuickStart : Form
    {
        public delegate void ShowWindows(string windowName);
        public delegate void QuickStartOptionChanged(bool quickStartValue);
        public event ShowWindows ShowWindowsEvent;
        public event QuickStartOptionChanged QuickStartOptionChangedEvent;

        private Button importButton, uploadButton, optionsButton;
        private CheckBox showAtStartCheckBox = new CheckBox();

        public QuickStart()
        {
            Text = "Quick Start";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(300, 190);
            // The tops step by 40 pixels for 32-pixel buttons, leaving 8-pixel gaps; the check box
            // sits below at 150.
            importButton = AddButton("Import PowerPoint presentations", "import", 12);
            uploadButton = AddButton("Upload and Share online", "upload", 52);
            optionsButton = AddButton("Set your options", "options", 92);
            showAtStartCheckBox.Text = "Show this window at start";
            showAtStartCheckBox.SetBounds(20, 150, 260, 24);
            // Checked is set before the handler is attached, so building the window raises no
            // option change.
            showAtStartCheckBox.Checked = true;
            showAtStartCheckBox.CheckedChanged += new EventHandler(showAtStartCheckBox_CheckedChanged);
            Controls.Add(showAtStartCheckBox);
        }

        private Button AddButton(string caption, string windowName, int top)
        {
            Button button = new Button();
            button.Text = caption;
            // windowButton_Click reads this Tag back as a string, so a new button needs only a
            // caption, a window name and a top.
            button.Tag = windowName;
            button.SetBounds(20, top, 260, 32);
            button.Click += new EventHandler(windowButton_Click);
            Controls.Add(button);
            return button;
        }

        private void windowButton_Click(object sender, EventArgs e)
        {
            // The dialog closes before the event is raised, so it is gone by the time the handler
            // opens the chosen window. The cast relies on this handler being attached only in
            // AddButton.
            Close();
            if (ShowWindowsEvent != null) ShowWindowsEvent((string)((Button)sender).Tag);
        }

        private void showAtStartCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (QuickStartOptionChangedEvent != null) QuickStartOptionChangedEvent(showAtStartCheckBox.Checked);
        }
    }
}
