namespace eDeklaracje.Common
{
    /// <summary>
    /// Typy wyliczeniowe definiujące domyślne akcje, które można obsłużyć
    /// wewnątrz głównego okna aplikacji
    /// </summary>
    public enum MainViewActionsEnum
    {

        /// <summary>
        /// Menu for managing tax payers.
        /// </summary>
        ManageTaxPayersMenu,

        /// <summary>
        /// Kliknięte menu Obsługa
        /// </summary>
        ToolsMenu,

        /// <summary>
        /// Toolbar buttons start at 100, which keeps them apart from the menu actions above.
        /// </summary>
        NewDeclarationButton = 100,
        ImportDeclarationButton = 101,

    }
}
