/*
 * Report column that prints a 1-based row number from the shared manager's current row index, so
 * index 0 shows as 1.
 */
using System.Windows.Forms;
using C1.Win.C1Report;

namespace Infra.Formy
{
  public class KolumnaLP : KolumnaRaportu
  {
    private MenedzerKolumnRaportu menedzer = null;

    public KolumnaLP(string nazwaKolumny, MenedzerKolumnRaportu menedzer) : base(nazwaKolumny)
    {
      this.menedzer = menedzer;
    }
    
    public override void WypelnijWartosc(object zrodloDanych)
    {
      this.poleWartosci.Text = (menedzer.BiezacyIndexWiersza + 1).ToString();
    }
  }
}
