/*
 * Declares two ways to obtain JPK form data: from a file path, or from a named XmlDocument.
 */
using System;
using System.Xml;
using Jpk.Forms;

namespace Jpk.Model
{
    public interface IJpkDocumentDataProvider
    {
        IJpkForm GetJpkDocumentData(String filePath);
        IJpkForm GetJpkDocumentData(string name, XmlDocument document);

    }
}
