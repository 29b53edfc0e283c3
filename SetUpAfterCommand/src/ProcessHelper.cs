/*
 * Launches an external program with the given arguments, optionally with a hidden window, and
 * returns once it has started, without waiting for it to finish or reading its output.
 */
using System.Diagnostics;
using System.IO;

namespace SetUpAfterCommand
{
    public static class ProcessHelper
    {
        public static void StartProcess(string path, string arguments, bool hiddenWindow = false)
        {
            var process = new Process();
            process.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
            process.StartInfo.FileName = path;
            process.StartInfo.Arguments = arguments;
            if (hiddenWindow)
            {
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }
            process.Start();
        }
    }
}
