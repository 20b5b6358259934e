using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Design;
using IWshRuntimeLibrary;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using System.Collections.Generic;
using Forest.Common.XML;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Common.DB
{
	/// <summary>
	/// Obiekt definiuj¹cy ustawienia bazy danych startowej i bie¿¹cej.
	/// </summary>
	[Serializable]
    [TypeConverter(typeof(DBUstawieniaConverter))]
    public class DBUstawienia : IMemento
    {
        /// <summary>
        /// Statyczna metoda inicjalizuj¹ca ustawienia domyœlne. Wywo³anie tej metody sprawi, ¿e zostanie poprawnie wczytany plik startowy do tej klasy.
        /// </summary>
        public static void Inicjalizuj()
        {
            // If the startup file cannot be read for any reason, the catch builds fallback
            // settings, so m_Domyslne is never left null after this call.
            try
            {
                XMLReader temp = new XMLReader(false);
                // The split result is discarded; the line has no effect on the settings.
                Application.ProductVersion.Split(new char[] { '.' });
                string sciezkaPlikuStartowego = $"{Global.CommonApplicationDataDirectory}Konfiguracja_startowa.xml";
                // Only the startup section of the XML is kept; its source path is recorded so the
                // settings know which file they came from.
                m_Domyslne = ForestXML.ReadFromXML(sciezkaPlikuStartowego).startup;
                m_Domyslne.m_plik = sciezkaPlikuStartowego;
                // Marking the data as coming from the startup file makes the connection strings
                // use the short command timeout instead of the connection timeout.
                m_Domyslne.DaneZPlikuStartowego = true;
            }
            catch
            {
                // The fields are set directly, not through the setters, so "(local)" is kept as
                // written instead of being replaced by the host name.
                m_Domyslne = new DBUstawienia();

                m_Domyslne.m_serwer = "(local)\\InsERTGT";
                m_Domyslne.m_baza = "";
                m_Domyslne.login.m_uzytkownik = "sa";
                m_Domyslne.login.m_haslo = "";
                m_Domyslne.m_autentykacjaWindows = RodzajAutentykacji.mixed;
                // The fallback file path is built from the application name with spaces removed,
                // for example "My App" gives "MyApp.xml".
                m_Domyslne.m_plik = Global.ApplicationDataDirectory + Global.MsSqlServerDirectory + Global.ApplicationName.Replace(" ", "") + ".xml";
                m_Domyslne.DaneZPlikuStartowego = true;
            }

        }

        //***************************************************************************
        // W³asnoœci i metody
        //***************************************************************************

        #region W³asnoœci i metody


        /// <summary>
        /// Nazwa pliku startowego
        /// </summary>
        [ReadOnly(true)]
        [DisplayName("Nazwa pliku startowego:")]
        [Description("Nazwa pliku startowego bieżącej bazy danych (XML), w którym zawarte są informacje dotyczące połączenia i rozpoczęcia pracy z bieżącą bazą danych.")]
        public string NazwaPliku
        {
            get { return m_plik; }
            set { m_plik = value; }
        }

		/// <summary>
		/// Nazwa serwera SQL.
		/// </summary>
		[ReadOnly(true)]
		[DisplayName("Nazwa serwera")]
		[Description("Nazwa serwera SQL, na którym działa baza danych systemu szybkiej sprzedaży.")]
		public string sql_server
		{
			get { return m_serwer; }
			// The name is lower-cased and "(local)" is swapped for the machine name, so
			// "(LOCAL)\SQL" becomes "hostname\sql". A null value throws here.
			set { m_serwer = value.ToLowerInvariant().Replace("(local)", System.Net.Dns.GetHostName()); }
		}

		/// <summary>
		/// Nazwa bazy danych.
		/// </summary>
		[ReadOnly(true)]
		[DisplayName("Nazwa bazy danych")]
		[Description("Nazwa bazy danych systemu szybkiej sprzedaży")]
		public string database
		{
			get { return m_baza; }
			set { m_baza = value; }
		}

		/// <summary>
		/// Autentykoewanie do bazy danych.
		/// </summary>
		[ReadOnly(true)]
		[DisplayName("Rodzaj autentykacji")]
        [Description("Rodzaj autentykacji do bazy danych systemu szybkiej sprzedaży. Może przyjmować jedną z dwóch wartości - mixed (wymaga podania nazwy użytkownika SQL i jego hasła) lub windows (nie wymaga podania wspomnianych danych).")]
		public RodzajAutentykacji auth_mode
		{
			get { return m_autentykacjaWindows; }
			set { m_autentykacjaWindows = value; }
        }

        [Browsable(false)]
        public string DeploymentsDirectory
        {
            get { return m_deploymentsDir; }
            set { m_deploymentsDir = value; }
        }

        /// <summary>
        /// W³asnoœæ ukrywaj¹ca has³o przy wyœwietlaniu.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public string SamoHaslo
        {
            get { return login.m_haslo; }
            set { login.m_haslo = value; }
        }

        /// <summary>
        /// W³asnoœæ ukrywaj¹ca informacje o pliku startowym.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool DaneZPlikuStartowego
        {
            get { return m_daneZPlikuStartowego; }
            set { m_daneZPlikuStartowego = value; }
        }

        /// <summary>
        /// W³asnoœæ ukrywaj¹ca login.
        /// </summary>
        [XmlIgnore]
        [ReadOnly(true)]
        [DisplayName("Nazwa użytkownika")]
        [Description("Login użytkownika SQL bazy danych systemu szybkiej sprzedaży.")]
        public string SamLogin
        {
            get { return login.m_uzytkownik; }
            set { login.m_uzytkownik = value; }
        }

        /// <summary>
        /// Connection string do danej bazy.
        /// </summary>
        [ReadOnly(true)]
        [DisplayName("Connection string")]
        [Description("Connection String do połączenia z bazą danych systemu szybkiej sprzedaży")]
        public string ConnectionString
        {
            get
            {
                // A new builder is made on every read, so changes to the server, database, login
                // or mode show up in the next string.
                SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();

                // Security info is kept in the string only for Windows authentication; with mixed
                // mode the password is dropped once the connection opens.
                sb.PersistSecurityInfo = m_autentykacjaWindows == RodzajAutentykacji.windows;
                sb.DataSource = m_serwer;
                sb.InitialCatalog = m_baza;
                // Settings loaded from the startup file use the short command timeout as the
                // connect timeout; all others use the general connection timeout.
                if (m_daneZPlikuStartowego)
                {
                    sb.ConnectTimeout = UstawieniaDodatkowe.Instancja.CommandTimeoutShort;
                }
                else
                {
                    sb.ConnectTimeout = UstawieniaDodatkowe.Instancja.ConnectionTimeout;
                }

                // In mixed mode the SQL login and password go into the string; in any other mode
                // integrated security is used and no credentials are written.
                if (m_autentykacjaWindows == RodzajAutentykacji.mixed)
                {
                    sb.UserID = login.m_uzytkownik;
                    sb.Password = login.m_haslo;
                }
                else
                {
                    sb.IntegratedSecurity = true;
                }

                return sb.ConnectionString;
            }
        }

        /// <summary>
        /// Connection string do po³¹czenia z serwerem.
        /// </summary>
        [Browsable(false)]
        public string ConnectionStringSerwer
        {
            get
            {
                // No initial catalog is set, so this string connects to the server's default
                // database, for example to list or create databases.
                SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
                sb.PersistSecurityInfo = m_autentykacjaWindows == RodzajAutentykacji.windows;
                sb.DataSource = m_serwer;
                // This string always uses the general connection timeout, whether or not the data
                // came from the startup file.
                sb.ConnectTimeout = UstawieniaDodatkowe.Instancja.ConnectionTimeout;

                if (m_autentykacjaWindows == RodzajAutentykacji.mixed)
                {
                    sb.UserID = login.m_uzytkownik;
                    sb.Password = login.m_haslo;
                }
                else
                {
                    sb.IntegratedSecurity = true;
                }

                return sb.ConnectionString;
            }
        }

        /// <summary>
        /// Connection string do autentykacji
        /// </summary>
        [Browsable(false)]
        public string ConnectionStringAutentykacja
        {
            get
            {
                // This builds the same string as ConnectionString, with the same timeout choice
                // and credential rules.
                SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();

                sb.PersistSecurityInfo = m_autentykacjaWindows == RodzajAutentykacji.windows;
                sb.DataSource = m_serwer;
                sb.InitialCatalog = m_baza;
                if (m_daneZPlikuStartowego)
                {
                    sb.ConnectTimeout = UstawieniaDodatkowe.Instancja.CommandTimeoutShort;
                }
                else
                {
                    sb.ConnectTimeout = UstawieniaDodatkowe.Instancja.ConnectionTimeout;
                }

                if (m_autentykacjaWindows == RodzajAutentykacji.mixed)
                {
                    sb.UserID = login.m_uzytkownik;
                    sb.Password = login.m_haslo;
                }
                else
                {
                    sb.IntegratedSecurity = true;
                }

                return sb.ConnectionString;
            }
        }

        /// <summary>
        /// Informacja o poprawnoœci ustawieñ.
        /// </summary>
        [Browsable(false)]
        public bool AreCorrect
        {
            get
            {
                // An empty database or server name makes the settings invalid whatever the
                // authentication mode.
                if (m_baza == null || m_baza.Length <= 0) return false;
                if (m_serwer == null || m_serwer.Length <= 0) return false;

                if (m_autentykacjaWindows == RodzajAutentykacji.mixed)
                {
                    if (login.m_uzytkownik == null || login.m_uzytkownik.Length == 0) return false;
                    // In mixed mode an empty password is accepted; only a null password fails.
                    if (login.m_haslo == null) return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Domyœlne ustawienia bazy danych.
        /// </summary>
        [Browsable(false)]
        public static DBUstawienia UstawieniaDomyslne
        {
            get { return m_Domyslne; }
        }

        /// <summary>
        /// Puste ustawienia bazy danych.
        /// </summary>
        [Browsable(false)]
        public static DBUstawienia UstawieniaPuste
        {
            get
            {
                // Every call returns a new object, so callers can change it without affecting
                // other copies.
                DBUstawienia puste = new DBUstawienia();
                puste.m_serwer = "";
                puste.m_baza = "";
                puste.login.m_uzytkownik = "";
                puste.login.m_haslo = "";
                puste.m_autentykacjaWindows = RodzajAutentykacji.mixed;
                puste.m_plik = "Brak pliku";
                return puste;
            }
        }

        #endregion


        //***************************************************************************
        // Pola
        //***************************************************************************

        #region Pola

        /// <summary>
        /// Serwer bazy danych.
        /// </summary>
        private string m_serwer;

        /// <summary>
        /// Nazwa bazy z danymi.
        /// </summary>
        private string m_baza;

        private string m_deploymentsDir = string.Empty;

        /// <summary>
        /// Login i has³o do bazy.
        /// </summary>
        [Browsable(false)]
        [XmlElement("sql_login")]
        public Login login = new Login();

        [Serializable]
        public class Login
        {
            [XmlText]
            [Browsable(false)]
            public string sql_login
            {
                get
                {
                    // With no password only the user name is written, with no separator, so
                    // reading it back gives an empty password.
                    if (m_haslo == null || m_haslo.Length == 0) return m_uzytkownik;

                    // The stored form is "user\password", with the password encoded when encrypted
                    // is "1".
                    return m_uzytkownik + "\\" + (encrypted.Equals("1") ? SzyfratorRSA.F_zakodujCiag(m_haslo) : m_haslo);
                }
                set
                {
                    // The split is on every backslash, but only the first two parts are read, so
                    // anything after a second backslash is lost.
                    string[] ciag = value.Split('\\');
                    if (ciag.Length == 1)
                    {
                        m_uzytkownik = value;
                        m_haslo = "";
                    }
                    else
                    {
                        m_uzytkownik =  ciag[0];
                        // The password is decoded only when the encrypted attribute is "1"; any
                        // other value keeps it as plain text.
                        m_haslo = encrypted.Equals("1") ? SzyfratorRSA.F_rozkodujCiag(ciag[1]) : ciag[1];
                    }
                }
            }

            /// <summary>
            /// Informacja czy has³o jest zapisywane w postaci zakodowanej ("1").
            /// </summary>
            [XmlAttribute]
            public string encrypted = "1";

            /// <summary>
            /// Has³o u¿ytkownika s³u¿¹ce do po³¹czenia z baz¹ danych.
            /// </summary>
            [XmlIgnore]
            public string m_haslo = null;

            /// <summary>
            /// U¿ytkownik s³u¿¹cy do nawi¹zania po³¹czenia z baz¹ danych.
            /// </summary>
            [XmlIgnore]
            public string m_uzytkownik = null;

            public bool HasloZakodowane()
            {
                return encrypted.Equals("1");
            }
        }

        /// <summary>
        /// Rodzaj autentykacji.
        /// </summary>
        private RodzajAutentykacji m_autentykacjaWindows;
        
        /// <summary>
        /// File w którym znajduj¹ siê dane.
        /// </summary>
        private string  m_plik;

        /// <summary>
        /// Dane domyœlne.
        /// </summary>
        private static DBUstawienia m_Domyslne = null;

        /// <summary>
        /// Czy ustawienia bazy danych s¹ wczytane z pliku startowego.
        /// </summary>
        private bool m_daneZPlikuStartowego = false;

        [NonSerialized()]
        private System.IO.FileInfo fileInfo;
        
        #endregion
        

        /// <summary>
        /// Metoda zwracaj¹ca listê dostêpnych plików po³¹czeniowych.
        /// </summary>
        /// <returns></returns>
        public static List<FileInfo> ZwrocListePlikowPolaczeniowych()
        {
            List<FileInfo> pliki = new List<FileInfo>();
            
            //wczytaj wszystkie pliki XML z aplikacji InsERT
            DirectoryInfo di = new DirectoryInfo(Global.ApplicationDataDirectory + Global.MsSqlServerDirectory);
            // A missing directory is skipped and adds nothing to the list.
            if (di.Exists)
            {
                FileInfo[] fi = di.GetFiles("*.xml");
                foreach (FileInfo f in fi)
                    if (f.Name.ToLower().EndsWith(".xml"))
                        pliki.Add(f);
                // Shortcuts are resolved to their targets, so the list holds the XML files they
                // point to, not the .lnk files.
                FileInfo[] fil = di.GetFiles("*.xml.lnk");
                //wczytaj wszystkie skróty do plików XML z aplikacji InsERT
                foreach (FileInfo f in fil)
                {
                    if (f.Name.EndsWith(".xml.lnk"))
                    {
                        IWshRuntimeLibrary.WshShell shell = new WshShellClass();
                        IWshRuntimeLibrary.IWshShortcut link = 
                            (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(f.FullName);
                        // The target file is added without checking that it exists.
                        FileInfo ff = new FileInfo(link.TargetPath);
                        pliki.Add(ff);
                    }
                }
            }

            //wczytaj wszystkie pliki XML z katalogu wspolnych danych aplikacji
            di = new DirectoryInfo(Global.CommonApplicationDataDirectory + @"\mssqlserver\");
            // Files from both directories are appended with no duplicate check, so the same file
            // can appear twice.
            if (di.Exists)
            {
                FileInfo[] fi = di.GetFiles("*.xml");
                foreach (FileInfo f in fi)
                    if (f.Name.ToLower().EndsWith(".xml"))
                        pliki.Add(f);
                FileInfo[] fil = di.GetFiles("*.xml.lnk");
                //wczytaj wszystkie skróty do plików XML z katalogu wspolnych danych aplikacji
                foreach (FileInfo f in fil)
                {
                    if (f.Name.EndsWith(".xml.lnk"))
                    {
                        IWshRuntimeLibrary.WshShell shell = new WshShellClass();
                        IWshRuntimeLibrary.IWshShortcut link = 
                            (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(f.FullName);
                        FileInfo ff = new FileInfo(link.TargetPath);
                        pliki.Add(ff);
                    }
                }
            }
            return pliki;
        }

        /// <summary>
        /// Metoda zwracaj¹ca sk¹d zosta³y za³adowane ustawienia bazy danych.
        /// </summary>
        /// <returns>Informacja o tym sk¹d zosta³y za³adowane ustawienia bazy danych.</returns>
        public System.IO.FileInfo Plik()
        {
            return fileInfo;
        }

        /// <summary>
        /// Metoda ustawiaj¹ca plik, z którego wczytane zosta³y ustawienia bazy danych.
        /// </summary>
        /// <param name="plik">Obiekt file poinformuj¹cy skd z zostaj¹ za³adowane ustawienia bazy danych.</param>
        public void UstawPlik(System.IO.FileInfo plik)
        {
            fileInfo = plik;
        }

		/// <summary>
		/// Metoda porównuj¹ca czy dwie bazy s¹ takie same.
		/// </summary>
		/// <param name="obj">Obiekt baza danych z którym nale¿y przeprowadziæ porównanie.</param>
		/// <returns>True, gdy s¹ takie same, w przeciwnym razie False.</returns>
		public override bool Equals(object obj)
		{
			// Null or any other type compares as not equal.
			if(!(obj is DBUstawienia))
				return (false);

            DBUstawienia bd = (DBUstawienia)obj;
			// Two settings are equal when the database and server names match, ignoring case;
			// login and authentication mode are not compared. GetHashCode is not overridden to
			// match.
			return (bd.database.ToUpper().Equals(database.ToUpper()) && bd.m_serwer.ToUpper().Equals(m_serwer.ToUpper()));
        }

        #region IMemento Members

        public object UtworzKopie()
        {
            // The same instance is returned, not a copy, so a later WczytajKopie has nothing to
            // restore.
            return this; //robimy co chcemy - to nie powinno ulegaæ modyfikacji
        }

        public void WczytajKopie(object kopia)
        {
            //nic - jak wy¿ej
        }

        #endregion
        
    }

    public class DBUstawieniaConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // An empty string is shown as the collapsed value in the property grid; the properties
            // are still listed when it is expanded.
            return "";
        }
    }
}
