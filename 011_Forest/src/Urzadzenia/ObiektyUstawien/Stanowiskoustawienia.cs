/*
 * Holds the editable settings of one workstation and exposes them as attributed properties for a
 * property grid, where category, display name and Browsable flags decide what is shown. Visibility
 * changes at run time: the setters of TypStanowiska, TypParametrow, PelenEkran, InterfejsDotykowy
 * and Wzorzec call UstawWidocznosc, which rewrites the Browsable attribute of named properties
 * through reflection from the station type, the parameter mode and the touch and full-screen
 * flags. Assigning Wzorzec copies values from another settings object, choosing which ones by that
 * object's type. UtworzKopie and WczytajKopie snapshot and restore a subset of the fields, and
 * CompareTo orders objects by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forest.Urzadzenia;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using Forest.Obiekty;
using Forest.Obiekty.Narzedzia;
using Forest.Narzedzia;
using MiviNor;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    /// <summary>
    /// Parametry stanowiska, które mogą być zmienione w aplikacji sprzedaży.
    /// </summary>
    [TypeConverter(typeof(StanowiskoUstawieniaConverter))]
    public class StanowiskoUstawienia : IMemento, IIdentyfikowalny, IComparable
    {
        /// <summary>
        /// Only two distinct values exist, POS (0) and SOS (1); every other member is an alias with
        /// the same value, so a station stored as StanowiskoPos or PO passes each `== TypEnum.POS`
        /// test below, and Drukarnia or WagaTowarowa passes `== TypEnum.SOS`.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<TypEnum>))]
        public enum TypEnum
        {
            [EnumName("sprzedaż")]
            POS,
            [EnumName("zarządzanie")]
            SOS,
            // Kinds that the code names besides the ones above.
            Drukarnia = SOS,
            PO = POS,
            StanowiskoPos = POS,
            WagaTowarowa = SOS,
        }
        /// <summary>
        /// Identity used by F_zwrocId and CompareTo; the bool constructor sets it to -1, and the
        /// parameterless one leaves it at 0.
        /// </summary>
        private int m_Id;
        private string m_Nazwa;
        private string m_NazwaSieciowa;
        /// <summary>
        /// Backing field of DokumentDomyslny; the bool constructor starts it at
        /// TypDokumentuPustyEnum.Brak.
        /// </summary>
        private TypDokumentuPustyEnum m_TypDokumentu;
        private WyswietlaczUstawienia m_Wyswietlacz;
        /// <summary>
        /// Backing field of DrukarkaFiskalna, spelled as it stands; UtworzKopie and WczytajKopie
        /// read and write it through that property.
        /// </summary>
        private DrukarkaFiskalnaUstawienia m_DrukarkaFisklana;
        private DrukarkaTekstowaUstawienia m_DrukarkaTekstowa;
        private WagaUstawienia m_Waga;
        private CzytnikRSUstawienia m_CzytnikRS;
        private string m_opis;
        /// <summary>
        /// Backing field of JestWzorcem; the bool constructor chooses between the "Nowy wzorzec"
        /// and "Nowe stanowisko" default names from the same flag.
        /// </summary>
        private bool m_jestWzorcem;
        private ZwalnianieEnum m_zwalnianiePoSesji;
        private ZwalnianieEnum m_zwalnianiePoWylogowaniu;
        /// <summary>
        /// Default is POS, because POS is the first member and so has value 0, which makes a
        /// freshly built object show the sales-side properties once visibility is computed.
        /// </summary>
        private TypEnum m_typStanowiska;
        private WzorzecTekstowy m_wzorzecFaktura;
        private WzorzecTekstowy m_wzorzecParagon;
        private WzorzecTekstowy m_wzorzecParagonImienny;
        private WzorzecTekstowy m_WzorzecZwrot;
        private WzorzecTekstowy m_wzorzecFakturaDetaliczna;
        private WzorzecTekstowy m_wzorzecFakturaUproszczona;
        /// <summary>
        /// Backing field of KasaStanowiska, which UstawWidocznosc shows only for POS stations.
        /// </summary>
        private Kasa m_kasaStanowiska;
        /// <summary>
        /// These display flags start as true, so a new object shows zero-stock goods and the Ilość,
        /// Kod and Rabat tabs until changed.
        /// </summary>
        private bool m_wyswietlajTowaryZerowe = true;
        private bool m_widocznaZakladkaIlosc = true;
        private bool m_widocznaZakladkaKod = true;
        private bool m_widocznaZakladkaRabat = true;
        /// <summary>
        /// Starts as true, so Szerokosc and Wysokosc stay hidden until full-screen mode is turned
        /// off, because UstawWidocznosc shows them only when this is false.
        /// </summary>
        private bool m_pelenEkran = true;
        /// <summary>
        /// 768 by 1024 satisfies the setters' minimums of 600 and 800; field initializers bypass
        /// those setters, so any new default here must keep within them by hand.
        /// </summary>
        private int  m_wysokosc = 768;
        private int m_szerokosc = 1024;
        /// <summary>
        /// Defaults to Nigdzie, the first member, so filter text is moved nowhere unless changed.
        /// </summary>
        private PrzenosTekstFiltraEnum m_przenosTekstFiltra;
        /// <summary>
        /// Target of the customer filter text when switching to the new-customer screen;
        /// PolaNipPeselNazwa covers all three single-field choices at once.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<PrzenosTekstFiltraEnum>))]
        public enum PrzenosTekstFiltraEnum
        {
            [EnumName("Nigdzie")]
            Nigdzie,
            [EnumName("Do pola NIP")]
            PoleNip,
            [EnumName("Do pola PESEL")]
            PolePesel,
            [EnumName("Do pola Nazwa")]
            PoleNazwa,
            [EnumName("Do pól NIP, PESEL oraz Nazwa")]
            PolaNipPeselNazwa
        }
        /// <summary>
        /// Backing field of DomyslnyFiltrTowarowy; the Wzorzec setter copies it only for POS
        /// templates.
        /// </summary>
        private Kategoria m_domyslnyFiltrTowaru;
        /// <summary>
        /// Kept as constants because the Description attributes on PrzenosTekstFiltra and
        /// DomyslnyFiltrTowarowy need compile-time constant arguments; being public, other code can
        /// show the same texts.
        /// </summary>
        public const string Descr_PrzenosTekstFiltra = "Parametr decydujący o tym gdzie po przejściu na ekran nowego klienta ma przenosić się tekst wpisany do filtra wyszukiwania.";
        public const string Descr_DomyslnyFiltrTowarowy = "Parametr pozwala wybrać filtr towarowy, który domyślnie będzie wybrany na stanowisku sprzedaży po uruchomieniu. Filtry definiowane są w module Administracja / Stanowiska / Filtry towarów.";
        /// <summary>
        /// Defaults to Ikony, the first member, which is also the value the InterfejsDotykowy
        /// setter restores.
        /// </summary>
        private WidokDomyslnyEnum m_widokDomyslny;
        [TypeConverter(typeof(EnumConverter<WidokDomyslnyEnum>))]
        public enum WidokDomyslnyEnum
        {
            [EnumName("Ikony")]
            Ikony,
            [EnumName("Miniatury")]
            Miniatury,
            [EnumName("Szczegóły")]
            Szczegoly
        }
        /// <summary>
        /// Defaults to BrakAkcji (value 0); the InterfejsDotykowy setter replaces it with
        /// ListaDotykowa whenever that flag is assigned.
        /// </summary>
        private ZachetaPoPozycjiDotykEnum m_wracajDoListyDotykowej;
        [TypeConverter(typeof(EnumConverter<ZachetaPoPozycjiDotykEnum>))]
        public enum ZachetaPoPozycjiDotykEnum
        {
            [EnumName("nic nie rób")]
            BrakAkcji,
            [EnumName("listy dotykowej")]
            ListaDotykowa,
            [EnumName("ilości dotykowej")]
            IloscDotykowa,
            [EnumName("wprowadzania kodu kreskowego")]
            KodKreskowy
        }

        /// <summary>
        /// These touch options start as false; InterfejsDotykowy gates whether the others are shown
        /// at all.
        /// </summary>
        private bool m_odwroconyKierunekPrzejaniaListy;
        private bool m_rozpocznijPraceZPanelemDotykowym;
        private bool m_ukryjKursorMyszki;
        private bool m_interfejsDotykowy;
        /// <summary>
        /// Cache for GrtPropNames, filled on first call and shared by every instance.
        /// </summary>
        private static string[] propNamesS;
        /// <summary>
        /// Defaults to WSZYSTKIE (value 0), which makes UstawWidocznosc treat every managed
        /// property name as allowed before the type and flag checks.
        /// </summary>
        private TypPrametrowEnum typParametrow;
        /// <summary>
        /// The six text-print template properties share one pattern: a null default,
        /// NamedParamConverter for choosing a named template, and a plain field behind them; all
        /// six are copied by the Wzorzec setter whatever the template's station type.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Faktura")]
        [Description("Wzorzec używany do tekstowego drukowania faktur. Wzorce definiowane są w module Administracja / Wydruki / Wydruki tekstowe.")]
        [Category("4. Tekstowe wzorce wydruku")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public WzorzecTekstowy WzorzecFaktura
        {
            get { return m_wzorzecFaktura; }
            set { m_wzorzecFaktura = value; }
        }




        /// <summary>
        /// Only the first visibility pass touches these template properties, so they are shown
        /// whenever the parameter mode allows them, for POS and SOS alike.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Paragon imienny")]
        [Description("Wzorzec używany do tekstowego drukowania paragonów imiennych. Wzorce definiowane są w module Administracja / Wydruki / Wydruki tekstowe.")]
        [Category("4. Tekstowe wzorce wydruku")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public WzorzecTekstowy WzorzecParagonImienny
        {
            get { return m_wzorzecParagonImienny; }
            set { m_wzorzecParagonImienny = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Faktura detaliczna")]
        [Description("Wzorzec używany do tekstowego drukowania faktur detalicznych. Wzorce definiowane są w module Administracja / Wydruki / Wydruki tekstowe.")]
        [Category("4. Tekstowe wzorce wydruku")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public WzorzecTekstowy WzorzecFakturaDetaliczna
        {
            get { return m_wzorzecFakturaDetaliczna; }
            set { m_wzorzecFakturaDetaliczna = value; }
        }

        /// <summary>
        /// Same template type as its siblings, written with the full namespace; the backing field
        /// is m_WzorzecZwrot with a capital W.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Zwrot detaliczny")]
        [Description("Wzorzec używany do tekstowego drukowania zwrotów detalicznych. Wzorce definiowane są w module Administracja / Wydruki / Wydruki tekstowe.")]
        [Category("4. Tekstowe wzorce wydruku")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public Forest.Obiekty.WzorzecTekstowy WzorzecZwrot
        {
            get { return m_WzorzecZwrot; }
            set { m_WzorzecZwrot = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Paragon")]
        [Description("Wzorzec używany do tekstowego drukowania paragonów. Wzorce definiowane są w module Administracja / Wydruki / Wydruki tekstowe.")]
        [Category("4. Tekstowe wzorce wydruku")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public WzorzecTekstowy WzorzecParagon
        {
            get { return m_wzorzecParagon; }
            set { m_wzorzecParagon = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Faktura uproszczona")]
        [Description("Wzorzec używany do tekstowego drukowania faktur uproszczonych. Wzorce definiowane są w module Administracja / Wydruki / Wydruki tekstowe.")]
        [Category("4. Tekstowe wzorce wydruku")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public WzorzecTekstowy WzorzecFakturaUproszczona
        {
            get { return m_wzorzecFakturaUproszczona; }
            set { m_wzorzecFakturaUproszczona = value; }
        }

        /// <summary>
        /// Shown only for a POS station with InterfejsDotykowy on, and only in a parameter mode
        /// that lists it; setting InterfejsDotykowy resets it to Ikony.
        /// </summary>
        [DisplayName("Widok domyślny towaru listy dotykowej")]
        [Description("Parametr określa, który widok towaru jest początkowo ustawiany na liście dotykowej.")]
        [Category("7. Interfejs dotykowy")]
        [Browsable(true)]
        public WidokDomyslnyEnum WidokDomyslny
        {
            get { return m_widokDomyslny; }
            set { m_widokDomyslny = value; }
        }

        /// <summary>
        /// Same visibility rule as the other touch options; setting InterfejsDotykowy resets it to
        /// ListaDotykowa rather than to the enum's first member.
        /// </summary>
        [DisplayName("Po dodaniu pozycji przejdź do")]
        [Description("Parametr określa, gdzie program automatycznie przenosi użytkownika po wprowadzeniu nowej pozycji w interfejsie dotykowym.")]
        [Category("7. Interfejs dotykowy")]
        [Browsable(true)]
        public ZachetaPoPozycjiDotykEnum WracajDoListyDotykowej
        {
            get { return m_wracajDoListyDotykowej; }
            set { m_wracajDoListyDotykowej = value; }
        }


        /// <summary>
        /// Setting InterfejsDotykowy forces this back to true, so a saved false must be assigned
        /// after the touch flag, as WczytajKopie and the Wzorzec setter do.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Widoczna zakładka Ilość")]
        [Description("Parametr określa, czy zakładka 'Ilość' jest widoczna dla użytkownika.")]
        [Category("7. Interfejs dotykowy")]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(true)]
        public bool WidocznaZakladkaIlosc
        {
            get { return m_widocznaZakladkaIlosc; }
            set { m_widocznaZakladkaIlosc = value; }
        }


        /// <summary>
        /// Setting InterfejsDotykowy forces this back to false.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Odwrócony kierunek przewijania listy")]
        [Description("Parametr określa, czy gest przewijania na listach działa odwrotnie z kierunkiem ruchu użytkownika.")]
        [Category("7. Interfejs dotykowy")]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(true)]
        public bool OdwroconyKierunekPrzejaniaListy
        {
            get { return m_odwroconyKierunekPrzejaniaListy; }
            set { m_odwroconyKierunekPrzejaniaListy = value; }
        }


        /// <summary>
        /// Like the Ilość tab flag, forced back to true whenever InterfejsDotykowy is set.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Widoczna zakładka Kod")]
        [Description("Parametr określa, czy zakładka 'Kod' jest widoczna dla użytkownika.")]
        [Category("7. Interfejs dotykowy")]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(true)]
        public bool WidocznaZakladkaKod
        {
            get { return m_widocznaZakladkaKod; }
            set { m_widocznaZakladkaKod = value; }
        }


        /// <summary>
        /// The InterfejsDotykowy setter doesn't assign m_widocznaZakladkaRabat, so this value stays
        /// as it was across a change of the touch flag.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Widoczna zakładka Rabat")]
        [Description("Parametr określa, czy zakładka 'Rabat' jest widoczna dla użytkownika.")]
        [Category("7. Interfejs dotykowy")]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(true)]
        public bool WidocznaZakladkaRabat
        {
            get { return m_widocznaZakladkaRabat; }
            set { m_widocznaZakladkaRabat = value; }
        }


        /// <summary>
        /// Overwritten with the new value of InterfejsDotykowy each time that property is set, so
        /// turning touch mode on also sets this to true.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Preferuj intefejs dotykowy")]
        [Description("Parametr określa, czy po wstawieniu klienta, stornie pozycji, zakończeniu dokumentu oraz zmianie typu i rabatu dokumentu program przejdzie do interfejsu klasycznego czy dotykowego.")]
        [Category("7. Interfejs dotykowy")]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(true)]
        public bool RozpocznijPraceZPanelemDotykowym
        {
            get { return m_rozpocznijPraceZPanelemDotykowym; }
            set { m_rozpocznijPraceZPanelemDotykowym = value; }
        }


        /// <summary>
        /// The InterfejsDotykowy setter forces this back to false.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Ukryj kursor myszki")]
        [Description("Parametr określa, czy kursor myszki jest widoczny dla użytkownika.")]
        [Category("7. Interfejs dotykowy")]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(true)]
        public bool UkryjKursorMyszki
        {
            get { return m_ukryjKursorMyszki; }
            set { m_ukryjKursorMyszki = value; }
        }
        

        /// <summary>
        /// RefreshProperties.All makes a property grid re-query every property after this one
        /// changes, which is what lets the Browsable flags rewritten by UstawWidocznosc show up on
        /// screen.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Interfejs dotykowy")]
        [Description("Parametr określa, czy ma być uruchomiony interfejs dotykowy.")]
        [Category("7. Interfejs dotykowy")]
        [TypeConverter(typeof(BoolConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public bool InterfejsDotykowy
        {
            get { return m_interfejsDotykowy; }
            set { 
                // Each assignment also resets the dependent touch options to fixed defaults, so
                // anyone restoring saved values must assign this property first and the dependent
                // fields after it.
                m_interfejsDotykowy = value;
                // Ties the preference to the flag: switching touch mode on makes it the preferred
                // interface, and switching it off clears the preference.
                m_rozpocznijPraceZPanelemDotykowym = value;
                m_ukryjKursorMyszki = false;
                m_widocznaZakladkaIlosc = true;
                m_widocznaZakladkaKod = true;
                m_odwroconyKierunekPrzejaniaListy = false;
                m_wracajDoListyDotykowej = ZachetaPoPozycjiDotykEnum.ListaDotykowa;
                m_widokDomyslny = WidokDomyslnyEnum.Ikony;

                // Runs last so the visibility check sees the new m_interfejsDotykowy; with a POS
                // station the touch options appear when the flag is true and disappear when it is
                // false.
                UstawWidocznosc();
            }
        }

        /// <summary>
        /// Returns every property name whose Browsable flag UstawWidocznosc may rewrite; names
        /// absent from this list keep their declared Browsable value in the first pass.
        /// </summary>
        public static string[] GrtPropNames()
        {
            // Built once and then reused, so the same array instance is returned to every caller
            // and must not be modified by them.
            if (propNamesS == null)
                propNamesS = new List<string>() {
                "Wzorzec",
                "Nazwa",
                 "Opis",
                 "TypStanowiska",
                 "NazwaSieciowa",
                 "DrukarkaTekstowa",
                 "DrukarkaFiskalna",
                 "Waga",
                 "Wyswietlacz",
                 "CzytnikRS",
                 "WzorzecParagon",            
            "WzorzecFaktura", 
            "WzorzecParagonImienny",
            "WzorzecZwrot", 
            "WzorzecFakturaDetaliczna", 
            "WzorzecFakturaUproszczona",
                 "KategoriaFS",
                 "KategoriaPA",
                 "KategoriaPZ",
                 "KategoriaWZ",
                 "KategoriaMM",
                 "KategoriaIW",
                 "KategoriaIWW",
                 "KategoriaPR",
                "KategoriaZW",
                "KategoriaFSD",
                "KategoriaFSU",
                 "DokumentDomyslny",
                 "KasaStanowiska",
                 "WyswietlajTowaryZerowe",
                 "PrzenosTekstFiltra",
                 "ZwalnianiePoSesji",
                 "ZwalnianiePoWylogowaniu",
                 "EkranKliencki",
                 "PelenEkran",
                 "Szerokosc",
                 "Wysokosc",
                 "DomyslnyFiltrTowarowy",
                 "InterfejsDotykowy",
                 "RozpocznijPraceZPanelemDotykowym",
                 "UkryjKursorMyszki",
                 "WidocznaZakladkaIlosc",
                 "WidocznaZakladkaKod",
                 "WidocznaZakladkaRabat",
                 "OdwroconyKierunekPrzejaniaListy",
                 "WracajDoListyDotykowej",
                "WidokDomyslny",  
                "PredefiniowaneIlosci"                
            }.ToArray();
            // Callers that change the content, such as UstawWidocznosc, wrap it in a new List
            // first.
            return propNamesS;
        }

        /// <summary>
        /// Browsable(false) keeps the mode itself out of the grid; its setter recomputes visibility
        /// so the grid can switch between the full, screen-only and global-touch views.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(false)]
        public TypPrametrowEnum TypParametrow
        {
            get { return typParametrow; }
            set { 
                typParametrow = value;
                UstawWidocznosc();
            }
        }

            

        /// <summary>
        /// Two passes set visibility: first each managed property is shown or hidden by whether the
        /// current parameter mode lists it, then the overload with a list ANDs that result with
        /// station-type and flag conditions for the properties it names.
        /// </summary>
        private void UstawWidocznosc()
        {
            // Descriptors are taken for the type rather than for this instance, so the attribute
            // objects changed below are the type's own and the flags apply to every instance shown
            // afterwards, not just to this one.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this.GetType());
            // Starts as every managed name; the loop below uses it to decide which descriptors it
            // may touch.
            List<string> ukryjeId = new List<string>(GrtPropNames());
            List<string> pokazIds;

            

            // The mode picks the names allowed in this view; station type and flags are applied
            // later in the overload.
            switch (typParametrow)
            {
                // Screen mode allows only the window-size options and the touch options.
                case TypPrametrowEnum.EKRAN:
                    pokazIds = new List<string>();

                    pokazIds.Add("PelenEkran");
                    pokazIds.Add("Szerokosc");
                    pokazIds.Add("Wysokosc");

                    pokazIds.Add("InterfejsDotykowy");
                    pokazIds.Add("RozpocznijPraceZPanelemDotykowym");
                    pokazIds.Add("UkryjKursorMyszki");
                    pokazIds.Add("WidocznaZakladkaIlosc");
                    pokazIds.Add("WidocznaZakladkaKod");
                    pokazIds.Add("WidocznaZakladkaRabat");
                    pokazIds.Add("OdwroconyKierunekPrzejaniaListy");
                    pokazIds.Add("WracajDoListyDotykowej");
                    pokazIds.Add("WidokDomyslny");

                    break;
                // Global touch mode adds the zero-stock, filter-text, customer-screen,
                // visual-effects and quick-quantity options to the screen and touch ones.
                case TypPrametrowEnum.USTAWIENIA_GLOBALNE_DOTYK:
                    pokazIds = new List<string>();

                    pokazIds.Add("PelenEkran");
                    pokazIds.Add("Szerokosc");
                    pokazIds.Add("Wysokosc");

                    pokazIds.Add("EfektyWizualne");
                    pokazIds.Add("PrzenosTekstFiltra");
                    pokazIds.Add("WyswietlajTowaryZerowe");
                    pokazIds.Add("EkranKliencki");

                    pokazIds.Add("InterfejsDotykowy");
                    pokazIds.Add("RozpocznijPraceZPanelemDotykowym");
                    pokazIds.Add("UkryjKursorMyszki");
                    pokazIds.Add("WidocznaZakladkaIlosc");
                    pokazIds.Add("WidocznaZakladkaKod");
                    pokazIds.Add("WidocznaZakladkaRabat");
                    pokazIds.Add("OdwroconyKierunekPrzejaniaListy");
                    pokazIds.Add("WracajDoListyDotykowej");
                    pokazIds.Add("WidokDomyslny");
                    pokazIds.Add("PredefiniowaneIlosci");
                    break;
                // WSZYSTKIE, or any value without a case, allows every managed name, leaving the
                // overload's conditions as the only filter.
                default:
                    pokazIds = new List<string>(ukryjeId);
                    break;
            }

            // Every managed property is reset here, so a property allowed in the previous mode but
            // not in the current one is hidden again.
            foreach (PropertyDescriptor pd in pdc)
            {
                if (ukryjeId.Contains(pd.Name))
                {
                    // BrowsableAttribute offers no public setter, so its private backing field,
                    // named by PolaAtrybutow.Browsable, is written through reflection.
                    BrowsableAttribute a = (BrowsableAttribute)pd.Attributes[typeof(BrowsableAttribute)];
                    if (a != null)
                        a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(a, pokazIds.Contains(pd.Name));
                }
            }

            // The second pass runs after the first and overwrites the flags of the properties it
            // names, so for those its conditions win.
            UstawWidocznosc(pokazIds);
        }

        /// <summary>
        /// A null list means no restriction by name; the only call here passes a list. Each
        /// property name is looked up by string, so renaming a property without updating its string
        /// makes the descriptor indexer return null and the call throw.
        /// </summary>
        private void UstawWidocznosc(List<string> widoczne)
        {
            BrowsableAttribute a;

            // The touch options appear only with touch mode on, on a POS station, and when listed;
            // for example EKRAN mode, POS, InterfejsDotykowy false hides all of them while
            // InterfejsDotykowy itself stays visible.
            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["RozpocznijPraceZPanelemDotykowym"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_interfejsDotykowy && m_typStanowiska == TypEnum.POS && (widoczne == null ||  widoczne.Contains("RozpocznijPraceZPanelemDotykowym")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["PredefiniowaneIlosci"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_interfejsDotykowy && m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("PredefiniowaneIlosci")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["UkryjKursorMyszki"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_interfejsDotykowy && m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("UkryjKursorMyszki")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["WidocznaZakladkaIlosc"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_interfejsDotykowy && m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("WidocznaZakladkaIlosc")));
            
            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["WidocznaZakladkaKod"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_interfejsDotykowy && m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("WidocznaZakladkaKod")));
            
            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["WidocznaZakladkaRabat"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_interfejsDotykowy && m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("WidocznaZakladkaRabat")));
            
            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["OdwroconyKierunekPrzejaniaListy"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_interfejsDotykowy && m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("OdwroconyKierunekPrzejaniaListy")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["WracajDoListyDotykowej"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_interfejsDotykowy && m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("WracajDoListyDotykowej")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["WidokDomyslny"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_interfejsDotykowy && m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("WidokDomyslny")));

            // Size options appear only when not full screen: with PelenEkran true and a POS
            // station, Wysokosc and Szerokosc are hidden even in modes that list them.
            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["Wysokosc"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, !m_pelenEkran  && m_typStanowiska == TypEnum.POS && (widoczne == null ||  widoczne.Contains("Wysokosc")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["Szerokosc"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, !m_pelenEkran && m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("Szerokosc")));

                // From here down, POS-only properties depend on the station type and the list
                // alone, without the touch or full-screen flags.
                a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["EkranKliencki"].Attributes[typeof(BrowsableAttribute)];
                a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                       .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("EkranKliencki")));
            

             a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["DokumentDomyslny"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null ||  widoczne.Contains("DokumentDomyslny")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["PelenEkran"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null ||  widoczne.Contains("PelenEkran")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["ZwalnianiePoSesji"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("ZwalnianiePoSesji")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["InterfejsDotykowy"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null ||  widoczne.Contains("InterfejsDotykowy")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["ZwalnianiePoWylogowaniu"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("ZwalnianiePoWylogowaniu")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["CzytnikRS"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("CzytnikRS")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["Wyswietlacz"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("Wyswietlacz")));


            // The sales document categories FS, PA, ZW, FSD and FSU are shown only for POS
            // stations.
            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaFS"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("KategoriaFS")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaPA"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS  && (widoczne == null || widoczne.Contains("KategoriaPA")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaZW"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("KategoriaZW")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaFSD"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("KategoriaFSD")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaFSU"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("KategoriaFSU")));


            // The warehouse document categories PZ, WZ, MM, IW, IWW and PR are shown only for SOS
            // stations, the opposite of the sales ones.
            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaPZ"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.SOS && (widoczne == null || widoczne.Contains("KategoriaPZ")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaWZ"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.SOS && (widoczne == null || widoczne.Contains("KategoriaWZ")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaMM"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.SOS && (widoczne == null || widoczne.Contains("KategoriaMM")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaIW"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.SOS && (widoczne == null || widoczne.Contains("KategoriaIW")));


            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaIWW"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.SOS && (widoczne == null || widoczne.Contains("KategoriaIWW")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KategoriaPR"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.SOS && (widoczne == null || widoczne.Contains("KategoriaPR")));

            // Cash desk, zero-stock listing, filter-text target and default goods filter are
            // POS-only, matching what the Wzorzec setter copies for POS templates.
            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["KasaStanowiska"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("KasaStanowiska")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["WyswietlajTowaryZerowe"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("WyswietlajTowaryZerowe")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["PrzenosTekstFiltra"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("PrzenosTekstFiltra")));

            a = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["DomyslnyFiltrTowarowy"].Attributes[typeof(BrowsableAttribute)];
            a.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                   .SetValue(a, m_typStanowiska == TypEnum.POS && (widoczne == null || widoczne.Contains("DomyslnyFiltrTowarowy")));
            
        }
        



        /// <summary>
        /// Each document category property holds the default category for one document type; the
        /// Wzorzec setter copies the five sales ones for POS templates and the six warehouse ones
        /// for SOS templates.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Faktura (FS)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Faktura (FS).")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaFS
        {
            get { return m_KategoriaFS; }
            set { m_KategoriaFS = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Paragon (PA)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Paragon (PA).")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaPA
        {
            get { return m_KategoriaPA; }
            set { m_KategoriaPA = value; }
        }
        
        [DefaultValue(null)]
        [DisplayName("Zwrot (ZW)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Zwrot (ZW).")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaZW
        {
            get { return m_KategoriaZW; }
            set { m_KategoriaZW= value; }
        }

        [DefaultValue(null)]
        [DisplayName("Faktura Detaliczna (FSD)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Faktura Detaliczna (FSD).")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaFSD
        {
            get { return m_KategoriaFSD; }
            set { m_KategoriaFSD = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Faktura Uproszczona (FSU)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Faktura Uproszczona.")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaFSU
        {
            get { return m_KategoriaFSU; }
            set { m_KategoriaFSU = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Przyjęcie od dostawcy (PZ)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Przyjęcie od dostawcy (PZ).")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaPZ
        {
            get { return m_KategoriaPZ; }
            set { m_KategoriaPZ = value; }
        }
        

        [DefaultValue(null)]
        [DisplayName("Zwrot do dostawcy (WZ)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Zwrot do dostawcy (WZ).")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaWZ
        {
            get { return m_KategoriaWZ; }
            set { m_KategoriaWZ = value; }
        }
        

        [DefaultValue(null)]
        [DisplayName("Zwrot do magazynu (MMw)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Zwrot do magazynu (MMw).")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaMM
        {
            get { return m_KategoriaMM; }
            set { m_KategoriaMM = value; }
        }
        

        [DefaultValue(null)]
        [DisplayName("Inwentaryzacja (IW)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Inwentaryzacja (IW).")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaIW
        {
            get { return m_KategoriaIW; }
            set { m_KategoriaIW = value; }
        }
        

        [DefaultValue(null)]
        [DisplayName("Inwentaryzacja wyrównująca (IWW)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Inwentaryzacja wyrównująca (IWW).")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaIWW
        {
            get { return m_KategoriaIWW; }
            set { m_KategoriaIWW= value; }
        }
        

        [DefaultValue(null)]
        [DisplayName("Przesort (PR)")]
        [Description("Parametr określa domyslną kategorię dokumentu typu Przesort (PR).")]
        [Category("5. Domyślne kategorie dokumentów")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public KategoriaDokumentu KategoriaPR
        {
            get { return m_KategoriaPR; }
            set { m_KategoriaPR = value; }
        }
        
        

        
        /// <summary>
        /// Shown only for POS stations; UtworzKopie and WczytajKopie don't carry this value.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Ekran kliencki")]
        [Description("Parametr określa czy aplikacja Sprzedaży pracuje z dwoma monitorami.")]
        [Category("6. Inne")]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(true)]
        public bool EkranKliencki
        {
            get { return m_ekranKliencki; }
            set { m_ekranKliencki = value; }
        }
        
        /// <summary>
        /// Backing fields of the eleven category properties, all null until assigned.
        /// </summary>
        private KategoriaDokumentu m_KategoriaFS;
        private KategoriaDokumentu m_KategoriaPA;
        private KategoriaDokumentu m_KategoriaZW;
        private KategoriaDokumentu m_KategoriaWZ;
        private KategoriaDokumentu m_KategoriaMM;
        private KategoriaDokumentu m_KategoriaIW;
        private KategoriaDokumentu m_KategoriaPR;
        private KategoriaDokumentu m_KategoriaIWW;
        private KategoriaDokumentu m_KategoriaPZ;
        private KategoriaDokumentu m_KategoriaFSD;
        private KategoriaDokumentu m_KategoriaFSU;


        private bool m_ekranKliencki;
        /// <summary>
        /// Backing field of Wzorzec, holding the template last applied.
        /// </summary>
        private StanowiskoUstawienia m_wzorzec;
        
        /// <summary>
        /// Hidden from the grid; DefaultValue(null) can never match an int, so a grid never treats
        /// the value as default.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        /// <summary>
        /// Hidden from the grid and set by the constructors or UtworzKopie; the Wzorzec setter
        /// leaves it unchanged.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        public bool JestWzorcem
        {
            get {return m_jestWzorcem;}
            set {m_jestWzorcem = value;}
        }

        /// <summary>
        /// Assigning a template copies its settings into this object; Nazwa, Id and JestWzorcem are
        /// never copied, so the station keeps its own identity.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Nazwa wzorca użytego jako szablon")]
        [Description("Nazwa wzorca wykorzystanego jako szablon ustawień stanowiska.")]
        [TypeConverter(typeof(StanowiskoUstawieniaConverter))]
        [Category("1. Zastosuj wzorzec")]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public StanowiskoUstawienia Wzorzec
        {
            get
            {
                return m_wzorzec;
            }
            set
            {
                // A null value fails at the next line, because value.Opis is read with no check.
                m_wzorzec = value;
                Opis = value.Opis;
                // Written to the field rather than through TypStanowiska, so no visibility refresh
                // runs mid-copy; the branches below then follow the template's type, since
                // TypStanowiska now returns it.
                m_typStanowiska = value.TypStanowiska;
                NazwaSieciowa = value.NazwaSieciowa;
                DrukarkaTekstowa = value.DrukarkaTekstowa;
                DrukarkaFiskalna = value.DrukarkaFiskalna;
                Waga = value.Waga;
                // Display and RS reader are taken only for POS templates; for SOS templates this
                // object keeps its own.
                if (TypStanowiska == TypEnum.POS)
                {
                    Wyswietlacz = value.m_Wyswietlacz;
                    CzytnikRS = value.m_CzytnikRS;    
                }
                
               
                WzorzecParagon = value.WzorzecParagon;
WzorzecFaktura = value.WzorzecFaktura;
WzorzecParagonImienny= value.WzorzecParagonImienny;
WzorzecZwrot= value.WzorzecZwrot;
                     WzorzecFakturaDetaliczna= value.WzorzecFakturaDetaliczna;
                      WzorzecFakturaUproszczona= value.WzorzecFakturaUproszczona;
                // Sales categories are copied for POS templates and warehouse categories for SOS
                // templates; the other group keeps its current values.
                if (TypStanowiska == TypEnum.POS)
                {
                    KategoriaFS = value.KategoriaFS;
                    KategoriaPA = value.KategoriaPA;
                     KategoriaZW = value.KategoriaZW;
                    KategoriaFSD = value.KategoriaFSD;
                    KategoriaFSU = value.KategoriaFSU;
                }
                if (TypStanowiska == TypEnum.SOS)
                {
                    KategoriaIW = value.KategoriaIW;
                KategoriaIWW = value.KategoriaIWW;
                KategoriaMM = value.KategoriaMM;
                    KategoriaPR = value.KategoriaPR;
                    KategoriaPZ = value.KategoriaPZ;
                KategoriaWZ = value.KategoriaWZ;
                }
                if (TypStanowiska == TypEnum.POS)
                {
                    DokumentDomyslny = value.DokumentDomyslny;
                    KasaStanowiska = value.KasaStanowiska;
                    WyswietlajTowaryZerowe = value.WyswietlajTowaryZerowe;
                    PrzenosTekstFiltra = value.PrzenosTekstFiltra;
                    ZwalnianiePoSesji = value.ZwalnianiePoSesji;
                    ZwalnianiePoWylogowaniu = value.ZwalnianiePoWylogowaniu;
                    EkranKliencki = value.EkranKliencki;
                    // PelenEkran's setter refreshes visibility, and the Szerokosc and Wysokosc
                    // setters throw if the template's values are below 800 or 600.
                    PelenEkran = value.PelenEkran;
                    Szerokosc = value.Szerokosc;
                    Wysokosc = value.Wysokosc;
                    DomyslnyFiltrTowarowy = value.DomyslnyFiltrTowarowy;

                    // Assigned to the field so the InterfejsDotykowy setter's resets and refresh
                    // don't run; the dependent touch options are copied one by one right after.
                    m_interfejsDotykowy = value.InterfejsDotykowy;
                    RozpocznijPraceZPanelemDotykowym = value.RozpocznijPraceZPanelemDotykowym;
                    UkryjKursorMyszki = value.UkryjKursorMyszki;
                    WidocznaZakladkaIlosc = value.WidocznaZakladkaIlosc;
                    WidocznaZakladkaKod = value.WidocznaZakladkaKod;
                    WidocznaZakladkaRabat = value.WidocznaZakladkaRabat;
                    OdwroconyKierunekPrzejaniaListy = value.OdwroconyKierunekPrzejaniaListy;
                    WracajDoListyDotykowej = value.WracajDoListyDotykowej;
                    WidokDomyslny = value.WidokDomyslny;
                    
                    

                    PredefiniowaneIlosci = value.PredefiniowaneIlosci;
                    EfektyWizualne = value.EfektyWizualne;
                }

                // One refresh after all copies, so the grid matches the template's type and flags.
                UstawWidocznosc();
                
            }
        }
        

        /// <summary>
        /// Not copied by the Wzorzec setter; ToString returns this value, so it is the text shown
        /// for the object.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Nazwa")]
        [Description("Nazwa stanowiska")]
        [Category("2. Dane podstawowe")]
        [Browsable(true)]
        public string Nazwa
        {
            get { return m_Nazwa; }
            set { m_Nazwa = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Nazwa sieciowa")]
        [Description("Nazwa sieciowa stanowiska")]
        [Category("2. Dane podstawowe")]
        [Browsable(true)]
        public string NazwaSieciowa
        {
            get { return m_NazwaSieciowa; }
            set { m_NazwaSieciowa = value; }
        }

        /// <summary>
        /// Shown only for POS stations; copied from POS templates only.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Typ dokumentu")]
        [Description("Typ domyślnego dokumentu.")]
        [Category("6. Inne")]
        [Browsable(true)]
        public TypDokumentuPustyEnum DokumentDomyslny
        {
            get { return m_TypDokumentu; }
            set { m_TypDokumentu = value; }
        }

        /// <summary>
        /// Declared Browsable(false) and absent from GrtPropNames, so neither visibility pass ever
        /// shows it, even in the global touch mode that lists it.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Efekty wizualne")]
        [Description("Parametr określa czy w aplikacji Sprzedaży będą widoczne efekty wizualne związane z interfejsem użytkownika.")]
        [Category("6. Inne")]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(false)]
        public bool EfektyWizualne
        {
            get { return m_efektyWizualne; }
            set { m_efektyWizualne = value; }
        }
        private bool m_efektyWizualne;


        /// <summary>
        /// The setter refreshes visibility because Szerokosc and Wysokosc depend on this flag;
        /// RefreshProperties.All then makes the grid pick up the change.
        /// </summary>
        [DefaultValue(true)]
        [DisplayName("Tryb pełnoekranowy")]
        [Description("Parametr określa czy aplikacja Sprzedaż ma działać w trybie pełnoekranowym.")]
        [Category("6. Inne")]
        [TypeConverter(typeof(BoolConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public bool PelenEkran
        {
            get { return m_pelenEkran; }
            set {
                m_pelenEkran = value;
                UstawWidocznosc();
            }
        }

        /// <summary>
        /// Values below 600 throw a plain Exception with a message and leave the stored height
        /// unchanged: 599 is refused, 600 is accepted.
        /// </summary>
        [DefaultValue(768)]
        [DisplayName("Wysokość")]
        [Description("Parametr określa wysokość okna aplikacji Sprzedaż.")]
        [Category("6. Inne")]
        [Browsable(true)]
        public int Wysokosc
        {
            get { return m_wysokosc; }
            set {
                if (value < 600)
                    throw new Exception("Wysokość nie może być mniejsza niż 600px.");
                m_wysokosc = value;
            }
        }

        /// <summary>
        /// Values below 800 throw a plain Exception and keep the old width: 799 is refused, 800 is
        /// accepted.
        /// </summary>
        [DefaultValue(1024)]
        [DisplayName("Szerokość")]
        [Description("Parametr określa szerokość okna aplikacji Sprzedaż.")]
        [Category("6. Inne")]
        [Browsable(true)]
        public int Szerokosc
        {
            get { return m_szerokosc; }
            set {
                if (value < 800)
                    throw new Exception("Szerokość nie może być mniejsza niż 800px.");
                m_szerokosc = value; 
            }
        }

        /// <summary>
        /// Shown and copied from templates only for POS stations.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Wyświetlacz")]
        [Description("Nazwa wyświetlacza podłączonego do stanowiska. Wyświetlacze definiuje się w module Administracja / Urządzenia / Wyświetlacze.")]
        [Category("3. Urządzenia")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public WyswietlaczUstawienia Wyswietlacz
        {
            get { return m_Wyswietlacz; }
            set { m_Wyswietlacz = value; }
        }

        /// <summary>
        /// Copied from any template; only the first visibility pass governs it, so it is shown for
        /// both station types when the mode allows.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Konfiguracja fiskalna")]
        [Description("Nazwa konfiguracji fiskalnej wykorzystywanej przez stanowisko. Konfiguracje fiskalne definiuje się w module Administracja / Urządzenia / Parametry rejestracji fiskalnej.")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Category("3. Urządzenia")]
        [Browsable(true)]
        public DrukarkaFiskalnaUstawienia DrukarkaFiskalna
        {
            get { return m_DrukarkaFisklana; }
            set { m_DrukarkaFisklana = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Konfiguracja drukarki tekstowej")]
        [Description("Nazwa konfiguracji drukarki tekstowej wykorzystywanej przez stanowisko. Drukarki tekstowe definiuje się w module Administracja / Urządzenia /  Drukarki tekstowe.")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Category("3. Urządzenia")]
        [Browsable(true)]
        public DrukarkaTekstowaUstawienia DrukarkaTekstowa
        {
            get { return m_DrukarkaTekstowa; }
            set { m_DrukarkaTekstowa = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Waga")]
        [Description("Nazwa wagi podlaczonej do stanowiska. Wagi definiuje się w module Administracja / Urządzenia / Wagi.")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Category("3. Urządzenia")]
        [Browsable(true)]
        public WagaUstawienia Waga
        {
            get { return m_Waga; }
            set { m_Waga = value; }
        }

        /// <summary>
        /// Shown and copied from templates only for POS stations, like Wyswietlacz.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Czytnik RS")]
        [Description("Nazwa czytnika RS podłaczonego do stanowiska. Czytniki definiuje się w module Administracja / Urządzenia / Czytniki RS.")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Category("3. Urządzenia")]
        [Browsable(true)]
        public CzytnikRSUstawienia CzytnikRS
        {
            get { return m_CzytnikRS; }
            set { m_CzytnikRS = value; }
        }

        /// <summary>
        /// Without DisplayName the grid falls back to the property name as its label.
        /// </summary>
        [DefaultValue(null)]
        [Description("Opis")]
        [Category("2. Dane podstawowe")]
        [Browsable(true)]
        public string Opis
        {
            get { return m_opis; }
            set { m_opis = value; }
        }

        /// <summary>
        /// POS-only in the grid; copied from POS templates and kept by the memento methods.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Zwalnianie po sesji")]
        [Category("6. Inne")]
        [Description("Parametr określa jaka akcja nastąpi po zakończeniu sesji przez użytkownika.")]
        [Browsable(true)]
        public ZwalnianieEnum ZwalnianiePoSesji
        {
            get { return m_zwalnianiePoSesji; }
            set { m_zwalnianiePoSesji = value; }
        }

        /// <summary>
        /// Three distinct values exist: Nie equals EkranLogowania (0), Tak equals
        /// ZamkniecieProgramu (1), and both Pytaj and BrakUstawienia equal TakJakDlaSystemu (2), so
        /// comparisons can't tell an alias from its target.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<ZwalnianieEnum>))]
        public enum ZwalnianieEnum
        {
            [EnumName("pokaż ekran logowania")]
            EkranLogowania,
            [EnumName("zamknij program")]
            ZamkniecieProgramu,
            [EnumName("(tak jak dla systemu)")]
            TakJakDlaSystemu,
            // Kinds that the code names besides the ones above.
            BrakUstawienia = TakJakDlaSystemu,
            Nie = EkranLogowania,
            Pytaj = TakJakDlaSystemu,
            Tak = ZamkniecieProgramu,
        }

        /// <summary>
        /// The station type drives most of the visibility rules, so the setter refreshes them and
        /// RefreshProperties.All makes the grid redraw.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Typ stanowiska")]
        [Description("Typ stanowiska determinuje, czy ustawienia dotyczą programu \"Zarządzanie\", czy też \"Sprzedaż\". Aby dla wybranego stanowiska domyślnie pojawiły się parametry dla obu programów, należy je uruchomić na tym stanowisku.")]
        [Category("2. Dane podstawowe")]
        [RefreshProperties(RefreshProperties.All)]
        [Browsable(true)]
        public TypEnum TypStanowiska
        {
            get { return m_typStanowiska; }
            // Setting the type alone leaves the other group's category values in place; they are
            // only hidden.
            set { m_typStanowiska = value;
                UstawWidocznosc();
            }
        }

        [DefaultValue(null)]
        [DisplayName("Zwalnianie po wylogowaniu")]
        [Category("6. Inne")]
        [Description("Parametr określa jaka akcja nastąpi po wylogowaniu użytkownika.")]
        [Browsable(true)]
        public ZwalnianieEnum ZwalnianiePoWylogowaniu
        {
            get { return m_zwalnianiePoWylogowaniu; }
            set { m_zwalnianiePoWylogowaniu = value; }
        }

        /// <summary>
        /// The selected cash desk is chosen by name through NamedParamConverter and shown only for
        /// POS stations.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Kasa")]
        [Category("6. Inne")]
        [Description("Domyślna kasa stanowiska")]
        [TypeConverter(typeof(Forest.Narzedzia.NamedParamConverter))]
        [Browsable(true)]
        public Kasa KasaStanowiska
        {
            get { return m_kasaStanowiska; }
            set { m_kasaStanowiska = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Wyświetlaj towary o zerowym stanie")]
        [Category("6. Inne")]
        [Description("Parametr decydujący o tym czy na liście towarów wyświetlać towary o zerowym stanie")]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(true)]
        public bool WyswietlajTowaryZerowe
        {
            get { return m_wyswietlajTowaryZerowe; }
            set { m_wyswietlajTowaryZerowe = value; }
        }

        /// <summary>
        /// ReadOnly(false) keeps the property editable in the grid; the help text comes from
        /// Descr_PrzenosTekstFiltra.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Przenoś tekst filtra kontrahentów:")]
        [Category("6. Inne")]
        [Description(Descr_PrzenosTekstFiltra)]
        [Browsable(true)]
        [ReadOnly(false)]
        public PrzenosTekstFiltraEnum PrzenosTekstFiltra
        {
            get { return m_przenosTekstFiltra; }
            set { m_przenosTekstFiltra = value; }
        }

        /// <summary>
        /// The goods filter is a Kategoria, not a KategoriaDokumentu, and is copied only from POS
        /// templates.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Domyślny filtr towarów:")]
        [Category("6. Inne")]
        [Description(Descr_DomyslnyFiltrTowarowy)]
        [Browsable(true)]
        [ReadOnly(false)]
        public Kategoria DomyslnyFiltrTowarowy
        {
            get { return m_domyslnyFiltrTowaru; }
            set { m_domyslnyFiltrTowaru = value; }
        }

        /// <summary>
        /// Null until assigned; a null or empty list on a sales station leads to the global
        /// quick-quantity values, as its description states.
        /// </summary>
        private List<PredefiniowanaIlosc> m_predefiniowaneIlosci;
        /// <summary>
        /// Edited with NumericListEditor; shown only for touch-mode POS stations in modes that list
        /// it, and copied from POS templates.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Przyciski szybkiej ilości:")]
        [TypeConverter(typeof(CollectionConverter))]
        [Editor(typeof(NumericListEditor), typeof(UITypeEditor))]
        [Browsable(true)]
        [Category("7. Interfejs dotykowy")]
        [Description("Parametr pozwala stworzyć przyciski szybkiej ilości, które pojawią się na liście dotykowej towarów w aplikacji sprzedaży. Przykładowe ustawienie: 1,2; 10; 12. W przypadku, gdy w stanowisku sprzedaży pole to pozostanie puste, wartości dla przycisków są pobierane z ustawień globalnych (Administracja / Ekran dotykowy / Ustawienia globalne).")]
        public List<PredefiniowanaIlosc> PredefiniowaneIlosci
        {
            get { return m_predefiniowaneIlosci; }
            set { m_predefiniowaneIlosci = value; }
        }
        
        /// <summary>
        /// Leaves every field at its initializer or type default: Id 0, type POS, mode WSZYSTKIE,
        /// name null. Visibility isn't computed until a refreshing setter runs.
        /// </summary>
        public StanowiskoUstawienia()
        {
        }

        /// <summary>
        /// Assigns fields directly, so no setter logic runs: no visibility refresh and no size
        /// checks. Touch, screen, category and template settings keep their defaults.
        /// </summary>
        public StanowiskoUstawienia(int id,
            string nazwa,
            string nazwaSieciowa,
            TypDokumentuPustyEnum dokumentDomyslny,
            ZwalnianieEnum zwalnianiePoSesji,
            ZwalnianieEnum zwalnianiePoWylogowaniu,
            WyswietlaczUstawienia wyswietlacz,
            DrukarkaFiskalnaUstawienia drukarkaFiskalna,
            DrukarkaTekstowaUstawienia drukarkaTekstowa,
            WagaUstawienia waga,
            CzytnikRSUstawienia czytnikRS,
            string opis,
            bool efektyWizualne,
            bool wzorzec,
            TypEnum typ
            )
        {
            m_typStanowiska = typ;
            m_Id = id;
            this.m_Nazwa = nazwa;
            this.m_NazwaSieciowa = nazwaSieciowa;
            this.m_Wyswietlacz = wyswietlacz;
            this.m_Waga = waga;
            this.m_CzytnikRS = czytnikRS;
            this.m_DrukarkaFisklana = drukarkaFiskalna;
            this.m_DrukarkaTekstowa = drukarkaTekstowa;
            this.m_jestWzorcem = wzorzec;
            this.m_opis = opis;
            this.m_TypDokumentu = dokumentDomyslny;
            this.m_zwalnianiePoSesji = zwalnianiePoSesji;
            this.m_zwalnianiePoWylogowaniu = zwalnianiePoWylogowaniu;
            this.m_efektyWizualne = efektyWizualne;
        }

        /// <summary>
        /// Id -1 marks an object not yet given an identity; the default name depends on whether a
        /// template is being created.
        /// </summary>
        public StanowiskoUstawienia(bool wzorzec)
        {
            m_Id = -1;
            m_Nazwa = wzorzec ? "Nowy wzorzec" : "Nowe stanowisko";
            m_jestWzorcem = wzorzec;
            m_TypDokumentu = TypDokumentuPustyEnum.Brak;
        }

        /// <summary>
        /// Returns null when no name has been set.
        /// </summary>
        public override string ToString()
        {
            return m_Nazwa;
        }

        #region IMemento Members

        /// <summary>
        /// The initializer runs in the written order, so InterfejsDotykowy is set before the touch
        /// fields and its resets are overwritten by the copied values; references such as devices
        /// and cash desk are shared with the original, and categories, templates, EkranKliencki,
        /// DomyslnyFiltrTowarowy and PredefiniowaneIlosci keep the new object's defaults.
        /// </summary>
        public object UtworzKopie()
        {
            StanowiskoUstawienia proto = new StanowiskoUstawienia()
                {
                    Id = m_Id,
                    Nazwa = m_Nazwa,
                    NazwaSieciowa = m_NazwaSieciowa,
                    DokumentDomyslny = m_TypDokumentu,
                    ZwalnianiePoSesji = m_zwalnianiePoSesji,
                    ZwalnianiePoWylogowaniu = m_zwalnianiePoWylogowaniu,
                    Wyswietlacz = m_Wyswietlacz,
                    Waga = m_Waga,
                    CzytnikRS = m_CzytnikRS,
                    DrukarkaFiskalna = m_DrukarkaFisklana,
                    DrukarkaTekstowa = m_DrukarkaTekstowa,
                    JestWzorcem = m_jestWzorcem,
                    EfektyWizualne = m_efektyWizualne,
                    Opis = m_opis,
                    
                    InterfejsDotykowy = m_interfejsDotykowy,
                    UkryjKursorMyszki = m_ukryjKursorMyszki,
                    WidocznaZakladkaKod = m_widocznaZakladkaKod,
                    WidocznaZakladkaIlosc = m_widocznaZakladkaIlosc,
                    WidocznaZakladkaRabat = m_widocznaZakladkaRabat,
                    WidokDomyslny = m_widokDomyslny,
                    OdwroconyKierunekPrzejaniaListy = m_odwroconyKierunekPrzejaniaListy,
                    WracajDoListyDotykowej = m_wracajDoListyDotykowej,
                    RozpocznijPraceZPanelemDotykowym = m_rozpocznijPraceZPanelemDotykowym,
                                        
                    PelenEkran = m_pelenEkran,
                    Szerokosc = m_szerokosc,
                    Wysokosc = m_wysokosc,
                    TypStanowiska = this.TypStanowiska,
                    TypParametrow = this.TypParametrow,
                    KasaStanowiska = this.KasaStanowiska,
                    WyswietlajTowaryZerowe = this.WyswietlajTowaryZerowe,
                    PrzenosTekstFiltra = this.PrzenosTekstFiltra,


                };
           
            // Each refreshing setter run in the initializer has rewritten the type-level Browsable
            // flags from the copy's state.
            return proto;
        }

        /// <summary>
        /// Restores the fields captured by UtworzKopie; an argument of another type throws
        /// InvalidCastException, and null fails at the first read.
        /// </summary>
        public void WczytajKopie(object k)
        {
            StanowiskoUstawienia prot= (StanowiskoUstawienia)k;
            m_Id = prot.Id;
            m_Nazwa = prot.Nazwa;
            m_NazwaSieciowa = prot.NazwaSieciowa;
            m_TypDokumentu = prot.DokumentDomyslny;
            m_zwalnianiePoSesji = prot.ZwalnianiePoSesji;
            m_zwalnianiePoWylogowaniu = prot.ZwalnianiePoWylogowaniu;
            m_Wyswietlacz = prot.Wyswietlacz;
            m_Waga = prot.Waga;
            m_CzytnikRS = prot.CzytnikRS;
            m_DrukarkaFisklana = prot.DrukarkaFiskalna;
            m_DrukarkaTekstowa = prot.DrukarkaTekstowa;
            m_jestWzorcem = prot.JestWzorcem;
            m_opis = prot.Opis ;
            m_efektyWizualne=prot.EfektyWizualne;

            // Set through the property before the dependent touch fields, so its resets happen
            // first and the saved values below replace them.
            InterfejsDotykowy = prot.InterfejsDotykowy;
            m_ukryjKursorMyszki = prot.m_ukryjKursorMyszki;
            m_widocznaZakladkaIlosc = prot.m_widocznaZakladkaIlosc;
            m_widocznaZakladkaKod = prot.m_widocznaZakladkaKod;
            m_widokDomyslny = prot.WidokDomyslny;
            m_widocznaZakladkaRabat = prot.m_widocznaZakladkaRabat;
            m_odwroconyKierunekPrzejaniaListy = prot.m_odwroconyKierunekPrzejaniaListy;
            m_wracajDoListyDotykowej = prot.m_wracajDoListyDotykowej;
            m_rozpocznijPraceZPanelemDotykowym = prot.m_rozpocznijPraceZPanelemDotykowym;


            // Size and full-screen fields are written directly, skipping the minimum checks and
            // refresh; the TypStanowiska and TypParametrow setters that follow refresh visibility
            // with all restored flags in place.
            m_pelenEkran = prot.PelenEkran;
            m_wysokosc = prot.Wysokosc;
            m_szerokosc=prot.Szerokosc;
            TypStanowiska = prot.TypStanowiska;
            // This refresh runs last, so the final Browsable flags reflect the restored mode, type
            // and flags together.
            TypParametrow = prot.TypParametrow;
            m_kasaStanowiska = prot.KasaStanowiska;
            m_wyswietlajTowaryZerowe = prot.WyswietlajTowaryZerowe;
            m_przenosTekstFiltra = prot.PrzenosTekstFiltra;
        }

        #endregion

        #region IIdentyfikowalny Members

        /// <summary>
        /// Returns the same Id that CompareTo uses.
        /// </summary>
        public int F_zwrocId()
        {
            return m_Id;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// A null argument sorts before this object; otherwise objects order by Id, e.g. Id 3
        /// against Id 5 gives a negative result. Any other type throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            return m_Id.CompareTo(((StanowiskoUstawienia)obj).Id);
        }

        /// <summary>
        /// Selects which group of names UstawWidocznosc allows before applying its type and flag
        /// conditions.
        /// </summary>
        public enum TypPrametrowEnum
        {
            /// <summary>
            /// wszystkie widoczne
            /// </summary>
            WSZYSTKIE,
            /// <summary>
            /// Screen mode: window size and touch options only.
            /// </summary>
            EKRAN,
            /// <summary>
            /// Global touch mode: screen, touch, zero-stock, filter-text, customer-screen,
            /// visual-effects and quick-quantity options.
            /// </summary>
            USTAWIENIA_GLOBALNE_DOTYK
        }
        #endregion
    }
}
