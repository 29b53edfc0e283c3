// Part of the stand-in for the DICOM library (namespace Dicom, the fo-dicom 4 API): DICOM files,
// opened through Dicom.IO.Reader and saved with their meta group rebuilt, in the transfer syntax
// they were read in.
using System;
using System.IO;
using System.Text;
using Dicom.IO.Reader;

namespace Dicom
{
    public enum FileReadOption
    {
        Default,
        /// <summary>Large values are read when used; this stand-in reads them with the rest.</summary>
        ReadLargeOnDemand,
        /// <summary>Large values, such as pixel data, are left out.</summary>
        SkipLargeTags,
    }

    public class DicomFileException : Exception
    {
        public DicomFileException(string message) : base(message) { }
    }

    public class DicomFile
    {
        const string ImplicitVRLittleEndian = "1.2.840.10008.1.2";
        const string ExplicitVRLittleEndian = "1.2.840.10008.1.2.1";
        const string ImplementationClassUID = "2.25.198705665657123234866165319402662188294";

        readonly DicomDataset meta;

        DicomFile(DicomDataset meta, DicomDataset dataset)
        {
            this.meta = meta;
            Dataset = dataset;
        }

        public DicomDataset Dataset { get; }

        public static DicomFile Open(string fileName) => Open(fileName, FileReadOption.Default);

        public static DicomFile Open(string fileName, FileReadOption readOption)
        {
            using (var stream = File.OpenRead(fileName)) return Open(stream, readOption);
        }

        public static DicomFile Open(Stream stream, FileReadOption readOption)
        {
            var reader = new DicomFileReader(stream, readOption);
            DicomDataset meta = reader.ReadMeta();
            if (!meta.Contains(DicomTag.TransferSyntaxUID))
                meta.AddOrUpdate(DicomTag.TransferSyntaxUID, reader.ExplicitVR ? ExplicitVRLittleEndian : ImplicitVRLittleEndian);
            else
                reader.ExplicitVR = meta.GetString(DicomTag.TransferSyntaxUID) != ImplicitVRLittleEndian;
            return new DicomFile(meta, reader.ReadDataset());
        }

        public void Save(string fileName)
        {
            using (var stream = File.Create(fileName)) Save(stream);
        }

        public void Save(Stream stream)
        {
            var sopClass = new DicomTag(0x0002, 0x0002);
            var dataSopClass = new DicomTag(0x0008, 0x0016);
            meta.Remove(new DicomTag(0x0002, 0x0000));
            meta.AddOrUpdate(new DicomTag(0x0002, 0x0001), "0", "1");
            // The UIDs as their bytes read: an implicit VR file has the SOP class as UN.
            string Uid(DicomTag tag) => Encoding.ASCII.GetString(Dataset.GetValues<byte>(tag)).TrimEnd('\0', ' ');
            if (Dataset.Contains(dataSopClass)) meta.AddOrUpdate(sopClass, Uid(dataSopClass));
            if (Dataset.Contains(DicomTag.SOPInstanceUID)) meta.AddOrUpdate(new DicomTag(0x0002, 0x0003), Uid(DicomTag.SOPInstanceUID));
            if (!meta.Contains(new DicomTag(0x0002, 0x0012))) meta.AddOrUpdate(new DicomTag(0x0002, 0x0012), ImplementationClassUID);

            var metaBytes = new MemoryStream();
            new DicomWriter(metaBytes, true).WriteDataset(meta);
            stream.Write(new byte[128], 0, 128);
            stream.Write(new byte[] { (byte)'D', (byte)'I', (byte)'C', (byte)'M' }, 0, 4);
            new DicomWriter(stream, true).WriteDataset(new DicomDataset().AddOrUpdate(new DicomTag(0x0002, 0x0000), metaBytes.Length.ToString()));
            metaBytes.WriteTo(stream);
            new DicomWriter(stream, meta.GetString(DicomTag.TransferSyntaxUID) != ImplicitVRLittleEndian).WriteDataset(Dataset);
            stream.Flush();
        }
    }
}
