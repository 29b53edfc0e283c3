// Part of the stand-in for the DICOM library (namespace Dicom, the fo-dicom 4 API): the data
// dictionary. It holds the tags the project names, the file meta group and Pixel Data, and what
// Load adds from an XML file of the form
//   <dictionary creator="PRIVATE CREATOR"><tag group="3001" element="xx01" vr="DS">Name</tag></dictionary>
// (the creator attribute only for private tags, whose element then begins "xx").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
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
        public static DicomDictionary Default { get; } = new DicomDictionary();

        static readonly DicomDictionaryEntry Unknown = new DicomDictionaryEntry(new DicomTag(0xFFFF, 0xFFFF), "UN", "Unknown");

        readonly Dictionary<string, DicomDictionaryEntry> entries = new Dictionary<string, DicomDictionaryEntry>();

        DicomDictionary()
        {
            foreach (string line in new[]
            {
                "0002,0000 UL File Meta Information Group Length", "0002,0001 OB File Meta Information Version",
                "0002,0002 UI Media Storage SOP Class UID", "0002,0003 UI Media Storage SOP Instance UID",
                "0002,0010 UI Transfer Syntax UID", "0002,0012 UI Implementation Class UID",
                "0002,0013 SH Implementation Version Name", "0002,0016 AE Source Application Entity Title",
                "0008,0005 CS Specific Character Set", "0008,0018 UI SOP Instance UID", "0008,0020 DA Study Date",
                "0008,0021 DA Series Date", "0008,0022 DA Acquisition Date", "0008,0030 TM Study Time",
                "0008,0031 TM Series Time", "0008,0032 TM Acquisition Time", "0008,0060 CS Modality",
                "0008,1030 LO Study Description", "0008,103E LO Series Description",
                "0008,1090 LO Manufacturer's Model Name", "0010,0010 PN Patient's Name", "0010,0020 LO Patient ID",
                "0010,0030 DA Patient's Birth Date", "0010,0040 CS Patient's Sex", "0010,1010 AS Patient's Age",
                "0018,0023 CS MR Acquisition Type", "0018,1030 LO Protocol Name", "0018,9087 FD Diffusion b-value",
                "0020,000D UI Study Instance UID", "0020,000E UI Series Instance UID", "0020,0012 IS Acquisition Number",
                "0020,0013 IS Instance Number", "0020,0032 DS Image Position (Patient)",
                "0020,0037 DS Image Orientation (Patient)", "0028,0002 US Samples per Pixel",
                "0028,0004 CS Photometric Interpretation", "0028,0008 IS Number of Frames", "0028,0010 US Rows",
                "0028,0011 US Columns", "0054,0081 US Number of Slices", "0054,1000 CS Series Type",
                "0054,1330 US Image Index", "7FE0,0010 OW Pixel Data",
            })
            {
                Add(DicomTag.Parse(line.Substring(0, 9)), line.Substring(10, 2), line.Substring(13));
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
