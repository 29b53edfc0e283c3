using System;

namespace DicomViewer.Data.Dtos;

/// <summary>
/// 导航配置
/// </summary>
[Serializable]
public class NavConfig
{
    /// <summary>
    /// 构造
    /// </summary>
    public NavConfig()
    {
        // Both markers start off. ParaConfigDto then turns one on for each view that needs it.
        ShowCrossLine = false;
        ShowCrossStar = false;
    }
    /// <summary>
    /// 是否开启十字线
    /// X星号
    /// </summary>
    public bool ShowCrossLine
    {
        get;
        set;
    }
    /// <summary>
    /// 是否开启星号
    /// + 加号
    /// </summary>
    public bool ShowCrossStar
    {
        get;
        set;
    }
}
