/*
 * Rename dialog title and the prompt shown when no declaration name was given.
 */
namespace eDeklaracje.Presentation
{
    public static class TaxDeclarationRenameViewMessages
    {
        public const string SAVE_MISSING_DECLARATION_NAME = "Proszę podać nazwę deklaracji.";
        public const string SAVE_TITLE = "Zmiana nazwy deklaracji";
    }
}
