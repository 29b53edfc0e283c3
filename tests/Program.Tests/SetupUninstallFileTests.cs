/*
 * Copies DicomViewerSetupUninstallFile.exe into a temporary folder and runs it there with
 * different arguments. The test checks that "WhiteFile" writes WhiteList.txt naming the folder's
 * top-level entries, and that "uninstallfile" then deletes exactly those entries.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    public class SetupUninstallFileTests
    {
        [Fact]
        public void WhiteFileListsTheFolderAndUninstallFileDeletesOnlyWhatItLists()
        {
            string dir = Run.TempDir();
            string exe = Path.Combine(dir, "DicomViewerSetupUninstallFile.exe");
            File.Copy(Path.Combine(Run.Bin, "DicomViewerSetupUninstallFile.exe"), exe);
            File.WriteAllText(Path.Combine(dir, "viewer.dll"), "x");
            Directory.CreateDirectory(Path.Combine(dir, "Config", "Sub"));
            File.WriteAllText(Path.Combine(dir, "Config", "Sub", "a.xml"), "x");

            // Neither an unknown argument nor uninstallfile without a list yet may change the
            // folder.
            Run.Program(exe, "other", workDir: dir);
            Run.Program(exe, "uninstallfile", workDir: dir);
            Assert.False(File.Exists(Path.Combine(dir, "WhiteList.txt")));
            Assert.True(File.Exists(Path.Combine(dir, "viewer.dll")));

            Run.Program(exe, "WhiteFile", workDir: dir);
            var lines = File.ReadAllLines(Path.Combine(dir, "WhiteList.txt"));
            // The two files come first in an unfixed order, then the Config directory, then
            // WhiteList.txt itself.
            Assert.Equal(new[] { "DicomViewerSetupUninstallFile.exe", "viewer.dll" }, lines.Take(2).OrderBy(l => l));
            Assert.Equal(new[] { "Config", "WhiteList.txt" }, lines.Skip(2));

            File.WriteAllText(Path.Combine(dir, "userdata.txt"), "kept");
            // userdata.txt was added after the list was made, so it alone survives, while the exe,
            // the list and the Config tree are deleted.
            Run.Program(exe, "uninstallfile", workDir: dir);
            Assert.Equal(new[] { "userdata.txt" }, Directory.GetFileSystemEntries(dir).Select(Path.GetFileName));
        }
    }
}
