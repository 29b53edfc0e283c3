using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using DicomViewer.Logic.Common;
using System.Reflection;

namespace DicomViewer.Logic
{
    /// <summary>
    /// Forwards launch arguments to a viewer window that is already open, then ends this process so
    /// only one instance keeps running.
    /// </summary>
    public static class AppRunManager
    {
        private const int SW_SHOWNA = 8;
        private const int SW_SHOWMAXIMIZED = 3;
        private const int WM_COPYDATA = 0x004A;

        public static void ArgsHandle(string[] args)
        {
            if(args!=null && args.Length > 0)
            {
                int location = args.ToList().IndexOf("-a");
                int location1 = args.ToList().IndexOf("-A");
                int Max = Math.Max(location, location1);
                // Only a "-a" or "-A" flag after the first argument counts; a flag at index 0 or
                // absent gives Max of 0 or -1 and nothing is forwarded.
                if (Max > 0)
                {
                    string procName = "BeeViewer";
                    Process[] myProcess = Process.GetProcessesByName(procName);
                    // The count includes this process, so more than one means another instance is
                    // already running.
                    if (myProcess.Length > 1)
                    {
                        //相当于查找窗口句柄的标题 
                        string TxtSearch = "Bee DICOM Viewer " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion.Substring(0, 5);
                        // Both window titles are tried because the version suffix is the first
                        // five characters of ProductVersion and either title may be in use;
                        // Substring throws if the version string is shorter than five characters.
                        string TxtSearch1 = "小赛看看 DICOM Viewer " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion.Substring(0, 5);
                        bool found = ArgsHanle(args, TxtSearch);
                        found |= ArgsHanle(args, TxtSearch1);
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

        private static bool ArgsHanle(string[] args, string title)
        {
            // Arguments are joined with "?" so the receiving window must split on the same
            // character.
            string arg = string.Join("?", args);
            byte[] sarr = System.Text.Encoding.Default.GetBytes(arg);
            int len = sarr.Length;
            CopyDataStruct cds;
            cds.dwData = (IntPtr)Convert.ToInt16("1101");
            // The byte count covers the Default-encoded string plus one for the terminating null.
            cds.cbData = len + 1;
            cds.lpData = arg;

            IntPtr WINDOW_HANDLE = Win32Api.FindWindow(null, title);
            if (WINDOW_HANDLE != default(IntPtr))
            {
                int swpFlag = SW_SHOWNA;
                //判断目标窗口状态
                if (0 == Win32Api.GetWindowState(WINDOW_HANDLE))
                {
                    swpFlag = SW_SHOWMAXIMIZED;
                }
                Win32Api.SetForegroundWindow(WINDOW_HANDLE); //把要显示的窗口设为活动窗口
                Win32Api.ShowWindow(WINDOW_HANDLE, swpFlag);//把要显示的窗口显示出来
                // SendMessage blocks until the target window has processed WM_COPYDATA.
                Win32Api.SendMessage(WINDOW_HANDLE, WM_COPYDATA, 0, ref cds);
                // Walks the other top-level windows with the same title, after the one found first.
                IntPtr preSon = WINDOW_HANDLE;
                while ((preSon = Win32Api.FindWindowEx(IntPtr.Zero, preSon, null, title)) != IntPtr.Zero)
                {
                    swpFlag = SW_SHOWNA;
                    //判断目标窗口状态
                    if (0 == Win32Api.GetWindowState(preSon))
                    {
                        swpFlag = SW_SHOWMAXIMIZED;
                    }
                    Win32Api.SetForegroundWindow(preSon); //把要显示的窗口设为活动窗口
                    Win32Api.ShowWindow(preSon, swpFlag);//把要显示的窗口显示出来
                    Win32Api.SendMessage(preSon, WM_COPYDATA, 0, ref cds);
                }
            }
            return WINDOW_HANDLE != default(IntPtr);
        }
    }
}
