using System.Data;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// Declaration summaries listed by the declarations module.
    /// </summary>
    public class TaxDeclarationSummaryDataSet : DataSet
    {
    }

    /// <summary>
    /// State of the declarations module's toolbar buttons.
    /// </summary>
    public class MainViewButtonsController
    {
    }
}
