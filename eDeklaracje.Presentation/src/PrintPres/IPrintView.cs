/*
 * Print dialog. It supplies PrinterName read-only, lets the presenter switch delivery-note
 * printing on or off, and reports problems through ShowMessage.
 */
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.PrintPres
{
    public interface IPrintView
	{
        bool PrintDeliveryNoteEnabled { get; set; }
        string PrinterName { get; }
		void ShowDialog();
        void Close();
        DialogResult ShowMessage(string message, string title, MessageType type);
    	void AttatchPresenter(IPrintPresenter printPresenter);
	}
}
