/*
 * Import error and report texts: read failure, import failure, missing file, security error, and a
 * file without declaration data.
 */
namespace eDeklaracje.Presentation
{
    public static class OpenFileViewMessages
    {
        public const string ERROR_DURING_READ = "Wystapił błąd podczas odczytu pliku";
        public const string ERROR_DURING_IMPORT = "Wystąpił błąd podczas importowania deklaracji";
        public const string FILE_NOT_FOUND = "Nie znaleziono pliku";
        public const string SECURITY_ERROR = "Błąd zabezpieczeń";
        public const string FILE_DOES_NOT_CONTAINS_DECLARATION_DATA = "Plik nie zawiera danych deklaracji podatkowych";
        /// <summary>
        /// Format string in which {0} receives the imported declaration count, so a count of 3 puts
        /// 3 in place of {0}.
        /// </summary>
        public const string IMPORT_RAPORT = "Zaimportowano {0} deklaracji";
    }
}
