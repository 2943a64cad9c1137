/*
 * Presenter contract for an error dialog showing a caption, a message and an exception. Note that
 * SetError takes the message before the caption.
 */
using System;

namespace ePuap.Presentation.Module.ErrorPres
{
    public interface IErrorPresenter
    {
        string Caption { get; set; }
        string Message { get; set; }
        Exception Error { get; set; }

        void SetError(string message, string caption, Exception error);
        void ShowView();
    }
}
