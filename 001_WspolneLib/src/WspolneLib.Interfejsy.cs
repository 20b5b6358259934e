namespace WspolneLib
{
    using System;
    using System.Runtime.InteropServices;

    // Interop declarations that the coclass wrappers of this library implement and that the
    // interop files did not carry. Members are those the classes give. Where the library's type
    // information names an interface's IID (the interfaces in WspolneLib.tlh.cs) the coclass
    // interface takes it, as an imported type library does; the others name none, so they are
    // declared without ComImport and a host must supply its own IIDs.

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAnkietaDemo {
        void ObslugaAnkietDemo();
    }

    /// <summary>
    /// This coclass interface adds no members and carries no Guid. A host that reaches IAnkietaDemo
    /// through it must supply the IID. The same holds for the other Co* interfaces declared without
    /// ComImport.
    /// </summary>
    public interface CoAnkietaDemo : IAnkietaDemo { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBadanieKlienta {
        /// <summary>
        /// This flag goes as a 32-bit int, as a C BOOL does. Any nonzero value means true.
        /// </summary>
        void WykonajBadanie([In] int bNaZadanie);
    }

    public interface CoBadanieKlienta : IBadanieKlienta { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IComFlgObjectRoot {
        void SetFlgObjActionsSource([In] [MarshalAs(UnmanagedType.Interface)] IFlgObjActions pObj);
    }

    public interface CoComFlgObjectRoot : IComFlgObjectRoot { }

    /// <summary>
    /// The DispIds are what late-bound callers bind to, so renumbering breaks them. No member takes
    /// DispId 6, and SaveLog stays at 7.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IExtractor60 {
        [DispId(1)]
        void Init();
        [DispId(2)]
        void AddParam([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In] [MarshalAs(UnmanagedType.Struct)] object varValue);
        [DispId(3)]
        void AddParamString([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In] [MarshalAs(UnmanagedType.BStr)] string bstrValue);
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetData([ComAliasName("WspolneLib.WsResultType")] [In] WsResultType wrtType = WsResultType.wrtXml);
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetBufferedData([ComAliasName("WspolneLib.WsResultType")] [In] WsResultType wrtType = WsResultType.wrtXml);
        [DispId(7)]
        void SaveLog([In] [MarshalAs(UnmanagedType.BStr)] string bstrFilename);
    }

    public interface CoExtractor60 : IExtractor60 { }

    /// <summary>
    /// This interface has the same members and DispIds as IExtractor60 but neither derives from the
    /// other, so an object implementing one cannot be cast to the other.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IExtractor {
        [DispId(1)]
        void Init();
        [DispId(2)]
        void AddParam([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In] [MarshalAs(UnmanagedType.Struct)] object varValue);
        [DispId(3)]
        void AddParamString([In] [MarshalAs(UnmanagedType.BStr)] string bstrName, [In] [MarshalAs(UnmanagedType.BStr)] string bstrValue);
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetData([ComAliasName("WspolneLib.WsResultType")] [In] WsResultType wrtType = WsResultType.wrtXml);
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetBufferedData([ComAliasName("WspolneLib.WsResultType")] [In] WsResultType wrtType = WsResultType.wrtXml);
        [DispId(7)]
        void SaveLog([In] [MarshalAs(UnmanagedType.BStr)] string bstrFilename);
    }

    public interface CoExtractor : IExtractor { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFeniksSyncInterop {
        [return: MarshalAs(UnmanagedType.BStr)]
        string EncryptAES256([In] [MarshalAs(UnmanagedType.BStr)] string input);
        [return: MarshalAs(UnmanagedType.BStr)]
        string DecryptAES256([In] [MarshalAs(UnmanagedType.BStr)] string input);
        [return: MarshalAs(UnmanagedType.BStr)]
        string GenerateHMAC([In] [MarshalAs(UnmanagedType.BStr)] string input);
        [return: MarshalAs(UnmanagedType.BStr)]
        string GenerateMachineKey();
    }

    public interface CoFeniksSyncInterop : IFeniksSyncInterop { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFlaga {
        /// <summary>
        /// plIdFlagi and pbstrComment go both ways: the caller's values go in, and the values set
        /// by the callee come back in the same variables.
        /// </summary>
        void WybierzUI([In] [MarshalAs(UnmanagedType.Interface)] IFlgInstance pInstance, [In] [MarshalAs(UnmanagedType.Interface)] _Recordset pRsFlagi, [In] int lGrupa, [In] int bShowComment, [In] [Out] ref int plIdFlagi, [In] [Out] [MarshalAs(UnmanagedType.BStr)] ref string pbstrComment);
    }

    public interface CoFlaga : IFlaga { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFramUtils {
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetErrorMessage([In] int lHRESULT);
    }

    public interface CoFramUtils : IFramUtils { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGridCustomFmt {
        [return: MarshalAs(UnmanagedType.BStr)]
        string LockGrid([In] [MarshalAs(UnmanagedType.BStr)] string bstrSection, [In] int lServiceId);
        void InitGrid([In] [MarshalAs(UnmanagedType.BStr)] string bstrSection, [In] int lUserId, [In] int lServiceId);
        void GetType([ComAliasName("WspolneLib.GridFmtType")] out GridFmtType peType);
        void GetFormat(out uint pulBackColor, out uint pulTextColor, out bool pvbWeight, out bool pvbItalic, out bool pvbUnderline);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGridCustomFmtSql {
        void InitGridSql([In] [MarshalAs(UnmanagedType.BStr)] string bstrFields, [In] [MarshalAs(UnmanagedType.BStr)] string bstrWordFrom, [In] [MarshalAs(UnmanagedType.BStr)] string bstrFrom, [In] [MarshalAs(UnmanagedType.BStr)] string bstrWhere, [In] [MarshalAs(UnmanagedType.BStr)] string bstrGroupBy, [In] [MarshalAs(UnmanagedType.BStr)] string bstrOrderBy, [In] [MarshalAs(UnmanagedType.BStr)] string bstrCustomSql);
        void GetSqlField([MarshalAs(UnmanagedType.BStr)] out string pbstrField);
        void GetSqlFieldName([MarshalAs(UnmanagedType.BStr)] out string pbstrFieldName);
        void GetSqlTables([MarshalAs(UnmanagedType.BStr)] out string pbstrTables);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGridCustomFmtCol {
        /// <summary>
        /// The columns go as a reference to the first entry, and lCount gives how many there are.
        /// </summary>
        void InitGridColumns([In] ref tagGridFmtColInfo pColumns, [In] int lCount);
        void GetColConditions([Out] IntPtr ppConditions, out int plCount);
    }

    public interface CoGridCustomFmt : IGridCustomFmt { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGtpxCache {
        void Purge();
        void SetSize([In] [ComAliasName("WspolneLib.ULONG_PTR")] uint cbSize);
    }

    public interface CoGtpxCache : IGtpxCache { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGtpxProtocolHandler {
        void RevokeCache();
    }

    public interface CoGtpxProtocolHandler : IGtpxProtocolHandler { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInfoOWersji {
        void PokazJesliTrzeba();
    }

    public interface CoInfoOWersji : IInfoOWersji { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInstynktCtxCtrls {
        /// <summary>
        /// The handle goes in by reference as the wire structure, while GetCtxCtrl gives it back as
        /// a plain IntPtr.
        /// </summary>
        void PutCtxCtrl([In] int lCtrlId, [ComAliasName("WspolneLib.wireHWND")] [In] ref _RemotableHandle hWnd);
        [return: ComAliasName("WspolneLib.wireHWND")]
        System.IntPtr GetCtxCtrl([In] int lCtrlId);
    }

    public interface CoInstynktCtxCtrls : IInstynktCtxCtrls { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IKomunikatZmianaFormulyZaliczkiPIT {
        void Show([In] [MarshalAs(UnmanagedType.BStr)] string nazwaZaliczki);
        void ShowEx([In] [MarshalAs(UnmanagedType.BStr)] string nazwaZaliczki, [In] int idWspolnika);
    }

    public interface CoKomunikatZmianaFormulyZaliczkiPIT : IKomunikatZmianaFormulyZaliczkiPIT { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMultiStore {
        void CheckAndRunMultiStoreService();
        void DefaulReloadAnswerGivenNo();
        void IsVenderoPresentInGT();
        void ErpRunVenderoSynchIfNeeded();
        void ErpEndVenderoSynchIfNeeded();
    }

    public interface CoMultiStoreSvc : IMultiStore { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IParametryFlag {
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetLastAddedId();
    }

    public interface CoParametryFlag : IParametryFlag { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPodgladF9 {
        void Init([In] int lIdObiektu, [In] int lTypObiektu);
    }

    public interface CoPodgladF9 : IPodgladF9 { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPreviewManager {
        void Init([In][MarshalAs(UnmanagedType.IUnknown)] object pInstance, [In][MarshalAs(UnmanagedType.IUnknown)] object pMainWnd);
        /// <summary>
        /// pvarData is a VARIANT passed by reference. Whatever the callee stores in it replaces the
        /// caller's object.
        /// </summary>
        void GetInfoObject( [MarshalAs(UnmanagedType.Struct)] object vObjectGT, [MarshalAs(UnmanagedType.Struct)] object vCtx, uint flags, [MarshalAs(UnmanagedType.Struct)] ref object pvarData);
        void ShowInfoObject( [MarshalAs(UnmanagedType.Struct)] object vObjectGT, [MarshalAs(UnmanagedType.Struct)] object vCtx, uint flags);
        void IsAnyPreviewVisible();
        void Refresh();
        void GetGtaPreviewsNum(ref int plObjectListSize);
        void SetGtaPreviewFrozen(bool bFrozen);
        void GetGtaPreviewType(ref int plPreviewType);
        void SetGtaPreviewType(int lPreviewType);
        void UpdateStyle();
    }

    public interface CoPreviewManager : IPreviewManager { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPrzypominaczKPiR {
        void PrzypomnijOZmianieKPiRJesliTrzeba();
    }

    public interface CoPrzypominaczKPiR : IPrzypominaczKPiR { }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPrzypominaczZmianaStawekVat {
        void PrzypomnijOZmianieVatJesliTrzeba();
        /// <summary>
        /// By default a System.Array parameter of a COM interface marshals as a SAFEARRAY.
        /// </summary>
        void PrzypomnijOZmianieVatJesliTrzeba_Nav([In]Array saListaAkcji);
    }

    public interface CoPrzypominaczZmianaStawekVat : IPrzypominaczZmianaStawekVat { }

    /// <summary>
    /// With ComImport and CoClass, "new CoUlubione()" compiles to creating a CoUlubioneClass and
    /// returns it as this interface. The same holds for the five declarations below.
    /// </summary>
    [ComImport, Guid("99B77EF2-6AA3-471D-99AC-A237A89DDAFE"), CoClass(typeof(CoUlubioneClass))]
    public interface CoUlubione : IUlubione { }

    [ComImport, Guid("EF4BD6AB-059D-4D54-BD15-187EEF058DBA"), CoClass(typeof(CoVespucciSvcClass))]
    public interface CoVespucciSvc : IVespucciSvc { }

    [ComImport, Guid("00C1A402-ACC2-4F91-831B-5FC98AF00CB0"), CoClass(typeof(CoWizard2013Class))]
    public interface CoWizard2013 : IWizard2013 { }

    [ComImport, Guid("80470C68-D299-4AAC-9AF2-010ABE4034E6"), CoClass(typeof(CoWizard2014Class))]
    public interface CoWizard2014 : IWizard2014 { }

    [ComImport, Guid("8963D3D3-D324-457D-87A1-6217E0CE5DFA"), CoClass(typeof(CoWizard2017Class))]
    public interface CoWizard2017 : IWizard2017 { }

    [ComImport, Guid("528E5A30-4BDC-48AD-B554-D39A5508943E"), CoClass(typeof(CoWizardVatClass))]
    public interface CoWizardVat : IWizardVat { }

    [ComImport, Guid("149E2832-6CB6-47B3-9EF2-EDBD44293408"), CoClass(typeof(CoXmlFileClass))]
    public interface CoXmlFile : IXmlFile { }

    /// <summary>Base of IFlgFrame: the window members that IFlgFrame repeats at its start.</summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFlgWnd
    {
        /// <summary>
        /// These occupy the first vtable slots and must match the start of IFlgFrame in order and
        /// signature.
        /// </summary>
        void GetWindow([Out, ComAliasName("WspolneLib.wireHWND")] out IntPtr phwnd);
        void ContextSensitiveHelp([In] int fEnterMode);
    }

    /// <summary>A service view that the frame activates; the code calls none of its members.</summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFlgServiceView { }

    /// <summary>The ADO types that the library names; their members are repeated in the derived
    /// interfaces (Properties, Field), as COM interop needs.</summary>
    [ComImport, Guid("00000512-0000-0010-8000-00AA006D2EA4"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface _Collection { }

    [ComImport, Guid("0000054C-0000-0010-8000-00AA006D2EA4"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface Field20 { }

    /// <summary>The flag list handed to IFlaga.WybierzUI; the library calls none of its members.</summary>
    [ComImport, Guid("00000556-0000-0010-8000-00AA006D2EA4"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)]
    public interface _Recordset { }

    /// <summary>The result form of the extractors; the code names only the XML form, its default.</summary>
    public enum WsResultType { wrtXml = 0 }

    // Enums and a struct that stand only in signatures: the code names none of their values.
    public enum FlgRefreshType { }
    public enum GridFmtType { }
    public enum tagLoadMode { }
    public enum tagJoinMode { }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagGridFmtColInfo { }

    /// <summary>A window or menu handle as COM marshals it: a context flag and the handle.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _RemotableHandle
    {
        public int fContext;
        public __MIDL_IWinTypes_0009 u;
    }

    [StructLayout(LayoutKind.Explicit, Pack = 4)]
    public struct __MIDL_IWinTypes_0009
    {
        /// <summary>
        /// Both fields overlap at offset 0. fContext in the enclosing struct tells which one is
        /// meant.
        /// </summary>
        [FieldOffset(0)] public int hInproc;
        [FieldOffset(0)] public int hRemote;
    }

    /// <summary>A bitmap handle as COM marshals it: in process the handle, else a pointer to the bitmap data.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _userHBITMAP
    {
        public int fContext;
        public __MIDL_IWinTypes_0007 u;
    }

    [StructLayout(LayoutKind.Explicit, Pack = 4)]
    public struct __MIDL_IWinTypes_0007
    {
        [FieldOffset(0)] public int hInproc;
        /// <summary>
        /// All three fields overlap at offset 0, so the union is 8 bytes on either platform. With
        /// Pack = 4, u in _userHBITMAP sits at offset 4, giving 12 bytes in all.
        /// </summary>
        [FieldOffset(0)] public IntPtr hRemote;
        [FieldOffset(0)] public long hInproc64;
    }
}
