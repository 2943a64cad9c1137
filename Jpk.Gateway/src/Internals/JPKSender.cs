/*
 * Prepares a JPK file for upload and then drives the upload and status calls. PrepreForDispatch
 * hashes each input file with SHA-256 and zips it to a temp file. It then cuts the zip into parts
 * of at most the configured size and encrypts every part with one freshly generated AES key, whose
 * key bytes are RSA-encrypted. CreateInitUploadDocumentAndSign turns the resulting JPKSendData
 * into an InitUpload XML document and wraps it in a XAdES enveloping signature. SendJPKFile opens
 * the session with that signed document, uploads the encrypted parts and finishes the session,
 * returning the reference number that CheckJPKFileStatus later queries.
 */
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.Xml.Serialization;
using System.Xml.Schema;
using Jpk.Gateway.Internals.RestAPI;

using Microsoft.Xades;

namespace Jpk.Gateway.Internals
{
    /// <summary>
    /// Zawiera "niskopoziomowe" metody wykonujące operacje
    /// przy przygotowaniu i wysłaniu pliku JPK oraz sprawdzeniu statusu.
    /// </summary>
    class JPKSender
    {
        /// <summary>
        /// Upper bound in bytes for each zipped part before encryption; SplitFile divides by it, so
        /// it has to be positive.
        /// </summary>
        private int _maxFilePartSize;
        #region RestAPI URLs

        private string initUploadServiceURL_testGateway = "https://test-e-dokumenty.mf.gov.pl/api/Storage/InitUploadSigned?enableValidateQualifiedSignature=true";
        private string initUploadServiceURL_productionGateway = "https://e-dokumenty.mf.gov.pl/api/Storage/InitUploadSigned";

        private string finishUploadServiceURL_testGateway = "https://test-e-dokumenty.mf.gov.pl/api/Storage/FinishUpload";
        private string finishUploadServiceURL_productionGateway = "https://e-dokumenty.mf.gov.pl/api/Storage/FinishUpload";

        private string statusServiceURL_testGateway = "https://test-e-dokumenty.mf.gov.pl/api/Storage/Status";
        private string statusServiceURL_productionGateway = "https://e-dokumenty.mf.gov.pl/api/Storage/Status";

        #endregion

        /// <summary>
        /// Chooses between the test and production URL sets in CreateJPKProxy, and also turns on
        /// the TLS 1.0-only flag there.
        /// </summary>
        private bool useTestGateway;
        /// <summary>
        /// Stays null when the first constructor is used, in which case AtGatewayAddress returns
        /// the fixed URLs unchanged.
        /// </summary>
        private string gatewayAddress;

        public JPKSender(int maxFilePartSize, bool useTestGateway)
        {
            _maxFilePartSize = maxFilePartSize;

            this.useTestGateway = useTestGateway;
        }

        /// <summary>
        /// A gateway address (a setting, e.g. the loopback stand-in) replaces the scheme, host and
        /// port of the fixed addresses above; null or empty keeps them.
        /// </summary>
        public JPKSender(int maxFilePartSize, bool useTestGateway, string gatewayAddress) : this(maxFilePartSize, useTestGateway)
        {
            this.gatewayAddress = gatewayAddress;
        }

