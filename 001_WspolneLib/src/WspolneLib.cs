/*
 * Declares managed wrappers for a set of COM classes, one enum and an event-sink helper, so that
 * .NET code can create and call the COM objects. Each Co…Class is marked ComImport with a CLSID in
 * its Guid attribute. `new` on one of these classes asks COM to create the object, and every
 * extern InternalCall method forwards to the matching method of the COM interface the class
 * implements. The C# bodies hold no logic. Because ClassInterface is None, callers should hold the
 * objects through their interface types. The sink helper receives event calls from a COM source
 * and relays each one to a delegate.
 */
namespace WspolneLib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    
    
    /// <summary>
    /// The Guid is the CLSID that COM uses to create the object, and the same holds for every
    /// Co…Class below. If it is changed, `new` fails with a class-not-registered COMException
    /// unless a class with the new id is registered.
    /// </summary>
    [Guid("DC007914-FF44-4DA4-A15C-E14D3264F8BD")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoAnkietaDemoClass : IAnkietaDemo, CoAnkietaDemo {
        
        /// <summary>
        /// Takes no arguments and returns nothing. A failure HRESULT from the COM object surfaces
        /// as a COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ObslugaAnkietDemo();
    }
    
    [Guid("7A043C63-BEB7-4604-918D-60F0C5C63BBC")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoBadanieKlientaClass : IBadanieKlienta, CoBadanieKlienta {
        
        /// <summary>
        /// bNaZadanie travels as a 32-bit int, so callers pass a number, not a C# bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void WykonajBadanie([In] int bNaZadanie);
    }
    
    [Guid("9446313A-A217-4F3D-B85A-CA42102CC87C")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoComFlgObjectRootClass : IComFlgObjectRoot, CoComFlgObjectRoot {
        
        /// <summary>
        /// The argument is handed to COM as an interface pointer. A managed implementation of
        /// IFlgObjActions passed here is exposed to COM through a COM-callable wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SetFlgObjActionsSource([In] [MarshalAs(UnmanagedType.Interface)] IFlgObjActions pObj);
    }
    
    /// <summary>
    /// Has the same members, default arguments and dispatch ids as CoExtractorClass, but under its
    /// own CLSID and interfaces. An edit to one class is not shared with the other.
    /// </summary>
    [Guid("C800B470-D5DC-47E9-837D-9E55DCF1340A")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoExtractor60Class : IExtractor60, CoExtractor60 {
        
        /// <summary>
        /// Late-bound IDispatch callers reach each method through its DispId. The ids must match
        /// the ones the COM object publishes, so renumbering them breaks those callers.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void Init();
        
        /// <summary>
        /// varValue is marshaled as a VARIANT, and the managed type of the object picks the variant
        /// type: an int becomes VT_I4, a string becomes VT_BSTR, and null becomes VT_EMPTY.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void AddParam([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In] [MarshalAs(UnmanagedType.Struct)] object varValue);
        
        /// <summary>
        /// Sends the value as a BSTR, not a VARIANT, so the COM side always receives it as a
        /// string, whatever its content.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void AddParamString([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In] [MarshalAs(UnmanagedType.BStr)] string bstrValue);
        
        /// <summary>
        /// The parameter is optional, so GetData() passes WsResultType.wrtXml. The VARIANT result
        /// is unwrapped into a plain object, and the caller must cast it to the type it expects.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetData([ComAliasName("WspolneLib.WsResultType")] [In] WsResultType wrtType = WsResultType.wrtXml);
        
        /// <summary>
        /// Has the same signature and default as GetData. From this side the two differ only in
        /// dispatch id, 5 versus 4.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetBufferedData([ComAliasName("WspolneLib.WsResultType")] [In] WsResultType wrtType = WsResultType.wrtXml);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SaveLog([In] [MarshalAs(UnmanagedType.BStr)] string bstrFilename);
    }
    
    /// <summary>
    /// Mirrors CoExtractor60Class member for member.
    /// </summary>
    [Guid("94A65362-D255-4248-A27B-87E651FD39A9")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoExtractorClass : IExtractor, CoExtractor {
        
        /// <summary>
        /// Dispatch ids are scoped to each interface, so reusing id 1 here and in
        /// CoExtractor60Class is not a clash.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void Init();
        
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void AddParam([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In] [MarshalAs(UnmanagedType.Struct)] object varValue);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void AddParamString([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In] [MarshalAs(UnmanagedType.BStr)] string bstrValue);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetData([ComAliasName("WspolneLib.WsResultType")] [In] WsResultType wrtType = WsResultType.wrtXml);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetBufferedData([ComAliasName("WspolneLib.WsResultType")] [In] WsResultType wrtType = WsResultType.wrtXml);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SaveLog([In] [MarshalAs(UnmanagedType.BStr)] string bstrFilename);
    }
    
    /// <summary>
    /// Each member passes its strings as BSTRs, and all processing happens inside the COM object. A
    /// null input reaches COM as a null BSTR.
    /// </summary>
    [Guid("8D2B5A5A-EB8B-4DA3-BA7C-987EEADC7468")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoFeniksSyncInteropClass : IFeniksSyncInterop, CoFeniksSyncInterop {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string EncryptAES256([In] [MarshalAs(UnmanagedType.BStr)] string input);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string DecryptAES256([In] [MarshalAs(UnmanagedType.BStr)] string input);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GenerateHMAC([In] [MarshalAs(UnmanagedType.BStr)] string input);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GenerateMachineKey();
    }
    
    [Guid("46495071-0B05-4B48-885E-BFA662B62AE8")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoFlagaClass : IFlaga, CoFlaga {
        
        /// <summary>
        /// plIdFlagi and pbstrComment are in/out. The caller's values go to COM and are replaced by
        /// whatever COM writes back, so callers must set them before the call and read them after
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void WybierzUI([In] [MarshalAs(UnmanagedType.Interface)] IFlgInstance pInstance, [In] [MarshalAs(UnmanagedType.Interface)] _Recordset pRsFlagi, [In] int lGrupa, [In] int bShowComment, [In] [Out] ref int plIdFlagi, [In] [Out] [MarshalAs(UnmanagedType.BStr)] ref string pbstrComment);
    }
    
    [Guid("16C73820-DE4B-4AA1-A2BF-35274CEF8BE4")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoFramUtilsClass : IFramUtils, CoFramUtils {
        
        /// <summary>
        /// The HRESULT goes in as a signed int, so failure codes are negative. For example,
        /// 0x80004005 must be passed as unchecked((int)0x80004005), which is -2147467259.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string GetErrorMessage([In] int lHRESULT);
    }
    
    /// <summary>
    /// ComConversionLoss marks signatures that could not be fully expressed in managed types, as
    /// the ref-struct and IntPtr parameters below show. One object serves the format, SQL and
    /// column interfaces.
    /// </summary>
    [Guid("9916A912-75C5-4DD0-A8FF-AE1EC4F49492")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComConversionLoss()]
    [ComImport()]
    public class CoGridCustomFmtClass : IGridCustomFmt, CoGridCustomFmt, IGridCustomFmtSql, IGridCustomFmtCol {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string LockGrid([In] [MarshalAs(UnmanagedType.BStr)] string bstrSection, [In] int lServiceId);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void InitGrid([In] [MarshalAs(UnmanagedType.BStr)] string bstrSection, [In] int lUserId, [In] int lServiceId);
        
        /// <summary>
        /// This is an overload, not a replacement, of object.GetType. A call with no arguments
        /// still returns a System.Type, while the out-parameter form calls COM.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetType([ComAliasName("WspolneLib.GridFmtType")] out GridFmtType peType);
        
        /// <summary>
        /// All five results come back through out parameters. The two colours arrive as unsigned
        /// 32-bit values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetFormat(out uint pulBackColor, out uint pulTextColor, out bool pvbWeight, out bool pvbItalic, out bool pvbUnderline);
        
        /// <summary>
        /// Seven SQL fragments are passed in this fixed order. All are strings, so swapping two
        /// arguments still compiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void InitGridSql([In] [MarshalAs(UnmanagedType.BStr)] string bstrFields, [In] [MarshalAs(UnmanagedType.BStr)] string bstrWordFrom, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFrom, [In] [MarshalAs(UnmanagedType.BStr)] string bstrWhere, [In] [MarshalAs(UnmanagedType.BStr)] string bstrGroupBy, [In] [MarshalAs(UnmanagedType.BStr)] string bstrOrderBy, [In] [MarshalAs(UnmanagedType.BStr)] string bstrCustomSql);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetSqlField([MarshalAs(UnmanagedType.BStr)] out string pbstrField);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetSqlFieldName([MarshalAs(UnmanagedType.BStr)] out string pbstrFieldName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetSqlTables([MarshalAs(UnmanagedType.BStr)] out string pbstrTables);
        
        /// <summary>
        /// pColumns is passed by reference, so COM receives the address of the struct, with lCount
        /// sent alongside it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void InitGridColumns([In] ref tagGridFmtColInfo pColumns, [In] int lCount);
        
        /// <summary>
        /// The marshaler leaves ppConditions untouched. The caller must supply a usable pointer and
        /// interpret whatever COM stores through it, and plCount is returned separately.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void GetColConditions([Out] IntPtr ppConditions, out int plCount);
    }
    
    [Guid("CD8108C1-FC44-4D8C-A9CE-E65F0D618425")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoGtpxCacheClass : IGtpxCache, CoGtpxCache {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void Purge();
        
        /// <summary>
        /// cbSize is sent as a 32-bit unsigned value, so sizes above 4294967295 cannot be expressed
        /// through this signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void SetSize([In] [ComAliasName("WspolneLib.ULONG_PTR")] uint cbSize);
    }
    
    [Guid("979683B8-493D-4FB6-B0E8-4AB0F51B7D0B")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoGtpxProtocolHandlerClass : IGtpxProtocolHandler, CoGtpxProtocolHandler {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void RevokeCache();
    }
    
    [Guid("090C2A72-F3D7-40B4-A8BA-48BD1D205B19")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoInfoOWersjiClass : IInfoOWersji, CoInfoOWersji {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void PokazJesliTrzeba();
    }
    
    [Guid("256BA70B-FFC9-4685-B4B1-A5882B3F551D")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComConversionLoss()]
    [ComImport()]
    public class CoInstynktCtxCtrlsClass : IInstynktCtxCtrls, CoInstynktCtxCtrls {
        
        /// <summary>
        /// The handle goes in by reference as a _RemotableHandle struct, while GetCtxCtrl returns a
        /// raw IntPtr. The two directions therefore use different handle types.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void PutCtxCtrl([In] int lCtrlId, [ComAliasName("WspolneLib.wireHWND")] [In] ref _RemotableHandle hWnd);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: ComAliasName("WspolneLib.wireHWND")]
        public extern virtual System.IntPtr GetCtxCtrl([In] int lCtrlId);
    }
    
    [Guid("DFFA51CF-C470-434A-82CE-14619357679B")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoKomunikatZmianaFormulyZaliczkiPITClass : IKomunikatZmianaFormulyZaliczkiPIT, CoKomunikatZmianaFormulyZaliczkiPIT {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void Show([In] [MarshalAs(UnmanagedType.BStr)] string nazwaZaliczki);
        
        /// <summary>
        /// Takes the same string as Show plus an int for the second argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ShowEx([In] [MarshalAs(UnmanagedType.BStr)] string nazwaZaliczki, [In] int idWspolnika);
    }
    
    /// <summary>
    /// Implements IMultiStore. None of its five methods takes arguments or returns a value, so
    /// callers see only side effects or a COMException.
    /// </summary>
    [Guid("13D1C2EB-E43D-457C-A388-5DACB7AF0F7E")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoMultiStoreSvcClass : IMultiStore, CoMultiStoreSvc {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void CheckAndRunMultiStoreService();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void DefaulReloadAnswerGivenNo();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void IsVenderoPresentInGT();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ErpRunVenderoSynchIfNeeded();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void ErpEndVenderoSynchIfNeeded();
    }
    
    [Guid("2E38D01C-322D-4F40-BD4F-C952B638142F")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoParametryFlagClass : IParametryFlag, CoParametryFlag {
        
        /// <summary>
        /// The VARIANT result becomes an object: VT_EMPTY yields null, and numeric variants yield
        /// boxed numbers. Callers must check for null and for the type before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetLastAddedId();
    }
    
    [Guid("98ED87F5-8F7D-4F0F-9FF0-BE04AF315386")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class CoPodgladF9Class : IPodgladF9, CoPodgladF9 {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual void Init([In] int lIdObiektu, [In] int lTypObiektu);
    }
    
    /// <summary>
    /// Each value reaches COM as its integer, from 1 to 4. Renumbering a member changes what the
    /// COM side receives.
    /// </summary>
    [Guid("00000543-0000-0010-8000-00AA006D2EA4")]
    public enum AffectEnum {
        
        adAffectCurrent = 1,
        
        adAffectGroup = 2,
        
        adAffectAll = 3,
        
        adAffectAllChapters = 4,
    }
    
    /// <summary>
    /// Sealed, hidden from type-library browsing, and implements ModulEvents. COM event calls land
    /// on Inicjuj and Aktywuj and are passed on to the matching delegate field.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class ModulEvents_SinkHelper : ModulEvents {
        
        /// <summary>
        /// Stays null until a handler is assigned, and until then Inicjuj does nothing.
        /// </summary>
        public ModulEvents_InicjujEventHandler m_InicjujDelegate;
        
        public ModulEvents_AktywujEventHandler m_AktywujDelegate;
        
        /// <summary>
        /// Holds the registration cookie for this sink. It starts at 0, and being public it can be
        /// set by whatever registers the sink.
        /// </summary>
        public int m_dwCookie;
        
        public void Inicjuj() {
            // With the null check, an event that arrives with no subscriber is ignored, so no
            // NullReferenceException goes back to the COM caller.
            if ((m_InicjujDelegate != null)) {
                m_InicjujDelegate();
            }
            return;
        }
        
        public void Aktywuj() {
            // Same rule as Inicjuj: with no delegate assigned, the event is dropped.
            if ((m_AktywujDelegate != null)) {
                m_AktywujDelegate();
            }
            return;
        }
        
        /// <summary>
        /// Internal, so only code in this assembly can create a sink. The cookie and both delegates
        /// start cleared.
        /// </summary>
        internal ModulEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_InicjujDelegate = null;
            this.m_AktywujDelegate = null;
        }
    }
}
