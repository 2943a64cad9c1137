using System;
using System.Xml;

namespace Jpk.Forms
{
    /// <summary>
    /// Makes the form object for a JPK file by its system code; forms without serialisation
    /// classes are read from the XML alone.
    /// </summary>
    public static class JpkFormCreator
    {
        /// <summary>
        /// Throws ArgumentException (its message is shown to the user) when the XML is not a JPK file.
        /// </summary>
        public static IJpkForm CreateJpkForm(XmlDocument xml, string name)
        {
            if (xml == null || xml.DocumentElement == null)
                throw new ArgumentException("Plik nie zawiera danych XML.");
            if (xml.DocumentElement.LocalName != "JPK")
                throw new ArgumentException("Plik nie jest jednolitym plikiem kontrolnym (element główny: " + xml.DocumentElement.LocalName + ").");
            string code = JpkForm.HeaderText(xml, "KodFormularza/@kodSystemowy");
            if (string.IsNullOrEmpty(code))
                throw new ArgumentException("Plik nie jest jednolitym plikiem kontrolnym (brak kodu formularza w nagłówku).");

            switch (code)
            {
                case "JPK_MAG (1)": return new JpkForm<JPK_MAG_1.JPK>(xml, name, code);
                case "JPK_FA (2)": return new JpkForm<JPK_FA_2.JPK>(xml, name, code);
                case "JPK_VAT (2)": return new JpkForm<JPK_VAT_2.JPK>(xml, name, code);
                case "JPK_VAT (3)": return new JpkForm<JPK_VAT_3.JPK>(xml, name, code);
                default: return new JpkForm(xml, name, code);
            }
        }
    }
}
