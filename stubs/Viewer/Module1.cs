// Stand-in for the native viewer, the renderer that ImageViewerWrapper (DicomViewerInterop) drives. A renderer is
// not rebuilt: browser-creating functions hand out new view ids, every other call is recorded in
// Module1.Calls, series loads allocate a MED_STRUCT_SERIES holding their file count, and the
// registered notifications are raised where these calls give cause.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using TALSAVEX;

namespace TALSAVEX
{
    public enum SIE_3DROI_Type { }
    public enum SIE_BrowserMouseAction { }
    public enum SIE_CPRMouseAction { }
    public enum SIE_CPRReconAlgorithm { }
    public enum SIE_CaptureView { }
    public enum SIE_CooperationAction { }
    public enum SIE_FusionMouseAction { }
    public enum SIE_Layout { }
    public enum SIE_LookupTable { }
    public enum SIE_MPRMouseAction { }
    public enum SIE_MPR_Orientation { }
    public enum SIE_Mixed_Type { }
    public enum SIE_MouseButton { }
    public enum SIE_NINEGRID_Direction { }
    public enum SIE_NINEGRID_View { }
    public enum SIE_OpacityMode { }
    public enum SIE_PixelWWWLUnit { }
    public enum SIE_ROIType { }
    public enum SIE_SINGLE_viewtype { }
    public enum SIE_ViewOrientation { }
    public enum SIE_WORLD_Orientation { }

    /// <summary>A loaded series; the stand-in keeps only how many files it holds.</summary>
    public struct MED_STRUCT_SERIES
    {
        public int fileCount;
    }
}

/// <summary>The native window handle type.</summary>
public struct HWND__ { }

/// <summary>One recorded call: the function's name, the view it was given (0 for none) and its other
/// values, native enums as their numbers and paths as strings.</summary>
public class NativeCall
{
    public string Function;
    public int View;
    public object[] Values;
}

public static unsafe class Module1
{
    public static readonly List<NativeCall> Calls = new List<NativeCall>();

    static int lastView;
    static readonly Dictionary<int, IntPtr> viewSeries = new Dictionary<int, IntPtr>();
    static Action<int, int, int> imageIndexChanged;
    static Action<int, double, double> wwwlChanged;
    static Action<int, bool, int> exportProgress;
    static Action<int, int, bool, int> cprExportProgress;

    static void Record(string function, int view, params object[] values)
    {
        lock (Calls)
            Calls.Add(new NativeCall { Function = function, View = view, Values = values.Select(v => v is Enum ? Convert.ToInt32(v) : v).ToArray() });
    }

    /// <summary>Keeps the notifications: the image index (view, index, slice count of the view's
    /// series), the window width and level (view, width, level), and the progress of a series export
    /// (progress, finished, error) and of a CPR export (progress, total, finished, error).</summary>
    public static void SI_RegisterCallbacks(Action<int, int, int> imageIndex, Action<int, double, double> wwwl,
        Action<int, bool, int> export, Action<int, int, bool, int> cprExport)
    {
        imageIndexChanged = imageIndex;
        wwwlChanged = wwwl;
        exportProgress = export;
        cprExportProgress = cprExport;
    }

    static MED_STRUCT_SERIES* NewSeries(int fileCount)
    {
        var series = (MED_STRUCT_SERIES*)Marshal.AllocHGlobal(sizeof(MED_STRUCT_SERIES));
        series->fileCount = fileCount;
        return series;
    }

    public static MED_STRUCT_SERIES* SI_LoadDicomSeries(char* folder)
    {
        string path = new string(folder);
        Record(nameof(SI_LoadDicomSeries), 0, path);
        return NewSeries(Directory.GetFiles(path).Length);
    }

    public static MED_STRUCT_SERIES* SI_LoadDicomFileList(char** files, int count)
    {
        Record(nameof(SI_LoadDicomFileList), 0, Enumerable.Range(0, count).Select(i => new string(files[i])).ToArray());
        return NewSeries(count);
    }

