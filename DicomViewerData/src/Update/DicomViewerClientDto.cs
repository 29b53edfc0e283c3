using System;

namespace DicomViewer.Data.Update
{
    /// <summary>
    /// Client record sent to the update service. It carries the machine and software identity plus
    /// run times.
    /// </summary>
    public class DicomViewerClientDto
    {
        public string Id { get; set; }
        /// <summary>
        /// 客户机唯一标识
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Kept apart from ClientId, so a record can carry both the current id and the one that
        /// replaces it.
        /// </summary>
        public string NewClientId { get; set; }

        /// <summary>
        /// 局域网ip
        /// </summary>
        public string IntranetIp { get; set; }

        /// <summary>
        /// 计算机名
        /// </summary>
        public string PcName { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string WindowsUser { get; set; }

        /// <summary>
        /// Windows版本号
        /// </summary>
        public string WindowsVersion { get; set; }

        /// <summary>
        /// 操作系统位数
        /// </summary>
        public string WindowsBit { get; set; }

        /// <summary>
        /// 阅片软件版本
        /// </summary>
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// 阅片软件语言
        /// </summary>
        public string SoftwareLanguage { get; set; }

        /// <summary>
        /// 阅片软件安装时间
        /// </summary>
        public DateTime SoftwareSetupDate { get; set; }

        /// <summary>
        /// 本次阅片开始时间
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// 计算机配置信息
        /// </summary>
        public MachineInfoModel MachineInfo { get; set; }

        /// <summary>
        /// 启动运行及关闭时间
        /// </summary>
        public ClientRunInfo LastRunInfo { get; set; }
    }

    /// <summary>
    /// Start and close times of a run. Both are nullable, so a run that was never closed can leave
    /// CloseTime null.
    /// </summary>
    public class ClientRunInfo
    {
        /// <summary>
        /// 本次阅片开始时间
        /// </summary>
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// 上次阅片关闭时间
        /// </summary>
        public DateTime? CloseTime { get; set; }
    }
}
