/*
 * Tests the DICOM helpers on files made byte by byte by DicomFiles or by dcmtk: recognising DICOM
 * files, turning datasets into DicomInfo with its defaults, listing every tag, reading text by
 * character set, anonymising, adding or updating tags, and loading private tag dictionaries. The
 * constructor fixes the translation delegate so the no-description text is known, and tests that
 * need private tags call PrivateDicomTags.Initialize first; both are static state shared with the
 * code under test. The expected values double as worked examples of the conversion rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dicom;
using DicomViewer.Data.Dicom;
using DicomViewer.Data.Dtos;
using DicomViewer.Logic.Common;
using DicomViewer.Logic.Dicom;
using Xunit;

namespace Program.Tests
{
    public class DicomUtilTests
    {
        /// <summary>
        /// The project's private creator, written at (3001,0010) so that (3001,1001) reads as its
        /// registration matrix.
        /// </summary>
        const string Creator = PrivateDicomTags.CreatorName;

        public DicomUtilTests()
        {
            // A static delegate, set again for every test; every key except ANONYMOUS_NoDesc maps
            // to itself.
            SwitchLangsHelper.SwitchLangs = text => text == "ANONYMOUS_NoDesc" ? "No description" : text;
        }

        [Fact]
        public void IsDicomKnowsTheMarkerAndAFileThatStartsWithItsFirstTag()
        {
            string dir = Run.TempDir();
            // Starts out wrong so the check below shows that a success sets it to None.
            var error = ErrorType.FormatFailure;
            Assert.True(DicomUtil.IsDicom(DicomFiles.Write(Path.Combine(dir, "a.dcm"), (0x0010, 0x0010, "PN", "A")), ref error));
            Assert.Equal(ErrorType.None, error);
            // No preamble and no meta group: the file begins with (0008,0060) and is still
            // accepted.
            Assert.True(DicomUtil.IsDicom(DicomFiles.Write(Path.Combine(dir, "b"), Encoding.ASCII, false, (0x0008, 0x0060, "CS", "CT")), ref error));
            // Ten raw bytes, a lone (0002,0010) UI element of length 2, with no preamble either.
            File.WriteAllBytes(Path.Combine(dir, "c"), new byte[] { 2, 0, 0x10, 0, (byte)'U', (byte)'I', 2, 0, (byte)'1', 0 });
            Assert.True(DicomUtil.IsDicom(Path.Combine(dir, "c"), ref error));

            // A file named DICOMDIR holding a directory tag is refused even though it has the
            // marker.
            Assert.False(DicomUtil.IsDicom(DicomFiles.Write(Path.Combine(dir, "DICOMDIR"), (0x0004, 0x1130, "CS", "X")), ref error));
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "plain text, long enough to fill the header of a DICOM file and more: " + new string('x', 200));
            Assert.False(DicomUtil.IsDicom(Path.Combine(dir, "notes.txt"), ref error));
            Assert.False(DicomUtil.IsDicom(Path.Combine(dir, "missing.dcm"), ref error));
        }

        [Fact]
        public void ParseDicomAppliesItsRulesAndDefaults()
        {
            // Blank, empty and padded values on purpose: a single-space description, an empty sex,
            // age 045Y, a b-value as FD and a matrix behind the private creator.
            string file = DicomFiles.Write(Path.Combine(Run.TempDir(), "pt.dcm"),
                (0x0008, 0x0018, "UI", "1.2.3"), (0x0008, 0x0021, "DA", "20240102"), (0x0008, 0x0031, "TM", "101530.123"),
                (0x0008, 0x0060, "CS", "PT"), (0x0008, 0x103E, "LO", " "), (0x0010, 0x0010, "PN", "WANG^LI"),
                (0x0010, 0x0040, "CS", ""), (0x0010, 0x1010, "AS", "045Y"), (0x0018, 0x9087, "FD", "1000"),
                (0x0020, 0x0013, "IS", "48"), (0x0028, 0x0008, "IS", "2"), (0x0028, 0x0011, "US", "128"),
                (0x0054, 0x0081, "US", "47"), (0x0054, 0x1000, "CS", "DYNAMIC\\IMAGE"),
                (0x3001, 0x0010, "LO", Creator), (0x3001, 0x1001, "DS", "1\\0\\0\\5"));

            DicomInfo info = DicomUtil.ParseDicom(file);
            Assert.Equal("WANG LI", info.PatientName);
            // One leading zero goes: 045Y gives 45Y, and 005Y below gives 05Y.
            Assert.Equal("45Y", info.PatientAge);
            // A blank description becomes the translated ANONYMOUS_NoDesc text in brackets.
            Assert.Equal("[No description]", info.SeriesDescription);
            // Series date and time combine, with the .123 fraction dropped.
            Assert.Equal(new DateTime(2024, 1, 2, 10, 15, 30), info.SeriesDateTime);
            // No study date or time in the file gives 2000-01-01 10:10:10; no birth date gives
            // DateTime(1,1,1).
            Assert.Equal(new DateTime(2000, 1, 1, 10, 10, 10), info.StudyDateTime);
            Assert.Equal(new DateTime(1, 1, 1), info.PatientBirthday);
            // An empty sex gives "0" here, while ParseDicom2 gives the letter "O" for a file with
            // no sex at all.
            Assert.Equal("0", info.Sex);
            Assert.Equal("1", info.SamplesPerPixel);
            Assert.Equal(2, info.NumberOfFrames);
            Assert.Equal("1281.2.3", info.Columns);
            // (0054,1000) holding DYNAMIC marks the dynamic multi-frame case.
            Assert.True(info.IsDynamicMutiFrameImage);
            Assert.Equal(48, info.InstanceNumber);
            // Instance 48 with 47 slices per frame, from (0054,0081), falls in frame 2.
            Assert.Equal(2, info.FrameIndex);
            Assert.True(info.IsBValueImage);
            // The FD b-value 1000 both sets IsBValueImage and is returned.
            Assert.Equal(1000, info.DiffusionBValue);
            Assert.Equal("1\\0\\0\\5", info.RegistrationMatrix);

            string file2 = DicomFiles.Write(Path.Combine(Run.TempDir(), "mr.dcm"),
                (0x0008, 0x0020, "DA", ""), (0x0008, 0x0030, "TM", ""), (0x0010, 0x0010, "PN", "LI^NA"), (0x0010, 0x1010, "AS", "005Y"),
                (0x0020, 0x0013, "IS", "3"), (0x0054, 0x1330, "US", "9"));
            DicomInfo info2 = DicomUtil.ParseDicom2(file2);
            Assert.Equal("LI NA", info2.PatientName);
            Assert.Equal("05Y", info2.PatientAge);
            Assert.Equal("O", info2.Sex);
            Assert.Equal("[No description]", info2.SeriesDescription);
            // In ParseDicom2 a missing series date gives DateTime(1,1,1), while the empty study
            // date and time still give the 2000 default.
            Assert.Equal(new DateTime(1, 1, 1), info2.SeriesDateTime);
            Assert.Equal(new DateTime(2000, 1, 1, 10, 10, 10), info2.StudyDateTime);
            Assert.Equal(3, info2.InstanceNumber);
            // The image index comes from (0054,1330); with no frame count the file reads as one
            // frame.
            Assert.Equal(9, info2.ImageIndex);
            Assert.Equal(1, info2.NumberOfFrames);
        }

        [Theory]
        [InlineData("ct_explicit.dcm")]
        [InlineData("ct_implicit.dcm")]
        public void FilesWrittenByDcmtkAreReadWithTheirSequences(string name)
        {
            // Made from ct.dump by dcmtk: `dump2dcm -e +te` (explicit VR, undefined lengths) and
            // `dump2dcm +ti` (implicit VR, defined lengths).
            string file = Path.Combine(DicomFiles.Data, name);
            DicomInfo info = DicomUtil.ParseDicom(file);
            Assert.Equal("张 三", info.PatientName);
            Assert.Equal("胸部 CT", info.SeriesDescription);
            Assert.Equal("F", info.Sex);
            Assert.Equal(7, info.InstanceNumber);
            Assert.Equal(new DateTime(2024, 1, 2, 10, 15, 30), info.SeriesDateTime);
            Assert.Equal("-125\\-125\\40", info.ImagePosition);

            List<DicomTagInfo> tags = new DicomLoader().GetAllDicomTags(file);
            // Tags must come in TagID order; the fixed-width hex form makes text order match tag
            // order.
            Assert.Equal(tags.Select(t => t.TagID).OrderBy(t => t), tags.Select(t => t.TagID));
            DicomTagInfo sequence = tags.Single(t => t.TagID == "(0008,1115)");
            Assert.Equal("SQ", sequence.VR);
            // The sequence's single item element appears among its Children.
            Assert.Equal("(0008,1150)", Assert.Single(sequence.Children).TagID);
            DicomTagInfo name2 = tags.Single(t => t.TagID == "(0010,0010)");
            // The tag list keeps the raw ^, and Length counts the value's text: 3 for 张^三, and 7
            // for 1\2\3\4 below.
            Assert.Equal(("PN", "PatientName", "张^三", 3), (name2.VR, name2.Description, name2.Value, name2.Length));
            // Standard tags the project does not name come with dcmtk's VR and keyword.
            DicomTagInfo sopClass = tags.Single(t => t.TagID == "(0008,0016)");
            Assert.Equal(("UI", "SOPClassUID", "1.2.840.10008.5.1.4.1.1.2"), (sopClass.VR, sopClass.Description, sopClass.Value));
            DicomTagInfo bits = tags.Single(t => t.TagID == "(0028,0100)");
            Assert.Equal(("US", "BitsAllocated", "16"), (bits.VR, bits.Description, bits.Value));
            DicomTagInfo pixels = tags.Single(t => t.TagID == "(7FE0,0010)");
            Assert.Equal(("OW", "1\\2\\3\\4", 7), (pixels.VR, pixels.Value, pixels.Length));
            // A private tag with no dictionary entry gets an empty description.
            Assert.Equal("", tags.Single(t => t.TagID == "(0009,1001)").Description);
        }

        [Fact]
        public void GetAllDicomTagsOfAMissingFileIsEmpty()
        {
            // A missing file gives an empty list, not an exception.
            Assert.Empty(new DicomLoader().GetAllDicomTags(Path.Combine(Run.TempDir(), "missing.dcm")));
        }

        /// <summary>
        /// Writes the name in the given encoding beside the given character set value and opens the
        /// file with the library, so each loader meets exactly those bytes.
        /// </summary>
        static DicomDataset Dataset(Encoding text, string charset, string name)
        {
            string file = DicomFiles.Write(Path.Combine(Run.TempDir(), "n.dcm"), text, true,
                (0x0008, 0x0005, "CS", charset), (0x0010, 0x0010, "PN", name));
            return DicomFile.Open(file).Dataset;
        }

        [Fact]
        public void EachLoaderReadsTextOfItsCharacterSet()
        {
            // With the matching character set every loader returns the raw value, ^ kept.
            Assert.Equal("张^三", new DicomInfoLoader().GetTagInfoByTag(Dataset(Encoding.UTF8, "ISO_IR 192", "张^三"), DicomTag.PatientName));
            Assert.Equal("张^三", new DicomInfoLoader_UTF8().GetTagInfoByTag(Dataset(Encoding.UTF8, "ISO_IR 192", "张^三"), DicomTag.PatientName));
            Assert.Equal("张^三", new DicomInfoLoader_GB18030().GetTagInfoByTag(Dataset(Encoding.GetEncoding("GB18030"), "GB18030", "张^三"), DicomTag.PatientName));
            Assert.Equal("WANG^LI", new DicomInfoLoader_Empty().GetTagInfoByTag(Dataset(Encoding.ASCII, "", "WANG^LI"), DicomTag.PatientName));

            // With no character set the library gives '?' for other bytes, and the UTF-8 loader
            // reads them again in the system code page (the raw value, with its padding).
            DicomDataset noCharset = Dataset(Encoding.Default, "", "张^三");
            Assert.Contains("?", noCharset.GetString(DicomTag.PatientName));
            Assert.Equal("张^三 ", new DicomInfoLoader_UTF8().GetTagInfoByTag(noCharset, DicomTag.PatientName));
            Assert.Equal("张^三 ", new DicomInfoLoader_UTF8().GetAllTagInfo(noCharset).Single(t => t.TagID == "(0010,0010)").Value);

            // ISO_IR 100 text is read in the system code page; its tag list reads GB2312 bytes that
            // a file declares as ISO_IR 100.
            Assert.Equal("张^三 ", new DicomInfoLoader_ISO_IR_100().GetTagInfoByTag(Dataset(Encoding.Default, "ISO_IR 100", "张^三"), DicomTag.PatientName));
            DicomDataset gbAsLatin = Dataset(Encoding.GetEncoding("GB2312"), "ISO_IR 100", "张^三");
            Assert.Equal("张^三", new DicomInfoLoader_ISO_IR_100().GetAllTagInfo(gbAsLatin).Single(t => t.TagID == "(0010,0010)").Value);
            // GetTagInfoByTag2 instead gives the same GB2312 bytes read as Latin-1, code page
            // 28591.
            Assert.Equal(Encoding.GetEncoding(28591).GetString(Encoding.GetEncoding("GB2312").GetBytes("张^三")),
                new DicomInfoLoader_ISO_IR_100().GetTagInfoByTag2(gbAsLatin, DicomTag.PatientName));
        }

        [Fact]
        public void AnonymizingWritesTheValuesAndARowsEntryDropsOddGroupPrivateTags()
        {
            string dir = Run.TempDir();
            // Two odd private groups, 0009 and 001B, each with a creator and one element, next to
            // ordinary tags to be replaced.
            string source = DicomFiles.Write(Path.Combine(dir, "s.dcm"),
                (0x0008, 0x1030, "LO", "HEAD"), (0x0009, 0x0010, "LO", "ACME"), (0x0009, 0x1001, "LO", "secret"),
                (0x0010, 0x0010, "PN", "WANG^LI"), (0x0010, 0x0020, "LO", "P1"), (0x0028, 0x0010, "US", "128"),
                (0x001B, 0x0010, "LO", "ACME"), (0x001B, 0x1001, "LO", "hidden"));
            var values = new List<DicomTagInfoDto>
            {
                new DicomTagInfoDto { Group = 0x0010, Element = 0x0010, Value = "ANON" },
                new DicomTagInfoDto { Group = 0x0010, Element = 0x0020, Value = "000" },
                new DicomTagInfoDto { Group = 0x0008, Element = 0x1030, Value = "STUDY" },
                new DicomTagInfoDto { Group = 0x0008, Element = 0x0080, Value = "Klinik" },
                new DicomTagInfoDto { Group = 0x0008, Element = 0x0090, Value = "DR^WU" },
            };
            // Without a Rows entry the private element survives; listed tags that are present are
            // replaced and absent ones are added.
            DicomUtil.AnonymousDicomFile(source, Path.Combine(dir, "kept.dcm"), values);
            var kept = DicomFile.Open(Path.Combine(dir, "kept.dcm")).Dataset;
            Assert.Equal(("ANON", "000", "STUDY", "secret"), (kept.GetString(DicomTag.PatientName), kept.GetString(DicomTag.PatientID),
                kept.GetString(DicomTag.StudyDescription), kept.GetString(new DicomTag(0x0009, 0x1001))));
            // The source has no group 0008 element below 0100, so only the two added ones appear,
            // with VRs LO and PN from the dictionary.
            Assert.Equal(new[] { "LO Klinik", "PN DR^WU" }, kept.Where(i => i.Tag.Group == 0x0008 && i.Tag.Element < 0x0100)
                .Select(i => i.ValueRepresentation.Code + " " + kept.GetString(i.Tag)));

            // A Rows entry is added; its value is not written, as Rows stays 128 below, but its
            // presence drops the odd-group private tags and their creators.
            values.Add(new DicomTagInfoDto { Group = 0x0028, Element = 0x0010, Value = "1" });
            DicomUtil.AnonymousDicomFile(source, Path.Combine(dir, "anonymous.dcm"), values);
            var anonymous = DicomFile.Open(Path.Combine(dir, "anonymous.dcm")).Dataset;
            Assert.Equal("ANON", anonymous.GetString(DicomTag.PatientName));
            Assert.Equal(128, anonymous.GetSingleValueOrDefault<ushort>(DicomTag.Rows, 0));
            Assert.False(anonymous.Contains(new DicomTag(0x0009, 0x1001)));
            Assert.False(anonymous.Contains(new DicomTag(0x0009, 0x0010)));
            Assert.False(anonymous.Contains(new DicomTag(0x001B, 0x1001)));

            // Source and destination may be the same path; the file is rewritten in place.
            DicomUtil.AnonymousDicomFile(source, source, values);
            var inPlace = DicomFile.Open(source).Dataset;
            Assert.Equal("ANON", inPlace.GetString(DicomTag.PatientName));
            Assert.False(inPlace.Contains(new DicomTag(0x0009, 0x1001)));
        }

        [Fact]
        public void AddOrUpdateDicomTagWritesTheItemsToTheDestinationOrTheFileItself()
        {
            // Registers the private tags so RegistrationMatrix has a dictionary entry for the
            // writer and the reader.
            PrivateDicomTags.Initialize();
            string dir = Run.TempDir();
            string source = DicomFiles.Write(Path.Combine(dir, "s.dcm"), (0x0008, 0x103E, "LO", "OLD"), (0x0010, 0x0010, "PN", "A"));
            var items = new List<DicomItem>
            {
                new DicomElement(DicomTag.SeriesDescription, "NEW"),
                new DicomElement(PrivateDicomTags.RegistrationMatrix, "1", "0", "0", "2.5"),
                new DicomElement(new DicomTag(0x0008, 0x0080), "Klinik"),
            };
            // An existing tag is replaced, and a private one and an absent standard one are added;
            // the source keeps OLD, as checked below.
            DicomUtil.AddOrUpdateDicomTag(source, Path.Combine(dir, "d.dcm"), items);
            DicomInfo copy = DicomUtil.ParseDicom(Path.Combine(dir, "d.dcm"));
            Assert.Equal(("NEW", "1\\0\\0\\2.5", "A"), (copy.SeriesDescription, copy.RegistrationMatrix, copy.PatientName));
            DicomDataset written = DicomFile.Open(Path.Combine(dir, "d.dcm")).Dataset;
            DicomItem institution = written.Single(i => i.Tag.Element == 0x0080);
            // Tag (0008,0080), given as plain text, is written with the dictionary VR LO.
            Assert.Equal(("LO", "Klinik"), (institution.ValueRepresentation.Code, written.GetString(institution.Tag)));
            Assert.Equal("OLD", DicomUtil.ParseDicom(source).SeriesDescription);

            DicomUtil.AddOrUpdateDicomTag(source, new List<DicomItem> { new DicomElement(DicomTag.PatientName, "B^C") });
            Assert.Equal("B C", DicomUtil.ParseDicom(source).PatientName);
        }

        [Fact]
        public void PrivateTagsComeFromTheEmbeddedFileAndTheEntryFolder()
        {
            string entry = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrivateTagEntry");
            Directory.CreateDirectory(entry);
            File.WriteAllText(Path.Combine(entry, "site.xml"),
                "<dictionary creator=\"Site Creator\"><tag group=\"0029\" element=\"xx10\" vr=\"LO\">Site Note</tag></dictionary>");
            string current = Environment.CurrentDirectory;
            // A different working directory shows that the entry folder is found beside the
            // program, not in the current directory.
            Environment.CurrentDirectory = Run.TempDir();
            try
            {
                PrivateDicomTags.Initialize();
            }
            finally
            {
                // Restores the directory and deletes the entry folder even if Initialize throws,
                // as both are shared with other tests.
                Environment.CurrentDirectory = current;
                Directory.Delete(entry, true);
            }
            Assert.Equal("Registration Matrix", PrivateDicomTags.RegistrationMatrix.DictionaryEntry.Name);
            Assert.Equal("Reference UID", PrivateDicomTags.ReferenceUID.DictionaryEntry.Name);
            // The xx10 element of the site file matches element 0x1010 under its creator.
            Assert.Equal("Site Note", new DicomTag(0x0029, 0x1010, "Site Creator").DictionaryEntry.Name);
        }
    }
}
