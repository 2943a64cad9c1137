using System;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Common.Controls;

namespace eDeklaracje.Presentation.ProgressReportPres
{
    /// <summary>
    /// Runs a piece of work under the progress dialog; after ShowView, Error holds what the work
    /// threw and Result what it returned.
    /// </summary>
    public class ProgressReportPresenter : IProgressReportPresenter
    {
        private readonly IProgressReportView view;

        public ProgressReportPresenter(IProgressReportView view)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            this.view = view;
            view.InformacjaFormat = string.Empty;
        }

        public string Text { get { return view.Text; } set { view.Text = value; } }
        public string InformationFormat { get { return view.InformacjaFormat; } set { view.InformacjaFormat = value; } }
        public string InformationOnStart { get { return view.InformacjaPoczatkowa; } set { view.InformacjaPoczatkowa = value; } }
        public Exception Error { get { return view.Blad; } }
        public object Result { get { return view.Wynik; } }
        public PracaZRaportem Logic { get { return view.Logika; } set { view.Logika = value; } }
        public ProgressBarStyle ProgressBarStyle { get { return view.StylPaskaPostepu; } set { view.StylPaskaPostepu = value; } }
        public bool AllowCancel { get { return view.MoznaAnulowac; } set { view.MoznaAnulowac = value; } }

        /// <summary>
        /// The dialog is always modal, so the calling thread waits in either case.
        /// </summary>
        public bool BlockParentThread { get; set; }
        public bool ShowInTaskbar { get { return view.ShowInTaskbar; } set { view.ShowInTaskbar = value; } }

        public DialogResult ShowView()
        {
            return view.ShowDialog();
        }

        public DialogResult ShowView(IWin32Window parentWindow)
        {
            return view.ShowDialog(parentWindow);
        }
    }
}
