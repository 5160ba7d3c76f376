using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>The main window's tool strip container: tool strips on top, the library below.</summary>
    public class AGToolStripContainer : ToolStripContainer
    {
    }
}
