/*
 * Shows a fixed, centred dialog whose two radio buttons start from the saved customerExperience
 * setting. Pressing OK, or Enter through AcceptButton, writes the chosen value back through Config
 * and closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Common
{
    /// <summary>
    /// The customer experience program: the user joins or not; the choice is kept in the settings
    /// (key customerExperience, "yes" or "no").
    /// </summary>
    public class CustomerInfo : Form
    {
        private RadioButton joinRadioButton = new RadioButton();
        private RadioButton notJoinRadioButton = new RadioButton();
        private Button okButton = new Button();

        public CustomerInfo(ref SELVARIA.AuthorPoint.Lite.Common commonFields)
        {
            Text = "Customer Experience Program";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 190);
            Label aboutLabel = new Label();
            aboutLabel.Text = "Would you like to join the authorPOINT Lite customer experience program?";
            aboutLabel.SetBounds(12, 12, 356, 50);
            joinRadioButton.Text = "Yes, I want to join the program";
            joinRadioButton.SetBounds(12, 78, 356, 24);
            notJoinRadioButton.Text = "No, I don't want to join the program";
            notJoinRadioButton.SetBounds(12, 106, 356, 24);
            // Any stored value other than "yes" leaves No checked, including the "" of a key that
            // was never set, so exactly one button starts checked.
            joinRadioButton.Checked = new Config().GetConfigSettings("customerExperience") == "yes";
            notJoinRadioButton.Checked = !joinRadioButton.Checked;
            okButton.Text = "OK";
            okButton.SetBounds(288, 152, 80, 26);
            okButton.Click += new EventHandler(okButton_Click);
            Controls.AddRange(new Control[] { aboutLabel, joinRadioButton, notJoinRadioButton, okButton });
            AcceptButton = okButton;
        }

        /// <summary>
        /// This is the only place the choice is saved, so closing the dialog with its title-bar
        /// close box keeps the setting that was stored before.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            new Config().SetConfigSettings("customerExperience", joinRadioButton.Checked ? "yes" : "no");
            Close();
        }
    }
}
