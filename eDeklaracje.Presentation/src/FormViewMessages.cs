/*
 * Window titles for the form dialog, one for add mode and one for edit mode.
 */
namespace eDeklaracje.Presentation
{
    public static class FormViewMessages
    {
        public const string VIEW_TITLE_ADD = "Formularz - dodawanie";
        public const string VIEW_TITLE_EDIT = "Formularz - edycja";
    }
}
