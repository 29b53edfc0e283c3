/*
 * Gathers the host details sent to the update service: the first disk serial, host name, CPU ids,
 * total memory and OS details read through WMI, the first IPv4 address, user name, OS version and
 * bitness. Each method stands alone, with no shared state and no required order of calls.
 */
using System;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using DicomViewer.Data.Update;
using HWHelper;

namespace DicomViewer.Logic.Common
{
    /// <summary>
    /// The host's identity and details that the update service is told.
    /// </summary>
    public static class HostHelper
    {
        /// <summary>
        /// Serial of PHYSICALDRIVE0, or empty where it cannot be read.
        /// </summary>
        public static string GetHardDiskSerialNumberByTag0()
        {
            return HardWareHelper.GetFirstHardDiskSerialNumber().FirstOrDefault() ?? "";
        }

        public static MachineInfoModel GetMachineInfo()
        {
            MachineInfoModel info = new MachineInfoModel();
            info.PcName = GetHostName();
            // One CPUModel per id that HardWareHelper returns, with only ProcessorId filled.
            info.CPU = HardWareHelper.GetCPUID().Select(id => new CPUModel() { ProcessorId = id }).ToList();
            info.OpSystem = new OsModel();
            // Each instance overwrites MemorySize, so the last one read stands; with no instances
            // it keeps its default.
            foreach (ManagementObject mo in new ManagementClass("Win32_ComputerSystem").GetInstances())
            {
                info.MemorySize = Convert.ToInt64(mo["TotalPhysicalMemory"]);
            }
            foreach (ManagementObject mo in new ManagementClass("Win32_OperatingSystem").GetInstances())
            {
                // The ?. operator leaves Caption and OsArchitecture null where WMI gives no value.
                info.OpSystem.Caption = mo["Caption"]?.ToString();
                info.OpSystem.OsArchitecture = mo["OSArchitecture"]?.ToString();
            }
            return info;
        }

        /// <summary>
        /// The first IPv4 address of an adapter that is up, other than loopback; empty where none is.
        /// </summary>
        public static string GetAddressIP()
        {
            // Adapters are taken in the order the system lists them, and each adapter's addresses
            // in their own order; IPv6 addresses are skipped.
            IPAddress address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses.Select(a => a.Address))
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return address?.ToString() ?? "";
        }

        public static string GetHostName()
        {
            return Dns.GetHostName();
        }

        public static string WindowsUser()
        {
            return Environment.UserName;
        }

        public static string getOSVersion()
        {
            return Environment.OSVersion.VersionString;
        }

        public static string getOSBit()
        {
            // This reports the bitness of the operating system, not of the running process.
            return Environment.Is64BitOperatingSystem ? "64" : "32";
        }
    }
}
