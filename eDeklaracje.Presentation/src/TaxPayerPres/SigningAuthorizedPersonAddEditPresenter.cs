using System;
using System.Windows.Forms;

using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    /// <summary>
    /// Add and edit dialog for one person authorised to sign. Without Person it adds a person of
    /// TaxPayerId; with Person it edits a copy, so a cancelled dialog leaves the original as it
    /// was. After a confirmed dialog Person holds the result with the original Id, taxpayer and
    /// selection.
    /// </summary>
    public class SigningAuthorizedPersonAddEditPresenter : ISigningAuthorizedPersonAddEditPresenter
    {
        private readonly ISigningAuthorizedPersonAddEditView view;

        public int TaxPayerId { get; set; }
        public SigningAuthorizedPerson Person { get; set; }

        public SigningAuthorizedPersonAddEditPresenter(ISigningAuthorizedPersonAddEditView view)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            this.view = view;
            view.AttatchPresenter(this);
        }

        public bool ShowView(IWin32Window hWnd)
        {
            SigningAuthorizedPerson source = Person ?? new SigningAuthorizedPerson { TaxPayerId = TaxPayerId };

            view.Person = new SigningAuthorizedPerson
            {
                Id = source.Id,
                TaxPayerId = source.TaxPayerId,
                Name = source.Name,
                Surname = source.Surname,
                PESEL = source.PESEL,
                Telephone = source.Telephone,
                IsSelected = source.IsSelected
            };

            if (view.ShowDialog(hWnd) != DialogResult.OK)
                return false;

            Person = view.Person;
            Person.Id = source.Id;
            Person.TaxPayerId = source.TaxPayerId;
            Person.IsSelected = source.IsSelected;
            return true;
        }
    }
}
