/*
 * A base form for XML previews: subclasses add their buttons with AddButton and put the document
 * in with ShowXml.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace eDeklaracje.Common.Controls
{
    /// <summary>
    /// Layout of the XML preview windows: the XML read-only over a row of buttons, Close first.
    /// </summary>
    public class XmlPreviewViewBase : Form
    {
        /// <summary>
        /// Right-to-left flow puts the first button added, Close, at the right edge and later
        /// buttons to its left.
        /// </summary>
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
        /// <summary>
        /// Monospaced and unwrapped so the XML's indentation and long lines keep their columns.
        /// </summary>
        protected readonly TextBox text = new TextBox
        {
            Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 9),
        };

        protected XmlPreviewViewBase(string caption, Size clientSize)
        {
            Text = caption;
            ClientSize = clientSize;
            StartPosition = FormStartPosition.CenterScreen;

            CancelButton = AddButton("Zamknij", Close);
            // The text box is added first so it docks last and fills the space above the button
            // row.
            Controls.Add(text);
            Controls.Add(buttons);
        }

        protected Button AddButton(string caption, Action click)
        {
            var button = new Button { Text = caption, Size = new Size(110, 27) };
            button.Click += (s, e) => click();
            buttons.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Shows the XML from its start.
        /// </summary>
        protected void ShowXml(string xml)
        {
            text.Text = xml;
            // Leaves the caret at the start with nothing selected.
            text.Select(0, 0);
        }
    }
}
