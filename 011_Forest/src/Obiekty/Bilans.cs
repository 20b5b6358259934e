using System;
using System.Collections.Generic;

namespace Forest.Obiekty
{
    /// <summary>
    /// Full cash-session balance: identity of the session, entity and shop, operators, and groups
    /// of amounts each kept as a currency, a total and a breakdown list.
    /// </summary>
    public class Bilans
    {
        #region Pola prywatne

        // Numer sesji.
        private Int32 m_sesja;
        // Data otwarcia sesji.
        private DateTime m_otwarcieSesji;
        // Data zamknięcia sesji.
        private DateTime? m_zamkniecieSesji;
        // Data, kiedy kasjer zaczął pracę.
        private DateTime? m_rozpoczeciePracy;
        // Data, kiedy kasjer zakończył pracę.
        private DateTime? m_zakonczeniePracy;
        // Numer podmiotu, na którym wykonywana jest sesja.
        private Int32 m_podmiotId;
        // Nazwa podmiotu, na którym wykonywana jest sesja.
        private String m_nazwaPodmiotu;
        // Adres podmiotu, na którym wykonywana jest sesja.
        private Adres m_adresPodmiotu;
        // NIP podmiotu, na którym wykonywana jest sesja.
        private String m_nipPodmiotu;
        // Numer sklepu, w którym wykonywana jest sesja.
        private Int32 m_sklepId;
        // Nazwa sklepu, w którym wykonywana jest sesja.
        private String m_nazwaSklepu;
        // Adres sklepu, w którym wykonywana jest sesja.
        private Adres m_adresSklepu;
        // Czasy trwania sesji.
        private List<Forest.Obiekty.CzasTrwaniaSesji> m_czasyTrwaniaSesji;
        // Sprzedawca. Kasjer, z którego się zalogowano.
        private Forest.Obiekty.Operator m_sprzedawca;
        // Operator otwierający sesję.
        private Forest.Obiekty.Operator m_otwierajacy;
        // Operator rozliczający sesję.
        private Forest.Obiekty.Operator m_rozliczajacy;
        // Waluta dla podsumowania dokumentów sprzedaży.
        private String m_dokumentySprzedazyWaluta;
        // Suma transakcji sprzedaży, zwrotu, wpłaty oraz wypłaty.
        private Decimal m_dokumentySprzedazyWartosc;
        // Typy dokumentów sprzedaży sprzedawane w bieżącej sesji kasowej.
        private List<Forest.Obiekty.BilansDokumentu> m_dokumentySprzedazy;
        // Waluta dla podsumowania saldo początkowego.
        private String m_saldoPoczatkoweWaluta;
        // Suma salda początkowego.
        private Decimal m_saldoPoczatkoweWartosc;
        // Lista z formami płatności i kwotami określającymi saldo początkowe.
        private List<Forest.Obiekty.FormaBilansu> m_saldoPoczatkowe;
        // Waluta dla podsumowania płatności.
        private String m_platnosciWaluta;
        // Suma płatności.
        private Decimal m_platnosciWartosc;
        // Lista z formami oraz kwotami płatności.
        private List<Forest.Obiekty.FormaBilansu> m_platnosci;
        // Waluta dla podsumowania pobrań.
        private String m_pobraniaWaluta;
        // Suma pobrań.
        private Decimal m_pobraniaWartosc;
        // Lista z formami oraz kwotami pobrań.
        private List<Forest.Obiekty.FormaBilansu> m_pobrania;
        // Waluta dla podsumowania zamknięcia sesji.
        private String m_saldoKoncoweWaluta;
        // Suma zamknięcia sesji. Na podstawie obliczeń sytemu.
        private Decimal m_saldoKoncoweWartosc;
        // Lista z formami oraz kwotami z obliczeń systemu.
        private List<Forest.Obiekty.FormaBilansu> m_saldoKoncowe;
        // Waluta dla podsumowania różnic.
        private String m_rozniceWaluta;
        // Suma różnic.
        private Decimal m_rozniceWartosc;
        // Lista z formami oraz kwotami różnic w wartości systemowej i deklarowanej.
        private List<Forest.Obiekty.FormaBilansu> m_roznice;

