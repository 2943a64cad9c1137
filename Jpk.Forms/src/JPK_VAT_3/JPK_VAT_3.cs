/*
 * Declares JPK_VAT (3) so that filled objects can be written and read back by XmlSerializer. A new
 * header carries the form code through the initial values of TNaglowekKodFormularza. The amount
 * columns carry Specified flags, so only the columns marked by the writer reach the output.
 * CheckControlTotals runs the same checks here as on reading: sale row count, purchase row count
 * and the purchase tax sum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Jpk.Forms.JPK_VAT_3
{
    // JPK_VAT (3), the VAT records, as Service writes them. Properties are in the schema's order,
    // since the serializer writes them in declaration order.

    [XmlRoot("JPK", Namespace = JPK.Ns), XmlType(Namespace = JPK.Ns)]
    public class JPK : IControlTotals
    {
        /// <summary>
        /// The only namespace here; the subject's NIP and name are in it directly, with no separate
        /// identifier type.
        /// </summary>
        public const string Ns = "http://jpk.mf.gov.pl/wzor/2017/11/13/1113/";

        public TNaglowek Naglowek { get; set; }
        public JPKPodmiot1 Podmiot1 { get; set; }
        [XmlElement("SprzedazWiersz")] public JPKSprzedazWiersz[] SprzedazWiersz { get; set; }
        public JPKSprzedazCtrl SprzedazCtrl { get; set; }
        [XmlElement("ZakupWiersz")] public JPKZakupWiersz[] ZakupWiersz { get; set; }
        public JPKZakupCtrl ZakupCtrl { get; set; }

        /// <summary>
        /// Row counts; the purchase tax is the sum of K_44 and K_46 to K_50 (as Service sums it).
        /// </summary>
        public IEnumerable<string> CheckControlTotals()
        {
            // The sale check receives no sum or selector, so PodatekNalezny is written but never
            // compared. Two purchase rows with K_44 10, and K_44 20 with K_46 1, yield 10 and 21,
            // to be set against PodatekNaliczony 31.
            return ControlTotals.Check<JPKSprzedazWiersz>("SprzedazWiersz", SprzedazWiersz, SprzedazCtrl?.LiczbaWierszySprzedazy, null, null)
                .Concat(ControlTotals.Check("ZakupWiersz", ZakupWiersz, ZakupCtrl?.LiczbaWierszyZakupow, ZakupCtrl?.PodatekNaliczony,
                    z => z.K_44 + z.K_46 + z.K_47 + z.K_48 + z.K_49 + z.K_50));
        }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class TNaglowek
    {
        public TNaglowekKodFormularza KodFormularza { get; set; }
        /// <summary>
        /// byte holds 0 to 255; CelZlozenia is a string and is written exactly as set.
        /// </summary>
        public byte WariantFormularza { get; set; }
        public string CelZlozenia { get; set; }
        /// <summary>
        /// Written as xs:dateTime with time and offset; DataOd and DataDo are written as dates
        /// only.
        /// </summary>
        public DateTime DataWytworzeniaJPK { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataOd { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataDo { get; set; }
        /// <summary>
        /// A null string is left out of the output rather than written as an empty element.
        /// </summary>
        public string NazwaSystemu { get; set; }
    }

    /// <summary>
    /// A new one carries this form's code: JPK_VAT, system code "JPK_VAT (3)", schema 1-1.
    /// </summary>
    [XmlType(Namespace = JPK.Ns)]
    public class TNaglowekKodFormularza
    {
        /// <summary>
        /// On reading, attributes present in the file replace these defaults; on writing, the
        /// defaults are used unless reassigned.
        /// </summary>
        [XmlAttribute] public string kodSystemowy { get; set; } = "JPK_VAT (3)";
        [XmlAttribute] public string wersjaSchemy { get; set; } = "1-1";
        /// <summary>
        /// XmlText writes this as the element's text between the two attributes' tags.
        /// </summary>
        [XmlText] public string Value { get; set; } = "JPK_VAT";
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKPodmiot1
    {
        /// <summary>
        /// NIP is written as set; the serializer adds no formatting.
        /// </summary>
        public string NIP { get; set; }
        public string PelnaNazwa { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKSprzedazWiersz
    {
        public string LpSprzedazy { get; set; }
        public string NrKontrahenta { get; set; }
        public string NazwaKontrahenta { get; set; }
        public string AdresKontrahenta { get; set; }
        public string DowodSprzedazy { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataWystawienia { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataSprzedazy { get; set; }
        /// <summary>
        /// Must be set true for DataSprzedazy to be written; while it is false the date is left out
        /// even if it holds a value.
        /// </summary>
        [XmlIgnore] public bool DataSprzedazySpecified { get; set; }
        /// <summary>
        /// Setting K_10 to 0 with K_10Specified true writes the element with 0; leaving the flag
        /// false writes nothing for K_10, whatever its value.
        /// </summary>
        public decimal K_10 { get; set; }
        [XmlIgnore] public bool K_10Specified { get; set; }
        public decimal K_11 { get; set; }
        [XmlIgnore] public bool K_11Specified { get; set; }
        public decimal K_12 { get; set; }
        [XmlIgnore] public bool K_12Specified { get; set; }
        public decimal K_13 { get; set; }
        [XmlIgnore] public bool K_13Specified { get; set; }
        public decimal K_14 { get; set; }
        [XmlIgnore] public bool K_14Specified { get; set; }
        public decimal K_15 { get; set; }
        [XmlIgnore] public bool K_15Specified { get; set; }
        public decimal K_16 { get; set; }
        [XmlIgnore] public bool K_16Specified { get; set; }
        public decimal K_17 { get; set; }
        [XmlIgnore] public bool K_17Specified { get; set; }
        public decimal K_18 { get; set; }
        [XmlIgnore] public bool K_18Specified { get; set; }
        public decimal K_19 { get; set; }
        [XmlIgnore] public bool K_19Specified { get; set; }
        public decimal K_20 { get; set; }
        [XmlIgnore] public bool K_20Specified { get; set; }
        public decimal K_21 { get; set; }
        [XmlIgnore] public bool K_21Specified { get; set; }
        public decimal K_22 { get; set; }
        [XmlIgnore] public bool K_22Specified { get; set; }
        public decimal K_23 { get; set; }
        [XmlIgnore] public bool K_23Specified { get; set; }
        public decimal K_24 { get; set; }
        [XmlIgnore] public bool K_24Specified { get; set; }
        public decimal K_25 { get; set; }
        [XmlIgnore] public bool K_25Specified { get; set; }
        public decimal K_26 { get; set; }
        [XmlIgnore] public bool K_26Specified { get; set; }
        public decimal K_27 { get; set; }
        [XmlIgnore] public bool K_27Specified { get; set; }
        public decimal K_28 { get; set; }
        [XmlIgnore] public bool K_28Specified { get; set; }
        public decimal K_29 { get; set; }
        [XmlIgnore] public bool K_29Specified { get; set; }
        public decimal K_30 { get; set; }
        [XmlIgnore] public bool K_30Specified { get; set; }
        public decimal K_31 { get; set; }
        [XmlIgnore] public bool K_31Specified { get; set; }
        public decimal K_32 { get; set; }
        [XmlIgnore] public bool K_32Specified { get; set; }
        public decimal K_33 { get; set; }
        [XmlIgnore] public bool K_33Specified { get; set; }
        public decimal K_34 { get; set; }
        [XmlIgnore] public bool K_34Specified { get; set; }
        public decimal K_35 { get; set; }
        [XmlIgnore] public bool K_35Specified { get; set; }
        public decimal K_36 { get; set; }
        [XmlIgnore] public bool K_36Specified { get; set; }
        public decimal K_37 { get; set; }
        [XmlIgnore] public bool K_37Specified { get; set; }
        public decimal K_38 { get; set; }
        [XmlIgnore] public bool K_38Specified { get; set; }
        public decimal K_39 { get; set; }
        [XmlIgnore] public bool K_39Specified { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKSprzedazCtrl
    {
        public string LiczbaWierszySprzedazy { get; set; }
        /// <summary>
        /// A decimal without a flag, so it is always written, as 0 if never set.
        /// </summary>
        public decimal PodatekNalezny { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKZakupWiersz
    {
        public string LpZakupu { get; set; }
        public string NrDostawcy { get; set; }
        public string NazwaDostawcy { get; set; }
        public string AdresDostawcy { get; set; }
        public string DowodZakupu { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataZakupu { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataWplywu { get; set; }
        /// <summary>
        /// DataWplywu is written only while this is true.
        /// </summary>
        [XmlIgnore] public bool DataWplywuSpecified { get; set; }
        /// <summary>
        /// Each purchase column is written only while its flag is true, and only K_44 and K_46 to
        /// K_50 count toward PodatekNaliczony.
        /// </summary>
        public decimal K_43 { get; set; }
        [XmlIgnore] public bool K_43Specified { get; set; }
        public decimal K_44 { get; set; }
        [XmlIgnore] public bool K_44Specified { get; set; }
        public decimal K_45 { get; set; }
        [XmlIgnore] public bool K_45Specified { get; set; }
        public decimal K_46 { get; set; }
        [XmlIgnore] public bool K_46Specified { get; set; }
        public decimal K_47 { get; set; }
        [XmlIgnore] public bool K_47Specified { get; set; }
        public decimal K_48 { get; set; }
        [XmlIgnore] public bool K_48Specified { get; set; }
        public decimal K_49 { get; set; }
        [XmlIgnore] public bool K_49Specified { get; set; }
        public decimal K_50 { get; set; }
        [XmlIgnore] public bool K_50Specified { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKZakupCtrl
    {
        /// <summary>
        /// A null count leaves the element out of the output.
        /// </summary>
        public string LiczbaWierszyZakupow { get; set; }
        /// <summary>
        /// Always written, as 0 when unset.
        /// </summary>
        public decimal PodatekNaliczony { get; set; }
    }
}
