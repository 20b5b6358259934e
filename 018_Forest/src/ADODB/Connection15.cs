/*
 * Declares, for COM interop, an embedded type-equivalent interface whose one member is the
 * connection string. It is read and written as a BSTR through dispatch id 0.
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
    [Guid("00000515-0000-0010-8000-00AA006D2EA4")]
    [DefaultMember("ConnectionString")]
    [TypeIdentifier()]
    public interface Connection15 : _ADO {

        /// <summary>
        /// DefaultMember names this property because it holds dispatch id 0, the default-value
        /// slot.
        /// </summary>
        [DispId(0)]
        string ConnectionString { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(0)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
    }
}
