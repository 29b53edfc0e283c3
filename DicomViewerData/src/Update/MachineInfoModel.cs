using System;
using System.Collections.Generic;

namespace DicomViewer.Data.Update
{
    /// <summary>
    /// Hardware snapshot attached to the client record. CPU and VideoList are lists because a
    /// machine may have several of each.
    /// </summary>
    public class MachineInfoModel
    {
        /// <summary>
        /// id
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// PC名
        /// </summary>
        public string PcName { get; set; }

        /// <summary>
        /// 操作系统信息
        /// </summary>
        public OsModel OpSystem { get; set; }

        /// <summary>
        /// 显示器信息
        /// </summary>
        public ScreenModel Screen { get; set; }

        /// <summary>
        /// CPU信息
        /// </summary>
        public List<CPUModel> CPU { get; set; }

        /// <summary>
        /// 内存大小
        /// </summary>
        public long MemorySize { get; set; }

        /// <summary>
        /// 显卡信息
        /// </summary>
        public List<VideoModel> VideoList { get; set; }
    }

    /// <summary>
    /// Values are kept as strings, as reported, with no parsing.
    /// </summary>
    public class CPUModel
    {
        /// <summary>
        /// 处理器ID
        /// </summary>
        public string ProcessorId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 生产厂商
        /// </summary>
        public string Manufacturer { get; set; }
    }

    /// <summary>
    /// Size is a string here, while DiskPartitionModel keeps its sizes as long.
    /// </summary>
    public class HardDiskModel
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 硬盘标注
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 介质类型
        /// </summary>
        public string MediaType { get; set; }

        /// <summary>
        /// 大小
        /// </summary>
        public string Size { get; set; }

        /// <summary>
        /// 生产厂商
        /// </summary>
        public string Manufacturer { get; set; }
    }

    /// <summary>
    /// One logical drive. FreeSpace, UsedSize and Size are longs and are not checked against each
    /// other.
    /// </summary>
    public class DiskPartitionModel
    {
        /// <summary>
        /// 磁盘驱动器ID
        /// </summary>
        public string DriveId { get; set; }

        /// <summary>
        /// 磁盘驱动器名字
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 文件系统类型
        /// </summary>
        public string FileSystem { get; set; }

        /// <summary>
        /// 是否是主分区
        /// </summary>
        public bool IsPrimary
        {
            get
            {
                // Compares the first two characters of the windir variable (the drive letter and
                // colon, e.g. "C:\Windows" gives "C:") with Name. So Name must hold that exact
                // form, and the match is case-sensitive. Remove(2) throws if windir is unset or
                // shorter than two characters.
                if (Environment.GetEnvironmentVariable("windir").Remove(2) == this.Name)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 剩余空间
        /// </summary>
        public long FreeSpace { get; set; }

        /// <summary>
        /// 已用空间
        /// </summary>
        public long UsedSize { get; set; }

        /// <summary>
        /// 大小
        /// </summary>
        public long Size { get; set; }
    }

    /// <summary>
    /// AdapterRAM is kept as text, so any unit or formatting comes from whoever fills it.
    /// </summary>
    public class VideoModel
    {
        /// <summary>
        /// 显示适配器名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 显存
        /// </summary>
        public string AdapterRAM { get; set; }
    }

    /// <summary>
    /// IPAddress and IPSubnet are parallel arrays, one entry per address on the card.
    /// </summary>
    public class NetCardModel
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 索引
        /// </summary>
        public string Index { get; set; }

        /// <summary>
        /// DHCP服务器
        /// </summary>
        public string DHCPServer { get; set; }

        /// <summary>
        /// MAC地址
        /// </summary>
        public string MACAddress { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string[] IPAddress { get; set; }

        /// <summary>
        /// IP子网
        /// </summary>
        public string[] IPSubnet { get; set; }
    }

    /// <summary>
    /// Capacity is a string, so sums across modules require parsing first.
    /// </summary>
    public class MemoryModel
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 内存容量
        /// </summary>
        public string Capacity { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 生产厂商
        /// </summary>
        public string Manufacturer { get; set; }
    }

    /// <summary>
    /// Every field is text, and Locale and Language may use different code forms.
    /// </summary>
    public class OsModel
    {
        /// <summary>
        /// 操作系统
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 操作系统语言
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// 操作系统构建号
        /// </summary>
        public string BuildNumber { get; set; }

        /// <summary>
        /// 操作系统位数
        /// </summary>
        public string OsArchitecture { get; set; }

        /// <summary>
        /// 操作系统版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 操作系统授权状态
        /// </summary>
        public string LicenseStatus { get; set; }

        /// <summary>
        /// 系统区域
        /// </summary>
        public string Locale { get; set; }
    }

    /// <summary>
    /// Resolution and Scale are both strings, so consumers parse them before any arithmetic.
    /// </summary>
    public class ScreenModel
    {
        /// <summary>
        /// 屏幕分辨率
        /// </summary>
        public string Resolution { get; set; }

        /// <summary>
        /// 屏幕缩放比例
        /// </summary>
        public string Scale { get; set; }
    }


    /// <summary>
    /// Minimal disk identity: a serial number and a tag.
    /// </summary>
    public class PhysicalHardDiskModel
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 标注
        /// </summary>
        public string Tag { get; set; }
    }
}
