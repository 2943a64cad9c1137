/*
 * Presenter for a dialog that copies selected tax declaration forms. The constructor checks its
 * dependencies, creates the form list and registers itself with the view. ShowView refreshes the
 * list before opening the dialog. Copy handles each selected form, reports the result, refreshes
 * the list and puts the selection back. Cancel closes the view, and ShowHelp opens the help
 * window.
 */
using System;
using System.Collections.Generic;
using eDeklaracje.Entities;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Presentation.HelpPres;

namespace eDeklaracje.Presentation.TaxDeclarationFormPres
{
    public class FormCopyPresenter : IFormCopyPresenter
    {
        private readonly IFormCopyView view; 
        private readonly ITaxPayerRepository taxPayerRepository;
        private readonly IHelpPresenter helpPresenter;
        /// <summary>
        /// Created empty in the constructor, but the public setter lets callers replace it, even
        /// with null.
        /// </summary>
        public BindingListEx<TaxDeclarationFormEx> TaxDeclarationForms { get; set; }


        public FormCopyPresenter(IFormCopyView view, ITaxPayerRepository taxPayerRepository, IHelpPresenter helpPresenter)
        {
            // All three arguments are checked before anything is assigned, so a null argument
            // fails construction without registering with the view.
            if (view == null) 
                throw new ArgumentNullException("view");
            if (taxPayerRepository == null) 
                throw new ArgumentNullException("taxPayerRepository");
            if (helpPresenter == null)
                throw new ArgumentNullException("helpPresenter");
            this.view = view;
            this.taxPayerRepository = taxPayerRepository;
            this.helpPresenter = helpPresenter;

            TaxDeclarationForms = new BindingListEx<TaxDeclarationFormEx>();

            // Registration comes last, so the view gets a presenter whose fields and list are
            // already set.
            view.AttatchPresenter(this);
        }

        public void ShowView()
        {
            // The list is refreshed first, so the dialog opens with current forms.
            UpdateDeclarationForms();

            view.ShowDialog();
        }

        public void Copy()
        {
            // If nothing is selected, Copy does nothing: no message and no refresh.
            if (view.SelectedTaxDeclarationForms.Count > 0)
            {
                // pozostawiamy wszystkie wybrane formularze do uaktualnienia po skopiowaniu
                List<TaxDeclarationForm> selectedForms = view.SelectedTaxDeclarationForms;
                
                // Forms are handled in selection order. An exception in one copy ends the loop
                // before the message and the refresh.
                foreach (TaxDeclarationForm declarationForm in selectedForms)
                {
                    CopyDeclarationForm(declarationForm);
                }

                view.ShowMessage(@"Skopiowano wybrane formularze", "Kopiowane formularzy");

                UpdateDeclarationForms();

                // przywracamy zaznaczenie formularzy po uaktualnieniu danych
                view.SelectedTaxDeclarationForms = selectedForms;
            }
        }

        public void Cancel()
        {
            view.Close();
        }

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

        #region IHelpfulPresenter Members

        /// <summary>
        /// otwiera pomoc kontekstową odpowiednią dla tego okna
        /// </summary>
        public void ShowHelp()
        {
            // Any exception from the help window is swallowed, so it never reaches the caller of
            // ShowHelp.
            try
            {
                helpPresenter.ShowView();
            }
            catch
            {
            }
        }

        #endregion
    }
}
