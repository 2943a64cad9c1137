/*
 * Holds the Polish user-interface text for the main window: confirmation questions and their
 * captions, progress and summary texts with composite-format placeholders, and error messages. It
 * also holds two lookup tables that turn Folder and TaxDeclarationFormFieldType values into
 * display names. The only logic is in the two static constructors, which fill each table once,
 * before that class is first used. Callers fill placeholders with string.Format and read names by
 * key. Because const values are copied into every assembly that uses them, changing one of them
 * means rebuilding those callers.
 */
using System;
using System.Collections.Generic;
using eDeklaracje.Entities;
namespace eDeklaracje.Presentation
{
	/// <summary>
	/// Stałe, używane w komunikatach MessageBox. Osobne przestrzenie nazw ze stałymi ułatwiają zarówno tłumaczenie programu na inne języki, jak i używanie znaków narodowych.
	/// </summary>
	public static class MainViewMessages
	{
		public const string DOCUMENTS_INCLUDE_INVALID_QUESTION = "Niektóre z wybranych deklaracji zawierają niepoprawne dane. Czy chcesz kontynuować?";

		/// <summary>
		/// Signing texts: one is shown on success and one on cancellation, which warns that only
		/// part of the selection may be signed; the START and PROGRESS texts belong to the progress
		/// dialog titled DOCUMENTS_SIGN_TITLE.
		/// </summary>
		public const string DOCUMENTS_SIGNED = "Deklaracje zostały podpisane";
		public const string DOCUMENTS_SIGNING_CANCELLED = "Podpisywanie deklaracji zostalo anulowane. Niektóre z wybranych deklaracji mogły nie zostać podpisane.";
		public const string DOCUMENTS_NOT_SELECTED = "Nie wybrano dokumentu";
		public const string DOCUMENTS_SIGN_TITLE = "Podpisywanie dokumentów";
		public const string DOCUMENTS_SIGN_SIGNING_START = "Podpisywanie dokumentów...";
		public const string DOCUMENTS_SIGN_SIGNING_PROGRESS = "Podpisywanie dokumentów... ({1} / {2})";

		/// <summary>
		/// Send result format: {0} is the number sent, {1} the number skipped because they cannot
		/// go electronically, and {2} the number skipped for lack of a license. For example,
		/// arguments 5, 2, 1 give "Wysłano 5 deklaracji," on the first line. It is built only from
		/// literals joined with a bare \n, so it can be const.
		/// </summary>
		public const string DOCUMENTS_SEND_SUMMARY = "Wysyłanie zakończone.\nWysłano {0} deklaracji,\n" +
													"{1} deklaracji nie zostało wysłanych gdyż nie mogą być przekazane drogą elektroniczną,\n" +
													"{2} deklaracji nie zostało wysłanych z powodu braku licencji.";
		/// <summary>
		/// Shown when sending is cancelled midway; it warns that some selected declarations may not
		/// have been sent.
		/// </summary>
		public const string DOCUMENTS_SEND_CANCELLED = "Wysyłanie deklaracji zostało anulowane. Niektóre z wybranych deklaracji mogły nie zostać wysłane.";
		public const string DOCUMENTS_SEND_SENDING_TITLE = "Wysyłanie deklaracji";
		public const string DOCUMENTS_SEND_SENDING_START = "Wysyłanie deklaracji...";
		public const string DOCUMENTS_SEND_SENDING_PROGRESS = "Wysyłanie deklaracji... ({1}/{2})";
		/// <summary>
		/// Each *_CONFIRM_QUESTION in this class pairs with the *_CAPITON of the same prefix, used
		/// as the question's text and window caption.
		/// </summary>
		public const string DOCUMENTS_SEND_CONFIRM_QUESTION = "Wysłać wybrane deklaracje?";
		public const string DOCUMENTS_SEND_CONFIRM_QUESTION_CAPITON = "Wysyłanie deklaracji";

