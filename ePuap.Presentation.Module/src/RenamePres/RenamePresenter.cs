/*
 * Lets the user rename one EPuapDocument in a modal dialog. The caller sets EPuapDocument, then
 * calls ShowView, which loads the current CustomName into the view and, on OK, writes the edited
 * name back and saves the document through the repository. ShowHelp opens the help presenter.
 */
using System;
using System.Windows.Forms;

using eDeklaracje.DataAccess.Contracts;
using ePuap.Presentation.Module.HelpPres;
using eDeklaracje.Model;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.RenamePres
{	
	public class RenamePresenter : IRenamePresenter
	{
		private readonly IRenameView view;
        private readonly IEPuapDocumentRepository documentRepository;
        private IHelpPresenter helpPres;


        public RenamePresenter(IRenameView view, IEPuapDocumentRepository documentRepository, IHelpPresenter helpPres)
		{
            if (view == null) throw new ArgumentNullException("view");
            if (documentRepository == null) throw new ArgumentNullException("documentRepository");
            if (helpPres == null) throw new ArgumentNullException("helpPres");

			this.view = view;
            this.documentRepository = documentRepository;
            this.helpPres = helpPres;
		}

        /// <summary>
        /// Must be set before ShowView, which reads CustomName from it straight away.
        /// </summary>
        public EPuapDocument EPuapDocument { get; set; }


        public bool ShowView()
        {
            view.EPuapDocumentName = EPuapDocument.CustomName;

            DialogResult dialogResult = view.ShowDialog();
            // Any other result, such as Cancel, leaves the document unchanged and unsaved.
            if (dialogResult == DialogResult.OK)
            {
                EPuapDocument.CustomName = view.EPuapDocumentName;

                documentRepository.UpdateEPuapDocument(EPuapDocument);

                return true;
            }
            else
                return false;
        }


        public void ShowHelp()
        {
            // Any exception from opening help is caught and discarded, so it never reaches the
            // caller.
            try
            {
                helpPres.ShowView();
            }
            catch
            {
            }
        }
    }
}
