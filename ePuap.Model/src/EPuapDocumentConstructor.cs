/*
 * Turns a tax declaration form into a new ePUAP document record holding the form's XML as bytes,
 * not yet saved anywhere. The record's starting folder depends on whether the form type supports
 * online processing.
 */
using System;
using System.Linq;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;
using System.Xml;
using System.IO;

namespace ePuap.Model
{    
    public class EPuapDocumentConstructor : IEPuapDocumentConstructor
    {        
        public EPuapDocument ConstructEPuapDocument(ITaxDeclarationForm document, string customName)
        {
            EPuapDocument ePuapDocument = new EPuapDocument();
            
            ePuapDocument.DocumentType = document.Type.Type;
            ePuapDocument.DocumentFileContentType = "text/xml";
            ePuapDocument.CustomName = customName;
            if (document.Type.SupportedForOnlineProcessing)
                ePuapDocument.Folder = Folder.Imported;
            else
                ePuapDocument.Folder = Folder.OfflineImport;
            // The import time is local time, not UTC.
            ePuapDocument.ImportDate = DateTime.Now;
            
            ePuapDocument.DocumentFile = XMLtoByteArray(document.XML);

            return ePuapDocument;
        }

        private byte[] XMLtoByteArray(XmlDocument xmlDoc)
        {
            byte[] fileContent;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                xmlDoc.Save(memoryStream);
                memoryStream.Close();
                // MemoryStream.ToArray still works after Close, so the bytes are copied out after
                // the stream is closed.
                fileContent = memoryStream.ToArray();
            }
            return fileContent;
        }
    }
}
