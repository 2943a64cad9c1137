/*
 * Drives the main window's dialogs through their presenters and real Windows Forms views. Each
 * test schedules an action with WhenShown and then calls the presenter's ShowView; the action
 * fills fields and clicks buttons by caption while the dialog is up. Recording view subclasses log
 * every message and answer Yes, and anything the scheduled action throws is kept in driveError and
 * asserted null afterwards. The tests cover database backup, key registration against a refusing
 * stub server, installing and choosing a signing certificate, and a message the user ticks never
 * to show again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using eDeklaracje.Common;
using eDeklaracje.Entities;
using eDeklaracje.Model;
using eDeklaracje.Presentation;
using eDeklaracje.Presentation.BackupPres;
using eDeklaracje.Presentation.CertyficatePres;
using eDeklaracje.Presentation.InstallCertificatePres;
using eDeklaracje.Presentation.MessageNotShowAgainPres;
using eDeklaracje.Presentation.RegisterPres;
using Stubs.LicenseServer;
using Xunit;
using Cfg = eDeklaracje.Configurator;

namespace eDeklaracje.Tests
{
    /// <summary>
    /// The main window's dialogs through their presenters with their real views, driven by a timer;
    /// the views' messages are recorded and answered Yes.
    /// </summary>
    [Collection("Configuration")]
    public class MainDialogsTests : IClassFixture<DatabaseFixture>
    {
        /// <summary>
        /// Kept so tests can reach the fixture's folder and call Use again after a dialog has saved
        /// configuration.
        /// </summary>
        private readonly DatabaseFixture db;
        private readonly ApplicationController controller = new ApplicationController();
        /// <summary>
        /// Set when a WhenShown action throws; each test asserts it is still null once its dialog
        /// returns.
        /// </summary>
        private Exception driveError;

        /// <summary>
        /// Mono keeps the user's certificate store under XDG_CONFIG_HOME, fixed at its first use in
        /// the process: when this class comes first, the tests' store is a throwaway one.
        /// </summary>
        private static readonly string certificates = Path.Combine(Path.GetTempPath(), "edekl-certs-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs before any instance of this class exists, so the variable is in place before any
        /// test here touches a certificate store.
        /// </summary>
        static MainDialogsTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", certificates);
        }

        public MainDialogsTests(DatabaseFixture db)
        {
            this.db = db;
            db.Use();
        }

        /// <summary>
        /// Each recording view redeclares its interface so the presenter's ShowMessage calls
        /// through it land on the new method rather than the form's own message box.
        /// </summary>
        private class RecordingMainView : MainView, IMainView
        {
            public readonly List<string> Messages = new List<string>();
            public new DialogResult ShowMessage(string message, string title, MessageType type) { Messages.Add(message); return DialogResult.Yes; }
        }

        private class RecordingBackupView : BackupView, IBackupView
        {
            public readonly List<string> Messages = new List<string>();
            public new DialogResult ShowMessage(string message, string title, MessageType type) { Messages.Add(message); return DialogResult.Yes; }
        }

        private class RecordingRegisterView : RegisterView, IRegisterView
        {
            public readonly List<string> Messages = new List<string>();
            public new DialogResult ShowMessage(string message, string title, MessageType type) { Messages.Add(message); return DialogResult.Yes; }
        }

        /// <summary>
        /// The file picker gives the file named here.
        /// </summary>
        private class RecordingInstallView : InstallCertificateView, IInstallCertificateView
        {
            public readonly List<string> Messages = new List<string>();
            public string File;
            public new DialogResult ShowMessage(string message, string title, MessageType type) { Messages.Add(message); return DialogResult.Yes; }
            /// <summary>
            /// Loads the certificate from File instead of opening a file picker.
            /// </summary>
            public new X509Certificate2 FindCertificate() { return new X509Certificate2(File); }
        }

        private class CountingMessageView : MessageNotShowAgainView, IMessageNotShowAgainView
        {
            public int Shown;
            /// <summary>
            /// Counts calls and returns OK without showing a form, so the test can tell whether the
            /// presenter tried to show the message.
            /// </summary>
            public new DialogResult ShowDialog() { Shown++; return DialogResult.OK; }
        }

        /// <summary>
        /// Runs the action on the next shown form of the type, and closes it if the action did not;
        /// what the action throws is kept for the test (a timer must not throw).
        /// </summary>
        private void WhenShown<T>(Action<T> action) where T : Form
        {
            // A Windows Forms timer ticks through the message loop on the UI thread, so it fires
            // while the modal dialog started after this call is running; every 50 ms it looks for
            // a visible form of type T.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                // The timer is disposed before the action runs so the action happens only once,
                // even if it pumps messages itself.
                timer.Dispose();
                // A dialog left open would keep ShowView from returning, so it is closed unless
                // the action closed it or set a DialogResult. The exception is stored because one
                // thrown from a tick handler would not reach the test.
                try { action(form); }
                catch (Exception ex) { driveError = ex; }
                finally { if (form.Visible && form.DialogResult == DialogResult.None) form.Close(); }
            };
            timer.Start();
        }

        private static void Click(Form form, string text)
        {
            // Single throws if no button, or more than one, has this caption; inside an action
            // that ends up in driveError.
            form.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        [Fact]
        public void BackupWritesACopyOfTheBuiltInDatabaseIntoTheChosenFolderAndIsRefusedForSqlServer()
        {
            // The target folder does not exist yet, so the dialog asks whether to create it, and
            // the Yes answer lets it.
            string target = Path.Combine(db.Folder, "kopia");
            var view = new RecordingBackupView();
            var backup = new BackupPresenter(new DatabaseManager(), view, controller.GetPresenter<Presentation.ErrorPres.IErrorPresenter>(),
                controller.GetPresenter<Presentation.HelpPres.IHelpPresenter>());
            // The first click with an empty path must give the empty-path error. The second, with
            // the new folder, asks to create it and then reports success, in that order.
            WhenShown<RecordingBackupView>(v =>
            {
                v.BackupPath = "";
                Click(v, "Wykonaj kopię");
                v.BackupPath = target;
                Click(v, "Wykonaj kopię");
            });
            backup.ShowView();
            Assert.Null(driveError);

            Assert.Equal(new[] { BackupViewMessages.ERROR_EMPTY_PATH, BackupViewMessages.BACKUP_CREATE_DIRECTORY_QUESTION, BackupViewMessages.BACKUP_SUCCESSFUL },
                view.Messages);
            // Exactly one file is written, and it is byte-for-byte equal to the built-in database
            // file under the fixture folder.
            string copy = Directory.GetFiles(target).Single();
            Assert.Equal(File.ReadAllBytes(Path.Combine(db.Folder, "Data", "eDeklaracje.sdf")), File.ReadAllBytes(copy));

            var cfg = Cfg.Configurator.GetCurrentConfiguration();
            var mainView = new RecordingMainView();
            // The connection type is switched to SqlServer only for this call and restored in
            // finally, because the configuration is shared by every test in the Configuration
            // collection.
            cfg.DatabaseConnectionType = DatabaseConnectionType.SqlServer;
            try
            {
                new MainPresenter(controller, mainView, new LicenseManager()).BackupDatabase();
            }
            finally
            {
                cfg.DatabaseConnectionType = DatabaseConnectionType.SqlCE;
            }
            // With SqlServer, the backup is refused with this single message.
            Assert.Equal(new[] { MainViewMessages.BACKUP_ONLY_FOR_BUILT_IN_DB }, mainView.Messages);
        }

        [Fact]
        public void RegistrationChecksTheKeyAndEndsInTheRefusingServersNo()
        {
            // Picks a free loopback port the same way as the license tests, then starts the
            // refusing stub server on that address.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/licencja/";
            listener.Stop();
            Cfg.Configurator.GetCurrentConfiguration().LicenseServerAddress = address;
            var server = new RefusingLicenseServer(address);
            server.Start();
            try
            {
                var view = new RecordingRegisterView();
                var register = new RegisterPresenter(view, new LicenseManager(), controller.GetPresenter<Presentation.HelpPres.IHelpPresenter>());
                // With only two groups filled the key is incomplete, so the first click reports
                // that no key was entered. With all five groups, the last in lowercase, the key is
                // sent and the stub's refusal is shown as an invalid key.
                WhenShown<RecordingRegisterView>(v =>
                {
                    TextBox[] groups = v.Controls.OfType<TextBox>().ToArray();
                    groups[0].Text = "ABCDE";
                    groups[1].Text = "12345";
                    Click(v, "Zarejestruj");
                    groups[2].Text = "FGHIJ";
                    groups[3].Text = "67890";
                    groups[4].Text = "klmno";
                    Click(v, "Zarejestruj");
                });
                // ShowView returns false because registration did not succeed.
                Assert.False(register.ShowView());
                Assert.Null(driveError);
                Assert.Equal(new[] { RegisterViewMessages.ERROR_KEY_NOT_ENTERED, RegisterViewMessages.ERROR_INVALID_KEY }, view.Messages);
            }
            finally
            {
                server.Stop();
            }
            // A main presenter built after the refusal must end its window title with the
            // unregistered notice.
            var mainView = new RecordingMainView();
            new MainPresenter(controller, mainView, new LicenseManager());
            Assert.EndsWith(MainViewMessages.LICENSE_UNREGISTERED, mainView.Title);
        }

        [Fact]
        public void AnInstalledCertificateFileIsFoundAsTheDefaultAndChosenWithItsPin()
        {
            // Builds a self-signed 2048-bit RSA certificate valid from yesterday for 30 days, so
            // it is current whenever the test runs.
            var rsa = new RSACryptoServiceProvider(2048);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3)
            {
                SerialNumber = Guid.NewGuid().ToByteArray(), IssuerName = "CN=Test ePodatnik", SubjectName = "CN=Test ePodatnik",
                NotBefore = DateTime.Now.AddDays(-1), NotAfter = DateTime.Now.AddDays(30), SubjectPublicKey = rsa, Hash = "SHA256"
            };
            string file = Path.Combine(db.Folder, "test.cer");
            File.WriteAllBytes(file, builder.Sign(rsa));
            var certificate = new X509Certificate2(file);
            try
            {
                var view = new RecordingInstallView { File = file };
                var install = new InstallCertificatePresenter(view, new Jpk.Model.CertificateProvider());
                // Installing before any file is chosen must ask for one. After the file is chosen
                // the install succeeds, and the provider then reports this certificate as the
                // default.
                WhenShown<RecordingInstallView>(v =>
                {
                    Click(v, "Zainstaluj");
                    Click(v, "Wybierz plik...");
                    Click(v, "Zainstaluj");
                });
                install.ShowView();
                Assert.Null(driveError);
                Assert.Equal(new[] { "Proszę wybrać certyfikat do zainstalowania", "Certyfikat pomyślnie zainstalowany" }, view.Messages);
                Assert.Equal(certificate.Thumbprint, new Jpk.Model.CertificateProvider().GetDefaultCertificate().Thumbprint);

                var choose = controller.GetPresenter<ICertyficatePrsenter>();
                X509Certificate2 offered = null;
                // The choice dialog must offer the installed certificate. The action types a PIN
                // into the password box, sets the certificate as default and confirms.
                WhenShown<CertificateView>(v =>
                {
                    offered = ((ICertificateView)v).Certificate;
                    v.Controls.OfType<TextBox>().Single(b => b.UseSystemPasswordChar).Text = "1234";
                    Click(v, "Ustaw jako domyślny");
                    Click(v, "OK");
                });
                Assert.True(choose.ShowView());
                Assert.Null(driveError);
                Assert.Equal(certificate.Thumbprint, offered.Thumbprint);
                Assert.Equal(certificate.Thumbprint, choose.Certificate.Thumbprint);
                Assert.Equal("1234", choose.PINCode);
                // The configuration is read again after Use; both it and the signature provider
                // must report the new default thumbprint.
                db.Use();
                Assert.Equal(certificate.Thumbprint, Cfg.Configurator.GetCurrentConfiguration().DefaultCertificateThumbprint);
                Assert.Equal(certificate.Thumbprint, new DigitalSignatureProvider().GetDefaultCertificate().Thumbprint);
            }
            finally
            {
                // Even when an assertion fails, the certificate is removed from the current user's
                // My store and the throwaway store folder is deleted, so later runs do not find it
                // as the default.
                var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                store.Remove(certificate);
                store.Close();
                try { Directory.Delete(certificates, true); } catch (IOException) { }
            }
        }

        [Fact]
        public void AMessageTickedNotToShowAgainStaysHidden()
        {
            // Sets the caption, the text and the configuration key that records the user's choice,
            // then shows the message.
            void Show(IMessageNotShowAgainPresenter message)
            {
                message.Caption = NotShowAgainMessages.SIGNING_AUTHORIZED_PERSON_MESSAGE_CAPTION;
                message.Information = NotShowAgainMessages.SIGNING_AUTHORIZED_PERSON_MESSAGE;
                message.ConfigurationKey = "nsMsgAuthorizedPerson";
                message.ShowView();
            }

            // Ticking the check box and clicking OK must store the key in the configuration's list
            // of messages not shown again.
            WhenShown<MessageNotShowAgainView>(v =>
            {
                v.Controls.OfType<CheckBox>().Single().Checked = true;
                Click(v, "OK");
            });
            Show(controller.GetPresenter<IMessageNotShowAgainPresenter>());
            Assert.Null(driveError);

            db.Use();
            Assert.Contains("nsMsgAuthorizedPerson", Cfg.Configurator.GetCurrentConfiguration().MessagesNotShownAgain);
            // Once the key is stored, a second presenter over the counting view must not show the
            // dialog at all.
            var view = new CountingMessageView();
            Show(new MessageNotShowAgainPresenter(view));
            Assert.Equal(0, view.Shown);
        }
    }
}
