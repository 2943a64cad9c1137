/*
 * A fixed-size modal form with a label for the text, a check box below it and a single OK button.
 * The presenter fills in its properties, decides whether the check box is visible and reads the
 * box back after ShowDialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace eDeklaracje.Presentation.MessageNotShowAgainPres
{
    /// <summary>
    /// An information with OK and, when allowed, a "don't show again" check box.
    /// </summary>
    public class MessageNotShowAgainView : Form, IMessageNotShowAgainView
    {
        private readonly Label information = new Label { Location = new Point(12, 12), Size = new Size(396, 60) };
        private readonly CheckBox notShowAgain = new CheckBox { Text = "Nie pokazuj więcej tego komunikatu", Location = new Point(12, 78), AutoSize = true };

        public MessageNotShowAgainView()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 140);

            // Setting DialogResult on the button makes a click close the modal form with OK.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(318, 104, 90, 27);
            Controls.AddRange(new Control[] { information, notShowAgain, ok });
            AcceptButton = ok;
            // OK is also the cancel button, so Esc, Enter and a click all close the form with
            // DialogResult.OK, and the check box state is read in every case.
            CancelButton = ok;
        }

        public string Caption
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Information
        {
            get { return information.Text; }
            set { information.Text = value; }
        }

        public bool NotShowAgainChecked
        {
            get { return notShowAgain.Checked; }
            set { notShowAgain.Checked = value; }
        }

        public bool ShowNotShowAgainCheckbox
        {
            // Hiding the box does not clear it; a value set through NotShowAgainChecked still
            // counts.
            get { return notShowAgain.Visible; }
            set { notShowAgain.Visible = value; }
        }
    }
}
