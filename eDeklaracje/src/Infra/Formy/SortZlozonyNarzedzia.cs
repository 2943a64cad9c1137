/*
 * Converts between an array of sort-column descriptors and a comma-separated sort string such as
 * "Name ASC, Other DESC" for BindingSource, and builds a readable description of the same order.
 * Parsing splits on commas and takes a trailing ASC or DESC, matched case-insensitively, as the
 * direction, with ascending as the default. Applying a string to existing columns resets every
 * direction, matches names through ZnajdzKolumne and reorders the caller's array in place so that
 * sorted columns follow the string's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Infra.Formy
{
    /// <summary>
    /// Nazwa is the name used in sort strings and matching; WyswietlanaNazwa is the text used in
    /// the readable description.
    /// </summary>
    public class KolumnaSortowania : ICloneable
    {
        public string Nazwa { get; set; }
        public string WyswietlanaNazwa { get; set; }
        public SortOrder KierunekSortowania { get; set; }

        /// <summary>
        /// MemberwiseClone copies all three values; they are strings and an enum, so changing the
        /// clone leaves the original unchanged.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    public class SortZlozonyNarzedzia
    {
        /// <summary>
        /// Joins every column whose direction is not None, in array order; e.g. Kwota Descending,
        /// Data None, Id Ascending gives "Kwota DESC, Id ASC". Returns null, not empty, when the
        /// array is null or empty or has no sorted column.
        /// </summary>
        public static string DajSortStringBindingSource(KolumnaSortowania[] kolumny)
        {
            string sortString = null;
            if (kolumny != null && kolumny.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var k in kolumny)
                {
                    if (k.KierunekSortowania != SortOrder.None)
                    {
                        // The separator goes only between entries, so skipped None columns leave
                        // no stray commas.
                        if (sb.Length > 0)
                        {
                            sb.Append(", ");
                        }
                        string kierunek = k.KierunekSortowania == SortOrder.Ascending ? "ASC" : "DESC";
                        sb.Append(k.Nazwa).Append(" ").Append(kierunek);
                    }
                }
                if (sb.Length > 0)
                {
                    sortString = sb.ToString();
                }
            }
            return sortString;
        }

        /// <summary>
        /// Same walk as DajSortStringBindingSource but with WyswietlanaNazwa and Polish direction
        /// words, returning an empty string instead of null when nothing is sorted.
        /// </summary>
        public static string DajSortStringPrezentacja(KolumnaSortowania[] kolumny)
        {
            string sortString;
            if (kolumny != null && kolumny.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var k in kolumny)
                {
                    if (k.KierunekSortowania != SortOrder.None)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(", ");
                        }
                        string kierunek = k.KierunekSortowania == SortOrder.Ascending ? "rosnąco" : "malejąco";
                        sb.Append(k.WyswietlanaNazwa).Append(" ").Append(kierunek);
                    }
                }
                sortString = sb.ToString();
            }
            else
            {
                sortString = string.Empty;
            }

            return sortString;
        }

        /// <summary>
        /// Returns true when every part of the string matched a column and false otherwise;
        /// unmatched parts are skipped while the rest still apply. A non-empty string with no
        /// columns yields false, and an empty string clears all directions.
        /// </summary>
        public static bool ZastosujSortowanieZSortStringBindingSource(string sortString, KolumnaSortowania[] kolumny)
        {
            bool wynik = true;
            if ((kolumny == null || kolumny.Length == 0) && string.IsNullOrEmpty(sortString))
                wynik = true;
            else if ((kolumny == null || kolumny.Length == 0) && !string.IsNullOrEmpty(sortString))
                wynik = false;
            else if (string.IsNullOrEmpty(sortString))
            {
                foreach (var k in kolumny)
                {
                    k.KierunekSortowania = SortOrder.None;
                }
                wynik = true;
            }
            else
            {
                // Directions are reset first so that columns absent from the string end up
                // unsorted.
                foreach (var k in kolumny)
                {
                    k.KierunekSortowania = SortOrder.None;
                }

                // Split tries the separators left to right at each position, so spaced commas are
                // consumed whole before a bare comma.
                string[] partsSortString = sortString.Split(new string[] { "  ,", " , ", ", ", "," }, StringSplitOptions.RemoveEmptyEntries);
                int latestMove = -1;
                foreach (var part in partsSortString)
                {
                    string nazwaKolumny;
                    SortOrder kierunek;
                    // DESC is tested first; a part with neither suffix counts as ascending and
                    // keeps the whole part as its name.
                    if (part.ToUpper().EndsWith("DESC"))
                    {
                        kierunek = SortOrder.Descending;
                        nazwaKolumny = part.Substring(0, part.Length - "DESC".Length).Trim();
                    }
                    else
                    {
                        kierunek = SortOrder.Ascending;
                        if (part.ToUpper().EndsWith("ASC"))
                        {
                            nazwaKolumny = part.Substring(0, part.Length - "ASC".Length).Trim();
                        }
                        else
                        {
                            nazwaKolumny = part;
                        }
                    }
                    var iKolumny = ZnajdzKolumne(nazwaKolumny, kolumny);
                    if (iKolumny >= 0)
                    {
                        //zastosowanie sortowania:
                        var kolumna = kolumny[iKolumny];
                        kolumna.KierunekSortowania = kierunek;
                        //zastosowanie kolejności sortowania:
                        if (iKolumny < latestMove)
                        {
                            for (int i = iKolumny; i < latestMove; i++)
                            {
                                kolumny[i] = kolumny[i + 1];
                            }
                            kolumny[latestMove] = kolumna;
                        }
                        latestMove = Math.Max(latestMove, iKolumny);
                    }
                    else
                    {
                        wynik = false;
                    }
                }
            }
            return wynik;
        }

        /// <summary>
        /// Creates new descriptors, one per part in string order, using the parsed name for both
        /// names; a null string gives an empty array.
        /// </summary>
        public static KolumnaSortowania[] DajKolumnySortowaniaZSortStringa(string sortString)
        {
            List<KolumnaSortowania> listaWynikowa = new List<KolumnaSortowania>();
            if (sortString != null)
            {
                string[] partsSortString = sortString.Split(new string[] { "  ,", " , ", ", ", "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var part in partsSortString)
                {
                    string nazwaKolumny;
                    SortOrder kierunek;
                    if (part.ToUpper().EndsWith("DESC"))
                    {
                        kierunek = SortOrder.Descending;
                        nazwaKolumny = part.Substring(0, part.Length - "DESC".Length).Trim();
                    }
                    else
                    {
                        kierunek = SortOrder.Ascending;
                        if (part.ToUpper().EndsWith("ASC"))
                        {
                            nazwaKolumny = part.Substring(0, part.Length - "ASC".Length).Trim();
                        }
                        else
                        {
                            nazwaKolumny = part;
                        }
                    }
                    listaWynikowa.Add(
                        new KolumnaSortowania()
                        {
                            Nazwa = nazwaKolumny,
                            WyswietlanaNazwa = nazwaKolumny,
                            KierunekSortowania = kierunek
                        });
                }
            }
            return listaWynikowa.ToArray();
        }

        /// <summary>
        /// Returns the index of the first column whose Nazwa equals the name after ToUpper on both,
        /// or -1 when none matches or the array is null.
        /// </summary>
        public static int ZnajdzKolumne(string nazwaKolumny, KolumnaSortowania[] kolumny)
        {
            int wynik = -1;
            if (kolumny != null)
            {
                for (int i = 0; i < kolumny.Length; i++)
                {
                    if (kolumny[i].Nazwa.ToUpper() == nazwaKolumny.ToUpper())
                    {
                        wynik = i;
                        break;
                    }
                }
            }
            return wynik;
        }
    }
}
