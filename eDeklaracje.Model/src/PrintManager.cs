using System;
using eDeklaracje.Common;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Prints declarations and their receipts (UPO) on a named printer.
    /// </summary>
    public interface IPrintManager
    {
        void PritTaxDeclaration(ITaxDeclarationForm taxDeclarationForm, SignatureInformation signatureInformation, string printerName);
        void PrintDeliveryNote(TaxDeclaration taxDeclaration, string printerName);
    }

    /// <summary>
    /// Prints the form plug-in's PDF of the declaration (marked when its form type is not
    /// licensed) and the UPO's PDF through PdfFilePrinter.
    /// </summary>
    public class PrintManager : IPrintManager
    {
        private readonly ILicenseManager licenseManager;

        public PrintManager(ILicenseManager licenseManager)
        {
            if (licenseManager == null)
                throw new ArgumentNullException("licenseManager");
            this.licenseManager = licenseManager;
        }

        public void PritTaxDeclaration(ITaxDeclarationForm taxDeclarationForm, SignatureInformation signatureInformation, string printerName)
        {
            Print(taxDeclarationForm.GetPdfFile(signatureInformation, licenseManager.IsFormTypeLicensed(taxDeclarationForm.Type.Type),
                signatureInformation.SignatureDate.HasValue), printerName);
        }

        public void PrintDeliveryNote(TaxDeclaration taxDeclaration, string printerName)
        {
            Print(new JpkDeliveryNoteCreator().GetDelivaryNoteFilePath(taxDeclaration.DeliveryNote).FullName, printerName);
        }

        private static void Print(string pdfPath, string printerName)
        {
            PdfFilePrinter.AdobeReaderPath = Configurator.Configurator.GetCurrentConfiguration().AcrobatPath;
            new PdfFilePrinter(pdfPath, printerName).Print();
        }
    }
}
