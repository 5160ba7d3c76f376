using System.Windows.Forms;
using SELVARIA.AuthorPoint.Lite;

namespace SELVARIA.AuthorPoint.Common
{
    // SHELL: filled by its issue.
    public class CustomerInfo : Form
    {
        public CustomerInfo(ref SELVARIA.AuthorPoint.Lite.Common commonFields) { }
    }
}
