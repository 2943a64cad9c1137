/*
 * Holds the Polish texts the main view shows: confirmation questions with their captions, progress
 * titles and lines, end-of-operation summaries, and error messages. They cover sending,
 * delivery-note download, import, moving, restoring, deleting, preview, print, help and rename.
 * Entries with {n} placeholders are composite format strings, and each index they use needs a
 * matching argument.
 */
using System;

namespace Jpk.Presentation.Module
{
    public static class MainViewMessages
    {
        /// <summary>
        /// Yes/no question raised when some of the selected control files hold invalid data.
        /// </summary>
        public const string DOCUMENTS_INCLUDE_INVALID_QUESTION = "Niektóre z wybranych plików kontrolnych zawierają niepoprawne dane. Czy chcesz kontynuować?";

        /// <summary>
        /// {0} is the number of files sent and {1} the number left unsent for lack of a license.
        /// The line breaks are literal \n characters, unlike the Environment.NewLine used in the
        /// summaries below.
        /// </summary>
        public const string DOCUMENTS_SEND_SUMMARY = "Wysyłanie zakończone.\nWysłano {0} plików kontrolnych,\n{1} plików kontrolnych nie zostało wysłanych z powodu braku licencji.";
        public const string DOCUMENTS_SEND_SUCCESS = "Pliki kontrolne zostały wysłane.";
        public const string DOCUMENTS_SEND_CANCELLED = "Wysyłanie pliku kontrolnego zostało anulowane.";
        public const string DOCUMENTS_SEND_SENDING_TITLE = "Wysyłanie pliku kontrolnego";
        public const string DOCUMENTS_SEND_SENDING_START = "Podpisywanie pliku kontrolego...";
        /// <summary>
        /// Just {0}, so whatever progress text is passed in is shown unchanged.
        /// </summary>
        public const string DOCUMENTS_SEND_SENDING_PROGRESS = "{0}";

        /// <summary>
        /// Shown when the confirmation download is cancelled part way, warning that some selected
        /// files may have no confirmation.
        /// </summary>
        public const string DELIVERY_NOTE_CANCELLED = "Pobieranie potwierdzenia zostało anulowane. Dla nietkórych z wybranych plikow kontrolnych potwierdzenie mogło nie zostać pobrane.";
        public const string DELIVERY_NOTE_RECEIVING_TITLE = "Pobieranie potwierdzenia";
        public const string DELIVERY_NOTE_RECEIVING_START = "Pobieranie potwierdzenia...";
        /// <summary>
        /// Uses {1} and {2} but not {0}, so a format call still needs a first argument, which is
        /// ignored. With arguments (x, 3, 10) the text ends in "(3/10)".
        /// </summary>
        public const string DELIVERY_NOTE_RECEIVING_PROGRESS = "Pobieranie potwierdzenia... ({1}/{2})";
        /// <summary>
        /// static readonly rather than const, because Environment.NewLine is not a compile-time
        /// constant. {0} is the total confirmed, {1} those that got a UPO, and {2} those with
        /// errors.
        /// </summary>
        public static readonly string DELIVERY_NOTE_SUCCESS_SUMMARY = "Pobrano potwierdzenia. Potwierdzono {0} plików kontrolnych, w tym:" + Environment.NewLine +
 " dla {1} plików otrzymano UPO," + Environment.NewLine +
 " {2} plików kontrolnych zawierało błędy.";

        public const string IMPORT_WITH_ERRORS = "Import zakończony";
        public const string IMPORT_CANCELLED = "Import plików kontrolnych został anulowany. Niektóre pliki kontrolne mogły nie zostać pobrane.";
        public const string IMPORT_IMPORTING_TITLE = "Importowanie plików kontrolnych";
        public const string IMPORT_IMPORTING_START = "Importowanie plików kontrolnych...";
        /// <summary>
        /// Same {1}/{2} layout as the delivery-note progress text, with an unused argument at index
        /// 0.
        /// </summary>
        public const string IMPORT_IMPORTING_PROGRESS = "Importowanie plików kontrolnych... ({1}/{2})";
        /// <summary>
        /// {0} is the number imported, {1} those with errors, and {2} those of unrecognised type.
        /// {3} is whatever text is placed after the blank line.
        /// </summary>
        public static readonly string IMPORT_SUCCESS_SUMMARY = "Import zakończony. Zaimportowano {0} plików kontrolnych, w tym:" + Environment.NewLine +
 " {1} plików zawierało błędy," + Environment.NewLine +
 " {2} plików zawierało nierozpoznany typ." + Environment.NewLine +
 Environment.NewLine +
 "{3}";

