// Holds the namespace FinancialStatementCompiledQuerries imports; it has no helpers yet.
namespace eDeklaracje.DataAccess.LinqImplementation.Utils
{
}
