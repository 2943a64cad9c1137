/*
 * Lets the user pick a signing certificate and enter a PIN in a modal dialog. The chosen values
 * are exposed through the Certificate and PINCode properties once the dialog is accepted. The
 * signature provider supplies the preselected default certificate and the certificate picker. The
 * saved configuration stores the default certificate by its thumbprint. The view calls back into
 * this presenter to search, validate, set a default or show help.
 */
using System;
using eDeklaracje.Model;
using System.Security.Cryptography.X509Certificates;
using eDeklaracje.Configurator;
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.CertyficatePres {
    public class CertyficatePresenter : ICertyficatePrsenter {

        #region Fields
        private IDigitalSignatureProvider signatureProvider;        
        private ICertificateView view;
        private HelpPres.IHelpPresenter helpPresenter;
        
        #endregion

        #region Ctor
        /// <summary>
        /// All three dependencies must be non-null. The view is attached last, after the fields are
        /// set.
        /// </summary>
        public CertyficatePresenter(eDeklaracje.Model.IDigitalSignatureProvider signatureProvider, ICertificateView view,
            HelpPres.IHelpPresenter helpPresenter) {
            if (signatureProvider == null) throw new ArgumentNullException("signatureProvider");
            if (view == null) throw new ArgumentNullException("view");
            if (helpPresenter == null) throw new ArgumentNullException("helpPresenter");

            this.signatureProvider = signatureProvider;            
            this.view = view;
            this.helpPresenter = helpPresenter;
            view.AttachPresenter(this);
        }
        #endregion

        #region ICertyficatePrsenter Members
        /// <summary>
        /// Both properties change only when ShowView is accepted. After a cancel they keep their
        /// earlier values, which are null before the first acceptance.
        /// </summary>
        public X509Certificate2 Certificate { get; private set; }
        
        public string PINCode { get; private set; }
        
        public bool ShowView() {
            X509Certificate2 defaultCert = signatureProvider.GetDefaultCertificate();
            if (defaultCert != null) {
                view.Certificate = defaultCert;
            }
            
            DialogResult result = view.ShowDialog();
            // Any result other than Cancel counts as acceptance, so the certificate and PIN are
            // copied from the view for OK, Yes or any other result.
            bool cancel = (result == DialogResult.Cancel);
            if (!cancel) {
                Certificate = view.Certificate;
                PINCode = view.PINCode;
            }
            return !cancel;
        }

        public void SearchForCertificate() {
            // A null return means no certificate was picked, and the certificate already in the
            // view is kept.
            X509Certificate2 cert = signatureProvider.FindCertificateViaUI(CertificateViewMessages.TITLE, CertificateViewMessages.MESSAGE, this.view);
            if (cert != null) {
                view.Certificate = cert;
            }
        }
        public void SetCertificateAsDefault() {
            X509Certificate2 cert = view.Certificate;
            if (cert != null) {
                Configuration configuration = Configurator.Configurator.GetCurrentConfiguration();
                // Only the thumbprint is saved. GetDefaultCertificate is used to preselect a
                // certificate in ShowView.
                configuration.DefaultCertificateThumbprint = cert.Thumbprint;
                Configurator.Configurator.SaveConfiguration(configuration);
            }
        }
        
        public bool ValidateCertificate() {
            X509Certificate2 cert = view.Certificate;
            if (cert == null) {
                view.ShowMessage(CertificateViewMessages.MISSING_CERTIFICATE, CertificateViewMessages.MISSING_CERTIFICATE_CAPTION, MessageType.Warning);
                return false;
            }
            // The check uses today's date at midnight. A certificate whose NotAfter is 15:00 today
            // still counts as valid, because NotAfter is later than midnight. One whose NotBefore
            // is 10:00 today counts as not yet valid, because midnight comes before NotBefore.
            DateTime now = DateTime.Now.Date;
            if (now < cert.NotBefore || cert.NotAfter < now) {
                var resp = view.ShowMessage(CertificateViewMessages.EXPIRED_CERT_QUESTION,
                    CertificateViewMessages.EXPIRED_CERT_QUESTION_CAPTION, MessageType.Question);
                // The user may still accept a certificate outside its validity period by answering
                // Yes or OK. Any other answer rejects it.
                if (resp != DialogResult.Yes && resp != DialogResult.OK) {
                    return false;
                }
            }
            return true;
        }
        public void ShowHelp() {
            // Any exception from the help presenter is swallowed, so a help failure never breaks
            // certificate selection.
            try {
                helpPresenter.ShowView();
            }
            catch {
            }
        }
        #endregion
    }
}
