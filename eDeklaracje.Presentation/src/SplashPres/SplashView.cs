/*
 * A borderless start-up window whose closing is driven by a 100 ms timer and a stopwatch, both
 * started when the window is first shown. The attached presenter supplies only the hide request
 * and the two time limits, which are read on every tick.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace eDeklaracje.Presentation.SplashPres
{
    /// <summary>
    /// Waiting window shown on its own thread; a timer on that thread closes it once the presenter
    /// asks to hide it and the minimum time has passed, or when the maximum time runs out.
    /// </summary>
    public class SplashView : Form
    {
        private readonly Label title = new Label { Dock = DockStyle.Top, Height = 60, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Bold) };
        private readonly Label message = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the window's own thread and can call Close
        /// directly.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 100 };
        private readonly Stopwatch shown = new Stopwatch();
        private SplashPresenter presenter;

        public SplashView()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 160);
            BackColor = Color.White;
            Controls.Add(message);
            Controls.Add(title);
            title.Text = "ePodatnik";
            message.Text = "Trwa uruchamianie programu...";
            Shown += (sender, e) => { shown.Start(); timer.Start(); };
            timer.Tick += (sender, e) =>
            {
                // Example with a minimum of 1500 ms and a maximum of 10000 ms: a hide request at
                // 500 ms closes the window on the first tick after 1500 ms, and with no request it
                // closes after 10000 ms. Checks happen every 100 ms, so closing can lag by up to
                // one interval.
                if ((presenter.HideSplashPending && shown.ElapsedMilliseconds >= presenter.MinTimeShownMillis)
                    || shown.ElapsedMilliseconds >= presenter.MaxTimeShownMillis)
                {
                    timer.Stop();
                    Close();
                }
            };
        }

        public string Message { get { return message.Text; } set { message.Text = value; } }
        public string Title { get { return title.Text; } set { title.Text = value; } }

        /// <summary>
        /// Must be called before the window is shown, since every tick reads the presenter.
        /// </summary>
        public void AttachPresenter(SplashPresenter presenter)
        {
            this.presenter = presenter;
        }
    }
}