		/// <summary>
		/// Static readonly rather than const because Environment.NewLine is read at run time and is
		/// not a compile-time constant. {0} is the number confirmed, {1} the number that received
		/// UPO, and {2} the number with errors.
		/// </summary>
		public static readonly string DELIVERY_NOTE_SUCCESS_SUMMARY = "Pobrano potwierdzenia. Potwierdzono {0} deklaracji, w tym:" + Environment.NewLine +
														" dla {1} deklaracji orzymano UPO," + Environment.NewLine +
														" {2} deklaracji zawierało błędy.";
		/// <summary>
		/// Cancellation text for fetching confirmations; it warns that some selected declarations
		/// may have no confirmation.
		/// </summary>
		public const string DELIVERY_NOTE_CANCELLED = "Pobieranie potwierdzenia zostało anulowane. Dla nietkórych z wybranych deklaracji potwierdzenie mogło nie zostać pobrane.";
		public const string DELIVERY_NOTE_RECEIVING_TITLE = "Pobieranie potwierdzenia";
		public const string DELIVERY_NOTE_RECEIVING_START = "Pobieranie potwierdzenia...";
		public const string DELIVERY_NOTE_RECEIVING_PROGRESS = "Pobieranie potwierdzenia... ({1}/{2})";

		public const string IMPORT_WITH_ERRORS = "Import zakończony";

		/// <summary>
		/// Import result format; it needs four arguments, or string.Format throws FormatException.
		/// {0} is the number imported, {1} the number with errors, {2} the number of unrecognised
		/// type, and {3} is a caller-supplied text after a blank line. With 10, 2, 1, "" the text
		/// ends in two line breaks. It is static readonly because of Environment.NewLine.
		/// </summary>
		public static readonly string IMPORT_SUCCESS_SUMMARY =
			@"Import zakończony. Zaimportowano {0} deklaracji, w tym:" + Environment.NewLine +
				@" {1} deklaracji zawierało błędy," + Environment.NewLine +
				@" {2} deklaracji zawierało nierozpoznany typ." + Environment.NewLine + Environment.NewLine +
				"{3}";
		/// <summary>
		/// Cancellation text for import; it warns that part of the imported file may not have been
		/// loaded.
		/// </summary>
		public const string IMPORT_CANCELLED = "Import deklaracji został anulowany. Niektóre deklaracje z importowanego pliku mogły nie zostać pobrane.";
		public const string IMPORT_IMPORTING_TITLE = "Importowanie deklaracji";
		public const string IMPORT_IMPORTING_START = "Importowanie deklaracji...";
		public const string IMPORT_IMPORTING_PROGRESS = "Importowanie deklaracji... ({1}/{2})";

		/// <summary>
		/// Label text placed ahead of a declaration's validation errors.
		/// </summary>
		public const string DECLARATION_VALIDATION_ERRORS = "Błędy deklaracji:";

		/// <summary>
		/// "kosz" is the name CurrentFolderName gives Folder.Bin.
		/// </summary>
		public const string MOVE_TO_BIN_CONFIRM_QUESTION = "Przenieść wybrane deklaracje do kosza?";
		public const string MOVE_TO_BIN_CONFIRM_QUESTION_CAPITON = "Przenoszenie do kosza";

		public const string MOVE_TO_ARCHIVE_CONFIRM_QUESTION = "Przenieść wybrane deklaracje do archiwum?";
		public const string MOVE_TO_ARCHIVE_CONFIRM_QUESTION_CAPITON = "Przenoszenie do archiwum";

		/// <summary>
		/// "roboczych" refers to the folder CurrentFolderName names "Robocze" (Folder.Temporary).
		/// </summary>
		public const string MOVE_TO_DRAFTS_CONFIRM_QUESTION = "Przenieść wybrane deklaracje do roboczych?";
		public const string MOVE_TO_DRAFTS_CONFIRM_QUESTION_CAPITON = "Przenoszenie do roboczych";

		/// <summary>
		/// "wprowadzonych" refers to the folder CurrentFolderName names "Wprowadzone"
		/// (Folder.Imported); the revoke, restore and copy questions below use the same folder.
		/// </summary>
		public const string MOVE_FROM_DRAFTS_CONFIRM_QUESTION = "Przenieść wybrane deklaracje do wprowadzonych?";
		public const string MOVE_FROM_DRAFTS_CONFIRM_QUESTION_CAPITON = "Przenoszenie do wprowadzonych";

