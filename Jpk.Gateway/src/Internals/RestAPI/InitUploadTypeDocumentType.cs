using System;

namespace Jpk.Gateway.Internals.RestAPI
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = @"http://e-dokumenty.mf.gov.pl")]
    public enum InitUploadTypeDocumentType
    {
        JPK,

        JPKAH,
    }
}
