/*
 * Keeps the Polish user-facing texts of the ePUAP main view as constants: confirmation questions
 * with their captions, progress and summary texts for sending, receiving delivery notes and
 * importing, and error messages. Some texts are composite format strings whose numbered
 * placeholders callers must fill through string.Format, and the multi-line summaries are built
 * with Environment.NewLine.
 */
using System;

namespace ePuap.Presentation.Module
{
	/// <summary>
	/// Const values are copied into each calling assembly at compile time, so changing a const text
	/// needs those callers rebuilt; the static readonly summaries are read at run time instead.
	/// </summary>
	public static class MainViewMessages
	{
        /*
         * General
         */
        public const string DOCUMENTS_INCLUDE_INVALID_QUESTION = "Niektóre z wybranych dokumentów zawierają niepoprawne dane. Czy chcesz kontynuować?";

		/*
		 * Sending
		 */
        public const string DOCUMENTS_SEND_SUMMARY = "Wysyłanie zakończone.\nWysłano {0} dokumentów,\n{1} dokumentów nie zostało wysłanych z powodu braku licencji.";
        /// <summary>
        /// Has no placeholders, so it is shown as it stands.
        /// </summary>
        public const string DOCUMENTS_SEND_SUCCESS = "Dokumenty zostały wysłane.";
        public const string DOCUMENTS_SEND_CANCELLED = "Wysyłanie dokumentu zostało anulowane.";

        /// <summary>
        /// Title, start text and progress text together make up one progress dialog for sending.
        /// </summary>
        public const string DOCUMENTS_SEND_SENDING_TITLE = "Wysyłanie dokumentu";
        public const string DOCUMENTS_SEND_SENDING_START = "Podpisywanie dokumentu...";
        /// <summary>
        /// The progress text is just the first format argument, so the caller supplies the whole
        /// line, for example a per-document status.
        /// </summary>
        public const string DOCUMENTS_SEND_SENDING_PROGRESS = "{0}";

		/*
		 * Getting delivery note
		 */
        public static readonly string DELIVERY_NOTE_SUCCESS_SUMMARY = "Pobrano potwierdzenia. Potwierdzono {0} dokumentów, w tym:" + Environment.NewLine + " dla {1} dokumentów UPO," + Environment.NewLine + " {2} dokumentów zawierało błędy.";
        /// <summary>
        /// Like the other cancel texts it has no placeholders, so it cannot say which documents
        /// were left without a confirmation.
        /// </summary>
        public const string DELIVERY_NOTE_CANCELLED = "Pobieranie potwierdzenia zostało anulowane. Dla nietkórych z wybranych dokumentów potwierdzenie mogło nie zostać pobrane.";

        public const string DELIVERY_NOTE_RECEIVING_TITLE = "Pobieranie potwierdzenia";
        public const string DELIVERY_NOTE_RECEIVING_START = "Pobieranie potwierdzenia...";
        /// <summary>
        /// Uses only indices 1 and 2, so string.Format must get at least three arguments; for
        /// arguments (x, 3, 7) this gives the counter "(3/7)" and x is not shown.
        /// </summary>
        public const string DELIVERY_NOTE_RECEIVING_PROGRESS = "Pobieranie potwierdzenia... ({1}/{2})";
        
		/*
		 * Importing
		 */
        public const string IMPORT_WITH_ERRORS = "Import zakończony";
        /// <summary>
        /// Must be static readonly rather than const because Environment.NewLine is not a
        /// compile-time constant; with arguments (10, 2, 1, details) it reports 10 imported, 2 with
        /// errors and 1 of unrecognised type, then a blank line and the details text.
        /// </summary>
        public static readonly string IMPORT_SUCCESS_SUMMARY = "Import zakończony. Zaimportowano {0} dokumentów, w tym:" + Environment.NewLine + " {1} dokumentów zawierało błędy," + Environment.NewLine + " {2} dokumentów zawierało nierozpoznany typ." + Environment.NewLine + Environment.NewLine + "{3}";
        public const string IMPORT_CANCELLED = "Import dokumentów został anulowany. Niektóre dokumenty mogły nie zostać pobrane.";

        public const string IMPORT_IMPORTING_TITLE = "Importowanie dokumentów";
        public const string IMPORT_IMPORTING_START = "Importowanie dokumentów...";
        /// <summary>
        /// Same index rule as the delivery-note progress text: placeholders 1 and 2 are the
        /// counter, and index 0 must still be passed.
        /// </summary>
        public const string IMPORT_IMPORTING_PROGRESS = "Importowanie dokumentów... ({1}/{2})";

        /// <summary>
        /// A yes/no question; the inner quotes are escaped so that the module name appears quoted.
        /// </summary>
        public const string IMPORT_DOCUMENT_IS_TAX_DECLARATION = "Wskazany plik zawiera deklaracje podatkową. Deklaracje podatkowe wysłane do ministarstwa finansów powinny być importowane przez moduł \"Deklaracje\". Czy mimo to zaimportować do modułu ePUAP?";
        /// <summary>
        /// Ends with a colon and has no placeholder, so any list of errors must be joined after it
        /// by the caller.
        /// </summary>
        public const string JPK_DOCUMENT_VALIDATION_ERRORS = "Błędy dokumentu:";

