/*
 * Drives a certificate installation dialog. FindCertificate stores the view's chosen certificate
 * in view.Certificate. InstallCertificate then passes that certificate to the provider for the
 * user's personal store and reports success or the exception message through the view.
 */
using System;
using Jpk.Model;
using System.Security.Cryptography.X509Certificates;


namespace eDeklaracje.Presentation.InstallCertificatePres
{
    public class InstallCertificatePresenter : IInstallCertificatePresenter
    {
        IInstallCertificateView view;
        ICertificateProvider certificateProvider;

        public InstallCertificatePresenter(IInstallCertificateView view, ICertificateProvider certificateProvider)
        {
            this.view = view;
            this.certificateProvider = certificateProvider;
            view.AttachPresenter(this);
        }

        #region IInstallCertificatePresenter Members

        public void ShowView()
        {
            view.ShowDialog();
        }

        public void FindCertificate()
        {
            // Each call replaces the previous selection, and a null result is caught later by
            // InstallCertificate.
            view.Certificate = view.FindCertificate();
        }

        public void InstallCertificate()
        {
            // With nothing selected, the user gets a warning and the provider is never called.
            if (view.Certificate == null)
            {
                view.ShowMessage("Proszę wybrać certyfikat do zainstalowania", "Brak wskazanego certyfikatu", eDeklaracje.Common.MessageType.Warning);
                return;
            }

            try
            {
                certificateProvider.InstallCertificateInUserMyStore(view.Certificate);
                view.ShowMessage("Certyfikat pomyślnie zainstalowany", "Instalacja certyfikatu", eDeklaracje.Common.MessageType.Information);
                // The dialog closes only after a successful install. On failure it stays open so
                // the user can pick another certificate.
                view.Close();
            }
            catch (Exception e)
            {
                // Any exception from the provider is caught here and shown as a warning that
                // includes its message.
                view.ShowMessage("Nie można zainstalować certyfikatu: " + e.Message, ViewMessages.ERROR, eDeklaracje.Common.MessageType.Warning);
            }
        }

        #endregion
    }
}
