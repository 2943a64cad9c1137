using System;
using System.Collections.Generic;

namespace eDeklaracje.Entities
{
    /// <summary>
    /// The holder of the program's licence and what it covers.
    /// </summary>
    public class Licensee
    {
        public string Name { get; set; }
        public string[] LicensedFormTypes { get; set; }
        public LicensedPeriod[] LicensedJpkPeriods { get; set; }
    }

    /// <summary>
    /// A period the JPK licence covers.
    /// </summary>
    public class LicensedPeriod
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }

    /// <summary>
    /// One record of program use.
    /// </summary>
    public class UsageLog
    {
    }

    /// <summary>
    /// A tax office.
    /// </summary>
    public class InlandRevenue
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Tax offices by their four-digit code.
    /// </summary>
    public static class InlandRevenuesDictionaryEx
    {
        public static readonly IDictionary<string, InlandRevenue> Dictionary = new Dictionary<string, InlandRevenue>();
    }

    /// <summary>
    /// Counts of an import run.
    /// </summary>
    public class ImportResult
    {
        public int SuccessCount { get; set; }
        public int ErrorCount { get; set; }
        public int NoLicenseCount { get; set; }
        public int InvalidDeclarationTypeCount { get; set; }
    }

    /// <summary>
    /// Counts of a send run.
    /// </summary>
    public class SendResult
    {
        public int SendCount { get; set; }
        public int NoLicenseCount { get; set; }
    }

    /// <summary>
    /// Counts of a run asking for receipts.
    /// </summary>
    public class ConfirmationResult
    {
        public int SuccessCount { get; set; }
        public int ErrorCount { get; set; }
        public int ConfirmationNotReadyCount { get; set; }
    }
}

namespace eDeklaracje.Entities.Criteria
{
    /// <summary>
    /// Holds the namespace that callers import; no criteria are defined yet.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
