/*
 * Manages the signing-authorized people of the tax payer identified by TaxPayerId, shown through a
 * bindable list. Add and Edit open a child add/edit presenter from the application controller,
 * save its result through the repository, reload the list and reselect the person by Id. Delete
 * asks for confirmation first. SelectPerson marks the chosen person as selected for the tax payer.
 * Each change reloads the list through UpdatePeople, so TaxPayerId must be set before ShowView.
 */
using System;
using System.Windows.Forms;

using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    public class SigningAuthorizedPeoplePresenter : ISigningAuthorizedPeoplePresenter
    {
        private readonly ApplicationController applicationController;
        private readonly ISigningAuthorizedPeopleView view;
        private readonly ISigningAuthorizedPeopleRepository repository;

        /// <summary>
        /// The same instance is cleared and refilled on every reload, so bindings to it stay
        /// attached.
        /// </summary>
        public BindingListEx<SigningAuthorizedPerson> SigningAuthorisedPeople { get; private set; }
        public int TaxPayerId { get; set; }

        public SigningAuthorizedPeoplePresenter
        (
            ApplicationController applicationController,
            ISigningAuthorizedPeopleView view,
            ISigningAuthorizedPeopleRepository repository
        )
        {
            if (applicationController == null)
                throw new ArgumentNullException("applicationController");

            if (view == null)
                throw new ArgumentNullException("view");

            if (repository == null)
                throw new ArgumentNullException("repository");

            this.applicationController = applicationController;
            this.view = view;
            this.repository = repository;

            SigningAuthorisedPeople = new BindingListEx<SigningAuthorizedPerson>();
            view.AttachPresenter(presenter: this);
        }

        public void Add()
        {
            try
            {
                ISigningAuthorizedPersonAddEditPresenter presenter =
                    applicationController.GetPresenter<ISigningAuthorizedPersonAddEditPresenter>();
                // The child presenter gets the tax payer id so the new person is tied to the same
                // tax payer.
                presenter.TaxPayerId = TaxPayerId;

                if (presenter.ShowView(hWnd: view.Win32Handle))
                {
                    SigningAuthorizedPerson person = presenter.Person;

                    // The repository is written only when the child dialog's ShowView returns
                    // true.
                    repository.Add(person);
                    UpdatePeople();

                    // Reselection happens after the reload because the list was rebuilt from the
                    // repository.
                    view.SelectedPersonId = person.Id;
                }
            }
            catch (Exception ex)
            {
                var errPresenter =
                    applicationController.GetPresenter<ErrorPres.IErrorPresenter>();
                // Errors from opening the dialog or saving go to the error presenter together with
                // the exception.
                errPresenter.SetError(SigningAuthorisedPeopleViewMessages.ERROR_ADD, ViewMessages.ERROR, ex);
                errPresenter.ShowView();
            }
        }

        public void Edit()
        {
            try
            {
                SigningAuthorizedPerson personToEdit = view.SelectedPerson;

                // With no selection Edit does nothing and shows no message.
                if (personToEdit != null)
                {
                    ISigningAuthorizedPersonAddEditPresenter presenter =
                        applicationController.GetPresenter<ISigningAuthorizedPersonAddEditPresenter>();
                    presenter.Person = personToEdit;

                    if (presenter.ShowView(hWnd: view.Win32Handle))
                    {
                        SigningAuthorizedPerson person = presenter.Person;

                        repository.Edit(person);
                        UpdatePeople();

                        view.SelectedPersonId = person.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                var errPresenter =
                    applicationController.GetPresenter<ErrorPres.IErrorPresenter>();
                errPresenter.SetError(SigningAuthorisedPeopleViewMessages.ERROR_EDIT, ViewMessages.ERROR, ex);
                errPresenter.ShowView();
            }
        }

        public void Delete()
        {
            int selectedId = view.SelectedPersonId;

            // A value of -1 means no person is selected.
            if (selectedId == -1)
                return;

            DialogResult result =
                view.ShowMessage(SigningAuthorisedPeopleViewMessages.PERSON_DELETE_QUESTION, SigningAuthorisedPeopleViewMessages.PERSON_DELETE_TITLE, MessageType.Question);

            if (result == DialogResult.Yes)
            {
                try
                {
                    // Only a Yes answer reaches the repository; any exception while deleting or
                    // reloading becomes an error message.
                    repository.Delete(selectedId);
                    UpdatePeople();
                }
                catch
                {
                    view.ShowMessage(SigningAuthorisedPeopleViewMessages.ERROR_DELETE, SigningAuthorisedPeopleViewMessages.PERSON_DELETE_TITLE, MessageType.Error);
                }
            }
        }

        public void SelectPerson()
        {
            SigningAuthorizedPerson person = view.SelectedPerson;

            if (person != null)
            {
                // The person is marked as selected for the current tax payer, then the list is
                // reloaded and the same person reselected by Id.
                repository.SetSelected(TaxPayerId, view.SelectedPerson);
                UpdatePeople();
                view.SelectedPersonId = person.Id;
            }
            else
            {
                // Called with no selection, SelectPerson reports an error instead of changing
                // anything.
                view.ShowMessage(SigningAuthorisedPeopleViewMessages.ERROR_SET_SELECTED, ViewMessages.ERROR, MessageType.Error);
            }
        }

        public void ShowView(IWin32Window hWnd)
        {
            // Loading before the dialog opens ensures it shows the current repository contents for
            // TaxPayerId.
            UpdatePeople();
            view.ShowDialog(hWnd: hWnd);
        }

        #region Helper Methods

        public void UpdatePeople()
        {
            SigningAuthorisedPeople.Clear();
            // Fetches all people of the current TaxPayerId, so a change of TaxPayerId takes effect
            // only on the next reload.
            SigningAuthorisedPeople.AddRange(repository.GetAll(TaxPayerId));
        }

        #endregion
    }
}
