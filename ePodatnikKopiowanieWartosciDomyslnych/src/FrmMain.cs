/*
 * Lets the user copy stored default field values from one declaration form type to another, for
 * one taxpayer or for all of them. On load the form finds the external program's executable,
 * either from the Windows registry or from two fixed install paths (or later from a file dialog),
 * and ZapiszSciezkeEPodatnik passes it to WypelnijDanePolaczenia. That method configures data
 * access, fills the taxpayer list and the Deklaracje table, and reveals the data panel. "Pobierz
 * pola" runs PokazPolaDoKopii, which fills the source and target field tables, proposes a
 * source-to-target mapping in Wartosci and caches the chosen form types in typZrodlo and typCel.
 * "Kopiuj wartości" copies only while those cached types still match both combo boxes, so fields
 * must be fetched again after either selection changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using eDeklaracje.Presentation.Controls;
using eDeklaracje.Presentation;
using System.IO;
using Microsoft.Win32;
using eDeklaracje.Configurator;
using eDeklaracje.Entities;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.TaxDeclarationFormContracts;

namespace ePodatnikKopiowanieWartosciDomyslnych
{
    /// <summary>
    /// Implementacja okna głównego programu do obsługi kopiowania 
    /// wartości domyślnych pomiędzy deklaracjami.
    /// </summary>
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Obiekt informujący o położeniu pliku wykonywalnego programu ePodatnik
        /// </summary>
        private FileInfo plikEPodatnik = null;

        /// <summary>
        /// Lista dostępnych deklaracji
        /// </summary>
        private TaxDeclarationSummary[] deklaracje = null;

        /// <summary>
        /// Deklaracja źródłowa
        /// </summary>
        private ITaxDeclarationFormType typZrodlo = null;

        /// <summary>
        /// Deklaracja docelowa
        /// </summary>
        private ITaxDeclarationFormType typCel = null;

        /// <summary>
        /// Tworzy obiekt okna głównego
        /// </summary>
        public FrmMain()
        {
            // Builds the controls and binds them to the dSWartosci tables; pnlDane and
            // pnlDeklaracje start hidden and are shown only once data has been loaded.
            InitializeComponent();
        }

        /// <summary>
        /// Analizuje ścieżki instalacji programu ePodatnik i lokuje jego plik wykonywalny.
        /// Wypełnia dane dotyczące połączenia z bazą danych.
        /// </summary>
        private void WykryjPorgramEPodatnik()
        {
            // Stays null unless a registry key yields an InstallPath string; it then holds the
            // full path to the executable.
            String sciezkaInstalacyjna = null;
            // The outer catch swallows any failure while reading the value, so detection still
            // falls through to the fixed paths below.
            try
            {
                // Przeszukaj klucze rejestru w poszukiwaniu informacji o ścieżce instalacyjnej programu ePodatnik
                const string RegKey1 = @"Software\INFRA\ePodatnik";
                // Wow6432Node is where 64-bit Windows keeps the registry entries of 32-bit
                // programs.
                const string RegKey2 = @"Software\Wow6432Node\INFRA\ePodatnik";

                RegistryKey key = null;

                try
                {
                    key = Registry.LocalMachine.OpenSubKey(RegKey1);
                }
                catch
                {
                    // Ignoruj wyjątek
                }

                // The second key is tried only when the first could not be opened.
                if (key == null)
                {
                    try
                    {
                        key = Registry.LocalMachine.OpenSubKey(RegKey2);
                    }
                    catch
                    {
                        // Ignoruj wyjątek
                    }
                }

                if (key != null)
                {
                    // The "as" cast gives null when the value is missing or is not a string, so
                    // both cases count as no registry path.
                    sciezkaInstalacyjna = key.GetValue("InstallPath") as string;

                    if (sciezkaInstalacyjna != null)
                    {
                        sciezkaInstalacyjna = Path.Combine(sciezkaInstalacyjna, "ePodatnik.exe");
                    }
                }
            }
            catch { }

            // Jeżeli plik instalacyjny nie został znaleziony w rejestrze, uzyj domyśłnej
            // ścieżki instalacyjnej.
            String sciezkaInstalacji86 = @"C:\program files (x86)\infra\ePodatnik\ePodatnik.exe";
            // The first existing file wins: the registry path, then the x86 default, then the
            // plain default. If none exists, nothing is saved, the status label keeps its designer
            // text and the data panel stays hidden until the user picks the file with the button.
            String sciezkaInstalacji = @"C:\program files\infra\ePodatnik\ePodatnik.exe";

            if (sciezkaInstalacyjna != null && File.Exists(sciezkaInstalacyjna))
            {
                ZapiszSciezkeEPodatnik(sciezkaInstalacyjna);
            }
            else if (File.Exists(sciezkaInstalacji86))
            {
                ZapiszSciezkeEPodatnik(sciezkaInstalacji86);

            }
            else if (File.Exists(sciezkaInstalacji))
            {
                ZapiszSciezkeEPodatnik(sciezkaInstalacji);
            }
        }

        /// <summary>
        /// Zapisuje scieżkę programu ePodatnik i aktualizuje zawartość okna głównego.
        /// </summary>
        /// <param name="sciezka">Ścieżka instalacji programu ePodatnik.</param>
        private void ZapiszSciezkeEPodatnik(String sciezka)
        {
            // Stored in a field because WypelnijDanePolaczenia reads both the executable and its
            // directory from it.
            plikEPodatnik = new FileInfo(sciezka);

            if (plikEPodatnik != null) 
            {
                lblStatusProgramu.Text = "Wykryto program ePodatnik w katalogu: " + plikEPodatnik.DirectoryName;
            }
            else
            {
                lblStatusProgramu.Text = "Proszę wypełnić dane połączenia z bazą danych, lub wskazać lokalizacje programu ePodatnik";
            }

            // Wypełnij dane połączenia
            WypelnijDanePolaczenia();
        }

        /// <summary>
        /// Wypełnia listę podmiotów i deklaracji.
        /// </summary>
        private void WypelnijDanePolaczenia()
        {
            // Configure runs before GetCurrentConfiguration, so the configuration read next
            // belongs to the chosen executable. The repositories below are created only after this
            // call.
            Configurator.Configure(plikEPodatnik.FullName, plikEPodatnik.FullName, false);
            Configuration cfg = Configurator.GetCurrentConfiguration();

            // An embedded SqlCE database shows a fixed label instead of a connection string.
            if (cfg.DatabaseConnectionType == DatabaseConnectionType.SqlCE)
            {
                txtConnectionString.Text = "Wbudowana baza danych";
            }
            else
            {
                txtConnectionString.Text = cfg.ConnectionString;
            }

            // Uaktualnij właściwości połączenia do repozytoriów danych

            TaxPayerRepository repoTaxPayer = new TaxPayerRepository();
            List<TaxPayer> listaPodmiotow = repoTaxPayer.GetAll();

            // Taxpayer rows with Id -1 act as "all taxpayers" in KopiujWartosci. With 3 taxpayers
            // the list has 4 entries and this row is first. With exactly 1 taxpayer no such row is
            // added. With none, it is the only entry.
            if (listaPodmiotow.Count != 1) // Jeżeli podmiotów nie jest dokładnie jeden, dodajemy wszystkie podmioty na samej górze listy
            {
                listaPodmiotow.Insert(0, new TaxPayer() { Id = -1, Name = "(wszystkie podmioty)" });
            }
            bdsPodmioty.DataSource = listaPodmiotow;

            // Poniżej pobieranie deklaracji dostępnych w programie
            try
            {
                // Overwrites this program's copies of every *.Form.dll from the executable's
                // directory before the form type catalog is queried below. A failed copy shows a
                // message, and loading continues.
                FileInfo plikProgramu = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);

                DirectoryInfo katalogProgramu = plikProgramu.Directory;
                DirectoryInfo katalogEPodatnik = plikEPodatnik.Directory;

                var pliki = katalogEPodatnik.GetFiles("*.Form.dll");
                foreach (var plik in pliki)
                {
                    plik.CopyTo(Path.Combine(katalogProgramu.FullName, plik.Name), true);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Nie udało się przekopiować pliku dll formularzy" + Environment.NewLine + ex.Message, "Błąd");
            }

            var deklaracje = ApplicationController.TaxDeclarationFormTypeCatalog.GetAllFormTypes().ToArray();

            // Maps each form type to its version count. Distinct is needed because ToDictionary
            // throws on a duplicate key, which would happen if the catalog returned one type more
            // than once.
            var deklaracjeLista = deklaracje.Select(typ => typ.Type).Distinct().ToDictionary(typ => typ, typ => ApplicationController.TaxDeclarationFormTypeCatalog.GetFormTypeVersionCount(typ));

            List<ITaxDeclarationFormType> deklaracjeWyboru = new List<ITaxDeclarationFormType>();

            foreach (var typDek in deklaracje)
            {
                var wersjaDek = deklaracjeLista[typDek.Type];
                // For a type with several versions, every version from GetFormTypeVersions is
                // offered. Otherwise the catalog entry itself is added.
                if (wersjaDek > 1)
                {
                    var wersje = ApplicationController.TaxDeclarationFormTypeCatalog.GetFormTypeVersions(typDek.Type);
                    deklaracjeWyboru.AddRange(wersje);
                }
                else
                {
                    deklaracjeWyboru.Add(typDek);
                }
            }

            // Sorted by type, then by version, so the versions of one type appear next to each
            // other in both combo boxes.
            var deklaracjeUporzadkowane = deklaracjeWyboru.OrderBy(d => d.Type).ThenBy(d => d.Version);

            // Dodaj pustą deklarację
            dSWartosci.Deklaracje.Clear();
            // The table is cleared first so that choosing a different executable does not
            // duplicate rows. The placeholder row has version 0 and is first, so both combo boxes
            // start on it.
            dSWartosci.Deklaracje.AddDeklaracjeRow("(proszę wybrać deklaracje)", 0, "(proszę wybrać deklaracje)");

            foreach (var typDek in deklaracjeUporzadkowane)
            {
                var wersjaDek = deklaracjeLista[typDek.Type];
                string opis;
                // The description is the bare type for a single-version form. With more versions
                // it becomes, for example, "X - wersja 2 - " followed by that version's
                // VersionDescription.
                if (wersjaDek == 1)
                {
                    opis = typDek.Type;
                }
                else
                {
                    opis = typDek.Type + " - wersja " + typDek.Version.ToString() + " - " + typDek.VersionDescription;
                }
                dSWartosci.Deklaracje.AddDeklaracjeRow(typDek.Type, typDek.Version, opis);
            }

            pnlDane.Visible = true;
        }

        /// <summary>
        /// Weryfikuje typy i wersje deklaracji na listach rozwijalnych.
        /// </summary>
        /// <returns>Prawda, jeżeli można kontynuować. Fałsz w przeciwnym przypadku.</returns>
        private bool WeryfikujTypyDeklaracji()
        {
            // Each combo box has its own binding source over the shared Deklaracje table, so
            // source and target keep separate current rows. Typ and Wersja from those rows select
            // the catalog entry.
            var zrodlo = (bdsDeklaracjeZrodlo.Current as DataRowView).Row as DSWartosci.DeklaracjeRow;
            ITaxDeclarationFormType typZrodloWybrany = ApplicationController.TaxDeclarationFormTypeCatalog.GetFormType(zrodlo.Typ, zrodlo.Wersja);

            if (typZrodloWybrany == null)
            {
                MessageBox.Show("Nie odnaleziono deklaracji o podanym typie ŹRÓDŁOWYM: " + cmbZrodloTyp.Text);
                return false;
            }

            var docelowa = (bdsDeklaracjeCel.Current as DataRowView).Row as DSWartosci.DeklaracjeRow;
            ITaxDeclarationFormType typCelWybrany = ApplicationController.TaxDeclarationFormTypeCatalog.GetFormType(docelowa.Typ, docelowa.Wersja);

            if (typCelWybrany == null)
            {
                MessageBox.Show("Nie odnaleziono deklaracji o podanym typie DOCELOWYM: " + cmbCelTyp.Text);
                return false;
            }

            // A different base type does not block the operation; the user may answer Yes and
            // continue.
            if (typZrodloWybrany.BaseType != typCelWybrany.BaseType)
            {
                DialogResult r = MessageBox.Show("Wybrane deklaracje mają inny typ bazowy (źródło: " + typZrodloWybrany.BaseType + ", cel: " + typCelWybrany.BaseType + ")."
                    + Environment.NewLine + "Czy kontynuować?", "Różnice w typie deklaracji", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (r == DialogResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Wyświetla pola deklaracji źródłowej i docelowej, które można skopiować.
        /// </summary>
        private void PokazPolaDoKopii()
        {
            // The old mapping and field lists are cleared and the grid hidden first, so a failed
            // validation leaves an empty, hidden grid.
            dSWartosci.Wartosci.Clear();

            dSWartosci.PolaZrodlo.Clear();
            dSWartosci.PolaCel.Clear();
            pnlDeklaracje.Visible = false;

            if (!WeryfikujTypyDeklaracji())
            {
                return;
            }

            // Pobierz najpierw pola źródłowe
            var zrodlo = (bdsDeklaracjeZrodlo.Current as DataRowView).Row as DSWartosci.DeklaracjeRow;
            var docelowa = (bdsDeklaracjeCel.Current as DataRowView).Row as DSWartosci.DeklaracjeRow;

            // The looked-up types are kept in fields; KopiujWartosci uses them, and
            // btnKopiujWartosci_Click compares them with the current selections.
            typZrodlo = ApplicationController.TaxDeclarationFormTypeCatalog.GetFormType(zrodlo.Typ, zrodlo.Wersja);
            typCel = ApplicationController.TaxDeclarationFormTypeCatalog.GetFormType(docelowa.Typ, docelowa.Wersja);

            // Only fields that can hold a default value are used, ordered by DisplayName. The
            // query is lazy and is evaluated again in each loop and in each FirstOrDefault.
            var fieldsZrodlo = typZrodlo.Fields.Where(f => f.CanHaveDefaultValue).OrderBy(f => f.DisplayName);

            // A blank row comes first in both lists. PolaCel feeds the grid's target combo column,
            // so its blank entry lets a row have no target, and copying skips such rows.
            dSWartosci.PolaZrodlo.AddPolaZrodloRow("", "");

            foreach (var field in fieldsZrodlo)
            {
                dSWartosci.PolaZrodlo.AddPolaZrodloRow(field.Name, field.Description);
            }

            // Pobierz pola docelowe
            var fieldsCel = typCel.Fields.Where(f => f.CanHaveDefaultValue).OrderBy(f => f.DisplayName);

            dSWartosci.PolaCel.AddPolaCelRow("", "");

            foreach (var field in fieldsCel)
            {
                dSWartosci.PolaCel.AddPolaCelRow(field.Name, field.Description);
            }

            // Wyzeruj pole celu i zaproponuj poprawny

            foreach (var defaultField in fieldsZrodlo)
            {
                // Each source field gets one mapping row. The target is matched first by equal
                // Description and then by equal Name; if neither matches, the row is left blank.
                // For example, a source field "P_10" labelled "Nazwa" maps to a target "P_12" that
                // has the same label. Without such a label, it maps to a target that is also named
                // "P_10".
                DSWartosci.WartosciRow definicjaKopiiRow =  dSWartosci.Wartosci.NewWartosciRow();

                definicjaKopiiRow.PoleZrodloNumer = defaultField.Name;
                definicjaKopiiRow.PoleZrodloOpis = defaultField.Description;

                // Uaktualnij deklarację celu i odpowiednie pole docelowe

                var poleCel = fieldsCel.FirstOrDefault(p => p.Description == defaultField.Description);

                if (poleCel != null)
                {
                    definicjaKopiiRow.PoleCelNumer = poleCel.Name;
                    definicjaKopiiRow.PoleCelOpis = poleCel.Description;
                }
                else
                {
                    poleCel = fieldsCel.FirstOrDefault(p => p.Name == defaultField.Name);

                    if (poleCel != null)
                    {
                        definicjaKopiiRow.PoleCelNumer = poleCel.Name;
                        definicjaKopiiRow.PoleCelOpis = poleCel.Description;
                    }
                    else
                    {
                        // Nie udało się pobrać nazwy z deklaracji docelowej
                        definicjaKopiiRow.PoleCelNumer = "";
                        definicjaKopiiRow.PoleCelOpis = "";
                    }
                }

                dSWartosci.Wartosci.AddWartosciRow(definicjaKopiiRow);
            }

            // Na koniec pokaż pola
            pnlDeklaracje.Visible = true;
        }

        /// <summary>
        /// Kopiuje wartości między deklaracjami.
        /// </summary>
        private void KopiujWartosci()
        {
            // SelectedValue is the taxpayer Id, because the combo box's ValueMember is "Id". The
            // value -1 is the "all taxpayers" row added in WypelnijDanePolaczenia.
            int taxPayerId = (int)cmbPodmiot.SelectedValue;

            if (taxPayerId == -1)
            {
                // Wszystkie podmioty
                foreach (TaxPayer taxPayer in bdsPodmioty)
                {
                    // Skips the synthetic "all taxpayers" row, which has no stored values.
                    if (taxPayer.Id == -1)
                    {
                        continue;
                    }

                    KopiujWartosci(taxPayer.Id);
                }
            }
            else
            {
                KopiujWartosci(taxPayerId);
            }
        }

        /// <summary>
        /// Wykonuje operację kopiowania wartości dla danego podmiotu.
        /// </summary>
        /// <param name="taxPayerId">Idertyfikator podmiotu.</param>
        private void KopiujWartosci(Int32 taxPayerId)
        {

            TaxDeclarationFormDefaultsRepository repo = new TaxDeclarationFormDefaultsRepository();

            // Reads this taxpayer's stored defaults for the cached source type and version. If the
            // list is empty, the target is not read or written at all.
            List<TaxDeclarationFormField> wartoscZrodlo = repo.GetDefaultValues(taxPayerId, typZrodlo.Type, typZrodlo.Version);

            if (wartoscZrodlo.Count > 0) // Kopiuj tylko pod warunkiem że w deklaracji ŹRÓDŁOWEJ są dane do skopiowania
            {
                // The existing target values are loaded first so that unmapped fields keep their
                // values when the whole list is written back.
                List<TaxDeclarationFormField> wartoscCel = repo.GetDefaultValues(taxPayerId, typCel.Type, typCel.Version);

                foreach (DSWartosci.WartosciRow definicjaKopiiRow in dSWartosci.Wartosci)
                {
                    // Rows whose target was left blank in the grid are skipped.
                    if (definicjaKopiiRow.IsPoleCelNumerNull() || string.IsNullOrEmpty(definicjaKopiiRow.PoleCelNumer))
                    {
                        continue;
                    }

                    // A source field with no stored value for this taxpayer leaves the target
                    // field unchanged.
                    TaxDeclarationFormField sourceField = wartoscZrodlo.FirstOrDefault(p => p.FieldName == definicjaKopiiRow.PoleZrodloNumer);
                    if (sourceField != null)
                    {
                        TaxDeclarationFormField fieldToUpdate = wartoscCel.FirstOrDefault(p => p.FieldName == definicjaKopiiRow.PoleCelNumer);

                        // A target field with no stored value yet gets a new entry, which is then
                        // saved with the rest.
                        if (fieldToUpdate == null)
                        {
                            fieldToUpdate = new TaxDeclarationFormField() { FieldName = definicjaKopiiRow.PoleCelNumer };
                            wartoscCel.Add(fieldToUpdate);
                        }

                        // When two mapping rows point to the same target field, the later row in
                        // the Wartosci table wins.
                        fieldToUpdate.Value = sourceField.Value;

                    }
                }

                // Writes the full target list, changed and unchanged fields alike, back for this
                // taxpayer.
                repo.SetDefaultValues(taxPayerId, typCel.Type, typCel.Version, wartoscCel);
            }
        }

        /// <summary>
        /// Obsługuje zdarzenie załadowania okna głównego.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            try
            {
                WykryjPorgramEPodatnik();
            }
            catch (Exception ex)
            {
                // Any exception from detection or from WypelnijDanePolaczenia is shown in full
                // with ToString.
                MessageBox.Show("Wystąpił błąd przy ustalaniu parametrów programu: " + ex.ToString());
            }
        }

        /// <summary>
        /// Obsługuje zdarzenie naciśnięcia przycisku "Wskaż program ePodatnik".
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void btnWskazEPodatnik_Click(object sender, EventArgs e)
        {
            DialogResult r = dlgEPodatnik.ShowDialog();
            if (r == DialogResult.OK)
            {
                // The dialog filter lists only the executable by its file name. The chosen path
                // follows the same route as automatic detection and reloads all lists.
                ZapiszSciezkeEPodatnik(dlgEPodatnik.FileName);
            }
        }

        /// <summary>
        /// Obsługuje zdarzenie naciśnięcia przycisku "Pokaż dane połączenia".
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void btnPokazDanePolaczenia_Click(object sender, EventArgs e)
        {
            // Opens the configurator view through a presenter from a new ApplicationController.
            ApplicationController appController = new ApplicationController();
            IConfiguratorPresenter presenter = appController.GetPresenter<IConfiguratorPresenter>();

            presenter.ShowView();
        }

        /// <summary>
        /// Obsługuje zdarzenie naciśnięcia przycisku "Pobierz pola".
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void btnPobierzPola_Click(object sender, EventArgs e)
        {
            PokazPolaDoKopii();
        }

        /// <summary>
        /// Obsługuje zdarzenie naciśnięcia przycisku "Kopiuj  wartości".
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void btnKopiujWartosci_Click(object sender, EventArgs e)
        {
            // Validation runs again because either combo box may have changed after the fields
            // were fetched.
            if (!WeryfikujTypyDeklaracji())
            {
                return;
            }

            var zrodlo = (bdsDeklaracjeZrodlo.Current as DataRowView).Row as DSWartosci.DeklaracjeRow;
            var docelowa = (bdsDeklaracjeCel.Current as DataRowView).Row as DSWartosci.DeklaracjeRow;


            // The cached types are null until fields have been fetched. A mismatch means the
            // grid's mapping was built for other forms, so the user has to fetch fields again.
            if (typZrodlo == null || typCel == null || typZrodlo.Type != zrodlo.Typ || typZrodlo.Version != zrodlo.Wersja
                || typCel.Type != docelowa.Typ || typCel.Version != docelowa.Wersja)
            {
                MessageBox.Show("Zmieniono typ deklaracji źródłowej lub docelowej, odśwież pola");
                return;
            }

            // The combo box texts are the readable descriptions, used only in the confirmation
            // question.
            string sourceName = cmbZrodloTyp.Text;
            string targetName = cmbCelTyp.Text;

            var r = MessageBox.Show("Czy chcesz przekopiować wartości domyślne z deklaracji: " + sourceName + " do deklaracji: " +
                targetName + " zgodnie z wprowadzonym schematem kopiowania?", "Kopiowanie wartości domyślnych", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (r == DialogResult.Yes)
            {

                // The success message appears after the loop even when no taxpayer had source
                // values to copy.
                KopiujWartosci();
                MessageBox.Show("Pomyślnie skopiowano wartości domyślne");
            }

        }

        /// <summary>
        /// Obsługuje zdarzenie zakończenia edycji węzła w siatce danych.
        /// </summary>
        /// <param name="sender">Obiekt wywołujący.</param>
        /// <param name="e">Argumenty zdarzenia.</param>
        private void dgGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The grid's data source is bdsWartosci, so the edited row index is also that row's
            // position in the binding source.
            var dane = (bdsWartosci[e.RowIndex] as DataRowView).Row as DSWartosci.WartosciRow;

            // Keeps the target description column in step with the chosen target number. A null or
            // unknown number gives an empty description, and the blank entry's own description is
            // also empty.
            if (dane.IsPoleCelNumerNull())
            {
                dane.PoleCelOpis = "";
            }
            else
            {
                var pole = dSWartosci.PolaCel.FirstOrDefault(p => p.PoleNumer == dane.PoleCelNumer);
                if (pole != null)
                {
                    dane.PoleCelOpis = pole.PoleOpis;
                }
                else
                {
                    dane.PoleCelOpis = "";
                }
            }
        }
    }
}