		/// <summary>
		/// The question covers two effects at once: the signature is withdrawn and the declarations
		/// go to the imported folder.
		/// </summary>
		public const string REVOKE_SIGNATURE_CONFIRM_QUESTION = "Wycofać podpis wybranych deklaracji i przenieść je do wprowadzonych?";
		public const string REVOKE_SIGNATURE_CONFIRM_QUESTION_CAPITON = "Wycofanie podpisu deklaracji";

		public const string MOVE_TO_IMPORTED_CONFIRM_QUESTION = "Przywrócić wybrane deklaracje i przenieść je do wprowadzonych?";
		/// <summary>
		/// The caption calls the selection erroneous declarations, matching the "Błędne deklaracje"
		/// name of Folder.Error.
		/// </summary>
		public const string MOVE_TO_IMPORTED_CONFIRM_QUESTION_CAPITON = "Przywracanie błędnych deklaracji";

		public const string COPY_TO_IMPORTED_CONFIRM_QUESTION = "Utworzyć kopie wybranych deklaracji w folderze wprowadzone?";
		public const string COPY_TO_IMPORTED_CONFIRM_QUESTION_CAPITON = "Tworzenie kopii deklaracji";

		public const string RESTORE_FROM_BIN_CONFIRM_QUESTION = "Przywrócić wybrane deklaracje z kosza?";
		public const string RESTORE_FROM_BIN_CONFIRM_QUESTION_CAPITON = "Przywracanie z kosza";

		public const string DELETE_CONFIRM_QUESTION = "Usunąć wybrane deklaracje?";
		public const string DELETE_CONFIRM_QUESTION_CAPITON = "Usuwanie deklaracji";

		/// <summary>
		/// Ends with no punctuation or trailing space, so the caller supplies the separator before
		/// the licensee name.
		/// </summary>
		public const string LICENSE_REGISTERED_TO = "Program zarejestrowany dla";
		public const string LICENSE_UNREGISTERED = "PROGRAM NIEZAREJESTROWANY";

		public const string LICENSE_UPDATE_CAPTION = "Aktualizacja licencji";
		/// <summary>
		/// Used when the license check finds no newer license; LICENSE_UPDATE_UPDATED covers the
		/// case where one was applied.
		/// </summary>
		public const string LICENSE_UPDATE_NO_UPDATE = "Nie pobrano aktualizacji licencji gdyż Twoja licencja jest aktualna.";
		public const string LICENSE_UPDATE_UPDATED = "Licencja została zaktualizowana.";

		public const string BACKUP_CAPTION = "Kopia bazy danych";
		/// <summary>
		/// Shown instead of making a backup when the database is run by Microsoft SQL Server rather
		/// than the built-in one.
		/// </summary>
		public const string BACKUP_ONLY_FOR_BUILT_IN_DB =
			"Aktualnie używana baza danych jest zarządzana przez serwer Microsoft SQL Server. " +
			"Nie jest możliwe automatyczne wykonanie kopii z poziomu programu ePodatnik. Kopia danych powinna być wykonywana przez administratora baz danych w Twojej organizacji.";

		/// <summary>
		/// Uses explicit \r\n breaks rather than Environment.NewLine, so it can stay const.
		/// Answering Yes is described as downloading the UPL-1 form from the Ministry of Finance
		/// site.
		/// </summary>
		public const string HELP_AUTHORIZATION_FORM_QUESTION =
			"Aby składać deklaracje drogą elektroniczną konieczne jest wypełnienie formularza UPL-1 i zaniesienie go do urzędu skarbowego.\r\n" +
			"Nie jest możliwe złożenie tego formularza droga elektroniczną.\r\n" +
			"Czy chcesz wypełnić formularz UPL-1 (pobieranie może potrwać kilka minut w zależności od szybkości posiadanego łącza Internetowego)?\r\n\r\n" +
			"Kliknięcie Tak spowoduje pobranie formularza UPL-1 ze strony Ministerstwa Finansów.";
		public const string HELP_AUTHORIZATION_FORM_QUESTION_CAPTION = "Formularz o pełnomocnictwo UPL-1";

