/*
 * Declares the COM interface for an object's lifecycle hooks: editing in a window, initialising a
 * new object, callbacks after fetch, duplicate, lock and unlock, and validation. Its members map
 * to vtable slots in declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WspolneLib
{
    [ComImport, Guid("C0B21D08-6C71-489B-AF4D-A451BC9BC912"), InterfaceType(1)]
    public interface IFlgObjActions
    {
        /// <summary>
        /// The int result is the native [retval] value, not the HRESULT, which instead becomes an
        /// exception on failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int FlgObjEdit([In, ComAliasName("WspolneLib.wireHWND")] ref _RemotableHandle hWnd);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void FlgObjInitNew([In, MarshalAs(UnmanagedType.Struct)] object vCtx);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void FlgObjPostFetch([In, MarshalAs(UnmanagedType.Struct)] object vCtx);

        /// <summary>
        /// The source identifier is converted to a VARIANT from whatever .NET value the caller
        /// supplies.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FlgObjPostDuplicate([In, MarshalAs(UnmanagedType.Struct)] object vIdSrc);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void FlgObjPostLock();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void FlgObjPostUnlock();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void FlgObjOnValidate();

    }
}
