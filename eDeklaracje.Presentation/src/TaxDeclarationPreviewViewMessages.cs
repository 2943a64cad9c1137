/*
 * Texts for the declaration preview: comment lines for editable and already-signed declarations,
 * the title and message shown while loading, and save outcomes.
 */
namespace eDeklaracje.Presentation
{
    public static class TaxDeclarationPreviewViewMessages
    {
        public const string COMMENT_EDIT_TAX_DECLARATION = "Proszę wypełnić deklarację a następnie wybrać opcje \"Zapisz\".";
        public const string COMMENT_CANNOT_EDIT_TAX_DECLARATION = "Nie można zapisać wprowadzonych zmian, gdyż deklaracja została już podpisana.";

        public const string LOADING_DECLARATION_TITLE = "Otwieranie deklaracji";
        public const string LOADING_DECLARATION_MESSAGE = "Otwieranie deklaracji, proszę czekać...";

        /// <summary>
        /// Save texts, all shown under the shared SAVE_TITLE: missing name, success, declaration
        /// data not found, and a database write failure.
        /// </summary>
        public const string SAVE_MISSING_DECLARATION_NAME = "Przed zapisem proszę wypełnić nazwę deklaracji.";
        public const string SAVE_TITLE = "Zapis deklaracji";
        public const string SAVE_SUCCESSFULL = "Zmiany zostały zapisane.";
        public const string SAVE_CANNOT_SAVE_NO_XML = "Nie można zapisać zmian. Nie można odszukać danych o deklaracji. Upewnij się że zainstalowana wersja programu Adobe Reader to 8.0 lub nowsza.";
        public const string SAVE_CANNOT_SAVE_DATA = "Nie można zapisać zmian. Wystąpił problem przy zapisie zmian do bazy danych.";
        /// <summary>
        /// {0} receives the validation errors, placed between line breaks, before the user is asked
        /// whether to save anyway.
        /// </summary>
        public const string SAVE_QUESTION_VALIDATION_FAILURE = "Wypełniona deklaracja zawiera następujące błędy: \n{0}\nCzy chesz zapisać zmiany mimo to?";
    }
}
