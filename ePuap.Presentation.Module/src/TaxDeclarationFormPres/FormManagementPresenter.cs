using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using eDeklaracje.Common;
using ePuap.Presentation.Module.ErrorPres;
using eDeklaracje.Entities;
using eDeklaracje.Common.Extensions;
using System.Reflection;
using System.ComponentModel;
using eDeklaracje.DataAccess.Contracts;
using ePuap.Presentation.Module.DocumentFileExportPres;
using ePuap.Model;
using eDeklaracje.Model;
using eDeklaracje.Model.Util;
using eDeklaracje.TaxDeclarationFormContracts;
using System.Runtime.InteropServices;
using ePuap.Presentation.Module.TaxDeclarationPreviewPres;
using ePuap.Presentation.Module.HelpPres;
using ePuap.Presentation.Module.DocumentDefaultsPres;

namespace ePuap.Presentation.Module.TaxDeclarationFormPres
{
  public class FormManagementPresenter: IFormManagementPresenter
  {
    private readonly IApplicationController applicationController;
    private readonly ITaxDeclarationFormTypeCatalog formCatalog;
    private readonly IFormManagementView view;
    private readonly ITaxPayerRepository payerRepository;
    private readonly ITaxDeclarationFormDefaultsRepository formDefaultsRepository;
    private readonly IHelpPresenter helpPresenter;
    private readonly ILicenseManager licenseManager;
    private readonly IEPuapDocumentConstructor declarationConstructor;

    public BindingListEx<TaxDeclarationForm> TaxDeclarationForms { get; set; }

    /// <summary>
    /// Tworzy prezentera zarządzania formularzami podatkowymi do wysyłania przez EPUAP.
    /// </summary>
    /// <param name="applicationController">Kontroler aplikacji, na potrzeby prezentera, w szczególności formatowania wyświetlanych dat.</param>
    /// <param name="formCatalog">Katalog typów formularzy e-deklaracji dostępnych w programie.</param>
    /// <param name="view">Interfejs użytkownika prezentera do zarządzania formularzami do wysyłania przez EPUAP.</param>
    /// <param name="payerRepository">Źródło danych dotyczących podatników.</param>
    /// <param name="declarationConstructor">Konstruktor dokumentów e-deklaracji, używany do wysyłania dokumentów przez EPUAP.</param>
    public FormManagementPresenter(IApplicationController applicationController, ITaxDeclarationFormTypeCatalog formCatalog, IFormManagementView view,
                                   ITaxPayerRepository payerRepository, IEPuapDocumentConstructor declarationConstructor, ITaxDeclarationFormDefaultsRepository formDefaultsRepository, ILicenseManager licenseManager,
                                   IHelpPresenter helpPresenter)
    {

      if (applicationController == null)
        throw new ArgumentNullException("applicationController");
      if (formCatalog == null)
        throw new ArgumentNullException("formCatalog");
      if (view == null)
        throw new ArgumentNullException("view");
      if (payerRepository == null)
        throw new ArgumentNullException("payerRepository");
      if (helpPresenter == null)
        throw new ArgumentNullException("helpPresenter");
      if (declarationConstructor == null)
        throw new ArgumentNullException("declarationConstructor");
      if (formDefaultsRepository == null)
        throw new ArgumentNullException("formDefaultsRepository");
      if (licenseManager == null)
        throw new ArgumentNullException("licenseManager");

      this.applicationController = applicationController;
      this.formCatalog = formCatalog;
      this.view = view;
      this.payerRepository = payerRepository;
      this.helpPresenter = helpPresenter;
      this.declarationConstructor = declarationConstructor;
      this.formDefaultsRepository = formDefaultsRepository;
      this.licenseManager = licenseManager;

      // The list is created before the view is attached, so the view binds to an already filled
      // collection.
      this.TaxDeclarationForms = new BindingListEx<TaxDeclarationForm>();
      UpdateTaxDeclarationForms();
      
      // Przekazanie do obiektu odpowiedzialnego za widok odpowiedniej referencji do tego prezentera, aby użytkownik mógł wywoływać akcję w prezenterze zainicjowane interfejsem użytkownika.
      view.AttatchPresenter(this);
    }