        /// <summary>
        /// Keeps only the path and query of the fixed URL and appends them to the configured
        /// address. Trailing slashes are trimmed first so the path's leading '/' is not doubled,
        /// and the query string of the test InitUpload URL survives the swap.
        /// </summary>
        private string AtGatewayAddress(string url)
        {
            return string.IsNullOrEmpty(gatewayAddress) ? url : gatewayAddress.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        #region Send JPK

        /// <summary>
        /// Przygotowuje plik lub pliki JPK do wysyłki.
        /// </summary>
        /// <param name="jpkFiles"></param>
        /// <param name="jpkType"></param>
        /// <param name="keyEncryption"></param>
        /// <returns></returns>
        internal JPKSendData PrepreForDispatch(JPKFileData[] jpkFiles, JPKDocumentTypeEnum jpkType, RSACryptoServiceProvider keyEncryption)
        {
            MethodCallVerifier.CheckIfCallingAssemblySignatureIsInfra();

            var result = new JPKSendData();

            // Generate AES key
            result.EncryptionKey = GenerateEncryptionKey();
            // Encrypt with false uses PKCS#1 v1.5 padding rather than OAEP; only the key bytes are
            // RSA-encrypted, while the IV goes into the InitUpload document as plain Base64.
            result.EncryptionKeyEncryptedByRSA = keyEncryption.Encrypt(result.EncryptionKey.Key, false);

            // Any other enum value throws before any file is read, so no temp files are created
            // for a bad type.
            if (jpkType == JPKDocumentTypeEnum.NormalCyclical)
            {
                result.DocumentType = "JPK";
            }
            else if (jpkType == JPKDocumentTypeEnum.Control)
            {
                result.DocumentType = "JPKAH";
            }
            else
            {
                throw new ArgumentException("Bad value", "jpkType");
            }

            result.RestApiVersion = "01.02.01.20160617";

            JPKSendFileData[] filesToSend = new JPKSendFileData[jpkFiles.Length];

            result.FilesToSend = filesToSend;

            for (int i = 0; i < jpkFiles.Length; i++)
            {
                var jpkFileData = jpkFiles[i];

                string filePath = jpkFileData.FilePath;

                var preparedFile = new JPKSendFileData();

                preparedFile.JPKFileData = jpkFiles[i];
                preparedFile.HashFileAlgorithm = "SHA-256";
                // The SHA-256 is taken over the original uncompressed file; the InitUpload
                // document reports it together with the original file's length.
                preparedFile.HashFileValue = GetHashSHA256OfFile(filePath);

                preparedFile.CompressionMethod = "zip";
                // GetTempFileName creates an empty file, which File.Create in CompressFileToZip
                // then overwrites.
                var tempCompressedFilePath = Path.GetTempFileName();
                CompressFileToZip(filePath, tempCompressedFilePath);

                preparedFile.SplitMethod = "split";
                preparedFile.FilesHashAlgorithm = "MD5";
                string[] compressedAndSplitFilePaths = SplitFile(tempCompressedFilePath, _maxFilePartSize);

                // When the zip fits in one part, SplitFile returns the zip path itself, so it must
                // not be deleted here; the inner loop deletes it like any other part.
                if (!compressedAndSplitFilePaths.Contains(tempCompressedFilePath))
                {
                    File.Delete(tempCompressedFilePath);
                }

                preparedFile.FilesParts = new string[compressedAndSplitFilePaths.Length];
                preparedFile.FilesNames = new string[compressedAndSplitFilePaths.Length];
                preparedFile.FilesHashValues = new byte[compressedAndSplitFilePaths.Length][];

                // Each part is encrypted on its own with the same key and IV, so each encrypted
                // part carries its own PKCS7 padding and is 1 to 16 bytes longer than its source.
                // Its MD5 is taken over the encrypted bytes that get uploaded.
                for (int j = 0; j < compressedAndSplitFilePaths.Length; j++)
                {
                    var tempEncryptedFilePath = Path.GetTempFileName();
                    EncryptFile(result.EncryptionKey, compressedAndSplitFilePaths[j], tempEncryptedFilePath);
                    // The logical name is the original file name plus a zero-based three-digit
                    // index, e.g. part 0 of "a.xml" becomes "a.xml.000". The encrypted temp file
                    // keeps its own random name.
                    var fileName = Path.GetFileName(filePath) + "." + j.ToString("000");
                    fileName = InitUploadCreator.RemoveInvalidCharsFormFileName(fileName);
                    preparedFile.FilesParts[j] = tempEncryptedFilePath;
                    preparedFile.FilesNames[j] = fileName;
                    preparedFile.FilesHashValues[j] = GetHashMD5OfFile(tempEncryptedFilePath);

                    // Once the encrypted copy exists, the plain part is removed, leaving only the
                    // encrypted temp files listed in FilesParts on disk.
                    File.Delete(compressedAndSplitFilePaths[j]);
                }

                filesToSend[i] = preparedFile;
            }

            return result;
        }

        /// <summary>
        /// Tworzy dokument InitUploadSigned i podpisuje go wskazanym certyfikatem.
        /// </summary>
        /// <param name="dataToSend"></param>
        /// <param name="certificate"></param>
        /// <returns></returns>
        internal XmlDocument CreateInitUploadDocumentAndSign(JPKSendData dataToSend, X509Certificate2 certificate)
        {
            MethodCallVerifier.CheckIfCallingAssemblySignatureIsInfra();

            InitUploadCreator create = new InitUploadCreator();
            XmlDocument doc = create.CreateInitUploadDocument(dataToSend);

            return SignXmlDocumentWithXAdESEnveloping(doc, certificate);
        }

        /// <summary>
        /// Wysyła pliki JPK do systemu BRAMKA przy pomocy Rest API.
        /// </summary>
        /// <param name="dataToSend">Przygotowane pliki</param>
        /// <param name="initUploadDocument">Podpisany dokument InitUploadSigned</param>
        /// <param name="reporter"></param>
        /// <returns></returns>
        /// <exception cref="JPKServiceException">W wypadku, gdy zostanie zwrócony wyjątek przez serwisy</exception>
        internal string SendJPKFile(JPKSendData dataToSend, XmlDocument initUploadDocument, IProgressReporter reporter)
        {
            MethodCallVerifier.CheckIfCallingAssemblySignatureIsInfra();

            // Both this method and InitUploadCreator accept exactly one prepared file, even though
            // PrepreForDispatch can prepare several.
            if (dataToSend.FilesToSend.Length != 1)
            {
                throw new InvalidOperationException("Można wysyłać tylko jeden plik JPK na raz");
            }

            // Sums the encrypted part sizes, i.e. the bytes actually uploaded; the reporter takes
            // an int, so the long total is cast.
            long sizeOfAllFiles = 0;

            for (int i = 0; i < dataToSend.FilesToSend[0].FilesParts.Length; i++)
            {
                var filePath = dataToSend.FilesToSend[0].FilesParts[i];
                sizeOfAllFiles += new FileInfo(filePath).Length;
            }

            reporter.ReportStartWorkEx((int)sizeOfAllFiles);

            JPKProxy proxy = CreateJPKProxy();

            // InitUpload
            reporter.ReportMessageEx("Inicjalizacja sesji wysyłki pliku");
            // A failure here is not wrapped in JPKServiceException because no reference number
            // exists yet. Later failures carry the session's reference number.
            var status = proxy.InvokeBeginUpload(initUploadDocument);

            // PutBlob
            try
            {
                reporter.ReportMessageEx("Wysyłanie pliku");
                proxy.InvokePutBlob(dataToSend.FilesToSend[0], status, reporter);
            }
            catch (Exception ex)
            {
                throw new JPKServiceException(status.ReferenceNumber, "Wystąpił błąd przy wysyłce pliku", ex);
            }

            // FinishUpload
            try
            {
                reporter.ReportMessageEx("Kończenie sesji wysyłki pliku");
                // Reached only when every part upload returned without an exception.
                proxy.InvokeFinishUpload(status);
            }
            catch (Exception ex)
            {
                throw new JPKServiceException(status.ReferenceNumber, "Wystąpił błąd przy zamykaniu sesji wysyłki pliku", ex);
            }

            return status.ReferenceNumber;
        }

        /// <summary>
        /// Queries the status service for a reference number returned by SendJPKFile and copies the
        /// fields into a JPKStatus. The UPO text is HTML-decoded only when present, so null or
        /// empty passes through unchanged.
        /// </summary>
        internal JPKStatus CheckJPKFileStatus(string referenceNumber)
        {
            MethodCallVerifier.CheckIfCallingAssemblySignatureIsInfra();

            JPKProxy proxy = CreateJPKProxy();
            var invokeStatus = proxy.InvokeStatus(referenceNumber);

            string upo = invokeStatus.Upo;

            if (!string.IsNullOrEmpty(upo))
            {
                upo = HttpUtility.HtmlDecode(upo);
            }

            return new JPKStatus()
            {
                Code = invokeStatus.Code,
                Description = invokeStatus.Description,
                Details = invokeStatus.Details,
                Timestamp = invokeStatus.Timestamp,
                Upo = upo
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a new proxy for each call from the test or production URL set, each routed
        /// through AtGatewayAddress. The last argument is true for the test gateway and for any
        /// system that IsWinVistaOrHigher rejects.
        /// </summary>
        private JPKProxy CreateJPKProxy()
        {
            string initUploadServiceURL;
            string finishUploadServiceURL;
            string statusServiceURL;

            if (useTestGateway)
            {
                initUploadServiceURL = initUploadServiceURL_testGateway;
                finishUploadServiceURL = finishUploadServiceURL_testGateway;
                statusServiceURL = statusServiceURL_testGateway;
            }
            else
            {
                initUploadServiceURL = initUploadServiceURL_productionGateway;
                finishUploadServiceURL = finishUploadServiceURL_productionGateway;
                statusServiceURL = statusServiceURL_productionGateway;
            }

            var forceDoNotUseTLS12 = !IsWinVistaOrHigher();
            bool annonceOnlyTLS10 = useTestGateway || forceDoNotUseTLS12;

            return new JPKProxy(AtGatewayAddress(initUploadServiceURL), AtGatewayAddress(finishUploadServiceURL), AtGatewayAddress(statusServiceURL), annonceOnlyTLS10);
        }

        /// <summary>
        /// True only for Windows NT-family systems with major version 6 or above. Any other
        /// platform returns false, which sets the TLS 1.0 flag in CreateJPKProxy.
        /// </summary>
        private bool IsWinVistaOrHigher()
        {
            OperatingSystem os = Environment.OSVersion;

            return (os.Platform == PlatformID.Win32NT)
                && (os.Version.Major >= 6);
        }

        /// <summary>
        /// The returned Aes object is kept in JPKSendData, so the same key and IV encrypt every
        /// part and the IV can be written to InitUpload. It uses a 256-bit key, 128-bit blocks, and
        /// CBC with PKCS7 padding.
        /// </summary>
        private Aes GenerateEncryptionKey()
        {
            AesManaged aes = new AesManaged();
            aes.KeySize = 256;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.BlockSize = 128;

            aes.GenerateIV();
            aes.GenerateKey();

            return aes;
        }

        /// <summary>
        /// Hashes from a stream, so the file is not loaded into memory whole.
        /// </summary>
        private byte[] GetHashSHA256OfFile(string filePath)
        {
            byte[] result = null;

            using (SHA256 sha256 = new SHA256Managed())
            {
                using (FileStream fs = File.OpenRead(filePath))
                {
                    result = sha256.ComputeHash(fs);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same streaming pattern as the SHA-256 helper, but is applied to encrypted
        /// parts.
        /// </summary>
        private byte[] GetHashMD5OfFile(string filePath)
        {
            byte[] result = null;

            using (MD5 md5 = MD5.Create())
            {
                using (FileStream fs = File.OpenRead(filePath))
                {
                    result = md5.ComputeHash(fs);
                }
            }

            return result;
        }

        /// <summary>
        /// Writes a single deflated entry at level 3 under the file's bare name. The directory
        /// prefix is cut off, and CleanName strips the separator left at the front, so a file in
        /// any folder becomes the entry "a.xml".
        /// </summary>
        private void CompressFileToZip(string filePath, string resultZipFilePath)
        {
            MethodCallVerifier.CheckIfCallingAssemblySignatureIsInfra();

            using (FileStream zipStream = File.Create(resultZipFilePath))
            {
                using (var zipOutputStream = new ZipOutputStream(zipStream))
                {
                    zipOutputStream.SetLevel(3);

                    int directoryPathLength = Path.GetDirectoryName(filePath).Length;
                    var fileInfo = new FileInfo(filePath);
                    string entryName = filePath.Substring(directoryPathLength);
                    entryName = ZipEntry.CleanName(entryName);   // Removes drive from name and fixes slash direction

                    ZipEntry newEntry = new ZipEntry(entryName);
                    newEntry.CompressionMethod = CompressionMethod.Deflated;
                    newEntry.DateTime = fileInfo.LastWriteTime;
                    newEntry.Size = fileInfo.Length;
                    zipOutputStream.PutNextEntry(newEntry);

                    // Zip the file in buffered chunks
                    // The "using" will close the stream even if an exception occurs
                    byte[] buffer = new byte[4096];
                    using (FileStream fsr = File.OpenRead(filePath))
                    {
                        StreamUtils.Copy(fsr, zipOutputStream, buffer);
                    }

                    zipOutputStream.CloseEntry();
                }
            }
        }

        /// <summary>
        /// Returns the paths of parts of at most maxFilePartSize bytes each. For a single part it
        /// returns the input path itself without copying. Otherwise it writes each part to a new
        /// temp file and leaves the input for the caller to delete.
        /// </summary>
        private string[] SplitFile(string fileToSplit, int maxFilePartSize)
        {
            FileInfo fileToSplitFileInfo = new FileInfo(fileToSplit);
            long fileSize = fileToSplitFileInfo.Length;

            // The part count is rounded up, so 2.5 MB with a 1 MB limit gives 3 parts; an empty zip
            // gives 0 parts, which leaves an empty array.
            int numberOfPartsToCreate = (int)((fileSize + maxFilePartSize - 1) / maxFilePartSize);
            string[] resultPaths = new string[numberOfPartsToCreate];

            if (numberOfPartsToCreate == 1)
            {
                resultPaths[0] = fileToSplit;
            }
            else
            {
                using (FileStream fileStreamRead = fileToSplitFileInfo.OpenRead()) 
                {
                    byte[] buffer = new byte[1048576];              // 1 MB
                    int totalRead = 0;
                    for (int i = 0; i < numberOfPartsToCreate; i++)
                    {
                        int partialRead = 0;
                        resultPaths[i] = Path.GetTempFileName();
                        using (FileStream fileStreamWrite = File.OpenWrite(resultPaths[i]))
                        {
                            // Each chunk is bounded by the 1 MB buffer, the room left in this part
                            // and the bytes left in the file. For example, 2.5 MB with a 1 MB
                            // limit yields parts of 1 MB, 1 MB and 0.5 MB; after the last read the
                            // third bound reaches zero and the loop stops.
                            int bytesToRead = (int)(Math.Min(Math.Min(buffer.Length, maxFilePartSize - partialRead), fileSize - totalRead));

                            while (bytesToRead > 0)
                            {
                                int read = fileStreamRead.Read(buffer, 0, bytesToRead);
                                fileStreamWrite.Write(buffer, 0, read);

                                partialRead += read;
                                totalRead += read;

                                bytesToRead = (int)(Math.Min(Math.Min(buffer.Length, maxFilePartSize - partialRead), fileSize - totalRead));
                            }
                        }
                    }
                }
            }

            return resultPaths;
        }

        /// <summary>
        /// Streams the plain file through a CryptoStream. The nested usings dispose the
        /// CryptoStream first, which writes the final padded block before the output file closes.
        /// </summary>
        private void EncryptFile(Aes aes, string fileToEncrypt, string resultFilePath)
        {
            byte[] buffer = new byte[1048576];

            using (FileStream encryptedFile = File.OpenRead(fileToEncrypt))
            {
                using (FileStream encryptedFileStream = File.OpenWrite(resultFilePath))
                {
                    using (CryptoStream cs = new CryptoStream(encryptedFileStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        int bytesRead = encryptedFile.Read(buffer, 0, buffer.Length);

                        while (bytesRead > 0)
                        {
                            cs.Write(buffer, 0, bytesRead);
                            bytesRead = encryptedFile.Read(buffer, 0, buffer.Length);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Produces an enveloping XAdES signature: the input's root element is placed inside a
        /// ds:Object with Id "o-id-1", which the single reference "#o-id-1" covers.
        /// </summary>
        private XmlDocument SignXmlDocumentWithXAdESEnveloping(XmlDocument documentToSign, X509Certificate2 certificate)
        {
            MethodCallVerifier.CheckIfCallingAssemblySignatureIsInfra();

            // Create a new XML document.
            // XML wyjściowy musi być dokumentem XML, ale jeśli podany jest bezpośrednio XmlElement, a nie XmlDocument, a XmlElement nie jest elementem głównym, to
            // elementy będą podpisane, ale poza głównym elementem.

            XmlDocument inputDocumemt = new XmlDocument();
            inputDocumemt.PreserveWhitespace = false;
            inputDocumemt.LoadXml(documentToSign.OuterXml);

            // Signing the XML document.
            XadesSignedXml signedXml = new XadesSignedXml(inputDocumemt);

            // Create a data object to hold the data to sign.
            DataObject dataObject = new DataObject();
            // Set the data object Data property to an XmlNodeList containing the root element.
            dataObject.Data = inputDocumemt.SelectNodes("/*[1]");
            // Set a unique ID to the data object.
            dataObject.Id = "o-id-1";

            // Add the data object to the signature.
            signedXml.AddObject(dataObject);

            // Signing
            signedXml.SigningKey = certificate.PrivateKey;

            // Creating a Reference to be able to identity the referenced data. 
            // We are signing the object with ID "o-id-1"
            Reference reference = new Reference();
            reference.Id = "r-id-1";
            reference.Uri = "#o-id-1";
            reference.Type = "http://www.w3.org/2000/09/xmldsig#Object";

            // One random 32-hex-digit suffix ties together the Signature Id, the SignatureValue Id
            // and the SignedProperties Id. The QualifyingProperties Target has to name the
            // Signature Id built from the same suffix.
            string guid_sufix = Guid.NewGuid().ToString("N");

            XmlDsigBase64Transform dataTransform = new XmlDsigBase64Transform();

            // Add the reference to the SignedXml object.
            signedXml.AddReference(reference);

            // Create a KeyInfo element and add an X509Data element to it.
            KeyInfo keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(certificate));

            // Add the KeyInfo object to the SignedXml object.
            signedXml.KeyInfo = keyInfo;

            signedXml.Signature.Id = "id-" + guid_sufix;
            signedXml.SignatureValueId = "value-id-" + guid_sufix;

            // Create the XadesObject that will contain the XAdES elements
            var xadesObject = new Microsoft.Xades.XadesObject();

            // Create a SignedProperties element
            xadesObject.QualifyingProperties.SignedProperties.Id = "xades-id-" + guid_sufix;
            xadesObject.QualifyingProperties.Target = "#" + "id-" + guid_sufix;

            // Añadimos la fecha de la firma.
            xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime = DateTime.Now;

            // Añadimos el certificado a la firma.
            Cert parameterCertificate = new Cert();
            parameterCertificate.IssuerSerial.X509IssuerName = certificate.IssuerName.Name;
            parameterCertificate.IssuerSerial.X509SerialNumber = certificate.SerialNumber;
            parameterCertificate.CertDigest.DigestMethod.Algorithm = "http://www.w3.org/2000/09/xmldsig#sha1";
            // GetCertHash returns the certificate's SHA-1 hash, which matches the digest method
            // set above.
            parameterCertificate.CertDigest.DigestValue = certificate.GetCertHash();
            xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.CertCollection.Add(parameterCertificate);

            // Add the XadesObject containing the XAdES elements to the signature.
            signedXml.AddXadesObject(xadesObject);

            // Bez tej linii nie tworzony jest element "SignedProperties"
            signedXml.ComputeSignature();

            XmlDocument result = new XmlDocument();
            // GetXml returns only the Signature element; loading it into a new document makes that
            // element the root of the returned document.
            result.LoadXml(signedXml.GetXml().OuterXml);

            return result;
        }

        #endregion
    }

    /// <summary>
    /// Holds the per-file result of PrepreForDispatch: the original file's hash, plus parallel
    /// arrays of equal length giving each encrypted part's temp path, logical name and MD5 of the
    /// encrypted bytes.
    /// </summary>
    class JPKSendFileData
    {
        public JPKFileData JPKFileData { get; set; }

        public string HashFileAlgorithm { get; set; }
        public byte[] HashFileValue { get; set; }

        public string CompressionMethod { get; set; }

        public string SplitMethod { get; set; }
        public string FilesHashAlgorithm { get; set; }
        public string[] FilesParts { get; set; }
        public string[] FilesNames { get; set; }
        public byte[][] FilesHashValues { get; set; }
    }
}
