using System;
using System.Drawing;
using System.Windows.Forms;

namespace ePuap.Presentation.Module.XmlPreviewPres
{
    /// <summary>
    /// The presenter's text (document header and XML) read-only, with copy and help.
    /// </summary>
    public class XmlPreviewView : Form, IXmlPreviewView
    {
        private readonly TextBox text = new TextBox
        {
            Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, BackColor = SystemColors.Window,
            Font = new Font(FontFamily.GenericMonospace, 9)
        };
        private IXmlPreviewPresenter presenter;

        public XmlPreviewView()
        {
            Text = "Podgląd XML dokumentu";
            ClientSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterScreen;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            CancelButton = AddButton(buttons, "Zamknij", Close);
            AddButton(buttons, "Pomoc", () => presenter.ShowHelp());
            AddButton(buttons, "Kopiuj", () => presenter.CopyToClipboard());
            Controls.Add(text);
            Controls.Add(buttons);
            Load += (s, e) =>
            {
                text.Text = presenter.XmlText;
                text.Select(0, 0);
            };
        }

        private static Button AddButton(Control parent, string caption, Action click)
        {
            var button = new Button { Text = caption, Size = new Size(110, 27) };
            button.Click += (s, e) => click();
            parent.Controls.Add(button);
            return button;
        }

        public void AttachPresenter(IXmlPreviewPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }
    }
}
