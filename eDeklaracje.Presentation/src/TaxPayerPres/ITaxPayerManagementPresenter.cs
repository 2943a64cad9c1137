/*
 * Taxpayer manager presenter, which is also a splash-support source. It exposes the taxpayers as a
 * bindable list along with the current selection, offers add, edit and delete, chooses the active
 * taxpayer, and has ViewChangedTaxPayer for changes in the view. ShowView takes a taskbar flag and
 * an owner window.
 */
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;
using eDeklaracje.Presentation.SplashPres;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    public interface ITaxPayerManagementPresenter : ISplashSupportView
    {
        BindingListEx<TaxPayer> TaxPayers { get; }
        TaxPayer SelectedTaxPayer { get; }

        void UpdateTaxPayers();

        void Add();
        void Delete();
        void Edit();
        void ShowSigningAuthorisedPeopleView();

        void ChooseTaxPayer();
        void ViewChangedTaxPayer();

        void ShowView(bool showInTaskbar, IWin32Window parent);

        void Cancel();
        void ShowHelp();
    }
}
