namespace SELVARIA.AuthorPoint.Lite.WiziqWebService
{
    using System.CodeDom.Compiler;

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetContentStatusCompletedEventHandler(object sender, GetContentStatusCompletedEventArgs e);
}
