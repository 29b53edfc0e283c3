/*
 * Installs or removes the viewer's Windows shell integration. Run with arguments, it treats them
 * as the viewer executable path and writes context-menu entries for files and folders. It also
 * maps .dcm to a file type with an icon and open command, clears the per-user choice, registers
 * the thumbnail DLL if it sits beside the executable, notifies the shell and resets some config
 * files. Run without arguments, it reads the executable path back from the file context-menu
 * entry, unregisters the thumbnail DLL, deletes the menu entries and blanks the open command. Each
 * registry step catches and ignores its own exceptions, so later steps still run.
 */
using DicomViewer.Common;
using Microsoft.Win32;
using System;
using System.IO;

namespace SetUpAfterCommand
{
    class Program
    {
        /// <summary>
        /// extension, fileType and application name the registry keys that both SetUp and Uninstall
        /// touch; fileType is also the ProgID that .dcm is pointed at.
        /// </summary>
        static string extension = ".dcm";
        static string fileType = "DICOM File (RA64)";
        static string application = "IxreZoViewer";
        static string description = "Open with 小赛看看 DICOM Viewer";
        /// <summary>
        /// Filled from the command line in Main; it stays empty during Uninstall, which recovers
        /// the path from the registry instead.
        /// </summary>
        static string applicationPath = "";

        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Uninstall();
            }
            else
            {
                applicationPath = args[0];
                // Rejoins arguments that were split at spaces: args {"C:\My", "Apps\v.exe"}
                // becomes "C:\My Apps\v.exe". A run of several spaces comes back as one.
                for (int i = 1; i < args.Length; i++)
                {
                    applicationPath += " " + args[i];
                }
                description = GetDescription();
                SetUp();
            }
        }

        private static void SetUp()
        {
            // Registry steps run before the thumbnail registration and the shell notification, so
            // Explorer sees the finished associations when it refreshes.
            RegisterToFile();
            RegisterToDirectory();
            SetDefaultOpen();
            SetDefaultIconAndOpenCommand();

            try
            {
                // The thumbnail DLL is looked for in the executable's folder; if it is absent,
                // registration is skipped, and any exception here is ignored.
                string exeDirName = Path.GetDirectoryName(applicationPath);
                string dllFilePath = Path.Combine(exeDirName, "BeeThunmbnailHandler.dll");
                if (File.Exists(dllFilePath))
                {
                    // Quoted so a path containing spaces reaches regsvr32 as a single argument.
                    BeeThumbnailManager.RegisterDicomThumbnail($"\"{dllFilePath}\"");
                }
            }
            catch (Exception e)
            {
            }
            // Broadcasts the shell's association-changed event so Explorer reloads icons, menus
            // and handlers.
            Win32Api.SHChangeNotify(0x8000000, 0, IntPtr.Zero, IntPtr.Zero);
            // Writes a fixed value into sd.data under the roaming application data folder. This
            // write sits outside any try block, so an exception here ends SetUp.
            File.WriteAllText(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "//BeeViewer//Config//sd.data", "9afa9f146aa0b56f401ff7ab7c4a9f7a");

            // Two files in a Config folder under Documents are deleted if present, so neither
            // exists when the viewer next starts.
            string runTimeFile = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "//BeeViewer//Config//runTime.txt";
            string softwareUserDate = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "//BeeViewer//Config//SoftwareSetupDate.txt";
            if (File.Exists(runTimeFile))
            {
                File.Delete(runTimeFile);
            }
            if (File.Exists(softwareUserDate))
            {
                File.Delete(softwareUserDate);
            }
        }

        /// <summary>
        /// 注册鼠标右键打开功能（文件-右键）
        /// </summary>
        private static void RegisterToFile()
        {
            try {
                // HKCR\* applies to every file type, and a missing shell subkey is created. For
                // C:\App\v.exe the command becomes "C:\App\v.exe" "%1", where the shell puts the
                // clicked item's path in place of %1.
                RegistryKey softwareClass = Registry.ClassesRoot.OpenSubKey("*", true).OpenSubKey("shell", true);
                if (softwareClass == null)
                {
                    softwareClass = Registry.ClassesRoot.OpenSubKey("*", true).CreateSubKey("shell");
                }

                RegistryKey appClass = softwareClass.CreateSubKey(application);
                appClass.SetValue("", description);
                // The icon value holds the bare executable path; GetExePath reads it back during
                // uninstall to find the thumbnail DLL.
                appClass.SetValue("icon", applicationPath);

                RegistryKey command = appClass.CreateSubKey("command");
                command.SetValue("", "\"" + applicationPath + "\" \"%1\"");
                command.Close();
                appClass.Close();
                softwareClass.Close();
            } catch (Exception ex) {
            }
        }

        /// <summary>
        /// 注册鼠标右键打开功能（文件夹-右键）
        /// </summary>
        private static void RegisterToDirectory()
        {
            try
            {
                RegistryKey softwareClass;
                // Same entry as RegisterToFile, placed under the directory class so it shows when
                // a folder is right-clicked.
                softwareClass = Registry.ClassesRoot.OpenSubKey("directory", true).OpenSubKey("shell", true);


                if (softwareClass == null)
                {
                    softwareClass = Registry.ClassesRoot.OpenSubKey("directory", true).CreateSubKey("shell");
                }

                RegistryKey appClass = softwareClass.CreateSubKey(application);
                appClass.SetValue("", description);
                appClass.SetValue("icon", applicationPath);

                RegistryKey command = appClass.CreateSubKey("command");
                command.SetValue("", "\"" + applicationPath + "\" \"%1\"");
                command.Close();
                appClass.Close();
                softwareClass.Close();
            }
            catch (Exception ex)
            {
            }
        }

        private static void SetDefaultOpen()
        {
            try {
                RegistryKey softwareClass;
                // The default value of .dcm is set to fileType whether or not the key existed,
                // pointing the extension at that ProgID.
                softwareClass = Registry.ClassesRoot.OpenSubKey(extension, true);
                if (softwareClass == null)
                {
                    softwareClass = Registry.ClassesRoot.CreateSubKey(extension);
                    softwareClass.SetValue("", fileType);
                }
                else
                {
                    softwareClass.SetValue("", fileType);
                }
                softwareClass.Close();
                softwareClass = Registry.ClassesRoot.OpenSubKey(fileType, true);
                if (softwareClass == null)
                {
                    softwareClass = Registry.ClassesRoot.CreateSubKey(fileType);
                    // ",0" selects the first icon resource inside the executable.
                    softwareClass.CreateSubKey("DefaultIcon").SetValue("", applicationPath + ",0");
                    softwareClass.CreateSubKey(@"shell\open\command").SetValue("", "\"" + applicationPath + "\" \"%1\"");
                }
                else
                {
                    // For an existing ProgID, the icon and open command are overwritten, so a
                    // reinstall to a new path replaces the old one.
                    softwareClass.OpenSubKey("DefaultIcon", true).SetValue("", applicationPath + ",0");

                    softwareClass.OpenSubKey(@"shell\open\command", true).SetValue("", "\"" + applicationPath + "\" \"%1\"");
                }
                softwareClass.Close();
            }
            catch (Exception ex)
            {
            }
        }

        private static void SetDefaultIconAndOpenCommand()
        {
            try {
                // UserChoice under HKCU FileExts records the user's own handler choice, which
                // Explorer prefers over HKCR, and OpenWithList records the user's recent handlers;
                // deleting both lets the .dcm association take effect. The false argument keeps a
                // missing subkey from throwing.
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\FileExts\" + extension, true);
                if (regKey != null)
                {
                    regKey.DeleteSubKey("UserChoice", false);
                    regKey.DeleteSubKey("OpenWithList", false);
                    regKey.Close();
                }
            } catch (Exception ex) {
            }
        }

        private static string GetDescription()
        {
            // This default label is used when the config file is missing or its Language is zh-CN;
            // any other Language value selects the English label.
            string label = "Open with 小赛看看 DICOM Viewer";
            string xmlFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "//BeeViewer//Config//paraConfig.xml";
            if (File.Exists(xmlFile))
            {
                ParaConfigDto paraConfig = CommonXmlSerializer.DeserializeFromFile<ParaConfigDto>(xmlFile);
                if (paraConfig.Language != "zh-CN")
                {
                    label = "Open with Bee DICOM Viewer";
                }
            }

            return label;
        }

        private static void Uninstall() {
            // Runs first because UninstallThumbnail finds the DLL through the icon value of the
            // file context-menu entry, which the deletions below remove.
            UninstallThumbnail();
            try {
                RegistryKey softwareClass;
                softwareClass = Registry.ClassesRoot.OpenSubKey("*", true).OpenSubKey("shell", true);
                if (softwareClass != null)
                {
                    // Deletes the application's entry and a second fixed entry name; the false
                    // argument makes a missing key a no-op instead of an error.
                    softwareClass.DeleteSubKeyTree(application, false);
                    softwareClass.DeleteSubKeyTree("obtanix DICOM Viewer", false);
                }
                softwareClass = Registry.ClassesRoot.OpenSubKey("directory", true).OpenSubKey("shell", true);
                if (softwareClass != null)
                {
                    softwareClass.DeleteSubKeyTree(application, false);
                    softwareClass.DeleteSubKeyTree("obtanix DICOM Viewer", false);
                }

                RegistryKey fileTypeClass = Registry.ClassesRoot.OpenSubKey(fileType, true);
                if (fileTypeClass != null)
                {
                    // The ProgID and the .dcm mapping stay in place; only the icon and open
                    // command values are blanked.
                    fileTypeClass.OpenSubKey("DefaultIcon", true).SetValue("", "");

                    fileTypeClass.OpenSubKey(@"shell\open\command", true).SetValue("", "");
                }

                softwareClass.Close();
            } catch (Exception ex) {
            }
            // Runs outside the try block, so per-user choices are cleared and the shell notified
            // even if a registry step above failed.
            SetDefaultIconAndOpenCommand();
            Win32Api.SHChangeNotify(0x8000000, 0, IntPtr.Zero, IntPtr.Zero);
        }
        private static void UninstallThumbnail()
        {
            try
            {
                string exePath = GetExePath();
                // The DLL is unregistered only when the recorded executable still exists, and it
                // is expected in that executable's folder.
                if (!string.IsNullOrEmpty(exePath) && File.Exists(exePath))
                {
                    string thumbnailDllPath = Path.Combine(Path.GetDirectoryName(exePath), "BeeThunmbnailHandler.dll");
                    BeeThumbnailManager.UninstallDicomThumbnailAndReleaseFile($"\"{thumbnailDllPath}\"");
                }
            }
            catch (Exception e)
            {
            }
        }

        private static string GetExePath()
        {
            // Stays empty when the entry is missing or reading it fails, which UninstallThumbnail
            // treats as nothing to unregister.
            string exePath = "";
            try
            {
                RegistryKey softwareClass;
                softwareClass = Registry.ClassesRoot.OpenSubKey("*", true).OpenSubKey("shell", true);
                if (softwareClass != null)
                {
                    RegistryKey appClass = softwareClass.OpenSubKey(application);
                    exePath = appClass.GetValue("icon", "").ToString();
                    appClass.Close();
                }
                softwareClass.Close();
            }
            catch (Exception ex)
            {
            }

            return exePath;

        }
    }
}
