using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Forest.Urzadzenia.ObiektyUstawien;
using System.Reflection;
using MiviNor;
using System.Drawing;
using Forest.Obiekty;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Printing;
using System.ComponentModel;

namespace Forest.Obiekty
{
    /// <summary>
    /// Klasa odpowiadająca obiektom typu użytkownik.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(UzytkownikConverter))]
    public class Uzytkownik : ITypizowany, IComparable, IMemento, IIdentyfikowalny
    {
        /// <summary>
        /// Marked NonSerialized, so binary serialization skips the photo and its format. A
        /// deserialized user has both as null, and the Zdjecie and Format properties are also
        /// XmlIgnore.
        /// </summary>
        [NonSerialized]
        private Bitmap m_zdjecie;
        [NonSerialized]
        private ImageFormat m_format;

        private int m_id;
        private int? m_idZewn;
        private string m_login;
        private string m_haslo;
        private string m_hasloZewnetrzne;
        private string m_kod;
        private string m_pin;
        private string m_nazwaSieciowa;
        private bool m_domyslnyUproszczony = false;
        /// <summary>
        /// 1 is the value the DokumentDomyslnyPusty setter stores for Paragon, so a new user starts
        /// with that document type.
        /// </summary>
        private int? m_dokDomyslny = 1;
        private bool m_pokazujBilansPrzyOtwarciu = true;
        private bool m_pokazujBilansPrzyZamknieciu = true;
        /// <summary>
        /// The setter rejects values below 1, so any default here must stay at 1 or above.
        /// </summary>
        private int m_maksymalnaIloscDokumentow = 5;
        private string m_identyfikator;
        private string m_imie;
        private string m_nazwisko;
        private bool m_status;
        private bool m_usuniety;
        private decimal m_rabatMaksymalnyProcent;
        private Kasa m_domyslnaKasa;
        private decimal m_cenaMaksymalnyProcent;
        private Uprawnienia m_Uprawnienia;

        /// <summary>
        /// Permissions are created up front because Rola, MaUprawnienie and the copy methods
        /// dereference m_Uprawnienia without a null check.
        /// </summary>
        public Uzytkownik()
        {
            m_Uprawnienia = new Uprawnienia();
        }

        #region Własności

        #region Dane dodatkowe

        /// <summary>
        /// Procentowa wartość maksymalnego rabatu jaki dany użytkownik może samodzielnie udzielić.
        /// </summary>
        [Browsable(true), ReadOnly(false), Category("3. Dane systemu szybkiej sprzedaży"), DefaultValue(null), DisplayName("Maksymalny rabat (%)"), Editor, TypeConverter(typeof(RabatUzytkownikaConverter)), Description("Maksymalna wysokość rabatu jaką dany użytkownik może samodzielnie udzielić.")]
        public decimal RabatMaksymalnyProcent
        {
            get { return m_rabatMaksymalnyProcent; }
            set { m_rabatMaksymalnyProcent = value; }
        }

        /// <summary>
        /// Procentowa wartość maksymalnej zmiany ceny.
        /// </summary>
        [Browsable(true), ReadOnly(false), Category("3. Dane systemu szybkiej sprzedaży"), DefaultValue(null), DisplayName("Maksymalna zmiana ceny (%)"), Editor, TypeConverter(typeof(RabatUzytkownikaConverter)), Description("Maksymalna procentowa wartość ceny możliwa do zmiany.")]
        public decimal CenaMaksymalnyProcent
        {
            get { return m_cenaMaksymalnyProcent; }
            set { m_cenaMaksymalnyProcent = value; }
        }

        /// <summary>
        /// Rola przydzielona danemu użytkownikowi.
        /// </summary>
        [Browsable(false)]
        public Rola Rola
        {
            // Goes straight to m_Uprawnienia, so this throws NullReferenceException once
            // Uprawnienia has been set to null.
            get { return m_Uprawnienia.Rola; }
            set { m_Uprawnienia.Rola = value; }
        }

