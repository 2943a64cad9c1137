/*
 * Commands that the module's main view forwards from its buttons and lists to the presenter, plus
 * the document data set the view reads when it refills.
 */
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module
{
    /// <summary>
    /// What the ePUAP module's view asks of its presenter.
    /// </summary>
    public interface IMainPresenterEPuap
    {
        /// <summary>
        /// MainViewEPuap.UpdateAfterDataRefresh reads this table and turns each row into a list
        /// item.
        /// </summary>
        EPuapDocumentDataSet DataSet { get; }
        void ChangeCurrentFolder(Folder folder);
        void SetDocumentSummary(int? id);
        void ImportData();
        void Send();
        void Print();
        void GetDeliveryNote();
        void MoveToBin();
        void RestoreFromBin();
        void Delete();
        void MoveToArchive();
        void MoveToImported();
        void CopyToImported();
        void Rename();
        void ShowDocument();
        void ShowXML();
        void SaveToFile();
        void EmptyBinFolder();
        void ShowDocumentFormManager();
        void ShowAddressBookEPuap();
        void ShowHelp();
    }
}