        #endregion
        #region Właściwości
        
        /// <summary> Numer sesji w Kasie. </summary>
        public int Sesja
        {
            get { return m_sesja; }
            set { m_sesja = value; }
        }

        /// <summary> Data otwarcia sesji w Kasie. </summary>
        public DateTime OtwarcieSesji
        {
            get { return m_otwarcieSesji; }
            set { m_otwarcieSesji = value; }
        }

        /// <summary> Data zamknięcia sesji w Kasie. </summary>
        public DateTime? ZamkniecieSesji
        {
            get { return m_zamkniecieSesji; }
            set { m_zamkniecieSesji = value; }
        }

        /// <summary> Data rozpoczęcia pracy przez kasjera. </summary>
        public DateTime? RozpoczeciePracy
        {
            get { return m_rozpoczeciePracy; }
            set { m_rozpoczeciePracy = value; }
        }

        /// <summary> Data zakończenia pracy przez kasjera. </summary>
        public DateTime? ZakonczeniePracy
        {
            get { return m_zakonczeniePracy; }
            set { m_zakonczeniePracy = value; }
        }

        /// <summary> Numer podmiotu, na którym wykonywana jest sesja. </summary>
        public int PodmiotId
        {
            get { return m_podmiotId; }
            set { m_podmiotId = value; }
        }

        /// <summary> Nazwa podmiotu, na którym wykonywana jest sesja. </summary>
        public string NazwaPodmiotu
        {
            get { return m_nazwaPodmiotu; }
            set { m_nazwaPodmiotu = value; }
        }

        /// <summary> Adres podmiotu, na którym wykonywana jest sesja. </summary>
        public Adres AdresPodmiotu
        {
            get { return m_adresPodmiotu; }
            set { m_adresPodmiotu = value; }
        }

        /// <summary> NIP podmiotu. </summary>
        public string NipPodmiotu
        {
            get { return m_nipPodmiotu; }
            set { m_nipPodmiotu = value; }
        }

        /// <summary> Numer sklepu, w którym wykonywana jest sesja. </summary>
        public int SklepId
        {
            get { return m_sklepId; }
            set { m_sklepId = value; }
        }

        /// <summary> Nazwa sklepu, w którym wykonywana jest sesja. </summary>
        public string NazwaSklepu
        {
            get { return m_nazwaSklepu; }
            set { m_nazwaSklepu = value; }
        }

        /// <summary> Adres sklepu, w którym wykonywana jest sesja. </summary>
        public Adres AdresSklepu
        {
            get { return m_adresSklepu; }
            set { m_adresSklepu = value; }
        }

        /// <summary>
        /// Zero or more absence intervals in session order as supplied; null means none were
        /// loaded.
        /// </summary>
        public List<CzasTrwaniaSesji> CzasyTrwaniaSesji
        {
            get { return m_czasyTrwaniaSesji; }
            set { m_czasyTrwaniaSesji = value; }
        }

        /// <summary> Sprzedawca. Kasjer, z którego się zalogowano. </summary>
        public Operator Sprzedawca
        {
            get { return m_sprzedawca; }
            set { m_sprzedawca = value; }
        }

        /// <summary> Operator otwierający sesję. </summary>
        public Operator Otwierajacy
        {
            get { return m_otwierajacy; }
            set { m_otwierajacy = value; }
        }

        /// <summary> Operator rozliczający sesję. </summary>
        public Operator Rozliczajacy
        {
            get { return m_rozliczajacy; }
            set { m_rozliczajacy = value; }
        }

        /// <summary> Waluta dla podsumowania dokumentów sprzedaży. </summary>
        public String DokumentySprzedazyWaluta
        {
            get { return m_dokumentySprzedazyWaluta; }
            set { m_dokumentySprzedazyWaluta = value; }
        }

