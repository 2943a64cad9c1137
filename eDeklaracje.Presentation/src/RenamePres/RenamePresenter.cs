/*
 * Shows the rename dialog with the declaration's current name. On OK it writes the new name into
 * that same TaxDeclaration object and stores the object through the repository. Help is passed on
 * to the help presenter.
 */
using System;
using System.Windows.Forms;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.Presentation.HelpPres;

namespace eDeklaracje.Presentation.RenamePres
{
    /// <summary>
    /// Renames a declaration; TaxDeclaration must be set before ShowView.
    /// </summary>
    public class RenamePresenter : IRenamePresenter
    {
        private readonly IRenameView view;
        private readonly ITaxDeclarationRepository repository;
        private readonly IHelpPresenter helpPresenter;

        public RenamePresenter(IRenameView view, ITaxDeclarationRepository repository, IHelpPresenter helpPresenter)
        {
            if (view == null) throw new ArgumentNullException("view");
            if (repository == null) throw new ArgumentNullException("repository");
            if (helpPresenter == null) throw new ArgumentNullException("helpPresenter");
            this.view = view;
            this.repository = repository;
            this.helpPresenter = helpPresenter;
        }

        public TaxDeclaration TaxDeclaration { get; set; }

        /// <summary>
        /// True when the name was changed and stored.
        /// </summary>
        public bool ShowView()
        {
            // TaxDeclaration must be set; a null one throws here before any dialog appears.
            view.TaxDeclarationName = TaxDeclaration.CustomName;
            // Any result other than OK leaves the declaration unchanged.
            if (view.ShowDialog() != DialogResult.OK)
                return false;
            TaxDeclaration.CustomName = view.TaxDeclarationName;
            // If the update throws, the exception reaches the caller with CustomName already
            // changed on the object.
            repository.UpdateTaxDeclaration(TaxDeclaration);
            return true;
        }

        public void ShowHelp()
        {
            helpPresenter.ShowView();
        }
    }
}
