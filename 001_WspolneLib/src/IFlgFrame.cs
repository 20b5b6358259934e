/*
 * Declares the COM interface for a frame window that accepts menus, toolbar buttons and
 * status-pane items, switches or reports the active service view, and controls timers. It extends
 * IFlgWnd, but for an imported IUnknown-based interface the runtime builds this interface's vtable
 * only from the members declared here, after IUnknown's three slots. Reordering, inserting or
 * removing a member therefore routes every later call to a different native method.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WspolneLib
{
    [ComImport, Guid("DD95F89F-215B-47C6-AA41-14FC0AD5F00C"), InterfaceType(1)]
    public interface IFlgFrame : IFlgWnd
    {
        /// <summary>
        /// The window handle is written to an out parameter as a raw IntPtr, so nothing on the
        /// managed side tracks or releases it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetWindow([Out, ComAliasName("WspolneLib.wireHWND")] out IntPtr phwnd);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ContextSensitiveHelp([In] int fEnterMode);

        /// <summary>
        /// The handle struct is passed by reference, so the native side receives a pointer to a
        /// _RemotableHandle that the caller has to fill in.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddMenu([In, ComAliasName("WspolneLib.wireHMENU")] 
            ref _RemotableHandle hMenu);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddToolItem([In] uint uID, [In, ComAliasName("WspolneLib.wireHBITMAP")]
            ref _userHBITMAP hBitmap,
            [In, ComAliasName("WspolneLib.wireHMENU")] ref _RemotableHandle hDropMenu,
            [In, MarshalAs(UnmanagedType.BStr)] string bstrText, [In] uint style);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddPaneItem([In] uint uID, [In, MarshalAs(UnmanagedType.BStr)] string bstrText,
             [In] uint style);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ActivateService([In, MarshalAs(UnmanagedType.Interface)] IFlgServiceView pServiceView);

        /// <summary>
        /// The CLSID travels as a GUID by value and vCtx as a VARIANT, where a null argument
        /// becomes VT_EMPTY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ActivateServiceCLSID([In] Guid clsidServiceView,
             [In, MarshalAs(UnmanagedType.Struct)] object vCtx);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IFlgServiceView GetActiveService();

        /// <summary>
        /// These bool parameters use the COM interop default of VARIANT_BOOL, unlike the int flags
        /// used elsewhere in this library.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnableSMSTimers([In] bool bEnableSend,
            [In] bool bEnableSync);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void RestartMITimers();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ZamknijSesjeKasowa();
    }
}
