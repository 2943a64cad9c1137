/*
 * Declares user32 functions for finding, walking and focusing windows and for getting the thread
 * and process that own one.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace eDeklaracje.Common.Controls
{
    public static class WinAPI
    {
        /// <summary>
        /// Values for uCmd of GetWindow, matching the Win32 GW_ constants; GW_CHILD (5) asks for
        /// the first child window.
        /// </summary>
        public enum GetWindow_Cmd : uint
        {
            GW_HWNDFIRST = 0,
            GW_HWNDLAST = 1,
            GW_HWNDNEXT = 2,
            GW_HWNDPREV = 3,
            GW_OWNER = 4,
            GW_CHILD = 5,
            GW_ENABLEDPOPUP = 6
        }

        /// <summary>
        /// SetLastError lets callers read Marshal.GetLastWin32Error when the returned handle is
        /// IntPtr.Zero.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindowEx", SetLastError = true)]
        public static extern IntPtr FindWindowEx(IntPtr parentHandle, IntPtr childAfter, string className, string windowTitle);

        [DllImport("user32.dll", EntryPoint = "GetWindow", SetLastError = true)]
        public static extern IntPtr GetWindow(IntPtr hWnd, GetWindow_Cmd uCmd);

        [DllImport("user32.dll", EntryPoint = "SetFocus")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Returns the thread id and writes the owning process id into lpdwProcessId.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out UInt32
           lpdwProcessId);

    }
}