    public static void SI_AddPrivacyDicomTag(int view, int groupNumber, int elementNumber) => Record(nameof(SI_AddPrivacyDicomTag), view, groupNumber, elementNumber);
    public static void SI_CineBackward(int view) => Record(nameof(SI_CineBackward), view);
    public static void SI_CineEnableCyclePlay(int view, bool cycle) => Record(nameof(SI_CineEnableCyclePlay), view, cycle);
    public static void SI_CineForward(int view) => Record(nameof(SI_CineForward), view);
    public static void SI_CinePause(int view) => Record(nameof(SI_CinePause), view);
    public static void SI_CinePauseResume(int view) => Record(nameof(SI_CinePauseResume), view);
    public static void SI_CineRange(int view, int begin, int end, int step) => Record(nameof(SI_CineRange), view, begin, end, step);
    public static void SI_CineReversePlay(int view, bool isReverse) => Record(nameof(SI_CineReversePlay), view, isReverse);
    public static void SI_CineSpeed(int view, int speed) => Record(nameof(SI_CineSpeed), view, speed);
    public static void SI_CineStart(int view) => Record(nameof(SI_CineStart), view);
    public static void SI_CineStartInverse(int view) => Record(nameof(SI_CineStartInverse), view);
    public static void SI_CineStop(int view) => Record(nameof(SI_CineStop), view);
    public static void SI_ClearCPRReconResult(int view) => Record(nameof(SI_ClearCPRReconResult), view);
    public static void SI_ClearViewData(int view) => Record(nameof(SI_ClearViewData), view);
    public static int SI_CreateBrowser(HWND__* hwnd) => ++lastView;
    public static int SI_CreateFusionView(HWND__* hwnd) => ++lastView;
    public static int SI_CreateMixedView(HWND__* hwnd) => ++lastView;
    public static int SI_CreateNineGrid(HWND__* hwnd) => ++lastView;
    public static int SI_CreateOrthoMPR(HWND__* hwnd) => ++lastView;
    public static void SI_CreateROI(int view, SIE_ROIType type) => Record(nameof(SI_CreateROI), view, type);
    public static void SI_CreateSphereBrush(int view) => Record(nameof(SI_CreateSphereBrush), view);
    public static int SI_CreateViewCPR(HWND__* hwnd) => ++lastView;
    public static void SI_DeleteCPRControlPoint(int view) => Record(nameof(SI_DeleteCPRControlPoint), view);

    public static bool SI_ExortSegment2Nrrd(int view, char* path)
    {
        Record(nameof(SI_ExortSegment2Nrrd), view, new string(path));
        return false;
    }

    public static void SI_ExportCPRSeries(int view, char* path)
    {
        Record(nameof(SI_ExportCPRSeries), view, new string(path));
        cprExportProgress?.Invoke(100, 100, true, 0);
    }

    public static void SI_ExportSeries(int view, char* path, bool png, bool video, int rate, SIE_CaptureView viewType)
    {
        Record(nameof(SI_ExportSeries), view, new string(path), png, video, rate, viewType);
        exportProgress?.Invoke(100, true, 0);
    }

    public static void SI_ExportSeries2DICOM(int view, char* path, SIE_CaptureView viewType)
    {
        Record(nameof(SI_ExportSeries2DICOM), view, new string(path), viewType);
        exportProgress?.Invoke(100, true, 0);
    }

    public static void SI_ExportSeriesStop(int view) => Record(nameof(SI_ExportSeriesStop), view);
    public static void SI_FinishedSphereBrush(int view, SIE_ROIType type) => Record(nameof(SI_FinishedSphereBrush), view, type);
    public static void SI_FlipX(int view) => Record(nameof(SI_FlipX), view);
    public static void SI_FlipY(int view) => Record(nameof(SI_FlipY), view);

    public static bool SI_GetMPRObliqueState(int view)
    {
        Record(nameof(SI_GetMPRObliqueState), view);
        return false;
    }

    public static void SI_HideOverlay(int view) => Record(nameof(SI_HideOverlay), view);

