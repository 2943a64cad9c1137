/*
 * Covers program start-up: a first-run configuration in a temp folder that must create the
 * built-in database, and the three outcomes of the progress dialog. Message boxes are answered by
 * a Windows Forms timer that finds the visible box by its type name and sets its DialogResult.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Presentation;
using eDeklaracje.Presentation.Controls;
using Xunit;
using Cfg = eDeklaracje.Configurator;

namespace eDeklaracje.Tests
{
    [Collection("Configuration")]
    public class StartTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "edekl-start-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Answers the next message box with the given button.
        /// </summary>
        private static void AnswerNextMessageBox(DialogResult answer)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The box is matched by type name; setting DialogResult on a form shown modally
                // closes it and makes the waiting call return that answer.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                timer.Dispose();
                box.DialogResult = answer;
            };
            timer.Start();
        }

        [Fact]
        public void FirstRunConfigurationCreatesTheBuiltInDatabaseAndIsKept()
        {
            Directory.CreateDirectory(folder);
            string exe = Path.Combine(folder, "ePodatnik.exe");
            // Right after this configuration the database is not ready. After Save, configuring
            // again with false must show FirstRun off, the database file under Data, and the
            // database ready.
            Cfg.Configurator.Configure(exe, exe, true);
            Assert.False(Program.DatabaseIsReady());

            var configurator = new ApplicationController().GetPresenter<IConfiguratorPresenter>();
            // Scheduled before Save because Save shows a message box that blocks until it is
            // answered; Yes lets it go on.
            AnswerNextMessageBox(DialogResult.Yes);
            Assert.True(configurator.Save());

            Cfg.Configurator.Configure(exe, exe, false);
            Assert.False(Cfg.Configurator.GetCurrentConfiguration().FirstRun);
            Assert.True(File.Exists(Path.Combine(folder, "Data", "eDeklaracje.sdf")));
            Assert.True(Program.DatabaseIsReady());
        }

        private static DialogResult Run(PracaZRaportem logic, out IProgressReportPresenter progress)
        {
            progress = new ApplicationController().GetPresenter<IProgressReportPresenter>();
            // Cancel is allowed so that the third case can press the dialog's cancel button.
            progress.AllowCancel = true;
            progress.Logic = logic;
            return progress.ShowView();
        }

        [Fact]
        public void ProgressDialogReturnsTheWorksResultItsErrorOrTheCancel()
        {
            IProgressReportPresenter progress;
            // A normal run returns OK and keeps the work's return value, here 42; a throwing run
            // returns Abort with the exception kept in Error.
            Assert.Equal(DialogResult.OK, Run(reporter => { reporter.ReportStartWork(2); reporter.ReportProgress(1); return 42; }, out progress));
            Assert.Equal(42, progress.Result);

            Assert.Equal(DialogResult.Abort, Run(reporter => { throw new InvalidOperationException("błąd"); }, out progress));
            Assert.IsType<InvalidOperationException>(progress.Error);

            PracaZRaportem cancelledByUser = reporter =>
            {
                // The reporter given to the work is the dialog form itself. The click goes through
                // Invoke so it runs on the form's thread; the work then sees IsCancellationPending
                // and returns null, giving Cancel and a null Result.
                var form = (Form)reporter;
                Button cancel = form.Controls.OfType<Button>().Single();
                form.Invoke(new MethodInvoker(cancel.PerformClick));
                return reporter.IsCancellationPending() ? null : (object)1;
            };
            Assert.Equal(DialogResult.Cancel, Run(cancelledByUser, out progress));
            Assert.Null(progress.Result);
        }
    }
}
