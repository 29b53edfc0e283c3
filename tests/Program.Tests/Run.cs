using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>Starts the built programs as their users do, and makes the folders they work in.</summary>
    static class Run
    {
        public static readonly string Root = FindRoot();
        public static readonly string Bin = Path.Combine(Root, "bin");

        /// <summary>What the code under test writes to %AppData% (such as its log) stays out of the
        /// user's own.</summary>
        static Run()
        {
            AppData();
        }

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

        /// <summary>Runs the steps, then deletes those of the HKEY_CLASSES_ROOT keys given that were not
        /// there before. (Mono's registry keeps an open key's values in memory: keys are closed after
        /// each reading, so that what a program writes is seen.)</summary>
        public static void InClassesRoot(string[] keys, Action steps)
        {
            var made = keys.Where(k => ClassesRootValue(k, null) == null).ToList();
            try
            {
                steps();
            }
            finally
            {
                foreach (string key in made) Registry.ClassesRoot.DeleteSubKeyTree(key, false);
            }
        }

        /// <summary>A value of an HKEY_CLASSES_ROOT key; with no value name, whether the key is there.</summary>
        public static string ClassesRootValue(string key, string name = "")
        {
            using (var k = Registry.ClassesRoot.OpenSubKey(key))
                return k == null ? null : name == null ? "" : k.GetValue(name)?.ToString();
        }

        /// <summary>Points %AppData% of this process at a new folder (Mono reads XDG_CONFIG_HOME each
        /// time) and returns it.</summary>
        public static string AppData()
        {
            string dir = TempDir();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            return dir;
        }

        /// <summary>Waits (five seconds at most) for what arrives on other threads or processes.</summary>
        public static void Until(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++) System.Threading.Thread.Sleep(25);
            Assert.True(done());
        }

        /// <summary>Runs `MONO_IOMAP=all mono EXE ARGS` and returns what it printed; its %AppData% is
        /// under HOME, whatever this process's is.</summary>
        public static string Program(string exe, string args, string home = null, string workDir = null, params (string Name, string Value)[] environment)
        {
            var info = new ProcessStartInfo("mono", $"\"{exe}\" {args}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = workDir ?? Bin,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            if (home != null) info.EnvironmentVariables["HOME"] = home;
            foreach (var variable in environment) info.EnvironmentVariables[variable.Name] = variable.Value;
            using (var p = System.Diagnostics.Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
