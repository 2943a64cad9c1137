/*
 * Presenter contract for importing tax declaration data from a file. It exposes the loaded
 * document data and a count of default values used.
 */
using System.Collections.Generic;
using eDeklaracje.Entities;

namespace ePuap.Presentation.Module.ImportPres
{
    public interface IOpenFilePresenter
    {
        List<TaxDeclarationData> DocumentDatas { get; }
        int DefaultValuesUsedCount { get; }
        void ImportTaxDeclarationData();
        void ShowView();
    }
}
