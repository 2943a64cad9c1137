/*
 * Two presenter contracts for the main window. IMainPresenter covers application-wide commands
 * such as configuration, taxpayers, program and license updates and backup, and it switches
 * between modules. IMainPresenterDeclarations covers the declarations module, whose commands act
 * on declarations and move them between folders such as bin, archive, drafts and imported. Both
 * accept actions to block and display names for actions, keyed by MainViewActionsEnum.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Presentation.SplashPres;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// Inheriting ISplashSupportView lets a splash presenter track this presenter's visibility and
    /// activate it.
    /// </summary>
    public interface IMainPresenter : ISplashSupportView
    {
        void ShowConfigurationView();
        void ShowTaxPayerManager();
        void ShowAboutBox();
        void ShowHelp();
        void ShowWhatsNew();
        void ShowRegisterView();
        void UpdateProgram();
        void ShowProgramUpdateError();
        void UpdateLicense(bool showMessageWhenNoUpdate);
        void BackupDatabase();
        void ShowAuthorizationForm();
		
        void SetActionsToBlock(MainViewActionsEnum[] actionsToBlock);
        void SetActionNames(Dictionary<MainViewActionsEnum, string> actionNamesDictionary);

        void ShowView();
        void ShowView(bool modal, IWin32Window parent);
        void CloseView();

        void ShowDefaultModule();
        void ShowModuleDeclarations();
        void ShowModuleJPK();
        void ShowModuleEPuap();
        void ShowModuleKRS();

        /// <summary>
        /// Takes an object id and leaves its meaning to whichever module is active.
        /// </summary>
        void SelectObjectInActiveModule(int objectId);

        void InstallCertificate();
        void UpdateOnTaxPayerChanged();
    }
    public interface IMainPresenterDeclarations
    {
        TaxDeclarationSummaryDataSet DataSet { get; }

        /// <summary>
        /// The id is nullable, so callers can pass null as well as a summary id.
        /// </summary>
        void SetTaxDeclarationSummary(int? id);

        /// <summary>
        /// Entities.Folder resolves to eDeklaracje.Entities.Folder through the enclosing
        /// eDeklaracje namespace, because that namespace is not imported in this file.
        /// </summary>
        void ChangeCurrentFolder(Entities.Folder folder);
        
        void ImportData();
        void Sign();
        void Send();
        void Print();

        void GetDeliveryNote();

        void MoveToBin();
        void RestoreFromBin();

        void Delete();
        void MoveToArchive();

        void MoveToDrafts();
        void MoveFromDrafts();

        void RevokeSignature();
        void MoveToImported();
        void CopyToImported();
        void Rename();

        void ShowXML();
        /// <summary>
        /// Takes an int declaration id, like SetTaxDeclarationSummary, while most commands here
        /// take no arguments.
        /// </summary>
        void ShowErrorsForDeclaration(int id);

        void ShowTaxDeclaration();
        void ShowTaxDeclarationFormManager();

        /// <summary>
        /// These have the same signatures as on IMainPresenter, so one caller can configure both
        /// presenters the same way.
        /// </summary>
        void SetActionsToBlock(MainViewActionsEnum[] actionsToBlock);
        void SetActionNames(Dictionary<MainViewActionsEnum, string> actionNamesDictionary);

        void ShowView();
        void ShowView(bool modal, IWin32Window parent);
        void CloseView();

        void ShowHelp();

        void EmptyBinFolder();
    }
}
