using System;
using System.IO;
using System.Net;
using System.Xml;
using Ionic.Zip;
using SELVARIA.AuthorPoint.Lite.authorSTREAMWebService;
using SELVARIA.AuthorPoint.Lite.WiziqWebService;

namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>
    /// An account on one sharing server (authorSTREAM or WiZiQ) and the calls Upload and Share makes
    /// to that server's web service.
    /// </summary>
    public class Upload
    {
        private Common.SharingServer server;
        private authorSTREAMService authorStream = new authorSTREAMService();
        private WiziqService wiziq = new WiziqService();
        private string loginName;
        private string loginPassword;

        public Upload(Common.SharingServer server)
        {
            this.server = server;
        }

        public string LoginName
        {
            get { return loginName; }
            set { loginName = value; }
        }

        public string LoginPassword
        {
            get { return loginPassword; }
            set { loginPassword = value; }
        }

        /// <summary>Asks the server whether LoginName and LoginPassword are an account of it.</summary>
        public bool ValidateUser()
        {
            if (server == Common.SharingServer.authorSTREAM) return authorStream.Authenticate(LoginName, LoginPassword);
            return wiziq.AuthenticateUser(LoginName, LoginPassword);
        }

        /// <summary>categories/category[@id, @name]/subcategory[@id, @name]</summary>
        public XmlNode GetCategories()
        {
            if (server == Common.SharingServer.authorSTREAM) return authorStream.GetCategories();
            return wiziq.GetCategories();
        }

        /// <summary>languages/language[@id, @name] (WiZiQ only).</summary>
        public XmlNode GetLanguages()
        {
            return wiziq.GetLanguages();
        }

        /// <summary>The IDs of the account's uploads the server still has.</summary>
        public string[] GetUploadedIds()
        {
            if (server == Common.SharingServer.authorSTREAM) return authorStream.GetUserPresentations(LoginName, LoginPassword);
            return wiziq.GetUserContentIds(LoginName, LoginPassword);
        }

        /// <summary>
        /// Sends a presentation folder (zipped) or a PowerPoint file with its description and
        /// returns the link the server publishes it at; uploadId is the ID the server gave it.
        /// </summary>
        internal string UploadFile(string path, string title, string description, string tags, CategoriesInfo category, int languageId, out string uploadId)
        {
            string file = path;
            string fileName = Path.GetFileName(path);
            if (Directory.Exists(path))
            {
                fileName = Path.GetFileName(Directory.GetParent(path).FullName) + ".zip";
                file = Path.GetTempFileName();
                using (ZipFile zip = new ZipFile())
                {
                    zip.AddDirectory(path);
                    zip.Save(file);
                }
            }
            try
            {
                if (server == Common.SharingServer.authorSTREAM)
                {
                    if (file == path)
                    {
                        FileType fileType = (FileType)Enum.Parse(typeof(FileType), Path.GetExtension(path).Substring(1), true);
                        uploadId = authorStream.UploadPowerpoint(LoginName, LoginPassword, fileName, fileType, File.ReadAllBytes(path));
                    }
                    else
                    {
                        uploadId = SendByFtp(authorStream.RequestUpload(LoginName, LoginPassword, fileName), file);
                        authorStream.FtpRequestCompleted(LoginName, LoginPassword, uploadId);
                    }
                    authorStream.UploadContent(LoginName, LoginPassword, uploadId, title, description, tags, category.categoryId, category.subCategoryID);
                    return authorStream.GetContentStatus(LoginName, LoginPassword, uploadId);
                }
                uploadId = SendByFtp(wiziq.RequestUpload(LoginName, LoginPassword, fileName, file == path ? ContentType_Enum.ppt : ContentType_Enum.swf), file);
                wiziq.FtpRequestCompleted(LoginName, LoginPassword, uploadId, title, description, tags, category.categoryId, category.subCategoryID, languageId);
                return wiziq.GetContentStatus(LoginName, LoginPassword, uploadId);
            }
            finally
            {
                if (file != path) File.Delete(file);
            }
        }

        /// <summary>
        /// Writes the file to the FTP address the server gave, signed in with the account, and
        /// returns the upload's ID, the name of that address's file.
        /// </summary>
        private string SendByFtp(string address, string file)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(address);
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = new NetworkCredential(LoginName, LoginPassword);
            using (Stream target = request.GetRequestStream())
            using (Stream source = File.OpenRead(file))
            {
                source.CopyTo(target);
            }
            request.GetResponse().Close();
            return Path.GetFileNameWithoutExtension(new Uri(address).AbsolutePath);
        }
    }
}
