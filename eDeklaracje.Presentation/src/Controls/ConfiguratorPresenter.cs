/*
 * Edits the application configuration through a view. The constructor copies stored settings and
 * default certificates into the view, and then attaches itself to the view. Nearly all working
 * state lives in the view, and the private properties forward to it. Save reads that state back
 * only after the connection, schema and backup-path checks pass in that order. It then writes the
 * configuration and closes the view. Cancel and the certificate, folder and help actions change
 * only the view.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace eDeklaracje.Presentation.Controls
{
    public class ConfiguratorPresenter : IConfiguratorPresenter
    {
        private readonly IConfiguratorView view;
        private readonly eDeklaracje.Model.DatabaseManager databaseManager;
        private readonly eDeklaracje.Model.IDigitalSignatureProvider signatureProvider;
        private readonly Jpk.Model.ICertificateProvider jpkCertificateProvider;
        private readonly ePuap.Model.ICertificateProvider ePuapCertificateProvider;
        private readonly ErrorPres.IErrorPresenter errorPresenter;
        private readonly HelpPres.IHelpPresenter helpPresenter;
        /// <summary>
        /// The configuration object that Save fills and writes. The constructor also reads the
        /// SqlCE connection string from it on every ConnectionString read.
        /// </summary>
        private Configurator.Configuration configuration;

        #region Parts of state

        /// <summary>
        /// Reads and writes are asymmetric: the setter always writes the view's text, but the
        /// getter returns the configuration's SqlCE string whenever SqlCE is selected. For example,
        /// after typing "X" with SqlCE chosen, the getter still returns
        /// configuration.SqlCEConnectionString, so every test in the private methods targets the
        /// SqlCE database.
        /// </summary>
        string ConnectionString
        {
            get
            {
                if (DatabaseType == Entities.DatabaseConnectionType.SqlCE)
                {
                    return configuration.SqlCEConnectionString;
                }
                else
                {
                    return view.ConnetionString;
                }
            }
            set
            {
                view.ConnetionString = value;
            }
        }

        /// <summary>
        /// ConnectionString and every database call in this class branch on this value, so changing
        /// the view's database type also redirects which connection string is tested.
        /// </summary>
        Entities.DatabaseConnectionType DatabaseType
        {
            get
            {
                return view.DatabaseType;
            }
            set
            {
                view.DatabaseType = value;
            }
        }

        Entities.CodePage CodePageTXT
        {
            get
            {
                return view.CodePageTXT;
            }
            set
            {
                view.CodePageTXT = value;
            }
        }

        Entities.CodePage CodePageDBF
        {
            get
            {
                return view.CodePageDBF;
            }
            set
            {
                view.CodePageDBF = value;
            }
        }

        Entities.DefaultValuesImportOptions DefaultValuesImportOptions
        {
            get
            {
                return view.DefaultValuesImportOptions;
            }
            set
            {
                view.DefaultValuesImportOptions = value;
            }
        }

        /// <summary>
        /// An unselected certificate becomes an empty string rather than null, and Save stores that
        /// empty string as the thumbprint.
        /// </summary>
        string DefaultCertificateThumbprint
        {
            get
            {
                return view.DefaultCertificate != null ? view.DefaultCertificate.Thumbprint : string.Empty;
            }
        }

        string DefaultCertificateJPKThumbprint
        {
            get
            {
                return view.DefaultCertificateJPK != null ? view.DefaultCertificateJPK.Thumbprint : string.Empty;
            }
        }

        string DefaultCertificateKeyEncryptionJPKThumbprint
        {
            get
            {
                return view.DefaultCertificateKeyEncryptionJPK != null ? view.DefaultCertificateKeyEncryptionJPK.Thumbprint : string.Empty;
            }
        }

        string DefaultCertificateEPuapThumbprint
        {
            get
            {
                return view.DefaultCertificateEPuap != null ? view.DefaultCertificateEPuap.Thumbprint : string.Empty;
            }
        }

        string EPuapDefaultSenderID
        {
            get
            {
                return view.EPuapDefaultSenderID;
            }
            set
            {
                view.EPuapDefaultSenderID = value;
            }
        }

        string EPuapDefaultResponseAddress
        {
            get
            {
                return view.EPuapDefaultResponseAddress;
            }
            set
            {
                view.EPuapDefaultResponseAddress = value;
            }
        }

        /// <summary>
        /// Shared by the folder browser, the path check and Save, so a path set by
        /// BrowseForBackupPath is what TestBackupBuiltInDefaultPath validates.
        /// </summary>
        string BackupBuiltInDefaultPath
        {
            get 
            {
                return view.BackupBuiltInDefaultPath;
            }
            set 
            {
                view.BackupBuiltInDefaultPath = value;
            }
        }

        #endregion

        /// <summary>
        /// Every dependency except configuration is checked for null before any field is assigned,
        /// so a failing check leaves the view untouched.
        /// </summary>
        public ConfiguratorPresenter(IConfiguratorView view, eDeklaracje.Model.DatabaseManager databaseManager,
            eDeklaracje.Model.IDigitalSignatureProvider signatureProvider, Jpk.Model.ICertificateProvider jpkCertificateProvider,
            ePuap.Model.ICertificateProvider ePuapCertificateProvider,
            eDeklaracje.Configurator.Configuration configuration, ErrorPres.IErrorPresenter errorPresenter, HelpPres.IHelpPresenter helpPresenter)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            if (databaseManager == null)
                throw new ArgumentNullException("databaseManager");

            if (errorPresenter == null)
                throw new ArgumentNullException("errorPresenter");

            if (helpPresenter == null)
                throw new ArgumentNullException("helpPresenter");

            if (signatureProvider == null)
                throw new ArgumentNullException("signatureProvider");

            if (jpkCertificateProvider == null)
                throw new ArgumentNullException("jpkCertificateProvider");

            if (ePuapCertificateProvider == null)
                throw new ArgumentNullException("ePuapCertificateProvider");

            this.view = view;
            this.databaseManager = databaseManager;
            this.signatureProvider = signatureProvider;
            this.jpkCertificateProvider = jpkCertificateProvider;
            this.ePuapCertificateProvider = ePuapCertificateProvider;
            this.errorPresenter = errorPresenter;
            this.helpPresenter = helpPresenter;
            this.configuration = configuration;

            // The SQL Server string is shown in the view even when SqlCE is the stored type, where
            // the ConnectionString getter ignores it.
            ConnectionString = configuration.SqlServerConnectionString;
            DatabaseType = configuration.DatabaseConnectionType;

            CodePageTXT = configuration.CodePageTXT;
            CodePageDBF = configuration.CodePageDBF;

            DefaultValuesImportOptions = configuration.DefaultValuesImportOptions;

            BackupBuiltInDefaultPath = configuration.BackupBuiltInDefaultPath;

            // Any exception from the signature provider is swallowed and the view keeps its
            // current certificate. The JPK and ePuap lookups below are not wrapped, so their
            // exceptions leave the constructor.
            try
            {
                view.DefaultCertificate = signatureProvider.GetDefaultCertificate();
            }
            catch
            { }

            // A null result from a provider skips the assignment, leaving the view's current
            // certificate in place.
            X509Certificate2 jpk = jpkCertificateProvider.GetDefaultCertificate();

            if(jpk != null)
            {
                view.DefaultCertificateJPK = jpk;
            }

            X509Certificate2 jpkEncryption = jpkCertificateProvider.GetDefaultCertificateKeyEncryption();

            if(jpkEncryption != null)
            {
                view.DefaultCertificateKeyEncryptionJPK = jpkEncryption;
            }

            X509Certificate2 ePuapCert = ePuapCertificateProvider.GetDefaultCertificate();

            if(ePuapCert != null)
            {
                view.DefaultCertificateEPuap = ePuapCert;
            }

            EPuapDefaultSenderID = configuration.EPuapDefaultSenderID;
            EPuapDefaultResponseAddress = configuration.EPuapDefaultResponseAddress;

            // Attached only after every field is filled, so the view receives a presenter whose
            // state is already loaded.
            view.AttatchPresenter(this);
        }

        #region IConfiguratorPresenter Members

        /// <summary>
        /// Returns false at the first failed check, leaving the configuration object unchanged and
        /// the view open. Each check shows its own message. The schema step may already have
        /// created or updated the database before a later backup-path failure.
        /// </summary>
        public bool Save()
        {
            if (!TestConnectionString())
                return false;

            if (!TestAndCreateDatabaseSchema())
                return false;

            if (!TestBackupBuiltInDefaultPath())
                return false;

            configuration.DatabaseConnectionType = DatabaseType;

            // For SQL Server the view's text is stored as ConnectionString. Otherwise only the
            // backup path is stored, so under SQL Server a validated backup path is not written.
            if (DatabaseType == Entities.DatabaseConnectionType.SqlServer)
            {
                configuration.ConnectionString = view.ConnetionString;
            }
            else
            {
                configuration.BackupBuiltInDefaultPath = BackupBuiltInDefaultPath;
            }

            // Saving once clears the first-run flag, whatever database type was chosen.
            configuration.FirstRun = false;

            configuration.CodePageDBF = CodePageDBF;
            configuration.CodePageTXT = CodePageTXT;

            configuration.DefaultValuesImportOptions = DefaultValuesImportOptions;

            configuration.DefaultCertificateThumbprint = DefaultCertificateThumbprint;
            configuration.JpkDefaultCertificateThumbprint = DefaultCertificateJPKThumbprint;
            configuration.JpkDefaultCertificateKeyEncryptionThumbprint = DefaultCertificateKeyEncryptionJPKThumbprint;

            configuration.EPuapDefaultCertificateThumbprint = DefaultCertificateEPuapThumbprint;

            configuration.EPuapDefaultSenderID = EPuapDefaultSenderID;
            configuration.EPuapDefaultResponseAddress = EPuapDefaultResponseAddress;

            // The configuration is written before the view closes, so an exception while saving
            // leaves the window open.
            eDeklaracje.Configurator.Configurator.SaveConfiguration(configuration);

            view.Close();

            return true;
        }

        /// <summary>
        /// Clears the connection string shown in the view, then closes. The configuration object is
        /// not modified.
        /// </summary>
        public void Cancel()
        {
            ConnectionString = null;
            view.Close();
        }

        /// <summary>
        /// Only success is reported here. Each failure message comes from TestConnectionString
        /// itself.
        /// </summary>
        public void Test()
        {
            if (TestConnectionString())
                view.ShowMessage(ConfigurationViewMessages.DATABASE_CONNECTION_OK, ViewMessages.INFO);
        }

        /// <summary>
        /// The view, a window, owns the certificate picker.
        /// </summary>
        public void SearchForCertificate()
        {

            // A null result means no certificate was chosen, and the previous selection is kept.
            X509Certificate2 cert = signatureProvider.FindCertificateViaUI(
                 ConfigurationViewMessages.FIND_CERTIFICATE_TITLE,
                 ConfigurationViewMessages.FIND_CERTIFICATE_MESSAGE,
                 view);

            if (cert != null)
            {
                view.DefaultCertificate = cert;
            }

        }

        public void SearchForCertificateJPK()
        {
            // Uses the signature provider's picker, not the JPK certificate provider, and differs
            // from the other searches only in its prompt message.
            X509Certificate2 cert = signatureProvider.FindCertificateViaUI(
                ConfigurationViewMessages.FIND_CERTIFICATE_TITLE,
                ConfigurationViewMessages.FIND_CERTIFICATE_JPK_MESSAGE,
                view);

            if (cert != null)
            {
                view.DefaultCertificateJPK = cert;
            }
        }

        public void SearchForCertificateEPuap()
        {
            // Also uses the signature provider's picker. Only the message and the view property it
            // fills differ.
            X509Certificate2 cert = signatureProvider.FindCertificateViaUI(
                 ConfigurationViewMessages.FIND_CERTIFICATE_TITLE,
                 ConfigurationViewMessages.FIND_CERTIFICATE_EPUAP_MESSAGE,
                 view);

            if (cert != null)
            {
                view.DefaultCertificateEPuap = cert;
            }
        }

        public void SearchForCertificateKeyEncryptionJPK()
        {
            // The key-encryption certificate is picked through the same signature-provider dialog
            // and stored separately from the JPK signing certificate.
            X509Certificate2 cert = signatureProvider.FindCertificateViaUI(
                 ConfigurationViewMessages.FIND_CERTIFICATE_TITLE,
                 ConfigurationViewMessages.FIND_CERTIFICATE_JPK_KEYENCRYPTION_MESSAGE,
                 view);

            if (cert != null)
            {
                view.DefaultCertificateKeyEncryptionJPK = cert;
            }
        }

        public void ShowEncryptionKeyInfoJPK()
        {
            // Text and caption are literal strings here rather than entries from
            // ConfigurationViewMessages.
            view.ShowMessage("Należy wskazać certyfikat otrzymany od Ministerstwa Finansów, służący do szyfrowania klucza szyfrującego."
                + "\n\nJeżeli certyfikat do szyforwania nie jest dostępny, można skorzystać z opcji Narzędzia -> Instalacja certyfikatu w systemie.", "Klucz szyfrujący");
        }

        public void ShowQualifiedSignarureInfoJPK()
        {
            view.ShowMessage("Należy wskazać certyfikat reprezentujący kwalifikowany podpis cyfrowy.", "Podpis kwalifikowany");
        }

        /// <summary>
        /// A null path from the folder browser keeps the current backup path.
        /// </summary>
        public void BrowseForBackupPath()
        {
            string path = view.ShowFolderBrowser();

            if (path != null)
            {
                BackupBuiltInDefaultPath = path;
            }
        }

        /// <summary>
        /// Any dialog result other than Cancel counts as accepted, including results other than OK.
        /// </summary>
        public bool ShowView()
        {
            return view.ShowDialog() != System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Any exception from the help presenter is swallowed, so a help failure never affects the
        /// configuration window.
        /// </summary>
        public void ShowHelp()
        {
            try
            {
                helpPresenter.ShowView();
            }
            catch
            { }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Checks in two steps: first whether the manager accepts the string for the selected type,
        /// then a real connection attempt. Each step has its own message, so a malformed string is
        /// reported separately from an unreachable server.
        /// </summary>
        private bool TestConnectionString()
        {
            if (!databaseManager.ValidateConnectionString(DatabaseType, ConnectionString))
            {
                view.ShowMessage(ConfigurationViewMessages.DATABASE_CONNECTION_BAD_CONNECTION_STRING, ViewMessages.INFO);
                return false;
            }

            if (!databaseManager.TestConnectionToDb(DatabaseType, ConnectionString))
            {
                view.ShowMessage(ConfigurationViewMessages.DATABASE_CONNECTION_CANNOT_CONNECT, ViewMessages.INFO);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing schema leads to a creation offer, and an existing one to a version comparison.
        /// Declining either question or any exception returns false. Exceptions go to the error
        /// presenter with the exception attached, not to the view.
        /// </summary>
        private bool TestAndCreateDatabaseSchema()
        {
            bool operationSucceeded = true;

            if (!databaseManager.ChceckDataBaseSchema(DatabaseType, ConnectionString))
            {
                System.Windows.Forms.DialogResult result = view.ShowYesNoQuestion(ConfigurationViewMessages.DATABASE_SCHEMA_MISSING_QUESTION, ConfigurationViewMessages.DATABASE_SCHEMA_MISSING_QUESTION_CAPTION);

                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    try
                    {
                        // Creation receives only the connection string, unlike the other manager
                        // calls, which also receive the database type.
                        databaseManager.CreateDbSchema(ConnectionString);
                    }
                    catch (Exception ex)
                    {
                        errorPresenter.SetError(ConfigurationViewMessages.DATABASE_SCHEMA_CREATE_ERROR, ViewMessages.ERROR, ex);
                        errorPresenter.ShowView();

                        operationSucceeded = false;
                    }
                }
                else
                {
                    operationSucceeded = false;
                }
            }
            else
            {
                decimal dbVersion = databaseManager.GetDbVersion(DatabaseType, ConnectionString);

                // A stored version equal to or above the required version passes without a
                // question. For example, a stored 1.2 against a required 1.5 asks the user and
                // shows both numbers.
                if (dbVersion < Program.RequiredDbVersion)
                {
                    System.Windows.Forms.DialogResult result = view.ShowYesNoQuestion(
                         string.Format(ConfigurationViewMessages.DATABASE_SCHEMA_OUTDATED_QUESTION,
                         dbVersion,
                         Program.RequiredDbVersion),
                         ConfigurationViewMessages.DATABASE_SCHEMA_OUTDATED_QUESTION_CAPTION);

                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        try
                        {
                            // The update runs only after the user answers Yes, and it targets the
                            // same type and connection string the version was read from.
                            databaseManager.UpdateDbToLatestVersion(DatabaseType, ConnectionString);
                        }
                        catch (Exception ex)
                        {
                            errorPresenter.SetError(ConfigurationViewMessages.DATABASE_SCHEMA_UPDATE_ERROR, ViewMessages.ERROR, ex);
                            errorPresenter.ShowView();

                            operationSucceeded = false;
                        }
                    }
                    else
                    {
                        operationSucceeded = false;
                    }
                }
            }

            return operationSucceeded;
        }

        /// <summary>
        /// Constructing DirectoryInfo checks only the path's syntax and does not require the folder
        /// to exist. An ArgumentException, NotSupportedException or PathTooLongException counts as an
        /// invalid path. An empty or null path skips the check and passes.
        /// </summary>
        private bool TestBackupBuiltInDefaultPath()
        {
            bool operationSucceeded = true;

            if (!string.IsNullOrEmpty(BackupBuiltInDefaultPath))
            {
                try
                {
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(BackupBuiltInDefaultPath);
                }
                catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException || ex is System.IO.PathTooLongException)
                {
                    // Only the three filtered exception types are reported here. Any other
                    // exception propagates out of Save.
                    view.ShowMessage(ConfigurationViewMessages.BACKUP_BILTIN_BAD_PATH, ViewMessages.INFO);

                    operationSucceeded = false;
                }
            }

            return operationSucceeded;
        }

        #endregion
    }
}
