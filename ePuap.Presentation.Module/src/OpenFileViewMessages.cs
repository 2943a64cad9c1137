/*
 * Polish message texts for reading files and importing documents.
 */
namespace ePuap.Presentation.Module
{
    public static class OpenFileViewMessages
    {
        public const string ERROR_DURING_READ = "Wystapił błąd podczas odczytu pliku";
        public const string FILE_NOT_FOUND = "Nie znaleziono pliku";
        public const string SECURITY_ERROR = "Błąd zabezpieczeń";
        /// <summary>
        /// The text ends with a line break, so anything appended to it starts on a new line.
        /// </summary>
        public const string ERROR_SOME_FILES_NOT_IMPORTED = "Niektóre dokumenty nie mogą zostać zaimportowane z powodu błędów.\nBłędne pliki:\n";
        public const string ERROR_DURING_IMPORT = "Wystąpił błąd podczas importowania dokumentów";
        public const string FILE_DOES_NOT_CONTAIN_DOCUMENT_DATA = "Plik nie zawiera danych dokumentu";
        /// <summary>
        /// Format string whose {0} takes the number of imported documents; for example, formatting
        /// it with 3 puts 3 into the sentence.
        /// </summary>
        public const string IMPORT_RAPORT = "Zaimportowano {0} dokumentów";
    }
}
