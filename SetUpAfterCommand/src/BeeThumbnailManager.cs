/*
 * Registers and unregisters the thumbnail handler DLL by running regsvr32 silently through
 * ProcessHelper. Removal also ends prevhost processes, waits briefly and tells the shell that file
 * associations changed so Explorer refreshes.
 */
using System.Threading;

namespace SetUpAfterCommand
{
    using System;
    using System.Diagnostics;


    /// <summary>
    /// 快照管理
    /// </summary>
    public static class BeeThumbnailManager
    {
        
        /// <summary>
        /// 快照注册
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static void RegisterDicomThumbnail(string filePath)
        {
            const string path = "regsvr32.exe";
            string arguments = $"/s {filePath}";
            ProcessHelper.StartProcess(path, arguments, true);
        }

        /// <summary>
        /// Sends the unregister command, kills every prevhost process, pauses 500 ms and broadcasts
        /// the association-changed event. StartProcess does not wait for regsvr32 to exit, so these
        /// steps may run while unregistration is still going.
        /// </summary>
        public static void UninstallDicomThumbnailAndReleaseFile(string filePath)
        {
            UninstallDicomThumbnail(filePath);
            foreach (var process in Process.GetProcessesByName("prevhost"))
            {
                process.Kill();
            }
            Thread.Sleep(500);
            Win32Api.SHChangeNotify(0x8000000, 0, IntPtr.Zero, IntPtr.Zero);
        }

        public static void UninstallDicomThumbnail(string filePath)
        {
            const string path = "regsvr32.exe";
            string arguments = $"/u /s {filePath}";
            ProcessHelper.StartProcess(path, arguments, true);
        }
    }
}
