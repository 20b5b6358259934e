// Stand-in for the nexo trade system's API (InsERT.Moria.*): the members only some managers and
// business objects have: documents with positions and payments that keep their numbers and move
// the stock when saved, the default data of a fresh database, repositories, and the customer and
// warehouse operations the synchroniser calls. All over the stand-in's store.
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using ZenleZa.Mox.BusinessObjects;
using ZenleZa.Mox.Core;
using ZenleZa.Mox.DataAccess;
using ZenleZa.Mox.ObiektyBiznesowe;
using ZenleZa.Mox.Runtime.Unity;

namespace ZenleZa.Mox.ObiektyBiznesowe
{
    /// <summary>
    /// A document business object: its positions and payments, its totals, and on Zapisz its next
    /// number in its kind and the stock it moves (warehouse documents only).
    /// </summary>
    public abstract class ObiektDokumentu<T> : ObiektBiznesowy<T>, IGetUnitOfWork, IPrzelicz, ICena, IRabat,
        IDokumentBlokowanySubiektSprint, IZastosowaniePromocji, IDokumentRozchodujacy
        where T : Dokument, new()
    {
        private readonly UnitOfWork m_unitOfWork = new UnitOfWork();
        private WalidatorSubiektaSprinta _subiektSprintWalidator;
        private bool m_zapisany;

        public IPozycjeKorekty Pozycje { get { return new PozycjeDokumentu(Dane); } }
        public IPlatnosciNaDokumencieHandlowym Platnosci { get { return new PlatnosciDokumentu(Dane); } }
        public UnitOfWork UnitOfWork { get { return m_unitOfWork; } }
        public bool NieUstawiajCeny { get; set; }
        public bool NieUstawiajRabatu { get; set; }
        public bool WylaczAutoPromocje { get; set; }

        public bool WymagaPrzeliczenia
        {
            get { return Dane.Wartosc.BruttoPoRabacie != Dane.Pozycje.Sum(p => WartoscPozycji(p).BruttoPoRabacie) || Dane.Wartosc.NettoPoRabacie != Dane.Pozycje.Sum(p => WartoscPozycji(p).NettoPoRabacie); }
        }

        /// <summary>
        /// A position's value from its price after discount and its quantity (a correction's from the change of
        /// its quantity); the net value from the net price where it is given, else the gross value less the VAT
        /// in it at the position's rate.
        /// </summary>
        private static Wartosci WartoscPozycji(PozycjaDokumentu p)
        {
            decimal ilosc = p is PozycjaKorekty korekta ? korekta.IloscRoznica : p.Ilosc, stawka = p.StawkaVat != null ? p.StawkaVat.Stawka : 0m;
            decimal brutto = Math.Round(p.Cena.BruttoPoRabacie * ilosc, 2);
            decimal netto = p.Cena.NettoPoRabacie != 0m ? Math.Round(p.Cena.NettoPoRabacie * ilosc, 2) : brutto - Math.Round(brutto * stawka / (100m + stawka), 2);
            return new Wartosci { NettoPoRabacie = netto, BruttoPoRabacie = brutto, VatPoRabacie = brutto - netto };
        }

        /// <summary>Each position's value from its price, and the document's totals the sums of its positions.</summary>
        public void Przelicz()
        {
            foreach (var p in Dane.Pozycje)
                p.Wartosc = WartoscPozycji(p);
            Dane.Wartosc.NettoPoRabacie = Dane.Pozycje.Sum(p => p.Wartosc.NettoPoRabacie);
            Dane.Wartosc.BruttoPoRabacie = Dane.Pozycje.Sum(p => p.Wartosc.BruttoPoRabacie);
            Dane.Wartosc.VatPoRabacie = Dane.Wartosc.BruttoPoRabacie - Dane.Wartosc.NettoPoRabacie;
        }

        public void Zarejestruj_SubiektSprint(Guid idSklepu)
        {
            _subiektSprintWalidator = new WalidatorSubiektaSprinta(idSklepu);
        }

        public void Wyrejestruj_SubiektSprint()
        {
            _subiektSprintWalidator = null;
        }

        public decimal PodajWolnaIloscAsortymentu(Asortyment asortyment, Magazyn magazyn, bool uwzglednijRezerwacje)
        {
            var stan = asortyment.StanyMagazynowe.FirstOrDefault(s => s.Magazyn == magazyn);
            return stan != null ? stan.IloscDostepna : 0m;
        }

        protected override IEnumerable<string> Sprawdz()
        {
            if (Dane.Magazyn == null)
                yield return "Nie wskazano magazynu dokumentu.";
            if (_subiektSprintWalidator != null && Dane.Magazyn != null && !_subiektSprintWalidator.MoznaWystawic(Dane.Magazyn))
                yield return string.Format("Magazyn {0} jest przejęty przez inny sklep.", Dane.Magazyn.Symbol);
        }

        public override bool Zapisz()
        {
            if (WymagaPrzeliczenia)
                Przelicz();
            bool nowy = Dane.Id == 0;
            if (!base.Zapisz())
                return false;
            if (nowy && Dane.NumerWewnetrzny.Numer == null)
            {
                string symbol = Dane.Konfiguracja != null ? Dane.Konfiguracja.Symbol : typeof(T).Name;
                Dane.NumerWewnetrzny.Numer = Baza.Wszystkie<Dokument>().Count(d => d != Dane && d.GetType() == Dane.GetType()
                    && d.NumerWewnetrzny.Numer.HasValue && d.DataWprowadzenia.Year == Dane.DataWprowadzenia.Year) + 1;
                Dane.NumerWewnetrzny.PelnaSygnatura = string.Format("{0} {1}{2}/{3}", symbol, Dane.NumerWewnetrzny.Numer,
                    string.IsNullOrEmpty(Dane.NumerWewnetrzny.RozszerzenieNumeru) ? "" : "/" + Dane.NumerWewnetrzny.RozszerzenieNumeru, Dane.DataWprowadzenia.Year);
            }
            var magazynowy = Dane as DokumentMagazynowy;
            if (magazynowy != null && !m_zapisany)
            {
                foreach (var pozycja in Dane.Pozycje.Where(p => p.AsortymentAktualny != null && p.AsortymentAktualny.Rodzaj.StanyMagazynowe))
                {
                    var asortyment = pozycja.AsortymentAktualny;
                    var stan = asortyment.StanyMagazynowe.FirstOrDefault(s => s.Magazyn == Dane.Magazyn);
                    if (stan == null)
                        asortyment.StanyMagazynowe.Add(stan = new StanMagazynowy { Asortyment = asortyment, Magazyn = Dane.Magazyn });
                    stan.IloscDostepna += magazynowy.Przychodowy ? pozycja.IloscWJednostceBazowej : -pozycja.IloscWJednostceBazowej;
                }
                m_zapisany = true;
            }
            return true;
        }

        /// <summary>Takes over the positions, customer and warehouse of the given document.</summary>
        protected void WypelnijNaPodstawie(Dokument zrodlo)
        {
            Dane.DokumentPowiazany = zrodlo;
            Dane.Podmiot = zrodlo.Podmiot;
            Dane.Magazyn = zrodlo.Magazyn;
            foreach (var pozycja in zrodlo.Pozycje)
            {
                var nowa = Pozycje.Dodaj(pozycja.AsortymentAktualny, pozycja.Ilosc, pozycja.Jednostka);
                nowa.Cena = pozycja.Cena;
                nowa.Wartosc = pozycja.Wartosc;
            }
        }
    }

