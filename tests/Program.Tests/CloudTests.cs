/*
 * Starts the cloud server program under mono as a fixture shared by one test class, then checks
 * what the client code sent by reading the files the server keeps in its data folder: client
 * records, release answers, download counts, error reports and the shell program's log uploads.
 * CloudService passes the server the port of the CloudServer setting and a fresh folder, and waits
 * for its first output line before any test runs. NewFeedback compares the feedback folders before
 * and after an action, because earlier tests leave theirs behind. CloudServiceDownTests take no
 * fixture and expect each call to fail: null, a log entry or repeated attempts.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DicomViewer.Data.Dtos;
using DicomViewer.Data.Update;
using DicomViewer.Logic.Common;
using DicomViewer.Logic.Update;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>The service's stand-in, started at the port of the setting CloudServer with a data
    /// folder of its own.</summary>
    public sealed class CloudService : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// A new folder per fixture, handed to the server as its data folder; every check on what
        /// the server received reads files below it.
        /// </summary>
        public readonly string Data = Run.TempDir();

        public CloudService()
        {
            // Only the port of the setting is passed on, so the server listens where the client
            // code will call; a URL with port 8080 gives "8080".
            string port = new Uri(ConfigurationManager.AppSettings["CloudServer"]).Port.ToString();
            var info = new ProcessStartInfo("mono", $"\"{Path.Combine(Run.Bin, "CloudServer.exe")}\" {port} \"{Data}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            process = Process.Start(info);
            // Blocks on the first output line; if it does not start with "listening" the fixture
            // fails, so no test runs before the server is ready.
            Assert.StartsWith("listening", process.StandardOutput.ReadLine());
            // The rest of the output is copied into Stream.Null without waiting, so the redirected
            // pipe keeps being emptied while the server runs.
            process.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
        }

        /// <summary>
        /// Empty until the server has made its feedback folder, so NewFeedback also works before
        /// the first report.
        /// </summary>
        string[] Feedback() => Directory.Exists(Path.Combine(Data, "feedback")) ? Directory.GetDirectories(Path.Combine(Data, "feedback")) : new string[0];

        /// <summary>The feedback folders that the service made while the action ran.</summary>
        public string[] NewFeedback(Action send)
        {
            string[] before = Feedback();
            send();
            // Nothing waits here: only folders present once send returns are counted, so send must
            // finish its upload before it returns.
            return Feedback().Except(before).ToArray();
        }

        public string[] Files(string folder) =>
            Directory.Exists(Path.Combine(Data, folder)) ? Directory.GetFiles(Path.Combine(Data, folder), "*", SearchOption.AllDirectories) : new string[0];

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// xUnit gives every test of this class the same CloudService, so the server's folders keep
    /// what earlier tests left.
    /// </summary>
    public class CloudTests : IClassFixture<CloudService>
    {
        readonly CloudService service;

        public CloudTests(CloudService service)
        {
            this.service = service;
        }

        /// <summary>
        /// Base64 of the time's text in the current culture, the form these tests put in rt.data
        /// and expect back from it.
        /// </summary>
        static string Encode(DateTime time) => Base64Helper.EncodeBase64(time.ToString(), Encoding.UTF8);

        static string RunTimeFile(string appData)
        {
            // Makes the Config folder but not the file, so each test decides whether rt.data
            // exists.
            Directory.CreateDirectory(Path.Combine(appData, "BeeViewer", "Config"));
            return Path.Combine(appData, "BeeViewer", "Config", "rt.data");
        }

        [Fact]
        public void RegisterClientSendsTheRecordAndWritesThisStartTime()
        {
            string rt = RunTimeFile(Run.AppData());
            DateTime lastStart = new DateTime(2026, 12, 1, 8, 30, 0), lastClose = new DateTime(2026, 12, 1, 17, 45, 10);
            // Two lines, the last start and the last close; RegisterClient must send them as
            // LastRunInfo and then leave only this run's start time, as checked below.
            File.WriteAllLines(rt, new[] { Encode(lastStart), Encode(lastClose) });

            new CloudLogic().RegisterClient("en-US");
            Run.Until(() => service.Files("clients").Length == 1);
            var record = JsonConvert.DeserializeObject<DicomViewerClientDto>(File.ReadAllText(service.Files("clients")[0]));
            // The expected id is built from the same two helpers, disk serial first and first CPU
            // id after, so this checks the order of the parts rather than their values.
            Assert.Equal(HostHelper.GetHardDiskSerialNumberByTag0() + HWHelper.HardWareHelper.GetCPUID()[0], record.ClientId);
            Assert.Equal(System.Net.Dns.GetHostName(), record.PcName);
            Assert.Equal(Environment.UserName, record.WindowsUser);
            Assert.Equal("en-US", record.SoftwareLanguage);
            Assert.True(record.MachineInfo.MemorySize > 0);
            Assert.Equal((lastStart, lastClose), (record.LastRunInfo.StartTime, record.LastRunInfo.CloseTime));
            Assert.Equal(new[] { Encode(record.StartTime.Value) }, File.ReadAllLines(rt));
        }

        [Fact]
        public void RecordProgramCloseTimeKeepsTheStartTimeAndAddsTheCloseTime()
        {
            string rt = RunTimeFile(Run.AppData());
            // With rt.data absent, recording the close also records a start: two lines, equal to
            // each other.
            new CloudLogic().RecordProgramCloseTime();
            var lines = File.ReadAllLines(rt);
            Assert.Equal(2, lines.Length);
            Assert.Equal(lines[0], lines[1]);

            // With one line only, the start must stay and the close is appended; it is decoded
            // below and must lie within a minute of now.
            File.WriteAllText(rt, Encode(new DateTime(2026, 12, 1, 8, 30, 0)));
            new CloudLogic().RecordProgramCloseTime();
            lines = File.ReadAllLines(rt);
            Assert.Equal(Encode(new DateTime(2026, 12, 1, 8, 30, 0)), lines[0]);
            Assert.True((DateTime.Now - DateTime.Parse(Base64Helper.DecodeBase64(lines[1], Encoding.UTF8))).TotalMinutes < 1);
        }

        [Fact]
        public void TheNewerReleaseReachesTheCallbackAndItsDownloadIsCounted()
        {
            Run.AppData();
            // Three releases, of which v99 is expected as the newest; only v99 has a file name.
            var releases = new[] { new DicomViewerVersionDto { Id = "old", Version = "1.0" }, new DicomViewerVersionDto { Id = "v98", Version = "98.1" },
                new DicomViewerVersionDto { Id = "v99", Version = "99.0.0", FileName = "DicomViewer3D.V99.0.0.zip" } };
            File.WriteAllText(Path.Combine(service.Data, "releases.json"), JsonConvert.SerializeObject(releases));
            DicomViewerVersionDto answer = null;
            new CloudLogic().GetDicomViewerVerson(v => answer = v);
            Run.Until(() => answer != null);
            Assert.Equal("v99", answer.NewVersion.Id);

            // Only version 1.0 is left, which must give no NewVersion; answer is reset so the wait
            // below sees the second callback.
            File.WriteAllText(Path.Combine(service.Data, "releases.json"), JsonConvert.SerializeObject(releases.Take(1)));
            answer = null;
            new CloudLogic().GetDicomViewerVerson(v => answer = v);
            Run.Until(() => answer != null);
            Assert.Null(answer.NewVersion);

            new CloudLogic().DownloadNewVersion("v99");
            // Two downloads of the same id must be counted as 2 in downloads.json, matched as
            // compact JSON text.
            new CloudLogic().DownloadNewVersion("v99");
            string downloads = Path.Combine(service.Data, "downloads.json");
            Run.Until(() => File.Exists(downloads) && File.ReadAllText(downloads).Contains("\"v99\":2"));
        }

        [Fact]
        public void SendErrorReportUploadsTheFileAndEveryField()
        {
            Run.AppData();
            string log = Path.Combine(Run.TempDir(), "log.zip");
            // Any bytes will do; the check is that the server stores them unchanged as log.zip.
            File.WriteAllBytes(log, new byte[] { 80, 75, 5, 6, 0, 0 });
            var model = new DicomViewerClientFeedbackModel
            {
                ClientId = "client-1", Type = FeedBackType.Bug, Title = "Crash", Detail = "NullReferenceException",
                Operation = "Open series", Comments = "twice", Contract = "a@b.c",
            };
            string folder = service.NewFeedback(() => new CloudLogic().SendErrorReport(model, log)).Single();
            Assert.Equal(File.ReadAllBytes(log), File.ReadAllBytes(Path.Combine(folder, "log.zip")));
            var fields = JObject.Parse(File.ReadAllText(Path.Combine(folder, "fields.json")));
            // The Bug type arrives as its number "0", and AppCode carries a fixed value the model
            // does not set.
            Assert.Equal(("client-1", "0", "Crash", "NullReferenceException", "Open series", "twice", "a@b.c", "IxreZo_Windows"),
                ((string)fields["ClientId"], (string)fields["FeedbackType"], (string)fields["Title"], (string)fields["Detail"],
                (string)fields["Operation"], (string)fields["Comments"], (string)fields["Contract"], (string)fields["AppCode"]));
            foreach (string name in new[] { "SoftwareVersion", "PcName", "OSCaption", "OSLanguage", "OsArchitecture", "OSVersion", "OSMemory", "WindowsUser" })
                Assert.NotNull(fields[name]);
            Assert.Equal(Environment.UserName, (string)fields["WindowsUser"]);

            // EntityToForm with an empty first argument gives one form part per property, named
            // after it and holding its value as text, Title before Content.
            var form = new CloudLogic().EntityToForm("", new NotifyData { Title = "t", Content = "c" }).ToList();
            Assert.Equal(new[] { "Title", "Content" }, form.Select(p => p.Headers.ContentDisposition.Name));
            Assert.Equal(new[] { "t", "c" }, form.Select(p => p.ReadAsStringAsync().Result));
        }

        [Fact]
        public void GuideAndAdvertisementIsTheServicesAnswer()
        {
            Run.AppData();
            AppAdDto answer = CloudAppHelper.GetGuideAndAdvertisement("en-US", "start");
            Assert.NotNull(answer);
            // The server's empty advertisement list comes through as an empty list, not as null.
            Assert.Empty(answer.AdSiteList);
        }

        /// <summary>
        /// Runs the shell program, passing home to Run.Program; the tests put its logs under
        /// .config/BeeViewer/Log there.
        /// </summary>
        static string Shell(string home, string args) => Run.Program(Path.Combine(Run.Bin, "BeeViewerShell.exe"), args, home);

        [Fact]
        public void BeeViewerShellSendsTheLogsOfTheLastSevenDays()
        {
            string home = Run.TempDir(), logs = Path.Combine(home, ".config", "BeeViewer", "Log");
            Directory.CreateDirectory(logs);
            // With an empty log folder no report is sent, yet the program still prints each
            // argument as its index, a colon, four spaces and the text.
            Assert.Empty(service.NewFeedback(() => Assert.Equal("0:    SendErrorReport\n1:    Crash\n", Shell(home, "SendErrorReport Crash"))));

            // A log six days old must be sent and one seven days old left out; each name is the
            // date as yyyy-MM-dd.
            File.WriteAllText(Path.Combine(logs, $"{DateTime.Now.AddDays(-6):yyyy-MM-dd}.log"), "six days ago");
            File.WriteAllText(Path.Combine(logs, $"{DateTime.Now.AddDays(-7):yyyy-MM-dd}.log"), "seven days ago");
            string echo = null;
            string folder = service.NewFeedback(() => echo = Shell(home, "SendErrorReport \"Viewer crashed\" \"at Render()\" \"Open MPR\"")).Single();
            Assert.Equal("0:    SendErrorReport\n1:    Viewer crashed\n2:    at Render()\n3:    Open MPR\n", echo);
            var fields = JObject.Parse(File.ReadAllText(Path.Combine(folder, "fields.json")));
            // Arguments 1 to 3 become Title, Detail and Operation, and the type is ViewerCrash,
            // sent as its number.
            Assert.Equal(("Viewer crashed", "at Render()", "Open MPR", ((int)FeedBackType.ViewerCrash).ToString()),
                ((string)fields["Title"], (string)fields["Detail"], (string)fields["Operation"], (string)fields["FeedbackType"]));
            using (var zip = ZipFile.OpenRead(Directory.GetFiles(folder, "*.zip").Single()))
                Assert.Equal(new[] { $"{DateTime.Now.AddDays(-6):yyyy-MM-dd}.log" }, zip.Entries.Select(e => e.Name));

            // A command other than SendErrorReport is only echoed.
            Assert.Equal("0:    Other\n1:    x\n", Shell(home, "Other x"));
        }
    }

    /// <summary>With no service listening.</summary>
    public class CloudServiceDownTests
    {
        [Fact]
        public void GuideAndAdvertisementIsNullAndTheErrorLogged()
        {
            string appData = Run.AppData();
            Assert.Null(CloudAppHelper.GetGuideAndAdvertisement("en-US"));
            // Without an answer the helper returns null and leaves exactly one file in the Log
            // folder.
            Assert.Single(Directory.GetFiles(Path.Combine(appData, "BeeViewer", "Log")));
        }

        [Fact]
        public void BeeViewerShellTriesThreeTimesThenEchoes()
        {
            string home = Run.TempDir(), logs = Path.Combine(home, ".config", "BeeViewer", "Log");
            Directory.CreateDirectory(logs);
            string today = Path.Combine(logs, $"{DateTime.Now:yyyy-MM-dd}.log");
            // An empty log file for today, so the count below sees only lines written during this
            // run.
            File.WriteAllText(today, "");
            string echo = Run.Program(Path.Combine(Run.Bin, "BeeViewerShell.exe"), "SendErrorReport Crash", home);
            Assert.Equal("0:    SendErrorReport\n1:    Crash\n", echo);
            // Exactly three failed-send lines must be logged before the program echoes its
            // arguments.
            Assert.Equal(3, File.ReadAllLines(today).Count(l => l.Contains("BeeViewerShell-SendErrorReport error")));
        }
    }
}
