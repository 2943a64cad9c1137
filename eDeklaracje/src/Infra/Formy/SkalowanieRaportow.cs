using C1.Win.C1Report;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Infra.Formy
{
    /// <summary>
    /// funkcja wyboru raportu przy jednoczesnym podglądzie. 
    /// magija z podgladem nie chodzi wiec mozna uzywac funkcji z "Opoznieniem"
    /// </summary>
    /// <param name="raport">pozniej wybrany raport</param>
    /// <param name="szerokoscPoczatkowa">szerokosc poczatkowej strony raportu</param>
    /// <param name="szerokoscAktualna">szerokosc aktualna tej strony</param>
    public delegate ParametrySkalowania WyborParametrowCallback(C1Report raport, double szerokoscPoczatkowa,
                                                                double szerokoscAktualna);

    /// <summary>
    /// Rotation and scaling of reports; each ZOpoznieniem variant applies the change later so that
    /// it still takes effect when the report is shown in preview.
    /// </summary>
    public interface ISkalowanieRaportow
    {
        /// <summary>
        /// odwrocenie wsyzstkich raportow, nawet w tacku
        /// (ale bez podraportow)
        /// </summary>
        void ObrocRaport(C1Report raport);
        /// <summary>
        /// Zmienia wszystkie strony raportu wraz z raportami w tacku
        /// Raport w tacku - ten sam.
        /// </summary>
        /// <param name="raport">raport</param>
        /// <param name="orientacja">orientacja na ktora obracamy</param>
        void ObrocRaport(C1Report raport, OrientationEnum orientacja);

        /// <summary>
        /// obraca raport
        /// </summary>
        /// <param name="raport">raport</param>
        /// <param name="orientacja">orientacja na ktora obracamy</param>
        /// <param name="obrocicPodraporty">tylko raport, czy podraporty tez</param>
        void ObrocRaport(C1Report raport, OrientationEnum orientacja, bool obrocicPodraporty);



        /// <summary>
        /// ustawia we wlasciwym czasie (opoznienie - zeby dzialalo z podgladem)
        /// odwrocenie wsyzstkich raportow, nawet w tacku
        /// (ale bez podraportow)
        /// </summary>
        void ObrocRaportZOpoznieniem(C1Report raport);
        /// <summary>
        /// ustawia we wlasciwym czasie (opoznienie - zeby dzialalo z podgladem)
        /// Zmienia wszystkie strony raportu wraz z raportami w tacku
        /// Raport w tacku - ten sam.
        /// </summary>
        /// <param name="raport">raport</param>
        /// <param name="orientacja">orientacja na ktora obracamy</param>
        void ObrocRaportZOpoznieniem(C1Report raport, OrientationEnum orientacja);

        /// <summary>
        /// ustawia we wlasciwym czasie (opoznienie - zeby dzialalo z podgladem)
        /// obraca raport
        /// </summary>
        /// <param name="raport">raport</param>
        /// <param name="orientacja">orientacja na ktora obracamy</param>
        /// <param name="obrocicPodraporty">tylko raport, czy podraporty tez</param>
        void ObrocRaportZOpoznieniem(C1Report raport, OrientationEnum orientacja, bool obrocicPodraporty);


        /// <summary>
        /// dostosowyje rozmiar rapotu tak aby sie lapial do rozmiaru 
        /// kartki uzytej w drukarce.
        /// Skalowanie tez nie mieniami rozmiaru raportu tylko ustawia procentowe
        /// zmiany w atrybutach kontrolek.
        /// </summary>
        /// <param name="raport">raport do przeskalowania, ustawienie strony pierwotnej</param>
        /// <param name="parametry">opis parametrow przeskalowania</param>
        void SkalujRaport(C1Report raport, ParametrySkalowania parametry);
        /// <summary>
        /// dostosowyje rozmiar rapotu tak aby sie lapial do rozmiaru 
        /// kartki uzytej w drukarce.
        /// Skalowanie tez nie mieniami rozmiaru raportu tylko ustawia procentowe
        /// zmiany w atrybutach kontrolek.
        /// (ustawienie z opoznieniem - wymagane w podgladzie
        /// </summary>
        /// <param name="raport">raport do przeskalowania, ustawienie strony pierwotnej</param>
        /// <param name="parametry">opis parametrow przeskalowania</param>
        void SkalujRaportZOpoznieniem(C1Report raport, ParametrySkalowania parametry);

        /// <summary>
        /// zmiana czcionki dla wszystkich kontrolek na raporcie (i wszystkich raportow w tacku)
        /// </summary>
        /// <param name="raport">raport do zmiany</param>
        /// <param name="parametry">parametry (aktualne wymiary kontrolek podane zeby dojsc czy cos zostalo
        /// skalowane) - spowodowalo to ze wystepowaly niedokladnosci w procentowym opisie skalowania
        /// kontrolek w raporcie</param>
        /// <param name="nazwaCzcionki">nazwa nowej czcionki</param>
        void ZmienCzcionke(C1Report raport, ParametrySkalowania parametry, string nazwaCzcionki);
    }
}
