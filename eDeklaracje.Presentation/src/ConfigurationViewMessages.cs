/*
 * Polish user-facing texts for the configuration dialog, grouped by database connection testing,
 * schema creation and upgrade, choice of default certificates, and backup path and config saving.
 * They are const strings, so their values are compiled into every assembly that uses them, and any
 * assembly that uses one must be rebuilt after a text changes.
 */
namespace eDeklaracje.Presentation
{
    public static class ConfigurationViewMessages
    {
        public const string DATABASE_CONNECTION_OK = "Połączenie jest prawidłowe.";
        public const string DATABASE_CONNECTION_BAD_CONNECTION_STRING = "Dane połącznia są niepoprawne. Popraw je albo anuluj operację.";
        public const string DATABASE_CONNECTION_CANNOT_CONNECT = "Nie można nawiązać połączenia z bazą danych, popraw dane połącznia lub anuluj operację.";

        /// <summary>
        /// Yes/no question shown when the chosen database lacks the application schema; the caption
        /// constant that follows pairs with it.
        /// </summary>
        public const string DATABASE_SCHEMA_MISSING_QUESTION = "Wskazana baza nie zawiera schematu programu ePodatnik. Czy chcesz go utworzyć?";
        public const string DATABASE_SCHEMA_MISSING_QUESTION_CAPTION = "Wybór bazy danych";

        /// <summary>
        /// Composite format string: {0} is the current database version and {1} the required one,
        /// each with two decimals for numeric arguments, so 1.5 and 2 render as 1.50 and 2.00.
        /// </summary>
        public const string DATABASE_SCHEMA_OUTDATED_QUESTION = "Aktualna wersja bazy danych ({0:0.00}) jest mniejsza niż wymagana przez program ({1:0.00}). Czy wykonać aktualizacje bazy danych?";
        public const string DATABASE_SCHEMA_OUTDATED_QUESTION_CAPTION = "Wybór bazy danych";
        
        public const string DATABASE_SCHEMA_CREATE_ERROR = "Wystąpił błąd podczas aktualizacji schematu bazy danych. Nie można utworzyć schematu bazy danych.";
        public const string DATABASE_SCHEMA_UPDATE_ERROR = "Wystąpił błąd podczas aktualizacji bazy danych. Nie można zaktualizować schematu bazy danych.";

        /// <summary>
        /// Shared title for the certificate pickers. The four messages after it differ by purpose:
        /// signing declarations, signing control files with a qualified signature, encrypting
        /// control files, and sending documents through ePUAP.
        /// </summary>
        public const string FIND_CERTIFICATE_TITLE = "Wybór certyfikatu";
        public const string FIND_CERTIFICATE_MESSAGE = "Proszę wskazać certyfikat, który będzie proponowany jako domyślny przy podpisywania deklaracji.";
        public const string FIND_CERTIFICATE_JPK_MESSAGE = "Proszę wskazać certyfikat (podpis kwalifikowany), który będzie proponowany jako domyślny przy podpisywaniu plików kontrolnych.";
        public const string FIND_CERTIFICATE_JPK_KEYENCRYPTION_MESSAGE = "Proszę wskazać certyfikat, który będzie proponowany jako domyślny, do szyfrowania plików kontrolnych.";
        public const string FIND_CERTIFICATE_EPUAP_MESSAGE = "Proszę wskazać certyfikat podmiotu w ePUAP, który będzie proponowany jako domyślny przy wysyłaniu dokumentów przez ePUAP.";

        /// <summary>
        /// Shown when the default backup folder for the built-in database contains characters that
        /// a path may not contain.
        /// </summary>
        public const string BACKUP_BILTIN_BAD_PATH = "Domyślny katalog kopii wbudowanej bazy danych zawiera niedozwolone znaki. Popraw dane lub anuluj operaję.";
        public const string ERROR_SAVING_CONFIG = "Nie można zapisać pliku konfiguracji.";
    }
}
