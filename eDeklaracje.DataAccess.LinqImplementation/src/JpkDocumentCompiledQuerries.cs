/*
 * Runs the JPK document queries against the data context and caches each compiled query, so it is
 * compiled once and then reused. Each public method first picks the cache for the given connection
 * type, then compiles its query and stores it under its name key if that key is missing. It then
 * casts the stored object back to the exact delegate type and invokes it with the caller's context
 * and parameters. The two summary-list methods and the folder count return queryables produced by
 * the compiled delegates, which read their rows through the caller's context.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using eDeklaracje.Entities;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    /// <summary>
    /// Holds no instance state; the only shared state is the two static caches, which every call
    /// for the same connection type uses.
    /// </summary>
    static class JpkDocumentCompiledQuerries
    {

        /// <summary>
        /// Compiled delegates for SqlCE connections, keyed by the query name constants below;
        /// values are stored as object and cast back by each method.
        /// </summary>
        private static ConcurrentDictionary<string, object> querriesSqlCE = new ConcurrentDictionary<string, object>();
        /// <summary>
        /// Same as the SqlCE cache but for SqlServer, so a delegate compiled while serving one
        /// connection type is never handed to the other.
        /// </summary>
        private static ConcurrentDictionary<string, object> querriesSqlServer = new ConcurrentDictionary<string, object>();

        // ============================================================================

        private const string QueryGetJpkDocumentCountForTaxPayer = "GetJpkDocumentCountForTaxPayer ";
        /// <summary>
        /// Cache keys; each method uses its own key, so keys only need to differ from one another.
        /// </summary>
        private const string QueryGetJpkDocumentById = "GetJpkDocumentById";
        private const string QueryGetJpkDocumentSummaryById = "GetJpkDocumentSummaryById";
        private const string QueryGetJpkDocumentSummariesForFolder = "GetJpkDocumentSummariesForFolder";
        private const string QueryGetJpkDocumentSummariesForFolderCurrent = "GetJpkDocumentSummariesForFolderCurrent";
        private const string QueryGetJpkDocumentCountInFolders = "GetJpkDocumentCountInFolders";

        /// <summary>
        /// Enum member names, matching the text stored in the Folder column; for example
        /// Folder.Sent.ToString() gives "Sent". The current-folders query compares against these
        /// five.
        /// </summary>
        private static readonly String FolderConfirmed = Entities.Folder.Confirmed.ToString();
        private static readonly String FolderError = Entities.Folder.Error.ToString();
        private static readonly String FolderImported = Entities.Folder.Imported.ToString();
        private static readonly String FolderSent = Entities.Folder.Sent.ToString();
        private static readonly String FolderSigned = Entities.Folder.Signed.ToString();

        // ============================================================================

        private static ConcurrentDictionary<string, object> GetQueryCacheForDB(eDeklaracje.Entities.DatabaseConnectionType connType)
        {
            // Any connection type other than SqlCE or SqlServer throws ArgumentException, so every
            // public method fails here before any query is built or run.
            if (connType == DatabaseConnectionType.SqlCE)
                return querriesSqlCE;
            else if (connType == DatabaseConnectionType.SqlServer)
                return querriesSqlServer;
            else
                throw new ArgumentException();
        }

        // ============================================================================


        /// <summary>
        /// Pobiera liczbe deklaracji w bazie danych dla zadanego IdUser
        /// </summary>
        /// <param name="context">Kontekst bazy danych</param>
        /// <param name="taxPayerId">ID user</param>
        /// <returns>Liczba deklaracji w bazie danych dla zadanego Id</returns>
        public static int GetJpkDocumentCountForTaxPayer(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId)
        {
            // Counts every document row whose TaxPayerId matches; a taxpayer with no documents
            // gives 0, not an error.
            var cache = GetQueryCacheForDB(connType);

            // Two threads can both see the key missing and both compile; TryAdd then keeps only
            // the first delegate and drops the other, and both threads read the stored one below.
            if (!cache.ContainsKey(QueryGetJpkDocumentCountForTaxPayer))
            {
                // The lambda's parameter and return types must match the cast two lines down;
                // changing one without the other makes the cast throw InvalidCastException.
                cache.TryAdd(QueryGetJpkDocumentCountForTaxPayer, CompiledQuery.Compile((eDeklaracjeDataContext pContext, int pTaxPayerId) =>
                    pContext.JpkDocumentDtos.Where(x => x.TaxPayerId == pTaxPayerId).Count()
                ));
            }

            // The cast target is (context, taxPayerId) to int, exactly the shape compiled above.
            var query = (Func<eDeklaracjeDataContext, int, int>)cache[QueryGetJpkDocumentCountForTaxPayer];
            return query(context, taxPayerId);
        }

        /// <summary>
        /// Pobiera pelen dokument deklaracji dla zadanego Id
        /// </summary>
        /// <param name="context">Kontekst bazy danych</param>
        /// <param name="documentId">Id deklaracji</param>
        /// <returns>peny dokument deklaracji dla zadanego Id - typ: JpkDocumentDto</returns>
        public static JpkDocumentDto GetJpkDocumentById(DatabaseConnectionType connType, eDeklaracjeDataContext context, int documentId)
        {
            var cache = GetQueryCacheForDB(connType);

            // SingleOrDefault yields null when no row has this Id and throws
            // InvalidOperationException if more than one row matches.
            if (!cache.ContainsKey(QueryGetJpkDocumentById))
            {
                cache.TryAdd(QueryGetJpkDocumentById, CompiledQuery.Compile((eDeklaracjeDataContext pContext, int pDocumentId) =>
                    pContext.JpkDocumentDtos.Where(x => x.Id == pDocumentId).SingleOrDefault()
                ));
            }

            // The cast must match the compiled shape (context, int) to JpkDocumentDto.
            var query = (Func<eDeklaracjeDataContext, int, JpkDocumentDto>)cache[QueryGetJpkDocumentById];

            return query(context, documentId);
        }

        /// <summary>
        /// Pobiera dokument poda deklaracji dla zadanego Id
        /// </summary>
        /// <param name="context">Kontekst bazy danych</param>
        /// <param name="documentId">Id deklaracji</param>
        /// <returns>podsumowanie deklaracji dla zadanego Id - typ: JpkDocumentSummary</returns>
        public static JpkDocumentSummary GetJpkDocumentSummaryById(DatabaseConnectionType connType, eDeklaracjeDataContext context, int documentId)
        {
            var cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetJpkDocumentSummaryById))
            {
                // Builds a JpkDocumentSummary from one row. Enum.Parse turns the stored Folder
                // text into the Folder enum; text that is not a member name of Folder makes it
                // throw ArgumentException. A null StatusNumber becomes 0, so the summary cannot
                // tell a missing status from status 0. No match gives null, and several matches
                // throw, as with the full-document query.
                cache.TryAdd(QueryGetJpkDocumentSummaryById, CompiledQuery.Compile((eDeklaracjeDataContext pContext, int pDocumentId) =>
                    pContext.JpkDocumentDtos
                        .Where(x => x.Id == pDocumentId)
                        .Select(jpkDocument => new JpkDocumentSummary { 
                            CertyficateSerialNumber = jpkDocument.CertyficateSerialNumber,
                            ConfirmDate = jpkDocument.ConfirmDate,
                            CustomName = jpkDocument.CustomName, 
                            Folder = (Folder)Enum.Parse(typeof(Folder), jpkDocument.Folder),
                            Id = jpkDocument.Id, 
                            ImportDate = jpkDocument.ImportDate,                             
                            IsXmlValid = jpkDocument.IsXmlValid,
                            NIP = jpkDocument.NIP,
                            ReferenceNumber = jpkDocument.ReferenceNumber,
                            SendDate = jpkDocument.SendDate,
                            SignDate = jpkDocument.SignDate,
                            SignerFullName = jpkDocument.SignerFullName,
                            StatusDescription = jpkDocument.StatusDescription,
                            StatusNumber = jpkDocument.StatusNumber ?? 0,
                            JpkFormCode = jpkDocument.JpkFormCode, 
                            JpkDocumentTypeString = jpkDocument.JpkDocumentType,
                            TaxPayerID = jpkDocument.TaxPayerId
                        })
                        .SingleOrDefault()
                ));
            }

            // The cast target is (context, int) to JpkDocumentSummary.
            var query = (Func<eDeklaracjeDataContext, int, JpkDocumentSummary>)cache[QueryGetJpkDocumentSummaryById];

            return query(context, documentId);
        }

        /// <summary>
        /// Pobiera deklaracje znajdujce si w zadanym folderze
        /// </summary>
        /// <param name="context">Kontekst bazy danych</param>
        /// <param name="taxPayerId">ID user'a</param>
        /// <param name="folder">Nazwa folderu</param>
        /// <returns>Streaming of JpkDocumentSummary</returns>
        public static IQueryable<JpkDocumentSummary> GetJpkDocumentSummariesForFolder(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId, string folder)
        {
            var cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetJpkDocumentSummariesForFolder))
            {
                // Filters on an exact string comparison of Folder with the given name plus the
                // taxpayer id, then projects the same summary fields as the by-id query. A folder
                // name that matches no row gives an empty sequence. Matching rows whose Folder
                // text is not a valid enum name make Enum.Parse throw while they are read.
                cache.TryAdd(QueryGetJpkDocumentSummariesForFolder, CompiledQuery.Compile((eDeklaracjeDataContext pContext, int pTaxPayerId, string pFolder) =>
                    pContext.JpkDocumentDtos
                        .Where(jpkDocument => jpkDocument.Folder == pFolder && jpkDocument.TaxPayerId == pTaxPayerId)
                        .Select(jpkDocument => new JpkDocumentSummary { 
                            CertyficateSerialNumber = jpkDocument.CertyficateSerialNumber,
                            ConfirmDate = jpkDocument.ConfirmDate,
                            CustomName = jpkDocument.CustomName, 
                            Folder = (Folder)Enum.Parse(typeof(Folder), jpkDocument.Folder),
                            Id = jpkDocument.Id, 
                            ImportDate = jpkDocument.ImportDate,                             
                            IsXmlValid = jpkDocument.IsXmlValid,
                            NIP = jpkDocument.NIP,
                            ReferenceNumber = jpkDocument.ReferenceNumber,
                            SendDate = jpkDocument.SendDate,
                            SignDate = jpkDocument.SignDate,
                            SignerFullName = jpkDocument.SignerFullName,
                            StatusDescription = jpkDocument.StatusDescription,
                            StatusNumber = jpkDocument.StatusNumber ?? 0,
                            JpkFormCode = jpkDocument.JpkFormCode, 
                            JpkDocumentTypeString = jpkDocument.JpkDocumentType,
                            TaxPayerID = jpkDocument.TaxPayerId
                        })
                ));
            }

            // The delegate takes three arguments here, so its cast differs from the two-argument
            // queries.
            var query = (Func<eDeklaracjeDataContext, int, string, IQueryable<JpkDocumentSummary>>)cache[QueryGetJpkDocumentSummariesForFolder];

            // The sequence is read through the caller's context, so it must be enumerated while
            // that context is still usable.
            return query(context, taxPayerId, folder);
        }

        /// <summary>
        /// Pobiera deklaracje ze wszystkich folderw aktualnych, pomijajc wcigi, usunite i inne techniczne
        /// </summary>
        /// <param name="context">Kontekst bazy danych</param>
        /// <param name="taxPayerId">ID user'a</param>
        /// <returns>Streaming of JpkDocumentSummary</returns>
        public static IQueryable<JpkDocumentSummary> GetJpkDocumentSummariesForFolderCurrent(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId)
        {
            var cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetJpkDocumentSummariesForFolderCurrent))
            {
                // Keeps only rows in the five folders captured in the static fields above and
                // drops any other Folder value. For example, a taxpayer with documents in Sent,
                // Signed and a folder not in that list gets only the Sent and Signed ones. The
                // projection is the same as in the other summary queries, including the Enum.Parse
                // and StatusNumber handling.
                cache.TryAdd(QueryGetJpkDocumentSummariesForFolderCurrent, CompiledQuery.Compile((eDeklaracjeDataContext pContext, int pTaxPayerId) =>
                    pContext.JpkDocumentDtos
                        .Where(jpkDocument => (jpkDocument.Folder == FolderConfirmed 
                                        || jpkDocument.Folder == FolderError
                                        || jpkDocument.Folder == FolderImported
                                        || jpkDocument.Folder == FolderSent
                                        || jpkDocument.Folder == FolderSigned)
                                        && jpkDocument.TaxPayerId == pTaxPayerId)
                        .Select(jpkDocument => new JpkDocumentSummary { 
                                                CertyficateSerialNumber = jpkDocument.CertyficateSerialNumber,
                                                ConfirmDate = jpkDocument.ConfirmDate,
                                                CustomName = jpkDocument.CustomName, 
                                                Folder = (Folder)Enum.Parse(typeof(Folder), jpkDocument.Folder),
                                                Id = jpkDocument.Id, 
                                                ImportDate = jpkDocument.ImportDate,                                 
                                                IsXmlValid = jpkDocument.IsXmlValid,
                                                NIP = jpkDocument.NIP,
                                                ReferenceNumber = jpkDocument.ReferenceNumber,
                                                SendDate = jpkDocument.SendDate,
                                                SignDate = jpkDocument.SignDate,
                                                SignerFullName = jpkDocument.SignerFullName,
                                                StatusDescription = jpkDocument.StatusDescription,
                                                StatusNumber = jpkDocument.StatusNumber ?? 0,
                                                JpkFormCode = jpkDocument.JpkFormCode, 
                                                JpkDocumentTypeString = jpkDocument.JpkDocumentType,
                                                TaxPayerID = jpkDocument.TaxPayerId
                        })
                ));
            }

            // As with the single-folder list, results come through the given context, so they must
            // be enumerated while it is open.
            var query = (Func<eDeklaracjeDataContext, int, IQueryable<JpkDocumentSummary>>)cache[QueryGetJpkDocumentSummariesForFolderCurrent];

            return query(context, taxPayerId);
        }

        /// <summary>
        /// Pobiera liczbe deklaracji w kazdym folderze dla zadanego ID user'a
        /// </summary>
        /// <param name="context">Kontekst bazy danych</param>
        /// <param name="taxPayerId">ID user'a</param>
        /// <returns>Streaming of FolderDeclarationCount</returns>
        public static IQueryable<FolderDeclarationCount> GetJpkDocumentCountInFolders(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId)
        {
            // Returns one entry per distinct Folder value that the taxpayer's documents use.
            // Folders holding no documents for that taxpayer produce no entry at all, rather than
            // an entry with count 0.
            var cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetJpkDocumentCountInFolders))
            {
                // The group key stays the raw Folder string, with no Enum.Parse. For example,
                // three documents in "Sent" and one in "Error" give two entries: ("Sent", 3) and
                // ("Error", 1).
                cache.TryAdd(QueryGetJpkDocumentCountInFolders, CompiledQuery.Compile((eDeklaracjeDataContext pContext, int pTaxPayerId) =>
                    pContext.JpkDocumentDtos
                        .Where(jpkDocument => jpkDocument.TaxPayerId == pTaxPayerId)
                        .GroupBy(jpkDocument => jpkDocument.Folder)
                        .Select(grouping => new FolderDeclarationCount { Folder = grouping.Key, Count = grouping.Count() })
                ));
            }

            // The cast target is (context, int) to IQueryable of FolderDeclarationCount, matching
            // the grouping query compiled above.
            var query = (Func<eDeklaracjeDataContext, int, IQueryable<FolderDeclarationCount>>)cache[QueryGetJpkDocumentCountInFolders];

            return query(context, taxPayerId);
        }

    }
}
