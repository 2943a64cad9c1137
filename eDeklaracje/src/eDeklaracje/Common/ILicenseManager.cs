/*
 * Declares license checks for declaration form types, JPK documents and financial statements, each
 * either for the current licensee or for one passed in, plus registration with a product key and
 * license update.
 */
using System;
using eDeklaracje.Entities;

namespace eDeklaracje.Common
{
    /// <summary>
    /// Interfejs opisuje zachowania menedżera licencji.
    /// </summary>
    public interface ILicenseManager
    {
        Licensee GetLicensee();
        bool IsFormTypeLicensed(string taxDeclarationFormType);
        bool IsFormTypeLicensed(string taxDeclarationFormType, Licensee licensee);

        bool IsJpkDocumentLicensed(string jpkDocumentCode, DateTime jpkDateFrom, DateTime jpkDateTo);
        bool IsJpkDocumentLicensed(string jpkDocumentCode, DateTime jpkDateFrom, DateTime jpkDateTo, Licensee licensee);

        /// <summary>
        /// Financial statements are checked by period and also by creation date.
        /// </summary>
        bool IsFinancialStatementLicensed(string statementCode, DateTime dateFrom, DateTime dateTo,
          DateTime dateCreated);
        bool IsFinancialStatementLicensed(string statementCode, DateTime dateFrom, DateTime dateTo,
          DateTime dateCreated, Licensee licensee);

        bool Register(string productKey);

        bool UpdateLicense();
    }
}
