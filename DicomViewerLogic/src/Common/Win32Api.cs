/*
 * Declares the user32 and kernel32 calls used to find another window, bring it forward, show it,
 * send it a WM_COPYDATA message, test whether it is maximized, and read the user's locale.
 * CopyDataStruct is passed by reference to SendMessage.
 */
using System;
using System.Runtime.InteropServices;

namespace DicomViewer.Logic.Common
{
    /// <summary>
    /// WM_COPYDATA payload: dwData tags the message, cbData is the byte count of lpData.
    /// </summary>
    public struct CopyDataStruct
    {
        public IntPtr dwData;
        public int cbData;
        /// <summary>
        /// lpData is marshalled as a null-terminated ANSI string, so its byte count can differ from
        /// its character count when the text is not ASCII.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }

    public static class Win32Api
    {
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "FindWindowEx")]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// The struct is passed by reference, so the marshaller lays it out in unmanaged memory for
        /// the duration of the call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

        /// <summary>
        /// 0 when the window is not maximized.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "IsZoomed")]
        public static extern int GetWindowState(IntPtr hWnd);

        [DllImport("kernel32.dll", EntryPoint = "GetUserDefaultLCID")]
        public static extern ushort GetUserDefaultLCID();
    }
}
