// Stand-in for the nexo trade system's managers (the InsERT.Moria.* API): for each kind of entity
// its manager (data set, Utworz, Znajdz) and its business object (Dane, Zapisz, Usun), all over the
// stand-in's store (InsERT.Moria.Sfera.MagazynSfery). Generated from one table; the members that
// only some managers have stand in Menedzery.Dodatki.cs.
using System.Linq;
using InsERT.Moria.ModelDanych;
using ZenleZa.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Klienci
{
    public partial interface IPodmiot : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Podmiot Dane { get; } }
    public partial interface IPodmioty : IMenedzerObiektow<IPodmiot, global::InsERT.Moria.ModelDanych.Podmiot, IPodmiotyDane> { }
    public partial interface IPodmiotyDane : IDaneObiektow<global::InsERT.Moria.ModelDanych.Podmiot> { }
    public partial class PodmiotyDaneImpl : DaneObiektow<global::InsERT.Moria.ModelDanych.Podmiot>, IPodmiotyDane { public PodmiotyDaneImpl(InsERT.Moria.Sfera.BazaSfery baza) : base(baza) { } }
    public partial class PodmiotBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Podmiot>, IPodmiot { }
    public partial class Podmioty : MenedzerObiektow<IPodmiot, PodmiotBO, global::InsERT.Moria.ModelDanych.Podmiot, IPodmiotyDane>, IPodmioty { }
    public partial interface IGrupa : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Grupa Dane { get; } }
    public partial interface IGrupy : IMenedzerObiektow<IGrupa, global::InsERT.Moria.ModelDanych.Grupa, IDaneObiektow<global::InsERT.Moria.ModelDanych.Grupa>> { }
    public partial class GrupaBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Grupa>, IGrupa { }
    public partial class Grupy : MenedzerObiektow<IGrupa, GrupaBO, global::InsERT.Moria.ModelDanych.Grupa, IDaneObiektow<global::InsERT.Moria.ModelDanych.Grupa>>, IGrupy { }
    public partial interface ICecha : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Cecha Dane { get; } }
    public partial interface ICechy : IMenedzerObiektow<ICecha, global::InsERT.Moria.ModelDanych.Cecha, IDaneObiektow<global::InsERT.Moria.ModelDanych.Cecha>> { }
    public partial class CechaBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Cecha>, ICecha { }
    public partial class Cechy : MenedzerObiektow<ICecha, CechaBO, global::InsERT.Moria.ModelDanych.Cecha, IDaneObiektow<global::InsERT.Moria.ModelDanych.Cecha>>, ICechy { }
    public partial interface IWojewodztwo : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Wojewodztwo Dane { get; } }
    public partial interface IWojewodztwa : IMenedzerObiektow<IWojewodztwo, global::InsERT.Moria.ModelDanych.Wojewodztwo, IDaneObiektow<global::InsERT.Moria.ModelDanych.Wojewodztwo>> { }
    public partial class WojewodztwoBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Wojewodztwo>, IWojewodztwo { }
    public partial class Wojewodztwa : MenedzerObiektow<IWojewodztwo, WojewodztwoBO, global::InsERT.Moria.ModelDanych.Wojewodztwo, IDaneObiektow<global::InsERT.Moria.ModelDanych.Wojewodztwo>>, IWojewodztwa { }
    public partial interface IGmina : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Gmina Dane { get; } }
    public partial interface IGminy : IMenedzerObiektow<IGmina, global::InsERT.Moria.ModelDanych.Gmina, IDaneObiektow<global::InsERT.Moria.ModelDanych.Gmina>> { }
    public partial class GminaBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Gmina>, IGmina { }
    public partial class Gminy : MenedzerObiektow<IGmina, GminaBO, global::InsERT.Moria.ModelDanych.Gmina, IDaneObiektow<global::InsERT.Moria.ModelDanych.Gmina>>, IGminy { }
    public partial interface IRodzajKontaktu : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.RodzajKontaktu Dane { get; } }
    public partial interface IRodzajeKontaktu : IMenedzerObiektow<IRodzajKontaktu, global::InsERT.Moria.ModelDanych.RodzajKontaktu, IDaneObiektow<global::InsERT.Moria.ModelDanych.RodzajKontaktu>> { }
    public partial class RodzajKontaktuBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.RodzajKontaktu>, IRodzajKontaktu { }
    public partial class RodzajeKontaktu : MenedzerObiektow<IRodzajKontaktu, RodzajKontaktuBO, global::InsERT.Moria.ModelDanych.RodzajKontaktu, IDaneObiektow<global::InsERT.Moria.ModelDanych.RodzajKontaktu>>, IRodzajeKontaktu { }
}
namespace InsERT.Moria.ModelOrganizacyjny
{
    public partial interface IMagazyn : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Magazyn Dane { get; } }
    public partial interface IMagazyny : IMenedzerObiektow<IMagazyn, global::InsERT.Moria.ModelDanych.Magazyn, IDaneObiektow<global::InsERT.Moria.ModelDanych.Magazyn>> { }
    public partial class MagazynBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Magazyn>, IMagazyn { }
    public partial class Magazyny : MenedzerObiektow<IMagazyn, MagazynBO, global::InsERT.Moria.ModelDanych.Magazyn, IDaneObiektow<global::InsERT.Moria.ModelDanych.Magazyn>>, IMagazyny { }
}
namespace InsERT.Moria.Asortymenty
{
    public partial interface IAsortyment : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Asortyment Dane { get; } }
    public partial interface IAsortymenty : IMenedzerObiektow<IAsortyment, global::InsERT.Moria.ModelDanych.Asortyment, IDaneObiektow<global::InsERT.Moria.ModelDanych.Asortyment>> { }
    public partial class AsortymentBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Asortyment>, IAsortyment { }
    public partial class Asortymenty : MenedzerObiektow<IAsortyment, AsortymentBO, global::InsERT.Moria.ModelDanych.Asortyment, IDaneObiektow<global::InsERT.Moria.ModelDanych.Asortyment>>, IAsortymenty { }
    public partial interface IGrupaAsortymentu : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.GrupaAsortymentu Dane { get; } }
    public partial interface IGrupyAsortymentu : IMenedzerObiektow<IGrupaAsortymentu, global::InsERT.Moria.ModelDanych.GrupaAsortymentu, IDaneObiektow<global::InsERT.Moria.ModelDanych.GrupaAsortymentu>> { }
    public partial class GrupaAsortymentuBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.GrupaAsortymentu>, IGrupaAsortymentu { }
    public partial class GrupyAsortymentu : MenedzerObiektow<IGrupaAsortymentu, GrupaAsortymentuBO, global::InsERT.Moria.ModelDanych.GrupaAsortymentu, IDaneObiektow<global::InsERT.Moria.ModelDanych.GrupaAsortymentu>>, IGrupyAsortymentu { }
    public partial interface ICechaAsortymentuObiekt : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.CechaAsortymentu Dane { get; } }
    public partial interface ICechyAsortymentu : IMenedzerObiektow<ICechaAsortymentuObiekt, global::InsERT.Moria.ModelDanych.CechaAsortymentu, IDaneObiektow<global::InsERT.Moria.ModelDanych.CechaAsortymentu>> { }
    public partial class CechaAsortymentuObiektBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.CechaAsortymentu>, ICechaAsortymentuObiekt { }
    public partial class CechyAsortymentu : MenedzerObiektow<ICechaAsortymentuObiekt, CechaAsortymentuObiektBO, global::InsERT.Moria.ModelDanych.CechaAsortymentu, IDaneObiektow<global::InsERT.Moria.ModelDanych.CechaAsortymentu>>, ICechyAsortymentu { }
}
namespace InsERT.Moria.Dokumenty.Logistyka
{
    public partial interface IPrzychodWewnetrzny : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.DokumentPW Dane { get; } }
    public partial interface IPrzychodyWewnetrzne : IMenedzerObiektow<IPrzychodWewnetrzny, global::InsERT.Moria.ModelDanych.DokumentPW, IPrzychodyWewnetrzneDane> { }
    public partial interface IPrzychodyWewnetrzneDane : IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentPW> { }
    public partial class PrzychodyWewnetrzneDaneImpl : DaneObiektow<global::InsERT.Moria.ModelDanych.DokumentPW>, IPrzychodyWewnetrzneDane { public PrzychodyWewnetrzneDaneImpl(InsERT.Moria.Sfera.BazaSfery baza) : base(baza) { } }
    public partial class PrzychodWewnetrznyBO : ObiektDokumentu<global::InsERT.Moria.ModelDanych.DokumentPW>, IPrzychodWewnetrzny { }
    public partial class PrzychodyWewnetrzne : MenedzerObiektow<IPrzychodWewnetrzny, PrzychodWewnetrznyBO, global::InsERT.Moria.ModelDanych.DokumentPW, IPrzychodyWewnetrzneDane>, IPrzychodyWewnetrzne { }
    public partial interface IRozchodWewnetrzny : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.DokumentRW Dane { get; } }
    public partial interface IRozchodyWewnetrzne : IMenedzerObiektow<IRozchodWewnetrzny, global::InsERT.Moria.ModelDanych.DokumentRW, IRozchodyWewnetrzneDane> { }
    public partial interface IRozchodyWewnetrzneDane : IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentRW> { }
    public partial class RozchodyWewnetrzneDaneImpl : DaneObiektow<global::InsERT.Moria.ModelDanych.DokumentRW>, IRozchodyWewnetrzneDane { public RozchodyWewnetrzneDaneImpl(InsERT.Moria.Sfera.BazaSfery baza) : base(baza) { } }
    public partial class RozchodWewnetrznyBO : ObiektDokumentu<global::InsERT.Moria.ModelDanych.DokumentRW>, IRozchodWewnetrzny { }
    public partial class RozchodyWewnetrzne : MenedzerObiektow<IRozchodWewnetrzny, RozchodWewnetrznyBO, global::InsERT.Moria.ModelDanych.DokumentRW, IRozchodyWewnetrzneDane>, IRozchodyWewnetrzne { }
    public partial interface IWydanieZewnetrzne : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.DokumentWZ Dane { get; } }
    public partial interface IWydaniaZewnetrzne : IMenedzerObiektow<IWydanieZewnetrzne, global::InsERT.Moria.ModelDanych.DokumentWZ, IWydaniaZewnetrzneDane> { }
    public partial interface IWydaniaZewnetrzneDane : IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentWZ> { }
    public partial class WydaniaZewnetrzneDaneImpl : DaneObiektow<global::InsERT.Moria.ModelDanych.DokumentWZ>, IWydaniaZewnetrzneDane { public WydaniaZewnetrzneDaneImpl(InsERT.Moria.Sfera.BazaSfery baza) : base(baza) { } }
    public partial class WydanieZewnetrzneBO : ObiektDokumentu<global::InsERT.Moria.ModelDanych.DokumentWZ>, IWydanieZewnetrzne { }
    public partial class WydaniaZewnetrzne : MenedzerObiektow<IWydanieZewnetrzne, WydanieZewnetrzneBO, global::InsERT.Moria.ModelDanych.DokumentWZ, IWydaniaZewnetrzneDane>, IWydaniaZewnetrzne { }
    public partial interface IPrzyjecieZewnetrzne : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.DokumentPZ Dane { get; } }
    public partial interface IPrzyjeciaZewnetrzne : IMenedzerObiektow<IPrzyjecieZewnetrzne, global::InsERT.Moria.ModelDanych.DokumentPZ, IPrzyjeciaZewnetrzneDane> { }
    public partial interface IPrzyjeciaZewnetrzneDane : IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentPZ> { }
    public partial class PrzyjeciaZewnetrzneDaneImpl : DaneObiektow<global::InsERT.Moria.ModelDanych.DokumentPZ>, IPrzyjeciaZewnetrzneDane { public PrzyjeciaZewnetrzneDaneImpl(InsERT.Moria.Sfera.BazaSfery baza) : base(baza) { } }
    public partial class PrzyjecieZewnetrzneBO : ObiektDokumentu<global::InsERT.Moria.ModelDanych.DokumentPZ>, IPrzyjecieZewnetrzne { }
    public partial class PrzyjeciaZewnetrzne : MenedzerObiektow<IPrzyjecieZewnetrzne, PrzyjecieZewnetrzneBO, global::InsERT.Moria.ModelDanych.DokumentPZ, IPrzyjeciaZewnetrzneDane>, IPrzyjeciaZewnetrzne { }
    public partial interface IWydanieMiedzymagazynowe : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.DokumentMMW Dane { get; } }
    public partial interface IWydaniaMiedzymagazynowe : IMenedzerObiektow<IWydanieMiedzymagazynowe, global::InsERT.Moria.ModelDanych.DokumentMMW, IWydaniaMiedzymagazynoweDane> { }
    public partial interface IWydaniaMiedzymagazynoweDane : IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentMMW> { }
    public partial class WydaniaMiedzymagazynoweDaneImpl : DaneObiektow<global::InsERT.Moria.ModelDanych.DokumentMMW>, IWydaniaMiedzymagazynoweDane { public WydaniaMiedzymagazynoweDaneImpl(InsERT.Moria.Sfera.BazaSfery baza) : base(baza) { } }
    public partial class WydanieMiedzymagazynoweBO : ObiektDokumentu<global::InsERT.Moria.ModelDanych.DokumentMMW>, IWydanieMiedzymagazynowe { }
    public partial class WydaniaMiedzymagazynowe : MenedzerObiektow<IWydanieMiedzymagazynowe, WydanieMiedzymagazynoweBO, global::InsERT.Moria.ModelDanych.DokumentMMW, IWydaniaMiedzymagazynoweDane>, IWydaniaMiedzymagazynowe { }
    public partial interface IPrzyjecieMiedzymagazynowe : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.DokumentMMP Dane { get; } }
    public partial interface IPrzyjeciaMiedzymagazynowe : IMenedzerObiektow<IPrzyjecieMiedzymagazynowe, global::InsERT.Moria.ModelDanych.DokumentMMP, IPrzyjeciaMiedzymagazynoweDane> { }
    public partial interface IPrzyjeciaMiedzymagazynoweDane : IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentMMP> { }
    public partial class PrzyjeciaMiedzymagazynoweDaneImpl : DaneObiektow<global::InsERT.Moria.ModelDanych.DokumentMMP>, IPrzyjeciaMiedzymagazynoweDane { public PrzyjeciaMiedzymagazynoweDaneImpl(InsERT.Moria.Sfera.BazaSfery baza) : base(baza) { } }
    public partial class PrzyjecieMiedzymagazynoweBO : ObiektDokumentu<global::InsERT.Moria.ModelDanych.DokumentMMP>, IPrzyjecieMiedzymagazynowe { }
    public partial class PrzyjeciaMiedzymagazynowe : MenedzerObiektow<IPrzyjecieMiedzymagazynowe, PrzyjecieMiedzymagazynoweBO, global::InsERT.Moria.ModelDanych.DokumentMMP, IPrzyjeciaMiedzymagazynoweDane>, IPrzyjeciaMiedzymagazynowe { }
    public partial interface IDokumentSprzedazy : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.DokumentDS Dane { get; } }
    public partial interface IDokumentySprzedazy : IMenedzerObiektow<IDokumentSprzedazy, global::InsERT.Moria.ModelDanych.DokumentDS, IDokumentySprzedazyDane> { }
    public partial interface IDokumentySprzedazyDane : IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentDS> { }
    public partial class DokumentySprzedazyDaneImpl : DaneObiektow<global::InsERT.Moria.ModelDanych.DokumentDS>, IDokumentySprzedazyDane { public DokumentySprzedazyDaneImpl(InsERT.Moria.Sfera.BazaSfery baza) : base(baza) { } }
    public partial class DokumentSprzedazyBO : ObiektDokumentu<global::InsERT.Moria.ModelDanych.DokumentDS>, IDokumentSprzedazy { }
    public partial class DokumentySprzedazy : MenedzerObiektow<IDokumentSprzedazy, DokumentSprzedazyBO, global::InsERT.Moria.ModelDanych.DokumentDS, IDokumentySprzedazyDane>, IDokumentySprzedazy { }
    public partial interface IKorektaDokumentuSprzedazy : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.DokumentKS Dane { get; } }
    public partial interface IKorektyDokumentowSprzedazy : IMenedzerObiektow<IKorektaDokumentuSprzedazy, global::InsERT.Moria.ModelDanych.DokumentKS, IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentKS>> { }
    public partial class KorektaDokumentuSprzedazyBO : ObiektDokumentu<global::InsERT.Moria.ModelDanych.DokumentKS>, IKorektaDokumentuSprzedazy { }
    public partial class KorektyDokumentowSprzedazy : MenedzerObiektow<IKorektaDokumentuSprzedazy, KorektaDokumentuSprzedazyBO, global::InsERT.Moria.ModelDanych.DokumentKS, IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentKS>>, IKorektyDokumentowSprzedazy { }
    public partial interface IKorektaPrzyjeciaZewnetrznego : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.DokumentKPZ Dane { get; } }
    public partial interface IKorektyPrzyjecZewnetrznych : IMenedzerObiektow<IKorektaPrzyjeciaZewnetrznego, global::InsERT.Moria.ModelDanych.DokumentKPZ, IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentKPZ>> { }
    public partial class KorektaPrzyjeciaZewnetrznegoBO : ObiektDokumentu<global::InsERT.Moria.ModelDanych.DokumentKPZ>, IKorektaPrzyjeciaZewnetrznego { }
    public partial class KorektyPrzyjecZewnetrznych : MenedzerObiektow<IKorektaPrzyjeciaZewnetrznego, KorektaPrzyjeciaZewnetrznegoBO, global::InsERT.Moria.ModelDanych.DokumentKPZ, IDaneObiektow<global::InsERT.Moria.ModelDanych.DokumentKPZ>>, IKorektyPrzyjecZewnetrznych { }
    public partial interface IKonfiguracjaObiekt : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Konfiguracja Dane { get; } }
    public partial interface IKonfiguracje : IMenedzerObiektow<IKonfiguracjaObiekt, global::InsERT.Moria.ModelDanych.Konfiguracja, IDaneObiektow<global::InsERT.Moria.ModelDanych.Konfiguracja>> { }
    public partial class KonfiguracjaObiektBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Konfiguracja>, IKonfiguracjaObiekt { }
    public partial class Konfiguracje : MenedzerObiektow<IKonfiguracjaObiekt, KonfiguracjaObiektBO, global::InsERT.Moria.ModelDanych.Konfiguracja, IDaneObiektow<global::InsERT.Moria.ModelDanych.Konfiguracja>>, IKonfiguracje { }
}
namespace InsERT.Moria.Uzytkownicy
{
    public partial interface IUzytkownik : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Uzytkownik Dane { get; } }
    public partial interface IUzytkownicy : IMenedzerObiektow<IUzytkownik, global::InsERT.Moria.ModelDanych.Uzytkownik, IDaneObiektow<global::InsERT.Moria.ModelDanych.Uzytkownik>> { }
    public partial class UzytkownikBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Uzytkownik>, IUzytkownik { }
    public partial class Uzytkownicy : MenedzerObiektow<IUzytkownik, UzytkownikBO, global::InsERT.Moria.ModelDanych.Uzytkownik, IDaneObiektow<global::InsERT.Moria.ModelDanych.Uzytkownik>>, IUzytkownicy { }
}
namespace InsERT.Moria.CennikiICeny
{
    public partial interface IPoziomCen : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.PoziomCen Dane { get; } }
    public partial interface IPoziomyCen : IMenedzerObiektow<IPoziomCen, global::InsERT.Moria.ModelDanych.PoziomCen, IDaneObiektow<global::InsERT.Moria.ModelDanych.PoziomCen>> { }
    public partial class PoziomCenBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.PoziomCen>, IPoziomCen { }
    public partial class PoziomyCen : MenedzerObiektow<IPoziomCen, PoziomCenBO, global::InsERT.Moria.ModelDanych.PoziomCen, IDaneObiektow<global::InsERT.Moria.ModelDanych.PoziomCen>>, IPoziomyCen { }
}
namespace InsERT.Moria.ModelDanych
{
    public partial interface IKategoriaDokumentu : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.KategoriaDokumentu Dane { get; } }
    public partial interface IKategorieDokumentow : IMenedzerObiektow<IKategoriaDokumentu, global::InsERT.Moria.ModelDanych.KategoriaDokumentu, IDaneObiektow<global::InsERT.Moria.ModelDanych.KategoriaDokumentu>> { }
    public partial class KategoriaDokumentuBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.KategoriaDokumentu>, IKategoriaDokumentu { }
    public partial class KategorieDokumentow : MenedzerObiektow<IKategoriaDokumentu, KategoriaDokumentuBO, global::InsERT.Moria.ModelDanych.KategoriaDokumentu, IDaneObiektow<global::InsERT.Moria.ModelDanych.KategoriaDokumentu>>, IKategorieDokumentow { }
    public partial interface IStatusDokumentu : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.StatusDokumentu Dane { get; } }
    public partial interface IStatusyDokumentow : IMenedzerObiektow<IStatusDokumentu, global::InsERT.Moria.ModelDanych.StatusDokumentu, IDaneObiektow<global::InsERT.Moria.ModelDanych.StatusDokumentu>> { }
    public partial class StatusDokumentuBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.StatusDokumentu>, IStatusDokumentu { }
    public partial class StatusyDokumentow : MenedzerObiektow<IStatusDokumentu, StatusDokumentuBO, global::InsERT.Moria.ModelDanych.StatusDokumentu, IDaneObiektow<global::InsERT.Moria.ModelDanych.StatusDokumentu>>, IStatusyDokumentow { }
    public partial interface IJednostkaMiary : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.JednostkaMiary Dane { get; } }
    public partial interface IJednostkiMiar : IMenedzerObiektow<IJednostkaMiary, global::InsERT.Moria.ModelDanych.JednostkaMiary, IJednostkiMiarDane> { }
    public partial interface IJednostkiMiarDane : IDaneObiektow<global::InsERT.Moria.ModelDanych.JednostkaMiary> { }
    public partial class JednostkiMiarDaneImpl : DaneObiektow<global::InsERT.Moria.ModelDanych.JednostkaMiary>, IJednostkiMiarDane { public JednostkiMiarDaneImpl(InsERT.Moria.Sfera.BazaSfery baza) : base(baza) { } }
    public partial class JednostkaMiaryBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.JednostkaMiary>, IJednostkaMiary { }
    public partial class JednostkiMiar : MenedzerObiektow<IJednostkaMiary, JednostkaMiaryBO, global::InsERT.Moria.ModelDanych.JednostkaMiary, IJednostkiMiarDane>, IJednostkiMiar { }
    public partial interface IStawkaVat : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.StawkaVat Dane { get; } }
    public partial interface IStawkiVat : IMenedzerObiektow<IStawkaVat, global::InsERT.Moria.ModelDanych.StawkaVat, IDaneObiektow<global::InsERT.Moria.ModelDanych.StawkaVat>> { }
    public partial class StawkaVatBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.StawkaVat>, IStawkaVat { }
    public partial class StawkiVat : MenedzerObiektow<IStawkaVat, StawkaVatBO, global::InsERT.Moria.ModelDanych.StawkaVat, IDaneObiektow<global::InsERT.Moria.ModelDanych.StawkaVat>>, IStawkiVat { }
    public partial interface IPrzyczynaKorekty : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.PrzyczynaKorekty Dane { get; } }
    public partial interface IPrzyczynyKorekt : IMenedzerObiektow<IPrzyczynaKorekty, global::InsERT.Moria.ModelDanych.PrzyczynaKorekty, IDaneObiektow<global::InsERT.Moria.ModelDanych.PrzyczynaKorekty>> { }
    public partial class PrzyczynaKorektyBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.PrzyczynaKorekty>, IPrzyczynaKorekty { }
    public partial class PrzyczynyKorekt : MenedzerObiektow<IPrzyczynaKorekty, PrzyczynaKorektyBO, global::InsERT.Moria.ModelDanych.PrzyczynaKorekty, IDaneObiektow<global::InsERT.Moria.ModelDanych.PrzyczynaKorekty>>, IPrzyczynyKorekt { }
}
namespace InsERT.Moria.Kasa
{
    public partial interface IKasa : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Kasa Dane { get; } }
    public partial interface IKasy : IMenedzerObiektow<IKasa, global::InsERT.Moria.ModelDanych.Kasa, IDaneObiektow<global::InsERT.Moria.ModelDanych.Kasa>> { }
    public partial class KasaBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Kasa>, IKasa { }
    public partial class Kasy : MenedzerObiektow<IKasa, KasaBO, global::InsERT.Moria.ModelDanych.Kasa, IDaneObiektow<global::InsERT.Moria.ModelDanych.Kasa>>, IKasy { }
    public partial interface IFormaPlatnosci : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.FormaPlatnosci Dane { get; } }
    public partial interface IFormyPlatnosci : IMenedzerObiektow<IFormaPlatnosci, global::InsERT.Moria.ModelDanych.FormaPlatnosci, IDaneObiektow<global::InsERT.Moria.ModelDanych.FormaPlatnosci>> { }
    public partial class FormaPlatnosciBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.FormaPlatnosci>, IFormaPlatnosci { }
    public partial class FormyPlatnosci : MenedzerObiektow<IFormaPlatnosci, FormaPlatnosciBO, global::InsERT.Moria.ModelDanych.FormaPlatnosci, IDaneObiektow<global::InsERT.Moria.ModelDanych.FormaPlatnosci>>, IFormyPlatnosci { }
    public partial interface ITypPlatnosci : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.TypPlatnosci Dane { get; } }
    public partial interface ITypyPlatnosci : IMenedzerObiektow<ITypPlatnosci, global::InsERT.Moria.ModelDanych.TypPlatnosci, IDaneObiektow<global::InsERT.Moria.ModelDanych.TypPlatnosci>> { }
    public partial class TypPlatnosciBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.TypPlatnosci>, ITypPlatnosci { }
    public partial class TypyPlatnosci : MenedzerObiektow<ITypPlatnosci, TypPlatnosciBO, global::InsERT.Moria.ModelDanych.TypPlatnosci, IDaneObiektow<global::InsERT.Moria.ModelDanych.TypPlatnosci>>, ITypyPlatnosci { }
    public partial interface IStanowiskoKasowe : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.StanowiskoKasowe Dane { get; } }
    public partial interface IStanowiskaKasowe : IMenedzerObiektow<IStanowiskoKasowe, global::InsERT.Moria.ModelDanych.StanowiskoKasowe, IDaneObiektow<global::InsERT.Moria.ModelDanych.StanowiskoKasowe>> { }
    public partial class StanowiskoKasoweBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.StanowiskoKasowe>, IStanowiskoKasowe { }
    public partial class StanowiskaKasowe : MenedzerObiektow<IStanowiskoKasowe, StanowiskoKasoweBO, global::InsERT.Moria.ModelDanych.StanowiskoKasowe, IDaneObiektow<global::InsERT.Moria.ModelDanych.StanowiskoKasowe>>, IStanowiskaKasowe { }
    public partial interface IOperacjaKasowa : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.OperacjaKasowa Dane { get; } }
    public partial interface IOperacjeKasowe : IMenedzerObiektow<IOperacjaKasowa, global::InsERT.Moria.ModelDanych.OperacjaKasowa, IDaneObiektow<global::InsERT.Moria.ModelDanych.OperacjaKasowa>> { }
    public partial class OperacjaKasowaBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.OperacjaKasowa>, IOperacjaKasowa { }
    public partial class OperacjeKasowe : MenedzerObiektow<IOperacjaKasowa, OperacjaKasowaBO, global::InsERT.Moria.ModelDanych.OperacjaKasowa, IDaneObiektow<global::InsERT.Moria.ModelDanych.OperacjaKasowa>>, IOperacjeKasowe { }
}
namespace InsERT.Moria.Waluty
{
    public partial interface IWaluta : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Waluta Dane { get; } }
    public partial interface IWaluty : IMenedzerObiektow<IWaluta, global::InsERT.Moria.ModelDanych.Waluta, IDaneObiektow<global::InsERT.Moria.ModelDanych.Waluta>> { }
    public partial class WalutaBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Waluta>, IWaluta { }
    public partial class Waluty : MenedzerObiektow<IWaluta, WalutaBO, global::InsERT.Moria.ModelDanych.Waluta, IDaneObiektow<global::InsERT.Moria.ModelDanych.Waluta>>, IWaluty { }
}
namespace InsERT.Moria.Promocje
{
    public partial interface IPromocja : IObiektBiznesowy { global::InsERT.Moria.ModelDanych.Promocja Dane { get; } }
    public partial interface IPromocje : IMenedzerObiektow<IPromocja, global::InsERT.Moria.ModelDanych.Promocja, IDaneObiektow<global::InsERT.Moria.ModelDanych.Promocja>> { }
    public partial class PromocjaBO : ObiektBiznesowy<global::InsERT.Moria.ModelDanych.Promocja>, IPromocja { }
    public partial class Promocje : MenedzerObiektow<IPromocja, PromocjaBO, global::InsERT.Moria.ModelDanych.Promocja, IDaneObiektow<global::InsERT.Moria.ModelDanych.Promocja>>, IPromocje { }
}
