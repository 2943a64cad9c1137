using eDeklaracje.Entities;

namespace eDeklaracje.Common
{
    /// <summary>
    /// Interfejs do zapisywania logów o używaniu aplikacji
    /// </summary>
    public interface IProgramUsageLog
    {
        /// <summary>
        /// Saves one record of how the application was used.
        /// </summary>
        void LogUsage(UsageLog log);
    }
}
