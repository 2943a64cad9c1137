/*
 * Exercises the JPK module end to end against the database fixture: it builds JPK_MAG and JPK_FA
 * documents as XML strings, writes them to a temporary folder and imports them through
 * OpenFilePresenter, storing each readable form through JpkDocumentController for a taxpayer
 * created just for the test. The tests then check the import messages and control-sum validation,
 * the preview controls, folder moves and renaming through MainPresenterJPK, the JPK_VAT (2) to (3)
 * conversion and the delivery-note PDF. Nested fakes replace the views, the application controller
 * and the license manager: they answer every question with Yes, collect messages, and turn any
 * reported error into an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using Infra.Formy;
using Jpk.Forms;
using Jpk.Model;
using Jpk.Presentation.Module;
using Jpk.Presentation.Module.ErrorPres;
using Jpk.Presentation.Module.HelpPres;
using Jpk.Presentation.Module.ImportPres;
using Jpk.Presentation.Module.JpkDocumentPreview;
using Jpk.Presentation.Module.RenamePres;
using Xunit;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// xUnit creates a new instance of this class for every test, so each test gets its own folder,
    /// taxpayer and controller. Tests in the same named collection never run in parallel with each
    /// other.
    /// </summary>
    [Collection("Configuration")]
    public class JpkTests : IClassFixture<DatabaseFixture>, IDisposable
    {
        /// <summary>
        /// The etd namespace used by the JPK_MAG header and the JPK_VAT (2) sample. JPK_FA uses a
        /// later etd namespace.
        /// </summary>
        private const string Etd2016 = "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/";
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no dashes, so every test instance writes to
        /// a folder of its own.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "edekl-jpk-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The unique name keeps this test's stored documents apart from those of other tests, so
        /// folder counts such as the two in Imported start from zero.
        /// </summary>
        private readonly TaxPayer taxPayer = new TaxPayer { Name = "JPK " + Guid.NewGuid().ToString("N") };
        private readonly JpkDocumentController controller = new JpkDocumentController(new JpkDocumentRepository());

        /// <summary>
        /// The taxpayer is stored here, before any import, because every imported form is attached
        /// to it by CreateJpkDocument.
        /// </summary>
        public JpkTests(DatabaseFixture db)
        {
            db.Use();
            Directory.CreateDirectory(folder);
            new TaxPayerRepository().Add(taxPayer);
        }

        public void Dispose()
        {
            // Deletes recursively. Only IOException is swallowed, so a locked file does not fail
            // the test; other exceptions still propagate.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Wraps a body in a JPK root with a fixed header (January 2024, office 1471, NIP
        /// 5261040828) and subject. The element text is the system code up to its first space, so
        /// "JPK_MAG (1)" gives "JPK_MAG". A code with no space makes IndexOf return -1, and
        /// Substring then throws.
        /// </summary>
        private static string Header(string ns, string etd, string code, string body)
        {
            return "<JPK xmlns=\"" + ns + "\" xmlns:etd=\"" + etd + "\"><Naglowek>" +
                "<KodFormularza kodSystemowy=\"" + code + "\" wersjaSchemy=\"1-0\">" + code.Substring(0, code.IndexOf(' ')) + "</KodFormularza>" +
                "<WariantFormularza>1</WariantFormularza><CelZlozenia>1</CelZlozenia><DataWytworzeniaJPK>2024-02-05T10:15:00</DataWytworzeniaJPK>" +
                "<DataOd>2024-01-01</DataOd><DataDo>2024-01-31</DataDo><DomyslnyKodWaluty>PLN</DomyslnyKodWaluty><KodUrzedu>1471</KodUrzedu></Naglowek>" +
                "<Podmiot1><IdentyfikatorPodmiotu><etd:NIP>5261040828</etd:NIP><etd:PelnaNazwa>Hurtownia Sp. z o.o.</etd:PelnaNazwa><etd:REGON>012345678</etd:REGON></IdentyfikatorPodmiotu>" +
                "<AdresPodmiotu><etd:Ulica>Piotrkowska</etd:Ulica><etd:NrDomu>12</etd:NrDomu><etd:Miejscowosc>Łódź</etd:Miejscowosc><etd:KodPocztowy>90-001</etd:KodPocztowy></AdresPodmiotu></Podmiot1>" +
                body + "</JPK>";
        }

        /// <summary>
        /// Two receipts (PZ/1 with two lines, PZ/2 with one); sumaPZ is the declared total.
        /// </summary>
        private static string MagXml(string sumaPZ = "190.00")
        {
            // Builds one receipt line with quantity 1, so the unit price and the line value are
            // the same number.
            Func<string, string, string> line = (numer, wartosc) => "<PZWiersz><Numer2PZ>" + numer + "</Numer2PZ><NazwaTowaruPZ>Towar</NazwaTowaruPZ><IloscPrzyjetaPZ>1</IloscPrzyjetaPZ>" +
                "<JednostkaMiaryPZ>szt</JednostkaMiaryPZ><CenaJednPZ>" + wartosc + "</CenaJednPZ><WartoscPozycjiPZ>" + wartosc + "</WartoscPozycjiPZ></PZWiersz>";
            return Header("http://jpk.mf.gov.pl/wzor/2016/03/09/03093/", Etd2016, "JPK_MAG (1)", "<Magazyn>Główny</Magazyn><PZ>" +
                "<PZWartosc><NumerPZ>PZ/1</NumerPZ><DataPZ>2024-01-10</DataPZ><WartoscPZ>150.00</WartoscPZ><DataOtrzymaniaPZ>2024-01-10</DataOtrzymaniaPZ><Dostawca>A</Dostawca></PZWartosc>" +
                "<PZWartosc><NumerPZ>PZ/2</NumerPZ><DataPZ>2024-01-20</DataPZ><WartoscPZ>40.00</WartoscPZ><DataOtrzymaniaPZ>2024-01-21</DataOtrzymaniaPZ><Dostawca>B</Dostawca></PZWartosc>" +
                line("PZ/1", "100.00") + line("PZ/1", "50.00") + line("PZ/2", "40.00") +
                "<PZCtrl><LiczbaPZ>2</LiczbaPZ><SumaPZ>" + sumaPZ + "</SumaPZ></PZCtrl></PZ>");
        }

        /// <summary>
        /// One invoice with one line; liczbaFaktur is the declared invoice count.
        /// </summary>
        private static string FaXml(string liczbaFaktur = "1")
        {
            // One invoice: net 100.00, VAT 23.00, gross 123.00. It has one matching line, and its
            // line section totals agree. Only LiczbaFaktur is variable, so passing "3" leaves
            // exactly one inconsistency.
            return Header("http://jpk.mf.gov.pl/wzor/2019/03/21/03211/", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2018/08/24/eD/DefinicjeTypy/", "JPK_FA (2)",
                "<Faktura><P_1>2024-01-15</P_1><P_2A>FV/1</P_2A><P_3A>Klient</P_3A><P_13_1>100.00</P_13_1><P_14_1>23.00</P_14_1><P_15>123.00</P_15><RodzajFaktury>VAT</RodzajFaktury></Faktura>" +
                "<FakturaCtrl><LiczbaFaktur>" + liczbaFaktur + "</LiczbaFaktur><WartoscFaktur>123.00</WartoscFaktur></FakturaCtrl>" +
                "<StawkiPodatku><Stawka1>0.23</Stawka1><Stawka2>0.08</Stawka2><Stawka3>0.05</Stawka3><Stawka4>0</Stawka4><Stawka5>0</Stawka5></StawkiPodatku>" +
                "<FakturaWiersz><P_2B>FV/1</P_2B><P_7>Usługa</P_7><P_8B>1</P_8B><P_9A>100.00</P_9A><P_11>100.00</P_11><P_12>23</P_12></FakturaWiersz>" +
                "<FakturaWierszCtrl><LiczbaWierszyFaktur>1</LiczbaWierszyFaktur><WartoscWierszyFaktur>100.00</WartoscWierszyFaktur></FakturaWierszCtrl>");
        }

        /// <summary>
        /// Overwrites any existing file of that name. File.WriteAllText writes UTF-8, which carries
        /// the Polish letters in the samples.
        /// </summary>
        private string WriteFile(string name, string content)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// Reads the files as the import dialog does and stores what could be read.
        /// </summary>
        private List<JpkDocument> Import(FakeOpenFileView view, params string[] paths)
        {
            // The paths are set before ShowView. The fake's ShowDialog calls ImportJpkDocumentData
            // on the presenter it was given in AttachPresenter, and that import reads the paths.
            view.FilePaths = paths;
            var presenter = new OpenFilePresenter(new JpkDocumentDataProvider(), view);
            presenter.ShowView();
            // Only forms the presenter could read are stored. Files refused with a message are
            // absent, so the result can be shorter than paths, but it keeps their order.
            return presenter.JpkDocumentDatas.Select(form => controller.CreateJpkDocument(form, taxPayer)).ToList();
        }

        private JpkDocument ImportOne(string name, string content)
        {
            // Single throws if the file was refused, which makes a failed import visible in the
            // tests that rely on it.
            return Import(new FakeOpenFileView(), WriteFile(name, content)).Single();
        }

        [Fact]
        public void ValidMagAndFaFilesAreImportedIntoImported()
        {
            var view = new FakeOpenFileView();
            // Both files are valid, so nothing is reported and each becomes one stored document.
            List<JpkDocument> imported = Import(view, WriteFile("mag.xml", MagXml()), WriteFile("fa.xml", FaXml()));

            Assert.Empty(view.Messages);
            Assert.Equal(new[] { "JPK_MAG (1)", "JPK_FA (2)" }, imported.Select(d => d.JpkFormCode));
            Assert.All(imported, d => Assert.True(d.IsXmlValid));
            var stored = controller.GetJpkDocumentSummariesFromFolder(Folder.Imported, taxPayer);
            // The stored custom name is the file name without its extension, so "mag.xml" becomes
            // "mag".
            Assert.Equal(new[] { "fa", "mag" }, stored.Select(d => d.CustomName).OrderBy(n => n));
            Assert.All(stored, d => Assert.Equal("5261040828", d.NIP));
            // Counting by folder works here because the taxpayer is new to this test.
            Assert.Equal(2, controller.GetJpkDocumentCountInFolders(taxPayer)[Folder.Imported]);
        }

        [Fact]
        public void InvalidFilesAreRefusedOrMarkedWithTheirErrors()
        {
            var view = new FakeOpenFileView();
            // Four files are passed: text that is not XML, XML whose root is not a JPK, and two
            // JPK files whose control sections disagree with their rows.
            List<JpkDocument> imported = Import(view, WriteFile("zly.xml", "to nie jest XML"), WriteFile("inny.xml", "<Deklaracja/>"),
                WriteFile("mag.xml", MagXml(sumaPZ: "999.00")), WriteFile("fa.xml", FaXml(liczbaFaktur: "3")));

            // The two refused files are reported together in a single message, one line per file.
            string message = view.Messages.Single();
            Assert.Contains("zly.xml - Plik nie jest poprawnym plikiem XML", message);
            Assert.Contains("inny.xml - Plik nie jest jednolitym plikiem kontrolnym", message);
            // Files with wrong control sums are still imported, but they are flagged as invalid.
            // Paths keep their order, so index 0 is MAG and index 1 is FA.
            Assert.Equal(2, imported.Count);
            Assert.All(imported, d => Assert.False(d.IsXmlValid));

            // Validate recomputes the totals from the rows: 100 + 50 + 40 = 190 against the
            // declared 999.00.
            string[] magErrors = JpkFormCreator.CreateJpkForm(imported[0].JpkFile, "mag").Validate();
            Assert.Equal("PZ: suma kontrolna (999.00) różni się od sumy wierszy (190.00).", magErrors.Single());
            string[] faErrors = JpkFormCreator.CreateJpkForm(imported[1].JpkFile, "fa").Validate();
            // Single requires exactly one FA error. Contains only checks that this text appears
            // within it.
            Assert.Contains("Faktura: liczba wierszy w sekcji kontrolnej (3) różni się od liczby wierszy w pliku (1).", faErrors.Single());
        }

        [Fact]
        public void PreviewsReadTheHeaderAndTheRows()
        {
            var mag = new Jpk.Presentation.Module.JpkDocumentPreview.JPK_MAG_1.JpkMagPreview();
            mag.ViewDocument(controller.GetJpkDocumentById(ImportOne("mag.xml", MagXml()).Id));
            // Collects the text of every TextBox, however deeply nested, so the assertions do not
            // depend on the preview's layout.
            var texts = Descendants(mag).OfType<TextBox>().Select(t => t.Text).ToList();
            Assert.Contains("5261040828", texts);
            Assert.Contains("Hurtownia Sp. z o.o.", texts);
            // The address is shown as postal code and town, a semicolon, then street and house
            // number.
            Assert.Contains("90-001 Łódź;Piotrkowska 12", texts);
            Assert.Contains("1471", texts);
            // The amount is formatted with the current culture, as the preview formats it, so the
            // test does not depend on the machine's separators.
            Assert.Contains(190m.ToString("#,0.00"), texts);
            // The tab title carries the number of receipts.
            Assert.Contains("PZ (2)", Descendants(mag).OfType<TabPage>().Select(t => t.Text));
            // two receipts, and the lines of the first one only (2 of 3)
            Assert.Equal(2, Grid(mag, "jpkGridPZ")._LiczbaRekordow);
            // The detail grid shows only the lines of the first receipt: two of the three lines.
            Assert.Equal(2, Grid(mag, "jpkGridPZSzczegoly")._LiczbaRekordow);

            var fa = new Jpk.Presentation.Module.JpkDocumentPreview.JPK_FA_2.JpkFaPreview();
            fa.ViewDocument(controller.GetJpkDocumentById(ImportOne("fa.xml", FaXml()).Id));
            texts = Descendants(fa).OfType<TextBox>().Select(t => t.Text).ToList();
            Assert.Contains("Hurtownia Sp. z o.o.", texts);
            Assert.Contains(0.23m.ToString("#,0.00"), texts);
            var invoices = Grid(fa, "jpkGridFaktura");
            Assert.Equal(1, invoices._LiczbaRekordow);
            // Rows.Fixed is the number of header rows, so it indexes the first data row.
            Assert.Equal("FV/1", invoices[invoices.Rows.Fixed, "P_2A"]);
            Assert.Equal(123.00m, invoices[invoices.Rows.Fixed, "P_15"]);
        }

        /// <summary>
        /// Walks the control tree depth-first, yielding each control before its children.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>
        /// Finds the JpkGrid with the given name and returns the one InfraFlexGrid inside it.
        /// Single throws if either is missing or repeated.
        /// </summary>
        private static InfraFlexGrid Grid(Control preview, string name)
        {
            return Descendants(preview).OfType<JpkGrid>().Single(g => g.Name == name).Controls.OfType<InfraFlexGrid>().Single();
        }

        [Fact]
        public void FolderMovesGoThroughTheModulePresenter()
        {
            var view = new FakeMainView();
            // The presenter shares this class's controller, so documents imported through
            // ImportOne are the ones it lists.
            var presenter = NewPresenter(view, new FakeApplicationController(taxPayer));
            JpkDocument document = ImportOne("mag.xml", MagXml());
            presenter.ChangeCurrentFolder(Folder.Imported);
            // Changing folder loads the list and selects its only document. The selection is what
            // the move commands act on.
            Assert.Equal(new[] { document.Id }, view.SelectedJpkDocumentSummaryIds);

            // The document leaves the listed folder, so the data set is empty, and the counts
            // pushed to the view show it in Bin.
            presenter.MoveToBin();
            Assert.Equal(Folder.Bin, controller.GetJpkDocumentById(document.Id).Folder);
            Assert.Empty(presenter.DataSet.JpkDocument.Rows);
            Assert.Equal(1, view.Counts[Folder.Bin]);

            presenter.ChangeCurrentFolder(Folder.Bin);
            // In Bin the restore button is enabled, through the MainViewButtonsController captured
            // by the fake view.
            Assert.True(view.Buttons.RestoreFromBinBtnEnabled);
            presenter.RestoreFromBin();
            Assert.Equal(Folder.Imported, controller.GetJpkDocumentById(document.Id).Folder);

            // a document the gateway rejected goes back to Imported
            JpkDocument stored = controller.GetJpkDocumentById(document.Id);
            // The rejection is simulated by writing the folder and a reference number straight
            // through the repository.
            stored.Folder = Folder.Error;
            stored.ReferenceNumber = "ref-1";
            new JpkDocumentRepository().UpdateJpkDocument(stored);
            presenter.ChangeCurrentFolder(Folder.Error);
            Assert.True(view.Buttons.MoveToImportedBtnVisible && view.Buttons.MoveToImportedBtnEnabled);
            presenter.MoveToImported();
            stored = controller.GetJpkDocumentById(document.Id);
            Assert.Equal(Folder.Imported, stored.Folder);
            // Moving back to Imported also clears the reference number.
            Assert.Null(stored.ReferenceNumber);

            // Deleting a document that is not in Bin is refused with ApplicationException. It is
            // moved to Bin first, and emptying Bin then removes it.
            Assert.Throws<ApplicationException>(() => controller.Delete(document.Id));
            controller.MoveToBin(document.Id);
            presenter.EmptyBinFolder();
            Assert.Null(controller.GetJpkDocumentSummaryById(document.Id));
            // Three confirmations are asked in total across these commands. Errors stays empty,
            // and an error sent to the application controller would throw instead.
            Assert.Equal(3, view.Questions);
            Assert.Empty(view.Errors);
        }

        [Fact]
        public void RenameStoresTheNewName()
        {
            var view = new FakeMainView();
            var renameView = new FakeRenameView { NewName = "Magazyn styczeń" };
            var application = new FakeApplicationController(taxPayer);
            // GetPresenter<IRenamePresenter> on the fake returns this factory's result. Without
            // it, the lookup would throw.
            application.Presenters[typeof(IRenamePresenter)] = () => new RenamePresenter(renameView, new JpkDocumentRepository(), new HelpPresenter());
            var presenter = NewPresenter(view, application);
            JpkDocument document = ImportOne("mag.xml", MagXml());
            presenter.ChangeCurrentFolder(Folder.Imported);

            presenter.Rename();

            // The presenter sets the document's current name on the view, and the fake records it
            // as ShownName.
            Assert.Equal("mag", renameView.ShownName);
            Assert.Equal("Magazyn styczeń", controller.GetJpkDocumentById(document.Id).CustomName);
            // The row already loaded in the presenter's data set is updated as well, without
            // reloading the folder.
            Assert.Equal("Magazyn styczeń", presenter.DataSet.JpkDocument.Cast<JPKSummaryDataSet.JpkDocumentRow>().Single().CustomName);
        }

        [Fact]
        public void ServiceConvertsVat2ToVat3()
        {
            var vat2 = new XmlDocument();
            // A JPK_VAT (2) sample for November 2017, with one sale and one purchase line and
            // matching control sections.
            vat2.LoadXml("<JPK xmlns=\"http://jpk.mf.gov.pl/wzor/2016/10/26/10261/\" xmlns:etd=\"" + Etd2016 + "\"><Naglowek>" +
                "<KodFormularza kodSystemowy=\"JPK_VAT (2)\" wersjaSchemy=\"1-0\">JPK_VAT</KodFormularza><WariantFormularza>2</WariantFormularza>" +
                "<CelZlozenia>1</CelZlozenia><DataWytworzeniaJPK>2017-12-01T10:00:00</DataWytworzeniaJPK><DataOd>2017-11-01</DataOd><DataDo>2017-11-30</DataDo>" +
                "<DomyslnyKodWaluty>PLN</DomyslnyKodWaluty><KodUrzedu>1471</KodUrzedu></Naglowek>" +
                "<Podmiot1><IdentyfikatorPodmiotu><etd:NIP>5261040828</etd:NIP><etd:PelnaNazwa>Hurtownia</etd:PelnaNazwa></IdentyfikatorPodmiotu></Podmiot1>" +
                "<SprzedazWiersz typ=\"G\"><LpSprzedazy>1</LpSprzedazy><NrKontrahenta>1234563218</NrKontrahenta><NazwaKontrahenta>Klient</NazwaKontrahenta>" +
                "<AdresKontrahenta>Warszawa</AdresKontrahenta><DowodSprzedazy>FV/1</DowodSprzedazy><DataWystawienia>2017-11-15</DataWystawienia><K_19>100.00</K_19><K_20>23.00</K_20></SprzedazWiersz>" +
                "<SprzedazCtrl><LiczbaWierszySprzedazy>1</LiczbaWierszySprzedazy><PodatekNalezny>23.00</PodatekNalezny></SprzedazCtrl>" +
                "<ZakupWiersz typ=\"G\"><LpZakupu>1</LpZakupu><NrDostawcy>1234563218</NrDostawcy><NazwaDostawcy>Dostawca</NazwaDostawcy><AdresDostawcy>Kraków</AdresDostawcy>" +
                "<DowodZakupu>FZ/7</DowodZakupu><DataZakupu>2017-11-20</DataZakupu><K_45>50.00</K_45><K_46>11.50</K_46></ZakupWiersz>" +
                "<ZakupCtrl><LiczbaWierszyZakupow>1</LiczbaWierszyZakupow><PodatekNaliczony>11.50</PodatekNaliczony></ZakupCtrl></JPK>");

            // The second argument is written into the header as NazwaSystemu.
            XmlDocument vat3 = new Jpk.Forms.JPK_VAT_3.Service().ConvertJPK_VAT2ToJPK_VAT3(vat2, "ePodatnik");

            IJpkForm form = JpkFormCreator.CreateJpkForm(vat3, "vat3");
            Assert.Equal("JPK_VAT (3)", form.FormSystemCode);
            // The converted document moves to the JPK_VAT (3) namespace, and it validates with no
            // errors.
            Assert.Equal("http://jpk.mf.gov.pl/wzor/2017/11/13/1113/", vat3.DocumentElement.NamespaceURI);
            Assert.Empty(form.Validate());
            Assert.Equal("5261040828", form.NIP);
            Assert.Equal(new DateTime(2017, 11, 1), form.DateFrom);
            var ns = new XmlNamespaceManager(vat3.NameTable);
            ns.AddNamespace("t", "http://jpk.mf.gov.pl/wzor/2017/11/13/1113/");
            Assert.Equal("3", vat3.SelectSingleNode("/t:JPK/t:Naglowek/t:WariantFormularza", ns).InnerText);
            Assert.Equal("ePodatnik", vat3.SelectSingleNode("/t:JPK/t:Naglowek/t:NazwaSystemu", ns).InnerText);
            // The header is rewritten to variant 3 and schema version 1-1.
            Assert.Equal("1-1", vat3.SelectSingleNode("/t:JPK/t:Naglowek/t:KodFormularza/@wersjaSchemy", ns).Value);
            Assert.Equal("23.00", vat3.SelectSingleNode("/t:JPK/t:SprzedazWiersz/t:K_20", ns).InnerText);
            // Amounts are copied over unchanged. No K_10 or DataSprzedazy elements are added where
            // the source had none.
            Assert.Null(vat3.SelectSingleNode("/t:JPK/t:SprzedazWiersz/t:K_10", ns));
            Assert.Null(vat3.SelectSingleNode("/t:JPK/t:SprzedazWiersz/t:DataSprzedazy", ns));
            Assert.Equal("11.50", vat3.SelectSingleNode("/t:JPK/t:ZakupWiersz/t:K_46", ns).InnerText);
            // The subject's full name sits directly under Podmiot1 in the document namespace, not
            // in the etd one.
            Assert.Equal("Hurtownia", vat3.SelectSingleNode("/t:JPK/t:Podmiot1/t:PelnaNazwa", ns).InnerText);
        }

        [Fact]
        public void DeliveryNoteIsRenderedToPdf()
        {
            var upo = new XmlDocument();
            upo.LoadXml("<Potwierdzenie><NazwaPodmiotuPrzyjmujacego>Ministerstwo Finansów</NazwaPodmiotuPrzyjmujacego><NumerReferencyjny>abc</NumerReferencyjny></Potwierdzenie>");
            // The PDF is written to a file and read back as text, which works because the asserted
            // content is plain ASCII.
            FileInfo pdf = new eDeklaracje.Model.JpkDeliveryNoteCreator().GetDelivaryNoteFilePath(upo);
            string text = File.ReadAllText(pdf.FullName);
            // The file is deleted before the assertions, so a failing assertion leaves nothing
            // behind.
            pdf.Delete();
            Assert.StartsWith("%PDF-1.4", text);
            Assert.Contains("(NumerReferencyjny: abc) Tj", text);
            // The ó of the source name appears as o in the PDF text.
            Assert.Contains("(NazwaPodmiotuPrzyjmujacego: Ministerstwo Finansow) Tj", text);
        }

        private MainPresenterJPK NewPresenter(FakeMainView view, FakeApplicationController application)
        {
            // NoLicense denies every form, so these tests run the module unlicensed.
            return new MainPresenterJPK(application, controller, new JpkDocumentDataProvider(), view, new eDeklaracje.Model.ProgramUsageLog(), new NoLicense());
        }

        private class FakeOpenFileView : IOpenFileView
        {
            /// <summary>
            /// Set by AttachPresenter. ShowDialog uses it to run the import.
            /// </summary>
            private IOpenFilePresenter presenter;
            public readonly List<string> Messages = new List<string>();
            public string[] FilePaths { get; set; }
            public void AttachPresenter(IOpenFilePresenter presenter) { this.presenter = presenter; }
            /// <summary>
            /// Instead of showing a dialog, it imports straight away, so ShowView performs the
            /// whole import synchronously.
            /// </summary>
            public void ShowDialog() { presenter.ImportJpkDocumentData(); }
            public void ShowMessage(string message, string title) { Messages.Add(message); }
        }

        private class FakeRenameView : IRenameView
        {
            public string NewName, ShownName;
            /// <summary>
            /// The getter returns the name the test chose. The setter records what the presenter
            /// showed, so the two directions never overwrite each other.
            /// </summary>
            public string JpkDocumentName { get { return NewName; } set { ShownName = value; } }
            public DialogResult ShowDialog() { return DialogResult.OK; }
        }

        /// <summary>
        /// Answers every question with Yes; errors are collected.
        /// </summary>
        private class FakeMainView : IMainViewJPK
        {
            /// <summary>
            /// Counts every question asked. Every question is answered Yes.
            /// </summary>
            public int Questions;
            public readonly List<string> Errors = new List<string>();
            public Dictionary<Folder, int> Counts;
            /// <summary>
            /// Captured from the ButtonsController setter, so tests can read the button states the
            /// presenter sets.
            /// </summary>
            public MainViewButtonsController Buttons;
            public void AttachPresenter(IMainPresenterJPK presenter) { }
            public string CurrentFolderName { set { } }
            public int TopVisibleRow { get; set; }
            /// <summary>
            /// Set by the presenter when a folder is loaded. Tests read it to see which documents
            /// were selected.
            /// </summary>
            public List<int> SelectedJpkDocumentSummaryIds { get; set; } = new List<int>();
            public void UpdateJpkDocumentCountInFolders(Dictionary<Folder, int> counts) { Counts = counts; }
            public JpkDocumentSummary JpkDocumentSummary { set { } }
            public MainViewButtonsController ButtonsController { set { Buttons = value; } }
            public void UpdateAfterDataRefresh() { }
            public IWin32Window WindowHandle { get { return null; } }
            public void InitializeModule() { }
            public void IntsallInContainer(IModuleContainer container) { }

            /// <summary>
            /// Returns Yes for every message type, so each confirmation goes ahead.
            /// </summary>
            public DialogResult ShowMessage(string message, string title, MessageType type)
            {
                if (type == MessageType.Question)
                    Questions++;
                if (type == MessageType.Error)
                    Errors.Add(message);
                return DialogResult.Yes;
            }
        }

        /// <summary>
        /// Also acts as the error presenter, registered in the constructor under IErrorPresenter.
        /// GetPresenter casts the factory's result and throws KeyNotFoundException for an
        /// unregistered type.
        /// </summary>
        private class FakeApplicationController : IApplicationController, IErrorPresenter
        {
            public readonly Dictionary<Type, Func<object>> Presenters = new Dictionary<Type, Func<object>>();

            public FakeApplicationController(TaxPayer taxPayer)
            {
                CurrentTaxPayer = taxPayer;
                Presenters[typeof(IErrorPresenter)] = () => this;
            }

            public TaxPayer CurrentTaxPayer { get; private set; }
            public T GetPresenter<T>() where T : class { return (T)Presenters[typeof(T)](); }
            public void SetLastUsedModule(string module) { }

            public string Caption { get; set; }
            public string Message { get; set; }
            public Exception Error { get; set; }
            /// <summary>
            /// Rethrows instead of displaying anything, so any error the module reports makes the
            /// test fail with that message.
            /// </summary>
            public void SetError(string message, string caption, Exception error) { throw new Exception(message, error); }
            public void ShowView() { }
        }

        private class NoLicense : ILicenseManager
        {
            /// <summary>
            /// Returns no licensee, and every license check below returns false.
            /// </summary>
            public Licensee GetLicensee() { return null; }
            public bool IsFormTypeLicensed(string taxDeclarationFormType) { return false; }
            public bool IsFormTypeLicensed(string taxDeclarationFormType, Licensee licensee) { return false; }
            public bool IsJpkDocumentLicensed(string jpkDocumentCode, DateTime jpkDateFrom, DateTime jpkDateTo) { return false; }
            public bool IsJpkDocumentLicensed(string jpkDocumentCode, DateTime jpkDateFrom, DateTime jpkDateTo, Licensee licensee) { return false; }
            public bool IsFinancialStatementLicensed(string statementCode, DateTime dateFrom, DateTime dateTo, DateTime dateCreated) { return false; }
            public bool IsFinancialStatementLicensed(string statementCode, DateTime dateFrom, DateTime dateTo, DateTime dateCreated, Licensee licensee) { return false; }
            public bool Register(string productKey) { return false; }
            public bool UpdateLicense() { return false; }
        }
    }
}
