/*
 * Contract for turning a tax declaration form into a new, unsaved ePUAP document.
 */
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;

namespace ePuap.Model
{
    public interface IEPuapDocumentConstructor
    {
        EPuapDocument ConstructEPuapDocument(ITaxDeclarationForm document, string customName);
    }
}
