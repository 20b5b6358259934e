/*
 * Describes a product category or filter whose set of products is defined in one of four ways
 * (hand-picked products, groups, features or an SQL query), and shows it in a property grid
 * through KategorieConverter. Constructing it, setting Typ or Dzial and restoring a copy each call
 * UstawWidocznosc, which rewrites the Browsable flags of the type's properties so the grid shows
 * only the fields that fit the chosen definition and kind. Parametr turns the active definition
 * into a comma-separated id list or the raw query text. UtworzKopie and WczytajKopie take and
 * restore snapshots, while equality, hashing and ordering rest on Id alone.
 */
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Obiekty.Narzedzia;
using MiviNor;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Text;
using System.ComponentModel;
using System.Reflection;

namespace Forest.Obiekty
{
    /// <summary>
    /// KategorieConverter supplies the ordered, filtered property list that the grid shows for a
    /// category.
    /// </summary>
    [TypeConverter(typeof(KategorieConverter))]
    public class Kategoria : IMemento, IIdentyfikowalny, IComparable
    {

        #region Enumeratory
        /// <summary>
        /// Kind of category, fixed by the constructor and changed afterwards only by WczytajKopie;
        /// Kategoria (0) shows Dzial, Priorytet and Domyslna, while Filtr (1) hides them.
        /// </summary>
        public enum TypKategoriiEnum
        {
            Kategoria,
            Filtr,
            // Kinds that the code names besides the ones above.
            StaticznaTowarow = Filtr,
            /// <summary>
            /// An alias has the same value as its base name, so comparisons and switches cannot
            /// tell the two apart.
            /// </summary>
            TypKategoriiTowaru = Kategoria,
        }

        /// <summary>
        /// How the product set is defined; the four base members take values 0 to 3 in order and
        /// each alias below reuses one of them, so a switch may name each value only once.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<UstawieniaZbioruEnum>))]
        public enum UstawieniaZbioruEnum
        {
            [EnumName("wybrane towary")]
            WYBRANE,
            [EnumName("towary z wybranych grup")]
            GRUPY,
            [EnumName("towary z wybranymi cechami")]
            CECHY,
            [EnumName("towary zwracane przez zapytanie SQL")]
            SQL,
            // The same values under the other names that the code uses.
            Cechy = CECHY,
            Grupy = GRUPY,
            // Kinds that the code names besides the ones above.
            CechaEnum = CECHY,
            GrupaEnum = GRUPY,
            TowarEnum = WYBRANE,
            TylkoLista = WYBRANE,
            ZapytanieEnum = SQL,
        }

        [TypeConverter(typeof(EnumConverter<DomyslnaKategoria>))]
        public enum DomyslnaKategoria
        {
            /// <summary>
            /// nie is 0, and the field also starts at nie, so a new category is not the default
            /// one.
            /// </summary>
            nie = 0,
            tak = 1,
            // Kinds that the code names besides the ones above.
            Domyslna = tak,
        }
        #endregion

        #region Pola
        /// <summary>
        /// WYBRANE is the starting definition, so a new category shows the Towary list first.
        /// </summary>
        UstawieniaZbioruEnum m_typ = UstawieniaZbioruEnum.WYBRANE;
        /// <summary>
        /// The three lists start null; UtworzKopie duplicates and Parametr reads only the one that
        /// matches m_typ.
        /// </summary>
        List<Towar> m_towary;
        List<CechaTowaru> m_cechy;
        List<GrupaTowaru> m_grupy;
        bool m_widocznaNaPasku;
        int m_priorytet;
        DomyslnaKategoria m_domyslna = DomyslnaKategoria.nie;
        string m_nazwa;
        /// <summary>
        /// Set only by the constructor and by WczytajKopie.
        /// </summary>
        TypKategoriiEnum m_typKategorii;
        int m_id;
        Image m_zdjecie;
        string m_zapytanieSQL;
        /// <summary>
        /// A non-null department is required before WidocznaNaPasku is shown.
        /// </summary>
        Dzial m_dzial;
        #endregion

        #region Właściwości
        #region Priorytet
        [Browsable(true), DisplayName("Priorytet"), ReadOnly(false)]
        [Description("Priorytet umożliwia ustalanie kolejności wyświetlania kategorii na stanowiskach sprzedaży. Im wyższa liczba, tym wyższy priorytet (wyższa pozycja na liście kategorii).")]
        public int Priorytet
        {
            get { return m_priorytet; }
            set { m_priorytet = value; }
        }
        #endregion

