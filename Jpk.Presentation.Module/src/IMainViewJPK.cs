using System.Collections.Generic;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace Jpk.Presentation.Module
{
    /// <summary>
    /// The JPK module's view: folder tree with counts, document list, the selected document's
    /// details and the module's tool strip buttons.
    /// </summary>
    public interface IMainViewJPK
    {
        void AttachPresenter(IMainPresenterJPK presenter);

        string CurrentFolderName { set; }
        int TopVisibleRow { get; set; }

        /// <summary>
        /// Ids in list order; empty when nothing is selected.
        /// </summary>
        List<int> SelectedJpkDocumentSummaryIds { get; set; }

        /// <summary>
        /// Empty folders have no key.
        /// </summary>
        void UpdateJpkDocumentCountInFolders(Dictionary<Folder, int> jpkDocumentCountInFolders);
        JpkDocumentSummary JpkDocumentSummary { set; }
        MainViewButtonsController ButtonsController { set; }

        /// <summary>
        /// The presenter's data set has been refilled.
        /// </summary>
        void UpdateAfterDataRefresh();
        DialogResult ShowMessage(string message, string title, MessageType type);
        IWin32Window WindowHandle { get; }

        void InitializeModule();
        void IntsallInContainer(IModuleContainer container);
    }
}
