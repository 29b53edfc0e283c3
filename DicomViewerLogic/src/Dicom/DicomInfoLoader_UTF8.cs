/*
 * Reads DICOM tag values for display, trying the library's string decoding first and falling back
 * to raw bytes under the default encoding. GetAllTagInfo flattens a dataset into DicomTagInfo
 * entries, with sequence contents stored as children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Dicom;

using DicomViewer.Data.Dicom;

namespace DicomViewer.Logic.Dicom
{
    public class DicomInfoLoader_UTF8 : DicomInfoLoader
    {
		public override string GetTagInfoByTag(DicomDataset dataSet, DicomTag tag)
		{
			// This is the reverse of the ISO_IR_100 loader's order: GetString comes first, and the
			// raw bytes are decoded with Encoding.Default only when that text contains '?'.
			string result = dataSet.Contains(tag) ? dataSet.GetString(tag) : String.Empty;
			if (result.Contains("?"))
			{
				byte[] values = dataSet.Contains(tag) ? dataSet.GetValues<byte>(tag) : new byte[0];
				result = Encoding.Default.GetString(values);
			}
			return result;
		}

        public override List<DicomTagInfo> GetAllTagInfo(DicomDataset dataSet)
		{
			List<DicomTagInfo> tagInfoList = new List<DicomTagInfo>();

			foreach (DicomItem item in dataSet)
			{
				DicomTagInfo tagInfo = new DicomTagInfo();
				tagInfo.TagID = item.Tag.ToString();
				// A private creator suffix after the colon is removed, which leaves "(gggg,eeee)".
				if (tagInfo.TagID.IndexOf(':') > 0)
				{
					tagInfo.TagID = tagInfo.TagID.Split(':')[0] + ")";
				}
				tagInfo.VR = item.ValueRepresentation.Code;

				// Sequences are detected through an Items property found by reflection. Every
				// item's tags are added to one flat Children list.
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
					try
					{
						tagInfo.Description = item.Tag.DictionaryEntry.Name;
						if (tagInfo.Description.ToLower() == "unknown")
						{
							tagInfo.Description = "";
						}
						// VRs whose unit size is above 1, binary number types such as US or FL,
						// are read one value at a time as strings and joined with a backslash. For
						// example, the values 512 and 512 give "512\512".
						if (item.ValueRepresentation.UnitSize > 1)
						{
							tagInfo.Value = string.Join("\\", dataSet.GetValues<string>(item.Tag));
						}
						else
						{
							tagInfo.Value = dataSet.GetString(item.Tag);
							if (tagInfo.Value.Contains("?"))
							{
								byte[] values = dataSet.Contains(item.Tag) ? dataSet.GetValues<byte>(item.Tag) : new byte[0];
								tagInfo.Value = Encoding.Default.GetString(values);
							}
						}
						// Length counts the characters of the displayed text, not the bytes of the
						// value.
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
