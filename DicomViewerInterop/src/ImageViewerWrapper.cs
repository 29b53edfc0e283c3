/*
 * Exposes Module1's native image viewer to managed callers as static pass-through methods, plus
 * instance events for notifications coming back from the native side. A Create* method binds a
 * native view to a window handle and returns an int handle, which the per-view methods then take
 * as windowHandle or viewHandle. The loaders return a native series pointer as an IntPtr, and
 * SetSeries, SetFusionSeries and ReleaseMedSeries cast that IntPtr back. Managed SIE* enums are
 * cast by numeric value to their TALSAVEX counterparts, and strings are copied into unmanaged
 * UTF-16 buffers before they are passed on. The constructor registers lambdas with the native
 * side; these pack each callback's arguments into a struct and re-raise it as a .NET event.
 */
using System;
using System.Runtime.InteropServices;
using DicomViewer2DInterop;

namespace DicomViewerInterop
{
    /// <summary>
    /// Every view operation is static and is keyed by an int handle. Only the events need an
    /// instance, and SI_RegisterCallbacks is called only from the constructor, so no native
    /// notification reaches managed code until an instance has been constructed.
    /// </summary>
    public class ImageViewerWrapper
    {
        /// <summary>
        /// Hands this instance's notification callbacks to the native side.
        /// </summary>
        public ImageViewerWrapper()
        {
            // Four lambdas are registered, in this order: image index, window width/level, series
            // export progress and CPR export progress. Each lambda captures this and copies the
            // native scalars into a new struct. The image-index struct keeps the view as
            // windowHandle. The width/level struct holds only width and level, so its view
            // argument is not passed on.
            Module1.SI_RegisterCallbacks(
                (view, index, maxNumber) => NotifySeriesImageIndexCallBack(new SISImageIndex { windowHandle = view, index = index, maxNumber = maxNumber }),
                (view, width, level) => NotifySeriesWWWLCallBack(new SISStatusWWWL { width = width, level = level }),
                (progress, finished, errorCode) => NotifyExportSeriesPorgessCallBack(new SISExportSeriesProgess { progess = progress, finished = finished, errorCode = errorCode }),
                (progress, total, finished, errorCode) => NotifyExportCPRSeriesPorgessCallBack(new SISExportCPRSeriesProgess { progess = progress, total = total, finished = finished, errorCode = errorCode }));
        }

        /// <summary>
        /// Takes no handle, so it acts across all views instead of on one. RemoveView takes a
        /// single handle.
        /// </summary>
        public static void RemoveAll()
        {
            Module1.SI_RemoveAll();
        }

        /// <summary>
        /// 创建浏览器
        /// </summary>
        /// <param name="windowSafeHWND">窗口句柄</param>
        unsafe public static int CreateBrowser(IntPtr windowSafeHWND)
        {
            // The IntPtr is reinterpreted in place as the native HWND__ pointer. The returned int
            // is the handle that the browser methods below expect.
            return Module1.SI_CreateBrowser((HWND__*)windowSafeHWND.ToPointer());
        }

        /// <summary>
        /// 移动视图窗口
        /// </summary>
        /// <param name="windowHandle">浏览器窗口句柄</param>
        /// <param name="left">窗口左边距，视口坐标，单位：像素</param>
        /// <param name="top">窗口上边距，视口坐标，单位：像素</param>
        /// <param name="width">窗口宽度，视口坐标，单位：像素</param>
        /// <param name="height">窗口高度，视口坐标，单位：像素</param>
        public static void MoveView(int windowHandle, int left, int top, int width, int height)
        {
            // The move is always followed by SI_ShowView, so a caller doesn't need a separate
            // ShowView call after repositioning a view.
            Module1.SI_MoveView(windowHandle, left, top, width, height);
            Module1.SI_ShowView(windowHandle);
        }

        public static void ShowView(int windowHandle)
        {
            // Shows the view without changing its position or size; use it when those are already
            // set.
            Module1.SI_ShowView(windowHandle);
        }
        /// <summary>
        /// 设置调整鼠标动作
        /// </summary>
        /// <param name="windowHandle">浏览器窗口句柄</param>
        /// <param name="button">鼠标按钮</param>
        /// <param name="action">浏览器鼠标动作</param>
        public static void SetBrowserViewMouseAction(int windowHandle, SIEMouseButton button, SIEBrowserMouseAction action)
        {
            // Both enums are converted by underlying integer value, not by member name. For
            // example, a SIEMouseButton member with value 1 reaches the native side as whichever
            // SIE_MouseButton member has value 1, so the two enum definitions must stay
            // numerically aligned.
            Module1.SI_SetBrowserViewMouseAction(windowHandle, (TALSAVEX.SIE_MouseButton) button,
                (TALSAVEX.SIE_BrowserMouseAction) action);
        }

        public static void SetLayout(int windowHandle, SIELayout layout)
        {
            // The layout enum is cast by value like the other enums here. SetLayoutNumber sets the
            // pane count as rows and columns instead of a preset.
            Module1.SI_SetLayout(windowHandle, (TALSAVEX.SIE_Layout) layout);
        }

        public static void CreateROI(int windowHandle, SIEROIType type)
        {
            // Forwards only the ROI type; the handle selects which view the ROI is created in.
            Module1.SI_CreateROI(windowHandle, (TALSAVEX.SIE_ROIType) type);
        }

        public static void FlipX(int windowHandle)
        {
            // Takes no axis or amount; every call issues one horizontal flip on the given view.
            Module1.SI_FlipX(windowHandle);
        }

        public static void FlipY(int windowHandle)
        {
            // Same as FlipX, but for the vertical axis.
            Module1.SI_FlipY(windowHandle);
        }

        //角度制 angleInDegree
        public static void Rotate(int windowHandle, int angleInDegree)
        {
            // The angle is an int, so only whole degrees can be passed; for example, 90 reaches
            // the native call unchanged.
            Module1.SI_Rotate(windowHandle, angleInDegree);
        }

        public static void SetWWWL(int windowHandle, double ww, double wl)
        {
            // Width comes first, then level, and both doubles are forwarded unchanged.
            // SetDefaultWWWL is the call that restores the default pair.
            Module1.SI_SetWWWL(windowHandle, ww, wl);
        }

        public static void SetViewOrientation(int windowHandle, SIEViewOrientation orientation)
        {
            // The orientation enum is cast by value to TALSAVEX.SIE_ViewOrientation.
            Module1.SI_SetViewOrientation(windowHandle, (TALSAVEX.SIE_ViewOrientation) orientation);
        }

