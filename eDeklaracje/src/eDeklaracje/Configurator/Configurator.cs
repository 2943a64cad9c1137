using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using eDeklaracje.Entities;

namespace eDeklaracje.Configurator
{
    /// <summary>
    /// Holds the program's current configuration, kept in a file beside the program it belongs to.
    /// </summary>
    public static class Configurator
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
        private static Configuration current;
        private static string configurationFile;

        /// <summary>
        /// Loads the configuration of the program at exePath, kept in the file derived from
        /// configPath; it becomes the current one. A missing file gives the defaults, which are
        /// written at once when createIfMissing is set.
        /// </summary>
        public static void Configure(string exePath, string configPath, bool createIfMissing)
        {
            string file = configPath + ".settings.xml";
            Configuration configuration;
            if (File.Exists(file))
            {
                using (var stream = File.OpenRead(file))
                    configuration = (Configuration)serializer.Deserialize(stream);
            }
            else
            {
                configuration = new Configuration();
            }
            configuration.DataFolder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(exePath)), "Data");
            configurationFile = file;
            current = configuration;
            if (createIfMissing && !File.Exists(file))
                SaveConfiguration(configuration);
        }

        /// <summary>
        /// The configuration loaded by the last Configure call.
        /// </summary>
        public static Configuration GetCurrentConfiguration()
        {
            if (current == null)
                throw new InvalidOperationException("Configuration has not been loaded.");
            return current;
        }

        /// <summary>
        /// Writes the configuration to the current program's file and makes it the current one.
        /// </summary>
        public static void SaveConfiguration(Configuration configuration)
        {
            if (configurationFile == null)
                throw new InvalidOperationException("Configuration has not been loaded.");
            configuration.DataFolder = GetCurrentConfiguration().DataFolder;
            using (var stream = File.Create(configurationFile))
                serializer.Serialize(stream, configuration);
            current = configuration;
        }
    }

    /// <summary>
    /// The program's settings.
    /// </summary>
    public class Configuration
    {
        public Configuration()
        {
            FirstRun = true;
            DatabaseConnectionType = DatabaseConnectionType.SqlCE;
            SqlServerConnectionString = string.Empty;
            CodePageTXT = CodePage.Windows1250;
            CodePageDBF = CodePage.Latin2;
            DefaultValuesImportOptions = DefaultValuesImportOptions.MissingOnly;
            BackupBuiltInDefaultPath = string.Empty;
            DefaultCertificateThumbprint = string.Empty;
            JpkDefaultCertificateThumbprint = string.Empty;
            JpkDefaultCertificateKeyEncryptionThumbprint = string.Empty;
            EPuapDefaultCertificateThumbprint = string.Empty;
            EPuapDefaultSenderID = string.Empty;
            EPuapDefaultResponseAddress = string.Empty;
            AcrobatPath = string.Empty;
            LicenseServerAddress = "http://127.0.0.1:8731/licencja/";
            EPuapServiceAddress = "http://127.0.0.1:8732/epuap/";
            EPuapTestServiceAddress = "http://127.0.0.1:8732/epuap/test/";
            JpkGatewayAddress = "https://localhost:8733/";
            JpkTestGatewayAddress = "https://localhost:8733/test/";
            DeclarationGatewayAddress = "http://127.0.0.1:8734/bramka/";
            MessagesNotShownAgain = new List<string>();
            AuthorizationFormAddress = "https://www.biznes.gov.pl/pl/opisy-procedur/-/proc/1425";
        }

        /// <summary>
        /// Folder of the program's data, where the built-in database lives.
        /// </summary>
        [XmlIgnore]
        public string DataFolder { get; set; }

        public bool FirstRun { get; set; }
        public DatabaseConnectionType DatabaseConnectionType { get; set; }
        public string SqlServerConnectionString { get; set; }

        /// <summary>
        /// Connection string of the built-in database file in the data folder.
        /// </summary>
        [XmlIgnore]
        public string SqlCEConnectionString
        {
            get { return "Data Source=" + Path.Combine(DataFolder, "eDeklaracje.sdf"); }
        }

        /// <summary>
        /// Connection string of the chosen database type; setting it sets the SQL Server string.
        /// </summary>
        [XmlIgnore]
        public string ConnectionString
        {
            get { return DatabaseConnectionType == DatabaseConnectionType.SqlCE ? SqlCEConnectionString : SqlServerConnectionString; }
            set { SqlServerConnectionString = value; }
        }

        public CodePage CodePageTXT { get; set; }
        public CodePage CodePageDBF { get; set; }
        public DefaultValuesImportOptions DefaultValuesImportOptions { get; set; }
        public string BackupBuiltInDefaultPath { get; set; }
        public string DefaultCertificateThumbprint { get; set; }
        public string JpkDefaultCertificateThumbprint { get; set; }
        public string JpkDefaultCertificateKeyEncryptionThumbprint { get; set; }
        public string EPuapDefaultCertificateThumbprint { get; set; }
        public string EPuapDefaultSenderID { get; set; }
        public string EPuapDefaultResponseAddress { get; set; }
        public string AcrobatPath { get; set; }

        /// <summary>
        /// Address of the licence server that registers product keys and renews licences.
        /// </summary>
        public string LicenseServerAddress { get; set; }

        /// <summary>
        /// Addresses of the ePUAP mailbox service (production and test); the defaults point at the
        /// loopback stand-in stubs/EPuapServer.
        /// </summary>
        public string EPuapServiceAddress { get; set; }
        public string EPuapTestServiceAddress { get; set; }

        /// <summary>
        /// Addresses of the ministry's JPK gateway (production and test) that replace the fixed ones
        /// of the gateway client; empty keeps those. The defaults point at the loopback stand-in
        /// stubs/JpkGateway.
        /// </summary>
        public string JpkGatewayAddress { get; set; }
        public string JpkTestGatewayAddress { get; set; }

        /// <summary>
        /// Address of the ministry's declaration gateway that signed declarations are sent to and
        /// their receipts (UPO) asked from; the default points at the loopback stand-in
        /// stubs/DeclarationGateway.
        /// </summary>
        public string DeclarationGatewayAddress { get; set; }

        /// <summary>
        /// The module opened at start: the one last chosen in the main window.
        /// </summary>
        public string LastUsedModule { get; set; }

        /// <summary>
        /// Keys (IMessageNotShowAgainPresenter.ConfigurationKey) of the messages the user chose not
        /// to see again.
        /// </summary>
        public List<string> MessagesNotShownAgain { get; set; }

        /// <summary>
        /// Page with the UPL-1 form (authorisation to sign declarations sent electronically).
        /// </summary>
        public string AuthorizationFormAddress { get; set; }
    }
}
