namespace DicomViewer.Data.Dtos
{
    /// <summary>
    /// Title and body of a notification shown to the user.
    /// </summary>
    public class NotifyData
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
    }

}
