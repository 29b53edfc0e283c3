using System;

namespace DicomViewer.Data.Dtos;

/// <summary>
/// 参数配置
/// </summary>
[Serializable]
public class ParaConfigDto
{
    /// <summary>
    /// 构造方法
    /// </summary>
    public ParaConfigDto()
    {
        // Defaults for a fresh configuration. Numeric settings not set here stay at 0, and
        // nullable strings stay null.
        Language = "en-US";
        ShowOverlay = true;
        ShowRuler = false;
        IsWindowSizeAdaption = true;
        ShowGuide = true;
        ShowAxis = false;
        ShowCrossline = false;

        // Each nested object is created here, so a new instance never has a null child.
        // Deserialized data can still replace one with null.
        PETConcDto = new PETConcentrationDto();

        // Fast, MPR, nine-grid and six-grid views turn the cross line on by default. Fuse shows
        // the cross star instead, and the others keep both off.
        NavConfig_Fast = new NavConfig();
        NavConfig_Fast.ShowCrossLine = true;
        NavConfig_2D = new NavConfig();
        NavConfig_MPR = new NavConfig();
        NavConfig_MPR.ShowCrossLine = true;
        NavConfig_CPR = new NavConfig();
        NavConfig_CPR.ShowCrossLine = false;
        NavConfig_Fuse = new NavConfig();
        NavConfig_Fuse.ShowCrossStar = true;
        NavConfig_NineGird = new NavConfig();
        NavConfig_NineGird.ShowCrossLine = true;
        NavConfig_SixGird = new NavConfig();
        NavConfig_SixGird.ShowCrossLine = true;
        NavConfig_Mix = new NavConfig();

        ShowRegistrationPperationInstructions = true;
        ShowConvertProjectionToOrthogonal = true;

        BrushObj = new BrushDto();
        AntiSawtoothEnable = false;

        GuideDisplay = true;
        RecentlyOpenedDisplay = true;
        // Initial width of the list area; the property is named as a ratio.
        DataListWidth = 255;
    }

    /// <summary>
    /// 语言
    /// </summary>
    public string Language { get; set; }

    /// <summary>
    /// 是否显示指导
    /// </summary>
    public bool ShowGuide { get; set; }

    /// <summary>
    /// 角注：是否显示Overlay
    /// </summary>
    public bool ShowOverlay { get; set; }

    /// <summary>
    /// 标尺：是否显示Ruler
    /// </summary>
    public bool ShowRuler { get; set; }

    /// <summary>
    /// 标尺颜色
    /// </summary>
    public string? RulerColor { get; set; }

    /// <summary>
    /// 视图随窗口缩放
    /// </summary>
    public bool IsWindowSizeAdaption { get; set; }

    /// <summary>
    /// 测量：ROI字体大小
    /// </summary>
    public int RoiFontSize { get; set; }

    /// <summary>
    /// 测量：ROI字体颜色
    /// </summary>
    public string RoiFontColor { get; set; }

    /// <summary>
    /// 测量：ROI颜色
    /// </summary>
    public string RoiColor { get; set; }

    /// <summary>
    /// 角注：CT颜色
    /// </summary>
    public string? OverlayColor { get; set; }

    /// <summary>
    /// 角注：其他图层颜色
    /// </summary>
    public string? DicomOverlayColor { get; set; }

    /// <summary>
    /// 视图边框颜色
    /// </summary>
    public string? ViewBorderColor { get; set; }

    /// <summary>
    /// 测量：箭头大小
    /// </summary>
    public int RoiArrowSize { get; set; }

    /// <summary>
    /// 测量：箭头颜色
    /// </summary>
    public string RoiArrowColor { get; set; }

    /// <summary>
    /// 测量：ROI粗细
    /// </summary>
    public int RoiThickness { get; set; }

    /// <summary>
    /// MPR：十字线X颜色
    /// </summary>
    public string? CrossLineXColor { get; set; }

