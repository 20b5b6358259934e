/*
 * Extends the connection-string interface with open, close and a read-only state, all reached
 * across COM through fixed dispatch ids, so ids and signatures must stay as the COM type expects.
 * The connection string is redeclared here with the same id.
 */
namespace ADODB {
    using Microsoft.Win32;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security.Permissions;
    
    [ComImport()]
    [Guid("00000550-0000-0010-8000-00AA006D2EA4")]
    [DefaultMember("ConnectionString")]
    [TypeIdentifier()]
    public interface _Connection : Connection15 {

        /// <summary>
        /// The new keyword hides the inherited declaration so calls through this interface bind
        /// here; both declarations use id 0, so they reach the same COM property.
        /// </summary>
        [DispId(0)]
        new string ConnectionString { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(0)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(5)]
        void Close();
        
        /// <summary>
        /// Every argument is optional: an omitted string is sent as an empty BSTR and an omitted
        /// Options as -1, and the callee alone decides what those defaults mean.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(10)]
        void Open([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(UnmanagedType.BStr)] [Optional] [DefaultParameterValue("")] string ConnectionString, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(UnmanagedType.BStr)] [Optional] [DefaultParameterValue("")] string UserID, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(UnmanagedType.BStr)] [Optional] [DefaultParameterValue("")] string Password, [System.Runtime.InteropServices.InAttribute()] [Optional] [DefaultParameterValue(-1)] int Options);

        [DispId(18)]
        int State { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(18)] get; }
    }
}
