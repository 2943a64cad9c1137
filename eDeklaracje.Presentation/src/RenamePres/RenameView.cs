/*
 * Gives the shared rename dialog the declaration's title and label, and exposes its text box as
 * TaxDeclarationName.
 */
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Common.Controls;

namespace eDeklaracje.Presentation.RenamePres
{
    /// <summary>
    /// Dialog with the declaration's name; OK with an empty name is refused with a message.
    /// </summary>
    public class RenameView : RenameViewBase, IRenameView
    {
        public RenameView()
            : base(TaxDeclarationRenameViewMessages.SAVE_TITLE, "Nazwa deklaracji:")
        {
            ok.Click += (s, e) =>
            {
                // The getter trims, so spaces alone are refused and the presenter gets the name
                // without leading or trailing spaces.
                if (TaxDeclarationName.Length > 0)
                    DialogResult = DialogResult.OK;
                else
                    MessageDialog.Show(this, TaxDeclarationRenameViewMessages.SAVE_MISSING_DECLARATION_NAME, TaxDeclarationRenameViewMessages.SAVE_TITLE, MessageType.Warning);
            };
        }

        public string TaxDeclarationName
        {
            get { return nameBox.Text.Trim(); }
            set { nameBox.Text = value; }
        }
    }
}
