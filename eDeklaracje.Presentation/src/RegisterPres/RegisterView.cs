/*
 * A fixed dialog in which the user types a product key into five text boxes and then asks the
 * attached presenter to register it. The presenter reads the key back through ProductKey and
 * reports results through ShowMessage. Only Cancel closes the form by itself; the register button
 * just calls the presenter.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using eDeklaracje.Common;

namespace eDeklaracje.Presentation.RegisterPres
{
    /// <summary>
    /// Dialog for the product key, typed into five boxes of five characters; a full box passes the
    /// typing on to the next one.
    /// </summary>
    public class RegisterView : Form, IRegisterView
    {
        private readonly TextBox[] groups = new TextBox[5];
        private IRegisterPresenter presenter;

        public RegisterView()
        {
            Text = RegisterViewMessages.ENTER_KEY_CAPTION;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 110);

            Controls.Add(new Label { Text = "Klucz produktu:", Location = new Point(12, 14), AutoSize = true });
            for (int i = 0; i < groups.Length; i++)
            {
                // MaxLength and upper-case casing keep each group to five capital characters as it
                // is typed.
                var box = groups[i] = new TextBox { MaxLength = 5, CharacterCasing = CharacterCasing.Upper };
                // The boxes are 76 pixels apart, at x = 12, 88, 164, 240 and 316.
                box.SetBounds(12 + i * 76, 36, 68, 23);
                // A separate copy for each box. The handler must not capture the for variable i,
                // which all the lambdas would share and would see as 5 after the loop.
                int next = i + 1;
                box.TextChanged += (s, e) =>
                {
                    // Focus moves on only when the box is full and is not the last one, so pasting
                    // five characters into a box also moves on.
                    if (box.TextLength == box.MaxLength && next < groups.Length)
                        groups[next].Focus();
                };
                Controls.Add(box);
            }

            var register = new Button { Text = "Zarejestruj" };
            register.SetBounds(114, 72, 90, 27);
            // The button sets no DialogResult, so clicking it does not close the form.
            register.Click += (s, e) => presenter.Register();
            var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(210, 72, 90, 27);
            var help = new Button { Text = "Pomoc" };
            help.SetBounds(306, 72, 82, 27);
            help.Click += (s, e) => presenter.ShowHelp();

            Controls.AddRange(new Control[] { register, cancel, help });
            // Enter triggers registration and Esc triggers the cancel button.
            AcceptButton = register;
            CancelButton = cancel;
        }

        #region IRegisterView Members

        public void AttachPresenter(IRegisterPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");

            this.presenter = presenter;
        }

        public DialogResult ShowMessage(string message, string title, MessageType type)
        {
            return MessageDialog.Show(this, message, title, type);
        }

        /// <summary>
        /// The groups in capitals, joined with dashes.
        /// </summary>
        public string ProductKey
        {
            // Example: the groups "abcde", "12345 ", "", "fghij" and "k" give
            // "ABCDE-12345--FGHIJ-K". Empty groups still add their dash, so the result always
            // contains four dashes.
            get { return string.Join("-", groups.Select(g => g.Text.Trim().ToUpperInvariant())); }
        }

        #endregion
    }
}
