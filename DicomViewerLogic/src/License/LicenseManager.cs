/*
 * Decides whether this machine is registered by comparing a stored license file with a value
 * computed from its hardware information.
 */
using BeeLicenseManager;
using DicomViewer.Logic.Common;
using System;
using System.IO;

namespace DicomViewer.Logic.License
{
    public class LicenseManager
    {
        #region 验证注册码
        /// <summary>
        /// 验证文件中保存的注册码是否正版。
        /// </summary>
        /// <returns></returns>
        public static bool VerifyLicense()
        {
            bool isRegistered = false;
            try
            {
                // The file lies under the user's roaming application-data folder. If the file is
                // missing, the result stays false.
                string licPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BeeViewer\LicenseFile.lic";
                if (File.Exists(licPath))
                {
                    StreamReader sr = new StreamReader(licPath);
                    string licenseFileContent = sr.ReadToEnd();
                    string licenseCalculateContent = LinenseManager.Encrypt(LinenseManager.GetHardWareInfoStr());

                    // The == operator on strings is an exact ordinal comparison, so any extra
                    // character in the file, such as a trailing newline, fails the check.
                    if (licenseCalculateContent == licenseFileContent)
                    {
                        isRegistered = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading the file or computing the value is logged, and the
                // check then reports unregistered.
                LogHelper.WriteErrorLog(ex.ToString());
            }

            return isRegistered;
        }
        #endregion
    }
}
