/*
 * Declares an embedded, type-equivalent COM interop error interface exposing only a read-only
 * description string, fetched as a BSTR through dispatch id 0 and set as its default member.
 */
namespace ADODB {
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    [ComImport()]
    [Guid("00000500-0000-0010-8000-00AA006D2EA4")]
    [DefaultMember("Description")]
    [TypeIdentifier()]
    public interface Error {

        [DispId(0)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
