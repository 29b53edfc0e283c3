/*
 * Runs the DICOM libraries end to end on one folder, taken from the first argument and searched
 * with all its subfolders. The files found are grouped into series by their series instance UID
 * and summarised. If any files were found, the tags of the first file by path are listed. The
 * first series is then loaded into a 2D view whose events are printed, and after that the licence
 * checks and a DES round trip of one string are run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BeeLicenseManager;
using CryptProvider;
using DicomViewer.Data.Dicom;
using DicomViewer.Data.Dtos;
using DicomViewer.Logic;
using DicomViewer.Logic.Common;
using DicomViewer.Logic.Dicom;
using DicomViewer.Logic.License;
using DicomViewerInterop;

namespace Example
{
    /// <summary>
    /// Uses the libraries as the viewer does, on the DICOM files of the folder given.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // Any text other than that one key passes through unchanged.
            SwitchLangsHelper.SwitchLangs = text => text == "ANONYMOUS_NoDesc" ? "no description" : text;
            PrivateDicomTags.Initialize();

            var error = ErrorType.None;
            var folders = new List<LoadDataDto> { new LoadDataDto { Path = args[0], SearchOption = SearchOption.AllDirectories } };
            List<DicomInfo> files = new DicomLoader().AnalyzeDirectoryList(folders, null, null, ref error);
            // GroupBy keeps the order in which each UID first appears, so series[0] is the series
            // of the first file the loader returned.
            var series = files.GroupBy(f => f.SeriesInstanceUid).ToList();
            Console.WriteLine($"{files.Count} DICOM files, {series.Count} series (error: {error})");
            foreach (var s in series)
            {
                Console.WriteLine($"  {s.First().PatientName} | {s.First().SeriesDescription} | {s.Count()} files");
            }
            if (files.Count == 0)
            {
                return;
            }

            string first = files.OrderBy(f => f.Path).First().Path;
            Console.WriteLine($"Tags of {Path.GetFileName(first)}:");
            foreach (DicomTagInfo tag in new DicomLoader().GetAllDicomTags(first))
            {
                // A tag with children is shown by its number of rows. A null value prints as
                // empty, and a value over 40 characters is cut to its first 40 characters followed
                // by "...".
                string value = tag.Children != null ? $"{tag.Children.Count} rows" : tag.Value ?? "";
                Console.WriteLine($"  {tag.TagID} {tag.VR} {tag.Description}: {(value.Length > 40 ? value.Substring(0, 40) + "..." : value)}");
            }

            var viewer = new ImageViewerWrapper();
            // The handlers are attached before the view is set up, so notifications from the calls
            // below can be printed.
            viewer.NotifySeriesImageIndex += e => Console.WriteLine($"  event: view {e.windowHandle} shows image {e.index} of {e.maxNumber}");
            viewer.NotifySeriesWWWL += e => Console.WriteLine($"  event: window width {e.width}, level {e.level}");
            List<string> paths = series[0].Select(f => f.Path).OrderBy(p => p).ToList();
            IntPtr loaded = MedSeriesManager.Instance.LoadSeries(paths);
            int view = ImageViewerWrapper.CreateBrowser(IntPtr.Zero);
            Console.WriteLine($"Series {series[0].Key} loaded into 2D view {view}:");
            ImageViewerWrapper.SetSeries(view, loaded);
            // Integer division picks the middle slice: 9 paths give 4 and 10 give 5.
            ImageViewerWrapper.SetSliceIndex(view, paths.Count / 2);
            ImageViewerWrapper.SetWWWL(view, 400, 40);
            MedSeriesManager.Instance.ReleaseSeries(loaded);

            Console.WriteLine($"Hardware string: {LinenseManager.GetHardWareInfoStr().Length} characters; licence valid: {LicenseManager.VerifyLicense()}");

            string key = null, iv = null;
            DESCryptManager.GenerateKeyIv(ref key, ref iv);
            string cipher = DESCryptManager.Encrypt(key, iv, "Study 1.2.3 for Dr. Wang", Encoding.UTF8);
            Console.WriteLine($"DES: {cipher} -> {DESCryptManager.Decrypt(key, iv, cipher, Encoding.UTF8)}");
        }
    }
}
