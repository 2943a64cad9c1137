using System;
using System.Drawing;
using System.Windows.Forms;
using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.AboutPres
{
    /// <summary>
    /// About box: the program's name, the licensee (or that the program is unregistered)
    /// and a button opening the licence terms.
    /// </summary>
    public class AboutView : Form, IAboutView
    {
        private readonly Label licenseLabel = new Label { Location = new Point(12, 48), Size = new Size(376, 40) };
        private Licensee licensee;
        private IAboutPresenter presenter;

        public AboutView()
        {
            Text = "O programie";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 150);

            var name = new Label { Text = "ePodatnik", Font = new Font(Font.FontFamily, 14, FontStyle.Bold), Location = new Point(12, 10), AutoSize = true };
            var terms = new Button { Text = "Warunki licencji..." };
            terms.SetBounds(12, 112, 140, 27);
            terms.Click += (s, e) => presenter.ShowLicenseTerms();
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(298, 112, 90, 27);

            Controls.AddRange(new Control[] { name, licenseLabel, terms, ok });
            AcceptButton = ok;
            CancelButton = ok;
            Licensee = null;
        }

        #region IAboutView Members

        public Licensee Licensee
        {
            get { return licensee; }
            set
            {
                licensee = value;
                licenseLabel.Text = value == null ? MainViewMessages.LICENSE_UNREGISTERED : MainViewMessages.LICENSE_REGISTERED_TO + ":\n" + value.Name;
            }
        }

        public void AttachPresenter(IAboutPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");

            this.presenter = presenter;
        }

        #endregion
    }
}
