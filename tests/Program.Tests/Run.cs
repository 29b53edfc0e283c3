using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>Starts the built programs as their users do, and makes the folders they work in.</summary>
    static class Run
    {
        public static readonly string Root = FindRoot();
        public static readonly string Bin = Path.Combine(Root, "bin");

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Program.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Points %AppData% of this process at a new folder (Mono reads XDG_CONFIG_HOME each
        /// time) and returns it.</summary>
        public static string AppData()
        {
            string dir = TempDir();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            return dir;
        }

        /// <summary>Runs `MONO_IOMAP=all mono EXE ARGS` and returns what it printed.</summary>
        public static string Program(string exe, string args, string home = null, string workDir = null)
        {
            var info = new ProcessStartInfo("mono", $"\"{exe}\" {args}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = workDir ?? Bin,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (home != null) info.EnvironmentVariables["HOME"] = home;
            using (var p = System.Diagnostics.Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
