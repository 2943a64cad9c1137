/*
 * Shows a modal progress window while a piece of work, Logika, runs on a background thread started
 * when the form is first shown. The work receives the form itself as its progress reporter and
 * calls the Report methods from that thread. Each call updates the counters and posts the new text
 * and bar values to the UI thread with BeginInvoke. Cancelling only raises a flag that the work
 * has to poll through IsCancellationPending. When the work returns or throws, Run posts the result
 * back and closes the form.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Common.Controls;

namespace eDeklaracje.Presentation.ProgressReportPres
{
    /// <summary>
    /// Progress dialog: runs Logika on a worker thread once shown and closes with OK (Wynik set),
    /// Cancel (the user cancelled) or Abort (Blad holds what Logika threw).
    /// </summary>
    public class ProgressReportView : Form, IProgressReportView, IProgressReporter
    {
        private readonly Label information = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top, Height = 22 };
        private readonly Button cancel = new Button { Text = "Anuluj", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
        /// <summary>
        /// Written on the UI thread by the cancel button and read on the worker thread, hence
        /// volatile.
        /// </summary>
        private volatile bool cancellationPending;
        private int steps;
        private int done;
        private string lastMessage = string.Empty;

        public ProgressReportView()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ClientSize = new Size(420, 110);
            Padding = new Padding(10);
            cancel.Location = new Point(ClientSize.Width - cancel.Width - 10, ClientSize.Height - cancel.Height - 8);
            // The button is disabled after the first click, and the flag is never cleared.
            cancel.Click += (sender, e) => { cancellationPending = true; cancel.Enabled = false; };
            Controls.Add(cancel);
            Controls.Add(progressBar);
            Controls.Add(information);
            // Starting on Shown means the window handle already exists when the worker makes its
            // first BeginInvoke call.
            Shown += (sender, e) => new Thread(Run) { IsBackground = true }.Start();
        }

        public PracaZRaportem Logika { get; set; }
        public Exception Blad { get; private set; }
        public object Wynik { get; private set; }
        public string InformacjaFormat { get; set; }
        public string InformacjaPoczatkowa { get { return information.Text; } set { information.Text = value; } }
        public ProgressBarStyle StylPaskaPostepu { get { return progressBar.Style; } set { progressBar.Style = value; } }
        public bool MoznaAnulowac { get { return cancel.Visible; } set { cancel.Visible = value; } }

        private void Run()
        {
            DialogResult result;
            try
            {
                Wynik = Logika(this);
                // A cancel requested during the work turns the result into Cancel even if Logika
                // finished; Wynik still keeps what Logika returned.
                result = cancellationPending ? DialogResult.Cancel : DialogResult.OK;
            }
            catch (Exception ex)
            {
                Blad = ex;
                // Wynik is not assigned in this case, and the exception is not rethrown; callers
                // read it from Blad.
                result = DialogResult.Abort;
            }
            // Closing has to happen on the UI thread, so the result is posted there.
            BeginInvoke(new MethodInvoker(() => { DialogResult = result; Close(); }));
        }

        private void ShowProgress()
        {
            // The text is built on the worker thread. Placeholders are {0} message, {1} steps done
            // and {2} total steps; for example the format "{0} {1}/{2}" with message "a.xml", 3
            // done and 10 steps gives "a.xml 3/10". Without a format only the message is shown.
            string text = string.IsNullOrEmpty(InformacjaFormat) ? lastMessage : string.Format(InformacjaFormat, lastMessage, done, steps);
            BeginInvoke(new MethodInvoker(() =>
            {
                information.Text = text;
                // Maximum is at least 1 so that zero steps still gives a valid bar, and Value is
                // capped at it: 10 steps with 12 done shows 10 of 10.
                progressBar.Maximum = Math.Max(steps, 1);
                progressBar.Value = Math.Min(done, progressBar.Maximum);
            }));
        }

        public void ReportStartWork(int liczbaKrokow)
        {
            steps = liczbaKrokow;
            done = 0;
            ShowProgress();
        }

        /// <summary>
        /// Adds the given number of steps to those done.
        /// </summary>
        public void ReportProgress(int kroki)
        {
            // Counts add up: ReportProgress(2) twice after ReportStartWork(10) shows 4 of 10.
            done += kroki;
            ShowProgress();
        }

        public void ReportMessage(string wiadomosc)
        {
            lastMessage = wiadomosc;
            ShowProgress();
        }

        public void ReportEndWork()
        {
            // Fills the bar however many steps were reported.
            done = steps;
            ShowProgress();
        }

        public bool IsCancellationPending()
        {
            return cancellationPending;
        }
    }
}
