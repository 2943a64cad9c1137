/*
 * Main window contracts. IMainView is the shell: it has a title, action names, toggles for the
 * register, license-update and backup buttons, program update feedback, and one method per module,
 * each given that module's presenter. IMainViewDeclarations is the declarations module view. It
 * holds the top visible row, the selected summary ids, the current folder name and the per-folder
 * counts, and it is installed into an IModuleContainer.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Presentation.SplashPres;

namespace eDeklaracje.Presentation
{
    public interface IMainView : IView, ISplashSupportView
    {
        string Title { get; set; }
        /// <summary>
        /// Set-only, so the view receives names keyed by MainViewActionsEnum but offers no way to
        /// read them back.
        /// </summary>
        Dictionary<MainViewActionsEnum, string> ActionNames { set; }

        DialogResult ShowMessage(string message, string title, MessageType type);

        bool ShowRegisterButton { get; set; }
        bool ShowUpdateLicenseButton { get; set; }
        bool ShowBackupDBButton { get; set; }

        /// <summary>
        /// Exposes the window as an IWin32Window, so other dialogs can use it as their owner.
        /// </summary>
        IWin32Window Win32Handle { get; }

        void ShowProgramUpdateProgress(int progressPercentage);
        void ShowProgramUpdateCompleted();
        void ShowProgramUpdateError();

        void AttachPresenter(IMainPresenter presenter);

        /// <summary>
        /// Each module method receives the presenter of the module to show.
        /// </summary>
        void ShowModuleDeclarations(IModulePresenter modulePresenter);
        void ShowModuleJPK(IModulePresenter modulePresenter);
        void ShowModuleEPuap(IModulePresenter modulePresenter);
        void ShowModuleKRS(IModulePresenter modulePresenter);
    }
    public interface IMainViewDeclarations : IView
	{
        /// <summary>
        /// Both get and set are available, so the presenter can read the first visible row and
        /// later put it back.
        /// </summary>
        int TopVisibleRow { get; set; }
        /// <summary>
        /// A list of ids, so several summaries can be selected at once.
        /// </summary>
        List<int> SelectedTaxDeclarationSummaryIds { get; set; }

        /// <summary>
        /// Set-only: the view is handed a MainViewButtonsController and never returns it.
        /// </summary>
        MainViewButtonsController ButtonsController { set; }

        string CurrentFolderName { get; set; }
        Entities.TaxDeclarationSummary TaxDeclarationSummary { set; }

		Dictionary<MainViewActionsEnum, string> ActionNames { set; }

        DialogResult ShowMessage(string message, string title, MessageType type);

        /// <summary>
        /// The form type is fully qualified because its namespace is not imported in this file.
        /// </summary>
        void UpdateTaxDeclarationFilter(IEnumerable<eDeklaracje.TaxDeclarationFormContracts.ITaxDeclarationFormType> formTypes);
        void AttachPresenter(IMainPresenterDeclarations presenter);
        /// <summary>
        /// Maps each folder to its number of declarations.
        /// </summary>
        void UpdateTaxDeclarationCountInFolders(Dictionary<Entities.Folder, int> taxDeclarationCountInFolders);
        void UpdateAfterDataRefresh();
        void IntsallInContainer(IModuleContainer container);
        void InitializeModule();
    }
}
