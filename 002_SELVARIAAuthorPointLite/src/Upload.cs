namespace SELVARIA.AuthorPoint.Lite
{
    // SHELL: filled by its issue.
    public class Upload
    {
        public Upload(Common.SharingServer server) { }
        public string LoginName { get; set; }
        public string LoginPassword { get; set; }
        public bool ValidateUser() { return false; }
    }
}
