/*
 * Loads one XML file from the view's path into a one-item document list for the import.
 * ImportTaxDeclarationData reports load failures through the view and returns early, then tries
 * the catalog's form types in turn to find one that parses the XML. DocumentDatas is replaced only
 * after a successful load, so a failed attempt leaves the earlier list as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using eDeklaracje.Entities;
using eDeklaracje.Model;

namespace ePuap.Presentation.Module.ImportPres
{
    /// <summary>
    /// Reads a document's XML file chosen in the view. The form type is the installed one whose
    /// plug-in reads the XML; an XML no plug-in reads keeps its root element's name as the type
    /// (the import counts it as an unknown type). No default values are applied to XML.
    /// </summary>
    public class OpenFilePresenter : IOpenFilePresenter
    {
        private readonly IOpenFileView view;
        private readonly ITaxDeclarationFormTypeCatalog formCatalog;

        public OpenFilePresenter(IOpenFileView view, ITaxDeclarationFormTypeCatalog formCatalog)
        {
            if (view == null) throw new ArgumentNullException("view");
            if (formCatalog == null) throw new ArgumentNullException("formCatalog");

            this.view = view;
            this.formCatalog = formCatalog;
            DocumentDatas = new List<TaxDeclarationData>();
            view.AttachPresenter(this);
        }

        public List<TaxDeclarationData> DocumentDatas { get; private set; }
        public int DefaultValuesUsedCount { get; private set; }

        public void ImportTaxDeclarationData()
        {
            // Reset first so that even an early return reports zero for this attempt.
            DefaultValuesUsedCount = 0;
            var xml = new XmlDocument();
            // The missing-file and SecurityException clauses are matched before the general one,
            // which takes every other failure, such as malformed XML.
            try
            {
                xml.Load(view.Path);
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
            {
                view.ShowMessage(OpenFileViewMessages.FILE_NOT_FOUND, ViewMessages.ERROR);
                return;
            }
            catch (SecurityException)
            {
                view.ShowMessage(OpenFileViewMessages.SECURITY_ERROR, ViewMessages.ERROR);
                return;
            }
            catch (Exception)
            {
                view.ShowMessage(OpenFileViewMessages.ERROR_DURING_READ, ViewMessages.ERROR);
                return;
            }
            // The root-name fallback below needs a root element.
            if (xml.DocumentElement == null)
            {
                view.ShowMessage(OpenFileViewMessages.FILE_DOES_NOT_CONTAIN_DOCUMENT_DATA, ViewMessages.ERROR);
                return;
            }

            // FirstOrDefault stops at the first type that parses, so catalog order decides between
            // two types that read the same XML; null when none do.
            string type = formCatalog.GetAllFormTypes().Where(t => Reads(t, xml)).Select(t => t.Type).FirstOrDefault();
            DocumentDatas.Clear();
            // A path ending in \pit.xml gives the CustomName "pit".
            DocumentDatas.Add(new TaxDeclarationData
            {
                TaxDeclarationType = type ?? xml.DocumentElement.LocalName,
                IsXml = true,
                XmlDocument = xml,
                CustomName = Path.GetFileNameWithoutExtension(view.Path)
            });
        }

        private static bool Reads(eDeklaracje.TaxDeclarationFormContracts.ITaxDeclarationFormType formType, XmlDocument xml)
        {
            try
            {
                // Only success matters; the parsed object is discarded, and any exception counts
                // as not reading.
                formType.CreateFromXML(xml);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void ShowView()
        {
            view.ShowDialog();
        }
    }
}
