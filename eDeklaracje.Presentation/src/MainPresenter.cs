/*
 * Drives the main window: it reacts to menu actions by opening other presenters through the
 * application controller, and it hosts one module presenter at a time inside the view. The license
 * manager decides which register or update button is shown and what the title says. The configured
 * database type decides whether backup is offered. Every action that can fail reports through the
 * error presenter rather than throwing to the view. The constructor attaches itself to the view
 * first, then sets the license and database state. Later actions such as registering, updating the
 * license, configuring or changing taxpayer refresh that state again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;
using eDeklaracje.Presentation.Controls;
using eDeklaracje.Presentation.TaxPayerPres;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// Presenter of the main window: the program's menu actions and the module shown inside it.
    /// </summary>
    public class MainPresenter : IMainPresenter
    {
        /// <summary>
        /// Resolves presenters and modules by type or name and records the last used module; its
        /// static TaxPayer also feeds the window title.
        /// </summary>
        private readonly ApplicationController applicationController;
        private readonly IMainView view;
        private readonly ILicenseManager licenseManager;
        /// <summary>
        /// Null until ShowModule succeeds; it then receives taxpayer changes and selection
        /// requests.
        /// </summary>
        private IModulePresenter activeModule;

        public MainPresenter(ApplicationController applicationController, IMainView view, ILicenseManager licenseManager)
        {
            if (applicationController == null)
                throw new ArgumentNullException("applicationController");
            if (view == null)
                throw new ArgumentNullException("view");
            if (licenseManager == null)
                throw new ArgumentNullException("licenseManager");

            this.applicationController = applicationController;
            this.view = view;
            this.licenseManager = licenseManager;

            // The view is attached before its buttons and title are set from the license and
            // database state.
            view.AttachPresenter(this);
            UpdateLicenseState();
            UpdateDatabaseState();
        }

        public bool Visible
        {
            get { return view.Visible; }
        }

        /// <summary>
        /// Subscribers are added to the view's own event, so handlers receive the view as the
        /// sender.
        /// </summary>
        public event EventHandler VisibleChanged
        {
            add { view.VisibleChanged += value; }
            remove { view.VisibleChanged -= value; }
        }

        public void Activate()
        {
            view.Activate();
        }

        public void ShowConfigurationView()
        {
            try
            {
                // The database state is refreshed only when the configurator reports true, because
                // only then can the connection type have changed.
                if (applicationController.GetPresenter<IConfiguratorPresenter>().ShowView())
                    UpdateDatabaseState();
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_CONFIGURATION, ex);
            }
        }

        public void ShowTaxPayerManager()
        {
            try
            {
                // Opened non-modally with the main window as parent. The title and the active
                // module are refreshed after ShowView returns.
                applicationController.GetPresenter<ITaxPayerManagementPresenter>().ShowView(false, view.Win32Handle);
                UpdateOnTaxPayerChanged();
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_TAXPAYER, ex);
            }
        }

        public void ShowAboutBox()
        {
            var about = applicationController.GetPresenter<AboutPres.IAboutPresenter>();
            // GetLicensee returns null for an unregistered copy, and that null is passed to the
            // about box unchanged.
            about.Licensee = licenseManager.GetLicensee();
            about.ShowView();
        }

        public void ShowHelp()
        {
            try
            {
                applicationController.GetPresenter<HelpPres.IHelpPresenter>().ShowView();
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_HELP, ex);
            }
        }

        /// <summary>
        /// The list of changes beside the program, opened in the desktop's viewer for its type.
        /// </summary>
        public void ShowWhatsNew()
        {
            try
            {
                // The file is looked up beside the program's base directory. A missing file is
                // turned into an exception so that it reaches the same error dialog as a failure
                // to open it.
                string document = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CoNowego.txt");
                if (!System.IO.File.Exists(document))
                    throw new System.IO.FileNotFoundException(null, document);
                Shell.Open(document);
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_VIEW_WHATS_NEW, ex);
            }
        }

        public void ShowRegisterView()
        {
            // The buttons and title change only when registration reports success.
            if (applicationController.GetPresenter<RegisterPres.IRegisterPresenter>().ShowView())
                UpdateLicenseState();
        }

        /// <summary>
        /// ClickOnce (System.Deployment) downloads the new version from the server the program was
        /// installed from, with its progress in the window. Mono's System.Deployment has no
        /// ApplicationDeployment: Update then fails when it is compiled, inside the try.
        /// </summary>
        public void UpdateProgram()
        {
            // IO and access failures get their own message; every other failure gets the generic
            // one. The exception text is always appended after a blank line.
            void ShowUpdateError(Exception ex)
            {
                string message = ex is System.IO.IOException || ex is UnauthorizedAccessException
                    ? MainViewMessages.UPDATES_ERROR_IO : MainViewMessages.UPDATES_ERROR_GENERIC;
                view.ShowMessage(message + Environment.NewLine + Environment.NewLine + MainViewMessages.UPDATES_ERROR_MORE_INFO + " " + ex.Message,
                    MainViewMessages.UPDATES_NOT_UPDATED_CAPTION, MessageType.Error);
            }

            void Update()
            {
                // CurrentDeployment throws when the program was not installed through ClickOnce.
                // The catch below then shows that failure through ShowUpdateError.
                var deployment = System.Deployment.Application.ApplicationDeployment.CurrentDeployment;
                deployment.UpdateProgressChanged += (s, e) => view.ShowProgramUpdateProgress(e.ProgressPercentage);
                deployment.UpdateCompleted += (s, e) =>
                {
                    // The progress display is closed first. Then a cancelled update gets the
                    // view's own not-updated notice, and a failed one gets the detailed error.
                    view.ShowProgramUpdateCompleted();
                    if (e.Cancelled)
                        ShowProgramUpdateError();
                    else if (e.Error != null)
                        ShowUpdateError(e.Error);
                };
                // UpdateAsync returns at once; the outcome arrives later through UpdateCompleted,
                // outside the try below.
                deployment.UpdateAsync();
            }

            try
            {
                Update();
            }
            catch (Exception ex)
            {
                ShowUpdateError(ex);
            }
        }

        public void ShowProgramUpdateError()
        {
            view.ShowProgramUpdateError();
        }

        public void UpdateLicense(bool showMessageWhenNoUpdate)
        {
            try
            {
                // UpdateLicense returns true only when a new license was applied, and only then
                // are the buttons and title refreshed.
                if (licenseManager.UpdateLicense())
                {
                    UpdateLicenseState();
                    view.ShowMessage(MainViewMessages.LICENSE_UPDATE_UPDATED, MainViewMessages.LICENSE_UPDATE_CAPTION, MessageType.Information);
                }
                else if (showMessageWhenNoUpdate)
                {
                    view.ShowMessage(MainViewMessages.LICENSE_UPDATE_NO_UPDATE, MainViewMessages.LICENSE_UPDATE_CAPTION, MessageType.Information);
                }
            }
            catch (Exception ex)
            {
                // Called with false, the check stays silent: a failure is swallowed just like the
                // no-update case.
                if (showMessageWhenNoUpdate)
                    ShowError(MainViewMessages.ERROR_UPDATE_LICENSE, ex);
            }
        }

        public void BackupDatabase()
        {
            // Backup covers only the built-in SqlCE database. For other connection types the user
            // gets an explanation and no backup dialog opens.
            if (Configurator.Configurator.GetCurrentConfiguration().DatabaseConnectionType != DatabaseConnectionType.SqlCE)
            {
                view.ShowMessage(MainViewMessages.BACKUP_ONLY_FOR_BUILT_IN_DB, MainViewMessages.BACKUP_CAPTION, MessageType.Information);
                return;
            }
            try
            {
                applicationController.GetPresenter<BackupPres.IBackupPresenter>().ShowView();
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_BACKUP, ex);
            }
        }

        /// <summary>
        /// After a Yes, the configured page with the UPL-1 form opens in the desktop's browser.
        /// </summary>
        public void ShowAuthorizationForm()
        {
            // Any answer other than Yes leaves without opening anything.
            if (view.ShowMessage(MainViewMessages.HELP_AUTHORIZATION_FORM_QUESTION, MainViewMessages.HELP_AUTHORIZATION_FORM_QUESTION_CAPTION,
                MessageType.YesNo) != DialogResult.Yes)
                return;
            try
            {
                Shell.Open(Configurator.Configurator.GetCurrentConfiguration().AuthorizationFormAddress);
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_VIEW_AUTHORIZATION_FORM, ex);
            }
        }

        /// <summary>
        /// Blocked actions belong to the modules' tool strips; the main window has none to block.
        /// </summary>
        public void SetActionsToBlock(MainViewActionsEnum[] actionsToBlock)
        {
        }

        public void SetActionNames(Dictionary<MainViewActionsEnum, string> actionNamesDictionary)
        {
            view.ActionNames = actionNamesDictionary;
        }

        public void ShowView()
        {
            view.ShowDialog();
        }

        public void ShowView(bool modal, IWin32Window parent)
        {
            // Modal shows block until the view closes; non-modal shows return immediately.
            if (modal)
                view.ShowDialog(parent);
            else
                view.Show(parent);
        }

        public void CloseView()
        {
            view.Close();
        }

        /// <summary>
        /// Opens the module chosen last, the declarations module when none was.
        /// </summary>
        public void ShowDefaultModule()
        {
            // A stored name that matches none of the three cases, including an empty one, falls to
            // the declarations module.
            switch (Configurator.Configurator.GetCurrentConfiguration().LastUsedModule)
            {
                case Constants.ModuleJPK:
                    ShowModuleJPK();
                    break;
                case Constants.ModuleEPuap:
                    ShowModuleEPuap();
                    break;
                case Constants.ModuleKRS:
                    ShowModuleKRS();
                    break;
                default:
                    ShowModuleDeclarations();
                    break;
            }
        }

        public void ShowModuleDeclarations()
        {
            ShowModule(Constants.ModuleDeclarations, view.ShowModuleDeclarations);
        }

        public void ShowModuleJPK()
        {
            ShowModule(Constants.ModuleJPK, view.ShowModuleJPK);
        }

        public void ShowModuleEPuap()
        {
            ShowModule(Constants.ModuleEPuap, view.ShowModuleEPuap);
        }

        public void ShowModuleKRS()
        {
            ShowModule(Constants.ModuleKRS, view.ShowModuleKRS);
        }

        public void SelectObjectInActiveModule(int objectId)
        {
            if (activeModule != null)
                activeModule.SelectedObjectId = objectId;
        }

        public void InstallCertificate()
        {
            try
            {
                applicationController.GetPresenter<InstallCertificatePres.IInstallCertificatePresenter>().ShowView();
            }
            catch (Exception ex)
            {
                ShowError(MainViewMessages.ERROR_INSTALL_CERTIFICATE, ex);
            }
        }

        public void UpdateOnTaxPayerChanged()
        {
            UpdateTitle();
            if (activeModule != null)
                activeModule.UpdateOnTaxPayerChanged();
        }

        /// <summary>
        /// A module whose code the program does not hold leaves the window as it is.
        /// </summary>
        private void ShowModule(string name, Action<IModulePresenter> show)
        {
            // GetModule returns null for a module that is not available. That ends the call before
            // activeModule or the stored last module change.
            IModulePresenter module = applicationController.GetModule(name);
            if (module == null)
                return;
            // The module is initialized before the view shows it. Modules guard against repeated
            // initialization, so switching back to a module is cheap.
            module.InitializeModule();
            show(module);
            activeModule = module;
            // Recording the name here makes ShowDefaultModule reopen this module on the next
            // start.
            applicationController.SetLastUsedModule(name);
        }

        private void UpdateLicenseState()
        {
            Licensee licensee = licenseManager.GetLicensee();
            // Exactly one of the two buttons is visible: register when there is no licensee,
            // update license when there is one.
            view.ShowRegisterButton = licensee == null;
            view.ShowUpdateLicenseButton = licensee != null;
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            Licensee licensee = licenseManager.GetLicensee();
            string license = licensee == null ? MainViewMessages.LICENSE_UNREGISTERED
                : MainViewMessages.LICENSE_REGISTERED_TO + " " + licensee.Name;
            // With a taxpayer named ABC and a licensee named XYZ, the title becomes "ABC -
            // ePodatnik - " followed by the registered-to text and " XYZ". Without a taxpayer, the
            // title starts at "ePodatnik".
            string taxPayer = ApplicationController.TaxPayer == null ? string.Empty : ApplicationController.TaxPayer.Name + " - ";
            view.Title = taxPayer + "ePodatnik - " + license;
        }

        private void UpdateDatabaseState()
        {
            // The backup button is shown under the same SqlCE rule that BackupDatabase checks.
            view.ShowBackupDBButton = Configurator.Configurator.GetCurrentConfiguration().DatabaseConnectionType == DatabaseConnectionType.SqlCE;
        }

        private void ShowError(string message, Exception ex)
        {
            // A fresh error presenter is taken for each failure, and its caption is always the
            // shared error text.
            var error = applicationController.GetPresenter<ErrorPres.IErrorPresenter>();
            error.SetError(message, ViewMessages.ERROR, ex);
            error.ShowView();
        }
    }
}