    public static int SI_LoadRegistrationResultInfo(int view, char* path)
    {
        Record(nameof(SI_LoadRegistrationResultInfo), view, new string(path));
        return 0;
    }

    public static void SI_ManualRegistration(int view) => Record(nameof(SI_ManualRegistration), view);
    public static void SI_MoveView(int view, int left, int top, int width, int height) => Record(nameof(SI_MoveView), view, left, top, width, height);

    public static void SI_ReleaseMedSeries(MED_STRUCT_SERIES* seriesData)
    {
        Record(nameof(SI_ReleaseMedSeries), 0, (IntPtr)seriesData);
        Marshal.FreeHGlobal((IntPtr)seriesData);
    }

    public static void SI_Remove3DROIbyID(int view, int id, SIE_3DROI_Type type) => Record(nameof(SI_Remove3DROIbyID), view, id, type);
    public static void SI_RemoveAll() => Record(nameof(SI_RemoveAll), 0);
    public static void SI_RemoveAll3DROI(int view) => Record(nameof(SI_RemoveAll3DROI), view);
    public static void SI_RemoveAllROI(int view) => Record(nameof(SI_RemoveAllROI), view);
    public static void SI_RemoveCurrentBrushVOI(int view) => Record(nameof(SI_RemoveCurrentBrushVOI), view);
    public static void SI_RemoveSelected3DROI(int view) => Record(nameof(SI_RemoveSelected3DROI), view);
    public static void SI_RemoveSelectedROI(int view) => Record(nameof(SI_RemoveSelectedROI), view);
    public static void SI_RemoveView(int view) => Record(nameof(SI_RemoveView), view);
    public static void SI_RemoveViewsCorrelation(int view) => Record(nameof(SI_RemoveViewsCorrelation), view);
    public static void SI_Render(int view) => Record(nameof(SI_Render), view);
    public static void SI_ResetRegistration(int view) => Record(nameof(SI_ResetRegistration), view);
    public static void SI_ResetView(int view) => Record(nameof(SI_ResetView), view);
    public static void SI_RestoreToLastCPRResult(int view) => Record(nameof(SI_RestoreToLastCPRResult), view);
    public static void SI_Rotate(int view, int angleInDegree) => Record(nameof(SI_Rotate), view, angleInDegree);

    public static bool SI_SaveRegistrationResultInfo(int view, char* path)
    {
        Record(nameof(SI_SaveRegistrationResultInfo), view, new string(path));
        return false;
    }

    public static void SI_SelectSegmentbyID(int view, int id, bool isSelected) => Record(nameof(SI_SelectSegmentbyID), view, id, isSelected);
    public static void SI_SetAdvancedTuchEnabled(bool turn) => Record(nameof(SI_SetAdvancedTuchEnabled), 0, turn);
    public static void SI_SetAntiSawtoothEnable(bool turn) => Record(nameof(SI_SetAntiSawtoothEnable), 0, turn);
    public static void SI_SetBrowserViewMouseAction(int view, SIE_MouseButton button, SIE_BrowserMouseAction action) => Record(nameof(SI_SetBrowserViewMouseAction), view, button, action);
    public static void SI_SetCPRReconAlgorithm(int view, SIE_CPRReconAlgorithm type) => Record(nameof(SI_SetCPRReconAlgorithm), view, type);
    public static void SI_SetCPRViewMouseAction(int view, SIE_MouseButton button, SIE_CPRMouseAction action) => Record(nameof(SI_SetCPRViewMouseAction), view, button, action);
    public static void SI_SetCrosslineShowType(int view, int type) => Record(nameof(SI_SetCrosslineShowType), view, type);
    public static void SI_SetCrosslineVisibility(int view, bool visible) => Record(nameof(SI_SetCrosslineVisibility), view, visible);
    public static void SI_SetCrosslineWidth(int view, double width) => Record(nameof(SI_SetCrosslineWidth), view, width);
    public static void SI_SetDefaultWWWL(int view) => Record(nameof(SI_SetDefaultWWWL), view);
    public static void SI_SetDicomTagAnonymization(int view, bool bTurn) => Record(nameof(SI_SetDicomTagAnonymization), view, bTurn);
    public static void SI_SetFusionPixelUnit(int view, SIE_PixelWWWLUnit unit) => Record(nameof(SI_SetFusionPixelUnit), view, unit);

