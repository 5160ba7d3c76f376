namespace SELVARIA.AuthorPoint.Lite.authorSTREAMWebService
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;

    /// <summary>
    /// The authorSTREAM upload service. A presentation folder goes by FTP (RequestUpload gives the
    /// address, FtpRequestCompleted reports it arrived), a PowerPoint file by UploadPowerpoint; either
    /// is then described and published by UploadContent, and GetContentStatus gives its link.
    /// </summary>
    [GeneratedCode("System.Web.Services", "2.0.50727.1433"), DebuggerStepThrough, DesignerCategory("code"), WebServiceBinding(Name="UploadServiceSoap", Namespace="http://www.authorstream.com/")]
    public class authorSTREAMService : SoapHttpClientProtocol
    {
        private const string ns = "http://www.authorstream.com/";

        public authorSTREAMService()
        {
            base.Url = "http://www.authorstream.com/services/upload.asmx";
        }

        [SoapDocumentMethod(ns + "Authenticate", RequestNamespace=ns, ResponseNamespace=ns)]
        public bool Authenticate(string userName, string password)
        {
            return (bool) base.Invoke("Authenticate", new object[] { userName, password })[0];
        }

        [SoapDocumentMethod(ns + "GetCategories", RequestNamespace=ns, ResponseNamespace=ns)]
        public XmlNode GetCategories()
        {
            return (XmlNode) base.Invoke("GetCategories", new object[0])[0];
        }

        /// <summary>The IDs of the account's published presentations the server keeps.</summary>
        [SoapDocumentMethod(ns + "GetUserPresentations", RequestNamespace=ns, ResponseNamespace=ns)]
        public string[] GetUserPresentations(string userName, string password)
        {
            return (string[]) base.Invoke("GetUserPresentations", new object[] { userName, password })[0];
        }

        /// <summary>Returns the FTP address to write the file to, named by the upload's ID.</summary>
        [SoapDocumentMethod(ns + "RequestUpload", RequestNamespace=ns, ResponseNamespace=ns)]
        public string RequestUpload(string userName, string password, string fileName)
        {
            return (string) base.Invoke("RequestUpload", new object[] { userName, password, fileName })[0];
        }

        [SoapDocumentMethod(ns + "FtpRequestCompleted", RequestNamespace=ns, ResponseNamespace=ns)]
        public void FtpRequestCompleted(string userName, string password, string presentationId)
        {
            base.Invoke("FtpRequestCompleted", new object[] { userName, password, presentationId });
        }

        /// <summary>Sends a PowerPoint file and returns the upload's ID.</summary>
        [SoapDocumentMethod(ns + "UploadPowerpoint", RequestNamespace=ns, ResponseNamespace=ns)]
        public string UploadPowerpoint(string userName, string password, string fileName, FileType fileType, byte[] fileContent)
        {
            return (string) base.Invoke("UploadPowerpoint", new object[] { userName, password, fileName, fileType, fileContent })[0];
        }

        [SoapDocumentMethod(ns + "UploadContent", RequestNamespace=ns, ResponseNamespace=ns)]
        public void UploadContent(string userName, string password, string presentationId, string title, string description, string tags, int categoryId, int subCategoryId)
        {
            base.Invoke("UploadContent", new object[] { userName, password, presentationId, title, description, tags, categoryId, subCategoryId });
        }

        /// <summary>The link of a published upload.</summary>
        [SoapDocumentMethod(ns + "GetContentStatus", RequestNamespace=ns, ResponseNamespace=ns)]
        public string GetContentStatus(string userName, string password, string presentationId)
        {
            return (string) base.Invoke("GetContentStatus", new object[] { userName, password, presentationId })[0];
        }
    }
}
