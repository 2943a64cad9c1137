using System.Runtime.InteropServices;

namespace eDeklaracje.Common.Controls
{
    /// <summary>
    /// Wrapper na stan funkcji windowsowych vel WinAPI.
    /// </summary>
    public static class ControlsNativeMethods
    {
        /// <summary>
        /// Emituje sygnał dźwiękowy
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "MessageBeep", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern bool MessageBeep(int type);
    }
}
