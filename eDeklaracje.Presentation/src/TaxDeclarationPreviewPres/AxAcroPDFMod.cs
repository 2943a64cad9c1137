/*
 * Wraps the PDF viewer control so an AccessViolationException raised while handling a window
 * message is swallowed; other exceptions still propagate.
 */
using System.Windows.Forms;

namespace eDeklaracje.Presentation.TaxDeclarationPreviewPres
{
    public class AxAcroPDFMod : AxAcroPDFLib.AxAcroPDF
    {
        protected override void WndProc(ref Message m)
        {
            try
            {
                base.WndProc(ref m);
            }
            catch (System.AccessViolationException)
            {
            }
        }
    }
}
