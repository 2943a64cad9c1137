/*
 * Caches LINQ to SQL compiled queries over the TaxDeclarationDtos table and runs them against a
 * data context the caller passes in. Each public method first picks the cache for its connection
 * type. The first time a query is asked for, the method compiles it and stores it under a fixed
 * string key. It then casts the stored object back to its delegate type and invokes it with the
 * context and parameters. The static constructor fills the caches and the folder-name strings
 * before any method runs, and the cast only succeeds while each key holds the delegate type its
 * own method expects.
 */
using eDeklaracje.Entities;
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Linq;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using System.Linq.Expressions;
using System.Transactions;


namespace eDeklaracje.DataAccess.LinqImplementation
{
    internal static class TaxDeclarationCompiledQuerries
    {
        /// <summary>
        /// Maps a query key to its compiled delegate, stored as object. SqlCE and SqlServer get
        /// separate dictionaries, so a query compiled while serving one connection type is not
        /// fetched for the other.
        /// </summary>
        private static ConcurrentDictionary<string, object> querriesSqlCE;
        private static ConcurrentDictionary<string, object> querriesSqlServer;

        /// <summary>
        /// Each key is used by exactly one method below, which keeps the key, the compiled lambda
        /// and the delegate type it is cast to in step.
        /// </summary>
        private const string QueryGetTaxDeclarationCountForTaxPayer = "GetTaxDeclarationCountForTaxPayer";
        private const string QueryGetTaxDeclarationById = "GetTaxDeclarationById";
        private const string QueryGetTaxDeclarationSummariesForFolder = "GetTaxDeclarationSummariesForFolder";
        private const string QueryGetTaxDeclarationSummariesForFolderCurrent = "GetTaxDeclarationSummariesForFolderCurrent";
        private const string QueryGetTaxDeclarationCountInFolders = "GetTaxDeclarationCountInFolders";

        /// <summary>
        /// Text forms of the Folder enum members, matching the strings the Folder column is
        /// compared against in the current-folders query.
        /// </summary>
        private static readonly string FolderConfirmed;
        private static readonly string FolderError;
        private static readonly string FolderImported;
        private static readonly string FolderSent;
        private static readonly string FolderSigned;

        /// <summary>
        /// Runs once, before the first access to any member, so the caches and folder strings are
        /// ready when the first query method is called.
        /// </summary>
        static TaxDeclarationCompiledQuerries()
        {
            querriesSqlCE = new ConcurrentDictionary<string, object>();
            querriesSqlServer = new ConcurrentDictionary<string, object>();

            FolderConfirmed = Folder.Confirmed.ToString();
            FolderError = Folder.Error.ToString();
            FolderImported = Folder.Imported.ToString();
            FolderSent = Folder.Sent.ToString();
            FolderSigned = Folder.Signed.ToString();
        }

        /// <summary>
        /// Selects the cache for the connection type. Any value other than SqlCE or SqlServer
        /// throws ArgumentException before anything is compiled or run.
        /// </summary>
        private static ConcurrentDictionary<string, object> GetQueryCacheForDB(DatabaseConnectionType connType)
        {
            if (connType == DatabaseConnectionType.SqlCE)
                return querriesSqlCE;
            else if (connType == DatabaseConnectionType.SqlServer)
                return querriesSqlServer;
            else throw new ArgumentException();
        }

        /// <summary>
        /// Counts every declaration row whose TaxPayerId equals taxPayerId. A taxpayer with no rows
        /// gives 0.
        /// </summary>
        public static int GetTaxDeclarationCountForTaxPayer(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId)
        {
            ConcurrentDictionary<string, object> cache = GetQueryCacheForDB(connType);

            // The check and the TryAdd are not atomic. Two threads compiling the same query at once
            // can both miss, and the second TryAdd then keeps the first one's query.
            if (!cache.ContainsKey(QueryGetTaxDeclarationCountForTaxPayer))
                cache.TryAdd(QueryGetTaxDeclarationCountForTaxPayer, CompiledQuery.Compile(
                    (eDeklaracjeDataContext pContext, int pTaxPayerId) => pContext.TaxDeclarationDtos
                        .Where(declaration => declaration.TaxPayerId == pTaxPayerId)
                        .Count()));

            // The indexer cannot miss here: the key was either just added or was added by an
            // earlier call, and no code shown removes entries.
            Func<eDeklaracjeDataContext, int, int> query =
                (Func<eDeklaracjeDataContext, int, int>)cache[QueryGetTaxDeclarationCountForTaxPayer];
            return query(context, taxPayerId);
        }

