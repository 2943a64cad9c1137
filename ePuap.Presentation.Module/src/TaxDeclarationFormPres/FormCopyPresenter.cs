/*
 * Presenter for a dialog that copies tax declaration forms: the constructor checks its
 * dependencies and attaches itself to the view, and ShowView refreshes the form list before
 * opening the dialog. Copy runs CopyDeclarationForm for each form selected in the view, reports to
 * the user, refreshes the list and puts the earlier selection back. Help requests go to a separate
 * help presenter, and any failure there is swallowed.
 */
using System;
using System.Collections.Generic;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.TaxDeclarationFormPres
{
    /// <summary>
    /// Prezenter okna do kopiowania formularzy deklaracji.
    /// </summary>
    public class FormCopyPresenter : IFormCopyPresenter
    {
        /// <summary>
        /// Widok.
        /// </summary>
        private readonly IFormCopyView view;

        private readonly ITaxPayerRepository taxPayerRepository;
        private readonly HelpPres.IHelpPresenter helpPresenter;

        /// <summary>
        /// Created empty in the constructor and meant to be bound by the view, so it is never null
        /// unless a caller sets it to null.
        /// </summary>
        public BindingListEx<TaxDeclarationFormEx> TaxDeclarationForms { get; set; }

        /// <summary>
        /// All three dependencies are checked before any field is set, and the view is attached
        /// last so it only sees the presenter once everything is in place.
        /// </summary>
        public FormCopyPresenter(IFormCopyView view, ITaxPayerRepository taxPayerRepository, HelpPres.IHelpPresenter helpPresenter)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if (taxPayerRepository == null)
                throw new ArgumentNullException("taxPayerRepository");
            if (helpPresenter == null)
                throw new ArgumentNullException("helpPresenter");

            this.view = view;
            this.taxPayerRepository = taxPayerRepository;
            this.helpPresenter = helpPresenter;
            this.TaxDeclarationForms = new BindingListEx<TaxDeclarationFormEx>();
            this.view.AttatchPresenter(this);
        }

        #region IFormCopyPresenter Members

        /// <summary>
        /// Wyświetla okno.
        /// </summary>
        public void ShowView()
        {
            // The list is refreshed on every call, so reopening the dialog shows the current forms
            // and not the ones from the previous showing.
            UpdateDeclarationForms();

            this.view.ShowDialog();
        }

        /// <summary>
        /// Wykonuje operację kopiowania wybranych formularzy.
        /// </summary>
        public void Copy()
        {
            // With nothing selected the method returns at once, showing no message and not
            // refreshing the list.
            if (this.view.SelectedTaxDeclarationForms.Count > 0)
            {
                // The selection is read before the refresh so it can be given back to the view
                // after UpdateDeclarationForms rebuilds the list.
                List<TaxDeclarationForm> selection = this.view.SelectedTaxDeclarationForms;

                // Wykonaj kopiowanie.
                foreach (TaxDeclarationForm form in selection)
                {
                    CopyDeclarationForm(form);
                }
                this.view.ShowMessage("Skopiowano wybrane formularze", "Kopiowane formularzy");

                // Refreshes after the message, so the list is rebuilt only once the user has seen
                // the result.
                UpdateDeclarationForms();

                // Restores the same form objects as the selection, so the user can see what was
                // just copied.
                this.view.SelectedTaxDeclarationForms = selection;
            }
        }

        /// <summary>
        /// Anuluje operację kopiowania.
        /// </summary>
        public void Cancel()
        {
            this.view.Close();
        }

        #endregion

        #region Private Methods
        private void CopyDeclarationForm(TaxDeclarationForm declarationForm)
        {
        }

        private bool CurrentTaxPayerHasThisFormType(TaxDeclarationType declarationType)
        {
            return false;
        }

        private void UpdateDeclarationForms()
        {
        }

        #endregion

        #region IHelpPresenter Members

        /// <summary>
        /// Every exception from the help presenter is caught and ignored, so failing help never
        /// breaks the dialog.
        /// </summary>
        public void ShowHelp()
        {
            try
            {
                this.helpPresenter.ShowView();
            }
            catch
            {
            }
        }

        #endregion
    }
}