        public static void ResetView(int windowHandle)
        {
            // Only the handle is passed; any view parameters that get reset are chosen by the
            // native side.
            Module1.SI_ResetView(windowHandle);
        }

        public static void ShowRuler(int windowHandle, [MarshalAs(UnmanagedType.U1)]bool show)
        {
            // The bool is forwarded as is. ShowOverlay, by contrast, splits its bool into two
            // separate native calls.
            Module1.SI_ShowRuler(windowHandle, show);
        }

        public static void ShowOverlay(int windowHandle, [MarshalAs(UnmanagedType.U1)] bool show)
        {
            // The native side has no single show/hide entry for the overlay, so the flag selects
            // SI_ShowOverlay for true and SI_HideOverlay for false.
            if (show)
            {
                Module1.SI_ShowOverlay(windowHandle);
            }
            else
            {
                Module1.SI_HideOverlay(windowHandle);
            }
        }

        /// <summary>
        /// 设置PET加载序列的下限和上限
        /// </summary>
        /// <param name="windowHandle">窗口句柄</param>
        /// <param name="min">下限</param>
        /// <param name="max">上限</param>
        public static void SetPETDoseRange(int windowHandle, double min, double max)
        {
            // min is passed before max. No ordering check happens here, so a min greater than max
            // reaches the native call as given.
            Module1.SI_SetPETDoseRange(windowHandle, min, max);
        }

        public static void SetLookupTable(int windowHandle, SIELookupTable table)
        {
            // The lookup table enum is cast by value to TALSAVEX.SIE_LookupTable.
            Module1.SI_SetLookupTable(windowHandle, (TALSAVEX.SIE_LookupTable) table);
        }

        public static void SetOpacityMode(int windowHandle, SIEOpacityMode mode)
        {
            // The opacity mode enum is cast by value to TALSAVEX.SIE_OpacityMode.
            Module1.SI_SetOpacityMode(windowHandle, (TALSAVEX.SIE_OpacityMode) mode);
        }

        public static void SetPixelWWWLUnit(int windowHandle, SIEPixelWWWLUnit unit)
        {
            // Forwards to SI_SetPixelUnit. ValidateUnit takes the same enum and reports whether
            // the native side accepts a given unit for the view.
            Module1.SI_SetPixelUnit(windowHandle, (TALSAVEX.SIE_PixelWWWLUnit) unit);
        }

        public static void SetFusionPixelUnit(int windowHandle, SIEPixelWWWLUnit unit)
        {
            // Uses the same unit enum as SetPixelWWWLUnit but goes to the fusion-specific native
            // entry.
            Module1.SI_SetFusionPixelUnit(windowHandle, (TALSAVEX.SIE_PixelWWWLUnit)unit);
        }
        /// <summary>
        /// 设置slab厚度
        /// </summary>
        /// <param name="windowHandle">调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="ori">baseView的方向</param>
        /// <param name="thickness">厚度值</param>
        public static void SetSlabThickness(int windowHandle, SIEWORLDOrientation ori, Double thickness)
        {
            // The orientation argument is a world-orientation enum. It differs from the
            // view-orientation and MPR-orientation enums used elsewhere in this class.
            Module1.SI_SetSlabThickness(windowHandle, (TALSAVEX.SIE_WORLD_Orientation) ori, thickness);
        }

        public static void SetSlabStatisticMode(int windowHandle, int mode)
        {
            // The mode is a raw int with no enum and no range check here; its meaning is defined
            // by the native side.
            Module1.SI_SetSlabStatisticMode(windowHandle, mode);
        }
        /// <summary>
        /// 移除选中的ROI
        /// </summary>
        /// <param name="windowHandle">调用SI_CreateBrowser返回的窗口句柄 </param>
        public static void RemoveSelectedRoi(int windowHandle)
        {
            // Acts only on the current selection; RemoveAllRoi clears every 2D ROI in the view.
            Module1.SI_RemoveSelectedROI(windowHandle);
        }

        public static void RemoveAllRoi(int windowHandle)
        {
            // Clears 2D ROIs only; 3D ROIs have separate remove methods.
            Module1.SI_RemoveAllROI(windowHandle);
        }

        /// <summary>
        /// 移除选中的3dROI
        /// </summary>
        /// <param name="viewHandle">窗口句柄</param>
        public static void RemoveSelected3DROI(int viewHandle)
        {
            // The 3D counterpart of RemoveSelectedRoi.
            Module1.SI_RemoveSelected3DROI(viewHandle);
        }

        /// <summary>
        /// 移除所有3dROI
        /// </summary>
        /// <param name="viewHandle">窗口句柄 (The view handle)</param>
        public static void RemoveAll3DROI(int viewHandle)
        {
            // The 3D counterpart of RemoveAllRoi; Remove3DROIbyID removes a single 3D ROI by id
            // and type.
            Module1.SI_RemoveAll3DROI(viewHandle);
        }

        /// <summary>
        /// 调用SI_CreateBrowser返回的窗口句柄 The view handle is created by calling function SI_CreateBrowser.
        /// </summary>
        unsafe public static void SetSeries(int windowHandle, IntPtr seriesPtr)
        {
            // Casts the IntPtr back to the series struct pointer that LoadDicomSeries or
            // LoadDicomFileList returned. No copy is made, so the series must not have been passed
            // to ReleaseMedSeries yet.
            TALSAVEX.MED_STRUCT_SERIES* seriesData = (TALSAVEX.MED_STRUCT_SERIES*) seriesPtr.ToPointer();
            Module1.SI_SetSeries(windowHandle, seriesData);
        }


        public static void MoviePlay(int windowHandle)
        {
            // Starts cine playback in the forward direction; MoviePlayReverse starts it in
            // reverse.
            Module1.SI_CineStart(windowHandle);
        }

        /// <summary>
        /// 反向播放，如果是正序播放，会变成倒序
        /// </summary>
        /// <param name="windowHandle">The window handle.</param>
        public static void MoviePlayReverse(int windowHandle)
        {
            // Takes no direction flag; MovieReversePlay is the variant that sets the direction
            // explicitly.
            Module1.SI_CineStartInverse(windowHandle);
        }

