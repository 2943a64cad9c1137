using System.Collections.Generic;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module
{
    /// <summary>
    /// The ePUAP module's view in the main window: folders with their document counts, the
    /// current folder's documents, the selected one's details and the module's buttons.
    /// </summary>
    public interface IMainViewEPuap : IWin32Window
    {
        void AttachPresenter(IMainPresenterEPuap presenter);
        string CurrentFolderName { set; }
        int TopVisibleRow { get; set; }
        /// <summary>
        /// Never null; empty when nothing is selected.
        /// </summary>
        List<int> SelectedDocumentSummaryIds { get; set; }
        /// <summary>
        /// Folders without documents are absent from the dictionary.
        /// </summary>
        void UpdateDocumentCountInFolders(Dictionary<Folder, int> documentCountInFolders);
        /// <summary>
        /// Null clears the details.
        /// </summary>
        EPuapDocumentSummary EPuapDocumentSummary { set; }
        MainViewButtonsController ButtonsController { set; }
        /// <summary>
        /// Shows the presenter's data set again after it was refilled.
        /// </summary>
        void UpdateAfterDataRefresh();
        DialogResult ShowMessage(string message, string title, MessageType type);
        /// <summary>
        /// The path chosen for the document's file; null or empty when cancelled.
        /// </summary>
        string ShowSaveDocumentAs(EPuapDocument document);
        void InitializeModule();
        void IntsallInContainer(IModuleContainer container);
    }
}
