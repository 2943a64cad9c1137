/*
 * What a splash presenter needs from a window: its visibility, a VisibleChanged event to watch,
 * and Activate to bring it forward.
 */
using System;
namespace eDeklaracje.Presentation.SplashPres
{
    public interface ISplashSupportView
    {
        bool Visible { get; }
        event EventHandler VisibleChanged;

        void Activate();
    }
}
