/*
 * Error dialog presenter. The caption, message and exception can be set one by one or together
 * through SetError, and ShowView displays them.
 */
using System;

namespace eDeklaracje.Presentation.ErrorPres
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