    /// <summary>Checks that a warehouse taken over by a shop gets documents from that shop only.</summary>
    public class WalidatorSubiektaSprinta
    {
        private readonly Guid m_idSklepu;

        public WalidatorSubiektaSprinta(Guid idSklepu)
        {
            m_idSklepu = idSklepu;
        }

        public bool MoznaWystawic(Magazyn magazyn)
        {
            return !magazyn.POS || magazyn.IdentyfikatorPOS == m_idSklepu;
        }

        public void WalidujMagazyn(object obiekt, Magazyn magazyn, bool przychod, bool rozchod)
        {
            if (magazyn != null && !MoznaWystawic(magazyn))
                throw new InvalidOperationException(string.Format("Magazyn {0} jest przejęty przez inny sklep.", magazyn.Symbol));
        }
    }

    public interface IDokumentBlokowanySubiektSprint
    {
        void Zarejestruj_SubiektSprint(Guid idSklepu);
        void Wyrejestruj_SubiektSprint();
    }

    public interface IZastosowaniePromocji
    {
        bool WylaczAutoPromocje { get; set; }
    }

    public interface IDokumentRozchodujacy
    {
        decimal PodajWolnaIloscAsortymentu(Asortyment asortyment, Magazyn magazyn, bool uwzglednijRezerwacje);
    }

