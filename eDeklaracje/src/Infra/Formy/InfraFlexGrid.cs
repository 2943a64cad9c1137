using System;
using C1.Win.C1FlexGrid;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic.Devices;
using System.Drawing;
using System.Linq;

namespace Infra.Formy
{
	/// <summary>
	/// Przysposobiona siatka dla zadań Infra
	/// </summary>
	[LicenseProvider(typeof(LicenseProvider))]
	public class InfraFlexGrid : C1FlexGrid, IGrid
	{
		OpenFileDialog ofdExcel;
		OpenFileDialog ofdWord;

		#region konstruktor/destruktor
		public InfraFlexGrid()
			: base()
		{
			InitializeComponent();

			// zwykle bardzo dobrze sprawdza się design siatki wzmacniany następującymi parametrami
			AllowFreezing = C1.Win.C1FlexGrid.AllowFreezingEnum.Both;
			AutoResize = false;
			AutoSearch = C1.Win.C1FlexGrid.AutoSearchEnum.FromTop; // pozwala na szybkie wyszukiwanie wiersza poprzez naciskanie właściwych przycisków
			AutoSearchDelay = 5;
			BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
			EditOptions = C1.Win.C1FlexGrid.EditFlags.AutoSearch;
			ExtendLastCol = true;
			FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.Solid;        // wyróżnienie aktywnego wiersza
			Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
			SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;  // tylko zaznaczenie całego wiersza
			ShowCellLabels = true;
			ShowCursor = true;
			ShowThemedHeaders = (C1.Win.C1FlexGrid.ShowThemedHeadersEnum)4;

			// kolumna pierwsza nie służy wyświetlaniu danych, właściwe dane rozpoczynają się od kolumny 1.
			Cols[0].Width = 20;
			Cols[0].AllowEditing = false;

			Styles.ParseString(new CellStyleCollection(@"Normal{Font:Microsoft Sans Serif, 8.25pt;Margins:1, 1, 1, 1;Border:Flat,1,Control,Both;}
					Fixed{Font:Microsoft Sans Serif, 8.25pt;BackColor:Control;ForeColor:ControlText;Border:Flat,1,ControlDark,Both;}
					Highlight{BackColor:Highlight;ForeColor:HighlightText;}	
					Focus{Font:Microsoft Sans Serif, 8.25pt;}	
					Search{BackColor:ControlDark;ForeColor:HighlightText;}	
					Frozen{Font:Microsoft Sans Serif, 8.25pt;Margins:1, 1, 1, 1;BackColor:Beige;}	
					EmptyArea{BackColor:Control;Border:Flat,1,ControlDarkDark,Both;}	
					GrandTotal{BackColor:Black;ForeColor:White;}	
					Subtotal0{BackColor:ControlDarkDark;ForeColor:White;}	
					Subtotal1{BackColor:ControlDarkDark;ForeColor:White;}	
					Subtotal2{BackColor:ControlDarkDark;ForeColor:White;}	
					Subtotal3{BackColor:ControlDarkDark;ForeColor:White;}	
					Subtotal4{BackColor:ControlDarkDark;ForeColor:White;}	
					Subtotal5{BackColor:ControlDarkDark;ForeColor:White;}	
					Empty{Display:Stack;BackColor:Control;ForeColor:ControlLightLight;Border:Flat,1,ControlDarkDark,Both;}	
					Filter{Font:Microsoft Sans Serif, 8.25pt;BackColor:Info;ForeColor:InfoText;Margins:1, 2, 1, 1;}	
					BooleanFilterCell{ImageAlign:CenterCenter;}	"
																			  ).BuildString(true));
			#region wiersz z filtrami
			// zainicjowanie wiersza z filtrami (sam wiersz jest na początku niewidoczny)
			filterRow = new FilterRow(this);
			RowColChange += new EventHandler(InfraFlexGrid_RowColChange);
			VisibleChanged += new EventHandler(InfraFlexGrid_VisibleChanged);
			_WidocznyWierszFiltra = false;

			this.StartEdit += new RowColEventHandler(InfraFlexGrid_StartEdit);
			this.LeaveEdit += new RowColEventHandler(InfraFlexGrid_LeaveEdit);
			#endregion

			AutoGenerateColumns = false;
			this.AllowEditing = false;

			kolumnyGrupowania = new List<string>();
		}
		#endregion

		#region InnitializeComponent

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ofdExcel = new System.Windows.Forms.OpenFileDialog();
			this.ofdWord = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// ofdExcel
			// 
			this.ofdExcel.CheckFileExists = false;
			this.ofdExcel.DefaultExt = "xls";
			this.ofdExcel.Filter = "Pliki programu MS EXCEL|*.xls";
			this.ofdExcel.Title = "Eksport do programu MS EXCEL";
			// 
			// ofdWord
			// 
			this.ofdWord.CheckFileExists = false;
			this.ofdWord.DefaultExt = "rtf";
			this.ofdWord.Filter = "Pliki RTF|*.rtf";
			this.ofdWord.Title = "Eksport do RTF";

			this.Rows.DefaultSize = 17;
			// 
			// InfraFlexGrid_AfterSelChange
			// 
			this.AfterSelChange += new RangeEventHandler(InfraFlexGrid_AfterSelChange);
			this.AfterSort += new SortColEventHandler(InfraFlexGrid_AfterSort);
			this.AfterRowColChange += new RangeEventHandler(InfraFlexGrid_AfterRowColChange);
			this.VisibleChanged += new System.EventHandler(this.InfraFlexGrid_VisibleChanged);
			this.AfterDataRefresh += new System.ComponentModel.ListChangedEventHandler(this.InfraFlexGrid_AfterDataRefresh);
			this.KeyDown += new KeyEventHandler(this.InfraFlexGrid_KeyDown);
			this.KeyDownEdit += new C1.Win.C1FlexGrid.KeyEditEventHandler(InfraFlexGrid_KeyDownEdit);
			this.SetupEditor += new RowColEventHandler(InfraFlexGrid_SetupEditor);
			this.Click += new EventHandler(InfraFlexGrid_Click);
			this.Cursor = System.Windows.Forms.Cursors.Default;

			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region własności
		#region własności zdefiniowane w BaseGrid (w C1)
		[DefaultValue(false)]
		[Category("Behavior")]
		public new bool AllowEditing
		{
			get { return base.AllowEditing; }
			set { base.AllowEditing = value; }
		}

		[Category("Behavior")]
		[DefaultValue(C1.Win.C1FlexGrid.AllowFreezingEnum.Both)]
		public new AllowFreezingEnum AllowFreezing
		{
			get { return base.AllowFreezing; }
			set { base.AllowFreezing = value; }
		}

		[Category("Data")]
		[DefaultValue(false)]
		public new bool AutoResize
		{
			get { return base.AutoResize; }
			set { base.AutoResize = value; }
		}

		[Category("Data")]
		[DefaultValue(false)]
		public new bool AutoGenerateColumns
		{
			get { return base.AutoGenerateColumns; }
			set { base.AutoGenerateColumns = value; }
		}

		[Category("Behavior")]
		[DefaultValue(C1.Win.C1FlexGrid.AutoSearchEnum.FromTop)]
		public new AutoSearchEnum AutoSearch
		{
			get { return base.AutoSearch; }
			set { base.AutoSearch = value; }
		}

		[Category("Behavior")]
		[DefaultValue(2)]
		public new double AutoSearchDelay
		{
			get { return base.AutoSearchDelay; }
			set { base.AutoSearchDelay = value; }
		}

		[Category("Appearance")]
		[DefaultValue(C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D)]
		public new C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum BorderStyle
		{
			get { return base.BorderStyle; }
			set { base.BorderStyle = value; }
		}

		[Category("Behavior")]
		[DefaultValue(C1.Win.C1FlexGrid.EditFlags.AutoSearch)]
		public new EditFlags EditOptions
		{
			get { return base.EditOptions; }
			set { base.EditOptions = value; }
		}

