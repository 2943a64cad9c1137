/*
 * Splash window that can be activated and reports visibility changes.
 */
using System;

namespace eDeklaracje.Common.SplashPres
{
    public interface ISplashSupportView
    {
        bool Visible { get; }
        event EventHandler VisibleChanged;

        void Activate();
    }
}