    /// <summary>The positions of a document.</summary>
    public interface IPozycjeDokumentu
    {
        PozycjaDokumentu Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka);
    }

    /// <summary>The positions of a correction: each corrects a position of the corrected document, or is new.</summary>
    public interface IPozycjeKorekty : IPozycjeDokumentu
    {
        new PozycjaKorekty Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka);
        PozycjaKorekty Dodaj(PozycjaDokumentu korygowana, decimal ilosc);
        /// <summary>A new correcting position for goods not on the corrected document: from the original quantity to the new one.</summary>
        PozycjaKorekty Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka, decimal iloscOryginalna, JednostkaMiaryAsortymentu jednostkaOryginalna);
    }

    public class PozycjeDokumentu : IPozycjeKorekty
    {
        private readonly Dokument m_dokument;

        public PozycjeDokumentu(Dokument dokument)
        {
            m_dokument = dokument;
        }

        private T Nowa<T>(T pozycja, Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka) where T : PozycjaDokumentu
        {
            pozycja.LP = m_dokument.Pozycje.Count + 1;
            pozycja.AsortymentAktualny = asortyment;
            pozycja.Jednostka = jednostka;
            pozycja.Ilosc = ilosc;
            pozycja.StawkaVat = asortyment != null ? asortyment.StawkaVatSprzedaz : null;
            pozycja.Magazyn = m_dokument.Magazyn;
            m_dokument.Pozycje.Add(pozycja);
            return pozycja;
        }

        public PozycjaKorekty Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka)
        {
            return Nowa(new PozycjaKorekty { IloscOryginalna = 0m }, asortyment, ilosc, jednostka);
        }

        PozycjaDokumentu IPozycjeDokumentu.Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka)
        {
            if (m_dokument is DokumentKS || m_dokument is DokumentKPZ)
                return Dodaj(asortyment, ilosc, jednostka);
            return Nowa(new PozycjaDokumentu(), asortyment, ilosc, jednostka);
        }

        public PozycjaKorekty Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka, decimal iloscOryginalna, JednostkaMiaryAsortymentu jednostkaOryginalna)
        {
            var pozycja = Dodaj(asortyment, ilosc, jednostka);
            pozycja.IloscOryginalna = iloscOryginalna * (jednostkaOryginalna != null ? jednostkaOryginalna.Przelicznik : 1m) / (jednostka != null && jednostka.Przelicznik != 0m ? jednostka.Przelicznik : 1m);
            return pozycja;
        }

        public PozycjaKorekty Dodaj(PozycjaDokumentu korygowana, decimal ilosc)
        {
            var pozycja = Nowa(new PozycjaKorekty { PozycjaKorygowana = korygowana, IloscOryginalna = korygowana.Ilosc, Cena = korygowana.Cena },
                korygowana.AsortymentAktualny, ilosc, korygowana.Jednostka);
            var ostatnia = korygowana;
            while (ostatnia.PozycjaKorygujaca != null)
                ostatnia = ostatnia.PozycjaKorygujaca;
            ostatnia.PozycjaKorygujaca = pozycja;
            return pozycja;
        }
    }
}

namespace InsERT.Moria.Dokumenty.Logistyka
{
    public class PlatnosciDokumentu : IPlatnosciNaDokumencieHandlowym
    {
        private readonly Dokument m_dokument;

        public PlatnosciDokumentu(Dokument dokument)
        {
            m_dokument = dokument;
        }

