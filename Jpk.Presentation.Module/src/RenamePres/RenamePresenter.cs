/*
 * Lets the user rename one JPK document, which must be assigned to JpkDocument before ShowView.
 * ShowView copies the current name into the view, shows the dialog, and on OK writes the edited
 * name back to the entity and saves it through the repository. ShowHelp opens the help presenter
 * and ignores any exception it raises.
 */
using System;
using eDeklaracje.Entities;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Common;

namespace Jpk.Presentation.Module.RenamePres
{
    public class RenamePresenter : IRenamePresenter
    {
        private readonly IRenameView view;
        private readonly IJpkDocumentRepository documentRepository;
        private HelpPres.IHelpPresenter helpPres;

        public RenamePresenter(IRenameView view, IJpkDocumentRepository documentRepository, HelpPres.IHelpPresenter helpPres)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if(documentRepository==null)
            {
                throw new ArgumentNullException("documentRepository");
            }
            if (helpPres == null)
            {
                throw new ArgumentNullException("helpPres");
            }
            this.view = view;
            this.documentRepository = documentRepository;
            this.helpPres = helpPres;
        }

        #region IRenamePresenter Members

        public JpkDocument JpkDocument { get; set; }

        /// <summary>
        /// Pokazuje okno dialogowe do zmiany nazwy pliku.
        /// </summary>
        /// <returns>Zwraca <c>true</c>, gdy operatorowi udalo sie zmienic nazwe pliku; w przeciwnym przypadku <c>false</c>.</returns>
        public bool ShowView()
        {
            // A null JpkDocument throws here.
            view.JpkDocumentName = JpkDocument.CustomName;

            var result = view.ShowDialog();

            // Only OK saves. The entity's name is changed before UpdateJpkDocument, so if saving
            // throws, the object already holds the new name.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                JpkDocument.CustomName = view.JpkDocumentName;
                documentRepository.UpdateJpkDocument(JpkDocument);

                return true;
            }

            return false;
        }

        public void ShowHelp()
        {
            // Any failure while showing help is swallowed and never reaches the caller.
            try
            {
                helpPres.ShowView();
            }
            catch
            {
            }
        }

        #endregion

    }
}
