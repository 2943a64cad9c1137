/*
 * Locates the X.509 certificate used to sign documents in the current user's personal store,
 * either through the Windows selection dialog or from a configured thumbprint. Both paths open the
 * store, pick at most one certificate and close the store in a finally block, returning null when
 * nothing is found or chosen.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Configurator;
using eDeklaracje.Common;

namespace ePuap.Model
{
    public class CertificateProvider : ICertificateProvider
    {
        public X509Certificate2 FindCertificateViaUI(string windowTitle, string message, IWin32Window parentWindow)
        {
            // The dialog lists every certificate in the store, with no filtering by validity or
            // key usage; SingleSelection means the returned collection holds zero or one item.
            X509Store certificateStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            certificateStore.Open(OpenFlags.ReadOnly);
            try
            {
                X509Certificate2Collection selectedCertificates = X509Certificate2UI.SelectFromCollection(
                    certificateStore.Certificates,
                    windowTitle,
                    message,
                    X509SelectionFlag.SingleSelection,
                    parentWindow.Handle);
                X509Certificate2 selectedCertificate = null;
                if (selectedCertificates.Count > 0) // if a certificate was selected
                {
                    selectedCertificate = selectedCertificates[0];
                }
                return selectedCertificate;
            }
            finally
            {
                certificateStore.Close();
            }
        }

        public X509Certificate2 GetDefaultCertificate()
        {
            Configuration configuration = Configurator.GetCurrentConfiguration();
            // The thumbprint is read from the current configuration on each call, so a changed
            // setting takes effect on the next lookup.
            return GetDefaultCertificate(configuration.EPuapDefaultCertificateThumbprint);
        }

        private X509Certificate2 GetDefaultCertificate(string thumbprint)
        {
            X509Certificate2 selectedCertificate = null;
            X509Store certificateStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // OpenExistingOnly without ReadWrite opens the store read-only, and the open fails
            // rather than creating the store if it does not exist.
            certificateStore.Open(OpenFlags.OpenExistingOnly);
            try
            {
                X509Certificate2Collection certificates = null;
                if (!String.IsNullOrEmpty(thumbprint))
                {
                    // validOnly is false, so an expired or untrusted certificate still matches. A
                    // thumbprint with no match falls back to the whole store below: if the
                    // configured certificate was deleted, the store's first certificate is
                    // returned instead of null.
                    certificates = certificateStore.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                    if (certificates.Count == 0)
                        certificates = null;
                }
                                               
                if(certificates == null)
                    certificates = certificateStore.Certificates;
                
                if (certificates.Count > 0)
                {
                    selectedCertificate = certificates[0];
                }
                return selectedCertificate;
            }
            finally
            {
                certificateStore.Close();
            }
        }
    }
}
