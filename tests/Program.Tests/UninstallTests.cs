/*
 * Runs DicomViewerUninstall.exe against context-menu keys in the Mono registry and checks what it
 * does with the program path stored in each key's icon value. If that file is missing, the keys
 * are deleted. If the file exists, an uninstall.exe in the same folder, which is also the working
 * directory, is run and waited for, and the key stays.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Program.Tests
{
    public class UninstallTests
    {
        const string MenuKey = @"*\shell\IxreZoViewer";
        const string OldMenuKey = @"*\shell\obtanix DICOM Viewer";

        /// <summary>
        /// Child keys come before their parents so that InClassesRoot can clear them in order.
        /// </summary>
        static readonly string[] Keys = { MenuKey, OldMenuKey, @"*\shell", "*" };

        static void AddMenu(string key, string icon)
        {
            // Only the icon value is set, since that path is what the uninstaller checks.
            using (var k = Registry.ClassesRoot.CreateSubKey(key)) k.SetValue("icon", icon);
        }

        [Fact]
        public void AMenuEntryWhoseProgramIsGoneIsRemoved()
        {
            string dir = Run.TempDir();
            Run.InClassesRoot(Keys, () =>
            {
                // Neither executable is created, so both entries point to missing programs.
                AddMenu(MenuKey, Path.Combine(dir, "IxreZoViewer.exe"));
                AddMenu(OldMenuKey, Path.Combine(dir, "obtanix DICOM Viewer.exe"));
                Run.Program(Path.Combine(Run.Bin, "DicomViewerUninstall.exe"), "");
                Assert.Null(Run.ClassesRootValue(MenuKey, null));
                Assert.Null(Run.ClassesRootValue(OldMenuKey, null));
            });
        }

        [Fact]
        public void WithTheProgramPresentTheInstallersUninstallerRunsAndIsWaitedFor()
        {
            // The installer's uninstaller is not part of this project: a small native program
            // named as it is records its arguments and takes a second to finish.
            string dir = Run.TempDir();
            File.WriteAllText(Path.Combine(dir, "u.c"),
                "#include <stdio.h>\n#include <unistd.h>\nint main(int c,char**v){sleep(1);FILE*f=fopen(\"args.txt\",\"w\");" +
                "for(int i=1;i<c;i++)fprintf(f,\"%s\\n\",v[i]);fclose(f);return 0;}\n");
            using (var gcc = Process.Start("gcc", $"-o \"{dir}/uninstall.exe\" \"{dir}/u.c\"")) gcc.WaitForExit();
            // An empty file is enough, because only whether it exists matters.
            File.WriteAllText(Path.Combine(dir, "IxreZoViewer.exe"), "");
            Run.InClassesRoot(Keys, () =>
            {
                AddMenu(MenuKey, Path.Combine(dir, "IxreZoViewer.exe"));
                Run.Program(Path.Combine(Run.Bin, "DicomViewerUninstall.exe"), "", workDir: dir);
                // The uninstaller wrote its arguments before it ended, so the wait lasted that long.
                Assert.StartsWith("/U:", File.ReadAllText(Path.Combine(dir, "args.txt")));
                // With the program present, the menu key is left in place.
                Assert.NotNull(Run.ClassesRootValue(MenuKey, null));
            });
        }
    }
}