		[Category("Layout")]
		[DefaultValue(true)]
		public new bool ExtendLastCol
		{
			get { return base.ExtendLastCol; }
			set { base.ExtendLastCol = value; }
		}

		[Category("Appearance")]
		[DefaultValue(C1.Win.C1FlexGrid.FocusRectEnum.Solid)]
		public new FocusRectEnum FocusRect
		{
			get { return base.FocusRect; }
			set { base.FocusRect = value; }
		}

		[Category("Behavior")]
		[DefaultValue(C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross)]
		public new KeyActionEnum KeyActionEnter
		{
			get { return base.KeyActionEnter; }
			set { base.KeyActionEnter = value; }
		}

		[Category("Behavior")]
		[DefaultValue(C1.Win.C1FlexGrid.SelectionModeEnum.Row)] // tylko zaznaczenie całego wiersza
		public new SelectionModeEnum SelectionMode
		{
			get { return base.SelectionMode; }
			set { base.SelectionMode = value; }
		}

		[Category("Behavior")]
		[DefaultValue(true)]
		public new bool ShowCellLabels
		{
			get { return base.ShowCellLabels; }
			set
			{
				// This is marshalled to the UI thread and checked against disposal, because
				// Dispose also sets this property.
				if (this.InvokeRequired)
				{
					this.Invoke(new Action(() =>
					{
						if (!this.IsDisposed)
						{
							this.ShowCellLabels = value;
						}
					}));
				}
				else
				{
					if (!this.IsDisposed)
					{
						try
						{
							base.ShowCellLabels = value;
						}
						catch { }
					}
				}
			}
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		public new bool ShowCursor
		{
			get { return base.ShowCursor; }
			set { base.ShowCursor = value; }
		}

		[Category("Appearance")]
		[Description("Gets or sets whether the control should use Xp themes for displaying row or column headers.")]
		[DefaultValue((C1.Win.C1FlexGrid.ShowThemedHeadersEnum)4)]
		public new C1.Win.C1FlexGrid.ShowThemedHeadersEnum ShowThemedHeaders
		{
			get { return base.ShowThemedHeaders; }
			set { base.ShowThemedHeaders = value; }
		}

		#endregion

		#region nowe własności zdefiniowane w IGrid
		/// <summary>
		/// Nie używane - pozwala tylko na przesłonięcie własności z klasy podstawowej (jest tu potrzebna, bo IGrid wymaga jej zdefiniowania)
		/// </summary>
		[Category("Infra")]
		[DefaultValue(null)]
		public object InfraDbNavig { get { return null; } set { value.ToString(); } }

		/// <summary>
		/// Powinno ustawić na klawiszach TAB i ENTER domyślne zachowanie komórki
		/// </summary>
		[Category("Infra")]
		[DefaultValue(true)]
		public bool DomyslneZachowanieTabEnter { get { return _domyslneKlawisze; } set { _domyslneKlawisze = value; } }

		[Category("Infra")]
		[DefaultValue(true)]
		public bool _WylaczAcceptButtonICancelButtonWEdycji { get { return _wylaczAcceptCancelButton; } set { _wylaczAcceptCancelButton = value; } }

		/// <summary>
		/// Wyłączenie tego parametru <b>powoduje, że controlka nie będzie kręcić się po mouseWheel, jeżeli nie ma focusa</b> nawet, jeżeli
		/// kursor znajduje się nad kontrolką.
		/// </summary>
		[Category("Infra")]
		[DefaultValue(false)]
		[Description("Określa czy kontrolka ma reagować na kółko przewijania myszy nawet w przypadku, jeżeli nie ma focusa")]
		public bool _WlaczScrollJezeliNieMaFocusa { get { return _wlaczScrollJezeliNieMaFocusa; } set { _wlaczScrollJezeliNieMaFocusa = value; } }

		/// <summary>
		/// Dopuszczenie do tego, by grid nie miał zaznaczonej komórki - domyślnie jest faktycznie tak, że zawsze jedna komórka musi być zaznaczona
		/// </summary>
		[Category("Infra")]
		[DefaultValue(false)]
		public bool _PozwalajNaNiezaznaczoneWiersze { get { return _niezaznaczonePozwolone; } set { _niezaznaczonePozwolone = value; } }

		/// <summary>
		/// Pozwala na to, by kontrolka automatycznie przy wystąpieniu zdarzenia DataRefresh dostosowywała
		/// wysokości wierszy do zawartości komórek
		/// </summary>
		[DefaultValue(false)]
		[Category("Infra")]
		public bool _ZmieniajWysokosc
		{
			get
			{
				return _zmieniajWysokosc;
			}
			set
			{
				_zmieniajWysokosc = value;
			}
		}

		[DefaultValue(true)]
		[Category("Infra")]
		[Description("Określa czy automatycznie zmianiać szerokość kolumn przy innych DPI niż w trakcie projektowania. Skalowanie szerokości kolumn odbywa się tylko wtedy, jeżeli właściwość AutoResize jest ustawiona na false. Skalowanie odbywa się gdy: 1. wystąpi zdarzenie VisibleChanged (tylko raz); 2. W reakcji na zdarzenie DataRefresh, jeżeli właściwość AutoGenerateColumns jest ustawione na true.")]
		public bool _AutoSkalowanieKolumnyDlaInnychDPI { get { return _autoRozciagajKolumnyDlaInnychDPI; } set { _autoRozciagajKolumnyDlaInnychDPI = value; } }

		/// <summary>
		/// Kursor używany dla controlki.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override Cursor Cursor { get { return base.Cursor; } set { base.Cursor = value; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataRow _BiezacyRekord
		{
			get
			{
				try
				{
					if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode)
						return null;

					bool coNieTak = false;
					if (Row < Rows.Fixed)
						coNieTak = true;
					else if (DataSource == null)
						coNieTak = true;

					// pobranie menadżera binda
					currencyManager = GetCurrencyManager();

					// Only sources whose current item is a DataRowView produce a row, and only when
					// the earlier null or fixed-row checks passed; any exception returns null.
					if (!coNieTak && currencyManager.Current.GetType().ToString() == "System.Data.DataRowView")
						coNieTak = false;
					else
						coNieTak = true;

					if (coNieTak) return null;

					return ((DataRowView)currencyManager.Current).Row;
				}
				catch { return null; }
			}
		}