    public static void SI_SetFusionSeries(int view, MED_STRUCT_SERIES* seriesData)
    {
        Record(nameof(SI_SetFusionSeries), view, (IntPtr)seriesData);
        viewSeries[view] = (IntPtr)seriesData;
    }

    public static void SI_SetFusionViewMouseAction(int view, SIE_MouseButton button, SIE_FusionMouseAction action) => Record(nameof(SI_SetFusionViewMouseAction), view, button, action);
    public static void SI_SetFusionlookupTableToMIPViewer(int view, bool bSync) => Record(nameof(SI_SetFusionlookupTableToMIPViewer), view, bSync);
    public static void SI_SetFusionlookupTableToPETViewer(int view, bool bSync) => Record(nameof(SI_SetFusionlookupTableToPETViewer), view, bSync);
    public static void SI_SetLayout(int view, SIE_Layout layout) => Record(nameof(SI_SetLayout), view, layout);
    public static void SI_SetLayoutNumber(int view, int nRow, int nCol) => Record(nameof(SI_SetLayoutNumber), view, nRow, nCol);
    public static void SI_SetLookupTable(int view, SIE_LookupTable table) => Record(nameof(SI_SetLookupTable), view, table);
    public static void SI_SetMPRAxisVisibility(int view, bool show) => Record(nameof(SI_SetMPRAxisVisibility), view, show);
    public static void SI_SetMPRViewMouseAction(int view, SIE_MouseButton button, SIE_MPRMouseAction action) => Record(nameof(SI_SetMPRViewMouseAction), view, button, action);
    public static void SI_SetMixedConifg(int view, SIE_SINGLE_viewtype viewType1, SIE_SINGLE_viewtype viewType2, SIE_SINGLE_viewtype viewType3) => Record(nameof(SI_SetMixedConifg), view, viewType1, viewType2, viewType3);
    public static void SI_SetMixedLayout(int view, int row, int col) => Record(nameof(SI_SetMixedLayout), view, row, col);
    public static void SI_SetMixedType(int view, int rowCount, SIE_Mixed_Type type) => Record(nameof(SI_SetMixedType), view, rowCount, type);
    public static void SI_SetNegative(int view, bool select) => Record(nameof(SI_SetNegative), view, select);
    public static void SI_SetNineGridConfig(int view, SIE_NINEGRID_View viewTypeFirst, SIE_NINEGRID_View view2Second, SIE_NINEGRID_View view3Third, SIE_MPR_Orientation oriTypeFirst, SIE_MPR_Orientation oriTypeSecond, SIE_MPR_Orientation oriTypeThird) => Record(nameof(SI_SetNineGridConfig), view, viewTypeFirst, view2Second, view3Third, oriTypeFirst, oriTypeSecond, oriTypeThird);
    public static void SI_SetNineGridPolicy(int view, SIE_NINEGRID_Direction dir) => Record(nameof(SI_SetNineGridPolicy), view, dir);
    public static void SI_SetOpacityMode(int view, SIE_OpacityMode mode) => Record(nameof(SI_SetOpacityMode), view, mode);
    public static void SI_SetPETDoseRange(int view, double min, double max) => Record(nameof(SI_SetPETDoseRange), view, min, max);
    public static void SI_SetPixelUnit(int view, SIE_PixelWWWLUnit unit) => Record(nameof(SI_SetPixelUnit), view, unit);
    public static void SI_SetRoiArrowConfig(int view, int arrowLen, int arrAngle, int lineWidth) => Record(nameof(SI_SetRoiArrowConfig), view, arrowLen, arrAngle, lineWidth);
    public static void SI_SetRoiArrowSize(int view, int size) => Record(nameof(SI_SetRoiArrowSize), view, size);
    public static void SI_SetRoiFontSize(int view, int fontSize) => Record(nameof(SI_SetRoiFontSize), view, fontSize);
    public static void SI_SetRoiLineWidth(int view, int width) => Record(nameof(SI_SetRoiLineWidth), view, width);
    public static void SI_SetSegmentDescriptionbyID(int view, int id, char* path) => Record(nameof(SI_SetSegmentDescriptionbyID), view, id, new string(path));
    public static void SI_SetSegmentVisiblebyID(int view, int d, bool bVisible) => Record(nameof(SI_SetSegmentVisiblebyID), view, d, bVisible);

