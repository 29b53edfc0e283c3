namespace DicomViewer.Data.Dicom
{
    /// <summary>
    /// 平面类型
    /// </summary>
    public enum DicomShowType
    {
        /// <summary>
        /// 二维
        /// </summary>
        TwoDimensional,
        /// <summary>
        /// 三视图
        /// </summary>
        MPRDimensional,
        /// <summary>
        /// 曲线重建
        /// </summary>
        CPRDimensional,
        /// <summary>
        /// 融合
        /// </summary>
        Fusion,
        /// <summary>
        /// 六宫格
        /// </summary>
        SixGrid,
        /// <summary>
        /// 九宫格
        /// </summary>
        NineGrid,
        /// <summary>
        /// 混合CT+PETFuse
        /// </summary>
        MixedCTPetFuse,
        /// <summary>
        /// 混合CT+PET
        /// </summary>
        MixedCTPet,
        /// <summary>
        /// 混合CT+Fuse
        /// </summary>
        MixedCTFuse,
        /// <summary>
        /// 查看Tag
        /// </summary>
        Tags,
        /// <summary>
        /// 动态查看
        /// </summary>
        Dynamic,
        /// <summary>
        /// 2D层对比
        /// </summary>
        Compare,
        /// <summary>
        /// 报告Dicom
        /// </summary>
        Report,
        /// <summary>
        /// 打印
        /// </summary>
        Print,
        /// <summary>
        /// 二维快速
        /// </summary>
        TwoDimensionalFast,
        /// <summary>
        /// VR
        /// </summary>
        VR,
        /// <summary>
        /// 参数配置
        /// </summary>
        ParaConfig
    }

    /// <summary>
    /// 检查类型
    /// </summary>
    public enum CheckType
    {
        /// <summary>
        /// 病人
        /// </summary>
        Patient = 0,
        /// <summary>
        /// 检查
        /// </summary>
        Study,
        /// <summary>
        /// 序列
        /// </summary>
        Series
    }

    /// <summary>
    /// 错误类型
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 文件名过长导致删除失败的错误
        /// </summary>
        PathTooLongError,
        /// <summary>
        /// DICOM文件格式错误
        /// </summary>
        FormatFailure
    }

    /// <summary>
    /// 模体类型
    /// </summary>
    public enum Modality
    {
        /// <summary>
        /// NONE is 0, so an unset Modality reads as NONE. The values are explicit, so adding
        /// members does not renumber existing ones.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// CT
        /// </summary>        
        CT = 1,
        /// <summary>
        /// PET
        /// </summary>
        PET = 2,
        /// <summary>
        /// PETCT
        /// </summary>
        PETCT = 3,
        /// <summary>
        /// PET/MRI
        /// </summary>
        PETMR = 4,
        /// <summary>
        /// NMCT, NM, SR and US have no description. Their explicit values 5, 6, 8 and 9 keep their
        /// place in the order.
        /// </summary>
        NMCT = 5,
        NM = 6,
        /// <summary>
        /// MR
        /// </summary>
        MR = 7,
        SR = 8,
        US = 9
    }
    /// <summary>
    /// 光度解释
    /// </summary>
    public enum PhotometricInterpretation
    {
        /// <summary>
        /// RGB
        /// </summary>
        RGB,
        /// <summary>
        /// 其他
        /// </summary>
        Other
    }
}
