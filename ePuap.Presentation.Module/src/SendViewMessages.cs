/*
 * Polish message texts and captions for sending a document through ePUAP. They cover certificate
 * choice, address book errors and checks on the sender, recipient and response addresses.
 */
using System;

namespace ePuap.Presentation.Module
{
    public static class SendViewMessages
    {
        /// <summary>
        /// Caption and prompt used when the user picks the certificate that identifies the sending
        /// entity in ePUAP.
        /// </summary>
        public const String TITLE = "Certyfikaty";
        public const String MESSAGE_CERTIFICATE = "Wybierz certyfikat, identyfikujący podmiot w systemie ePUAP.";
        public const String EXPIRED_CERT_QUESTION_CAPTION = "Wybór certyfikatu";
        /// <summary>
        /// Yes/no question asked when the chosen certificate's validity period does not cover the
        /// current date.
        /// </summary>
        public const String EXPIRED_CERT_QUESTION = "Okres ważności wybranego certyfikatu nie obejmuje daty bieżącej. Czy chcesz go użyć mimo to?";
        public const String MISSING_CERTIFICATE_CAPTION = "Brak certyfikatu";
        /// <summary>
        /// Shown when no certificate was picked; the text says the document cannot be sent.
        /// </summary>
        public const String MISSING_CERTIFICATE = "Nie wybrano certyfikatu. Wysyłka dokumentu nie jest możliwa.";

        public const String ERROR_EPUAP_MAILBOX = "Wystąpił błąd w książce adresowej ePUAP";
        /// <summary>
        /// Yes/no question offering to add an address to the ePUAP address book, with its own
        /// caption below.
        /// </summary>
        public const String ADD_NEW_EPUAP_MAILBOX_QUESTION = "Czy chcesz dodać adres do książki adresowej ePUAP?";
        public const String ADD_NEW_EPUAP_MAILBOX_QUESTION_TITLE = "Nowy adres ePUAP";

        /// <summary>
        /// Shared caption for the missing-data messages that follow.
        /// </summary>
        public const String MISSING_DATA_CATPION = "Brak wymaganych danych";
        public const String MISSING_SENDER_ID = "Nie podano identyfikatora podmiotu, w kontekście którego nadawany jest dokument";
        public const String MISSING_DESTINATION_ADDRESS = "Nie podano adresu skrytki odbiorcy";
        /// <summary>
        /// Yes/no question asked when the response address belongs to a different entity than the
        /// sender.
        /// </summary>
        public const String DIFFERENT_SENDER_RESPONSE_ADDRESS_QUESTION = "Adres odpowiedzi jest z innego podmiotu niż nadawca. Czy wysłać mimo to?";
        public const String DIFFERENT_SENDER_RESPONSE_ADDRESS_QUESTION_CAPTION = "Adres odpowiedzi";
        public const String MISSING_RESPONSE_ADDRESS = "Nie podano adresu, na który mają być przesyłane odpowiedzi w sprawie";
    }
}