        private void Dodaj(FormaPlatnosci forma, decimal kwota, bool odroczona, DateTime? termin)
        {
            m_dokument.PlatnosciDokumentow.Add(new PlatnoscDokumentu { FormaPlatnosci = forma, KwotaDokumentu = kwota, KwotaPlatnosci = kwota, Odroczona = odroczona, Termin = termin });
        }

        public void DodajPlatnoscNatychmiastowa(FormaPlatnosci forma, decimal kwota) { Dodaj(forma, kwota, false, null); }
        public void DodajPlatnoscOdroczona(FormaPlatnosci forma, decimal kwota) { Dodaj(forma, kwota, true, null); }
        public void DodajPlatnoscOdroczona(decimal kwota, int dni) { Dodaj(null, kwota, true, m_dokument.DataWydaniaWystawienia.AddDays(dni)); }

        public void DodajDomyslnaPlatnoscNatychmiastowaNaKwoteDokumentu()
        {
            Dodaj(null, m_dokument.Wartosc.BruttoPoRabacie, false, null);
        }
    }

    public partial interface IDokumentSprzedazy { IPozycjeKorekty Pozycje { get; } IPlatnosciNaDokumencieHandlowym Platnosci { get; } void WypelnijNaPodstawieDS(DokumentDS ds); }
    public partial class DokumentSprzedazyBO
    {
        public void WypelnijNaPodstawieDS(DokumentDS ds)
        {
            WypelnijNaPodstawie(ds);
            var zrodlo = new DokumentSprzedazyBO { Sfera = Sfera, Dane = ds };
            UnitOfWork.Participants.Add(zrodlo);
        }
    }
    public partial interface IKorektaDokumentuSprzedazy { IPozycjeKorekty Pozycje { get; } IPlatnosciNaDokumencieHandlowym Platnosci { get; } bool ZignorujZwrocCalosc { get; set; } }
    public partial class KorektaDokumentuSprzedazyBO { public bool ZignorujZwrocCalosc { get; set; } }
    public partial interface IKorektaPrzyjeciaZewnetrznego { IPozycjeKorekty Pozycje { get; } void WypelnijNaPodstawiePZ(DokumentPZ pz); }
    public partial class KorektaPrzyjeciaZewnetrznegoBO { public void WypelnijNaPodstawiePZ(DokumentPZ pz) { WypelnijNaPodstawie(pz); Dane.DokumentKorygowany = pz; } }
    public partial interface IPrzychodWewnetrzny : IPrzelicz { IPozycjeKorekty Pozycje { get; } }
    public partial interface IRozchodWewnetrzny { IPozycjeKorekty Pozycje { get; } }
    public partial interface IPrzyjecieZewnetrzne { IPozycjeKorekty Pozycje { get; } }
    public partial interface IWydanieZewnetrzne { IPozycjeKorekty Pozycje { get; } }
    public partial interface IWydanieMiedzymagazynowe { IPozycjeKorekty Pozycje { get; } }
    public partial interface IPrzyjecieMiedzymagazynowe { IPozycjeKorekty Pozycje { get; } }

    public partial interface IPrzychodyWewnetrzne { IPrzychodWewnetrzny Utworz(Konfiguracja konfiguracja); }
    public partial interface IRozchodyWewnetrzne { IRozchodWewnetrzny Utworz(Konfiguracja konfiguracja); }
    public partial interface IWydaniaZewnetrzne { IWydanieZewnetrzne Utworz(Konfiguracja konfiguracja); }
    public partial interface IPrzyjeciaZewnetrzne { IPrzyjecieZewnetrzne Utworz(Konfiguracja konfiguracja); }
    public partial interface IWydaniaMiedzymagazynowe { IWydanieMiedzymagazynowe Utworz(Konfiguracja konfiguracja); }
    public partial interface IPrzyjeciaMiedzymagazynowe { IPrzyjecieMiedzymagazynowe Utworz(Konfiguracja konfiguracja); }
    public partial interface IDokumentySprzedazy { IDokumentSprzedazy Utworz(Konfiguracja konfiguracja); }
    public partial interface IKorektyDokumentowSprzedazy { IKorektaDokumentuSprzedazy Utworz(Konfiguracja konfiguracja); }
    public partial interface IKorektyPrzyjecZewnetrznych { IKorektaPrzyjeciaZewnetrznego Utworz(Konfiguracja konfiguracja); }

