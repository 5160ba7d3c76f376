namespace SELVARIA.AuthorPoint.Lite.WiziqWebService
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;

    /// <summary>
    /// The WiZiQ upload service. Every upload goes by FTP: RequestUpload gives the address,
    /// FtpRequestCompleted reports it arrived with its description and publishes it, and
    /// GetContentStatus gives its link.
    /// </summary>
    [GeneratedCode("System.Web.Services", "2.0.50727.1433"), DebuggerStepThrough, DesignerCategory("code"), WebServiceBinding(Name="UploadServiceSoap", Namespace="http://wiziq.com/")]
    public class WiziqService : SoapHttpClientProtocol
    {
        private const string ns = "http://wiziq.com/";

        public WiziqService()
        {
            base.Url = "http://www.wiziq.com/services/upload.asmx";
        }

        [SoapDocumentMethod(ns + "AuthenticateUser", RequestNamespace=ns, ResponseNamespace=ns)]
        public bool AuthenticateUser(string userName, string password)
        {
            return (bool) base.Invoke("AuthenticateUser", new object[] { userName, password })[0];
        }

        [SoapDocumentMethod(ns + "GetCategories", RequestNamespace=ns, ResponseNamespace=ns)]
        public XmlNode GetCategories()
        {
            return (XmlNode) base.Invoke("GetCategories", new object[0])[0];
        }

        [SoapDocumentMethod(ns + "GetLanguages", RequestNamespace=ns, ResponseNamespace=ns)]
        public XmlNode GetLanguages()
        {
            return (XmlNode) base.Invoke("GetLanguages", new object[0])[0];
        }

        /// <summary>The IDs of the account's published contents the server keeps.</summary>
        [SoapDocumentMethod(ns + "GetUserContentIds", RequestNamespace=ns, ResponseNamespace=ns)]
        public string[] GetUserContentIds(string userName, string password)
        {
            return (string[]) base.Invoke("GetUserContentIds", new object[] { userName, password })[0];
        }

        /// <summary>Returns the FTP address to write the file to, named by the content's ID.</summary>
        [SoapDocumentMethod(ns + "RequestUpload", RequestNamespace=ns, ResponseNamespace=ns)]
        public string RequestUpload(string userName, string password, string fileName, ContentType_Enum contentType)
        {
            return (string) base.Invoke("RequestUpload", new object[] { userName, password, fileName, contentType })[0];
        }

        [SoapDocumentMethod(ns + "FtpRequestCompleted", RequestNamespace=ns, ResponseNamespace=ns)]
        public void FtpRequestCompleted(string userName, string password, string contentId, string title, string description, string tags, int categoryId, int subCategoryId, int languageId)
        {
            base.Invoke("FtpRequestCompleted", new object[] { userName, password, contentId, title, description, tags, categoryId, subCategoryId, languageId });
        }

        /// <summary>The link of a published content.</summary>
        [SoapDocumentMethod(ns + "GetContentStatus", RequestNamespace=ns, ResponseNamespace=ns)]
        public string GetContentStatus(string userName, string password, string contentId)
        {
            return (string) base.Invoke("GetContentStatus", new object[] { userName, password, contentId })[0];
        }
    }
}
