/*
 * Central contract between the sales controls and the logic behind them: each control interface
 * with an F_inicjuj method receives an IPresenter there. The calls cover navigation between
 * screens (F_przejdz*), lookups that return model objects such as Towar, Podmiot or Pracownik,
 * commands that forward user input, login and station operations, and opening or closing balances.
 * Changes are announced through the eight events at the end, whose handler types are the delegates
 * declared just before the interface.
 */
using System;
using System.Collections.Generic;
using Forest.Obiekty;
using System.Windows.Forms;

namespace Forest.InterfejsyKontrolek.Interfejsy
{
    /// <summary>
    /// Payload types of the events below, one per event; ZmianaIlosciDelegat passes both the
    /// decimal amount and its formatted text.
    /// </summary>
    public delegate void ZmianaPracownikaDelegat(Pracownik pracownik);
    public delegate void NowyDokumentDelegat(Dokument dokument);
    public delegate void ZmianaKlientaDelegat(Podmiot klienta);
    public delegate void ZmianaWybranegoTowaruDelegat(Obiekty.Pozycja prognozowanaPozycja);
    public delegate void ZmianaIlosciDelegat( Decimal ilosc, string sformatowanaIlosc );
    public delegate void NowaPozycjaDelegat( Obiekty.Pozycja pozycja );
    public delegate void ZmianaStanuAplikacjiDelegat( Obiekty.StanDzialaniaEnum stan );
    public delegate void ZmianaTypuDokumentuDelegat(Obiekty.Dokument.TypDokumentuEnum typ);

    public interface IPresenter
    {
        List<Pracownik> test();

        void F_przejdzDoEdycjiPozycji();
        void F_przejdzDoWyboruTowarow();
        void F_przejdzDoWyboruIlosci();
        void F_przejdzDoPodaniaKodu();
        void F_przejdzDoKlienta();
        void F_przejdzDoReszty();
        void F_przejdzDoPlatnosci(Boolean powrot);
        void F_przejdzNaPodsumowanie(Boolean resztaDoWydania);
        void F_kod_zwrocTowarOKodzie(String kod);
        void F_ustawWysokoscPlatnosci(Decimal kwota);
        void F_ustawWysokoscReszty( Decimal kwota );

        /// <summary>
        /// These dictionaries are keyed by FormaPlatnosci with a Decimal value per form; a
        /// SortedDictionary with the default comparer needs that key type to be comparable, or
        /// inserting throws.
        /// </summary>
        void F_ustawWykorzystaneFormyPlatnosci(SortedDictionary<FormaPlatnosci, Decimal> formy);
        void F_przejdzDoSprzedazy();
        /// <summary>
        /// The id is nullable, matching the List&lt;int?&gt; from F_zwrocIDTowarow, so its entries
        /// can be passed here and to F_towary_zwrocStanTowaruOId unchanged.
        /// </summary>
        Forest.Obiekty.Towar F_zwrocTowar(int? id);
        /// <summary>
        /// F_zakupTowar has two overloads, one taking a Towar and one taking a code string.
        /// </summary>
        void F_zakupTowar(Forest.Obiekty.Towar towar);
        void F_zamknijAplikacje( String komunikat );
        void F_platnosc_przypiszFormyZaplaty(SortedDictionary<FormaPlatnosci, Decimal> formy);
        void F_platnosc_przypiszFormyReszty(SortedDictionary<FormaPlatnosci, Decimal> formy);
        void F_odswiezTowary();
        Decimal? F_towary_zwrocStanTowaruOId(int? id);
        Podmiot F_klient_zwrocKlienta(String id);
        void F_klient_wyczyscAktualnegoKlienta();
        void F_klient_bladBrakuKlienta(String numer);
        void F_klient_wprowadzonoDaneKlienta(String numerKarty);
        void F_ilosc_zaznaczIlosc(Decimal ilosc);
        void F_illosc_podajOdczytZWagi();
        void F_pozycjeEdycja_anulujPozycje( Pozycja pozycja );
        void F_pozycje_zmianaZaznaczonejPozycji(Pozycja pozycja);
        void F_podsumowanie_zamknijParagon();
        void F_anulujBiezacyDokument();
        void F_kod_zmianaKodu(String kod);
        void F_zakupTowar(String kod);
        /// <summary>
        /// Unlike most commands, the login calls return results: a Boolean here and in the two
        /// checks below, and a Pracownik for a card code.
        /// </summary>
        Boolean F_logowanie_logujDoSystemu();
        Pracownik F_podpowiedzPracownikaOKodzie(String kod);
        /**
         * Powoduje zwrócenie listy wszystkich pracowników z systemu
         */
        List<Pracownik> F_zwrocListeUzytkownikow();

