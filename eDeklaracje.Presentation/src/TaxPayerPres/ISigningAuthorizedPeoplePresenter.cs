/*
 * Presenter for the people authorized to sign for one taxpayer, selected by TaxPayerId. The people
 * are kept in a bindable list that UpdatePeople refreshes, and ShowView takes the owner window.
 */
using System.Windows.Forms;

using eDeklaracje.Common;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    public interface ISigningAuthorizedPeoplePresenter
    {
        void Add();
        void Delete();
        void Edit();
        void SelectPerson();
        void ShowView(IWin32Window parentView);
        BindingListEx<SigningAuthorizedPerson> SigningAuthorisedPeople { get; }
        int TaxPayerId { get; set; }

        void UpdatePeople();
    }
}
