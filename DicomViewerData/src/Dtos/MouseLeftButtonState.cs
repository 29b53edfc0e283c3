/*
 * Describes the current left-button mode: whether it is an ROI tool or a button state, the image
 * host it applies to, an untyped action payload, and the concrete mouse action. Mouse actions are
 * numbered explicitly in separate bands for basic view actions, ROI and VOI tools, reconstruction
 * and registration. ROI configuration kinds and image host kinds are defined alongside.
 */
using System;

namespace DicomViewer.Data.Dtos
{
    public class MouseLeftButtonState
    {
        public MouseLeftButtonStateType MouseLeftButtonStateType { get; set; }
        public ImageHostType ImageHostType { get; set; }
        /// <summary>
        /// Untyped; holds whatever object the sender attaches to the mode change.
        /// </summary>
        public Object Action { get; set; }
        public MouseLeftButtonStateAction MouseLeftButtonStateAction { get; set; }
    }

    public enum MouseLeftButtonStateType
    {
        ROI,
        BUTTONSTATE
    }

    public enum MouseLeftButtonStateAction
    {
        /// <summary>
        /// 镜头
        /// </summary>
        MouseActionSelector = 0,
        /// <summary>
        /// 移动
        /// </summary>
        MouseActionMove = 1,
        /// <summary>
        /// 缩放
        /// </summary>
        MouseActionZoom = 2,
        /// <summary>
        /// 断层
        /// </summary>
        MouseActionSlicing = 3,
        /// <summary>
        /// 窗宽
        /// </summary>
        MouseActionWWWL = 4,
        /// <summary>
        /// 旋转
        /// </summary>
        MouseActionRotate = 5,
        /// <summary>
        /// 放大
        /// </summary>
        MouseActionMagnify = 6,
        /// <summary>
        /// 体素填充
        /// </summary>
        MouseActionVolumeSeed = 7,
        /// <summary>
        /// 无
        /// </summary>
        MouseActionNone = 8,
        /// <summary>
        /// 旋转十字
        /// </summary>
        MouseActionRotateCross = 9,
        MouseActionClip = 10,
        /// <summary>
        /// ROI and VOI tools start at 100, which keeps them apart from the basic view actions
        /// numbered 0 to 10.
        /// </summary>
        MouseActionROIRect = 100,
        MouseActionROICircle = 101,
        MouseActionROIEllipse = 102,
        MouseActionROIFreehandClosed = 103,
        MouseActionROIFreehandClosedBspline = 104,
        MouseActionROIPolygon = 105,
        MouseActionROIPolygonBspline = 106,
        MouseActionROIPolygonClosed = 107,
        MouseActionROIPolygonClosedBspline = 108,
        MouseActionROILength = 109,
        /// <summary>
        /// From here the values continue at 1010 rather than 110, so a range test over ROI actions
        /// has to cover both 100–109 and 1010–1024.
        /// </summary>
        MouseActionROIAngle = 1010,
        MouseActionROIArrow = 1011,
        MouseActionROIText = 1012,
        MouseActionROIPoint = 1013,
        MouseActionROIBrush = 1014,
        MouseActionROI3DSphere = 1015,
        MouseActionROI3DEllipsoid = 1016,
        MouseActionROI3DCylinder = 1017,
        MouseActionROI3DAlignment = 1018,
        MouseActionROIThreshold = 1019,
        MouseActionVOI = 1020,
        MouseActionThresholdCube = 1021,
        MouseActionBrush = 1022,
        MouseActionSlabMIP = 1023,
        //    *以下是新增动作类型*
        MouseActionRecon = 1024,
        //*配准*
        MouseActionRegistration = 9999
    }

    /// <summary>
    /// Named members start at 1, so default(RoiConfigType), which is 0, matches none of them.
    /// </summary>
    public enum RoiConfigType
    {
        /// <summary>
        /// ROI配置类型
        /// </summary>
        ROIreo = 1,
        /// <summary>
        /// VoiBall配置类型
        /// </summary>
        VOIball = 2,
        /// <summary>
        /// VOI阈值配置类型
        /// </summary>
        VOIthreshold = 3,
        /// <summary>
        /// VOI笔刷配置类型
        /// </summary>
        VOIbrush = 4
    }

    /// <summary>
    /// Members are implicitly numbered in declaration order, so BASE is 0 and is the default value.
    /// </summary>
    public enum ImageHostType
    {
        BASE,//图层基类
        TWOD,//2D图层
        MPR,//三视图
        FUSE,//融合图层
        MIXED,//混合图层
        NINE,//六宫格
        TWODF,//TWOD快速图层
    }
}