    public partial class PrzychodyWewnetrzne { public IPrzychodWewnetrzny Utworz(Konfiguracja k) { return Nowy(new DokumentPW { Konfiguracja = k }); } }
    public partial class RozchodyWewnetrzne { public IRozchodWewnetrzny Utworz(Konfiguracja k) { return Nowy(new DokumentRW { Konfiguracja = k }); } }
    public partial class WydaniaZewnetrzne { public IWydanieZewnetrzne Utworz(Konfiguracja k) { return Nowy(new DokumentWZ { Konfiguracja = k }); } }
    public partial class PrzyjeciaZewnetrzne { public IPrzyjecieZewnetrzne Utworz(Konfiguracja k) { return Nowy(new DokumentPZ { Konfiguracja = k }); } }
    public partial class WydaniaMiedzymagazynowe { public IWydanieMiedzymagazynowe Utworz(Konfiguracja k) { return Nowy(new DokumentMMW { Konfiguracja = k }); } }
    public partial class PrzyjeciaMiedzymagazynowe { public IPrzyjecieMiedzymagazynowe Utworz(Konfiguracja k) { return Nowy(new DokumentMMP { Konfiguracja = k }); } }
    // A new sales document starts issued and done (the trade system's default status).
    public partial class DokumentySprzedazy { public IDokumentSprzedazy Utworz(Konfiguracja k) { return Nowy(new DokumentDS { Konfiguracja = k, StatusDokumentu = new InsERT.Moria.Sfera.StatusyDomyslne { Sfera = Sfera }.Sprzedaz_WydanoWykonano }); } }
    public partial class KorektyDokumentowSprzedazy { public IKorektaDokumentuSprzedazy Utworz(Konfiguracja k) { return Nowy(new DokumentKS { Konfiguracja = k }); } }
    public partial class KorektyPrzyjecZewnetrznych { public IKorektaPrzyjeciaZewnetrznego Utworz(Konfiguracja k) { return Nowy(new DokumentKPZ { Konfiguracja = k }); } }

}

namespace ZenleZa.Mox.ObiektyBiznesowe
{
    /// <summary>Any document by id, as stored.</summary>
    public interface IDokumentRepository : IRepository<Dokument> { Dokument FindById(int id); }
    public interface IDokumentMagazynowyRepository : IRepository<DokumentMagazynowy> { DokumentMagazynowy FindById(int id); }
    public class DokumentRepository : Repozytorium<Dokument>, IDokumentRepository { }
    public class DokumentMagazynowyRepository : Repozytorium<DokumentMagazynowy>, IDokumentMagazynowyRepository { }
}

namespace ZenleZa.Mox.DataAccess
{
    public abstract class Repozytorium<T> : ObiektSfery, IRepository<T> where T : Encja
    {
        public IQueryable<T> StoreQuery()
        {
            return Baza.Wszystkie<T>().AsQueryable();
        }

        public T FindById(int id)
        {
            return Baza.Wszystkie<T>().FirstOrDefault(e => e.Id == id);
        }
    }

    public class RejestrRepository : Repozytorium<Rejestr>, IRejestrRepository { }
}

namespace InsERT.Moria.ModelDanych
{
    public interface IDzialSprzedazyRepository : IRepository<DzialSprzedazy> { }
    public interface ICechaAsortymentuRepository : IRepository<CechaAsortymentu> { }
    public class DzialSprzedazyRepository : Repozytorium<DzialSprzedazy>, IDzialSprzedazyRepository { }
    public class CechaAsortymentuRepository : Repozytorium<CechaAsortymentu>, ICechaAsortymentuRepository { }
}

namespace InsERT.Moria.Asortymenty
{

    /// <summary>The files of an item: the main photo is the one marked so, else the first.</summary>
    public class MediaDokumenty
    {
        private readonly Asortyment m_asortyment;

