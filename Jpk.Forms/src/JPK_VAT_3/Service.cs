/*
 * Three public operations work on JPK_VAT XML through XmlCreator, which turns an XmlDocument into
 * a typed form object and turns the object back into XML. ConvertJPK_VAT2ToJPK_VAT3 builds a new
 * version-3 object field by field from a parsed version-2 object. ModifyCelZlozenia and
 * AddZakupK47 each parse a version-3 document, change the object and serialize it again. The
 * methods share no state, so each call stands alone and returns a new document.
 */
using System.Linq;
using Jpk.Forms.JPK_VAT_2;

namespace Jpk.Forms.JPK_VAT_3
{
    /// <summary>
    /// Inside this namespace, unqualified names such as JPK and TNaglowek bind to the version-3
    /// types before the imported JPK_VAT_2 ones, so version-2 types are always written with the
    /// JPK_VAT_2 prefix.
    /// </summary>
    public class Service
    {
        /// <summary>
        /// Each section is copied only when the source has it, so a missing section in the input
        /// stays null in the output rather than becoming an empty element.
        /// </summary>
        public System.Xml.XmlDocument ConvertJPK_VAT2ToJPK_VAT3(System.Xml.XmlDocument jpkVat2Xml, string systemName)
        {
            var creator = new XmlCreator<JPK_VAT_2.JPK>(false);
            var creatorJPK = new XmlCreator<JPK>(false);

            var jpk = creator.Create(jpkVat2Xml);

            var jpk_vat3 = new JPK();

            if (jpk.Naglowek != null)
            {
                jpk_vat3.Naglowek = new TNaglowek();
                // The version-2 header holds CelZlozenia as an sbyte and the version-3 header
                // takes a string, so the number is turned into its digits, e.g. 1 becomes "1".
                jpk_vat3.Naglowek.CelZlozenia = jpk.Naglowek.CelZlozenia.ToString();
                jpk_vat3.Naglowek.DataOd = jpk.Naglowek.DataOd;
                jpk_vat3.Naglowek.DataDo = jpk.Naglowek.DataDo;
                // Only these header values are carried over; DomyslnyKodWaluty and KodUrzedu from
                // the version-2 header are not copied.
                jpk_vat3.Naglowek.DataWytworzeniaJPK = jpk.Naglowek.DataWytworzeniaJPK;
                // A fresh form-code object keeps its default values instead of the version-2 code.
                jpk_vat3.Naglowek.KodFormularza = new TNaglowekKodFormularza();
                // The variant is set to 3 whatever the source variant was, and the system name
                // comes from the caller.
                jpk_vat3.Naglowek.WariantFormularza = 3;
                jpk_vat3.Naglowek.NazwaSystemu = systemName;
            }

            if (jpk.Podmiot1 != null)
            {
                // Podmiot1 is created even when IdentyfikatorPodmiotu is null; in that case it
                // stays without a NIP or name.
                jpk_vat3.Podmiot1 = new JPKPodmiot1();
                if (jpk.Podmiot1.IdentyfikatorPodmiotu != null)
                {
                    jpk_vat3.Podmiot1.NIP = jpk.Podmiot1.IdentyfikatorPodmiotu.NIP;
                    jpk_vat3.Podmiot1.PelnaNazwa = jpk.Podmiot1.IdentyfikatorPodmiotu.PelnaNazwa;
                }
            }

            if (jpk.SprzedazWiersz != null)
            {
                // Target rows match the source rows by index, so their count and order are kept.
                jpk_vat3.SprzedazWiersz = new JPKSprzedazWiersz[jpk.SprzedazWiersz.Length];
                for (int i = 0; i < jpk_vat3.SprzedazWiersz.Length; i++)
                {
                    jpk_vat3.SprzedazWiersz[i] = new JPKSprzedazWiersz();
                    var item = jpk_vat3.SprzedazWiersz[i];
                    var jpkItem = jpk.SprzedazWiersz[i];

                    item.AdresKontrahenta = jpkItem.AdresKontrahenta;
                    item.DataSprzedazy = jpkItem.DataSprzedazy;
                    // Each K_ value is copied together with its Specified flag; XmlSerializer
                    // leaves an element out when its flag is false, so unset amounts stay absent
                    // instead of showing up as 0.
                    item.DataSprzedazySpecified = jpkItem.DataSprzedazySpecified;
                    item.DataWystawienia = jpkItem.DataWystawienia;
                    item.DowodSprzedazy = jpkItem.DowodSprzedazy;
                    item.K_10 = jpkItem.K_10;
                    item.K_10Specified = jpkItem.K_10Specified;
                    item.K_11 = jpkItem.K_11;
                    item.K_11Specified = jpkItem.K_11Specified;
                    item.K_12 = jpkItem.K_12;
                    item.K_12Specified = jpkItem.K_12Specified;
                    item.K_13 = jpkItem.K_13;
                    item.K_13Specified = jpkItem.K_13Specified;
                    item.K_14 = jpkItem.K_14;
                    item.K_14Specified = jpkItem.K_14Specified;
                    item.K_15 = jpkItem.K_15;
                    item.K_15Specified = jpkItem.K_15Specified;
                    item.K_16 = jpkItem.K_16;
                    item.K_16Specified = jpkItem.K_16Specified;
                    item.K_17 = jpkItem.K_17;
                    item.K_17Specified = jpkItem.K_17Specified;
                    item.K_18 = jpkItem.K_18;
                    item.K_18Specified = jpkItem.K_18Specified;
                    item.K_19 = jpkItem.K_19;
                    item.K_19Specified = jpkItem.K_19Specified;
                    item.K_20 = jpkItem.K_20;
                    item.K_20Specified = jpkItem.K_20Specified;
                    item.K_21 = jpkItem.K_21;
                    item.K_21Specified = jpkItem.K_21Specified;
                    item.K_22 = jpkItem.K_22;
                    item.K_22Specified = jpkItem.K_22Specified;
                    item.K_23 = jpkItem.K_23;
                    item.K_23Specified = jpkItem.K_23Specified;
                    item.K_24 = jpkItem.K_24;
                    item.K_24Specified = jpkItem.K_24Specified;
                    item.K_25 = jpkItem.K_25;
                    item.K_25Specified = jpkItem.K_25Specified;
                    item.K_26 = jpkItem.K_26;
                    item.K_26Specified = jpkItem.K_26Specified;
                    item.K_27 = jpkItem.K_27;
                    item.K_27Specified = jpkItem.K_27Specified;
                    item.K_28 = jpkItem.K_28;
                    item.K_28Specified = jpkItem.K_28Specified;
                    item.K_29 = jpkItem.K_29;
                    item.K_29Specified = jpkItem.K_29Specified;
                    item.K_30 = jpkItem.K_30;
                    item.K_30Specified = jpkItem.K_30Specified;
                    item.K_31 = jpkItem.K_31;
                    item.K_31Specified = jpkItem.K_31Specified;
                    item.K_32 = jpkItem.K_32;
                    item.K_32Specified = jpkItem.K_32Specified;
                    item.K_33 = jpkItem.K_33;
                    item.K_33Specified = jpkItem.K_33Specified;
                    item.K_34 = jpkItem.K_34;
                    item.K_34Specified = jpkItem.K_34Specified;
                    item.K_35 = jpkItem.K_35;
                    item.K_35Specified = jpkItem.K_35Specified;
                    item.K_36 = jpkItem.K_36;
                    item.K_36Specified = jpkItem.K_36Specified;
                    item.K_37 = jpkItem.K_37;
                    item.K_37Specified = jpkItem.K_37Specified;
                    item.K_38 = jpkItem.K_38;
                    item.K_38Specified = jpkItem.K_38Specified;
                    item.K_39 = jpkItem.K_39;
                    item.K_39Specified = jpkItem.K_39Specified;
                    item.LpSprzedazy = jpkItem.LpSprzedazy;
                    item.NazwaKontrahenta = jpkItem.NazwaKontrahenta;
                    item.NrKontrahenta = jpkItem.NrKontrahenta;
                }
            }

            if (jpk.SprzedazCtrl != null)
            {
                jpk_vat3.SprzedazCtrl = new JPKSprzedazCtrl();
                // The control totals are copied as they are and are not recomputed from the copied
                // rows.
                jpk_vat3.SprzedazCtrl.LiczbaWierszySprzedazy = jpk.SprzedazCtrl.LiczbaWierszySprzedazy;
                jpk_vat3.SprzedazCtrl.PodatekNalezny = jpk.SprzedazCtrl.PodatekNalezny;
            }

            if (jpk.ZakupWiersz != null)
            {
                jpk_vat3.ZakupWiersz = new JPKZakupWiersz[jpk.ZakupWiersz.Length];
                for (int i = 0; i < jpk_vat3.ZakupWiersz.Length; i++)
                {
                    jpk_vat3.ZakupWiersz[i] = new JPKZakupWiersz();
                    var item = jpk_vat3.ZakupWiersz[i];
                    var jpkItem = jpk.ZakupWiersz[i];

                    item.AdresDostawcy = jpkItem.AdresDostawcy;
                    item.DataWplywu = jpkItem.DataWplywu;
                    item.DataWplywuSpecified = jpkItem.DataWplywuSpecified;
                    item.DataZakupu = jpkItem.DataZakupu;
                    item.DowodZakupu = jpkItem.DowodZakupu;
                    item.K_43 = jpkItem.K_43;
                    item.K_43Specified = jpkItem.K_43Specified;
                    item.K_44 = jpkItem.K_44;
                    item.K_44Specified = jpkItem.K_44Specified;
                    item.K_45 = jpkItem.K_45;
                    item.K_45Specified = jpkItem.K_45Specified;
                    item.K_46 = jpkItem.K_46;
                    item.K_46Specified = jpkItem.K_46Specified;
                    item.K_47 = jpkItem.K_47;
                    item.K_47Specified = jpkItem.K_47Specified;
                    item.K_48 = jpkItem.K_48;
                    item.K_48Specified = jpkItem.K_48Specified;
                    item.K_49 = jpkItem.K_49;
                    item.K_49Specified = jpkItem.K_49Specified;
                    item.K_50 = jpkItem.K_50;
                    item.K_50Specified = jpkItem.K_50Specified;
                    item.LpZakupu = jpkItem.LpZakupu;
                    item.NazwaDostawcy = jpkItem.NazwaDostawcy;
                    item.NrDostawcy = jpkItem.NrDostawcy;
                }
            }

            if (jpk.ZakupCtrl != null)
            {
                jpk_vat3.ZakupCtrl = new JPKZakupCtrl();
                jpk_vat3.ZakupCtrl.LiczbaWierszyZakupow = jpk.ZakupCtrl.LiczbaWierszyZakupow;
                jpk_vat3.ZakupCtrl.PodatekNaliczony = jpk.ZakupCtrl.PodatekNaliczony;
            }

            return creatorJPK.Create(jpk_vat3);
        }