        #region Domyslna
        [Browsable(true), DisplayName("Domyślna"), ReadOnly(false)]
        [Description("Czy kategoria jest domyślna (jednocześnie może być domyślna tylko jedna kategoria).")]
        public DomyslnaKategoria Domyslna
        {
            get { return m_domyslna; }
            set { m_domyslna = value; }
        }
        #endregion
        #region Nazwa
        /// <summary>
        /// The leading tabs sort before letters, so in an alphabetically sorted grid Nazwa (three
        /// tabs) comes before Typ (two) and before the one-tab list and query fields.
        /// </summary>
        [Browsable(true), DisplayName("\t\t\tNazwa")]
        [Description("Nazwa kategorii"), StringValidator(MinLength = 1, MaxLength = 50)]
        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }
        #endregion
        #region TypKategorii
        /// <summary>
        /// Because this is a method, the kind is not among the properties the converter lists, and
        /// it has no public setter.
        /// </summary>
        public TypKategoriiEnum ZwrocTypKategorii()
        {
            return m_typKategorii;
        }
        #endregion
        #region Typ
        [DisplayName("\t\tSposób definicji zbioru towarów: ")]
        [Browsable(true),RefreshProperties(RefreshProperties.All)]
        [Description("Parametr określa zbiór towarów. Mogą to być towary wybrane ręcznie, z wybranych grup lub z określonymi cechami. Można również podać własne zapytanie SQL definiujące listę towarów.")]
        public UstawieniaZbioruEnum Typ
        {
            get { return m_typ; }
            // Visibility is recomputed on every assignment, and RefreshProperties.All makes the
            // grid reread the properties so the matching list or query field appears.
            set { m_typ = value; UstawWidocznosc();}
        }
        #endregion        
        #region Grupy
        [Browsable(true)]
        [DisplayName("\tGrupy:"), TypeConverter]
        [Editor]
        [Description("Zostaną wybrane towary należący do wskazanych grup. Można wybrać wiele grup.")]
        public List<GrupaTowaru> Grupy
        {
            get { return m_grupy; }
            set { m_grupy = value; }
        }
        #endregion
        #region Cechy
        [Browsable(true)]
        [DisplayName("\tCechy:"), TypeConverter]
        [Editor]
        [Description("Zostaną wybrane towary posiadające określone cechy. Można wybrać wiele cech.")]
        public List<CechaTowaru> Cechy
        {
            get { return m_cechy; }
            set { m_cechy = value; }
        }
        #endregion
        #region Towary
        [Browsable(true)]
        [DisplayName("\tTowary:"), TypeConverter]
        [Editor]
        [Description("Lista wybranych towarów.")]
        public List<Towar> Towary
        {
            get { return m_towary; }
            set { m_towary = value; }
        }
        #endregion
        #region Parametr
        [Browsable(false)]
        public string Parametr
        {
            get
            {
                // Joins the ids of the active list with commas and then drops the trailing comma:
                // ids 3 and 7 give "3,7," and then "3,7". An empty list makes Remove get start -1
                // and throw, and a null list throws in foreach; the catch turns both, like any
                // other failure, into null.
                try
                {
                    switch (m_typ)
                    {

                        case UstawieniaZbioruEnum.CECHY:
                            StringBuilder sb1 = new StringBuilder();
                            foreach (CechaTowaru c in m_cechy)
                            {
                                sb1.Append(c.Id);
                                sb1.Append(',');
                            }
                            return sb1.Remove(sb1.Length - 1, 1).ToString();
                        case UstawieniaZbioruEnum.GRUPY:
                            StringBuilder sb2 = new StringBuilder();
                            foreach (GrupaTowaru g in m_grupy)
                            {
                                sb2.Append(g.Id);
                                sb2.Append(',');
                            }
                            return sb2.Remove(sb2.Length - 1, 1).ToString();
                        case UstawieniaZbioruEnum.WYBRANE:
                            StringBuilder sb3 = new StringBuilder();
                            foreach (Towar t in m_towary)
                            {
                                sb3.Append(t.Id);
                                sb3.Append(',');
                            }
                            return sb3.Remove(sb3.Length - 1, 1).ToString();
                        // The query text is returned as stored, which is null if it was never set.
                        case UstawieniaZbioruEnum.SQL:
                            return m_zapytanieSQL;
                    }
                }
                catch
                { }
                return null;
            }
        }
        #endregion

