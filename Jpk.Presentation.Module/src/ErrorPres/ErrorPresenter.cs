/*
 * Builds an error text from a caller-supplied message and an optional exception, logs the
 * exception with that text through the injected logger, and shows the text in a modal error box.
 * SetError must run before ShowView, because ShowView reads only the stored Caption, Message and
 * Error.
 */
using System;
using System.Windows.Forms;
using System.Text;
using eDeklaracje.Common;

namespace Jpk.Presentation.Module.ErrorPres
{
    public class ErrorPresenter : IErrorPresenter
    {
        public IExceptionLogger logger;
        public string Caption { get; set; }
        public string Message { get; set; }
        public Exception Error { get; set; }

        public ErrorPresenter( IExceptionLogger logger)
        {
            // The logger is required up front because ShowView calls it without a null check
            // whenever an error is set.
            if( logger == null )
                throw new ArgumentNullException( "logger" );

            this.logger = logger;
        }

        public void SetError( string message, string caption, Exception error )
        {
            Caption = caption;
            Message = message;
            Error = error;
        }

        public void ShowView()
        {			
			StringBuilder msg = new StringBuilder();
			
			msg.Append( Message );
			if( Error != null )
            {
				// Exception details go on a second line after the message.
				msg.AppendLine().Append( "Szczegóły błędu: " ).Append( " " ).Append( Error.Message );		
			}
			
			string txt = msg.ToString();
            if( Error != null )
            {
                logger.LogException(Error, txt);
            }
					
			// wyświetlenie komunikatu
			MessageBox.Show( txt, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error );		
        }
    }
}
