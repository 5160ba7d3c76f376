using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>A split container whose splitter does not keep the focus after it is moved.</summary>
    public class AGSplitContainer : SplitContainer
    {
        public AGSplitContainer()
        {
            TabStop = false;
        }
    }
}
