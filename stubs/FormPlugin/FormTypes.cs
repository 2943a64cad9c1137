// Stand-in for the form plug-ins (*.Form.dll): outside code, shipped with the official forms,
// that the program's form catalog loads and the repository does not hold. This plug-in provides a
// few made-up form types of its own: the VAT declarations VAT-7 (two versions) and VAT-7K sharing
// the base type VAT-7, and a general letter for the ePUAP module. Its XML is
// <Deklaracja Typ=".." Wersja=".."> with one element per filled field; its PDF is a plain listing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using eDeklaracje.Common;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;

namespace Stubs.FormPlugin
{
    /// <summary>
    /// A field with its own rules: whether it must be filled and the pattern its value must match.
    /// </summary>
    public class FormField : TaxDeclarationField
    {
        public FormField(string section, string name, string description, bool canHaveDefaultValue, bool required,
            string pattern = null, TaxDeclarationFormFieldType dataType = TaxDeclarationFormFieldType.UserValue)
        {
            Section = section;
            Name = name;
            DisplayName = name;
            Description = description;
            CanHaveDefaultValue = canHaveDefaultValue;
            Required = required;
            Pattern = pattern;
            DataType = dataType;
        }

        public bool Required { get; private set; }
        public string Pattern { get; private set; }
    }

    /// <summary>
    /// A form type in one version. Unless a type overrides SelectVersion, its data do not tell the
    /// version apart and this version is chosen.
    /// </summary>
    public abstract class FormType : ITaxDeclarationFormType
    {
        private readonly FormField[] fields;

        protected FormType(string type, string baseType, int version, string versionDescription, string displayName,
            DateTime validSince, string module, TaxDeclarationSection[] sections, params FormField[] fields)
        {
            Type = type;
            BaseType = baseType;
            Version = version;
            VersionDescription = versionDescription;
            DisplayName = displayName;
            Description = displayName + " (" + versionDescription + ")";
            ValidSince = validSince;
            Module = module;
            SupportedForOnlineProcessing = module == Constants.ModuleEPuap;
            Sections = sections;
            this.fields = fields;
        }

        public string Type { get; private set; }
        public string BaseType { get; private set; }
        public int Version { get; private set; }
        public string VersionDescription { get; private set; }
        public string DisplayName { get; private set; }
        public string Description { get; private set; }
        public DateTime ValidSince { get; private set; }
        public bool SupportedForOnlineProcessing { get; private set; }
        public string Module { get; private set; }
        public IEnumerable<TaxDeclarationSection> Sections { get; private set; }

        public IEnumerable<TaxDeclarationField> Fields
        {
            get { return fields; }
        }

