/*
 * Asks the cloud server named by the CloudServer app setting for this app's advertisement and
 * guide content. It posts the app code, a client code built from the disk serial and CPU id, the
 * version, the ad site code and the language. The server's result is returned only for a success
 * code. A null response, another code or any exception gives null, and exceptions are logged.
 */
using DicomViewer.Data.Update;
using DicomViewer.Logic.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;

namespace DicomViewer.Logic.Update
{
    public class CloudAppHelper
    {
        /// <summary>
        /// 获取广告和指南窗口
        /// </summary>
        /// <returns></returns>
        public static AppAdDto GetGuideAndAdvertisement(string lan, string adSiteCode = "")
        {
            try
            {
                string clientId = "";
                string version = "";
                try
                {
                    // Hardware lookups may fail; the request is still sent with empty client id
                    // and version.
                    clientId = HostHelper.GetHardDiskSerialNumberByTag0() + HostHelper.GetMachineInfo().CPU[0].ProcessorId;
                    version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
                }
                catch
                {
                }

                // Every field is always sent, even when empty; adSiteCode defaults to an empty
                // string.
                Dictionary<string, string> content = new Dictionary<string, string>
                {
                   { "AppCode" , "IxreZo_Windows"},
                   { "ClientCode" , clientId},
                   { "Version" , version},
                   { "adSiteCode" , adSiteCode},
                   { "Language" , lan},
                };
 
                string cloudServer = ConfigurationManager.AppSettings.Get("CloudServer");
                // A missing CloudServer setting interpolates as empty, leaving a URL that starts
                // with the path itself.
                string url = $"{cloudServer}/AppAd/GetAppAdvertisementList";

                Robj<AppAdDto> res = HttpHelper.PostResponse<Robj<AppAdDto>>(url, content);
                // RCode.Success (1000) is the only response code accepted as success here.
                if (res != null && res.Code == RCode.Success)
                {
                    return res.Result;
                }

                // Callers get the same null here as after an exception, so they cannot tell the
                // causes apart.
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog(ex.ToString());
            }


            return null;
        }
    }
}
