/*
 * Builds the unsigned InitUpload XML document for the one prepared file in JPKSendData. It first
 * checks that the RSA-encrypted AES key and exactly one file are present, then maps the document
 * type string. The document list gets the original file's form code, name, size and SHA-256, plus
 * one signature entry per encrypted part. The result is serialized through a lazily created
 * XmlCreator, and the xsi and xsd namespace declarations are removed from the root. File names are
 * reduced to letters, digits, '_', '.' and '-' and cut to 55 characters.
 */
using System;
using System.Linq;

using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Text.RegularExpressions;

using System.Security.Cryptography;

namespace Jpk.Gateway.Internals.RestAPI
{
    class InitUploadCreator
    {
        /// <summary>
        /// The creator is built on the first call to CreateInitUploadDocument, once per
        /// InitUploadCreator instance.
        /// </summary>
        Lazy<XmlCreator<InitUploadType>> creator = new Lazy<XmlCreator<InitUploadType>>(() => new XmlCreator<InitUploadType>(false));

        public XmlDocument CreateInitUploadDocument(JPKSendData data)
        {
            if (data.EncryptionKeyEncryptedByRSA == null || data.EncryptionKeyEncryptedByRSA.Length == 0)
            {
                throw new InvalidOperationException("Aby utworzyć dokument InitUpload konieczne jest, aby dane wejściowe zawierały zaszyforwany klucz AES kluczem publicznym RSA (właściwość: KluczSzyfrowaniaZaszyfrowanyRSA)");
            }

            if (data.FilesToSend.Length != 1)
            {
                throw new InvalidOperationException("Można wysyłać tylko jeden plik JPK na raz");
            }

            InitUploadType result = new InitUploadType();

            // Exceptions: InvalidOperation if data.DocumentType not recognized
            if (data.DocumentType == "JPK")
            {
                result.DocumentType = InitUploadTypeDocumentType.JPK;
            }
            else if (data.DocumentType == "JPKAH")
            {
                result.DocumentType = InitUploadTypeDocumentType.JPKAH;
            }
            else
            {
                throw new InvalidOperationException("Nieznana wartość TypDokumentu = " + data.DocumentType);
            }

            // AES key encrypted with the RSA public key
            result.EncryptionKey = new InitUploadTypeEncryptionKey();
            result.EncryptionKey.Value = Convert.ToBase64String(data.EncryptionKeyEncryptedByRSA);

           
            result.DocumentList = CreateDocumentList(data);

            XmlDocument document = creator.Value.Create(result);

            XmlNode mainNode = document.SelectSingleNode("//*");
            mainNode.Attributes.RemoveNamedItem("xmlns:xsi");
            mainNode.Attributes.RemoveNamedItem("xmlns:xsd");

            return document;
        }

        private ArrayOfDocumentType CreateDocumentList(JPKSendData data)
        {
            ArrayOfDocumentType documentList = new ArrayOfDocumentType();

            // Single throws unless there is exactly one file, which CreateInitUploadDocument has
            // already checked.
            documentList.Document = CreateDocument(data.EncryptionKey, data.FilesToSend.Single());

            return documentList;
        }

