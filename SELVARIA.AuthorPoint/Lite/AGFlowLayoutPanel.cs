using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// A flow layout panel of thumbnails that can take the focus, so Main's arrow keys can tell
    /// which list they move through, and that takes it when it is clicked. It keeps the arrow keys
    /// while focused, so they do not move the focus to another control.
    /// </summary>
    public class AGFlowLayoutPanel : FlowLayoutPanel
    {
        public AGFlowLayoutPanel()
        {
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }
    }
}
