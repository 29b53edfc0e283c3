namespace DicomViewer.Data.Dtos
{
    /// <summary>
    /// Progress report while a folder is scanned. i is the file being handled and step is the
    /// total, so 5 of 20 is i=5, step=20.
    /// </summary>
    public class AnalyzeDicomProcessDto
    {
        /// <summary>
        /// 文件夹
        /// </summary>
        public string id;
        /// <summary>
        /// 正在处理第几个dicom文件
        /// </summary>
        public int i;
        /// <summary>
        /// 总共有多少个文件
        /// </summary>
        public int step;
    }
}
