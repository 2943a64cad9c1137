using System;
using System.Diagnostics;

namespace eDeklaracje.Presentation
{
    /// <summary>
    /// Opens a document or web address in the desktop's program for it.
    /// </summary>
    public static class Shell
    {
        /// <summary>
        /// Mono's shell execute does not pass documents to the desktop (Process.Start fails with
        /// "Access denied"), so on Unix xdg-open is asked to.
        /// </summary>
        public static void Open(string target)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", "\"" + target + "\"");
            else
                Process.Start(target);
        }
    }
}
