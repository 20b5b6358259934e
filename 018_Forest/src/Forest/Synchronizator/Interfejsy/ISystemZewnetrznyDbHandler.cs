/*
 * Declares the data-access contract for the external system's database: a connection test, readers
 * returning maps of Towar, Podmiot, Cena, Magazyn, Kasa, Waluta and other records keyed by int or
 * string, and a few writes to warehouse data. Most readers return their data and pass a Wynik out
 * alongside it, while a few return bare values. Settings and Inicjalizuj supply configuration and
 * a ZapytaniaHandler, and several readers take a nazwaZapytaniaSql string instead of ids.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using static Forest.Obiekty.ParametrySystemu;
using Forest.Synchronizacja.Wspolne;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Forest.Synchronizator.Interfejsy
{
    public interface ISystemZewnetrznyDbHandler
    {
        SystemZewnetrznyUstawienia Settings { get; set; }

        bool F_testujPolaczenie(bool krotko);

        void F_aktualizujDaneMagazynuGlownego(Adres adresMagazynu, int idMagazynu, out Wynik wynik);

        int F_idZewnPodmiotuZNIPem(string NIP);

        bool F_istniejeKontrahent(int IdZewn);

        List<Cennik> F_pobierzCennikiPodrzedne(int poziomCeny, out Wynik wynik);

        Adres F_pobierzDaneAdresuCentrali(out Wynik wynik);

        Adres F_pobierzDaneAdresuSklepu(int magazyn, out Wynik wynik);

        Dictionary<int, CechaTowaru> F_pobierzDaneCechTowarow(out Wynik wynik);

        Dictionary<int, CechaKontrahenta> F_pobierzDaneCechPodmiotow(out Wynik wynik);

        Dictionary<int, Cena> F_pobierzDaneCen(string nazwaZapytaniaSql, out Wynik wynik);

        Dictionary<int, FormaPlatnosciZewn> F_pobierzDaneFormPlatnosci(out Wynik wynik);

        Dictionary<int, GrupaKontrahenta> F_pobierzDaneGrupPodmiotow(out Wynik wynik);

        Dictionary<int, GrupaTowaru> F_pobierzDaneGrupTowarow(out Wynik wynik);

        Dictionary<string, JednostkaMiary> F_pobierzDaneJednostek(out Wynik wynik);

        Dictionary<int, Kasa> F_pobierzDaneKas(out Wynik wynik);

        Dictionary<int, KategoriaDokumentu> F_pobierzDaneKategorii(out Wynik wynik);

        List<Tuple<string, int, decimal>> F_pobierzDaneKodow(out Wynik wynik);

        Dictionary<int, Magazyn> F_pobierzDaneMagazynow(out Wynik wynik);

        Dictionary<int, List<int>> F_pobierzDanePodmiotCecha(out Wynik wynik);

      Dictionary<int, Podmiot> F_pobierzDanePodmiotow(string nazwaZapytaniaSql, SyncDefinicja syncDefinicja, out Wynik wynik);

        Podmiot F_pobierzDanePodmiotuGlownego(out Wynik wynik);

        Dictionary<string, PoziomCen> F_pobierzDanePoziomowCen(out Wynik wynik);

        Dictionary<int, StawkaVat> F_pobierzDaneStawekVat(out Wynik wynik);

        Dictionary<int, List<int>> F_pobierzDaneTowarCecha(out Wynik wynik);

        /// <summary>
        /// Two overloads read Towar records, one from a list of ids with an extra bool flag and one
        /// from nazwaZapytaniaSql; both return records keyed by int.
        /// </summary>
        Dictionary<int, Towar> F_pobierzDaneTowarow(List<int> listaId, bool v120, out Wynik wynik);

        Dictionary<int, Towar> F_pobierzDaneTowarow(string nazwaZapytaniaSql, out Wynik wynik);

        Uzytkownik F_pobierzDaneUzytkownika(int? userId, out Wynik wynik);

        Dictionary<int, Uzytkownik> F_pobierzDaneUzytkownikow(out Wynik wynik);

        Dictionary<string, Waluta> F_pobierzDaneWalut(out Wynik wynik);

        Dictionary<int, DokumentMagazynowy> F_pobierzDokMagazynowe(SyncDefinicja definicja, int magazyn, out Wynik wynik);

        /// <summary>
        /// Has no Wynik out parameter, as with F_wersjaBazyDanych and F_zwrocStanyTowarow, so a
        /// failure here cannot be reported through Wynik.
        /// </summary>
        List<int> F_pobierzIdAktywnychKh();

        /// <summary>
        /// The int? return lets an absent id be signalled separately from the Wynik.
        /// </summary>
        int? F_pobierzIdCentrum(string nazwaZapytaniaSql, int id, out Wynik wynik);

      Dictionary<int, TowarInfo> F_pobierzIdTowarowSynchro(List<int> listaId, out Wynik wynik);

      Dictionary<int, TowarInfo> F_pobierzIdTowarowSynchro(string nazwaZapytaniaSql, SyncDefinicja syncDefinicja, out Wynik wynik);

        Dictionary<int, Dokument> F_pobierzKorektyZwroty(int magazyn, out Wynik wynik);

        Dictionary<string, Waluta> F_pobierzKursyWalut(out Wynik wynik);

        Dictionary<int, decimal> F_pobierzStanyMagazynowe(int magazyn, out Wynik wynik);

        List<DokumentMagazynowyPozycja> F_pobierzPozycjeDokMagazynowych(int dokId, out Wynik wynik);

        List<Pozycja> F_pobierzPozycjeDokumentu(int dokId, Dokument.TypDokumentuEnum typDok, bool brutto, out Wynik wynik);

        /// <summary>
        /// Each tuple holds two ints and a decimal; the type does not name its fields, so callers
        /// must follow the implementation's order.
        /// </summary>
        List<Tuple<int, int, decimal>> F_pobierzStanyMagazynoweZewn(List<Magazyn> magazyny, int magGlownyId, out Wynik wynik);

        object F_pobierzZdjecieTowaru(int id, out Wynik wynik);

        string F_symbolPodmiotuZNIPem(string NIP);

        int F_wersjaBazyDanych();

        void F_wymusRozszerzenieNrDokumentow(out Wynik wynik);

      void F_zmienZnacznikMagazynow(List<int> listaMagazynow, out Wynik wynik);

        /// <summary>
        /// Returns a SortedDictionary, so enumeration yields entries in ascending int key order,
        /// unlike the Dictionary results elsewhere.
        /// </summary>
        SortedDictionary<int, decimal> F_zwrocStanyTowarow(int magazyn);

        void Inicjalizuj(ZapytaniaHandler zapytaniaHandler);

        KontrahenciDlaFSu KontrahenciDlaFSUParametr(out Wynik w);

        /// <summary>
        /// Two KontrolaNIP overloads exist: one returns a bool, the other a TypKontroliNIP value
        /// plus a Wynik.
        /// </summary>
        bool KontrolaNIP();

        TypKontroliNIP KontrolaNIP(out Wynik w);

        bool KredytKupieckiDostepny(int khId);

        SuParametr PobierzParametrySystemuHandlowego();

        int? PobierzIdKasy(int userId);

        decimal StanNaDzien(int towarId, int magId, DateTime data);

        string SymbolTowaru(int towId);

        string WersjaBazy();

        SystemZewnetrzny RodzajSystemu { get; }

        /// <summary>
        /// The tuple is a nullable int and two strings. Besides the Guid, ZablokujMagazyn in
        /// ISferaAPI takes a warehouse number and two shop strings, and this tuple has that same
        /// shape.
        /// </summary>
        Tuple<int?, string, string> PobierzIdPrzejetegoMagazynu(Guid idSklepu);
        bool CzyMoznaZablokowacMagazyn(int idMagazynu, Guid idSklepu);

        List<Promocja> F_pobierzDaneNowychPromocji(out Wynik wynik);
      List<NumeracjaDokumentu> F_pobierzParametryNumeracji(out Wynik wynik);
    }
}
