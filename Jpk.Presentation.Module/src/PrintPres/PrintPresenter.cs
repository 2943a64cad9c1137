/*
 * Drives a print dialog for the JPK documents that must be assigned to JpkDocuments before
 * ShowView is called. ShowView enables the delivery-note option when at least one document has
 * both a confirm date and a delivery note, then shows the view modally. PrintJpkDocument estimates
 * pages for the longest XML, asks the user to confirm, and then prints each document through the
 * same view. PrintDeliveryNote prints the PDF note of each confirmed document through an external
 * reader whose path comes from configuration, and reports any failure in a message.
 */
using System;
using System.Linq;
using System.Text;
using eDeklaracje.Common;
using eDeklaracje.Entities;
using Jpk.Forms;
using eDeklaracje.Configurator;
using eDeklaracje.Model;
using System.IO;
using System.Xml;

namespace Jpk.Presentation.Module.PrintPres
{
    /// <summary>
    /// Prezenter widoku do wydruku dokumentu JPK.
    /// </summary>
    public class PrintPresenter : IPrintPresenter
    {
        /// <summary>
        /// Set once in the constructor; every piece of dialog state and output passes through this
        /// view.
        /// </summary>
        private IPrintView view;

        /// <summary>
        /// Inicjalizuje nową instancję klasy <see cref="PrintPresenter"/> z podanym widokiem.
        /// </summary>
        /// <param name="view">Obiekt widoku dla prezentera.</param>
        public PrintPresenter(IPrintView view)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            this.view = view;
            // Registers this presenter with the view, so the view holds a reference back to it.
            this.view.AttachPresenter(this);
        }

        /// <summary>
        /// Dokumenty do wydruku
        /// </summary>
        public JpkDocument[] JpkDocuments{get;set;}

        #region IPrintPresenter Members

        /// <summary>
        /// Pokazuje okno dialogowe do wydruku dokumentu JPK.
        /// </summary>
        public void ShowView()
        {
            // JpkDocuments must not be null here; an empty array gives false and disables the
            // option.
            bool isPrintDeliveryNoteEnabled = JpkDocuments.Any(doc => doc.ConfirmDate.HasValue && doc.DeliveryNote != null);
            view.PrintDeliveryNoteEnabled = isPrintDeliveryNoteEnabled;
            view.ShowDialog();
        }

        /// <summary>
        /// Obsluguje akcje drukowania dokumentu JPK.
        /// </summary>
        public void PrintJpkDocument()
        {
            // Picks the document whose XML text is longest, for example lengths 1200 and 5000 pick
            // the second, and ties keep the earlier one; starting at 0 means an empty array leaves
            // maxDoc null when it is passed to the view.
            int max = 0;
            XmlDocument maxDoc=null;
            foreach (JpkDocument doc in JpkDocuments)
            {
                int count=doc.JpkFile.OuterXml.Length;
                if(count>max)
                {
                    max = count;
                    maxDoc = doc.JpkFile;
                }
            }
            int estimatePages = view.EstimatePageCount(maxDoc);

            var result = view.ShowMessage("Najdłuższy dokument do wydruku zmieści się na około: " + estimatePages + " stronach A4. Czy kontynuować wydruk?", "Wydruk pliku kontrolnego", MessageType.Question);

            // Only OK or Yes continue; any other answer returns without printing anything.
            if (result != System.Windows.Forms.DialogResult.OK && result != System.Windows.Forms.DialogResult.Yes)
                return;

            // The view is shared, so header, details and XML are set again before each
            // PrintDocument call.
            foreach(var doc in JpkDocuments)
            {
                view.DocumentHeader = "Jednolity plik kontrolny";
                FillDocumentDetails(doc);
                view.XmlDocument = doc.JpkFile;
                view.PrintDocument();
            }
        }

        /// <summary>
        /// Obsluguje akcje drukowania pisemka JPK.
        /// </summary>
        public void PrintDeliveryNote()
        {
            try
            {
                foreach(var doc in JpkDocuments)
                {
                    // The same test that decides in ShowView whether this action is enabled; other
                    // documents are skipped.
                    if (doc.ConfirmDate.HasValue && doc.DeliveryNote != null)
                    {
                        JpkDeliveryNoteCreator creator = new JpkDeliveryNoteCreator();
                        FileInfo file = creator.GetDelivaryNoteFilePath(doc.DeliveryNote);
                        // The static reader path is set before each printer is created, so it
                        // follows the current configuration.
                        PdfFilePrinter.AdobeReaderPath = Configurator.GetCurrentConfiguration().AcrobatPath;
                        PdfFilePrinter printer = new PdfFilePrinter(file.FullName, view.PrinterName);
                        try
                        {
                            printer.Print();
                        }
                        catch when (!String.IsNullOrEmpty(PdfFilePrinter.AdobeReaderPath))
                        {
                            throw new ArgumentException("Niepoprawnie zdefiniowana ścieżka do programu Acrobat");
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception ends the loop, so documents after the failing one are not printed.
                view.ShowMessage("Wystąpił błąd przy wydruku dokumentu UPO: " + ex.Message, "Błąd wydruku", MessageType.Error);
            }
        }

        #endregion

        /// <summary>
        /// Writes one line per known field into the view's details text, leaving out lines whose
        /// optional value is missing.
        /// </summary>
        private void FillDocumentDetails(JpkDocument document)
        {
            var sb = new StringBuilder();
            sb.AppendLine("Nazwa pliku: " + document.CustomName);
            sb.AppendLine("Typ pliku: " + document.JpkFormCode);
            if (document.JpkDocumentType.HasValue)
            {
                switch (document.JpkDocumentType.Value)
                {
                    case JpkDocumentType.Normal:
                        {
                            sb.AppendLine("Rodzaj pliku: Normalny / cykliczny");
                            break;
                        }
                    case JpkDocumentType.InResponse:
                        {
                            sb.AppendLine("Rodzaj pliku: Wysłany w ramach kontroli");
                            break;
                        }
                    // Other enum values are shown by their name.
                    default:
                        {
                            sb.AppendLine("Rodzaj pliku: " + document.JpkDocumentType.Value);
                            break;
                        }
                }
            }
            sb.AppendLine("Zaimportowany w dniu: " + document.ImportDate);
            if (document.SendDate.HasValue)
            {
                sb.AppendLine("Wysłany i podpisany w dniu: " + document.SendDate.Value);
            }
            if (document.ConfirmDate.HasValue)
            {
                sb.AppendLine("Potwierdzony w dniu: " + document.ConfirmDate.Value);
            }
            if (!String.IsNullOrEmpty(document.ReferenceNumber))
            {
                sb.AppendLine("Numer referenycjny: " + document.ReferenceNumber);
            }

            // TrimEnd drops the newline left by the last AppendLine.
            this.view.DocumentDetails = sb.ToString().TrimEnd();
        }
    }
}
