using DicomViewer.Data.Dicom;
using System;
using System.Collections.Generic;

namespace DicomViewer.Data.Dtos
{
    /// <summary>
    /// 图像文件信息
    /// </summary>
    public class ImagesFileInfoDto
    {
        /// <summary>
        /// 序列像素深度 =1 2d  =-1 MPR  大于1代表 三维 数值为切片数量
        /// 用来记录切片数量 
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// 序列图像模体类型
        /// </summary>
        public Modality Modality { get; set; }

        /// <summary>
        /// 最终这个序列的光度解析类型
        /// </summary>
        public PhotometricInterpretation PhotometricInterpretation { get; set; }

        /// <summary>
        /// 融合层   CT数据库是否有腿脚为标准的头颅PET数据库
        /// </summary>
        public bool IsPetBrain { get; set; }

        /// <summary>
        /// PatientId
        /// </summary>
        /// <value></value>
        public string ID { get; set; }

        /// <summary>
        /// 患者姓名
        /// </summary>
        public string PatientName { get; set; }

        /// <summary>
        /// 病历号
        /// </summary>
        public string PatientId { get; set; }

        /// <summary>
        /// 序列描述
        /// </summary>
        public string SeriesDescription { get; set; }

        /// <summary>
        /// 序列唯一标识
        /// </summary>
        public string SeriesInstanceUid { get; set; }
        /// <summary>
        /// 序列时间(采集时间)
        /// </summary>
        public DateTime SeriesDateTime { get; set; }
        /// <summary>
        /// 序列所在文件夹
        /// </summary>
        public string SeriesFilesFolderPath { get; set; }
        /// <summary>
        /// 序列文件路径数组
        /// </summary>
        public List<string> SeriesFilesPath { get; set; }
        /// <summary>
        /// 首文件头
        /// </summary>
        public string SeriesHeader { get; set; }

        #region pet
        /// <summary>
        /// PatientId Pet
        /// </summary>
        /// <value></value>
        public string ID_Pet { get; set; }

        /// <summary>
        /// 患者姓名 Pet
        /// </summary>
        public string PatientName_Pet { get; set; }

        /// <summary>
        /// 病历号 Pet
        /// </summary>
        public string PatientId_Pet { get; set; }

        /// <summary>
        /// 序列描述 Pet
        /// </summary>
        public string SeriesDescription_Pet { get; set; }

        /// <summary>
        /// 序列唯一标识 Pet
        /// </summary>
        public string SeriesInstanceUid_Pet { get; set; }
        /// <summary>
        /// 序列时间(采集时间) Pet
        /// </summary>
        public DateTime SeriesDateTime_Pet { get; set; }
        /// <summary>
        /// 序列所在文件夹 Pet
        /// </summary>
        public string SeriesFilesFolderPath_Pet { get; set; }
        /// <summary>
        /// 序列文件路径数组 Pet
        /// </summary>
        public List<string> SeriesFilesPath_Pet { get; set; }
        /// <summary>
        /// 首文件头 Pet
        /// </summary>
        public string SeriesHeader_Pet { get; set; }
        /// <summary>
        /// 序列图像模体类型  Pet
        /// </summary>
        public Modality Modality_Pet { get; set; }

        #endregion

        /// <summary>
        /// Holds plain objects, so the element type is known only where it is filled.
        /// </summary>
        public List<object> ShowDicomList { get; set; }
    }
}
