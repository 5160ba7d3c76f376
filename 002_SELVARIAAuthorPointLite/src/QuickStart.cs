using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    // SHELL: filled by its issue.
    public class QuickStart : Form
    {
        public delegate void ShowWindows(string windowName);
        public delegate void QuickStartOptionChanged(bool quickStartValue);
        public event ShowWindows ShowWindowsEvent;
        public event QuickStartOptionChanged QuickStartOptionChangedEvent;
    }
}
