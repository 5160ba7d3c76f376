namespace SELVARIA.AuthorPoint.Lite.authorSTREAMWebService
{
    using System.CodeDom.Compiler;

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void UploadPowerpointCompletedEventHandler(object sender, UploadPowerpointCompletedEventArgs e);
}
