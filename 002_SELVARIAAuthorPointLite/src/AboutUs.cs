using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    // SHELL: filled by its issue.
    public class AboutUs : Form
    {
    }
}
