/*
 * Declares managed views of COM interfaces, event delegates and enumerations so .NET code can call
 * objects implemented outside the runtime. Each interface is marked ComImport, so casting a COM
 * object to it makes the runtime call QueryInterface with that interface's Guid. Calls then go
 * through the vtable in declared member order, or, for dispatch-only interfaces, through IDispatch
 * by DispId. The two delegates match the event methods of ModulEvents, and the enums carry integer
 * values across the boundary unchanged. Nothing here holds state; all behavior lives in the COM
 * servers.
 */
namespace WspolneLib
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// Dispatch-only, so every call is late-bound through IDispatch::Invoke using the DispId;
    /// member order does not matter, but DispIds 1 and 2 must match what the server expects.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("C0906880-9FA6-4D05-A41F-DD635B2BD4A4")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4112)))]
    public interface ModulEvents
    {
        
        /// <summary>
        /// PreserveSig stops a failing HRESULT from being raised as an exception, and with a void
        /// return the caller sees no result code at all.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.InteropServices.PreserveSigAttribute()]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Inicjuj();
        
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.InteropServices.PreserveSigAttribute()]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Aktywuj();
    }
    
    /// <summary>
    /// Same shape as Inicjuj, taking no arguments and returning nothing; ComVisible(false) keeps
    /// the delegate out of anything exported to COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void ModulEvents_InicjujEventHandler();
    
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void ModulEvents_AktywujEventHandler();

    /// <summary>
    /// IUnknown-based with no IDispatch, so calls bind strictly by vtable slot: the three methods
    /// must keep this order and these parameter types, or a call lands in the wrong slot.
    /// </summary>
    [ComImport, Guid("99B77EF2-6AA3-471D-99AC-A237A89DDAFE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUlubione
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DodajDoUlubionych([In] int idElementu, [In] int rodzajElementu);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UsunZUlubionych([In] int idElementu, [In] int rodzajElementu);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void CzyNalezyDoUlubionych([In] int idElementu, [In] int rodzajElementu);
    }

    /// <summary>
    /// Dual interface: early-bound callers use vtable order and late-bound callers use the DispIds,
    /// so both must stay in step with the server.
    /// </summary>
    [ComImport, Guid("00C1A402-ACC2-4F91-831B-5FC98AF00CB0"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IWizard2013
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020000)]
        void RunWiz();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020001)]
        int WykonanoWizard();
    }

    /// <summary>
    /// Same members as IWizard2013 but a different Guid, so QueryInterface decides which one an
    /// object supports; a cast to one can succeed while a cast to the other throws
    /// InvalidCastException.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual), Guid("80470C68-D299-4AAC-9AF2-010ABE4034E6")]
    public interface IWizard2014
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020000)]
        void RunWiz();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020001)]
        int WykonanoWizard();
    }

    /// <summary>
    /// Without InterfaceType the runtime treats this as dual, so vtable order is what binds these
    /// two methods.
    /// </summary>
    [ComImport, Guid("8963D3D3-D324-457D-87A1-6217E0CE5DFA"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IWizard2017
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RunWiz();

        [MethodImpl(MethodImplOptions.InternalCall)]
        int WykonanoWizard();
    }

    [ComImport, Guid("528E5A30-4BDC-48AD-B554-D39A5508943E"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IWizardVat
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020000)]
        void RunWiz();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020001)]
        int WykonanoWizard();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020002)]
        void DodajStawkiVat();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020003)]
        void ProfilujZestawienia();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020004)]
        void DodajWydrukiVat();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020005)]
        void DodajWydrukiVatSub();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020006)]
        void RunWizzardSilent();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020007)]
        void UstawDefParamsSubGT();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020008)]
        void UstawWykoanieKartotekiTowSubGT();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020009)]
        int DodanoNoweStawki();

        /// <summary>
        /// The connection object is marshaled as an IDispatch pointer, so whatever is passed must
        /// be exposable through IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x6002000A)]
        void SetConnection([In, MarshalAs(UnmanagedType.IDispatch)] object pConn);

        /// <summary>
        /// By default a DateTime is marshaled as an OLE Automation DATE, a double counting days.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x6002000B)]
        void RunWizzardSilentDate([In] DateTime dtDate);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("EF4BD6AB-059D-4D54-BD15-187EEF058DBA")]
    public interface IVespucciSvc
    {
        /// <summary>
        /// cParams travels next to the two BSTR strings, and bRefresh is a plain 32-bit int rather
        /// than bool; the HTML comes back as a ComTypes IStream that the caller reads with
        /// IStream.Read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetHtml([In] uint cParams, [In, MarshalAs(UnmanagedType.BStr)] ref string rParamNames, [In, MarshalAs(UnmanagedType.BStr)] ref string rParamValues, [In] int bRefresh, [MarshalAs(UnmanagedType.Interface)] out IStream ppHtml);
    }

    [ComImport, Guid("149E2832-6CB6-47B3-9EF2-EDBD44293408"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface IXmlFile
    {
        /// <summary>
        /// The structure goes by reference, so the server receives a pointer to the caller's copy;
        /// its size is sent separately in dataInfoSizeVal, and the table file name is sent as a
        /// BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020000)]
        void SetDataInfo([In] int objectTypeVal, [In, ComAliasName("WspolneLib.FLG_DATAINFO")] ref FLG_DATAINFO dataInfoVal, [In] int dataInfoSizeVal, [In, MarshalAs(UnmanagedType.BStr)] string tableFileVal);
    }

    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual), Guid("00000504-0000-0010-8000-00AA006D2EA4")]
    public interface Properties : _Collection
    {
        [DispId(0x60020000)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] get; }

        /// <summary>
        /// DispId -4 is the standard enumerator id; the custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator so foreach works over the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-4)]
        [TypeLibFunc((short)1)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020002)]
        void Refresh();

        /// <summary>
        /// DispId 0 makes the indexer the default member; Index is marshaled as a VARIANT, so any
        /// boxed value the server accepts can be passed.
        /// </summary>
        [DispId(0)]
        Property this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    /// <summary>
    /// DefaultMember with Value at DispId 0 lets late-bound code treat the Property object itself
    /// as its value.
    /// </summary>
    [ComImport, Guid("00000503-0000-0010-8000-00AA006D2EA4"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual), DefaultMember("Value")]
    public interface Property
    {
        [DispId(0)]
        object Value
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [param: In, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [DispId(0x60020002)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020002)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(0x60020003)]
        [ComAliasName("WspolneLib.DataTypeEnum")]
        DataTypeEnum Type
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020003)]
            [return: ComAliasName("WspolneLib.DataTypeEnum")]
            get;
        }

        [DispId(0x60020004)]
        int Attributes
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020004)]
            [param: In]
            set;
        }
    }

    /// <summary>
    /// Members take the implicit values 0 and 1, which are sent to the server unchanged.
    /// </summary>
    [Guid("00000548-0000-0010-8000-00AA006D2EA4")]
    public enum PersistFormatEnum
    {
        adPersistADTG,
        adPersistXML
    }

    /// <summary>
    /// All three values are negative sentinels, which keeps them apart from zero and positive
    /// positions.
    /// </summary>
    [Guid("00000528-0000-0010-8000-00AA006D2EA4")]
    public enum PositionEnum
    {
        adPosUnknown = -1,
        adPosBOF = -2,
        adPosEOF = -3
    }

    [Guid("00000540-0000-0010-8000-00AA006D2EA4")]
    public enum MarshalOptionsEnum
    {
        adMarshalAll,
        adMarshalModifiedOnly
    }

    /// <summary>
    /// No member has value 0, so default(LockTypeEnum) has no named member.
    /// </summary>
    [Guid("0000051D-0000-0010-8000-00AA006D2EA4")]
    public enum LockTypeEnum
    {
        adLockUnspecified = -1,
        adLockReadOnly = 1,
        adLockPessimistic = 2,
        adLockOptimistic = 3,
        adLockBatchOptimistic = 4
    }

    /// <summary>
    /// Values match PositionEnum under a different Guid, but it is a separate type, so converting
    /// between the two needs an explicit cast.
    /// </summary>
    [Guid("A56187C5-D690-4037-AE32-A00EDC376AC3")]
    public enum PositionEnum_Param
    {
        adPosUnknown = -1,
        adPosBOF = -2,
        adPosEOF = -3
    }
}
