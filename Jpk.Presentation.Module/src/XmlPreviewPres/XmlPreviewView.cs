/*
 * Builds a resizable preview window in code: one graphical tab, three read-only monospaced text
 * tabs, an optional licence notice and a row of buttons whose actions go to the attached
 * presenter. The presenter fills the text tabs through the string properties, and either supplies
 * the graphical control or removes that tab. GetVisibleXmlText returns the text of whichever tab
 * is selected, falling back to the file's XML. ShowSaveDocumentAs asks for a target path and
 * returns null when the user cancels.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using eDeklaracje.Common;

namespace Jpk.Presentation.Module.XmlPreviewPres
{
    /// <summary>
    /// Preview of a document: the form's graphical preview, then the XML of the file, of its
    /// signature and of its receipt (UPO) as text; copy and save act on the text shown.
    /// </summary>
    public class XmlPreviewView : Form, IXmlPreviewView
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly TabPage graphical = new TabPage("Podgląd");
        /// <summary>
        /// Each call to XmlBox builds a separate box, so the three tabs never share one control.
        /// </summary>
        private readonly TextBox jpkText = XmlBox(), signatureText = XmlBox(), upoText = XmlBox();
        private readonly Label noLicense = new Label { Dock = DockStyle.Top, Height = 36, ForeColor = Color.DarkRed, Visible = false };
        private IXmlPreviewPresenter presenter;

        public XmlPreviewView()
        {
            Text = "Podgląd pliku kontrolnego";
            ClientSize = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;

            tabs.TabPages.Add(graphical);
            tabs.TabPages.Add(Page("Plik kontrolny", jpkText));
            tabs.TabPages.Add(Page("Podpis", signatureText));
            tabs.TabPages.Add(Page("UPO", upoText));

            // Right-to-left flow puts the first button added, Zamknij, at the far right and the
            // last one, Kopiuj, at the far left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            // Close is passed as a method group, so this button closes the form directly. It is
            // also the CancelButton, so Escape closes the form too.
            var close = AddButton(buttons, "Zamknij", Close);
            AddButton(buttons, "Pomoc", () => presenter.ShowHelp());
            AddButton(buttons, "Zapisz XML...", () => presenter.SaveXmlToFile());
            AddButton(buttons, "Kopiuj", () => presenter.CopyToClipboard());
            CancelButton = close;

            // Docking is laid out starting from the last control added. The bottom button panel
            // and the top label therefore take their space first, and the tabs, added first, fill
            // what remains.
            Controls.Add(tabs);
            Controls.Add(noLicense);
            Controls.Add(buttons);
        }

        private static TextBox XmlBox()
        {
            // With word wrap off and both scroll bars on, each XML line stays on a single line of
            // the box.
            return new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 9) };
        }

        private static TabPage Page(string text, Control content)
        {
            var page = new TabPage(text);
            page.Controls.Add(content);
            return page;
        }

        private static Button AddButton(Control parent, string text, Action click)
        {
            var button = new Button { Text = text, Size = new Size(120, 27) };
            button.Click += (s, e) => click();
            parent.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// This is a plain flag; setting it changes no control in this class.
        /// </summary>
        public bool IsXmlTestJpkDocumentTooLargeToDisplay { get; set; }
        public string XmlTextJpkDocument { get { return jpkText.Text; } set { jpkText.Text = value; } }
        public string XmlTextSignature { get { return signatureText.Text; } set { signatureText.Text = value; } }
        public string XmlTextUPO { get { return upoText.Text; } set { upoText.Text = value; } }
        public string NoLicnseText { get { return noLicense.Text; } set { noLicense.Text = value; } }
        public bool ShowNoLicenseText { get { return noLicense.Visible; } set { noLicense.Visible = value; } }

        public void AttachPresenter(IXmlPreviewPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }

        public void HideJpkFormGraphicalPreview()
        {
            // Once removed, the page is no longer in the tab control, so a later
            // SetJpkFormGraphicalPreviewControl fills a page that is not shown.
            tabs.TabPages.Remove(graphical);
        }

        public void SetJpkFormGraphicalPreviewControl(Control control)
        {
            // Fill docking makes the supplied control take the whole page, and clearing first
            // leaves it as the page's only child.
            control.Dock = DockStyle.Fill;
            graphical.Controls.Clear();
            graphical.Controls.Add(control);
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        /// <summary>
        /// The text of the selected tab; the file's XML when the graphical preview is shown.
        /// </summary>
        public string GetVisibleXmlText()
        {
            // This looks for a TextBox among the selected page's direct children; the graphical
            // page has none unless the supplied preview control is itself a TextBox. With no tab
            // selected or no box found, the file's XML is returned: selecting UPO gives upoText,
            // while selecting Podgląd gives jpkText.
            TextBox box = tabs.SelectedTab == null ? null : tabs.SelectedTab.Controls.OfType<TextBox>().FirstOrDefault();
            return (box ?? jpkText).Text;
        }

        public string ShowSaveDocumentAs(string documentName)
        {
            // The suggested name gets ".xml" appended, e.g. "March" becomes "March.xml". A null
            // result means the user cancelled, and the using block disposes the dialog once the
            // path has been read.
            using (var dialog = new SaveFileDialog { Filter = "Pliki XML (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*", DefaultExt = "xml", FileName = documentName + ".xml" })
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
        }
    }
}
