/*
 * Import presenter. Next to the ImportTaxDeclarationData command it exposes the imported
 * declaration data and a count of the default values used.
 */
using System.Collections.Generic;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.ImportPres
{
    public interface IOpenFilePresenter
	{
        List<TaxDeclarationData> TaxDeclarationDatas { get; }
        int DefaultValuesUsedCount { get; }
        void ImportTaxDeclarationData();
		void ShowView();
	}
}
