/*
 * Turns a DICOM dataset into strings and into a tree of DicomTagInfo rows. DicomInfoLoader returns
 * the library's string for one tag, and walks a dataset recursively, giving each sequence a
 * Children list built from its item datasets. DicomInfoLoader_Empty repeats both steps, but when
 * its helper checks flag the raw bytes as Chinese, as GBK and not as UTF-8, it re-decodes those
 * bytes with Encoding.Default. Missing tags give an empty string, and errors while reading one
 * element are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DicomViewer.Data.Dicom;
using Dicom;
using DicomViewer.Logic.Common;
using Dicom.IO.Reader;

namespace DicomViewer.Logic.Dicom
{
    public class DicomInfoLoader
    {
        /// <summary>
        /// Returns the library's string for the tag, or an empty string when the tag is absent;
        /// DicomInfoLoader_Empty overrides it.
        /// </summary>
        public virtual string GetTagInfoByTag(DicomDataset dataSet, DicomTag tag)
        {
            return dataSet.Contains(tag) ? dataSet.GetString(tag) : string.Empty;
        }

        /// <summary>
        /// Gives the same result as GetTagInfoByTag but is not overridden, so on a
        /// DicomInfoLoader_Empty it still gives the plain library string; ParseDicom uses it as a
        /// retry for ImageIndex.
        /// </summary>
        public virtual string GetTagInfoByTag2(DicomDataset dataSet, DicomTag tag)
        {
            return dataSet.Contains(tag) ? dataSet.GetString(tag) : string.Empty;
        }

        public virtual List<DicomTagInfo> GetAllTagInfo(DicomDataset dataSet)
        {
            var dicomTagInfos = new List<DicomTagInfo>();
            // Each top-level element becomes one entry; a sequence's contents go into that entry's
            // Children, not into this list.
            foreach (var item in dataSet)
            {
                var itemInfo = new DicomTagInfo();

                itemInfo.TagID = item.Tag.ToString();
                // Keeps only the text before the first colon and closes the bracket, e.g.
                // "(gggg,eeee:X)" becomes "(gggg,eeee)"; a colon at index 0 is left alone.
                if (itemInfo.TagID.IndexOf(':') > 0)
                    itemInfo.TagID = itemInfo.TagID.Split(':')[0] + ")";

                itemInfo.VR = item.ValueRepresentation.Code;

                // sequence 
                var itemProps = item.GetType().GetProperties();
                // An element counts as a sequence when its runtime type has a public property
                // named Items; the VR is not consulted.
                var itemsProp = itemProps.FirstOrDefault(x => x.Name == "Items");
                if (itemsProp != null)
                {
                    itemInfo.Children = new List<DicomTagInfo>();
                    var sequences = dataSet.GetSequence(item.Tag);
                    foreach (DicomDataset subset in sequences)
                    {
                        // The entries of every item dataset are appended to one flat Children
                        // list, so it does not keep where one item ends and the next begins.
                        var children = GetAllTagInfo(subset);
                        itemInfo.Children.AddRange(children);
                    }
                }
                else
                {
                    // Any exception here is swallowed: fields set before it stay, the others keep
                    // their defaults, and the entry is still added below.
                    try
                    {
                        itemInfo.Description = item.Tag.DictionaryEntry.Name;
                        // Dictionary names equal to "unknown" in any letter case are shown as
                        // blank.
                        if (itemInfo.Description.ToLower() == "unknown")
                            itemInfo.Description = "";
                        itemInfo.Value = dataSet.GetString(item.Tag);
                        // Length counts the characters of the string, not the bytes of the
                        // element.
                        itemInfo.Length = itemInfo.Value.Length;
                    }
                    catch (Exception ex)
                    {
                    }
                }

                dicomTagInfos.Add(itemInfo);
            }

            return dicomTagInfos;
        }
    }

    public class DicomInfoLoader_Empty : DicomInfoLoader
    {
        public override string GetTagInfoByTag(DicomDataset dataSet, DicomTag tag)
        {
            // An absent tag gives an empty byte array and an empty string, so the checks below
            // find nothing and the empty string is returned.
            var bytes = dataSet.Contains(tag) ? dataSet.GetValues<byte>(tag) : new byte[0];
            var str = dataSet.Contains(tag) ? dataSet.GetString(tag) : string.Empty;
            var contain = bytes.ContainChinese();
            if (contain)
            {
                var isUtf8 = bytes.IsUTF8Code();
                // Only bytes flagged as Chinese, as GBK and not as UTF-8 are re-decoded; the text
                // then depends on what Encoding.Default is on the running platform.
                if (bytes.IsGBKCode() && !isUtf8)
                {
                    str = Encoding.Default.GetString(bytes);
                }
            }

            return str;
        }

        /// <summary>
        /// Does the same walk as the base method, with the GBK re-decoding applied to every value
        /// that is not a sequence; the recursion calls this override.
        /// </summary>
        public override List<DicomTagInfo> GetAllTagInfo(DicomDataset dataSet)
        {
            var dicomTagInfos = new List<DicomTagInfo>();
            foreach (var item in dataSet)
            {
                var itemInfo = new DicomTagInfo();

                itemInfo.TagID = item.Tag.ToString();
                if (itemInfo.TagID.IndexOf(':') > 0)
                    itemInfo.TagID = itemInfo.TagID.Split(':')[0] + ")";

                itemInfo.VR = item.ValueRepresentation.Code;

                // sequence 
                var itemProps = item.GetType().GetProperties();
                var itemsProp = itemProps.FirstOrDefault(x => x.Name == "Items");
                if (itemsProp != null)
                {
                    itemInfo.Children = new List<DicomTagInfo>();
                    var sequences = dataSet.GetSequence(item.Tag);
                    foreach (DicomDataset subset in sequences)
                    {
                        var children = GetAllTagInfo(subset);
                        itemInfo.Children.AddRange(children);
                    }
                }
                else
                {
                    try
                    {
                        itemInfo.Description = item.Tag.DictionaryEntry.Name;
                        if (itemInfo.Description.ToLower() == "unknown")
                            itemInfo.Description = "";

                        // The raw bytes are read before the string, so if GetValues throws, Value
                        // and Length stay unset but Description is kept.
                        var bytes = dataSet.GetValues<byte>(item.Tag);

                        itemInfo.Value = dataSet.GetString(item.Tag);
                        var contain = bytes.ContainChinese();
                        if (contain)
                        {
                            var isUtf8 = bytes.IsUTF8Code();
                            if (bytes.IsGBKCode() && !isUtf8)
                            {
                                itemInfo.Value = Encoding.Default.GetString(bytes);
                            }
                        }

                        itemInfo.Length = itemInfo.Value.Length;
                    }
                    catch (Exception ex)
                    {
                    }
                }

                dicomTagInfos.Add(itemInfo);
            }

            return dicomTagInfos;
        }
    }
}
