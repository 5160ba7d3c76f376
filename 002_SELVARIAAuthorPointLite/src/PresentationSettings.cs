using System.Windows.Forms;

namespace SELVARIA.AuthorPoint.Lite
{
    // SHELL: filled by its issue.
    public class PresentationSettings : UserControl
    {
        public delegate void ChangeSaveStatus(bool showHide);
        public event ChangeSaveStatus changeSaveStatusObject;
        public Common SetCommonFieldsObject { set { } }
        public Options SetOptionsWindow { set { } }
        public void SetDefaultValues() { }
        public void SetFieldStatus(bool enable) { }
        public void SetPresentationInformation(ref Common.PresenationsInfo presentation) { }
        public void SetASLink(string link) { }
        public void SetWZLink(string link) { }
        public void ClearSettings() { }
    }
}
