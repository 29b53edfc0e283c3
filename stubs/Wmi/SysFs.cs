// Part of the WMI and PowerShell stand-ins (compiled into both): where a link of Linux's /sys leads.
using System.Runtime.InteropServices;

namespace System.Management
{
    static class SysFs
    {
        [DllImport("libc")]
        static extern IntPtr realpath(string path, IntPtr resolved);

        [DllImport("libc")]
        static extern void free(IntPtr pointer);

        /// <summary>The path with every link resolved, or the path itself where it leads nowhere.</summary>
        public static string RealPath(string link)
        {
            IntPtr resolved = realpath(link, IntPtr.Zero);
            string path = Marshal.PtrToStringAnsi(resolved) ?? link;
            free(resolved);
            return path;
        }
    }
}