        /// <summary>
        /// Adds modifier to the numeric CelZlozenia in the header, e.g. "1" with modifier 1 gives
        /// "2"; when there is no header the document is only parsed and serialized again.
        /// </summary>
        public System.Xml.XmlDocument ModifyCelZlozenia(System.Xml.XmlDocument vat3, int modifier)
        {
            var creator = new XmlCreator<JPK>(false);

            var vatThree = creator.Create(vat3);

            if (vatThree.Naglowek != null)
            {
                // int.Parse throws when CelZlozenia is null or not a whole number, and nothing is
                // caught here.
                int value = int.Parse(vatThree.Naglowek.CelZlozenia);
                value += modifier;
                vatThree.Naglowek.CelZlozenia = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return creator.Create(vatThree);
        }

        /// <summary>
        /// Appends one purchase row that carries only a K_47 amount, numbered after the highest
        /// existing LpZakupu, and then resets the purchase control count and input-tax total from
        /// all rows.
        /// </summary>
        public System.Xml.XmlDocument AddZakupK47(System.Xml.XmlDocument vat3, string nrDostawcy, string nazwaDostawcy,
            string adresDostawcy, string dowodZakupu, System.DateTime dataZakupu, System.DateTime? dataWplywu, decimal k47)
        {
            var creator = new XmlCreator<JPK>(false);
            var vatThree = creator.Create(vat3);

            JPK_VAT_3.JPKZakupWiersz[] wiersze;

            if (vatThree.ZakupWiersz != null)
            {
                // The array grows by one: the existing rows are copied into the front and the last
                // slot stays null until it is filled below.
                wiersze = new JPKZakupWiersz[vatThree.ZakupWiersz.Length + 1];
                System.Array.Copy(vatThree.ZakupWiersz, wiersze, vatThree.ZakupWiersz.Length);
            }
            else
            {
                wiersze = new JPKZakupWiersz[1];
            }

            // The enlarged array is attached before the new row is built; that works because the
            // row is written into this same array.
            vatThree.ZakupWiersz = wiersze;

            // The Where skips the still-null last slot. For rows numbered "1", "2" and "5" the
            // maximum is 5, so the new row gets "6"; with no rows DefaultIfEmpty gives 0, so it
            // gets "1". A LpZakupu that is not a whole number makes int.Parse throw.
            var lp = wiersze.Where(z => z != null).Select(z => int.Parse(z.LpZakupu)).DefaultIfEmpty(0).Max();
            wiersze[wiersze.Length - 1] = new JPKZakupWiersz();
            var item = wiersze[wiersze.Length - 1];
            item.LpZakupu = (lp + 1).ToString();
            item.NrDostawcy = nrDostawcy;
            item.NazwaDostawcy = nazwaDostawcy;
            item.AdresDostawcy = adresDostawcy;
            item.DowodZakupu = dowodZakupu;
            item.DataZakupu = dataZakupu;
            if (dataWplywu.HasValue)
            {
                item.DataWplywu = dataWplywu.Value;
            }
            // The Specified flag mirrors whether a receipt date was given, so DataWplywu is
            // written only when a value exists.
            item.DataWplywuSpecified = dataWplywu.HasValue;

            item.K_47 = k47;
            // The flag is forced on, so K_47 is written even when k47 is 0.
            item.K_47Specified = true;

            if (vatThree.ZakupCtrl == null)
            {
                vatThree.ZakupCtrl = new JPKZakupCtrl();
            }

            // The count is the full row total including the new one, e.g. 3 existing rows give
            // "4", and it replaces any earlier count.
            vatThree.ZakupCtrl.LiczbaWierszyZakupow = wiersze.Length.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // The input-tax total is rebuilt over every row and replaces the old value. Only K_44,
            // K_46, K_47, K_48, K_49 and K_50 count, each only when its Specified flag is set;
            // K_43 and K_45 are left out. For example, an old row with K_46 = 23 plus the new K_47
            // = 10 gives 33.
            vatThree.ZakupCtrl.PodatekNaliczony = wiersze.Select(z => new
                {
                    k44 = z.K_44Specified ? z.K_44 : 0,
                    k46 = z.K_46Specified ? z.K_46 : 0,
                    k47w = z.K_47Specified ? z.K_47 : 0,
                    k48 = z.K_48Specified ? z.K_48 : 0,
                    k49 = z.K_49Specified ? z.K_49 : 0,
                    k50 = z.K_50Specified ? z.K_50 : 0
                })
                .Sum(z => z.k44 + z.k46 + z.k47w + z.k48 + z.k49 + z.k50);

            // The changed object is serialized with the same creator used to parse it.
            return creator.Create(vatThree);
        }
    }
}
