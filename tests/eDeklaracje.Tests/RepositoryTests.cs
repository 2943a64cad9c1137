/*
 * Exercises the LINQ repositories and the database manager directly against the shared fixture
 * database. Helpers create a taxpayer and a PIT-37 declaration with a small XML body, and each
 * test makes its own taxpayer so its queries and counts see only its own rows. The tests cover
 * refused and successful taxpayer deletes, which authorized signer is selected, default field
 * values per form type and version, and folder moves and counts. They also check declaration data
 * surviving a reload, ePUAP mailbox lookup by address, and bringing an empty SQL CE database up to
 * the current schema.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using Xunit;
using Cfg = eDeklaracje.Configurator;

namespace eDeklaracje.Tests
{
    [Collection("Configuration")]
    public class RepositoryTests : IClassFixture<DatabaseFixture>
    {
        public RepositoryTests(DatabaseFixture db)
        {
            db.Use();
        }

        /// <summary>
        /// Add fills in the taxpayer's Id, which the declaration helper and the later lookups rely
        /// on.
        /// </summary>
        private static TaxPayer NewTaxPayer(string name)
        {
            var taxPayer = new TaxPayer { Name = name };
            new TaxPayerRepository().Add(taxPayer);
            return taxPayer;
        }

        /// <summary>
        /// Every column the repository needs is set, including an empty TaxDeclarationData that a
        /// test can fill before adding.
        /// </summary>
        private static TaxDeclaration NewDeclaration(TaxPayer taxPayer, Folder folder)
        {
            var xml = new XmlDocument();
            xml.LoadXml("<Deklaracja><Pole>1</Pole></Deklaracja>");
            return new TaxDeclaration
            {
                TaxPayerID = taxPayer.Id, TaxDeclarationType = "PIT-37", CustomName = "PIT", Folder = folder,
                ImportDate = DateTime.Now, XmlTaxDeclaration = xml, TaxDeclarationData = new TaxDeclarationData()
            };
        }

        [Fact]
        public void TaxPayerWithDeclarationsIsNotDeleted()
        {
            var repository = new TaxPayerRepository();
            var kept = NewTaxPayer("Kowalski sp. z o.o.");
            var gone = NewTaxPayer("Nowak");
            new TaxDeclarationRepository().AddTaxDeclaration(NewDeclaration(kept, Folder.Imported));

            // A taxpayer with a declaration is refused with ArgumentException and kept, while one
            // with none is removed.
            Assert.Throws<ArgumentException>(() => repository.Delete(kept.Id));
            repository.Delete(gone.Id);

            var names = repository.GetAll().Select(t => t.Name).ToList();
            Assert.Contains("Kowalski sp. z o.o.", names);
            Assert.DoesNotContain("Nowak", names);
        }

        [Fact]
        public void DeletedTaxPayerIsNotFound()
        {
            var repository = new TaxPayerRepository();
            var taxPayer = NewTaxPayer("Usunięty");
            repository.Delete(taxPayer.Id);

            Assert.Null(repository.GetTaxPayerById(taxPayer.Id));
        }

        [Fact]
        public void SelectionPassesToAnotherSignerWhenTheSelectedOneIsDeleted()
        {
            var taxPayer = NewTaxPayer("Signers");
            var repository = new SigningAuthorizedPeopleRepository();
            var first = new SigningAuthorizedPerson { TaxPayerId = taxPayer.Id, Name = "Jan", Surname = "Kowalski" };
            var second = new SigningAuthorizedPerson { TaxPayerId = taxPayer.Id, Name = "Anna", Surname = "Nowak" };
            repository.Add(first);
            repository.Add(second);
            // The first signer added is selected until another is set. Deleting the selected
            // signer passes the selection back to the one that remains.
            Assert.Equal(first.Id, repository.GetSelected(taxPayer.Id).Id);

            repository.SetSelected(taxPayer.Id, second);
            Assert.Equal(second.Id, repository.GetSelected(taxPayer.Id).Id);

            repository.Delete(second.Id);
            Assert.Equal(first.Id, repository.GetSelected(taxPayer.Id).Id);
        }

        [Fact]
        public void DefaultValuesAreKeptPerFormTypeAndVersion()
        {
            var taxPayer = NewTaxPayer("Defaults");
            var repository = new TaxDeclarationFormDefaultsRepository();
            // Values are kept per taxpayer, form type and version. Version 1 keeps its own value;
            // the second call for version 3 replaces its whole list instead of adding to it;
            // version 2, never set, comes back empty.
            repository.SetDefaultValues(taxPayer.Id, "PIT-37", 1, new List<TaxDeclarationFormField> { new TaxDeclarationFormField { FieldName = "P_1", Value = "v1" } });
            repository.SetDefaultValues(taxPayer.Id, "PIT-37", 3, new List<TaxDeclarationFormField> { new TaxDeclarationFormField { FieldName = "P_1", Value = "v3" } });
            repository.SetDefaultValues(taxPayer.Id, "PIT-37", 3, new List<TaxDeclarationFormField> { new TaxDeclarationFormField { FieldName = "P_2", Value = "new" } });

            Assert.Equal("v1", repository.GetDefaultValues(taxPayer.Id, "PIT-37", 1).Single().Value);
            var version3 = repository.GetDefaultValues(taxPayer.Id, "PIT-37", 3).Single();
            Assert.Equal("P_2", version3.FieldName);
            Assert.Empty(repository.GetDefaultValues(taxPayer.Id, "PIT-37", 2));
        }

        [Fact]
        public void FolderMovesShowInCurrentFolderAndCounts()
        {
            var taxPayer = NewTaxPayer("Folders");
            var repository = new TaxDeclarationRepository();
            var declaration = NewDeclaration(taxPayer, Folder.Imported);
            repository.AddTaxDeclaration(declaration);
            repository.AddTaxDeclaration(NewDeclaration(taxPayer, Folder.Archive));

            // Current lists the Imported declaration but not the Archive one.
            Assert.Equal(declaration.Id, repository.GetTaxDeclarationsFromFolder(Folder.Current, taxPayer).Single().Id);

            var stored = repository.GetTaxDeclarationById(declaration.Id);
            // PreviousFolder is set by hand before the move, and the reload below shows that the
            // repository keeps it.
            stored.PreviousFolder = stored.Folder;
            stored.Folder = Folder.Bin;
            repository.UpdateTaxDeclaration(stored);

            Assert.Empty(repository.GetTaxDeclarationsFromFolder(Folder.Current, taxPayer));
            Assert.Equal(Folder.Imported, repository.GetTaxDeclarationById(declaration.Id).PreviousFolder);
            // Counts hold entries only for folders that contain something. After the move Imported
            // has no key at all, so indexing it would throw KeyNotFoundException.
            var counts = repository.GetTaxDeclarationCountInFolders(taxPayer);
            Assert.Equal(1, counts[Folder.Bin]);
            Assert.Equal(1, counts[Folder.Archive]);
            Assert.False(counts.ContainsKey(Folder.Imported));
        }

        [Fact]
        public void DeclarationDataIsKeptThroughLoadAndUpdate()
        {
            var repository = new TaxDeclarationRepository();
            var declaration = NewDeclaration(NewTaxPayer("Data"), Folder.Imported);
            // A field set before adding must survive both the reload and an update that changes
            // only CustomName.
            declaration.TaxDeclarationData.TaxDeclarationFields["P_4"] = "2";
            repository.AddTaxDeclaration(declaration);

            var stored = repository.GetTaxDeclarationById(declaration.Id);
            stored.CustomName = "PIT zmieniony";
            repository.UpdateTaxDeclaration(stored);

            var updated = repository.GetTaxDeclarationById(declaration.Id);
            Assert.Equal("PIT zmieniony", updated.CustomName);
            Assert.Equal("2", updated.TaxDeclarationData.TaxDeclarationFields["P_4"]);
        }

        [Fact]
        public void EPuapMailboxesAreFoundByAddress()
        {
            var repository = new EPuapMailboxRepository();
            var mailbox = new EPuapMailbox { MailboxAddress = "/urzad/SkrytkaESP", MailboxName = "Skrytka", MailboxOwner = "Urząd" };
            repository.AddEPuapMailbox(mailbox);
            // The same object is changed and updated, and lookup by address sees the new name;
            // after the delete the lookup returns null.
            mailbox.MailboxName = "Skrytka urzędu";
            repository.UpdateEPuapMailbox(mailbox);

            Assert.Equal("Skrytka urzędu", repository.GetEPuapMailboxByAddress("/urzad/SkrytkaESP").MailboxName);
            repository.DeleteEPuapMailbox(mailbox.Id);
            Assert.Null(repository.GetEPuapMailboxByAddress("/urzad/SkrytkaESP"));
        }

        [Fact]
        public void CreatedSchemaIsCurrentAndAnEmptyDatabaseIsBroughtUpToIt()
        {
            var manager = new DatabaseManager();
            var cfg = Cfg.Configurator.GetCurrentConfiguration();
            // The fixture's database passes the schema check and reports version 2.7.
            Assert.True(manager.ChceckDataBaseSchema(DatabaseConnectionType.SqlCE, cfg.SqlCEConnectionString));
            Assert.Equal(2.7m, manager.GetDbVersion(DatabaseConnectionType.SqlCE, cfg.SqlCEConnectionString));

            string empty = "Data Source=" + System.IO.Path.Combine(cfg.DataFolder, "empty.sdf");
            // A freshly created SQL CE file has no schema, so the check fails and the version
            // reads 0 until the update brings it to 2.7.
            new System.Data.SqlServerCe.SqlCeEngine(empty).CreateDatabase();
            Assert.False(manager.ChceckDataBaseSchema(DatabaseConnectionType.SqlCE, empty));
            Assert.Equal(0m, manager.GetDbVersion(DatabaseConnectionType.SqlCE, empty));
            manager.UpdateDbToLatestVersion(DatabaseConnectionType.SqlCE, empty);
            Assert.True(manager.ChceckDataBaseSchema(DatabaseConnectionType.SqlCE, empty));
            Assert.Equal(2.7m, manager.GetDbVersion(DatabaseConnectionType.SqlCE, empty));
        }
    }
}
