/*
 * Declares the contract between the sales screens and the presenter that drives them. It covers
 * commands for the current document, its items, discounts, returns, cash balances, printing,
 * fiscal printing, login and shutdown, and queries that return lists, stock figures and images.
 * Views call these methods and subscribe to the 23 events, whose delegate types are declared in
 * PresenterDelegaty, to learn about changes. Several queries take a wymuszajPobieranieZBazy flag,
 * and F_odswiezBuforowaneDane stands beside them as a separate call. Many operations come as
 * overloads that differ only by an added flag or by the form of their key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Forest.Obiekty
{
    public interface IPresenterInterface
    {
        void F_pokazdialograbatu();
        /// <summary>
        /// Both arguments are nullable, so a caller can pass a discount, a whole price, or neither;
        /// F_wprowadzRabatNaDokument adds a permission flag to a similar call.
        /// </summary>
        void F_wprowadzRabat(decimal? rabat, decimal? cenaCalosci);
        /// <summary>
        /// This method and the next both take a target final amount and return a non-null decimal;
        /// this one returns an amount and the next returns a discount.
        /// </summary>
        decimal F_NajblizszaKwotaPoRabacie(decimal zadanaKwotaKoncowa);
        decimal F_ObliczOdpowiedniRabatKoncowy(decimal kwotaKoncowa);
        /// <summary>
        /// lokalizacja is nullable, so the caller may leave the placement open; pelnyEkran selects
        /// full-screen display.
        /// </summary>
        void F_wyswietlDialog(Control dialog, bool pelnyEkran, Point? lokalizacja);
        void F_wyswietlInformacje(string komunikat);
        void F_wyswietlBlad(string komunikat);
        List<FormaPlatnosci> F_DBzwrocFormyPlatnosciDokumentu(Dokument d);
        bool F_wyswietlDialogTakNie(string komunikat);
        void F_przejdzDoWystawianiaFakturyDetalicznej();
        void F_przejdzDoWystawianiaZwrotu();
        /// <summary>
        /// The shorter overload omits zWyswietlaniemBledu, which leaves the error-display choice to
        /// the implementation.
        /// </summary>
        void F_dokonajZwrotuPozycjiLubZakupuDetalicznej(Pozycja p);
        void F_dokonajZwrotuPozycjiLubZakupuDetalicznej(Pozycja p, bool zWyswietlaniemBledu);
        List<Pozycja> F_DBzwrocPozycjeDokumentu(Dokument dokument);
        Control F_zwrocAktywnyDialog();
        /// <summary>
        /// Each list comes in a parameterless form and in a form that takes a nullable timestamp
        /// and a period in okres; F_ZwrocListeParagonowDlaKtorychBylaFSdet returns only ints.
        /// </summary>
        List<Dokument> F_ZwrocListeParagonow();
        List<Dokument> F_ZwrocListeParagonowDlaFakturyDetalicznej();
        List<Dokument> F_ZwrocListeParagonow(DateTime? timestamp, int okres);
        List<Dokument> F_ZwrocListeParagonowDlaFakturyDetalicznej(DateTime? timestamp, int okres);
        List<int> F_ZwrocListeParagonowDlaKtorychBylaFSdet();

        /// <summary>
        /// Each tuple pairs a warehouse with a decimal amount and a DateTime for the given twrId.
        /// </summary>
        List<Tuple<Magazyn, decimal, DateTime>> F_DBinneStanyMagazynowe(int twrId);
        List<Tuple<string, decimal>> F_DBdodatkoweKodyKreskowe(int twrId);
        /// <summary>
        /// The same wymuszajPobieranieZBazy flag also appears on the product list and user list
        /// queries.
        /// </summary>
        bool F_DBczyJestUprawnienie(string login, string uprawnienie, bool wymuszajPobieranieZBazy);
        List<string> F_zwrocZalogowanychUzytkownikow();
        bool F_przelaczNaUzytkownika(string imieINazwisko);
        List<int> F_DBzwrocTowaryZKategorii(Kategoria kategoria);
        List<int> F_DBzwrocTowaryZFiltra(TrybWyszukiwania filtrTowarowy);
        /// <summary>
        /// The elements are int?, so callers must allow null entries; the OddzielnyWatek variant
        /// has the same signature.
        /// </summary>
        List<int?> F_DBzwrocFiltrowaneObiekty(TrybWyszukiwania trybWyszukiwania, string filtr);
        List<int?> F_DBzwrocFiltrowaneObiektyOddzielnyWatek(TrybWyszukiwania trybWyszukiwania, string filtr);
        void F_wydrukujTekstowoBiezacyDokument();
        StanSprzedazyDokumentu F_zwrocStanDokumentu(int guid);
        /// <summary>
        /// A default value in an interface method is bound at the call site, so calls made through
        /// this interface get false whatever default an implementation declares.
        /// </summary>
        bool F_FSKponowWydrukFiskalny(bool czyPoprzedni = false);
        void F_wyswietlNaWyswietlaczu(Forest.Obiekty.WzorzecWyswietlaczaEnum wzorzec, List<object> obiekty);
        bool F_DBtestujPolaczenie(string connectionString);
        void F_logujDoSystemu();
        void F_wyslijZadanieOdczytuMasy();
        Bitmap F_DBzwrocZdjecieTowaru(int? idTowaru);
        void F_wprowadzBilansPoczatkowy(List<Nominal> daneBilansu, Uzytkownik zatwierdzajacy);
        void F_zakonczBilansPoczatkowy();
        void F_wprowadzBilansKoncowy(List<Nominal> daneBilansu, Uzytkownik zatwierdzajacy);
        void F_zakonczBilansKoncowy();
        /// <summary>
        /// Of the four on-screen keyboard variants, only this one lacks the F_ prefix and adds
        /// wyswietlajZero; the last variant takes a list of fields with the index of the current
        /// one.
        /// </summary>
        string WprowadzZklawiaturyEkranowej(string nazwaPola, string biezacaWartosc, int poziomKwantyfikacji, bool mozliweUjemne, Control kontekst, bool maskujTekst, bool wyswietlajZero);
        string F_wprowadzZKlawiaturyEkranowej(string nazwaPola, string biezacaWartosc, int poziomKwantyfikacji, bool mozliweUjemne, Control kontekst, bool maskujTekst);
        string F_wprowadzZKlawiaturyEkranowej(string nazwaPola, string biezacaWartosc, Control kontekst, bool maskujTekst);
        string F_wprowadzZKlawiaturyEkranowej(string nazwaPola, string biezacaWartosc, List<global::Obiekty.InterfejsyKontrolek.PoleKlawiaturyEkranowej> pola, int biezacePole, Control kontekst, bool maskujTekst);
        void F_wydrukujRaportKasowyPoczatkowy();
        void F_wydrukujRaportKasowyKoncowy();
        /// <summary>
        /// Takes the same arguments as F_wydrukujPobranieKasowe, plus a Kasa.
        /// </summary>
        void F_zakonczPobranieKasowe(List<Nominal> listaNominalow, Uzytkownik zatwierdzajacy, string uwagi, Kasa kasa);
        void F_wydrukujPobranieKasowe(List<Nominal> listaNominalow, Uzytkownik zatwierdzajacy, string uwagi);
        /// <summary>
        /// Czy można kupic towary z danego dokumentu (sprawdzanie uprawnień) 
        /// </summary>
        bool CzyMoznaKupicTowaryZDokumentu(Dokument dokument, out string nazwaTowaru);
        /// <summary>
        /// In the returned enum, Zakonczony is another name for Poprawny (0), so the two compare
        /// equal.
        /// </summary>
        StanZafiskalizowaniaDokumentuEnum F_zakonczWprowadzaniePlatnosci();
        void F_wyswietlMenuKontekstowe();
        Size F_zwrocRozmiarOkna();
        Point F_zwrocLokalizacjeOkna();
        void F_wykonajRaportDobowy();
        void F_odswiezBuforowaneDane();
        bool F_sprawdzUprawnienieLubDologuj(string uprawnienie);
        void F_zmienStanSkrotow(bool skrotyWidoczne);
        void F_zwrocBiezacyTowar();
        /// <summary>
        /// There are three purchase calls: one for the current product, one taking a barcode string
        /// and one taking a KodKreskowy object.
        /// </summary>
        void F_zakupBiezacyTowar();
        void F_zakupBiezacyTowar(string kodKreskowy);
        void F_zakupTowarOKodzie(KodKreskowy kodKreskowy);
        /// <summary>
        /// F_nadajRabatIstniejacymPozycjom takes the same nullable discount but has no permission
        /// flag.
        /// </summary>
        void F_wprowadzRabatNaDokument(decimal? rabat, bool sprawdzajUprawnienie);
        /// <summary>
        /// Storno has separate calls for sale items, return items and retail invoice items.
        /// </summary>
        void F_stornujPozycje(Pozycja pozycja);
        void F_stornujPozycjeZwrotu(Pozycja pozycja);
        void F_stornujPozycjeFakturyDetalicznej(Pozycja pozycja);
        bool F_sprawdzUprawnienieStanow();
        void F_anulujuBiezacyDokument();
        void F_wyswietlInformacjeOProgramie();
        void F_wyswietlPozycjeDoStorno();
        /// <summary>
        /// The current document can be switched by guid or by lp; the
        /// PresenterPrzedPrzelaczeniemDokumentu and PresenterPoPrzelaczeniuDokumentu events are
        /// named for the moments around such a switch.
        /// </summary>
        void F_przelaczBiezacyDokument(int guid);
        void F_przelaczBiezacyDokumentLp(int lp);
        void F_rozpocznijNowyDokument();
        bool F_zakonczSesje();
        bool F_wylogujZeZmiany();
        void F_zamknijAplikacje(bool sprawdzCzyMoznaZamknacProgram);
        void F_zamknijAplikacjeAwaryjnie(bool bladBazodanowy);
        void F_raportujBlad();
        void F_blokujStanowisko();
        /// <summary>
        /// Three independent flags: check the permission, log the opening, and report a failure.
        /// </summary>
        void F_otworzSzuflade(bool sprawdzajUprawnienie, bool logujOtwarcie, bool informujONiepowodzeniu);
        void F_odblokujStanowiskoPrzezDologowanie();
        void F_wprowadzPobranieKasoweDodatnie();
        void F_wprowadzPobranieKasoweUjemne();
        List<TrybWyszukiwania> F_DBzwrocFiltryTowarow();
        List<TrybWyszukiwania> F_DBzwrocTrybyWyszukiwaniaTowarow();
        List<TrybWyszukiwania> F_DBzwrocTrybyWyszukiwaniaKlientow();
        List<Towar> F_DBpobierzTowaryZBiezacymiCenami(bool wymuszajPobieranieZBazy);
        List<Podmiot> F_DBzwrocKlientow(bool zUproszczonymi);
        List<Uzytkownik> F_DBzwrocListeUzytkownikow(string uprawnienie, bool wymuszajPobieranieZBazy);
        decimal? F_DBzwrocStanTowaruOId(int? id);
        List<Magazyn> F_DBmagazyny(bool glowny);

        /// <summary>
        /// Each of the 23 events has its own delegate type from PresenterDelegaty.
        /// </summary>
        event PresenterZmianaPowiazanegoDokumentuDelegat PresenterZmianaPowiazanegoDokumentu;
        event PresenterNowyKontrahentDelegat PresenterNowyKontrahent;
        event PresenterZmianaPracownikaDelegat PresenterZmianaPracownika;
        event PresenterNowyDokumentDelegat PresenterNowyDokument;
        event PresenterPrzedPrzelaczeniemDokumentuDelegat PresenterPrzedPrzelaczeniemDokumentu;
        event PresenterPoPrzelaczeniuDokumentuDelegat PresenterPoPrzelaczeniuDokumentu;
        event PresenterZmianaKlientaDelegat PresenterZmianaKlienta;
        event PresenterZmianaWybranegoTowaruDelegat PresenterZmianaWybranejPozycji;
        event PresenterZmianaIlosciDelegat PresenterZmianaIlosci;
        event PresenterNowaPozycjaDelegat PresenterNowaPozycja;
        event PresenterUsunietoPozycjeDelegat PresenterUsunietoPozycje;
        event PresenterZmianaStanuAplikacjiDelegat PresenterZmianaStanuAplikacji;
        event PresenterZmianaTypuDokumentuDelegat PresenterZmianaTypuDokumentu;
        event PresenterZmianaTowaruDelegat PresenterZmianaTowaru;
        event PresenterZmianaRabatuDokumentuDelegat PresenterZmianaRabatuDokumentu;
        event PresenterZainicjowanoDaneDelegat PresenterZainicjowanoDane;
        event PresenterOdswiezonoDaneDelegat PresenterOdswiezonoDane;
        event PresenterStanFiskalizacjiDelegat PresenterZmianaStanuFiskalizacji;
        event PresenterZakonczonoDokumentDelegat PresenterZakonczonoDokument;
        event PresenterAnulowanoDokumentDelegat PresenterAnulowanoDokument;
        event PresenterZalogowanoPracownikaDelegat PresenterZalogowanoPracownika;
        event PresenterZmianaOpisuDokumentuDelegat PresenterZmianaOpisuDokumentu;
        event PresenterPobranoIdDokumentuDelegat PresenterPobranoIdDokumentu;
        /// <summary>
        /// This is the only member named after an event, and no other event has a matching method
        /// here.
        /// </summary>
        void OnPobranoIdDokumentu();

        /// <summary>
        /// Dodaje nowe informacje o kontrahencie, natomiast jeżeli chce zmienic dotychczasowe informacje, to uzywa F_zmienKontrahenta
        /// </summary>
        /// <param name="podmiot">Dane kontrahenta</param>
        /// <returns>Czy udalo sie dodac kontrahenta?</returns>
        bool F_dodajKontrahenta(Podmiot podmiot);

        /// <summary>
        /// Zmienia kontrahenta.
        /// </summary>
        /// <param name="podmiot">Klient do zmiany</param>
        /// <returns>Czy udalo sie zmienic kontrahenta?</returns>
        bool F_zmienKontrahenta(Podmiot podmiot);

        /// <summary>
        /// Poprawia dane kontrahenta.
        /// </summary>
        /// <param name="podmiotStary">Klient do poprawy</param>
        /// <param name="podmiotNowy">Dane poprawne.</param>
        bool F_poprawKontrahenta(Podmiot podmiotStary, Podmiot podmiotNowy);

        /// <summary>
        /// Takes plain ids instead of the Podmiot objects that F_dodajKontrahenta,
        /// F_zmienKontrahenta and F_poprawKontrahenta take.
        /// </summary>
        void F_aktualizujKontrahentaDokumentu(int dokId, int khId);

        /// <summary>
        /// Obsluguje kontrahenta uproszczonego.
        /// </summary>
        bool F_obsluzKontrahentaUproszczonego();

        void F_wydrukujBiezacyDokument();
        void F_wydrukujOstatnioZapisanyDokument();

        void F_wydrukujWplateKasowa(List<Nominal> m_daneBilansu, Uzytkownik m_zamykajacy, string uwagi);

        /// <summary>
        /// Returns a list for a KodKreskowy, narrowed by three flags; F_zwrocTowarOKodzie returns a
        /// single Towar for a string code.
        /// </summary>
        List<Towar> F_zwrocTowaryOKodzie(KodKreskowy kod, bool czyKreskowe, bool czyPLU, bool szukajWPodciagach);
        Towar F_zwrocTowarOKodzie(string kod);
        void F_podsumowanieDokumentu();
        void F_restartUslugiFiskalizacji();
        /// <summary>
        /// Do debugowania. Sprawdza czy przewidywalny stan kasy (wg bazy danych) jest zgodny ze stanem fizycznym.
        /// </summary>
        void F_przewidywanyStanKasy();
        void F_minimalizuj();
        void F_usunWszystkieRabaty();
        void F_nadajRabatIstniejacymPozycjom(decimal? rabat);
        bool F_DBczyParagonPowiazanyZFDetaliczna(int paragonId);
    }
}
