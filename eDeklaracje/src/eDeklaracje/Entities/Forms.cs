using System;

namespace eDeklaracje.Entities
{
    /// <summary>
    /// A form type and version as listed in the form management grid.
    /// </summary>
    public class TaxDeclarationForm
    {
        public string Type { get; set; }
        public string BaseType { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime ValidSince { get; set; }
        public int VersionNumber { get; set; }
        public string VersionDescription { get; set; }
        public bool IsLicensed { get; set; }
    }

    /// <summary>
    /// A form row of the form-copy grid.
    /// </summary>
    public class TaxDeclarationFormEx : TaxDeclarationForm
    {
    }

    /// <summary>
    /// A field's default value.
    /// </summary>
    public class TaxDeclarationFormField
    {
        public string FieldName { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// A field's default value with the field's description, for the defaults grid.
    /// </summary>
    public class TaxDeclarationFormFieldEx : TaxDeclarationFormField
    {
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string Section { get; set; }
        public TaxDeclarationFormFieldType DataType { get; set; }
    }
}
