/*
 * Builds a fixed, centred dialog that shows the product name and the version of the assembly
 * AboutUs is compiled into, read at run time.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>The About window: the product's name and the running program's version.</summary>
    public class AboutUs : Form
    {
        public AboutUs()
        {
            Text = "About authorPOINT Lite";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(300, 130);
            Label productLabel = new Label();
            // The version text comes from that assembly's AssemblyVersion attribute, so it follows
            // the build and not any setting.
            productLabel.Text = "authorPOINT Lite\r\nVersion " + typeof(AboutUs).Assembly.GetName().Version;
            productLabel.Font = new Font(Font.FontFamily, 11, FontStyle.Bold);
            productLabel.TextAlign = ContentAlignment.MiddleCenter;
            productLabel.SetBounds(10, 10, 280, 70);
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.SetBounds(110, 90, 80, 26);
            okButton.DialogResult = DialogResult.OK;
            Controls.Add(productLabel);
            Controls.Add(okButton);
            // OK is both the accept and the cancel button, so Enter and Escape each close the
            // dialog with DialogResult.OK when it is shown modally.
            AcceptButton = CancelButton = okButton;
        }
    }
}
