using System.Collections.Generic;

namespace DicomViewer.Data.Dicom
{
    /// <summary>
    /// Dicom的TagInfo
    /// </summary>
    public class DicomTagInfo
    {
        /// <summary>
        /// 唯一标识符
        /// </summary>
        public string TagID { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string VR { get; set; }
        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// 子项
        /// </summary>
        public List<DicomTagInfo> Children { get; set; }
    }
}