		private CurrencyManager GetCurrencyManager()
		{
			try
			{
				//tu wzięty jest standardowy menadżer
				if (DataSource is DataTable)
				{
					return (CurrencyManager)BindingContext[DataSource];
				}

				if (DataSource is DataSet)
				{
					return (CurrencyManager)BindingContext[DataSource, DataMember];
				}

				//tu brany jest menadżer ze źródła
				if (DataSource.GetType() == typeof(BindingSource))
				{
					BindingSource bs = DataSource as BindingSource;
					return bs.CurrencyManager;
				}

				//ale jak coś to wróci nulla
				return null;
			}
			catch
			{
				return null;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RowCollection _ZaznaczoneRekordy { get { return Rows.Selected; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int _BiezacyRekordIndeks
		{
			get
			{
				if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode)
					return -1;
				else if ((Row - Rows.Fixed) < -1)
					return -1;
				else
					return Row - Rows.Fixed;
			}
			set
			{
				if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode) { }
				else Select(value + Rows.Fixed, Col);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int _LiczbaRekordow { get { return Rows.Count - Rows.Fixed; } }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataView _DataView
		{
			get
			{
				try
				{
					if (DataSource is DataTable)
						return ((DataTable)DataSource).DefaultView;
					if (DataSource is DataSet)
						return ((DataSet)DataSource).Tables[DataMember].DefaultView;

					return null;
				}
				catch { return null; }
			}
		}

		[Browsable(true)]
		[Category(" Infra")]
		[DefaultValue(false)]
		public bool _WidocznyWierszFiltra
		{
			get
			{
				return filterRow.Visible;
			}
			set
			{
				// jeżeli zmienia się stan wiersza z filtrami, się zapamiętuje oryginalny filtr lub przywraca filtr
				if (value != filterRow.Visible)
				{
					if (value)
					{
						DataView dv = _DataView;
						if (dv != null)
							filterRow.originalFilter = dv.RowFilter;
						else
						{
							BindingSource bs = DataSource as BindingSource;

							if (bs != null)
								filterRow.originalFilter = bs.Filter;
							else
								filterRow.originalFilter = "";
						}
					}
					else
					{
						DataView dv = _DataView;
						if (dv != null)
							dv.RowFilter = filterRow.originalFilter;
						else
						{
							BindingSource bs = DataSource as BindingSource;
							if (bs != null)
								bs.Filter = filterRow.originalFilter;
							else
								filterRow.originalFilter = "";
						}
					}
				}

				// jeszcze przed zdjęciem widoczności wyczyść filtry
				if (filterRow.Visible && !value) filterRow.Clear();

				// wyświetlenie lub wyłączenie wiersza z filtrami
				filterRow.Visible = value;
				// Hiding the filter row may leave no data row selected, so selection is
				// re-checked.
				InfraFlexGrid_RowColChange(this, null); // wyłpnienie wiersza w ciagu
			}
		}

		/// <summary>
		/// Okresla, czy przycisk 'tab' przeskakuje tylko po edytowalnych komorkach grida, czy po wszystkich. Wlasciwosc jest brana pod uwage tylko jezeli grid ma ustione AllowEdit na true
		/// </summary>
		[Category("Infra")]
		[DefaultValue(false)]
		[Description("Okresla, czy przycisk 'tab' przeskakuje tylko po edytowalnych komorkach grida, czy po wszystkich. Wlasciwosc jest brana pod uwage tylko jezeli grid ma ustione AllowEdit na true")]
		public bool _TabTylkoPoEdytowalnych
		{
			get { return tabTylkoPoEdytowalnych; }
			set { tabTylkoPoEdytowalnych = value; }
		}

		/// <summary>
		/// Okresla, po wejściu na dana komórkę automatycznie otwierać tryb edycji, o ile dana komórka pozwala na edycje. Sprawdzenie mozliwosci edycji
		/// polega na wywolaniu zdarzenia TestujMozliwoscEdycjiDlaTabulacji, jezeli jest obsluzone lub odczytaniu wartosci AllowEdit dla kolumny
		/// jezeli zdarzenie nie jest obsluzone
		/// </summary>
		[Category("Infra")]
		[DefaultValue(false)]
		[Description("Okresla, po wejściu na dana komórkę automatycznie otwierać tryb edycji, o ile dana komórka pozwala na edycje. Sprawdzenie mozliwosci edycji polega na wywolaniu zdarzenia TestujMozliwoscEdycjiDlaTabulacji, jezeli jest obsluzone lub odczytaniu wartosci AllowEdit dla kolumny jezeli zdarzenie nie jest obsluzone")]
		public bool _EdycjaPoWejsciu
		{
			get { return edycjaPoWejsciu; }
			set { edycjaPoWejsciu = value; }
		}

		[Category("Infra")]
		[Description("Zdarzenie pozwala okreslic czy dana komorka grida moze byc edytowalna - uzywane wylacznie gdy wlasciwosc _TabTylkoPoEdytowalnych jest ustawione na true i pomaga okreslic czy przeskoczyc dana komorke.")]
		public event EventHandler<RowColEventArgs> TestujMozliwoscEdycjiDlaTabulacji;


		#endregion
		#endregion

		#region implementacja interfejsu IGrid

		SizeF wspolczynnikSkalowaniaDpi = SizeF.Empty;
		SizeF wspolczynnikSkalowania = SizeF.Empty;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SizeF WspolczynnikSkalowania { get { return wspolczynnikSkalowania; } }

		public string OriginalFilter { get { return filterRow.originalFilter; } set { filterRow.originalFilter = value; } }
		#endregion

		#region DPI
		/// <summary>
		/// Rescaling runs only when AutoResize is off, a factor has been recorded and the one-shot
		/// flag is still set. The flag is cleared afterwards, so repeated VisibleChanged events do
		/// not scale the widths again.
		/// </summary>
		private void AutoSkalujKolumny()
		{
			if (!AutoResize && _wykonacAutoSkalowanie && wspolczynnikSkalowania != SizeF.Empty)
			{
				PrzeskalujKolumny();

				_wykonacAutoSkalowanie = false;
			}
		}

		private int[] DajIndeksyKolumnZNazwy(string[] kolumny)
		{
			int[] indeksy = new int[kolumny.Length];

			for (int i = 0; i < kolumny.Length; i++)
			{
				if (Cols.Contains(kolumny[i]))
					indeksy[i] = Cols[kolumny[i]].Index;
				else
					indeksy[i] = -1;
			}
			return indeksy;
		}

		private object[] DajWartosciWiersza(int wiersz, string[] kolumny)
		{
			object[] wynik = null;
			if (wiersz >= Rows.Fixed && wiersz < Rows.Count)
			{
				wynik = new object[kolumny.Length];
				DajWartosciWiersza(wiersz, DajIndeksyKolumnZNazwy(kolumny), wynik);
			}
			return wynik;
		}

		private object[] DajWartosciWiersza(int wiersz, int[] kolumny, object[] wynik)
		{
			if (kolumny.Length != wynik.Length) throw new ArgumentException("tablice wynik i kolumny mają rożną długość");
			if (wiersz >= Rows.Fixed && wiersz < Rows.Count)
			{
				Row r = Rows[wiersz];
				for (int i = 0; i < kolumny.Length; i++)
				{
					if (kolumny[i] >= 0)
						wynik[i] = r[kolumny[i]];
					else
						wynik[i] = null;
				}
			}
			else
			{
				for (int i = 0; i < kolumny.Length; i++)
					wynik[i] = null;
			}
			return wynik;
		}

		private bool CzyWartosciKolumnTakieSame(object[] wartosciWiersza1, object[] wartosciWiersza2)
		{
			bool wynik = true;
			for (int i = 0; i < wartosciWiersza1.Length; i++)
			{
				if (!object.Equals(wartosciWiersza1[i], wartosciWiersza2[i]))
				{
					wynik = false;
					break;
				}
			}
			return wynik;
		}

		/// <summary>
		/// Reszkalowanie szerokości kolumn do uzyskanych w trakcie dotychczasowego skalowania siatki wymiarów.
		/// Skalowanie dotyczy wyłącznie kolumn o niezerowej szerokości.
		/// </summary>
		public void PrzeskalujKolumny()
		{
			// Columns with zero or negative width are skipped, so hidden zero-width columns stay
			// hidden. For example, 100 px * 1.25 = 125 px.
			foreach (Column c in Cols)
			{
				if (c.Width > 0)
				{
					c.Width = (int)Math.Round(c.Width * wspolczynnikSkalowania.Width, MidpointRounding.AwayFromZero);
				}
			}
		}
		#endregion

		#region Inne metody IGrid

		/// <summary>
		/// Okresla, czy dana komorka grida nie jest zablokowana do edycji - jest to glownie wykorzystywane w przypadku ustawienietu _tabTylkoPoEdytowalnych jako true
		/// Sprawdzenie mozliwosci edycji polega na wywolaniu zdarzenia TestujMozliwoscEdycjiDlaTabulacji, jezeli jest obsluzone lub odczytaniu wartosci AllowEdit dla kolumny
		/// jezeli zdarzenie nie jest obsluzone
		/// </summary>
		/// <param name="row">wiersz</param>
		/// <param name="col">kolumna</param>
		/// <returns>czy mozna edytowac</returns>
		public bool CzyKomorkeMoznaEdytowac(int row, int col)
		{
			bool edytowana = false;
			if (row >= 0 && row < Rows.Count && col >= 0 && col < Cols.Count && Cols[col].Visible)
			{
				edytowana = TestujEdycjePrzezZdarzenie(row, col);
			}
			return edytowana;
		}

		/// <summary>
		/// Zwraca pozycję siatki z punktu widzenia obu wskazatników i wartości kluczowych kolumn z aktualnie ustawionych najwyżeszych i wybranych
		/// wierszy danego grida. Wykorzystuje metodę _DajPozycjeSiatki(bool zapamietajWierszWybrany, params string[] kolumnyPK)
		/// </summary>
		/// <param name="kolumnyPK">Kolumny klucza głównego</param>
		/// <returns>Obiekt Infra.Formy.PozycjaSiatki zawierający indeksy wierszy oraz wartości dla kolumn kluczowych</returns>
		public PozycjaSiatki _DajPozycjeSiatki(params string[] kolumnyPK)
		{
			return _DajPozycjeSiatki(true, kolumnyPK);
		}

		/// <summary>
		/// Zwraca pozycję siatki z punktu widzenia obu wskazatników i wartości kluczowych kolumn z aktualnie ustawionych najwyżeszych i wybranych
		/// wierszy danego grida. Rejestruje jedynie wiersz najwyżej położony, jeżeli <b>zapamietajWierszWybrany = false</b>
		/// </summary>
		/// <param name="zapamietajWierszWybrany">Określa czy zapamiętuje wybrany wiersz. Domyślnie ustawione na true.</param>
		/// <param name="kolumnyPK">Kolumny klucza głównego</param>
		/// <returns>Obiekt Infra.Formy.PozycjaSiatki zawierający indeksy wierszy oraz wartości dla kolumn kluczowych</returns>
		public PozycjaSiatki _DajPozycjeSiatki(bool zapamietajWierszWybrany, params string[] kolumnyPK)
		{
			PozycjaSiatki poz = new PozycjaSiatki(kolumnyPK);

			// najpierw ustawienia dla wiersza górnego w gridzie			
			if (TopRow >= Rows.Fixed)	// tylko wtedy, jak wiersz wybrany nie jest jednym z wierszy stałych
			{
				poz.indeksWieszGorny = TopRow;
				poz.wartosciKolumnWierszGorny = DajWartosciWiersza(TopRow, kolumnyPK);
			}

			// ustawienia dla wiersza wybranego
			if (zapamietajWierszWybrany && Row >= Rows.Fixed)	// tylko wtedy, jak wiersz wybrany nie jest jednym z wierszy stałych
			{
				poz.indeksWierszWybrany = Row;
				poz.wartosciKolumnWierszWybrany = DajWartosciWiersza(Row, kolumnyPK);
			}

			return poz;
		}

		/// <summary>
		/// Ustawia indeksy i klucze (<c>TopRow</c> oraz <c>Row</c>) zgodnie z danymi zawartymi w zmiennej pozycja. Odpowiada wywołaniu <c>_PrzywrocPozycjeSiatki(pozycja, true)</c>
		/// </summary>
		/// <param name="pozycja">Dane dotyczące indeksu i wartości kluczowych z klucza głównego</param>
		public void _PrzywrocPozycjeSiatki(PozycjaSiatki pozycja)
		{
			_PrzywrocPozycjeSiatki(pozycja, true);
		}

		/// <summary>
		/// Ustawia indeksy i klucze (<c>TopRow</c> oraz <c>Row</c>) zgodnie z danymi zawartymi w zmiennej pozycja.
		/// </summary>
		/// <param name="pozycja">Dane dotyczące indeksu i wartości kluczowych z klucza głównego</param>
		/// <param name="zachowajIndeksJezeliBrakZaznaczonego">Określa czy nadać actualny index wierszowi zaznaczonemu, jeżeli wbrak odpowiadającego pozycji.</param>
		public void _PrzywrocPozycjeSiatki(PozycjaSiatki pozycja, bool zachowajIndeksJezeliBrakZaznaczonego)
		{
			// One buffer is reused for every row compared, so the whole search allocates it only
			// once.
			object[] wartosciWPierwszejTemp = new object[pozycja.kolumnyPK.Length];
			int[] indeksyKolumn = DajIndeksyKolumnZNazwy(pozycja.kolumnyPK);

			// ustaw wiersz górny na miejsce
			if (pozycja.indeksWieszGorny >= Rows.Fixed && pozycja.wartosciKolumnWierszGorny != null)
			{
				int indeksGorny = -1;
				// jeżeli nie ma już tyle wierszy w gridzie - szukaj dalej
				if (pozycja.indeksWieszGorny < Rows.Count)
				{
					DajWartosciWiersza(pozycja.indeksWieszGorny, indeksyKolumn, wartosciWPierwszejTemp);
					if (CzyWartosciKolumnTakieSame(wartosciWPierwszejTemp, pozycja.wartosciKolumnWierszGorny))
						indeksGorny = pozycja.indeksWieszGorny;
				}

				// szukaj indeksu nowego górnego wiersza w gridzie (wiersza, który pasuje)
				if (indeksGorny < 0)
				{
					for (int i = Rows.Fixed; i < Rows.Count; i++)
					{
						DajWartosciWiersza(i, indeksyKolumn, wartosciWPierwszejTemp);
						if (CzyWartosciKolumnTakieSame(wartosciWPierwszejTemp, pozycja.wartosciKolumnWierszGorny))
						{
							indeksGorny = i;
							break;
						}
					}
				}

				// indeksGorny jest faktycznym indeksem wiersza odzyskanego z poprzednio istniejącego - jeżeli udało się go odzyskać, czyli != -1
				if (indeksGorny >= 0)
					TopRow = indeksGorny;
			}

			// ustaw to samo dla wiersza wybranego
			if (pozycja.indeksWierszWybrany >= Rows.Fixed && pozycja.wartosciKolumnWierszWybrany != null)
			{
				int indeksWybrany = -1;
				// jeżeli nie ma już tyle wierszy w gridzie - szukaj dalej
				if (pozycja.indeksWierszWybrany < Rows.Count)
				{
					DajWartosciWiersza(pozycja.indeksWierszWybrany, indeksyKolumn, wartosciWPierwszejTemp);
					if (CzyWartosciKolumnTakieSame(wartosciWPierwszejTemp, pozycja.wartosciKolumnWierszWybrany))
						indeksWybrany = pozycja.indeksWierszWybrany;
				}

				// szukaj indeksu nowego wybranego wiersza w gridzie (wiersza, który pasuje)
				if (indeksWybrany < 0)
				{
					for (int i = Rows.Fixed; i < Rows.Count; i++)
					{
						DajWartosciWiersza(i, indeksyKolumn, wartosciWPierwszejTemp);
						if (CzyWartosciKolumnTakieSame(wartosciWPierwszejTemp, pozycja.wartosciKolumnWierszWybrany))
						{
							indeksWybrany = i;
							break;
						}
					}
				}

				// nowy wiersz zostaje ustawiony na tej samej lokalizacji co poprzedni
				if (indeksWybrany < 0 && zachowajIndeksJezeliBrakZaznaczonego && Rows.Count > Rows.Fixed)
				{
					indeksWybrany = Math.Min(Rows.Count - 1, pozycja.indeksWierszWybrany);
				}

				// indeksWybrany jest faktycznym indeksem wiersza odzyskanego z poprzednio istniejącego - jeżeli udało się go odzyskać, czyli != -1 
				if (indeksWybrany >= 0)
				{
					Row = indeksWybrany;
				}
			}


		}

		/// <summary>
		/// Ustawia w danym gridzie wiersz, w którym znajdują się wartości kolumny z <c>kolumnaWartosc[i*2]</c> oraz <c>kolumnaWartosc[i*2+1] </c> dla i=0, 1, ..., <c>kolumnaWartosc.Length</c>.
		/// Iterator <b>i</b> - <c>kolumnaWartosc.Length</c> modulo 2 musi zwracać wartosci równe 0.
		/// </summary>
		/// <param name="kolumnaWartosc">Tablica, która nie może zawierac "zdublowanych wartości", ma zawierac naprzemiennie nazwe kolumny i wartość</param>
		public void _UstawNaWierszu(params string[] kolumnaWartosc)
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode) { }
			else
			{
				int wiersz = _SzukajWiersza(kolumnaWartosc);
				Row = wiersz;
			}
		}

		/// <summary>
		/// Ustawia w danym gridzie wiersz o danym indeksie
		/// </summary>
		/// <param name="wiersz">Wskazany wiersz</param>
		/// <param name="uwzgledniajWierszeStale">Określa czy index wiersza powinien być traktowany jako stały.
		/// Czyli czy <c>wiersz = 0</c> powinien znaczyć wiersz o pierwszym nagłówku</param>
		public void _UstawNaWierszu(int wiersz, bool uwzgledniajWierszeStale)
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode) { }
			else
			{
				int docelowyWiersz = 0;
				// This adds a fixed offset of 2 and not Rows.Fixed, so it assumes two leading
				// rows. A target past the end is clamped to the last row.
				if (uwzgledniajWierszeStale)
				{
					docelowyWiersz = wiersz + 2;
				}
				else
				{
					docelowyWiersz = wiersz;
				}
				if (docelowyWiersz >= Rows.Count)
					Row = Rows.Count - 1;
				else
					Row = docelowyWiersz;
			}
		}

