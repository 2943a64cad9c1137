/*
 * Maps a MessageType to the message box's buttons and icon and returns the button the user
 * pressed, so callers compare the result with DialogResult.Yes, No or Cancel.
 */
using System.Windows.Forms;

namespace eDeklaracje.Common
{
    /// <summary>
    /// Shows a message box whose icon and buttons follow the message type.
    /// </summary>
    public static class MessageDialog
    {
        public static DialogResult Show(IWin32Window owner, string message, string title, MessageType type)
        {
            switch (type)
            {
                case MessageType.Warning:
                    return MessageBox.Show(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                case MessageType.Error:
                    return MessageBox.Show(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Question and YesNo show the same Yes/No box.
                case MessageType.Question:
                case MessageType.YesNo:
                    return MessageBox.Show(owner, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                case MessageType.YesNoCancel:
                    return MessageBox.Show(owner, message, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Information and any other type get a single OK button with the information icon.
                default:
                    return MessageBox.Show(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
