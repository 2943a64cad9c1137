using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infra.Formy
{
  /// <summary>
  /// Textbox dostosowany
  /// </summary>
  [Serializable()]
  public partial class InfraTextBox : C1.Win.C1Input.C1TextBox
  {
    private bool _req = true;
    private bool _powiekszaj = false;
    private string errorText = "Proszę wypełnić poprawną wartością.";
    private string nazwaPola = "";
    private string errorProviderText = "";
    private bool walidacjaAuto = true;
    private bool maskaInfra = false;
    private bool bledy = true;
    private bool aktualizaujWartosc = true;
    private bool toolTipWymagaAktulizacji = false;
    private System.Drawing.Icon ikona = null;

    public System.Drawing.Icon DajIkoneBledu()
    {
      return ikona;
    }

    public InfraTextBox()
    {
      InitializeComponent();
      // Text is detached from Value by default. The TextChanged handler rebuilds Value itself
      // while _AktualizujWartosc is true.
      TextDetached = true;
    }

    protected override void Dispose(bool disposing)
    {
      // Unregistering happens only when auto validation is on, which matches the registration done
      // in VisibleChanged.
      if (walidacjaAuto) WyrejestrujKontrolke();
      if (disposing && components != null) components.Dispose();
      base.Dispose(disposing);
    }

    #region Properties

    public bool _PoleWymagane { get { return _req; } set { _req = value; } }

    public string NullText
    {
      get
      {
        // Value is first rebuilt from the current text, so the getter sees text the user has not
        // confirmed yet. Empty text, a null Value or a non-string Value all give null.
        base.UpdateValueWithCurrentText();
        try
        {
          if (this.Value.ToString() == "")
            return null;

          return (string)this.Value;
        }
        catch
        {
          return null;
        }
      }
      set
      {
        // Writing Text fires TextChanged, which refreshes Value and the tooltip.
        this.Text = value;
      }
    }

    [DefaultValue(true)]
    public bool TextDetached { get { return base.TextDetached; } set { base.TextDetached = value; } }

    public bool _PowiekszajPierwszaLitere { get { return _powiekszaj; } set { _powiekszaj = value; } }

    #endregion Properties

    #region Public methods

    public bool _IsOk()
    {
      return true;
    }

    public void _ClearErrors()
    {
      // All three providers are cleared, together with the text that _GetDialogBoxErrorMessage
      // returns.
      this.erpShowRequired.SetError(this, "");
      this.erpShowError.SetError(this, "");
      this.erpShowInfo.SetError(this, "");
      errorProviderText = "";
    }

    #endregion Public methods

    #region Private methods

    private void RequiredTextBox_Leave(object sender, EventArgs e)
    {
      // Capitalises only the first character, using the current culture: "kowalski" becomes
      // "Kowalski". A single character is handled by the Length < 2 branch. Assigning Text here
      // fires TextChanged again.
      if (_powiekszaj && this.Text.Length > 0)
        this.Text = this.Text.Substring(0, 1).ToUpper() + (this.Text.Length < 2 ? "" : this.Text.Substring(1));

      // Tooltip updates are deferred while the box has focus and are applied here, when the user
      // leaves.
      if (toolTipWymagaAktulizacji)
        AktulaizujToolTip();

      this._IsOk();
    }

    public string _ErrorText { get { return errorText; } set { errorText = value; } }

    private string GetErrorMessage()
    {
      try
      {
        // "VALUE" in the template is replaced with the current value. If Value is null, ToString
        // throws and the template is returned unchanged.
        return errorText.Replace("VALUE", this.Value.ToString());
      }
      catch
      {
        return errorText;
      }
    }

    public string _NazwaPola { get { return this.nazwaPola; } set { this.nazwaPola = value; } }

    [DefaultValue(true)]
    public bool _WalidacjaAutomatyczna
    {
      get
      {
        return this.walidacjaAuto;
      }
      set
      {
        this.walidacjaAuto = value;
      }
    }

    [DefaultValue(true)]
    public bool _WyswietlajBledy
    {
      get
      {
        return this.bledy;
      }
      set
      {
        this.bledy = value;
      }
    }

    /// <summary>
    /// Czy automatycznie aktualizowac wartosc przy zmianie tekstu. Wylaczenie tej wlasciwosci ma sens zwykle 
    /// przy ustawieniu TextDetached na false. Przy wykorzystywaniu maski TextDetached, typowo chcemy by w value cos bylo
    /// </summary>
    [DefaultValue(true), Description("Czy automatycznie aktualizowac wartosc przy zmianie tekstu. Wylaczenie tej wlasciwosci ma sens zwykle przy ustawieniu TextDetached na false.")]
    public bool _AktualizujWartosc
    {
      get
      {
        return this.aktualizaujWartosc;
      }
      set
      {
        this.aktualizaujWartosc = value;
      }
    }

    public string _GetDialogBoxErrorMessage()
    {
      return this.nazwaPola + " : " + this.errorProviderText;
    }

    public void RejestrujKontrolke()
    {
    }

    public void WyrejestrujKontrolke()
    {
    }

    #endregion Private methods

    private void InfraTextBox_ParentChanged(object sender, EventArgs e)
    {
    }

    private void InfraTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
    }

    private void InfraTextBox_VisibleChanged(object sender, EventArgs e)
    {
      // Musimy filtrowac visible changed po trybie pracy bo visible changed odpalane jest
      // na zaladowaniu okna w runtimie i w DesignTime wiec rejestracja errorProvidersow by mimo wszystko zachodzila w designTimie
      // Nie zmienia to faktu że jest to poprawne zachowanie z perspektywy WindowsForms - zawsze visible=false w designtimie modyfikuje 
      // wlasciwosc Visible ale nie odpala eventu w przeciwieństwie do uzycia metody SetVisible. 
      // Konsekwencją jest fakt ze w designerze wszystkie okna maja kontrolki poznikane bo sa niewidoczne i podczas desXingu ponownie
      // nie dostaniemy eventu z powodu ustawienia wlasciwosci, trzeba uzyc przy rejestracji Control.ParentChanged
      if (System.ComponentModel.LicenseManager.UsageMode ==
        System.ComponentModel.LicenseUsageMode.Designtime || base.DesignMode) return;

      //Na zdarzenie VisibleChanged, żeby metoda działała zawsze.
      if (walidacjaAuto)
      {
        // Unregistering before registering means repeated VisibleChanged events do not register
        // the control twice.
        WyrejestrujKontrolke();
        RejestrujKontrolke();
      }
    }

    private void InfraTextBox_TextChanged(object sender, EventArgs e)
    {
      if (aktualizaujWartosc)
      {
        this.Value = null;
        base.UpdateValueWithCurrentText();
      }

      // While focused, the text is not measured on every keystroke. The Leave handler picks up the
      // flag instead.
      if (this.Focused)
        this.toolTipWymagaAktulizacji = true;
      else
        AktulaizujToolTip();
    }

    private void InfraTextBox_KeyDown(object sender, KeyEventArgs e)
    {
      if (ReadOnly)
      {
        // In read-only mode only Home, End, the arrows, Shift, Ctrl and Ctrl+C get through.
        // Shift+arrow passes because its KeyCode is the arrow, so selecting text still works.
        // Delete, Backspace, Ctrl+V and Ctrl+X are suppressed, and so is the KeyPress event that
        // would follow.
        if (e.KeyCode != Keys.Home && e.KeyCode != Keys.End
          && e.KeyCode != Keys.Shift && e.KeyCode != Keys.ShiftKey
          && e.KeyCode != Keys.Control && e.KeyCode != Keys.ControlKey
          && e.KeyCode != Keys.Up && e.KeyCode != Keys.Down
          && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right
          && !(e.KeyCode == Keys.C && e.Modifiers == Keys.Control)
          )
          e.SuppressKeyPress = true;
      }

    }

    private void InfraTextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
    }

    /// <summary>
    /// Używane w SetToolTip
    /// </summary>
    public bool CzyCalyTekstWidoczny()
    {
      //http://stackoverflow.com/questions/2603454/detect-textbox-contents-exceeding-size-of-textbox

      using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(this.Width, this.Height))
      using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
      {
        // Text wraps at the control width, so overflow shows up as extra measured height. A zero
        // Width or Height makes the Bitmap constructor throw.
        System.Drawing.SizeF stringSize = graphics.MeasureString(this.Text, this.Font, this.Width, System.Drawing.StringFormat.GenericTypographic);

        // 5 pixels of slack. With Height 20, a measured height of 16 reports overflow (20 < 21),
        // while 15 does not (20 < 20 is false).
        if (this.Height < (int)stringSize.Height + 5)
          return false;
        else
          return true;
      }
    }

    private void AktulaizujToolTip()
    {
      // The flag is cleared first so the Leave handler does not measure again.
      this.toolTipWymagaAktulizacji = false;
      // An empty string removes the tooltip. The full text is shown only when it does not fit.
      if (!CzyCalyTekstWidoczny())
        tltTip.SetToolTip(this, this.Text);
      else
        tltTip.SetToolTip(this, "");
    }

    private void InfraTextBox_MouseHover(object sender, EventArgs e)
    {
    }
  }
}
