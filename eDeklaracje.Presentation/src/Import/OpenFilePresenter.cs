/*
 * Imports tax declaration data from the file whose path the view supplies and keeps the result in
 * TaxDeclarationDatas. The view calls ImportTaxDeclarationData once the user confirms a file. An
 * .xml file goes to the data provider by path and yields one declaration. Any other extension is
 * read into text lines by a reader picked from the extension, then parsed into possibly many
 * declarations. Only these line-based imports get form default values merged in, governed by the
 * current configuration. A failure while reading or parsing, or an empty result, shows an error
 * and leaves the previous list untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using eDeklaracje.Presentation.ImportPres;
using eDeklaracje.Model;
using eDeklaracje.Configurator;
using eDeklaracje.TaxDeclarationFormContracts;
using System.Security;

namespace eDeklaracje.Presentation.Import
{
    public class OpenFilePresenter : IOpenFilePresenter
    {
        private readonly ITaxDeclarationDataProvider dataProvider;
        private readonly ITaxDeclarationFormDefaultsRepository formDefaultsRepository;
        private readonly IFileReader textFileReader;
        private readonly IOpenFileView view;

        /// <summary>
        /// The same list instance lives for the presenter's lifetime; a successful import replaces
        /// its contents rather than the reference.
        /// </summary>
        public List<TaxDeclarationData> TaxDeclarationDatas { get; private set; }
        /// <summary>
        /// Counts declarations, not fields, that received at least one default value in the last
        /// import; reset at the start of every import.
        /// </summary>
        public int DefaultValuesUsedCount { get; private set; }

        public OpenFilePresenter
        (
            ITaxDeclarationDataProvider dataProvider,
            IFileReader textFileReader,
            IOpenFileView view,
            ITaxDeclarationFormDefaultsRepository formDefaultsRepository
        )
        {
            if (dataProvider == null) throw new ArgumentNullException("dataProvider");
            if (textFileReader == null) throw new ArgumentNullException("textFileReader");
            if (view == null) throw new ArgumentNullException("view");
            if (formDefaultsRepository == null) throw new ArgumentNullException("formDefaultsRepository");

            this.dataProvider = dataProvider;
            this.textFileReader = textFileReader;
            this.view = view;
            this.formDefaultsRepository = formDefaultsRepository;

            TaxDeclarationDatas = new List<TaxDeclarationData>();
            // The view needs this back-reference to call ImportTaxDeclarationData after its dialog
            // closes with OK.
            view.AttachPresenter(presenter: this);
        }

        /// <summary>
        /// If reading the file fails, a message is shown and nothing is imported.
        /// </summary>
        public void ImportTaxDeclarationData()
        {
            // Reset first so an import that fails early reports zero defaults used.
            DefaultValuesUsedCount = 0;
            // After the first try block exactly one of lines and path is set; a non-null path
            // marks the XML route, tested again when parsing and when deciding on defaults.
            List<string> lines = null;
            string path = null;

            try
            {
                var info = new FileInfo(view.Path);

                // The comparison ignores case, so ".XML" also takes the XML route.
                if (".xml".Equals(info.Extension, StringComparison.CurrentCultureIgnoreCase))
                {
                    path = view.Path;
                }
                else
                {
                    // Any exception from the factory or the reader that is not one of the specific
                    // types below ends in the generic read-error message.
                    IFileReader reader = FileReaderFactory.GetFileReader(info.Extension);
                    lines = reader.GetTextFileLinesFromFile(view.Path);
                }
            }
            catch (FileNotFoundException)
            {
                view.ShowMessage(OpenFileViewMessages.FILE_NOT_FOUND, ViewMessages.ERROR);
                return;
            }
            catch (DirectoryNotFoundException)
            {
                // A missing directory is reported with the same message as a missing file.
                view.ShowMessage(OpenFileViewMessages.FILE_NOT_FOUND, ViewMessages.ERROR);
                return;
            }
            catch (SecurityException)
            {
                view.ShowMessage(OpenFileViewMessages.SECURITY_ERROR, ViewMessages.ERROR);
                return;
            }
            catch (Exception)
            {
                view.ShowMessage(OpenFileViewMessages.ERROR_DURING_READ, ViewMessages.ERROR);
                return;
            }

            List<TaxDeclarationData> declarations;
            try
            {
                // XML input is wrapped in a one-element list so both routes share the checks and
                // assignment below.
                if (path != null)
                {
                    declarations = new List<TaxDeclarationData>()
                    {
                        dataProvider.GetTaxDeclarationDataFromXml(path)
                    };
                }
                else
                {
                    declarations = dataProvider.GetTaxDeclarationData(lines);   
                }
            }
            catch (Exception)
            {
                view.ShowMessage(OpenFileViewMessages.ERROR_DURING_IMPORT, ViewMessages.ERROR);
                return;
            }

            // A null and an empty result are treated alike as a file without declaration data.
            if (declarations == null || declarations.Count == 0)
            {
                view.ShowMessage(OpenFileViewMessages.FILE_DOES_NOT_CONTAINS_DECLARATION_DATA, ViewMessages.ERROR);
                return;
            }

            if (path == null)
            {
                // This call sits outside the try blocks, so an exception while applying defaults
                // leaves ImportTaxDeclarationData uncaught and TaxDeclarationDatas keeps its old
                // contents.
                ApplyDefaultValues(declarations);
            }

            // Clearing and refilling keeps the existing list object, so code holding a reference
            // to TaxDeclarationDatas sees the new data.
            TaxDeclarationDatas.Clear();
            TaxDeclarationDatas.AddRange(collection: declarations);
        }

        /// <summary>
        /// Mutates the given declarations in place, writing default field values into
        /// TaxDeclarationFields and incrementing DefaultValuesUsedCount.
        /// </summary>
        private void ApplyDefaultValues(List<TaxDeclarationData> taxDeclarationDatas)
        {
            Configuration currentConfiguration = Configurator.Configurator.GetCurrentConfiguration();

            // With the None option no catalog or repository lookups happen at all.
            if (currentConfiguration.DefaultValuesImportOptions == DefaultValuesImportOptions.None)
                return;

            // Distinct is required because ToDictionary throws on a duplicate key, and many
            // declarations can share one type.
            Dictionary<string, int> declarationTypeVersionCount = taxDeclarationDatas
                .Select(data => data.TaxDeclarationType)
                .Distinct()
                .ToDictionary(
                    keySelector: type => type,
                    elementSelector: type => ApplicationController.TaxDeclarationFormTypeCatalog.GetFormTypeVersionCount(type)
                );

            // The form type may be null for a type no plug-in provides; those declarations are
            // filtered out by the where clause below.
            Dictionary<string, ITaxDeclarationFormType> declarationTypeDefaultType = taxDeclarationDatas
                .Select(data => data.TaxDeclarationType)
                .Distinct()
                .ToDictionary(
                    keySelector: type => type,
                    elementSelector: type => ApplicationController.TaxDeclarationFormTypeCatalog.GetFormType(type)
                );

            // Groups declarations by type and resolved version so each group's defaults are loaded
            // once. When a type has exactly one version, the form type's own version is used;
            // otherwise the version is chosen from the declaration's fields.
            // A type no form plug-in provides has no defaults (the import counts it as unknown).
            var aggregatesByFormTypeAndVersion =
                from data in taxDeclarationDatas
                where declarationTypeDefaultType[data.TaxDeclarationType] != null
                select new { data, formType = declarationTypeDefaultType[data.TaxDeclarationType] }
                into dataWithFormType
                select new { dataWithFormType, versionCount = declarationTypeVersionCount[dataWithFormType.data.TaxDeclarationType] }
                into dataWithFormTypeAndVersionsCount
                select new
                {
                    dataWithFormTypeAndVersionsCount,
                    formVersion = dataWithFormTypeAndVersionsCount.versionCount == 1
                        ? dataWithFormTypeAndVersionsCount.dataWithFormType.formType.Version
                        : dataWithFormTypeAndVersionsCount.dataWithFormType.formType.SelectVersion(dataWithFormTypeAndVersionsCount.dataWithFormType.data.TaxDeclarationFields)
                }
                into dataWithFormTypeAndVersionsCountAndVersion
                group dataWithFormTypeAndVersionsCountAndVersion.dataWithFormTypeAndVersionsCount.dataWithFormType.data
                by new
                {
                    // The anonymous-type key compares by value, so declarations with equal type
                    // and version share a group. Example: three declarations of type A, two
                    // resolving to version 1 and one to version 2, give two groups and two
                    // repository calls.
                    Type = dataWithFormTypeAndVersionsCountAndVersion.dataWithFormTypeAndVersionsCount.dataWithFormType.data.TaxDeclarationType,
                    Version = dataWithFormTypeAndVersionsCountAndVersion.formVersion
                }
                into g
                select new
                {
                    g.Key.Type,
                    g.Key.Version,
                    Declarations = g.AsEnumerable()
                };

            // The query is deferred, so SelectVersion runs for each declaration only when this
            // loop enumerates it.
            foreach (var dataByFormTypeAndVersion in aggregatesByFormTypeAndVersion)
            {
                ITaxDeclarationFormType formType = declarationTypeDefaultType[dataByFormTypeAndVersion.Type];

                // Defaults are stored per current tax payer, form type and version.
                List<TaxDeclarationFormField> defaultValues =
                    formDefaultsRepository.GetDefaultValues(
                        ApplicationController.TaxPayer.Id,
                        formType.Type,
                        dataByFormTypeAndVersion.Version
                    );

                // A duplicate FieldName among the defaults would make ToDictionary throw.
                Dictionary<string, string> fieldDefaultValues = defaultValues
                    .ToDictionary(
                        keySelector: defaultVal => defaultVal.FieldName,
                        elementSelector: defaultVal => defaultVal.Value
                    );

                foreach (TaxDeclarationData data in dataByFormTypeAndVersion.Declarations)
                {
                    // The flag makes a declaration count once however many fields it receives.
                    // Example: one declaration given five defaults adds 1, not 5.
                    bool used = false;
                    foreach (string key in fieldDefaultValues.Keys)
                    {
                        // All overwrites fields the file already set; MissingOnly fills only
                        // absent keys; any other option writes nothing.
                        if (currentConfiguration.DefaultValuesImportOptions == DefaultValuesImportOptions.All ||
                            (currentConfiguration.DefaultValuesImportOptions == DefaultValuesImportOptions.MissingOnly && !data.TaxDeclarationFields.ContainsKey(key)))
                        {
                            // The indexer adds the field if absent and overwrites it otherwise.
                            data.TaxDeclarationFields[key] = fieldDefaultValues[key];

                            if (!used)
                            {
                                DefaultValuesUsedCount++;
                                used = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opening the dialog is what starts an import, because the view calls back into
        /// ImportTaxDeclarationData when the user confirms.
        /// </summary>
        public void ShowView()
        {
            view.ShowDialog();
        }
    }
}
