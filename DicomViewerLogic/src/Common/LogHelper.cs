using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace DicomViewer.Logic.Common
{
    /// <summary>
    /// Error log, one file a day under %AppData%\BeeViewer\Log, and the zip of a range of days that an
    /// error report carries.
    /// </summary>
    public static class LogHelper
    {
        private static readonly object LogLock = new object();

        private static string LogFileName(DateTime day) => $"{day:yyyy-MM-dd}.log";

        /// <summary>
        /// Appends a dated line to the log of the day; called from parallel loops, so writes are
        /// serialized, and a failure to write is dropped.
        /// </summary>
        public static void WriteErrorLog(string message)
        {
            try
            {
                string logDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BeeViewer\Log";
                lock (LogLock)
                {
                    Directory.CreateDirectory(logDir);
                    File.AppendAllText(Path.Combine(logDir, LogFileName(DateTime.Now)), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zips the logs under folder\Log of the days from start to end. Returns the zip's path, where
        /// no file is when there is no log of those days.
        /// </summary>
        public static string ZipApplog(string folder, DateTime start, DateTime end)
        {
            string zipPath = Path.Combine(Path.GetTempPath(), $"AppLog_{start:yyyyMMdd}_{end:yyyyMMdd}_{Guid.NewGuid():N}.zip");
            var logFiles = Enumerable.Range(0, (end.Date - start.Date).Days + 1)
                .Select(i => Path.Combine(folder, "Log", LogFileName(start.Date.AddDays(i))))
                .Where(File.Exists).ToList();
            if (logFiles.Count == 0)
            {
                return zipPath;
            }
            lock (LogLock)
            {
                using (ZipArchive zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                {
                    foreach (string logFile in logFiles)
                    {
                        zip.CreateEntryFromFile(logFile, Path.GetFileName(logFile));
                    }
                }
            }
            return zipPath;
        }
    }
}