		/*
		 * Moving / deleting
		 */
        public const string MOVE_TO_BIN_CONFIRM_QUESTION = "Przenieść wybrane dokumenty do kosza?";
        /// <summary>
        /// Each *_CONFIRM_QUESTION text is paired with a *_CAPITON text that serves as the caption
        /// of the same question.
        /// </summary>
        public const string MOVE_TO_BIN_CONFIRM_QUESTION_CAPITON = "Przenoszenie do kosza";

        public const string MOVE_TO_ARCHIVE_CONFIRM_QUESTION = "Przenieść wybrane dokumenty do archiwum?";
        public const string MOVE_TO_ARCHIVE_CONFIRM_QUESTION_CAPITON = "Przenoszenie do archiwum";
        
        public const string MOVE_TO_IMPORTED_CONFIRM_QUESTION = "Przenieść wybrane dokumenty do wprowadzonych, aby wysłać je ponownie?";
        public const string MOVE_TO_IMPORTED_CONFIRM_QUESTION_CAPITON = "Przenoszenie do wprowadzonych";

        public const string COPY_TO_IMPORTED_CONFIRM_QUESTION = "Utworzyć kopie wybranych dokumentów w folderze \"wprowadzone\"?";
        public const string COPY_TO_IMPORTED_CONFIRM_QUESTION_CAPITON = "Tworzenie kopii dokumentów";
        
        public const string RESTORE_FROM_BIN_CONFIRM_QUESTION = "Przywrócić wybrane dokumenty z kosza?";
        public const string RESTORE_FROM_BIN_CONFIRM_QUESTION_CAPITON = "Przywracanie z kosza";
        
        /// <summary>
        /// Unlike the other questions it refers to every document in the bin, not just the selected
        /// ones.
        /// </summary>
        public const string EMPTY_BIN_CONFIRM_QUESTION = "Usunąć wszystkie dokumenty z kosza?";
        public const string EMPTY_BIN_CONFIRM_QUESTION_CAPITON = "Opróżnianie kosza";

        public const string DELETE_CONFIRM_QUESTION = "Usunąć wybrane dokumenty?";
        public const string DELETE_CONFIRM_QUESTION_CAPITON = "Usuwanie dokumentów";

        /// <summary>
        /// None of the ERROR_* texts has a placeholder, so no exception detail reaches the user
        /// through them.
        /// </summary>
        public const string ERROR_SAVE_DOCUMENT = "Wystąpił błąd w funkcji zapisu dokumentu.";
        public const string ERROR_VIEW_DOCUMENT = "Wystąpił błąd w funkcji podglądu dokumentu.";
        /// <summary>
        /// Used for a failure of the document preview that comes from its cooperation with Adobe
        /// Reader, and it tells the user which Reader version and setting the preview needs.
        /// </summary>
        public const string ERROR_VIEW_DOCUMENT_COMERROR = "Wystąpił błąd w funkcji podglądu deklaracji związany ze współpracą z programem Adobe Reader. Upewnij się, że program Adobe Reader jest zainstalowany w wersji 8.0 lub nowszej, oraz że w ustawieniach programu Adobe Reader jest włączone przeglądanie dokumentów z przeglądarki (Adobe Reader -> Menu Edycja -> Preferencje -> Internet-> zaznaczyć wyświetl PDF w przeglądarce).";
        public const string ERROR_VIEW_DOCUMENT_FORM_MISSING = "Nie można wyświetlić formularza, gdyż dany typ formularza nie został zainstalowany na tym komputerze.";
        public const string ERROR_VIEW_TAX_FORM_MANAGER = "Wystąpił błąd w funkcji edycji formularzy dokumentów.";
        public const string ERROR_EPUAP_ADDRESS_BOOK = "Wystąpił błąd w funkcji książki adresowej ePUAP.";
		public const string ERROR_PRINT_JPK_DOCUMENT_OR_UPO = "Wystąpił błąd w funkcji wydruku dokumentu lub UPO.";

        /// <summary>
        /// One error text for each document operation above, so each failure names the operation
        /// that was running.
        /// </summary>
        public const string ERROR_DELETE = "Wystąpił błąd w trakcie usuwania dokumentów.";
        public const string ERROR_MOVE_TO_BIN = "Wystąpił błąd w trakcie przenoszenia dokumentów do kosza.";
        public const string ERROR_RESTORE_FROM_BIN = "Wystąpił błąd w trakcie przywracania dokumentów z kosza.";
        public const string ERROR_MOVE_TO_ARCHIVE = "Wystąpił błąd w trakcie przenoszenia dokumentów do archiwum.";
        public const string ERROR_MOVE_TO_IMPORTED = "Wystąpił błąd w trakcie przenoszenia dokumentów do wprowadzonych.";
        public const string ERROR_COPY_TO_IMPORTED = "Wystąpił błąd w trakcie tworzenia kopii dokumentu.";
        public const string ERROR_GET_DELIVERY_NOTE = "Wystąpił błąd w trakcie pobierania urzędowego poświadczenia odbioru.";
        public const string ERROR_SEND = "Wystąpił błąd w trakcie wysyłania dokumentów.";
        public const string ERROR_IMPORT = "Wystąpił błąd w trakcie importowania dokumentów.";
		public const string ERROR_HELP = "Nie można otworzyć pomocy do programu.";
		public const string ERROR_VALIDATE_JPK_DOCUMENT = "Wystąpił błąd w trakcie pobierania błędów dokumentu.";
		public const string ERROR_RENAME = "Wystąpił błąd w funkcji zmiany nazwy dokumentu.";
	}
}
