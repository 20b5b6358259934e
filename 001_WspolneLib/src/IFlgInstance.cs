/*
 * Declares the main COM interface of the host instance. It covers configuration and parameter
 * lookup, service refresh, license and version right checks with their tooltips, info tips and
 * news, profile storage, trigger error text, and access to the frame, application object and
 * progress indicator. Calls go through the IUnknown vtable in declaration order, and that order
 * includes the two property getters placed between the methods, so no member can be moved without
 * misrouting calls. Because PreserveSig is not applied, a failing HRESULT is raised as an
 * exception, success codes are dropped, and each C# return value is the native [retval] argument.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WspolneLib
{
    [ComImport, Guid("A77B4B28-58E5-46AC-9858-C4050FA96FC3"), InterfaceType(1), TypeLibType(256)]
    public interface IFlgInstance
    {
        /// <summary>
        /// Nothing is returned, so the caller learns the outcome only from whether the call throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsServiceBanned([MarshalAs(UnmanagedType.BStr)] string bstrServiceProgID);

        /// <summary>
        /// The node comes back as an IDispatch-backed runtime callable wrapper typed as object, so
        /// its members are reached by late binding or by casting to a known interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetConfigNode([In, MarshalAs(UnmanagedType.BStr)] string bstrNode);

        /// <summary>
        /// The refresh kind crosses as the FlgRefreshType enum's underlying value, and the context
        /// crosses as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RefreshAllServices([In] Guid clsid, [In, ComAliasName("WspolneLib.FlgRefreshType")] FlgRefreshType rt,
         [In, MarshalAs(UnmanagedType.Struct)] object vCtx);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetParam([In] uint lType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetParamFromDb([In] uint lType);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void About();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Errors();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Events();

        /// <summary>
        /// pfOn is a VARIANT_BOOL passed by reference, so its value on entry is also sent, and
        /// whatever the callee writes is copied back into the caller's variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsDemo(ref bool pfOn);

        /// <summary>
        /// The info text arrives through an out BSTR, which the marshaler converts to a string
        /// before freeing the native copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RightCheck([In] int upid,
            [MarshalAs(UnmanagedType.BStr)] out string pbszInfo);

        /// <summary>
        /// Unlike the handles returned as IntPtr, window handles given to this interface go in as
        /// references to _RemotableHandle, so callers must build that struct.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RightShowTip([In] int upid, [In, ComAliasName("WspolneLib.wireHWND")]
            ref _RemotableHandle hWnd);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ProgramVersionRightCheck([In] int lVerFrom, 
            
            [MarshalAs(UnmanagedType.BStr)] out string pbszInfo);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ProgramVersionRightCheckForApp([In] uint dwProgId, [In] int lVerFrom,
      [MarshalAs(UnmanagedType.BStr)] out string pbszInfo);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ProgramVersionRightShowTip([In] int lVerFrom, 
            [In, ComAliasName("WspolneLib.wireHWND")]
            ref _RemotableHandle hWnd);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ProgramVersionRightShowTipForApp([In] uint dwProgId, [In] int lVerFrom, 
            [In, ComAliasName("WspolneLib.wireHWND")]
            ref _RemotableHandle hWnd);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void BonusVersionRightCheck([In] int lBonusId, [In] int lVerFrom, 
            
            [MarshalAs(UnmanagedType.BStr)] out string pbszInfo);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void BonusVersionRightShowTip([In] int lBonusId, [In] int lVerFrom, 
            [In, ComAliasName("WspolneLib.wireHWND")]
            ref _RemotableHandle hWnd);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void BonusStatusShow([In] int lBonusId, [In] int lVerFrom, 
            [In, ComAliasName("WspolneLib.wireHWND")]
            ref _RemotableHandle hWnd);

        /// <summary>
        /// Only the address of arrBonusIds is passed. If the callee reads lBonusCnt values from
        /// that address, the caller has to pass a reference to the first element of an int array
        /// holding at least that many entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BonusVersionRightShowTipEx([In] ref int arrBonusIds, [In] int lBonusCnt, [In] int lVerFrom,
             [In, ComAliasName("WspolneLib.wireHWND")]
            ref _RemotableHandle hWnd);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void BonusStatusShowEx([In] ref int arrBonusIds, [In] int lBonusCnt, [In] int lVerFrom, 
            [In, ComAliasName("WspolneLib.wireHWND")]
            ref _RemotableHandle hWnd);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowInfoTipOnPoint([In, MarshalAs(UnmanagedType.BStr)] string bstrInfoTitle, [In, MarshalAs(UnmanagedType.BStr)] string bstrInfoText, [In] int x, [In] int y);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowInfoTip([In, MarshalAs(UnmanagedType.BStr)] string bstrInfoTitle, [In, MarshalAs(UnmanagedType.BStr)] string bstrInfoText, [In, ComAliasName("WspolneLib.wireHWND")]
            ref _RemotableHandle hCtrlWnd);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowInfoTipEx([In, MarshalAs(UnmanagedType.BStr)] string bstrInfoTitle, [In, MarshalAs(UnmanagedType.BStr)] string bstrInfoText, [In, MarshalAs(UnmanagedType.BStr)] string bstrInfoEx, [In, ComAliasName("WspolneLib.wireHWND")]
            ref _RemotableHandle hCtrlWnd);

        /// <summary>
        /// Both the object identifier and the context are converted to VARIANTs from their .NET
        /// types, while flags goes across as a raw uint.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowInfoObject([In, MarshalAs(UnmanagedType.Struct)] object vObjectGT,
            [In, MarshalAs(UnmanagedType.Struct)] object vCtx, uint flags);

        /// <summary>
        /// Takes the same inputs as ShowInfoObject and returns the result VARIANT converted to a
        /// .NET object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetInfoObject([In, MarshalAs(UnmanagedType.Struct)] object vObjectGT, [In, MarshalAs(UnmanagedType.Struct)] object vCtx, [In] uint flags);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void News([In, MarshalAs(UnmanagedType.BStr)] string bstrNewsTitle, [In, MarshalAs(UnmanagedType.BStr)] string bstrNewsText);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void MonitorStart();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void MonitorStop();

        /// <summary>
        /// pvValue is an in/out VARIANT: the caller's current value is sent, and whatever the
        /// callee stores replaces it on return.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProfileVariant([MarshalAs(UnmanagedType.BStr)] string bstrSection, [MarshalAs(UnmanagedType.BStr)] string bstrEntry, [MarshalAs(UnmanagedType.Struct)] ref object pvValue);

        /// <summary>
        /// The VARIANT type stored follows the .NET type of vValue, for example an int becomes
        /// VT_I4 and a string becomes VT_BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void WriteProfileVariant([MarshalAs(UnmanagedType.BStr)] string bstrSection, [MarshalAs(UnmanagedType.BStr)] string bstrEntry, [MarshalAs(UnmanagedType.Struct)] object vValue);

        /// <summary>
        /// The CLSID is the native [retval] GUID, copied back as a Guid struct.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        Guid GetWizardCLSID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IFlgFrame GetFrame();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetApplication();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsAnyPreviewVisible();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SupportCR(ref bool pvbSupported);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsGtNetSupported();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsAutomated();

        /// <summary>
        /// Each bool return here is a VARIANT_BOOL [retval] that the marshaler converts to a .NET
        /// bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsLoginInfoCompleted();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsMainWindowVisible();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsAutoUpdateWaluty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsAutoUpdatePodatkowe();

        [MethodImpl(MethodImplOptions.InternalCall)]
        bool UseServerCursor();

        /// <summary>
        /// A null string crosses as a null BSTR rather than an empty one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetLastTriggerError([In, MarshalAs(UnmanagedType.BStr)] string bstrVal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLastTriggerError();

        /// <summary>
        /// The Ex forms add two VARIANT context arguments to GetParam and GetParamFromDb, and a
        /// null for either marshals as VT_EMPTY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetParamEx([In] uint lType, [In, MarshalAs(UnmanagedType.Struct)] object vTypeCtx1, [In, MarshalAs(UnmanagedType.Struct)] object vTypeCtx2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetParamFromDbEx([In] uint lType, [In, MarshalAs(UnmanagedType.Struct)] object vTypeCtx1, [In, MarshalAs(UnmanagedType.Struct)] object vTypeCtx2);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ClearParamCache();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RefreshAllServicesFromThread([In] Guid clsid, [In, ComAliasName("WspolneLib.FlgRefreshType")] FlgRefreshType rt, [In, MarshalAs(UnmanagedType.Struct)] object vCtx);

        /// <summary>
        /// Each property getter takes one vtable slot at the position where it is declared, and its
        /// DispId is not used for calls through this IUnknown-based interface.
        /// </summary>
        [DispId(0x60010030)]
        bool IsSfera { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// The progress indicator is returned as an interface pointer wrapped in an IFlgProgress
        /// runtime callable wrapper.
        /// </summary>
        [DispId(0x60010031)]
        IFlgProgress FlgProgress { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsAutoUpdateWalutyEbc();

        /// <summary>
        /// message, wParam and lParam are passed by value as 32-bit integers exactly as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PostMessageToMainWindow([In] uint message, [In, ComAliasName("WspolneLib.UINT_PTR")] uint wParam, [In, ComAliasName("WspolneLib.LONG_PTR")] int lParam);
    }

}
