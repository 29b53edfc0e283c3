namespace DicomViewerInterop
{
    // The managed faces of the native viewer's enums. Their values are cast numerically to the
    // native ones (TALSAVEX.SIE_*), by the wrapper and by its callers alike.
    public enum SIEMouseButton { }
    public enum SIEBrowserMouseAction { }
    public enum SIELayout { }
    public enum SIEROIType { }
    public enum SIEViewOrientation { }
    public enum SIELookupTable { }
    public enum SIEOpacityMode { }
    public enum SIEPixelWWWLUnit { }
    public enum SIEWORLDOrientation { }
    public enum SIEMPRMouseAction { }
    public enum SIEFusionMouseAction { }
    public enum SIECooperationAction { }
    public enum SIEMixedType { }
    public enum SIESINGLEviewtype { }
    public enum SIENINEGRIDDirection { }
    public enum SIENINEGRIDView { }
    public enum SIEMPROrientation { }
    public enum SIE3DROIType { }
    public enum SIECPRMouseAction { }
    public enum SIECPRReconAlgorithm { }
    public enum VOICutterType { }
    public enum EActionSegment { }
}
