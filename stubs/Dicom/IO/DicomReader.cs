// Part of the stand-in for the DICOM library (namespace Dicom, the fo-dicom 4 API): reading and
// writing little endian DICOM, with explicit or implicit VR, sequences and items of defined and
// undefined length, and encapsulated (compressed) pixel data kept as read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Dicom.IO.Reader
{
    public class DicomFileReader
    {
        const uint UndefinedLength = 0xFFFFFFFF;
        const long LargeObjectSize = 64 * 1024;

        readonly BinaryReader reader;
        readonly Stream stream;
        readonly FileReadOption option;

        public DicomFileReader(Stream stream, FileReadOption option)
        {
            this.stream = stream;
            this.option = option;
            // BinaryReader reads little endian only, so this stub can read only little endian
            // datasets, where fo-dicom also reads the explicit VR big endian transfer syntax.
            reader = new BinaryReader(stream);
        }

        public bool ExplicitVR { get; set; } = true;

        /// <summary>Reads past the 128-byte preamble and "DICM", or from the start of a file that
        /// begins with its first tag, then the file meta group, which is explicit VR. Where there is
        /// no meta group, whether the dataset is explicit VR is told from its first element.</summary>
        public DicomDataset ReadMeta()
        {
            byte[] head = reader.ReadBytes(132);
            bool preamble = head.Length == 132 && Encoding.ASCII.GetString(head, 128, 4) == "DICM";
            stream.Position = preamble ? 132 : 0;
            var meta = new DicomDataset();
            while (stream.Position + 4 <= stream.Length && PeekGroup() == 0x0002) meta.Add(ReadItem(meta));
            byte[] next = reader.ReadBytes(6);
            stream.Position -= next.Length;
            if (!preamble && !meta.Any() && (next.Length < 6 || next[0] != 8 || next[1] != 0))
                throw new DicomFileException("Not a DICOM file");
            ExplicitVR = next.Length == 6 && DicomVR.Parse(Encoding.ASCII.GetString(next, 4, 2)) != null;
            return meta;
        }

        public DicomDataset ReadDataset()
        {
            var dataset = new DicomDataset();
            ReadItems(dataset, stream.Length);
            return dataset;
        }

        ushort PeekGroup()
        {
            ushort group = reader.ReadUInt16();
            stream.Position -= 2;
            return group;
        }

        /// <summary>Reads elements into the dataset up to the end given or an item delimiter.</summary>
        void ReadItems(DicomDataset dataset, long end)
        {
            while (stream.Position < end && stream.Position + 8 <= stream.Length)
            {
                if (PeekGroup() == 0xFFFE)
                {
                    reader.ReadBytes(8);
                    return;
                }
                DicomItem item = ReadItem(dataset);
                if (item != null) dataset.Add(item);
            }
        }

        DicomItem ReadItem(DicomDataset owner)
        {
            ushort group = reader.ReadUInt16(), element = reader.ReadUInt16();
            var tag = new DicomTag(group, element, owner.CreatorOf(group, element));
            DicomVR vr;
            uint length;
            if (ExplicitVR)
            {
                vr = DicomVR.Parse(Encoding.ASCII.GetString(reader.ReadBytes(2))) ?? DicomVR.UN;
                if (vr.HasLongLength)
                {
                    reader.ReadUInt16();
                    length = reader.ReadUInt32();
                }
                else
                {
                    length = reader.ReadUInt16();
                }
            }
            else
            {
                length = reader.ReadUInt32();
                vr = element == 0 ? DicomVR.Parse("UL")
                    : group % 2 == 1 && element >= 0x10 && element <= 0xFF ? DicomVR.Parse("LO")
                    : tag.DictionaryEntry.ValueRepresentation;
            }
            if (vr == DicomVR.SQ || (vr == DicomVR.UN && (length == UndefinedLength || StartsWithItem(length))))
                return ReadSequence(tag, length, owner);

            long start = stream.Position;
            bool encapsulated = length == UndefinedLength;
            // fo-dicom turns encapsulated pixel data into a fragment sequence that holds the
            // offset table and each fragment. This stub instead keeps the item headers and
            // fragment bytes as one element value, up to but not counting the closing sequence
            // delimiter. DicomWriter writes that value back byte for byte, between an
            // undefined-length header and a new delimiter.
            if (encapsulated)
            {
                // Fragments as items, ending with a sequence delimiter: kept as read.
                while (true)
                {
                    ushort itemGroup = reader.ReadUInt16(), itemElement = reader.ReadUInt16();
                    uint itemLength = reader.ReadUInt32();
                    if (itemGroup == 0xFFFE && itemElement == 0xE0DD) break;
                    stream.Position += itemLength;
                }
                length = (uint)(stream.Position - start - 8);
                stream.Position = start;
            }
            if (option == FileReadOption.SkipLargeTags && length > LargeObjectSize)
            {
                stream.Position = start + length + (encapsulated ? 8 : 0);
                return null;
            }
            byte[] data = reader.ReadBytes((int)length);
            if (data.Length < length) throw new DicomFileException($"The value of {tag} runs past the end of the file");
            if (encapsulated) reader.ReadBytes(8);
            return new DicomElement(tag, vr, data) { Encapsulated = encapsulated };
        }

        bool StartsWithItem(uint length)
        {
            if (length < 8 || stream.Position + 4 > stream.Length) return false;
            uint tag = reader.ReadUInt32();
            stream.Position -= 4;
            return tag == 0xE000FFFE;
        }

        DicomSequence ReadSequence(DicomTag tag, uint length, DicomDataset owner)
        {
            var items = new List<DicomDataset>();
            long end = length == UndefinedLength ? long.MaxValue : stream.Position + length;
            while (stream.Position < end)
            {
                ushort group = reader.ReadUInt16(), element = reader.ReadUInt16();
                uint itemLength = reader.ReadUInt32();
                if (group == 0xFFFE && element == 0xE0DD) break;
                var item = new DicomDataset { Parent = owner };
                ReadItems(item, itemLength == UndefinedLength ? long.MaxValue : stream.Position + itemLength);
                items.Add(item);
            }
            return new DicomSequence(tag, items);
        }
    }

    /// <summary>Writes datasets: values padded to even length, sequences and their items with
    /// undefined length.</summary>
    public class DicomWriter
    {
        readonly BinaryWriter writer;
        readonly bool explicitVR;

        public DicomWriter(Stream stream, bool explicitVR)
        {
            writer = new BinaryWriter(stream);
            this.explicitVR = explicitVR;
        }

        public void WriteDataset(DicomDataset dataset)
        {
            foreach (DicomItem item in dataset)
            {
                if (item is DicomSequence sequence)
                {
                    WriteHeader(item, 0xFFFFFFFF);
                    foreach (DicomDataset child in sequence)
                    {
                        WriteTag(0xFFFE, 0xE000, 0xFFFFFFFF);
                        WriteDataset(child);
                        WriteTag(0xFFFE, 0xE00D, 0);
                    }
                    WriteTag(0xFFFE, 0xE0DD, 0);
                    continue;
                }
                var element = (DicomElement)item;
                byte[] data = element.Data;
                if (data.Length % 2 == 1)
                {
                    Array.Resize(ref data, data.Length + 1);
                    data[data.Length - 1] = element.ValueRepresentation.PaddingByte;
                }
                WriteHeader(item, element.Encapsulated ? 0xFFFFFFFF : (uint)data.Length);
                writer.Write(data);
                if (element.Encapsulated) WriteTag(0xFFFE, 0xE0DD, 0);
            }
            writer.Flush();
        }

        void WriteTag(ushort group, ushort element, uint length)
        {
            writer.Write(group);
            writer.Write(element);
            writer.Write(length);
        }

        void WriteHeader(DicomItem item, uint length)
        {
            DicomVR vr = item.ValueRepresentation;
            if (!explicitVR)
            {
                WriteTag(item.Tag.Group, item.Tag.Element, length);
                return;
            }
            writer.Write(item.Tag.Group);
            writer.Write(item.Tag.Element);
            writer.Write(Encoding.ASCII.GetBytes(vr.Code));
            if (vr.HasLongLength)
            {
                writer.Write((ushort)0);
                writer.Write(length);
            }
            else
            {
                writer.Write((ushort)length);
            }
        }
    }
}
