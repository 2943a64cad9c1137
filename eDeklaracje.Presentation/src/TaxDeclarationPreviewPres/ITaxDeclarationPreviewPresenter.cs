/*
 * Declaration preview presenter, which a splash presenter can use as an ISplashSupportView. It
 * holds the declaration and its form type, refreshes the PDF, shows itself modally or modelessly,
 * and has a Save that takes a process id and returns a bool.
 */
using eDeklaracje.Entities;
using eDeklaracje.Presentation.SplashPres;
using eDeklaracje.TaxDeclarationFormContracts;

namespace eDeklaracje.Presentation.TaxDeclarationPreviewPres
{
    public interface ITaxDeclarationPreviewPresenter : ISplashSupportView
	{
        TaxDeclaration TaxDeclaration { get; set; }
        ITaxDeclarationFormType TaxDeclarationFormType { get; set; }

        void RefreshPDF();
		void ShowView();
        void ShowView(bool modal, System.Windows.Forms.IWin32Window parent);
        void Close();
        bool Save(int acrobatProcessId);
	}
}
