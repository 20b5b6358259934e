using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Forest.Obiekty;
using MiviNor;
using Forest.Urzadzenia.ObiektyUstawien;
using System.Linq;
using System.Reflection;
using BoolConverter = Forest.Urzadzenia.ObiektyUstawien.BoolConverter;

namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// Settings for one synchronisation task, edited in a property grid. The grid shows or hides
    /// some rows by rewriting attribute instances at run time. TypeDescriptor caches those
    /// attributes per type, so a visibility change made for one task applies to every
    /// SyncHarmonogram shown afterwards. Each setter that can change visibility calls
    /// UstawWidocznosc or a Pokaz* method again, so the rows follow the object being edited.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SyncHarmonogramConverter))]
    public class SyncHarmonogram : IMemento, IIdentyfikowalny, IComparable
    {
        /// <summary>
        /// Nr porządkowy w bazie danych
        /// </summary>
        int m_id;
        /// <summary>
        /// Nazwa zadania.
        /// </summary>
        string m_nazwa;
        /// <summary>
        /// Ustawienia terminu, kiedy będzie uruchamiane zadanie cykliczne.
        /// </summary>
        Cykl m_cykl = null;

        /// <summary>
        /// Parametr określa, czy zadanie jest aktywne. Ma to szczególne znaczenie dla zadań cyklicznych. 
        /// Są one wykonywane automatycznie tylko wtedy, gdy parametr ten ma wartość "tak".
        /// </summary>
        bool m_aktywny;
        /// <summary>
        /// Status ostatniego uruchomienia zadania
        /// </summary>
        SyncStatusEnum? m_statusOstatnio;
        /// <summary>
        /// Data i godzina ostatniego uruchomienia zadania (automatycznego lub ręcznego). Wypełniane automatycznie.
        /// </summary>
        DateTime? m_OstatnioData;
        /// <summary>
        /// Wysyłanie sprzedaży detalicznej. Paragony mogą być wysyłane pojedynczo (1:1) lub zgrupowane - zależne od ustawień w parametrach. 
        /// </summary>
        bool m_eksportujParagony;
        /// <summary>
        /// Wysyłanie faktur sprzedaży. Faktury mogą być również wysyłane przez wskazanie konkretnego dokumentu bezpośrednio z modułu Sprzedaż. 
        /// </summary>
        bool m_eksportujFaktury;
        /// <summary>
        /// Backs EksportujWZ, which is hidden from the grid but still copied and restored.
        /// </summary>
        bool m_eksportujStanyMagazynowe;
        /// <summary>
        /// Pobieranie kartoteki kontrahentów całej lub ograniczonej do wybranych grup lub cech (wg ustawień w parametrach). Dodatkowo tworzeni są kontrahenci odpowiadający grupom (do cenników promocyjnych) oraz kontrahent detaliczny.
        /// </summary>
        bool m_pobierzKontrahentow;
        /// <summary>
        /// Pobieranie kartoteki towarów całej lub ograniczonej do wybranych grup lub cech (wg ustawień w parametrach).
        /// </summary>
        bool m_pobierzTowary;
        /// <summary>
        /// Pobieranie głównych słowników: stawki VAT, grupy, cechy, jednostki miary, płatności kartą przy sprzedaży, płatności kredytowe, terminy płatności.
        /// </summary>
        bool m_pobierzSlowniki;
        /// <summary>
        /// Pobieranie cennika głównego (wg ustawień ceny sprzedaży w parametrach) oraz cenników promocyjnych (jeżeli określono w parametrach i istnieją promocje grupowe w systemie handlowym).
        /// </summary>
        bool m_pobierzCenniki;
        /// <summary>
        /// Pobieranie słownika użytkowników z systemu handlowego, którzy będą jednocześnie użytkownikami systemu szybkiej sprzedaży. Określanie uprawnień w Administracja użytkownicy.
        /// </summary>
        bool m_pobierzUzytkownikow;
        /// Synchronizacja przyjęć zewnętrznych (PZ, PZa), przesunięć międzymagazynowych (MM), wydań do przyjęć (WZ) oraz dokumentów 
        /// zwracających stany (ZPZ i MMka zwrotna). Dokumenty widoczne w module Przyjęcia magazynowe.
        bool m_synchronizujPrzyjecia;
        /// <summary>
        /// Pobieranie zwrotów detalicznych do paragonów oraz korekt do faktur sprzedaży.
        /// </summary>
        bool m_pobierzZwroty;

        /// <summary>
        /// Pobieranie stanów magazynowych z magazynu powiązanego ze sklepem. Dane informacyjne widoczne w module Towary.
        /// </summary>
        bool m_pobierzStanyMagazynoweZewnetrzne;

        /// <summary>
        /// Pobieranie stanów magazynowych z magazynów w innych odziałach. Dane informacyjne widoczne w module Towary, w zakładce Stany.
        /// </summary>
        Magazyny m_pobierzStanyMagazynoweWInnychOdzialach;

        /// <summary>
        /// Warehouses offered for selection when fetching stock from other branches. It is handed
        /// to every Magazyny object this class creates or receives.
        /// </summary>
        List<Magazyn> m_kontenterMagazynow;

        /// <summary>
        /// Wysłanie inwentaryzacji zrealizowanej w Subiekcie Sprincie. W systemie handlowym tworzone są dokumenty PW i RW.
        /// </summary>
        bool m_wyslijInwentaryzacje;

        /// <summary>
        /// Pobieranie danych teleadresowych podmiotu takich jak: nazwa, adres, NIP, Regon, rachunek bankowy. Dane dostępne w Administracja - Sklep.
        /// </summary>
        bool m_pobierzDanePodmiotu;

        /// <summary>
        /// Wysłanie przesortów. W systemie handlowym tworzone są dokumenty PW i RW.
        /// </summary>
        bool m_wyslijPrzesort = false;
        /// <summary>
        /// wysyłanie zwrotów sprzedaży detalicznej
        /// </summary>
        bool m_eksportujZwroty;
        /// <summary>
        /// Wysyłanie faktur detalicznych. Faktury mogą być również wysyłane przez wskazanie konkretnego dokumentu z modułu Sprzedaż. 
        /// </summary>
        bool m_eksportujFakturyDetaliczne;


        /// <summary>
        /// Backs EksportujFakturyUproszczone.
        /// </summary>
        bool m_eksportujFakturyUproszczone;
        /// <summary>
        /// eksport pobrań kasowych jako dokumentów KP / KW bez danych kontrahenta z uwagami wpisanymi do pola "tytułem".
        /// </summary>
        bool m_eksportujDokumentyKasowe;

        /// <summary>
        /// Kept as a constant because attribute arguments must be compile-time constants; this lets
        /// the Description attribute reuse the text.
        /// </summary>
        public const string Description_Zlecajacy = @"Użytkownik, który będzie logowany do sfery podczas wykonywania zadania.";
        Forest.Obiekty.Uzytkownik m_zlecajacy;

        /// <summary>
        /// Hasło użytkownika zlecającego zadanie, przy pomocy, którego odbywać będzie się logowanie do sfery. 
        /// W przypadku wybrania użytkownika Szef logowanie odbędzie się przy pomocy hasła podanego w parametrach połączenia z systemem zewnętrznym. 
        /// W przypadku synchronizacji z systemem InsERT GT / Navireo nie ma konieczności podawania hasła.
        /// </summary>
        string m_hasloZlecajacego;


        #region Parametry synchronizacji Zewnetrznej

        /// <summary>
        /// Użytkownik, który będzie logowany do sfery podczas wykonywania zadania.
        /// </summary>
        [Browsable(true)]
        [Category("Dane podstawowe")]
        [ReadOnly(false)]
        [DisplayName("Użytkownik zlecający:")]
        [Description(Description_Zlecajacy)]
        [TypeConverter]
        [RefreshProperties(RefreshProperties.All)]
        public Forest.Obiekty.Uzytkownik Zlecajacy
        {
            // The user under which the task logs in. Setting it also changes whether the password
            // can be edited.
            get { return m_zlecajacy; }
            set
            {
                m_zlecajacy = value;
                // A user with Id 1 never keeps a stored password, so it is cleared before the
                // password row is made read-only below.
                if (m_zlecajacy?.Id == 1)
                {
                    ZlecajacyHaslo = string.Empty;
                }
                // Runs after the assignment above, so the read-only state reflects the new user.
                UstawWidocznosc();
            }
        }

        /// <summary>
        /// Hasło użytkownika zlecającego zadanie, przy pomocy, którego odbywać będzie się logowanie do sfery. W przypadku wybrania 
        /// użytkownika Szef logowanie odbędzie się przy pomocy hasła podanego w parametrach połączenia z systemem zewnętrznym. 
        /// W przypadku synchronizacji z systemem InsERT GT / Navireo nie ma konieczności podawania hasła.
        /// </summary>
        [Browsable(true)]
        [Category("Dane podstawowe")]
        [ReadOnly(false)]
        [DisplayName("Hasło:")]
        [Description(@"Hasło użytkownika zlecającego zadanie, przy pomocy, którego odbywać będzie się logowanie do sfery. W przypadku wybrania użytkownika Szef logowanie odbędzie się przy pomocy hasła podanego w parametrach połączenia z systemem zewnętrznym. W przypadku synchronizacji z systemem InsERT GT / Navireo nie ma konieczności podawania hasła.")]
        [TypeConverter]
        [PasswordPropertyText(true)]
        public string ZlecajacyHaslo
        {
            // Shown masked in the grid. It is read-only when the user's Id is 1 or when no user is
            // chosen.
            get { return m_hasloZlecajacego; }
            set { m_hasloZlecajacego = value; }
        }
        #endregion

        /// <summary>
        /// Data i godzina ostatniego uruchomienia zadania (automatycznego lub ręcznego). Wypełniane automatycznie.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [DisplayName("Ostatnio uruchomione:")]
        [Category("Dane podstawowe")]
        [Description(@"Data i godzina ostatniego uruchomienia zadania (automatycznego lub ręcznego).")]
        public DateTime? OstatnioData
        {
            get { return m_OstatnioData; }
            set { m_OstatnioData = value; }
        }

        /// <summary>
        /// Status ostatniego uruchomienia zadania
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [TypeConverter(typeof(BoolConverter))]
        public SyncStatusEnum? StatusOstatnio
        {
            // Hidden from the grid; it is written by whatever runs the task.
            get { return m_statusOstatnio; }
            set { m_statusOstatnio = value; }
        }
        /// <summary>
        /// Nr porządkowy w bazie danych
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public int Id
        {
            // Hidden by default; PokazId can show it for all tasks.
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Like the other task switches, it is tagged SzczegolSynchronizacji and is edited through
        /// BoolConverter.
        /// </summary>
        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Pobierz dane podmiotu")]
        [NotifyParentProperty(true)]
        [Description(@"Pobieranie danych teleadresowych podmiotu takich jak: nazwa, adres, NIP, Regon, rachunek bankowy. Dane dostępne w Administracja - Sklep.")]
        [TypeConverter(typeof(BoolConverter))]
        public bool DanePodmiotu
        {
            get { return m_pobierzDanePodmiotu; }
            set { m_pobierzDanePodmiotu = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Pobierz kontrahentów")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"Pobieranie i synchronizacja kartoteki kontrahentów całej lub ograniczonej do wybranych grup lub cech (wg ustawień w parametrach). Dodatkowo tworzeni są kontrahenci odpowiadający grupom (do cenników promocyjnych) oraz kontrahent detaliczny.")]
        public bool Kontrahenci
        {
            get { return m_pobierzKontrahentow; }
            set { m_pobierzKontrahentow = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Pobierz towary")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"Pobieranie kartoteki towarów całej lub ograniczonej do wybranych grup lub cech (wg ustawień w parametrach).")]
        public bool Towary
        {
            get { return m_pobierzTowary; }
            set { m_pobierzTowary = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Pobierz cenniki")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"Pobieranie cennika głównego (wg ustawień ceny sprzedaży w parametrach) oraz cenników promocyjnych (jeżeli określono w parametrach i istnieją promocje grupowe w systemie handlowym). Informacja widoczna w module Towary.")]
        public bool Cenniki
        {
            get { return m_pobierzCenniki; }
            set { m_pobierzCenniki = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Pobierz słowniki")]
        [Description(@"Pobieranie głównych słowników: stawki VAT, grupy, cechy, jednostki miary, płatności kartą przy sprzedaży, płatności kredytowe, terminy płatności.")]
        [TypeConverter(typeof(BoolConverter))]
        public bool Slowniki
        {
            get { return m_pobierzSlowniki; }
            set { m_pobierzSlowniki = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Importuj zwroty i korekty")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"Pobieranie zwrotów detalicznych do paragonów oraz korekt do faktur sprzedaży.")]
        public bool Zwroty
        {
            get { return m_pobierzZwroty; }
            set { m_pobierzZwroty = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Pobierz stany magazynowe")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"Pobieranie stanów magazynowych z magazynu powiązanego ze sklepem. Dane informacyjne widoczne w module Towary.")]
        public bool StanyMagazynowe
        {
            get { return m_pobierzStanyMagazynoweZewnetrzne; }
            set { m_pobierzStanyMagazynoweZewnetrzne = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Pobierz stany magazynowe w innych oddziałach")]
        [TypeConverter(typeof(BoolConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [Description(@"Pobieranie stanów magazynowych z magazynów w innych odziałach. Dane informacyjne widoczne w module Towary, w zakładce Stany.")]
        public bool InneStanyMagazynowe
        {
            // There is no separate flag: "fetch other branches" is true exactly when the Magazyny
            // selection object exists.
            get { return m_pobierzStanyMagazynoweWInnychOdzialach != null; }
            set
            {
                // Setting true always builds a fresh Magazyny over the current container, so any
                // earlier selection is dropped. Setting false discards the selection completely.
                m_pobierzStanyMagazynoweWInnychOdzialach =
                    value ? new Magazyny(KontenerMagazynow) :
                        null;
                // Refreshes only the InneMagazyny row. RefreshProperties.All makes the grid read
                // the rows again.
                PokazMagazyny(value);
            }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Magazyny synchronizowane")]
        [TypeConverter]
        [Description(@"Magazyny, dla których mają być pobierane stany magazynowe.")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor]
        public Magazyny InneMagazyny
        {
            // Backed by the same field as InneStanyMagazynowe. Assigning null here also turns that
            // flag off.
            get { return m_pobierzStanyMagazynoweWInnychOdzialach; }
            set
            {
                m_pobierzStanyMagazynoweWInnychOdzialach = value;
                if (m_pobierzStanyMagazynoweWInnychOdzialach != null)
                {
                    // Reattaches the current warehouse list, so a selection assigned from
                    // elsewhere lists this task's warehouses.
                    m_pobierzStanyMagazynoweWInnychOdzialach.Magazyn = KontenerMagazynow;
                }
                UstawWidocznosc();
            }
        }

        [Browsable(false)]
        public List<Magazyn> KontenerMagazynow
        {
            get { return m_kontenterMagazynow; }
            set
            {
                m_kontenterMagazynow = new List<Magazyn>();
                m_kontenterMagazynow = value;
            }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Wyślij inwentaryzację")]
        [Description(@"Wysłanie inwentaryzacji zrealizowanej w Subiekcie Sprincie. W systemie handlowym tworzone są dokumenty PW i RW.")]
        [TypeConverter(typeof(BoolConverter))]
        public bool Inwentaryzacja
        {
            get { return m_wyslijInwentaryzacje; }
            set { m_wyslijInwentaryzacje = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Wyślij przesorty")]
        [Description(@"Wysłanie przesortów. W systemie handlowym tworzone są dokumenty PW i RW.")]
        [TypeConverter(typeof(BoolConverter))]
        public bool Przesort
        {
            get { return m_wyslijPrzesort; }
            set { m_wyslijPrzesort = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Pobierz użytkowników")]
        [Description(@"Pobieranie słownika użytkowników z systemu handlowego, którzy będą jednocześnie użytkownikami systemu szybkiej sprzedaży. Określanie uprawnień w Administracja użytkownicy.")]
        [TypeConverter(typeof(BoolConverter))]
        public bool Uzytkownicy
        {
            get { return m_pobierzUzytkownikow; }
            set { m_pobierzUzytkownikow = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [DefaultValue(null)]
        [DisplayName("Synchronizuj dokumenty magazynowe")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"Synchronizacja przyjęć zewnętrznych (PZ, PZa), przesunięć międzymagazynowych (MM), wydań do przyjęć (WZ) oraz dokumentów zwracających stany (ZPZ i MMka zwrotna). Dokumenty widoczne w module Przyjęcia magazynowe.")]
        public bool PrzyjeciaTowaru
        {
            get { return m_synchronizujPrzyjecia; }
            set { m_synchronizujPrzyjecia = value; }
        }

        /// <summary>
        /// Nazwa zadania.
        /// </summary>
        [Category("Dane podstawowe")]
        [ReadOnly(false)]
        [Browsable(true)]
        [Description(@"Nazwa zadania.")]
        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }



        /// <summary>
        /// Parametr określa, czy zadanie ma być uruchamiane automatycznie przez usługę synchronizacji.
        /// </summary>
        [Category("Dane podstawowe")]
        [TypeConverter(typeof(BoolConverter))]
        [ReadOnly(false)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Description(@"Parametr określa, czy zadanie ma być uruchamiane automatycznie przez usługę synchronizacji.")]
        public bool Cykliczny
        {
            // A task counts as recurring exactly when it has a Cykl object.
            get { return m_cykl != null; }
            set
            {
                // Turning this on always creates an empty Cykl, replacing any existing settings.
                // Turning it off drops the schedule, so NastepneWystapData becomes null.
                m_cykl = value ? new Cykl { } : null;
                PokazCykl(value);
            }

        }

        /// <summary>
        /// Ustawienia terminu, kiedy będzie uruchamiane zadanie cykliczne.
        /// </summary>
        [Category("Dane podstawowe")]
        [DefaultValue(null)]
        [DisplayName("Ustawienia cyklu")]
        [ReadOnly(false)]
        [Browsable(true)]
        [Description(@"Ustawienia terminu, kiedy będzie uruchamiane zadanie cykliczne.")]
        public Cykl Cykl
        {
            get { return m_cykl; }
            set
            {
                // Assigning null here also makes Cykliczny false and hides the row.
                m_cykl = value; UstawWidocznosc();
            }
        }

        /// <summary>
        /// Data i godzina następnego, automatycznego uruchomienia zadania.
        /// </summary>
        [Category("Dane podstawowe")]
        [ReadOnly(true)]
        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Następne wystapienie:")]
        [Description(@"Data i godzina następnego, automatycznego uruchomienia zadania.")]
        public DateTime? NastepneWystapData
        {
            get
            {
                // A task without a schedule has no next run, so this is null. Otherwise the value
                // comes from Cykl each time it is read and is not stored.
                if (m_cykl != null)
                    return m_cykl.NastepneWystapienie();
                else return null;
            }
        }

        /// <summary>
        /// Parametr określa, czy zadanie jest aktywne. Ma to szczególne znaczenie dla zadań cyklicznych.
        /// </summary>
        [Category("Dane podstawowe")]
        [TypeConverter(typeof(BoolConverter))]
        [ReadOnly(false)]
        [Browsable(true)]
        [Description(@"Parametr określa, czy zadanie jest aktywne. Ma to szczególne znaczenie dla zadań cyklicznych. Są one wykonywane automatycznie tylko wtedy, gdy parametr ten ma wartość ""tak"".")]
        public bool Aktywny
        {
            get { return m_aktywny; }
            set { m_aktywny = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Eksportuj paragony")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"Wysyłanie sprzedaży detalicznej. Paragony mogą być wysyłane pojedynczo (1:1) lub zgrupowane - zależne od ustawień w parametrach. ")]
        public bool EksportujParagony
        {
            get { return m_eksportujParagony; }
            set { m_eksportujParagony = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Eksportuj zwroty")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"Wysyłanie zwrotów ze sprzedaży detalicznej.")]
        public bool EksportujZwroty
        {
            get { return m_eksportujZwroty; }
            set { m_eksportujZwroty = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Eksportuj faktury")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"Wysyłanie faktur sprzedaży. Faktury mogą być również wysyłane przez wskazanie konkretnego dokumentu bezpośrednio z modułu Sprzedaż. ")]
        public bool EksportujFaktury
        {
            get { return m_eksportujFaktury; }
            set { m_eksportujFaktury = value; }
        }
        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Eksportuj faktury uproszczone")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"Wysyłanie faktur sprzedaży uproszczonych. Faktury mogą być również wysyłane przez wskazanie konkretnego dokumentu bezpośrednio z modułu Sprzedaż. ")]
        public bool EksportujFakturyUproszczone
        {
            get { return m_eksportujFakturyUproszczone; }
            set { m_eksportujFakturyUproszczone = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Eksportuj faktury detaliczne")]
        [TypeConverter(typeof(BoolConverter))]
        [Description(@"wysyłanie faktur detalicznych. Faktury mogą być również wysyłane przez wskazanie konkretnego dokumentu z modułu Sprzedaż.")]
        public bool EksportujFakturyDetaliczne
        {
            get { return m_eksportujFakturyDetaliczne; }
            set { m_eksportujFakturyDetaliczne = value; }
        }

        /// <summary>
        /// Hidden from the grid, but it keeps its value and is copied with the rest.
        /// </summary>
        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [Browsable(false)]
        [DefaultValue(null)]
        [DisplayName("Eksportuj stany magazynowe (WZ)")]
        [TypeConverter(typeof(BoolConverter))]
        public bool EksportujWZ
        {
            get { return m_eksportujStanyMagazynowe; }
            set { m_eksportujStanyMagazynowe = value; }
        }

        [Category("Szczegóły synchronizacji")]
        [ReadOnly(false)]
        [SzczegolSynchronizacji]
        [Browsable(true)]
        [DefaultValue(null)]
        [DisplayName("Eksportuj wpłaty / wypłaty kasowe")]
        [Description(@"eksport pobrań kasowych jako dokumentów KP / KW bez danych kontrahenta z uwagami wpisanymi do pola ""tytułem"".")]
        [TypeConverter(typeof(BoolConverter))]
        public bool EksportujDokumentyKasowe
        {
            get { return m_eksportujDokumentyKasowe; }
            set { m_eksportujDokumentyKasowe = value; }
        }

        /// <summary>
        /// Shows the Cykl row only when a schedule exists. The grid redraws it because Cykliczny is
        /// marked RefreshProperties.All.
        /// </summary>
        private void PokazCykl(bool tak)
        {
            Type type = GetType();
            PropertyDescriptor property = TypeDescriptor.GetProperties(type)["Cykl"];
            BrowsableAttribute arrtibute = (BrowsableAttribute)property.Attributes[typeof(BrowsableAttribute)];
            // Overwrites the private "browsable" field of the BrowsableAttribute that
            // TypeDescriptor holds for Cykl. This changes the shared cached attribute, so it
            // affects every instance, not just this one.
            FieldInfo fieldInfo = arrtibute.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            fieldInfo.SetValue(arrtibute, tak);
        }

        /// <summary>
        /// Shows the InneMagazyny row only when stock from other branches is to be fetched. This
        /// changes the same shared attribute as PokazCykl, only for a different property.
        /// </summary>
        private void PokazMagazyny(bool tak)
        {
            Type type = GetType();
            PropertyDescriptor property = TypeDescriptor.GetProperties(type)["InneMagazyny"];
            BrowsableAttribute arrtibute = (BrowsableAttribute)property.Attributes[typeof(BrowsableAttribute)];
            FieldInfo fieldInfo = arrtibute.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            fieldInfo.SetValue(arrtibute, tak);
        }

        /// <summary>
        /// The argument means "editable", so the private isReadOnly field gets its negation. For
        /// example, tak = true leaves the password field writable.
        /// </summary>
        private void HasloAktywne(bool tak)
        {
            Type type = GetType();
            PropertyDescriptor property = TypeDescriptor.GetProperties(type)["ZlecajacyHaslo"];
            ReadOnlyAttribute arrtibute = (ReadOnlyAttribute)property.Attributes[typeof(ReadOnlyAttribute)];
            FieldInfo fieldInfo = arrtibute.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly, BindingFlags.NonPublic | BindingFlags.Instance);
            fieldInfo.SetValue(arrtibute, tak == false);
        }

        /// <summary>
        /// Static because the attribute belongs to the type, not to an instance. A name that
        /// matches no property makes the indexer return null and the next line throw.
        /// </summary>
        private static void PokazProperty(string nazwa, bool tak)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(typeof(SyncHarmonogram))[nazwa];
            BrowsableAttribute arrtibute = (BrowsableAttribute)property.Attributes[typeof(BrowsableAttribute)];
            FieldInfo fieldInfo = arrtibute.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            fieldInfo.SetValue(arrtibute, tak);
        }

        /// <summary>
        /// Lets outside code show or hide Id for all tasks at once. Nothing in this class calls it.
        /// </summary>
        public static void PokazId(bool tak)
        {
            PokazProperty(nameof(Id), tak);
        }

        public static void PokazHasloZlecajacego(bool tak)
        {
            PokazProperty(nameof(ZlecajacyHaslo), tak);
        }

        /// <summary>
        /// Recomputes all three dynamic rows from the current fields. It is called after any change
        /// that can alter them, and from the constructor.
        /// </summary>
        public void UstawWidocznosc()
        {
            PokazCykl(m_cykl != null);
            // The password is editable only when a user is chosen and that user's Id is not 1.
            // With no user (null) the field stays read-only.
            HasloAktywne(m_zlecajacy != null && m_zlecajacy.Id != 1);
            PokazMagazyny(m_pobierzStanyMagazynoweWInnychOdzialach != null);
        }


        #region Konstruktory

        /// <summary>
        /// konstruktor domyślny
        /// </summary>
        public SyncHarmonogram()
        {
            // New tasks start active. With no schedule, no user and no warehouse selection yet,
            // UstawWidocznosc hides Cykl and InneMagazyny and makes the password read-only.
            m_aktywny = true;
            UstawWidocznosc();
        }


        #endregion Konstruktory

        #region IMemento Members

        /// <summary>
        /// tworzenie kopii zmiennych dla dialogu edycji
        /// </summary>
        /// <returns></returns>
        public object UtworzKopie()
        {
            // The copy is built with the constructor, so it starts with its rows hidden. The
            // setters below then restore visibility to match this task.
            SyncHarmonogram kopia = new SyncHarmonogram();
            kopia.Id = m_id;
            kopia.Aktywny = m_aktywny;
            kopia.Cykl = m_cykl != null ? new Cykl() : null;
            if (m_cykl != null)
            {
                kopia.Cykl.DniTygodnia = m_cykl.DniTygodnia;
                kopia.Cykl.GodzinaDo = m_cykl.GodzinaDo;
                kopia.m_cykl.Godzina = m_cykl.Godzina;
                kopia.m_cykl.Interwal = m_cykl.Interwal;
                kopia.m_cykl.PoczatekCyklu = m_cykl.PoczatekCyklu;
                kopia.m_cykl.RazDziennie = m_cykl.RazDziennie;
                kopia.m_cykl.OstatnioCyklData = m_cykl.OstatnioCyklData;
            }
            // Assigned through the field because StatusOstatnio is not copied through any setter.
            kopia.m_statusOstatnio = m_statusOstatnio;
            kopia.Nazwa = m_nazwa;
            kopia.OstatnioData = m_OstatnioData;
            kopia.Cenniki = Cenniki;
            kopia.EksportujFaktury = EksportujFaktury;
            kopia.EksportujFakturyUproszczone = EksportujFakturyUproszczone;
            kopia.EksportujZwroty = EksportujZwroty;
            kopia.EksportujParagony = EksportujParagony;
            kopia.EksportujWZ = EksportujWZ;
            kopia.Inwentaryzacja = Inwentaryzacja;
            kopia.Kontrahenci = Kontrahenci;
            kopia.PrzyjeciaTowaru = PrzyjeciaTowaru;
            kopia.Slowniki = Slowniki;
            kopia.StanyMagazynowe = StanyMagazynowe;
            // The copy gets its own warehouses, whose Synchro flags are the selection, so a
            // selection changed in the editor and then cancelled does not stay in this task.
            kopia.KontenerMagazynow = KontenerMagazynow?.Select(m => new Magazyn { Id = m.Id, Symbol = m.Symbol, Nazwa = m.Nazwa, Opis = m.Opis, Glowny = m.Glowny,
                CzyPosowy = m.CzyPosowy, SynchroData = m.SynchroData, Synchro = m.Synchro, Adres = m.Adres, AdresId = m.AdresId }).ToList();
            // Goes through the setter, which attaches kopia's warehouse container. That is why
            // KontenerMagazynow is copied on the line before.
            kopia.InneMagazyny = InneMagazyny != null ? new Magazyny(null) : null;
            kopia.Towary = Towary;
            kopia.Uzytkownicy = Uzytkownicy;
            kopia.Zwroty = Zwroty;
            kopia.DanePodmiotu = DanePodmiotu;
            kopia.EksportujDokumentyKasowe = EksportujDokumentyKasowe;
            // Setting the user can clear the password when its Id is 1. The password is therefore
            // copied after it, on the last line, and keeps this task's value.
            kopia.Zlecajacy = Zlecajacy;
            kopia.EksportujFakturyDetaliczne = EksportujFakturyDetaliczne;
            kopia.ZlecajacyHaslo = ZlecajacyHaslo;

            return kopia;
        }

        /// <summary>
        /// przywrócenie kopii z dialogu edycji
        /// </summary>
        /// <param name="kopia"></param>
        public void WczytajKopie(object kopia)
        {
            // A non-SyncHarmonogram argument throws InvalidCastException; null gives
            // NullReferenceException at the next line.
            SyncHarmonogram obj = (SyncHarmonogram)kopia;
            m_id = obj.m_id;
            m_aktywny = obj.m_aktywny;
            m_cykl = obj.m_cykl;
            if (obj.m_cykl != null)
            {
                m_cykl.DniTygodnia = obj.m_cykl.DniTygodnia;
                m_cykl.GodzinaDo = obj.m_cykl.GodzinaDo;
                m_cykl.Godzina = obj.m_cykl.Godzina;
                m_cykl.Interwal = obj.m_cykl.Interwal;
                m_cykl.PoczatekCyklu = obj.m_cykl.PoczatekCyklu;
                m_cykl.RazDziennie = obj.m_cykl.RazDziennie;
                m_cykl.OstatnioCyklData = obj.m_cykl.OstatnioCyklData;
            }
            m_statusOstatnio = obj.m_statusOstatnio;
            m_nazwa = obj.m_nazwa;
            m_OstatnioData = obj.m_OstatnioData;
            Cenniki = obj.Cenniki;
            EksportujFaktury = obj.EksportujFaktury;
            EksportujFakturyUproszczone = obj.EksportujFakturyUproszczone;
            EksportujZwroty = obj.EksportujZwroty;
            EksportujParagony = obj.EksportujParagony;
            EksportujWZ = obj.EksportujWZ;
            Inwentaryzacja = obj.Inwentaryzacja;
            Kontrahenci = obj.Kontrahenci;
            PrzyjeciaTowaru = obj.PrzyjeciaTowaru;
            Slowniki = obj.Slowniki;
            StanyMagazynowe = obj.StanyMagazynowe;
            // The container is restored before InneMagazyny so that the setter attaches the
            // restored list.
            KontenerMagazynow = obj.KontenerMagazynow;
            InneMagazyny = obj.InneMagazyny;
            if (m_pobierzStanyMagazynoweWInnychOdzialach != null)
            {
                m_pobierzStanyMagazynoweWInnychOdzialach = obj.m_pobierzStanyMagazynoweWInnychOdzialach;
            }
            Towary = obj.Towary;
            Uzytkownicy = obj.Uzytkownicy;
            Zwroty = obj.Zwroty;
            DanePodmiotu = obj.DanePodmiotu;
            EksportujDokumentyKasowe = obj.EksportujDokumentyKasowe;
            // As in UtworzKopie, the user comes before the password so the clearing for Id 1 does
            // not overwrite the restored password.
            Zlecajacy = obj.Zlecajacy;
            EksportujFakturyDetaliczne = obj.EksportujFakturyDetaliczne;
            ZlecajacyHaslo = obj.ZlecajacyHaslo;
        }
        #endregion IMemento Members

        #region IIdentyfikowalny Members


        /// <summary>
        /// Identifies the task by its database number; this is the same value as Id.
        /// </summary>
        public int F_zwrocId()
        {
            return m_id;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders tasks by name using the current culture's string comparison. A null name on this
        /// task, a null argument or an argument of another type throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.m_nazwa.CompareTo(((SyncHarmonogram)(obj)).m_nazwa);
        }

        #endregion IComparable Members
    }
}
