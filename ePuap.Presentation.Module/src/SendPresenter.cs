/*
 * Drives a modal dialog that collects the certificate, sender ID, response address and destination
 * address used to send documents through ePUAP. The dialog is prefilled from the default
 * certificate and the saved configuration. ShowView opens the dialog and, unless it is cancelled,
 * copies the view's values into properties that only this class can set. It also writes the sender
 * ID and response address into the configuration, but only where the configuration had no value.
 * The other public methods handle the view's actions while the dialog is open: picking or
 * defaulting a certificate, choosing a destination from the mailbox address book, showing help,
 * validating input, and offering to store a new destination mailbox.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.DataAccess.Contracts;
using eDeklaracje.Entities;
using ePuap.Model;
using ePuap.Presentation.Module.EPuapMailboxPres;
using eDeklaracje.Configurator;
using ePuap.Presentation.Module.HelpPres;

namespace ePuap.Presentation.Module
{
    public class SendPresenter : ISendPresenter
    {
        private IApplicationController applicationController;
        private ICertificateProvider certificateProvider;
        private IEPuapMailboxRepository mailboxRepository;
        private ISendView view;
        private readonly ILicenseManager licenseManager;
        private IHelpPresenter helpPresenter;

        /// <summary>
        /// Every dependency is required, and a null one throws before any field is assigned.
        /// </summary>
        public SendPresenter(IApplicationController applicationController,
            IEPuapMailboxRepository mailboxRepository,
            ICertificateProvider certificateProvider,
            ISendView view,
            ILicenseManager licenseManager,
            IHelpPresenter helpPresenter)
        {
            if (applicationController == null)
                throw new ArgumentNullException("applicationController");

            if (mailboxRepository == null)
                throw new ArgumentNullException("mailboxRepository");

            if (certificateProvider == null)
                throw new ArgumentNullException("certificateProvider");

            if (view == null)
                throw new ArgumentNullException("view");

            if (licenseManager == null)
                throw new ArgumentNullException("licenseManager");

            if (helpPresenter == null)
                throw new ArgumentNullException("helpPresenter");

            this.applicationController = applicationController;
            this.mailboxRepository = mailboxRepository;
            this.certificateProvider = certificateProvider;
            this.view = view;
            this.licenseManager = licenseManager;
            this.helpPresenter = helpPresenter;

            // Attaching comes last, so any call the view makes back into this presenter finds all
            // fields already set.
            view.AttachPresenter(this);
        }

        #region ISendPresenter Members

        public EPuapDocument[] EPuapDocuments { get; set; }
        /// <summary>
        /// These four properties stay unset until ShowView returns true; they then hold the values
        /// the dialog had when it closed.
        /// </summary>
        public X509Certificate2 Certificate { get; private set; }
        public string SenderID { get; private set; }
        public string ResponseAddress { get; private set; }
        public string DestinationAddress { get; private set; }

        public bool ShowView()
        {
            // If no default certificate is found, the view keeps whatever certificate it already
            // holds.
            X509Certificate2 cert = certificateProvider.GetDefaultCertificate();
            if (cert != null)
            {
                view.Certificate = cert;
            }

            //eDeklaracje.Configurator
            Configuration config = Configurator.GetCurrentConfiguration();
            view.SenderID = config.EPuapDefaultSenderID;
            view.ResponseAddress = config.EPuapDefaultResponseAddress;

            //Sprawdzenie licencji
            Licensee licensee = licenseManager.GetLicensee();
            // The no-licence notice is always hidden and its text emptied before the dialog opens.
            view.ShowNoLicenseText = false;
            view.NoLicnseText = string.Empty;

            view.ShowEPuapDocumentData();

            DialogResult result = view.ShowDialog();

            // Any result other than Cancel counts as accepted, so the values are copied and the
            // method returns true.
            bool canceled = result == DialogResult.Cancel;
            if (!canceled)
            {
                Certificate = view.Certificate;
                SenderID = view.SenderID;
                ResponseAddress = view.ResponseAddress;
                DestinationAddress = view.DestinationAddress;

                // Only empty configuration entries are filled, and existing defaults are never
                // overwritten. For example, with a saved sender ID "abc", an empty response
                // address and a user-entered "/abc/box", only the response address is written, the
                // flag becomes true, and the configuration is saved once.
                config = Configurator.GetCurrentConfiguration();
                bool cfignotsaved = false;
                if (string.IsNullOrEmpty(config.EPuapDefaultSenderID))
                {
                    config.EPuapDefaultSenderID = SenderID;
                    cfignotsaved = true;
                }
                if (string.IsNullOrEmpty(config.EPuapDefaultResponseAddress))
                {
                    config.EPuapDefaultResponseAddress = ResponseAddress;
                    cfignotsaved = true;
                }
                if (cfignotsaved)
                    try
                    {
                        // A failed save is ignored and does not change the true result.
                        Configurator.SaveConfiguration(config);
                    }
                    catch
                    {
                        //nieważne
                    }
            }
            return !canceled;
        }
        public void SearchForCertificate()
        {
            // A null result leaves the view's current certificate unchanged.
            X509Certificate2 cert = certificateProvider.FindCertificateViaUI(SendViewMessages.TITLE, SendViewMessages.MESSAGE_CERTIFICATE, view);
            if (cert != null)
            {
                view.Certificate = cert;
            }
        }

        public void SetCertificateAsDefault()
        {
            // Only the certificate's thumbprint is stored. Unlike the save in ShowView, an
            // exception from this save reaches the caller.
            X509Certificate2 cert = view.Certificate;
            if (cert != null)
            {
                Configuration config = Configurator.GetCurrentConfiguration();
                config.EPuapDefaultCertificateThumbprint = cert.Thumbprint;
                Configurator.SaveConfiguration(config);
            }
        }

        public void ShowCertificateInfo()
        {
            view.ShowMessage("Należy wskazać certyfikat otrzymany od administatora systemu ePUAP, identyfikujący podmiot publiczny i umożliwiający wysyłkę dokumentów do usług sieciowych systemu ePUAP.", "Certyfikat podmiotu");
        }

        public void ShowEPuapAddressBook()
        {
            try
            {
                // Failures while getting or showing the address book are reported in the view
                // instead of being thrown.
                IEPuapMailboxPresenter mailboxPres = applicationController.GetPresenter<IEPuapMailboxPresenter>();
                mailboxPres.ShowSearchView(false, view);
                // If nothing was selected, the destination address the user already typed is kept.
                if (mailboxPres.SelectedMailbox != null)
                {
                    view.DestinationAddress = mailboxPres.SelectedMailbox.MailboxAddress;
                }
            }
            catch (Exception ex)
            {
                view.ShowMessage(SendViewMessages.ERROR_EPUAP_MAILBOX + Environment.NewLine + ex.Message, ViewMessages.ERROR, MessageType.Error);
            }
        }

        public void ShowHelp()
        {
            try
            {
                // Any failure to show help is silently ignored.
                helpPresenter.ShowView();
            }
            catch
            {
                //nieważne
            }
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure stops validation after showing its
        /// own message. The method returns true only when every check passes or the user confirms
        /// each warning.
        /// </summary>
        public bool ValidateData()
        {
            X509Certificate2 cert = view.Certificate;
            if (cert == null)
            {
                view.ShowMessage(SendViewMessages.MISSING_CERTIFICATE, SendViewMessages.MISSING_CERTIFICATE_CAPTION, MessageType.Error);
                return false;
            }

            DateTime currentDate = DateTime.Now.Date;
            // The date part of the current local time is compared with the certificate's bounds,
            // which include a time of day. A certificate expiring later today still counts as
            // valid all day. One that becomes valid later today is treated as not yet valid,
            // because midnight comes before its start.
            if (currentDate < cert.NotBefore || cert.NotAfter < currentDate)
            {
                DialogResult result = view.ShowMessage(SendViewMessages.EXPIRED_CERT_QUESTION, SendViewMessages.EXPIRED_CERT_QUESTION_CAPTION, MessageType.YesNoCancel);
                // Yes or OK continue despite the warning, while No, Cancel or closing the box
                // aborts.
                if (result != DialogResult.Yes && result != DialogResult.OK)
                {
                    return false;
                }
            }

            if (string.IsNullOrEmpty(view.SenderID))
            {
                view.ShowMessage(SendViewMessages.MISSING_SENDER_ID, SendViewMessages.MISSING_DATA_CATPION);
                return false;
            }

            if (string.IsNullOrEmpty(view.DestinationAddress))
            {
                view.ShowMessage(SendViewMessages.MISSING_DESTINATION_ADDRESS, SendViewMessages.MISSING_DATA_CATPION);
                return false;
            }

            // An empty response address skips this check. The test is a plain prefix match: with
            // sender ID "abc", both "/abc/box" and "/abcd/box" pass without a question, but
            // "/xyz/box" asks the user.
            if (!string.IsNullOrEmpty(view.ResponseAddress))
            {
                string seek = "/" + view.SenderID;
                if (!view.ResponseAddress.StartsWith(seek))
                {
                    DialogResult result = view.ShowMessage(SendViewMessages.DIFFERENT_SENDER_RESPONSE_ADDRESS_QUESTION, SendViewMessages.DIFFERENT_SENDER_RESPONSE_ADDRESS_QUESTION_CAPTION, MessageType.YesNoCancel);
                    if (result != DialogResult.Yes && result != DialogResult.OK)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only if the lookup or add throws, or if the user agrees to add the mailbox
        /// but closes the edit view without one. Declining to add, or an address that already
        /// exists, returns true.
        /// </summary>
        public bool CheckIfNewEPuapMailboxAddressAndAdd()
        {
            bool success = true;
            try
            {
                EPuapMailbox mailbox = mailboxRepository.GetEPuapMailboxByAddress(view.DestinationAddress);
                if (mailbox == null)
                {
                    DialogResult result = view.ShowMessage(SendViewMessages.ADD_NEW_EPUAP_MAILBOX_QUESTION, SendViewMessages.ADD_NEW_EPUAP_MAILBOX_QUESTION_TITLE, MessageType.YesNoCancel);
                    if (result == DialogResult.Yes || result == DialogResult.OK)
                    {
                        IEPuapMailboxAddEditPresenter mailboxPres = applicationController.GetPresenter<IEPuapMailboxAddEditPresenter>();
                        mailbox = new EPuapMailbox();
                        mailbox.MailboxAddress = view.DestinationAddress;
                        // The edit view starts with the typed destination address, but the user
                        // may change it there.
                        mailboxPres.ShowEditView(mailbox, view);
                        if (mailboxPres.EPuapMailbox != null)
                        {
                            // The address is looked up again because it may have been edited to
                            // one that is already stored. In that case nothing is added, and the
                            // result is still true.
                            if (mailboxRepository.GetEPuapMailboxByAddress(mailboxPres.EPuapMailbox.MailboxAddress) == null)
                            {
                                mailboxRepository.AddEPuapMailbox(mailboxPres.EPuapMailbox);
                            }
                        }
                        else
                        {
                            success = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                view.ShowMessage(SendViewMessages.ERROR_EPUAP_MAILBOX + Environment.NewLine + ex.Message, ViewMessages.ERROR, MessageType.Error);
                success = false;
            }
            return success;
        }

        #endregion
    }
}
