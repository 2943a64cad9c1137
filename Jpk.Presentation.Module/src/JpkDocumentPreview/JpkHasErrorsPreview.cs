/*
 * Shows a document that failed validation: the header filled from the parsed form, and a read-only
 * text box listing the validation messages.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Jpk.Forms;

namespace Jpk.Presentation.Module.JpkDocumentPreview
{
    /// <summary>
    /// Preview of a file that failed validation: its header and the errors found.
    /// </summary>
    public class JpkHasErrorsPreview : UserControl
    {
        private readonly JpkHeaderPreview header = new JpkHeaderPreview { Dock = DockStyle.Top };
        private readonly TextBox errors = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, ForeColor = Color.DarkRed };

        public JpkHasErrorsPreview()
        {
            // The Fill box is added before the Top header because WinForms docks the last added
            // control first. In this order the header takes the top strip and the errors take the
            // rest.
            Controls.Add(errors);
            Controls.Add(header);
        }

        public void ViewDocument(eDeklaracje.Entities.JpkDocument jpkDocument)
        {
            IJpkForm form = JpkFormCreator.CreateJpkForm(jpkDocument.JpkFile, jpkDocument.CustomName);
            header.ReadCommonData(form);
            errors.Text = "Plik kontrolny zawiera błędy i nie może zostać pokazany jako formularz:" + Environment.NewLine + Environment.NewLine +
                string.Join(Environment.NewLine, form.Validate());
        }
    }
}
