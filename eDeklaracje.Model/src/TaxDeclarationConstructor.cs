using System;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Turns a filled form into a declaration record without storing it.
    /// </summary>
    public interface ITaxDeclarationConstructor
    {
        TaxDeclaration ConstructTaxDeclaration(ITaxDeclarationForm form, string customName);
    }

    /// <summary>
    /// A new declaration is in Imported, marked valid when the form's own checks find no error.
    /// </summary>
    public class TaxDeclarationConstructor : ITaxDeclarationConstructor
    {
        public TaxDeclaration ConstructTaxDeclaration(ITaxDeclarationForm form, string customName)
        {
            string[] errors = form.Validate();
            return new TaxDeclaration
            {
                TaxDeclarationType = form.Type.Type,
                CustomName = customName,
                Folder = Folder.Imported,
                ImportDate = DateTime.Now,
                XmlTaxDeclaration = form.XML,
                IsXmlValid = errors == null || errors.Length == 0,
            };
        }
    }
}
