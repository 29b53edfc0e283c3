using DicomViewer.Data.Dicom;
using System;
using System.Collections.Generic;

namespace DicomViewer.Data.Dicom
{
    /// <summary>
    /// Dicom文件结构
    /// </summary>
    public class DicomFileDto
    {
        /// <summary>
        /// 患者姓名
        /// </summary>
        public string PatientName { get; set; }

        /// <summary>
        /// 生日
        /// </summary>
        public DateTime? PatientBirthday { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// 路径
        /// </summary>
        public String Path { get; set; }

        /// <summary>
        /// 序列唯一标识
        /// </summary>
        public string SeriesInstanceUid { get; set; }

        /// <summary>
        /// 图唯一标识
        /// </summary>
        public string SopInstanceUid { get; set; }

        /// <summary>
        /// 病历号
        /// </summary>
        public string PatientId { get; set; }

        /// <summary>
        /// 序列描述
        /// </summary>
        public string SeriesDescription { get; set; }

        /// <summary>
        /// ImageIndex
        /// </summary>
        public ushort ImageIndex { get; set; }

        /// <summary>
        /// StudyTime
        /// </summary>
        public DateTime StudyTime { get; set; }

        /// <summary>
        /// SeriesOrImageCount
        /// </summary>
        public string SeriesOrImageCount { get; set; }

        /// <summary>
        /// Count
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 检查类型
        /// </summary>
        public CheckType CheckType { get; set; }

        /// <summary>
        /// DicomInfo
        /// </summary>
        public DicomInfo DicomInfo { get; set; }

        /// <summary>
        /// ModalityType
        /// </summary>
        public Modality ModalityType { get; set; }

        /// <summary>
        /// SeriesDataList
        /// </summary>
        public List<DicomFileDto> SeriesDataList { get; set; }
    }
}