		/// <summary>
		/// Zwraca index wiersza, którego wartości w kolumnach określonych przez nazwy odpowiadają ich nazwom
		/// </summary>
		/// <param name="kolumnaWartosc">Tablica zawierająca naprzemiennie nazwę kolumny i jej wartość</param>
		/// <returns>Indeks wiersza, 0 jeżeli nie znaleziono, bądź -1 dla DesignMode</returns>
		public int _SzukajWiersza(params string[] kolumnaWartosc)
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode) { return -1; }
			else
			{
				string wartoscSzukana = "";
				for (int j = 0; j < kolumnaWartosc.Length / 2; j++)
				{
					wartoscSzukana += kolumnaWartosc[j * 2 + 1];
				}
				for (int i = 0; i < Rows.Count; i++)
				{
					try
					{
						string wartoscSzukanaTemp = "";
						for (int j = 0; j < kolumnaWartosc.Length / 2; j++)
						{
							object o = this[i, kolumnaWartosc[j * 2]];

							// A null cell ends the comparison for this row, because a null string
							// never equals the concatenated search value.
							if (o != null)
							{
								//przez takie danie nazwy kolumny uzyskuję zawsze poprawnie index
								wartoscSzukanaTemp += o.ToString();
							}
							else
							{
								wartoscSzukanaTemp = null;
								break;
							}
						}
						if (wartoscSzukanaTemp == wartoscSzukana)
						{
							return i;// wiersz zmiany odnaleziony
						}
					}
					catch { }
				}
				return 0;	// bazowe zaznaczenie	
			}
		}

		/// <summary>
		/// Wyszukuje wiersz, w którym znajduje się dana wartość w danej kolumnie. Ma to sens, gdy powiąże się indeksowanie w kontrolce.
		/// </summary>
		/// <param name="nazwakolumny">Nazwa kolumny</param>
		/// <param name="wartosc">Szukana wartosc</param>
		public int _WyszukajZapis(string nazwakolumny, string wartosc)
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode) { return -1; }
			else
			{
				// An unknown column is added as a hidden column so that FindRow has an index to
				// search. This adds the column to the grid permanently.
				if (!Cols.Contains(nazwakolumny))
				{
					Column k = Cols.Add();
					k.Name = nazwakolumny;
					k.Caption = nazwakolumny;
					k.Visible = false;
				}
				return FindRow(wartosc, 0, Cols[nazwakolumny].Index, true, true, false);
			}
		}


		/// <summary>
		/// Ustawia wysokość wiersza tak, by uwzględnić najwyżej położony tekst przy włączonej ramce wokół komórek
		/// </summary>
		public void _DopasujWysokoscWiersza(int wiersz)
		{
			this._DopasujWysokoscWiersza(wiersz, false);
		}

		/// <summary>
		/// Each visible column's text is measured with wrapping at the column width, plus 5 px. The
		/// row only grows unless takzePomniejszaj is set. If every cell is null, the maximum stays
		/// -1 and the row is left unchanged.
		/// </summary>
		public void _DopasujWysokoscWiersza(int wiersz, bool takzePomniejszaj)
		{
			int wysokoscMaksymalna = -1;

			// najpierw znajdź wysokość dla wiersza ze względu na każdą z komórek
			for (int i = 0; i < Cols.Count; i++)
			{
				Column kolumna = Cols[i];
				if (kolumna.Visible && kolumna.Width > 0)
				{
					try
					{
						object o = this[wiersz, i];
						if (o != null)
						{
							// utworzenie obiektu do ewentualnego wyrysowania tekstu a potem zniszczenie go
							Bitmap im = new Bitmap(kolumna.Width, 120);
							Graphics g = Graphics.FromImage(im);
							Font f = null;

							// pobierz czcionkę z kolumny, jak się da, wpp z grida
							if (kolumna.Style != null)
								f = kolumna.Style.Font;
							if (f == null)
								f = this.Font;

							// zmierz wysokość tekstu w kolumnie z uwzględnieniem zawijania wewnątrz kolumny - ale nie przez całą szerokość grida, tylko kolumny
							SizeF h = g.MeasureString(o.ToString(), f, kolumna.Width, StringFormat.GenericTypographic);

							g.Dispose();
							im.Dispose();

							wysokoscMaksymalna = Math.Max(wysokoscMaksymalna, (int)h.Height + 5);
						}
					}
					catch (Exception e) // pżechwycenie sytuacji, gdzie nie może odczytać Image i wysokości
					{
						System.Diagnostics.Debug.WriteLine("_DopasujWysokoscWiersza (wiersz, kolumna): (" + wiersz.ToString() + ", " + kolumna.Index.ToString() + ") " + e.Message);
					}
				}
			}
			// teraz zastanów się, czy wysokość danego wiersza trzeba zmienić
			Row r = Rows[wiersz];
			if (r.Height < wysokoscMaksymalna)   // jeżeli trzeba zwiększyć, jeżeli jest za mała
				r.Height = wysokoscMaksymalna;
			else if (takzePomniejszaj && r.Height > wysokoscMaksymalna) // jeżeli trzeba zmniejszyć, jeżeli jest za duża i wszystko dozwolone
				r.Height = wysokoscMaksymalna;
		}

		/// <summary>
		/// Uaktualnia wiersz z filtrami
		/// </summary>
		public void UpdateFilter()
		{
			filterRow.UpdateFilter();
		}

		#endregion

		#region obsługa zdarzeń w gridzie

		#region RowColChange
		private void InfraFlexGrid_RowColChange(object sender, EventArgs e)
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode) { }
			else
			{
				if (_PozwalajNaNiezaznaczoneWiersze)
					return;

				// The first data row is reselected when no data row is current, except when the
				// filter row is the current row, the grid is empty, or the first row is the
				// new-row placeholder.
				if (
					_BiezacyRekordIndeks < 0
					&& (!filterRow.Visible || filterRow.RowNumber != Row)
					&& _LiczbaRekordow > 0
					&& !Rows[Rows.Fixed].IsNew  // nie chodzi o to, by go odznaczać
					)
				{
					try
					{
						this.Select(Rows.Fixed, Col);
					}
					catch { }
				}
			}
		}
		#endregion RowColChange

		#region AfterDataRefresh
		private void InfraFlexGrid_AfterDataRefresh(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			// nie ma efektu dla tabeli, ale spowoduje zainicjowanie DataMember
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode) { }
			else
			{
				#region zamiana źródła DataSet na BindingSource
				// A DataSet source is swapped for a BindingSource over the same DataMember. Column
				// generation is suspended during the swap, so reassigning the source does not
				// rebuild the columns, and the caller's setting is restored afterwards.
				try
				{
					if (DataSource is DataSet)
					{
						BindingSource data = new BindingSource(DataSource, DataMember);
						bool autoGenerateCol = AutoGenerateColumns;
						AutoGenerateColumns = false;
						DataMember = "";
						DataSource = data;
						AutoGenerateColumns = autoGenerateCol;
					}
				}
				catch { }
				#endregion

				if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode) { return; }

				if (_zmieniajWysokosc)
				{
					// The loop starts at index 2, consistent with the two leading rows assumed in
					// _UstawNaWierszu.
					for (int i = 2; i < Rows.Count; i++)
					{
						try
						{
							_DopasujWysokoscWiersza(i);
						}
						catch { }
					}
				}

				// przemodelowanie kolumn - jak będzie potrzebne
				if (AutoGenerateColumns)
				{
					_wykonacAutoSkalowanie = true;
					AutoSkalujKolumny();
				}
			}
		}


		public void _DopasujWysokoscWierszy()
		{
			for (int i = 2; i < Rows.Count; i++)
			{
				try
				{
					_DopasujWysokoscWiersza(i);
				}
				catch { }
			}
		}
		#endregion AfterDataRefresh

		#region KeyDown
		private void InfraFlexGrid_KeyDown(object sender, KeyEventArgs e)
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode) { }
			else if (tabTylkoPoEdytowalnych && e.KeyCode == Keys.Tab)
			{
				int wiersz = this.Row;
				int kolumna = this.Col;
				bool znaleziona = false;
				// określ kierunek ruchu za pomocą jednej zmiennej całkowitej
				int kierunek = 1;
				if ((Control.ModifierKeys == Keys.Shift))
					kierunek = -1;

				// Tab is redirected only from data rows. From a fixed or filter row, the grid
				// handles Tab itself.
				if (wiersz >= Rows.Fixed)
				{
					znaleziona = ZnajdzKolejnaKolumne(ref wiersz, ref kolumna, kierunek);
					// When there is no editable cell left in this direction, focus moves to the
					// next or previous control on the form. The editor, if one is open, is used as
					// the starting point so tab order is kept.
					if (!znaleziona)	// znaczy, że nie ma już komórek edytowalnych w sąsiedztwie
					{
						// przeniesienie fokusu do kolejnej kontrolki na formularzu
						Control o = this;
						if (Editor != null)
							o = Editor;
						FindForm().SelectNextControl(o, (kierunek == 1) ? true : false, true, true, true);
						e.Handled = true;	// blokada standardowej obsługi klawisza przez siatkę
					}
				}

				// jeżeli są komórki edytowalne, przesuń zaznaczenie do nich
				if (znaleziona)
				{
					e.Handled = true;   // blokada reszty przetwarzania klawisza
					e.SuppressKeyPress = true;     // nie przesuwa komórki zaznaczonej
					this.Select(wiersz, kolumna);
				}
			}
		}



		/// <summary>
		/// Przekazuje obsługę klawisza TAB w trybie edycji do obsługi zdarzenia KeyDown
		/// </summary>
		private void InfraFlexGrid_KeyDownEdit(object sender, C1.Win.C1FlexGrid.KeyEditEventArgs e)
		{
			// While editing, the editor receives the keys, so Tab is forwarded to the same handler
			// to give the same navigation.
			if (tabTylkoPoEdytowalnych && e.KeyCode == Keys.Tab)
			{
				KeyEventArgs args = new KeyEventArgs(e.KeyData);
				InfraFlexGrid_KeyDown(this, args);
				e.Handled = args.Handled;
			}
		}
		#endregion

		#region SetupEditor
		void InfraFlexGrid_SetupEditor(object sender, RowColEventArgs e)
		{
			if (Cols[e.Col].Editor == null)
			{
				TextBox tb = Editor as TextBox;

				if (tb != null)
				{
					// Only the built-in text editor is changed. Turning off AcceptsTab lets Tab
					// reach KeyDownEdit instead of being typed into the cell.
					tb.AcceptsTab = false;
				}
			}
		}
		#endregion

		#region AfterSelChange
		private void InfraFlexGrid_AfterSelChange(object sender, RangeEventArgs e)
		{
		}
		#endregion

		#region AfterRowColChange
		private void InfraFlexGrid_AfterRowColChange(object sender, RangeEventArgs e)
		{
			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || DesignMode) { }
			else
			{
				try
				{
					if (DataSource is DataTable)
					{
						// The position is synchronised through a manager keyed by the table's
						// DataSet and TableName. _BiezacyRekord may be null, so IndexOf can return
						// -1.
						CurrencyManager cm = (CurrencyManager)this.BindingContext[((DataTable)DataSource).DataSet, ((DataTable)DataSource).TableName]; // jakby co, to ustawia tu manager
						DataTable dt = (DataTable)DataSource;
						cm.Position = dt.Rows.IndexOf(this._BiezacyRekord);
					}
				}
				catch { }

				if (_EdycjaPoWejsciu == true)
				{
					// Boolean columns are excluded, so a checkbox is toggled by its click and not
					// by an opened editor.
					if (e.NewRange.r1 >= Rows.Fixed && e.NewRange.c1 >= Cols.Fixed && Cols[e.NewRange.c1].DataType != typeof(Boolean))
					{
						if (TestujEdycjePrzezZdarzenie(e.NewRange.r1, e.NewRange.c1))
						{
							StartEditing(e.NewRange.r1, e.NewRange.c1);
						}
					}
				}
			}
		}

		void InfraFlexGrid_Click(object sender, EventArgs e)
		{
			if (_EdycjaPoWejsciu == true)
			{
				HitTestInfo test = HitTest();

				// Editing on click starts only when the clicked cell is already the current one. A
				// click on a new cell is handled through AfterRowColChange. Checkbox hits are
				// excluded.
				if (test.Row == this.Row && test.Column == this.Col && test.Row >= Rows.Fixed && test.Column >= Cols.Fixed && test.Type != C1.Win.C1FlexGrid.HitTestTypeEnum.Checkbox)
				{
					if (TestujEdycjePrzezZdarzenie(test.Row, test.Column))
					{
						StartEditing(test.Row, test.Column);
					}
				}
			}
		}
		#endregion

		#region VisibleChanged
		private void InfraFlexGrid_VisibleChanged(object sender, EventArgs e)
		{
			if (LicenseManager.UsageMode != LicenseUsageMode.Designtime && !DesignMode)
			{
				Form f = FindForm();
				if (f != null)
				{
					Control cc = f.ActiveControl;

					Type typeActiveControl = cc != null ? cc.GetType() : null;
					if (typeActiveControl == null || typeActiveControl != typeof(InfraFlexGrid))
					{
						this.Select();
					}
				}

				if (_domyslneKlawisze == true)
				{
					// enter nie przesuwa zaznaczenia, tab przesuwa zaznaczenie na komórkę po prawej, a z ostatniej komórki poza siatkę
					KeyActionEnter = KeyActionEnum.None;
					KeyActionTab = KeyActionEnum.MoveAcrossOut;
				}
				if (_autoRozciagajKolumnyDlaInnychDPI)
				{
					AutoSkalujKolumny();
				}
			}
		}

		/// <summary>
		/// The search starts one column past the current one and continues into following or
		/// preceding rows. Column order is wrapped from the first or last column. The row and col
		/// arguments end at the found cell.
		/// </summary>
		private bool ZnajdzKolejnaKolumne(ref int row, ref int col, int kierunek)
		{
			Column kolejnaKolumna = null;

			col += kierunek;
			while (row < Rows.Count && row >= Rows.Fixed)
			{
				// dla ostatniego wiersza przy dopuszczonym dodawaniu zapytaj o możliwość dodania wiersza
				if (row == Rows.Count - 1 && AllowAddNew)
				{
					RowColEventArgs rowcol = new RowColEventArgs(row, Cols.Fixed);
					this.OnBeforeAddRow(rowcol);
					if (rowcol.Cancel)
					{
						break;
					}
				}

				while (col < Cols.Count && col >= Cols.Fixed)
				{
					Column kolumna = Cols[col];
					if (kolumna.Visible && TestujEdycjePrzezZdarzenie(row, col))
					{
						kolejnaKolumna = kolumna;
						break;
					}
					col += kierunek;
				}

				// jeżeli w tym wierszu udało się znaleźć kolumnę edytowalną to breakuję szukanie dalej
				if (kolejnaKolumna != null)
					break;

				// w następny wiersz
				row += kierunek;
				// określ numer kolumny do przetwarzania w kolejnym wierszu
				if (kierunek == 1)  // w prawo
					col = Cols.Fixed;
				else // w lewo
					col = Cols.Count - 1;
			}
			return (kolejnaKolumna != null);	// czy udało się znaleźć kolumnę edytowalną
		}

		/// <summary>
		/// Both the grid and the column must allow editing. The event is raised only after that,
		/// and can only veto editing, never enable it.
		/// </summary>
		private bool TestujEdycjePrzezZdarzenie(int row, int col)
		{
			bool moznaEdytowac = AllowEditing && Cols[col].AllowEditing;

			// jeżeli jest obsługiwane zdarzenie to dalej sprawdzaj za pomocą zdarzenia
			if (moznaEdytowac && TestujMozliwoscEdycjiDlaTabulacji != null)
			{
				RowColEventArgs args = new RowColEventArgs(row, col);
				TestujMozliwoscEdycjiDlaTabulacji(this, args);
				moznaEdytowac = !args.Cancel;
			}
			return moznaEdytowac;
		}

		#endregion

		#region AfterSort
		private void InfraFlexGrid_AfterSort(object sender, SortColEventArgs e)
		{
			// Sorting is redone only outside design mode, with a sort column and at least one
			// grouping column recorded by Subtotal.
			if (!(LicenseManager.UsageMode != LicenseUsageMode.Designtime && !DesignMode && SortColumn != null && kolumnyGrupowania != null) || kolumnyGrupowania.Count <= 0)
			{
				return;
			}
			try
			{
				string zapamietana = "";
				if (Row >= Rows.Fixed && Row < Rows.Count)
				{
					// The text of all the row's cells, empty ones too, is used later to find the
					// row again after sorting.
					for (int j = 0; j < Cols.Count; j++)
					{
						zapamietana += Convert.ToString(Rows[Row][j]) + "\t";
					}
				}
				string sorting = "";
				if (kolumnyGrupowania.Count > 0)
				{
					for (int i = 0; i < kolumnyGrupowania.Count; i++)
					{
						// Grouping columns go first, always ascending, in the order Subtotal
						// recorded them, with the clicked column last. For example, "Rok ASC,
						// Kwota DESC".
						sorting += kolumnyGrupowania[i];
						sorting += " " + "ASC" + ", ";
					}
				}
				BindingSource bs = DataSource as BindingSource;
				sorting += SortColumn.Name;
				sorting += " ";
				if (SortColumn.Sort == C1.Win.C1FlexGrid.SortFlags.Ascending)
				{
					sorting += "ASC";
				}
				else
				{
					sorting += "DESC";
				}
				// This assumes a BindingSource. With any other source bs is null, and the
				// exception is swallowed by the catch below.
				bs.Sort = sorting;

				if (zapamietana != "")
				{
					string aktualna = "";
					for (int i = Rows.Fixed; i < Rows.Count; i++)
					{
						aktualna = "";
						for (int j = 0; j < Cols.Count; j++)
						{
							aktualna += Convert.ToString(Rows[i][j]) + "\t";
						}
						if (zapamietana == aktualna)
						{
							Row = i;
							break;
						}
					}
				}
			}
			catch { }
		}
		#endregion SortingUpdate

		#region OnBeforeEdit

		/// <summary>
		/// While a cell is being edited, Enter and Escape must not trigger the form's buttons. The
		/// Accept button is removed, and a placeholder with DialogResult.None temporarily replaces
		/// the Cancel button. The Cancel button's own DialogResult is cleared.
		/// </summary>
		private void InfraFlexGrid_StartEdit(object sender, RowColEventArgs e)
		{
			if (_wylaczAcceptCancelButton)
			{
				Form form = FindForm();
				if (form != null)
				{
					if (form.AcceptButton != null)
					{
						_formAcceptButton = form.AcceptButton;
						form.AcceptButton = null;
					}
					if (form.CancelButton != null)
					{
						_formCancelButton = form.CancelButton;
						_formCancelButtonDialogResult = _formCancelButton.DialogResult;
						_formCancelButton.DialogResult = DialogResult.None;
						System.Windows.Forms.Button btn = new System.Windows.Forms.Button();
						// This tag marks the placeholder, so LeaveEdit disposes only this button
						// and not one the form owns.
						btn.Tag = "TMPBUTTON";
						form.CancelButton = btn;
						btn.DialogResult = System.Windows.Forms.DialogResult.None;
					}
				}
			}
		}

		private void InfraFlexGrid_LeaveEdit(object sender, RowColEventArgs e)
		{
			if (_wylaczAcceptCancelButton)
			{
				Form form = FindForm();
				if (form != null)
				{
					if (_formAcceptButton != null)
					{
						form.AcceptButton = _formAcceptButton;
					}
					if (_formCancelButton != null)
					{
						if (form.CancelButton != null)
						{
							Control c = (Control)form.CancelButton;
							if (c.Tag as string == "TMPBUTTON")
							{
								form.CancelButton = null;
								c.Dispose();
							}
						}
						// The original Cancel button and its DialogResult are restored. The stored
						// references are not cleared, so a later edit without buttons restores the
						// old ones again.
						form.CancelButton = _formCancelButton;
						form.CancelButton.DialogResult = _formCancelButtonDialogResult;
					}
				}
			}
		}
		#endregion OnBeforeEdit

		#endregion obsługa zdarzeń w gridzie

		#region implementacja metod z IGrid - dotyczących filtrów

		/// <summary>
		/// powoduje wyświetlenia wierszy z filtrami, nie otwierając tam opcji filtrowania (takiego, jak podczas gołego kliknięcia na wyświetlonym wierszu)
		/// </summary>
		public void ShowFilter()
		{
			_WidocznyWierszFiltra = true;
		}

		/// <summary>
		/// ukrycie wierszy z filtrami, z wyczyszczeniem filtrów
		/// </summary>
		public void HideFilter() { _WidocznyWierszFiltra = false; }

		/// <summary>
		/// Zwraca bieżący stan wyświetlania filtry (false - filtry nie są wyświetlane, true - wyświetlane)
		/// </summary>
		/// <returns>bieżący stan wyświetlania filtrów</returns>
		public bool FilterStatus() { return _WidocznyWierszFiltra; }

		/// <summary>
		/// Otwiera okno z zapytaniem o nazwę docelowego pliku i eksportuje zawartość siatki do pliku Excela 
		/// (z uwzględnieniem tylko widocznych rekordów i kolumn).
		/// </summary>
		/// <returns>nazwa pliku lub null (jeżeli skasowano proces przez użytkownika)</returns>
		public string Excel()
		{
			return Excel(C1.Win.C1FlexGrid.FileFlags.IncludeFixedCells | C1.Win.C1FlexGrid.FileFlags.VisibleOnly, "Eksport");
		}

		public string Excel(C1.Win.C1FlexGrid.FileFlags flags, string nazwaArkusza = "Eksport")
		{
			string wynik = null;
			// This returns null if the dialog is cancelled. The file is written with the chosen
			// flags and sheet name.
			DialogResult dr = ofdExcel.ShowDialog(this);
			if (dr == DialogResult.OK)
			{
				this.SaveExcel(ofdExcel.FileName, nazwaArkusza, flags);
				wynik = ofdExcel.FileName;
			}
			return wynik;
		}

		/// <summary>
		/// Nie używa się dla C1Flex
		/// </summary>
		/// <returns>zawsze null</returns>
		public string Word()
		{
			return null;
		}

		/// <summary>
		/// Nie używa się dla C1Flex
		/// </summary>
		/// <returns>zawsze false</returns>
		public bool TestWord()
		{
			return false;
		}

		#endregion

		/// <summary>
		/// Deklaracja metody Subtotal identyczna jak w klasie bazowej z zapamiętaniem kolumny grupującej do sortowania. 
		/// </summary>
		/// <param name="aggType">Typ operaćji agregujacej.</param>
		/// <param name="level">Głębokość poziomu podsumowania.</param>
		/// <param name="groupOn">Kolumna grupująca.</param>
		/// <param name="totalOn">Kolumna podsumowywana.</param>
		public new void Subtotal(C1.Win.C1FlexGrid.AggregateEnum aggType, int level, int groupOn, int totalOn)
		{
			// Grouping column names are recorded once each, so AfterSort can keep groups together
			// when the user sorts.
			if (groupOn >= 0)
			{
				if (!this.kolumnyGrupowania.Contains(Cols[groupOn].Name))
					this.kolumnyGrupowania.Add(Cols[groupOn].Name);
			}
			base.Subtotal(aggType, level, groupOn, totalOn);
		}

		/// <summary>
		/// Deklaracja metody Subtotal identyczna jak w klasie bazowej z zapamiętaniem kolumny grupującej do sortowania. 
		/// </summary>
		/// <param name="aggType">Typ operaćji agregujacej.</param>
		/// <param name="level">Głębokość poziomu podsumowania.</param>
		/// <param name="groupOn">Kolumna grupująca.</param>
		/// <param name="totalOn">Kolumna podsumowywana.</param>
		/// <param name="caption">Tekst nagłówka podsumowania.</param>
		public new void Subtotal(C1.Win.C1FlexGrid.AggregateEnum aggType, int level, int groupOn, int totalOn, string caption)
		{
			if (groupOn >= 0)
			{
				if (!this.kolumnyGrupowania.Contains(Cols[groupOn].Name))
					this.kolumnyGrupowania.Add(Cols[groupOn].Name);
			}
			base.Subtotal(aggType, level, groupOn, totalOn, caption);
		}

		#region rysowanie i edycja komórek
		protected override void OnOwnerDrawCell(OwnerDrawCellEventArgs e)
		{
			// ukrycie wartości zerowych we wskazanych kolumnach
			if (kolumnyUkryjZera != null && e.Row > filterRow.RowNumber)
			{
				Column kolumna = Cols[e.Col];
				int indeks = Array.BinarySearch<string>(kolumnyUkryjZera, kolumna.Name);
				if (indeks >= 0)
				{
					decimal wartosc;
					if (decimal.TryParse(e.Text, out wartosc))
					{
						if (wartosc == decimal.Zero)
							e.Text = string.Empty;
					}
				}
			}
			base.OnOwnerDrawCell(e);
		}

		protected override void OnBeforeEdit(RowColEventArgs e)
		{
			// Blocking editing here applies the same rule as Tab navigation to every way of
			// starting an edit.
			if (!TestujEdycjePrzezZdarzenie(e.Row, e.Col))
				e.Cancel = true;
			else
				base.OnBeforeEdit(e);
		}
		#endregion

		public FilterRow filterRow = null;
		private CurrencyManager currencyManager = null;

		private bool _zmieniajWysokosc = false;
		private bool _domyslneKlawisze = true;
		private bool _wlaczScrollJezeliNieMaFocusa = false;
		private bool _niezaznaczonePozwolone = false;
		private bool _wykonacAutoSkalowanie = true;
		private bool _wylaczAcceptCancelButton = true;

		private IButtonControl _formAcceptButton = null;
		private IButtonControl _formCancelButton = null;
		private DialogResult _formCancelButtonDialogResult = DialogResult.None;

		private List<string> kolumnyGrupowania = null;

		private bool _autoRozciagajKolumnyDlaInnychDPI = true;

		private bool tabTylkoPoEdytowalnych = false;

		private bool edycjaPoWejsciu = false;

		private string[] kolumnyUkryjZera = null;

		#region "import z user32 dll do obsługi zdarzenia przewijania"
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern System.IntPtr SendMessage(System.IntPtr hWnd, int msg, System.IntPtr wParam, System.IntPtr lParam);

		private const int WM_MOUSEWHEEL = 522; // 0x20A
		private const int WM_VSCROLL = 277;
		private const int SB_PAGEUP = 2;    // 0x2
		private const int SB_PAGEDOWN = 3;  // 0x3
		private const int SB_LINEUP = 0;    // 0x0
		private const int SB_LINEDOWN = 1;  // 0x1
		#endregion

		#region zachowanie w wyniku zdarzeń WndProc

		/// <summary>
		/// Obsługa przewijania kółkiem myszy, gdy kontrolka nie ma fokusu
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			#region Obsługa zdarzeń WndProc

			// Without focus, one wheel notch is turned into repeated line-scroll messages: the
			// system lines per notch, times 2, or 3 * 2 = 6 if that value cannot be read. The sign
			// of WParam's high word (the wheel delta) gives the direction.
			if (
				m.Msg == WM_MOUSEWHEEL && !Focused && _WlaczScrollJezeliNieMaFocusa
				)
			{
				try
				{
					IntPtr direction;
					if ((short)(m.WParam.ToInt64() >> 16) > 0)
						direction = (IntPtr)SB_LINEUP;
					else
						direction = (IntPtr)SB_LINEDOWN;
					int lines;
					try
					{
						Mouse mouse = new Mouse();
						lines = mouse.WheelScrollLines;
					}
					catch { lines = 3; }
					for (int i = 0; i < lines * 2; i++)
					{
						SendMessage(this.Handle, WM_VSCROLL, direction, IntPtr.Zero);
					}
				}
				catch { }
			}
			else
			{
				try
				{
					// An OverflowException from the base message handling is ignored, and other
					// exceptions propagate.
					base.WndProc(ref m);
				}
				catch (OverflowException) { }	// definiuję tutaj gałąź reakcji na wyjątek
			}
			#endregion Obsługa zdarzeń WndProc
		}
		#endregion

		#region Obsługa dpi
		/// <summary>
		/// The first call stores the factor as the total scale, and later calls multiply into it.
		/// Fonts are rescaled only on later calls, so the first DPI pass leaves style fonts as the
		/// base class sets them. For example, 1.25 followed by 1.2 gives a total of 1.5.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			var nazaczenieWspolczynnikaSkalowaniaDpi = false;
			if (wspolczynnikSkalowania == SizeF.Empty)
			{
				wspolczynnikSkalowania = factor;
				wspolczynnikSkalowaniaDpi = factor;
				nazaczenieWspolczynnikaSkalowaniaDpi = true;
			}
			else
			{
				wspolczynnikSkalowania = new SizeF(wspolczynnikSkalowania.Width * factor.Width, wspolczynnikSkalowania.Height * factor.Height);
			}

			// Default row and column sizes are scaled here by the same factor, rounding halves
			// away from zero. For example, 17 * 1.25 = 21.25 rounds to 21.
			Rows.DefaultSize = (int)Math.Round(Rows.DefaultSize * factor.Height, MidpointRounding.AwayFromZero);
			Cols.DefaultSize = (int)Math.Round(Cols.DefaultSize * factor.Width, MidpointRounding.AwayFromZero);

			// The total factor is updated before the base scaling runs, so column width rescaling
			// later reads the accumulated value.
			base.ScaleControl(factor, specified);

			if (!nazaczenieWspolczynnikaSkalowaniaDpi)
			{
				// Font sizes are captured before the loop, so a style is changed only if its size
				// is still the captured one.
				var columnStyles = Styles.Cast<CellStyle>().ToArray();
				var oldCellFontHeight = columnStyles.Select(s => s.Font.Size).ToArray();
				for (var i = 0; i < columnStyles.Length; i++)
				{
					var cellStyle = columnStyles[i];
					if (cellStyle.Font.Size == oldCellFontHeight[i])
					{
						cellStyle.Font = Narzedzia.DajCzcionkeWgWsp(factor, cellStyle.Font);
					}
				}
				UpdateStyles();
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			try
			{
				// Cell labels are turned off before disposal only on the owning thread.
				if (!InvokeRequired)
					ShowCellLabels = false;
			}
			catch { }
			base.Dispose(disposing);
		}
	}
}
