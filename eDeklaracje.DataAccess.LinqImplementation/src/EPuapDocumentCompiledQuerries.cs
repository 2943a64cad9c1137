/*
 * Runs a fixed set of LINQ to SQL queries over the EPuapDocumentDtos table of an
 * eDeklaracjeDataContext. Each query is compiled the first time it is asked for, and the compiled
 * delegate is reused after that. Every public method picks a cache by database connection type,
 * compiles and stores its query under a string key if that key is absent, then reads the delegate
 * back. It casts that delegate to its exact Func type and invokes it with the caller's context and
 * parameters. The two static caches live for the life of the process and are shared by all callers
 * and contexts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using eDeklaracje.Entities;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using eDeklaracje.DataAccess.Contracts;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    internal static class EPuapDocumentCompiledQuerries
    {
        /// <summary>
        /// Two caches, one for each supported database kind, so a query compiled for one kind is
        /// never handed a context of the other. Keys are the Query constants below, and values are
        /// Func delegates stored as object.
        /// </summary>
        private static ConcurrentDictionary<string, object> querriesSqlCE = new ConcurrentDictionary<string, object>();
        private static ConcurrentDictionary<string, object> querriesSqlServer = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Each key names exactly one compiled query in a cache. Every method uses its own constant
        /// both to add the query and to read it back, so the text of the key only has to be
        /// consistent within that method.
        /// </summary>
        private const string QueryGetEPuapDocumentCountForTaxPayer = "GetEPuapDocumentCountForTaxPayer ";
        private const string QueryGetEPuapDocumentById = "GetEPuapDocumentById";
        private const string QueryGetEPuapDocumentSummariesForFolder = "GetEPuapDocumentSummariesForFolder";
        private const string QueryGetEPuapDocumentSummariesForFolderCurrent = "GetEPuapDocumentSummariesForFolderCurrent";
        private const string QueryGetEPuapDocumentCountInFolders = "GetEPuapDocumentCountInFolders";

        /// <summary>
        /// Folder enum names as strings, computed once when the type is initialized, because the
        /// Folder column holds text. The current-folders query compares the column against these
        /// exact names, so a stored value that differs in case or spelling is not matched.
        /// </summary>
        static readonly string FolderConfirmed = Folder.Confirmed.ToString();
        static readonly string FolderError = Folder.Error.ToString();
        static readonly string FolderImported = Folder.Imported.ToString();
        static readonly string FolderSent = Folder.Sent.ToString();
        static readonly string FolderSigned = Folder.Signed.ToString();

        /// <summary>
        /// Throws ArgumentException for any connection type other than SqlCE or SqlServer, so every
        /// public query rejects an unsupported database before touching the cache.
        /// </summary>
        private static ConcurrentDictionary<string, object> GetQueryCacheForDB(DatabaseConnectionType connType)
        {
            if (connType == DatabaseConnectionType.SqlCE) return querriesSqlCE;
            else if (connType == DatabaseConnectionType.SqlServer) return querriesSqlServer;
            else throw new ArgumentException();
        }

        /// <summary>
        /// Counts the documents that belong to the tax payer. A tax payer with no documents gives
        /// 0, not an error.
        /// </summary>
        public static int GetEPuapDocumentCountForTaxPayer(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId)
        {
            ConcurrentDictionary<string, object> cache = GetQueryCacheForDB(connType);
            // Check-then-add on a shared static ConcurrentDictionary. If two threads compile the
            // same query at once, the second TryAdd keeps the first one's query.
            if (!cache.ContainsKey(QueryGetEPuapDocumentCountForTaxPayer))
            {
                cache.TryAdd(QueryGetEPuapDocumentCountForTaxPayer, CompiledQuery.Compile(
                    (eDeklaracjeDataContext pContext, int pTaxPayerId) => pContext.EPuapDocumentDtos.Where(x => x.TaxPayerId == pTaxPayerId).Count()));
            }

            // The cache holds object, so this cast must name the same Func type the lambda above
            // was compiled to. If the query's parameters or result type change, both places must
            // change together, or the cast throws InvalidCastException.
            Func<eDeklaracjeDataContext, int, int> compiledQuery = (Func<eDeklaracjeDataContext, int, int>)cache[QueryGetEPuapDocumentCountForTaxPayer];

            // The delegate runs against the context passed in on this call, not the one in use
            // when the query was first compiled. One cached query therefore serves every context
            // of this database kind.
            return compiledQuery(context, taxPayerId);
        }

        /// <summary>
        /// Looks up one document by its Id. SingleOrDefault returns null when no row has that Id
        /// and throws if more than one row does.
        /// </summary>
        public static EPuapDocumentDto GetEPuapDocumentById(DatabaseConnectionType connType, eDeklaracjeDataContext context, int documentId)
        {
            ConcurrentDictionary<string, object> cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetEPuapDocumentById))
            {
                // Compilation happens only inside this branch, on the first call for a given
                // database kind. Later calls go straight to the lookup and cast.
                cache.TryAdd(QueryGetEPuapDocumentById, CompiledQuery.Compile(
                    (eDeklaracjeDataContext pContext, int pDocumentId) =>
                    pContext.EPuapDocumentDtos.Where(x => x.Id == pDocumentId).SingleOrDefault()));
            }

            Func<eDeklaracjeDataContext, int, EPuapDocumentDto> compiledQuery = (Func<eDeklaracjeDataContext, int, EPuapDocumentDto>)cache[QueryGetEPuapDocumentById];
            return compiledQuery(context, documentId);
        }

        /// <summary>
        /// Filters by both the tax payer and the exact folder string given, which must match the
        /// stored column text. For example, passing Folder.Sent.ToString(), which is "Sent",
        /// selects that tax payer's documents whose Folder column holds "Sent".
        /// </summary>
        public static IQueryable<EPuapDocumentSummary> GetEPuapDocumentSummariesForFolder(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId, string folder)
        {
            ConcurrentDictionary<string, object> cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetEPuapDocumentSummariesForFolder))
            {
                cache.TryAdd(QueryGetEPuapDocumentSummariesForFolder, CompiledQuery.Compile(
                    (eDeklaracjeDataContext pContext, int pTaxPayerId, string pFolder) =>
                       pContext.EPuapDocumentDtos.Where(ePuapDocument => (ePuapDocument.Folder == pFolder && ePuapDocument.TaxPayerId == pTaxPayerId))
                       .Select(ePuapDocument => new EPuapDocumentSummary
                       {
                           ConfirmDate = ePuapDocument.ConfirmDate,
                           CustomName = ePuapDocument.CustomName,
                           Folder = (Folder)Enum.Parse(typeof(Folder), ePuapDocument.Folder),
                           Id = ePuapDocument.Id,
                           ImportDate = ePuapDocument.ImportDate,
                           ReferenceNumber = ePuapDocument.ReferenceNumber,
                           SendDate = ePuapDocument.SendDate,
                           DocumentType = ePuapDocument.DocumentType,
                           DocumentFileContentType = ePuapDocument.DocumentFileContentType,
                           TaxPayerID = ePuapDocument.TaxPayerId,
                           CertyficateSerialNumber = ePuapDocument.CertyficateSerialNumber,
                           SignerFullName = ePuapDocument.SignerFullName,
                           SenderId = ePuapDocument.SenderId,
                           DestinationAddress = ePuapDocument.DestinationAddress,
                           DestinationName = ePuapDocument.DestinationName,
                           ResponseAddress = ePuapDocument.ResponseAddress,
                           StatusNumber = ePuapDocument.StatusNumber,
                           StatusDescription = ePuapDocument.StatusDescription,
                           UppReferenceNumber = ePuapDocument.UppReferenceNumber
                       })));
            }
            Func<eDeklaracjeDataContext, int, string, IQueryable<EPuapDocumentSummary>> compiledQuery =
                (Func<eDeklaracjeDataContext, int, string, IQueryable<EPuapDocumentSummary>>)cache[QueryGetEPuapDocumentSummariesForFolder];

            return compiledQuery(context, taxPayerId, folder);
        }

        /// <summary>
        /// Uses the same projection as the per-folder query, but the folder filter is fixed to the
        /// five names held in the static strings above. Documents in any other folder are left out,
        /// and only the tax payer id varies between calls.
        /// </summary>
        public static IQueryable<EPuapDocumentSummary> GetEPuapDocumentSummariesForFolderCurrent(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId)
        {
            ConcurrentDictionary<string, object> cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetEPuapDocumentSummariesForFolderCurrent))
            {
                cache.TryAdd(QueryGetEPuapDocumentSummariesForFolderCurrent, CompiledQuery.Compile(
                    (eDeklaracjeDataContext pContext, int pTaxPayerId) =>
                       pContext.EPuapDocumentDtos.Where(ePuapDocument => (ePuapDocument.Folder == FolderConfirmed ||
                                                                          ePuapDocument.Folder == FolderError ||
                                                                          ePuapDocument.Folder == FolderImported ||
                                                                          ePuapDocument.Folder == FolderSent ||
                                                                          ePuapDocument.Folder == FolderSigned
                                                                         ) && ePuapDocument.TaxPayerId == pTaxPayerId)
                                        .Select(ePuapDocument => new EPuapDocumentSummary
                                        {
                                            ConfirmDate = ePuapDocument.ConfirmDate,
                                            CustomName = ePuapDocument.CustomName,
                                            Folder = (Folder)Enum.Parse(typeof(Folder), ePuapDocument.Folder),
                                            Id = ePuapDocument.Id,
                                            ImportDate = ePuapDocument.ImportDate,
                                            ReferenceNumber = ePuapDocument.ReferenceNumber,
                                            SendDate = ePuapDocument.SendDate,
                                            DocumentType = ePuapDocument.DocumentType,
                                            DocumentFileContentType = ePuapDocument.DocumentFileContentType,
                                            TaxPayerID = ePuapDocument.TaxPayerId,
                                            CertyficateSerialNumber = ePuapDocument.CertyficateSerialNumber,
                                            SignerFullName = ePuapDocument.SignerFullName,
                                            SenderId = ePuapDocument.SenderId,
                                            DestinationAddress = ePuapDocument.DestinationAddress,
                                            DestinationName = ePuapDocument.DestinationName,
                                            ResponseAddress = ePuapDocument.ResponseAddress,
                                            StatusNumber = ePuapDocument.StatusNumber,
                                            StatusDescription = ePuapDocument.StatusDescription,
                                            UppReferenceNumber = ePuapDocument.UppReferenceNumber
                                        })
                ));
            }

            Func<eDeklaracjeDataContext, int, IQueryable<EPuapDocumentSummary>> compiledQuery =
                (Func<eDeklaracjeDataContext, int, IQueryable<EPuapDocumentSummary>>)cache[QueryGetEPuapDocumentSummariesForFolderCurrent];

            return compiledQuery(context, taxPayerId);
        }

        /// <summary>
        /// Groups the tax payer's documents by their raw folder text and counts each group. A
        /// folder with no documents produces no row, and Folder stays a string here rather than
        /// being parsed into the enum. For example, three documents in Sent and one in Error give
        /// two rows: Sent with 3 and Error with 1.
        /// </summary>
        public static IQueryable<FolderDeclarationCount> GetEPuapDocumentCountInFolders(DatabaseConnectionType connType,eDeklaracjeDataContext context, int taxPayerId)
        {
            // Like every public method here, this throws ArgumentException for an unsupported
            // connection type before any compilation or query runs.
            ConcurrentDictionary<string, object> cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetEPuapDocumentCountInFolders))
            {
                cache.TryAdd(QueryGetEPuapDocumentCountInFolders, CompiledQuery.Compile(
                (eDeklaracjeDataContext pContext, int pTaxPayerId) =>
                    pContext.EPuapDocumentDtos
                    .Where(ePuapDocument => ePuapDocument.TaxPayerId == pTaxPayerId)
                    .GroupBy(ePuapDocument => ePuapDocument.Folder)
                    .Select(grouping => new FolderDeclarationCount
                    {
                        Folder = grouping.Key,
                        Count = grouping.Count()
                    })));
            }

            Func<eDeklaracjeDataContext, int, IQueryable<FolderDeclarationCount>> compiledQuery =
                (Func<eDeklaracjeDataContext, int, IQueryable<FolderDeclarationCount>>)cache[QueryGetEPuapDocumentCountInFolders];

            // The caller receives the grouped counts as an IQueryable built from this call's
            // context. It should be read while that context is still usable.
            return compiledQuery(context, taxPayerId);
        }
    }
}