        /// <summary>
        /// Document-level values describe the original file, namely its size and SHA-256. Each
        /// FileSignature entry describes one encrypted part, numbered from 1, with its size cast to
        /// int and its MD5.
        /// </summary>
        private ArrayOfDocumentTypeDocument CreateDocument(Aes encryptionKey, JPKSendFileData fileData)
        {
            ArrayOfDocumentTypeDocument document = new ArrayOfDocumentTypeDocument();

            document.FormCode = new DocumentTypeFormCode();
            document.FormCode.schemaVersion = fileData.JPKFileData.SchemaVersion;
            document.FormCode.systemCode = fileData.JPKFileData.FormSystemCode;
            document.FormCode.Value = fileData.JPKFileData.FormCode;

            document.FileName = LimitFileNameLength( RemoveInvalidCharsFormFileName( Path.GetFileName(
                fileData.JPKFileData.FilePath) ), 55);
            document.ContentLength = new FileInfo(fileData.JPKFileData.FilePath).Length;

            document.HashValue = new DocumentTypeHashValue();
            document.HashValue.Value = Convert.ToBase64String(fileData.HashFileValue);

            document.FileSignatureList = new DocumentTypeFileSignatureList();
            document.FileSignatureList.Encryption = new ArrayOfFileSignatureTypeEncryption();
            document.FileSignatureList.Encryption.Item = new ArrayOfFileSignatureTypeEncryptionAES();
            document.FileSignatureList.Encryption.Item.IV = new ArrayOfFileSignatureTypeEncryptionAESIV();
            // Only one IV is written, since EncryptFile uses the same Aes, and so the same IV, for
            // every part.
            document.FileSignatureList.Encryption.Item.IV.Value = Convert.ToBase64String(encryptionKey.IV);

            document.FileSignatureList.filesNumber = fileData.FilesParts.Length;

            document.FileSignatureList.Packaging = new ArrayOfFileSignatureTypePackaging();
            document.FileSignatureList.Packaging.Item = new ArrayOfFileSignatureTypePackagingSplitZip();

            document.FileSignatureList.FileSignature = new FileSignatureType[fileData.FilesParts.Length];

            for (int i = 0; i < fileData.FilesParts.Length; i++)
            {
                var file = new FileSignatureType();
                file.OrdinalNumber = i + 1;
                file.FileName = LimitFileNameLength(RemoveInvalidCharsFormFileName(fileData.FilesNames[i]), 55);
                file.ContentLength = (int)new FileInfo(fileData.FilesParts[i]).Length;

                file.HashValue = new FileSignatureTypeHashValue();
                file.HashValue.Value = Convert.ToBase64String(fileData.FilesHashValues[i]);

                document.FileSignatureList.FileSignature[i] = file;
            }

            return document;
        }

        /// <summary>
        /// Replaces every character outside ASCII letters, digits, '_', '.' and '-' with '_' one
        /// for one, so the length stays the same; e.g. "JPK 2.xml" becomes "JPK_2.xml".
        /// </summary>
        internal static string RemoveInvalidCharsFormFileName(string fileName)
        {
            const string INVALID_CHART_REGEX_NEGATION = @"[a-zA-Z0-9_\.\-]";
            Regex matcher = new Regex(INVALID_CHART_REGEX_NEGATION);

            char[] characters = fileName.ToCharArray();

            for (int i = 0; i < characters.Length; i++)
            {
                var c = characters[i];

                if (!matcher.IsMatch(c.ToString()))
                {
                    characters[i] = '_';
                }
            }

            return new string(characters);
        }

        /// <summary>
        /// A name longer than maxLength keeps its last-dot extension when that extension is 1 to 15
        /// characters long including the dot and the dot is not the first character. For example, a
        /// 60-character name ending in ".000" with maxLength 55 keeps its first 51 characters plus
        /// ".000". In every other case the name is simply cut to maxLength.
        /// </summary>
        internal string LimitFileNameLength(string fileName, int maxLength)
        {
            if (fileName.Length > maxLength)
            {
                int lastDotPosition = fileName.LastIndexOf('.');

                int extensionSize;

                if (lastDotPosition >= 0)
                {
                    extensionSize = fileName.Length - lastDotPosition;
                }
                else
                {
                    extensionSize = 0;
                }
                
                if (extensionSize < fileName.Length && extensionSize > 0 && extensionSize <= 15 && extensionSize < maxLength)
                {
                    return fileName.Substring(0, maxLength - extensionSize) + fileName.Substring(fileName.Length - extensionSize);
                }
                else
                {
                    return fileName.Substring(0, maxLength);
                }
            }
            else
            {
                return fileName;
            }
        }
    }
}
