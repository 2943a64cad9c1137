/*
 * Texts for two dismissible messages. One says an authorized signing person can be added in the
 * entity menu; the other says that save warnings from the PDF reader can be ignored because the
 * application saves declaration data its own way. Each message has a matching _CAPTION constant.
 */
namespace eDeklaracje.Presentation
{
    public static class NotShowAgainMessages
    {
        public const string SIGNING_AUTHORIZED_PERSON_MESSAGE = "Możesz dodać osobę upoważnioną do podpisu deklaracji w menu Podmiot. Ta osoba będzie widoczna na deklaracji przed podpisem cyfrowym.";
        public const string SIGNING_AUTHORIZED_PERSON_MESSAGE_CAPTION = "Osoba upoważniona do podpisu";
        public const string ADOBE_READER_CANNOT_SAVE_IGNORE_MESSAGE = "Do otwarcia deklaracji używany jest program Adobe Reader. Adobe Reader może prezentować informacje o braku możliwości zapisania dokumentu. Można te informacje zignorować, ponieważ ePodatnik korzysta z własnych mechanizmów do zapisu danych deklaracji.";
        public const string ADOBE_READER_CANNOT_SAVE_IGNORE_MESSAGE_CAPTION = "Informacja o programie Adobe Reader";

    }
}
