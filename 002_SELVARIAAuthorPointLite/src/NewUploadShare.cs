using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using SELVARIA.AuthorPoint.Common;

namespace SELVARIA.AuthorPoint.Lite
{
    // SHELL: filled by its issue.
    public class NewUploadShare : Form
    {
        public enum UploadServer { authorstream, wiziq }
        public enum ViewMode { Normal, ValidateUser }
        public delegate void SyncPresentationsOnline(Hashtable missingPresentations, string serverName);
        public delegate void UploadedPresentationSuccessful(Hashtable selectedPresentationForUpload, string presentationUploaded, string presentationUrl, string serverName);
        public event SyncPresentationsOnline syncPresentations;
        public event UploadedPresentationSuccessful uploadedPresentationSuccessful;
        public NewUploadShare(Common commonFields, Upload uploadOptions) { Text = "Upload and Share"; }
        public UploadServer UploadShareServer { get; set; }
        public Hashtable SelectedPresentations { get; set; }
        public string UserMailId { get; set; }
        public Hashtable UploadUsers { get; set; }
        public Config ConfigObject { get; set; }
        public string UploadUsersList { get; set; }
        public void SetView(ViewMode mode) { }
        public void LoadPresentationsnfo(Dictionary<string, Common.PresenationsInfo> presentations) { }
        public void LoadPPTFileInfo(string powerPointFile) { }
    }
}
