/*
 * Checks the shape of the entered product key, sends only a complete key to the licence manager
 * and reports each outcome through the view's messages. ShowView clears the shared registered
 * flag, shows the modal dialog and then returns the flag that Register set while the dialog was
 * open. Closing the dialog without a successful registration therefore yields false.
 */
using System;
using System.Text.RegularExpressions;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.RegisterPres
{
    /// <summary>
    /// Registers the program with a product key at the licence server.
    /// </summary>
    public class RegisterPresenter : IRegisterPresenter
    {
        /// <summary>
        /// A complete key: five groups of five letters or digits.
        /// </summary>
        private static readonly Regex completeKey = new Regex("^[A-Z0-9]{5}(-[A-Z0-9]{5}){4}$");

        private readonly IRegisterView view;
        private readonly ILicenseManager licenseManager;
        private readonly HelpPres.IHelpPresenter helpPresenter;
        /// <summary>
        /// Written only by Register from the licence manager's answer, and cleared by ShowView so a
        /// result from an earlier showing is not returned.
        /// </summary>
        private bool registered;

        public RegisterPresenter(IRegisterView view, ILicenseManager licenseManager, HelpPres.IHelpPresenter helpPresenter)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if (licenseManager == null)
                throw new ArgumentNullException("licenseManager");
            if (helpPresenter == null)
                throw new ArgumentNullException("helpPresenter");

            this.view = view;
            this.licenseManager = licenseManager;
            this.helpPresenter = helpPresenter;
            view.AttachPresenter(this);
        }

        /// <summary>
        /// An incomplete key is not sent; a refused key or a failed request leaves the dialog open.
        /// </summary>
        public void Register()
        {
            string key = view.ProductKey;
            // The whole key must match. For example "ABCDE-12345-FGHIJ-67890-KLMNO" passes, while
            // lowercase letters or a fourth group missing fail, and nothing is sent.
            if (key == null || !completeKey.IsMatch(key))
            {
                view.ShowMessage(RegisterViewMessages.ERROR_KEY_NOT_ENTERED, RegisterViewMessages.ENTER_KEY_CAPTION, MessageType.Warning);
                return;
            }
            try
            {
                // An exception skips this assignment, so the flag keeps its earlier value.
                registered = licenseManager.Register(key);
            }
            catch (Exception)
            {
                view.ShowMessage(RegisterViewMessages.ERROR_DURING_REGISTRATION, RegisterViewMessages.ENTER_KEY_CAPTION, MessageType.Error);
                return;
            }
            if (!registered)
            {
                view.ShowMessage(RegisterViewMessages.ERROR_INVALID_KEY, RegisterViewMessages.ENTER_KEY_CAPTION, MessageType.Warning);
                return;
            }
            // The licensee's name is read only after the server accepted the key. The dialog is
            // then closed, so ShowView can return true.
            view.ShowMessage(string.Format(RegisterViewMessages.REGISTRATION_SUCCESSFULL, licenseManager.GetLicensee().Name),
                RegisterViewMessages.ENTER_KEY_CAPTION, MessageType.Information);
            view.Close();
        }

        public bool ShowView()
        {
            registered = false;
            view.ShowDialog();
            return registered;
        }

        public void ShowHelp()
        {
            // A failing help viewer must not close the dialog.
            try
            {
                helpPresenter.ShowView();
            }
            catch
            {
            }
        }
    }
}
