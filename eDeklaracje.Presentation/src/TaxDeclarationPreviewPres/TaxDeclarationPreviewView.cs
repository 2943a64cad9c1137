/*
 * Windows Forms view for the preview presenter. It lays out the viewer and the bars around it,
 * exposes its state through properties, and calls back on two events. Load renders the PDF through
 * RefreshPDF, and the Save button calls Save with the viewer's process id and refreshes only if
 * Save succeeded. The presenter must be attached before the form loads, because Load already calls
 * it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Common.Controls;

namespace eDeklaracje.Presentation.TaxDeclarationPreviewPres
{
    /// <summary>
    /// The declaration's PDF in the Acrobat control, under its name, the hint and the no-licence
    /// note; Save stores what is filled in the viewer (read from the Adobe Reader process showing
    /// it; without one, the viewer is the program's own and holds no filled data).
    /// </summary>
    public class TaxDeclarationPreviewView : Form, ITaxDeclarationPreviewView
    {
        private readonly AxAcroPDFMod viewer = new AxAcroPDFMod { Dock = DockStyle.Fill };
        private readonly TextBox nameBox = new TextBox { Dock = DockStyle.Fill, MaxLength = 255 };
        private readonly Label comment = new Label { Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleLeft };
        private readonly Label noLicense = new Label { Dock = DockStyle.Top, Height = 22, ForeColor = Color.DarkRed, TextAlign = ContentAlignment.MiddleLeft, Visible = false };
        private readonly Button save = new Button { Text = "Zapisz", Size = new Size(110, 27) };
        private ITaxDeclarationPreviewPresenter presenter;

        public TaxDeclarationPreviewView()
        {
            Text = "Deklaracja";
            ClientSize = new Size(900, 640);
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;

            var name = new Panel { Dock = DockStyle.Top, Height = 28, Padding = new Padding(4) };
            name.Controls.AddRange(new Control[] { nameBox, new Label { Text = "Nazwa deklaracji:", Dock = DockStyle.Left, AutoSize = true, TextAlign = ContentAlignment.MiddleLeft } });
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            var close = new Button { Text = "Zamknij", Size = new Size(110, 27), DialogResult = DialogResult.Cancel };
            // A false Save (missing name, no XML, refused after validation or a failed store)
            // leaves the shown PDF as it was.
            save.Click += (s, e) =>
            {
                if (presenter.Save(AcrobatProcessId()))
                    presenter.RefreshPDF();
            };
            buttons.Controls.AddRange(new Control[] { close, save });
            CancelButton = close;

            // The Fill viewer is added first and the docked bars after, because WinForms docks
            // from the end of the collection. The buttons take the bottom; from the top come the
            // name row, the hint and the no-licence note; the viewer fills what remains.
            Controls.Add(viewer);
            Controls.Add(noLicense);
            Controls.Add(comment);
            Controls.Add(name);
            Controls.Add(buttons);
            Load += (s, e) => presenter.RefreshPDF();
        }

        /// <summary>
        /// The process of the window Adobe Reader shows the form in; 0 when the viewer has no
        /// window of another process (the stand-in viewer, and Mono, which has no user32).
        /// </summary>
        private int AcrobatProcessId()
        {
            // Only a missing native library or entry point is caught and yields 0; any other
            // exception propagates to the Save click handler.
            try
            {
                // GW_CHILD returns the viewer control's first child window, and the process owning
                // that window is the one the presenter reads filled data from.
                IntPtr window = WinAPI.GetWindow(viewer.Handle, WinAPI.GetWindow_Cmd.GW_CHILD);
                uint processId;
                // No child window, a failed id lookup or a child owned by this same process all
                // fall through to 0.
                if (window != IntPtr.Zero && WinAPI.GetWindowThreadProcessId(window, out processId) != 0 && processId != Process.GetCurrentProcess().Id)
                    return (int)processId;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
            }
            return 0;
        }

        public void AttatchPresenter(ITaxDeclarationPreviewPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");
            this.presenter = presenter;
        }

        public string PdfFilePath { get; set; }

        public void RefreshPdfPreview()
        {
            // Loads whatever path the presenter last assigned, so PdfFilePath must be set before
            // this call.
            viewer.LoadFile(PdfFilePath);
        }

        public bool EditEnabled
        {
            get { return save.Enabled; }
            // Turning editing off disables both Save and the name box; the getter reports only
            // Save's state.
            set { save.Enabled = nameBox.Enabled = value; }
        }

        public bool ShowNoLicenseText
        {
            get { return noLicense.Visible; }
            set { noLicense.Visible = value; }
        }

        public string NoLicnseText
        {
            get { return noLicense.Text; }
            set { noLicense.Text = value; }
        }

        public string Comment
        {
            get { return comment.Text; }
            set { comment.Text = value; }
        }

        public string TaxDeclarationName
        {
            // Trimmed on read, so the presenter sees a name of only spaces as empty.
            get { return nameBox.Text.Trim(); }
            set
            {
                nameBox.Text = value;
                // The window title shows the name as it was set; later typing in the box does not
                // update it.
                Text = "Deklaracja: " + value;
            }
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }
    }
}
