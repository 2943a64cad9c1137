/*
 * Base for report columns: each owns two C1Report fields, a vertical separator line and a value
 * field, which it adds to one report section, positions within a row, and shows or hides.
 * Subclasses fill the value field in WypelnijWartosc, and most of the virtual properties pass
 * formatting straight through to that value field. INT_DodajDoRaportu takes effect only on its
 * first call, while positioning, filling and showing can be repeated.
 */
using System.Windows.Forms;
using C1.Win.C1Report;
using System.Drawing;

namespace Infra.Formy
{
  /// <summary>
  /// Kolumna raportu
  /// </summary>
  public abstract class KolumnaRaportu
  {
    private bool widoczna;
    private string nazwaKolumny;
    /// <summary>
    /// Pole raportu: linia pionowa
    /// </summary>
    protected Field liniaPionowa = null;
    private bool pokazLinieGdyNiewidoczna;
    private bool pokazLinie;

    /// <summary>
    /// Pole raportu: wartosc kolumny
    /// </summary>
    protected Field poleWartosci = null;

    public KolumnaRaportu(string nazwaKolumny)
    {
      // Set before the fields are built, since their Name values are derived from NazwaKolumny;
      // renaming the column later does not rename the fields.
      this.nazwaKolumny = nazwaKolumny;
      this.widoczna = true;
      pokazLinieGdyNiewidoczna = true;
      pokazLinie = true;

      // Anchored top and bottom so the separator can stretch when the section grows.
      liniaPionowa = new Field()
      {
        Anchor = AnchorEnum.TopAndBottom,
        Left = 0,
        Name = this.NazwaKolumny + "Linia",
        BorderStyle = BorderStyleEnum.Solid,
        LineSlant = LineSlantEnum.Forward
      };

      // Width starts at 0 and stays there until INT_UstawPolozenie assigns it.
      poleWartosci = new Field()
      {
        CanGrow = true, //rozsuwaj się przy dodaniu do raportu
        CanShrink = true, //dopasuj się maksymalnie
        Width = 0,
        Left = 0,
        Name = this.NazwaKolumny,
        Calculated = true

      };
      // The default style claims a 1 percent share and can be replaced through the virtual
      // StylKolumny property.
      stylKolumny = new ColumnStyle(SizeType.Percent, 1F);
    }

    public abstract void WypelnijWartosc(object zrodloDanych);

    /// <summary>
    /// Widocznosc kolumny
    /// </summary>
    public bool Widoczna
    {
      get
      {
        return this.widoczna;
      }
      set
      {
        // Only the flag changes here; the report fields are shown or hidden by INT_PokazKolumne
        // and INT_UkryjKolumne.
        this.widoczna = value;
      }
    }

    /// <summary>
    /// Nazwa kolumny (nie pola raportu!)
    /// </summary>
    public string NazwaKolumny
    {
      get
      {
        return nazwaKolumny;
      }
      set
      {
        this.nazwaKolumny = value;
      }
    }

    /// <summary>
    /// Tresc kolumny
    /// </summary>
    public string TrescKolumny
    {
      get
      {
        return poleWartosci.Text;
      }
    }

    /// <summary>
    /// Czy pokazywac linie gdy kolumna niewidoczna
    /// </summary>
    public bool PokazLinieGdyNiewidoczna
    {
      get
      {
        return this.pokazLinieGdyNiewidoczna;
      }
      set
      {
        this.pokazLinieGdyNiewidoczna = value;
      }
    }

    /// <summary>
    /// Czy pokazywac linie
    /// </summary>
    public bool PokazLinie
    {
      get
      {
        return this.pokazLinie;
      }
      set
      {
        this.pokazLinie = value;
        // Unlike the show and hide methods, this applies the line's visibility at once.
        this.liniaPionowa.Visible = value;
      }
    }

    protected ColumnStyle stylKolumny = null;
    public virtual ColumnStyle StylKolumny { get { return this.stylKolumny; } set { this.stylKolumny = value; } }

    public virtual double MarginesGora { get { return poleWartosci.MarginTop; } set { poleWartosci.MarginTop = value; } }
    public virtual double MarginesLewo { get { return poleWartosci.MarginLeft; } set { poleWartosci.MarginLeft = value; } }
    public virtual double MarginesDol { get { return poleWartosci.MarginBottom; } set { poleWartosci.MarginBottom = value; } }
    public virtual double MarginesPrawo { get { return poleWartosci.MarginRight; } set { poleWartosci.MarginRight = value; } }