        /// <summary>
        /// Pełna konfiguracja dostępu do funkcji systemu dla danego użytkownika.
        /// <see cref="Uprawnienia"/>
        /// </summary>
        [Browsable(true), ReadOnly(false), Category("3. Dane systemu szybkiej sprzedaży"), DefaultValue(null), DisplayName("Rola i uprawnienia"), Editor, TypeConverter(typeof(UprawnieniaConverter)), Description("Opcja pozwalająca na przypisanie użytkownikowi roli zdefiniowanej uprzednio w module Administracja > Role z możliwością modyfikacji uprawnień zdefiniowanych w roli.")]
        public Uprawnienia Uprawnienia
        {
            get
            {
                return m_Uprawnienia;
            }
            set
            {
                m_Uprawnienia = value;
            }
        }

        /// <summary>
        /// Typ dokumentu domyślnego ustawiony dla danego użytkownika. Najczęściej ustawiony automatycznie w systemie.
        /// </summary>
        [Browsable(false)]
        public Dokument.TypDokumentuSprzedazyEnum? DokumentDomyslny
        {
            get
            {
                // The stored number is cast to the enum without a range check, so an unknown
                // number comes back as an undefined enum value.
                return m_dokDomyslny.HasValue ? (Dokument.TypDokumentuSprzedazyEnum)m_dokDomyslny.Value : (Dokument.TypDokumentuSprzedazyEnum?)null;
            }
            set
            {
                m_dokDomyslny = (int?)value;
            }
        }

        /// <summary>
        /// Flaga określająca czy domyślnym dokumentem jest faktura uproszczona.
        /// </summary>
        [Browsable(false)]
        public bool DomyslnyUproszczony
        {
            get
            {
                return m_domyslnyUproszczony;
            }
            set
            {
                m_domyslnyUproszczony = value;
            }
        }

