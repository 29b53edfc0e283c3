/*
 * Collects hardware identifiers from Windows (processor ID, disk model and serial, MAC addresses,
 * baseboard serial and product) through WMI queries, the network interface API with registry
 * lookups, and PowerShell. Each getter returns a list of strings and catches any exception,
 * writing it to Trace and returning whatever it collected before the failure, so a caller gets an
 * empty or partial list rather than an error. GetHardWareBytes picks getters from a list of
 * HardWarePart values, XML-serializes each result through GetBytes and appends the bytes in the
 * given order, so the same parts in a different order give different bytes.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
namespace HWHelper
{
    /// <summary>
    /// 硬件类型
    /// </summary>
    public enum HardWarePart
    {
        CPU,
        Disk,
        /// <summary>
        /// Mac reads adapters through the network interface API and the registry, while AllMac
        /// reads them through PowerShell.
        /// </summary>
        Mac,
        AllMac,
        BaseBoard,
        MotherBoardProduct
    }

    /// <summary>
    /// Holds no state: every call queries the system afresh, and nothing is cached between calls.
    /// </summary>
    public static class HardWareHelper
    {
        /// <summary>
        /// 获取cpuid
        /// </summary>
        /// <returns></returns>
        public static List<string> GetCPUID()
        {
            List<string> res = new List<string>();
            try
            {
                ManagementClass mc = new ManagementClass("Win32_Processor");
                foreach (ManagementBaseObject baseObejct in mc.GetInstances())
                {
                    ManagementObject mo = (ManagementObject)baseObejct;
                    // If ProcessorId is null, ToString throws, the catch logs it, and the list
                    // comes back empty.
                    string cpuId = mo.Properties["ProcessorId"].Value.ToString();
                    res.Add(cpuId);
                    // Only the first processor instance is kept, so a machine with several sockets
                    // still yields one entry.
                    break;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("DebugHardWare GetCPU Exception:{0}", ex));
            }
            return res;
        }

        /// <summary>
        /// 获取mac地址-WMI方式
        /// </summary>
        /// <returns></returns>
        public static List<string> GetMacAddressByWMI()
        {
            List<string> res = new List<string>();
            try
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    // Only adapters with IP enabled are included, so disabled or unbound adapters
                    // are skipped.
                    if ((bool)mo["IPEnabled"])
                    {
                        string mac = mo["MacAddress"].ToString();
                        res.Add(mac);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("DebugHardWare GetMacByWMI Exception:{0}", ex));
            }
            finally
            {
                // Sorting in finally orders the result even when enumeration stopped partway, so
                // callers get an order that doesn't depend on how WMI enumerates adapters.
                res.Sort();
            }
            return res;
        }

        /// <summary>
        /// 获取mac地址-NetworkInterface.GetAllNetworkInterfaces方式
        /// </summary>
        /// <returns></returns>
        public static List<string> GetMacAddressByNIF()
        {
            List<string> res = new List<string>();
            try
            {
                NetworkInterface[] fNetworkInterface = NetworkInterface.GetAllNetworkInterfaces();
                for (int i = 0; i < fNetworkInterface.Length; ++i)
                {
                    NetworkInterface adapter = fNetworkInterface[i];
                    // Compares the enum's name, so only interfaces reported as Ethernet are
                    // considered, and wireless or loopback interfaces are skipped.
                    if (adapter.NetworkInterfaceType.ToString().Equals("Ethernet"))
                    {
                        // The GUID is the network adapter device class, and each adapter's Id
                        // names a subkey under it whose Connection key holds that adapter's PnP
                        // instance ID.
                        string lookForBridgeKey = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + @"\Connection";
                        // Opened read-only, and an adapter with no such key is skipped without any
                        // message.
                        RegistryKey rk2 = Registry.LocalMachine.OpenSubKey(lookForBridgeKey, false);
                        if (rk2 != null)
                        {
                            string pnpInstanceId = rk2.GetValue("PnpInstanceID", "").ToString();
                            int mediaSubType = Convert.ToInt32(rk2.GetValue("MediaSubType", 0));
                            // A PnP ID beginning with "PCI" marks an adapter on the PCI bus and is
                            // kept, while IDs with other prefixes, such as ones beginning "USB" or
                            // "ROOT", are not.
                            if (pnpInstanceId.Length > 3 && pnpInstanceId.Substring(0, 3) == "PCI")
                            {
                                // PhysicalAddress.ToString gives bare hex digits with no
                                // separators, so these strings are not in the colon-separated form
                                // that WMI's MacAddress uses.
                                string Mac = adapter.GetPhysicalAddress().ToString();
                                res.Add(Mac);
                            }
                            else if (mediaSubType == 0x01)
                            {
                                //虚拟机的网络适配器
                                continue;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("DebugHardWare GetMacByNIF Exception:{0}", ex));
            }
            finally
            {
                res.Sort();
            }
            return res;
        }

        /// <summary>
        /// 获取mac地址-Powershell方式
        /// </summary>
        /// <returns></returns>
        public static List<string> GetMacAddressByPS()
        {
            List<string> res = new List<string>();
            try
            {
                using (PowerShell powerShell = PowerShell.Create())
                {
                    powerShell.AddCommand("Get-NetAdapter");
                    powerShell.AddParameter("-Physical");
                    // Each result is one physical adapter object, and its properties are read by
                    // name below.
                    Collection<PSObject> results = powerShell.Invoke();
                    foreach (var ratePayerProfile in results)
                    {
                        // A missing or null member makes this line throw, which ends the loop
                        // through the catch and keeps only the entries added so far.
                        string deviceID = ratePayerProfile.Members["PnPDeviceID"].Value.ToString();
                        string mac = ratePayerProfile.Members["PermanentAddress"].Value.ToString();
                        // Uses the same PCI prefix rule as GetMacAddressByNIF, but takes
                        // PermanentAddress from the adapter object instead of the address the
                        // interface API reports.
                        if (deviceID.StartsWith("PCI"))
                        {
                            res.Add(mac);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("DebugHardWare GetMac Exception:{0}", ex));
            }
            finally
            {
                res.Sort();
            }
            return res;
        }

        /// <summary>
        /// 获取DiskID
        /// </summary>
        /// <returns></returns>
        public static List<string> GetDiskID()
        {
            List<string> res = new List<string>();
            try
            {

                ManagementClass mc = new ManagementClass("Win32_DiskDrive");
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    // Only drives whose interface type is IDE are listed, so drives on SCSI or USB
                    // are excluded, and the model string is returned rather than a serial.
                    if (mo.Properties["InterfaceType"].Value.ToString() == "IDE")
                    {
                        string diskId = mo.Properties["Model"].Value.ToString();
                        res.Add(diskId);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("DebugHardWare GetDisk Exception:{0}", ex));
            }
            return res;
        }

        public static List<string> GetFirstHardDiskSerialNumber()
        {
            List<string> res = new List<string>();
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                foreach (ManagementObject mo in mos.Get())
                {
                    // Trimming and upper-casing let the tag match however WMI cases it, for
                    // example a tag ending in "PhysicalDrive0".
                    if (mo["Tag"].ToString().Trim().ToUpper().Contains("PHYSICALDRIVE0"))
                    {
                        // The serial is trimmed because WMI may pad it with spaces, and only the
                        // first match is kept.
                        string diskId = mo["SerialNumber"].ToString().Trim();
                        res.Add(diskId);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("DebugHardWare GetDisk0 Exception:{0}", ex));
            }
            return res;
        }

        public static List<string> GetBaseBoardSerialNumber()
        {
            List<string> res = new List<string>();
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from Win32_baseboard");
                foreach (ManagementBaseObject mo in mos.Get())
                {
                    // Only the first baseboard instance is read, and a null SerialNumber throws
                    // into the catch, which leaves the list empty.
                    string bbsn = mo["SerialNumber"].ToString();
                    res.Add(bbsn);
                    break;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("DebugHardWare GetBaseBoard Exception:{0}", ex));
            }
            return res;
        }

        public static List<string> GetBaseBoardProduct()
        {
            List<string> res = new List<string>();
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from Win32_baseboard");
                foreach (ManagementBaseObject mo in mos.Get())
                {
                    // Same query as GetBaseBoardSerialNumber, but it reads the Product property of
                    // the first baseboard.
                    string product = mo["Product"].ToString();
                    res.Add(product);
                    break;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("DebugHardWare GetBaseBoardProduct Exception:{0}", ex));
            }
            return res;
        }

        /// <summary>
        /// 硬件序列化
        /// </summary>
        /// <returns></returns>
        public static byte[] GetHardWareBytes(List<HardWarePart> parts)
        {
            // Starts empty, so an empty parts list yields a zero-length array, while a part listed
            // twice queries its getter twice and appends both blocks.
            byte[] res = new byte[0];
            foreach (var part in parts)
            {
                // Each case runs its getter on every call, so the bytes reflect the hardware at
                // the moment of the call.
                switch (part)
                {
                    case HardWarePart.CPU:
                        res = res.Concat(GetBytes(GetCPUID())).ToArray();
                        break;
                    case HardWarePart.Disk:
                        res = res.Concat(GetBytes(GetFirstHardDiskSerialNumber())).ToArray();
                        break;
                    case HardWarePart.Mac:
                        res = res.Concat(GetBytes(GetMacAddressByNIF())).ToArray();
                        break;
                    case HardWarePart.AllMac:
                        res = res.Concat(GetBytes(GetMacAddressByPS())).ToArray();
                        break;
                    case HardWarePart.BaseBoard:
                        res = res.Concat(GetBytes(GetBaseBoardSerialNumber())).ToArray();
                        break;
                    case HardWarePart.MotherBoardProduct:
                        res = res.Concat(GetBytes(GetBaseBoardProduct())).ToArray();
                        break;
                    // A value outside the enum adds nothing to the result.
                    default:
                        break;
                }
            }
            return res;
        }

        /// <summary>
        /// 序列化到内存流
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private static byte[] GetBytes(List<string> info)
        {
            // Serializes the list as an XML array of strings, so an empty list still produces a
            // small XML document, and a failed getter still adds bytes.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<string>));
            MemoryStream mstream = null;
            byte[] res = null;
            try
            {
                mstream = new MemoryStream();
                xmlSerializer.Serialize(mstream, info);//序列化对象

                // GetBuffer returns the stream's own array without copying it, and that array
                // stays usable after the stream is closed.
                res = mstream.GetBuffer();
            }
            finally
            {
                // Closing in finally releases the stream even when Serialize throws, and the
                // exception then reaches GetHardWareBytes, which does not catch it.
                if (mstream != null)
                    mstream.Close();
            }
            return res;
        }
    }
}