        /// <summary>
        /// 正反序播放切换
        /// </summary>
        /// <param name="windowHandle">The window handle.</param>
        /// <param name="isReverse">if set to <c>true</c> [is reverse].</param>
        public static void MovieReversePlay(int windowHandle, [MarshalAs(UnmanagedType.U1)]  bool isReverse)
        {
            // The bool is forwarded as is to SI_CineReversePlay.
            Module1.SI_CineReversePlay(windowHandle, isReverse);
        }
        public static void MovieStop(int windowHandle)
        {
            // Stops playback. MoviePause and MoviePauseResume go to separate native entries.
            Module1.SI_CineStop(windowHandle);
        }

        public static void MoviePause(int windowHandle)
        {
            // Pauses only; to continue playback, use MoviePauseResume, which toggles.
            Module1.SI_CinePause(windowHandle);
        }

        /// <summary>
        /// 暂停与继续
        /// </summary>
        /// <param name="windowHandle">The window handle.</param>
        public static void MoviePauseResume(int windowHandle)
        {
            // Each call flips between paused and playing, so two calls in a row bring the view
            // back to its earlier state.
            Module1.SI_CinePauseResume(windowHandle);
        }

        public static void MovieRange(int windowHandle, int begin, int end, int step)
        {
            // begin, end and step are forwarded unchanged. For example, (0, 20, 2) asks for every
            // second image from index 0 through 20; whether the bounds are inclusive is decided by
            // the native side.
            Module1.SI_CineRange(windowHandle, begin, end, step);
        }

        public static void MovieCycle(int windowHandle, [MarshalAs(UnmanagedType.U1)] bool cycle)
        {
            // true enables cycle playback and false disables it; the flag goes straight to
            // SI_CineEnableCyclePlay.
            Module1.SI_CineEnableCyclePlay(windowHandle, cycle);
        }

        public static void MovieForward(int windowHandle)
        {
            // Takes no step count; each call makes one native forward step.
            Module1.SI_CineForward(windowHandle);
        }

        public static void MovieBackward(int windowHandle)
        {
            // Takes no step count; each call makes one native backward step.
            Module1.SI_CineBackward(windowHandle);
        }

        /// <summary>
        /// 清理数据
        /// </summary>
        /// <param name="windowHandle">The window handle.</param>
        public static void ClearViewData(int windowHandle)
        {
            // Takes the same handle as RemoveView but goes to a separate native entry,
            // SI_ClearViewData.
            Module1.SI_ClearViewData(windowHandle);
        }

        public static void SetSliceIndex(int windowHandle, int index)
        {
            // The index is passed without a bounds check; the image-index notification reports
            // maxNumber, which callers can use to keep the index in range.
            Module1.SI_SetSliceIndex(windowHandle, index);
        }

        /// <summary>
        /// 移除窗口
        /// </summary>
        public static void RemoveView(int windowHandle)
        {
            // After this call the handle is handed to no other native entry in this class.
            Module1.SI_RemoveView(windowHandle);
        }

        /// <summary>
        /// 加载文件夹中的dicom序列
        /// </summary>
        unsafe public static IntPtr LoadDicomSeries(string folder)
        {
            // The folder is copied to unmanaged UTF-16, as the other path-taking methods do.
            char* folderPtr = (char*)Marshal.StringToHGlobalUni(folder).ToPointer();
            // The native series pointer comes back as an IntPtr. That value is what SetSeries,
            // SetFusionSeries and ReleaseMedSeries later cast back to MED_STRUCT_SERIES*.
            return (IntPtr)Module1.SI_LoadDicomSeries(folderPtr);
        }

        /// <summary>
        /// 加载dicom文件列表
        /// </summary>
        unsafe public static IntPtr LoadDicomFileList(string[] files)
        {
            // The pointer array lives on the stack and disappears when this method returns, so it
            // is valid only for the duration of SI_LoadDicomFileList. An empty array yields a
            // zero-length buffer and a count of 0; a null array throws at files.Length.
            char** filePtrs = stackalloc char*[files.Length];
            // Each path gets its own unmanaged UTF-16 copy, at the same index as in files. For
            // example, three paths give filePtrs[0..2] and a count of 3.
            for (int i = 0; i < files.Length; i++)
            {
                filePtrs[i] = (char*)Marshal.StringToHGlobalUni(files[i]).ToPointer();
            }
            // The count passed is files.Length, which matches the number of slots filled by the
            // loop.
            return (IntPtr)Module1.SI_LoadDicomFileList(filePtrs, files.Length);
        }

        /// <summary>
        /// 释放数据
        /// </summary>
        unsafe public static void ReleaseMedSeries(IntPtr seriesPtr)
        {
            // Must be given the IntPtr returned by one of the loaders. After this call, that
            // pointer should not be passed to SetSeries or SetFusionSeries.
            TALSAVEX.MED_STRUCT_SERIES* seriesData = (TALSAVEX.MED_STRUCT_SERIES*)seriesPtr.ToPointer();
            Module1.SI_ReleaseMedSeries(seriesData);
        }


        /// <summary>
        /// 创建三维影像浏览器
        /// </summary>
        /// <param name="windowSafeHWND">窗口句柄</param>
        unsafe public static int CreateMPRBrowser(IntPtr windowSafeHWND)
        {
            // Works like CreateBrowser, but creates an orthogonal MPR view through
            // SI_CreateOrthoMPR.
            return Module1.SI_CreateOrthoMPR((HWND__*)windowSafeHWND.ToPointer());
        }
        /// <summary>
        /// 设置3D浏览器调鼠标动作
        /// </summary>
        /// <param name="windowHandle">浏览器窗口句柄</param>
        /// <param name="button">鼠标按钮</param>
        /// <param name="action">浏览器鼠标动作</param>
        public static void SetMPRBrowserViewMouseAction(int windowHandle, SIEMouseButton button, SIEMPRMouseAction action)
        {
            // The MPR view uses its own mouse-action enum. CreateNineGridBrowser views also go
            // through this same native entry, via SetNineViewMouseAction.
            Module1.SI_SetMPRViewMouseAction(windowHandle, (TALSAVEX.SIE_MouseButton)button, (TALSAVEX.SIE_MPRMouseAction)action);
        }

        public static void SetMPRAxisVisibility(int windowHandle,[MarshalAs(UnmanagedType.U1)] bool show)
        {
            // Shows or hides the MPR axes; the flag is forwarded as is.
            Module1.SI_SetMPRAxisVisibility(windowHandle, show);
        }

