/*
 * Runs a fixed set of LINQ to SQL reads over financial statements and their signatures. Each query
 * is compiled once, and the compiled delegate is reused on later calls. Every public method takes
 * the same steps: it picks the dictionary for the connection type, compiles and stores the query
 * under its key if the key is absent, then casts the stored object back to its exact Func type and
 * invokes it with the caller's context and arguments. The two static dictionaries are shared by
 * all callers and threads for the life of the process. Summary queries turn the stored folder text
 * back into the Folder enum and copy each statement's signatures into an array.
 */
using System;
using System.Linq;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using System.Collections.Concurrent;
using System.Collections.Generic;
using eDeklaracje.Entities;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using eDeklaracje.DataAccess.LinqImplementation.Utils;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    /// <summary>
    /// Holds no instance state; the only shared state is the two dictionaries below, so callers
    /// need no setup before the first call.
    /// </summary>
    internal static class FinancialStatementCompiledQuerries
    {
        /// <summary>
        /// One cache per kind of database, so a delegate compiled while serving one connection type
        /// is never handed a context of the other type. Values are stored as object because each
        /// query has its own Func signature, and the reading method casts the value back.
        /// </summary>
        private static ConcurrentDictionary<string, object> querriesSqlCE = new ConcurrentDictionary<string, object>();
        private static ConcurrentDictionary<string, object> querriesSqlServer = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Each key must be unique across the class, because all methods share the same dictionary
        /// per database. If two methods used one key, the second would cast the other's delegate to
        /// its own Func type and throw InvalidCastException. The text is only a lookup key and
        /// never reaches the SQL.
        /// </summary>
        private const string QueryGetFinancialStatementCountForTaxPayer = "GetFinancialStatementCountForTaxPayer ";
        private const string QueryGetFinancialStatementById = "GetFinancialStatementById";
        private const string QueryGetFinancialStatementSummaryById = "GetFinancialStatementSummaryById";
        private const string QueryGetFinancialStatementSummariesForFolder = "GetFinancialStatementSummariesForFolder";
        private const string QueryGetFinancialStatementSummariesForFolderCurrent = "GetFinancialStatementSummariesForFolderCurrent";
        private const string QueryGetFinancialStatementCountInFolders = "GetFinancialStatementCountInFolders";
        private const string QueryGetFinancialStatementSignatures = "GetFinancialStatementSignatures";
        private const string QueryGetFinancialStatementSignatureById = "GetFinancialStatementSignatureById";

        /// <summary>
        /// Folder names as the text kept in the string Folder column, used by the current-folders
        /// query to match rows; computed once when the class is first used.
        /// </summary>
        private static readonly string FolderConfirmed = Folder.Confirmed.ToString();
        private static readonly string FolderError = Folder.Error.ToString();
        private static readonly string FolderImported = Folder.Imported.ToString();
        private static readonly string FolderSent = Folder.Sent.ToString();
        private static readonly string FolderSigned = Folder.Signed.ToString();

        #region DB cache logic

        /// <summary>
        /// Selects the dictionary that holds the compiled queries for the caller's kind of
        /// database.
        /// </summary>
        private static ConcurrentDictionary<string, object> GetQueryCacheForDB(DatabaseConnectionType connType)
        {
            // Any connection type other than these two throws ArgumentException, so every public
            // method fails before compiling or running anything.
            if (connType == DatabaseConnectionType.SqlCE) return querriesSqlCE;
            else if (connType == DatabaseConnectionType.SqlServer) return querriesSqlServer;
            else throw new ArgumentException();
        }
        #endregion

        /// <summary>
        /// Counts all statements of one tax payer; a tax payer with no statements gives 0 rather
        /// than an error.
        /// </summary>
        public static int GetFinancialStatementCountForTaxPayer(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId)
        {
            var cache = GetQueryCacheForDB(connType);
            // The query is compiled the first time it is asked for and reused after that. The key
            // must be the same string in the check, the TryAdd and the lookup below.
            if (!cache.ContainsKey(QueryGetFinancialStatementCountForTaxPayer))
            {
                // If two threads both find the key missing, both compile, but TryAdd stores only
                // the first result and the other is dropped. The lookup on the next step therefore
                // gives each thread the same stored delegate.
                cache.TryAdd(QueryGetFinancialStatementCountForTaxPayer, CompiledQuery.Compile<eDeklaracjeDataContext, int, int>(
                            (pContext, pTaxPayerId) => pContext.FinancialStatementDtos.Where(x => x.TaxPayerId == pTaxPayerId).Count()));
            }
            // The cast must name exactly the Func type passed to Compile above; any mismatch
            // throws InvalidCastException here on every call.
            var compiledQuery = (Func<eDeklaracjeDataContext, int, int>)cache[QueryGetFinancialStatementCountForTaxPayer];
            return compiledQuery(context, taxPayerId);
        }

        /// <summary>
        /// Returns the full statement row for an id, or null when none matches; SingleOrDefault
        /// throws InvalidOperationException if more than one row shares the id.
        /// </summary>
        public static FinancialStatementDto GetFinancialStatementById(DatabaseConnectionType connType, eDeklaracjeDataContext context, int statementId)
        {
            var cache = GetQueryCacheForDB(connType);
            if (!cache.ContainsKey(QueryGetFinancialStatementById))
            {
                // The compiled delegate takes the context as its first argument, so one cached
                // delegate serves every context the caller passes in.
                cache.TryAdd(QueryGetFinancialStatementById, CompiledQuery.Compile<eDeklaracjeDataContext, int, FinancialStatementDto>(
                            (pContext, pStatementId) => pContext.FinancialStatementDtos.Where(x => x.Id == pStatementId).SingleOrDefault()));
            }
            var compiledQuery = (Func<eDeklaracjeDataContext, int, FinancialStatementDto>)cache[QueryGetFinancialStatementById];
            return compiledQuery(context, statementId);
        }

        /// <summary>
        /// Returns one statement as a FinancialStatementSummary together with its signatures, or
        /// null when no row has the id.
        /// </summary>
        public static FinancialStatementSummary GetFinancialStatementSummaryById(DatabaseConnectionType connType, eDeklaracjeDataContext context, int statementId)
        {
            var cache = GetQueryCacheForDB(connType);
            if (!cache.ContainsKey(QueryGetFinancialStatementSummaryById))
            {
                // Folder is parsed from its stored text into the Folder enum as each row is read;
                // text that names no Folder member makes Enum.Parse throw ArgumentException. A
                // null StatusNumber becomes 0, so a statement without a status and one with status
                // 0 look the same in the summary. Signatures gets a new array per statement, empty
                // when the statement has none.
                cache.TryAdd(QueryGetFinancialStatementSummaryById, CompiledQuery.Compile<eDeklaracjeDataContext, int, FinancialStatementSummary>(
                    (pContext, pStatementId) => pContext.FinancialStatementDtos.Where(x => x.Id == pStatementId).Select(statement => new FinancialStatementSummary()
                    {
                        CertyficateSerialNumber = statement.CertyficateSerialNumber,
                        ConfirmDate = statement.ConfirmDate,
                        CustomName = statement.CustomName,
                        Folder = (Folder)Enum.Parse(typeof(Folder), statement.Folder),
                        Id = statement.Id,
                        ImportDate = statement.ImportDate,
                        IsXmlValid = statement.IsXmlValid,
                        NIP = statement.NIP,
                        ReferenceNumber = statement.ReferenceNumber,
                        SendDate = statement.SendDate,
                        SignDate = statement.SignDate,
                        SignerFullName = statement.SignerFullName,
                        StatusDescription = statement.StatusDescription,
                        StatusNumber = statement.StatusNumber.GetValueOrDefault(0),
                        FormCode = statement.FormCode,
                        TaxPayerID = statement.TaxPayerId,
                        Signatures = statement.Signatures.Select(signature => new FinancialStatementSignature()
                                         {
                                             Id = signature.Id,
                                             FinancialStatementId = signature.FinancialStatementId,
                                             CertificateSerialNumber = signature.CertificateSerialNumber,
                                             SignatureDescription = signature.SignatureDescription,
                                             SignDate = signature.SignDate,
                                             SignerFullName = signature.SignerFullName,
                                             SignatureImportDate = signature.SignatureImportDate,
                                             SignatureId = signature.SignatureId
                                         }).ToArray()
                    }).SingleOrDefault())
                );
            }
            // Same cast-and-invoke step as the other methods; the result is null for an unknown
            // id.
            var compiledQuery = (Func<eDeklaracjeDataContext, int, FinancialStatementSummary>)cache[QueryGetFinancialStatementSummaryById];
            return compiledQuery(context, statementId);
        }

        /// <summary>
        /// Lists one tax payer's statements whose stored folder text equals the folder argument, so
        /// the caller passes the enum name as text, for example Folder.Sent.ToString(). Both
        /// conditions must hold: a statement of another tax payer in the same folder is not
        /// returned.
        /// </summary>
        public static IQueryable<FinancialStatementSummary> GetFinancialStatementSummariesForFolder(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId, string folder)
        {
            var cache = GetQueryCacheForDB(connType);
            if (!cache.ContainsKey(QueryGetFinancialStatementSummariesForFolder))
            {
                // The projection repeats the summary mapping used by the by-id and current-folders
                // queries, so a field added to FinancialStatementSummary must be mapped in all
                // three copies to appear in every result.
                cache.TryAdd(QueryGetFinancialStatementSummariesForFolder, CompiledQuery.Compile<eDeklaracjeDataContext, int, string, IQueryable<FinancialStatementSummary>>(
                            (pContext, pTaxPayerId, pFolder) => pContext.FinancialStatementDtos.Where(statement => statement.Folder == pFolder && statement.TaxPayerId == pTaxPayerId).Select(statement => new FinancialStatementSummary()
                            {
                                CertyficateSerialNumber = statement.CertyficateSerialNumber,
                                ConfirmDate = statement.ConfirmDate,
                                CustomName = statement.CustomName,
                                Folder = (Folder)Enum.Parse(typeof(Folder), statement.Folder),
                                Id = statement.Id,
                                ImportDate = statement.ImportDate,
                                IsXmlValid = statement.IsXmlValid,
                                NIP = statement.NIP,
                                ReferenceNumber = statement.ReferenceNumber,
                                SendDate = statement.SendDate,
                                SignDate = statement.SignDate,
                                SignerFullName = statement.SignerFullName,
                                StatusDescription = statement.StatusDescription,
                                StatusNumber = statement.StatusNumber.GetValueOrDefault(0),
                                FormCode = statement.FormCode,
                                TaxPayerID = statement.TaxPayerId,
                                Signatures = statement.Signatures.Select(signature => new FinancialStatementSignature()
                                {
                                    Id = signature.Id,
                                    FinancialStatementId = signature.FinancialStatementId,
                                    CertificateSerialNumber = signature.CertificateSerialNumber,
                                    SignatureDescription = signature.SignatureDescription,
                                    SignDate = signature.SignDate,
                                    SignerFullName = signature.SignerFullName,
                                    SignatureImportDate = signature.SignatureImportDate,
                                    SignatureId = signature.SignatureId
                                }).ToArray()
                            })
                ));
            }
            // The three-argument Func type here must match the Compile call above, with the folder
            // string as the last argument.
            var compiledQuery = (Func<eDeklaracjeDataContext, int, string, IQueryable<FinancialStatementSummary>> )cache[QueryGetFinancialStatementSummariesForFolder];
            return compiledQuery(context, taxPayerId, folder);
        }
        /// <summary>
        /// Lists one tax payer's statements that sit in any of the five folders named by the static
        /// fields; statements whose folder text is anything else are left out.
        /// </summary>
        public static IQueryable<FinancialStatementSummary> GetFinancialStatementSummariesForFolderCurrent(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId)
        {
            var cache = GetQueryCacheForDB(connType);
            if (!cache.ContainsKey(QueryGetFinancialStatementSummariesForFolderCurrent))
            {
                // The five static fields are read inside the expression, so the set of folders is
                // fixed by those fields rather than passed per call. Adding a folder means adding
                // a field and another condition here. Example: with rows in Sent, Signed and a
                // folder outside the five, only the Sent and Signed rows are returned.
                cache.TryAdd(QueryGetFinancialStatementSummariesForFolderCurrent, CompiledQuery.Compile<eDeklaracjeDataContext, int, IQueryable<FinancialStatementSummary>>(
                            (pContext, pTaxPayerId) => pContext.FinancialStatementDtos.Where(statement => (statement.Folder == FolderConfirmed || statement.Folder == FolderError || statement.Folder == FolderImported
                                                || statement.Folder == FolderSent || statement.Folder == FolderSigned) && statement.TaxPayerId == pTaxPayerId).Select(statement => new FinancialStatementSummary()
                                                {
                                                    CertyficateSerialNumber = statement.CertyficateSerialNumber,
                                                    ConfirmDate = statement.ConfirmDate,
                                                    CustomName = statement.CustomName,
                                                    Folder = (Folder)Enum.Parse(typeof(Folder), statement.Folder),
                                                    Id = statement.Id,
                                                    ImportDate = statement.ImportDate,
                                                    IsXmlValid = statement.IsXmlValid,
                                                    NIP = statement.NIP,
                                                    ReferenceNumber = statement.ReferenceNumber,
                                                    SendDate = statement.SendDate,
                                                    SignDate = statement.SignDate,
                                                    SignerFullName = statement.SignerFullName,
                                                    StatusDescription = statement.StatusDescription,
                                                    StatusNumber = statement.StatusNumber.GetValueOrDefault(0),
                                                    FormCode = statement.FormCode,
                                                    TaxPayerID = statement.TaxPayerId,
                                                    Signatures = statement.Signatures.Select(signature => new FinancialStatementSignature()
                                                    {
                                                        Id = signature.Id,
                                                        FinancialStatementId = signature.FinancialStatementId,
                                                        CertificateSerialNumber = signature.CertificateSerialNumber,
                                                        SignatureDescription = signature.SignatureDescription,
                                                        SignDate = signature.SignDate,
                                                        SignerFullName = signature.SignerFullName,
                                                        SignatureImportDate = signature.SignatureImportDate,
                                                        SignatureId = signature.SignatureId
                                                    }).ToArray()
                                                })
                ));
            }
            var compiledQuery = (Func<eDeklaracjeDataContext, int, IQueryable<FinancialStatementSummary>>)cache[QueryGetFinancialStatementSummariesForFolderCurrent];
            return compiledQuery(context, taxPayerId);
        }

        /// <summary>
        /// Counts one tax payer's statements per folder. Grouping is on the stored text, so the
        /// Folder of each result is that text and is not parsed into the enum. Only folders that
        /// hold at least one statement appear. For example, three Sent statements and one Error
        /// statement yield two rows, Sent 3 and Error 1, and no row with a count of zero.
        /// </summary>
        public static IQueryable<FolderDeclarationCount> GetFinancialStatementCountInFolders(DatabaseConnectionType connType, eDeklaracjeDataContext context, int taxPayerId)
        {
            var cache = GetQueryCacheForDB(connType);
            if (!cache.ContainsKey(QueryGetFinancialStatementCountInFolders))
            {
                // The tax payer filter runs before GroupBy, so each count covers only that tax
                // payer's rows.
                cache.TryAdd(QueryGetFinancialStatementCountInFolders, CompiledQuery.Compile<eDeklaracjeDataContext,int,IQueryable<FolderDeclarationCount>>(
                            (pContext, pTaxPayerId) => pContext.FinancialStatementDtos.Where(statement => statement.TaxPayerId == pTaxPayerId).GroupBy(statement => statement.Folder).Select(grouping => new FolderDeclarationCount()
                            {
                                Folder = grouping.Key,
                                Count = grouping.Count()
                            })));
            }
            var compiledQuery = (Func<eDeklaracjeDataContext, int, IQueryable<FolderDeclarationCount>>)cache[QueryGetFinancialStatementCountInFolders];
            return compiledQuery(context, taxPayerId);
        }

        /// <summary>
        /// Returns the signatures of one statement mapped to FinancialStatementSignature. The
        /// result is empty, not null, when the statement has no signatures or does not exist.
        /// </summary>
        public static IQueryable<FinancialStatementSignature> GetFinancialStatementSignatures(DatabaseConnectionType connType, eDeklaracjeDataContext context, int financialStatementId)
        {
            var cache = GetQueryCacheForDB(connType);
            if (!cache.ContainsKey(QueryGetFinancialStatementSignatures))
            {
                // The mapping copies the same eight fields as the nested Signatures arrays in the
                // summary queries, so a change to FinancialStatementSignature has to be made in
                // all four places.
                cache.TryAdd(QueryGetFinancialStatementSignatures, CompiledQuery.Compile<eDeklaracjeDataContext, int, IQueryable<FinancialStatementSignature>>(
                            (pContext, pStatementId) => pContext.FinancialStatementSignatureDtos.Where(signature => signature.FinancialStatementId == pStatementId).
                                          Select(signature => new FinancialStatementSignature
                                                         {
                                                             Id = signature.Id,
                                                             FinancialStatementId = signature.FinancialStatementId,
                                                             CertificateSerialNumber = signature.CertificateSerialNumber,
                                                             SignatureDescription = signature.SignatureDescription,
                                                             SignDate = signature.SignDate,
                                                             SignerFullName = signature.SignerFullName,
                                                             SignatureImportDate = signature.SignatureImportDate,
                                                             SignatureId = signature.SignatureId
                                                         })));
            }
            var compiledQuery = (Func<eDeklaracjeDataContext,int,IQueryable<FinancialStatementSignature>>)cache[QueryGetFinancialStatementSignatures];
            return compiledQuery(context, financialStatementId);
        }

        /// <summary>
        /// Unlike the list query, returns the stored signature row itself rather than a mapped
        /// copy. It gives null when no row has the id, and SingleOrDefault throws if several do.
        /// </summary>
        public static FinancialStatementSignatureDto GetFinancialStatementSignatureById(DatabaseConnectionType connType, eDeklaracjeDataContext context, int signatureId)
        {
            var cache = GetQueryCacheForDB(connType);
            if (!cache.ContainsKey(QueryGetFinancialStatementSignatureById))
            {
                // Filters on the signature's own Id, not on FinancialStatementId, so the argument
                // is a signature id rather than a statement id.
                cache.TryAdd(QueryGetFinancialStatementSignatureById, CompiledQuery.Compile<eDeklaracjeDataContext, int, FinancialStatementSignatureDto>(
                            (pContext, pSignatureId) => pContext.FinancialStatementSignatureDtos.Where(x => x.Id == pSignatureId).SingleOrDefault()));
            }
            var compiledQuery = (Func<eDeklaracjeDataContext, int, FinancialStatementSignatureDto>)cache[QueryGetFinancialStatementSignatureById];
            return compiledQuery(context, signatureId);
        }
    }
}
