/*
 * Shows a JPK_MAG (1) file read-only: a header, the warehouse name and four tabs (PZ, WZ, RW, MM),
 * each with a master grid of document values above a detail grid of lines. ViewDocument checks the
 * form type, parses the XML and fills the header, the control counts and sums, the column titles
 * from the XSD schema when there is one, and the grid data. On each tab the combo box picks
 * between filtering the detail grid to the selected master row and showing every detail row. The
 * master grid's row change re-applies that filter only in the first mode. The Excel button saves
 * the master grid first and hands the chosen file name to the detail grid's save.
 */
using Jpk.Forms;
using Jpk.Forms.JPK_MAG_1;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Jpk.Presentation.Module.JpkDocumentPreview.JPK_MAG_1
{
    public partial class JpkMagPreview : UserControl
    {
        /// <summary>
        /// Set at the start of ViewDocument, before the form type is checked.
        /// </summary>
        private eDeklaracje.Entities.JpkDocument document;
        /// <summary>
        /// Comes from the form; while null, the grids keep the column titles they had before.
        /// </summary>
        private System.Xml.XmlDocument xmlSchemaDocument = null;

        public JpkMagPreview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tab captions are added to with += rather than replaced, so each call adds another " (n)"
        /// suffix; one call per instance gives captions like "PZ (3)".
        /// </summary>
        public void ViewDocument(eDeklaracje.Entities.JpkDocument jpkDocument)
        {
            document = jpkDocument;

            IJpkForm jpkForm = JpkFormCreator.CreateJpkForm(jpkDocument.JpkFile, jpkDocument.CustomName);
            // This check is outside the try below, so the exception keeps the real form code in
            // its message instead of being turned into the generic one.
            if (jpkForm.FormSystemCode != "JPK_MAG (1)")
            {
                throw new InvalidOperationException("Zły typ dokumentu: " + jpkForm.FormSystemCode);
            }

            xmlSchemaDocument = jpkForm.GetXmlSchemaDocument();

            // odczytanie danych z pliku xml
            try
            {
                // Any exception from here to the end of the try, whether in parsing or in filling
                // controls, is replaced by one generic InvalidOperationException, and the original
                // error is not kept.
                XmlCreator<Forms.JPK_MAG_1.JPK> xmlCreator = new XmlCreator<Forms.JPK_MAG_1.JPK>(false);
                JPK jpk = xmlCreator.Create(jpkDocument.JpkFile);

                jpkHeaderPreview1.ReadCommonData(jpkForm);

                if (jpk.Naglowek != null)
                {
                    jpkHeaderPreview1.CelZlozenia = jpk.Naglowek.CelZlozenia.ToString();
                    jpkHeaderPreview1.DomyslnyKodWaluty = jpk.Naglowek.DomyslnyKodWaluty.ToString();
                    // Office code enum values print as "Item" plus the code, e.g. "Item1234"
                    // becomes "1234", which is looked up in the revenue office dictionary; a hit
                    // shows "1234 " plus the office name, a miss shows just "1234". A value
                    // without the prefix is shown as printed.
                    if (jpk.Naglowek.KodUrzedu.ToString().StartsWith("Item"))
                    {
                        string kodUrzedu = jpk.Naglowek.KodUrzedu.ToString().Substring("Item".Length);
                        eDeklaracje.Entities.InlandRevenue urzad;
                        if (eDeklaracje.Entities.InlandRevenuesDictionaryEx.Dictionary.TryGetValue(kodUrzedu, out urzad))
                        {
                            jpkHeaderPreview1.UrzadSkarbowy = kodUrzedu + " " + urzad.Name;
                        }
                        else
                        {
                            jpkHeaderPreview1.UrzadSkarbowy = kodUrzedu;
                        }
                    }
                    else
                    {
                        jpkHeaderPreview1.UrzadSkarbowy = jpk.Naglowek.KodUrzedu.ToString();
                    }
                }
                if (jpk.Podmiot1 != null && jpk.Podmiot1.IdentyfikatorPodmiotu != null)
                {
                    jpkHeaderPreview1.NazwaPodmiotu = jpk.Podmiot1.IdentyfikatorPodmiotu.PelnaNazwa;
                    jpkHeaderPreview1.NIP = jpk.Podmiot1.IdentyfikatorPodmiotu.NIP;
                    jpkHeaderPreview1.REGON = jpk.Podmiot1.IdentyfikatorPodmiotu.REGON;
                }
                if (jpk.Podmiot1 != null && jpk.Podmiot1.AdresPodmiotu != null)
                {
                    TAdresPolski adres = jpk.Podmiot1.AdresPodmiotu;

                    // Gives "postcode town;street house", with " / flat" added only when NrLokalu
                    // is not null.
                    jpkHeaderPreview1.Adres = adres.KodPocztowy + " " + adres.Miejscowosc + ";" +
                        adres.Ulica + " " + adres.NrDomu +
                        (adres.NrLokalu != null ? " / " + adres.NrLokalu : "");
                }

                txtMagazyn.Text = jpk.Magazyn;

                // LiczbaPZ is a string and is shown unchanged; if the PZ section or its control
                // block is missing, both boxes are blank and the tab gets " (0)". The same pattern
                // repeats for WZ, RW and MM.
                if (jpk.PZ != null && jpk.PZ.PZCtrl != null)
                {
                    txtLiczbaPZ.Text = jpk.PZ.PZCtrl.LiczbaPZ;
                    // The format keeps at least two decimals and up to many more, with group
                    // separators from the current culture, e.g. 1234.5 gives "1,234.50" and 0.125
                    // gives "0.125" under an English culture.
                    txtSumaPZ.Text = jpk.PZ.PZCtrl.SumaPZ.ToString("#,0.00#################################");
                    this.tabPZ.Text += " (" + jpk.PZ.PZCtrl.LiczbaPZ + ")";
                }
                else
                {
                    txtLiczbaPZ.Text = "";
                    txtSumaPZ.Text = "";
                    this.tabPZ.Text += " (0)";
                }
                if (jpk.WZ != null && jpk.WZ.WZCtrl != null)
                {
                    txtLiczbaWZ.Text = jpk.WZ.WZCtrl.LiczbaWZ;
                    txtSumaWZ.Text = jpk.WZ.WZCtrl.SumaWZ.ToString("#,0.00#################################");
                    this.tabWZ.Text += " (" + jpk.WZ.WZCtrl.LiczbaWZ + ")";
                }
                else
                {
                    txtLiczbaWZ.Text = "";
                    txtSumaWZ.Text = "";
                    this.tabWZ.Text += " (0)";
                }
                if (jpk.RW != null && jpk.RW.RWCtrl != null)
                {
                    txtLiczbaRW.Text = jpk.RW.RWCtrl.LiczbaRW;
                    txtSumaRW.Text = jpk.RW.RWCtrl.SumaRW.ToString("#,0.00#################################");
                    this.tabRW.Text += " (" + jpk.RW.RWCtrl.LiczbaRW + ")";
                }
                else
                {
                    txtLiczbaRW.Text = "";
                    txtSumaRW.Text = "";
                    this.tabRW.Text += " (0)";
                }
                if (jpk.MM != null && jpk.MM.MMCtrl != null)
                {
                    txtLiczbaMM.Text = jpk.MM.MMCtrl.LiczbaMM;
                    txtSumaMM.Text = jpk.MM.MMCtrl.SumaMM.ToString("#,0.00#################################");
                    this.tabMM.Text += " (" + jpk.MM.MMCtrl.LiczbaMM + ")";
                }
                else
                {
                    txtLiczbaMM.Text = "";
                    txtSumaMM.Text = "";
                    this.tabMM.Text += " (0)";
                }

                // Domyślnie nie pokazujemy wszystkich szczegółów
                cmbDetailsPZ.SelectedIndex = 0;
                // The first time, each assignment moves the index from -1 to 0 and raises
                // SelectedIndexChanged, so RefreshDetails runs here, before any grid data is set
                // below.
                cmbDetailsWZ.SelectedIndex = 0;
                cmbDetailsRW.SelectedIndex = 0;
                cmbDetailsMM.SelectedIndex = 0;
                
                // Jeżeli mamy schemat xsd to ustawiamy tytuły kolumn w tabeli danych
                // tak, żeby pasowały do nazw z xsd (zależnych od wersji JPK)
                if (xmlSchemaDocument != null)
                {
                    // Master grids use the "…Wartosc" schema element and detail grids the
                    // "…Wiersz" element of the same section.
                    jpkGridPZ.SetXmlSchema(xmlSchemaDocument, "PZWartosc");
                    jpkGridPZSzczegoly.SetXmlSchema(xmlSchemaDocument, "PZWiersz");
                    jpkGridWZ.SetXmlSchema(xmlSchemaDocument, "WZWartosc");
                    jpkGridWZSzczegoly.SetXmlSchema(xmlSchemaDocument, "WZWiersz");
                    jpkGridRW.SetXmlSchema(xmlSchemaDocument, "RWWartosc");
                    jpkGridRWSzczegoly.SetXmlSchema(xmlSchemaDocument, "RWWiersz");
                    jpkGridMM.SetXmlSchema(xmlSchemaDocument, "MMWartosc");
                    jpkGridMMSzczegoly.SetXmlSchema(xmlSchemaDocument, "MMWiersz");
                }

                // A missing section leaves both its grids without data. The data is still loaded
                // when the section exists but its control block is missing.
                if (jpk.PZ != null)
                {
                    jpkGridPZ.SetGridData(jpk.PZ.PZWartosc);
                    jpkGridPZSzczegoly.SetGridData(jpk.PZ.PZWiersz);
                }
                if (jpk.WZ != null)
                {
                    jpkGridWZ.SetGridData(jpk.WZ.WZWartosc);
                    jpkGridWZSzczegoly.SetGridData(jpk.WZ.WZWiersz);
                }
                if (jpk.RW != null)
                {
                    jpkGridRW.SetGridData(jpk.RW.RWWartosc);
                    jpkGridRWSzczegoly.SetGridData(jpk.RW.RWWiersz);
                }
                if (jpk.MM != null)
                {
                    jpkGridMM.SetGridData(jpk.MM.MMWartosc);
                    jpkGridMMSzczegoly.SetGridData(jpk.MM.MMWiersz);
                }
            }
            catch
            {
                // Thrown in place of any failure in the try, including a null or malformed file.
                throw new InvalidOperationException("Nie można odczytac danych z dokumentu JPK");
            }
        }

        /// <summary>
        /// Same as the full overload with showAll false: the details are filtered to the current
        /// master row.
        /// </summary>
        private void RefreshDetails(JpkGrid jpkGrid, JpkGrid jpkGridSzczegoly, string masterKeyName, string detailsKeyName)
        {
            RefreshDetails(jpkGrid, jpkGridSzczegoly, masterKeyName, detailsKeyName, false);
        }

        /// <summary>
        /// With showAll, SetFilter(null) removes the filter. Otherwise the detail grid keeps only
        /// rows whose detailsKeyName column equals the current master row's masterKeyName value,
        /// e.g. NumerPZ "A/1" keeps the rows with Numer2PZ "A/1".
        /// </summary>
        private void RefreshDetails(JpkGrid jpkGrid, JpkGrid jpkGridSzczegoly, string masterKeyName, string detailsKeyName, bool showAll)
        {
            if (showAll)
            {
                // filtr nie jest ustawiony, czyli pokazujemy wszystko
                jpkGridSzczegoly.SetFilter(null);
            }
            else
            {
                // Pobieramy currect row
                System.Data.DataRowView currentRowData = jpkGrid.CurrentRowData;

                // With no current master row the filter is not touched, so the detail grid keeps
                // whatever it showed before.
                if (currentRowData != null)
                {
                    // The cast needs the master key cell to hold a string; a DBNull or other type
                    // throws InvalidCastException.
                    KeyValuePair<string, string> filter = new KeyValuePair<string, string>(detailsKeyName, (string)currentRowData[masterKeyName]);
                    jpkGridSzczegoly.SetFilter(new KeyValuePair<string, string>[] { filter });
                }
            }
        }

        #region Zapisywanie do Excela

        /// <summary>
        /// A null or empty name from the master save stops the export, so the detail grid is saved
        /// only after the master save returns a file name. The same pattern is used for WZ, RW and
        /// MM.
        /// </summary>
        private void btnSaveToExcelPZ_Click(object sender, EventArgs e)
        {
            string fileName = jpkGridPZ.SaveToExcel("JPK_MAG - PZWartosc", false);
            if (!string.IsNullOrEmpty(fileName))
            {
                // Receives the file name chosen for the master grid, with true as the second
                // argument, so both grids go to one file.
                jpkGridPZSzczegoly.SaveToExcel("JPK_MAG - PZWiersz", true, fileName);
            }
        }

        private void btnSaveToExcelWZ_Click(object sender, EventArgs e)
        {
            string fileName = jpkGridWZ.SaveToExcel("JPK_MAG - WZWartosc", false);
            if (!string.IsNullOrEmpty(fileName))
            {
                jpkGridWZSzczegoly.SaveToExcel("JPK_MAG - WZWiersz", true, fileName);
            }
        }

        private void btnSaveToExcelRW_Click(object sender, EventArgs e)
        {
            string fileName = jpkGridRW.SaveToExcel("JPK_MAG - RWWartosc", false);
            if (!string.IsNullOrEmpty(fileName))
            {
                jpkGridRWSzczegoly.SaveToExcel("JPK_MAG - RWWiersz", true, fileName);
            }
        }

        private void btnSaveToExcelMM_Click(object sender, EventArgs e)
        {
            string fileName = jpkGridMM.SaveToExcel("JPK_MAG - MMWartosc", false);
            if (!string.IsNullOrEmpty(fileName))
            {
                jpkGridMMSzczegoly.SaveToExcel("JPK_MAG - MMWiersz", true, fileName);
            }
        }

        #endregion Zapisywanie do Excela

        /// <summary>
        /// Only in mode 0 (selected row) does moving through the master grid re-filter the details.
        /// In "show all" mode the event is ignored, so the detail grid stays unfiltered.
        /// </summary>
        private void jpkGridPZ_CurrentRowIndexChanged(object sender, EventArgs e)
        {
            if (cmbDetailsPZ.SelectedIndex == 0)
            {
                RefreshDetails(jpkGridPZ, jpkGridPZSzczegoly, "NumerPZ", "Numer2PZ");
            }
        }

        private void jpkGridWZ_CurrentRowIndexChanged(object sender, EventArgs e)
        {
            if (cmbDetailsWZ.SelectedIndex == 0)
            {
                RefreshDetails(jpkGridWZ, jpkGridWZSzczegoly, "NumerWZ", "Numer2WZ");
            }
        }

        private void jpkGridRW_CurrentRowIndexChanged(object sender, EventArgs e)
        {
            if (cmbDetailsRW.SelectedIndex == 0)
            {
                RefreshDetails(jpkGridRW, jpkGridRWSzczegoly, "NumerRW", "Numer2RW");
            }
        }

        private void jpkGridMM_CurrentRowIndexChanged(object sender, EventArgs e)
        {
            if (cmbDetailsMM.SelectedIndex == 0)
            {
                RefreshDetails(jpkGridMM, jpkGridMMSzczegoly, "NumerMM", "Numer2MM");
            }
        }

        /// <summary>
        /// Index 1 clears the detail filter. Index 0 filters the details at once to the current
        /// master row, so switching back does not wait for the next row change.
        /// </summary>
        private void cmbDetailsPZ_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDetails(jpkGridPZ, jpkGridPZSzczegoly, "NumerPZ", "Numer2PZ", cmbDetailsPZ.SelectedIndex == 1);
        }

        private void cmbDetailsWZ_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDetails(jpkGridWZ, jpkGridWZSzczegoly, "NumerWZ", "Numer2WZ", cmbDetailsWZ.SelectedIndex == 1);
        }

        private void cmbDetailsRW_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDetails(jpkGridRW, jpkGridRWSzczegoly, "NumerRW", "Numer2RW", cmbDetailsRW.SelectedIndex == 1);
        }

        private void cmbDetailsMM_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDetails(jpkGridMM, jpkGridMMSzczegoly, "NumerMM", "Numer2MM", cmbDetailsMM.SelectedIndex == 1);
        }
    }
}
