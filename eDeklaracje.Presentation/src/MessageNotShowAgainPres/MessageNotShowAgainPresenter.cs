/*
 * Decides whether an information dialog is shown at all, and records the user's choice not to see
 * it again. Caption, Information and NotShowChecked are passed straight through to the view, while
 * the key stays in the presenter. ShowView loads the configuration, skips the dialog for a key
 * already recorded, and otherwise shows it modally. After the dialog closes, it adds the key and
 * saves the configuration if the box was ticked.
 */
using System;
using eDeklaracje.Configurator;

namespace eDeklaracje.Presentation.MessageNotShowAgainPres
{
    /// <summary>
    /// Shows an information unless the user chose before not to see it again; that choice is kept
    /// in the configuration under ConfigurationKey (without a key the message is always shown).
    /// </summary>
    public class MessageNotShowAgainPresenter : IMessageNotShowAgainPresenter
    {
        private readonly IMessageNotShowAgainView view;

        public MessageNotShowAgainPresenter(IMessageNotShowAgainView view)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            this.view = view;
        }

        public string Caption
        {
            get { return view.Caption; }
            set { view.Caption = value; }
        }

        public string ConfigurationKey { get; set; }

        public string Information
        {
            get { return view.Information; }
            set { view.Information = value; }
        }

        public bool NotShowChecked
        {
            get { return view.NotShowAgainChecked; }
            set { view.NotShowAgainChecked = value; }
        }

        public void ShowView()
        {
            Configuration configuration = Configurator.Configurator.GetCurrentConfiguration();
            // An empty string counts as no key, just like null.
            bool keyed = !string.IsNullOrEmpty(ConfigurationKey);
            if (keyed && configuration.MessagesNotShownAgain.Contains(ConfigurationKey))
                return;
            // Without a key the check box is hidden, since there would be nowhere to store the
            // choice.
            view.ShowNotShowAgainCheckbox = keyed;
            view.ShowDialog();
            // NotShowChecked is read only after the modal dialog has closed. The key is added to
            // the configuration loaded before the dialog was shown, and that whole object is
            // saved.
            if (keyed && NotShowChecked)
            {
                configuration.MessagesNotShownAgain.Add(ConfigurationKey);
                Configurator.Configurator.SaveConfiguration(configuration);
            }
        }
    }
}
