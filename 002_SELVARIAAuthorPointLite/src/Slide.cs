using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    // SHELL: filled by its issue.
    public class Slide : UserControl
    {
        public delegate void SetSlide(string slideNumber, string frameNumber);
        public delegate void ChangeSaveStatus(bool showHide);
        public event SetSlide SetSlideEvent;
        public event ChangeSaveStatus changeSaveStatusObject;
        public Common SetCommonObject { set { } }
        public bool LoadFirstTime { get; set; }
        public void SetFieldStatus(bool enable) { }
        public void LoadPresentationInfo(ref Common.PresenationsInfo presentation) { }
        public void ChangeMoveSlide(ref Common.SlideInfo slideInfo, string frameNumber) { }
        public void ClearSlide() { }
    }
}
