using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Common.DB
{
    /// <summary>
    /// Connection to the external trade system's database: server, database, login, the kind of
    /// system, and the password of its administrator account.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SystemZewnetrznyUstawienia : IMemento
    {
        private string m_serwer;
        private string m_baza;
        private string m_uzytkownik;
        private string m_haslo;
        private string m_hasloSzefa;
        private string m_nazwa;
        private bool m_autentykacjaWindows;
        private SystemZewnetrzny m_rodzajSystemuZewnetrznego = SystemZewnetrzny.Fram;

        [DisplayName("Nazwa serwera")]
        [Description("Nazwa serwera SQL, na którym działa baza danych systemu handlowego.")]
        public string Serwer { get { return m_serwer; } set { m_serwer = value; } }

        [DisplayName("Nazwa bazy danych")]
        public string Baza { get { return m_baza; } set { m_baza = value; } }

        [DisplayName("Użytkownik SQL")]
        public string Uzytkownik { get { return m_uzytkownik; } set { m_uzytkownik = value; } }

        [DisplayName("Hasło użytkownika SQL")]
        [PasswordPropertyText(true)]
        public string Haslo { get { return m_haslo; } set { m_haslo = value; } }

        [DisplayName("Hasło administratora systemu handlowego")]
        [PasswordPropertyText(true)]
        public string HasloSzefa { get { return m_hasloSzefa; } set { m_hasloSzefa = value; } }

        [Browsable(false)]
        public string Nazwa { get { return m_nazwa; } set { m_nazwa = value; } }

        [DisplayName("Autentykacja Windows")]
        [TypeConverter(typeof(BoolConverter))]
        public bool AutentykacjaWindows { get { return m_autentykacjaWindows; } set { m_autentykacjaWindows = value; } }

        [Browsable(false)]
        [XmlIgnore]
        public RodzajAutentykacji AutentykacjaWindowsEnum
        {
            // This is read-only and XmlIgnore'd, so only the bool is serialized.
            get { return m_autentykacjaWindows ? RodzajAutentykacji.windows : RodzajAutentykacji.mixed; }
        }

        [DisplayName("Rodzaj systemu")]
        public SystemZewnetrzny RodzajSystemuZewnetrznego { get { return m_rodzajSystemuZewnetrznego; } set { m_rodzajSystemuZewnetrznego = value; } }

        /// <summary>
        /// To the database; with Windows authentication no login or password goes in.
        /// </summary>
        [ReadOnly(true)]
        [XmlIgnore]
        [DisplayName("Connection string")]
        public string ConnectionString
        {
            get
            {
                SqlConnectionStringBuilder sb = F_budujConnectionString();
                // The builder's setters reject null, so every unset field is turned into an empty
                // string. Here that gives a connection string without a database.
                sb.InitialCatalog = m_baza ?? string.Empty;
                return sb.ConnectionString;
            }
        }

        /// <summary>
        /// To the server only, with no database.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public string ConnectionStringSerwer
        {
            // There is no InitialCatalog, so the connection opens in the login's default database.
            get { return F_budujConnectionString().ConnectionString; }
        }

        private SqlConnectionStringBuilder F_budujConnectionString()
        {
            SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
            sb.PersistSecurityInfo = m_autentykacjaWindows;
            sb.DataSource = m_serwer ?? string.Empty;
            if (m_autentykacjaWindows)
            {
                // UserID and Password stay unset, so m_uzytkownik and m_haslo do not reach the
                // string.
                sb.IntegratedSecurity = true;
            }
            else
            {
                sb.UserID = m_uzytkownik ?? string.Empty;
                sb.Password = m_haslo ?? string.Empty;
            }
            return sb;
        }

        /// <summary>
        /// Server and database are required; with SQL authentication a login too (an empty
        /// password is accepted, a null one is not).
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool AreCorrect
        {
            get
            {
                if (string.IsNullOrEmpty(m_serwer) || string.IsNullOrEmpty(m_baza))
                    return false;
                // Only null fails here; string.Empty is accepted as a password.
                if (!m_autentykacjaWindows && (string.IsNullOrEmpty(m_uzytkownik) || m_haslo == null))
                    return false;
                return true;
            }
        }

        /// <summary>
        /// What is used when nothing is configured: the local server, SQL login "sa" with an empty
        /// password, no database.
        /// </summary>
        [Browsable(false)]
        public static SystemZewnetrznyUstawienia UstawieniaDomyslne
        {
            get
            {
                // AutentykacjaWindows stays false (SQL login), Nazwa stays null, and
                // RodzajSystemuZewnetrznego keeps the Fram set by its initializer.
                SystemZewnetrznyUstawienia u = new SystemZewnetrznyUstawienia();
                u.m_serwer = "(local)";
                u.m_baza = string.Empty;
                u.m_uzytkownik = "sa";
                u.m_haslo = string.Empty;
                u.m_hasloSzefa = string.Empty;
                return u;
            }
        }

        public object UtworzKopie()
        {
            // This is a field-for-field copy. All fields are strings, a bool and an enum, so the
            // copy shares nothing that can change in place.
            return MemberwiseClone();
        }

        public void WczytajKopie(object kopia)
        {
            // A kopia of another type throws InvalidCastException. A null kopia throws
            // NullReferenceException on the next line.
            SystemZewnetrznyUstawienia k = (SystemZewnetrznyUstawienia)kopia;
            m_serwer = k.m_serwer;
            m_baza = k.m_baza;
            m_uzytkownik = k.m_uzytkownik;
            m_haslo = k.m_haslo;
            m_hasloSzefa = k.m_hasloSzefa;
            m_nazwa = k.m_nazwa;
            m_autentykacjaWindows = k.m_autentykacjaWindows;
            m_rodzajSystemuZewnetrznego = k.m_rodzajSystemuZewnetrznego;
        }

        public override string ToString()
        {
            // The property grid shows this text beside the collapsed entry, so no field, password
            // included, appears there.
            return string.Empty;
        }
    }
}
