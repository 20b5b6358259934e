/*
 * Holds the database archiving options edited in a property grid: when to archive on close, file
 * naming, compression, password protection, overwrite and the folders used. Setting the archive
 * mode, naming mode, compression, protection flag or password calls PokazUstawienia. That method
 * rewrites the Browsable and ReadOnly attributes of the type's property descriptors through
 * reflection, so dependent rows appear or disappear, and RefreshProperties.All on most of those
 * properties makes the grid re-read them. UtworzKopie and WczytajKopie copy the whole state to and
 * from another instance. The nested Converter fixes the row order.
 */
namespace Forest.Obiekty
{
    using System;
    using System.ComponentModel;
    using Forest.Urzadzenia.ObiektyUstawien;
    using Forest.Obiekty.Narzedzia;

    [TypeConverter(typeof(Converter))]
    public class ParametryArchiwizacji : IMemento
    {
        private string m_lokalizacjaPlikuKopii = string.Empty;
        private string m_lokalizacjaRobocza = string.Empty;
        private string m_nazwaPlikuArchiwum = string.Empty;
        private string m_hasloArchiwum = string.Empty;
		/// <summary>
		/// Defaults to nigdy, under which PokazUstawienia hides every dependent row.
		/// </summary>
		private UruchamianieArchiwizacjiEnum m_WlaczAutomatyczna = UruchamianieArchiwizacjiEnum.nigdy;
        private bool m_kompresja = false;
        private bool m_zabezpieczenieHaslem = false;
        private bool m_nadpisuj;
        private bool m_pokazujOkno;
        /// <summary>
        /// Defaults to baza; only wlasna makes NazwaPlikuArchiwum visible.
        /// </summary>
        private SposobNadawaniaNazwyEnum m_sposobNadawaniaNazwy = SposobNadawaniaNazwyEnum.baza;
        private bool m_DodajDateGodzine = false;

        #region Właściwości
        /// <summary>
        /// nigdy hides all other archiving rows, while pytaj and zawsze show them; zawsze also
        /// forces DodajDateGodzine on and makes it read-only.
        /// </summary>
        public enum UruchamianieArchiwizacjiEnum
        {
            nigdy,pytaj,zawsze
        }

