/*
 * Describes a left-click command: its kind (rotate or relation), the image host it targets, an
 * untyped payload, and the concrete action, which covers quarter-turn rotations, flips,
 * cooperative window, zoom, move and slicing actions, and MPR layout choices.
 */
using System;

namespace DicomViewer.Data.Dtos
{
    public class MouseLeftButtonClick
    {
        public MouseLeftButtonClickType MouseLeftButtonClickType { get; set; }
        public ImageHostType ImageHostType { get; set; }
        /// <summary>
        /// Untyped payload; consumers must cast it to whatever object the sender attached.
        /// </summary>
        public Object Obj { get; set; }
        public MouseLeftClickAction MouseLeftClickAction { get; set; }
    }
    public enum MouseLeftButtonClickType
    {
        /// <summary>
        /// 旋转
        /// </summary>
        Rotate,
        /// <summary>
        /// 关系
        /// </summary>
        Relateion
    }

    public enum MouseLeftClickAction
    {
        /// <summary>
        /// Numbers are set explicitly, so stored or exchanged values stay tied to these members
        /// even if entries are reordered.
        /// </summary>
        ClickActionNone = 0,

        ClickActionClockWise90 = 1,

        ClickActionAnticlockWise90 = 2,

        ClickActionFlipX = 3,

        ClickActionFlipY = 4,

        /// <summary>
        /// 合作动作
        /// </summary>
        CooperationActionWWWL = 5,

        /// <summary>
        /// 合作动作
        /// </summary>
        CooperationActionZoom = 6,

        /// <summary>
        /// 合作动作
        /// </summary>
        CooperationActionMove = 7,

        /// <summary>
        /// 合作动作
        /// </summary>
        CooperationActionSlicing = 8,

        /// <summary>
        /// Values 9 to 13 select MPR view layouts rather than transforming the image.
        /// </summary>
        LayoutMPR1x3 = 9,
        LayoutMPR2R1 = 10,
        LayoutMPR3x1 = 11,
        LayoutMPRT1B2 = 12,
        LayoutMPRT2x2 = 13,
    }
}
