using DicomViewer.Data.Dicom;
using DicomViewer.Data.Dtos;

using System;
using System.Collections.Generic;

namespace DicomViewer.Data.Dtos
{
    /// <summary>
    /// 显示Dicom所需要的参数
    /// </summary>
    public class ShowDicomDto
    {
        /// <summary>
        /// 病历号
        /// </summary>
        public string PatientId { get; set; }

        /// <summary>
        /// 患者姓名
        /// </summary>
        public string PatientName { get; set; }
        /// <summary>
        /// 检查唯一标识
        /// </summary>
        public string StudyInstanceUid { get; set; }
        /// <summary>
        /// 序列描述
        /// </summary>
        public string SeriesDescription { get; set; }
        /// <summary>
        /// 序列唯一标识
        /// </summary>
        public string SeriesInstanceUid { get; set; }

        /// <summary>
        /// 图像行
        /// </summary>
        /// <value></value>
        public string Rows { get; set; }
        /// <summary>
        /// 图像列
        /// </summary>
        /// <value></value>
        public string Columns { get; set; }
        /// <summary>
        /// DICOM文件夹路径
        /// </summary>
        public string DicomFolderPath { get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        public List<string> DicomFilePaths { get; set; }
        /// <summary>
        /// 解释
        /// </summary>
        public PhotometricInterpretation PhotometricInterpretation { get; set; }
        /// <summary>
        /// 序列层数
        /// </summary>
        public int DicomImageCount { get; set; }

        /// <summary>
        /// 序列时间
        /// </summary>
        public DateTime SeriesDateTime { get; set; }

        /// <summary>
        /// 模体类型
        /// </summary>
        public string Modality { get; set; }

        /// <summary>
        /// 模体
        /// </summary>
        public Modality ModalityType { get; set; }
        /// <summary>
        /// B值
        /// </summary>
        public double DiffusionBValue { get; set; }

        /// <summary>
        /// 动态Dicom
        /// </summary>
        public DynamicDicom DynamicDicom { get; set; }
        /// <summary>
        /// 文件信息集合
        /// </summary>
        public List<DicomInfo> DicomInfoList { get; set; }
    }

    /// <summary>
    /// 显示Dicom所需要的参数
    /// </summary>
    public class ShowCompareDicomDto
    {
        /// <summary>
        /// Dicom显示类
        /// </summary>
        public List<ShowDicomDto> ShowDicomList1 { get; set; }

        /// <summary>
        /// Dicom显示类
        /// </summary>
        public List<ShowDicomDto> ShowDicomList2 { get; set; }

        /// <summary>
        /// 当前显示的层
        /// </summary>
        public DicomShowType DicomShowType { get; set; }
    }

    /// <summary>
    /// Marks a series as dynamic. It starts as not dynamic, and SelectShowFrame starts at 0.
    /// </summary>
    public class DynamicDicom
    {
        public DynamicDicom()
        {
            this.IsDynamicDicom = false;
        }
        /// <summary>
        /// 是否是动态Dicom
        /// </summary>
        public bool IsDynamicDicom { get; set; }

        /// <summary>
        /// 筛选动态时相的帧数
        /// </summary>
        public int SelectShowFrame { get; set; }
    }

    /// <summary>
    /// Thumbnail pixels as a byte list of Width by Height samples. Result reports whether it was
    /// produced.
    /// </summary>
    public class ThumbnailDto
    {
        public bool Result { get; set; }

        public int SimplePrePixel { get; set; }

        public List<Byte> Pixel { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
