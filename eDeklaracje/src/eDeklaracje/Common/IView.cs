/*
 * Basic view: shown modeless or as a dialog, optionally over a parent window, and closed.
 */
using System.Windows.Forms;

namespace eDeklaracje.Common
{
    /// <summary>
    /// Interfejs podstawowy widoku
    /// </summary>
    public interface IView
    {
        void Show();
        void Show(IWin32Window parent);
        void ShowDialog();
        void ShowDialog(IWin32Window parent);
        void Close();
    }
}
