/*
 * Holds a string key constant naming the send-error-report message.
 */
namespace DicomViewer.Data.Dtos
{
    public class ShellKeyDto
    {
        /// <summary>
        /// 发送错误消息
        /// </summary>
        public const string SendErrorReport = "SendErrorReport";
    }
}