        /// <summary>
        /// The form's XML holds the given values of this type's fields; other keys are left out.
        /// </summary>
        public ITaxDeclarationForm CreateFromDictionary(IDictionary<string, string> fields)
        {
            var xml = new XmlDocument();
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "UTF-8", null));
            XmlElement root = xml.CreateElement("Deklaracja");
            root.SetAttribute("Typ", Type);
            root.SetAttribute("Wersja", Version.ToString());
            xml.AppendChild(root);
            foreach (FormField field in this.fields)
            {
                string value;
                if (fields.TryGetValue(field.Name, out value) && !string.IsNullOrEmpty(value))
                    root.AppendChild(xml.CreateElement(field.Name)).InnerText = value;
            }
            return new Form(this, xml);
        }

        /// <summary>
        /// Reads a form of this type (in any version) into this version.
        /// </summary>
        public ITaxDeclarationForm CreateFromXML(XmlDocument xml)
        {
            if (xml.DocumentElement == null || xml.DocumentElement.Name != "Deklaracja" || xml.DocumentElement.GetAttribute("Typ") != Type)
                throw new ArgumentException("Dokument XML nie jest formularzem " + Type + ".");
            return CreateFromDictionary(ReadFields(xml));
        }

        public virtual int SelectVersion(IDictionary<string, string> fields)
        {
            return Version;
        }

        public int SelectVersion(XmlDocument xml)
        {
            return SelectVersion(ReadFields(xml));
        }

        internal static Dictionary<string, string> ReadFields(XmlDocument xml)
        {
            return xml.DocumentElement.ChildNodes.OfType<XmlElement>().ToDictionary(e => e.Name, e => e.InnerText);
        }
    }

    /// <summary>
    /// VAT declarations: the monthly VAT-7 and the quarterly VAT-7K.
    /// </summary>
    public abstract class VatFormType : FormType
    {
        private const string Amount = @"-?\d+([.,]\d{1,2})?";

        private static readonly TaxDeclarationSection[] VatSections =
        {
            new TaxDeclarationSection { Name = "A", Description = "Miejsce i cel składania deklaracji" },
            new TaxDeclarationSection { Name = "B", Description = "Dane identyfikacyjne podatnika" },
            new TaxDeclarationSection { Name = "C", Description = "Rozliczenie podatku" },
        };

        protected VatFormType(string type, int version, string versionDescription, string displayName, DateTime validSince, params FormField[] fields)
            : base(type, "VAT-7", version, versionDescription, displayName, validSince, Constants.ModuleDeclarations, VatSections, fields)
        {
        }

        /// <summary>
        /// The fields of every VAT declaration around the given period field and taxpayer fields.
        /// </summary>
        protected static FormField[] Common(FormField period, params FormField[] taxPayerFields)
        {
            return new[]
            {
                period,
                new FormField("A", "P_5", "Rok", false, true, @"20\d\d"),
                new FormField("A", "P_6", "Urząd skarbowy, do którego adresowana jest deklaracja", true, true, null, TaxDeclarationFormFieldType.TaxOffice),
                new FormField("B", "P_1", "Numer identyfikacyjny podatnika (NIP)", true, true, @"\d{10}"),
            }.Concat(taxPayerFields).Concat(new[]
            {
                new FormField("C", "P_10", "Podatek należny", false, true, Amount),
                new FormField("C", "P_11", "Podatek naliczony do odliczenia", false, true, Amount),
                new FormField("C", "P_12", "Kwota podatku do wpłaty", false, false, Amount),
            }).ToArray();
        }
    }

    /// <summary>
    /// VAT-7: the version follows the year the declaration is for.
    /// </summary>
    public abstract class Vat7FormType : VatFormType
    {
        protected Vat7FormType(int version, string versionDescription, DateTime validSince, params FormField[] taxPayerFields)
            : base("VAT-7", version, versionDescription, "Deklaracja VAT-7 (miesięczna)", validSince,
                Common(new FormField("A", "P_4", "Miesiąc", false, true, "[1-9]|1[0-2]"), taxPayerFields))
        {
        }

        public override int SelectVersion(IDictionary<string, string> fields)
        {
            string value;
            int year;
            return fields.TryGetValue("P_5", out value) && int.TryParse(value, out year) && year < 2020 ? 1 : 2;
        }
    }

    public class Vat7Version1 : Vat7FormType
    {
        public Vat7Version1()
            : base(1, "okresy do grudnia 2019 r.", new DateTime(2019, 1, 1),
                new FormField("B", "P_8", "Nazwa pełna podatnika", true, true),
                new FormField("B", "P_9", "REGON", true, false, @"\d{9}(\d{5})?"),
                new FormField("B", "P_13", "Telefon kontaktowy", true, false, @"[\d +-]{7,}"))
        {
        }
    }

    public class Vat7Version2 : Vat7FormType
    {
        public Vat7Version2()
            : base(2, "okresy od stycznia 2020 r.", new DateTime(2020, 1, 1),
                new FormField("B", "P_7", "Nazwa pełna podatnika", true, true),
                new FormField("B", "P_13", "Adres e-mail", true, false, @"[^@\s]+@[^@\s]+"),
                new FormField("B", "P_14", "Telefon kontaktowy", true, false, @"[\d +-]{7,}"))
        {
        }
    }

    public class Vat7KVersion1 : VatFormType
    {
        public Vat7KVersion1()
            : base("VAT-7K", 1, "okresy od stycznia 2019 r.", "Deklaracja VAT-7K (kwartalna)", new DateTime(2019, 1, 1),
                Common(new FormField("A", "P_4", "Kwartał", false, true, "[1-4]"),
                    new FormField("B", "P_7", "Nazwa pełna podatnika", true, true),
                    new FormField("B", "P_14", "Telefon kontaktowy", true, false, @"[\d +-]{7,}")))
        {
        }
    }

    /// <summary>
    /// A general letter to a public body, sent through ePUAP.
    /// </summary>
    public class PismoOgolneVersion1 : FormType
    {
        public PismoOgolneVersion1()
            : base("PISMO_OGOLNE", "PISMO_OGOLNE", 1, "wzór ogólny", "Pismo ogólne do podmiotu publicznego", new DateTime(2019, 1, 1), Constants.ModuleEPuap,
                new[]
                {
                    new TaxDeclarationSection { Name = "A", Description = "Nadawca" },
                    new TaxDeclarationSection { Name = "B", Description = "Adresat" },
                    new TaxDeclarationSection { Name = "C", Description = "Treść pisma" },
                },
                new FormField("A", "NadawcaNazwa", "Nazwa lub imię i nazwisko nadawcy", true, true),
                new FormField("A", "NadawcaAdres", "Adres nadawcy", true, true),
                new FormField("A", "NadawcaEmail", "Adres e-mail nadawcy", true, false, @"[^@\s]+@[^@\s]+"),
                new FormField("B", "Adresat", "Nazwa podmiotu publicznego", false, true),
                new FormField("C", "Tytul", "Tytuł pisma", false, true),
                new FormField("C", "Tresc", "Treść pisma", false, true))
        {
        }
    }
}
