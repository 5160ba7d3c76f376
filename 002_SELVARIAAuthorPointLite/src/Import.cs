using System.Collections;
using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    // SHELL: filled by its issue.
    public class Import : Form
    {
        public delegate void DeletePresentationOnOverwright(string presentationPath);
        public delegate void PresentationsImported(ArrayList listOfPresentations);
        public delegate void ImportWindowMinimized();
        public delegate void ChangesMade();
        public event DeletePresentationOnOverwright DeletePresentationOnOverwrightEvent;
        public event PresentationsImported PresentationImportedEvent;
        public event ImportWindowMinimized ImportWindowMinimizedEvent;
        public event ChangesMade checkChangesMade;
        public ToolStripProgressBar ConvertProgressBar { get; set; }
        public ToolStripLabel ConvertStatusBar { get; set; }
        public Common SetCommonFields { set { } }
        public Import() { Text = "Import"; }
    }
}
