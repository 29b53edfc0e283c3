// Stand-in for the PowerShell host (System.Management.Automation). PowerShell is a host program and
// is not rebuilt: this answers the one command the project sends, `Get-NetAdapter -Physical`, with
// this machine's network adapters that sit on a device (Linux's /sys/class/net/*/device).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace System.Management.Automation
{
    public class PSMemberInfo
    {
        internal PSMemberInfo(object value) { Value = value; }

        public object Value { get; }
    }

    public class PSMemberInfoCollection<T> where T : PSMemberInfo
    {
        internal readonly Dictionary<string, T> members = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

        public T this[string name] => members.TryGetValue(name, out T member) ? member : null;
    }

    public class PSObject
    {
        public PSMemberInfoCollection<PSMemberInfo> Members { get; } = new PSMemberInfoCollection<PSMemberInfo>();
    }

    public class PowerShell : IDisposable
    {
        string command;
        readonly List<string> parameters = new List<string>();

        public static PowerShell Create() => new PowerShell();

        public PowerShell AddCommand(string cmdlet)
        {
            command = cmdlet;
            return this;
        }

        public PowerShell AddParameter(string parameterName)
        {
            parameters.Add(parameterName.TrimStart('-'));
            return this;
        }

        public Collection<PSObject> Invoke()
        {
            if (!string.Equals(command, "Get-NetAdapter", StringComparison.OrdinalIgnoreCase) ||
                !parameters.SequenceEqual(new[] { "Physical" }, StringComparer.OrdinalIgnoreCase))
                throw new NotSupportedException($"This stand-in runs only Get-NetAdapter -Physical, not {command} {string.Join(" ", parameters)}");
            var adapters = new Collection<PSObject>();
            foreach (string dir in Directory.GetDirectories("/sys/class/net").OrderBy(d => d))
            {
                if (!Directory.Exists(Path.Combine(dir, "device"))) continue;
                // Each adapter gets only the Name, PnPDeviceID and PermanentAddress members. A
                // real Get-NetAdapter result carries many more properties, such as
                // InterfaceDescription and Status.
                var adapter = new PSObject();
                adapter.Members.members["Name"] = new PSMemberInfo(Path.GetFileName(dir));
                adapter.Members.members["PnPDeviceID"] = new PSMemberInfo(PnPDeviceId(SysFs.RealPath(Path.Combine(dir, "device"))));
                string mac = File.ReadAllText(Path.Combine(dir, "address")).Trim();
                adapter.Members.members["PermanentAddress"] = new PSMemberInfo(mac.Replace(":", "").ToUpperInvariant());
                adapters.Add(adapter);
            }
            return adapters;
        }

        /// <summary>PCI\VEN_vvvv&amp;DEV_dddd\slot for a device on the PCI bus (itself or its
        /// parent), else the bus name and the device's name.</summary>
        static string PnPDeviceId(string device)
        {
            for (string dir = device; dir != null && dir != "/sys/devices"; dir = Path.GetDirectoryName(dir))
            {
                if (Path.GetFileName(SysFs.RealPath(Path.Combine(dir, "subsystem"))) != "pci") continue;
                string Id(string name) => File.ReadAllText(Path.Combine(dir, name)).Trim().Substring(2).ToUpperInvariant();
                return $@"PCI\VEN_{Id("vendor")}&DEV_{Id("device")}\{Path.GetFileName(dir)}";
            }
            string bus = Path.GetFileName(SysFs.RealPath(Path.Combine(device, "subsystem")));
            return $@"{bus.ToUpperInvariant()}\{Path.GetFileName(device)}";
        }

        /// <summary>
        /// The body is empty here, whereas a real PowerShell instance releases its runspace on
        /// Dispose.
        /// </summary>
        public void Dispose() { }
    }
}
