/*
 * Forwards command-line arguments to a viewer window that is already open, so a second launch can
 * hand its files over and exit. ArgsHandle acts only when a -a/-A flag follows the first argument
 * and at least two processes with the viewer's process name are running. It then builds an English
 * and a Chinese window title, each ending in a version string, and calls SendArgsToWindows for
 * both. That method brings each top-level window with the exact title forward and sends it the
 * joined arguments through WM_COPYDATA. The process exits with code 0 when either title matched a
 * window.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using DicomViewer.Logic.Common;
using System.Reflection;

namespace DicomViewer.Logic
{
    public static class AppRunManager
    {
        /// <summary>
        /// These are the standard ShowWindow commands and the Win32 WM_COPYDATA message id used to
        /// hand arguments to another window.
        /// </summary>
        private const int SW_SHOWNA = 8;
        private const int SW_SHOWMAXIMIZED = 3;
        private const int WM_COPYDATA = 0x004A;

        public static void ArgsHandle(string[] args)
        {
            if(args!=null && args.Length > 0)
            {
                int lowerIndex = args.ToList().IndexOf("-a");
                int upperIndex = args.ToList().IndexOf("-A");
                // Math.Max picks whichever spelling was found; with both present, e.g. -a at index
                // 2 and -A at index 3, the result is 3.
                int flagIndex = Math.Max(lowerIndex, upperIndex);
                // Only a "-a" or "-A" flag after the first argument counts; a flag at index 0 or
                // absent gives an index of 0 or -1 and nothing is forwarded.
                if (flagIndex > 0)
                {
                    string procName = "BeeViewer";
                    Process[] viewers = Process.GetProcessesByName(procName);
                    if (viewers.Length > 1)
                    {
                        //相当于查找窗口句柄的标题 
                        string englishTitle = "Bee DICOM Viewer " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion.Substring(0, 5);
                        string chineseTitle = "小赛看看 DICOM Viewer " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion.Substring(0, 5);
                        bool found = SendArgsToWindows(args, englishTitle);
                        // The non-short-circuit |= makes sure the Chinese title is tried, and its
                        // windows get the arguments, even when the English title already matched.
                        found |= SendArgsToWindows(args, chineseTitle);
                        // Exits only when a window took the arguments; otherwise this instance
                        // opens them itself.
                        if (found)
                        {
                            Environment.Exit(0);
                        }
                    }
                }
            }
        }

        private static bool SendArgsToWindows(string[] args, string title)
        {
            // Arguments are joined with '?', e.g. ["C:\a.dcm", "-a"] becomes C:\a.dcm?-a. cbData
            // counts the Encoding.Default bytes plus one for a terminating null.
            string arg = string.Join("?", args);
            byte[] bytes = Encoding.Default.GetBytes(arg);
            CopyDataStruct cds;
            cds.dwData = (IntPtr)1101;
            cds.cbData = bytes.Length + 1;
            cds.lpData = arg;

            IntPtr windowHandle = Win32Api.FindWindow(null, title);
            if (windowHandle != IntPtr.Zero)
            {
                int swpFlag = SW_SHOWNA;
                //判断目标窗口状态
                if (0 == Win32Api.GetWindowState(windowHandle))
                {
                    swpFlag = SW_SHOWMAXIMIZED;
                }
                Win32Api.SetForegroundWindow(windowHandle); //把要显示的窗口设为活动窗口
                Win32Api.ShowWindow(windowHandle, swpFlag);//把要显示的窗口显示出来
                // SendMessage is synchronous, so it returns only after the target window has
                // handled the copy data, while cds is still in scope.
                Win32Api.SendMessage(windowHandle, WM_COPYDATA, 0, ref cds);
                // Walks the other top-level windows with the same title, after the one found first.
                IntPtr nextWindow = windowHandle;
                // FindWindowEx with a zero parent searches top-level windows that come after the
                // previous handle, so each further window with the same title is handled once
                // until it returns zero.
                while ((nextWindow = Win32Api.FindWindowEx(IntPtr.Zero, nextWindow, null, title)) != IntPtr.Zero)
                {
                    swpFlag = SW_SHOWNA;
                    //判断目标窗口状态
                    if (0 == Win32Api.GetWindowState(nextWindow))
                    {
                        swpFlag = SW_SHOWMAXIMIZED;
                    }
                    Win32Api.SetForegroundWindow(nextWindow); //把要显示的窗口设为活动窗口
                    Win32Api.ShowWindow(nextWindow, swpFlag);//把要显示的窗口显示出来
                    Win32Api.SendMessage(nextWindow, WM_COPYDATA, 0, ref cds);
                }
            }
            // The result is true whenever the first lookup found a window, whatever the receivers
            // did with the message.
            return windowHandle != IntPtr.Zero;
        }
    }
}
