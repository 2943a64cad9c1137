/*
 * Stores, reads, updates and deletes EPuapDocument entities through LINQ to SQL by converting each
 * one to or from an EPuapDocumentDto row. Each public method opens its own data context from the
 * connection settings the constructor reads once from the current configuration, and disposes it
 * before returning. Tracked rows are therefore never shared between calls. Reads go through
 * EPuapDocumentCompiledQuerries and are mapped back with GetEPuapDocument, while writes first
 * build a DTO with GetEPuapDocumentDto. Folder values are stored as enum names in string columns
 * and turned back into Folder with Enum.Parse.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using eDeklaracje.Entities;
using eDeklaracje.Configurator;
using System;
using System.Xml;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    public class EPuapDocumentRepository : IEPuapDocumentRepository
    {
        /// <summary>
        /// Read once in the constructor, so a configuration change made later does not affect an
        /// existing instance.
        /// </summary>
        private readonly string connectionString;
        private readonly DatabaseConnectionType connectionType;

        public EPuapDocumentRepository()
        {
            var configuration = Configurator.Configurator.GetCurrentConfiguration();
            this.connectionString = configuration.ConnectionString;
            this.connectionType = configuration.DatabaseConnectionType;
        }

        #region Public methods
        public void AddEPuapDocument(EPuapDocument ePuapDocument)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                EPuapDocumentDto ePuapDocumentDto = GetEPuapDocumentDto(ePuapDocument);
                dataContext.EPuapDocumentDtos.InsertOnSubmit(ePuapDocumentDto);
                dataContext.SubmitChanges();

                // The DTO's Id is read only after SubmitChanges, because the insert runs there;
                // this is how a key the mapping fills in on insert reaches the caller's entity.
                ePuapDocument.Id = ePuapDocumentDto.Id;
            }
        }

        public EPuapDocument GetEPuapDocumentById(int id)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                EPuapDocumentDto ePuapDocumentDto = EPuapDocumentCompiledQuerries.GetEPuapDocumentById(this.connectionType, dataContext, id);

                // GetEPuapDocument reads the DTO's members without a null check, so this method
                // has no path that returns null.
                return GetEPuapDocument(ePuapDocumentDto);
            }
        }

        public void UpdateEPuapDocument(EPuapDocument ePuapDocument)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                EPuapDocumentDto ePuapDocumentDto = GetEPuapDocumentDto(ePuapDocument);
                // The DTO is new and untracked, so Attach with no original values would let
                // SubmitChanges find no changes. Refresh with KeepCurrentValues loads the stored
                // values as the originals and keeps the DTO's values as current, so every
                // differing column is updated. A null DocumentFile or SentDocumentXmlFile on the
                // entity therefore clears the stored value.
                dataContext.EPuapDocumentDtos.Attach(ePuapDocumentDto);
                dataContext.Refresh(RefreshMode.KeepCurrentValues, ePuapDocumentDto);
                dataContext.SubmitChanges();
            }
        }

        public void DeleteEPuapDocument(int id)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                // The row is loaded into this context first because DeleteOnSubmit accepts only an
                // entity the context is tracking.
                EPuapDocumentDto ePuapDocumentDto = EPuapDocumentCompiledQuerries.GetEPuapDocumentById(this.connectionType, dataContext, id);
                dataContext.EPuapDocumentDtos.DeleteOnSubmit(ePuapDocumentDto);
                dataContext.SubmitChanges();
            }
        }

        public int GetEPuapDocumentCountForTaxPayer(int taxPayerId)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                return EPuapDocumentCompiledQuerries.GetEPuapDocumentCountForTaxPayer(this.connectionType, dataContext, taxPayerId);
            }
        }

        public List<EPuapDocumentSummary> GetEPuapDocumentsFromFolder(Folder folder, TaxPayer taxPayer)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                List<EPuapDocumentSummary> ePuapDocuments = new List<EPuapDocumentSummary>();

                // Folder.Current has its own compiled query; every other folder is matched by its
                // enum name, the same string GetEPuapDocumentDto stores.
                if (folder == Folder.Current)
                {
                    // ToList runs the query while the context is still open; enumerating it after
                    // the using block ends would fail.
                    ePuapDocuments = EPuapDocumentCompiledQuerries.GetEPuapDocumentSummariesForFolderCurrent(this.connectionType, dataContext, taxPayer.Id).ToList();
                }
                else
                {
                    ePuapDocuments = EPuapDocumentCompiledQuerries.GetEPuapDocumentSummariesForFolder(this.connectionType, dataContext, taxPayer.Id, folder.ToString()).ToList();
                }

                return ePuapDocuments;
            }
        }

        public Dictionary<Folder, int> GetEPuapDocumentCountInFolders(TaxPayer taxPayer)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(this.connectionType, this.connectionString))
            {
                var documentsCount = EPuapDocumentCompiledQuerries.GetEPuapDocumentCountInFolders(this.connectionType, dataContext, taxPayer.Id);

                // Each row's folder string becomes the key, so a row ("Current", 3) gives
                // Folder.Current → 3. A name that is not a Folder member makes Enum.Parse throw,
                // and two rows with the same folder make ToDictionary throw.
                return documentsCount.ToDictionary(pair => (Folder)Enum.Parse(typeof(Folder), pair.Folder), pair => pair.Count);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Builds a new, untracked DTO from the entity. Id is copied so that UpdateEPuapDocument
        /// attaches to the existing row with that key. Folder is stored by name, so Folder.Current
        /// becomes "Current", and a null PreviousFolder stays null.
        /// </summary>
        private static EPuapDocumentDto GetEPuapDocumentDto(EPuapDocument ePuapDocument)
        {
            var ePuapDocumentDto = new EPuapDocumentDto()
            {
                ConfirmDate = ePuapDocument.ConfirmDate,
                CustomName = ePuapDocument.CustomName,
                Folder = ePuapDocument.Folder.ToString(),
                Id = ePuapDocument.Id,
                ImportDate = ePuapDocument.ImportDate,
                ReferenceNumber = ePuapDocument.ReferenceNumber,
                SendDate = ePuapDocument.SendDate,
                DocumentType = ePuapDocument.DocumentType,
                DocumentFileContentType = ePuapDocument.DocumentFileContentType,
                TaxPayerId = ePuapDocument.TaxPayerID,
                PreviousFolder = ePuapDocument.PreviousFolder != null ? ePuapDocument.PreviousFolder.Value.ToString() : null,
            };

            // Binary wraps the byte array; when the entity has no file, the DTO column stays null.
            if (ePuapDocument.DocumentFile != null)
                ePuapDocumentDto.DocumentFile = new Binary(ePuapDocument.DocumentFile);

            ePuapDocumentDto.CertyficateSerialNumber = ePuapDocument.CertyficateSerialNumber;
            ePuapDocumentDto.SignerFullName = ePuapDocument.SignerFullName;
            ePuapDocumentDto.SenderId = ePuapDocument.SenderId;
            ePuapDocumentDto.DestinationAddress = ePuapDocument.DestinationAddress;
            ePuapDocumentDto.DestinationName = ePuapDocument.DestinationName;
            ePuapDocumentDto.ResponseAddress = ePuapDocument.ResponseAddress;
            // The XML document is stored as its OuterXml string, and GetEPuapDocument parses it
            // back with LoadXml.
            if (ePuapDocument.SentDocumentXmlFile != null)
                ePuapDocumentDto.SentDocumentXmlFile = ePuapDocument.SentDocumentXmlFile.OuterXml;
            ePuapDocumentDto.StatusNumber = ePuapDocument.StatusNumber;
            ePuapDocumentDto.StatusDescription = ePuapDocument.StatusDescription;
            ePuapDocumentDto.UppReferenceNumber = ePuapDocument.UppReferenceNumber;

            return ePuapDocumentDto;
        }

        /// <summary>
        /// Reverse of GetEPuapDocumentDto. Enum.Parse is case-sensitive here, so a stored folder
        /// string must match a Folder member name exactly or an exception is thrown.
        /// </summary>
        private static EPuapDocument GetEPuapDocument(EPuapDocumentDto ePuapDocumentDto)
        {
            var ePuapDocument = new EPuapDocument()
            {
                ConfirmDate = ePuapDocumentDto.ConfirmDate,
                CustomName = ePuapDocumentDto.CustomName,
                Folder = (Folder)Enum.Parse(typeof(Folder), ePuapDocumentDto.Folder),
                Id = ePuapDocumentDto.Id,
                ImportDate = ePuapDocumentDto.ImportDate,
                ReferenceNumber = ePuapDocumentDto.ReferenceNumber,
                SendDate = ePuapDocumentDto.SendDate,
                DocumentType = ePuapDocumentDto.DocumentType,
                DocumentFileContentType = ePuapDocumentDto.DocumentFileContentType,
                TaxPayerID = ePuapDocumentDto.TaxPayerId
            };

            if (ePuapDocumentDto.DocumentFile != null)
            {
                // ToArray gives the entity its own byte array, separate from the Binary held by
                // the DTO.
                ePuapDocument.DocumentFile = ePuapDocumentDto.DocumentFile.ToArray();
            }

            ePuapDocument.CertyficateSerialNumber = ePuapDocumentDto.CertyficateSerialNumber;
            ePuapDocument.SignerFullName = ePuapDocumentDto.SignerFullName;
            ePuapDocument.SenderId = ePuapDocumentDto.SenderId;
            ePuapDocument.DestinationAddress = ePuapDocumentDto.DestinationAddress;
            ePuapDocument.DestinationName = ePuapDocumentDto.DestinationName;
            ePuapDocument.ResponseAddress = ePuapDocumentDto.ResponseAddress;

            if (ePuapDocumentDto.SentDocumentXmlFile != null)
            {
                // A stored string that is not well-formed XML makes LoadXml throw an XmlException,
                // and the whole read then fails.
                ePuapDocument.SentDocumentXmlFile = new XmlDocument();
                ePuapDocument.SentDocumentXmlFile.LoadXml(ePuapDocumentDto.SentDocumentXmlFile);
            }

            ePuapDocument.StatusNumber = ePuapDocumentDto.StatusNumber;
            ePuapDocument.StatusDescription = ePuapDocumentDto.StatusDescription;
            ePuapDocument.UppReferenceNumber = ePuapDocumentDto.UppReferenceNumber;
            // Null means there is no previous folder; any other value must be a Folder name, as
            // with Folder above.
            ePuapDocument.PreviousFolder = ePuapDocumentDto.PreviousFolder == null ? (Folder?)null : (Folder)Enum.Parse(typeof(Folder), ePuapDocumentDto.PreviousFolder);               
            
            return ePuapDocument;
        }
        #endregion
    }
}
