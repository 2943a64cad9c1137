/*
 * Modal data dialog for one signing-authorised person. The caller sets Person and the user edits
 * four boxes. OK is enabled only while IsValid holds and closes the dialog through its
 * DialogResult. Reading Person afterwards copies the trimmed box texts into the person object.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using eDeklaracje.Entities;

namespace eDeklaracje.Presentation.TaxPayerPres
{
    /// <summary>
    /// Dialog with one signer's data. OK is enabled once the name and surname are given and the
    /// PESEL, if any, has 11 digits.
    /// </summary>
    public class SigningAuthorizedPersonAddEditView : Form, ISigningAuthorizedPersonAddEditView
    {
        private readonly TextBox nameBox = new TextBox { MaxLength = 100 };
        private readonly TextBox surnameBox = new TextBox { MaxLength = 100 };
        /// <summary>
        /// MaxLength only limits typing, so a longer PESEL set through Person is loaded uncut and
        /// keeps OK disabled.
        /// </summary>
        private readonly TextBox peselBox = new TextBox { MaxLength = 11 };
        private readonly TextBox telephoneBox = new TextBox { MaxLength = 50 };
        /// <summary>
        /// DialogResult.OK closes the dialog when clicked; Enabled starts false and then follows
        /// IsValid.
        /// </summary>
        private readonly Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
        private SigningAuthorizedPerson person;
        private ISigningAuthorizedPersonAddEditPresenter presenter;

        public SigningAuthorizedPersonAddEditView()
        {
            Text = "Osoba upoważniona do podpisu";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 178);

            AddField("Imię:", nameBox, 12);
            AddField("Nazwisko:", surnameBox, 44);
            AddField("PESEL:", peselBox, 76);
            AddField("Telefon:", telephoneBox, 108);

            ok.SetBounds(182, 142, 90, 27);
            var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(278, 142, 90, 27);

            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Places the label 3 pixels below the box's top edge and hooks the box so every edit
        /// re-checks IsValid; the callers space the rows 32 pixels apart.
        /// </summary>
        private void AddField(string text, TextBox box, int top)
        {
            Controls.Add(new Label { Text = text, Location = new Point(12, top + 3), AutoSize = true });
            box.SetBounds(100, top, 268, 23);
            box.TextChanged += (s, e) => ok.Enabled = IsValid();
            Controls.Add(box);
        }

        private bool IsValid()
        {
            string pesel = peselBox.Text.Trim();
            // Example: any non-blank name and surname with an empty PESEL enable OK. A 10-digit
            // PESEL, or one with a letter, disables it, and an 11-digit one enables it again;
            // char.IsDigit also accepts other Unicode decimal digits.
            return nameBox.Text.Trim().Length > 0 && surnameBox.Text.Trim().Length > 0
                && (pesel.Length == 0 || (pesel.Length == 11 && pesel.All(char.IsDigit)));
        }

        #region ISigningAuthorizedPersonAddEditView Members

        public void AttatchPresenter(ISigningAuthorizedPersonAddEditPresenter presenter)
        {
            if (presenter == null)
                throw new ArgumentNullException("presenter");

            this.presenter = presenter;
        }

        /// <summary>
        /// The getter writes the boxes into the person that was set (or a new one).
        /// </summary>
        public SigningAuthorizedPerson Person
        {
            get
            {
                // Edits are written into the instance that was set, so the caller's object changes
                // in place; with none set, each read creates a new person.
                SigningAuthorizedPerson result = person ?? new SigningAuthorizedPerson();
                result.Name = nameBox.Text.Trim();
                result.Surname = surnameBox.Text.Trim();
                result.PESEL = peselBox.Text.Trim();
                result.Telephone = telephoneBox.Text.Trim();
                return result;
            }
            set
            {
                person = value;
                // Setting the boxes fires TextChanged, so OK is re-checked for the loaded data; a
                // null person clears every box.
                nameBox.Text = value != null ? value.Name : null;
                surnameBox.Text = value != null ? value.Surname : null;
                peselBox.Text = value != null ? value.PESEL : null;
                telephoneBox.Text = value != null ? value.Telephone : null;
            }
        }

        #endregion
    }
}