        unsafe public static int CreateFusionBrowser(IntPtr windowSafeHWND)
        {
            // The handle returned here is the one SetFusionSeries and the fusion setters expect.
            return Module1.SI_CreateFusionView((HWND__*)windowSafeHWND.ToPointer());
        }
        public static void SetFusionViewMouseAction(int windowHandle, SIEMouseButton button, SIEFusionMouseAction action)
        {
            // SetMixedViewMouseAction also uses this native entry and the fusion enum.
            Module1.SI_SetFusionViewMouseAction(windowHandle, (TALSAVEX.SIE_MouseButton)button, (TALSAVEX.SIE_FusionMouseAction)action);
        }

        /// <summary>
        /// The view handle is created by calling function SI_CreateFusionView.
        /// </summary>
        unsafe public static void SetFusionSeries(int windowHandle, IntPtr seriesPtr)
        {
            // The same pointer cast as SetSeries, except that the series goes to the fusion view
            // through SI_SetFusionSeries.
            TALSAVEX.MED_STRUCT_SERIES* seriesData = (TALSAVEX.MED_STRUCT_SERIES*)seriesPtr.ToPointer();
            Module1.SI_SetFusionSeries(windowHandle, seriesData);
        }

        public static void SetFusionlookupTableToPETViewer(int viewHandle, [MarshalAs(UnmanagedType.U1)] bool bSync)
        {
            // bSync is forwarded unchanged and controls whether the fusion lookup table is applied
            // to the PET viewer.
            Module1.SI_SetFusionlookupTableToPETViewer(viewHandle, bSync);
        }

        public static void SetFusionlookupTableToMIPViewer(int viewHandle, [MarshalAs(UnmanagedType.U1)] bool bSync)
        {
            // The MIP counterpart of SetFusionlookupTableToPETViewer.
            Module1.SI_SetFusionlookupTableToMIPViewer(viewHandle, bSync);
        }

        /// <summary>
        /// 设置默认窗宽窗位
        /// </summary>
        public static void SetDefaultWWWL(int windowHandle)
        {
            // Takes no values; the default width and level are chosen on the native side.
            Module1.SI_SetDefaultWWWL(windowHandle);
        }

        unsafe public static int CreateNineGridBrowser(IntPtr windowSafeHWND)
        {
            // Returns the handle that SetNineGridConfig, SetNineGridPolicy and
            // SetNineViewMouseAction expect.
            return Module1.SI_CreateNineGrid((HWND__*)windowSafeHWND.ToPointer());
        }
        public static void SetNineViewMouseAction(int windowHandle, SIEMouseButton button, SIEMPRMouseAction action)
        {
            // Nine-grid views share the MPR mouse-action entry and the MPR enum; they have no
            // native entry of their own.
            Module1.SI_SetMPRViewMouseAction(windowHandle, (TALSAVEX.SIE_MouseButton)button, (TALSAVEX.SIE_MPRMouseAction)action);
        }

        unsafe public static int CreateMixedBrowser(IntPtr windowSafeHWND)
        {
            // Returns the handle used by SetMixedType, SetMixedConfig, SetMixedLayout and
            // SetMixedViewMouseAction.
            return Module1.SI_CreateMixedView((HWND__*)windowSafeHWND.ToPointer());
        }
        public static void SetMixedViewMouseAction(int windowHandle, SIEMouseButton button, SIEFusionMouseAction action)
        {
            // Mixed views use the fusion mouse-action entry and the fusion enum.
            Module1.SI_SetFusionViewMouseAction(windowHandle, (TALSAVEX.SIE_MouseButton)button, (TALSAVEX.SIE_FusionMouseAction)action);
        }

        public static void SetFusionCrosslineVisibility(int windowHandle, [MarshalAs(UnmanagedType.U1)] bool visible)
        {
            // Forwards to the general SI_SetCrosslineVisibility, so it is not limited to fusion
            // handles at this level.
            Module1.SI_SetCrosslineVisibility(windowHandle, visible);
        }

        public static void SetFusionCrosslineShowType(int windowHandle, int type)
        {
            // The type is a raw int with no enum; its meaning is defined by the native side.
            Module1.SI_SetCrosslineShowType(windowHandle, type);
        }

        public static void Render(int windowHandle)
        {
            // Requests a redraw for the given view only.
            Module1.SI_Render(windowHandle);
        }

        /// <summary>
        /// 设置创建的布局视图窗格的数量
        /// </summary>
        /// <param name="windowHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="nRow"> 行数目</param>
        /// <param name="nCol">列数目</param>
        public static void SetLayoutNumber(int windowHandle, int nRow, int nCol)
        {
            // Rows come before columns; for example, (2, 3) asks for six panes in two rows of
            // three.
            Module1.SI_SetLayoutNumber(windowHandle, nRow, nCol);
        }

        /// <summary>
        /// 移除联动关系
        /// </summary>
        /// <param name="relationViewsID">基准窗体句柄</param>
        public static void RemoveViewsCorrelation(int relationViewsID)
        {
            // Takes the base view's handle, the same value that SetViewsCooperation was given.
            Module1.SI_RemoveViewsCorrelation(relationViewsID);
        }

        /// <summary>
        /// 设置视图间协作，包括移动、窗宽窗位、缩放等
        /// </summary>
        /// <param name="relationViewsID">基准窗口句柄</param>
        /// <param name="action"> 协作动作</param>
        /// <param name="connect"> true：联动 false : 非联动</param>
        public static void SetViewsCooperation(int relationViewsID, SIECooperationAction action, [MarshalAs(UnmanagedType.U1)]bool connect)
        {
            // This native entry takes an int flag instead of a bool, so connect is mapped to 1 for
            // true and 0 for false.
            Module1.SI_SetViewsCooperation(relationViewsID, (TALSAVEX.SIE_CooperationAction)action, connect?1:0);
        }

        /// <summary>
        /// 设置产生soildSlide的间隔厚度
        /// </summary>
        /// <param name="windowHandle">调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="thickness"> 厚度值</param>
        public static void SetSpacingThickness(int windowHandle, double thickness)
        {
            // The thickness is forwarded as a double with no range check.
            Module1.SI_SetSpacingThickness(windowHandle, thickness);
        }

        public static void SetMixedType(int windowHandle, int rowCount, SIEMixedType type)
        {
            // rowCount is passed alongside the mixed type; SetMixedLayout sets rows and columns
            // separately.
            Module1.SI_SetMixedType(windowHandle, rowCount, (TALSAVEX.SIE_Mixed_Type)type);
        }

