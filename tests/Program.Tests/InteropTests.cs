/*
 * Drives the static ImageViewerWrapper API and reads back the calls recorded in Module1.Calls to
 * check what reaches each native SI_ function. Each test creates a view id first and then checks
 * that later calls carry that id and their arguments mapped to plain values: enums become ints,
 * booleans become 1 or 0, and strings and doubles pass unchanged. The last test loads a series,
 * attaches it to a view, and checks that the wrapper's events reach the handlers subscribed on an
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DicomViewer2DInterop;
using DicomViewerInterop;
using Xunit;

namespace Program.Tests
{
    public class InteropTests
    {
        /// <summary>The last call the native viewer's stand-in received under that name.</summary>
        static NativeCall Last(string function) => Module1.Calls.Last(c => c.Function == function);

        [Fact]
        public void EachKindOfBrowserGetsItsOwnView()
        {
            // Any non-zero handle serves, and the same window is given to all six browser kinds.
            var window = new IntPtr(0x1234);
            var views = new[]
            {
                ImageViewerWrapper.CreateBrowser(window), ImageViewerWrapper.CreateMPRBrowser(window),
                ImageViewerWrapper.CreateFusionBrowser(window), ImageViewerWrapper.CreateNineGridBrowser(window),
                ImageViewerWrapper.CreateMixedBrowser(window), ImageViewerWrapper.CreateCPRBrowser(window),
            };
            // Every kind of browser must return a positive id, and no two kinds may share one.
            Assert.All(views, v => Assert.True(v > 0));
            Assert.Equal(views.Length, views.Distinct().Count());
        }

        [Fact]
        public void ViewCallsReachTheNativeViewerWithTheMappedValues()
        {
            int view = ImageViewerWrapper.CreateBrowser(IntPtr.Zero);
            // ShowOverlay does not pass its flag on: true calls SI_ShowOverlay and false calls
            // SI_HideOverlay.
            ImageViewerWrapper.ShowOverlay(view, true);
            Assert.Equal(view, Last("SI_ShowOverlay").View);
            ImageViewerWrapper.ShowOverlay(view, false);
            Assert.Equal(view, Last("SI_HideOverlay").View);
            ImageViewerWrapper.SetViewsCooperation(view, (SIECooperationAction)2, true);
            // The enum arrives as its int value and true arrives as 1.
            Assert.Equal(new object[] { 2, 1 }, Last("SI_SetViewsCooperation").Values);
            ImageViewerWrapper.SetViewsCooperation(view, (SIECooperationAction)2, false);
            Assert.Equal(new object[] { 2, 0 }, Last("SI_SetViewsCooperation").Values);
            ImageViewerWrapper.MoveView(view, 1, 2, 300, 400);
            // MoveView makes two native calls, the move and then the show, and nothing after them.
            Assert.Equal(new[] { "SI_MoveView", "SI_ShowView" }, Module1.Calls.Skip(Module1.Calls.Count - 2).Select(c => c.Function));
            Assert.Equal(new object[] { 1, 2, 300, 400 }, Last("SI_MoveView").Values);
            // This view has no series, and ValidateUnit is expected to be false; the load test
            // below expects true once SetSeries has run.
            Assert.False(ImageViewerWrapper.ValidateUnit(view, (SIEPixelWWWLUnit)1));
            // The export reports success and passes the path on as given.
            Assert.True(ImageViewerWrapper.ExportCPRSeries(view, "/tmp/cpr"));
            Assert.Equal(new object[] { "/tmp/cpr" }, Last("SI_ExportCPRSeries").Values);

            ImageViewerWrapper.SetBrowserViewMouseAction(view, (SIEMouseButton)1, (SIEBrowserMouseAction)4);
            Assert.Equal(new object[] { 1, 4 }, Last("SI_SetBrowserViewMouseAction").Values);
            ImageViewerWrapper.SetLayout(view, (SIELayout)3);
            Assert.Equal(new object[] { 3 }, Last("SI_SetLayout").Values);
            ImageViewerWrapper.CreateROI(view, (SIEROIType)5);
            Assert.Equal(new object[] { 5 }, Last("SI_CreateROI").Values);
            ImageViewerWrapper.MovieRange(view, 2, 9, 1);
            // MovieRange is forwarded to SI_CineRange, with its three numbers in the same order.
            Assert.Equal(new object[] { 2, 9, 1 }, Last("SI_CineRange").Values);
            ImageViewerWrapper.SetSlabThickness(view, (SIEWORLDOrientation)1, 2.5);
            // The double reaches the native call unchanged, after the orientation's int value.
            Assert.Equal(new object[] { 1, 2.5 }, Last("SI_SetSlabThickness").Values);
            ImageViewerWrapper.SetSegmentDescriptionbyID(view, 7, "liver");
            Assert.Equal(new object[] { 7, "liver" }, Last("SI_SetSegmentDescriptionbyID").Values);
            ImageViewerWrapper.SetVOICutterTypeByID(view, 7, (VOICutterType)2);
            Assert.Equal(new object[] { 7, 2 }, Last("SI_SetVOICutterTypeByID").Values);
            ImageViewerWrapper.ExportSeriesDicom(view, "/tmp/out", SIECaptureView.SIE_Capture_SelectedView);
            // The export goes to SI_ExportSeries2DICOM, with SIE_Capture_SelectedView arriving as
            // 1.
            Assert.Equal(new object[] { "/tmp/out", 1 }, Last("SI_ExportSeries2DICOM").Values);
            // The save is expected to return false, yet the path is still forwarded.
            Assert.False(ImageViewerWrapper.SaveRegistrationResultInfo(view, "/tmp/reg.xml"));
            Assert.Equal(new object[] { "/tmp/reg.xml" }, Last("SI_SaveRegistrationResultInfo").Values);
        }

        [Fact]
        public void LoadedSeriesIsShownAndItsEventsReachTheSubscribers()
        {
            string folder = Run.TempDir();
            // Three empty .dcm files: three is the maxNumber expected in the index event.
            for (int i = 0; i < 3; i++) File.WriteAllText(Path.Combine(folder, $"{i}.dcm"), "");
            var wrapper = new ImageViewerWrapper();
            var events = new List<string>();
            // The events are checked right after the calls, with no waiting, so each must reach
            // the handlers before its call returns.
            wrapper.NotifySeriesImageIndex += e => events.Add($"index {e.windowHandle} {e.index}/{e.maxNumber}");
            wrapper.NotifySeriesWWWL += e => events.Add($"wwwl {e.width} {e.level}");
            wrapper.NotifyExportSeriesPorgess += e => events.Add($"export {e.finished}");

            int view = ImageViewerWrapper.CreateBrowser(IntPtr.Zero);
            IntPtr fromFolder = ImageViewerWrapper.LoadDicomSeries(folder);
            // The file list is forwarded in the order given.
            IntPtr fromFiles = ImageViewerWrapper.LoadDicomFileList(new[] { "/d/a.dcm", "/d/b.dcm" });
            Assert.Equal(new object[] { "/d/a.dcm", "/d/b.dcm" }, Last("SI_LoadDicomFileList").Values);
            ImageViewerWrapper.SetSeries(view, fromFolder);
            Assert.True(ImageViewerWrapper.ValidateUnit(view, (SIEPixelWWWLUnit)1));
            ImageViewerWrapper.SetSliceIndex(view, 2);
            ImageViewerWrapper.SetWWWL(view, 400, 40);
            ImageViewerWrapper.ExportSeries(view, "/tmp/export", true, false, 10, SIECaptureView.SIE_Capture_WholeView);
            // The index event carries the view id as its window handle and reports slice 2 of the
            // folder's 3 files; the events must arrive in the order of the calls that caused them.
            Assert.Equal(new[] { $"index {view} 2/3", "wwwl 400 40", "export True" }, events);

            ImageViewerWrapper.ReleaseMedSeries(fromFolder);
            ImageViewerWrapper.ReleaseMedSeries(fromFiles);
            // The last release must carry the file-list series, the second of the two released.
            Assert.Equal(new object[] { fromFiles }, Last("SI_ReleaseMedSeries").Values);
        }
    }
}
