/*
 * Declares managed bindings to COM objects and ADO types. Each class marked ComImport stands for
 * the COM class named by its Guid. Its extern methods have no managed body, so every call passes
 * through the runtime's COM wrapper to the native object. The struct fixes the memory layout of
 * one call's argument, and the Field interface and enums mirror ADO's Field object and constants.
 * No managed code here keeps state; any state lives in the COM objects the runtime creates when
 * one of these classes is constructed.
 */
namespace WspolneLib
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// Constructing this class with new makes the runtime create the registered COM class whose
    /// identifier is the Guid attribute; if no such class is registered, construction throws a
    /// COMException. Each extern method is routed to the same-named member of the interfaces the
    /// class lists, so names and signatures must match those interfaces.
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(2)))]
    [ClassInterface(((short)(0)))]
    [Guid("7BF66838-D670-4BB0-81F0-C48EFA4706CD")]
    public class CoPreviewManagerClass : IPreviewManager, CoPreviewManager {
        
        /// <summary>
        /// Both arguments go across as raw IUnknown pointers, so any COM object can be passed. No
        /// PreserveSig is set on any method here, so a failing HRESULT from the native side
        /// surfaces as an exception rather than a return code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Init([In][MarshalAs(UnmanagedType.IUnknown)] object pInstance, [In][MarshalAs(UnmanagedType.IUnknown)] object pMainWnd);
        
        /// <summary>
        /// The first two arguments are marshalled as VARIANTs, so a boxed int, a string or null all
        /// pass. The result arrives only through pvarData, which the native side may overwrite with
        /// a VARIANT of any type, so callers must check its runtime type before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetInfoObject(
                    [MarshalAs(UnmanagedType.Struct)] object vObjectGT, 
                    [MarshalAs(UnmanagedType.Struct)] object vCtx, 
                    uint flags, 
                    [MarshalAs(UnmanagedType.Struct)] ref object pvarData);
        
        /// <summary>
        /// Takes the same two VARIANT arguments and flags as GetInfoObject but hands nothing back
        /// to managed code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ShowInfoObject(
                    [MarshalAs(UnmanagedType.Struct)] object vObjectGT, 
                    [MarshalAs(UnmanagedType.Struct)] object vCtx, 
                    uint flags);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void IsAnyPreviewVisible();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void Refresh();

        /// <summary>
        /// The count is written into the ref argument rather than returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern void GetGtaPreviewsNum(ref int plObjectListSize);
        
        /// <summary>
        /// A C# bool in a COM signature marshals as VARIANT_BOOL by default, so true arrives
        /// natively as -1 and false as 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetGtaPreviewFrozen(bool bFrozen);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetGtaPreviewType(ref int plPreviewType);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetGtaPreviewType(int lPreviewType);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UpdateStyle();
    }
    
    /// <summary>
    /// The class's only extern method takes no arguments and returns nothing, so the only outcome a
    /// caller can observe is an exception from a failing HRESULT.
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(2)))]
    [Guid("167D6374-903C-45C2-8B5A-5F577767CEDE")]
    [ClassInterface(((short)(0)))]
    public class CoPrzypominaczKPiRClass : IPrzypominaczKPiR, CoPrzypominaczKPiR {
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void PrzypomnijOZmianieKPiRJesliTrzeba();
    }
    
    [ComImport()]
    [TypeLibType(((short)(2)))]
    [Guid("C6DE54CA-AF21-4F2B-8AA3-DA340230B529")]
    [ClassInterface(((short)(0)))]
    public class CoPrzypominaczZmianaStawekVatClass : IPrzypominaczZmianaStawekVat, CoPrzypominaczZmianaStawekVat {
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void PrzypomnijOZmianieVatJesliTrzeba();
        
        /// <summary>
        /// An Array parameter without MarshalAs is marshalled as a SAFEARRAY, whose element type
        /// follows the managed array's element type at run time.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void PrzypomnijOZmianieVatJesliTrzeba_Nav([In]Array saListaAkcji);
    }
    
    /// <summary>
    /// All three methods take the same pair, idElementu and rodzajElementu, so an element is
    /// identified by both values together. None returns a value to managed code.
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(2)))]
    [Guid("9DA6D789-32E0-4B4C-B357-6520A871060A")]
    [ClassInterface(((short)(0)))]
    public class CoUlubioneClass : IUlubione, CoUlubione {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void DodajDoUlubionych([In]int idElementu, [In]int rodzajElementu);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UsunZUlubionych([In]int idElementu, [In]int rodzajElementu);
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void CzyNalezyDoUlubionych([In]int idElementu, [In]int rodzajElementu);
    }
    
    [ComImport()]
    [TypeLibType(((short)(2)))]
    [Guid("71F02F85-CBA7-411D-90B7-F93A9D9B4D79")]
    [ClassInterface(((short)(0)))]
    public class CoVespucciSvcClass : IVespucciSvc, CoVespucciSvc {
        /// <summary>
        /// rParamNames and rParamValues are passed by reference as BSTRs, so each is a pointer to a
        /// single string slot; cParams travels separately beside them. Output comes back only
        /// through the out IStream, which the caller reads with IStream.Read.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void GetHtml([In]uint cParams, [In][MarshalAs(UnmanagedType.BStr)] ref string rParamNames, [In][MarshalAs(UnmanagedType.BStr)] ref string rParamValues, [In]int bRefresh, [MarshalAs(UnmanagedType.Interface)] out IStream ppHtml);
    }
    
    /// <summary>
    /// The explicit DispId values fix the dispatch identifiers that late-bound callers use.
    /// CoWizard2014Class repeats the same two identifiers, which is allowed because each belongs to
    /// its own interface.
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(2)))]
    [Guid("BABEC028-419D-457F-A632-0F07DB873D71")]
    [ClassInterface(((short)(0)))]
    public class CoWizard2013Class : IWizard2013, CoWizard2013 {
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743808)]
        public virtual extern void RunWiz();
        
        /// <summary>
        /// Because PreserveSig is not set, the int is the COM method's retval parameter, returned
        /// directly once the runtime has checked the HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743809)]
        public virtual extern int WykonanoWizard();
    }
    
    /// <summary>
    /// Has the same members and DispIds as CoWizard2013Class; only the class Guid and the
    /// interfaces differ, so the class chosen decides which COM object runs.
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(2)))]
    [Guid("83F5FBEA-01D1-4F59-9CB3-37DEB5A6C1BE")]
    [ClassInterface(((short)(0)))]
    public class CoWizard2014Class : IWizard2014, CoWizard2014 {
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743808)]
        public virtual extern void RunWiz();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743809)]
        public virtual extern int WykonanoWizard();
    }
    
    /// <summary>
    /// Declares the same two methods as the 2013 and 2014 classes but without DispId attributes, so
    /// no dispatch identifier is fixed on these members here.
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(2)))]
    [Guid("89B80CB9-C44A-464C-AE3E-7DA9B0C9A553")]
    [ClassInterface(((short)(0)))]
    public class CoWizard2017Class : IWizard2017, CoWizard2017 {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RunWiz();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int WykonanoWizard();
    }
    
    /// <summary>
    /// The DispId values rise by one in declaration order across all twelve members, from
    /// 1610743808 to 1610743819.
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(2)))]
    [Guid("FE96A3A0-35DA-49C9-899E-600B1E326052")]
    [ClassInterface(((short)(0)))]
    public class CoWizardVatClass : IWizardVat, CoWizardVat {

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743808)]
        public virtual extern void RunWiz();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743809)]
        public virtual extern int WykonanoWizard();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743810)]
        public virtual extern void DodajStawkiVat();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743811)]
        public virtual extern void ProfilujZestawienia();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743812)]
        public virtual extern void DodajWydrukiVat();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743813)]
        public virtual extern void DodajWydrukiVatSub();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743814)]
        public virtual extern void RunWizzardSilent();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743815)]
        public virtual extern void UstawDefParamsSubGT();
        
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743816)]
        public virtual extern void UstawWykoanieKartotekiTowSubGT();
        
        /// <summary>
        /// Like WykonanoWizard, the int is the method's retval, returned after the HRESULT check.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743817)]
        public virtual extern int DodanoNoweStawki();
        
        /// <summary>
        /// The connection is marshalled as an IDispatch pointer, so it must be a COM object or a
        /// COM-visible managed object that exposes IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743818)]
        public virtual extern void SetConnection([In][MarshalAs(UnmanagedType.IDispatch)] object pConn);
        
        /// <summary>
        /// A DateTime in a COM signature is marshalled as an OLE Automation DATE, the same form
        /// DateTime.ToOADate produces, so DateTime.Kind is not carried across.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743819)]
        public virtual extern void RunWizzardSilentDate([In]DateTime dtDate);
    }
    
    [ComImport()]
    [TypeLibType(((short)(2)))]
    [Guid("CFF9070A-0CAC-4B98-854C-F7E0B5B8ACA4")]
    [ClassInterface(((short)(0)))]
    public class CoXmlFileClass : IXmlFile, CoXmlFile {

        /// <summary>
        /// dataInfoVal is a ref to a struct containing strings, so the native side receives a
        /// pointer to a marshalled copy with each string converted to a BSTR. Because the parameter
        /// is also marked In, changes the native side makes to that copy are not copied back to the
        /// caller's variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1610743808)]
        public virtual extern void SetDataInfo([In]int objectTypeVal, [In][ComAliasName("WspolneLib.FLG_DATAINFO")] ref FLG_DATAINFO dataInfoVal, [In]int dataInfoSizeVal, [In][MarshalAs(UnmanagedType.BStr)] string tableFileVal);
    }

    /// <summary>
    /// Sequential layout with Pack=4 keeps fields in declaration order and caps alignment at four
    /// bytes, so the field order here must match the native structure exactly. In a 64-bit process
    /// the three uints fill bytes 0 to 11, and bstrName starts at offset 12, not 16, because Pack=4
    /// stops 8-byte pointer alignment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=4)]
    public struct FLG_DATAINFO {
        public uint lId;
        public uint lLevel;
        public uint lParentID;
        /// <summary>
        /// Each BStr field is converted to a BSTR when the struct is marshalled; a null string
        /// becomes a null BSTR pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrName;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrTable;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrKey;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrForeignKey;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrFields;
        [MarshalAs(UnmanagedType.BStr)]
        public string bstrCondition;
        /// <summary>
        /// Enum fields marshal as their underlying integer type, so their size counts toward the
        /// offsets that follow.
        /// </summary>
        public tagLoadMode eLoadMode;
        public tagJoinMode eJoinMode;
    }

    /// <summary>
    /// The runtime calls these members through interface slots in the order they are declared here,
    /// so they must not be reordered, added or removed. DefaultMember("Value") together with
    /// DispId(0) on Value makes Value the default property, which late-bound callers reach without
    /// naming it.
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(4288)))]
    [Guid("00000569-0000-0010-8000-00AA006D2EA4")]
    [DefaultMember("Value")]
    public interface Field : Field20 {
        
        [DispId(500)]
        Properties Properties {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(500)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// ComAliasName only records the type library alias; the value is still marshalled as a
        /// 32-bit int, so sizes above int.MaxValue cannot be represented here.
        /// </summary>
        [DispId(1109)]
        [ComAliasName("WspolneLib.ADO_LONGPTR")]
        int ActualSize {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1109)]
            [return: ComAliasName("WspolneLib.ADO_LONGPTR")]
            get;
        }
        
        [DispId(1036)]
        int Attributes {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1036)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1036)]
            [param: In]
            set;
        }
        
        [DispId(1103)]
        [ComAliasName("WspolneLib.ADO_LONGPTR")]
        int DefinedSize {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1103)]
            [return: ComAliasName("WspolneLib.ADO_LONGPTR")]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1103)]
            [param: In]
            [param: ComAliasName("WspolneLib.ADO_LONGPTR")]
            set;
        }
        
        [DispId(1100)]
        string Name {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1100)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(1102)]
        [ComAliasName("WspolneLib.DataTypeEnum")]
        DataTypeEnum Type {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1102)]
            [return: ComAliasName("WspolneLib.DataTypeEnum")]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1102)]
            [param: In]
            [param: ComAliasName("WspolneLib.DataTypeEnum")]
            set;
        }
        
        /// <summary>
        /// The value travels as a VARIANT, so a read returns a boxed CLR value chosen by the
        /// variant type (a currency variant becomes a decimal), and a database NULL comes back as
        /// DBNull.Value. Writing null sends an empty variant.
        /// </summary>
        [DispId(0)]
        object Value {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(0)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        [DispId(1610809351)]
        byte Precision
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1610809351)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1610809351)]
            [param: In]
            set;
        }

        [DispId(1610809352)]
        byte NumericScale
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1610809352)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1610809352)]
            [param: In]
            set;
        }
        
        /// <summary>
        /// Data is sent as a VARIANT, so a byte[] becomes a SAFEARRAY of bytes and a string becomes
        /// a BSTR.
        /// </summary>
        [DispId(1107)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AppendChunk([In][MarshalAs(UnmanagedType.Struct)] object Data);
        
        /// <summary>
        /// Length is the amount requested by this call. The result is a VARIANT, so binary data
        /// comes back as a byte[] and text as a string.
        /// </summary>
        [DispId(1108)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetChunk([In]int Length);

        [DispId(1104)]
        object OriginalValue {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1104)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        
        [DispId(1105)]
        object UnderlyingValue {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1105)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
        
        /// <summary>
        /// Marshalled as a bare IUnknown pointer in both directions, so the getter returns an
        /// untyped COM object that must be cast to a specific interface before use.
        /// </summary>
        [DispId(1610809357)]
        object DataFormat {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1610809357)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1610809357)]
            [param: In]
            [param: MarshalAs(UnmanagedType.IUnknown)]
            set;
        }
        
        [DispId(1116)]
        int Status {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [DispId(1116)]
            get;
        }
    }

    /// <summary>
    /// The Guid attribute only records the type library identifier and does not change member
    /// values. default(CompareEnum) is adCompareLessThan because that member is 0, so an unassigned
    /// field reads as less-than.
    /// </summary>
    [Guid("00000545-0000-0010-8000-00AA006D2EA4")]
    public enum CompareEnum {
        adCompareLessThan = 0,
        adCompareEqual = 1,
        adCompareGreaterThan = 2,
        adCompareNotEqual = 3,
        adCompareNotComparable = 4,
    }

    /// <summary>
    /// No member is 0, so default(CursorLocationEnum) is an unnamed value. adUseClient and
    /// adUseClientBatch both equal 3, so Enum.ToString on 3 may print either name, and a switch
    /// cannot have a case for both.
    /// </summary>
    [Guid("0000052F-0000-0010-8000-00AA006D2EA4")]
    public enum CursorLocationEnum {
        adUseNone = 1,
        adUseServer = 2,
        adUseClient = 3,
        adUseClientBatch = 3,
    }

    /// <summary>
    /// These members act as bit flags but carry no Flags attribute, so ToString of a combination
    /// prints a number. adAddNew, adDelete and adUpdate share a high bit: 16779264 &amp; 16778240 =
    /// 16777216, so (options &amp; adAddNew) != 0 is also true when only adDelete is set. Test with
    /// (options &amp; flag) == flag instead.
    /// </summary>
    [Guid("0000051C-0000-0010-8000-00AA006D2EA4")]
    public enum CursorOptionEnum {
        adHoldRecords = 256,
        adMovePrevious = 512,
        adAddNew = 16778240,
        adDelete = 16779264,
        adUpdate = 16809984,
        adBookmark = 8192,
        adApproxPosition = 16384,
        adUpdateBatch = 65536,
        adResync = 131072,
        adNotify = 262144,
        adFind = 524288,
        adSeek = 4194304,
        adIndex = 8388608,
    }

    /// <summary>
    /// Because adOpenUnspecified is -1, default(CursorTypeEnum) is adOpenForwardOnly, the member
    /// equal to 0.
    /// </summary>
    [Guid("0000051B-0000-0010-8000-00AA006D2EA4")]
    public enum CursorTypeEnum {
        adOpenUnspecified = -1,
        adOpenForwardOnly = 0,
        adOpenKeyset = 1,
        adOpenDynamic = 2,
        adOpenStatic = 3,
    }

    /// <summary>
    /// Values are neither ordered nor contiguous, so compare against members rather than numeric
    /// ranges. adArray, 8192, is larger than every other member, so adArray | adInteger gives 8195,
    /// which Enum.IsDefined reports as undefined.
    /// </summary>
    [Guid("0000051F-0000-0010-8000-00AA006D2EA4")]
    public enum DataTypeEnum {
        adEmpty = 0,
        adTinyInt = 16,
        adSmallInt = 2,
        adInteger = 3,
        adBigInt = 20,
        adUnsignedTinyInt = 17,
        adUnsignedSmallInt = 18,
        adUnsignedInt = 19,
        adUnsignedBigInt = 21,
        adSingle = 4,
        adDouble = 5,
        adCurrency = 6,
        adDecimal = 14,
        adNumeric = 131,
        adBoolean = 11,
        adError = 10,
        adUserDefined = 132,
        adVariant = 12,
        adIDispatch = 9,
        adIUnknown = 13,
        adGUID = 72,
        adDate = 7,
        adDBDate = 133,
        adDBTime = 134,
        adDBTimeStamp = 135,
        adBSTR = 8,
        adChar = 129,
        adVarChar = 200,
        adLongVarChar = 201,
        adWChar = 130,
        adVarWChar = 202,
        adLongVarWChar = 203,
        adBinary = 128,
        adVarBinary = 204,
        adLongVarBinary = 205,
        adChapter = 136,
        adFileTime = 64,
        adPropVariant = 138,
        adVarNumeric = 139,
        adArray = 8192,
    }

    /// <summary>
    /// The non-zero members are distinct powers of two (1, 2, 4), so each occupies its own bit.
    /// default(EditModeEnum) is adEditNone.
    /// </summary>
    [Guid("00000526-0000-0010-8000-00AA006D2EA4")]
    public enum EditModeEnum {
        adEditNone = 0,
        adEditInProgress = 1,
        adEditAdd = 2,
        adEditDelete = 4,
    }
}
