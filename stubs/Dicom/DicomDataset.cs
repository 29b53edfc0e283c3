// Part of the stand-in for the DICOM library (namespace Dicom, the fo-dicom 4 API): datasets and
// their items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Dicom
{
    public abstract class DicomItem
    {
        protected DicomItem(DicomTag tag, DicomVR vr)
        {
            Tag = tag;
            ValueRepresentation = vr;
        }

        public DicomTag Tag { get; internal set; }
        public DicomVR ValueRepresentation { get; }
    }

    /// <summary>An element holding a value: its bytes as stored in the file, or the strings a caller
    /// made it with, encoded when a dataset takes it.</summary>
    public class DicomElement : DicomItem
    {
        internal byte[] Data;
        internal string[] Strings;
        /// <summary>Encapsulated pixel data: its fragment items, kept as read.</summary>
        internal bool Encapsulated;

        internal DicomElement(DicomTag tag, DicomVR vr, byte[] data) : base(tag, vr) { Data = data; }

        /// <summary>An element of the dictionary's VR for the tag, holding the strings given.</summary>
        public DicomElement(DicomTag tag, params string[] values) : base(tag, tag.DictionaryEntry.ValueRepresentation) { Strings = values; }
    }

    /// <summary>A sequence: its items are datasets.</summary>
    public class DicomSequence : DicomItem, IEnumerable<DicomDataset>
    {
        internal DicomSequence(DicomTag tag, List<DicomDataset> items) : base(tag, DicomVR.SQ) { Items = items; }

        public List<DicomDataset> Items { get; }

        public IEnumerator<DicomDataset> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DicomDataset : IEnumerable<DicomItem>
    {
        readonly SortedDictionary<uint, DicomItem> items = new SortedDictionary<uint, DicomItem>();

        /// <summary>The dataset holding this one as a sequence item, whose character set it shares
        /// unless it has its own.</summary>
        internal DicomDataset Parent;

        static uint Key(ushort group, ushort element) => (uint)group << 16 | element;

        /// <summary>The key of a tag in this dataset: a block-relative private tag is looked up through
        /// its creator's element (gggg,00bb), and has none while its creator is absent.</summary>
        uint? KeyOf(DicomTag tag)
        {
            if (!tag.IsBlockRelative) return Key(tag.Group, tag.Element);
            for (ushort block = 0x10; block <= 0xFF; block++)
                if (items.TryGetValue(Key(tag.Group, block), out DicomItem creator) && Text(creator) == tag.PrivateCreator)
                    return Key(tag.Group, (ushort)(block << 8 | tag.Element));
            return null;
        }

        DicomItem Find(DicomTag tag)
        {
            uint? key = KeyOf(tag);
            return key.HasValue && items.TryGetValue(key.Value, out DicomItem item) ? item : null;
        }

        DicomElement Element(DicomTag tag) =>
            Find(tag) as DicomElement ?? throw new DicomDataException($"Tag {tag} not found in dataset");

        internal Encoding Encoding
        {
            get
            {
                if (items.TryGetValue(Key(0x0008, 0x0005), out DicomItem charset))
                {
                    string name = Encoding.ASCII.GetString(((DicomElement)charset).Data).Split('\\').Select(s => s.Trim()).FirstOrDefault(s => s.Length > 0);
                    switch (name)
                    {
                        case "ISO_IR 192": return Encoding.UTF8;
                        case "GB18030": return Encoding.GetEncoding("GB18030");
                        case "GBK": return Encoding.GetEncoding(936);
                        case "ISO_IR 100": return Encoding.GetEncoding(28591);
                    }
                }
                return Parent?.Encoding ?? Encoding.ASCII;
            }
        }

        string Text(DicomItem item) => Encoding.GetString(((DicomElement)item).Data).TrimEnd(' ', '\0');

        /// <summary>The values of an element as strings: binary numbers formatted, text split at '\'.</summary>
        string[] Strings(DicomElement element)
        {
            DicomVR vr = element.ValueRepresentation;
            if (!vr.IsBinary) return Text(element).Split('\\').Select(s => s.Trim(' ', '\0')).ToArray();
            byte[] d = element.Data;
            int size = vr.Code == "AT" ? 4 : vr.UnitSize;
            var values = new string[d.Length / size];
            for (int i = 0; i < values.Length; i++)
            {
                int at = i * size;
                switch (vr.Code)
                {
                    case "US": case "OW": values[i] = BitConverter.ToUInt16(d, at).ToString(); break;
                    case "SS": values[i] = BitConverter.ToInt16(d, at).ToString(); break;
                    case "UL": case "OL": values[i] = BitConverter.ToUInt32(d, at).ToString(); break;
                    case "SL": values[i] = BitConverter.ToInt32(d, at).ToString(); break;
                    case "FL": case "OF": values[i] = BitConverter.ToSingle(d, at).ToString("R", CultureInfo.InvariantCulture); break;
                    case "FD": case "OD": values[i] = BitConverter.ToDouble(d, at).ToString("R", CultureInfo.InvariantCulture); break;
                    case "SV": values[i] = BitConverter.ToInt64(d, at).ToString(); break;
                    case "UV": case "OV": values[i] = BitConverter.ToUInt64(d, at).ToString(); break;
                    case "AT": values[i] = $"{BitConverter.ToUInt16(d, at):X4}{BitConverter.ToUInt16(d, at + 2):X4}"; break;
                    default: values[i] = d[at].ToString(); break;
                }
            }
            return values;
        }

        /// <summary>Text encoded in this dataset's character set, or numbers stored as binary, padded to
        /// an even length.</summary>
        byte[] Encode(DicomVR vr, string[] values)
        {
            IEnumerable<byte> data;
            switch (vr.Code)
            {
                case "US": case "OW": data = values.SelectMany(v => BitConverter.GetBytes(ushort.Parse(v))); break;
                case "SS": data = values.SelectMany(v => BitConverter.GetBytes(short.Parse(v))); break;
                case "UL": case "OL": data = values.SelectMany(v => BitConverter.GetBytes(uint.Parse(v))); break;
                case "SL": data = values.SelectMany(v => BitConverter.GetBytes(int.Parse(v))); break;
                case "FL": case "OF": data = values.SelectMany(v => BitConverter.GetBytes(float.Parse(v, CultureInfo.InvariantCulture))); break;
                case "FD": case "OD": data = values.SelectMany(v => BitConverter.GetBytes(double.Parse(v, CultureInfo.InvariantCulture))); break;
                case "OB": data = values.Select(byte.Parse); break;
                default: data = Encoding.GetBytes(string.Join("\\", values)); break;
            }
            var bytes = data.ToList();
            if (bytes.Count % 2 == 1) bytes.Add(vr.PaddingByte);
            return bytes.ToArray();
        }

        public bool Contains(DicomTag tag) => Find(tag) != null;

        /// <summary>The whole value: text without its padding, or the numbers joined by '\'.</summary>
        public string GetString(DicomTag tag)
        {
            DicomElement element = Element(tag);
            return element.ValueRepresentation.IsBinary ? string.Join("\\", Strings(element)) : Text(element);
        }

        /// <summary>As bytes, the value as stored; as strings, each value; as numbers, each converted.</summary>
        public T[] GetValues<T>(DicomTag tag)
        {
            DicomElement element = Element(tag);
            if (typeof(T) == typeof(byte)) return (T[])(object)element.Data;
            string[] values = Strings(element);
            if (values.Length == 1 && values[0].Length == 0) values = new string[0];
            return values.Select(v => (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture)).ToArray();
        }

        public T GetSingleValueOrDefault<T>(DicomTag tag, T defaultValue)
        {
            if (!Contains(tag)) return defaultValue;
            T[] values = GetValues<T>(tag);
            return values.Length > 0 ? values[0] : defaultValue;
        }

        public DicomSequence GetSequence(DicomTag tag) =>
            Find(tag) as DicomSequence ?? throw new DicomDataException($"Sequence {tag} not found in dataset");

        public DicomDataset AddOrUpdate<T>(DicomTag tag, params T[] values) =>
            AddOrUpdate(new DicomElement(tag, values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)).ToArray()));

        /// <summary>Adds the item, or replaces the one with its tag. A block-relative private tag goes
        /// into its creator's block, the creator element being added with the first one.</summary>
        public DicomDataset AddOrUpdate(DicomItem item)
        {
            DicomTag tag = item.Tag;
            if (tag.IsBlockRelative && KeyOf(tag) == null)
            {
                ushort block = 0x10;
                while (items.ContainsKey(Key(tag.Group, block))) block++;
                items[Key(tag.Group, block)] = new DicomElement(new DicomTag(tag.Group, block), DicomVR.Parse("LO"), Encode(DicomVR.Parse("LO"), new[] { tag.PrivateCreator }));
            }
            uint key = KeyOf(tag).Value;
            if (tag.IsBlockRelative) item.Tag = new DicomTag(tag.Group, (ushort)(key & 0xFFFF), tag.PrivateCreator);
            if (item is DicomElement element && element.Strings != null)
                item = new DicomElement(item.Tag, element.ValueRepresentation, Encode(element.ValueRepresentation, element.Strings));
            if (item is DicomSequence sequence) sequence.Items.ForEach(d => d.Parent = this);
            items[key] = item;
            return this;
        }

        /// <summary>Adds an item read from a file, as it was read.</summary>
        internal void Add(DicomItem item) => items[Key(item.Tag.Group, item.Tag.Element)] = item;

        /// <summary>The creator that an element read from a file has: that of its block, (gggg,00bb).</summary>
        internal string CreatorOf(ushort group, ushort element) =>
            group % 2 == 1 && element >= 0x1000 && items.TryGetValue(Key(group, (ushort)(element >> 8)), out DicomItem creator) ? Text(creator) : null;

        public DicomDataset Remove(DicomTag tag)
        {
            uint? key = KeyOf(tag);
            if (key.HasValue) items.Remove(key.Value);
            return this;
        }

        public IEnumerator<DicomItem> GetEnumerator() => items.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DicomDataException : Exception
    {
        public DicomDataException(string message) : base(message) { }
    }
}
