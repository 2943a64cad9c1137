/*
 * Taxpayer management texts: no taxpayer selected, delete confirmation and title, a refusal while
 * declarations exist for the taxpayer, and errors for adding, editing and deleting.
 */
namespace eDeklaracje.Presentation
{
    public static class TaxPayerManagementViewMessages
    {
        public const string TAX_PAYER_NOT_SER = "Nie wybrano podmiotu";
        public const string TAX_PAYER_DELETE_TITLE = "Usuwanie podmiotu";
        public const string TAX_PAYER_DELETE_QUESTION = "Czy usunąć wybrany podmiot?";
        public const string TAX_PAYER_DELETE_NOT_POSSIBLE = "Nie można usunąć gdyż istnieją deklaracje dla tego podmiotu.";
        public const string ERROR_ADD = "Nie można dodać podmiotu.";
        public const string ERROR_EDIT = "Nie można zmienić danych podmiotu.";
        public const string ERROR_DELETE = "Nie można usunąć podmiotu.";
    }
}
