/*
 * Builds a tree of tag entries from a DICOM dataset using only the library's string decoding, and
 * reads single tag values the same way. GetAllTagInfo recurses into sequences and merges every
 * item's entries into the parent's Children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Dicom;

using DicomViewer.Data.Dicom;

namespace DicomViewer.Logic.Dicom
{
    /// <summary>
    /// Relies on the library's own character-set handling, with no fallback decoding.
    /// </summary>
    public class DicomInfoLoader_GB18030 : DicomInfoLoader
    {
		public override string GetTagInfoByTag(DicomDataset dataSet, DicomTag tag)
		{
			// A tag that is not in the dataset gives an empty string instead of an exception.
			return dataSet.Contains(tag) ? dataSet.GetString(tag) : String.Empty;
		}

        public override List<DicomTagInfo> GetAllTagInfo(DicomDataset dataSet)
		{
			List<DicomTagInfo> tagInfoList = new List<DicomTagInfo>();

			foreach (DicomItem item in dataSet)
			{
				DicomTagInfo tagInfo = new DicomTagInfo();
				tagInfo.TagID = item.Tag.ToString();
				// Text after a colon, such as a creator name, is cut off, and ")" closes the plain
				// group and element form.
				if (tagInfo.TagID.IndexOf(':') > 0)
				{
					tagInfo.TagID = tagInfo.TagID.Split(':')[0] + ")";
				}
				tagInfo.VR = item.ValueRepresentation.Code;

				var itemProps = item.GetType().GetProperties();
				// An Items property marks a sequence, whose nested datasets are walked
				// recursively.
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
					// On failure, the fields not yet set stay unset, and the entry is still added
					// below.
					try
					{
						// Dictionary names of "unknown" are blanked so unregistered tags show no
						// description.
						tagInfo.Description = item.Tag.DictionaryEntry.Name;
						if (tagInfo.Description.ToLower() == "unknown")
						{
							tagInfo.Description = "";
						}
						tagInfo.Value = dataSet.GetString(item.Tag);
						// Length counts characters of the decoded string, not bytes in the file.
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
