/*
 * Reports this client to the cloud server, checks for a newer version, signals a version download
 * and uploads feedback with a log file, all against the base URL in the CloudServer app setting.
 * It also keeps the last run's times in rt.data under AppData, one Base64 line each.
 * RegisterClient reads the previous start and close, then overwrites the file with the new start,
 * and RecordProgramCloseTime later rewrites it as that start plus the close. Registration, version
 * check and download run on background tasks and only log failures, while SendErrorReport runs on
 * the caller's thread.
 */
using DicomViewer.Data.Update;
using DicomViewer.Logic.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;

namespace DicomViewer.Logic.Update
{
    public class CloudLogic
    {
        /// <summary>
        /// softwareLanguage is passed through as given, so the empty default is sent as an empty
        /// SoftwareLanguage.
        /// </summary>
        public void RegisterClient(string softwareLanguage = "")
        {
            // Runs on a background task; all failures are logged and never reach the caller.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    //获取最后一次开启和关闭时间
                    List<DateTime?> lastStartAndCloseTime = GetLastStartAndCloseTime();

                    //获取当前开启时间，记录到文件中
                    DateTime startTime = DateTime.Parse(DateTime.Now.ToString());
                    // Must come after GetLastStartAndCloseTime: it replaces the file with the
                    // single new start line, so reading afterwards would report this run's start
                    // and no close. The start time was round-tripped through its string form,
                    // which drops fractions of a second, so the value sent and the value stored
                    // match.
                    this.RecordProgramStartTime(startTime);

                    DicomViewerClientDto dto = new DicomViewerClientDto();
                    // A fresh GUID per registration, unlike ClientId below, which is rebuilt from
                    // disk serial and CPU id and so repeats while those lookups return the same
                    // values.
                    dto.Id = Guid.NewGuid().ToString();
                    dto.IntranetIp = HostHelper.GetAddressIP();
                    dto.PcName = HostHelper.GetHostName();
                    dto.WindowsUser = HostHelper.WindowsUser();
                    dto.WindowsVersion = HostHelper.getOSVersion();
                    dto.WindowsBit = HostHelper.getOSBit();
                    dto.SoftwareVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
                    dto.SoftwareLanguage = softwareLanguage;
                    dto.SoftwareSetupDate = this.GetSoftwareSetupDate();
                    dto.MachineInfo = HostHelper.GetMachineInfo();
                    // Index 0 assumes at least one CPU entry; an empty list throws and the
                    // registration is logged as failed.
                    dto.ClientId = HostHelper.GetHardDiskSerialNumberByTag0() + dto.MachineInfo.CPU[0].ProcessorId;
                    dto.StartTime = startTime;

                    dto.LastRunInfo = new ClientRunInfo();
                    // GetLastStartAndCloseTime pads to at least two entries, so both indexes
                    // exist; on a first run, or after a failed read, both are null.
                    dto.LastRunInfo.StartTime = lastStartAndCloseTime[0];
                    dto.LastRunInfo.CloseTime = lastStartAndCloseTime[1];

                    Trace.WriteLine(dto);
                    
                    string cloudServer = ConfigurationManager.AppSettings.Get("CloudServer");
                    string url = $"{cloudServer}/DicomViewer/RegisterClient/";
                    string content = JsonConvert.SerializeObject(dto);
                    // The JSON body is posted and the response is not read.
                    HttpHelper.PostResponse(url, content, HttpContentType.Json);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(ex.ToString());
                }
            });
        }

        public void GetDicomViewerVerson(Action<DicomViewerVersionDto> newVersionFound)
        {
            // Declared outside the task and assigned only inside it, so nothing after StartNew in
            // this method sees the result; it reaches callers only through newVersionFound.
            DicomViewerVersionDto updateInfo = null;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    string currentVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;

                    string cloudServer = ConfigurationManager.AppSettings.Get("CloudServer");
                    string url = $"{cloudServer}/DicomViewer/CheckVersion/";

                    // The server gets only the current ProductVersion as a form field and decides
                    // whether a newer version exists; the callback fires only on a success code
                    // and not at all otherwise.
                    string content = $"version={currentVersion}";
                    var res = HttpHelper.PostResponse<Robj<DicomViewerVersionDto>>(url, content, HttpContentType.Form);
                    // A null response throws here and is logged by the catch.
                    if (res.Code == RCode.Success)
                    {
                        updateInfo = res.Result;
                        // The callback runs asynchronously on a thread-pool thread, so a UI
                        // handler must marshal back to its own thread.
                        newVersionFound?.BeginInvoke(updateInfo, null, null);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(ex.ToString());
                }
            });
        }

        /// <summary>
        /// Fire-and-forget: the id goes to the server as the versionId form field, and failures are
        /// only logged.
        /// </summary>
        public void DownloadNewVersion(string id)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    string cloudServer = ConfigurationManager.AppSettings.Get("CloudServer");
                    string url = $"{cloudServer}/DicomViewer/DownloadDicomViewerFile/";

                    string content = $"versionId={id}";
                    // The response is discarded; this call only signals the server.
                    HttpHelper.PostResponse(url, content, HttpContentType.Form);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog(ex.ToString());
                }
            });
        }

        /// <summary>
        /// Always returns exactly two entries, start then close, padding with null when the file is
        /// missing, short or unreadable.
        /// </summary>
        private List<DateTime?> GetLastStartAndCloseTime()
        {
            List<DateTime?> lastStartAndCloseTime = new List<DateTime?>();
            try
            {
                // The same path is built in RecordProgramStartTime and RecordProgramCloseTime;
                // changing it in one place alone splits the start and close records.
                string runTimePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BeeViewer\Config\rt.data";
                List<string> lines = FileHelper.ReadAllLinesFromFile(runTimePath);
                // A null result from FileHelper skips straight to padding, giving two nulls.
                if (lines != null)
                {
                    foreach (string item in lines)
                    {
                        // Each line is Base64 text of a DateTime; any bad line resets both values
                        // to null through the catch.
                        DateTime startTime = DateTime.Parse(Base64Helper.DecodeBase64(item, Encoding.UTF8));
                        lastStartAndCloseTime.Add(startTime);
                    }
                }
                int count = lastStartAndCloseTime.Count;
                // Pads short results with nulls: a file holding only a start line, as after a run
                // that never recorded its close, gives [start, null]. A file with more than two
                // lines keeps them all, and callers read only the first two.
                while (count < 2)
                {
                    lastStartAndCloseTime.Add(null);
                    count++;
                }
            }
            catch (Exception ex)
            {
                // Values parsed before the failing line are dropped, so the result never mixes
                // real times with a half-read file.
                lastStartAndCloseTime.Clear();
                lastStartAndCloseTime.Add(null);
                lastStartAndCloseTime.Add(null);
            }
            return lastStartAndCloseTime;
        }

        /// <summary>
        /// Records the program start time.
        /// </summary>
        /// <param name="startTime">The startTime.</param>
        private void RecordProgramStartTime(DateTime startTime)
        {
            try
            {
                string runTimePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BeeViewer\Config\rt.data";
                // Writes a single line, replacing the previous close time until
                // RecordProgramCloseTime appends it again.
                string content = Base64Helper.EncodeBase64(startTime.ToString(), Encoding.UTF8);
                FileHelper.WriteStringToFile(runTimePath, content);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(ex.ToString());
            }
        }

        public void RecordProgramCloseTime()
        {
            try
            {
                // Rewrites the file as exactly two lines, the first existing line then the new
                // close time; for example [start] and [start, oldClose] both become [start,
                // close], and any lines past the first are dropped.
                List<string> allLines = new List<string>();

                //因为记录启动时间时候是record，每次存览的时候都保留上一次的启动时间。
                string runTimePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BeeViewer\Config\rt.data";
                List<string> lines = FileHelper.ReadAllLinesFromFile(runTimePath);
                // Written in the current culture's default format, which GetLastStartAndCloseTime
                // parses back with DateTime.Parse under the culture in effect at that time.
                string closeTime = DateTime.Now.ToString();
                // With no start line recorded, both start and close are set to the current time.
                if (lines == null || lines.Count <= 0)
                {//都为空就设置成当前时间
                    allLines.Add(Base64Helper.EncodeBase64(closeTime, Encoding.UTF8));
                    allLines.Add(Base64Helper.EncodeBase64(closeTime, Encoding.UTF8));
                }
                else
                {
                    //第一行为开始启用时间
                    allLines.Add(lines[0]);

                    //第二行为结束关闭时间
                    allLines.Add(Base64Helper.EncodeBase64(closeTime, Encoding.UTF8));
                }

                FileHelper.WriteLinesToFile(runTimePath, allLines.ToArray());
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(ex.ToString());
            }
        }

        /// <summary>
        /// Gets the software setup date.
        /// </summary>
        /// <returns>returns software setup date.</returns>
        private DateTime GetSoftwareSetupDate()
        {
            try
            {
                // The setup date is the last write time of this file; a missing file falls back to
                // the executable's date.
                string setupDatePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BeeViewer\Config\sd.data";
                FileInfo fi = new FileInfo(setupDatePath);
                if (!fi.Exists)
                {
                    // Throwing here sends a missing file to the same fallback as any other failure
                    // in the lookup.
                    throw new FileNotFoundException(null, setupDatePath);
                }
                return fi.LastWriteTime;
            }
            catch (Exception ex)
            {
                // The fallback path is the application base directory plus BeeViewer.exe; its last
                // write time stands in for the setup date.
                FileInfo fi = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "BeeViewer.exe");
                return fi.LastWriteTime;
            }
        }

        /// <summary>
        /// Builds one multipart string part per public property of the static type T, named after
        /// the property and holding its ToString value. Properties that exist only on the runtime
        /// type of value are not included, and parts are added in the order GetProperties returns
        /// them.
        /// </summary>
        public MultipartFormDataContent EntityToForm<T>(string url, T value)
        {
            MultipartFormDataContent content = new MultipartFormDataContent();
            var properties = typeof(T).GetProperties();
            //subdocument level
            for (int j = 0; j < properties.Length; j++)
            {
                var item = properties[j];
                // A null property value throws here.
                HttpContent contentT = new StringContent(item.GetValue(value).ToString());

                content.Add(contentT, item.Name);
            }
            return content;
        }

        public void SendErrorReport(DicomViewerClientFeedbackModel dto, string errorLogFile)
        {
            string version = "";
            string hostName = "";
            string cultureName = "";
            string osVersion = "";
            string memorySize = "";
            string windowsUser = "";
            string osArchitecture = "";
            string osCaption = "";
            // System details are best effort; any failure leaves the remaining fields as empty
            // strings.
            try
            {
                version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
                hostName = HostHelper.GetHostName();
                cultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
                osVersion = HostHelper.getOSVersion();
                memorySize = HostHelper.GetMachineInfo().MemorySize.ToString();
                windowsUser = HostHelper.WindowsUser();
                osArchitecture = HostHelper.GetMachineInfo().OpSystem.OsArchitecture;
                osCaption = HostHelper.GetMachineInfo().OpSystem.Caption;
            }
            catch
            {
            }

            // All keys are distinct literals, so Add never throws for duplicates; null values from
            // dto are accepted by the dictionary and passed on as they are.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ClientId", dto.ClientId);
            // The feedback type is sent as the enum's numeric value, not its name.
            parameters.Add("FeedbackType", ((int)dto.Type).ToString());
            parameters.Add("Title", dto.Title);
            parameters.Add("Operation", dto.Operation);
            parameters.Add("Detail", dto.Detail);
            parameters.Add("Comments", dto.Comments);

            parameters.Add("AppCode", "IxreZo_Windows");
            parameters.Add("SoftwareVersion", version);
            parameters.Add("PcName", hostName);

            parameters.Add("OSCaption", osCaption);
            parameters.Add("OSLanguage", cultureName);
            parameters.Add("OsArchitecture", osArchitecture);
            parameters.Add("OSVersion", osVersion);
            parameters.Add("OSMemory", memorySize);
            parameters.Add("WindowsUser", windowsUser);

            parameters.Add("Contract", dto.Contract);

            // As elsewhere, a missing CloudServer setting leaves a URL made of the path alone.
            string cloudServer = ConfigurationManager.AppSettings.Get("CloudServer");
            string uploadUrl = $"{cloudServer}/DicomViewerFeedback/SubmitClientFeedback/";

            // Unlike the other calls this runs on the caller's thread and does not catch errors.
            HttpHelper.HttpUploadFile(uploadUrl, errorLogFile, parameters, Encoding.UTF8);
        }
    }
}
