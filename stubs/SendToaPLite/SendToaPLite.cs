// Stand-in for SendToaPLite.exe, the maker's program that converts the presentation the add-in
// sends it (a converter, not rebuilt): a window titled "Send to authorPOINT Lite" showing the file.
using System.Windows.Forms;

namespace SendToaPLite
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Form window = new Form();
            window.Text = "Send to authorPOINT Lite";
            Label file = new Label();
            file.Dock = DockStyle.Fill;
            file.Text = string.Join(" ", args);
            window.Controls.Add(file);
            Application.Run(window);
        }
    }
}
