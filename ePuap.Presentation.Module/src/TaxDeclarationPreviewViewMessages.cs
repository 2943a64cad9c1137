/*
 * Polish texts for the declaration preview: editing guidance, loading progress, and save results
 * and failures.
 */
using System;

namespace ePuap.Presentation.Module
{
    public static class TaxDeclarationPreviewViewMessages
    {
        /// <summary>
        /// Editing guidance asking the user to fill in the document and choose Save. The next text
        /// says changes cannot be saved because the document is already signed.
        /// </summary>
        public const String COMMENT_EDIT_TAX_DECLARATION = "Proszę wypełnić dokument a następnie wybrać opcje \"Zapisz\".";
        public const String COMMENT_CANNOT_EDIT_TAX_DECLARATION = "Nie można zapisać wprowadzonych zmian, gdyż dokument został już podpisany.";

        public const String LOADING_DECLARATION_TITLE = "Otwieranie dokumentu";
        public const String LOADING_DECLARATION_MESSAGE = "Otwieranie dokumentu, proszę czekać...";

        public const String SAVE_MISSING_DECLARATION_NAME = "Przed zapisem proszę wypełnić nazwę dokumentu.";
        public const String SAVE_TITLE = "Zapis dokumentu";
        public const String SAVE_SUCCESSFULL = "Zmiany zostały zapisane.";

        /// <summary>
        /// Save failure shown when the document data cannot be found; the text asks the user to
        /// check the installed Adobe Reader version.
        /// </summary>
        public const String SAVE_CANNOT_SAVE_NO_XML = "Nie można zapisać zmian. Nie można odszukać danych o dokumencie. Upewnij się że zainstalowana wersja programu Adobe Reader to 8.0 lub nowsza.";
        public const String SAVE_CANNOT_SAVE_DATA = "Nie można zapisać zmian. Wystąpił problem przy zapisie zmian do bazy danych.";

        /// <summary>
        /// Format string whose {0} receives the validation errors, set on its own line by the
        /// surrounding line breaks, before asking whether to save anyway.
        /// </summary>
        public const String SAVE_QUESTION_VALIDATION_FAILURE = "Wypełniona dokumentu zawiera następujące błędy: \n{0}\nCzy chesz zapisać zmiany mimo to?";
    }
}
