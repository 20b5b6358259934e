using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;

using log4net;

namespace Forest.Licencje
{
	/// <summary>
	/// Wspólna część managerów licencji: odczyt i zapis zaszyfrowanych danych licencyjnych w bazie
	/// Foresta (tabela fst__Forest), liczenie uruchomionych stanowisk, uprawnienia do wersji,
	/// możliwość synchronizacji i aktywacja online na serwerze licencji.
	/// </summary>
	[ComVisible(false)]
	public abstract class AbstrakcyjnyManagerLicencji : IManagerLicencji
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		protected const string ZapytanieOdczytLicencji = "SELECT fst_DaneLicencyjne FROM fst__Forest";
		protected const string ZapytanieZmianaLicencji = "UPDATE fst__Forest SET fst_DaneLicencyjne = @dane";
		protected const string ZapytanieNowaLicencja = "INSERT INTO fst__Forest (fst_DaneLicencyjne) VALUES (@dane)";
		protected const string ProceduraLiczbaStanowisk = "sp_LiczbaUruchomionychStanowisk";

		/// <summary>
		/// Nazwa aplikacji połączenia, które stanowisko trzyma otwarte przez cały czas pracy; po niej
		/// serwer liczy uruchomione stanowiska.
		/// </summary>
		public const string NazwaAplikacjiStanowiska = "Forest.Stanowisko";

		private readonly object m_blokada = new object();
		private SqlConnection m_polaczenieStanowiska;

		public abstract WersjaSprintaEnum WersjaSprinta { get; }

		/// <summary>Odszyfrowuje dane licencyjne tej wersji programu.</summary>
		protected abstract IDaneLicencyjne Odszyfruj(byte[] zaszyfrowaneDane);

		/// <summary>Dane licencyjne nowej bazy danych.</summary>
		protected abstract IDaneLicencyjne TworzNoweDaneLicencyjne();

		public abstract bool CzyPosiadaUprawnieniaDoWersji(string connectionString, int idWersji);

		public abstract StanAbonamentu SprawdzStanAbonamentu(string nip, string nrLicencji);

		public abstract bool ZarejestrujKodRozszerzen(string nrLicencji, string kodRozszerzen);

		/// <summary>
		/// Odczytuje dane licencyjne z bazy. Brak danych albo dane, których nie da się odszyfrować,
		/// kończą się wyjątkiem LicencjaException.
		/// </summary>
		public IDaneLicencyjne OdczytajLicencjeZBazyDanych(string connectionString)
		{
			byte[] dane = OdczytajZaszyfrowaneDane(connectionString);
			if (dane == null)
				throw new LicencjaException("Brak danych licencyjnych w bazie danych (fst__Forest).");

			try
			{
				return Odszyfruj(dane);
			}
			catch (Exception ex)
			{
				log.Error("Nie można odczytać danych licencyjnych", ex);
				throw new LicencjaException("Uszkodzone dane licencyjne w bazie danych (fst__Forest): " + ex.Message);
			}
		}

		public void ZmienLicencjeWBazieDanych(IDaneLicencyjne daneLicencyjne, string connectionString)
		{
			ZapiszZaszyfrowaneDane(connectionString, daneLicencyjne.ZwrocZaszyfrowaneDane(), false);
		}

		/// <summary>
		/// Zakłada dane licencyjne nowej bazy. Dane już zapisane zostają bez zmian.
		/// </summary>
		public void InicjalizujDaneLicencyjne(string connectionString)
		{
			if (OdczytajZaszyfrowaneDane(connectionString) == null)
				ZapiszZaszyfrowaneDane(connectionString, TworzNoweDaneLicencyjne().ZwrocZaszyfrowaneDane(), true);
		}

		/// <summary>
		/// Po aktualizacji bazy zapisuje jej dane licencyjne na nowo w postaci bieżącej wersji programu.
		/// </summary>
		public void AktualizujDaneLicencyjneDoBiezacejWersji(string connectionString)
		{
			if (OdczytajZaszyfrowaneDane(connectionString) == null)
				InicjalizujDaneLicencyjne(connectionString);
			else
				ZmienLicencjeWBazieDanych(OdczytajLicencjeZBazyDanych(connectionString), connectionString);
		}

