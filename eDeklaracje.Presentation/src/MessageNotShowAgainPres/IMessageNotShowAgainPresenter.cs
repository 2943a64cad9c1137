/*
 * Presenter for an informational message with a do-not-show-again option, tied to the
 * configuration entry named in ConfigurationKey.
 */
namespace eDeklaracje.Presentation.MessageNotShowAgainPres
{
    public interface IMessageNotShowAgainPresenter
    {
        string Caption { get; set; }
        string ConfigurationKey { get; set; }
        string Information { get; set; }
        bool NotShowChecked { get; set; }


        void ShowView();
    }
}
