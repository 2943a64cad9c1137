/*
 * Lists the tax form types offered by the form catalog and lets the user start a new declaration
 * from one or edit its default field values. The constructor fills TaxDeclarationForms from the
 * catalog, tagging each entry with its license state, and only then attaches itself to the view.
 * Fill and EditDefaults both take the last form selected in the view and resolve it to a concrete
 * form type version, asking the user to choose when the catalog's version count is not one. Each
 * then hands that type to another presenter obtained from the application controller. Fill also
 * builds a declaration from the current tax payer's stored defaults before opening the preview
 * presenter.
 */
namespace eDeklaracje.Presentation.TaxDeclarationFormPres
{
    using System.Collections.Generic;
    using System.Linq;
    using eDeklaracje.Presentation.ErrorPres;
    using eDeklaracje.Presentation.HelpPres;
    using eDeklaracje.Presentation.MessageNotShowAgainPres;
    using eDeklaracje.Presentation.TaxDeclarationDefaultsPres;
    using eDeklaracje.Presentation.TaxDeclarationPreviewPres;

    using System;

    using eDeklaracje.DataAccess.Contracts;

    using eDeklaracje.Common;

    using eDeklaracje.Model;

    using eDeklaracje.Entities;

    using System.Diagnostics;

    /// <summary>
    /// Presenter of the view that displays tax forms that are currently managed by the user.
    /// </summary>
    public class FormManagementPresenter : IFormManagementPresenter
    {
        /// <summary>
        /// All collaborators are supplied once through the constructor and never replaced, so every
        /// method can use them without further null checks.
        /// </summary>
        private readonly ApplicationController applicationController;
        private readonly ITaxDeclarationFormTypeCatalog formCatalog;
        private readonly IFormManagementView view;
        private readonly ITaxPayerRepository payerRepository;
        private readonly ITaxDeclarationFormDefaultsRepository formDefaultsRepository;
        private readonly IHelpPresenter helpPresenter;
        private readonly ILicenseManager licenseManager;
        private readonly ITaxDeclarationConstructor declarationConstructor;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormManagementPresenter"/> class.
        /// </summary>
        /// <param name="applicationController">Application controller.</param>
        /// <param name="formCatalog">List of available tax form integration modules.</param>
        /// <param name="view">Form managemtn view.</param>
        /// <param name="payerRepository">Tax payer data repository.</param>
        /// <param name="declarationConstructor">Tax declaration constructor.</param>
        /// <param name="formDefaultsRepository">Tax Form defaults repository.</param>
        /// <param name="helpPresenter">The help presenter.</param>
        /// <param name="licenseManager">License Manager.</param>
        public FormManagementPresenter(
            ApplicationController applicationController,
            ITaxDeclarationFormTypeCatalog formCatalog,
            IFormManagementView view,
            ITaxPayerRepository payerRepository,
            ITaxDeclarationConstructor declarationConstructor,
            ITaxDeclarationFormDefaultsRepository formDefaultsRepository,
            ILicenseManager licenseManager,
            IHelpPresenter helpPresenter)
        {
            // Each dependency is checked before any field is set, in a fixed order, so when
            // several arguments are null the exception names the first one in this sequence, e.g.
            // helpPresenter before declarationConstructor.
            if (applicationController == null)
            {
                throw new ArgumentNullException("applicationController");
            }

            if (formCatalog == null)
            {
                throw new ArgumentNullException("formCatalog");
            }

            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            if (payerRepository == null)
            {
                throw new ArgumentNullException("payerRepository");
            }

            if (helpPresenter == null)
            {
                throw new ArgumentNullException("helpPresenter");
            }

            if (declarationConstructor == null)
            {
                throw new ArgumentNullException("declarationConstructor");
            }

            if (formDefaultsRepository == null)
            {
                throw new ArgumentNullException("formDefaultsRepository");
            }

            if (licenseManager == null)
            {
                throw new ArgumentNullException("licenseManager");
            }

            this.applicationController = applicationController;
            this.formCatalog = formCatalog;
            this.view = view;
            this.payerRepository = payerRepository;
            this.helpPresenter = helpPresenter;
            this.declarationConstructor = declarationConstructor;
            this.formDefaultsRepository = formDefaultsRepository;
            this.licenseManager = licenseManager;

            // The list must exist before UpdateTaxDeclarationForms runs, because that method
            // starts by clearing it; without this line the constructor would fail with a
            // NullReferenceException.
            this.TaxDeclarationForms = new BindingListEx<TaxDeclarationForm>();
            this.UpdateTaxDeclarationForms();

            // Attaching comes last, so the presenter handed to the view already has its fields and
            // its list of forms in place.
            view.AttatchPresenter(this);
        }