		/// <summary>
		/// Zajmuje stanowisko: otwiera połączenie stanowiska i sprawdza, czy uruchomionych stanowisk
		/// (połączeń stanowisk z bazą nazwaBazy) nie jest więcej, niż pozwala licencja. Zwraca wartość
		/// Enumy.LicencjonowanieEnum; przy błędzie (także przy braku lub uszkodzeniu danych
		/// licencyjnych) Blad i wyjątek w e.
		/// </summary>
		public int SprawdzMozliwoscUruchomienia(string connectionString, string nazwaBazy, out Exception e)
		{
			e = null;
			lock (m_blokada)
			{
				try
				{
					int dozwolone = OdczytajLicencjeZBazyDanych(connectionString).ZwrocLiczbeStanowisk();
					if (dozwolone < 1)
						return (int)Enumy.LicencjonowanieEnum.BrakLicencjonowania;

					ZwolnijPolaczenie();
					var csb = new SqlConnectionStringBuilder(connectionString)
					{
						ApplicationName = NazwaAplikacjiStanowiska,
						Pooling = false
					};
					m_polaczenieStanowiska = new SqlConnection(csb.ConnectionString);
					m_polaczenieStanowiska.Open();

					int uruchomione;
					using (var cmd = new SqlCommand(ProceduraLiczbaStanowisk, m_polaczenieStanowiska))
					{
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.Parameters.AddWithValue("@nazwaBazy", nazwaBazy);
						cmd.Parameters.AddWithValue("@nazwaAplikacji", NazwaAplikacjiStanowiska);
						uruchomione = Convert.ToInt32(cmd.ExecuteScalar()
							?? throw new LicencjaException(ProceduraLiczbaStanowisk + " nie podała liczby uruchomionych stanowisk."));
					}

					if (uruchomione > dozwolone)
					{
						log.InfoFormat("Uruchomionych stanowisk: {0}, licencja pozwala na {1}", uruchomione, dozwolone);
						ZwolnijPolaczenie();
						return (int)Enumy.LicencjonowanieEnum.BrakLicencjonowania;
					}

					return (int)Enumy.LicencjonowanieEnum.Dozwolone;
				}
				catch (Exception ex)
				{
					log.Error("Błąd podczas sprawdzania możliwości uruchomienia", ex);
					ZwolnijPolaczenie();
					e = ex;
					return (int)Enumy.LicencjonowanieEnum.Blad;
				}
			}
		}

		/// <summary>
		/// Zamyka połączenie stanowiska, zwalniając jego miejsce w licencji.
		/// </summary>
		public void ZwolnijPolaczenie()
		{
			lock (m_blokada)
			{
				if (m_polaczenieStanowiska != null)
				{
					m_polaczenieStanowiska.Dispose();
					m_polaczenieStanowiska = null;
				}
			}
		}

		/// <summary>
		/// Sprawdza, czy licencja bazy pozwala synchronizować. Gdy wśród parametrów są licencje
		/// przydzielone przez Navireo, decydują one; w przeciwnym razie status danych licencyjnych.
		/// </summary>
		public WynikSprawdzaniaMozliwosciSynchronizacji SprawdzMozliwoscSynchronizacji(string connectionString, bool czyNexo,
		                                                                               params object[] parametry)
		{
			IDaneLicencyjne dane = OdczytajLicencjeZBazyDanych(connectionString);

			InformacjeLicencyjneNavireo navireo = (parametry ?? new object[0]).OfType<InformacjeLicencyjneNavireo>().FirstOrDefault();
			if (navireo != null)
			{
				if (navireo.DataWygasniecia.HasValue && navireo.DataWygasniecia.Value < DateTime.Today)
					return new WynikSprawdzaniaMozliwosciSynchronizacji(false, "licencja demonstracyjna Navireo wygasła " + navireo.DataWygasniecia.Value.ToShortDateString() + ".");
				if (navireo.LiczbaLicencji < 1)
					return new WynikSprawdzaniaMozliwosciSynchronizacji(false, "Navireo nie przydzieliło licencji stanowisk tej bazie.");
				return new WynikSprawdzaniaMozliwosciSynchronizacji(true);
			}

			switch (dane.SprawdzStatusLicencji())
			{
				case StatusLicencji.BledneDane:
					return new WynikSprawdzaniaMozliwosciSynchronizacji(false, "błędne dane licencyjne.");
				case StatusLicencji.DemoPoTerminie:
					return new WynikSprawdzaniaMozliwosciSynchronizacji(false, "minął okres demonstracyjny programu.");
				case StatusLicencji.NiezarejestrowanyPoTerminie:
					return new WynikSprawdzaniaMozliwosciSynchronizacji(false, "minął termin aktywacji licencji.");
				default:
					return new WynikSprawdzaniaMozliwosciSynchronizacji(true);
			}
		}

