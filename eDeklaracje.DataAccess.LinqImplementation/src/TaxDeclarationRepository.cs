/*
 * Saves and loads tax declarations through LINQ to SQL, converting between the TaxDeclaration
 * entity and the TaxDeclarationDto row. The constructor reads the connection string and connection
 * type once from the current configuration. Every public method then opens its own
 * eDeklaracjeDataContext through Helper.GetDataContext and disposes it before returning. Reads go
 * through TaxDeclarationCompiledQuerries, which also receive the connection type. Writes use the
 * table's InsertOnSubmit, Attach or DeleteOnSubmit followed by SubmitChanges. Folder values are
 * stored as enum names and parsed back, XML parts as InnerXml text, and TaxDeclarationData as
 * BinaryFormatter bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using eDeklaracje.Configurator;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using eDeklaracje.Entities;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    /// <summary>
    /// Repozytorium deklaracji
    /// </summary>
    public class TaxDeclarationRepository : ITaxDeclarationRepository
    {
        /// <summary>
        /// Both values are captured in the constructor, so a later change to the current
        /// configuration does not reach an existing repository instance.
        /// </summary>
        private readonly string connectionString;
        private readonly DatabaseConnectionType connectionType;

        /// <summary>
        /// Inicjalizuje repozytorium
        /// </summary>
        public TaxDeclarationRepository()
        {
            var current = Configurator.Configurator.GetCurrentConfiguration();
            connectionString = current.ConnectionString;
            connectionType = current.DatabaseConnectionType;
        }

        /// <summary>
        /// Dodaje deklarację podatkową
        /// </summary>
        /// <param name="taxDeclaration">Deklaracja do dodania</param>
        public void AddTaxDeclaration(TaxDeclaration taxDeclaration)
        {
            // The DTO starts with the entity's own Id. After SubmitChanges, the Id the DTO holds
            // is copied back to the entity, so the caller's object carries the key the row was
            // saved with.
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                TaxDeclarationDto taxDeclarationDto = GetTaxDeclarationDto(taxDeclaration);
                dataContext.TaxDeclarationDtos.InsertOnSubmit(taxDeclarationDto);
                dataContext.SubmitChanges();
                taxDeclaration.Id = taxDeclarationDto.Id;
            }
        }

        /// <summary>
        /// Pobiera deklarację podatkową
        /// </summary>
        /// <param name="id">Identyfikator deklaracji</param> 
        /// <returns>Deklaracja</returns>
        public TaxDeclaration GetTaxDeclarationById(int id)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                // The DTO is mapped into the entity inside the using block, before the data
                // context is disposed.
                TaxDeclarationDto taxDeclarationDto = TaxDeclarationCompiledQuerries.GetTaxDeclarationById(connectionType, dataContext, id);
                return GetTaxDeclaration(taxDeclarationDto);
            }
        }
      
        /// <summary>
        /// Aktualizuje deklarację podatkową
        /// </summary>
        /// <param name="taxDeclaration">Deklaracja</param>
        public void UpdateTaxDeclaration(TaxDeclaration taxDeclaration)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                // Instead of loading the row, a new DTO is built from the entity and attached as
                // an existing row, so its Id must match a stored declaration. Refresh with
                // KeepCurrentValues loads the stored values as originals and keeps the DTO's
                // values as current. LINQ to SQL then treats the differing columns as changes and
                // SubmitChanges updates them. A plain Attach would leave the DTO seen as
                // unmodified.
                TaxDeclarationDto taxDeclarationDto = GetTaxDeclarationDto(taxDeclaration);
                dataContext.TaxDeclarationDtos.Attach(taxDeclarationDto);
                dataContext.Refresh(System.Data.Linq.RefreshMode.KeepCurrentValues, taxDeclarationDto);
                dataContext.SubmitChanges();
            }
        }
     
        /// <summary>
        /// Usuwa z bazy deklarację podatkową
        /// </summary>
        /// <param name="id">Identyfikator deklaracji</param>
        public void DeleteTaxDeclaration(int id)
        {
            using (eDeklaracjeDataContext dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                // The row is loaded through this same context first, because DeleteOnSubmit needs
                // an entity that the context tracks.
                TaxDeclarationDto taxDeclaration = TaxDeclarationCompiledQuerries.GetTaxDeclarationById(connectionType, dataContext, id);
                dataContext.TaxDeclarationDtos.DeleteOnSubmit(taxDeclaration);
                dataContext.SubmitChanges();
            }
        }

        /// <summary>
        /// Zwraca ilość deklaracji podatkowych przypisanych do podatnika
        /// </summary>
        /// <param name="taxPayerId">Indentyfikator podatnika</param>
        /// <returns>Ilość deklaracji</returns>
        public int GetTaxDeclarationCountForTaxPayer(int taxPayerId)
        {
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                return TaxDeclarationCompiledQuerries.GetTaxDeclarationCountForTaxPayer(connectionType, dataContext, taxPayerId);
            }
        }

        /// <summary>
        /// Pobiera listę deklaracji w danym folderze
        /// </summary>
        /// <param name="folder">Folder</param>
        /// <param name="taxPayer">Podatnik</param>
        /// <returns>Lista deklaracji</returns>
        public List<TaxDeclarationSummary> GetTaxDeclarationsFromFolder(Folder folder, TaxPayer taxPayer)
        {
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                var declarations = new List<TaxDeclarationSummary>();

                // Current has its own compiled query. Every other folder is matched by its enum
                // name, the same text that GetTaxDeclarationDto writes into the Folder column.
                if (folder == eDeklaracje.Entities.Folder.Current)
                {
                    declarations = TaxDeclarationCompiledQuerries.
                        GetTaxDeclarationSummariesForFolderCurrent(connectionType, dataContext, taxPayer.Id)
                        .ToList();
                }
                else
                {
                    declarations = TaxDeclarationCompiledQuerries.
                        GetTaxDeclarationSummariesForFolder(connectionType, dataContext, taxPayer.Id, folder.ToString())
                        .ToList();
                }



                return declarations;
            }
        }

        /// <summary>
        /// Pobiera ilości deklaracji w poszczególnych folderach
        /// </summary>
        /// <param name="taxPayer">Podatnik</param>
        /// <returns>Ilości deklaracji</returns>
        public Dictionary<Folder, int> GetTaxDeclarationCountInFolders(TaxPayer taxPayer)
        {
            using (var dataContext = Helper.GetDataContext(connectionType, connectionString))
            {
                var declarations = TaxDeclarationCompiledQuerries.
                    GetTaxDeclarationCountInFolders(connectionType, dataContext, taxPayer.Id);

                // The query yields folder names with counts. Each name is parsed back into Folder,
                // and a name that is not a Folder member makes Enum.Parse throw. Only folders that
                // the query returns become dictionary keys.
                return declarations.ToDictionary(pair => (Folder)Enum.Parse(typeof(Folder), pair.Folder), pair => pair.Count);
            }
        }
      
        /*Mapping*/

        private static TaxDeclarationDto GetTaxDeclarationDto(TaxDeclaration taxDeclaration)
        {
            // Copies the entity's fields onto a new DTO. Id is copied too, so the same DTO serves
            // both the insert and the attach-based update.
            var dto = new DataModel.TaxDeclarationDto();

            dto.Amount = taxDeclaration.Amount;
            dto.NIP = taxDeclaration.NIP;
            dto.CertyficateSerialNumber = taxDeclaration.CertyficateSerialNumber;
            dto.ConfirmDate = taxDeclaration.ConfirmDate;
            dto.CustomName = taxDeclaration.CustomName;
            // Stored as the enum member name: Folder.Current becomes "Current", which
            // GetTaxDeclaration and the folder queries parse or compare against.
            dto.Folder = taxDeclaration.Folder.ToString();
            dto.Id = taxDeclaration.Id;
            dto.ImportDate = taxDeclaration.ImportDate;
            dto.ReferenceNumber = taxDeclaration.ReferenceNumber;
            dto.SendDate = taxDeclaration.SendDate;
            dto.SignDate = taxDeclaration.SignDate;
            dto.SignerFullName = taxDeclaration.SignerFullName;
            dto.StatusDescription = taxDeclaration.StatusDescription;
            dto.StatusNumber = taxDeclaration.StatusNumber;
            dto.TaxDeclarationType = taxDeclaration.TaxDeclarationType.ToString();
            dto.TaxPayerId = taxDeclaration.TaxPayerID;
            dto.TaxDeclarationType = taxDeclaration.TaxDeclarationType;

            // DeliveryNote is optional. When the note is null the column stays null, and
            // GetTaxDeclaration maps that back to a null document.
            if (taxDeclaration.DeliveryNote != null)
                dto.DeliveryNote = taxDeclaration.DeliveryNote.InnerXml;

            // The signed content is copied only when present. GetTaxDeclaration turns it back into
            // a byte array with ToArray.
            if (taxDeclaration.SignTaxDeclaration != null)
                dto.SignTaxDeclarations = taxDeclaration.SignTaxDeclaration;

            dto.TaxDeclarationData = Serialize(taxDeclaration.TaxDeclarationData);
            // XmlTaxDeclaration must be set on the entity. It is read without a null check, and
            // its InnerXml is stored as text.
            dto.XmlTaxDeclaration = taxDeclaration.XmlTaxDeclaration.InnerXml;

            dto.IsXmlValid = taxDeclaration.IsXmlValid;

            // A null PreviousFolder is stored as a null column, and a value is stored as its enum
            // name.
            dto.PreviousFolder = (taxDeclaration.PreviousFolder.HasValue ? taxDeclaration.PreviousFolder.Value.ToString() : null);

            return dto;
        }

        private static TaxDeclaration GetTaxDeclaration(TaxDeclarationDto taxDeclarationDto)
        {
            var declaration = new TaxDeclaration();

            declaration.Amount = taxDeclarationDto.Amount;
            declaration.NIP = taxDeclarationDto.NIP;
            declaration.CertyficateSerialNumber = taxDeclarationDto.CertyficateSerialNumber;
            declaration.ConfirmDate = taxDeclarationDto.ConfirmDate;
            declaration.CustomName = taxDeclarationDto.CustomName;
            // Enum.Parse is case-sensitive here, so a stored name that does not exactly match a
            // Folder member throws.
            declaration.Folder = (Folder)Enum.Parse(typeof(Folder), taxDeclarationDto.Folder);
            declaration.Id = taxDeclarationDto.Id;
            declaration.ImportDate = taxDeclarationDto.ImportDate;
            declaration.ReferenceNumber = taxDeclarationDto.ReferenceNumber;
            declaration.SendDate = taxDeclarationDto.SendDate;
            declaration.SignDate = taxDeclarationDto.SignDate;
            declaration.SignerFullName = taxDeclarationDto.SignerFullName;
            declaration.StatusDescription = taxDeclarationDto.StatusDescription;
            // A null StatusNumber column leaves the entity's StatusNumber at whatever value the
            // TaxDeclaration constructor gives it.
            if (taxDeclarationDto.StatusNumber.HasValue)
                declaration.StatusNumber = taxDeclarationDto.StatusNumber.Value;
            declaration.TaxDeclarationType = taxDeclarationDto.TaxDeclarationType;
            declaration.TaxPayerID = taxDeclarationDto.TaxPayerId;

            if (taxDeclarationDto.DeliveryNote != null)
            {
                declaration.DeliveryNote = new XmlDocument();
                declaration.DeliveryNote.LoadXml(taxDeclarationDto.DeliveryNote);
            }

            if (taxDeclarationDto.SignTaxDeclarations != null)
                declaration.SignTaxDeclaration = taxDeclarationDto.SignTaxDeclarations.ToArray();

            // Null is stored for a declaration without data (Serialize), and maps back to null.
            if (taxDeclarationDto.TaxDeclarationData != null)
                declaration.TaxDeclarationData = (TaxDeclarationData)Deserialize(taxDeclarationDto.TaxDeclarationData.ToArray());

            // The declaration XML is loaded without any check, so stored text that is not
            // well-formed makes LoadXml throw an XmlException.
            declaration.XmlTaxDeclaration = new XmlDocument();
            declaration.XmlTaxDeclaration.LoadXml(taxDeclarationDto.XmlTaxDeclaration);

            declaration.IsXmlValid = taxDeclarationDto.IsXmlValid;

            // The cast to Folder? gives both branches of the conditional the same nullable type.
            declaration.PreviousFolder =
                (taxDeclarationDto.PreviousFolder == null ? null : (Folder?)Enum.Parse(typeof(Folder), taxDeclarationDto.PreviousFolder));

            return declaration;
        }

        /// <summary>
        /// Returns null for a null object rather than an empty array. Otherwise it returns the
        /// BinaryFormatter bytes of the whole object graph, which needs every type in the graph to
        /// be serializable.
        /// </summary>
        private static byte[] Serialize(object o)
        {
            var byteStream = new MemoryStream();
            if (o != null)
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(byteStream, o);

                return byteStream.ToArray();
            }

            return null;
        }

        /// <summary>
        /// An empty array counts as no data and returns null. Otherwise the bytes are written into
        /// a stream, which is rewound to position 0 so the formatter reads from the start.
        /// GetTaxDeclaration casts the rebuilt graph to TaxDeclarationData.
        /// </summary>
        private static object Deserialize(byte[] serializedObject)
        {
            var byteStream = new MemoryStream();

            if (serializedObject.Length == 0) return null;

            byteStream.Write(serializedObject, 0, serializedObject.Length);
            byteStream.Seek(0, SeekOrigin.Begin);
            var binaryFormatter = new BinaryFormatter();
            return binaryFormatter.Deserialize(byteStream);
        }
    }
}