        /**
         * Powoduje sprawdzenie, czy obecnie uzytkownik systemu ejst tym samym pracownikiem co ten, ktory
         * byl przed rozpoczeciem blokady.
         */
        Boolean F_czyTenSamPracownikBlokadzie(String napisAutentykujacy);

        /**
         * Dologowuje uzytkownika systemu majacego dane uprawnienie.
         */
        Boolean F_dologujDoSystemuZUprawnieniem(String uprawnienie);
        /**
         * Powoduje przejscie na tryb pelnoekranowy.
         */
        void F_status_pelnyEkran();

        /**
         * Zwraca liste identyfikatorow towarów, ktore beda wyswietlane
         */
        List<Nullable<int>> F_zwrocIDTowarow(TrybWyszukiwania m_aktualnyTryb, String m_zapamietanyFiltr);

        /**
         * Powoduje zmiane aktualnego towaru (ostatnio wybranego)
         */
        void F_zmianaTowaru(Towar towar);

        /// <summary>
        /// Station operations; the first three each have an Awaryjnie counterpart with the same
        /// empty signature.
        /// </summary>
        void F_zmienStanowisko();
        void F_anulujWprowadzanieBilansu();
        void F_zakonczPrace();
        void F_odblokujStanowisko();
        void F_zablokujStanowisko();
        void F_odblokujStanowiskoAwaryjnie();
        void F_zmienStanowiskoAwaryjnie();
        void F_zakonczPraceAwaryjnie();

        /**
         * Powoduje dodanie nowej formy bilansu do przygotowywanych formularzy bilansu otwarcia.
         */
        void F_wprowadzFormeBilansuOtwarcia(FormaPlatnosci forma, Decimal kwota);
        /// <summary>
        /// Balance entries come one FormaPlatnosci and amount per call, and the opening employee is
        /// set separately; F_zwrocBilansKoncowy returns a List&lt;FormaBilansu&gt;.
        /// </summary>
        void F_wprowadzOtwierajacegoSesji(Pracownik otwierajacy);
        void F_wprowadzFormeBilansuZamkniecia(FormaPlatnosci forma, Decimal kwota);

        List<FormaBilansu> F_zwrocBilansKoncowy();
        void F_przejdzDoWyboruTypuDokumentu();
        void F_dokumentZmienTyp( Dokument.TypDokumentuEnum typ );

        /// <summary>
        /// These give direct access to the quantity and code controls, whose F_obsluzZnak* methods
        /// accept forwarded keystrokes.
        /// </summary>
        Interfejsy.IIlosc F_zwrocInterfejsIlosci();
        Interfejsy.IKod F_zwrocInterfejsKodu();

        event ZmianaPracownikaDelegat ZmianaPracownika;
        event NowyDokumentDelegat NowyDokument;
        event ZmianaKlientaDelegat ZmianaKlienta;
        event ZmianaWybranegoTowaruDelegat ZmianaWybranegoTowaru;
        event ZmianaIlosciDelegat ZmianaIlosci;
        event NowaPozycjaDelegat NowaPozycja;
        event ZmianaStanuAplikacjiDelegat ZmianaStanuAplikacji;
        event ZmianaTypuDokumentuDelegat ZmianaTypuDokumentu;
    }
}