        /// <summary>
        /// Returns the single row with the given Id. SingleOrDefault yields null when no row
        /// matches and throws InvalidOperationException if more than one does.
        /// </summary>
        public static TaxDeclarationDto GetTaxDeclarationById(DatabaseConnectionType connType,
            eDeklaracjeDataContext context, int declarationId)
        {
            ConcurrentDictionary<string, object> cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetTaxDeclarationById))
                cache.TryAdd(QueryGetTaxDeclarationById, CompiledQuery.Compile(
                    (eDeklaracjeDataContext pContext, int pDeclarationId) => pContext.TaxDeclarationDtos
                        .Where(x => x.Id == pDeclarationId)
                        .SingleOrDefault()));

            Func<eDeklaracjeDataContext, int, TaxDeclarationDto> query =
                (Func<eDeklaracjeDataContext, int, TaxDeclarationDto>)cache[QueryGetTaxDeclarationById];
            return query(context, declarationId);
        }

        /// <summary>
        /// Projects the rows of one taxpayer in one folder into summaries; folder is matched
        /// against the raw column text, so "Sent" selects rows whose Folder column holds "Sent".
        /// </summary>
        public static IQueryable<TaxDeclarationSummary> GetTaxDeclarationSummariesForFolder(DatabaseConnectionType connType,
            eDeklaracjeDataContext context, int taxPayerId, string folder)
        {
            ConcurrentDictionary<string, object> cache = GetQueryCacheForDB(connType);

            // Folder text is turned back into the enum with Enum.Parse, which throws
            // ArgumentException for text that names no Folder member. A null StatusNumber becomes
            // 0 in the summary.
            if (!cache.ContainsKey(QueryGetTaxDeclarationSummariesForFolder))
                cache.TryAdd(QueryGetTaxDeclarationSummariesForFolder, CompiledQuery.Compile(
                    (eDeklaracjeDataContext pContext, int pTaxPayerId, string pFolder) => pContext.TaxDeclarationDtos
                        .Where(declaration => declaration.Folder == pFolder && declaration.TaxPayerId == pTaxPayerId)
                        .Select(declaration => new TaxDeclarationSummary()
                        {
                            Amount = declaration.Amount,
                            CertyficateSerialNumber = declaration.CertyficateSerialNumber,
                            ConfirmDate = declaration.ConfirmDate,
                            CustomName = declaration.CustomName,
                            Folder = (Folder)Enum.Parse(typeof(Folder), declaration.Folder),
                            Id = declaration.Id,
                            ImportDate = declaration.ImportDate,
                            IsXmlValid = declaration.IsXmlValid,
                            NIP = declaration.NIP,
                            ReferenceNumber = declaration.ReferenceNumber,
                            SendDate = declaration.SendDate,
                            SignDate = declaration.SignDate,
                            SignerFullName = declaration.SignerFullName,
                            StatusDescription = declaration.StatusDescription,
                            StatusNumber = declaration.StatusNumber.GetValueOrDefault(0),
                            TaxDeclarationType = declaration.TaxDeclarationType,
                            TaxPayerID = declaration.TaxPayerId
                        }))
                    );

            // The delegate type must list the same parameter order as the compiled lambda
            // (context, taxpayer id, folder), or the cast fails.
            Func<eDeklaracjeDataContext, int, string, IQueryable<TaxDeclarationSummary>> query =
                (Func<eDeklaracjeDataContext, int, string, IQueryable<TaxDeclarationSummary>>)cache[QueryGetTaxDeclarationSummariesForFolder];
            return query(context, taxPayerId, folder);
        }

        /// <summary>
        /// Like the single-folder query, but matches any of five folders: Confirmed, Error,
        /// Imported, Sent and Signed. Rows in any other folder value are left out.
        /// </summary>
        public static IQueryable<TaxDeclarationSummary> GetTaxDeclarationSummariesForFolderCurrent(DatabaseConnectionType connType,
           eDeklaracjeDataContext context, int taxPayerId)
        {
            ConcurrentDictionary<string, object> cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetTaxDeclarationSummariesForFolderCurrent))
                cache.TryAdd(QueryGetTaxDeclarationSummariesForFolderCurrent, CompiledQuery.Compile(
                    (eDeklaracjeDataContext pContext, int pTaxPayerId) => pContext.TaxDeclarationDtos
                        .Where(declaration => (declaration.Folder == FolderConfirmed || declaration.Folder == FolderError
                            || declaration.Folder == FolderImported || declaration.Folder == FolderSent
                            || declaration.Folder == FolderSigned) && declaration.TaxPayerId == pTaxPayerId)
                        .Select(declaration => new TaxDeclarationSummary()
                        {
                            Amount = declaration.Amount,
                            CertyficateSerialNumber = declaration.CertyficateSerialNumber,
                            ConfirmDate = declaration.ConfirmDate,
                            CustomName = declaration.CustomName,
                            Folder = (Folder)Enum.Parse(typeof(Folder), declaration.Folder),
                            Id = declaration.Id,
                            ImportDate = declaration.ImportDate,
                            IsXmlValid = declaration.IsXmlValid,
                            NIP = declaration.NIP,
                            ReferenceNumber = declaration.ReferenceNumber,
                            SendDate = declaration.SendDate,
                            SignDate = declaration.SignDate,
                            SignerFullName = declaration.SignerFullName,
                            StatusDescription = declaration.StatusDescription,
                            StatusNumber = declaration.StatusNumber.GetValueOrDefault(0),
                            TaxDeclarationType = declaration.TaxDeclarationType,
                            TaxPayerID = declaration.TaxPayerId
                        }))
                    );

            // Same cache lookup and cast as the other methods; this delegate takes only the
            // context and taxpayer id, because the folder set is fixed in the query.
            Func<eDeklaracjeDataContext, int, IQueryable<TaxDeclarationSummary>> query =
                (Func<eDeklaracjeDataContext, int, IQueryable<TaxDeclarationSummary>>)cache[QueryGetTaxDeclarationSummariesForFolderCurrent];
            return query(context, taxPayerId);
        }

        /// <summary>
        /// Counts a taxpayer's declarations per distinct Folder text. Only folders holding at least
        /// one row appear, so an empty folder is missing rather than reported as 0. For example,
        /// rows Sent, Sent and Error give {Sent, 2} and {Error, 1}.
        /// </summary>
        public static IQueryable<FolderDeclarationCount> GetTaxDeclarationCountInFolders(DatabaseConnectionType connType,
           eDeklaracjeDataContext context, int taxPayerId)
        {
            ConcurrentDictionary<string, object> cache = GetQueryCacheForDB(connType);

            if (!cache.ContainsKey(QueryGetTaxDeclarationCountInFolders))
                cache.TryAdd(QueryGetTaxDeclarationCountInFolders, CompiledQuery.Compile(
                    (eDeklaracjeDataContext pContext, int pTaxPayerId) => pContext
                        .TaxDeclarationDtos
                        .Where(declaration => declaration.TaxPayerId == pTaxPayerId)
                        .GroupBy(declaration => declaration.Folder)
                        .Select(grouping => new FolderDeclarationCount()
                        {
                            Folder = grouping.Key,
                            Count = grouping.Count()
                        })));

            // The result carries one FolderDeclarationCount per group. A caller needing every
            // folder must supply zero for the absent ones itself.
            Func<eDeklaracjeDataContext, int, IQueryable<FolderDeclarationCount>> query =
                (Func<eDeklaracjeDataContext, int, IQueryable<FolderDeclarationCount>>)cache[QueryGetTaxDeclarationCountInFolders];
            return query(context, taxPayerId);
        }
    }
}
