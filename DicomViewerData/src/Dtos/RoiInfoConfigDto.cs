using System;

namespace DicomViewer.Data.Dtos;

/// <summary>
/// ROI信息配置
/// </summary>
[Serializable]
public class RoiInfoConfigDto
{
    /// <summary>
    /// 构造方法
    /// </summary>
    /// <param name="id"></param>
    public RoiInfoConfigDto(int id = -1)
    {
        // An id of -1 marks a configuration not yet stored. Every statistic is shown by default,
        // with two decimal places.
        Id = id;
        Precision = 2;
        IsShowMean = true;
        IsShowMin = true;
        IsShowMax = true;
        IsShowStdDev = true;
        IsShowArea = true;
        IsShowWidth = true;
        IsShowHeight = true;
        IsShowPeak = true;
        IsShowTlg = true;
        IsShowMTV = true;
        IsShowRadius = true;
    }
    /// <summary>
    /// Number of decimal places shown. It defaults to 2, so 3.14159 shows as 3.14.
    /// </summary>
    public int Precision { get; set; }

    /// <summary>
    /// 配置Id
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// 是否平均
    /// </summary>
    public bool IsShowMean { get; set; }

    /// <summary>
    /// 是否最小
    /// </summary>
    public bool IsShowMin { get; set; }

    /// <summary>
    /// 是否最大值
    /// </summary>
    public bool IsShowMax { get; set; }

    /// <summary>
    /// 是否标准差
    /// </summary>
    public bool IsShowStdDev { get; set; }

    /// <summary>
    /// 是否面积
    /// </summary>
    public bool IsShowArea { get; set; }

    /// <summary>
    /// 是否外接矩形宽度
    /// </summary>
    public bool IsShowWidth { get; set; }

    /// <summary>
    /// 是否外接矩形高度
    /// </summary>
    public bool IsShowHeight { get; set; }

    /// <summary>
    /// 是否峰值
    /// </summary>
    public bool IsShowPeak { get; set; }

    /// <summary>
    /// 是否Tlg值
    /// </summary>
    public bool IsShowTlg { get; set; }

    /// <summary>
    /// 是否MTV值
    /// </summary>
    public bool IsShowMTV { get; set; }

    /// <summary>
    /// 是否半径
    /// </summary>
    public bool IsShowRadius { get; set; }
}
