/*
 * Report column whose value field is drawn as a one-unit-high slanted line along the bottom of
 * each row instead of text; it is positioned like other columns but WypelnijWartosc leaves it
 * unfilled.
 */
using System.Windows.Forms;
using C1.Win.C1Report;

namespace Infra.Formy
{
  public class KolumnaKropki : KolumnaRaportu
  {
    public KolumnaKropki(string nazwaKolumny) : base(nazwaKolumny)
    {
      this.poleWartosci.LineSlant = LineSlantEnum.Forward;
      this.poleWartosci.Calculated = false;
    }

    public override void INT_UstawPolozenie(double pozycjaOdLewej, double szerokosc, double pozycjaOdGory, double wysokoscWiersza)
    {
      base.INT_UstawPolozenie(pozycjaOdLewej, szerokosc, pozycjaOdGory, wysokoscWiersza);
      this.poleWartosci.Height = 1;
      // Example: top 100 and row height 20 give Top 119, so the line sits on the row's last unit.
      this.poleWartosci.Top = pozycjaOdGory + wysokoscWiersza-1;
    }

    public override void WypelnijWartosc(object zrodloDanych)
    {
    }
  }
}