    public virtual C1.Win.C1Report.Util.FontHolder Czcionka { get { return this.poleWartosci.Font; } set { this.poleWartosci.Font = value; } }
    public virtual Color KolorTla { get { return this.poleWartosci.BackColor; } set { this.poleWartosci.BackColor = value; } }
    public virtual Color KolorTekstu { get { return this.poleWartosci.ForeColor; } set { this.poleWartosci.ForeColor = value; } }
    public virtual FieldAlignEnum Wyrownanie { get { return this.poleWartosci.Align; } set { this.poleWartosci.Align = value; } }
    public virtual AnchorEnum Anchor { get { return this.poleWartosci.Anchor; } set { this.poleWartosci.Anchor = value; } }
    public virtual string Format { get { return this.poleWartosci.Format; } set { this.poleWartosci.Format = value; } }
    public virtual CheckBoxEnum CheckBox { get { return this.poleWartosci.CheckBox; } set { this.poleWartosci.CheckBox = value; } }
    public virtual BorderStyleEnum RamkaStyl { get { return this.poleWartosci.BorderStyle; } set { this.poleWartosci.BorderStyle = value; } }
    public virtual ForcePageBreakEnum WymusZlamanieStrony { get { return this.poleWartosci.ForcePageBreak; } set { this.poleWartosci.ForcePageBreak = value; } }
    public virtual bool KeepTogether { get { return this.poleWartosci.KeepTogether; } set { this.poleWartosci.KeepTogether = value; } }
    public virtual bool CanGrow { get { return this.poleWartosci.CanGrow; } set { this.poleWartosci.CanGrow = value; } }

    protected System.Drawing.RectangleF obszarKolumny = System.Drawing.RectangleF.Empty;
    public virtual System.Drawing.RectangleF ObszarKolumny { get { return this.obszarKolumny; } }

    /// <summary>
    /// Stays null until INT_DodajDoRaportu runs, and a non-null value marks the column as already
    /// added.
    /// </summary>
    protected C1Report raport = null;
    protected SectionTypeEnum sekcjaRaportu = SectionTypeEnum.Detail;

    public virtual void INT_DodajDoRaportu(C1Report raport, SectionTypeEnum sekcja)
    {
      // A second call, even with another report or section, is ignored, so the fields are never
      // added twice.
      if (this.raport==null)
      {
        this.raport=raport;
        this.sekcjaRaportu=sekcja;
        raport.Sections[this.sekcjaRaportu].Fields.Add(liniaPionowa);
        raport.Sections[this.sekcjaRaportu].Fields.Add(poleWartosci);
      }
    }

    public virtual void INT_PokazKolumne()
    {
      // With PokazLinie false the line is left as it was; it is not forced hidden.
      if (pokazLinie) this.liniaPionowa.Visible = true;
      this.poleWartosci.Visible = true;
    }

    public virtual void INT_UkryjKolumne()
    {
      // When PokazLinieGdyNiewidoczna is true the line keeps its current visibility, so a hidden
      // column can still leave its separator showing.
      if (!pokazLinieGdyNiewidoczna) this.liniaPionowa.Visible = false;
      this.poleWartosci.Visible = false;
    }

    /// <summary>
    /// Example: left 10, width 50, top 0 and row height 20 put the value field at x 10 with width
    /// 49 and the line at x 60, 20 high, leaving one unit between field and separator.
    /// </summary>
    public virtual void INT_UstawPolozenie(double pozycjaOdLewej, double szerokosc, double pozycjaOdGory, double wysokoscWiersza)
    {
      // The stored rectangle, exposed through ObszarKolumny, covers the whole column area rather
      // than the narrower value field.
      this.obszarKolumny = new System.Drawing.RectangleF((float)pozycjaOdLewej, (float)pozycjaOdGory, (float)szerokosc, (float)wysokoscWiersza);

      this.liniaPionowa.Left = pozycjaOdLewej + szerokosc;
      this.poleWartosci.Left = pozycjaOdLewej;
      this.poleWartosci.Width = szerokosc - 1;

      this.liniaPionowa.Top = pozycjaOdGory;
      this.liniaPionowa.Height = wysokoscWiersza;

      this.poleWartosci.Top = pozycjaOdGory;
      this.poleWartosci.Height = wysokoscWiersza;
    }
  }
}
