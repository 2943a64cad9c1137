using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using eDeklaracje.Entities;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Reads declarations to import: one from an XML file, or any number from the lines of a TXT
    /// or DBF file (IFileReader).
    /// </summary>
    public interface ITaxDeclarationDataProvider
    {
        TaxDeclarationData GetTaxDeclarationDataFromXml(string path);
        List<TaxDeclarationData> GetTaxDeclarationData(List<string> lines);
    }

    /// <summary>
    /// The lines hold declarations one after another: a line TYP=form type starts one, then a line
    /// FIELD=VALUE per field, NAZWA=... for the declaration's name; empty values, blank lines and
    /// lines starting with # are left out.
    /// </summary>
    public class TaxDeclarationDataProvider : ITaxDeclarationDataProvider
    {
        public const string TypeKey = "TYP";
        public const string NameKey = "NAZWA";

        private readonly ITaxDeclarationFormTypeCatalog formCatalog;

        public TaxDeclarationDataProvider(ITaxDeclarationFormTypeCatalog formCatalog)
        {
            if (formCatalog == null)
                throw new ArgumentNullException("formCatalog");
            this.formCatalog = formCatalog;
        }

        /// <summary>
        /// The form type is the one whose plug-in reads the XML; when none does, the root
        /// element's name, which the catalog does not know.
        /// </summary>
        public TaxDeclarationData GetTaxDeclarationDataFromXml(string path)
        {
            var xml = new XmlDocument();
            xml.Load(path);
            var type = formCatalog.GetAllFormTypes().FirstOrDefault(t =>
            {
                try
                {
                    t.CreateFromXML(xml);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            return new TaxDeclarationData
            {
                IsXml = true,
                XmlDocument = xml,
                TaxDeclarationType = type != null ? type.Type : xml.DocumentElement.Name,
                CustomName = Path.GetFileNameWithoutExtension(path),
            };
        }

        public List<TaxDeclarationData> GetTaxDeclarationData(List<string> lines)
        {
            var declarations = new List<TaxDeclarationData>();
            foreach (string line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                int equals = line.IndexOf('=');
                if (equals <= 0)
                    throw new FormatException("Niepoprawny wiersz: " + line);
                string key = line.Substring(0, equals).Trim(), value = line.Substring(equals + 1).Trim();
                if (key == TypeKey)
                    declarations.Add(new TaxDeclarationData { TaxDeclarationType = value });
                else if (declarations.Count == 0)
                    throw new FormatException("Dane przed wierszem " + TypeKey + "=: " + line);
                else if (key == NameKey)
                    declarations.Last().CustomName = value;
                else if (value.Length > 0)
                    declarations.Last().TaxDeclarationFields[key] = value;
            }
            return declarations;
        }
    }
}
