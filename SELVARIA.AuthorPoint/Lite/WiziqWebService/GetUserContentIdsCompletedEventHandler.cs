namespace SELVARIA.AuthorPoint.Lite.WiziqWebService
{
    using System.CodeDom.Compiler;

    [GeneratedCode("System.Web.Services", "2.0.50727.1433")]
    public delegate void GetUserContentIdsCompletedEventHandler(object sender, GetUserContentIdsCompletedEventArgs e);
}
