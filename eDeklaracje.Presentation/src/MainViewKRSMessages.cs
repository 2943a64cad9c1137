/*
 * Holds the Polish texts the financial-statement module shows: dialog titles, confirmation
 * questions with their captions, result messages and error messages, plus FolderNames, which maps
 * each Folder value to its label in the tree. MainViewKRS uses FolderNames in both directions, by
 * folder for labels and list cells and by label in CurrentFolderName to find the folder again.
 * Each label must therefore stay unique, and each folder the view can show must have an entry, or
 * those lookups throw. The texts that contain placeholders are format strings meant for
 * string.Format.
 */
using System.Collections.Generic;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// Texts of the KRS module (financial statements).
    /// </summary>
    public static class MainViewKRSMessages
    {
        /// <summary>
        /// Title of the file dialog that MainViewKRS.ChooseFilesToImport opens.
        /// </summary>
        public const string IMPORT_TITLE = "Import sprawozdań finansowych";
        /// <summary>
        /// Format string: {0} takes the number of statements imported.
        /// </summary>
        public const string IMPORT_SUMMARY = "Import zakończony. Zaimportowano {0} sprawozdań finansowych.";
        /// <summary>
        /// Format string: {0} takes the skipped file and {1} the reason it was refused.
        /// </summary>
        public const string IMPORT_FILE_REFUSED = "Pominięto plik {0}. Plik nie jest poprawnym plikiem XML: {1}";
        public const string SIGN_TITLE = "Podpisywanie sprawozdania finansowego";
        public const string SIGNED = "Sprawozdanie finansowe zostało podpisane.";
        /// <summary>
        /// Each question is paired with the caption that follows it; none of them has placeholders.
        /// </summary>
        public const string REMOVE_SIGNATURE_QUESTION = "Czy na pewno usunąć wybrany podpis sprawozdania finansowego?";
        public const string REMOVE_SIGNATURE_CAPTION = "Usuwanie podpisu";
        public const string MOVE_TO_ARCHIVE_QUESTION = "Czy na pewno przenieść wybrane sprawozdania finansowe do archiwum?";
        public const string MOVE_TO_ARCHIVE_CAPTION = "Przenoszenie do archiwum";
        public const string MOVE_TO_BIN_QUESTION = "Czy na pewno przenieść wybrane sprawozdania finansowe do kosza?";
        public const string MOVE_TO_BIN_CAPTION = "Przenoszenie do kosza";
        public const string RESTORE_FROM_BIN_QUESTION = "Czy na pewno przywrócić wybrane sprawozdania finansowe z kosza?";
        public const string RESTORE_FROM_BIN_CAPTION = "Przywracanie z kosza";
        public const string DELETE_QUESTION = "Czy na pewno usunąć wybrane sprawozdania finansowe?";
        public const string EMPTY_BIN_QUESTION = "Usunąć wszystkie sprawozdania finansowe z kosza?";
        public const string DELETE_CAPTION = "Usuwanie";
        /// <summary>
        /// Used both as the rename dialog's title and as the title of its warning about an empty
        /// name.
        /// </summary>
        public const string RENAME_TITLE = "Zmiana nazwy sprawozdania finansowego";
        public const string RENAME_MISSING_NAME = "Proszę podać nazwę sprawozdania finansowego.";

        /// <summary>
        /// Error texts, one for each action of the module; they have no placeholders, so no detail
        /// of the failure is put into them.
        /// </summary>
        public const string ERROR_IMPORT = "Wystąpił błąd w trakcie importu sprawozdań finansowych.";
        public const string ERROR_SIGN = "Wystąpił błąd w trakcie podpisywania sprawozdania finansowego.";
        public const string ERROR_REMOVE_SIGNATURE = "Wystąpił błąd w trakcie usuwania podpisu sprawozdania finansowego.";
        public const string ERROR_MOVE = "Wystąpił błąd w trakcie przenoszenia sprawozdań finansowych.";
        public const string ERROR_DELETE = "Wystąpił błąd w trakcie usuwania sprawozdań finansowych.";
        public const string ERROR_RENAME = "Wystąpił błąd w funkcji zmiany nazwy sprawozdania finansowego.";
        public const string ERROR_VIEW_XML = "Wystąpił błąd w trakcie wyświetlania sprawozdania finansowego.";
        public const string ERROR_HELP = "Wystąpił błąd w trakcie otwierania pomocy do programu.";

        /// <summary>
        /// Folder names in the module's tree.
        /// </summary>
        public static readonly Dictionary<Folder, string> FolderNames = new Dictionary<Folder, string>
        {
            { Folder.Current, "Bieżące sprawozdania" }, { Folder.Imported, "Wprowadzone" }, { Folder.Signed, "Podpisane" },
            { Folder.Sent, "Wysłane" }, { Folder.Confirmed, "Potwierdzone" }, { Folder.Error, "Błędne" },
            { Folder.Archive, "Archiwum" }, { Folder.Bin, "Kosz" }
        };
    }
}
