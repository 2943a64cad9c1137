using eDeklaracje.Entities;

namespace Jpk.Presentation.Module
{
    /// <summary>
    /// What the JPK module's view asks of its presenter; actions work on the selected documents.
    /// </summary>
    public interface IMainPresenterJPK
    {
        /// <summary>
        /// The documents of the current folder; refilled on every refresh.
        /// </summary>
        JPKSummaryDataSet DataSet { get; }

        void ChangeCurrentFolder(Folder folder);
        void SetJpkDocumentSummary(int? id);

        void ImportData();
        void Send();
        void Print();
        void GetDeliveryNote();
        void MoveToBin();
        void RestoreFromBin();
        void Delete();
        void MoveToArchive();
        void MoveToImported();
        void Rename();
        void ShowErrorsForJpkDocument(int id);
        void ShowJpkDocument();
        void EmptyBinFolder();
        void ShowHelp();
    }
}
