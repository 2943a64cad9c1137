/*
 * Builds the button state for the main view from the folder being shown and whether a document is
 * selected. GetMainViewButtonsController picks one preset per folder, then switches off any
 * blocked actions on the result. In every preset, the folder decides which buttons are visible,
 * and the selection decides whether the document actions among them are enabled. Import, Print and
 * ShowDeclaration are visible in every folder. Every preset returns a new object, so the caller
 * can change the result without affecting later calls.
 */
using System;
using System.Linq;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace Jpk.Presentation.Module
{
	public static class MainViewButtonsControllerFactory
	{
		/// <summary>
		/// The isJpkDocumentSelected argument is passed on unchanged as isDeclarationSelected.
		/// Example: (Folder.Bin, false, ImportDeclarationButton) gives Delete, RestoreFromBin,
		/// Print and ShowDeclaration visible but disabled, with Import hidden and disabled.
		/// </summary>
		public static MainViewButtonsController GetMainViewButtonsController(Folder folder, bool isJpkDocumentSelected, params MainViewActionsEnum[] actionsToBlock)
		{
			MainViewButtonsController result;

			// Each Folder value maps to exactly one preset method; Archive and Current produce
			// identical settings.
			switch (folder)
			{
				case Folder.Archive:
					result = GetControllerForFolderArchive(isJpkDocumentSelected);
					break;
				case Folder.Bin:
					result = GetControllerForFolderBin(isJpkDocumentSelected);
					break;
				case Folder.Confirmed:
					result = GetControllerForFolderConfirmed(isJpkDocumentSelected);
					break;
				case Folder.Current:
					result = GetControllerForFolderCurrent(isJpkDocumentSelected);
					break;
				case Folder.Error:
					result = GetControllerForFolderError(isJpkDocumentSelected);
					break;
				case Folder.Imported:
					result = GetControllerForFolderImported(isJpkDocumentSelected);
					break;
				case Folder.Sent:
					result = GetControllerForFolderSent(isJpkDocumentSelected);
					break;
				// Any Folder value without a case here, such as an undefined cast integer, fails
				// the whole call rather than returning a default layout.
				default: throw new Exception("invalid folder");
			}

			// When the caller passes no extra arguments, params gives an empty array, not null, so
			// this check only skips an explicit null.
			if (actionsToBlock != null)
			{
				// Only ImportDeclarationButton is acted on; any other value in actionsToBlock has
				// no effect. Blocking is the only way Import ends up hidden, because every preset
				// shows and enables it.
				if(actionsToBlock.Contains(MainViewActionsEnum.ImportDeclarationButton))
				{
					result.ImportBtnEnabled = false;
					result.ImportBtnVisible = false;
				}
			}

			return result;
		}

		/// <summary>
		/// Archive offers only MoveToBin, Print and ShowDeclaration, each enabled only while a
		/// document is selected.
		/// </summary>
		private static MainViewButtonsController GetControllerForFolderArchive(bool isDeclarationSelected)
		{
			var controller = new MainViewButtonsController()
							{
								DeleteBtnEnabled = false, DeleteBtnVisible = false,
								DeliveryNoteBtnEnabled = false, DeliveryNoteBtnVisible = false,
								ImportBtnEnabled = true, ImportBtnVisible = true,
								MoveToArchiveBtnEnabled = false, MoveToArchiveBtnVisible = false,
								MoveToBinBtnEnabled = isDeclarationSelected, MoveToBinBtnVisible = true,
								MoveToImportedBtnEnabled = false, MoveToImportedBtnVisible = false,
								PrintBtnEnabled = isDeclarationSelected, PrintBtnVisible = true,
								RestoreFromBinBtnEnabled = false, RestoreFromBinBtnVisible = false,
								SendBtnEnabled = false, SendBtnVisible = false,
								ShowDeclarationBtnEnabled = isDeclarationSelected, ShowDeclarationBtnVisible = true
							};
			return controller;
		}

		/// <summary>
		/// Bin is the only folder that shows Delete and RestoreFromBin, and the only one that hides
		/// MoveToBin, since items are already there.
		/// </summary>
		private static MainViewButtonsController GetControllerForFolderBin(bool isDeclarationSelected)
		{
			var controller = new MainViewButtonsController()
							{
								DeleteBtnEnabled = isDeclarationSelected, DeleteBtnVisible = true,
								DeliveryNoteBtnEnabled = false, DeliveryNoteBtnVisible = false,
								ImportBtnEnabled = true, ImportBtnVisible = true,
								MoveToArchiveBtnEnabled = false, MoveToArchiveBtnVisible = false,
								MoveToBinBtnEnabled = false, MoveToBinBtnVisible = false,
								MoveToImportedBtnEnabled = false, MoveToImportedBtnVisible = false,
								PrintBtnEnabled = isDeclarationSelected, PrintBtnVisible = true,
								RestoreFromBinBtnEnabled = isDeclarationSelected, RestoreFromBinBtnVisible = true,
								SendBtnEnabled = false, SendBtnVisible = false,
								ShowDeclarationBtnEnabled = isDeclarationSelected, ShowDeclarationBtnVisible = true
							};
			return controller;
		}

		/// <summary>
		/// Confirmed is the only folder that shows MoveToArchive, which becomes enabled alongside
		/// MoveToBin once a document is selected.
		/// </summary>
		private static MainViewButtonsController GetControllerForFolderConfirmed(bool isDeclarationSelected)
		{
			var controller = new MainViewButtonsController()
							{
								DeleteBtnEnabled = false, DeleteBtnVisible = false,
								DeliveryNoteBtnEnabled = false, DeliveryNoteBtnVisible = false,
								ImportBtnEnabled = true, ImportBtnVisible = true,
								MoveToArchiveBtnEnabled = isDeclarationSelected, MoveToArchiveBtnVisible = true,
								MoveToBinBtnEnabled = isDeclarationSelected, MoveToBinBtnVisible = true,
								MoveToImportedBtnEnabled = false, MoveToImportedBtnVisible = false,
								PrintBtnEnabled = isDeclarationSelected, PrintBtnVisible = true,
								RestoreFromBinBtnEnabled = false, RestoreFromBinBtnVisible = false,
								SendBtnEnabled = false, SendBtnVisible = false,
								ShowDeclarationBtnEnabled = isDeclarationSelected, ShowDeclarationBtnVisible = true
							};
			return controller;
		}

		/// <summary>
		/// Same flags as the Archive preset: MoveToBin, Print and ShowDeclaration follow the
		/// selection, and Import is always on.
		/// </summary>
		private static MainViewButtonsController GetControllerForFolderCurrent(bool isDeclarationSelected)
		{
			var controller = new MainViewButtonsController()
							{
           							DeleteBtnEnabled = false, DeleteBtnVisible = false,
           							DeliveryNoteBtnEnabled = false, DeliveryNoteBtnVisible = false,
           							ImportBtnEnabled = true, ImportBtnVisible = true,
           							MoveToArchiveBtnEnabled = false, MoveToArchiveBtnVisible = false,
             						MoveToBinBtnEnabled = isDeclarationSelected, MoveToBinBtnVisible = true,
           							MoveToImportedBtnEnabled = false, MoveToImportedBtnVisible = false,
           							PrintBtnEnabled = isDeclarationSelected, PrintBtnVisible = true,
           							RestoreFromBinBtnEnabled = false, RestoreFromBinBtnVisible = false,
           							SendBtnEnabled = false, SendBtnVisible = false,
           							ShowDeclarationBtnEnabled = isDeclarationSelected, ShowDeclarationBtnVisible = true
							};
			return controller;
		}

		/// <summary>
		/// Error is the only folder that shows MoveToImported, which is enabled only while a
		/// document is selected.
		/// </summary>
		private static MainViewButtonsController GetControllerForFolderError(bool isDeclarationSelected)
		{
			var controller = new MainViewButtonsController()
							{
           							 DeleteBtnEnabled = false, DeleteBtnVisible = false,
           							 DeliveryNoteBtnEnabled = false, DeliveryNoteBtnVisible = false,
           							 ImportBtnEnabled = true, ImportBtnVisible = true,
           							 MoveToArchiveBtnEnabled = false, MoveToArchiveBtnVisible = false,
           							 MoveToBinBtnEnabled = isDeclarationSelected, MoveToBinBtnVisible = true,
             						 MoveToImportedBtnEnabled = isDeclarationSelected, MoveToImportedBtnVisible = true,
           							 PrintBtnEnabled = isDeclarationSelected, PrintBtnVisible = true,
           							 RestoreFromBinBtnEnabled = false, RestoreFromBinBtnVisible = false,
           							 SendBtnEnabled = false, SendBtnVisible = false,
           							 ShowDeclarationBtnEnabled = isDeclarationSelected, ShowDeclarationBtnVisible = true
							};
			return controller;
		}

		/// <summary>
		/// Send is enabled even with no document selected, unlike every other document action; with
		/// nothing selected it only refreshes the list.
		/// </summary>
		private static MainViewButtonsController GetControllerForFolderImported(bool isDeclarationSelected)
		{
			// Imported is the only folder that shows Send. Send is set to true outright rather
			// than to isDeclarationSelected.
			var controller = new MainViewButtonsController()
							{
							 DeleteBtnEnabled = false, DeleteBtnVisible = false,
							 DeliveryNoteBtnEnabled = false, DeliveryNoteBtnVisible= false,
							 ImportBtnEnabled = true, ImportBtnVisible = true,
							 MoveToArchiveBtnEnabled = false, MoveToArchiveBtnVisible=false,
							 MoveToBinBtnEnabled = isDeclarationSelected, MoveToBinBtnVisible=true,
							 MoveToImportedBtnEnabled = false, MoveToImportedBtnVisible=false,
							 PrintBtnEnabled = isDeclarationSelected,PrintBtnVisible=true,
							 RestoreFromBinBtnEnabled = false, RestoreFromBinBtnVisible=false,
							 SendBtnEnabled = true, SendBtnVisible = true,
							 ShowDeclarationBtnEnabled = isDeclarationSelected, ShowDeclarationBtnVisible=true
							};
			return controller;
		}

		/// <summary>
		/// Sent is the only folder that shows DeliveryNote, which is enabled only while a document
		/// is selected.
		/// </summary>
		private static MainViewButtonsController GetControllerForFolderSent(bool isDeclarationSelected)
		{
			var controller = new MainViewButtonsController()
							{
            						DeleteBtnEnabled = false, DeleteBtnVisible = false,
            						DeliveryNoteBtnEnabled = isDeclarationSelected, DeliveryNoteBtnVisible = true,
            						ImportBtnEnabled = true, ImportBtnVisible = true,
          						    MoveToArchiveBtnEnabled = false, MoveToArchiveBtnVisible= false,
            						MoveToBinBtnEnabled = isDeclarationSelected, MoveToBinBtnVisible = true,
            						MoveToImportedBtnEnabled = false, MoveToImportedBtnVisible= false,
            						PrintBtnEnabled = isDeclarationSelected, PrintBtnVisible = true,
            						RestoreFromBinBtnEnabled = false, RestoreFromBinBtnVisible = false,
            						SendBtnEnabled = false, SendBtnVisible = false,
            						ShowDeclarationBtnEnabled = isDeclarationSelected, ShowDeclarationBtnVisible = true
							};
			return controller;
		}
	}
}
