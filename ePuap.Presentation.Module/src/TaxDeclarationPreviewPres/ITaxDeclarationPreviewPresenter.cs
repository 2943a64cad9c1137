/*
 * Presenter contract for previewing an ePUAP document of a given form type. It also supports a
 * splash screen and can show the view modal or modeless over a parent. Save takes an Acrobat
 * process id and returns a success flag.
 */
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Common.SplashPres;
using eDeklaracje.Entities;
using eDeklaracje.TaxDeclarationFormContracts;

namespace ePuap.Presentation.Module.TaxDeclarationPreviewPres
{
    public interface ITaxDeclarationPreviewPresenter : ISplashSupportView
    {
        EPuapDocument EPuapDocument { get; set; }
        ITaxDeclarationFormType TaxDeclarationFormType { get; set; }
        void RefreshPDF();
        void ShowView();
        void ShowView(bool modal, IWin32Window parent);
        void Close();
        bool Save(int acrobatProcessId);
    }
}