        public MediaDokumenty(Asortyment asortyment)
        {
            m_asortyment = asortyment;
        }

        public MediaDokument PobierzZdjecieGlowne()
        {
            return m_asortyment.Media.FirstOrDefault(m => m.ZdjecieGlowne) ?? m_asortyment.Media.FirstOrDefault();
        }
    }

    public partial interface IAsortyment { MediaDokumenty MediaDokumenty(); }
    public partial class AsortymentBO { public MediaDokumenty MediaDokumenty() { return new MediaDokumenty(Dane); } }
}

namespace InsERT.Moria.Klienci
{
    public partial interface IPodmiotyDane { IQueryable<Podmiot> WszystkieFirmy(); }
    public partial class PodmiotyDaneImpl { public IQueryable<Podmiot> WszystkieFirmy() { return Wszystkie().Where(p => p.Firma != null || p is PodmiotMojaFirma); } }

    public partial interface IPodmioty
    {
        IPodmiot UtworzFirme();
        IPodmiot UtworzOsobe();
        IPodmiot PrzeksztalcFirmeNaOsobe(Podmiot firma, bool zachowajNazwe);
    }

    public partial class Podmioty
    {
        public IPodmiot UtworzFirme() { return Nowy(new Podmiot { Firma = new Firma() }); }
        public IPodmiot UtworzOsobe() { return Nowy(new Podmiot { Osoba = new Osoba() }); }

        /// <summary>The same customer, now a person (the company's name kept as the surname when asked).</summary>
        public IPodmiot PrzeksztalcFirmeNaOsobe(Podmiot firma, bool zachowajNazwe)
        {
            firma.Osoba = new Osoba { Nazwisko = zachowajNazwe && firma.Firma != null ? firma.Firma.Nazwa : null };
            firma.Firma = null;
            firma.Zablokowany = true;
            return Nowy(firma);
        }
    }

    public partial interface IPodmiot
    {
        AdresPodmiotu DodajAdres(AdresSzczegoly szczegoly);
        void NadajNumer();
        void Odblokuj();
    }

    public partial class PodmiotBO
    {
        public AdresPodmiotu DodajAdres(AdresSzczegoly szczegoly)
        {
            var adres = new AdresPodmiotu { Szczegoly = szczegoly ?? new AdresSzczegoly() };
            Dane.Adresy.Add(adres);
            if (Dane.AdresPodstawowy == null)
                Dane.AdresPodstawowy = adres;
            return adres;
        }

        /// <summary>The next free number among the customers: "K 1", "K 2", ...</summary>
        public void NadajNumer()
        {
            int numer = Baza.Wszystkie<Podmiot>().Count(p => p.Sygnatura != null && p.Sygnatura.PelnaSygnatura != null) + 1;
            Dane.Sygnatura = new Sygnatura { PelnaSygnatura = "K " + numer };
        }

        public void Odblokuj() { Dane.Zablokowany = false; }

        protected override IEnumerable<string> Sprawdz()
        {
            if (Dane.Zablokowany)
                yield return "Podmiot jest zablokowany do edycji.";
            if (Dane.Firma == null && Dane.Osoba == null)
                yield return "Podmiot nie jest ani firmą, ani osobą.";
        }
    }
}

namespace InsERT.Moria.ModelOrganizacyjny
{
    public partial interface IMagazyny { IMagazyn Znajdz(string symbol); }
    public partial class Magazyny { public IMagazyn Znajdz(string symbol) { return Znajdz(Baza.Wszystkie<Magazyn>().FirstOrDefault(m => m.Symbol == symbol)); } }

    public partial interface IMagazyn
    {
        void SubiektSprint_ZablokujMagazyn(Guid idSklepu, string nazwaSklepu, string adresSklepu);
        void SubiektSprint_OdblokujMagazyn();
    }