        /// <summary>
		/// Właściwość określająca czy podczas zamykania programu ma być wykonywana archiwizacja bazy danych.
		/// </summary>
        [ReadOnly(false)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Wykonuj archiwizację podczas zamknięcia programu:")]
        [Description("Parametr określa, czy podczas zamykania programu ma być wykonywana archiwizacja bazy danych. "+
            "Dostępne są trzy ustawienia: \"nigdy\" - baza nie będzie archiwizowana, "+
            "\"pytaj\" - będzie wyświetlane pytanie czy archiwizować, "+
            "\"zawsze\" - baza będzie zawsze archiwizowana.")]
		public UruchamianieArchiwizacjiEnum ArchiwizacjaAutomatyczna
        {
            get
            {
                return m_WlaczAutomatyczna;
            }
            set
            {
                // Choosing zawsze switches on date and time in the name, and PokazUstawienia then
                // marks that row read-only, so the grid cannot turn it off while the mode stays
                // zawsze. Switching back to pytaj or nigdy leaves the flag as it was rather than
                // clearing it.
                m_WlaczAutomatyczna = value;
                if (value == UruchamianieArchiwizacjiEnum.zawsze)
                {
                    m_DodajDateGodzine = true;
                }
                PokazUstawienia();
            }
        }

        [ReadOnly(false)]
        [Browsable(true)]
        [TypeConverter(typeof(BoolConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Kompresja:")]
        [Description("Parametr określa czy archiwum ma być poddane kompresji.")]
        public bool Kompresja
        {
            get
            {
                return m_kompresja;
            }
            set
            {
                // The protection row's visibility depends on this flag, and the password row's on
                // this and the next flag, so each change recomputes the rows.
                m_kompresja = value;
                PokazUstawienia();
            }
        }

        [ReadOnly(false)]
        [Browsable(true)]
        [TypeConverter(typeof(BoolConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Zabezpieczenie hasłem:")]
		[Description("Parametr określa czy archiwum ma być zabezpieczone hasłem.")]
        public bool ZabezpieczenieArchiwumHaslem
        {
            get
            {
                return m_zabezpieczenieHaslem;
            }
            set
            {
                m_zabezpieczenieHaslem = value;
                PokazUstawienia();
            }
        }

        [ReadOnly(false)]
        [Browsable(true)]
        [DisplayName("Hasło archiwum:")]
        [Description("Parametr określa hasło jakim archiwum będzie zabezpieczone.")]
        [PasswordPropertyText(true)]
        public string HasloArchiwum
        {
            get
            {
                return m_hasloArchiwum;
            }
            set
            {
                m_hasloArchiwum = value;
                PokazUstawienia();
            }
        }

		[ReadOnly(false)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
		[DisplayName("Sposób nadawania nazwy archiwum:")]
        [Description("Parametr określa, w jaki sposób będzie nadawana nazwa archiwum. "+
            "Nazwa może być taka jak nazwa bazy danych lub może zostać podana inna.")]
        public SposobNadawaniaNazwyEnum SposobNadawaniaNazwy
        {
            get
            {
                return m_sposobNadawaniaNazwy;
            }
            set
            {
                // Changes whether the file-name row is visible.
                m_sposobNadawaniaNazwy = value;
                PokazUstawienia();
            }
        }

        [ReadOnly(false)]
        [Browsable(true)]
        [TypeConverter(typeof(BoolConverter))]
        [DisplayName("Dodawaj datę i godzinę do nazwy archiwum:")]
        [Description("Parametr określa czy do nazwy archiwum jest dodawana data i godzina utworzenia archiwum.")]
        public bool DodajDateGodzine
        {
            get
            {
                return m_DodajDateGodzine;
            }
            set
            {
                m_DodajDateGodzine = value;
            }
        }

        [ReadOnly(false)]
        [Browsable(true)]
        [TypeConverter(typeof(BoolConverter))]
		[DisplayName("Pokazuj okno ustawień archiwizacji:")]
        [Description("Parametr określa czy ma być zawsze wyświetlane okno parametrów archiwizacji.")]
        public bool PokazujOkno
        {
            get
            {
                return m_pokazujOkno;
            }
            set
            {
                m_pokazujOkno = value;
            }
        }

        [ReadOnly(false)]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(true)]
        [DisplayName("Nadpisuj plik archiwum:")]
        [Description("Parametr określa czy w przypadku istnienia archiwum o tej samej nazwie ma zostać ono nadpisane.")]
        public bool Nadpisywanie
        {
            get
            {
                return m_nadpisuj;
            }
            set
            {
                m_nadpisuj = value;
            }
        }

        [ReadOnly(false)]
        [Browsable(true)]
        [DisplayName("Lokalizacja plików kopii:")]
        [Description("Lokalizacja plików kopii.")]
        [Editor]
        public string LokalizacjaPlikuKopii
        {
            get
            {
                return m_lokalizacjaPlikuKopii;
            }
            set
            {
                m_lokalizacjaPlikuKopii = value;
            }
        }

        [ReadOnly(false)]
        [Browsable(true)]
        [DisplayName("Lokalizacja robocza:")]
        [Description("Lokalizacja robocza.")]
        [Editor]
        public string LokalizacjaRobocza
        {
            get
            {
                return m_lokalizacjaRobocza;
            }
            set
            {
                m_lokalizacjaRobocza = value;
            }
        }

        [ReadOnly(false)]
        [Browsable(true)]
        [DisplayName("Nazwa pliku archiwum:")]
        [Description("Nazwa pliku archiwum.")]
        public string NazwaPlikuArchiwum
        {
            get
            {
                return m_nazwaPlikuArchiwum;
            }
            set
            {
                m_nazwaPlikuArchiwum = value;
            }
        }
        #endregion
        
        /// <summary>
        /// The constructor does not call PokazUstawienia, so until a recomputing setter runs, the
        /// attributes keep whatever values they last had, at first those declared.
        /// </summary>
        public ParametryArchiwizacji()
        {
        }

        void PokazUstawienia()
        {
            // Each pair of lines fetches an attribute object from the type's property descriptors
            // and overwrites its private field, named by a PolaAtrybutow constant, through
            // reflection, as these attributes expose no setter. The descriptors are looked up by
            // type, not by instance, so the result is shared by every ParametryArchiwizacji and
            // follows the last instance whose setter ran. Every row listed here is shown only when
            // the mode is not nigdy; ArchiwizacjaAutomatyczna itself is never touched and stays
            // visible.
            BrowsableAttribute attr = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["Nadpisywanie"].Attributes[typeof(BrowsableAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(attr, m_WlaczAutomatyczna != UruchamianieArchiwizacjiEnum.nigdy);
            attr = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["Kompresja"].Attributes[typeof(BrowsableAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(attr, m_WlaczAutomatyczna != UruchamianieArchiwizacjiEnum.nigdy);
            // The file-name row also needs the naming mode wlasna: pytaj with baza hides it, pytaj
            // with wlasna shows it.
            attr = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["NazwaPlikuArchiwum"].Attributes[typeof(BrowsableAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(attr, m_WlaczAutomatyczna != UruchamianieArchiwizacjiEnum.nigdy &&
                                                                                                                                       m_sposobNadawaniaNazwy == SposobNadawaniaNazwyEnum.wlasna);
            attr = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["SposobNadawaniaNazwy"].Attributes[typeof(BrowsableAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(attr, m_WlaczAutomatyczna != UruchamianieArchiwizacjiEnum.nigdy);
            attr = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["DodajDateGodzine"].Attributes[typeof(BrowsableAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(attr, m_WlaczAutomatyczna != UruchamianieArchiwizacjiEnum.nigdy);
            attr = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["LokalizacjaRobocza"].Attributes[typeof(BrowsableAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(attr, m_WlaczAutomatyczna != UruchamianieArchiwizacjiEnum.nigdy);
            attr = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["LokalizacjaPlikuKopii"].Attributes[typeof(BrowsableAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(attr, m_WlaczAutomatyczna != UruchamianieArchiwizacjiEnum.nigdy);
            attr = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["PokazujOkno"].Attributes[typeof(BrowsableAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(attr, m_WlaczAutomatyczna != UruchamianieArchiwizacjiEnum.nigdy);
            attr = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["ZabezpieczenieArchiwumHaslem"].Attributes[typeof(BrowsableAttribute)];
            // Protection is offered only with compression on, and the password only when both
            // compression and protection are on. Example: pytaj, compression on, protection off
            // shows the protection row but hides the password row; turning compression off hides
            // both, keeping the stored values.
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(attr, m_WlaczAutomatyczna != UruchamianieArchiwizacjiEnum.nigdy &&
                                                                                                                                       m_kompresja);
            attr = (BrowsableAttribute)TypeDescriptor.GetProperties(this.GetType())["HasloArchiwum"].Attributes[typeof(BrowsableAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(attr, m_WlaczAutomatyczna != UruchamianieArchiwizacjiEnum.nigdy &&
                                                                                                                                       m_kompresja &&
                                                                                                                                       m_zabezpieczenieHaslem);
            // Date and time become read-only exactly in zawsze mode, matching the setter that
            // forces them on.
            ReadOnlyAttribute readOnlyAttr = (ReadOnlyAttribute)TypeDescriptor.GetProperties(this.GetType())["DodajDateGodzine"].Attributes[typeof(ReadOnlyAttribute)];
            readOnlyAttr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(readOnlyAttr, m_WlaczAutomatyczna == UruchamianieArchiwizacjiEnum.zawsze);
        }

        public object UtworzKopie()
        {
            // The initialiser runs through the public setters, so PokazUstawienia fires several
            // times. HasloArchiwum is assigned after mode, naming, compression and protection, so
            // the last recomputation sees all four copied values and the shared attributes end up
            // matching the source. DodajDateGodzine comes after ArchiwizacjaAutomatyczna, so the
            // source value replaces the flag that zawsze forces on. The two folder fields are set
            // directly, which the initialiser allows inside the class.
            return new ParametryArchiwizacji()
            {
                ArchiwizacjaAutomatyczna = m_WlaczAutomatyczna,
                SposobNadawaniaNazwy = m_sposobNadawaniaNazwy,
                Kompresja = m_kompresja,
                ZabezpieczenieArchiwumHaslem = m_zabezpieczenieHaslem,
                HasloArchiwum = m_hasloArchiwum,
                DodajDateGodzine = m_DodajDateGodzine,
                m_lokalizacjaPlikuKopii = m_lokalizacjaPlikuKopii,
                m_lokalizacjaRobocza = m_lokalizacjaRobocza,
                PokazujOkno = m_pokazujOkno,
                Nadpisywanie = m_nadpisuj,
                NazwaPlikuArchiwum = m_nazwaPlikuArchiwum
            };
        }

        public void WczytajKopie(object kopia)
        {
            // The as cast yields null for anything that is not ParametryArchiwizacji, and the next
            // line then throws NullReferenceException. Mode and naming are restored through their
            // setters, which recompute row visibility; the other values go straight into fields.
            // The date-and-time flag is written after the mode, so the source value wins over the
            // one zawsze forces.
            ParametryArchiwizacji pOrgin = kopia as ParametryArchiwizacji;
            ArchiwizacjaAutomatyczna = pOrgin.m_WlaczAutomatyczna;
            SposobNadawaniaNazwy = pOrgin.SposobNadawaniaNazwy;
            m_kompresja = pOrgin.m_kompresja;
            m_zabezpieczenieHaslem = pOrgin.m_zabezpieczenieHaslem;
            m_hasloArchiwum = pOrgin.m_hasloArchiwum;
            m_DodajDateGodzine = pOrgin.m_DodajDateGodzine;
            m_lokalizacjaRobocza = pOrgin.m_lokalizacjaRobocza;
            m_lokalizacjaPlikuKopii = pOrgin.m_lokalizacjaPlikuKopii;
            m_pokazujOkno = pOrgin.m_pokazujOkno;
            m_nadpisuj = pOrgin.Nadpisywanie;
            m_nazwaPlikuArchiwum = pOrgin.m_nazwaPlikuArchiwum;
        }

        /// <summary>
        /// Lets the settings expand in a parent property grid and lists rows in a fixed order, mode
        /// first and overwrite last, instead of alphabetically. Passing attributes through lets the
        /// Browsable values set by PokazUstawienia take effect here as well.
        /// </summary>
        public class Converter : ExpandableObjectConverter
        {
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                PropertyDescriptorCollection pc = TypeDescriptor.GetProperties(typeof(ParametryArchiwizacji), attributes);
                return pc.Sort(new string[] { "ArchiwizacjaAutomatyczna", "PokazujOkno", "SposobNadawaniaNazwy", "NazwaPlikuArchiwum", 
                                "DodajDateGodzine", "LokalizacjaPlikuKopii", "LokalizacjaRobocza", "Kompresja", "ZabezpieczenieArchiwumHaslem", 
                                    "HasloArchiwum", "Nadpisywanie"});
            }
        }

        /// <summary>
        /// The EnumName labels are the display texts attached to each value; wlasna is the only
        /// value that shows the file-name row.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<SposobNadawaniaNazwyEnum>))]
        public enum SposobNadawaniaNazwyEnum
        {
            [EnumName("na podstawie nazwy bazy danych")]
            baza,
            [EnumName("podana przez użytkownika")]
            wlasna
        }
    }
}
