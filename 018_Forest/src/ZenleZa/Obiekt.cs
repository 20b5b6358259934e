/*
 * Declares a type-equivalent COM interface exposing an Identyfikator marshalled as a VARIANT, plus
 * two enums whose integer values cross COM unchanged, so their numbers must stay fixed.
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
    [Guid("BA01B97F-46CE-4927-B5C9-7F27D698132E")]
    [DefaultMember("Identyfikator")]
    [TypeIdentifier()]
    public interface DanePodmiotu : _Obiekt {

        [DispId(0)]
        object Identyfikator { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [DispId(0)] [return: MarshalAs(UnmanagedType.Struct)] get; }
    }

    /// <summary>
    /// The scope Guid and name let the runtime treat this local enum as the same type as the one
    /// with that identity in other assemblies.
    /// </summary>
    [TypeIdentifier("f1e91071-83cc-4766-90ba-e038b005ace5", "InsERT.AutentykacjaEnum")]
    public enum AutentykacjaEnum {

        gtaAutentykacjaMieszana = 0,

        gtaAutentykacjaWindows = 1,
    }

    [TypeIdentifier("f1e91071-83cc-4766-90ba-e038b005ace5", "InsERT.DokFinTypEnum")]
    public enum DokFinTypEnum {

        gtaDokFinTypKP = 17,

        gtaDokFinTypKW = 18,

        gtaDokFinTypBP = 19,

        gtaDokFinTypBW = 20,

        gtaDokFinTypNal = 39,

        gtaDokFinTypZob = 40,

        gtaDokFinTypSplNal = 41,

        gtaDokFinTypSplZob = 42,

        gtaDokFinTypRozKursDodat = 45,

        gtaDokFinTypRozKursUjemn = 46,

        // The cash documents in cash (cash in, cash out) are the KP and KW documents.
        gtaDokKasPrzychodowyGotowka = 17,

        /// <summary>
        /// Shares 18 with gtaDokFinTypKW, as the member above shares 17 with gtaDokFinTypKP, so
        /// turning 18 back into a name may yield either member.
        /// </summary>
        gtaDokKasRozchodowyGotowka = 18,
    }
}