		public const string UPDATES_NOT_UPDATED = "Aktualizacja nie została zainstalowana";
		public const string UPDATES_NOT_UPDATED_CAPTION = "Aktualizacja programu";
		/// <summary>
		/// Covers a file-access failure during an update; UPDATES_ERROR_GENERIC covers any other
		/// download error.
		/// </summary>
		public const string UPDATES_ERROR_IO = "Aktualizacja nie została pobrana, ponieważ program nie otrzymał dostępu do pliku. Skontaktuj się z pomocą.";
		public const string UPDATES_ERROR_GENERIC = "Wystąpił błąd w trakcie pobierania aktualizacji. Spróbuj ponownie za jakiś czas. Jeżeli problem będzie się powtarzał skontaktuj się z pomocą.";
		/// <summary>
		/// Label placed ahead of extra error details appended to an update error message.
		/// </summary>
		public const string UPDATES_ERROR_MORE_INFO = "Informacje dodatkowe:";

		/// <summary>
		/// Tells the user that sending is possible only for a registered copy and where
		/// registration details can be found.
		/// </summary>
		public const string ERROR_LICENSE_INVALID = "Wysyłanie deklaracji jest możliwe tylko dla zarejestrowanej wersji programu. " +
			"Informacje o rejestracji programu dostępne są w oknie Pomoc->O programie.";
		public const string ERROR_CONFIGURATION = "Wystąpił błąd w funkcji zmiany konfiguracji programu.";
		public const string ERROR_INSTALL_CERTIFICATE = "Wystąpił błąd w funkcji instalacji certyfikatu.";
		public const string ERROR_TAXPAYER = "Wystąpił błąd w funkcji wyboru podmiotów.";
		public const string ERROR_VIEW_DECLARATION = "Wystąpił błąd w funkcji podglądu deklaracji.";
		/// <summary>
		/// Used for a COM-related failure of the preview, which is hosted through Adobe Reader; it
		/// lists the reader version and browser-display setting the preview needs.
		/// </summary>
		public const string ERROR_VIEW_DECLARATION_COMERROR = "Wystąpił błąd w funkcji podglądu deklaracji związany ze współpracą z programem Adobe Reader. " +
			"Upewnij się, że program Adobe Reader jest zainstalowany w wersji 8.0 lub nowszej, oraz że w ustawieniach programu Adobe Reader jest włączone " +
			"przeglądanie dokumentów z przeglądarki (Adobe Reader -> Menu Edycja -> Preferencje -> Internet-> zaznaczyć wyświetl PDF w przeglądarce). " +
			"Program Adobe Reader można pobrać ze strony: get.adobe.com/reader";
		public const string ERROR_VIEW_DECLARATION_FORM_MISSING = "Nie można wyświetlić formularza, gdyż dany typ formularza nie został zainstalowany na tym komputerze.";
		public const string ERROR_VIEW_TAX_FORM_MANAGER = "Wystąpił błąd w funkcji edycji formularzy deklaracji podatkowych.";
		public const string ERROR_PRINT_DECLARATION_OR_UPO = "Wystąpił błąd w funkcji wydruku deklaracji podatkowych lub UPO.";
		public const string ERROR_DELETE = "Wystąpił błąd w trakcie usuwania deklaracji.";
		public const string ERROR_MOVE_TO_BIN = "Wystąpił błąd w trakcie przenoszenia deklaracji do kosza.";
		public const string ERROR_RESTORE_FROM_BIN = "Wystąpił błąd w trakcie przywracania deklaracji z kosza.";
		public const string ERROR_MOVE_TO_ARCHIVE = "Wystąpił błąd w trakcie przenoszenia deklaracji do archiwum.";
		public const string ERROR_MOVE_TO_DRAFTS = "Wystąpił błąd w trakcie przenoszenia deklaracji do roboczych.";
		public const string ERROR_MOVE_FROM_DRAFTS = "Wystąpił błąd w trakcie przenoszenia deklaracji do wprowadzonych.";
		public const string ERROR_REVOKE_SIGNATURE = "Wystąpił błąd w trakcie cofania podpisu deklaracji.";
		public const string ERROR_MOVE_TO_IMPORTED = "Wystąpił błąd w trakcie przywracania błędnych deklaracji.";
		public const string ERROR_COPY_TO_IMPORTED = "Wystąpił błąd w trakcie tworzenia kopii deklaracji.";
		public const string ERROR_GET_DELIVERY_NOTE = "Wystąpił błąd w trakcie pobierania urzędowego poświadczenia odbioru.";
		public const string ERROR_SEND = "Wystąpił błąd w trakcie wysyłania deklaracji.";
		/// <summary>
		/// Points the user at the card reader and the selected certificate, which signing depends
		/// on.
		/// </summary>
		public const string ERROR_SIGN = "Wystąpił błąd w trakcie podpisywania deklaracji. Upewnij się czy do czytnika kart włożona jest karta z aktualnym podpisem oraz czy wybrano aktualny certyfikat.";
		public const string ERROR_IMPORT = "Wystąpił błąd w trakcie importowania deklaracji.";
		public const string ERROR_HELP = "Nie można otworzyć pomocy do programu.";
		public const string ERROR_VALIDATE_DECLARATION = "Wystąpił błąd w trakcie pobierania błędów deklaracji.";
		public const string ERROR_UNSUPPORTED_DECLARATION_TYPE = "Typ wybranej deklaracji nie jest obsługiwany.";
		public const string ERROR_UPDATE_LICENSE = "Wystąpił błąd w trakcie aktualizowania licencji. Upewnij się że masz połącznie z Internetem i spróbuj ponownie.";
		public const string ERROR_BACKUP = "Wystąpił błąd w trakcie tworzenia kopii bazy danych.";
		public const string ERROR_RENAME = "Wystąpił błąd w funkcji zmiany nazwy deklaracji.";
		public const string ERROR_VIEW_AUTHORIZATION_FORM = "Wystąpił błąd w trakcie otwierania strony Ministrerstwa Finansów z formularzem UPL-1. Być może formularza został przeniesiony na serwerze Ministerstwa Finansów.";
		public const string ERROR_VIEW_WHATS_NEW = "Wystąpił błąd w trakcie otwierania dokumentu z listą zmian w programie.";
	}

