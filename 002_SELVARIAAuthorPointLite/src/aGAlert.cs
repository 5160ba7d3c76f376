using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    // SHELL: filled by its issue.
    public class aGAlert : Form
    {
        public bool IsAlertAvailable { get { return false; } }
        public bool IsConnectedToInternet { get { return false; } }
        public double AlertWidth { get { return Width; } }
        public void CheckForAlerts() { }
    }
}
