/*
 * Drives the taxpayer list presenter end to end against a database fixture, with a hidden view
 * whose messages are recorded and answered Yes. A timer fills the real add/edit dialogs. One test
 * adds, renames and adds again, then attaches a declaration and a signer to the first taxpayer. It
 * checks that only the taxpayer without them can be deleted, and that choosing the first sets both
 * application-wide selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using eDeklaracje.Presentation;
using eDeklaracje.Presentation.TaxPayerPres;
using Xunit;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// The taxpayer list's presenter with its view (kept hidden); the add/edit dialogs it opens are
    /// real and are filled in by a timer, the list's messages are recorded and answered Yes.
    /// </summary>
    [Collection("Configuration")]
    public class TaxPayerTests : IClassFixture<DatabaseFixture>
    {
        public TaxPayerTests(DatabaseFixture db)
        {
            db.Use();
        }

        /// <summary>
        /// Listing the interface again makes interface calls to ShowMessage reach the hiding method
        /// below rather than the base view's.
        /// </summary>
        private class RecordingView : TaxPayerManagementView, ITaxPayerManagementView
        {
            public readonly List<string> Messages = new List<string>();

            public new DialogResult ShowMessage(string message, string title, MessageType type)
            {
                Messages.Add(message);
                // Answering Yes confirms every question, so each delete goes past its confirmation
                // prompt.
                return DialogResult.Yes;
            }
        }

        /// <summary>
        /// Types the name into the next add/edit dialog and confirms it.
        /// </summary>
        private static void TypeInNextDialog(string name)
        {
            // A Windows Forms timer ticks on this thread's message loop, so it can fire only while
            // something pumps messages, such as an open dialog; it polls every 50 ms.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                AddEditTaxPayerView dialog = Application.OpenForms.OfType<AddEditTaxPayerView>().FirstOrDefault(f => f.Visible);
                // Ticks before a dialog is visible do nothing, so the timer keeps polling.
                if (dialog == null)
                    return;
                // Disposing on the first match stops further ticks, so only one dialog is filled
                // per call.
                timer.Dispose();
                ((IAddEditTaxPayerView)dialog).TaxPayerName = name;
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
        }

        [Fact]
        public void TaxPayersAreAddedEditedChosenAndDeletedUnlessTheyHaveDeclarations()
        {
            // Clears a chosen taxpayer left by earlier tests, since this value is static.
            ApplicationController.TaxPayer = null;
            var controller = new ApplicationController();
            var view = new RecordingView();
            var presenter = new TaxPayerManagementPresenter(controller, view, new TaxPayerRepository(),
                new SigningAuthorizedPeopleRepository(), controller.GetPresenter<Presentation.HelpPres.IHelpPresenter>());
            ITaxPayerManagementView list = view;

            // The timer must be armed before Add, because the dialog's modal loop is what lets it
            // fire.
            TypeInNextDialog("Kowalski");
            presenter.Add();
            TaxPayer kowalski = presenter.TaxPayers.Single(t => t.Name == "Kowalski");
            // A newly added taxpayer becomes the list's selection, which is what Edit then acts
            // on.
            Assert.Equal(kowalski.Id, list.SelectedTaxPayerId);

            TypeInNextDialog("Kowalski sp. z o.o.");
            presenter.Edit();
            Assert.Equal("Kowalski sp. z o.o.", new TaxPayerRepository().GetTaxPayerById(kowalski.Id).Name);

            TypeInNextDialog("Nowak");
            presenter.Add();
            TaxPayer nowak = presenter.TaxPayers.Single(t => t.Name == "Nowak");

            var xml = new XmlDocument();
            xml.LoadXml("<Deklaracja/>");
            new TaxDeclarationRepository().AddTaxDeclaration(new TaxDeclaration
            {
                TaxPayerID = kowalski.Id, TaxDeclarationType = "PIT-37", CustomName = "PIT", Folder = Folder.Imported,
                ImportDate = DateTime.Now, XmlTaxDeclaration = xml, TaxDeclarationData = new TaxDeclarationData()
            });
            var signer = new SigningAuthorizedPerson { TaxPayerId = kowalski.Id, Name = "Jan", Surname = "Kowalski" };
            new SigningAuthorizedPeopleRepository().Add(signer);

            list.SelectedTaxPayerId = kowalski.Id;
            presenter.Delete();
            // The question is still asked and answered Yes, but deletion is then refused for a
            // taxpayer with a declaration and signer.
            Assert.Equal(new[] { TaxPayerManagementViewMessages.TAX_PAYER_DELETE_QUESTION, TaxPayerManagementViewMessages.TAX_PAYER_DELETE_NOT_POSSIBLE },
                view.Messages);
            Assert.Contains(presenter.TaxPayers, t => t.Id == kowalski.Id);

            view.Messages.Clear();
            list.SelectedTaxPayerId = nowak.Id;
            presenter.Delete();
            // With nothing attached, only the confirmation appears and the taxpayer leaves the
            // list.
            Assert.Equal(new[] { TaxPayerManagementViewMessages.TAX_PAYER_DELETE_QUESTION }, view.Messages);
            Assert.DoesNotContain(presenter.TaxPayers, t => t.Id == nowak.Id);

            list.SelectedTaxPayerId = kowalski.Id;
            presenter.ChooseTaxPayer();
            Assert.Equal(kowalski.Id, ApplicationController.TaxPayer.Id);
            // Choosing a taxpayer also selects its signing person.
            Assert.Equal(signer.Id, ApplicationController.SigningAuthorizedPerson.Id);

            // Resets the static selections so other tests in the shared collection start clean.
            ApplicationController.TaxPayer = null;
            ApplicationController.SigningAuthorizedPerson = null;
        }
    }
}
