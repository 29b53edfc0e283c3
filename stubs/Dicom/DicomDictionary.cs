// Part of the stand-in for the DICOM library (namespace Dicom, the fo-dicom 4 API): the data
// dictionary. It holds the standard data elements of the data dictionary that Debian's dcmtk ships
// (/usr/share/libdcmtk*/dicom.dic), named by their keywords, and what Load adds from an XML file of
// the form
//   <dictionary creator="PRIVATE CREATOR"><tag group="3001" element="xx01" vr="DS">Name</tag></dictionary>
// (the creator attribute only for private tags, whose element then begins "xx").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Dicom
{
    public enum DicomDictionaryFormat
    {
        XML,
    }

    public class DicomDictionaryEntry
    {
        internal DicomDictionaryEntry(DicomTag tag, string vr, string name)
        {
            Tag = tag;
            Name = name;
            ValueRepresentation = DicomVR.Parse(vr) ?? DicomVR.UN;
        }

        public DicomTag Tag { get; }
        public string Name { get; }
        internal DicomVR ValueRepresentation { get; }
    }

    public class DicomDictionary : IEnumerable<DicomDictionaryEntry>
    {
        // dcmtk's VRs that name a choice, and the one VR of that choice this stand-in takes.
        static readonly Dictionary<string, string> Choices = new Dictionary<string, string>
        {
            ["xs"] = "US", ["ox"] = "OW", ["px"] = "OW", ["lt"] = "OW", ["up"] = "UL",
        };

        public static DicomDictionary Default { get; } = new DicomDictionary();

        static readonly DicomDictionaryEntry Unknown = new DicomDictionaryEntry(new DicomTag(0xFFFF, 0xFFFF), "UN", "Unknown");

        readonly Dictionary<string, DicomDictionaryEntry> entries = new Dictionary<string, DicomDictionaryEntry>();

        DicomDictionary()
        {
            string file = Directory.GetDirectories("/usr/share", "libdcmtk*").Select(d => Path.Combine(d, "dicom.dic")).LastOrDefault(File.Exists)
                ?? throw new FileNotFoundException("dcmtk's data dictionary /usr/share/libdcmtk*/dicom.dic is missing: install the package dcmtk");
            foreach (string line in File.ReadLines(file))
            {
                // (gggg,eeee) VR keyword VM version; a range of groups or elements is longer, and
                // items and delimiters have no VR.
                string[] fields = line.Split('\t');
                if (line.StartsWith("#") || fields.Length < 3 || fields[0].Length != 11 || fields[1] == "na") continue;
                Add(DicomTag.Parse(fields[0]), Choices.TryGetValue(fields[1], out string vr) ? vr : fields[1], fields[2]);
            }
        }

        void Add(DicomTag tag, string vr, string name) => entries[Key(tag.Group, tag.Element, tag.PrivateCreator)] = new DicomDictionaryEntry(tag, vr, name);

        static string Key(ushort group, ushort element, string creator) =>
            creator == null ? $"{group:X4}{element:X4}" : $"{group:X4}xx{element & 0xFF:X2}:{creator}";

        /// <summary>The entry of a tag, or one named "Unknown" (VR UN) where the dictionary lacks it.</summary>
        public DicomDictionaryEntry this[DicomTag tag] =>
            entries.TryGetValue(Key(tag.Group, tag.Element, tag.PrivateCreator), out DicomDictionaryEntry entry) ? entry : Unknown;

        public void Load(string file, DicomDictionaryFormat format)
        {
            XElement root = XDocument.Load(file).Root;
            string creator = (string)root.Attribute("creator");
            foreach (XElement tag in root.Elements("tag"))
            {
                string element = ((string)tag.Attribute("element")).Replace("xx", "00");
                Add(new DicomTag(ushort.Parse((string)tag.Attribute("group"), NumberStyles.HexNumber),
                    ushort.Parse(element, NumberStyles.HexNumber), creator), (string)tag.Attribute("vr"), tag.Value.Trim());
            }
        }

        public IEnumerator<DicomDictionaryEntry> GetEnumerator() => entries.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
