namespace SELVARIA.AuthorPoint.Lite.WiziqWebService
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void FtpRequestCompletedCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
}
