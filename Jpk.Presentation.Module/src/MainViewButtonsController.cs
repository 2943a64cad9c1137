/*
 * Holds the enabled and visible state of ten main-view buttons as plain settable flags with no
 * logic of its own; MainViewButtonsControllerFactory fills in a fresh instance on each call.
 */
namespace Jpk.Presentation.Module
{
	public class MainViewButtonsController
	{
		/// <summary>
		/// Nothing in this class ties a button's Enabled flag to its Visible flag; the factory
		/// presets never leave a hidden button enabled.
		/// </summary>
		public bool ImportBtnEnabled { get; set; }
		public bool SendBtnEnabled { get; set; }
		public bool DeliveryNoteBtnEnabled { get; set; }
		public bool MoveToArchiveBtnEnabled { get; set; }
		public bool MoveToImportedBtnEnabled { get; set; }
		public bool MoveToBinBtnEnabled { get; set; }
		public bool RestoreFromBinBtnEnabled { get; set; }
		public bool DeleteBtnEnabled { get; set; }
		public bool PrintBtnEnabled { get; set; }
		public bool ShowDeclarationBtnEnabled { get; set; }

		/// <summary>
		/// Each Visible flag pairs by name with the Enabled flag of the same button above.
		/// </summary>
		public bool ImportBtnVisible { get; set; }
		public bool SendBtnVisible { get; set; }
		public bool DeliveryNoteBtnVisible { get; set; }
		public bool MoveToArchiveBtnVisible { get; set; }
		public bool MoveToImportedBtnVisible { get; set; }
		public bool MoveToBinBtnVisible { get; set; }
		public bool RestoreFromBinBtnVisible { get; set; }
		public bool DeleteBtnVisible { get; set; }
		public bool PrintBtnVisible { get; set; }
		public bool ShowDeclarationBtnVisible { get; set; }
	}
}
