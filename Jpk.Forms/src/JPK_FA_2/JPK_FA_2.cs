/*
 * Maps a JPK_FA (2) file onto classes that XmlSerializer fills. JPK is the root; the invoices
 * (Faktura) and the invoice rows (FakturaWiersz) are repeated elements directly under it, each
 * list followed by its control element. After reading, CheckControlTotals passes each list, its
 * control count and value, and a value selector to ControlTotals.Check, and chains the two results
 * with invoices first. Identifier and address types are read in the Etd namespace; all other types
 * are read in Ns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Jpk.Forms.JPK_FA_2
{
    // JPK_FA (2), VAT invoices. Only the elements the preview reads are declared; the serializer
    // skips the others. Each row property becomes a column of the preview's grid.

    [XmlRoot("JPK", Namespace = JPK.Ns), XmlType(Namespace = JPK.Ns)]
    public class JPK : IControlTotals
    {
        /// <summary>
        /// Every class here is bound to this namespace through XmlType, so an element with a
        /// matching name in another namespace is not matched: the serializer skips it and the
        /// property keeps its default.
        /// </summary>
        public const string Ns = "http://jpk.mf.gov.pl/wzor/2019/03/21/03211/";
        /// <summary>
        /// Namespace of the identifier and address types: their child elements, such as NIP or
        /// Ulica, are read in it, while IdentyfikatorPodmiotu and AdresPodmiotu themselves stay in
        /// Ns.
        /// </summary>
        public const string Etd = "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2018/08/24/eD/DefinicjeTypy/";

        public TNaglowek Naglowek { get; set; }
        public JPKPodmiot1 Podmiot1 { get; set; }
        /// <summary>
        /// XmlElement on an array makes each Faktura a direct child of JPK, with no wrapper element
        /// around the list.
        /// </summary>
        [XmlElement("Faktura")] public JPKFaktura[] Faktura { get; set; }
        public JPKFakturaCtrl FakturaCtrl { get; set; }
        public JPKStawkiPodatku StawkiPodatku { get; set; }
        [XmlElement("FakturaWiersz")] public JPKFakturaWiersz[] FakturaWiersz { get; set; }
        public JPKFakturaWierszCtrl FakturaWierszCtrl { get; set; }

        public IEnumerable<string> CheckControlTotals()
        {
            // When FakturaCtrl or FakturaWierszCtrl is missing, ?. hands null for both control
            // values; when the control element is present but its value element is absent, the
            // decimal stays 0 and 0 is passed, not null. Invoices are checked against P_15 and
            // rows against P_11, and Concat keeps invoice messages ahead of row messages.
            return ControlTotals.Check("Faktura", Faktura, FakturaCtrl?.LiczbaFaktur, FakturaCtrl?.WartoscFaktur, f => f.P_15)
                .Concat(ControlTotals.Check("FakturaWiersz", FakturaWiersz, FakturaWierszCtrl?.LiczbaWierszyFaktur, FakturaWierszCtrl?.WartoscWierszyFaktur, w => w.P_11));
        }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class TNaglowek
    {
        public TNaglowekKodFormularza KodFormularza { get; set; }
        /// <summary>
        /// sbyte, so a value outside -128 to 127 in the file makes deserialization fail.
        /// </summary>
        public sbyte WariantFormularza { get; set; }
        public sbyte CelZlozenia { get; set; }
        /// <summary>
        /// No DataType here, so this is read as xs:dateTime and keeps the time of day; DataOd and
        /// DataDo are plain dates.
        /// </summary>
        public DateTime DataWytworzeniaJPK { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataOd { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataDo { get; set; }
        /// <summary>
        /// The initializer means a file without this element leaves an empty instance rather than
        /// null.
        /// </summary>
        public currCode_Type DomyslnyKodWaluty { get; set; } = new currCode_Type();
        public TKodUS KodUrzedu { get; set; } = new TKodUS();
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKPodmiot1
    {
        public TIdentyfikatorOsobyNiefizycznej IdentyfikatorPodmiotu { get; set; }
        public TAdresPolski AdresPodmiotu { get; set; }
    }

    [XmlType(Namespace = JPK.Etd)]
    public class TIdentyfikatorOsobyNiefizycznej
    {
        public string NIP { get; set; }
        public string PelnaNazwa { get; set; }
        public string REGON { get; set; }
    }

    [XmlType(Namespace = JPK.Etd)]
    public class TAdresPolski
    {
        public TKodKraju KodKraju { get; set; }
        public string Wojewodztwo { get; set; }
        public string Powiat { get; set; }
        public string Gmina { get; set; }
        public string Ulica { get; set; }
        public string NrDomu { get; set; }
        public string NrLokalu { get; set; }
        public string Miejscowosc { get; set; }
        public string KodPocztowy { get; set; }
        public string Poczta { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKFaktura
    {
        /// <summary>
        /// DataType "date" reads only the day; the time part is midnight after reading.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime P_1 { get; set; }
        public string P_2A { get; set; }
        public string P_3A { get; set; }
        public string P_3B { get; set; }
        public string P_3C { get; set; }
        public string P_3D { get; set; }
        public string P_4B { get; set; }
        public string P_5B { get; set; }
        public decimal P_13_1 { get; set; }
        public decimal P_14_1 { get; set; }
        public decimal P_15 { get; set; }
        public string RodzajFaktury { get; set; }
        public string KodWaluty { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKFakturaCtrl
    {
        /// <summary>
        /// The control count is kept as text and passed to ControlTotals.Check as written.
        /// </summary>
        public string LiczbaFaktur { get; set; }
        public decimal WartoscFaktur { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKStawkiPodatku
    {
        public decimal Stawka1 { get; set; }
        public decimal Stawka2 { get; set; }
        public decimal Stawka3 { get; set; }
        public decimal Stawka4 { get; set; }
        public decimal Stawka5 { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKFakturaWiersz
    {
        public string P_2B { get; set; }
        public string P_7 { get; set; }
        public string P_8A { get; set; }
        public decimal P_8B { get; set; }
        public decimal P_9A { get; set; }
        public decimal P_11 { get; set; }
        public string P_12 { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKFakturaWierszCtrl
    {
        public string LiczbaWierszyFaktur { get; set; }
        public decimal WartoscWierszyFaktur { get; set; }
    }
}
