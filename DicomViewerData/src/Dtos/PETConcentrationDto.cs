using System;

namespace DicomViewer.Data.Dtos;

/// <summary>
/// PET浓度配置文件
/// </summary>
[Serializable]
public class PETConcentrationDto
{
    /// <summary>
    /// 构造方法
    /// </summary>
    public PETConcentrationDto()
    {
        // Default and Custom act as a pair of options. The constructor sets Default, and nothing
        // here stops both being true.
        Default = true;
        Custom = false;
        // Brain and Body are default concentration values, 10 and 20.
        Brain = 10;
        Body = 20;
    }
    /// <summary>
    /// 默认
    /// </summary>
    public bool Default { get; set; }

    /// <summary>
    /// 自定义
    /// </summary>
    public bool Custom { get; set; }

    /// <summary>
    /// 脑默认值
    /// </summary>
    public double Brain { get; set; }

    /// <summary>
    /// 体默认值
    /// </summary>
    public double Body { get; set; }
}
