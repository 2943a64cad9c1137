/*
 * Prints a set of stored tax declarations, one at a time, on the printer selected in the view.
 * Setting the declaration collection switches the view's delivery-note option on or off. ShowView
 * caches the application's signing authorised person before opening the dialog, and later prints
 * use it for declarations that were never signed. For each declaration, the form type is looked up
 * in the catalog, narrowed to one version when several exist, and built from the declaration XML.
 * It is then printed with its signature and status details, while declarations whose type is
 * unknown are counted and reported once as an error.
 */
using System.Collections.Generic;
using System.Linq;
using eDeklaracje.Common;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using eDeklaracje.TaxDeclarationFormContracts;
using eDeklaracje.Configurator;
using System;

namespace eDeklaracje.Presentation.PrintPres
{
    public class PrintPresenter : IPrintPresenter
    {
        /* private member fields */
        private ICollection<TaxDeclaration> taxDeclarations;

        /* private readonly member fields */
        private readonly IPrintView view;
        private readonly IPrintManager printManager;

        /// <summary>
        /// Filled only by ShowView; until then it is null and unsigned declarations print without
        /// signer details.
        /// </summary>
        private SigningAuthorizedPerson authorisedPerson = null;

        public PrintPresenter(IPrintView view, IPrintManager printManager)
        {
            if (view == null) throw new ArgumentNullException("view");
            if (printManager == null) throw new ArgumentNullException("printManager");

            this.view = view;
            this.printManager = printManager;

            view.AttatchPresenter(this);
        }

        public ICollection<TaxDeclaration> TaxDeclarations
        {
            get { return taxDeclarations; }
            set
            {
                taxDeclarations = value;
                // The value must not be null, because Any would throw. The option is enabled when
                // at least one declaration has a delivery note, so two declarations with one note
                // give true.
                view.PrintDeliveryNoteEnabled = taxDeclarations.Any(dec => dec.DeliveryNote != null);
            }
        }

        public void PrintTaxDeclaration()
        {
            int unsupportedCount = 0;
            // The collection must have been set beforehand; an empty one prints nothing and shows
            // no message.
            if (this.taxDeclarations.Count > 0)
            {
                foreach (TaxDeclaration taxDeclaration in taxDeclarations)
                {
                    var type = ApplicationController.TaxDeclarationFormTypeCatalog.GetFormType(taxDeclaration.TaxDeclarationType);
                    if (type != null)
                    {
                        // When the catalog holds more than one version of this type, the type
                        // reads the version from the declaration XML and the catalog is asked
                        // again for that exact version. With a single version, the first lookup is
                        // used as it is.
                        if (ApplicationController.TaxDeclarationFormTypeCatalog.GetFormTypeVersionCount(type.Type) > 1)
                        {
                            int taxDeclarationVersion = type.SelectVersion(taxDeclaration.XmlTaxDeclaration);
                            type = ApplicationController.TaxDeclarationFormTypeCatalog.GetFormType(type.Type, taxDeclarationVersion);
                        }

                        ITaxDeclarationForm taxForm = type.CreateFromXML(taxDeclaration.XmlTaxDeclaration);

                        SignatureInformation signatureInformation;

                        // A signed declaration supplies its own signer name and date. Otherwise
                        // the cached authorised person, if any, fills name, surname and telephone,
                        // and no date is set.
                        if (taxDeclaration.SignDate.HasValue)
                        {
                            signatureInformation = new SignatureInformation(taxDeclaration.SignerFullName);
                            signatureInformation.SignatureDate = taxDeclaration.SignDate;
                        }
                        else
                        {
                            signatureInformation = new SignatureInformation();

                            if (authorisedPerson != null)
                            {
                                signatureInformation.Name = authorisedPerson.Name;
                                signatureInformation.Surname = authorisedPerson.Surname;
                                signatureInformation.Telephone = authorisedPerson.Telephone;
                            }
                        }

                        if (!String.IsNullOrEmpty(taxDeclaration.ReferenceNumber))
                        {
                            signatureInformation.ReferenceNumber = taxDeclaration.ReferenceNumber;
                        }
                        // Only a positive status number is copied, so zero leaves the field unset.
                        if (taxDeclaration.StatusNumber > 0)
                        {
                            signatureInformation.StatusNumber = taxDeclaration.StatusNumber.ToString();
                        }
                        if (!String.IsNullOrEmpty(taxDeclaration.StatusDescription))
                        {
                            signatureInformation.StatusDescription = taxDeclaration.StatusDescription;
                        }

                        printManager.PritTaxDeclaration(taxForm, signatureInformation, view.PrinterName);
                    }
                    else
                    {
                        // An unknown type is skipped, and the remaining declarations still print.
                        unsupportedCount++;
                    }
                }
            }

            // One message is shown no matter how many declarations were skipped.
            if (unsupportedCount > 0)
            {
                view.ShowMessage(PrintViewMessages.ERROR_SOME_DECLARATIONS_ARE_OF_UNSUPPORTED_TYPE,
                    ViewMessages.ERROR, MessageType.Error);
            }
        }

        public void PrintDeliveryNote()
        {
            if (this.taxDeclarations.Count > 0)
            {
                foreach (TaxDeclaration taxDeclaration in this.taxDeclarations)
                {
                    if (taxDeclaration.DeliveryNote != null)
                    {
                        // Declarations without a delivery note are passed over silently.
                        printManager.PrintDeliveryNote(taxDeclaration, view.PrinterName);
                    }
                }
            }
        }

        public void Close()
        {
            this.view.Close();
        }

        public void ShowView()
        {
            // Read again on every show, so a change to the authorised person applies to the next
            // dialog.
            authorisedPerson = ApplicationController.SigningAuthorizedPerson;
            this.view.ShowDialog();
        }
    }
}
