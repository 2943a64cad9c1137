using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.C1Report;

namespace Infra.Formy
{
    /// <summary>
    /// Zarządza kolumnami raportu: dodaje ich pola do sekcji raportu, rozmieszcza kolumny w wierszu
    /// i wypełnia je wartościami kolejnych wierszy, pamiętając indeks bieżącego wiersza (z niego
    /// korzysta KolumnaLP).
    /// </summary>
    public class MenedzerKolumnRaportu
    {
        private readonly List<KolumnaRaportu> kolumny = new List<KolumnaRaportu>();
        private readonly C1Report raport;
        private readonly SectionTypeEnum sekcja;
        private int biezacyIndexWiersza = -1;

        public MenedzerKolumnRaportu(C1Report raport) : this(raport, SectionTypeEnum.Detail)
        {
        }

        public MenedzerKolumnRaportu(C1Report raport, SectionTypeEnum sekcja)
        {
            this.raport = raport;
            this.sekcja = sekcja;
        }

        public IList<KolumnaRaportu> Kolumny { get { return kolumny.AsReadOnly(); } }

        /// <summary>
        /// Indeks (od zera) wiersza, którego wartości są właśnie wypełniane; -1 przed pierwszym wierszem.
        /// </summary>
        public int BiezacyIndexWiersza { get { return biezacyIndexWiersza; } }

        public void DodajKolumne(KolumnaRaportu kolumna)
        {
            kolumny.Add(kolumna);
            kolumna.INT_DodajDoRaportu(raport, sekcja);
        }

        /// <summary>
        /// Rozmieszcza widoczne kolumny obok siebie na podanej szerokości. Kolumna o stylu Absolute
        /// dostaje swoją szerokość, pozostałe dzielą resztę w proporcji do Width stylu Percent
        /// (inne style liczą się jak Percent 1). Np. szerokość 100, kolumny Absolute 20 i Percent
        /// 1 i 3 dostają 20, 20 i 60. Kolumna niewidoczna ma szerokość 0 i zostaje ukryta.
        /// </summary>
        public void RozmiescKolumny(double pozycjaOdLewej, double szerokosc, double pozycjaOdGory, double wysokoscWiersza)
        {
            double stale = 0, udzialy = 0;
            foreach (KolumnaRaportu k in kolumny)
            {
                if (!k.Widoczna) continue;
                if (CzyStala(k)) stale += k.StylKolumny.Width;
                else udzialy += Udzial(k);
            }
            double reszta = System.Math.Max(0, szerokosc - stale), x = pozycjaOdLewej;
            foreach (KolumnaRaportu k in kolumny)
            {
                double w = 0;
                if (k.Widoczna)
                {
                    w = CzyStala(k) ? k.StylKolumny.Width : reszta * Udzial(k) / udzialy;
                    k.INT_PokazKolumne();
                }
                else
                {
                    k.INT_UkryjKolumne();
                }
                k.INT_UstawPolozenie(x, w, pozycjaOdGory, wysokoscWiersza);
                x += w;
            }
        }

        /// <summary>
        /// Wypełnia widoczne kolumny wartościami wiersza o podanym indeksie.
        /// </summary>
        public void WypelnijWiersz(int indexWiersza, object zrodloDanych)
        {
            biezacyIndexWiersza = indexWiersza;
            foreach (KolumnaRaportu k in kolumny)
            {
                if (k.Widoczna) k.WypelnijWartosc(zrodloDanych);
            }
        }

        private static bool CzyStala(KolumnaRaportu k)
        {
            return k.StylKolumny != null && k.StylKolumny.SizeType == SizeType.Absolute;
        }

        private static double Udzial(KolumnaRaportu k)
        {
            return k.StylKolumny != null && k.StylKolumny.SizeType == SizeType.Percent ? k.StylKolumny.Width : 1;
        }
    }
}
