/*
 * Fixed Polish texts for the database backup view: a caption, a question asked when the chosen
 * target directory does not exist, a success notice, and errors for invalid, empty or unwritable
 * paths.
 */
namespace eDeklaracje.Presentation
{
    public static class BackupViewMessages
    {
        public const string BACKUP_MESSAGE_CAPTION = "Kopia bazy danych";
        public const string BACKUP_CREATE_DIRECTORY_QUESTION = "Wybrany katalog do wykonania kopii bazy danych nie istnieje. Czy chcesz go utworzyć i wykonać kopię?";
        public const string BACKUP_SUCCESSFUL = "Kopia bazy danych wykonana poprawnie.";
        /// <summary>
        /// Verbatim string, so the doubled quote near the end yields a single double-quote
        /// character in the list of forbidden characters.
        /// </summary>
        public const string ERROR_BAD_PATH = @"Wybrany katalog kopii bacy danych zawiera niedozwolone znaki (np. : * ? < > | "").";
        public const string ERROR_EMPTY_PATH = "Proszę prowadzić katalog, do którego będzie wykonana kopia bazy danych.";
        public const string ERROR_CANNOT_CREATE_DIRECTORY = "Nie można utworzyć katalogu do wykonania kopii bazy danych. Upewnij się że masz wymagane uprawnienia.";
        public const string ERROR_CANNOT_CREATE_BACKUP = "Nie można utworzyć kopii bazy danych. Upenij się że masz uprwanienia na zapis w katalogu docelowym.";
    }
}
