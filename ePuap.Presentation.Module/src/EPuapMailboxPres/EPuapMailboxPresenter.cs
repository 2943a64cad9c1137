/*
 * Manages a dialog listing ePUAP mailboxes, used both as a plain management window and as a picker
 * that returns a chosen mailbox. The presenter keeps one bindable list, refills it from the
 * repository before each display and after every add, edit or delete, and reads or sets the
 * highlighted row through the view's selected id, where -1 means nothing is selected. Adding and
 * editing go through a separate add/edit presenter obtained from the application controller; its
 * EPuapMailbox result, when not null, is written to the repository. Failures in add, edit and
 * delete are caught and reported through an error presenter rather than passed to the caller.
 */
using System;
using System.Collections.Generic;
using eDeklaracje.Entities;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using ePuap.Presentation.Module.ErrorPres;

namespace ePuap.Presentation.Module.EPuapMailboxPres
{
    public class EPuapMailboxPresenter : IEPuapMailboxPresenter
    {
        private readonly IApplicationController applicationController;
        private readonly IEPuapMailboxView view;
        private readonly IEPuapMailboxRepository repository;

        /// <summary>
        /// Created once in the constructor and afterwards only cleared and refilled, so anything
        /// bound to this list keeps the same instance.
        /// </summary>
        public BindingListEx<EPuapMailbox> EPuapMailboxes { get; private set; }
        /// <summary>
        /// Set by Select from the repository and reset to null by Cancel; after the modal
        /// ShowDialog returns it holds whatever the last of these set.
        /// </summary>
        public EPuapMailbox SelectedMailbox { get; private set; }

        public EPuapMailboxPresenter(IApplicationController applicationController, IEPuapMailboxView view, IEPuapMailboxRepository repository)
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

            EPuapMailboxes = new BindingListEx<EPuapMailbox>();

            // Attaching comes last so the view can call back into a fully initialised presenter.
            this.view.AttachPresenter(this);
        }
        #region IEPuapMailboxPresenter Members

        public void ShowView(bool showInTaskbar, System.Windows.Forms.IWin32Window parent)
        {
            // The list is reloaded before showing; in this mode the OK and Cancel buttons are
            // hidden, unlike in ShowSearchView.
            UpdateEPuapMailboxes();
            view.ShowOKButton = false;
            view.ShowCancelButton = false;
            if (parent != null)
                view.ShowDialog(parent);
            else
                view.ShowDialog();
        }

        public void ShowSearchView(bool showInTaskbar, System.Windows.Forms.IWin32Window parent)
        {
            UpdateEPuapMailboxes();
            // Search mode shows the OK and Cancel buttons so the dialog can end with a chosen
            // mailbox or with none.
            view.ShowOKButton = true;
            view.ShowCancelButton = true;
            if (parent != null)
                view.ShowDialog(parent);
            else
                view.ShowDialog();
        }

        #endregion

        #region IEPuapMailboxPresenter Members

        public void Select()
        {
            // Looks up the view's current selected id without checking for -1, then closes the
            // dialog.
            SelectedMailbox = repository.GetEPuapMailboxById(view.SelectedEPuapMailboxId);
            view.Close();
        }

        public void Cancel()
        {
            // Clearing means a caller reading SelectedMailbox after the dialog sees null, even if
            // an earlier Select had set it.
            SelectedMailbox = null;
            view.Close();
        }

        public void UpdateEPuapMailboxes()
        {
            // Clearing and re-adding in place, instead of assigning a new list, keeps existing
            // data bindings on EPuapMailboxes valid.
            EPuapMailboxes.Clear();
            EPuapMailboxes.AddRange(
                repository.GetAllEPuapMailbox());
        }

        public void Add()
        {
            try
            {
                IEPuapMailboxAddEditPresenter addPresenter = applicationController.GetPresenter<IEPuapMailboxAddEditPresenter>();
                addPresenter.ShowAddView(view);
                EPuapMailbox entity = addPresenter.EPuapMailbox;
                // A null result from the add view leaves the repository and the list untouched.
                if (entity != null)
                {
                    repository.AddEPuapMailbox(entity);
                    // The list is reloaded before the new id is selected so that row is present
                    // when the view looks it up.
                    UpdateEPuapMailboxes();
                    view.SelectedEPuapMailboxId = entity.Id;
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errPresenter.SetError("Wystąpił błąd przy dodawaniu skrzynki ePUAP.", ViewMessages.ERROR, ex);
                errPresenter.ShowView();
            }
        }

        public void Edit()
        {
            try
            {
                Int32 id = view.SelectedEPuapMailboxId;

                // -1 is the view's no-selection value; with nothing selected Edit does nothing.
                if (id != -1)
                {
                    IEPuapMailboxAddEditPresenter editPresenter = applicationController.GetPresenter<IEPuapMailboxAddEditPresenter>();
                    EPuapMailbox entity = repository.GetEPuapMailboxById(id);
                    editPresenter.ShowEditView(entity, view);
                    // The edit presenter's result replaces the loaded entity; a null result skips
                    // the update.
                    entity = editPresenter.EPuapMailbox;
                    if (entity != null)
                    {
                        repository.UpdateEPuapMailbox(entity);
                        UpdateEPuapMailboxes();
                        view.SelectedEPuapMailboxId = entity.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                IErrorPresenter errPresenter = applicationController.GetPresenter<IErrorPresenter>();
                errPresenter.SetError("Wystąpił błąd przy edycji skrzynki ePUAP.", ViewMessages.ERROR, ex);
                errPresenter.ShowView();
            }
        }

        public void Delete()
        {
            Int32 id = view.SelectedEPuapMailboxId;
            if (id != -1)
            {
                // Deletion needs a Yes answer; No leaves the data unchanged. Only the repository
                // call and the reload are inside the try, so errors there go to the error
                // presenter.
                System.Windows.Forms.DialogResult result = view.ShowMessage("Czy usunąć dane skrzynki ePUAP?", "Usuwanie skrzynki ePUAP", MessageType.YesNo);
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    try
                    {
                        repository.DeleteEPuapMailbox(id);
                        UpdateEPuapMailboxes();
                    }
                    catch (Exception ex)
                    {
                        IErrorPresenter errPresenter = applicationController.GetPresenter<IErrorPresenter>();
                        errPresenter.SetError("Wystąpił błąd przy usuwaniu skrzynki ePUAP.", ViewMessages.ERROR, ex);
                        errPresenter.ShowView();
                    }
                }
            }
        }
        #endregion
    }
}
