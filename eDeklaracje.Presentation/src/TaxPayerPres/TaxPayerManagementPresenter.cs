/*
 * Drives the taxpayer list dialog: the view forwards each button to a method here, and the method
 * reads the selected id from the view. It then works through the taxpayer and signer repositories
 * or a child presenter got from applicationController, and finally reloads TaxPayers, from which
 * the view redraws its rows. The current taxpayer and signer live in static ApplicationController
 * properties shared with the rest of the program: Edit, ShowSigningAuthorisedPeopleView and
 * ChooseTaxPayer write them, and IsCurrent reads them to keep the current taxpayer from deletion.
 * ShowView opens the dialog and loads the list before selecting a row, since rows are selected by
 * id among the loaded ones.
 */
using System;
using System.Windows.Forms;

using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    /// <summary>
    /// Taxpayer list: adds, edits and deletes taxpayers, opens their signers and chooses the
    /// current taxpayer (ApplicationController.TaxPayer and its selected signer). The current
    /// taxpayer cannot be deleted.
    /// </summary>
    public class TaxPayerManagementPresenter : ITaxPayerManagementPresenter
    {
        private readonly ApplicationController applicationController;
        private readonly ITaxPayerManagementView view;
        private readonly ITaxPayerRepository repository;
        private readonly ISigningAuthorizedPeopleRepository peopleRepository;
        private readonly HelpPres.IHelpPresenter helpPresenter;

        /// <summary>
        /// Observed by the view, which rebuilds its rows whenever this list reports a change; only
        /// UpdateTaxPayers changes its contents.
        /// </summary>
        public BindingListEx<TaxPayer> TaxPayers { get; private set; }

        /// <summary>
        /// The taxpayer chosen with ChooseTaxPayer; null while the dialog closed without a choice.
        /// </summary>
        public TaxPayer SelectedTaxPayer { get; private set; }

        public TaxPayerManagementPresenter
        (
            ApplicationController applicationController,
            ITaxPayerManagementView view,
            ITaxPayerRepository repository,
            ISigningAuthorizedPeopleRepository peopleRepository,
            HelpPres.IHelpPresenter helpPresenter
        )
        {
            if (applicationController == null)
                throw new ArgumentNullException("applicationController");

            if (view == null)
                throw new ArgumentNullException("view");

            if (repository == null)
                throw new ArgumentNullException("repository");

            if (peopleRepository == null)
                throw new ArgumentNullException("peopleRepository");

            if (helpPresenter == null)
                throw new ArgumentNullException("helpPresenter");

            this.applicationController = applicationController;
            this.view = view;
            this.repository = repository;
            this.peopleRepository = peopleRepository;
            this.helpPresenter = helpPresenter;

            // Created before AttachPresenter because the view subscribes to TaxPayers.ListChanged
            // while attaching; a null list at that point would throw.
            TaxPayers = new BindingListEx<TaxPayer>();
            view.AttachPresenter(this);
        }

        public void UpdateTaxPayers()
        {
            // The whole list is reloaded from the repository rather than patched, so the rows show
            // what was stored.
            TaxPayers.Clear();
            TaxPayers.AddRange(repository.GetAll());
        }

        public void Add()
        {
            try
            {
                IAddEditTaxPayerPresenter presenter = applicationController.GetPresenter<IAddEditTaxPayerPresenter>();
                // TaxPayer is read right after ShowAddView returns, so the child presenter must
                // have its result set by then.
                presenter.ShowAddView();

                // Null means the dialog was cancelled.
                TaxPayer taxPayer = presenter.TaxPayer;
                if (taxPayer != null)
                {
                    repository.Add(taxPayer);
                    UpdateTaxPayers();
                    // Selection is set after the reload so that the row for taxPayer.Id exists in
                    // the view; if the id matches no row, nothing is selected.
                    view.SelectedTaxPayerId = taxPayer.Id;
                }
            }
            catch (Exception ex)
            {
                ShowError(TaxPayerManagementViewMessages.ERROR_ADD, ex);
            }
        }

        public void Edit()
        {
            try
            {
                // This is a copy loaded from the repository, not the row object in TaxPayers; when
                // nothing is selected, the user has already been told and nothing else happens.
                TaxPayer taxPayer = GetTaxPayerSelectedInView();
                if (taxPayer == null)
                    return;

                IAddEditTaxPayerPresenter presenter = applicationController.GetPresenter<IAddEditTaxPayerPresenter>();
                presenter.ShowEditView(taxPayer);

                if (presenter.TaxPayer != null)
                {
                    // Saved before the reload so that the refreshed list shows the edit.
                    repository.Edit(presenter.TaxPayer);

                    // The shared current taxpayer is replaced by the edited object so the rest of
                    // the program does not keep the pre-edit one; the id compared is the one read
                    // from the view before editing.
                    if (IsCurrent(taxPayer.Id))
                        ApplicationController.TaxPayer = presenter.TaxPayer;

                    UpdateTaxPayers();
                    // Re-selecting the same id keeps the edited row highlighted after the rows are
                    // rebuilt.
                    view.SelectedTaxPayerId = taxPayer.Id;
                }
            }
            catch (Exception ex)
            {
                ShowError(TaxPayerManagementViewMessages.ERROR_EDIT, ex);
            }
        }

        /// <summary>
        /// The repository refuses a taxpayer with declarations (ArgumentException); the user is told
        /// why and the list stays as it was.
        /// </summary>
        public void Delete()
        {
            int id = view.SelectedTaxPayerId;

            // -1 is the view's value for no selection.
            if (id == -1)
            {
                ShowNotSelected();
                return;
            }

            // Returns without a message; ViewChangedTaxPayer already keeps the Delete button
            // disabled for the current taxpayer.
            if (IsCurrent(id))
                return;

            DialogResult result = view.ShowMessage(TaxPayerManagementViewMessages.TAX_PAYER_DELETE_QUESTION,
                TaxPayerManagementViewMessages.TAX_PAYER_DELETE_TITLE, MessageType.YesNo);

            // Any answer but Yes leaves the list untouched.
            if (result != DialogResult.Yes)
                return;

            try
            {
                repository.Delete(id);
                UpdateTaxPayers();
                // The deleted id no longer matches a row, so the view normally reports -1 and this
                // disables Delete until another row is picked.
                ViewChangedTaxPayer();
            }
            catch (ArgumentException)
            {
                view.ShowMessage(TaxPayerManagementViewMessages.TAX_PAYER_DELETE_NOT_POSSIBLE,
                    TaxPayerManagementViewMessages.TAX_PAYER_DELETE_TITLE, MessageType.Warning);
            }
            catch (Exception ex)
            {
                ShowError(TaxPayerManagementViewMessages.ERROR_DELETE, ex);
            }
        }

        /// <summary>
        /// When the list belongs to the current taxpayer, the current signer is read again
        /// afterwards.
        /// </summary>
        public void ShowSigningAuthorisedPeopleView()
        {
            int id = view.SelectedTaxPayerId;

            if (id == -1)
            {
                ShowNotSelected();
                return;
            }

            ISigningAuthorizedPeoplePresenter presenter = applicationController.GetPresenter<ISigningAuthorizedPeoplePresenter>();
            // TaxPayerId must be set before ShowView so the child presenter works on this
            // taxpayer; the view's handle becomes the owner of the signers window.
            presenter.TaxPayerId = id;
            presenter.ShowView(view.Win32Handle);

            // Only the current taxpayer's signer is refreshed here; for other taxpayers, the
            // selected signer is read when they are chosen in ChooseTaxPayer.
            if (IsCurrent(id))
                ApplicationController.SigningAuthorizedPerson = peopleRepository.GetSelected(id);
        }

        public void ChooseTaxPayer()
        {
            TaxPayer taxPayer = GetTaxPayerSelectedInView();
            if (taxPayer == null)
                return;

            // Both shared values are set together, so the current signer belongs to the current
            // taxpayer; they are written before the view closes, so code waiting on ShowDialog
            // sees them.
            ApplicationController.TaxPayer = taxPayer;
            ApplicationController.SigningAuthorizedPerson = peopleRepository.GetSelected(taxPayer.Id);
            SelectedTaxPayer = taxPayer;
            view.Close();
        }

        public void ViewChangedTaxPayer()
        {
            int id = view.SelectedTaxPayerId;
            // Example: with current id 3, selecting 3 gives false, selecting 5 gives true, and -1
            // gives false.
            view.DeleteEnabled = id != -1 && !IsCurrent(id);
        }

        /// <summary>
        /// The current taxpayer (or else the first one) is selected when the list opens.
        /// </summary>
        public void ShowView(bool showInTaskbar, IWin32Window parent)
        {
            UpdateTaxPayers();
            view.ShowInTaskbar = showInTaskbar;

            // If the current taxpayer's id is not among the loaded rows, no row ends up selected.
            if (ApplicationController.TaxPayer != null)
                view.SelectedTaxPayerId = ApplicationController.TaxPayer.Id;
            else if (TaxPayers.Count > 0)
                view.SelectedTaxPayerId = TaxPayers[0].Id;

            // Sets the Delete button for the initial selection before the dialog appears.
            ViewChangedTaxPayer();

            // Blocks until ChooseTaxPayer or Cancel closes the view or the user closes the window.
            if (parent != null)
                view.ShowDialog(parent);
            else
                view.ShowDialog();
        }

        public void Cancel()
        {
            view.Close();
        }

        public void ShowHelp()
        {
            try
            {
                // Any failure while opening help is swallowed so this dialog stays usable.
                helpPresenter.ShowView();
            }
            catch
            { }
        }

        #region ISplashSupportView Members

        /// <summary>
        /// Visibility, its change event and activation pass straight through to the view; handlers
        /// added here are attached to the view's own event.
        /// </summary>
        public bool Visible
        {
            get { return view.Visible; }
        }

        public event EventHandler VisibleChanged
        {
            add { view.VisibleChanged += value; }
            remove { view.VisibleChanged -= value; }
        }

        public void Activate()
        {
            view.Activate();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Static because the current taxpayer is static ApplicationController state; false
        /// whenever there is no current taxpayer, so with none, every row may be deleted.
        /// </summary>
        private static bool IsCurrent(int id)
        {
            return ApplicationController.TaxPayer != null && ApplicationController.TaxPayer.Id == id;
        }

        /// <summary>
        /// Shared by Edit and ChooseTaxPayer: tells the user and returns null when nothing is
        /// selected, otherwise loads the taxpayer by the selected id.
        /// </summary>
        private TaxPayer GetTaxPayerSelectedInView()
        {
            int id = view.SelectedTaxPayerId;

            if (id == -1)
            {
                ShowNotSelected();
                return null;
            }

            return repository.GetTaxPayerById(id);
        }

        private void ShowNotSelected()
        {
            view.ShowMessage(TaxPayerManagementViewMessages.TAX_PAYER_NOT_SER, ViewMessages.INFO, MessageType.Information);
        }

        private void ShowError(string message, Exception ex)
        {
            // Each error gets its own presenter from applicationController, which receives the
            // message, the common error title and the exception before it is shown.
            ErrorPres.IErrorPresenter errPresenter = applicationController.GetPresenter<ErrorPres.IErrorPresenter>();
            errPresenter.SetError(message, ViewMessages.ERROR, ex);
            errPresenter.ShowView();
        }

        #endregion
    }
}
