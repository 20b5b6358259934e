/*
 * Defines the data objects used for printing. Print templates and data sources are dictionary
 * objects whose bytes are held in a LazyContainer built from an optional Creator, and
 * WydrukInformacje ties a station, a template, a data source, a print type and a printer together.
 * WzorzecTekstowy is a text template edited in a property grid: its setters validate input, it
 * copies and restores itself through the memento methods, and UstawReadOnly locks fields of system
 * templates. KonfiguracjaZestawuTMP keeps up to ten payment methods for a set, and ZnakiSterujace
 * turns comma-separated character codes into control strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using Forest.Obiekty.Narzedzia;
using Forest.Urzadzenia.ObiektyUstawien;
using MiviNor;

namespace Forest.Obiekty
{
    #region KLASY WYDRUKU
    public class SzablonWydruku : AbstrakcyjnyObiektSlownikowy, ISzablonWydruku
    {
        /// <summary>
        /// Holds the content bytes. Reads and writes of Dane go through the container's conversions
        /// to and from byte[], and the creator given to the constructor, or null from the
        /// parameterless one, is handed to the container.
        /// </summary>
        private LazyContainer<byte[]> dane;

        public byte[] Dane
        {
            get { return (byte[])dane; }
            set { dane = (LazyContainer<byte[]>)value; }
        }

        public SzablonWydruku()
            : this(null)
        {

        }

        public SzablonWydruku(Creator<byte[]> creator)
        {
            dane = new LazyContainer<byte[]>(creator);
        }

        private RodzajSzablonu rodzajSzablonu;

        public RodzajSzablonu RodzajSzablonu
        {
            get { return rodzajSzablonu; }
            set { rodzajSzablonu = value; }
        }

        private bool jestSystemowy = false;
        /// <summary>
        /// Displayed and edited through BoolConverter from ObiektyUstawien.
        /// </summary>
        [TypeConverterAttribute(typeof(Forest.Urzadzenia.ObiektyUstawien.BoolConverter))]
        public bool JestSystemowy
        {
            get { return jestSystemowy; }
            set { jestSystemowy = value; }
        }

        /// <summary>
        /// Requires the other object to be a SzablonWydruku before the base compares Id and Nazwa.
        /// A data source with the same id and name is therefore not equal to a template.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is SzablonWydruku) && base.Equals(obj);
        }
    }

    public class ZrodloDanych : AbstrakcyjnyObiektSlownikowy, IZrodloDanych
    {
        /// <summary>
        /// Content bytes use the same arrangement as the template: a LazyContainer fed by the
        /// constructor's creator.
        /// </summary>
        private LazyContainer<byte[]> dane;

        public byte[] Dane
        {
            get { return (byte[])dane; }
            set { dane = (LazyContainer<byte[]>)value; }
        }

        bool jestSystemowe = false;
        [TypeConverterAttribute(typeof(Forest.Urzadzenia.ObiektyUstawien.BoolConverter))]
        public bool JestSystemowe
        {
            get { return jestSystemowe; }
            set { jestSystemowe = value; }
        }

        public ZrodloDanych()
            : this(null)
        {

        }

        public ZrodloDanych(Creator<byte[]> creator)
        {
            dane = new LazyContainer<byte[]>(creator);
        }

        /// <summary>
        /// Equal only to another ZrodloDanych with the same Id and Nazwa.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is ZrodloDanych) && base.Equals(obj);
        }
    }

    /// <summary>
    /// Describes one configured printout. Every member is settable and nothing is validated.
    /// </summary>
    public class WydrukInformacje : IWydrukInformacje
    {
        private int? idWydruku;
        public int? IdWydruku
        {
            get { return idWydruku; }
            set { idWydruku = value; }
        }
        public WydrukInformacje()
        {
        }
        /// <summary>
        /// Sets only the id. Every other member keeps its default: null references, 0 copies, not
        /// default and not system. The parameterless constructor leaves the id null as well.
        /// </summary>
        public WydrukInformacje(int idWydruku)
        {
            this.idWydruku = idWydruku;
        }
        private StanowiskoUstawienia stanowisko;

        public StanowiskoUstawienia Stanowisko
        {
            get { return stanowisko; }
            set { stanowisko = value; }
        }

        private ISzablonWydruku szablon;

        public ISzablonWydruku Szablon
        {
            get { return szablon; }
            set { szablon = value; }
        }

        private IZrodloDanych zrodloDanych;

        public IZrodloDanych ZrodloDanych
        {
            get { return zrodloDanych; }
            set { zrodloDanych = value; }
        }

        private TypWydruku typWydruku;
        public TypWydruku TypWydruku
        {
            get { return typWydruku; }
            set { typWydruku = value; }
        }

        private String drukarka;
        [TypeConverterAttribute(typeof(DrukarkaStringConveter))]
        public String Drukarka
        {
            get { return drukarka; }
            set { drukarka = value; }
        }

        private String nazwa;
        public String Nazwa
        {
            get { return nazwa; }
            set { nazwa = value; }
        }

        /// <summary>
        /// Starts at 0 and has no lower bound here, unlike the copy counts of the text template
        /// classes, which reject values below 1.
        /// </summary>
        private int liczbaKopii = 0;

        public int LiczbaKopii
        {
            get { return liczbaKopii; }
            set { liczbaKopii = value; }
        }

        private bool domyslny = false;
        public bool Domyslny
        {
            get { return domyslny; }
            set { domyslny = value; }
        }

        private bool systemowy = false;
        public bool Systemowy
        {
            get { return systemowy; }
            set { systemowy = value; }
        }
    }
    #endregion KLASY WYDRUKU

    /// <summary>
    /// Pairs a text template with its own copy count; both properties are shown in a property grid.
    /// </summary>
    public class WzorzecTekstowyStanowisko
    {
        WzorzecTekstowy m_wzorzec;

        #region Wlasciwosci

        [Browsable(true)]
        public int LiczbaKopii
        {
            get { return m_liczbaKopii; }
            // Accepts 1 and more. A count of 0 or below throws a plain Exception and keeps the
            // previous value, which starts at 1.
            set { if (value < 1) { throw new Exception("Liczba kopii musi być większa od 1."); } m_liczbaKopii = value; }
        }

        [Browsable(true)]
        public Forest.Obiekty.WzorzecTekstowy Wzorzec
        {
            get { return m_wzorzec; }
            set { m_wzorzec = value; }
        }

        #endregion Wlasciwosci

        int m_liczbaKopii = 1;

        public WzorzecTekstowyStanowisko()
        {
        }
    }

    #region STRUKTURY
    /// <summary>
    /// Value-type carrier of a printer name, a configuration resource id, a data source id and a
    /// print kind. default(WydrukInfo) has a null name and zero ids.
    /// </summary>
    public struct WydrukInfo
    {
        public string NazwaDrukarki
        {
            get { return nazwaDrukarki; }
            set { nazwaDrukarki = value; }
        }
        public int IdZasobuKonfiguracjiWydruku
        {
            get { return idZasobuKonfiguracjiWydruku; }
            set { idZasobuKonfiguracjiWydruku = value; }
        }

        public RodzajWydruku RodzajWydruku
        {
            get { return rodzajWydruku; }
            set { rodzajWydruku = value; }
        }

        private string nazwaDrukarki;

        private int idZasobuKonfiguracjiWydruku;

        private RodzajWydruku rodzajWydruku;

        int idZrodlaDanychWydruku;

        public int IdZrodlaDanychWydruku
        {
            get { return idZrodlaDanychWydruku; }
            set { idZrodlaDanychWydruku = value; }
        }

        public WydrukInfo(string nazwaDrukarki, int idZasobuKonfiguracjiWydruku, int idZrodlaDanychWydruku, RodzajWydruku rodzajWydruku)
        {
            this.nazwaDrukarki = nazwaDrukarki;
            this.idZasobuKonfiguracjiWydruku = idZasobuKonfiguracjiWydruku;
            this.idZrodlaDanychWydruku = idZrodlaDanychWydruku;
            this.rodzajWydruku = rodzajWydruku;
        }
    }
    #endregion STRUKTURY

    [TypeConverter(typeof(Converter))]
    public class WzorzecTekstowy : Forest.Urzadzenia.ObiektyUstawien.IMemento, IIdentyfikowalny, IComparable
    {
        /// <summary>
        /// Lets a property grid expand a template into its properties. GetProperties lists Id,
        /// Nazwa, Typ, LiczbaKopii and Domyslny first, in that order, and sorts the remaining
        /// properties by the collection's default alphabetical order.
        /// </summary>
        public class Converter : ExpandableObjectConverter
        {
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(typeof(WzorzecTekstowy), attributes).Sort(new String[] { "Id", "Nazwa", "Typ", "LiczbaKopii", "Domyslny" });
            }
        }

        #region Zmienne
        int m_id;
        /// <summary>
        /// A new template starts with non-empty default name and content text, both within the
        /// limits the setters enforce, and with one copy.
        /// </summary>
        String m_nazwa = "(Nowy wzorzec tekstowy)";
        String m_tresc = "(Treść wzorca)";
        TypWzorcaTekstowegoEnum m_typ;
        int m_liczbaKopii = 1;
        bool m_domyslny;
        bool m_systemowy;

        #endregion Zmienne

        #region Wlasciwosci

        [Browsable(true)]
        [DisplayName("Liczba kopii")]
        [ReadOnly(false)]
        public int LiczbaKopii
        {
            get { return m_liczbaKopii; }
            // Follows the same rule as WzorzecTekstowyStanowisko: values below 1 throw, and the
            // old count stays.
            set { if (value < 1) { throw new Exception("Liczba kopii musi być większa od 1."); } m_liczbaKopii = value; }
        }

        [Browsable(false)]
        [ReadOnly(false)]
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        [Browsable(true)]
        [ReadOnly(false)]
        public TypWzorcaTekstowegoEnum Typ
        {
            get { return m_typ; }
            set { m_typ = value; }
        }

        [Browsable(true)]
        [ReadOnly(false)]
        public String Nazwa
        {
            get { return m_nazwa; }
            // Accepts 1 to 50 characters. A null or empty name, or a name of 51 characters, throws
            // a plain Exception and keeps the old name.
            set { if (String.IsNullOrEmpty(value) || value.Length > 50) { throw new Exception("Nazwa musi się składać z 1 do 50 znaków."); } m_nazwa = value; }
        }

        [Editor(typeof(ScriptEditor), typeof(UITypeEditor))]
        [DisplayName("Treść")]
        [Browsable(true)]
        [ReadOnly(false)]
        public String Tresc
        {
            get { return m_tresc; }
            // Any non-empty content is accepted, with no length limit; the grid edits it with
            // ScriptEditor.
            set { if (String.IsNullOrEmpty(value)) { throw new Exception("Treść nie może być pusta."); } m_tresc = value; }
        }

        [Browsable(true)]
        [DisplayName("Domyślny")]
        [TypeConverter(typeof(BoolConverter))]
        [ReadOnly(false)]
        public bool Domyslny
        {
            get { return m_domyslny; }
            set { m_domyslny = value; }
        }

        /// <summary>
        /// Marked read-only for the grid, but code can still set it. Its value is what
        /// UstawReadOnly applies to the other fields.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [TypeConverter(typeof(BoolConverter))]
        public bool Systemowy
        {
            get { return m_systemowy; }
            set { m_systemowy = value; }
        }
        #endregion Wlasciwosci
        #region Metody
        /// <summary>
        /// Equality is by Id alone, so two new templates still at Id 0 are equal. Any non-null
        /// argument is cast, so an object of another type throws InvalidCastException instead of
        /// returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            WzorzecTekstowy obj_wzorzecTekstowy = (WzorzecTekstowy)obj;

            return m_id == obj_wzorzecTekstowy.Id;
        }

        public override string ToString()
        {
            return m_nazwa;
        }
        #endregion Metody

        public WzorzecTekstowy() : base() { }

        #region IMemento Members

        /// <summary>
        /// Builds the copy through the property setters, so their checks run on the copied values.
        /// WczytajKopie, by contrast, writes the fields directly.
        /// </summary>
        public object UtworzKopie()
        {
            WzorzecTekstowy wzorzecKopia = new WzorzecTekstowy()
            {
                Id = m_id,
                Nazwa = m_nazwa,
                Tresc = m_tresc,
                Typ = m_typ,
                Domyslny = m_domyslny,
                LiczbaKopii = m_liczbaKopii,
                Systemowy = m_systemowy
            };
            return wzorzecKopia;
        }

        /// <summary>
        /// Sets the private flag of the ReadOnlyAttribute on Tresc, Nazwa and Typ to the current
        /// Systemowy value through reflection, using the field name held in
        /// PolaAtrybutow.IsReadOnly. TypeDescriptor caches these attribute objects per type, so the
        /// change shows for every WzorzecTekstowy in any grid, and the latest call decides.
        /// Systemowy has to be set before the call, because the value is read at that moment.
        /// </summary>
        public void UstawReadOnly()
        {
            ReadOnlyAttribute readOnly;
            #region Pole Tresc
            readOnly = (ReadOnlyAttribute)System.ComponentModel.TypeDescriptor.GetProperties(this.GetType())["Tresc"].Attributes[typeof(ReadOnlyAttribute)];
            readOnly.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(readOnly, m_systemowy);
            #endregion
            #region Pole Nazwa
            readOnly = (ReadOnlyAttribute)System.ComponentModel.TypeDescriptor.GetProperties(this.GetType())["Nazwa"].Attributes[typeof(ReadOnlyAttribute)];
            readOnly.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(readOnly, m_systemowy);
            #endregion
            #region Pole Typ
            readOnly = (ReadOnlyAttribute)System.ComponentModel.TypeDescriptor.GetProperties(this.GetType())["Typ"].Attributes[typeof(ReadOnlyAttribute)];
            readOnly.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(readOnly, m_systemowy);
            #endregion
        }

        /// <summary>
        /// Restores all seven fields from a copy without the setter checks. A null argument, or an
        /// object of another type, becomes null through the as cast and throws
        /// NullReferenceException on the first read.
        /// </summary>
        public void WczytajKopie(object kopia)
        {
            WzorzecTekstowy wzorzecKopia = kopia as WzorzecTekstowy;
            m_id = wzorzecKopia.Id;
            m_nazwa = wzorzecKopia.Nazwa;
            m_tresc = wzorzecKopia.Tresc;
            m_typ = wzorzecKopia.Typ;
            m_domyslny = wzorzecKopia.Domyslny;
            m_liczbaKopii = wzorzecKopia.LiczbaKopii;
            m_systemowy = wzorzecKopia.Systemowy;
        }

        #endregion


        #region IIdentyfikowalny Members

        /// <summary>
        /// Returns the same value as Id, for the IIdentyfikowalny contract.
        /// </summary>
        public int F_zwrocId()
        {
            return m_id;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// A null argument sorts first; otherwise templates order by Id, and an argument of another
        /// type throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            
            return m_id.CompareTo(((WzorzecTekstowy)obj).Id);
        }

        #endregion
    }
    #region KONFIGURACJA ZESTAWU TMP
    /// <summary>
    /// Holds a set configuration: a name, a short name, display and change settings, and up to ten
    /// payment methods kept in fixed slots rather than in a list.
    /// </summary>
    public class KonfiguracjaZestawuTMP
    {

        #region WŁAŚCIWOŚCI
        public String Nazwa
        {
            set { this.m_nazwa = value; }
            get { return this.m_nazwa; }
        }

        public String Skrot
        {
            set { this.m_skrot = value; }
            get { return this.m_skrot; }
        }
        public int DomyslnaReszta
        {
            set { this.m_domyslnaReszta = value; }
            get { return this.m_domyslnaReszta; }
        }
        public int IdAutoDopelnianej
        {
            set { this.m_idAutoDopelnianej = value; }
            get { return this.m_idAutoDopelnianej; }
        }
        public int IdAutoWypelnianej
        {
            set { this.m_idAutoWypelnianej = value; }
            get { return this.m_idAutoWypelnianej; }
        }
        public bool Widoczny
        {
            set { this.m_widoczny = value; }
            get { return this.m_widoczny; }
        }
        public WalutaWydawanejResztyEnum WalutaWydawanejReszty
        {
            set { this.m_walutaWydawanejReszty = value; }
            get { return this.m_walutaWydawanejReszty; }
        }
        public List<FormaPlatnosci> FormyPlatnosci
        {
            // Builds a new list on every read from the non-null slots in slot order. A gap leaves
            // no null entry, and changes to the returned list do not reach this object. When no
            // methods are set, the list is empty.
            get
            {
                List<FormaPlatnosci> formy = new List<FormaPlatnosci>();
                if (m_formaPlatnosci0 != null) { formy.Add(m_formaPlatnosci0); }
                if (m_formaPlatnosci1 != null) { formy.Add(m_formaPlatnosci1); }
                if (m_formaPlatnosci2 != null) { formy.Add(m_formaPlatnosci2); }
                if (m_formaPlatnosci3 != null) { formy.Add(m_formaPlatnosci3); }
                if (m_formaPlatnosci4 != null) { formy.Add(m_formaPlatnosci4); }
                if (m_formaPlatnosci5 != null) { formy.Add(m_formaPlatnosci5); }
                if (m_formaPlatnosci6 != null) { formy.Add(m_formaPlatnosci6); }
                if (m_formaPlatnosci7 != null) { formy.Add(m_formaPlatnosci7); }
                if (m_formaPlatnosci8 != null) { formy.Add(m_formaPlatnosci8); }
                if (m_formaPlatnosci9 != null) { formy.Add(m_formaPlatnosci9); }

                return formy;

            }
        }


        #endregion

        #region ZMIENNE PRYWATNE
        private String m_nazwa;
        private String m_skrot;
        private int m_domyslnaReszta;
        private int m_idAutoDopelnianej;
        private int m_idAutoWypelnianej;
        private bool m_widoczny;
        private WalutaWydawanejResztyEnum m_walutaWydawanejReszty;
        private FormaPlatnosci m_formaPlatnosci0;
        private FormaPlatnosci m_formaPlatnosci1;
        private FormaPlatnosci m_formaPlatnosci2;
        private FormaPlatnosci m_formaPlatnosci3;
        private FormaPlatnosci m_formaPlatnosci4;
        private FormaPlatnosci m_formaPlatnosci5;
        private FormaPlatnosci m_formaPlatnosci6;
        private FormaPlatnosci m_formaPlatnosci7;
        private FormaPlatnosci m_formaPlatnosci8;
        private FormaPlatnosci m_formaPlatnosci9;
        /// <summary>
        /// Nothing in this class assigns these two public fields; they stay null until other code
        /// sets them.
        /// </summary>
        public List<String> m_nazwyFormPlatnosci;
        public Dictionary<String, int> m_slownikFormPl;
        #endregion

        #region ENUMERATOR
        public enum WalutaWydawanejResztyEnum
        {
            Narzucona = 0,
            DoWyboru = 1
        }
        #endregion
        #region KONSTRUKTORY
        public KonfiguracjaZestawuTMP()
        {
        }
        /// <summary>
        /// The first ten payment methods of the list passed in fill the slots in order.
        /// </summary>
        public KonfiguracjaZestawuTMP(String nazwa, List<FormaPlatnosci> formy, String skrot,
                                      WalutaWydawanejResztyEnum walutaWydawanejReszty,
                                      int idAutoWypelnianej, int idAutoDopelnianej, int domyslnaReszta, bool widoczny)
        {
            this.m_widoczny = widoczny;
            this.m_skrot = skrot;
            this.m_nazwa = nazwa;
            this.m_walutaWydawanejReszty = walutaWydawanejReszty;
            this.m_idAutoWypelnianej = idAutoWypelnianej;
            this.m_idAutoDopelnianej = idAutoDopelnianej;
            this.m_domyslnaReszta = domyslnaReszta;
            if (formy != null)
            {
                // The ten-element array leaves unused slots null: with three methods, f[3] to f[9]
                // stay null, and entries past the tenth are never copied. When formy is null,
                // every slot stays null.
                FormaPlatnosci[] f = new FormaPlatnosci[10];
                for (int i = 0; i < formy.Count && i < f.Length; i++) { f[i] = formy[i]; }
                this.m_formaPlatnosci0 = f[0];
                this.m_formaPlatnosci1 = f[1];
                this.m_formaPlatnosci2 = f[2];
                this.m_formaPlatnosci3 = f[3];
                this.m_formaPlatnosci4 = f[4];
                this.m_formaPlatnosci5 = f[5];
                this.m_formaPlatnosci6 = f[6];
                this.m_formaPlatnosci7 = f[7];
                this.m_formaPlatnosci8 = f[8];
                this.m_formaPlatnosci9 = f[9];
            }
        }
        #endregion
    }

    #endregion
    #region KLASA OPISUJĄCA ZESTAW ZNAKÓW STERUJĄCYCH W DRUKARCE TMP
    /// <summary>
    /// Holds a named set of printer control strings. The helper method builds a string from a
    /// comma-separated list of character codes.
    /// </summary>
    public class ZnakiSterujace
    {
        public int Id { get; set; }
        public String Nazwa { get; set; }
        public String ResetOn { get; set; }
        public String NlqOn { get; set; }
        public String CPI17On { get; set; }
        public String CPI20On { get; set; }

        public ZnakiSterujace() { }

        /// <summary>
        /// Each entry is parsed as a decimal integer and cast to a char, so "65,66" yields "AB".
        /// Empty entries from ",," or a trailing comma are skipped, and surrounding spaces are
        /// accepted by int.Parse. Non-numeric text throws FormatException, and a null argument
        /// throws NullReferenceException at Split.
        /// </summary>
        public String F_zwrocZnakiSterujace(String napis)
        {
            List<String> znaki = new List<string>();
            foreach (var znak in napis.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // zamiana kodu znaku na ich wartosc 
                String znakCzysty = ((Char)int.Parse(znak)).ToString();
                znaki.Add(znakCzysty);
            }
            napis = "";
            foreach (var znak in znaki)
            {
                napis += znak;
            }
            return napis;
        }
    }
    #endregion
}