        /// <summary> Suma transakcji sprzedaży, zwrotu, wpłaty oraz wypłaty. </summary>
        public decimal DokumentySprzedazyWartosc
        {
            get { return m_dokumentySprzedazyWartosc; }
            set { m_dokumentySprzedazyWartosc = value; }
        }

        /// <summary> Lista z rodzajami dokumentów i ich sumami. </summary>
        public List<BilansDokumentu> DokumentySprzedazy
        {
            get { return m_dokumentySprzedazy; }
            set { m_dokumentySprzedazy = value; }
        }

        /// <summary> Waluta dla podsumowania saldo początkowe. </summary>
        public string SaldoPoczatkoweWaluta
        {
            get { return m_saldoPoczatkoweWaluta; }
            set { m_saldoPoczatkoweWaluta = value; }
        }

        /// <summary> Suma salda początkowego. </summary>
        public decimal SaldoPoczatkoweWartosc
        {
            get { return m_saldoPoczatkoweWartosc; }
            set { m_saldoPoczatkoweWartosc = value; }
        }

        /// <summary> Lista z formami płatności i kwotami określającymi saldo początkowe. </summary>
        public List<FormaBilansu> SaldoPoczatkowe
        {
            get { return m_saldoPoczatkowe; }
            set { m_saldoPoczatkowe = value; }
        }

        /// <summary> Waluta dla podsumowania płatności. </summary>
        public string PlatnosciWaluta
        {
            get { return m_platnosciWaluta; }
            set { m_platnosciWaluta = value; }
        }

        /// <summary> Suma płatności. </summary>
        public decimal PlatnosciWartosc
        {
            get { return m_platnosciWartosc; }
            set { m_platnosciWartosc = value; }
        }

        /// <summary> Lista z formami oraz kwotami płatności. </summary>
        public List<FormaBilansu> Platnosci
        {
            get { return m_platnosci; }
            set { m_platnosci = value; }
        }

        /// <summary> Waluta dla podsumowania pobrań. </summary>
        public string PobraniaWaluta
        {
            get { return m_pobraniaWaluta; }
            set { m_pobraniaWaluta = value; }
        }

        /// <summary> Suma pobrań. </summary>
        public decimal PobraniaWartosc
        {
            get { return m_pobraniaWartosc; }
            set { m_pobraniaWartosc = value; }
        }

        /// <summary> Lista z formami oraz kwotami pobrań. </summary>
        public List<FormaBilansu> Pobrania
        {
            get { return m_pobrania; }
            set { m_pobrania = value; }
        }

        /// <summary> Waluta dla podsumowania zamknięcia sesji. </summary>
        public string SaldoKoncoweWaluta
        {
            get { return m_saldoKoncoweWaluta; }
            set { m_saldoKoncoweWaluta = value; }
        }

        /// <summary> Suma zamknięcia sesji. Na podstawie obliczeń sytemu. </summary>
        public decimal SaldoKoncoweWartosc
        {
            get { return m_saldoKoncoweWartosc; }
            set { m_saldoKoncoweWartosc = value; }
        }

        /// <summary> Lista z formami oraz kwotami z obliczeń systemu. </summary>
        public List<FormaBilansu> SaldoKoncowe
        {
            get { return m_saldoKoncowe; }
            set { m_saldoKoncowe = value; }
        }

        /// <summary> Waluta dla podsumowania różnic. </summary>
        public string RozniceWaluta
        {
            get { return m_rozniceWaluta; }
            set { m_rozniceWaluta = value; }
        }

        /// <summary> Suma różnic. </summary>
        public decimal RozniceWartosc
        {
            get { return m_rozniceWartosc; }
            set { m_rozniceWartosc = value; }
        }

        /// <summary> Lista z formami oraz kwotami różnic w wartości systemowej i deklarowanej. </summary>
        public List<FormaBilansu> Roznice
        {
            get { return m_roznice; }
            set { m_roznice = value; }
        }
        #endregion
    }
}
