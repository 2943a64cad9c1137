using System;

namespace Jpk.Forms.JPK_V7M_1 {
    /// <remarks/>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2020/05/08/9393/", IncludeInSchema=false)]
    public enum ItemChoiceType {
        P_55,
        P_56,
        P_57,
        P_58,
    }

    /// <remarks/>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2020/05/08/9393/")]
    public enum TDowoduSprzedazy {
        
        /// <remarks/>
        RO,
        
        /// <remarks/>
        WEW,
        
        /// <remarks/>
        FP,
    }

    /// <remarks/>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2020/05/08/9393/")]
    public enum TDowoduZakupu {
        
        /// <remarks/>
        MK,
        
        /// <remarks/>
        VAT_RR,
        
        /// <remarks/>
        WEW,
    }

    /// <remarks/>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2020/05/08/9393/")]
    public enum TKodFormularza {
        
        /// <remarks/>
        JPK_VAT,
    }

    /// <remarks/>
    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.7.3081.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2020/05/08/9393/")]
    public enum TKodFormularzaVAT7 {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("VAT-7")]
        VAT7,
    }
}
