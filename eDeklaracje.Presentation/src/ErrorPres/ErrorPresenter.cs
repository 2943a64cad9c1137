using eDeklaracje.Common;

namespace eDeklaracje.Presentation.ErrorPres
{
    /// <summary>
    /// The one error dialog of the program and its modules.
    /// </summary>
    public class ErrorPresenter : Jpk.Presentation.Module.ErrorPres.ErrorPresenter, IErrorPresenter,
        ePuap.Presentation.Module.ErrorPres.IErrorPresenter
    {
        public ErrorPresenter(IExceptionLogger logger)
            : base(logger)
        {
        }
    }
}
