using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Common.Controls;

namespace ePuap.Presentation.Module.TaxDeclarationPreviewPres
{
    /// <summary>
    /// The document's PDF in the Acrobat control with the document's name; Save hands the
    /// viewer's process to the presenter, which reads the filled form's data from it (or, for the
    /// viewer inside the program, stores the data shown).
    /// </summary>
    public class TaxDeclarationPreviewView : Form, ITaxDeclarationPreviewView
    {
        private readonly AxAcroPDFLib.AxAcroPDF pdf = new AxAcroPDFLib.AxAcroPDF { Dock = DockStyle.Fill };
        private readonly TextBox name = new TextBox { MaxLength = 255 };
        private readonly Label comment = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.DarkBlue };
        private readonly Button save;
        private ITaxDeclarationPreviewPresenter presenter;

        public TaxDeclarationPreviewView()
        {
            Text = "Dokument ePUAP";
            ClientSize = new Size(900, 680);
            StartPosition = FormStartPosition.CenterScreen;

            var top = new Panel { Dock = DockStyle.Top, Height = 36 };
            top.Controls.Add(new Label { Text = "Nazwa dokumentu:", Location = new Point(8, 10), AutoSize = true });
            name.SetBounds(130, 6, 500, 23);
            top.Controls.Add(name);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            CancelButton = AddButton(buttons, "Zamknij", () => presenter.Close());
            AddButton(buttons, "Odśwież", () => presenter.RefreshPDF());
            save = AddButton(buttons, "Zapisz", () => presenter.Save(ViewerProcessId()));
            Controls.AddRange(new Control[] { pdf, comment, top, buttons });
            Load += (s, e) => presenter.RefreshPDF();
        }

        private static Button AddButton(Control parent, string text, Action click)
        {
            var button = new Button { Text = text, Size = new Size(110, 27) };
            button.Click += (s, e) => click();
            parent.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// The process of the window Acrobat shows the document in; 0 when the viewer draws inside
        /// this program (the stand-in, and Mono, which has no user32).
        /// </summary>
        private int ViewerProcessId()
        {
            try
            {
                IntPtr viewer = WinAPI.GetWindow(pdf.Handle, WinAPI.GetWindow_Cmd.GW_CHILD);
                uint processId;
                if (viewer != IntPtr.Zero && WinAPI.GetWindowThreadProcessId(viewer, out processId) != 0 && processId != Process.GetCurrentProcess().Id)
                    return (int)processId;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
            }
            return 0;
        }

        public string PdfFilePath { get; set; }

        public bool EditEnabled
        {
            get { return save.Enabled; }
            set { save.Enabled = value; name.ReadOnly = !value; }
        }

        public string Comment { get { return comment.Text; } set { comment.Text = value; } }
        public string TaxDeclarationName { get { return name.Text.Trim(); } set { name.Text = value; } }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        public void RefreshPdfPreview()
        {
            pdf.LoadFile(PdfFilePath);
        }

        public void AttatchPresenter(ITaxDeclarationPreviewPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }
    }
}
