/*
 * Builds the main-view button state for the folder being shown and whether a declaration is
 * selected. The public entry point picks one of seven private builders by folder. Each builder
 * sets all twenty flags. Visible flags depend only on the folder, while most Enabled flags follow
 * the selection flag, so selection-dependent buttons stay shown but greyed out when nothing is
 * selected. Blocked actions are applied afterwards, so they override whatever the folder builder
 * chose.
 */
using System;
using System.Linq;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module
{
  public static class MainViewButtonsControllerFactory
  {
    /// <summary>
    /// Returns a new controller on every call, so callers may change it freely. For example,
    /// Folder.Sent with no selection and ImportDeclarationButton blocked gives a delivery-note
    /// button that is shown but disabled, and an import button that is hidden and disabled.
    /// </summary>
    public static MainViewButtonsController GetMainViewButtonsController(Folder folder, bool isDocumentSelected, params MainViewActionsEnum[] actionsToBlock)
    {
     MainViewButtonsController controller;

      // Each case hands the selection flag to exactly one builder; the builders share no state.
      switch (folder)
      {
        case Folder.Archive:
          controller = GetControllerForFolderArchive(isDocumentSelected);
          break;
        case Folder.Bin:
          controller = GetControllerForFolderBin(isDocumentSelected);
          break;
        case Folder.Confirmed:
         controller = GetControllerForFolderConfirmed(isDocumentSelected);
          break;
        case Folder.Current:
          controller = GetControllerForFolderCurrent(isDocumentSelected);
          break;
        case Folder.Error:
          controller = GetControllerForFolderError(isDocumentSelected);
          break;
        case Folder.Imported:
           controller = GetControllerForFolderImported(isDocumentSelected);
          break;
        case Folder.Sent:
          controller = GetControllerForFolderSent(isDocumentSelected);
          break;
        default:
          // Any Folder value without a case ends here, so adding a folder value requires a
          // matching case and builder.
          throw new Exception("invalid folder");
      }

      // A null array can only arrive when a caller passes null explicitly; omitting the argument
      // gives an empty array, which passes this check and blocks nothing.
      if (actionsToBlock != null)
      {
        // Only ImportDeclarationButton is acted on here; any other value in actionsToBlock leaves
        // the controller unchanged.
        if (actionsToBlock.Contains(MainViewActionsEnum.ImportDeclarationButton))
        {
          // Both flags are cleared, so the button is hidden and also reports itself disabled,
          // overriding the true values every folder builder sets.
          controller.ImportBtnEnabled = false;
          controller.ImportBtnVisible = false;
        }
      }

     

      return controller;
    }

    /// <summary>
    /// Archive offers move-to-bin, print and show, each enabled only with a selection; it is the
    /// same flag set as Current.
    /// </summary>
    private static MainViewButtonsController GetControllerForFolderArchive(bool isDeclarationSelected)
    {
      MainViewButtonsController controller = new MainViewButtonsController
      {
        DeleteBtnEnabled = false,
        DeleteBtnVisible = false,
        DeliveryNoteBtnEnabled = false,
        DeliveryNoteBtnVisible = false,
        ImportBtnEnabled = true,
        ImportBtnVisible = true,
        MoveToArchiveBtnEnabled = false,
        MoveToArchiveBtnVisible = false,
        MoveToBinBtnEnabled = isDeclarationSelected,
        MoveToBinBtnVisible = true,
        MoveToImportedBtnEnabled = false,
        MoveToImportedBtnVisible = false,
        PrintBtnEnabled = isDeclarationSelected,
        PrintBtnVisible = true,
        RestoreFromBinBtnEnabled = false,
        RestoreFromBinBtnVisible = false,
        SendBtnEnabled = false,
        SendBtnVisible = false,
        ShowDeclarationBtnEnabled = isDeclarationSelected,
        ShowDeclarationBtnVisible = true
      };

      return controller;
    }
    /// <summary>
    /// Bin is the only folder that shows delete and restore and hides move-to-bin; delete, restore,
    /// print and show are enabled only when a declaration is selected.
    /// </summary>
    private static MainViewButtonsController GetControllerForFolderBin(bool isDeclarationSelected)
    {
      MainViewButtonsController controller = new MainViewButtonsController
      {
        DeleteBtnEnabled = isDeclarationSelected,
        DeleteBtnVisible = true,
        DeliveryNoteBtnEnabled = false,
        DeliveryNoteBtnVisible = false,
        ImportBtnEnabled = true,
        ImportBtnVisible = true,
        MoveToArchiveBtnEnabled = false,
        MoveToArchiveBtnVisible = false,
        MoveToBinBtnEnabled = false,
        MoveToBinBtnVisible = false,
        MoveToImportedBtnEnabled = false,
        MoveToImportedBtnVisible = false,
        PrintBtnEnabled = isDeclarationSelected,
        PrintBtnVisible = true,
        RestoreFromBinBtnEnabled = isDeclarationSelected,
        RestoreFromBinBtnVisible = true,
        SendBtnEnabled = false,
        SendBtnVisible = false,
        ShowDeclarationBtnEnabled = isDeclarationSelected,
        ShowDeclarationBtnVisible = true
      };

      return controller;
    }
    /// <summary>
    /// Confirmed is the only folder that shows move-to-archive, enabled with a selection, alongside
    /// move-to-bin, print and show.
    /// </summary>
    private static MainViewButtonsController GetControllerForFolderConfirmed(bool isDeclarationSelected)
    {
      MainViewButtonsController controller = new MainViewButtonsController
      {
        DeleteBtnEnabled = false,
        DeleteBtnVisible = false,
        DeliveryNoteBtnEnabled = false,
        DeliveryNoteBtnVisible = false,
        ImportBtnEnabled = true,
        ImportBtnVisible = true,
        MoveToArchiveBtnEnabled = isDeclarationSelected,
        MoveToArchiveBtnVisible = true,
        MoveToBinBtnEnabled = isDeclarationSelected,
        MoveToBinBtnVisible = true,
        MoveToImportedBtnEnabled = false,
        MoveToImportedBtnVisible = false,
        PrintBtnEnabled = isDeclarationSelected,
        PrintBtnVisible = true,
        RestoreFromBinBtnEnabled = false,
        RestoreFromBinBtnVisible = false,
        SendBtnEnabled = false,
        SendBtnVisible = false,
        ShowDeclarationBtnEnabled = isDeclarationSelected,
        ShowDeclarationBtnVisible = true
      };

      return controller;
    }
    /// <summary>
    /// Current shows only the buttons common to the non-bin folders: import, move-to-bin, print and
    /// show.
    /// </summary>
    private static MainViewButtonsController GetControllerForFolderCurrent(bool isDeclarationSelected)
    {
      MainViewButtonsController controller = new MainViewButtonsController
      {
        DeleteBtnEnabled = false,
        DeleteBtnVisible = false,
        DeliveryNoteBtnEnabled = false,
        DeliveryNoteBtnVisible = false,
        ImportBtnEnabled = true,
        ImportBtnVisible = true,
        MoveToArchiveBtnEnabled = false,
        MoveToArchiveBtnVisible = false,
        MoveToBinBtnEnabled = isDeclarationSelected,
        MoveToBinBtnVisible = true,
        MoveToImportedBtnEnabled = false,
        MoveToImportedBtnVisible = false,
        PrintBtnEnabled = isDeclarationSelected,
        PrintBtnVisible = true,
        RestoreFromBinBtnEnabled = false,
        RestoreFromBinBtnVisible = false,
        SendBtnEnabled = false,
        SendBtnVisible = false,
        ShowDeclarationBtnEnabled = isDeclarationSelected,
        ShowDeclarationBtnVisible = true
      };

      return controller;
    }
    /// <summary>
    /// Error adds move-to-imported on top of the Current set, enabled only with a selection.
    /// </summary>
    private static MainViewButtonsController GetControllerForFolderError(bool isDeclarationSelected)
    {
      MainViewButtonsController controller = new MainViewButtonsController
      {
        DeleteBtnEnabled = false,
        DeleteBtnVisible = false,
        DeliveryNoteBtnEnabled = false,
        DeliveryNoteBtnVisible = false,
        ImportBtnEnabled = true,
        ImportBtnVisible = true,
        MoveToArchiveBtnEnabled = false,
        MoveToArchiveBtnVisible = false,
        MoveToBinBtnEnabled = isDeclarationSelected,
        MoveToBinBtnVisible = true,
        MoveToImportedBtnEnabled = isDeclarationSelected,
        MoveToImportedBtnVisible = true,
        PrintBtnEnabled = isDeclarationSelected,
        PrintBtnVisible = true,
        RestoreFromBinBtnEnabled = false,
        RestoreFromBinBtnVisible = false,
        SendBtnEnabled = false,
        SendBtnVisible = false,
        ShowDeclarationBtnEnabled = isDeclarationSelected,
        ShowDeclarationBtnVisible = true
      };

      return controller;
    }
    /// <summary>
    /// Imported is the only folder that shows send, and send stays enabled even with nothing
    /// selected, unlike the selection-bound buttons here.
    /// </summary>
    private static MainViewButtonsController GetControllerForFolderImported(bool isDeclarationSelected)
    {
      MainViewButtonsController controller = new MainViewButtonsController
      {
        DeleteBtnEnabled = false,
        DeleteBtnVisible = false,
        DeliveryNoteBtnEnabled = false,
        DeliveryNoteBtnVisible = false,
        ImportBtnEnabled = true,
        ImportBtnVisible = true,
        MoveToArchiveBtnEnabled = false,
        MoveToArchiveBtnVisible = false,
        MoveToBinBtnEnabled = isDeclarationSelected,
        MoveToBinBtnVisible = true,
        MoveToImportedBtnEnabled = false,
        MoveToImportedBtnVisible = false,
        PrintBtnEnabled = isDeclarationSelected,
        PrintBtnVisible = true,
        RestoreFromBinBtnEnabled = false,
        RestoreFromBinBtnVisible = false,
        SendBtnEnabled = true,
        SendBtnVisible = true,
        ShowDeclarationBtnEnabled = isDeclarationSelected,
        ShowDeclarationBtnVisible = true
      };

      return controller;
    }
    /// <summary>
    /// Sent is the only folder that shows the delivery-note button, enabled only when a declaration
    /// is selected; send is hidden here.
    /// </summary>
    private static MainViewButtonsController GetControllerForFolderSent(bool isDeclarationSelected)
    {
      MainViewButtonsController controller = new MainViewButtonsController
      {
        DeleteBtnEnabled = false,
        DeleteBtnVisible = false,
        DeliveryNoteBtnEnabled = isDeclarationSelected,
        DeliveryNoteBtnVisible = true,
        ImportBtnEnabled = true,
        ImportBtnVisible = true,
        MoveToArchiveBtnEnabled = false,
        MoveToArchiveBtnVisible = false,
        MoveToBinBtnEnabled = isDeclarationSelected,
        MoveToBinBtnVisible = true,
        MoveToImportedBtnEnabled = false,
        MoveToImportedBtnVisible = false,
        PrintBtnEnabled = isDeclarationSelected,
        PrintBtnVisible = true,
        RestoreFromBinBtnEnabled = false,
        RestoreFromBinBtnVisible = false,
        SendBtnEnabled = false,
        SendBtnVisible = false,
        ShowDeclarationBtnEnabled = isDeclarationSelected,
        ShowDeclarationBtnVisible = true
      };

      return controller;
    }
  }
}