	/// <summary>
	/// Nazwy folderów do wyświetlania na interfejsie użytkownika.
	/// </summary>
	public static class CurrentFolderName
	{
		/// <summary>
		/// Maps Folder values to display names and is filled with eleven entries. Reading a Folder
		/// that was never added through the indexer throws KeyNotFoundException. The field is
		/// public and writable, so it can be replaced or changed at run time.
		/// </summary>
		public static Dictionary<Folder, string> dictionary;

		/// <summary>
		/// Dictionary.Add throws ArgumentException on a duplicate key. Adding the same Folder twice
		/// here would make the type initializer fail, and every later access to the class would
		/// throw TypeInitializationException.
		/// </summary>
		static CurrentFolderName()
		{
			dictionary = new Dictionary<Folder, string>();
			dictionary.Add(Folder.Archive,			"Archiwum");
			dictionary.Add(Folder.Bin,				"Kosz");
			dictionary.Add(Folder.Confirmed,		"Potwierdzone deklaracje");
			dictionary.Add(Folder.Current, "Bieżące deklaracje");
			dictionary.Add(Folder.Error,			"Błędne deklaracje");
			dictionary.Add(Folder.Imported,			"Wprowadzone");
			dictionary.Add(Folder.Sent,				"Wysłane deklaracje");
			dictionary.Add(Folder.Signed,			"Podpisane deklaracje");
			dictionary.Add(Folder.TaxDocuments,		"Deklaracje");
			dictionary.Add(Folder.Temporary,			"Robocze");
			dictionary.Add(Folder.CompletePackages, "Cząstkowe");
		}
	}

	/// <summary>
	/// Display names for form field types, built the same way as CurrentFolderName.
	/// </summary>
	public static class TaxDeclarationFormFieldTypeName
	{
		/// <summary>
		/// Holds four entries; any other TaxDeclarationFormFieldType read through the indexer
		/// throws KeyNotFoundException.
		/// </summary>
		public static Dictionary<TaxDeclarationFormFieldType, string> dictionary;

		static TaxDeclarationFormFieldTypeName()
		{
			dictionary = new Dictionary<TaxDeclarationFormFieldType, string>();
			dictionary.Add(TaxDeclarationFormFieldType.ConstValue,	"Stałe");
			dictionary.Add(TaxDeclarationFormFieldType.Country,		"Kraj");
			dictionary.Add(TaxDeclarationFormFieldType.TaxOffice,	"Urząd skarbowy");
			dictionary.Add(TaxDeclarationFormFieldType.UserValue,	"Edytowalne");
		}
	}
}
