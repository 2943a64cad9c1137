using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using eDeklaracje.DataAccess.LinqImplementation;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using eDeklaracje.Presentation.Controls;
using eDeklaracje.Presentation.SplashPres;
using eDeklaracje.Presentation.TaxPayerPres;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// Starts the program: configuration, splash, database check, current taxpayer, main window.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The schema version the program needs.
        /// </summary>
        internal const decimal RequiredDbVersion = 2.7m;

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string exePath = Assembly.GetExecutingAssembly().Location;
            Configurator.Configurator.Configure(exePath, exePath, true);

            var applicationController = new ApplicationController();
            Application.ThreadException += (sender, e) => ShowCriticalError(applicationController, e.Exception);

            var splash = new SplashPresenter();
            splash.ShowSplash();

            if (!DatabaseIsReady())
            {
                CloseSplash(splash);
                if (!applicationController.GetPresenter<IConfiguratorPresenter>().ShowView())
                    return;
            }

            if (!ChooseTaxPayer(applicationController, splash))
            {
                MessageBox.Show(TaxPayerManagementViewMessages.TAX_PAYER_NOT_SER, ViewMessages.INFO);
                return;
            }

            var mainPresenter = applicationController.GetPresenter<IMainPresenter>();
            mainPresenter.UpdateLicense(false);
            mainPresenter.ShowDefaultModule();
            CloseSplash(splash);
            mainPresenter.ShowView();
        }

        /// <summary>
        /// True when the configured database can be opened and holds the program's schema in the
        /// version it needs; false on the first run.
        /// </summary>
        public static bool DatabaseIsReady()
        {
            var cfg = Configurator.Configurator.GetCurrentConfiguration();
            var databaseManager = new DatabaseManager();
            return !cfg.FirstRun
                && databaseManager.TestConnectionToDb(cfg.DatabaseConnectionType, cfg.ConnectionString)
                && databaseManager.ChceckDataBaseSchema(cfg.DatabaseConnectionType, cfg.ConnectionString)
                && databaseManager.GetDbVersion(cfg.DatabaseConnectionType, cfg.ConnectionString) >= RequiredDbVersion;
        }

        /// <summary>
        /// The only taxpayer is taken as it is; otherwise the user chooses one in the taxpayer list.
        /// </summary>
        private static bool ChooseTaxPayer(ApplicationController applicationController, SplashPresenter splash)
        {
            var taxPayers = new TaxPayerRepository().GetAll();
            if (taxPayers.Count == 1)
            {
                ApplicationController.TaxPayer = taxPayers[0];
                ApplicationController.SigningAuthorizedPerson = new SigningAuthorizedPeopleRepository().GetSelected(taxPayers[0].Id);
            }
            else
            {
                CloseSplash(splash);
                applicationController.GetPresenter<ITaxPayerManagementPresenter>().ShowView(true, null);
            }
            return ApplicationController.TaxPayer != null;
        }

        /// <summary>
        /// Waits here for the splash to close before a window opens: on Mono a window being shown
        /// cannot wait for the splash thread (SplashPresenter.AttachToView) without a deadlock.
        /// </summary>
        private static void CloseSplash(SplashPresenter splash)
        {
            splash.HideSplashAsync();
            while (splash.SplashIsShown)
                Thread.Sleep(50);
        }

        private static void ShowCriticalError(ApplicationController applicationController, Exception ex)
        {
            var error = applicationController.GetPresenter<ErrorPres.IErrorPresenter>();
            error.SetError(ex.Message, ViewMessages.CRITICAL_ERROR, ex);
            error.ShowView();
        }
    }
}