    /// <summary>
    /// MPR：十字线Y颜色
    /// </summary>
    public string? CrossLineYColor { get; set; }

    /// <summary>
    /// MPR：十字线Z颜色
    /// </summary>
    public string? CrossLineZColor { get; set; }

    /// <summary>
    /// 十字线颜色
    /// </summary>
    public string CrossLineColor { get; set; }

    /// <summary>
    /// 十字线粗细
    /// </summary>
    public int CrossLineThickness { get; set; }

    /// <summary>
    /// 布局
    /// </summary>
    public string? MPRLayout { get; set; }

    /// <summary>
    /// PET浓度
    /// </summary>
    public PETConcentrationDto PETConcDto { get; set; }

    /// <summary>
    /// 鼠标左键
    /// </summary>
    public string? MouseLeftButton { get; set; }

    /// <summary>
    /// 鼠标中键
    /// </summary>
    public string? MouseMiddleButton { get; set; }

    /// <summary>
    /// 鼠标右键
    /// </summary>
    public string? MouseRightButton { get; set; }

    /// <summary>
    /// 渲染模式
    /// </summary>
    public string? RenderMode { get; set; }

    /// <summary>
    /// 图像质量
    /// </summary>
    public string? ImageQuality { get; set; }

    /// <summary>
    /// VOI/CM
    /// </summary>
    public string? VOICMType { get; set; }

    /// <summary>
    /// 投影方式：三视图和自由两视图MIP切换功能开关
    /// </summary>
    public string? ProjectionMode { get; set; }

    /// <summary>
    /// 坐标系
    /// </summary>
    public bool ShowAxis { get; set; }

    /// <summary>
    /// 共线
    /// </summary>
    public bool ShowCrossline { get; set; }

    /// <summary>
    /// 快速视图  导航
    /// </summary>
    public NavConfig NavConfig_Fast { get; set; }
    /// <summary>
    /// 2d  导航
    /// </summary>
    public NavConfig NavConfig_2D { get; set; }
    /// <summary>
    /// MPR   导航
    /// </summary>
    public NavConfig NavConfig_MPR { get; set; }
    /// <summary>
    /// CPR   导航
    /// </summary>
    public NavConfig NavConfig_CPR { get; set; }
    /// <summary>
    /// 融合  导航
    /// </summary>
    public NavConfig NavConfig_Fuse { get; set; }
    /// <summary>
    /// 9宫格  导航
    /// </summary>
    public NavConfig NavConfig_NineGird { get; set; }
    /// <summary>
    /// 6宫格  导航
    /// </summary>
    public NavConfig NavConfig_SixGird { get; set; }
    /// <summary>
    /// 混合图层 导航
    /// </summary>
    public NavConfig NavConfig_Mix { get; set; }

    /// <summary>
    /// 是否开启配准操作说明
    /// </summary>
    public bool ShowRegistrationPperationInstructions { get; set; }

    /// <summary>
    /// 是否开启斜位转换至正交位提示
    /// </summary>
    public bool ShowConvertProjectionToOrthogonal { get; set; }

    /// <summary>
    /// 笔刷配置
    /// </summary>
    public BrushDto BrushObj { get; set; }

    /// <summary>
    /// Not set in the constructor, so it starts at 0, while RoiInfoConfigDto.Precision defaults to
    /// 2.
    /// </summary>
    public int Precision { get; set; }

    /// <summary>
    /// 是否开启图像锯齿化
    /// </summary>
    public bool AntiSawtoothEnable { get; set; }

    /// <summary>
    /// 文件列表收藏提示
    /// </summary>
    public bool GuideDisplay { get; set; }

    /// <summary>
    /// 最近打开列表是否可见
    /// </summary>
    public bool RecentlyOpenedDisplay { get; set; }

    /// <summary>
    /// 列表区域和图像区域的比例
    /// </summary>
    public double DataListWidth { get; set; }

    /// <summary>
    /// 列表显示方式
    /// </summary>
    public string? DataListDisplayType { get; set; }
}