		public string BrakUprawnienDoWersjiKomunikat(string connectionString, int idWersji, string funkcjonalnosc, bool skrocony)
		{
			string wersja = NumerWersji.PobierzNumerWersjiPlatnej(idWersji).WersjaMarketingowa;
			string komunikat = string.Format("Brak uprawnień do {0}.{1}Funkcja wymaga licencji na wersję {2} programu.",
				funkcjonalnosc, Environment.NewLine, wersja);
			if (!skrocony)
				komunikat += Environment.NewLine + "Aby uzyskać uprawnienia, aktywuj licencję na tę wersję programu.";
			return komunikat;
		}

		/// <summary>
		/// Wysyła dane rejestracji lub aktywacji (XML) na serwer licencji i zwraca jego odpowiedź.
		/// </summary>
		public OdpowiedzSerweraLicencji AktywujOnline<T>(T dane)
		{
			var zadanie = (HttpWebRequest)WebRequest.Create(Properties.Settings.Default.AdresSerweraLicencji + "aktywacja");
			zadanie.Method = "POST";
			zadanie.ContentType = "text/xml; charset=utf-8";
			string uzytkownik = Resources.RegistrationUser;
			if (!string.IsNullOrEmpty(uzytkownik))
				zadanie.Credentials = new NetworkCredential(uzytkownik, Resources.RegistrationPassword);

			using (Stream strumien = zadanie.GetRequestStream())
			{
				new XmlSerializer(typeof(T)).Serialize(strumien, dane);
			}

			using (var odpowiedz = (HttpWebResponse)zadanie.GetResponse())
			using (Stream strumien = odpowiedz.GetResponseStream())
			{
				return (OdpowiedzSerweraLicencji)new XmlSerializer(typeof(OdpowiedzSerweraLicencji)).Deserialize(strumien);
			}
		}

		/// <summary>
		/// Ustawia tylko do odczytu (gdy licencja nie obejmuje wersji idWersji) albo do edycji
		/// wskazane właściwości typu, tak jak widzi je TypeDescriptor (np. w siatce ustawień).
		/// Zmieniany jest atrybut ReadOnly, który właściwość deklaruje.
		/// </summary>
		public static void UstawBlokadeLicencji(string connectionString, Type typ, int idWersji, params string[] wlasciwosci)
		{
			bool zablokuj = !DostawcaManageraLicencji.ManagerLicencji.CzyPosiadaUprawnieniaDoWersji(connectionString, idWersji);
			PropertyDescriptorCollection opisy = TypeDescriptor.GetProperties(typ);
			foreach (string nazwa in wlasciwosci)
			{
				var atrybut = (ReadOnlyAttribute)opisy[nazwa].Attributes[typeof(ReadOnlyAttribute)];
				if (ReferenceEquals(atrybut, ReadOnlyAttribute.No) || ReferenceEquals(atrybut, ReadOnlyAttribute.Yes))
					continue;
				FieldInfo pole = typeof(ReadOnlyAttribute).GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
					.First(f => f.FieldType == typeof(bool));
				pole.SetValue(atrybut, zablokuj);
			}
		}

		private byte[] OdczytajZaszyfrowaneDane(string connectionString)
		{
			using (var polaczenie = new SqlConnection(connectionString))
			using (var cmd = new SqlCommand(ZapytanieOdczytLicencji, polaczenie))
			{
				polaczenie.Open();
				object wynik = cmd.ExecuteScalar();
				return wynik == null || wynik is DBNull ? null : (byte[])wynik;
			}
		}

		private void ZapiszZaszyfrowaneDane(string connectionString, byte[] dane, bool nowe)
		{
			using (var polaczenie = new SqlConnection(connectionString))
			using (var cmd = new SqlCommand(nowe ? ZapytanieNowaLicencja : ZapytanieZmianaLicencji, polaczenie))
			{
				cmd.Parameters.Add("@dane", SqlDbType.VarBinary, -1).Value = dane;
				polaczenie.Open();
				cmd.ExecuteNonQuery();
			}
		}
	}
}
