/*
 * Declares the COM interface of a progress indicator. It offers start and stop, ranged progress
 * advanced by steps, named tasks, description text, a beep, the indicator's window handle,
 * completion with a success flag, an icon index and a count. Members are called through vtable
 * slots in declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WspolneLib
{
    [ComImport, ComConversionLoss, Guid("51A08CB3-776A-4694-8C36-7CA84B6D953D"), InterfaceType(1)]
    public interface IFlgProgress
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Start();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Stop();

        /// <summary>
        /// lFrom and lTo are signed 32-bit values passed unchanged, and this declaration sets no
        /// relation between them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeginProgress([In, MarshalAs(UnmanagedType.BStr)] string bstrTask, [In] int lFrom, [In] int lTo);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Step([In] int lStep);

      [MethodImpl(MethodImplOptions.InternalCall)]
      void CompleteProgress();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void BeginTask([In, MarshalAs(UnmanagedType.BStr)] string bstrTask, [In] int lMode);

      [MethodImpl(MethodImplOptions.InternalCall)]
      void CompleteTask();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDescription([In, MarshalAs(UnmanagedType.BStr)] string bstr);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Beep(uint u);

        /// <summary>
        /// The window handle is written to an out IntPtr, with no managed wrapper or ownership
        /// attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSafeHwnd([Out, ComAliasName("WspolneLib.wireHWND")] out IntPtr hWnd);

        /// <summary>
        /// bSuccess is a 32-bit int rather than bool, so no VARIANT_BOOL conversion is applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CompleteProgress2([In] int bSuccess);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetIconSkin([In] uint lIndex);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCount([In] uint nCount);
    }

}
