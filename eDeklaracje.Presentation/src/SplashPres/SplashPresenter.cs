/*
 * Shows a splash dialog on its own worker thread so the caller keeps running, and tracks whether
 * the dialog is still open. SplashIsShown turns true when showing starts and turns false only when
 * the dialog's FormClosed fires. HideSplashPending only records a request to hide, and nothing
 * here closes the dialog. When tied to a view, that view's VisibleChanged handler raises the
 * request and blocks its thread, checking every 100 ms, until the splash has closed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace eDeklaracje.Presentation.SplashPres
{
    public class SplashPresenter : ISplashPresenter
    {
        private SplashView view;

        public bool HideSplashPending { get; private set; }


        public bool SplashIsShown { get; private set; }


        public int MinTimeShownMillis { get; set; }

        public int MaxTimeShownMillis { get; set; }

        public string Message
        {
            get { return view.Message; }
            set { view.Message = value; }
        }
        public string Title
        {
            get { return view.Title; }
            set { view.Title = value; }
        }


        public SplashPresenter()
        {
            MinTimeShownMillis = 0;
            // Nothing in this class reads these limits.
            MaxTimeShownMillis = 30000;

            view = new SplashView();
            // This is the only place SplashIsShown returns to false, which ends the waits in the
            // VisibleChanged handlers.
            view.FormClosed += (object sender, FormClosedEventArgs args) =>
            {
                SplashIsShown = false;
            };

            view.AttachPresenter(this);
        }


        public void ShowSplash(ISplashSupportView viewToSplash)
        {
            HideSplashPending = false;
            SplashIsShown = true;

            // A new handler is added on every call. It blocks whichever thread raises
            // VisibleChanged until the splash has closed.
            viewToSplash.VisibleChanged += (object sender, EventArgs args) =>
            {
                HideSplashPending = true;

                while (SplashIsShown)
                {
                    Thread.Sleep(100);
                }
            };

            // ShowDialog runs its modal loop on this new thread, so the calling thread is not held
            // up.
            Thread thread = new Thread(
                new ThreadStart(() =>
                {
                    Debug.WriteLine("..Otwieranie okna w wątku roboczym");
                    view.ShowDialog();
                })
            );
            Debug.WriteLine(".Start wątku roboczego okna");
            thread.Start();
        }

        public void ShowSplash()
        {
            HideSplashPending = false;
            SplashIsShown = true;

            Thread thread = new Thread(
                new ThreadStart(() =>
                {
                    Debug.WriteLine("..Otwieranie okna w wątku roboczym");
                    view.ShowDialog();
                })
            );
            Debug.WriteLine(".Start wątku roboczego okna");
            thread.Start();
        }

        public void HideSplashAsync()
        {
            // Returns at once without closing the dialog.
            HideSplashPending = true;
        }

        public void AttachToView(ISplashSupportView viewToSplash)
        {
            viewToSplash.VisibleChanged += (object sender, EventArgs args) =>
            {
                Debug.WriteLine("..ukrywanie okna oczekiwania");
                // Brings the main view forward before it starts waiting for the splash to close.
                viewToSplash.Activate();
                HideSplashPending = true;

                while (SplashIsShown)
                {
                    Thread.Sleep(100);
                }
            };
        }
    }
}
