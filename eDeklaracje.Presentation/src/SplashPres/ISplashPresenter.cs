/*
 * Splash screen presenter. It has minimum and maximum display times in milliseconds, title and
 * message text, and a target view that is set either through AttachToView or by passing it to
 * ShowSplash.
 */
namespace eDeklaracje.Presentation.SplashPres
{
    public interface ISplashPresenter
    {
        int MinTimeShownMillis { get; set; }
        int MaxTimeShownMillis { get; set; }

        void ShowSplash(ISplashSupportView viewToSplash);

        string Message { get; set; }
        string Title { get; set; }

        void ShowSplash();

        void HideSplashAsync();

        void AttachToView(ISplashSupportView viewToSplash);        
    }
}