    /// <summary>
    /// Uzupełnia formularz wybranego formularza, podstawiając do niego podstawowe dane.
    /// </summary>
    public void Fill()
    {
      // Wybrany formularz podatkowy
      BindingListEx<TaxDeclarationForm> taxDeclarationFormSelection = view.SelectedTaxDeclarationForms;

      // Uruchom akcję jeden raz, dla ostatniego wybranego formularza
      if (taxDeclarationFormSelection.Count > 0)
      {
        // Everything from form type lookup to showing the preview sits in one try, so a failure at
        // any step ends in an error dialog rather than an unhandled exception.
        try
        {
          // Wybrany typ formularza
          TaxDeclarationForm declarationForm = taxDeclarationFormSelection[taxDeclarationFormSelection.Count - 1];

          // Interfejs typu formularza
          ITaxDeclarationFormType formType;

          // Formularz ma tylko jedną wersję
          if (formCatalog.GetFormTypeVersionCount(declarationForm.Type) == 1)
          {
            // Wybierz bieżącą wersję typu formularza jako parametr źródłowy
            formType = formCatalog.GetFormType(declarationForm.Type);
          }
          else
          {
            // The versions shown in the dialog pass through the same sorting as the main list: by
            // display name, then newest version first.
            IEnumerable<ITaxDeclarationFormType> formTypeVersions = formCatalog.GetFormTypeVersions(declarationForm.Type);

            // Wyświetl formularz wyboru wersji formularza
            TaxDeclarationForm selectedFormType = view.ShowFormTypeVersionSelect(GetTaxDeclarationFormsEnumerable(formTypeVersions));

            // Nie wybrano wersji formularza
            if (selectedFormType == null)
              return;

            // From here on the version chosen in the dialog replaces the list selection, so the
            // form type is resolved for that exact version.
            declarationForm = selectedFormType;

            // Wybierz wybraną wersję typu formularza jako parametr źródłowy
            formType = formCatalog.GetFormType(declarationForm.Type, declarationForm.VersionNumber);
          }

          // Defaults are keyed by the current taxpayer and by both type and version, so each
          // version of a form keeps its own saved values.
          IList<TaxDeclarationFormField> formDefaultValues = formDefaultsRepository.GetDefaultValues(
            applicationController.CurrentTaxPayer.Id, formType.Type, formType.Version);

          // Załaduj dane domyślne formularza z repozytorium
          Dictionary<string, string> formValues = formDefaultValues.
            ToDictionary(defaultVal => defaultVal.FieldName, defaultVal => defaultVal.Value);

          ITaxDeclarationForm form = formType.CreateFromDictionary(formValues);

          // The document is built with an empty string as its second argument.
          EPuapDocument document = declarationConstructor.ConstructEPuapDocument(form, String.Empty);

          ITaxDeclarationPreviewPresenter presenter = applicationController.GetPresenter<ITaxDeclarationPreviewPresenter>();
          // The preview presenter needs both the document and its form type set before ShowView is
          // called.
          presenter.EPuapDocument = document;
          presenter.TaxDeclarationFormType = formType;
          presenter.ShowView();
        }
        catch (COMException cx)
        {
          // COM failures get their own message because they point to the PDF viewer setup rather
          // than to the form data.
          IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
          errorPresenter.SetError("Wystąpił błąd w funkcji edycji dokumentu związany ze współpracą z programem Adobe Reader. " +
                                  "Upewnij się, że program Adobe Reader jest zaistalowany w wersji 8.0 lub nowszej, " +
                                  "oraz że w ustawieniach programu Adobe Reader jest włączone przeglądanie dokumentów z przeglądarki " +
                                  "(Adobe Reader -> Menu Edycja -> Preferencje -> Internet-> zaznaczyć wyświetl PDF w przeglądarce).", ViewMessages.ERROR, cx);
          errorPresenter.ShowView();
        }
        catch (Exception ex)
        {
          IErrorPresenter errorPresenter = applicationController.GetPresenter<IErrorPresenter>();
          errorPresenter.SetError("Wystąpił nieznany błąd w trakcie uruchamiania funkcji edycji dokumentu.", ViewMessages.ERROR, ex);
          errorPresenter.ShowView();
        }
      }
    }

