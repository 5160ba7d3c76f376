using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    // SHELL: filled by its issue.
    public class Options : Form
    {
        public Options(short panelToShow) { Text = "Options"; }
        public Common SetCommonFields { set { } }
        public bool ProfileHasChanged { get { return false; } }
    }
}
