/*
 * Modal license-terms dialog, configured through the LicenseFileName property and shown with
 * ShowDialog.
 */
using System.Windows.Forms;

namespace eDeklaracje.Presentation.AboutPres
{
    public interface ILicenseTermsView
    {
        string LicenseFileName { get;set; }
        DialogResult ShowDialog();
    }
}
