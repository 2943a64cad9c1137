/*
 * Fills and shows a preview window for one JpkDocument. The window holds a graphical form control
 * picked by form code, indented XML of the document, its signed upload file and its delivery note,
 * and a license warning worked out from the licensee's periods. The JpkDocument property must be
 * set before ShowView, which reads it throughout. The presenter attaches itself to the view in the
 * constructor and handles the view's help, clipboard, save and external-viewer actions. The
 * external viewer gets a temporary copy of the XML, which is deleted when that process exits.
 */
using System;
using System.Linq;
using System.Text;
using eDeklaracje.Entities;
using System.Xml;
using eDeklaracje.Common;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using Jpk.Presentation.Module.HelpPres;
using Jpk.Forms;

namespace Jpk.Presentation.Module.XmlPreviewPres
{
    public class XmlPreviewPresenter : IXmlPreviewPresenter
    {
        #region Fields

        private readonly IXmlPreviewView view;
        private readonly ILicenseManager licenseManager;
        /// <summary>
        /// Compared with JpkFileCharCount, so the limit is 10,485,760 characters.
        /// </summary>
        private const int MAX_XML_CHARS_FOR_PREVIEW = 10 * 1024 * 1024; //Wyswietlamy podglad dla maksymalnie 10 Mb
        private IHelpPresenter helpPres;

        #endregion

        #region Constructors

