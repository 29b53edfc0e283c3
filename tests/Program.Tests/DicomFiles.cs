using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Program.Tests
{
    /// <summary>Writes small DICOM files byte by byte, apart from the library under test: explicit VR
    /// little endian, each element given as (group, element, VR, value).</summary>
    static class DicomFiles
    {
        public static readonly string Data = Path.Combine(Run.Root, "tests", "data");

        public static string Write(string path, params (ushort Group, ushort Element, string VR, string Value)[] elements) =>
            Write(path, Encoding.ASCII, true, elements);

        /// <summary>Text in the encoding given, US and FD values as numbers; with no preamble the file starts
        /// with its first element and has no meta group.</summary>
        public static string Write(string path, Encoding text, bool preamble, params (ushort Group, ushort Element, string VR, string Value)[] elements)
        {
            var body = Elements(text, elements.OrderBy(e => e.Group).ThenBy(e => e.Element));
            using (var file = new BinaryWriter(File.Create(path)))
            {
                if (preamble)
                {
                    var meta = Elements(Encoding.ASCII, new[] { ((ushort)2, (ushort)0x10, "UI", "1.2.840.10008.1.2.1") });
                    file.Write(new byte[128]);
                    file.Write(Encoding.ASCII.GetBytes("DICM"));
                    file.Write(new byte[] { 2, 0, 0, 0, (byte)'U', (byte)'L', 4, 0 });
                    file.Write(meta.Length);
                    file.Write(meta);
                }
                file.Write(body);
            }
            return path;
        }

        static byte[] Elements(Encoding text, IEnumerable<(ushort Group, ushort Element, string VR, string Value)> elements)
        {
            var bytes = new List<byte>();
            foreach (var e in elements)
            {
                var value = e.VR == "US" ? e.Value.Split('\\').SelectMany(v => BitConverter.GetBytes(ushort.Parse(v))).ToList()
                    : e.VR == "FD" ? e.Value.Split('\\').SelectMany(v => BitConverter.GetBytes(double.Parse(v))).ToList()
                    : text.GetBytes(e.Value).ToList();
                if (value.Count % 2 == 1) value.Add(e.VR == "UI" ? (byte)0 : (byte)' ');
                bytes.AddRange(BitConverter.GetBytes(e.Group));
                bytes.AddRange(BitConverter.GetBytes(e.Element));
                bytes.AddRange(Encoding.ASCII.GetBytes(e.VR));
                bytes.AddRange(BitConverter.GetBytes((ushort)value.Count));
                bytes.AddRange(value);
            }
            return bytes.ToArray();
        }
    }
}
