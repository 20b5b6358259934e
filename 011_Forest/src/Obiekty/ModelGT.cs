/*
 * Holds the server, database and login for a SQL Server database and exposes them in a property
 * grid. ConnectionString is rebuilt from the fields on every read, choosing integrated security or
 * SQL login by AutentykacjaWindows. AreCorrect checks that the fields the chosen mode needs are
 * filled in.
 */
namespace Forest.Obiekty
{
	using System;
	using System.ComponentModel;
	using System.Globalization;

	[TypeConverter(typeof(GTUstawieniaConverter))]
	public class UstawieniaGT
	{
		[TypeConverter]
		[DefaultValue(null)]
		[DisplayName("Użytkownik SQL")]
		[Description("Login użytkownika SQL bazy danych GT (pole wymagane gdy autentykacja jest typu \"mixed\", maksymalna długość 20 znaków).")]
		public string Uzytkownik
		{
			get 
			{ 
				return m_uzytkownik; 
			}
			set 
			{ 
				m_uzytkownik = value;
			}
		}
		
		[TypeConverter]
		[DefaultValue(null)]
		[DisplayName("Hasło użytkownika SQL")]
		[PasswordPropertyText(true)]
		[Description("Hasło użytkownika SQL bazy danych GT (pole wymagane gdy autentykacja jest typu \"mixed\", maksymalna długość 30 znaków")]
		public string Haslo
		{
			get 
			{ 
				return m_haslo; 
			}
			set 
			{ 
				m_haslo = value;
			}
		}
		
		[TypeConverter]
		[DefaultValue(null)]
		[DisplayName("Nazwa bazy danych")]
		[Description("Nazwa bazy danych GT (pole wymagane, maksymalna długość 20 znaków).")]
		public string Baza
		{
			get 
			{ 
				return m_baza; 
			}
			set 
			{ 
				m_baza = value;
			}
		}

		[DefaultValue(null)]
		[DisplayName("Nazwa serwera")]
        [Description("Nazwa serwera SQL, na którym działa baza danych GT (pole wymagane, maksymalna długość 20 znaków).")]
		[TypeConverter]
		public string Serwer
		{
			get 
			{ 
				return m_serwer; 
			}
			set 
			{ 
				m_serwer = value;
			}
		}

		[DefaultValue(null)]
		[DisplayName("Nazwa")]
		[Browsable(false)]
		[Description("Nazwa systemu potrzebna do odczytania zapytan sql z tabeli fst_ZapytaniaSQLSycnhro(pole wymagane, maksymalna długość 20 znaków).")]
		[TypeConverter]
		public string Nazwa
		{
			get 
			{
				return m_nazwa; 
			}
			set 
			{ 
			}
		}

		[Browsable(false)]
		[TypeConverter]
		public bool AutentykacjaWindows
		{
			get 
			{ 
				return m_autentykacjaWindows; 
			}
			set 
			{ 
				m_autentykacjaWindows = value;
			}
		}

		private string m_baza;
		private string m_haslo;
		private string m_uzytkownik;
        private string m_serwer;
		private bool m_autentykacjaWindows;
		private string m_nazwa;

		[DefaultValue(null)]
		[DisplayName("Connection string")]
		[PasswordPropertyText(true)]
		[ReadOnly(true)]
		[Description("Connection String do połączenia z bazą danych GT")]
        [TypeConverter]
		public string ConnectionString
		{
			get
			{
				// Built fresh on each read, so it reflects the current fields. With Windows
				// authentication only server, database, Persist Security Info and Integrated
				// Security are set. Otherwise UserID and Password are added and Persist Security
				// Info is false. Example: server S, database B, Windows on gives a string with
				// just those four keys.
				System.Data.SqlClient.SqlConnectionStringBuilder cSB = new System.Data.SqlClient.SqlConnectionStringBuilder();

				cSB.PersistSecurityInfo = m_autentykacjaWindows;
				cSB.DataSource = m_serwer;
				cSB.InitialCatalog = m_baza;

				if (!m_autentykacjaWindows)
				{
					cSB.UserID = m_uzytkownik;
					cSB.Password = m_haslo;
				}
				else
				{
					cSB.IntegratedSecurity = true;
				}

				return cSB.ConnectionString;
			}
		}

		[Browsable(false)]
		public bool AreCorrect
		{
			get
			{
				// Server and database must be non-empty in both modes. SQL login also needs a
				// non-empty user and a non-null password; an empty password is accepted. Example:
				// user set with password "" passes, password null fails.
				if (m_baza == null || m_baza.Length <= 0 || m_serwer == null || m_serwer.Length <= 0)
					return false;

				if (!m_autentykacjaWindows)
				{
					if (m_uzytkownik == null || m_uzytkownik.Length == 0 || m_haslo == null)
						return false;
				}

                return true;
			}
		}

	}

	public class GTUstawieniaConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Returns an empty string for every value and target type, so the collapsed grid row shows
		/// no text, credentials included.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return "";
		}
	}
}
