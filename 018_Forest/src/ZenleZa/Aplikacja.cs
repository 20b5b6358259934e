/*
 * Declares an embedded, type-equivalent COM interop application interface whose default member is
 * a read-only Baza object, obtained through dispatch id 0 and marshalled as an interface pointer.
 */
namespace ZenleZa {
    using Microsoft.Win32;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    [ComImport()]
    [Guid("F86219C4-E1C0-47A7-BC55-3C0D03761F3D")]
    [DefaultMember("Baza")]
    [TypeIdentifier()]
    public interface Aplikacja : _GTA {

        [DispId(0)]
        ZenleZa.Baza Baza { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