        /// <summary>
        /// All three dependencies are required; a null one throws ArgumentNullException before any
        /// field is set.
        /// </summary>
        public XmlPreviewPresenter(IXmlPreviewView view, ILicenseManager licenseManager, IHelpPresenter helpPres)
        {
            if (view == null) { throw new ArgumentNullException("view"); }
            if (licenseManager == null) { throw new ArgumentNullException("licenseManager"); }
            if (helpPres == null) { throw new ArgumentNullException("helpPres"); }

            this.view = view;
            this.licenseManager = licenseManager;
            this.helpPres = helpPres;

            // Done last, after the fields are assigned, so the view is handed a fully built
            // presenter.
            view.AttachPresenter(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be set before ShowView; if it is null, GetJpkPreviewControl throws
        /// NullReferenceException on its first read.
        /// </summary>
        public JpkDocument JpkDocument { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the graphical preview and has it render the document. A document with invalid XML
        /// always gets the error preview, whatever its form code. Otherwise the exact JpkFormCode
        /// picks one of seven form-and-version previews, and any other code, for example "JPK_VAT
        /// (4)", yields null.
        /// </summary>
        private Control GetJpkPreviewControl()
        {
            Control control;

            if (!JpkDocument.IsXmlValid)
            {
                var jpkHasErrors = new JpkDocumentPreview.JpkHasErrorsPreview();
                jpkHasErrors.ViewDocument(JpkDocument);

                control = jpkHasErrors;
            }
            else
            {
                // Matching is exact, including the space and parentheses, so "JPK_VAT(3)" falls to
                // the default case.
                switch (JpkDocument.JpkFormCode)
                {
                    case "JPK_KR (1)":
                        {
                            var view = new JpkDocumentPreview.JPK_KR_1.JpkKrPreview();
                            view.ViewDocument(JpkDocument);

                            control = view;
                            break;
                        }
                    case "JPK_MAG (1)":
                        {
                            var view = new JpkDocumentPreview.JPK_MAG_1.JpkMagPreview();
                            view.ViewDocument(JpkDocument);

                            control = view;
                            break;
                        }
                    case "JPK_FA (1)":
                        {
                            var view = new JpkDocumentPreview.JPK_FA_1.JpkFaPreview();
                            view.ViewDocument(JpkDocument);

                            control = view;
                            break;
                        }
                    case "JPK_FA (2)":
                        {
                            var view = new JpkDocumentPreview.JPK_FA_2.JpkFaPreview();
                            view.ViewDocument(JpkDocument);

                            control = view;
                            break;
                        }
                    case "JPK_VAT (1)":
                        {
                            var view = new JpkDocumentPreview.JPK_VAT_1.JpkVatPreview();
                            view.ViewDocument(JpkDocument);

                            control = view;
                            break;
                        }
                    case "JPK_VAT (2)":
                        {
                            var view = new JpkDocumentPreview.JPK_VAT_2.JpkVatPreview();
                            view.ViewDocument(JpkDocument);

                            control = view;
                            break;
                        }
                    case "JPK_VAT (3)":
                        {
                            var view = new JpkDocumentPreview.JPK_VAT_3.JpkVatPreview();
                            view.ViewDocument(JpkDocument);

                            control = view;
                            break;
                        }
                    default:
                        {
                            // A null control makes ShowView hide the graphical preview instead of
                            // setting one.
                            control = null;
                            break;
                        }
                }
            }

            return control;
        }

        /// <summary>
        /// Pushes every tab's text and the license notice into the view, then shows it. The method
        /// always returns true; failures surface only as exceptions.
        /// </summary>
        public bool ShowView(bool modal, IWin32Window parent)
        {
            Control control = GetJpkPreviewControl();
            if (control == null)
            {
                view.HideJpkFormGraphicalPreview();
            }
            else
            {
                view.SetJpkFormGraphicalPreviewControl(control);
            }

            var sb = new StringBuilder();

            // Header lines come first; each date below is added only when set, formatted with the
            // current culture's default DateTime text.
            sb.Append("Jednolity plik kontrolny: ").Append(JpkDocument.CustomName).AppendLine();

            if (JpkDocument.SignDate != null)
            {
                sb.Append(" podpisany w dniu: ").Append(JpkDocument.SignDate.Value.ToString()).AppendLine();
            }

            if (JpkDocument.SendDate != null)
            {
                sb.Append(" wysłany w dniu: ").Append(JpkDocument.SendDate.Value.ToString()).AppendLine();
            }

            if (JpkDocument.ConfirmDate != null)
            {
                // Concatenation turns a null StatusDescription into an empty string, so the line
                // then ends in "z adnotacją: ".
                sb.Append(" potwierdzony w dniu: ").Append(JpkDocument.ConfirmDate.Value.ToString()).Append(" z adnotacją: " + JpkDocument.StatusDescription).AppendLine();
            }
            
            sb.AppendLine();

            // Above the limit, the XML is not serialised at all; the view gets a placeholder line
            // and a flag marking the text as too large.
            if (JpkDocument.JpkFileCharCount > MAX_XML_CHARS_FOR_PREVIEW)
            {
                sb.Append("[Plik XML jest zbyt duży żeby wyświetlić podgląd]");
                view.IsXmlTestJpkDocumentTooLargeToDisplay = true;
            }
            else
            {
                using (var sw = new StringWriter())
                {
                    using (var xmlW = new XmlTextWriter(sw))
                    {
                        // Indentation only takes effect together with Formatting.Indented, so both
                        // are set.
                        xmlW.Indentation = 4;
                        xmlW.Formatting = Formatting.Indented;

                        JpkDocument.JpkFile.WriteTo(xmlW);

                        sb.Append(sw.ToString());
                    }
                }
            }
            // Header and document XML go into one text.
            view.XmlTextJpkDocument = sb.ToString();

            // Signature tab: the signed upload file when present, otherwise a note that the file
            // is unsigned.
            if (JpkDocument.SignedInitUploadFile != null)
            {
                sb = new StringBuilder();
                using (var sw = new StringWriter())
                {
                    using (var xmlW = new XmlTextWriter(sw))
                    {
                        xmlW.Indentation = 4;
                        xmlW.Formatting = Formatting.Indented;

                        JpkDocument.SignedInitUploadFile.WriteTo(xmlW);

                        sb.Append(sw.ToString());
                    }
                }
                view.XmlTextSignature = sb.ToString();
            }
            else
            {
                view.XmlTextSignature = "Plik kontrolny nie został podpisany";
            }

            // UPO tab: same pattern for the delivery note, otherwise a note that the file is
            // unconfirmed.
            if (JpkDocument.DeliveryNote != null)
            {
                sb = new StringBuilder();
                using(var sw = new StringWriter())
                {
                    using(var xmlW = new XmlTextWriter(sw))
                    {
                        xmlW.Indentation = 4;
                        xmlW.Formatting = Formatting.Indented;

                        JpkDocument.DeliveryNote.WriteTo(xmlW);

                        sb.Append(sw.ToString());
                    }
                }
                view.XmlTextUPO = sb.ToString();
            }
            else
            {
                view.XmlTextUPO = "Plik kontrolny nie został potwierdzony";
            }
            
            var licensee = licenseManager.GetLicensee();
            // No licensee, or no licensed periods at all, gives the plain warning without a date.
            if (licensee == null || licensee.LicensedJpkPeriods == null || licensee.LicensedJpkPeriods.Length == 0)
            {
                view.ShowNoLicenseText = true;
                view.NoLicnseText = "Uwaga: brak licencji na wysłanie pliku kontrolnego";
            }
            else
            {
                IJpkForm jpkForm = JpkFormCreator.CreateJpkForm(JpkDocument.JpkFile, JpkDocument.CustomName);                
                // Each bound falls back through the form's other dates, then to now. If only
                // DateTo is set, both fromDate and toDate become DateTo.
                DateTime fromDate = jpkForm.DateFrom ?? jpkForm.DateTo ?? jpkForm.DateCreated ?? DateTime.Now;
                DateTime toDate = jpkForm.DateTo ?? jpkForm.DateFrom ?? jpkForm.DateCreated ?? DateTime.Now;

                // .Date drops the time of day, so only calendar days are checked.
                if (licenseManager.IsJpkDocumentLicensed(jpkForm.FormSystemCode, fromDate.Date, toDate.Date))
                {
                    view.ShowNoLicenseText = false;
                    view.NoLicnseText = "";
                }
                else
                {
                    // Max is safe here because the check above guarantees at least one period; the
                    // latest DateTo is shown as the limit of the license.
                    DateTime lastLicensedDate = licensee.LicensedJpkPeriods.Max(p => p.DateTo);

                    view.ShowNoLicenseText = true;
                    view.NoLicnseText = "Uwaga: brak licencji na wysłanie pliku kontrolnego" + Environment.NewLine + "Posiadana licencja pozwala na wysyłkę plików kontrolnych zawierających dane do dnia: " + lastLicensedDate.ToShortDateString();
                }
            }

            if (modal)
            {
                view.ShowDialog(parent);
                // A modal view is disposed as soon as its dialog closes; a modeless view stays
                // alive after Show.
                view.Dispose();
            }
            else
            {
                view.Show(parent);
            }

            return true;
        }
        /// <summary>
        /// Modal, with no owner window.
        /// </summary>
        public bool ShowView()
        {
            return ShowView(true, null);
        }

        /// <summary>
        /// Any exception from the help presenter is swallowed, so a help failure never reaches the
        /// caller.
        /// </summary>
        public void ShowHelp()
        {
            try
            {
                helpPres.ShowView();
            }
            catch
            {
                // blad functii pomocy
            }
        }

        public void CopyToClipboard()
        {
            // Not wrapped in try, so an exception from Clipboard.SetText reaches the caller.
            Clipboard.SetText(view.GetVisibleXmlText());
        }
        /// <summary>
        /// A null or empty name from the save dialog counts as cancel and nothing is written. Other
        /// errors are reported through the view as a message.
        /// </summary>
        public void SaveXmlToFile()
        {
            try
            {
                string fileName = view.ShowSaveDocumentAs(JpkDocument.CustomName);
                if (!String.IsNullOrEmpty(fileName))
                {
                    SaveDocumentToFile(JpkDocument.JpkFile, fileName, Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                view.ShowMessage("Błąd: " + ex.Message, "Błąd", MessageType.Error);
            }
        }
        public void ShowXMLDocumentInExternalProgram()
        {
            try
            {
                // GetTempFileName creates an empty .tmp file, which SaveDocumentToFile then
                // overwrites in UTF-16.
                string tempFileName = System.IO.Path.GetTempFileName();

                SaveDocumentToFile(JpkDocument.JpkFile, tempFileName, Encoding.Unicode);

                ProcessStartInfo startInfo = new ProcessStartInfo();
                string assemblyPath = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;

                // ustawienie katalogu roboczego na taki sam jak aplikacji,
                // w przeciwnym razie uruchomienie programu z eDeklaracji ladujacego jakos pliki XML
                // (czy pliki tymczasowe "libXL-1.dll"?) nie dziala
                startInfo.WorkingDirectory = assemblyPath;
                startInfo.FileName = @"LTFViewr5u.exe";
                // The path is quoted so spaces survive; proc_Exited strips the quotes again to
                // find the file.
                startInfo.Arguments = "\"" + tempFileName + "\"";

                Process proc = Process.Start(startInfo);

                // Without EnableRaisingEvents the Exited event never fires, and the temp file
                // would not be deleted.
                proc.EnableRaisingEvents = true;
                proc.Exited += new EventHandler(proc_Exited);
            }
            catch (Exception ex)
            {
                view.ShowMessage("Błąd: " + ex.Message, "Błąd", MessageType.Error);
            }
        }
        /// <summary>
        /// Exited is raised on a thread-pool thread, because no SynchronizingObject is set. The
        /// temp path is read back from StartInfo.Arguments, and one pair of surrounding quotes is
        /// removed: "\"a.tmp\"" becomes "a.tmp". The Length &gt; 2 test leaves a bare "\"\""
        /// unchanged. Every error, including a failed delete, is swallowed.
        /// </summary>
        void proc_Exited(object sender, EventArgs e)
        {
            try
            {
                Process proc = (Process)sender;

                string tempPath = proc.StartInfo.Arguments;
                // The Arguments string is already copied to a local, so disposing before the
                // delete loses nothing.
                proc.Dispose();
                if (tempPath.StartsWith("\"") && tempPath.Length > 2)
                {
                    tempPath = tempPath.Substring(1, tempPath.Length - 2);
                }
                System.IO.File.Delete(tempPath);
            }
            catch
            { }
        }

        /// <summary>
        /// The writer creates the file or overwrites an existing one. The using block closes it
        /// even if WriteTo throws, leaving any partial output behind.
        /// </summary>
        private void SaveDocumentToFile(XmlDocument document, string fileName, Encoding encoding)
        {
            using (var xmlW = new XmlTextWriter(fileName, encoding))
            {
                xmlW.Indentation = 4;
                xmlW.Formatting = Formatting.Indented;

                document.WriteTo(xmlW);
            }
        }
        #endregion

        #region IUIElement Members

        public void Activate()
        {
            view.Activate();
        }

        /// <summary>
        /// Handlers are added straight to the view's own event, so subscribers get the view as
        /// sender.
        /// </summary>
        public event EventHandler VisibleChanged
        {
            add
            {
                view.VisibleChanged += value;
            }
            remove
            {
                view.VisibleChanged -= value;
            }
        }
        #endregion
    }
}
