/*
 * Import file dialog. The presenter reads the chosen Path and reports through ShowMessage;
 * ShowDialog returns nothing here.
 */
using System.Windows.Forms;

namespace eDeklaracje.Presentation.ImportPres
{
    public interface IOpenFileView
	{
		string Path { get; }
        void AttachPresenter(IOpenFilePresenter presenter);
        void ShowDialog();
		void ShowMessage(string message, string title);
	}
}
