/*
 * Holds the visibility and enabled state of each main-view button as twenty independent boolean
 * flags, one Enabled and one Visible per button; it performs no checks, so a button can be marked
 * enabled while hidden, and every value is set by whoever builds the instance.
 */
namespace ePuap.Presentation.Module
{
  public class MainViewButtonsController
  {
    /// <summary>
    /// The Enabled flags below say whether a button can be clicked.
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
    /// The Visible flags below say whether a button is shown at all, independent of the Enabled
    /// flags above.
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