        /// <summary>
        /// Gets or sets List of supported tax forms.
        /// </summary>
        public BindingListEx<TaxDeclarationForm> TaxDeclarationForms { get; set; }

        /// <summary>
        /// Open selected form for modification and create tax declaration out of it.
        /// </summary>
        public void Fill()
        {
            // The view's selection drives the action; with nothing selected the method does
            // nothing and shows no message.
            BindingListEx<TaxDeclarationForm> selected = this.view.SelectedTaxDeclarationForms;
            if (selected.Count > 0)
            {
                try
                {
                    // Only the last selected form is used: with three rows selected, index 2 is
                    // taken and the other two are ignored.
                    TaxDeclarationForm declarationForm = selected[selected.Count - 1];

                    eDeklaracje.TaxDeclarationFormContracts.ITaxDeclarationFormType formType;

                    // A single registered version is used directly; any other count, zero
                    // included, sends the type's versions through the same sorting as the main
                    // list and asks the user to pick one.
                    if (this.formCatalog.GetFormTypeVersionCount(declarationForm.Type) == 1)
                    {
                        formType = this.formCatalog.GetFormType(declarationForm.Type);
                    }
                    else
                    {
                        var formTypeSelectResult =
                            view.ShowFormTypeVersionSelect(
                                this.GetTaxDeclarationFormsEnumerable(this.formCatalog.GetFormTypeVersions(declarationForm.Type)));

                        // A null result means no version was picked, so no declaration is built.
                        if (formTypeSelectResult == null)
                        {
                            return;
                        }
                        else
                        {
                            // The picked entry replaces the selection, so its exact type and
                            // version number feed GetFormType.
                            declarationForm = formTypeSelectResult;
                            formType = this.formCatalog.GetFormType(declarationForm.Type, declarationForm.VersionNumber);
                        }
                    }

                    // Defaults are looked up per tax payer, form type and version, so defaults
                    // saved for another version of the same form are not applied here.
                    IList<TaxDeclarationFormField> defaultValues =
                        this.formDefaultsRepository.GetDefaultValues(
                        ApplicationController.TaxPayer.Id,
                        formType.Type,
                        formType.Version);

                    // ToDictionary throws on a repeated field name; that ArgumentException is
                    // caught below and reported as a general edit error.
                    var fieldValues = defaultValues.ToDictionary(defaultVal => defaultVal.FieldName, defaultVal => defaultVal.Value);

                    var taxDeclarationForm = formType.CreateFromDictionary(fieldValues);

                    // The declaration is built from the form object created from the defaults,
                    // with an empty string passed as the second argument.
                    TaxDeclaration taxDeclaration =
                        this.declarationConstructor.ConstructTaxDeclaration(taxDeclarationForm, string.Empty);

                    //// Show informational message about setting Authorized person if not yet entered and not turned off.
                    if (ApplicationController.SigningAuthorizedPerson == null)
                    {
                        // The hint is only prepared when no signing authorized person is set, and
                        // it is shown before the preview is opened.
                        var messagePresenter = applicationController.GetPresenter<IMessageNotShowAgainPresenter>();
                        messagePresenter.Information =
                            NotShowAgainMessages.SIGNING_AUTHORIZED_PERSON_MESSAGE;
                        messagePresenter.Caption = NotShowAgainMessages.SIGNING_AUTHORIZED_PERSON_MESSAGE_CAPTION;
                        messagePresenter.ConfigurationKey = "nsMsgAuthorizedPerson";
                        messagePresenter.ShowView();
                    }

                    ////Open form for modification.
                    var previewPres = this.applicationController.GetPresenter<ITaxDeclarationPreviewPresenter>();
                    // The preview receives both the declaration and the resolved form type, since
                    // the type carries the version chosen above.
                    previewPres.TaxDeclaration = taxDeclaration;
                    previewPres.TaxDeclarationFormType = formType;
                    previewPres.ShowView();
                }
                catch (System.Runtime.InteropServices.COMException e)
                {
                    // COM failures get their own message; this handler must stay ahead of the
                    // general one because COMException derives from Exception.
                    var errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                    errorPresenter.SetError(
                        FormManagementViewMessages.ERROR_EDIT_DECLARATION_COMERROR,
                        ViewMessages.ERROR,
                        e);
                    errorPresenter.ShowView();
                }
                catch (Exception e)
                {
                    // Any other failure in the steps above, from the catalog, repository, form
                    // creation or presenters, is shown through the error presenter instead of
                    // leaving the method.
                    var errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
                    errorPresenter.SetError(
                        FormManagementViewMessages.ERROR_EDIT_DECLARATION,
                        ViewMessages.ERROR,
                        e);
                    errorPresenter.ShowView();
                }
            }
        }

