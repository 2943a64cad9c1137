/*
 * Runs a modal send dialog for a set of JPK documents. It fills the view with the default signing
 * and encryption certificates and checks each document's period against the licensee's licensed
 * periods to set a warning. It then shows the dialog and, unless it was cancelled, copies the
 * chosen certificates, document type and PIN into its own properties. While the dialog is open,
 * the view calls back into the presenter to search for certificates, save defaults as
 * configuration thumbprints, show help or info messages and validate. JpkDocuments must be set
 * before ShowView, because the licence check enumerates it.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Jpk.Forms;
using Jpk.Model;
using Jpk.Presentation.Module.HelpPres;
using eDeklaracje.Common;
using System.Linq;
using eDeklaracje.Configurator;
using eDeklaracje.Entities;

namespace Jpk.Presentation.Module.SendPres
{
    public class SendPresenter : ISendPresenter
    {
        // Data
        private ICertificateProvider certificateProvider;
        private ISendView view;
        private readonly ILicenseManager licenseManager;
        private IHelpPresenter helpPresenter;

        /// <summary>
        /// Every dependency is required, and the view is given this presenter so its handlers can
        /// call back into it.
        /// </summary>
        public SendPresenter(ICertificateProvider certificateProvider, ISendView view, ILicenseManager licenseManager, IHelpPresenter helpPresenter)
        {
            if (certificateProvider == null)
                throw new ArgumentNullException("certificateProvider");

            if (view == null)
                throw new ArgumentNullException("view");

            if (licenseManager == null)
                throw new ArgumentNullException("licenseManager");

            if (helpPresenter == null)
                throw new ArgumentNullException("helpPresenter");

            this.certificateProvider = certificateProvider;
            this.view = view;
            this.licenseManager = licenseManager;
            this.helpPresenter = helpPresenter;
            // Attaching happens after all fields are stored, so the view only ever reaches a fully
            // initialised presenter.
            view.AttachPresenter(this);
        }

        public JpkDocument[] JpkDocuments { get; set; }

        /// <summary>
        /// These are set only by ShowView after a dialog that was not cancelled, so on a new
        /// instance they stay null until then.
        /// </summary>
        public X509Certificate2 Certificate { get; private set; }
        public X509Certificate2 CertificateKeyEncryption { get; private set; }

        public JpkDocumentType JpkDocumentType { get; private set; }

        public String PINCode { get; private set; }

        public Boolean ShowView()
        {
            // A default is pushed only when the provider returns one, so a null leaves the view's
            // current certificate untouched.
            var defaultCertificate = certificateProvider.GetDefaultCertificate();
            if (defaultCertificate != null)
            {
                view.Certificate = defaultCertificate;
            }


            var defaultCertificateKeyEncryption = certificateProvider.GetDefaultCertificateKeyEncryption();
            if (defaultCertificateKeyEncryption != null)
            {
                view.CertificateKeyEncryption = defaultCertificateKeyEncryption;
            }


            var licensee = licenseManager.GetLicensee();
            var noLicenseForJpk = false;
            // A missing licensee, or one with no licensed periods, gets the general warning and
            // skips the per-document check entirely.
            if (licensee == null  || licensee.LicensedJpkPeriods == null || licensee.LicensedJpkPeriods.Length == 0)
            {
                view.ShowNoLicenseText = true;
                view.NoLicnseText = "Uwaga: brak licencji na wysłanie plików kontrolnych";
            }
            else
            {
                var count = 0;
                foreach (var jpkDocument in JpkDocuments)
                {
                    var jpkForm = JpkFormCreator.CreateJpkForm(jpkDocument.JpkFile, jpkDocument.CustomName);
                    // Missing bounds fall back to each other, then to the creation date, then to
                    // the current time. For example, a form with only DateTo is checked for the
                    // one-day range DateTo to DateTo.
                    var dateFrom = jpkForm.DateFrom ?? jpkForm.DateTo ?? jpkForm.DateCreated ?? DateTime.Now;
                    var dateTo = jpkForm.DateTo ?? jpkForm.DateFrom ?? jpkForm.DateCreated ?? DateTime.Now;
                    // Only the Date part is passed, so time of day never affects the licence
                    // check.
                    if (!licenseManager.IsJpkDocumentLicensed(jpkForm.FormSystemCode, dateFrom.Date, dateTo.Date))
                    {
                        count++;
                    }
                }
                if (count > 0)
                {
                    // The message reports the latest end date across all licensed periods. Max
                    // cannot run on an empty array here, because the empty case was handled above.
                    var date = licensee.LicensedJpkPeriods.Max(p => p.DateTo);
                    view.ShowNoLicenseText = true;
                    string textHead;
                    // The wording depends on whether one or several documents are unlicensed and
                    // whether that is all of them. For example, 2 unlicensed out of 5 gives the
                    // text that names the count 2.
                    if (count == 1)
                    {
                        if (count == JpkDocuments.Length)
                            textHead = "Uwaga: brak licencji na wysłanie pliku kontrolnego";
                        else
                            textHead = "Uwaga: brak licencji na wysłanie 1 pliku kontrolnego";
                    }
                    else
                    {
                        if (count == JpkDocuments.Length)
                            textHead = "Uwaga: brak licencji na wysłanie plików kontrolny";
                        else
                            textHead = "Uwaga: brak licencji na wysłanie " + count + " plików kontrolnych";
                    }
                    view.NoLicnseText = textHead + Environment.NewLine +
                        "Posiadana licencja pozwala na wysyłkę plików kontrolnych zawierających dane do dnia: " + date.ToShortDateString();
                }
                else
                {
                    // The warning is cleared explicitly when every document is covered by the
                    // licence.
                    view.ShowNoLicenseText = false;
                    view.NoLicnseText = String.Empty;
                }
            }

            view.ShowJpkDocumentData();

            var dialogResult = view.ShowDialog();
            // Only Cancel counts as cancelling; any other dialog result accepts the selections and
            // copies them.
            var cancel = dialogResult == DialogResult.Cancel;
            if (!cancel)
            {
                Certificate = view.Certificate;
                CertificateKeyEncryption = view.CertificateKeyEncryption;
                JpkDocumentType = view.JpkDocumentType.Value;
                PINCode = view.PINCode;
            }
            return !cancel;
        }

        public void SearchForCertificate()
        {
            // A closed picker with no choice returns null, which keeps the current selection.
            var cert = certificateProvider.FindCertificateViaUI("Certyfikaty", "Wybierz certyfikat (podpis kwalifikoawny), przy użyciu którego podpisać pliki kontrolne.", view);

            if (cert != null)
            {
                view.Certificate = cert;
            }
        }

        public void SearchForCertificateKeyEncryption()
        {
            var cert = certificateProvider.FindCertificateViaUI("Certyfikaty", "Wybierz certyfikat, przy użyciu którego zaszyfrować plik kontrolny.", view);

            if (cert != null)
            {
                view.CertificateKeyEncryption = cert;
            }
        }

        public void SetCertificateAsDefault()
        {
            var cert = view.Certificate;
            if (cert != null)
            {
                // Only the thumbprint is stored in the configuration, and saving is skipped when
                // no certificate is selected.
                var configuration = Configurator.GetCurrentConfiguration();
                configuration.JpkDefaultCertificateThumbprint = cert.Thumbprint;
                Configurator.SaveConfiguration(configuration);
            }
        }

        public void SetCertificateKeyEncryptionAsDefault()
        {
            var cert = view.CertificateKeyEncryption;
            if (cert != null)
            {
                var configuration = Configurator.GetCurrentConfiguration();
                configuration.JpkDefaultCertificateKeyEncryptionThumbprint = cert.Thumbprint;
                Configurator.SaveConfiguration(configuration);
            }
        }

        public void ShowHelp()
        {
            // Exceptions from the help view are discarded, so the send dialog keeps running.
            try
            {
                helpPresenter.ShowView();
            }
            catch
            {}
        }

        public void ShowEncryptionKeyInfo()
        {
            view.ShowMessage("Należy wskazać certyfikat otrzymany od Ministerstwa Finansów, służący do szyfrowania klucza szyfrującego.\n\nJeżeli certyfikat do szyforwania nie jest dostępny, można skorzystać z opcji Narzędzia -> Instalacja certyfikatu w systemie.", "Klucz szyfrujący");
        }

        public void ShowQualifiedSignarureInfo()
        {
            view.ShowMessage("Należy wskazać certyfikat reprezentujący kwalifikowany podpis cyfrowy.", "Podpis kwalifikowany");
        }

        /// <summary>
        /// The checks run in order: signing certificate, encryption certificate, signing
        /// certificate validity, document type. The first failure shows a message and returns
        /// false.
        /// </summary>
        public Boolean ValidateData()
        {
            var cert = view.Certificate;
            if (cert == null)
            {
                view.ShowMessage("Nie wybrano certyfikatu (podpisu kwalifikowanego). Podpis nie jest możliwy.", "Brak certyfikatu", MessageType.Error);
                return false;
            }
            var certEnc = view.CertificateKeyEncryption;
            
            if (certEnc == null)
            {
                view.ShowMessage("Nie wybrano certyfikatu do szyforwania pliku kontrolnego. Wysyłka nie jest możliwa.", "Brak certyfikatu", MessageType.Error);
                return false;
            }

            // The comparison uses today's date at midnight. A certificate whose NotAfter falls
            // later today still passes, while one whose NotBefore falls later today counts as not
            // yet valid.
            var now = System.DateTime.Now.Date;
            if (now < cert.NotBefore // wciąż nieważny
                || cert.NotAfter < now) // już nieważny
            {
                var dialogResp = view.ShowMessage("Okres ważności wybranego certyfikatu (podpisu kwalifikowanego) nie obejmuje daty bieżącej. Czy chcesz go użyć mimo to?", "Wybór certyfikatu", MessageType.YesNo);

                // Either Yes or OK accepts a certificate outside its validity period; any other
                // answer stops validation.
                if (dialogResp != DialogResult.Yes &&
                    dialogResp != DialogResult.OK)
                {
                    return false;
                }

            }
            
            // The document type is checked last, so the user sees the certificate prompts before
            // this one, and the type control is highlighted for correction.
            if (!view.JpkDocumentType.HasValue)
            {
                view.ShowMessage("Proszę wybrać typu dokument do wysyłki.",
                                    "Nie wybrano typu dokumentu");
                view.HighlihtJpkDocumentTypeControl();
                return false;
            }
            
            return true;
        }
    }
}
