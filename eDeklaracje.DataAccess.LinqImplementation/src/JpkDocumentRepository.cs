/*
 * Stores and loads JPK documents through a LINQ to SQL data context, translating between the
 * JpkDocument entity and the JpkDocumentDto row. Every public method opens its own context from
 * the connection type and string captured by the constructor, so no context or tracked row
 * outlives a call. Add and Update build rows through GetJpkDocumentDto, which turns XML documents
 * into their OuterXml text, the key into base64 and enums into their names. GetJpkDocumentById
 * reverses each of those steps through GetJpkDocument. Summary, count and folder lookups return
 * compiled-query results without building full documents.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Xml;
using eDeklaracje.Configurator;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using eDeklaracje.Entities;
using JpkDocumentSummary = eDeklaracje.Entities.JpkDocumentSummary;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    public class JpkDocumentRepository : IJpkDocumentRepository
    {
        private readonly String connectionString;
        private readonly DatabaseConnectionType connectionType;

        /// <summary>
        /// Reads both settings once, so a configuration change after construction does not reach an
        /// existing instance.
        /// </summary>
        public JpkDocumentRepository()
        {
            Configuration configuration = Configurator.Configurator.GetCurrentConfiguration();
            connectionString = configuration.ConnectionString;
            connectionType = configuration.DatabaseConnectionType;
        }

        /// <summary>
        /// Inserts a new row, then copies the Id held by the row after SubmitChanges back onto the
        /// passed entity, so the caller's object can be used for later lookups, updates or deletes.
        /// </summary>
        public void AddJpkDocument(JpkDocument jpkDocument)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                JpkDocumentDto jpkDocumentDto = GetJpkDocumentDto(jpkDocument);
                db.JpkDocumentDtos.InsertOnSubmit(jpkDocumentDto);
                db.SubmitChanges();
                jpkDocument.Id = jpkDocumentDto.Id;
            }

            // Runs only after the using block has disposed the context, when the row and its XML
            // text are no longer referenced from here.
            GC.Collect();
        }

        public JpkDocument GetJpkDocumentById(int id)
        {
            JpkDocument result;

            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                JpkDocumentDto jpkDocumentDto = JpkDocumentCompiledQuerries.GetJpkDocumentById(connectionType, db,id);
                result = GetJpkDocument(jpkDocumentDto);
                // Dropping the local reference here leaves only the mapped entity reachable when
                // GC.Collect runs below.
                jpkDocumentDto = null;
            }

            GC.Collect();
            return result;
        }

        public JpkDocumentSummary GetJpkDocumentSummaryById(int id)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                return JpkDocumentCompiledQuerries.GetJpkDocumentSummaryById(connectionType, db, id);
            }
        }

        public void UpdateJpkDocument(JpkDocument jpkDocument)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                JpkDocumentDto jpkDocumentDto = GetJpkDocumentDto(jpkDocument);
                // Attach alone registers the row as unchanged, so SubmitChanges would write
                // nothing. Refresh with KeepCurrentValues loads the stored values as originals
                // while keeping the entity's values as current, so every differing column is sent
                // as an update. A row with this Id must already exist.
                db.JpkDocumentDtos.Attach(jpkDocumentDto);
                db.Refresh(RefreshMode.KeepCurrentValues, jpkDocumentDto);
                db.SubmitChanges();
            }

            GC.Collect();
        }

        public void DeleteJpkDocument(int id)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                // The row is loaded into this context first because DeleteOnSubmit needs an
                // attached row; nothing is deleted until SubmitChanges.
                JpkDocumentDto jpkDocumentDto = JpkDocumentCompiledQuerries.GetJpkDocumentById(connectionType, db, id);
                db.JpkDocumentDtos.DeleteOnSubmit(jpkDocumentDto);
                db.SubmitChanges();
            }

            GC.Collect();
        }

        public int GetJpkDocumentCountForTaxPayer(int taxPayerId)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                return JpkDocumentCompiledQuerries.GetJpkDocumentCountForTaxPayer(connectionType, db, taxPayerId);
            }
        }

        public List<JpkDocumentSummary> GetJpkDocumentsFromFolder(Folder folder, TaxPayer taxPayer)
        {
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                List<JpkDocumentSummary> result = new List<JpkDocumentSummary>();
                // Current has its own compiled query. Every other folder is matched by its enum
                // name, the same text GetJpkDocumentDto stores in the Folder column.
                if (folder == Folder.Current)
                    result = JpkDocumentCompiledQuerries.GetJpkDocumentSummariesForFolderCurrent(connectionType, db, taxPayer.Id).ToList();
                else
                    result = JpkDocumentCompiledQuerries.GetJpkDocumentSummariesForFolder(connectionType, db,taxPayer.Id, folder.ToString()).ToList();


                return result;
            }
        }

        public Dictionary<Folder, int> GetJpkDocumentCountInFolders(TaxPayer taxPayer)
        {
            // Only folders returned by the query get a key, so callers must not assume that every
            // Folder member is present. Enum.Parse throws ArgumentException for a stored name that
            // is not a Folder member, and ToDictionary throws if the same folder comes back twice.
            using (eDeklaracjeDataContext db = Helper.GetDataContext(connectionType, connectionString))
            {
                //We are getting all possible pairs
                var folderCounts = JpkDocumentCompiledQuerries.GetJpkDocumentCountInFolders(connectionType, db, taxPayer.Id);

                //we are parsing to dictionary, counts of single foldes
                return folderCounts.ToDictionary(pair => (Folder)Enum.Parse(typeof(Folder), pair.Folder), pair => pair.Count);
            }
        }

        /// <summary>
        /// Builds a new, unattached row from the entity. JpkFile is read without a check and must
        /// be set. The other XML parts, the key, the document type and PreviousFolder are optional
        /// and stay null in the row when absent.
        /// </summary>
        private static JpkDocumentDto GetJpkDocumentDto(JpkDocument jpkDocument)
        {
            JpkDocumentDto result = new JpkDocumentDto
                {
                    NIP = jpkDocument.NIP,
                    CertyficateSerialNumber = jpkDocument.CertyficateSerialNumber,
                    ConfirmDate = jpkDocument.ConfirmDate,
                    CustomName=jpkDocument.CustomName,
                    Folder = jpkDocument.Folder.ToString(),
                    Id = jpkDocument.Id,
                    ImportDate = jpkDocument.ImportDate,
                    ReferenceNumber = jpkDocument.ReferenceNumber,
                    SendDate = jpkDocument.SendDate,
                    SignDate = jpkDocument.SignDate,
                    SignerFullName = jpkDocument.SignerFullName,
                    StatusDescription = jpkDocument.StatusDescription,
                    StatusNumber = jpkDocument.StatusNumber,
                    JpkFormCode = jpkDocument.JpkFormCode,
                    JpkDocumentType = jpkDocument.JpkDocumentType.HasValue ? jpkDocument.JpkDocumentType.ToString() : null,
                    TaxPayerId = jpkDocument.TaxPayerID,
                };

            if (jpkDocument.DeliveryNote != null)
                result.DeliveryNote = jpkDocument.DeliveryNote.OuterXml;

            result.JpkFile = jpkDocument.JpkFile.OuterXml;

            if (jpkDocument.SignedInitUploadFile != null)
                result.SignedInitUploadFile = jpkDocument.SignedInitUploadFile.OuterXml;

            // Keys are stored as base64 text: bytes 1, 2, 3 become "AQID", which
            // Convert.FromBase64String in GetJpkDocument turns back into the same three bytes.
            if(jpkDocument.EncryptionKeyUsed!=null)
                result.EncryptionKeyUsed = Convert.ToBase64String(jpkDocument.EncryptionKeyUsed);

            result.FileChunkSizeUsed = jpkDocument.FileChunkSizeUsed;
           
            result.IsXmlValid = jpkDocument.IsXmlValid;

            // Stored as the enum member name, e.g. Folder.Current becomes "Current", so renaming a
            // Folder member makes existing rows fail to parse on read.
            result.PreviousFolder = jpkDocument.PreviousFolder != null ? jpkDocument.PreviousFolder.Value.ToString() : null;
            
            return result;
        }


        
        /// <summary>
        /// Rebuilds the entity from a row. Folder is parsed by name and throws for text that is not
        /// a Folder member. The document type is passed on as raw text through
        /// JpkDocumentTypeString.
        /// </summary>
        private static JpkDocument GetJpkDocument(JpkDocumentDto jpkDocumentDto)
        {
            JpkDocument result = new JpkDocument
                                             {
                                                     NIP = jpkDocumentDto.NIP,
                                                     CertyficateSerialNumber = jpkDocumentDto.CertyficateSerialNumber,
                                                     ConfirmDate = jpkDocumentDto.ConfirmDate,
                                                     CustomName = jpkDocumentDto.CustomName,
                                                     Folder = (Folder) Enum.Parse(typeof (Folder), jpkDocumentDto.Folder),
                                                     Id = jpkDocumentDto.Id,
                                                     ImportDate = jpkDocumentDto.ImportDate,
                                                     ReferenceNumber = jpkDocumentDto.ReferenceNumber,
                                                     SendDate = jpkDocumentDto.SendDate,
                                                     SignDate = jpkDocumentDto.SignDate,
                                                     SignerFullName = jpkDocumentDto.SignerFullName,
                                                     StatusDescription = jpkDocumentDto.StatusDescription,
                                                     StatusNumber = jpkDocumentDto.StatusNumber,
                                                     JpkFormCode = jpkDocumentDto.JpkFormCode,
                                                     JpkDocumentTypeString = jpkDocumentDto.JpkDocumentType,
                                                     TaxPayerID=jpkDocumentDto.TaxPayerId,
                                             };

            if (jpkDocumentDto.DeliveryNote != null)
            {
                // An XmlDocument is created only when text is stored, so a missing delivery note
                // stays null on the entity instead of becoming an empty document.
                result.DeliveryNote = new XmlDocument();
                result.DeliveryNote.LoadXml(jpkDocumentDto.DeliveryNote);
            }

            result.JpkFile = new XmlDocument();
            result.JpkFile.LoadXml(jpkDocumentDto.JpkFile);

            // Counts the characters of the stored text, not bytes or XML nodes: stored text "<a/>"
            // gives 4.
            result.JpkFileCharCount = jpkDocumentDto.JpkFile.Length;

            if (jpkDocumentDto.SignedInitUploadFile != null)
            {
                result.SignedInitUploadFile = new XmlDocument();
                result.SignedInitUploadFile.LoadXml(jpkDocumentDto.SignedInitUploadFile);
            }

            if (jpkDocumentDto.EncryptionKeyUsed != null)
            {
                result.EncryptionKeyUsed = Convert.FromBase64String(jpkDocumentDto.EncryptionKeyUsed);
            }
            result.FileChunkSizeUsed = jpkDocumentDto.FileChunkSizeUsed;

            result.IsXmlValid = jpkDocumentDto.IsXmlValid;

            // A null column stays null. Any other value is parsed by name, the same way as Folder.
            result.PreviousFolder=jpkDocumentDto.PreviousFolder==null? null :(Folder?)Enum.Parse(typeof(Folder),jpkDocumentDto.PreviousFolder);

            return result;
        }

    }
}