        /// <summary>
        /// For each named property, fetches the BrowsableAttribute the type descriptor holds and
        /// writes the attribute's non-public field named by PolaAtrybutow.Browsable through
        /// reflection, turning its visibility on or off. The attribute is found by type rather than
        /// by instance, so the flags describe the type as last set by any category. A name that no
        /// longer matches a property makes the indexer return null and the next dereference throw,
        /// so renaming a listed property requires changing its string here.
        /// </summary>
        public void UstawWidocznosc()
        {
            // ustawienie widzialności zależnej od parametru typ
            BrowsableAttribute br = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Towary"].Attributes[typeof(BrowsableAttribute)];
            FieldInfo f = br.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            f.SetValue(br, m_typ == UstawieniaZbioruEnum.WYBRANE);

            // Dzial, Priorytet and Domyslna show only for the Kategoria kind and stay hidden for
            // filters.
            br = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Dzial"].Attributes[typeof(BrowsableAttribute)];
            f = br.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            f.SetValue(br, m_typKategorii==TypKategoriiEnum.Kategoria);

            br = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Priorytet"].Attributes[typeof(BrowsableAttribute)];
            f = br.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            f.SetValue(br, m_typKategorii == TypKategoriiEnum.Kategoria);

            br = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Domyslna"].Attributes[typeof(BrowsableAttribute)];
            f = br.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            f.SetValue(br, m_typKategorii == TypKategoriiEnum.Kategoria);

            br = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Cechy"].Attributes[typeof(BrowsableAttribute)];
            f = br.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            f.SetValue(br, m_typ == UstawieniaZbioruEnum.CECHY );

            br = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Grupy"].Attributes[typeof(BrowsableAttribute)];
            f = br.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            f.SetValue(br, m_typ == UstawieniaZbioruEnum.GRUPY);

            // ZapytanieSQL is declared hidden, so it appears only after this runs with SQL
            // selected.
            br = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["ZapytanieSQL"].Attributes[typeof(BrowsableAttribute)];
            f = br.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            f.SetValue(br, m_typ == UstawieniaZbioruEnum.SQL);

            // The quick-access flag needs both a department and the Kategoria kind; the Dzial
            // setter reruns this method, so the flag follows the department.
            br = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["WidocznaNaPasku"].Attributes[typeof(BrowsableAttribute)];
            f = br.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.NonPublic | BindingFlags.Instance);
            f.SetValue(br, m_dzial != null && m_typKategorii == TypKategoriiEnum.Kategoria);
        }

        /// <summary>
        /// The kind is fixed here and the lists stay null; visibility is set at once so that the
        /// grid starts out matching WYBRANE and the given kind.
        /// </summary>
        public Kategoria(TypKategoriiEnum typ)
        {
            m_typKategorii = typ;
            UstawWidocznosc();
        }
        

        [Browsable(true), DisplayName("Szybki dostęp")]
        [Description("Określa, czy kategoria jest widoczna na pasku szybkiego dostępu."), TypeConverter(typeof(Forest.Urzadzenia.ObiektyUstawien.BoolConverter))]
        public bool WidocznaNaPasku
        {
            get { return m_widocznaNaPasku; }
            set { m_widocznaNaPasku = value; }
        }

        [Browsable(false)]
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        #region Zdjecie
        [Browsable(true), DisplayName("Zdjęcie"), TypeConverter]
        [Editor]
        [Description("Zdjęcie przypisane do kategorii")]
        public Image Zdjecie
        {
            get { return m_zdjecie; }
            set { m_zdjecie = value; }
        }
        #endregion

        #region ZapytanieSQL
        [Browsable(false), DisplayName("\tZapytanie SQL:")]
        [Description("Zapytanie SQL definujące listę towarów. Musi zwracać kolumnę [Id].")]
        public string ZapytanieSQL
        {
            get { return m_zapytanieSQL; }
            set { m_zapytanieSQL = value; }
        }
        #endregion 

        #region Dzial
        [Browsable(true), DisplayName("Dział")]
        [Description("Dział, do którego należy kategoria."), TypeConverter]
        [RefreshProperties(RefreshProperties.All)]
        public Dzial Dzial
        {
            get { return m_dzial; }
            set { m_dzial = value; UstawWidocznosc(); }
        }
        #endregion

        #endregion
        #region IMemento
        #region UtworzKopie()
        /// <summary>
        /// Builds a copy of the same kind. Only the list for the current Typ is duplicated, as a
        /// new list that holds the same element objects, and the copy's other two lists stay null.
        /// The image and department are shared, not cloned. Dzial is assigned after Typ, so the
        /// last UstawWidocznosc call sees the final definition, kind and department.
        /// </summary>
        public object UtworzKopie()
        {
            Kategoria kopia = new Kategoria(m_typKategorii);
            kopia.Typ = m_typ;
            switch (m_typ)
            {
                case UstawieniaZbioruEnum.CECHY:

                    if (m_cechy == null) kopia.Cechy = null;
                    else
                        kopia.Cechy = new List<CechaTowaru>(m_cechy);
                    break;

                case UstawieniaZbioruEnum.GRUPY:
                    if (m_grupy == null) kopia.Grupy = null;
                    else
                        kopia.Grupy = new List<GrupaTowaru>(m_grupy);
                    break;
                case UstawieniaZbioruEnum.WYBRANE:
                    if (m_towary == null) kopia.Towary = null;
                    else
                        kopia.Towary = new List<Towar>(m_towary);
                    break;

            }
            kopia.Id = m_id;
            kopia.Nazwa = m_nazwa;
            kopia.WidocznaNaPasku = m_widocznaNaPasku;
            kopia.ZapytanieSQL = m_zapytanieSQL;
            kopia.Zdjecie = m_zdjecie;
            kopia.Dzial = m_dzial;
            kopia.Priorytet = m_priorytet;
            kopia.Domyslna = m_domyslna;
            return kopia;
        }
        #endregion
        #region WczytajKopie()
        /// <summary>
        /// Restores state from a Kategoria snapshot, and any other object fails the cast. Lists
        /// that do not match the snapshot's Typ keep their present values. Setting Typ first runs
        /// UstawWidocznosc with the old kind and department, so it runs again at the end, after
        /// every field has been restored.
        /// </summary>
        public void WczytajKopie(object kopia)
        {
            Kategoria k = (Kategoria)kopia;
            Typ = k.Typ;
            switch (k.Typ)
            {
                case UstawieniaZbioruEnum.CECHY:

                    if (k.Cechy == null) m_cechy = null;
                    else
                        m_cechy = new List<CechaTowaru>(k.Cechy);
                    break;

                case UstawieniaZbioruEnum.GRUPY:
                    if (k.Grupy == null) m_grupy = null;
                    else
                        m_grupy = new List<GrupaTowaru>(k.Grupy);
                    break;
                case UstawieniaZbioruEnum.WYBRANE:
                    if (k.Towary == null) m_towary = null;
                    else
                        m_towary = new List<Towar>(k.Towary);
                    break;

            }
            m_zdjecie = k.m_zdjecie;
            m_dzial = k.m_dzial;
            m_zapytanieSQL = k.m_zapytanieSQL;            
            m_widocznaNaPasku = k.m_widocznaNaPasku;            
            m_nazwa = k.m_nazwa;
            m_typKategorii = k.m_typKategorii;
            m_id = k.m_id;
            m_priorytet = k.m_priorytet;
            m_domyslna = k.m_domyslna;
            UstawWidocznosc();
        }
        #endregion   
        #endregion
        #region Przesłonięcie Metod
        /// <summary>
        /// Returns the name, which is null until Nazwa is set.
        /// </summary>
        public override string ToString()
        {
            return m_nazwa;
        }

        /// <summary>
        /// Equality rests on Id alone, so two unsaved categories with Id 0 are equal. A non-null
        /// argument of another type fails the cast with an exception, while null and DBNull count
        /// as not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj == DBNull.Value) return false;
            return Id == ((Kategoria)(obj)).Id;
        }
        /// <summary>
        /// Returns Id, matching Equals, so equal categories hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Returns the same value as Id.
        /// </summary>
        public int F_zwrocId()
        {
            return m_id;
        }

        /// <summary>
        /// Orders by Id, not by Priorytet; any category compares greater than null, so null sorts
        /// first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            return m_id.CompareTo(((Kategoria)obj).Id);
        }
        #endregion
    }
}