        /// <summary>
        /// Edit default values for the form.
        /// </summary>
        public void EditDefaults()
        {
            // Uses the same selection and version resolution as Fill but without a try block, so
            // exceptions from the catalog or presenters propagate to the caller.
            BindingListEx<TaxDeclarationForm> selected = this.view.SelectedTaxDeclarationForms;
            if (selected.Count > 0)
            {
                TaxDeclarationForm declarationForm = selected[selected.Count - 1];

                eDeklaracje.TaxDeclarationFormContracts.ITaxDeclarationFormType formType;

                if (this.formCatalog.GetFormTypeVersionCount(declarationForm.Type) == 1)
                {
                    formType = this.formCatalog.GetFormType(declarationForm.Type);
                }
                else
                {
                    var result =
                        view.ShowFormTypeVersionSelect(
                            this.GetTaxDeclarationFormsEnumerable(this.formCatalog.GetFormTypeVersions(declarationForm.Type)));
                    if (result == null)
                    {
                        return;
                    }
                    else
                    {
                        declarationForm = result;
                        formType = this.formCatalog.GetFormType(declarationForm.Type, declarationForm.VersionNumber);
                    }
                }

                // Only the resolved form type is handed over; the defaults presenter is given no
                // payer or field values here.
                var presenter = applicationController.GetPresenter<ITaxDeclarationDefaultsPresenter>();
                presenter.TaxDeclarationFormType = formType;
                presenter.ShowView();
            }
        }

        /// <summary>
        /// Shows information about getting paid version of module.
        /// </summary>
        /// <param name="declarationForm">Declaration form to start module for.</param>
        public void ShowPurchaseInformation(TaxDeclarationForm declarationForm)
        {
            // Launches the purchase page through the operating system shell, which opens it in the
            // default browser.
            Process.Start("http://www.shop.example/purchase/");
        }

        /// <summary>
        /// Show view UI.
        /// </summary>
        public void ShowView()
        {
            this.view.ShowDialog();
        }

        /// <summary>
        /// Displays application help window.
        /// </summary>
        public void ShowHelp()
        {
            //ShowHelp may throw exception if help view is not registered (as in plugin scenario)
            try
            {
                // All exceptions are swallowed, so a failure of the help view never reaches the
                // form management view.
                this.helpPresenter.ShowView();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Close view UI.
        /// </summary>
        public void CloseView()
        {
            this.view.Close();
        }

        /// <summary>
        /// Rebuilds the list in place with Clear and AddRange instead of assigning a new list, so
        /// anything holding the existing instance keeps seeing the current contents.
        /// </summary>
        private void UpdateTaxDeclarationForms()
        {
            this.TaxDeclarationForms.Clear();
            var formTypes = this.GetTaxDeclarationFormsEnumerable(this.formCatalog.GetModuleDeclaractionsFormTypes());
            this.TaxDeclarationForms.AddRange(formTypes);
        }

        /// <summary>
        /// Sorts by display name, then by version descending, so the newest version of each form
        /// comes first: types A v2, B v1, A v1 become A v2, A v1, B v1. The query is deferred, so
        /// the license manager is asked for IsLicensed each time the sequence is enumerated, not
        /// when this method returns.
        /// </summary>
        private IEnumerable<TaxDeclarationForm> GetTaxDeclarationFormsEnumerable(IEnumerable<eDeklaracje.TaxDeclarationFormContracts.ITaxDeclarationFormType> types)
        {
            return types.OrderBy(formType => formType.DisplayName).ThenByDescending(formType => formType.Version).Select(
                    formType => new TaxDeclarationForm
                    {
                        Type = formType.Type,
                        BaseType = formType.BaseType,
                        Name = formType.DisplayName,
                        Description = formType.Description,
                        ValidSince = formType.ValidSince,
                        VersionNumber = formType.Version,
                        VersionDescription = formType.VersionDescription,
                        IsLicensed = this.licenseManager.IsFormTypeLicensed(formType.Type)
                    });
        }
    }
}
