// Stand-in for WMI (System.Management): Mono's own assembly throws on every query. This one answers
// the classes the project reads from Linux's /proc and /sys; a value the machine lacks is null, as
// WMI gives it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class PropertyData
    {
        internal PropertyData(object value) { Value = value; }

        public object Value { get; }
    }

    public class PropertyDataCollection
    {
        readonly Dictionary<string, object> values;

        internal PropertyDataCollection(Dictionary<string, object> values) { this.values = values; }

        public PropertyData this[string propertyName]
        {
            get
            {
                if (!values.TryGetValue(propertyName, out object value))
                    throw new ManagementException("Not found: " + propertyName);
                return new PropertyData(value);
            }
        }
    }

    public class ManagementBaseObject
    {
        internal ManagementBaseObject(Dictionary<string, object> values)
        {
            Properties = new PropertyDataCollection(new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase));
        }

        public PropertyDataCollection Properties { get; }

        public object this[string propertyName] => Properties[propertyName].Value;
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(Dictionary<string, object> values) : base(values) { }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>
    {
        readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> objects) { this.objects = objects.ToList(); }

        public IEnumerator<ManagementBaseObject> GetEnumerator() => objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ManagementClass
    {
        readonly string className;

        /// <summary>
        /// The whole path is taken as the class name, so a path with a namespace part makes
        /// GetInstances throw.
        /// </summary>
        public ManagementClass(string path) { className = path; }

        public ManagementObjectCollection GetInstances() => new ManagementObjectCollection(LinuxMachine.Instances(className));
    }

    public class ManagementObjectSearcher
    {
        readonly string className;

        /// <summary>Takes "select * from CLASS"; the class name is matched case-insensitively.</summary>
        public ManagementObjectSearcher(string queryString)
        {
            // Only the word after "from" counts; a where clause is ignored, so all instances come
            // back where WMI would filter them.
            var match = Regex.Match(queryString, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase);
            if (!match.Success) throw new ManagementException("Invalid query: " + queryString);
            className = match.Groups[1].Value;
        }

        public ManagementObjectCollection Get() => new ManagementObjectCollection(LinuxMachine.Instances(className));
    }
}
