using System;

namespace Jpk.Presentation.Module.ErrorPres
{
    /// <summary>
    /// Error dialog showing a message, a caption and an optional exception.
    /// </summary>
    public interface IErrorPresenter
    {
        string Caption { get; set; }
        string Message { get; set; }
        Exception Error { get; set; }

        void SetError(string message, string caption, Exception error);
        void ShowView();
    }
}