    public static void SI_SetSeries(int view, MED_STRUCT_SERIES* seriesData)
    {
        Record(nameof(SI_SetSeries), view, (IntPtr)seriesData);
        viewSeries[view] = (IntPtr)seriesData;
    }

    public static void SI_SetSlabStatisticMode(int view, int mode) => Record(nameof(SI_SetSlabStatisticMode), view, mode);
    public static void SI_SetSlabThickness(int view, SIE_WORLD_Orientation ori, double thickness) => Record(nameof(SI_SetSlabThickness), view, ori, thickness);

    public static void SI_SetSliceIndex(int view, int index)
    {
        Record(nameof(SI_SetSliceIndex), view, index);
        imageIndexChanged?.Invoke(view, index, viewSeries.TryGetValue(view, out IntPtr series) ? ((MED_STRUCT_SERIES*)series)->fileCount : 0);
    }

    public static void SI_SetSpacingThickness(int view, double thickness) => Record(nameof(SI_SetSpacingThickness), view, thickness);
    public static void SI_SetSphereBrush3D(int view, bool is3D) => Record(nameof(SI_SetSphereBrush3D), view, is3D);
    public static void SI_SetSphereBrushRadius(double radius) => Record(nameof(SI_SetSphereBrushRadius), 0, radius);
    public static void SI_SetSphereIsEraser(int view, bool isEraser) => Record(nameof(SI_SetSphereIsEraser), view, isEraser);
    public static void SI_SetSyncAllZoom(int view, bool sync) => Record(nameof(SI_SetSyncAllZoom), view, sync);
    public static void SI_SetThresholdTypeByID(int view, int id, int thresholdType) => Record(nameof(SI_SetThresholdTypeByID), view, id, thresholdType);
    public static void SI_SetVOICutterType(int view, int cutterType) => Record(nameof(SI_SetVOICutterType), view, cutterType);
    public static void SI_SetVOICutterTypeByID(int view, int id, int cutterType) => Record(nameof(SI_SetVOICutterTypeByID), view, id, cutterType);
    public static void SI_SetVRPresets(int view, char* path) => Record(nameof(SI_SetVRPresets), view, new string(path));
    public static void SI_SetViewOrientation(int view, SIE_ViewOrientation orientation) => Record(nameof(SI_SetViewOrientation), view, orientation);
    public static void SI_SetViewsCooperation(int view, SIE_CooperationAction action, int connect) => Record(nameof(SI_SetViewsCooperation), view, action, connect);

    public static void SI_SetWWWL(int view, double ww, double wl)
    {
        Record(nameof(SI_SetWWWL), view, ww, wl);
        wwwlChanged?.Invoke(view, ww, wl);
    }

    public static void SI_ShowDicomOverlay(int view, bool show) => Record(nameof(SI_ShowDicomOverlay), view, show);
    public static void SI_ShowGreyBar(int view, bool bShow) => Record(nameof(SI_ShowGreyBar), view, bShow);
    public static void SI_ShowOverlay(int view) => Record(nameof(SI_ShowOverlay), view);
    public static void SI_ShowRuler(int view, bool show) => Record(nameof(SI_ShowRuler), view, show);
    public static void SI_ShowView(int view) => Record(nameof(SI_ShowView), view);

    public static int SI_ValidateUnit(int view, SIE_PixelWWWLUnit intputUnit)
    {
        Record(nameof(SI_ValidateUnit), view, intputUnit);
        return viewSeries.ContainsKey(view) ? 1 : 0;
    }
}
