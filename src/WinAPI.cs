/*
 * Declares, for platform invoke, the Win32 window functions and constants that the monitor uses to
 * walk the windows, match them to this process, and read a dialog's class name and text.
 */
using System;
using System.Text;

namespace QuasaLor
{
    class WinAPI
    {
        /// <summary>
        /// These are commands for GetWindow: GW_CHILD returns a window's first child, and
        /// GW_HWNDLAST returns the last sibling of the window passed. Together they are how the
        /// monitor reaches a dialog's last child control.
        /// </summary>
        public const int GW_CHILD = 5;
        public const int GW_HWNDLAST = 1;
        public const int WM_CLOSE = 0x0010;
        public const int WM_KEYUP = 0x0101;
        public const int WM_PAINT = 0x000F; //绘图消息
        public const int WM_ERASEBKGND = 0x0014; //背景擦除消息
        /// <summary>
        /// Callback for EnumChildWindows: returning true asks for the next window, and returning
        /// false ends the enumeration early.
        /// </summary>
        public delegate bool TFNWndEnumProc(IntPtr hWnd, System.Int32 lParam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr PostMessage(IntPtr hWnd, int msg, int wparam, int lparam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wparam, int lparam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);
        /// <summary>
        /// When the parent handle is null, this walks the top-level windows and calls the callback
        /// once per window until the callback returns false.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int EnumChildWindows(IntPtr hWndParent, TFNWndEnumProc lpEnumFunc, System.Int32 lParam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out uint dwProcessId);

        /// <summary>
        /// Returns the handle as an int, so callers wrap the result in a new IntPtr before passing
        /// it on.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern int GetWindow(IntPtr hWnd, uint uCmd);

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern System.IntPtr GetParent(System.IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int GetWindowTextLength(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder lpString, int nMaxCount);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern System.IntPtr GetForegroundWindow();

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetCurrentProcessId")]
        public static extern int GetCurrentProcessId();
    }

}
