// Stand-in for SendToaPLite.exe, the maker's program that converts the presentation the add-in sends
// it into the aP Lite library. It hands on to aP Lite's own Import window, titled "Send to authorPOINT
// Lite", with the file in its list, and starts the import as the window shows.
using System.IO;
using System.Windows.Forms;
using SELVARIA.AuthorPoint.Lite;

namespace SendToaPLite
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Import window = new Import();
            window.Text = "Send to authorPOINT Lite";
            window.SetCommonFields = new Common();
            window.ConvertProgressBar = new ToolStripProgressBar();
            window.ConvertStatusBar = new ToolStripLabel();
            // The add-in joins the folder and the file name with a backslash.
            window.AddFiles(new string[] { args[0].Replace('\\', Path.DirectorySeparatorChar) });
            window.Shown += delegate
            {
                foreach (Control control in window.Controls)
                {
                    if (control.Text == "&Import") ((Button)control).PerformClick();
                }
            };
            Application.Run(window);
        }
    }
}