    public partial class MagazynBO
    {
        /// <summary>The warehouse is taken over by the shop: from now on only that shop issues its documents.</summary>
        public void SubiektSprint_ZablokujMagazyn(Guid idSklepu, string nazwaSklepu, string adresSklepu)
        {
            Dane.POS = true;
            Dane.IdentyfikatorPOS = idSklepu;
            Dane.NazwaPOS = nazwaSklepu;
            Dane.AdresPOS = adresSklepu;
        }

        public void SubiektSprint_OdblokujMagazyn()
        {
            Dane.POS = false;
            Dane.IdentyfikatorPOS = null;
            Dane.NazwaPOS = null;
            Dane.AdresPOS = null;
        }
    }
}

namespace InsERT.Moria.Klienci
{
    public partial interface IRodzajeKontaktu { IRodzajKontaktu Znajdz(string nazwa); }
    public partial interface IGrupy { IGrupa Znajdz(string nazwa); }
    public partial class Grupy { public IGrupa Znajdz(string nazwa) { return Znajdz(Baza.Wszystkie<Grupa>().FirstOrDefault(g => g.Nazwa == nazwa)); } }
    public partial interface ICechy { ICecha Znajdz(string nazwa); }
    public partial class Cechy { public ICecha Znajdz(string nazwa) { return Znajdz(Baza.Wszystkie<Cecha>().FirstOrDefault(c => c.Nazwa == nazwa)); } }
    public partial class RodzajeKontaktu { public IRodzajKontaktu Znajdz(string nazwa) { return Znajdz(Baza.Wszystkie<RodzajKontaktu>().FirstOrDefault(r => r.Nazwa == nazwa)); } }
}

namespace InsERT.Moria.Kasa
{
    public partial interface IOperacjaKasowa { bool Rozrachunkowa { get; set; } }
    public partial class OperacjaKasowaBO { public bool Rozrachunkowa { get; set; } }
}

namespace InsERT.Moria.Sfera
{
    /// <summary>
    /// The default data of a database: found by name in the store, and added the first time it is
    /// asked for, as a fresh database of the trade system has them.
    /// </summary>
    public abstract class DaneDomyslneSfery : ObiektSfery
    {
        protected T Domyslny<T>(string nazwa, Func<T, string> klucz, Action<T, string> ustaw) where T : Encja, new()
        {
            var encja = Baza.Wszystkie<T>().FirstOrDefault(e => klucz(e) == nazwa);
            if (encja == null)
            {
                encja = new T();
                ustaw(encja, nazwa);
                Baza.Zapisz(encja);
            }
            return encja;
        }

        protected Konfiguracja K(string symbol) { return Domyslny<Konfiguracja>(symbol, k => k.Symbol, (k, s) => { k.Symbol = s; k.Nazwa = s; }); }
        protected StatusDokumentu S(string nazwa) { return Domyslny<StatusDokumentu>(nazwa, k => k.Nazwa, (k, s) => k.Nazwa = s); }
    }

    public class KonfiguracjeDomyslne : DaneDomyslneSfery
    {
        public Konfiguracja FakturaVAT { get { return K("FS"); } }
        public Konfiguracja FakturaUproszczona { get { return K("FSU"); } }
        public Konfiguracja FakturaDetaliczna { get { return K("FSD"); } }
        public Konfiguracja Paragon { get { return K("PA"); } }
        public Konfiguracja ParagonFiskalny { get { return K("PAF"); } }
        public Konfiguracja ParagonImienny { get { return K("PAI"); } }
        public Konfiguracja PrzychodWewnetrzny { get { return K("PW"); } }
        public Konfiguracja RozchodWewnetrzny { get { return K("RW"); } }
        public Konfiguracja PrzyjecieZewnetrzne { get { return K("PZ"); } }
        public Konfiguracja PrzyjecieZewnetrzneZVAT { get { return K("PZV"); } }
        public Konfiguracja WydanieZewnetrzne { get { return K("WZ"); } }
        public Konfiguracja WydanieMiedzymagazynowe { get { return K("MM"); } }
    }

