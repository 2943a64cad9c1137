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

            // Modules, one presenter each: RegisterModule(Constants.ModuleX, () => ...)
            // JPK module

            // ePUAP module

            // Declarations module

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
