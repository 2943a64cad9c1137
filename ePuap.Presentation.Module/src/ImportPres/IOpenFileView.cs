/*
 * View contract for the file-open dialog, giving the chosen path and showing titled messages.
 */
namespace ePuap.Presentation.Module.ImportPres
{
    public interface IOpenFileView
    {
        string Path { get; }

        void AttachPresenter(IOpenFilePresenter presenter);

        void ShowDialog();

        void ShowMessage(string message, string title);
    }
}
