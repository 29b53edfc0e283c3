using System;

namespace DicomViewer.Data.Dtos;

/// <summary>
/// 笔刷配置
/// </summary>
[Serializable]
public class BrushDto
{
    /// <summary>
    /// Defaults used for new settings. The opacities are on a 0 to 1 scale, and the mask default of
    /// 0.3 keeps the image visible under it.
    /// </summary>
    public BrushDto()
    {
        VOIType = "0";
        VoiContourOpacity = 1;
        VoiMaskOpacity = 0.3;
        VoiContourColor = "#FFED48FF";
        // The colours are "#AARRGGBB" except VoiBrushColor, which uses the six-digit "#RRGGBB"
        // form.
        VoiMaskColor = "#FF19EF00";
        VoiBrushOpacity = 1;
        VoiBrushColor = "#FF7E00";
        this.ShowStatistic = true;
    }
    /// <summary>
    /// VOI类型
    /// </summary>
    public string VOIType { get; set; }

    /// <summary>
    /// VOI轮廓透明度
    /// </summary>
    public double VoiContourOpacity { get; set; }

    /// <summary>
    /// VOI轮廓颜色
    /// </summary>
    public string VoiContourColor { get; set; }

    /// <summary>
    /// VOI蒙版透明度
    /// </summary>
    public double VoiMaskOpacity { get; set; }

    /// <summary>
    ///VOI蒙版颜色
    /// </summary>
    public string VoiMaskColor { get; set; }

    /// <summary>
    /// VOI笔刷颜色
    /// </summary>
    public string VoiBrushColor { get; set; }

    /// <summary>
    /// VOI笔刷透明度
    /// </summary>
    public double VoiBrushOpacity { get; set; }

    /// <summary>
    /// 是否开启统计数据
    /// </summary>
    public bool ShowStatistic { get; set; }
}
