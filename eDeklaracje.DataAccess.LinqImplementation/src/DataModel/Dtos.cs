/*
 * Maps each class that has a Table attribute to one SQL Server table for LINQ to SQL, with one
 * property per column and that column's SQL type given in DbType. Every mapped table has an
 * identity Id generated by the database, which LINQ to SQL reads back into the object after an
 * insert. Rows that carry a TaxPayerId refer to the taxpayer by value only, so such links are
 * joined in queries. The only association declared here runs from a financial statement to its
 * signatures. The last class only carries results and maps to no table.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace eDeklaracje.DataAccess.LinqImplementation.DataModel
{
    /// <summary>
    /// Wiersz tabeli deklaracji podatkowych.
    /// </summary>
    [Table(Name = "TaxDeclaration")]
    public class TaxDeclarationDto
    {
        /// <summary>
        /// Because of IsDbGenerated, Id stays 0 on a new object until SubmitChanges inserts the row
        /// and fills it in.
        /// </summary>
        [Column(DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        /// <summary>
        /// This refers to TaxPayer.Id by value only; nothing in this mapping loads the taxpayer
        /// row.
        /// </summary>
        [Column(DbType = "Int NOT NULL")]
        public int TaxPayerId { get; set; }

        /// <summary>
        /// CanBeNull = false matches NOT NULL, since LINQ to SQL otherwise treats a string column
        /// as nullable.
        /// </summary>
        [Column(DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
        public string Folder { get; set; }

        [Column(DbType = "NVarChar(50)")]
        public string PreviousFolder { get; set; }

        [Column(DbType = "NVarChar(100) NOT NULL", CanBeNull = false)]
        public string TaxDeclarationType { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string CustomName { get; set; }

        [Column(DbType = "NVarChar(20)")]
        public string NIP { get; set; }

        /// <summary>
        /// No Name is given in Column, so the property name is the column name; renaming the
        /// property changes the column LINQ to SQL queries.
        /// </summary>
        [Column(DbType = "NVarChar(255)")]
        public string CertyficateSerialNumber { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string SignerFullName { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string ReferenceNumber { get; set; }

        [Column(DbType = "NVarChar(4000)")]
        public string StatusDescription { get; set; }

        /// <summary>
        /// Money maps to decimal, made nullable because the column allows NULL.
        /// </summary>
        [Column(DbType = "Money")]
        public decimal? Amount { get; set; }

        /// <summary>
        /// NOT NULL date columns map to DateTime and nullable ones to DateTime?. Reading a NULL
        /// into a non-nullable property fails when the row is materialized.
        /// </summary>
        [Column(DbType = "DateTime NOT NULL")]
        public DateTime ImportDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? SignDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? SendDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? ConfirmDate { get; set; }

        /// <summary>
        /// This is nullable, so a row may carry no status number.
        /// </summary>
        [Column(DbType = "Int")]
        public int? StatusNumber { get; set; }

        [Column(DbType = "Bit NOT NULL")]
        public bool IsXmlValid { get; set; }

        /// <summary>
        /// UpdateCheck.Never keeps these large NText and Image columns out of the
        /// optimistic-concurrency WHERE clause that LINQ to SQL builds on update, because SQL
        /// Server cannot compare NText or Image values. A concurrent change to them is therefore
        /// not detected.
        /// </summary>
        [Column(DbType = "NText NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string XmlTaxDeclaration { get; set; }

        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string DeliveryNote { get; set; }

        /// <summary>
        /// Image columns map to System.Data.Linq.Binary, which holds the raw bytes.
        /// </summary>
        [Column(DbType = "Image", UpdateCheck = UpdateCheck.Never)]
        public Binary SignTaxDeclarations { get; set; }

        [Column(DbType = "Image", UpdateCheck = UpdateCheck.Never)]
        public Binary TaxDeclarationData { get; set; }
    }

    /// <summary>
    /// Wiersz tabeli podatników.
    /// </summary>
    [Table(Name = "TaxPayer")]
    public class TaxPayerDto
    {
        [Column(DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(DbType = "NVarChar(255) NOT NULL", CanBeNull = false)]
        public string Name { get; set; }
    }

    /// <summary>
    /// Domyślna wartość pola formularza; TaxDeclarationType to "typ" albo "typ;wersja".
    /// </summary>
    [Table(Name = "TaxDeclarationFormDefaults")]
    public class TaxDeclarationFormDefaultsDto
    {
        [Column(DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(DbType = "Int NOT NULL")]
        public int TaxPayerId { get; set; }

        [Column(DbType = "NVarChar(100) NOT NULL", CanBeNull = false)]
        public string TaxDeclarationType { get; set; }

        [Column(DbType = "NVarChar(255) NOT NULL", CanBeNull = false)]
        public string FieldName { get; set; }

        /// <summary>
        /// This is nullable and holds up to 4000 characters, so a field can have a defaults row
        /// with no value.
        /// </summary>
        [Column(DbType = "NVarChar(4000)")]
        public string DefaultValue { get; set; }
    }

    /// <summary>
    /// Osoba upoważniona do podpisu.
    /// </summary>
    [Table(Name = "SigningAuthorizedPeople")]
    public class SigningAuthorizedPeapleDto
    {
        [Column(DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(DbType = "Int NOT NULL")]
        public int TaxPayerId { get; set; }

        [Column(DbType = "NVarChar(100)")]
        public string Name { get; set; }

        [Column(DbType = "NVarChar(100)")]
        public string Surname { get; set; }

        [Column(DbType = "NVarChar(20)")]
        public string PESEL { get; set; }

        [Column(DbType = "NVarChar(50)")]
        public string Telephone { get; set; }

        /// <summary>
        /// Bit NOT NULL maps to a plain bool, so every row is either selected or not.
        /// </summary>
        [Column(DbType = "Bit NOT NULL")]
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Plik JPK.
    /// </summary>
    [Table(Name = "JpkDocument")]
    public class JpkDocumentDto
    {
        [Column(DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(DbType = "Int NOT NULL")]
        public int TaxPayerId { get; set; }

        [Column(DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
        public string Folder { get; set; }

        [Column(DbType = "NVarChar(50)")]
        public string PreviousFolder { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string CustomName { get; set; }

        [Column(DbType = "NVarChar(20)")]
        public string NIP { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string CertyficateSerialNumber { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string SignerFullName { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string ReferenceNumber { get; set; }

        [Column(DbType = "NVarChar(4000)")]
        public string StatusDescription { get; set; }

        [Column(DbType = "NVarChar(100)")]
        public string JpkFormCode { get; set; }

        /// <summary>
        /// The kind is kept here as text of up to 50 characters, not as the JpkDocumentType enum
        /// the views use.
        /// </summary>
        [Column(DbType = "NVarChar(50)")]
        public string JpkDocumentType { get; set; }

        [Column(DbType = "DateTime NOT NULL")]
        public DateTime ImportDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? SignDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? SendDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? ConfirmDate { get; set; }

        [Column(DbType = "Int")]
        public int? StatusNumber { get; set; }

        [Column(DbType = "Bit NOT NULL")]
        public bool IsXmlValid { get; set; }

        /// <summary>
        /// JpkFile is required, while DeliveryNote and SignedInitUploadFile below are nullable; all
        /// three skip concurrency checks for the same NText reason.
        /// </summary>
        [Column(DbType = "NText NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string JpkFile { get; set; }

        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string DeliveryNote { get; set; }

        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string SignedInitUploadFile { get; set; }

        /// <summary>
        /// Klucz szyfrujący w Base64.
        /// </summary>
        [Column(DbType = "NVarChar(100)")]
        public string EncryptionKeyUsed { get; set; }

        /// <summary>
        /// This is nullable, so rows without a recorded chunk size read back as null.
        /// </summary>
        [Column(DbType = "Int")]
        public int? FileChunkSizeUsed { get; set; }
    }

    /// <summary>
    /// Dokument ePUAP.
    /// </summary>
    [Table(Name = "EPuapDocument")]
    public class EPuapDocumentDto
    {
        [Column(DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(DbType = "Int NOT NULL")]
        public int TaxPayerId { get; set; }

        [Column(DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
        public string Folder { get; set; }

        [Column(DbType = "NVarChar(50)")]
        public string PreviousFolder { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string CustomName { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string CertyficateSerialNumber { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string SignerFullName { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string SenderId { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string DestinationAddress { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string DestinationName { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string ResponseAddress { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string ReferenceNumber { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string UppReferenceNumber { get; set; }

        [Column(DbType = "NVarChar(4000)")]
        public string StatusDescription { get; set; }

        [Column(DbType = "NVarChar(100)")]
        public string DocumentType { get; set; }

        [Column(DbType = "NVarChar(100)")]
        public string DocumentFileContentType { get; set; }

        /// <summary>
        /// The document is stored as bytes in an Image column, with its content type kept in
        /// DocumentFileContentType.
        /// </summary>
        [Column(DbType = "Image", UpdateCheck = UpdateCheck.Never)]
        public Binary DocumentFile { get; set; }

        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string SentDocumentXmlFile { get; set; }

        [Column(DbType = "DateTime NOT NULL")]
        public DateTime ImportDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? SendDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? ConfirmDate { get; set; }

        [Column(DbType = "Int")]
        public int? StatusNumber { get; set; }
    }

    /// <summary>
    /// Skrzynka ePUAP.
    /// </summary>
    [Table(Name = "EPuapMailbox")]
    public class EPuapMailboxDto
    {
        /// <summary>
        /// This table has no TaxPayerId, so no column ties a mailbox to one taxpayer.
        /// </summary>
        [Column(DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string MailboxAddress { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string MailboxName { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string MailboxOwnerName { get; set; }
    }

    /// <summary>
    /// Sprawozdanie finansowe z jego podpisami.
    /// </summary>
    [Table(Name = "FinancialStatement")]
    public class FinancialStatementDto
    {
        /// <summary>
        /// The set is created along with the object and never replaced, so Signatures is not null
        /// even on a new, unsaved statement.
        /// </summary>
        private EntitySet<FinancialStatementSignatureDto> signatures = new EntitySet<FinancialStatementSignatureDto>();

        [Column(DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(DbType = "Int NOT NULL")]
        public int TaxPayerId { get; set; }

        [Column(DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
        public string Folder { get; set; }

        [Column(DbType = "NVarChar(50)")]
        public string PreviousFolder { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string CustomName { get; set; }

        [Column(DbType = "NVarChar(20)")]
        public string NIP { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string CertyficateSerialNumber { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string SignerFullName { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string ReferenceNumber { get; set; }

        [Column(DbType = "NVarChar(4000)")]
        public string StatusDescription { get; set; }

        [Column(DbType = "NVarChar(100)")]
        public string FormCode { get; set; }

        [Column(DbType = "DateTime NOT NULL")]
        public DateTime ImportDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? SignDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? SendDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? ConfirmDate { get; set; }

        [Column(DbType = "Int")]
        public int? StatusNumber { get; set; }

        [Column(DbType = "Bit NOT NULL")]
        public bool IsXmlValid { get; set; }

        [Column(DbType = "NText NOT NULL", CanBeNull = false, UpdateCheck = UpdateCheck.Never)]
        public string XmlFile { get; set; }

        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string SignedXmlFile { get; set; }

        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string DeliveryNote { get; set; }

        /// <summary>
        /// Storage names the field, so LINQ to SQL fills the set through the field rather than the
        /// setter. It loads the FinancialStatementSignature rows whose FinancialStatementId equals
        /// this Id.
        /// </summary>
        [Association(Storage = "signatures", ThisKey = "Id", OtherKey = "FinancialStatementId")]
        public EntitySet<FinancialStatementSignatureDto> Signatures
        {
            get { return signatures; }
            // Assign replaces the contents of the existing set instead of swapping the instance,
            // so the set LINQ to SQL tracks stays the same object.
            set { signatures.Assign(value); }
        }
    }

    /// <summary>
    /// Podpis sprawozdania finansowego.
    /// </summary>
    [Table(Name = "FinancialStatementSignature")]
    public class FinancialStatementSignatureDto
    {
        [Column(DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        /// <summary>
        /// This holds the owning statement's Id and is the OtherKey of the association above; no
        /// reverse association is declared on this side.
        /// </summary>
        [Column(DbType = "Int NOT NULL")]
        public int FinancialStatementId { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string CertificateSerialNumber { get; set; }

        [Column(DbType = "NVarChar(4000)")]
        public string SignatureDescription { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string SignatureId { get; set; }

        /// <summary>
        /// Both dates are nullable, so a signature row may lack either one.
        /// </summary>
        [Column(DbType = "DateTime")]
        public DateTime? SignatureImportDate { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? SignDate { get; set; }

        [Column(DbType = "NVarChar(255)")]
        public string SignerFullName { get; set; }
    }

    /// <summary>
    /// Liczba dokumentów w folderze (nazwa folderu tak, jak jest zapisana).
    /// </summary>
    public class FolderDeclarationCount
    {
        /// <summary>
        /// Without a Table attribute this class is not a mapped table; it only carries a folder
        /// name and its count, e.g. Folder "Sent" with Count 3.
        /// </summary>
        public string Folder { get; set; }
        public int Count { get; set; }
    }
}