    public class StatusyDomyslne : DaneDomyslneSfery
    {
        public StatusDokumentu Sprzedaz_OdlozoneWykonanie { get { return S("Sprzedaż - odłożone wykonanie"); } }
        public StatusDokumentu Sprzedaz_Uniewazniona { get { return S("Sprzedaż - unieważniona"); } }
        public StatusDokumentu Sprzedaz_WydanoWykonano { get { return S("Sprzedaż - wydano/wykonano"); } }
        public StatusDokumentu PrzyjecieMiedzymagazynowe_Odlozone { get { return S("Przyjęcie międzymagazynowe - odłożone"); } }
        public StatusDokumentu WydanieMiedzymagazynowe_Odlozone { get { return S("Wydanie międzymagazynowe - odłożone"); } }
    }

    public class TypyPlatnosciDomyslne : DaneDomyslneSfery
    {
        public TypPlatnosci ZaplaconoPrzelewem
        {
            get { return Domyslny<TypPlatnosci>("Zapłacono przelewem", t => t.Nazwa, (t, n) => { t.Nazwa = n; t.Sprzedazy = true; }); }
        }
    }

    public class PrzyczynyKorektDomyslne : DaneDomyslneSfery
    {
        private PrzyczynaKorekty P(string nazwa) { return Domyslny<PrzyczynaKorekty>(nazwa, p => p.Nazwa, (p, n) => p.Nazwa = n); }
        public PrzyczynaKorekty Brak { get { return P("Brak"); } }
        public PrzyczynaKorekty OczywistaPomylka { get { return P("Oczywista pomyłka"); } }
        public PrzyczynaKorekty Reklamacja { get { return P("Reklamacja"); } }
        public PrzyczynaKorekty ZwrotZeSprzedazy { get { return P("Zwrot ze sprzedaży"); } }
    }
}

namespace InsERT.Moria.Dokumenty.Logistyka
{
    public partial interface IKonfiguracje { InsERT.Moria.Sfera.KonfiguracjeDomyslne DaneDomyslne { get; } }
    public partial class Konfiguracje { public InsERT.Moria.Sfera.KonfiguracjeDomyslne DaneDomyslne { get { return new InsERT.Moria.Sfera.KonfiguracjeDomyslne { Sfera = Sfera }; } } }
}

namespace InsERT.Moria.API
{

    /// <summary>The loyalty programmes; the basic one is the first stored.</summary>
    public interface IProgramyLojalnoscioweData { }
    public interface IProgramyLojalnoscioweDaneDomyslne { ProgramLojalnosciowy PodstawowyProgramLojalnosciowy { get; } }
    public class ProgramyLojalnosciowe : ObiektSfery, IProgramyLojalnoscioweData, IProgramyLojalnoscioweDaneDomyslne
    {
        public ProgramLojalnosciowy PodstawowyProgramLojalnosciowy { get { return Baza.Wszystkie<ProgramLojalnosciowy>().FirstOrDefault(); } }
    }
}

namespace InsERT.Moria.ModelDanych
{
    public class ProgramLojalnosciowy : Encja { public string Nazwa { get; set; } }

    public partial interface IStatusyDokumentow { InsERT.Moria.Sfera.StatusyDomyslne DaneDomyslne { get; } }
    public partial class StatusyDokumentow { public InsERT.Moria.Sfera.StatusyDomyslne DaneDomyslne { get { return new InsERT.Moria.Sfera.StatusyDomyslne { Sfera = Sfera }; } } }
    public partial interface IPrzyczynyKorekt { InsERT.Moria.Sfera.PrzyczynyKorektDomyslne DaneDomyslne { get; } }
    public partial class PrzyczynyKorekt { public InsERT.Moria.Sfera.PrzyczynyKorektDomyslne DaneDomyslne { get { return new InsERT.Moria.Sfera.PrzyczynyKorektDomyslne { Sfera = Sfera }; } } }
}

namespace InsERT.Moria.Kasa
{
    public partial interface ITypyPlatnosci { InsERT.Moria.Sfera.TypyPlatnosciDomyslne DaneDomyslne { get; } }
    public partial class TypyPlatnosci { public InsERT.Moria.Sfera.TypyPlatnosciDomyslne DaneDomyslne { get { return new InsERT.Moria.Sfera.TypyPlatnosciDomyslne { Sfera = Sfera }; } } }
}
