/*
 * Reads the current user's personal certificate store and offers its certificates either for
 * lookup by thumbprint or in a modal list built in code. ChooseCertificate reads the store afresh
 * each time it opens and returns the certificate object held in the selected row's Tag.
 */
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace eDeklaracje.Common.Controls
{
    /// <summary>
    /// The current user's personal certificates (CurrentUser\My) and a plain list to choose one
    /// from (X509Certificate2UI is missing on Mono).
    /// </summary>
    public static class CertificateStore
    {
        /// <summary>
        /// Opening read-only also works where the store is not made yet.
        /// </summary>
        public static X509Certificate2Collection ReadUserCertificates()
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                // The result is a separate collection returned after the finally block closes the
                // store, so callers never hold the open store.
                return new X509Certificate2Collection(store.Certificates);
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// The certificate with the thumbprint; null when the thumbprint is empty or not found.
        /// </summary>
        public static X509Certificate2 FindByThumbprint(X509Certificate2Collection certificates, string thumbprint)
        {
            if (string.IsNullOrEmpty(thumbprint))
                return null;
            // validOnly is false, so expired or untrusted certificates are found too; with several
            // matches, the first one is returned.
            X509Certificate2Collection found = certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>
        /// The certificate the user picked; null on cancel.
        /// </summary>
        public static X509Certificate2 ChooseCertificate(string title, string message, IWin32Window owner)
        {
            using (var form = new Form { Text = title, ClientSize = new Size(640, 320), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var list = new ListView { View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false, Dock = DockStyle.Fill };
                list.Columns.Add("Wystawiony dla", 250);
                list.Columns.Add("Wystawiony przez", 250);
                list.Columns.Add("Ważny do", 100);
                // Columns are the subject's simple name, the issuer's simple name (forIssuer true)
                // and the expiry date in the current culture's short date format.
                foreach (X509Certificate2 certificate in ReadUserCertificates())
                    list.Items.Add(new ListViewItem(new[] { certificate.GetNameInfo(X509NameType.SimpleName, false), certificate.GetNameInfo(X509NameType.SimpleName, true), certificate.NotAfter.ToShortDateString() }) { Tag = certificate });
                // Setting DialogResult on a modal form closes it, so a double-click acts like OK.
                list.DoubleClick += (s, e) => form.DialogResult = DialogResult.OK;
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                // Added in this order so the list docks last and fills the space between the
                // message label at the top and the buttons at the bottom.
                form.Controls.AddRange(new Control[] { list, buttons, new Label { Text = message, Dock = DockStyle.Top, Height = 36, Padding = new Padding(4) } });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // OK with no row selected also yields null; the row is read before the using block
                // disposes the form, which does not dispose the Tag objects.
                if (form.ShowDialog(owner) != DialogResult.OK || list.SelectedItems.Count == 0)
                    return null;
                return (X509Certificate2)list.SelectedItems[0].Tag;
            }
        }
    }
}
