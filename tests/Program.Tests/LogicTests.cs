/*
 * Tests the logic layer over DICOM files written on the fly: directory scanning and its callbacks,
 * a series manager that shares loaded series, correlation groups of views, licence checks, control
 * capture, command-line handling, and the text, file and encoding helpers. Native viewer calls are
 * counted through Module1.Calls. That list builds up across tests, so counts are taken before each
 * step and compared after it. Callbacks may run on other threads, so they lock their lists and the
 * tests wait with Run.Until before asserting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DicomViewer.Data.Dicom;
using DicomViewer.Data.Dtos;
using DicomViewer.Logic;
using DicomViewer.Logic.Common;
using DicomViewer.Logic.Dicom;
using DicomViewer.Logic.License;
using DicomViewerInterop;
using Xunit;

namespace Program.Tests
{
    public class LogicTests
    {
        public LogicTests()
        {
            // Translation is replaced by the identity function for every test, so text passes
            // through unchanged.
            SwitchLangsHelper.SwitchLangs = text => text;
        }

        /// <summary>
        /// Writes a small DICOM file with modality, series description, patient name, series UID,
        /// instance number (the length of the file name, so "1.dcm" gives 5), samples per pixel and
        /// a 64×64 size. It returns what DicomFiles.Write returns, which the series test uses as
        /// the file's path.
        /// </summary>
        static string Image(string dir, string name, string series, string modality = "CT", string samples = "1") =>
            DicomFiles.Write(Path.Combine(dir, name), (0x0008, 0x0060, "CS", modality), (0x0008, 0x103E, "LO", "AXIAL"),
                (0x0010, 0x0010, "PN", "DOE^J"), (0x0020, 0x000E, "UI", series), (0x0020, 0x0013, "IS", name.Length.ToString()),
                (0x0028, 0x0002, "US", samples), (0x0028, 0x0010, "US", "64"), (0x0028, 0x0011, "US", "64"));

        [Fact]
        public void AnalyzeDirectoryListFindsTheFilesOfEachFolderAtItsDepth()
        {
            string deep = Run.TempDir(), flat = Run.TempDir();
            Directory.CreateDirectory(Path.Combine(deep, "a", "b"));
            // Two hundred images of series 1.1, two folders below the deep root.
            for (int i = 0; i < 200; i++) Image(Path.Combine(deep, "a", "b"), $"{i}.dcm", "1.1");
            Image(flat, "top.dcm", "1.2");
            Directory.CreateDirectory(Path.Combine(flat, "sub"));
            Image(Path.Combine(flat, "sub"), "below.dcm", "1.2");
            // A 300-byte text file, which must not be counted as an image.
            File.WriteAllText(Path.Combine(flat, "readme.txt"), new string('x', 300));

            var added = new List<DicomInfo>();
            var progress = new List<int>();
            var error = ErrorType.FormatFailure;
            // Each progress report is packed as i*10+step, so one number holds both values.
            var found = new DicomLoader().AnalyzeDirectoryList(new List<LoadDataDto>
            {
                new LoadDataDto { Path = deep, SearchOption = SearchOption.AllDirectories },
                new LoadDataDto { Path = flat, SearchOption = SearchOption.TopDirectoryOnly },
            }, d => { lock (added) added.Add(d); }, p => { lock (progress) progress.Add(p.i * 10 + p.step); }, ref error);

            // 201 is the 200 deep images plus flat's top image; the image in flat's subfolder is
            // skipped because that entry only searches the top folder.
            Assert.Equal(201, found.Count);
            Assert.Equal(200, found.Count(d => d.SeriesInstanceUid == "1.1"));
            Assert.Equal(ErrorType.None, error);
            // The callbacks can arrive after AnalyzeDirectoryList returns, so the test waits for
            // all 201 images and all three progress reports.
            Run.Until(() => added.Count == 201 && progress.Count == 3);
            // 2, 12 and 22 unpack to i 0, 1 and 2, each with step 2.
            Assert.Equal(new[] { 2, 12, 22 }, progress.OrderBy(p => p));
        }

        [Fact]
        public void AnalyzeDirectoryLeavesOutThreeSampleImagesAndOtherFiles()
        {
            string dir = Run.TempDir();
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            Image(dir, "1.dcm", "2.1");
            Image(Path.Combine(dir, "sub"), "2.dcm", "2.1");
            // An image with three samples per pixel, in its own series 2.2.
            Image(dir, "rgb.dcm", "2.2", samples: "3");
            File.WriteAllText(Path.Combine(dir, "sub", "notes.txt"), new string('x', 300));

            var calls = new List<string>();
            var error = ErrorType.FormatFailure;
            // The callback gets the image, its folder, i and step; "-" records a call made with no
            // image.
            var found = new DicomLoader().AnalyzeDirectory(dir, (d, folder, i, step) => { lock (calls) calls.Add($"{d?.SeriesInstanceUid ?? "-"} {i}/{step}"); }, ref error);

            // Only the two 2.1 images are found, one of them in the subfolder; the three-sample
            // image and the text file are left out.
            Assert.Equal(new[] { "2.1", "2.1" }, found.Select(d => d.SeriesInstanceUid));
            Assert.Equal(ErrorType.None, error);
            Run.Until(() => calls.Count == 4);
            // After sorting, two calls come without an image (0/1 and 1/1), and there is one 1/1
            // call for each image found.
            Assert.Equal(new[] { "- 0/1", "- 1/1", "2.1 1/1", "2.1 1/1" }, calls.OrderBy(c => c));
        }

        static int NativeCalls(string function) => Module1.Calls.Count(c => c.Function == function);

        [Fact]
        public void MedSeriesManagerSharesALoadedSeriesUntilItsLastRelease()
        {
            string dir = Run.TempDir(), xa = Run.TempDir();
            string[] files = { Image(dir, "1.dcm", "3.1"), Image(dir, "2.dcm", "3.1") };
            Image(xa, "1.dcm", "3.2", "XA");
            var manager = new MedSeriesManager();

            // The counts are taken first, because the recorded calls build up across tests.
            int loads = NativeCalls("SI_LoadDicomSeries"), releases = NativeCalls("SI_ReleaseMedSeries");
            IntPtr series = manager.LoadSeries(dir);
            // Loading the same folder again returns the same handle, and there is only one native
            // load.
            Assert.Equal(series, manager.LoadSeries(dir));
            Assert.Equal(loads + 1, NativeCalls("SI_LoadDicomSeries"));
            manager.ReleaseSeries(series);
            // The first release only drops a share, so nothing is released natively yet.
            Assert.Equal(releases, NativeCalls("SI_ReleaseMedSeries"));
            manager.ReleaseSeries(series);
            // The second release is the last one, and only then is the native series released.
            Assert.Equal(releases + 1, NativeCalls("SI_ReleaseMedSeries"));

            IntPtr fromFiles = manager.LoadSeries(files);
            // The same files in reverse order give the same shared handle.
            Assert.Equal(fromFiles, manager.LoadSeries(files.Reverse()));
            // XA series are not shared: two loads of the same folder give two handles.
            Assert.NotEqual(manager.LoadSeries(xa), manager.LoadSeries(xa));
        }

        [Fact]
        public void CorrelationGroupsReachTheNativeViewerOnlyAboveZero()
        {
            var manager = new CorrSeriesManager();
            manager.AddCorrelation("pet-ct", 5, new List<int> { 1, 2 });
            // A second add under the same key keeps the first group, so its id is still 5.
            manager.AddCorrelation("pet-ct", 9, new List<int> { 3 });
            manager.AddCorrelation("none", 0, new List<int>());
            Assert.Equal(5, manager.GetRelationViewsIDByKey("pet-ct"));

            int calls = NativeCalls("SI_SetViewsCooperation");
            manager.SetViewsCooperation("none", (SIECooperationAction)1, true);
            manager.SetViewsCooperation("unknown", (SIECooperationAction)1, true);
            // A group with id 0 and a key never added both make no native call.
            Assert.Equal(calls, NativeCalls("SI_SetViewsCooperation"));
            manager.SetViewsCooperation("pet-ct", (SIECooperationAction)1, true);
            // A group above zero calls the native viewer with its id as the view.
            Assert.Equal(5, Module1.Calls.Last().View);

            manager.RemoveCorrelation("pet-ct");
            // After the group is removed, its key gives -1.
            Assert.Equal(-1, manager.GetRelationViewsIDByKey("pet-ct"));
        }

        [Fact]
        public void VerifyLicenseFailsWithoutALicenceAndWithOneThatDoesNotMatch()
        {
            // A fresh AppData folder, so no licence file exists yet.
            string appData = Run.AppData();
            Assert.False(LicenseManager.VerifyLicense());
            Directory.CreateDirectory(Path.Combine(appData, "BeeViewer"));
            // A licence file in the expected place whose content is not a valid licence must still
            // fail.
            File.WriteAllText(Path.Combine(appData, "BeeViewer", "LicenseFile.lic"), "not a licence");
            Assert.False(LicenseManager.VerifyLicense());
        }

        [Fact]
        public void SaveControlToImageSavesAShownControlsPixels()
        {
            string file = Path.Combine(Run.TempDir(), "capture.png");
            // A borderless form placed on screen, so the panel's pixels can be captured.
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(10, 10), FormBorderStyle = FormBorderStyle.None })
            {
                var panel = new Panel { BackColor = Color.Red, Size = new Size(40, 30) };
                form.Controls.Add(panel);
                form.Show();
                // The message loop is pumped for about 400 ms, so the panel is painted before the
                // capture.
                for (int i = 0; i < 20; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Assert.True(CaptureHelper.SaveControlToImage(panel, file));
                // CaptureControl is expected to return false for this panel and .bmp path.
                Assert.False(CaptureHelper.CaptureControl(panel, file + ".bmp"));
            }
            using (var image = new Bitmap(file))
            {
                Assert.Equal(new Size(40, 30), image.Size);
                // The saved image has the panel's size, and its centre pixel is the panel's red.
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(20, 15).ToArgb());
            }
        }

        [Fact]
        public void ArgsHandleReturnsWhenNoOtherViewerRuns()
        {
            // Both calls, with arguments and with null, must return without throwing.
            AppRunManager.ArgsHandle(new[] { "study.dcm", "-a" });
            AppRunManager.ArgsHandle(null);
        }

        [Fact]
        public void HelpersRules()
        {
            // "中" is the three UTF-8 bytes E4 B8 AD; regrouped into 6-bit groups they give 57, 11,
            // 34 and 45, which are "5Lit".
            Assert.Equal("5Lit", Base64Helper.EncodeBase64("中", Encoding.UTF8));
            Assert.Equal("中", Base64Helper.DecodeBase64("5Lit", Encoding.UTF8));
            // Text that is not Base64 raises FormatException instead of returning a value.
            Assert.Throws<FormatException>(() => Base64Helper.DecodeBase64("not base64!", Encoding.UTF8));

            string dir = Run.TempDir();
            // A missing file reads as an empty string or no lines, not as an error.
            Assert.Equal("", FileHelper.ReadAllStringFromFile(Path.Combine(dir, "missing")));
            Assert.Empty(FileHelper.ReadAllLinesFromFile(Path.Combine(dir, "missing")));
            FileHelper.WriteLinesToFile(Path.Combine(dir, "l.txt"), new[] { "a", "b" });
            Assert.Equal(new[] { "a", "b" }, FileHelper.ReadAllLinesFromFile(Path.Combine(dir, "l.txt")));
            FileHelper.WriteStringToFile(Path.Combine(dir, "s.txt"), "text");
            Assert.Equal("text", FileHelper.ReadAllStringFromFile(Path.Combine(dir, "s.txt")));

            byte[] utf8 = Encoding.UTF8.GetBytes("张三"), gbk = Encoding.GetEncoding("GBK").GetBytes("张三");
            Assert.True(utf8.IsUTF8Code());
            // An empty array counts as UTF-8.
            Assert.True(new byte[0].IsUTF8Code());
            Assert.False(gbk.IsUTF8Code());
            // Each character here takes three UTF-8 bytes, so cutting at four bytes splits the
            // second one and the bytes are no longer valid UTF-8.
            Assert.False(utf8.Take(4).ToArray().IsUTF8Code());
            Assert.True(gbk.IsGBKCode());
            // Plain ASCII letters do not count as GBK.
            Assert.False(Encoding.ASCII.GetBytes("WANG^LI").IsGBKCode());
            // ContainChinese is checked on bytes from Encoding.Default.
            Assert.True(Encoding.Default.GetBytes("张三").ContainChinese());
            Assert.False(Encoding.Default.GetBytes("WANG").ContainChinese());
        }
    }
}
