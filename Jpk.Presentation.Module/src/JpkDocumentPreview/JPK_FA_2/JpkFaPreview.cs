/*
 * Shows a JPK_FA (2) file as a read-only preview. ViewDocument parses the file and fills the
 * header control, the five tax-rate boxes, the invoice count and total, and two grids: invoices
 * and invoice lines. The lines grid acts as a detail view of the invoices grid. Changing the
 * current invoice row or the combo selection calls RefreshDetails, which filters lines by matching
 * the invoice's P_2A against each line's P_2B. The schema kept in xmlSchemaDocument is given to
 * both grids before their data, and the Excel export writes invoices first and then the lines into
 * the same file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Jpk.Forms;
using Jpk.Forms.JPK_FA_2;

namespace Jpk.Presentation.Module.JpkDocumentPreview.JPK_FA_2
{
	public class JpkFaPreview : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Assigned before the type check in ViewDocument, so it holds the new document even when
		/// that check throws.
		/// </summary>
		private eDeklaracje.Entities.JpkDocument document;

		public JpkFaPreview()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The type-check exception reaches the caller with the real code in its message. Any
		/// failure inside the try, including one raised by the combo's SelectedIndexChanged
		/// handler, is replaced by one generic InvalidOperationException, and the original
		/// exception is not attached.
		/// </summary>
		public void ViewDocument(eDeklaracje.Entities.JpkDocument jpkDocument)
		{
			this.document = jpkDocument;
			IJpkForm jpkForm = JpkFormCreator.CreateJpkForm(jpkDocument.JpkFile, jpkDocument.CustomName);
			// Only "JPK_FA (2)" files are accepted. The check throws before any field or grid is
			// touched.
			if (jpkForm.FormSystemCode != "JPK_FA (2)")
			{
				throw new InvalidOperationException("Zły typ dokumentu: " + jpkForm.FormSystemCode);
			}
			// This is assigned outside the try, so it keeps the new schema even if parsing below
			// fails.
			this.xmlSchemaDocument = jpkForm.GetXmlSchemaDocument();
			try
			{
				XmlCreator<JPK> xmlCreator = new XmlCreator<JPK>(false);
				// Parses the raw JpkFile into the JPK object tree. A parse failure lands in the
				// catch below.
				JPK jpk = xmlCreator.Create(jpkDocument.JpkFile);
				// Common data is read from the form before the parsed header values are written to
				// the same control.
				this.jpkHeaderPreview1.ReadCommonData(jpkForm);
				if (jpk.Naglowek != null)
				{
					this.jpkHeaderPreview1.CelZlozenia = jpk.Naglowek.CelZlozenia.ToString();
					this.jpkHeaderPreview1.DomyslnyKodWaluty = jpk.Naglowek.DomyslnyKodWaluty.ToString();
					// KodUrzedu prints as "Item" plus the office code, so the prefix is cut off to
					// get the key for the dictionary. For example, "Item123" gives id "123". Other
					// values are shown as they print.
					if (jpk.Naglowek.KodUrzedu.ToString().StartsWith("Item"))
					{
						string kodUrzedu = jpk.Naglowek.KodUrzedu.ToString().Substring("Item".Length);
						eDeklaracje.Entities.InlandRevenue urzad = null;
						if (eDeklaracje.Entities.InlandRevenuesDictionaryEx.Dictionary.TryGetValue(kodUrzedu, out urzad))
						{
							// For example, id "123" with a known office gives "123 " followed by
							// the office name.
							this.jpkHeaderPreview1.UrzadSkarbowy = kodUrzedu + " " + urzad.Name;
						}
						else
						{
							this.jpkHeaderPreview1.UrzadSkarbowy = kodUrzedu;
						}
					}
					else
					{
						this.jpkHeaderPreview1.UrzadSkarbowy = jpk.Naglowek.KodUrzedu.ToString();
					}
				}
				// Each block below is skipped on its own when its part is missing. In that case
				// the matching header fields are not cleared.
				if (jpk.Podmiot1 != null && jpk.Podmiot1.IdentyfikatorPodmiotu != null)
				{
					this.jpkHeaderPreview1.NazwaPodmiotu = jpk.Podmiot1.IdentyfikatorPodmiotu.PelnaNazwa;
					this.jpkHeaderPreview1.NIP = jpk.Podmiot1.IdentyfikatorPodmiotu.NIP;
					this.jpkHeaderPreview1.REGON = jpk.Podmiot1.IdentyfikatorPodmiotu.REGON;
				}
				if (jpk.Podmiot1 != null && jpk.Podmiot1.AdresPodmiotu != null)
				{
					TAdresPolski adresPodmiotu = jpk.Podmiot1.AdresPodmiotu;
					// The format is "postcode city;street number", with " / flat" added only when
					// NrLokalu is set.
					this.jpkHeaderPreview1.Adres = adresPodmiotu.KodPocztowy + " " + adresPodmiotu.Miejscowosc + ";" + adresPodmiotu.Ulica + " " + adresPodmiotu.NrDomu + ((adresPodmiotu.NrLokalu != null) ? (" / " + adresPodmiotu.NrLokalu) : "");
				}
				// Without StawkiPodatku the five rate boxes are left unchanged.
				if (jpk.StawkiPodatku != null)
				{
					// Shows at least two decimals and keeps further significant ones, with group
					// separators. For example, 0.23 gives "0.23" and 1234.5 gives "1,234.50" (the
					// separators follow the current culture).
					this.txtStawka1.Text = jpk.StawkiPodatku.Stawka1.ToString("#,0.00#################################");
					this.txtStawka2.Text = jpk.StawkiPodatku.Stawka2.ToString("#,0.00#################################");
					this.txtStawka3.Text = jpk.StawkiPodatku.Stawka3.ToString("#,0.00#################################");
					this.txtStawka4.Text = jpk.StawkiPodatku.Stawka4.ToString("#,0.00#################################");
					this.txtStawka5.Text = jpk.StawkiPodatku.Stawka5.ToString("#,0.00#################################");
				}
				// The count and total come from FakturaCtrl but are shown only when invoices exist
				// too. Otherwise the boxes are blanked and the tab reads "(0)".
				if (jpk.Faktura != null && jpk.FakturaCtrl != null)
				{
					// LiczbaFaktur is a string and is shown exactly as stored. Only WartoscFaktur
					// goes through the number format.
					this.txtLiczbaFaktur.Text = jpk.FakturaCtrl.LiczbaFaktur;
					this.txtWartoscFaktur.Text = jpk.FakturaCtrl.WartoscFaktur.ToString("#,0.00#################################");
					// This appends to the tab's current caption, giving e.g. "Faktura (12)".
					this.tabFaktura.Text += " (" + jpk.FakturaCtrl.LiczbaFaktur + ")";
				}
				else
				{
					this.txtLiczbaFaktur.Text = "";
					this.txtWartoscFaktur.Text = "";
					this.tabFaktura.Text += " (0)";
				}
				// Index 0 means lines follow the selected invoice. Setting it raises
				// cmbDetailsFaktura_SelectedIndexChanged before the grids receive data.
				this.cmbDetailsFaktura.SelectedIndex = 0;
				// When no schema is returned, the grids get their data without a schema.
				if (this.xmlSchemaDocument != null)
				{
					this.jpkGridFaktura.SetXmlSchema(this.xmlSchemaDocument, "Faktura");
					this.jpkGridFakturaWiersz.SetXmlSchema(this.xmlSchemaDocument, "FakturaWiersz");
				}
				// A missing Faktura or FakturaWiersz list leaves the matching grid without new
				// data.
				if (jpk.Faktura != null)
				{
					this.jpkGridFaktura.SetGridData(jpk.Faktura);
				}
				if (jpk.FakturaWiersz != null)
				{
					this.jpkGridFakturaWiersz.SetGridData(jpk.FakturaWiersz);
				}
			}
			catch
			{
				throw new InvalidOperationException("Nie można odczytac danych z dokumentu JPK");
			}
		}

		/// <summary>
		/// Convenience overload that always filters by the current invoice row and never shows all
		/// lines.
		/// </summary>
		private void RefreshDetails(JpkGrid jpkGrid, JpkGrid jpkGridSzczegoly, string masterKeyName, string detailsKeyName)
		{
			this.RefreshDetails(jpkGrid, jpkGridSzczegoly, masterKeyName, detailsKeyName, false);
		}

		/// <summary>
		/// showAll clears the detail filter. Otherwise detail rows are limited to those whose
		/// detailsKeyName equals the current master row's masterKeyName. With no current row, the
		/// filter is left as it was.
		/// </summary>
		private void RefreshDetails(JpkGrid jpkGrid, JpkGrid jpkGridSzczegoly, string masterKeyName, string detailsKeyName, bool showAll)
		{
			if (showAll)
			{
				jpkGridSzczegoly.SetFilter(null);
				return;
			}
			System.Data.DataRowView currentRowData = jpkGrid.CurrentRowData;
			if (currentRowData != null)
			{
				// For example, a current invoice with P_2A "FV1" gives the filter P_2B = "FV1",
				// which hides the lines of every other invoice.
				KeyValuePair<string, string> filterKeyValue = new KeyValuePair<string, string>(detailsKeyName, (string)currentRowData[masterKeyName]);
				jpkGridSzczegoly.SetFilter(new KeyValuePair<string, string>[] { filterKeyValue });
			}
		}

		private void btnSaveToExcelFaktura_Click(object sender, EventArgs e)
		{
			// Lines are exported only when the invoice export returns a file name, and are added
			// to that same file.
			string fileName = this.jpkGridFaktura.SaveToExcel("JPK_FA - Faktury", false);
			if (!string.IsNullOrEmpty(fileName))
			{
				this.jpkGridFakturaWiersz.SaveToExcel("JPK_FA - Wiersze", true, fileName);
			}
		}

		/// <summary>
		/// Raised by the invoices grid whenever the user moves to another invoice row.
		/// </summary>
		private void jpkGridFaktura_CurrentRowIndexChanged(object sender, EventArgs e)
		{
			// In "all lines" mode, moving between invoices does not refilter.
			if (this.cmbDetailsFaktura.SelectedIndex == 0)
			{
				// Each invoice's P_2A is matched against P_2B in the lines grid.
				this.RefreshDetails(this.jpkGridFaktura, this.jpkGridFakturaWiersz, "P_2A", "P_2B");
			}
		}

		/// <summary>
		/// Index 1 ("show all lines") clears the filter, and index 0 filters by the current
		/// invoice. When ViewDocument sets index 0 before any grid data is loaded, there may be no
		/// current row, so the filter is left as it was.
		/// </summary>
		private void cmbDetailsFaktura_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.RefreshDetails(this.jpkGridFaktura, this.jpkGridFakturaWiersz, "P_2A", "P_2B", this.cmbDetailsFaktura.SelectedIndex == 1);
		}

		/// <summary>
		/// Shows the description of the column the user is on in the invoices grid, in the box
		/// docked under that grid.
		/// </summary>
		private void jpkGridFaktura_CurrentColumnDescriptionChanged(object sender, EventArgs e)
		{
			this.txtFakturaOpisKolumny.Text = this.jpkGridFaktura.CurrentColumnDescription;
		}

		/// <summary>
		/// Same as above for the lines grid and its own description box.
		/// </summary>
		private void jpkGridFakturaWiersz_CurrentColumnDescriptionChanged(object sender, EventArgs e)
		{
			this.txtWierszOpisKolumny.Text = this.jpkGridFakturaWiersz.CurrentColumnDescription;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: the header preview sits in the top row and a tab control fills the
		/// rest. The invoice tab holds a totals panel and a horizontal split with the invoices grid
		/// above the lines grid, each with a read-only description box docked below it. The rates
		/// tab holds five labelled boxes. The combo items are added in the order that the 0/1 index
		/// checks in the handlers rely on.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabFaktura = new System.Windows.Forms.TabPage();
			this.panel2 = new System.Windows.Forms.Panel();
			this.splitPZ = new System.Windows.Forms.SplitContainer();
			this.panel1 = new System.Windows.Forms.Panel();
			this.txtWartoscPozycji = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtLiczbaPozycji = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbDetailsFaktura = new System.Windows.Forms.ComboBox();
			this.txtWartoscFaktur = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.txtLiczbaFaktur = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.btnSaveToExcelFaktury = new System.Windows.Forms.Button();
			this.tabStawki = new System.Windows.Forms.TabPage();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.txtStawka1 = new System.Windows.Forms.TextBox();
			this.txtStawka2 = new System.Windows.Forms.TextBox();
			this.txtStawka3 = new System.Windows.Forms.TextBox();
			this.txtStawka4 = new System.Windows.Forms.TextBox();
			this.txtStawka5 = new System.Windows.Forms.TextBox();
			this.jpkHeaderPreview1 = new Jpk.Presentation.Module.JpkDocumentPreview.JpkHeaderPreview();
			this.jpkGridFaktura = new Jpk.Presentation.Module.JpkDocumentPreview.JpkGrid();
			this.jpkGridFakturaWiersz = new Jpk.Presentation.Module.JpkDocumentPreview.JpkGrid();
			this.txtFakturaOpisKolumny = new System.Windows.Forms.TextBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.txtWierszOpisKolumny = new System.Windows.Forms.TextBox();
			this.tableLayoutPanel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabFaktura.SuspendLayout();
			this.panel2.SuspendLayout();
			this.splitPZ.Panel1.SuspendLayout();
			this.splitPZ.Panel2.SuspendLayout();
			this.splitPZ.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tabStawki.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			base.SuspendLayout();
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tableLayoutPanel1.Controls.Add(this.jpkHeaderPreview1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.tabControl1, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(1000, 700);
			this.tableLayoutPanel1.TabIndex = 2;
			this.tabControl1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.tabControl1.Controls.Add(this.tabFaktura);
			this.tabControl1.Controls.Add(this.tabStawki);
			this.tabControl1.Location = new System.Drawing.Point(3, 235);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(994, 462);
			this.tabControl1.TabIndex = 2;
			this.tabFaktura.Controls.Add(this.panel2);
			this.tabFaktura.Controls.Add(this.panel1);
			this.tabFaktura.Location = new System.Drawing.Point(4, 22);
			this.tabFaktura.Name = "tabFaktura";
			this.tabFaktura.Size = new System.Drawing.Size(986, 436);
			this.tabFaktura.TabIndex = 0;
			this.tabFaktura.Text = "Faktura";
			this.tabFaktura.UseVisualStyleBackColor = true;
			this.panel2.Controls.Add(this.splitPZ);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 63);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(986, 373);
			this.panel2.TabIndex = 2;
			this.splitPZ.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitPZ.Location = new System.Drawing.Point(0, 0);
			this.splitPZ.Name = "splitPZ";
			this.splitPZ.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.splitPZ.Panel1.Controls.Add(this.jpkGridFaktura);
			this.splitPZ.Panel1.Controls.Add(this.panel3);
			this.splitPZ.Panel2.Controls.Add(this.jpkGridFakturaWiersz);
			this.splitPZ.Panel2.Controls.Add(this.panel4);
			this.splitPZ.Size = new System.Drawing.Size(986, 373);
			this.splitPZ.SplitterDistance = 192;
			this.splitPZ.TabIndex = 1;
			this.panel1.Controls.Add(this.txtWartoscPozycji);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.txtLiczbaPozycji);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.cmbDetailsFaktura);
			this.panel1.Controls.Add(this.txtWartoscFaktur);
			this.panel1.Controls.Add(this.label7);
			this.panel1.Controls.Add(this.txtLiczbaFaktur);
			this.panel1.Controls.Add(this.label8);
			this.panel1.Controls.Add(this.btnSaveToExcelFaktury);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(986, 63);
			this.panel1.TabIndex = 1;
			this.txtWartoscPozycji.Location = new System.Drawing.Point(288, 33);
			this.txtWartoscPozycji.Name = "txtWartoscPozycji";
			this.txtWartoscPozycji.ReadOnly = true;
			this.txtWartoscPozycji.Size = new System.Drawing.Size(180, 20);
			this.txtWartoscPozycji.TabIndex = 20;
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(197, 36);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(85, 13);
			this.label4.TabIndex = 19;
			this.label4.Text = "Wartość pozycji:";
			this.txtLiczbaPozycji.Location = new System.Drawing.Point(85, 33);
			this.txtLiczbaPozycji.Name = "txtLiczbaPozycji";
			this.txtLiczbaPozycji.ReadOnly = true;
			this.txtLiczbaPozycji.Size = new System.Drawing.Size(100, 20);
			this.txtLiczbaPozycji.TabIndex = 18;
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(3, 35);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(76, 13);
			this.label3.TabIndex = 17;
			this.label3.Text = "Liczba pozycji:";
			this.cmbDetailsFaktura.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDetailsFaktura.FormattingEnabled = true;
			this.cmbDetailsFaktura.Items.AddRange(new object[]
			{
				"Pokaż pozycje dla wybranej faktury",
				"Pokaż wszystkie pozycje"
			});
			this.cmbDetailsFaktura.Location = new System.Drawing.Point(489, 6);
			this.cmbDetailsFaktura.Name = "cmbDetailsFaktura";
			this.cmbDetailsFaktura.Size = new System.Drawing.Size(233, 21);
			this.cmbDetailsFaktura.TabIndex = 16;
			this.cmbDetailsFaktura.SelectedIndexChanged += new System.EventHandler(this.cmbDetailsFaktura_SelectedIndexChanged);
			this.txtWartoscFaktur.Location = new System.Drawing.Point(288, 6);
			this.txtWartoscFaktur.Name = "txtWartoscFaktur";
			this.txtWartoscFaktur.ReadOnly = true;
			this.txtWartoscFaktur.Size = new System.Drawing.Size(180, 20);
			this.txtWartoscFaktur.TabIndex = 15;
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(197, 10);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(80, 13);
			this.label7.TabIndex = 14;
			this.label7.Text = "Wartość faktur:";
			this.txtLiczbaFaktur.Location = new System.Drawing.Point(85, 7);
			this.txtLiczbaFaktur.Name = "txtLiczbaFaktur";
			this.txtLiczbaFaktur.ReadOnly = true;
			this.txtLiczbaFaktur.Size = new System.Drawing.Size(100, 20);
			this.txtLiczbaFaktur.TabIndex = 13;
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(3, 10);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(71, 13);
			this.label8.TabIndex = 12;
			this.label8.Text = "Liczba faktur:";
			this.btnSaveToExcelFaktury.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnSaveToExcelFaktury.Image = Jpk.Presentation.Module.Properties.Resources.excel;
			this.btnSaveToExcelFaktury.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSaveToExcelFaktury.Location = new System.Drawing.Point(868, 3);
			this.btnSaveToExcelFaktury.Name = "btnSaveToExcelFaktury";
			this.btnSaveToExcelFaktury.Size = new System.Drawing.Size(114, 26);
			this.btnSaveToExcelFaktury.TabIndex = 7;
			this.btnSaveToExcelFaktury.Text = "Zapisz do Excela";
			this.btnSaveToExcelFaktury.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnSaveToExcelFaktury.UseVisualStyleBackColor = true;
			this.btnSaveToExcelFaktury.Click += new System.EventHandler(this.btnSaveToExcelFaktura_Click);
			this.tabStawki.Controls.Add(this.txtStawka5);
			this.tabStawki.Controls.Add(this.txtStawka4);
			this.tabStawki.Controls.Add(this.txtStawka3);
			this.tabStawki.Controls.Add(this.txtStawka2);
			this.tabStawki.Controls.Add(this.txtStawka1);
			this.tabStawki.Controls.Add(this.label9);
			this.tabStawki.Controls.Add(this.label6);
			this.tabStawki.Controls.Add(this.label5);
			this.tabStawki.Controls.Add(this.label2);
			this.tabStawki.Controls.Add(this.label1);
			this.tabStawki.Location = new System.Drawing.Point(4, 22);
			this.tabStawki.Name = "tabStawki";
			this.tabStawki.Size = new System.Drawing.Size(986, 436);
			this.tabStawki.TabIndex = 1;
			this.tabStawki.Text = "Stawki podatku";
			this.tabStawki.UseVisualStyleBackColor = true;
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(21, 18);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Stawka 1:";
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(21, 44);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(55, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Stawka 2:";
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(21, 70);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(55, 13);
			this.label5.TabIndex = 2;
			this.label5.Text = "Stawka 3:";
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(21, 96);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(55, 13);
			this.label6.TabIndex = 3;
			this.label6.Text = "Stawka 4:";
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(21, 122);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(55, 13);
			this.label9.TabIndex = 4;
			this.label9.Text = "Stawka 5:";
			this.txtStawka1.Location = new System.Drawing.Point(118, 15);
			this.txtStawka1.Name = "txtStawka1";
			this.txtStawka1.Size = new System.Drawing.Size(208, 20);
			this.txtStawka1.TabIndex = 5;
			this.txtStawka2.Location = new System.Drawing.Point(118, 41);
			this.txtStawka2.Name = "txtStawka2";
			this.txtStawka2.Size = new System.Drawing.Size(208, 20);
			this.txtStawka2.TabIndex = 6;
			this.txtStawka3.Location = new System.Drawing.Point(118, 67);
			this.txtStawka3.Name = "txtStawka3";
			this.txtStawka3.Size = new System.Drawing.Size(208, 20);
			this.txtStawka3.TabIndex = 7;
			this.txtStawka4.Location = new System.Drawing.Point(118, 93);
			this.txtStawka4.Name = "txtStawka4";
			this.txtStawka4.Size = new System.Drawing.Size(208, 20);
			this.txtStawka4.TabIndex = 8;
			this.txtStawka5.Location = new System.Drawing.Point(118, 119);
			this.txtStawka5.Name = "txtStawka5";
			this.txtStawka5.Size = new System.Drawing.Size(208, 20);
			this.txtStawka5.TabIndex = 9;
			this.jpkHeaderPreview1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.jpkHeaderPreview1.Location = new System.Drawing.Point(3, 3);
			this.jpkHeaderPreview1.Name = "jpkHeaderPreview1";
			this.jpkHeaderPreview1.Size = new System.Drawing.Size(994, 226);
			this.jpkHeaderPreview1.TabIndex = 1;
			this.jpkGridFaktura.Dock = System.Windows.Forms.DockStyle.Fill;
			this.jpkGridFaktura.ExtendLastCol = false;
			this.jpkGridFaktura.Location = new System.Drawing.Point(0, 0);
			this.jpkGridFaktura.Name = "jpkGridFaktura";
			this.jpkGridFaktura.Size = new System.Drawing.Size(986, 166);
			this.jpkGridFaktura.TabIndex = 0;
			this.jpkGridFaktura.CurrentColumnDescriptionChanged += new System.EventHandler(this.jpkGridFaktura_CurrentColumnDescriptionChanged);
			this.jpkGridFaktura.CurrentRowIndexChanged += new System.EventHandler(this.jpkGridFaktura_CurrentRowIndexChanged);
			this.jpkGridFakturaWiersz.Dock = System.Windows.Forms.DockStyle.Fill;
			this.jpkGridFakturaWiersz.ExtendLastCol = false;
			this.jpkGridFakturaWiersz.Location = new System.Drawing.Point(0, 0);
			this.jpkGridFakturaWiersz.Name = "jpkGridFakturaWiersz";
			this.jpkGridFakturaWiersz.Size = new System.Drawing.Size(986, 151);
			this.jpkGridFakturaWiersz.TabIndex = 1;
			this.jpkGridFakturaWiersz.CurrentColumnDescriptionChanged += new System.EventHandler(this.jpkGridFakturaWiersz_CurrentColumnDescriptionChanged);
			this.txtFakturaOpisKolumny.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.txtFakturaOpisKolumny.Location = new System.Drawing.Point(3, 3);
			this.txtFakturaOpisKolumny.Name = "txtFakturaOpisKolumny";
			this.txtFakturaOpisKolumny.ReadOnly = true;
			this.txtFakturaOpisKolumny.Size = new System.Drawing.Size(977, 20);
			this.txtFakturaOpisKolumny.TabIndex = 6;
			this.panel3.Controls.Add(this.txtFakturaOpisKolumny);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(0, 166);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(986, 26);
			this.panel3.TabIndex = 7;
			this.panel4.Controls.Add(this.txtWierszOpisKolumny);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel4.Location = new System.Drawing.Point(0, 151);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(986, 26);
			this.panel4.TabIndex = 8;
			this.txtWierszOpisKolumny.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.txtWierszOpisKolumny.Location = new System.Drawing.Point(3, 3);
			this.txtWierszOpisKolumny.Name = "txtWierszOpisKolumny";
			this.txtWierszOpisKolumny.ReadOnly = true;
			this.txtWierszOpisKolumny.Size = new System.Drawing.Size(977, 20);
			this.txtWierszOpisKolumny.TabIndex = 6;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.tableLayoutPanel1);
			base.Name = "JpkFaPreview";
			base.Size = new System.Drawing.Size(1000, 700);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabFaktura.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.splitPZ.Panel1.ResumeLayout(false);
			this.splitPZ.Panel2.ResumeLayout(false);
			this.splitPZ.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tabStawki.ResumeLayout(false);
			this.tabStawki.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			base.ResumeLayout(false);
		}

		private JpkHeaderPreview jpkHeaderPreview1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabFaktura;
		private System.Windows.Forms.TabPage tabStawki;
		/// <summary>
		/// Master grid. Its current row drives the filter on jpkGridFakturaWiersz.
		/// </summary>
		private JpkGrid jpkGridFaktura;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnSaveToExcelFaktury;
		private System.Windows.Forms.TextBox txtWartoscFaktur;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox txtLiczbaFaktur;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.SplitContainer splitPZ;
		/// <summary>
		/// Detail grid, filtered by RefreshDetails on its P_2B column.
		/// </summary>
		private JpkGrid jpkGridFakturaWiersz;
		private System.Windows.Forms.ComboBox cmbDetailsFaktura;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtLiczbaPozycji;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtWartoscPozycji;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtStawka5;
		private System.Windows.Forms.TextBox txtStawka4;
		private System.Windows.Forms.TextBox txtStawka3;
		private System.Windows.Forms.TextBox txtStawka2;
		private System.Windows.Forms.TextBox txtStawka1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.TextBox txtFakturaOpisKolumny;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.TextBox txtWierszOpisKolumny;
		/// <summary>
		/// Set by ViewDocument from the form, and passed to both grids under the names "Faktura"
		/// and "FakturaWiersz".
		/// </summary>
		private System.Xml.XmlDocument xmlSchemaDocument = null;
		private IContainer components = null;
	}
}
