/*
 * Runs an about dialog. The constructor checks that both views are non-null, stores them and
 * registers itself with the about view. Licensee data goes straight through to the view, and the
 * license terms open in a second modal view with a fixed file name.
 */
using System;
using eDeklaracje.Model;
using eDeklaracje.Entities;
using eDeklaracje.Common;
using eDeklaracje.Common.Events;
using eDeklaracje.Entities.Criteria;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Presentation.AboutPres
{
    public class AboutPresenter : IAboutPresenter
    {
        IAboutView view;
        ILicenseTermsView licenseView;

        public AboutPresenter(IAboutView view, ILicenseTermsView licenseView)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if (licenseView == null)
                throw new ArgumentNullException("licenseView");

            this.view = view;
            this.licenseView = licenseView;

            // Registration happens only after both fields are set, so callbacks from the view,
            // such as ShowLicenseTerms, find licenseView assigned.
            view.AttachPresenter(this);
        }

        #region IAboutPresenter Members

        public void ShowView()
        {
            view.ShowDialog();
        }

        /// <summary>
        /// The presenter keeps no copy of its own, so every read and write goes to the view.
        /// </summary>
        public Licensee Licensee
        {
            get
            {
                return view.Licensee;
            }
            set
            {
               view.Licensee = value;
            }
        }

        public void ShowLicenseTerms()
        {
            // The file name is assigned before ShowDialog, so it is in place when the dialog
            // opens.
            licenseView.LicenseFileName = "Licencja.rtf";
            licenseView.ShowDialog();
        }

        #endregion
    }
}
