namespace SELVARIA.AuthorPoint.Lite.WiziqWebService
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;

    [GeneratedCode("System.Web.Services", "2.0.50727.1433"), DebuggerStepThrough, DesignerCategory("code")]
    public class GetLanguagesCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetLanguagesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public System.Xml.XmlNode Result
        {
            get
            {
                base.RaiseExceptionIfNecessary();
                return (System.Xml.XmlNode) this.results[0];
            }
        }
    }
}
