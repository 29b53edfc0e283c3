/*
 * Removes two context-menu viewer entries found under HKEY_CLASSES_ROOT\*\shell. For each entry,
 * the "icon" value is read as the path of the viewer executable. If that file is missing, the
 * stale registry entry is deleted. Otherwise uninstall.exe is started in a hidden window from the
 * executable's folder, and the program polls every 100 ms until no process named "uninstall"
 * remains. Exceptions are swallowed, so the program exits quietly.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using System.Diagnostics;

namespace DicomViewer.Uninstall
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // Each call blocks until its uninstaller has exited, so the two runs never
                // overlap.
                Uninstall("IxreZoViewer");
                Uninstall("obtanix DICOM Viewer");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false while a process named "uninstall" exists, and returns true if the process
        /// lookup throws, so the wait loop cannot hang on that error.
        /// </summary>
        public static bool UninstallClosed()
        {
            try
            {
                Process[] pro = Process.GetProcessesByName("uninstall");

                if (pro.Length > 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }

        private static void Uninstall(string keyName)
        {
            try
            {
                using RegistryKey key = Registry.ClassesRoot.OpenSubKey("*", false).OpenSubKey("shell", false).OpenSubKey(keyName, false);
                if (key == null)
                {
                    return;
                }
                // A missing "icon" value throws here and is caught below, which skips this entry.
                string startdir = key.GetValue("icon").ToString();
                if (!File.Exists(startdir))
                {
                    RegistryKey r = Registry.ClassesRoot.OpenSubKey("*", true).OpenSubKey("shell", true);
                    if (r != null)
                    {
                        r.DeleteSubKeyTree(keyName);
                    }
                    r.Close();
                    return;
                }
                // Removing the known executable names leaves the folder; for example,
                // "C:\App\IxreZoViewer.exe" becomes "C:\App\".
                string execdir = startdir.Replace("obtanix DICOM Viewer.exe", "");
                execdir = execdir.Replace("obtanix Dicom Viewer.exe", "");
                execdir = execdir.Replace("IxreZoViewer.exe", "");
                execdir = execdir.Replace("BeeViewer.exe", "");

                Process.Start(new ProcessStartInfo() { FileName = @".\uninstall.exe", WorkingDirectory = execdir, Arguments = " /U:.\\Uninstall\\uninstall.xml", WindowStyle = ProcessWindowStyle.Hidden });

                // The short pause gives the new process time to appear before polling starts.
                Thread.Sleep(100);
                while (true)
                {
                    if (UninstallClosed())
                    {
                        return;
                    }
                    Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