        /// <summary>
        /// 设置电影浏览速度
        /// </summary>
        /// <param name="windowHandle">调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="speed">电影播放速度(范围：-3,-2,-1,0,1,2,3)，（正序播放：0以后速度依次加快，0之前依次减慢，反序播放，结果相反）</param>
        public static void CineSpeed(int windowHandle, int speed)
        {
            // The speed is forwarded without clamping, so values outside the documented range
            // reach the native side as given.
            Module1.SI_CineSpeed(windowHandle, speed);
        }

        /// <summary>
        /// The attribute marks the bool return as a one-byte value for interop.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ValidateUnit(int windowHandle, SIEPixelWWWLUnit inputUnit)
        {
            // The native result is an int, and any nonzero value counts as valid: 1 gives true,
            // and so does -1, while 0 gives false.
            return Module1.SI_ValidateUnit(windowHandle, (TALSAVEX.SIE_PixelWWWLUnit)inputUnit) != 0;
        }

        /// <summary>
        /// 三视图布局，但不进行布局设置
        /// </summary>
        public static void SetMixedConfig(int windowHandle, SIESINGLEviewtype type1, SIESINGLEviewtype type2, SIESINGLEviewtype type3)
        {
            // The three view types are passed in order, each cast by value. The native entry is
            // spelled SI_SetMixedConifg.
            Module1.SI_SetMixedConifg(windowHandle, (TALSAVEX.SIE_SINGLE_viewtype) type1,
                (TALSAVEX.SIE_SINGLE_viewtype) type2, (TALSAVEX.SIE_SINGLE_viewtype) type3);
        }

        public static void SetMixedLayout(int windowHandle, int row, int col)
        {
            // Row and column counts are forwarded unchanged to the mixed view.
            Module1.SI_SetMixedLayout(windowHandle, row, col);
        }

        public static void SetNineGridPolicy(int windowHandle, SIENINEGRIDDirection direction)
        {
            // The direction enum is cast by value to TALSAVEX.SIE_NINEGRID_Direction.
            Module1.SI_SetNineGridPolicy(windowHandle, (TALSAVEX.SIE_NINEGRID_Direction) direction);
        }

        /// <summary>
        /// 设置九宫格参数，在初始化时候进行设置，否则会有可视计数问题
        /// </summary>
        public static void SetNineGridConfig(int windowHandle, SIENINEGRIDView view1, SIENINEGRIDView view2,
            SIENINEGRIDView view3, SIEMPROrientation ori1, SIEMPROrientation ori2, SIEMPROrientation ori3)
        {
            // Per the doc comment, this must be set during initialisation, before the views are
            // shown, or view counts go wrong.
            // The arguments are passed in pairs: view1 with ori1, view2 with ori2, view3 with
            // ori3.
            Module1.SI_SetNineGridConfig(windowHandle, (TALSAVEX.SIE_NINEGRID_View) view1,
                (TALSAVEX.SIE_NINEGRID_View) view2, (TALSAVEX.SIE_NINEGRID_View) view3,
                (TALSAVEX.SIE_MPR_Orientation) ori1, (TALSAVEX.SIE_MPR_Orientation) ori2,
                (TALSAVEX.SIE_MPR_Orientation) ori3);
        }

        public static void SetNegative(int windowHandle, [MarshalAs(UnmanagedType.U1)] bool select)
        {
            // select is forwarded as is; true requests the negative display.
            Module1.SI_SetNegative(windowHandle, select);
        }
        /// <summary>
        /// 动态影像导出
        /// </summary>
        /// <param name="windowHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="path"> 导出路径(文件夹)</param>
        /// <param name="png"> 是否导出png图片</param>
        /// <param name="video"> 是否导出视频</param>
        /// <param name="rate"> 视频帧率</param>
        /// <param name="type"> 采集视图</param>
        unsafe public static void ExportSeries(int windowHandle, string path, [MarshalAs(UnmanagedType.U1)] bool png, [MarshalAs(UnmanagedType.U1)] bool video, int rate, SIECaptureView type)
        {

            // The capture-view enum is converted first so that it can be passed by value to the
            // native call.
            TALSAVEX.SIE_CaptureView viewType = (TALSAVEX.SIE_CaptureView) type;
            // The output folder is copied into unmanaged UTF-16 memory before the call.
            char* pathPtr = (char*) Marshal
                .StringToHGlobalUni(path)
                .ToPointer();
            // png and video are independent flags, so both, either or neither can be requested;
            // rate is forwarded unchanged. ExportSeriesStop uses the same handle to end the
            // export.
            Module1.SI_ExportSeries(windowHandle, pathPtr, png, video, rate, viewType);
        }

        public static void ExportSeriesStop(int windowHandle)
        {
            // Pairs with ExportSeries on the same handle.
            Module1.SI_ExportSeriesStop(windowHandle);
        }

        public static void SetSyncAllZoom(int windowHandle, [MarshalAs(UnmanagedType.U1)]bool sync)
        {
            // sync is forwarded as is and controls zoom synchronisation for the view.
            Module1.SI_SetSyncAllZoom(windowHandle, sync);
        }
        /// <summary>
        /// 导出dicom序列
        /// </summary>
        unsafe public static void ExportSeriesDicom(int windowHandle, string path, SIECaptureView type)
        {
            // Converts the capture-view enum the same way ExportSeries does.
            TALSAVEX.SIE_CaptureView viewType = (TALSAVEX.SIE_CaptureView)type;
            // The destination path is copied into unmanaged UTF-16 memory.
            char* pathPtr = (char*)Marshal
                .StringToHGlobalUni(path)
                .ToPointer();
            // Unlike ExportSeries, this takes no format or frame-rate options; the output is
            // DICOM.
            Module1.SI_ExportSeries2DICOM(windowHandle, pathPtr, viewType);
        }

        /// <summary>
        /// 开启精准测量
        /// </summary>
        public static void SetAdvancedTuchEnabled([MarshalAs(UnmanagedType.U1)]bool turn)
        {
            // Takes no handle, so the setting is not tied to a single view.
            Module1.SI_SetAdvancedTuchEnabled(turn);
        }

        /// <summary>
        /// 设置视图的ROI字体大小
        /// </summary>
        /// <param name="windowHandle">视图窗口句柄</param>
        /// <param name="fontSize">字体大小</param>
        public static void SetRoiFontSize(int windowHandle, int fontSize)
        {
            // The size is an int and is forwarded without range checks.
            Module1.SI_SetRoiFontSize(windowHandle, fontSize);
        }

