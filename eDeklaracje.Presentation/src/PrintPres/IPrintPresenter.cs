/*
 * Printing presenter. It holds the declarations to print in TaxDeclarations and offers printing
 * them or their delivery notes.
 */
using System.Collections.Generic;

using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.PrintPres
{
    public interface IPrintPresenter
	{
		void PrintTaxDeclaration();
        void PrintDeliveryNote();
        
        ICollection<TaxDeclaration> TaxDeclarations { get;set; }

        void Close();
    	void ShowView();
	}
}
