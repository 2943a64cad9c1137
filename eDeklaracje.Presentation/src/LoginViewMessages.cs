/*
 * Login texts: the empty-login error, the wrong-credentials error, an error caption, a success
 * notice and the dialog title.
 */
namespace eDeklaracje.Presentation
{
    public static class LoginViewMessages
    {
        public const string LOGIN_CAN_NOT_BE_EMPTY = "Login nie może być pusty";
        public const string INCORECT_LOGGIN_OR_PASSWORD = "Błąd logowania, błędny login lub hasło, spróbuj jeszcze raz";
        public const string LOGIN_ERROR = "Błąd logowania";
        public const string LOGIN_SUCSESFULL = "Zalogowano!";
        public const string LOGIN = "Logowanie";
    }

}
