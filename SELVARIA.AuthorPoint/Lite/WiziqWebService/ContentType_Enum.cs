/*
 * Content kinds for the web service; XML serialization sends member names, so renaming one changes
 * what is sent.
 */
namespace SELVARIA.AuthorPoint.Lite.WiziqWebService
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [Serializable, GeneratedCode("System.Xml", "2.0.50727.1433"), XmlType(Namespace="http://wiziq.com/")]
    public enum ContentType_Enum
    {
        None,
        ppt,
        swf
    }
}