    /// <summary>
    /// Opens the defaults editor for the last selected form, asking for a version only when the
    /// type has more than one; with nothing selected, or if the version dialog is cancelled,
    /// nothing happens.
    /// </summary>
    public void EditDefaults()
    {
      // Wybrany formularz podatkowy
      BindingListEx<TaxDeclarationForm> taxDeclarationFormSelection = view.SelectedTaxDeclarationForms;

      // Uruchom akcję jeden raz, dla ostatniego wybranego formularza
      if (taxDeclarationFormSelection.Count > 0)
      {
        // Wybrany typ formularza
        TaxDeclarationForm declarationForm = taxDeclarationFormSelection[taxDeclarationFormSelection.Count - 1];

        // Interfejs typu formularza
        ITaxDeclarationFormType formType;

        // Formularz ma tylko jedną wersję
        if (formCatalog.GetFormTypeVersionCount(declarationForm.Type) == 1)
        {
          // Wybierz bieżącą wersję typu formularza jako parametr źródłowy
          formType = formCatalog.GetFormType(declarationForm.Type);
        }
        else
        {
          // The versions shown in the dialog pass through the same sorting as the main list: by
          // display name, then newest version first.
          IEnumerable<ITaxDeclarationFormType> formTypeVersions = formCatalog.GetFormTypeVersions(declarationForm.Type);

          // Wyświetl formularz wyboru wersji formularza
          TaxDeclarationForm selectedFormType = view.ShowFormTypeVersionSelect(GetTaxDeclarationFormsEnumerable(formTypeVersions));

          // Nie wybrano wersji formularza
          if (selectedFormType == null)
            return;

          // From here on the version chosen in the dialog replaces the list selection, so the form
          // type is resolved for that exact version.
          declarationForm = selectedFormType;

          // Wybierz wybraną wersję typu formularza jako parametr źródłowy
          formType = formCatalog.GetFormType(declarationForm.Type, declarationForm.VersionNumber);
        }

        IDocumentDefaultsPresenter presenter = applicationController.GetPresenter<IDocumentDefaultsPresenter>();
        presenter.DocumentFormType = formType;
        presenter.ShowView();
      }
    }

    /// <summary>
    /// Przechodzi na stronę eksploratora z prośbą o oferte e-podatnika.
    /// </summary>
    /// <param name="declarationForm">Formularz dla którego będzie obsługiwane zdarzenie.</param>
    public void ShowPurchaseInformation(TaxDeclarationForm declarationForm)
    {
      // The form passed in is not used; the same offer page opens for every form.
      Process.Start("http://www.vendor.example/offer/");
    }

    public void ShowHelp()
    {
      // Any exception while opening help is swallowed, so a help failure never interrupts work in
      // this window.
      try
      {
        helpPresenter.ShowView();
      }
      catch
      {

      }
    }




    #region IPresenter Members

    /// <summary>
    /// The view is shown modally, so this call returns only after the window is closed.
    /// </summary>
    public void ShowView()
    {
      view.ShowDialog();
    }

    #endregion



    /// <summary>
    /// Zamyka widok prezentera.
    /// </summary>
    public void CloseView()
    {
      view.Close();
    }

    /// <summary>
    /// Uaktualnia kolekcję deklaracji i wysyłanych dokumentów EPUAP.
    /// </summary>
    private void UpdateTaxDeclarationForms()
    {
      // Clearing first means repeated calls replace the list instead of appending duplicates.
      TaxDeclarationForms.Clear();

      IEnumerable<TaxDeclarationForm> typesQuery = GetTaxDeclarationFormsEnumerable(formCatalog.GetModuleEPuapFormTypes());

      // AddRange enumerates the deferred query once, and this is the point at which license checks
      // run for the main list.
      TaxDeclarationForms.AddRange(typesQuery);
    }

    /// <summary>
    /// Pobiera kolekcję formatek e-deklaracji.
    /// </summary>
    private IEnumerable<TaxDeclarationForm> GetTaxDeclarationFormsEnumerable(IEnumerable<ITaxDeclarationFormType> types)
    {
      // The query is deferred: nothing is sorted or built until it is enumerated, and every
      // enumeration creates new TaxDeclarationForm objects and calls IsFormTypeLicensed again for
      // each type.
      IEnumerable<TaxDeclarationForm> declarationForms =
        types.OrderBy(formType => formType.DisplayName).
              ThenByDescending(formType => formType.Version).Select(
            formType =>
              new TaxDeclarationForm()
              {
                Type = formType.Type,
                BaseType = formType.BaseType,
                Name = formType.DisplayName,
                Description = formType.Description,
                ValidSince = formType.ValidSince,
                VersionNumber = formType.Version,
                VersionDescription = formType.VersionDescription,
                IsLicensed = licenseManager.IsFormTypeLicensed(formType.Type)
              });

      // Callers get the unevaluated query, so the license state is read at the moment they
      // enumerate it.
      return declarationForms;
    }

  }

}
