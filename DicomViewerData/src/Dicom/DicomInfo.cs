using Dicom;
using System;

namespace DicomViewer.Data.Dicom
{
    /// <summary>
    /// Dicom信息
    /// </summary>
    public class DicomInfo
    {
        /// <summary>
        /// DICOM文件全路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 序列Id
        /// </summary>
        public string SeriesInstanceUid { get; set; }
        /// <summary>
        /// 检查部位
        /// </summary>
        public string StudyDescription { get; set; }
        /// <summary>
        /// 检查ID
        /// </summary>
        public string StudyInstanceUid { get; set; }

        /// <summary>
        /// 图ID  每一层2d DICOM文件都有单独的ID
        /// </summary>
        public string SopInstanceUid { get; set; }
        /// <summary>
        /// 病历号
        /// </summary>
        public string PatientId { get; set; }

        /// <summary>
        /// 患者姓名
        /// </summary>
        public string PatientName { get; set; }
        /// <summary>
        /// 患者年龄
        /// </summary>
        public string PatientAge { get; set; }

        /// <summary>
        /// 序列描述
        /// </summary>
        public string SeriesDescription { get; set; }
        /// <summary>
        /// 图像索引号
        /// </summary>
        public ushort ImageIndex { get; set; }
        /// <summary>
        /// 实例号，每一层2d dicom文件都有自己的序号
        /// </summary>
        public int InstanceNumber { get; set; }
        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime? PatientBirthday { get; set; }
        /// <summary>
        /// 序列日期
        /// </summary>
        public DateTime? SeriesDateTime { get; set; }

        /// <summary>
        /// 检查日期
        /// </summary>
        public DateTime? StudyDateTime { get; set; }

        /// <summary>
        /// 采集时间
        /// </summary>
        public DateTime? AcquistionDateTime { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }
        /// <summary>
        /// 图像模体
        /// </summary>
        public string Modality { get; set; }
        /// <summary>
        /// 每层图片的采样数
        /// </summary>
        public string SamplesPerPixel { get; set; }
        /// <summary>
        /// 光度解释
        /// </summary>
        public string PhotometricInterpretation { get; set; }
        /// <summary>
        /// 帧数
        /// </summary>
        public int NumberOfFrames { get; set; }
        /// <summary>
        /// 行
        /// </summary>
        public string Rows { get; set; }
        /// <summary>
        /// 列
        /// </summary>
        public string Columns { get; set; }
        /// <summary>
        /// 设备厂商
        /// </summary>
        public string ManufacturersModelName { get; set; }
        /// <summary>
        /// 序列类型
        /// </summary>
        public string SeriesType { get; set; }
        /// <summary>
        /// 是否为动态多帧图像
        /// </summary>
        public bool IsDynamicMutiFrameImage { get; set; }

        /// <summary>
        /// 是否是B值图像
        /// </summary>
        public bool IsBValueImage { get; set; }
        /// <summary>
        /// 切片下标
        /// </summary>
        public int FrameIndex { get; set; }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string ProtocolName { get; set; }
        /// <summary>
        ///  mr采集类型
        /// </summary>
        public string MRAcquisitionType { get; set; }
        /// <summary>
        /// B值
        /// </summary>
        public double DiffusionBValue { get; set; }
        /// <summary>
        /// 采集编号
        /// </summary>
        public int AcquisitionNumber { get; set; }
        /// <summary>
        /// 配准矩阵
        /// </summary>
        public string RegistrationMatrix { get; set; }
        /// <summary>
        /// 图像位置
        /// </summary>
        public string ImagePosition { get; set; }
        /// <summary>
        /// 图像朝向
        /// </summary>
        public string ImageOrientation { get; set; }
    }
}
