// Part of the stand-in for the DICOM library the code names (namespace Dicom, the fo-dicom 4 API),
// written from its callers here: tags and value representations.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Dicom
{
    /// <summary>A data element's tag. A private tag made with a creator and an element below 0x0100
    /// names that creator's element EE, whatever block (bbEE) the creator holds in a dataset.</summary>
    public class DicomTag
    {
        /// <summary>
        /// This stub declares only these tags, unlike fo-dicom, whose DicomTag has a static field
        /// for every tag of the standard dictionary.
        /// </summary>
        public static readonly DicomTag SpecificCharacterSet = new DicomTag(0x0008, 0x0005);
        public static readonly DicomTag SOPInstanceUID = new DicomTag(0x0008, 0x0018);
        public static readonly DicomTag StudyDate = new DicomTag(0x0008, 0x0020);
        public static readonly DicomTag SeriesDate = new DicomTag(0x0008, 0x0021);
        public static readonly DicomTag AcquisitionDate = new DicomTag(0x0008, 0x0022);
        public static readonly DicomTag StudyTime = new DicomTag(0x0008, 0x0030);
        public static readonly DicomTag SeriesTime = new DicomTag(0x0008, 0x0031);
        public static readonly DicomTag AcquisitionTime = new DicomTag(0x0008, 0x0032);
        public static readonly DicomTag Modality = new DicomTag(0x0008, 0x0060);
        public static readonly DicomTag StudyDescription = new DicomTag(0x0008, 0x1030);
        public static readonly DicomTag SeriesDescription = new DicomTag(0x0008, 0x103E);
        public static readonly DicomTag ManufacturerModelName = new DicomTag(0x0008, 0x1090);
        public static readonly DicomTag PatientName = new DicomTag(0x0010, 0x0010);
        public static readonly DicomTag PatientID = new DicomTag(0x0010, 0x0020);
        public static readonly DicomTag PatientBirthDate = new DicomTag(0x0010, 0x0030);
        public static readonly DicomTag PatientSex = new DicomTag(0x0010, 0x0040);
        public static readonly DicomTag PatientAge = new DicomTag(0x0010, 0x1010);
        public static readonly DicomTag MRAcquisitionType = new DicomTag(0x0018, 0x0023);
        public static readonly DicomTag ProtocolName = new DicomTag(0x0018, 0x1030);
        public static readonly DicomTag DiffusionBValue = new DicomTag(0x0018, 0x9087);
        public static readonly DicomTag StudyInstanceUID = new DicomTag(0x0020, 0x000D);
        public static readonly DicomTag SeriesInstanceUID = new DicomTag(0x0020, 0x000E);
        public static readonly DicomTag AcquisitionNumber = new DicomTag(0x0020, 0x0012);
        public static readonly DicomTag InstanceNumber = new DicomTag(0x0020, 0x0013);
        public static readonly DicomTag ImagePositionPatient = new DicomTag(0x0020, 0x0032);
        public static readonly DicomTag ImageOrientationPatient = new DicomTag(0x0020, 0x0037);
        public static readonly DicomTag SamplesPerPixel = new DicomTag(0x0028, 0x0002);
        public static readonly DicomTag PhotometricInterpretation = new DicomTag(0x0028, 0x0004);
        public static readonly DicomTag NumberOfFrames = new DicomTag(0x0028, 0x0008);
        public static readonly DicomTag Rows = new DicomTag(0x0028, 0x0010);
        public static readonly DicomTag Columns = new DicomTag(0x0028, 0x0011);
        public static readonly DicomTag NumberOfSlices = new DicomTag(0x0054, 0x0081);
        public static readonly DicomTag SeriesType = new DicomTag(0x0054, 0x1000);
        public static readonly DicomTag ImageIndex = new DicomTag(0x0054, 0x1330);
        /// <summary>
        /// This is internal in this stub, while fo-dicom exposes DicomTag.TransferSyntaxUID
        /// publicly.
        /// </summary>
        internal static readonly DicomTag TransferSyntaxUID = new DicomTag(0x0002, 0x0010);

        public DicomTag(ushort group, ushort element) : this(group, element, null) { }

        public DicomTag(ushort group, ushort element, string privateCreator)
        {
            Group = group;
            Element = element;
            PrivateCreator = string.IsNullOrEmpty(privateCreator) ? null : privateCreator;
        }

        public ushort Group { get; }
        public ushort Element { get; }
        public string PrivateCreator { get; }

        /// <summary>A private tag whose element only gives EE, its block coming from its creator.</summary>
        internal bool IsBlockRelative => PrivateCreator != null && Element < 0x0100;

        public DicomDictionaryEntry DictionaryEntry => DicomDictionary.Default[this];

        public override string ToString() =>
            PrivateCreator == null ? $"({Group:X4},{Element:X4})" : $"({Group:X4},{Element:X4}:{PrivateCreator})";

        /// <summary>Reads "(GGGG,EEEE)" or "(GGGG,EEEE:creator)", the brackets optional.</summary>
        public static DicomTag Parse(string s)
        {
            var m = Regex.Match(s.Trim(), @"^\(?([0-9A-Fa-f]{4}),([0-9A-Fa-f]{4})(?::(.*?))?\)?$");
            if (!m.Success) throw new FormatException("Not a DICOM tag: " + s);
            return new DicomTag(ushort.Parse(m.Groups[1].Value, NumberStyles.HexNumber),
                ushort.Parse(m.Groups[2].Value, NumberStyles.HexNumber), m.Groups[3].Success ? m.Groups[3].Value : null);
        }
    }

    /// <summary>A value representation: its code, the size of one value, and how it is stored.</summary>
    public class DicomVR
    {
        // Codes whose explicit VR header has a 4-byte length, and codes holding binary numbers.
        const string LongLength = "OB OD OF OL OV OW SQ SV UC UN UR UT UV";
        const string Binary = "AT FD FL OB OD OF OL OV OW SL SS SV UL UN US UV";
        const string Codes = LongLength + " " + Binary + " AE AS CS DA DS DT IS LO LT PN SH ST TM UI";

        static readonly Dictionary<string, DicomVR> All = new Dictionary<string, DicomVR>();

        DicomVR(string code)
        {
            Code = code;
            UnitSize = In("US SS OW", code) ? 2 : In("UL SL FL AT OF OL", code) ? 4 : In("FD OD SV UV OV", code) ? 8 : 1;
            HasLongLength = In(LongLength, code);
            IsBinary = In(Binary, code);
        }

        static DicomVR()
        {
            foreach (string code in Codes.Split(' ')) All[code] = new DicomVR(code);
        }

        static bool In(string codes, string code) => Array.IndexOf(codes.Split(' '), code) >= 0;

        public string Code { get; }
        public int UnitSize { get; }

        internal bool HasLongLength { get; }
        internal bool IsBinary { get; }
        internal byte PaddingByte => Code == "UI" || IsBinary ? (byte)0 : (byte)' ';

        /// <summary>
        /// This stub exposes only UN and SQ, as properties, whereas fo-dicom declares a public
        /// static field for every VR.
        /// </summary>
        public static DicomVR UN => All["UN"];
        public static DicomVR SQ => All["SQ"];

        /// <summary>The VR of a two-letter code, or null where it is not one.</summary>
        internal static DicomVR Parse(string code) => All.TryGetValue(code, out DicomVR vr) ? vr : null;
    }
}
