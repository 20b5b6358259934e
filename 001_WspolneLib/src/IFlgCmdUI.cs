/*
 * Declares a COM interface, identified by its GUID and called through the IUnknown vtable. Through
 * it a command's check, radio, enabled and text state are set, and its menu and window handles, ID
 * and index are read back. Every member is implemented on the native side, and the runtime maps
 * each one to a vtable slot in declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WspolneLib
{
    [ComImport, ComConversionLoss, Guid("3A9140BC-E469-4837-A850-D268139ACFF9"), InterfaceType(1)]
    public interface IFlgCmdUI
    {
        /// <summary>
        /// The flag is a plain 32-bit int, not bool, so it crosses as exactly the 4-byte value the
        /// caller gives, with no VARIANT_BOOL conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCheck([In] int fOn);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetRadio([In] int fOn);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Enable([In] int fOn);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetText([In, MarshalAs(UnmanagedType.BStr)] string bstrText);

        /// <summary>
        /// Handles come back as raw IntPtr values with no wrapping; the wireHMENU alias only
        /// records the type-library name and does not change marshaling.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("WspolneLib.wireHMENU")]
        IntPtr GetMenu();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("WspolneLib.wireHMENU")]
        IntPtr GetSubMenu();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("WspolneLib.wireHWND")]
        IntPtr GetOther();

        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        uint GetIndex();

    }
}
