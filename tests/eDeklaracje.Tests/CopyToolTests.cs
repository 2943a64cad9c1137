/*
 * Checks the form-type catalogue and the copy tool window `FrmMain`. The window is driven through
 * its private fields and methods by reflection, in a fixed order: it is shown, then given the
 * program path in the fixture folder, then its source and target binding sources are positioned on
 * form types. After that `PokazPolaDoKopii` runs before `KopiujWartosci`. The expected strings
 * show which saved default values are overwritten, added or kept.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using eDeklaracje.Presentation;
using ePodatnikKopiowanieWartosciDomyslnych;
using Xunit;

namespace eDeklaracje.Tests
{
    [Collection("Configuration")]
    public class CopyToolTests : IClassFixture<DatabaseFixture>
    {
        private readonly DatabaseFixture db;

        public CopyToolTests(DatabaseFixture db)
        {
            this.db = db;
            // xUnit builds a new instance for every test, so each test makes the fixture folder's
            // configuration current again before it touches the database.
            db.Use();
        }

        [Fact]
        public void CatalogFindsEachVersionOfTheFormTypes()
        {
            var catalog = ApplicationController.TaxDeclarationFormTypeCatalog;
            // The types are sorted because the catalogue's order is not asserted. VAT-7 appears
            // once here although it has two versions.
            Assert.Equal(new[] { "PISMO_OGOLNE", "VAT-7", "VAT-7K" }, catalog.GetAllFormTypes().Select(t => t.Type).OrderBy(t => t));
            Assert.Equal(new[] { "PISMO_OGOLNE" }, catalog.GetModuleEPuapFormTypes().Select(t => t.Type));
            Assert.Equal(2, catalog.GetFormTypeVersionCount("VAT-7"));
            Assert.Equal(new[] { 1, 2 }, catalog.GetFormTypeVersions("VAT-7").Select(t => t.Version));
            // Without a version, `GetFormType` returns the highest one, 2. A missing version or a
            // missing type gives null, and a missing type has a version count of 0.
            Assert.Equal(2, catalog.GetFormType("VAT-7").Version);
            Assert.Equal(1, catalog.GetFormType("VAT-7", 1).Version);
            Assert.Null(catalog.GetFormType("VAT-7", 3));
            Assert.Null(catalog.GetFormType("PIT-37"));
            Assert.Equal(0, catalog.GetFormTypeVersionCount("PIT-37"));
        }

        [Fact]
        public void DefaultsAreCopiedOntoAnotherFormTypeForOneTaxPayerAndForAll()
        {
            var repository = new TaxDeclarationFormDefaultsRepository();
            var first = new TaxPayer { Name = "Pierwszy" };
            var second = new TaxPayer { Name = "Drugi" };
            new TaxPayerRepository().Add(first);
            new TaxPayerRepository().Add(second);
            // Both taxpayers get the same version 1 fields except P_8, which carries the
            // taxpayer's name, so the copied P_7 shows whose values landed where.
            foreach (var taxPayer in new[] { first, second })
                repository.SetDefaultValues(taxPayer.Id, "VAT-7", 1, Fields("P_1=1234567890", "P_8=Firma " + taxPayer.Name, "P_9=123456789", "P_13=22 111 22 33"));
            // The second taxpayer already has version 2 defaults, so the results show that a
            // copied field overwrites its target (P_1) and an unmapped target field is kept
            // (P_13).
            repository.SetDefaultValues(second.Id, "VAT-7", 2, Fields("P_1=0000000000", "P_13=biuro@firma.pl"));

            using (var form = new FrmMain())
            {
                // Showing the form raises its Load event before its binding sources and combo box
                // are read.
                form.Show();
                Call(form, "ZapiszSciezkeEPodatnik", Path.Combine(db.Folder, "ePodatnik.exe"));
                Select(form, "bdsDeklaracjeZrodlo", "VAT-7", 1);
                Select(form, "bdsDeklaracjeCel", "VAT-7", 2);
                Call(form, "PokazPolaDoKopii");

                // Mapped by description: P_8 and P_13 of version 1 are P_7 and P_14 of version 2; REGON has none.
                Get<ComboBox>(form, "cmbPodmiot").SelectedValue = first.Id;
                Call(form, "KopiujWartosci");
                Assert.Equal("P_1=1234567890 P_14=22 111 22 33 P_7=Firma Pierwszy", Values(repository.GetDefaultValues(first.Id, "VAT-7", 2)));
                // With one taxpayer selected, only that taxpayer's version 2 defaults change.
                Assert.Equal("P_1=0000000000 P_13=biuro@firma.pl", Values(repository.GetDefaultValues(second.Id, "VAT-7", 2)));

                Get<ComboBox>(form, "cmbPodmiot").SelectedValue = -1;
                Call(form, "KopiujWartosci");
                // Selecting -1 copies for the second taxpayer too. P_1 is replaced, P_13 is kept,
                // P_14 and P_7 are added, and P_9 is not carried over.
                Assert.Equal("P_1=1234567890 P_13=biuro@firma.pl P_14=22 111 22 33 P_7=Firma Drugi", Values(repository.GetDefaultValues(second.Id, "VAT-7", 2)));
            }
        }

        private static List<TaxDeclarationFormField> Fields(params string[] values)
        {
            // Each "name=value" string is split at '=', and the parts before and after the first
            // '=' become the field name and value.
            return values.Select(v => v.Split('=')).Select(v => new TaxDeclarationFormField { FieldName = v[0], Value = v[1] }).ToList();
        }

        private static string Values(IEnumerable<TaxDeclarationFormField> fields)
        {
            // Fields are sorted by name so the result does not depend on repository order, which
            // is why "P_14" sorts before "P_7".
            return string.Join(" ", fields.OrderBy(f => f.FieldName).Select(f => f.FieldName + "=" + f.Value));
        }

        private static T Get<T>(FrmMain form, string field)
        {
            // If no instance field of that name exists, `GetField` returns null and the call
            // throws `NullReferenceException`.
            return (T)typeof(FrmMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static void Call(FrmMain form, string method, params object[] args)
        {
            // The overload is found from the runtime types of the arguments. With no arguments it
            // finds the parameterless method, and a null argument would throw before the lookup.
            typeof(FrmMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(form, args);
        }

        private static void Select(FrmMain form, string bindingSource, string type, int version)
        {
            var source = Get<BindingSource>(form, bindingSource);
            // The row index is found by the "Typ" and "Wersja" columns of the bound `DataRowView`
            // list, and `FindIndex` gives -1 when no row matches.
            source.Position = source.Cast<DataRowView>().ToList().FindIndex(r => (string)r["Typ"] == type && (int)r["Wersja"] == version);
        }
    }
}
