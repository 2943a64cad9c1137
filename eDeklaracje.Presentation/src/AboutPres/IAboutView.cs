/*
 * View side of the about box: a presenter is attached to it, licensee data is set on it, and
 * ShowDialog displays it modally, returning the WinForms DialogResult.
 */
using eDeklaracje.Entities;
using System.Windows.Forms;

namespace eDeklaracje.Presentation.AboutPres
{
    public interface IAboutView
    {
        Licensee Licensee {get;set;}
        void AttachPresenter(IAboutPresenter presenter);
        DialogResult ShowDialog();
    }
}
