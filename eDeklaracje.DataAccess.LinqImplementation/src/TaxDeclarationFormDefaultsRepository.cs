/*
 * Stores and reads per-taxpayer default values for tax declaration form fields through a LINQ to
 * SQL data context. The constructor reads the connection type and string from the current
 * configuration once, and each public method opens and disposes its own context with them. Rows
 * are keyed by taxpayer id and a type string that carries the version after a semicolon unless the
 * version is 1. SetDefaultValues replaces a stored set, GetDefaultValues maps rows back to form
 * fields, and DeleteAllDefaultValues clears a taxpayer across all types.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.DataAccess.LinqImplementation.DataModel;
using eDeklaracje.Entities;
using System.Transactions;

namespace eDeklaracje.DataAccess.LinqImplementation
{
    public class TaxDeclarationFormDefaultsRepository : ITaxDeclarationFormDefaultsRepository
    {
        private readonly DatabaseConnectionType connectionType;
        private readonly string connectionString;

        /// <summary>
        /// Configuration is read only here, so later configuration changes do not reach an existing
        /// instance.
        /// </summary>
        public TaxDeclarationFormDefaultsRepository()
        {
            var config = global::eDeklaracje.Configurator.Configurator.GetCurrentConfiguration();
            connectionType = config.DatabaseConnectionType;
            connectionString = config.ConnectionString;
        }

        public void SetDefaultValues(int taxPayerId, string taxDeclarationType, int taxDeclarationTypeVersion, IEnumerable<TaxDeclarationFormField> defaultFields)
        {
            // Example: type "PIT-37" with version 1 gives "PIT-37", with version 2 gives
            // "PIT-37;2"; GetDefaultValues builds the key the same way and must stay in step, or
            // saved defaults will not be found.
            var taxDeclarationTypeWithVersion = taxDeclarationType + (taxDeclarationTypeVersion == 1 ? "" : ";" + taxDeclarationTypeVersion);

            using (var db = Helper.GetDataContext(connectionType, connectionString))
            {
                // Delete and inserts commit together; if anything throws before Complete,
                // disposing the scope rolls both back and the old defaults remain.
                using (var scope = new TransactionScope())
                {
                    var oldDefaultValues = from defaultValue
                                           in db.TaxDeclarationFormDefaultsDtos
                                           where defaultValue.TaxPayerId == taxPayerId && defaultValue.TaxDeclarationType == taxDeclarationTypeWithVersion
                                           select defaultValue;

                    db.TaxDeclarationFormDefaultsDtos.DeleteAllOnSubmit(oldDefaultValues);
                    // The deletes are sent in their own submit, before any new row is queued.
                    db.SubmitChanges();

                    // An empty defaultFields leaves the taxpayer with no defaults for this type
                    // and version.
                    foreach (var defaultValue in defaultFields)
                    {
                        var defaultValueDto = GetTaxDeclarationFormDefaultsDto(defaultValue, taxDeclarationTypeWithVersion, taxPayerId);
                        db.TaxDeclarationFormDefaultsDtos.InsertOnSubmit(defaultValueDto);
                    }
                    db.SubmitChanges();

                    scope.Complete();
                }
            }
        }

        public List<TaxDeclarationFormField> GetDefaultValues(int taxPayerId, string taxDeclarationType, int taxDeclarationTypeVersion)
        {
            var taxDeclarationTypeWithVersion = taxDeclarationType + (taxDeclarationTypeVersion == 1 ? "" : ";" + taxDeclarationTypeVersion);

            var defaultFields = new List<TaxDeclarationFormField>();
            using (var db = Helper.GetDataContext(connectionType, connectionString))
            {
                var defaultFieldDtos = from defaultField 
                                    in db.TaxDeclarationFormDefaultsDtos
                                    where defaultField.TaxPayerId == taxPayerId && defaultField.TaxDeclarationType == taxDeclarationTypeWithVersion
                                    select defaultField;

                // Enumerating runs the query while the context is still open; each row becomes a
                // new form field, so the returned list does not depend on the disposed context.
                foreach (var defaultFieldDto in defaultFieldDtos)
                {
                    defaultFields.Add(GetFormField(defaultFieldDto));
                }
            }
            return defaultFields;
        }

        public void DeleteAllDefaultValues(int taxPayerId)
        {
            using (var db = Helper.GetDataContext(connectionType, connectionString))
            {
                // No type or version filter, so every stored default for the taxpayer is removed.
                var allValues = from f in db.TaxDeclarationFormDefaultsDtos where f.TaxPayerId == taxPayerId select f;
                db.TaxDeclarationFormDefaultsDtos.DeleteAllOnSubmit(allValues);
                db.SubmitChanges();
            }
        }


        private static TaxDeclarationFormField GetFormField(TaxDeclarationFormDefaultsDto defaultFieldDto)
        {
            var result = new TaxDeclarationFormField();
            result.FieldName = defaultFieldDto.FieldName;
            result.Value = defaultFieldDto.DefaultValue;
            return result;
        }

        /// <summary>
        /// taxDeclarationType must already be the combined type-and-version key.
        /// </summary>
        private static TaxDeclarationFormDefaultsDto GetTaxDeclarationFormDefaultsDto(TaxDeclarationFormField formField, string taxDeclarationType, int taxPayerId)
        {
            var formDefaultsDto = new TaxDeclarationFormDefaultsDto();
            formDefaultsDto.DefaultValue = formField.Value;
            formDefaultsDto.FieldName = formField.FieldName;
            formDefaultsDto.TaxPayerId = taxPayerId;
            formDefaultsDto.TaxDeclarationType = taxDeclarationType;
            return formDefaultsDto;
        }
    }
}
