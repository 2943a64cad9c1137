using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using eDeklaracje.Configurator;
using eDeklaracje.Entities;
using Jpk.Gateway;
using Jpk.Gateway.Internals;
using Jpk.Gateway.Internals.RestAPI;

namespace Jpk.Model
{
    /// <summary>
    /// Sends JPK files to the ministry's gateway and asks for their status through the gateway
    /// client (Jpk.Gateway), at the addresses of the configuration (JpkGatewayAddress,
    /// JpkTestGatewayAddress).
    /// </summary>
    public class JpkDocumentGateway : IJpkDocumentGateway
    {
        private readonly int maxFilePartSize;

        /// <param name="maxFilePartSize">Largest part (in bytes of the zipped file) sent in one upload.</param>
        public JpkDocumentGateway(int maxFilePartSize = 50 * 1024 * 1024)
        {
            if (maxFilePartSize <= 0)
                throw new ArgumentOutOfRangeException("maxFilePartSize");
            this.maxFilePartSize = maxFilePartSize;
        }

        public int LastMaxFileChunkSizeUsed { get; private set; }

        /// <summary>
        /// Zips, splits and encrypts the file (its AES key encrypted with certificateKeyEncryption),
        /// signs the InitUpload with certificate's private key (the PIN is not used) and uploads the
        /// parts. The file goes through a temp folder under a short name, as the gateway takes part
        /// names of at most 55 characters.
        /// </summary>
        public JPKSendFileReceipt SignAndSend(string jpkDocumentName, XmlDocument jpkDocument, JpkDocumentType documentType,
            X509Certificate2 certificateKeyEncryption, X509Certificate2 certificate, string pinCode, bool useTestGateway, eDeklaracje.Common.IProgressReporter progressReporter)
        {
            string folder = Path.Combine(Path.GetTempPath(), "jpk-" + Guid.NewGuid().ToString("N"));
            string name = InitUploadCreator.RemoveInvalidCharsFormFileName(string.IsNullOrEmpty(jpkDocumentName) ? "JPK" : jpkDocumentName);
            string path = Path.Combine(folder, (name.Length > 40 ? name.Substring(0, 40) : name) + ".xml");
            JPKSendData data = null;
            try
            {
                Directory.CreateDirectory(folder);
                jpkDocument.Save(path);
                XmlElement formCode = jpkDocument.SelectSingleNode("/*/*[local-name()='Naglowek']/*[local-name()='KodFormularza']") as XmlElement;
                if (formCode == null)
                    throw new ApplicationException("Plik kontrolny nie ma w nagłówku kodu formularza (Naglowek/KodFormularza).");
                JPKFileData file = new JPKFileData
                {
                    FilePath = path, FormCode = formCode.InnerText.Trim(),
                    FormSystemCode = formCode.GetAttribute("kodSystemowy"), SchemaVersion = formCode.GetAttribute("wersjaSchemy")
                };
                JPKSender sender = CreateSender(useTestGateway);
                data = sender.PrepreForDispatch(new[] { file }, documentType == JpkDocumentType.InResponse ? JPKDocumentTypeEnum.Control : JPKDocumentTypeEnum.NormalCyclical,
                    (RSACryptoServiceProvider)certificateKeyEncryption.PublicKey.Key);
                XmlDocument signedInitUpload = sender.CreateInitUploadDocumentAndSign(data, certificate);
                LastMaxFileChunkSizeUsed = maxFilePartSize;
                string referenceNumber = sender.SendJPKFile(data, signedInitUpload, progressReporter == null ? null : new ProgressReporter(progressReporter));
                return new JPKSendFileReceipt { ReferenceNumber = referenceNumber, SignedInitUpload = signedInitUpload, EncryptionKey = data.EncryptionKey.Key, SendDate = DateTime.Now };
            }
            finally
            {
                if (data != null)
                    foreach (string part in data.FilesToSend[0].FilesParts)
                        File.Delete(part);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        public JPKStatus CheckStatus(string referenceNumber, bool useTestGateway)
        {
            return CreateSender(useTestGateway).CheckJPKFileStatus(referenceNumber);
        }

        private JPKSender CreateSender(bool useTestGateway)
        {
            Configuration configuration = Configurator.GetCurrentConfiguration();
            return new JPKSender(maxFilePartSize, useTestGateway, useTestGateway ? configuration.JpkTestGatewayAddress : configuration.JpkGatewayAddress);
        }

        /// <summary>
        /// The program's progress reporter seen as the gateway client's one (same members).
        /// </summary>
        private class ProgressReporter : Jpk.Gateway.IProgressReporter
        {
            private readonly eDeklaracje.Common.IProgressReporter reporter;

            public ProgressReporter(eDeklaracje.Common.IProgressReporter reporter)
            {
                this.reporter = reporter;
            }

            public void ReportStartWork(int liczbaKrokow) { reporter.ReportStartWork(liczbaKrokow); }
            public void ReportProgress(int kroki) { reporter.ReportProgress(kroki); }
            public void ReportMessage(string wiadomosc) { reporter.ReportMessage(wiadomosc); }
            public void ReportEndWork() { reporter.ReportEndWork(); }
            public bool IsCancellationPending() { return reporter.IsCancellationPending(); }
        }
    }
}
