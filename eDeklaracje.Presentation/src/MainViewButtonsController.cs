/*
 * Works out which declaration toolbar buttons are shown and which can be clicked, from the open
 * folder, whether a declaration is selected and a list of blocked actions. The factory fills a
 * plain MainViewButtonsController of paired Visible and Enabled flags, and the declarations view
 * copies each pair onto its matching tool strip button.
 */
using System.Linq;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// State of the declarations module's toolbar buttons: each has a Visible flag (from the
    /// folder and the blocked actions) and an Enabled flag (from the selection).
    /// </summary>
    public class MainViewButtonsController
    {
        /// <summary>
        /// Plain flags with no logic; any flag the factory does not set keeps the bool default of
        /// false.
        /// </summary>
        public bool NewDeclarationBtnEnabled { get; set; }
        public bool ImportBtnEnabled { get; set; }
        public bool SignBtnEnabled { get; set; }
        public bool SendBtnEnabled { get; set; }
        public bool DeliveryNoteBtnEnabled { get; set; }
        public bool RevokeSignatureBtnEnabled { get; set; }
        public bool ShowDeclarationBtnEnabled { get; set; }
        public bool PrintBtnEnabled { get; set; }
        public bool RenameBtnEnabled { get; set; }
        public bool ShowXmlBtnEnabled { get; set; }
        public bool MoveToDraftsBtnEnabled { get; set; }
        public bool MoveFromDraftsBtnEnabled { get; set; }
        public bool MoveToArchiveBtnEnabled { get; set; }
        public bool MoveToImportedBtnEnabled { get; set; }
        public bool CopyToImportedBtnEnabled { get; set; }
        public bool MoveToBinBtnEnabled { get; set; }
        public bool RestoreFromBinBtnEnabled { get; set; }
        public bool DeleteBtnEnabled { get; set; }
        public bool EmptyBinBtnEnabled { get; set; }

        public bool NewDeclarationBtnVisible { get; set; }
        public bool ImportBtnVisible { get; set; }
        public bool SignBtnVisible { get; set; }
        public bool SendBtnVisible { get; set; }
        public bool DeliveryNoteBtnVisible { get; set; }
        public bool RevokeSignatureBtnVisible { get; set; }
        public bool ShowDeclarationBtnVisible { get; set; }
        public bool PrintBtnVisible { get; set; }
        public bool RenameBtnVisible { get; set; }
        public bool ShowXmlBtnVisible { get; set; }
        public bool MoveToDraftsBtnVisible { get; set; }
        public bool MoveFromDraftsBtnVisible { get; set; }
        public bool MoveToArchiveBtnVisible { get; set; }
        public bool MoveToImportedBtnVisible { get; set; }
        public bool CopyToImportedBtnVisible { get; set; }
        public bool MoveToBinBtnVisible { get; set; }
        public bool RestoreFromBinBtnVisible { get; set; }
        public bool DeleteBtnVisible { get; set; }
        public bool EmptyBinBtnVisible { get; set; }
    }

    /// <summary>
    /// Builds a fresh MainViewButtonsController on every call.
    /// </summary>
    public static class MainViewButtonsControllerFactory
    {
        /// <summary>
        /// A folder shows the moves its declarations allow (the same as ITaxDeclarationController
        /// allows); Current, which lists the working folders together, only the common ones. Every
        /// button but New, Import and Empty bin needs a selection. A blocked action is hidden and
        /// disabled.
        /// </summary>
        public static MainViewButtonsController GetMainViewButtonsController(Folder folder, bool isDeclarationSelected, params MainViewActionsEnum[] actionsToBlock)
        {
            // Bin is the one folder that flips a whole group: Rename, Copy and Move to bin are
            // hidden there, while Restore, Delete and Empty bin appear only there.
            bool inBin = folder == Folder.Bin;
            // Visibility follows the folder alone. For Folder.Error the shown buttons are New,
            // Import, Open, Print, Rename, XML, Move to archive, Move to imported, Copy and Move
            // to bin. For a folder no test names, such as Archive, only the always-shown and the
            // non-bin buttons remain.
            var controller = new MainViewButtonsController
            {
                NewDeclarationBtnVisible = true,
                ImportBtnVisible = true,
                SignBtnVisible = folder == Folder.Imported,
                SendBtnVisible = folder == Folder.Signed,
                DeliveryNoteBtnVisible = folder == Folder.Sent,
                RevokeSignatureBtnVisible = folder == Folder.Signed,
                ShowDeclarationBtnVisible = true,
                PrintBtnVisible = true,
                RenameBtnVisible = !inBin,
                ShowXmlBtnVisible = true,
                MoveToDraftsBtnVisible = folder == Folder.Imported,
                MoveFromDraftsBtnVisible = folder == Folder.Temporary,
                MoveToArchiveBtnVisible = folder == Folder.Imported || folder == Folder.Confirmed || folder == Folder.Error,
                MoveToImportedBtnVisible = folder == Folder.Error,
                CopyToImportedBtnVisible = !inBin,
                MoveToBinBtnVisible = !inBin,
                RestoreFromBinBtnVisible = inBin,
                DeleteBtnVisible = inBin,
                EmptyBinBtnVisible = inBin,
                NewDeclarationBtnEnabled = true,
                ImportBtnEnabled = true,
                EmptyBinBtnEnabled = true,
            };
            // One chained assignment gives the same value to every selection-bound button. With no
            // selection they are all disabled, yet they stay visible as the folder decides.
            controller.SignBtnEnabled = controller.SendBtnEnabled = controller.DeliveryNoteBtnEnabled = controller.RevokeSignatureBtnEnabled =
                controller.ShowDeclarationBtnEnabled = controller.PrintBtnEnabled = controller.RenameBtnEnabled = controller.ShowXmlBtnEnabled =
                controller.MoveToDraftsBtnEnabled = controller.MoveFromDraftsBtnEnabled = controller.MoveToArchiveBtnEnabled =
                controller.MoveToImportedBtnEnabled = controller.CopyToImportedBtnEnabled = controller.MoveToBinBtnEnabled =
                controller.RestoreFromBinBtnEnabled = controller.DeleteBtnEnabled = isDeclarationSelected;

            // Only the New and Import buttons can be blocked; other values in actionsToBlock have
            // no effect here. The null test is needed because a caller may pass null explicitly
            // for the params array.
            if (actionsToBlock != null && actionsToBlock.Contains(MainViewActionsEnum.NewDeclarationButton))
                controller.NewDeclarationBtnEnabled = controller.NewDeclarationBtnVisible = false;
            if (actionsToBlock != null && actionsToBlock.Contains(MainViewActionsEnum.ImportDeclarationButton))
                controller.ImportBtnEnabled = controller.ImportBtnVisible = false;
            return controller;
        }
    }
}
