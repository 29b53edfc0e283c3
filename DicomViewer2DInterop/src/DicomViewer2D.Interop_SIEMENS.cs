/*
 * Declares only enums, covering mouse tools and buttons, rotations and flips, synchronization
 * states, view layouts, orientations, pixel units, ROI shapes, render mode and quality, VR view
 * directions and capture scope. Every member has an explicit integer, so a member's meaning as an
 * int comes from that number, not its position. A field of any of these types that is never
 * assigned holds 0, which is the first member listed.
 */
namespace DicomViewer2DInterop {
    /// <summary>
    /// An unassigned field of this type reads as Selector (0), not None, because None is 7.
    /// </summary>
    public enum SI2DEMouseAction {
        
        SI2D_MouseAction_Selector = 0,
        
        SI2D_MouseAction_Move = 1,
        
        SI2D_MouseAction_Zoom = 2,
        
        SI2D_MouseAction_Slicing = 3,
        
        SI2D_MouseAction_WWWL = 4,
        
        SI2D_MouseAction_Rotate = 5,
        
        SI2D_MouseAction_Rotate3D = 6,
        
        SI2D_MouseAction_None = 7,
    }
    
    /// <summary>
    /// The wheel is listed alongside the three buttons as value 3.
    /// </summary>
    public enum SI2DEMouseButton {
        
        SI2D_LeftMouseButton = 0,
        
        SI2D_RightMouseButton = 1,
        
        SI2D_MiddleMoustButtom = 2,
        
        SI2D_MouseWheel = 3,
    }
    
    public enum SI2DERotate {
        
        SI2D_Rotate_CCW90 = 0,
        
        SI2D_Rotate_CW90 = 1,
        
        SI2D_Rotate_180 = 2,
        
        SI2D_Flip_Hori = 3,
        
        SI2D_Flip_Ver = 4,
    }
    
    public enum SI2DESynchronizaState {
        
        SI2D_Syn_None = 0,
        
        SI2D_Syn_Value = 1,
        
        SI2D_Syn_Change = 2,
    }
    
    /// <summary>
    /// RowCol is the only negative value, so default(SI2DLayout) is L1_R2X1 (0) rather than RowCol.
    /// </summary>
    public enum SI2DLayout {
        
        SI2D_ViewLaout_RowCol = -1,
        
        SI2D_ViwLayout_L1_R2X1 = 0,
        
        SI2D_ViwLayout_T1_B2X1 = 1,
        
        SI2D_ViwLayout_L1_R3X2 = 2,
        
        SI2D_ViwLayout_L1X2_R3X1 = 3,
        
        SI2D_ViwLayout_L1_R2X2 = 4,
        
        SI2D_ViwLayout_L1_R2X1_X2 = 5,
        
        SI2D_ViwLayout_L2X1_R3X3 = 6,
        
        SI2D_ViwLayout_L1_R3X1_X2 = 7,
    }
    
    /// <summary>
    /// 支持的MPR立体方向
    /// </summary>
    public enum SI2DOrientation {
        
        SI2D_Axial = 0,
        
        SI2D_Coronal = 1,
        
        SI2D_Sagittal = 2,
        
        /// <summary>
        /// OriNone and Origin follow the three planes as 3 and 4, so values 0 to 2 are exactly
        /// Axial, Coronal and Sagittal.
        /// </summary>
        SI2D_OriNone = 3,
        
        SI2D_Origin = 4,
    }
    
    /// <summary>
    /// 像素单位
    /// </summary>
    public enum SI2DPixelUnit {
        
        /// <summary>
        /// None is 0, so an unset unit field defaults to it.
        /// </summary>
        SI2D_PixelUnit_None = 0,
        
        SI2D_PixelUnit_HU = 1,
        
        SI2D_PixelUnit_KBq_cc = 2,
        
        SI2D_PixelUnit_uCi_cc = 3,
        
        SI2D_PixelUnit_SUVbw = 4,
        
        SI2D_PixelUnit_SUVlbw = 5,
        
        SI2D_PixelUnit_SUVbsa = 6,
        
        SI2D_PixelUnitIDg = 7,
    }
    
    /// <summary>
    /// ROI类型
    /// </summary>
    public enum SI2DROITYPE {
        
        SI2D_ROI_Ellipse = 0,
        
        SI2D_ROI_Line = 1,
        
        SI2D_ROI_BSPLine = 2,
        
        SI2D_ROI_Angle = 3,
        
        SI2D_ROI_Polygon = 4,
        
        SI2D_ROI_Arrow = 5,
        
        SI2D_ROI_Rect = 6,
        
        SI2D_ROI_Threshold = 7,
        
        /// <summary>
        /// Its value, 8, equals the number of ROI members declared before it.
        /// </summary>
        SI2D_ROI_Count = 8,
    }
    
    /// <summary>
    /// 2D渲染模式
    /// </summary>
    public enum SI2DRenderMode {
        
        /// <summary>
        /// GPU rendering is 0, so it is the default value of this type.
        /// </summary>
        SI2D_GPURender = 0,
        
        SI2D_CPURender = 1,
    }
    
    /// <summary>
    /// 渲染质量
    /// 
    /// </summary>
    public enum SI2DRenderQuality {
        
        /// <summary>
        /// Adaptive is 0 and is therefore the default quality.
        /// </summary>
        SI2D_RenderAdaptive = 0,
        
        SI2D_RenderNormal = 1,
        
        SI2D_RenderMaximum = 2,
    }
    
    public enum SI2DVROrientation {
        
        SI2D_Ori_Anterior = 0,
        
        SI2D_Ori_Posterior = 1,
        
        SI2D_Ori_Left = 2,
        
        SI2D_Ori_Right = 3,
        
        SI2D_Ori_Superior = 4,
        
        SI2D_Ori_Inferior = 5,
    }
    
    public enum SIECaptureView {
        
        /// <summary>
        /// WholeView is 0, so an unset capture scope means the whole view.
        /// </summary>
        SIE_Capture_WholeView = 0,
        
        SIE_Capture_SelectedView = 1,
    }
}
