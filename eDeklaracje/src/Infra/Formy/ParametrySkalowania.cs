namespace Infra.Formy
{
    /// <summary>
    /// Opis przeskalowania raportu: szerokość strony, na którą raport zaprojektowano, i szerokość,
    /// w której ma się zmieścić (np. kartki w drukarce). Z nich wynika współczynnik skalowania
    /// kontrolek raportu.
    /// </summary>
    public class ParametrySkalowania
    {
        public ParametrySkalowania(double szerokoscPoczatkowa, double szerokoscAktualna)
        {
            SzerokoscPoczatkowa = szerokoscPoczatkowa;
            SzerokoscAktualna = szerokoscAktualna;
        }

        /// <summary>
        /// Szerokość strony, na którą raport zaprojektowano.
        /// </summary>
        public double SzerokoscPoczatkowa { get; set; }

        /// <summary>
        /// Szerokość, w której raport ma się zmieścić.
        /// </summary>
        public double SzerokoscAktualna { get; set; }

        /// <summary>
        /// Czy razem z wymiarami kontrolek zmieniać wielkość czcionki.
        /// </summary>
        public bool SkalujCzcionke { get; set; } = true;

        /// <summary>
        /// Współczynnik skalowania: szerokość aktualna / początkowa, np. 190 / 277 = 0,686.
        /// Gdy szerokość początkowa nie jest dodatnia, raport nie jest skalowany (1).
        /// </summary>
        public double Wspolczynnik
        {
            get { return SzerokoscPoczatkowa > 0 ? SzerokoscAktualna / SzerokoscPoczatkowa : 1; }
        }
    }
}
