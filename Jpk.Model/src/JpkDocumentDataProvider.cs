using System;
using System.IO;
using System.Xml;
using Jpk.Forms;

namespace Jpk.Model
{
    /// <summary>
    /// Reads JPK files into form objects. A file that is not XML or not a JPK file gives an
    /// exception whose message says why (the import lists it beside the file name).
    /// </summary>
    public class JpkDocumentDataProvider : IJpkDocumentDataProvider
    {
        public IJpkForm GetJpkDocumentData(string filePath)
        {
            var document = new XmlDocument();
            try
            {
                document.Load(filePath);
            }
            catch (XmlException ex)
            {
                throw new ApplicationException("Plik nie jest poprawnym plikiem XML: " + ex.Message, ex);
            }
            return GetJpkDocumentData(Path.GetFileNameWithoutExtension(filePath), document);
        }

        public IJpkForm GetJpkDocumentData(string name, XmlDocument document)
        {
            return JpkFormCreator.CreateJpkForm(document, name);
        }
    }
}
