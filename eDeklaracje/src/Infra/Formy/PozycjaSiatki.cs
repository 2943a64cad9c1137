namespace Infra.Formy
{
    /// <summary>
    /// Służy do zachowania pozycji kursora na siatce przy odswiezeniu. Każde indeksy obiektu reprezentuja indeksy danych w obiekcie, nie w siatce.
    /// </summary>
    public class PozycjaSiatki
    {
        internal readonly string[] kolumnyPK;
        /// <summary>
        /// -1 and null mean that no position has been captured yet.
        /// </summary>
        internal int indeksWieszGorny = -1;
        internal object[] wartosciKolumnWierszGorny = null;
        internal int indeksWierszWybrany = -1;
        internal object[] wartosciKolumnWierszWybrany = null;

        internal PozycjaSiatki( string[] kolumnyPK )
        {
            this.kolumnyPK = kolumnyPK;
        }
    }
}