        public static void ManualRegistration(int viewHandle)
        {
            // Starts manual registration on the view. LoadRegistrationResultInfo must be called
            // before this step.
            Module1.SI_ManualRegistration(viewHandle);
        }
        public static void StopRegistration(int viewHandle)
        {
        }

        public static void ResetRegistration(int viewHandle)
        {
            // Resets registration on the view through SI_ResetRegistration.
            Module1.SI_ResetRegistration(viewHandle);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GetMPRObliqueState(int viewHandle)
        {
            // The native result is already a bool and is returned directly, unlike ValidateUnit,
            // which converts an int.
            return Module1.SI_GetMPRObliqueState(viewHandle);
        }

        public static void SetRoiArrowSize(int viewHandle, int size)
        {
            // SetRoiArrowConfig sets the arrow's length, angle and line width together.
            Module1.SI_SetRoiArrowSize(viewHandle, size);
        }

        public static void ShowDicomOverlay(int viewHandle, [MarshalAs(UnmanagedType.U1)] bool show)
        {
            // This native entry takes the bool directly, while ShowOverlay splits its bool into
            // separate show and hide calls.
            Module1.SI_ShowDicomOverlay(viewHandle, show);
        }

        /// <summary>
        /// 设置预设参数
        /// </summary>
        /// <param name="viewHandle"> view句柄</param>
        /// <param name="id"> 预设id</param>
        unsafe public static void SetVRPresets(int viewHandle,string id)
        {
            // The preset id is copied into unmanaged UTF-16 memory.
            var idPtr = Marshal.StringToHGlobalUni(id).ToPointer();
            // The id pointer is valid only during this call, because it is freed on the next line.
            Module1.SI_SetVRPresets(viewHandle,(char*)idPtr);
            // The buffer is freed right after the native call returns, so the native side must
            // copy the id if it needs it later.
            Marshal.FreeHGlobal((IntPtr)idPtr);
        }

        /// <param name="windowHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        public static void CreateSphereBrush(int windowHandle)
        {
            // Starts a sphere brush on the view; FinishedSphereBrush ends it with an ROI type.
            Module1.SI_CreateSphereBrush(windowHandle);
        }

        /// <summary>
        /// 设置球笔的ROI类型（画VOI或分割）
        /// </summary>
        /// <param name="viewHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="type"> ROI类型</param>
        public static void FinishedSphereBrush(int viewHandle,SIEROIType type) 
        {
            // The ROI type is cast by value to TALSAVEX.SIE_ROIType.
            Module1.SI_FinishedSphereBrush(viewHandle,(TALSAVEX.SIE_ROIType)type);

        }

        public static void SetSphereBrush3D(int viewHandle, [MarshalAs(UnmanagedType.U1)] bool is3D)
        {
            // is3D is forwarded unchanged.
            Module1.SI_SetSphereBrush3D(viewHandle,is3D);
        }

        /// <summary>
        /// 设置用分割id选中一个分割
        /// </summary>
        /// <param name="viewHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="id"> 分割id</param>
        /// <param name="isSelected">  分割选中（true）,分割未选中（false）</param>
        public static void SelectSegmentbyID(int viewHandle, int id, [MarshalAs(UnmanagedType.U1)] bool isSelected)
        {
            // isSelected chooses between selecting and deselecting the segment with this id.
            Module1.SI_SelectSegmentbyID(viewHandle, id, isSelected);
        }

        /// <summary>
        /// 导出分割(nrrd格式)
        /// </summary>
        /// <param name="viewHandle">Handle of the view.</param>
        /// <param name="filePath">The file path.</param>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public static bool ExortSegment2Nrrd(int viewHandle, string filePath)
        {
            // The file path is copied into unmanaged UTF-16 memory.
            var ptr = Marshal.StringToHGlobalUni(filePath).ToPointer();
            // The native bool result is kept so it can be returned after the buffer is freed.
            bool result = Module1.SI_ExortSegment2Nrrd(viewHandle, (char*)ptr);
            // The buffer is freed before returning, so the native side must not keep the path
            // pointer.
            Marshal.FreeHGlobal((IntPtr)ptr);
            return result;
        }

        /// <summary>
        /// 设置VOI裁剪类型
        /// </summary>
        /// <param name="viewHandle">view句柄</param>
        /// <param name="cutterType">裁剪类型+1</param>
        public static void SetVOICutterType(int viewHandle, VOICutterType cutterType)
        {
            // The enum's numeric value is passed as an int, so the order of the enum members
            // decides what the native side receives.
            Module1.SI_SetVOICutterType(viewHandle, (int)cutterType);
        }

        public static void SetCrosslineWidth(int viewHandle, double width)
        {
            // Unlike the ROI line width, the crossline width is a double.
            Module1.SI_SetCrosslineWidth(viewHandle,width);
        }

        /// <summary>
        /// 设置视图的ROI线宽
        /// </summary>
        /// <param name="viewHandle">视图窗口句柄</param>
        public static void SetRoiLineWidth(int viewHandle, int width)
        {
            // The width is an int and is forwarded unchanged.
            Module1.SI_SetRoiLineWidth(viewHandle, width);
        }

        public static void SetSphereBrushRadius(double radius)
        {
            // Takes no handle, so the radius is not set per view here.
            Module1.SI_SetSphereBrushRadius(radius);
        }

        public static void SetSphereIsEraser(int windowHandle,[MarshalAs(UnmanagedType.U1)] bool isEraser)
        {
            // isEraser switches the sphere brush between drawing and erasing on this view.
            Module1.SI_SetSphereIsEraser(windowHandle, isEraser);
        }

        public static void Remove3DROIbyID(int viewHandle,int id,SIE3DROIType type) 
        {
            // Both the id and the 3D ROI type are needed to pick which ROI to remove; the type is
            // cast by value.
            Module1.SI_Remove3DROIbyID(viewHandle, id,(TALSAVEX.SIE_3DROI_Type)type);
        }

        unsafe public static void SetSegmentDescriptionbyID(int viewHandle, int id, string desc) 
        {
          
            // The description is copied into unmanaged UTF-16 memory.
            var ptr = Marshal.StringToHGlobalUni(desc).ToPointer();
            // Passes the segment id together with the description pointer.
            Module1.SI_SetSegmentDescriptionbyID(viewHandle, id, (char*)ptr);
        }

        /// <summary>
        /// 更改VOI切除类型
        /// </summary>
        public static void SetVOICutterTypeByID(int viewHandle, int id, VOICutterType cutterType) 
        {
            
            // The per-segment form of SetVOICutterType; the enum value is again sent as an int.
            Module1.SI_SetVOICutterTypeByID(viewHandle, id, (int)cutterType);
        }

        public static void RemoveCurrentBrushVOI(int windowHandle)
        {
            // Removes the current brush VOI on the view.
            Module1.SI_RemoveCurrentBrushVOI(windowHandle);
        }

        public static void SetSegmentVisiblebyID(int viewHandle, int id, [MarshalAs(UnmanagedType.U1)] bool bVisible) 
        {
            // bVisible is forwarded unchanged and shows or hides the segment with this id.
            Module1.SI_SetSegmentVisiblebyID(viewHandle, id,bVisible);
        }
        public static void SetDicomTagAnonymization(int viewHandle, [MarshalAs(UnmanagedType.U1)] bool bTurn)
        {
            // bTurn switches DICOM tag anonymization on or off for the view.
            Module1.SI_SetDicomTagAnonymization(viewHandle,bTurn);
        }
        /// <summary>
        ///隐私dicom标签
        /// </summary>
        public static void AddPrivacyDicomTag(int viewHandle, int groupNumber, int elementNumber)
        {
            // The DICOM tag is given as separate group and element numbers, both ints.
            Module1.SI_AddPrivacyDicomTag(viewHandle, groupNumber, elementNumber);
        }
        /// <summary>
        /// 创建CPR浏览器
        /// </summary>
        /// <param name="windowSafeHWND">窗口句柄</param>
        unsafe public static int CreateCPRBrowser(IntPtr windowSafeHWND)
        {
            // Returns the handle that the CPR setters and exports expect.
            return Module1.SI_CreateViewCPR((HWND__*)windowSafeHWND.ToPointer());
        }
        /// <summary>
        /// 设置CPRview鼠标事件
        /// </summary>
        /// <param name="windowHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        public static void SetCPRBrowserViewMouseAction(int windowHandle, SIEMouseButton button, SIECPRMouseAction action)
        {
            // CPR views have their own mouse-action enum, which is cast by value to
            // TALSAVEX.SIE_CPRMouseAction.
            Module1.SI_SetCPRViewMouseAction(windowHandle, (TALSAVEX.SIE_MouseButton) button,
                (TALSAVEX.SIE_CPRMouseAction) action);
        }
        /// <summary>
        /// 设置CPR重建方法模式
        /// </summary>
        /// <param name="viewHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        public static void SetCPRReconAlgorithm(int viewHandle, SIECPRReconAlgorithm type)
        {
            // The algorithm enum is cast by value to TALSAVEX.SIE_CPRReconAlgorithm.
            Module1.SI_SetCPRReconAlgorithm(viewHandle, (TALSAVEX.SIE_CPRReconAlgorithm)type);
        }
        /// <summary>
        /// 清理CPR重建结果
        /// </summary>
        /// <param name="viewHandle"> view句柄</param>
        public static void ClearCPRReconResult(int viewHandle) {
            // Clears the CPR reconstruction result on the view.
            Module1.SI_ClearCPRReconResult(viewHandle);
        }
        /// <summary>
        /// 开启CPR抗锯齿功能
        /// </summary>
        /// <param name="turn"> true:开启，flase：关闭</param>
        public static  void SetAntiSawtoothEnable([MarshalAs(UnmanagedType.U1)]bool turn)
        {
            // Takes no handle, so the setting is not scoped to one view here.
            Module1.SI_SetAntiSawtoothEnable(turn);
        }
        /// <summary>
        /// 保存配准的结果
        /// </summary>
        /// <param name="viewhandle"> view句柄</param>
        /// <param name="filePath"> 文件路径</param>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public static bool SaveRegistrationResultInfo(int viewhandle, string filePath)
        {
            // The file path is copied into unmanaged UTF-16 memory.
            var ptr = Marshal.StringToHGlobalUni(filePath).ToPointer();
            // The result is captured before the buffer is released.
            bool result = Module1.SI_SaveRegistrationResultInfo(viewhandle, (char*)ptr);
            // The buffer is freed once the native call returns.
            Marshal.FreeHGlobal((IntPtr)ptr);
            // Returns the native success flag unchanged.
            return result;
        }
        /// <summary>
        /// 读取配准的结果，此方法要在进入配准之前设置
        /// </summary>
        /// <param name="viewhandle">view句柄</param>
        /// <param name="filePath">文件路径</param>
        unsafe public static int LoadRegistrationResultInfo(int viewhandle, string filePath)
        {
            // The file path is copied into unmanaged UTF-16 memory.
            var ptr = Marshal.StringToHGlobalUni(filePath).ToPointer();
            // The native int result is kept and returned after the buffer is freed.
            int index = Module1.SI_LoadRegistrationResultInfo(viewhandle, (char*)ptr);
            // The buffer is freed before returning.
            Marshal.FreeHGlobal((IntPtr)ptr);
            return index;
        }
        /// <summary>
        /// 根据id设置分割的ThresholdType
        /// </summary>
        /// <param name="viewHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="id">分割id</param>
        /// <param name="thresholdType">分割阈值类型类型+1</param>
        public static void SetThresholdTypeByID(int viewHandle, int id, int thresholdType)
        {
            // thresholdType is a raw int and is not converted here.
            Module1.SI_SetThresholdTypeByID(viewHandle, id, thresholdType);
        }
        /// <summary>
        /// 显示灰度栏
        /// </summary>
        /// <param name="viewHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="bShow">显示灰度栏（true）,隐藏灰度栏（flase） </param>
        public static void ShowGreyBar(int viewHandle,[MarshalAs(UnmanagedType.U1)] bool bShow)
        {
            // bShow is forwarded unchanged and shows or hides the grey bar.
            Module1.SI_ShowGreyBar(viewHandle, bShow);
        }
        /// <summary>
        ///导出CPR序列
        /// </summary>
        /// <param name="viewHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="path">图像输出路径 </param>
        /// <returns>导出成功(true),导出失败(false)</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public static bool ExportCPRSeries(int viewHandle, string path)
        {
            // The output path is copied into unmanaged UTF-16 memory.
            var ptr = Marshal.StringToHGlobalUni(path).ToPointer();
            // Progress of type SISExportCPRSeriesProgess is delivered through the fourth callback
            // registered in the constructor.
            Module1.SI_ExportCPRSeries(viewHandle, (char*)ptr);
            return true;
        }
        /// <summary>
        /// 重建控制点的移动，将结果恢复到上次重建的结果
        /// </summary>
        /// <param name="viewHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        public static void RestoreToLastCPRResult(int viewHandle) 
        {
            // Restores the view to the last CPR reconstruction result.
            Module1.SI_RestoreToLastCPRResult(viewHandle);
        }
        /// <summary>
        ///删除cpr结果的控制点
        /// </summary>
        /// <param name="windowHandle"> 调用SI_CreateBrowser返回的窗口句柄</param>
        public static void DeleteCPRControlPoint(int windowHandle)
        {
            // Removes a CPR control point on the view; RestoreToLastCPRResult is the related call.
            Module1.SI_DeleteCPRControlPoint(windowHandle);
        }
        /// <summary>
        /// 设置箭头大小
        /// </summary>
        /// <param name="windowHandle">调用SI_CreateBrowser返回的窗口句柄</param>
        /// <param name="arrowLen">箭头长度</param>
        /// <param name="arrAngle">箭头角度</param>
        /// <param name="lineWidth">箭头线宽度</param>
        public static void SetRoiArrowConfig(int windowHandle, int arrowLen, int arrAngle, int lineWidth)
        {
            // Length, angle and line width are all ints and are passed in that order.
            Module1.SI_SetRoiArrowConfig(windowHandle, arrowLen, arrAngle, lineWidth);
        }
        /// <summary>
        /// A parameterless event; raise_OnMouseDBClicked is its protected raiser.
        /// </summary>
        public event Action OnMouseDBClicked;

        /// <summary>
        /// Raises the on mouse db clicked.
        /// </summary>
        protected void raise_OnMouseDBClicked() => OnMouseDBClicked?.Invoke();

        /// <summary>
        /// Carries the handle of the view that the notification came from.
        /// </summary>
        public event Action<int> NotifyLocationSeriesSelected;

        /// <summary>
        /// Raises the notify location series selected.
        /// </summary>
        protected void raise_NotifyLocationSeriesSelected(int windowHandle) => NotifyLocationSeriesSelected?.Invoke(windowHandle);

        /// <summary>
        /// Receives the struct built by the first constructor lambda: the view, the current index
        /// and maxNumber.
        /// </summary>
        public event Action<SISImageIndex> NotifySeriesImageIndex;

        /// <summary>
        /// Raises the notify series image index.
        /// </summary>
        protected void raise_NotifySeriesImageIndex(SISImageIndex index) => NotifySeriesImageIndex?.Invoke(index);

        /// <summary>
        /// Receives width and level only; the struct holds no view handle.
        /// </summary>
        public event Action<SISStatusWWWL> NotifySeriesWWWL;


        /// <summary>
        /// Raises the notify series WWWL.
        /// </summary>
        protected void raise_NotifySeriesWWWL(SISStatusWWWL wwwl) => NotifySeriesWWWL?.Invoke(wwwl);
        /// <summary>
        /// Receives progress, the finished flag and the error code from the third constructor
        /// lambda.
        /// </summary>
        public event Action<SISExportSeriesProgess> NotifyExportSeriesPorgess;

        /// <summary>
        /// Raises the notify export series porgess.
        /// </summary>
        protected void raise_NotifyExportSeriesPorgess(SISExportSeriesProgess progress) => NotifyExportSeriesPorgess?.Invoke(progress);

        /// <summary>
        /// Raised through raise_NotifyROI3DSelected with a SISStatusROI3DSelected value.
        /// </summary>
        public event Action<SISStatusROI3DSelected> NotifyROI3DSelected;

        /// <summary>
        /// Raises the notify ROI3 d selected.
        /// </summary>
        protected void raise_NotifyROI3DSelected(SISStatusROI3DSelected selected) => NotifyROI3DSelected?.Invoke(selected);

        /// <summary>
        /// Raised through raise_NotifyUpdataSegmentList with a SISEventSegmentList value.
        /// </summary>
        public event Action<SISEventSegmentList> NotifyUpdataSegmentList;

        /// <summary>
        /// Raises the notify updata segment list.
        /// </summary>
        protected void raise_NotifyUpdataSegmentList(SISEventSegmentList segments) => NotifyUpdataSegmentList?.Invoke(segments);
        /// <summary>
        /// Like NotifyExportSeriesPorgess, but its struct also carries a total.
        /// </summary>
        public event Action<SISExportCPRSeriesProgess> NotifyExportCPRSeriesPorgess;

        /// <summary>
        /// Raises the notify export CPR series porgess.
        /// </summary>
        protected void raise_NotifyExportCPRSeriesPorgess(SISExportCPRSeriesProgess progress) => NotifyExportCPRSeriesPorgess?.Invoke(progress);

        /// <summary>
        /// Passes the handle on to NotifyLocationSeriesSelected; with no subscribers, the
        /// null-conditional raise does nothing.
        /// </summary>
        private void NotifyLocationSeriesSelectedCallBack(int windowHandle)
        {
            raise_NotifyLocationSeriesSelected(windowHandle);
        }

        /// <summary>
        /// Called by the first constructor lambda and re-raises the struct unchanged.
        /// </summary>
        private void NotifySeriesImageIndexCallBack(SISImageIndex index)
        {
            raise_NotifySeriesImageIndex(index);
        }

        /// <summary>
        /// Called by the width/level lambda and forwards its struct unchanged.
        /// </summary>
        private void NotifySeriesWWWLCallBack(SISStatusWWWL wwwl)
        {
            raise_NotifySeriesWWWL(wwwl);
        }

        /// <summary>
        /// Called by the third constructor lambda and forwards its struct unchanged.
        /// </summary>
        private void NotifyExportSeriesPorgessCallBack(SISExportSeriesProgess progress)
        {
            raise_NotifyExportSeriesPorgess(progress);
        }
          
        /// <summary>
        /// Forwards the selection struct to NotifyROI3DSelected.
        /// </summary>
        private void NotifyROI3DSelectedCallBack(SISStatusROI3DSelected selected)
        {
            raise_NotifyROI3DSelected(selected);
        }

        /// <summary>
        /// Called by the fourth constructor lambda and forwards its struct unchanged.
        /// </summary>
        private void NotifyExportCPRSeriesPorgessCallBack(SISExportCPRSeriesProgess progress)
        {
            raise_NotifyExportCPRSeriesPorgess(progress);
        }

        /// <summary>
        /// Forwards the segment list to NotifyUpdataSegmentList.
        /// </summary>
        private void UpdataSegmentListCallBack(SISEventSegmentList segments)
        {
            raise_NotifyUpdataSegmentList(segments);
        }


    }
}
