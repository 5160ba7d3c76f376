/*
 * Presentation file formats for the web service; XML serialization uses member names, so spelling
 * matters, not order.
 */
namespace SELVARIA.AuthorPoint.Lite.authorSTREAMWebService
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [Serializable, GeneratedCode("System.Xml", "2.0.50727.1433"), XmlType(Namespace="http://www.authorstream.com/")]
    public enum FileType
    {
        PPT,
        PPS,
        PPTX,
        PPSX
    }
}