        /// <summary>
        /// Typ domyślny ustawiony dla danego użytkownika. Najczęściej ustawiony automatycznie w systemie.
        /// </summary>
        [Browsable(true), ReadOnly(false), Category("3. Dane systemu szybkiej sprzedaży"), TypeConverter(typeof(TypDokumentuPustyConverter)), DisplayName("Dokument domyślny"), Description("Typ dokumentu ustawiany domyślnie w trakcie pracy użytkownika.")]
        public TypDokumentuPustyEnum DokumentDomyslnyPusty
        {
            // Combines the stored document number and the simplified-invoice flag into one
            // editable value. The numeric values of TypDokumentuPustyEnum must match the numbers
            // the setter stores (Paragon 1, Faktura 3), because the getter casts the number
            // directly.
            get
            {
                if (m_dokDomyslny == null)
                {
                    return TypDokumentuPustyEnum.Brak;
                }
                var dok = (TypDokumentuPustyEnum)m_dokDomyslny.Value;

                // The flag only counts together with Faktura. For example, 3 with the flag set
                // gives FakturaUproszczona, 3 without it gives Faktura, and 1 with the flag set
                // still gives Paragon.
                if (m_domyslnyUproszczony && dok == TypDokumentuPustyEnum.Faktura)
                {
                    return TypDokumentuPustyEnum.FakturaUproszczona;
                }

                return dok;
            }
            set
            {
                // FakturaUproszczona has no number of its own; it is stored as 3 plus the flag.
                // Any enum value not listed here leaves both fields unchanged.
                switch (value)
                {
                    case TypDokumentuPustyEnum.Brak:
                        m_dokDomyslny = null;
                        m_domyslnyUproszczony = false;
                        break;
                    case TypDokumentuPustyEnum.Paragon:
                        m_dokDomyslny = 1;
                        m_domyslnyUproszczony = false;
                        break;
                    case TypDokumentuPustyEnum.Faktura:
                        m_dokDomyslny = 3;
                        m_domyslnyUproszczony = false;
                        break;
                    case TypDokumentuPustyEnum.FakturaUproszczona:
                        m_dokDomyslny = 3;
                        m_domyslnyUproszczony = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Parametr określający ile dokumentów jednocześnie może wystawiać użytkownik, przy włączonym parametrze systemowym "Multidokumenty".
        /// </summary>
        [Browsable(true), ReadOnly(false), Category("3. Dane systemu szybkiej sprzedaży"), DisplayName("Maksymalna ilość dokumentów"), Description("Parametr określający ile dokumentów jednocześnie może wystawiać użytkownik, przy włączonym parametrze systemowym 'Multidokumenty'.")]
        public int MaksymalnaIloscDokumentow
        {
            get
            {
                return m_maksymalnaIloscDokumentow;
            }
            set
            {                                
                // Zero and negative counts throw a plain Exception and leave the previous value in
                // place.
                if (value < 1)
                    throw new Exception("Ilość dokumentów musi być liczbą całkowitą większą od 0.");
                else
                    m_maksymalnaIloscDokumentow = value;                                                
            }
        }

        /// <summary>
        /// Parametr decydujący o konieczności przeprowadzenia bilansu przy zamykaniu sesji przez sprzedawcę.
        /// </summary>
        [Browsable(true), ReadOnly(false), Category("3. Dane systemu szybkiej sprzedaży"), TypeConverter(typeof(BoolConverter)), DisplayName("Zakończenie pracy bilansem zamknięcia"), Description("Parametr decydujący o konieczności przeprowadzenia bilansu przy zamykaniu sesji przez sprzedawcę.")]
        public bool PokazujBilansPrzyZamknieciu
        {
            get
            {
                return m_pokazujBilansPrzyZamknieciu;
            }
            set
            {
                m_pokazujBilansPrzyZamknieciu = value;
            }
        }

        /// <summary>
        /// Parametr decydujący o konieczności przeprowadzenia bilansu przy otwieraniu sesji przez sprzedawcę.
        /// </summary>
        [Browsable(true), ReadOnly(false), Category("3. Dane systemu szybkiej sprzedaży"), TypeConverter(typeof(BoolConverter)), DisplayName("Rozpoczęcie pracy bilansem otwarcia"), Description("Parametr decydujący o konieczności przeprowadzenia bilansu przy otwieraniu sesji przez sprzedawcę.")]
        public bool PokazujBilansPrzyOtwarciu
        {
            get
            {
                return m_pokazujBilansPrzyOtwarciu;
            }
            set
            {
                m_pokazujBilansPrzyOtwarciu = value;
            }
        }

        #endregion

        #region Dane logowania

        /// <summary>
        /// Parametr wykorzystywany w logowaniu poprzez autentykację Windows.
        /// Nazwa składająca się z nazwy komputera lub domeny łamana przez nazwę użytkownika Windows (np. DOMENA\Uzytkownik).
        /// </summary>
        [Browsable(true), Category("2. Dane logowania"), ReadOnly(false), TypeConverter(typeof(MyStringConverter)), DisplayName("Konto Windows"), Description("Parametr wykorzystywany w logowaniu poprzez autentykację Windows. Nazwa składająca się z nazwy komputera lub domeny łamana przez nazwę użytkownika Windows (np. DOMENA\\Uzytkownik).")]
        public string NazwaSieciowa
        {
            get { return m_nazwaSieciowa; }
            set { m_nazwaSieciowa = value; }
        }

        /// <summary>
        /// Parametr wykorzysytwany w logowaniu poprzez podanie hasła.
        /// </summary>
        [Browsable(true), Category("2. Dane logowania"), ReadOnly(false), DisplayName("Nazwa użytkownika"), Description("Parametr wykorzystywany w logowaniu poprzez podanie hasła."), TypeConverter(typeof(MyStringConverter))]
        public string Login
        {
            get { return m_login; }
            set { m_login = value; }
        }

        #region Hasła

        /// <summary>
        /// Parametr wykorzystywany w logowaniu poprzez podanie hasła. Wielkość liter nie jest brana pod uwagę.
        /// </summary>        
        [Browsable(true), TypeConverter(typeof(HasloExpandableConverter)), Editor, DefaultValue(null), DisplayName("Hasło"), Description("Parametr wykorzystywany w logowaniu poprzez podanie hasła. Wielkość liter nie jest brana pod uwagę."), Category("2. Dane logowania"), XmlIgnore]
        public string Haslo
        {
            get { return m_haslo; }
            set { m_haslo = value; }
        }

        /// <summary>
        /// Parametr uzytkownika pobierany z systemu zewnętrzego wraz z systemem handlowym.
        /// </summary>
        [Browsable(false), TypeConverter(typeof(MyStringConverter)), XmlIgnore]
        public string HasloZewnetrzne
        {
            get { return m_hasloZewnetrzne; }
            set { m_hasloZewnetrzne = value; }
        }

        #endregion

        /// <summary>
        /// Parametr zawierający zdjęcie identyfikujące danego użytkownika.
        /// </summary>
        [XmlIgnore]
        [Browsable(true), Category("3. Dane systemu szybkiej sprzedaży"), ReadOnly(false), Editor, TypeConverter(typeof(System.ComponentModel.TypeConverter)), DisplayName("Zdjęcie"), Description("W tym miejscu można dodać zdjęcie użytkownika, które będzie się pojawiało przy logowaniu do systemu. Z programem dostarczone są również przykładowe grafiki do wykorzystania.")]
        public Bitmap Zdjecie
        {
            get { return m_zdjecie; }
            set { m_zdjecie = value; }
        }

        /// <summary>
        /// Parametr określający format zdjęcia.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public ImageFormat Format
        {
            set { this.m_format = value; }
            get { return m_format; }
        }

        /// <summary>
        /// Parametr wykorzystywany w logowaniu poprzez podanie kodu lub poprzez podanie kodu i numeru PIN.
        /// </summary>
        [Browsable(true), Category("2. Dane logowania"), ReadOnly(false), TypeConverter(typeof(MyStringConverter)), DisplayName("Kod karty"), Description("Parametr wykorzystywany w logowaniu poprzez podanie kodu lub poprzez podanie kodu i numeru PIN.")]
        public string Kod
        {
            get { return m_kod; }
            set { m_kod = value; }
        }

        /// <summary>
        /// Parametr wykorzystywany w logowaniu poprzez podanie kodu i numeru PIN.
        /// </summary>
        [Browsable(true), Category("2. Dane logowania"), ReadOnly(false), TypeConverter(typeof(PINConverter)), Editor, DisplayName("PIN"), Description("Parametr wykorzystywany w logowaniu poprzez podanie kodu i numeru PIN.")]
        public string Pin
        {
            get { return m_pin; }
            set { m_pin = value; }
        }
        #endregion              

        #region typenotsettable/with get/non serializable

        /// <summary>
        /// Parametr określający identyfikator użytkownika w systemie handlowym.
        /// </summary>
        [Browsable(true), Category("1. Dane z systemu handlowego"), ReadOnly(true)]
        [TypeConverter(typeof(MyStringConverter))]
        public string Identyfikator
        {
            get { return m_identyfikator; }
            set { m_identyfikator = value; }
        }

        #endregion

        #region Typenotsettable

        /// <summary>
        /// Parametr określający identyfikator użytkownika w bazie danych.
        /// </summary>
        [Browsable(false)]
        [TypeConverter(typeof(MyStringConverter))]
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Parametr określający identyfikator użytkownika o systemu zewnętrznego wraz z systemem handlowym.
        /// </summary>
        [Browsable(false)]
        [TypeConverter(typeof(MyStringConverter))]
        public int? IdZewn
        {
            get { return m_idZewn; }
            set { m_idZewn = value; }
        }

        /// <summary>
        /// Parametr określający imię użytkownika w systemie handlowym.
        /// </summary>
        [Browsable(true), Category("1. Dane z systemu handlowego"), ReadOnly(true), TypeConverter(typeof(MyStringConverter)), DisplayName("Imię")]
        public string Imie
        {
            get { return m_imie; }
            set { m_imie = value; }
        }

        /// <summary>
        /// Parametr określający nazwisko użytkownika w systemie handlowym.
        /// </summary>
        [Browsable(true), Category("1. Dane z systemu handlowego"), ReadOnly(true), TypeConverter(typeof(MyStringConverter))]
        public string Nazwisko
        {
            get { return m_nazwisko; }
            set { m_nazwisko = value; }
        }

        /// <summary>
        /// Parametr określający status uzytkownika w systemie.
        /// </summary>
        [Browsable(true), Category("3. Dane systemu szybkiej sprzedaży"), ReadOnly(false), TypeConverter(typeof(BoolConverter)), DefaultValue(null), DisplayName("Aktywny"), Description("Parametr decydujący o możliwości zalogowania się danego użytkownika.")]
        public bool Status
        {
            get { return m_status; }
            set { m_status = value; }
        }

        /// <summary>
        /// Parametr określa, czy dany użytkownik nie jest usunięty w systemie handlowym.
        /// </summary>
        [Browsable(false), Category("3. Dane systemu szybkiej sprzedaży"), ReadOnly(true), TypeConverter(typeof(BoolConverter)), DefaultValue(false), DisplayName("Usunięty"), Description("Parametr, który mówi czy uzytkownik był usunięty w systemie handlowym.")]
        public bool Usuniety
        {
            get { return m_usuniety; }
            set { m_usuniety = value; }
        }

        /// <summary>
        /// Kasa na której dany użytkownik rozlicza wystawione przez siebie dokumenty (parametr pobierany z systemu handlowego).
        /// </summary>
        [Browsable(true), Category("3. Dane systemu szybkiej sprzedaży"), ReadOnly(true), TypeConverter(typeof(MyStringConverter)), DefaultValue(null), DisplayName("Domyślna kasa"), Description("Kasa na której dany użytkownik rozlicza wystawione przez siebie dokumenty (parametr pobierany z systemu handlowego)")]
        public Kasa DomyslnaKasa
        {
            get { return m_domyslnaKasa; }
            set { m_domyslnaKasa = value; }
        }
        #endregion

        #endregion

        #region Operatory
        /// <summary>
        /// Sprawdza czy dane obiekty są takie same.
        /// Zwraca wartość true gdy są takiego samego typu i posiadają takie same wartości właściwości
        /// oraz false gdy są innych typów lub mają różne wartości właściwości.
        /// </summary>
        public static bool operator ==(Uzytkownik a, Uzytkownik b)
        {
            // Covers two nulls and the same instance before any member is read.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }
            else
            {
                // True when exactly one user has a default cash register, or both have one with a
                // different IdKasy. Two nulls count as the same.
                bool czyKasaRozna = ((a.DomyslnaKasa == null && b.DomyslnaKasa != null) || (a.DomyslnaKasa != null && b.DomyslnaKasa == null)) ||
                    (a.DomyslnaKasa != null && b.DomyslnaKasa != null && a.DomyslnaKasa.IdKasy != b.DomyslnaKasa.IdKasy);

                // Only the external password, photo, identifier, first name, surname and cash
                // register take part. Id, login, PIN and permissions are ignored, so this can
                // disagree with Equals, which compares Id only. The photo is compared by
                // reference, so two separate bitmaps with the same content make the users
                // different.
                return (a.HasloZewnetrzne == b.HasloZewnetrzne) && ReferenceEquals(a.Zdjecie, b.Zdjecie) &&
                    (a.Identyfikator == b.Identyfikator) && (a.Imie == b.Imie) &&
                    (a.Nazwisko == b.Nazwisko) && !czyKasaRozna;
            }
        }
        #endregion

        #region Publiczne metody

        /// <summary>
        /// Wyświetla całą nazwę obiektu w postaci stringa.
        /// </summary>
        public override string ToString()
        {
            return this.ImieNazwisko;
        }

        /// <summary>
        /// Wyświetla całą nazwę obiektu w postaci stringa.
        /// </summary>
        public string ToStringLong()
        {
            // Gives "Identyfikator - ImieNazwisko", with an empty part where a value is null.
            return string.Format("{0} - {1}", this.Identyfikator, this.ImieNazwisko);
        }

        /// <summary>
        /// A method used to compare equality of two objects of same type. 
        /// Returns true if object are not of the same type or are the same.
        /// </summary>
        public static bool operator !=(Uzytkownik a, Uzytkownik b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Metoda służąca do konwertowania informacji z tablicy na postać graficzną.
        /// Zwraca format zdjęcia w postaci graficznej Bitmap.
        /// </summary>
        private Bitmap F_konwertujNaObraz(object obiekt)
        {
            // Compares the runtime type name, so only an exact byte[] is converted and any other
            // object returns null. A null argument throws NullReferenceException.
            if (obiekt.GetType().ToString().Equals("System.Byte[]"))
            {
                Byte[] tmpObj = (Byte[])obiekt;

                System.IO.MemoryStream ImageData = new System.IO.MemoryStream(tmpObj, true);
                ImageData.Write(tmpObj, 0, tmpObj.Length);
                Bitmap TmpImg = new Bitmap(ImageData);

                ImageData.Close();
                ImageData.Dispose();

                return TmpImg;
            }

            return null;
        }

        #region Własności niedostępne w konstruktorze

        /// <summary>
        /// Parametr określający nazwę typu.
        /// </summary>
        [Browsable(false), TypeConverter(typeof(MyStringConverter))]
        public string NazwaTypu
        {
            get { return "uzytkownik"; }
        }

        /// <summary>
        /// Parametr określający imię i nazwisko w postaci stringa.
        /// </summary>
        [Browsable(false), TypeConverter(typeof(MyStringConverter))]
        public string ImieNazwisko
        {
            get
            {
                // With a null or empty first name only the surname is returned, which can itself
                // be null. For example, Imie "A" and Nazwisko "B" give "A B"; Imie "A" with a null
                // surname gives "A " with a trailing space.
                if (m_imie != null && m_imie.Length > 0)
                {
                    return string.Format("{0} {1}", m_imie, m_nazwisko);
                }
                else
                {
                    return m_nazwisko;
                }
            }            
        }

        

        #endregion

        /// <summary>
        /// Metoda sprawdzająca czy rola użytkownika posiada dostęp do konkretnego okna.
        /// Zwraca wartość typu Bool.
        /// </summary>
        public bool MaUprawnienie(int p)
        {
            return m_Uprawnienia.MaUprawnienie(p);
        }

        /// <summary>
        /// Metoda pokazująca identyfikator.
        /// </summary>
        public static void PokazId(bool pokaz)
        {
            // Rewrites the private field of the BrowsableAttribute instance held by the type
            // descriptor. The change therefore applies to every Uzytkownik shown afterwards, not
            // to one object. The field's name comes from PolaAtrybutow.
            BrowsableAttribute pokazId = (BrowsableAttribute)System.ComponentModel.TypeDescriptor.GetProperties(typeof(Uzytkownik))["Id"].Attributes[typeof(BrowsableAttribute)];
            FieldInfo poleBrowsable = pokazId.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            poleBrowsable.SetValue(pokazId, pokaz);
        }

        /// <summary>
        /// Metoda sprawdza czy dwie listy są takie same.
        /// </summary>       
        public bool UprawnieniaSystemuHandlowegoZgodne(Uzytkownik u)
        {
            // Counts are compared first so that Contains only has to check one direction. Order is
            // ignored, and duplicates are not matched one to one: [a, a, b] and [a, b, b] are
            // reported as equal.
            if (this.m_Uprawnienia.UprawnieniaSystemHandlowy.Count == u.m_Uprawnienia.UprawnieniaSystemHandlowy.Count)
            {
                foreach (var item in m_Uprawnienia.UprawnieniaSystemHandlowy)
                {
                    if (!u.m_Uprawnienia.UprawnieniaSystemHandlowy.Contains(item))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }



        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders users by ImieNazwisko. A null argument or a null name on the other side sorts
        /// this user after it, and a null name on this side sorts it first. A non-Uzytkownik
        /// argument throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            Uzytkownik other = (Uzytkownik)obj; 

            if (other.ImieNazwisko == null)
            {
                return 1;
            }

            if (this.ImieNazwisko == null)
            {
                return -1;
            }

            // Uses culture-sensitive string comparison.
            return this.ImieNazwisko.CompareTo(other.ImieNazwisko);
        }

        #endregion

        #region Equals
        public override bool Equals(object obj)
        {
            // DBNull is handled before the cast below, which would otherwise throw
            // InvalidCastException.
            if (obj == DBNull.Value)
            {
                return false;
            }

            //Jeżeli pusty to od razu false
            if (obj == null)
            {
                return false;
            }

            //Zwraca informację czy porównywane obiekty mają te same wartości.
            Uzytkownik uzytkownik = (Uzytkownik)obj;
            // Identity is the database Id alone. Two unsaved users that both have Id 0 are equal,
            // and any other non-null type throws at the cast.
            return (Id == uzytkownik.Id);
        }
        #endregion

        #region CICM implementation

        /// <summary>
        /// Memento snapshot. IdZewn, HasloZewnetrzne, DokumentDomyslny, DomyslnyUproszczony,
        /// DomyslnaKasa and Format are not copied, so the copy keeps constructor defaults for them.
        /// Because == compares HasloZewnetrzne and DomyslnaKasa, the copy may not be == to its
        /// source.
        /// </summary>
        public object UtworzKopie()
        {
            Uzytkownik uzytkownik = new Uzytkownik();

            uzytkownik.Id = this.m_id;
            uzytkownik.Login = this.m_login;
            uzytkownik.Kod = this.m_kod;
            uzytkownik.Haslo = this.m_haslo;
            uzytkownik.Identyfikator = this.m_identyfikator;
            // The same Bitmap instance is shared by the copy and the source, not cloned.
            uzytkownik.Zdjecie = this.m_zdjecie;
            uzytkownik.Imie = this.m_imie;
            uzytkownik.Nazwisko = this.m_nazwisko;
            uzytkownik.Status = this.m_status;
            uzytkownik.Usuniety = this.m_usuniety;
            uzytkownik.Pin = this.m_pin;
            uzytkownik.NazwaSieciowa = this.m_nazwaSieciowa;
            uzytkownik.PokazujBilansPrzyOtwarciu = this.m_pokazujBilansPrzyOtwarciu;
            // Goes through the validating setter. The source value is already at least 1, so this
            // does not throw.
            uzytkownik.MaksymalnaIloscDokumentow = this.m_maksymalnaIloscDokumentow;
            uzytkownik.PokazujBilansPrzyZamknieciu = this.m_pokazujBilansPrzyZamknieciu;
            uzytkownik.RabatMaksymalnyProcent = this.m_rabatMaksymalnyProcent;
            uzytkownik.CenaMaksymalnyProcent = this.m_cenaMaksymalnyProcent;

            // Fresh permission lists mean adding or removing entries on one object does not affect
            // the other. The Uprawnienie items themselves are shared, and
            // UprawnieniaSystemHandlowy is not copied.
            uzytkownik.Uprawnienia = new Uprawnienia();
            uzytkownik.Uprawnienia.Rola = this.m_Uprawnienia.Rola;
            uzytkownik.m_Uprawnienia.UprawnieniaDodane = new List<Uprawnienie>();
            uzytkownik.m_Uprawnienia.UprawnieniaOdjete = new List<Uprawnienie>();
            uzytkownik.m_Uprawnienia.UprawnieniaRola = new List<Uprawnienie>();
            foreach (Uprawnienie u in this.m_Uprawnienia.UprawnieniaDodane)
            {
                uzytkownik.m_Uprawnienia.UprawnieniaDodane.Add(u);
            }
            foreach (Uprawnienie u in this.m_Uprawnienia.UprawnieniaOdjete)
            {
                uzytkownik.m_Uprawnienia.UprawnieniaOdjete.Add(u);
            }
            foreach (Uprawnienie u in this.m_Uprawnienia.UprawnieniaRola)
            {
                uzytkownik.m_Uprawnienia.UprawnieniaRola.Add(u);
            }

            return uzytkownik;
        }

        /// <summary>
        /// Restores the same set of fields that UtworzKopie copies. The argument must be a
        /// Uzytkownik, otherwise the cast throws.
        /// </summary>
        public void WczytajKopie(object kopia)
        {
            var uzytkownik = (Uzytkownik)kopia;
            this.m_id = uzytkownik.m_id;
            this.m_login = uzytkownik.m_login;
            this.m_kod = uzytkownik.m_kod;
            this.m_haslo = uzytkownik.m_haslo;
            this.m_identyfikator = uzytkownik.m_identyfikator;
            this.m_zdjecie = uzytkownik.m_zdjecie;
            this.m_imie = uzytkownik.m_imie;
            this.m_nazwisko = uzytkownik.m_nazwisko;
            this.m_status = uzytkownik.m_status;
            this.m_usuniety = uzytkownik.m_usuniety;
            this.m_pin = uzytkownik.m_pin;
            this.m_nazwaSieciowa = uzytkownik.m_nazwaSieciowa;
            this.m_pokazujBilansPrzyOtwarciu = uzytkownik.m_pokazujBilansPrzyOtwarciu;
            this.m_maksymalnaIloscDokumentow = uzytkownik.m_maksymalnaIloscDokumentow;
            this.m_pokazujBilansPrzyZamknieciu = uzytkownik.m_pokazujBilansPrzyZamknieciu;
            this.m_rabatMaksymalnyProcent = uzytkownik.m_rabatMaksymalnyProcent;
            this.m_cenaMaksymalnyProcent = uzytkownik.m_cenaMaksymalnyProcent;

            // Permissions are replaced only when the snapshot has a role. Without one, the current
            // permissions are kept as they are.
            if (uzytkownik.Rola != null)
            {
                this.m_Uprawnienia = new Uprawnienia();
                this.m_Uprawnienia.Rola = uzytkownik.Rola;
                this.m_Uprawnienia.UprawnieniaDodane = new List<Uprawnienie>();
                this.m_Uprawnienia.UprawnieniaOdjete = new List<Uprawnienie>();
                this.m_Uprawnienia.UprawnieniaRola = new List<Uprawnienie>();
                foreach (Uprawnienie u in uzytkownik.m_Uprawnienia.UprawnieniaDodane)
                {
                    this.m_Uprawnienia.UprawnieniaDodane.Add(u);
                }
                foreach (Uprawnienie u in uzytkownik.m_Uprawnienia.UprawnieniaOdjete)
                {
                    this.m_Uprawnienia.UprawnieniaOdjete.Add(u);
                }
                foreach (Uprawnienie u in uzytkownik.m_Uprawnienia.UprawnieniaRola)
                {
                    this.m_Uprawnienia.UprawnieniaRola.Add(u);
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Returns the same value as Id.
        /// </summary>
        public int F_zwrocId()
        {
            return m_id;
        }
    }
}
