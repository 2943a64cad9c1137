/*
 * Product registration texts: caption, incomplete key, invalid key, failure during online
 * registration, and success.
 */
namespace eDeklaracje.Presentation
{
    public static class RegisterViewMessages
    {
        public const string ENTER_KEY_CAPTION = "Rejestracja produktu";
        public const string ERROR_KEY_NOT_ENTERED = "Nie podano pełnego klucza produktu. Proszę wprowadzić kompletny klucz produktu i spróbować ponownie.";
        public const string ERROR_INVALID_KEY = "Podany klucz produktu jest nieprawidłowy.";
        public const string ERROR_DURING_REGISTRATION = "Wystąpił błąd w trakcje rejestrowania produktu. Upewnij się że masz połączenie z Interneterm oraz że wprowadzono właściwy klucz produktu.";
        /// <summary>
        /// \n breaks the line, and {0} receives the name the product is registered to.
        /// </summary>
        public const string REGISTRATION_SUCCESSFULL = "Rejestracja produktu pomyślna.\nProdukt zarejestrowany na: {0}";
    }
}