        public const string JPK_DOCUMENT_VALIDATION_ERRORS = "Błędy pliku kontrolnego:";

        /// <summary>
        /// Each confirm question below is paired with a ..._CAPITON constant holding the matching
        /// dialog caption.
        /// </summary>
        public const string MOVE_TO_BIN_CONFIRM_QUESTION = "Przenieść wybrane pliki kontrolne do kosza?";
        public const string MOVE_TO_BIN_CONFIRM_QUESTION_CAPITON = "Przenoszenie do kosza";

        public const string MOVE_TO_ARCHIVE_CONFIRM_QUESTION = "Przenieść wybrane pliki kontrolne do archiwum?";
        public const string MOVE_TO_ARCHIVE_CONFIRM_QUESTION_CAPITON = "Przenoszenie do archiwum";

        public const string MOVE_TO_IMPORTED_CONFIRM_QUESTION = "Przenieść wybrane pliki kontrolne do wprowadzonych, aby wysłać je ponownie?";
        public const string MOVE_TO_IMPORTED_CONFIRM_QUESTION_CAPITON = "Przenoszenie do wprowadzonych";

        public const string RESTORE_FROM_BIN_CONFIRM_QUESTION = "Przywrócić wybrane pliki kontrolne z kosza?";
        public const string RESTORE_FROM_BIN_CONFIRM_QUESTION_CAPITON = "Przywracanie z kosza";

        public const string DELETE_CONFIRM_QUESTION = "Usunąć wybrane pliki kontrolne?";
        public const string DELETE_CONFIRM_QUESTION_CAPITON = "Usuwanie plików kontrolnych";

        /// <summary>
        /// The error texts below are one per failing operation; they name the operation but carry
        /// no exception detail.
        /// </summary>
        public const string ERROR_VIEW_DOCUMENT = "Wystąpił błąd w funkcji podglądu pliku kontrolnego.";
        public const string ERROR_PRINT_JPK_DOCUMENT_OR_UPO = "Wystąpił błąd w funkcji wydruku pliku kontrolnego lub UPO.";
        public const string ERROR_DELETE = "Wystąpił błąd w trakcie usuwania plików kontrolnych.";
        public const string ERROR_MOVE_TO_BIN = "Wystąpił błąd w trakcie przenoszenia plików kontrolnych do kosza.";
        public const string ERROR_RESTORE_FROM_BIN = "Wystąpił błąd w trakcie przywracania plików kontrolnych z kosza.";
        public const string ERROR_MOVE_TO_ARCHIVE = "Wystąpił błąd w trakcie przenoszenia plików kontrolnych do archiwum.";
        public const string ERROR_MOVE_TO_IMPORTED = "Wystąpił błąd w trakcie przenoszenia plików kontrolnych do wprowadzonych.";
        public const string ERROR_GET_DELIVERY_NOTE = "Wystąpił błąd w trakcie pobierania urzędowego poświadczenia odbioru.";
        public const string ERROR_SEND = "Wystąpił błąd w trakcie wysyłania plików kontrolnych.";
        public const string ERROR_IMPORT = "Wystąpił błąd w trakcie importowania plików kontrolnych.";
        public const string ERROR_HELP = "Nie można otworzyć pomocy do programu.";
        public const string ERROR_VALIDATE_JPK_DOCUMENT = "Wystąpił błąd w trakcie pobierania błędów pliku kontrolnego.";
        public const string ERROR_RENAME = "Wystąpił błąd w funkcji zmiany nazwy pliku kontrolnego.";
    }
}
