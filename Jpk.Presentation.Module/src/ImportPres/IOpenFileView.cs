namespace Jpk.Presentation.Module.ImportPres
{
    /// <summary>
    /// File choice for the import; several files at once.
    /// </summary>
    public interface IOpenFileView
    {
        void AttachPresenter(IOpenFilePresenter presenter);
        void ShowDialog();
        void ShowMessage(string message, string title);
        string[] FilePaths { get; }
    }
}
