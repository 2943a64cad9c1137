namespace Jpk.Forms.JPK_VAT_2 {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jpk.mf.gov.pl/wzor/2016/10/26/10261/")]
    public class TNaglowek {
        
        private TNaglowekKodFormularza kodFormularzaField;
        
        private sbyte wariantFormularzaField;
        
        private sbyte celZlozeniaField;
        
        private System.DateTime dataWytworzeniaJPKField;
        
        private System.DateTime dataOdField;
        
        private System.DateTime dataDoField;
        
        private currCode_Type domyslnyKodWalutyField;
        
        private TKodUS kodUrzeduField;
        
        public TNaglowekKodFormularza KodFormularza {
            get {
                return this.kodFormularzaField;
            }
            set {
                this.kodFormularzaField = value;
            }
        }
        
        public sbyte WariantFormularza {
            get {
                return this.wariantFormularzaField;
            }
            set {
                this.wariantFormularzaField = value;
            }
        }
        
        public sbyte CelZlozenia {
            get {
                return this.celZlozeniaField;
            }
            set {
                this.celZlozeniaField = value;
            }
        }
        
        public System.DateTime DataWytworzeniaJPK {
            get {
                return this.dataWytworzeniaJPKField;
            }
            set {
                this.dataWytworzeniaJPKField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime DataOd {
            get {
                return this.dataOdField;
            }
            set {
                this.dataOdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime DataDo {
            get {
                return this.dataDoField;
            }
            set {
                this.dataDoField = value;
            }
        }
        
        public currCode_Type DomyslnyKodWaluty {
            get {
                return this.domyslnyKodWalutyField;
            }
            set {
                this.domyslnyKodWalutyField = value;
            }
        }
        
        public TKodUS KodUrzedu {
            get {
                return this.kodUrzeduField;
            }
            set {
                this.kodUrzeduField = value;
            }
        }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://jpk.mf.gov.pl/wzor/2016/10/26/10261/")]
    public class TAdresJPK {
        
        private TKodKraju kodKrajuField;
        
        private string wojewodztwoField;
        
        private string powiatField;
        
        private string gminaField;
        
        private string ulicaField;
        
        private string nrDomuField;
        
        private string nrLokaluField;
        
        private string miejscowoscField;
        
        private string kodPocztowyField;
        
        private string pocztaField;
        
        public TKodKraju KodKraju {
            get {
                return this.kodKrajuField;
            }
            set {
                this.kodKrajuField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Wojewodztwo {
            get {
                return this.wojewodztwoField;
            }
            set {
                this.wojewodztwoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Powiat {
            get {
                return this.powiatField;
            }
            set {
                this.powiatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Gmina {
            get {
                return this.gminaField;
            }
            set {
                this.gminaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Ulica {
            get {
                return this.ulicaField;
            }
            set {
                this.ulicaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string NrDomu {
            get {
                return this.nrDomuField;
            }
            set {
                this.nrDomuField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string NrLokalu {
            get {
                return this.nrLokaluField;
            }
            set {
                this.nrLokaluField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Miejscowosc {
            get {
                return this.miejscowoscField;
            }
            set {
                this.miejscowoscField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string KodPocztowy {
            get {
                return this.kodPocztowyField;
            }
            set {
                this.kodPocztowyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
        public string Poczta {
            get {
                return this.pocztaField;
            }
            set {
                this.pocztaField = value;
            }
        }
    }
}
