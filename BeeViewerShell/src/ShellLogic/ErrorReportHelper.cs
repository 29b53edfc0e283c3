/*
 * Builds a crash feedback record from command-line arguments and uploads it with a zip of recent
 * application logs. Arguments 1 to 3 fill title, detail and operation in order. The public method
 * calls the private sender up to three times, one second apart, stopping at the first success.
 */
using System;
using System.IO;
using System.Threading;
using DicomViewer.Data.Update;
using DicomViewer.Logic.Common;
using DicomViewer.Logic.Update;

namespace BeeViewerShell.ShellLogic
{
    public static class ErrorReportHelper
    {

        public static void SendErrorReport(string[] args)
        {
            DicomViewerClientFeedbackModel dto = new DicomViewerClientFeedbackModel();
            if (args.Length >= 2)
            {
                dto.Title = args[1];
            }
            if (args.Length >= 3)
            {
                dto.Detail = args[2];
            }
            if (args.Length >= 4)
            {
                dto.Operation = args[3];
            }
            dto.Type = FeedBackType.ViewerCrash;
            try
            {
                // The client id joins a disk serial and the first CPU's processor id; if either
                // lookup throws, the id stays unset and the report is still sent.
                dto.ClientId = HostHelper.GetHardDiskSerialNumberByTag0() + HostHelper.GetMachineInfo().CPU[0].ProcessorId;
            }
            catch (Exception)
            {
                // ignored
            }

            // The counter drops after each attempt, so three failures mean three attempts and two
            // one-second pauses, while a success breaks before any sleep.
            int maxNumOfRetries = 3;
            while (maxNumOfRetries>0)
            {
                bool isSuccess = SendErrorReport(dto);
                maxNumOfRetries--;
                if (isSuccess)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
        }
        
        private static bool SendErrorReport(DicomViewerClientFeedbackModel dto)
        {
            try
            {
                var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                var path = $@"{appData}\BeeViewer";

                // Start is midnight six days before today and end is today's midnight.
                DateTime start = DateTime.Now.Date.AddDays(-6);
                DateTime end = DateTime.Now.Date;
                string zipPath = LogHelper.ZipApplog(path, start.Date, end.Date);
                if (File.Exists(zipPath))
                {
                    CloudLogic logic = new CloudLogic();
                    logic.SendErrorReport(dto, zipPath);
                }
                // True is returned even when no zip exists and nothing is uploaded, so that case
                // also ends the retries.
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("BeeViewerShell-SendErrorReport error:" + ex.ToString());
                return false;
            }
        }
    }
}
