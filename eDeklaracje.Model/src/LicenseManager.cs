using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Model
{
    /// <summary>
    /// The program's licence, granted only by the licence server (Configuration.LicenseServerAddress).
    /// The licensee the server grants is held by the running program alone; the data folder keeps
    /// only the registered product key (productkey.txt), so that the licence can be asked for again.
    /// </summary>
    public class LicenseManager : ILicenseManager
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(Licensee));
        private static Licensee grantedLicensee;

        /// <summary>
        /// The licensee the server granted; null when none was granted.
        /// </summary>
        public Licensee GetLicensee()
        {
            return grantedLicensee;
        }

        public bool IsFormTypeLicensed(string taxDeclarationFormType)
        {
            return IsFormTypeLicensed(taxDeclarationFormType, GetLicensee());
        }

        public bool IsFormTypeLicensed(string taxDeclarationFormType, Licensee licensee)
        {
            return licensee != null && licensee.LicensedFormTypes != null && licensee.LicensedFormTypes.Contains(taxDeclarationFormType);
        }

        public bool IsJpkDocumentLicensed(string jpkDocumentCode, DateTime jpkDateFrom, DateTime jpkDateTo)
        {
            return IsJpkDocumentLicensed(jpkDocumentCode, jpkDateFrom, jpkDateTo, GetLicensee());
        }

        /// <summary>
        /// One licensed period must cover the file's period (the licence names no document codes).
        /// </summary>
        public bool IsJpkDocumentLicensed(string jpkDocumentCode, DateTime jpkDateFrom, DateTime jpkDateTo, Licensee licensee)
        {
            return IsCovered(licensee, jpkDateFrom, jpkDateTo);
        }

        public bool IsFinancialStatementLicensed(string statementCode, DateTime dateFrom, DateTime dateTo, DateTime dateCreated)
        {
            return IsFinancialStatementLicensed(statementCode, dateFrom, dateTo, dateCreated, GetLicensee());
        }

        /// <summary>
        /// One licensed period must cover the statement's period and the day it was created.
        /// </summary>
        public bool IsFinancialStatementLicensed(string statementCode, DateTime dateFrom, DateTime dateTo, DateTime dateCreated, Licensee licensee)
        {
            return IsCovered(licensee, dateFrom, dateTo, dateCreated);
        }

        /// <summary>
        /// Asks the server to register the key. A refusal gives false; a network failure throws.
        /// </summary>
        public bool Register(string productKey)
        {
            return Ask("register", productKey);
        }

        /// <summary>
        /// Asks the server to renew the registered licence; false when nothing is registered or
        /// the server refuses; a network failure throws.
        /// </summary>
        public bool UpdateLicense()
        {
            string productKey = File.Exists(ProductKeyFile()) ? File.ReadAllText(ProductKeyFile()).Trim() : string.Empty;
            return productKey.Length > 0 && Ask("update", productKey);
        }

        private static bool IsCovered(Licensee licensee, params DateTime[] dates)
        {
            return licensee != null && licensee.LicensedJpkPeriods != null
                && licensee.LicensedJpkPeriods.Any(p => dates.All(d => p.DateFrom.Date <= d.Date && d.Date <= p.DateTo.Date));
        }

        /// <summary>
        /// Posts the key to the server's operation address. Only an answer holding a licensee
        /// licenses the program, and only then is the key kept; 403 Forbidden is a refusal.
        /// </summary>
        private static bool Ask(string operation, string productKey)
        {
            var address = new Uri(new Uri(Configurator.Configurator.GetCurrentConfiguration().LicenseServerAddress), operation);
            byte[] answer;
            using (var client = new WebClient())
            {
                try
                {
                    answer = client.UploadValues(address, new NameValueCollection { { "productKey", productKey } });
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse && ((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.Forbidden)
                {
                    return false;
                }
            }
            Licensee licensee;
            try
            {
                licensee = ToLicensee(XElement.Load(new MemoryStream(answer)));
            }
            catch (XmlException)
            {
                return false;
            }
            if (licensee == null)
                return false;
            grantedLicensee = licensee;
            Directory.CreateDirectory(Path.GetDirectoryName(ProductKeyFile()));
            File.WriteAllText(ProductKeyFile(), productKey);
            return true;
        }

        /// <summary>
        /// Null when the element is missing or does not hold a licensee.
        /// </summary>
        private static Licensee ToLicensee(XElement element)
        {
            if (element == null)
                return null;
            try
            {
                using (XmlReader reader = element.CreateReader())
                    return (Licensee)serializer.Deserialize(reader);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        private static string ProductKeyFile()
        {
            return Path.Combine(Configurator.Configurator.GetCurrentConfiguration().DataFolder, "productkey.txt");
        }
    }
}
