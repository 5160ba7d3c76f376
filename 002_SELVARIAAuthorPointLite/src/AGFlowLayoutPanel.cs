using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// A flow layout panel of thumbnails that can take the focus, so Main's arrow keys can tell
    /// which list they move through, and that takes it when it is clicked.
    /// </summary>
    public class AGFlowLayoutPanel : FlowLayoutPanel
    {
        public AGFlowLayoutPanel()
        {
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }
    }
}
