/*
 * Shared message box captions for information, error and critical error.
 */
namespace eDeklaracje.Presentation
{
    public static class ViewMessages
    {
        public const string INFO = "Informacja";
        public const string ERROR = "Błąd";
        public const string CRITICAL_ERROR = "Błąd krytyczny";
    }
}
