namespace eDeklaracje.Entities
{
    /// <summary>
    /// Folder of a document. Stored in the database by member name, so a member is never renamed
    /// and no value has two names.
    /// </summary>
    public enum Folder
    {
        Archive,
        Bin,
        Confirmed,
        /// <summary>
        /// Virtual folder: the working folders Confirmed, Error, Imported, Sent and Signed together.
        /// </summary>
        Current,
        Error,
        Imported,
        Sent,
        Signed,
        Temporary,
        /// <summary>
        /// Root node of a module's folder tree.
        /// </summary>
        TaxDocuments,
        CompletePackages,
        /// <summary>
        /// Imported documents of forms that cannot be processed online.
        /// </summary>
        OfflineImport,
    }

    /// <summary>
    /// Kind of database the program works on.
    /// </summary>
    public enum DatabaseConnectionType
    {
        /// <summary>
        /// Built-in database: a file in the program's data folder.
        /// </summary>
        SqlCE,
        /// <summary>
        /// Network SQL Server.
        /// </summary>
        SqlServer,
    }

    /// <summary>
    /// How default field values are applied to an imported document.
    /// </summary>
    public enum DefaultValuesImportOptions
    {
        /// <summary>
        /// Defaults are not applied.
        /// </summary>
        None,
        /// <summary>
        /// Every default overwrites the field.
        /// </summary>
        All,
        /// <summary>
        /// Only fields missing from the document get their default.
        /// </summary>
        MissingOnly,
    }

    /// <summary>
    /// Code page of imported text and DBF files; the value is the code page number.
    /// </summary>
    public enum CodePage
    {
        Windows1250 = 1250,
        Latin2 = 852,
        Iso88592 = 28592,
        Utf8 = 65001,
    }

    /// <summary>
    /// Purpose of a JPK audit file.
    /// </summary>
    public enum JpkDocumentType
    {
        /// <summary>
        /// Normal, periodic file.
        /// </summary>
        Normal,
        /// <summary>
        /// File sent at the request of a tax audit.
        /// </summary>
        InResponse,
    }

    /// <summary>
    /// Kind of a form field's value.
    /// </summary>
    public enum TaxDeclarationFormFieldType
    {
        UserValue,
        ConstValue,
        Country,
        TaxOffice,
    }
}
