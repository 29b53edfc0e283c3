using System;

namespace DicomViewer.Data.Dtos
{
    /// <summary>
    /// 最近打开文件model
    /// </summary>
    [Serializable]
    public class RecentlyOpenedModel
    {
        /// <summary>
        /// 打开时间
        /// </summary>
        public DateTime OpenDateTime { get; set; }
        /// <summary>
        /// 记录文件路径
        /// </summary>
        public string RecentlyOpenedPath { get; set; }
    }
}
