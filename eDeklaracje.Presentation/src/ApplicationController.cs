using System;
using System.Collections.Generic;
using eDeklaracje.Common;
using eDeklaracje.Common.Controls;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using eDeklaracje.Presentation.Controls;
using eDeklaracje.Presentation.ProgressReportPres;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// Hands out the presenters of the program and its modules, each with its view and services,
    /// and holds the current taxpayer.
    /// </summary>
    public class ApplicationController : IApplicationController
    {
        /// <summary>
        /// The taxpayer chosen at start or in the taxpayer list.
        /// </summary>
        public static TaxPayer TaxPayer { get; set; }

        /// <summary>
        /// The current taxpayer's selected signer; null when there is none.
        /// </summary>
        public static SigningAuthorizedPerson SigningAuthorizedPerson { get; set; }

        /// <summary>
        /// The form types of the form plug-ins (*.Form.dll) in the running program's folder, loaded on
        /// first use.
        /// </summary>
        public static ITaxDeclarationFormTypeCatalog TaxDeclarationFormTypeCatalog
        {
            get { return formTypeCatalog.Value; }
        }

        private static readonly Lazy<ITaxDeclarationFormTypeCatalog> formTypeCatalog = new Lazy<ITaxDeclarationFormTypeCatalog>(
            () => new TaxDeclarationFormTypeCatalog(AppDomain.CurrentDomain.BaseDirectory));
        private static readonly Lazy<IExceptionLogger> exceptionLogger = new Lazy<IExceptionLogger>(() => new ExceptionLogger());
        private static readonly Lazy<ILicenseManager> licenseManager = new Lazy<ILicenseManager>(() => new LicenseManager());
        private static readonly DatabaseManager databaseManager = new DatabaseManager();
        private static readonly IDigitalSignatureProvider signatureProvider = new DigitalSignatureProvider();
        private static readonly Jpk.Model.ICertificateProvider jpkCertificateProvider = new Jpk.Model.CertificateProvider();
        private static readonly ePuap.Model.ICertificateProvider ePuapCertificateProvider = new ePuap.Model.CertificateProvider();

        private readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<string, Lazy<IModulePresenter>> modules = new Dictionary<string, Lazy<IModulePresenter>>();

        public ApplicationController()
        {
            // Dialogs: a new presenter and view per call.
            Register<ErrorPres.IErrorPresenter>(() => new ErrorPres.ErrorPresenter(exceptionLogger.Value));
            Register<ePuap.Presentation.Module.ErrorPres.IErrorPresenter>(() => new ErrorPres.ErrorPresenter(exceptionLogger.Value));
            Register<Jpk.Presentation.Module.ErrorPres.IErrorPresenter>(() => new ErrorPres.ErrorPresenter(exceptionLogger.Value));
            Register<HelpPres.IHelpPresenter>(() => new HelpPres.HelpPresenter());
            Register<ePuap.Presentation.Module.HelpPres.IHelpPresenter>(() => new HelpPres.HelpPresenter());
            Register<Jpk.Presentation.Module.HelpPres.IHelpPresenter>(() => new HelpPres.HelpPresenter());
            Register<IProgressReportPresenter>(() => new ProgressReportPresenter(new ProgressReportView()));
            Register<IConfiguratorPresenter>(() => new ConfiguratorPresenter(new ConfiguratorView(), databaseManager, signatureProvider,
                jpkCertificateProvider, ePuapCertificateProvider, Configurator.Configurator.GetCurrentConfiguration(),
                GetPresenter<ErrorPres.IErrorPresenter>(), GetPresenter<HelpPres.IHelpPresenter>()));

            // Main window dialogs
            Register<AboutPres.IAboutPresenter>(() => new AboutPres.AboutPresenter(new AboutPres.AboutView(), new AboutPres.LicenseTermsView()));
            Register<BackupPres.IBackupPresenter>(() => new BackupPres.BackupPresenter(databaseManager, new BackupPres.BackupView(),
                GetPresenter<ErrorPres.IErrorPresenter>(), GetPresenter<HelpPres.IHelpPresenter>()));
            Register<RegisterPres.IRegisterPresenter>(() => new RegisterPres.RegisterPresenter(new RegisterPres.RegisterView(), licenseManager.Value,
                GetPresenter<HelpPres.IHelpPresenter>()));
            Register<InstallCertificatePres.IInstallCertificatePresenter>(() => new InstallCertificatePres.InstallCertificatePresenter(
                new InstallCertificatePres.InstallCertificateView(), jpkCertificateProvider));
            Register<CertyficatePres.ICertyficatePrsenter>(() => new CertyficatePres.CertyficatePresenter(signatureProvider,
                new CertyficatePres.CertificateView(), GetPresenter<HelpPres.IHelpPresenter>()));
            Register<MessageNotShowAgainPres.IMessageNotShowAgainPresenter>(() => new MessageNotShowAgainPres.MessageNotShowAgainPresenter(
                new MessageNotShowAgainPres.MessageNotShowAgainView()));

            // Modules, one presenter each
            // JPK module (sends to Configuration.JpkGatewayAddress after MainPresenterJPK.Send checks the licence)
            RegisterModule(Constants.ModuleJPK, () => new Jpk.Presentation.Module.MainPresenterJPK(this,
                new Jpk.Model.JpkDocumentController(new DataAccess.LinqImplementation.JpkDocumentRepository(), new Jpk.Model.JpkDocumentGateway()), new Jpk.Model.JpkDocumentDataProvider(),
                new Jpk.Presentation.Module.MainViewJPK(), new ProgramUsageLog(), licenseManager.Value));
            Register<Jpk.Presentation.Module.ImportPres.IOpenFilePresenter>(() => new Jpk.Presentation.Module.ImportPres.OpenFilePresenter(
                new Jpk.Model.JpkDocumentDataProvider(), new Jpk.Presentation.Module.ImportPres.OpenFileView()));
            Register<Jpk.Presentation.Module.XmlPreviewPres.IXmlPreviewPresenter>(() => new Jpk.Presentation.Module.XmlPreviewPres.XmlPreviewPresenter(
                new Jpk.Presentation.Module.XmlPreviewPres.XmlPreviewView(), licenseManager.Value, GetPresenter<Jpk.Presentation.Module.HelpPres.IHelpPresenter>()));
            Register<Jpk.Presentation.Module.PrintPres.IPrintPresenter>(() => new Jpk.Presentation.Module.PrintPres.PrintPresenter(
                new Jpk.Presentation.Module.PrintPres.PrintView()));
            Register<Jpk.Presentation.Module.RenamePres.IRenamePresenter>(() => new Jpk.Presentation.Module.RenamePres.RenamePresenter(
                new Jpk.Presentation.Module.RenamePres.RenameView(), new DataAccess.LinqImplementation.JpkDocumentRepository(),
                GetPresenter<Jpk.Presentation.Module.HelpPres.IHelpPresenter>()));
            Register<Jpk.Presentation.Module.SendPres.ISendPresenter>(() => new Jpk.Presentation.Module.SendPres.SendPresenter(jpkCertificateProvider,
                new Jpk.Presentation.Module.SendPres.SendView(), licenseManager.Value, GetPresenter<Jpk.Presentation.Module.HelpPres.IHelpPresenter>()));

            // ePUAP module
            RegisterModule(Constants.ModuleEPuap, () =>
            {
                var cfg = Configurator.Configurator.GetCurrentConfiguration();
                return new ePuap.Presentation.Module.MainPresenterEPuap(this, new ePuap.Model.EPuapDocumentController(
                    new DataAccess.LinqImplementation.EPuapDocumentRepository(), new ePuap.Model.EPuapDocumentConstructor(),
                    new ePuap.Model.EPuapDocumentGateway(licenseManager.Value, new ePuap.Gateway.EPuapGateway(cfg.EPuapServiceAddress),
                        new ePuap.Gateway.EPuapGateway(cfg.EPuapTestServiceAddress), exceptionLogger.Value), exceptionLogger.Value),
                    new ePuap.Presentation.Module.MainViewEPuap(), new ProgramUsageLog(), licenseManager.Value, TaxDeclarationFormTypeCatalog);
            });
            Register<ePuap.Presentation.Module.ImportPres.IOpenFilePresenter>(() => new ePuap.Presentation.Module.ImportPres.OpenFilePresenter(
                new ePuap.Presentation.Module.ImportPres.OpenFileView(), TaxDeclarationFormTypeCatalog));
            Register<ePuap.Presentation.Module.ISendPresenter>(() => new ePuap.Presentation.Module.SendPresenter(this,
                new DataAccess.LinqImplementation.EPuapMailboxRepository(), ePuapCertificateProvider, new ePuap.Presentation.Module.SendView(),
                licenseManager.Value, GetPresenter<ePuap.Presentation.Module.HelpPres.IHelpPresenter>()));
            Register<ePuap.Presentation.Module.EPuapMailboxPres.IEPuapMailboxPresenter>(() => new ePuap.Presentation.Module.EPuapMailboxPres.EPuapMailboxPresenter(
                this, new ePuap.Presentation.Module.EPuapMailboxPres.EPuapMailboxView(), new DataAccess.LinqImplementation.EPuapMailboxRepository()));
            Register<ePuap.Presentation.Module.EPuapMailboxPres.IEPuapMailboxAddEditPresenter>(() => new ePuap.Presentation.Module.EPuapMailboxPres.EPuapMailboxAddEditPresenter(
                new ePuap.Presentation.Module.EPuapMailboxPres.EPuapMailboxAddEditView()));
            Register<ePuap.Presentation.Module.RenamePres.IRenamePresenter>(() => new ePuap.Presentation.Module.RenamePres.RenamePresenter(
                new ePuap.Presentation.Module.RenamePres.RenameView(), new DataAccess.LinqImplementation.EPuapDocumentRepository(),
                GetPresenter<ePuap.Presentation.Module.HelpPres.IHelpPresenter>()));
            Register<ePuap.Presentation.Module.XmlPreviewPres.IXmlPreviewPresenter>(() => new ePuap.Presentation.Module.XmlPreviewPres.XmlPreviewPresenter(
                new ePuap.Presentation.Module.XmlPreviewPres.XmlPreviewView(), GetPresenter<ePuap.Presentation.Module.HelpPres.IHelpPresenter>()));
            Register<ePuap.Presentation.Module.TaxDeclarationFormPres.IFormManagementPresenter>(() => new ePuap.Presentation.Module.TaxDeclarationFormPres.FormManagementPresenter(
                this, TaxDeclarationFormTypeCatalog, new ePuap.Presentation.Module.TaxDeclarationFormPres.FormManagementView(),
                new DataAccess.LinqImplementation.TaxPayerRepository(), new ePuap.Model.EPuapDocumentConstructor(),
                new DataAccess.LinqImplementation.TaxDeclarationFormDefaultsRepository(), licenseManager.Value, GetPresenter<ePuap.Presentation.Module.HelpPres.IHelpPresenter>()));
            Register<ePuap.Presentation.Module.DocumentDefaultsPres.IDocumentDefaultsPresenter>(() => new ePuap.Presentation.Module.DocumentDefaultsPres.DocumentDefaultsPresenter(
                this, new ePuap.Presentation.Module.DocumentDefaultsPres.DocumentDefaultsView(), new DataAccess.LinqImplementation.TaxDeclarationFormDefaultsRepository(),
                GetPresenter<ePuap.Presentation.Module.ErrorPres.IErrorPresenter>(), GetPresenter<ePuap.Presentation.Module.HelpPres.IHelpPresenter>()));
            Register<ePuap.Presentation.Module.TaxDeclarationPreviewPres.ITaxDeclarationPreviewPresenter>(() => new ePuap.Presentation.Module.TaxDeclarationPreviewPres.TaxDeclarationPreviewAddEditPresenter(
                this, new DataAccess.LinqImplementation.EPuapDocumentRepository(), new ePuap.Presentation.Module.TaxDeclarationPreviewPres.TaxDeclarationPreviewView(),
                GetPresenter<ePuap.Presentation.Module.ErrorPres.IErrorPresenter>(), new XmlXFADataExtractor(), new ePuap.Model.EPuapDocumentConstructor(),
                licenseManager.Value, new AdobeReaderHelper()));

            // Declarations module
            RegisterModule(Constants.ModuleDeclarations, () => new MainPresenterDeclarations(this, new TaxDeclarationController(
                new DataAccess.LinqImplementation.TaxDeclarationRepository(), new TaxDeclarationConstructor()), new MainViewDeclarations(),
                TaxDeclarationFormTypeCatalog, licenseManager.Value));
            Register<TaxDeclarationFormPres.IFormManagementPresenter>(() => new TaxDeclarationFormPres.FormManagementPresenter(this, TaxDeclarationFormTypeCatalog,
                new TaxDeclarationFormPres.FormManagementView(), new DataAccess.LinqImplementation.TaxPayerRepository(), new TaxDeclarationConstructor(),
                new DataAccess.LinqImplementation.TaxDeclarationFormDefaultsRepository(), licenseManager.Value, GetPresenter<HelpPres.IHelpPresenter>()));
            Register<TaxDeclarationDefaultsPres.ITaxDeclarationDefaultsPresenter>(() => new TaxDeclarationDefaultsPres.TaxDeclarationDefaultsPresenter(
                new TaxDeclarationDefaultsPres.TaxDeclarationDefaultsView(), new DataAccess.LinqImplementation.TaxDeclarationFormDefaultsRepository(),
                GetPresenter<ErrorPres.IErrorPresenter>(), GetPresenter<HelpPres.IHelpPresenter>()));
            Register<ImportPres.IOpenFilePresenter>(() => new Import.OpenFilePresenter(new TaxDeclarationDataProvider(TaxDeclarationFormTypeCatalog),
                FileReaderFactory.GetFileReader(".txt"), new Import.OpenFileView(), new DataAccess.LinqImplementation.TaxDeclarationFormDefaultsRepository()));
            Register<RenamePres.IRenamePresenter>(() => new RenamePres.RenamePresenter(new RenamePres.RenameView(),
                new DataAccess.LinqImplementation.TaxDeclarationRepository(), GetPresenter<HelpPres.IHelpPresenter>()));
            Register<XmlPreviewPres.IXmlPreviewPresenter>(() => new XmlPreviewPres.XmlPreviewPresenter(new XmlPreviewPres.XmlPreviewView(),
                GetPresenter<HelpPres.IHelpPresenter>()));
            Register<PrintPres.IPrintPresenter>(() => new PrintPres.PrintPresenter(new PrintPres.PrintView(), new PrintManager(licenseManager.Value)));
            Register<TaxDeclarationPreviewPres.ITaxDeclarationPreviewPresenter>(() => new TaxDeclarationPreviewPres.TaxDeclarationPreviewPresenter(this,
                new DataAccess.LinqImplementation.TaxDeclarationRepository(), new TaxDeclarationPreviewPres.TaxDeclarationPreviewView(),
                GetPresenter<ErrorPres.IErrorPresenter>(), new XmlXFADataExtractor(), new TaxDeclarationConstructor(), licenseManager.Value));

            // KRS module (financial statements: import, signatures, folders; no sending)
            RegisterModule(Constants.ModuleKRS, () => new MainPresenterKRS(this, new DataAccess.LinqImplementation.FinancialStatementRepository(), new MainViewKRS()));

            // The main window, one for the program.
            var mainPresenter = new Lazy<IMainPresenter>(() => new MainPresenter(this, new MainView(), licenseManager.Value));
            Register(() => mainPresenter.Value);

            // Taxpayers
            Register<TaxPayerPres.ITaxPayerManagementPresenter>(() => new TaxPayerPres.TaxPayerManagementPresenter(this,
                new TaxPayerPres.TaxPayerManagementView(), new DataAccess.LinqImplementation.TaxPayerRepository(),
                new DataAccess.LinqImplementation.SigningAuthorizedPeopleRepository(), GetPresenter<HelpPres.IHelpPresenter>()));
            Register<TaxPayerPres.IAddEditTaxPayerPresenter>(() => new TaxPayerPres.AddEditTaxPayerPresenter(new TaxPayerPres.AddEditTaxPayerView()));
            Register<TaxPayerPres.ISigningAuthorizedPeoplePresenter>(() => new TaxPayerPres.SigningAuthorizedPeoplePresenter(this,
                new TaxPayerPres.SigningAuthorizedPeopleView(), new DataAccess.LinqImplementation.SigningAuthorizedPeopleRepository()));
            Register<TaxPayerPres.ISigningAuthorizedPersonAddEditPresenter>(() => new TaxPayerPres.SigningAuthorizedPersonAddEditPresenter(
                new TaxPayerPres.SigningAuthorizedPersonAddEditView()));
        }

        private void Register<T>(Func<T> factory) where T : class
        {
            factories[typeof(T)] = () => factory();
        }

        private void RegisterModule(string name, Func<IModulePresenter> factory)
        {
            modules[name] = new Lazy<IModulePresenter>(factory);
        }

        public T GetPresenter<T>() where T : class
        {
            Func<object> factory;
            if (!factories.TryGetValue(typeof(T), out factory))
                throw new NotSupportedException(typeof(T).FullName);
            return (T)factory();
        }

        /// <summary>
        /// The module presenter of the given name (Constants.Module*), created once; null for a
        /// module the program does not hold.
        /// </summary>
        public IModulePresenter GetModule(string name)
        {
            Lazy<IModulePresenter> module;
            return modules.TryGetValue(name, out module) ? module.Value : null;
        }

        /// <summary>
        /// Remembered in the configuration, so the main window opens this module next time.
        /// </summary>
        public void SetLastUsedModule(string module)
        {
            var configuration = Configurator.Configurator.GetCurrentConfiguration();
            if (configuration.LastUsedModule == module)
                return;
            configuration.LastUsedModule = module;
            Configurator.Configurator.SaveConfiguration(configuration);
        }

        public TaxPayer CurrentTaxPayer
        {
            get { return TaxPayer; }
        }
    }
}
