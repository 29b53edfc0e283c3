// Part of the WMI stand-in: the instances of each WMI class the project reads, from /proc and /sys.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    static class LinuxMachine
    {
        /// <summary>The CPUID leaf 1 EDX feature bits, by the names /proc/cpuinfo gives them.</summary>
        static readonly string[] EdxFlags =
        {
            "fpu", "vme", "de", "pse", "tsc", "msr", "pae", "mce", "cx8", "apic", "", "sep", "mtrr", "pge", "mca", "cmov",
            "pat", "pse36", "pn", "clflush", "", "dts", "acpi", "mmx", "fxsr", "sse", "sse2", "ss", "ht", "tm", "ia64", "pbe",
        };

        public static IEnumerable<ManagementObject> Instances(string className)
        {
            switch (className.ToLowerInvariant())
            {
                // Each object holds only the properties set here; asking for any other, such as
                // Win32_Processor's Name, throws ManagementException in this stub, where WMI would
                // give its value.
                case "win32_processor": return new[] { Object(("ProcessorId", ProcessorId())) };
                case "win32_networkadapterconfiguration": return NetworkAdapters();
                case "win32_diskdrive": return Disks().Select(d => Object(("InterfaceType", d.InterfaceType), ("Model", d.Model)));
                case "win32_physicalmedia": return Disks().Select(d => Object(("Tag", d.Tag), ("SerialNumber", d.Serial)));
                case "win32_baseboard":
                    return new[] { Object(("SerialNumber", Read("/sys/class/dmi/id/board_serial")), ("Product", Read("/sys/class/dmi/id/board_name"))) };
                case "win32_computersystem": return new[] { Object(("TotalPhysicalMemory", TotalPhysicalMemory())) };
                case "win32_operatingsystem":
                    return new[] { Object(("Caption", OsRelease("PRETTY_NAME")), ("OSArchitecture", Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit")) };
                default: throw new ManagementException("Invalid class: " + className);
            }
        }

        static ManagementObject Object(params (string Name, object Value)[] properties) =>
            new ManagementObject(properties.ToDictionary(p => p.Name, p => p.Value));

        static string Read(string path)
        {
            try
            {
                string text = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
                return text.Length > 0 ? text : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>MemTotal of /proc/meminfo, in bytes.</summary>
        static object TotalPhysicalMemory()
        {
            string line = File.ReadLines("/proc/meminfo").FirstOrDefault(l => l.StartsWith("MemTotal:"));
            return line == null ? null : (object)(ulong.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) * 1024);
        }

        static string OsRelease(string key)
        {
            if (!File.Exists("/etc/os-release")) return null;
            string line = File.ReadLines("/etc/os-release").FirstOrDefault(l => l.StartsWith(key + "="));
            return line?.Substring(key.Length + 1).Trim('"');
        }

        /// <summary>The first processor's id: on x86 the CPUID signature form (EDX then EAX of leaf
        /// 1, as hexadecimal), on Arm the main id register built from its fields.</summary>
        static string ProcessorId()
        {
            var fields = new Dictionary<string, string>();
            foreach (string line in File.ReadLines("/proc/cpuinfo"))
            {
                if (line.Trim().Length == 0 && fields.Count > 0) break;
                int colon = line.IndexOf(':');
                if (colon > 0) fields[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (fields.TryGetValue("cpu family", out string familyText))
            {
                int family = int.Parse(familyText), model = int.Parse(fields["model"]), stepping = int.Parse(fields["stepping"]);
                int eax = stepping | (model & 0xF) << 4 | Math.Min(family, 0xF) << 8 | (model >> 4) << 16 | Math.Max(family - 0xF, 0) << 20;
                var flags = new HashSet<string>(fields["flags"].Split(' '));
                int edx = 0;
                for (int bit = 0; bit < 32; bit++)
                    if (flags.Contains(EdxFlags[bit])) edx |= 1 << bit;
                return edx.ToString("X8") + eax.ToString("X8");
            }
            if (fields.TryGetValue("CPU implementer", out string implementer))
            {
                int Hex(string name) => Convert.ToInt32(fields[name], fields[name].StartsWith("0x") ? 16 : 10);
                int midr = Hex("CPU implementer") << 24 | Hex("CPU variant") << 20 | (Hex("CPU architecture") & 0xF) << 16
                    | Hex("CPU part") << 4 | Hex("CPU revision");
                return midr.ToString("X8");
            }
            return null;
        }

        static IEnumerable<ManagementObject> NetworkAdapters()
        {
            foreach (string dir in Directory.GetDirectories("/sys/class/net").OrderBy(d => d))
            {
                string mac = Read(Path.Combine(dir, "address"));
                // Adapters with no address or an all-zero one, such as loopback, are skipped here,
                // while WMI lists such configurations with a null MACAddress; IPEnabled is true
                // here only when the link's operstate is up, not when TCP/IP is bound as in WMI.
                if (mac == null || mac.All(c => c == '0' || c == ':')) continue;
                yield return Object(("IPEnabled", Read(Path.Combine(dir, "operstate")) == "up"), ("MacAddress", mac.ToUpperInvariant()));
            }
        }

        class Disk
        {
            public string Tag, InterfaceType, Model, Serial;
        }

        /// <summary>The machine's disks in name order, numbered as Windows numbers its physical
        /// drives; loop, ram and zram devices and devices with no hardware behind them left out.</summary>
        static List<Disk> Disks()
        {
            var disks = new List<Disk>();
            var names = Directory.GetDirectories("/sys/block").Select(Path.GetFileName)
                .Where(n => !n.StartsWith("loop") && !n.StartsWith("ram") && !n.StartsWith("zram"))
                .Where(n => Directory.Exists($"/sys/block/{n}/device")).OrderBy(n => n);
            foreach (string name in names)
            {
                string dir = "/sys/block/" + name;
                string real = SysFs.RealPath(dir);
                disks.Add(new Disk
                {
                    Tag = @"\\.\PHYSICALDRIVE" + disks.Count,
                    InterfaceType = real.Contains("/usb") ? "USB" : real.Contains("/ata") ? "IDE" : "SCSI",
                    Model = Read(dir + "/device/model"),
                    Serial = Read(dir + "/device/serial") ?? Read(dir + "/serial") ?? UdevSerial(Read(dir + "/dev")),
                });
            }
            return disks;
        }

        static string UdevSerial(string majorMinor)
        {
            string data = "/run/udev/data/b" + majorMinor;
            if (majorMinor == null || !File.Exists(data)) return null;
            return File.ReadLines(data).Where(l => l.StartsWith("E:ID_SERIAL_SHORT=")).Select(l => l.Substring(18)).FirstOrDefault();
        }
    }
}
