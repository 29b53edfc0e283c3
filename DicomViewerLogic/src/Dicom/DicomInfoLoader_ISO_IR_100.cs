/*
 * Reads DICOM tag values for display. GetTagInfoByTag decodes raw bytes first and falls back to
 * the library's string reading. GetAllTagInfo turns a dataset into a list of DicomTagInfo entries
 * and recurses into sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Dicom;

using DicomViewer.Data.Dicom;

namespace DicomViewer.Logic.Dicom
{
    public class DicomInfoLoader_ISO_IR_100 : DicomInfoLoader
    {
		public override string GetTagInfoByTag(DicomDataset dataSet, DicomTag tag)
		{
			// Raw bytes are decoded with the default encoding; if the text contains '?', the
			// library's GetString result replaces it. A missing tag gives an empty string.
			byte[] values = dataSet.Contains(tag) ? dataSet.GetValues<byte>(tag) : new byte[0];
			string result = Encoding.Default.GetString(values);
			if (result.Contains("?"))
			{
				result = dataSet.Contains(tag) ? dataSet.GetString(tag) : String.Empty;
			}
			return result;
		}
		public override string GetTagInfoByTag2(DicomDataset dataSet, DicomTag tag)
		{
			return dataSet.Contains(tag) ? dataSet.GetString(tag) : String.Empty;
		}
        public override List<DicomTagInfo> GetAllTagInfo(DicomDataset dataSet)
		{
			List<DicomTagInfo> tagInfoList = new List<DicomTagInfo>();

			foreach (DicomItem item in dataSet)
			{
				DicomTagInfo tagInfo = new DicomTagInfo();
				tagInfo.TagID = item.Tag.ToString();
				// Drops everything after a colon, so a string such as "(3001,0002:Creator)"
				// becomes "(3001,0002)".
				if (tagInfo.TagID.IndexOf(':') > 0)
				{
					tagInfo.TagID = tagInfo.TagID.Split(':')[0] + ")";
				}
				tagInfo.VR = item.ValueRepresentation.Code;

				// Items that have an Items property are treated as sequences. The tags of all
				// their item datasets go into one flat Children list, with no grouping per item.
				var itemProps = item.GetType().GetProperties();
				var itemsProp = itemProps.FirstOrDefault(x => x.Name == "Items");
				if (itemsProp != null)
				{
					tagInfo.Children = new List<DicomTagInfo>();
					DicomSequence itemSequence = dataSet.GetSequence(item.Tag);
					foreach (DicomDataset ds in itemSequence)
					{
						List<DicomTagInfo> subDescription = GetAllTagInfo(ds);
						tagInfo.Children.AddRange(subDescription);
					}
				}
				else
				{
					// If anything throws, the entry keeps only the fields set so far and is still
					// added to the list.
					try
					{
						tagInfo.Description = item.Tag.DictionaryEntry.Name;
						if (tagInfo.Description.ToLower() == "unknown")
						{
							tagInfo.Description = "";
						}
						// Each assignment replaces the previous one, so Value ends up as the
						// GetString text run through ConvertISO88591ToEncoding. An earlier call
						// that throws still lands in the catch.
						byte[] values = dataSet.GetValues<byte>(item.Tag);
						tagInfo.Value = Encoding.Default.GetString(values);
						tagInfo.Value = dataSet.GetString(item.Tag);
						tagInfo.Value = Logic.Common.EncodingHelper.ConvertISO88591ToEncoding(tagInfo.Value, Encoding.Default);
						tagInfo.Length = tagInfo.Value.Length;
	                }
	                catch (Exception ex)
	                {
	                    
	                }
				}
				tagInfoList.Add(tagInfo);
			}
			return tagInfoList;
        }
    }
}
