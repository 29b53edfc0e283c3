/*
 * Runs the setup executables as separate processes against a temporary home folder, then checks
 * what they leave in the config folder, the Mono registry and the user's file-extension folders.
 * The language tests read paraConfig.xml between runs and also rewrite it. Each registry test
 * wraps its steps in WithRegistry, so keys the programs create are removed afterwards. Those tests
 * run DicomViewerSetupConfigFileMana before SetUpAfterCommand because the menu text written
 * depends on the stored language.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Program.Tests
{
    /// <summary>The installer's steps: DicomViewerSetupConfigFileMana with the chosen language, then
    /// SetUpAfterCommand with the viewer's path; the uninstaller runs SetUpAfterCommand with no
    /// argument.</summary>
    public class SetupTests
    {
        static readonly string ConfigMana = Path.Combine(Run.Bin, "DicomViewerSetupConfigFileMana.exe");
        static readonly string SetUp = Path.Combine(Run.Bin, "SetUpAfterCommand.exe");
        /// <summary>
        /// Mono keeps the current user's registry as folders under the home directory, so the .dcm
        /// FileExts key and its userchoice and openwithlist subkeys are plain directories that the
        /// tests create and check.
        /// </summary>
        const string FileExts = @".mono/registry/CurrentUser/software/microsoft/windows/currentversion/explorer/fileexts/.dcm";

        /// <summary>
        /// The folder where the setup programs keep paraConfig.xml and sd.data, relative to the
        /// home given to Run.Program.
        /// </summary>
        static string Config(string home) => Path.Combine(home, ".config", "BeeViewer", "Config");

        /// <summary>
        /// LC_ALL and LC_MESSAGES are emptied so that LANG alone decides the child's locale;
        /// Locale("fr_FR.UTF-8") gives LANG=fr_FR.UTF-8.
        /// </summary>
        static (string Name, string Value)[] Locale(string lang) => new[] { ("LC_ALL", ""), ("LC_MESSAGES", ""), ("LANG", lang) };

        [Fact]
        public void TheLanguageIsWrittenKeepingTheOtherSettings()
        {
            string home = Run.TempDir();
            Run.Program(ConfigMana, "French", home);
            Assert.Contains("<Language>French</Language>", File.ReadAllText(Path.Combine(Config(home), "paraConfig.xml")));

            // The file is replaced with one holding extra settings, so the second run must rewrite
            // only Language and keep RoiFontSize and ShowRuler as they were.
            File.WriteAllText(Path.Combine(Config(home), "paraConfig.xml"),
                "<?xml version=\"1.0\"?><ParaConfigDto><Language>zh-CN</Language><RoiFontSize>14</RoiFontSize><ShowRuler>true</ShowRuler></ParaConfigDto>");
            Run.Program(ConfigMana, "en-US", home);
            string xml = File.ReadAllText(Path.Combine(Config(home), "paraConfig.xml"));
            Assert.Contains("<Language>en-US</Language>", xml);
            Assert.Contains("<RoiFontSize>14</RoiFontSize>", xml);
            Assert.Contains("<ShowRuler>true</ShowRuler>", xml);
        }

        [Fact]
        public void TheLanguageIsPrintedFromTheFileOrTheUsersLocale()
        {
            string home = Run.TempDir();
            // With no argument and no paraConfig.xml, the language comes from LANG: zh_CN gives
            // zh-CN, fr_FR gives French, and anything else, such as de_DE, gives en-US.
            Assert.Equal("zh-CN", Run.Program(ConfigMana, "", home, null, Locale("zh_CN.UTF-8")));
            Assert.Equal("French", Run.Program(ConfigMana, "", home, null, Locale("fr_FR.UTF-8")));
            Assert.Equal("en-US", Run.Program(ConfigMana, "", home, null, Locale("de_DE.UTF-8")));
            // Once a language is stored, the file wins over the locale, so a zh_CN locale still
            // yields French.
            Run.Program(ConfigMana, "French", home);
            Assert.Equal("French", Run.Program(ConfigMana, "", home, null, Locale("zh_CN.UTF-8")));
        }

        /// <summary>
        /// An empty name reads the key's default value.
        /// </summary>
        static string Value(string key, string name = "") => Run.ClassesRootValue(key, name);

        /// <summary>Windows always has HKCR\* and HKCR\directory; Mono's registry starts without them.
        /// Runs the steps, then removes every key they or this host's setup made.</summary>
        static void WithRegistry(System.Action steps)
        {
            // These are the keys to clear once the steps end, with child keys listed before their
            // parents.
            Run.InClassesRoot(new[] { @"*\shell\IxreZoViewer", @"directory\shell\IxreZoViewer", @"*\shell\obtanix DICOM Viewer",
                @"directory\shell\obtanix DICOM Viewer", @"*\shell", @"directory\shell", "*", "directory", ".dcm", "DICOM File (RA64)" }, () =>
            {
                Registry.ClassesRoot.CreateSubKey(@"*\shell").Close();
                Registry.ClassesRoot.CreateSubKey(@"directory\shell").Close();
                steps();
            });
        }

        /// <summary>
        /// Both setup and uninstall must delete these per-user .dcm folders, and the tests assert
        /// that they are gone.
        /// </summary>
        static void AddUserChoice(string home)
        {
            Directory.CreateDirectory(Path.Combine(home, FileExts, "userchoice"));
            Directory.CreateDirectory(Path.Combine(home, FileExts, "openwithlist"));
        }

        [Fact]
        public void SetUpRegistersTheMenusAndTheDcmAssociation()
        {
            WithRegistry(() =>
            {
                string home = Run.TempDir();
                string viewer = Path.Combine(home, "Bee Viewer", "BeeViewer.exe");
                // Files in this second config folder must be cleared by setup; the folder is
                // asserted empty below.
                Directory.CreateDirectory(Path.Combine(home, "BeeViewer", "Config"));
                File.WriteAllText(Path.Combine(home, "BeeViewer", "Config", "runTime.txt"), "");
                File.WriteAllText(Path.Combine(home, "BeeViewer", "Config", "SoftwareSetupDate.txt"), "");
                AddUserChoice(home);
                Run.Program(ConfigMana, "French", home);
                Run.Program(SetUp, viewer, home);

                // The file menu and the folder menu must get the same title, icon and command.
                foreach (string menu in new[] { @"*\shell\IxreZoViewer", @"directory\shell\IxreZoViewer" })
                {
                    Assert.Equal("Open with Bee DICOM Viewer", Value(menu));
                    Assert.Equal(viewer, Value(menu, "icon"));
                    // The viewer path contains a space ("Bee Viewer"), so the command quotes both
                    // the path and %1.
                    Assert.Equal("\"" + viewer + "\" \"%1\"", Value(menu + @"\command"));
                }
                Assert.Equal("DICOM File (RA64)", Value(".dcm"));
                // The ",0" suffix selects the first icon in the executable.
                Assert.Equal(viewer + ",0", Value(@"DICOM File (RA64)\DefaultIcon"));
                Assert.Equal("\"" + viewer + "\" \"%1\"", Value(@"DICOM File (RA64)\shell\open\command"));
                Assert.False(Directory.Exists(Path.Combine(home, FileExts, "userchoice")));
                Assert.False(Directory.Exists(Path.Combine(home, FileExts, "openwithlist")));
                Assert.True(File.Exists(Path.Combine(Config(home), "sd.data")));
                Assert.Empty(Directory.GetFiles(Path.Combine(home, "BeeViewer", "Config")));

                // A second run with a new path and language checks that existing values are
                // overwritten, not kept.
                string moved = Path.Combine(home, "Viewer2", "BeeViewer.exe");
                Run.Program(ConfigMana, "zh-CN", home);
                Run.Program(SetUp, moved, home);
                Assert.Equal("Open with 小赛看看 DICOM Viewer", Value(@"*\shell\IxreZoViewer"));
                Assert.Equal(moved + ",0", Value(@"DICOM File (RA64)\DefaultIcon"));
                Assert.Equal("\"" + moved + "\" \"%1\"", Value(@"DICOM File (RA64)\shell\open\command"));
            });
        }

        [Fact]
        public void UninstallRemovesTheMenusAndBlanksTheAssociation()
        {
            WithRegistry(() =>
            {
                string home = Run.TempDir();
                string viewer = Path.Combine(home, "BeeViewer.exe");
                File.WriteAllText(viewer, "");
                Directory.CreateDirectory(Config(home));
                Run.Program(SetUp, viewer, home);
                // Keys under the older menu name, which uninstall must also remove.
                Registry.ClassesRoot.CreateSubKey(@"*\shell\obtanix DICOM Viewer").Close();
                Registry.ClassesRoot.CreateSubKey(@"directory\shell\obtanix DICOM Viewer").Close();
                AddUserChoice(home);

                // An empty argument makes SetUpAfterCommand uninstall.
                Run.Program(SetUp, "", home);
                foreach (string menu in new[] { @"*\shell\IxreZoViewer", @"directory\shell\IxreZoViewer", @"*\shell\obtanix DICOM Viewer", @"directory\shell\obtanix DICOM Viewer" })
                    Assert.Null(Value(menu, null));
                // The association keys remain but their values are blanked, while .dcm still names
                // the class.
                Assert.Equal("", Value(@"DICOM File (RA64)\DefaultIcon"));
                Assert.Equal("", Value(@"DICOM File (RA64)\shell\open\command"));
                Assert.Equal("DICOM File (RA64)", Value(".dcm"));
                Assert.False(Directory.Exists(Path.Combine(home, FileExts, "userchoice")));
            });
        }
    }
}
