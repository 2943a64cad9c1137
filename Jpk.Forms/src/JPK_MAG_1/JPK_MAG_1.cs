/*
 * Maps a JPK_MAG (1) file of warehouse documents onto XmlSerializer classes. The root holds four
 * sections, PZ, WZ, RW and MM, which share one shape: a repeated value element per document, a
 * repeated row element per item line, and a control element with a count and a sum.
 * CheckControlTotals checks each section's value elements against its control element and chains
 * the results in the order PZ, WZ, RW, MM. The item rows only feed the grid and are not part of
 * the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Jpk.Forms.JPK_MAG_1
{
    // JPK_MAG (1), warehouse documents. Only the elements the preview reads are declared; the
    // serializer skips the others. Each row property becomes a column of the preview's grid.

    [XmlRoot("JPK", Namespace = JPK.Ns), XmlType(Namespace = JPK.Ns)]
    public class JPK : IControlTotals
    {
        /// <summary>
        /// Namespace that every non-Etd class here is bound to; elements in any other namespace are
        /// skipped when reading.
        /// </summary>
        public const string Ns = "http://jpk.mf.gov.pl/wzor/2016/03/09/03093/";
        /// <summary>
        /// Namespace of the identifier and address types, so their child elements are read in it.
        /// </summary>
        public const string Etd = "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/";

        public TNaglowek Naglowek { get; set; }
        public JPKPodmiot1 Podmiot1 { get; set; }
        public string Magazyn { get; set; }
        /// <summary>
        /// Each section is optional: when it is absent this stays null and the ?. chains in
        /// CheckControlTotals pass null for its rows and both control values.
        /// </summary>
        public JPKPZ PZ { get; set; }
        public JPKWZ WZ { get; set; }
        public JPKRW RW { get; set; }
        public JPKMM MM { get; set; }

        public IEnumerable<string> CheckControlTotals()
        {
            // Each call gets only the xxWartosc list, the xxCtrl count and sum, and a selector of
            // the document total; e.g. two PZWartosc with WartoscPZ 100.00 and 50.50 give the
            // selector values 100.00 and 50.50 to set against SumaPZ. A present PZCtrl without
            // SumaPZ passes 0, not null.
            return ControlTotals.Check("PZ", PZ?.PZWartosc, PZ?.PZCtrl?.LiczbaPZ, PZ?.PZCtrl?.SumaPZ, w => w.WartoscPZ)
                .Concat(ControlTotals.Check("WZ", WZ?.WZWartosc, WZ?.WZCtrl?.LiczbaWZ, WZ?.WZCtrl?.SumaWZ, w => w.WartoscWZ))
                .Concat(ControlTotals.Check("RW", RW?.RWWartosc, RW?.RWCtrl?.LiczbaRW, RW?.RWCtrl?.SumaRW, w => w.WartoscRW))
                .Concat(ControlTotals.Check("MM", MM?.MMWartosc, MM?.MMCtrl?.LiczbaMM, MM?.MMCtrl?.SumaMM, w => w.WartoscMM));
        }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class TNaglowek
    {
        public TNaglowekKodFormularza KodFormularza { get; set; }
        /// <summary>
        /// sbyte, so a value outside -128 to 127 makes reading fail.
        /// </summary>
        public sbyte WariantFormularza { get; set; }
        public sbyte CelZlozenia { get; set; }
        /// <summary>
        /// Read as xs:dateTime with time of day, unlike DataOd and DataDo.
        /// </summary>
        public DateTime DataWytworzeniaJPK { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataOd { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataDo { get; set; }
        /// <summary>
        /// Initialised so a header without this element still leaves a non-null instance.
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
        /// <summary>
        /// Kept as a string, so digits, leading zeros and separators stay as written in the file.
        /// </summary>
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
    public class JPKPZ
    {
        /// <summary>
        /// One element per PZ document, repeated directly under PZ; WartoscPZ is the value the PZ
        /// check reads.
        /// </summary>
        [XmlElement("PZWartosc")] public JPKPZPZWartosc[] PZWartosc { get; set; }
        /// <summary>
        /// Item lines with quantity, unit price and line value; CheckControlTotals never reads
        /// them.
        /// </summary>
        [XmlElement("PZWiersz")] public JPKPZPZWiersz[] PZWiersz { get; set; }
        public JPKPZPZCtrl PZCtrl { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKPZPZWartosc
    {
        public string NumerPZ { get; set; }
        /// <summary>
        /// Date only; the time part is midnight after reading.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime DataPZ { get; set; }
        public decimal WartoscPZ { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataOtrzymaniaPZ { get; set; }
        public string Dostawca { get; set; }
        public string NumerFaPZ { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKPZPZWiersz
    {
        public string Numer2PZ { get; set; }
        public string KodTowaruPZ { get; set; }
        public string NazwaTowaruPZ { get; set; }
        public decimal IloscPrzyjetaPZ { get; set; }
        public string JednostkaMiaryPZ { get; set; }
        public decimal CenaJednPZ { get; set; }
        public decimal WartoscPozycjiPZ { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKPZPZCtrl
    {
        /// <summary>
        /// Count kept as text, sum as decimal; both are passed to the PZ check.
        /// </summary>
        public string LiczbaPZ { get; set; }
        public decimal SumaPZ { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKWZ
    {
        /// <summary>
        /// Per-document WZ elements, repeated directly under WZ; WartoscWZ feeds the WZ check.
        /// </summary>
        [XmlElement("WZWartosc")] public JPKWZWZWartosc[] WZWartosc { get; set; }
        /// <summary>
        /// WZ item lines, used by the grid only.
        /// </summary>
        [XmlElement("WZWiersz")] public JPKWZWZWiersz[] WZWiersz { get; set; }
        public JPKWZWZCtrl WZCtrl { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKWZWZWartosc
    {
        public string NumerWZ { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataWZ { get; set; }
        public decimal WartoscWZ { get; set; }
        /// <summary>
        /// Date only, like DataWZ.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime DataWydaniaWZ { get; set; }
        public string OdbiorcaWZ { get; set; }
        public string NumerFaWZ { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKWZWZWiersz
    {
        public string Numer2WZ { get; set; }
        public string KodTowaruWZ { get; set; }
        public string NazwaTowaruWZ { get; set; }
        public decimal IloscWydanaWZ { get; set; }
        public string JednostkaMiaryWZ { get; set; }
        public decimal CenaJednWZ { get; set; }
        public decimal WartoscPozycjiWZ { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKWZWZCtrl
    {
        /// <summary>
        /// LiczbaWZ and SumaWZ are the control values for WZWartosc.
        /// </summary>
        public string LiczbaWZ { get; set; }
        public decimal SumaWZ { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKRW
    {
        /// <summary>
        /// Per-document RW elements; WartoscRW feeds the RW check.
        /// </summary>
        [XmlElement("RWWartosc")] public JPKRWRWWartosc[] RWWartosc { get; set; }
        [XmlElement("RWWiersz")] public JPKRWRWWiersz[] RWWiersz { get; set; }
        public JPKRWRWCtrl RWCtrl { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKRWRWWartosc
    {
        public string NumerRW { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataRW { get; set; }
        public decimal WartoscRW { get; set; }
        /// <summary>
        /// Date only.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime DataWydaniaRW { get; set; }
        public string SkadRW { get; set; }
        public string DokadRW { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKRWRWWiersz
    {
        public string Numer2RW { get; set; }
        public string KodTowaruRW { get; set; }
        public string NazwaTowaruRW { get; set; }
        public decimal IloscWydanaRW { get; set; }
        public string JednostkaMiaryRW { get; set; }
        public decimal CenaJednRW { get; set; }
        public decimal WartoscPozycjiRW { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKRWRWCtrl
    {
        /// <summary>
        /// LiczbaRW and SumaRW are the control values for RWWartosc.
        /// </summary>
        public string LiczbaRW { get; set; }
        public decimal SumaRW { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKMM
    {
        /// <summary>
        /// Per-document MM elements; WartoscMM feeds the MM check.
        /// </summary>
        [XmlElement("MMWartosc")] public JPKMMMMWartosc[] MMWartosc { get; set; }
        [XmlElement("MMWiersz")] public JPKMMMMWiersz[] MMWiersz { get; set; }
        public JPKMMMMCtrl MMCtrl { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKMMMMWartosc
    {
        public string NumerMM { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataMM { get; set; }
        public decimal WartoscMM { get; set; }
        [XmlElement(DataType = "date")] public DateTime DataWydaniaMM { get; set; }
        public string SkadMM { get; set; }
        public string DokadMM { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKMMMMWiersz
    {
        public string Numer2MM { get; set; }
        public string KodTowaruMM { get; set; }
        public string NazwaTowaruMM { get; set; }
        public decimal IloscWydanaMM { get; set; }
        public string JednostkaMiaryMM { get; set; }
        public decimal CenaJednMM { get; set; }
        public decimal WartoscPozycjiMM { get; set; }
    }

    [XmlType(Namespace = JPK.Ns)]
    public class JPKMMMMCtrl
    {
        /// <summary>
        /// LiczbaMM and SumaMM are the control values for MMWartosc; a missing MMCtrl passes null
        /// for both.
        /// </summary>
        public string LiczbaMM { get; set; }
        public decimal SumaMM { get; set; }
    }
}
