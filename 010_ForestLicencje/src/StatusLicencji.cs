using System.Runtime.InteropServices;

namespace Forest.Licencje
{
	/// <summary>
	/// Status danych licencyjnych, tak jak go wyznaczają DaneLicencyjneGT i DaneLicencyjneNavireo.
	/// </summary>
	/// <remarks>
	/// Część wywołujących pisze te same statusy innymi nazwami; te nazwy mają tu tę samą wartość.
	/// Nazwy bez odpowiednika w regułach danych licencyjnych mają własne wartości, których żadne
	/// dane licencyjne tej wersji nie zwracają.
	/// </remarks>
	[ComVisible(false)]
	public enum StatusLicencji
	{
		BledneDane = 0,
		Demo = 1,
		DemoPoTerminie = 2,
		Niezarejestrowany = 3,
		NiezarejestrowanyPoTerminie = 4,
		Zarejestrowany = 5,
		ZarejestrowanyMozliwoscAktywacji = 6,

		TrwajaceDemo = Demo,
		Demo_Wygasla = DemoPoTerminie,
		LicencjaPrzeterminowana = DemoPoTerminie,
		DataWaznosciLicencjiBezAktywacjiWygasnela = NiezarejestrowanyPoTerminie,
		TrwaPrawidlowaLicencja = Zarejestrowany,

		Abonament = 7,
		LicencjaPrzeterminowanaLub1Klient = 8,
		LicencjaWygasnieLub2KlientyGTPOSZaMalo = 9,
		NumerPodmiotuZarejestrowany = 10,
		LicencjaPrzypisanaDoInnegoNumeruPodmiotu = 11
	}

	/// <summary>
	/// Wersja (odmiana) programu, którą obsługuje manager licencji.
	/// </summary>
	/// <remarks>
	/// Wywołujący piszą te same dwie odmiany wieloma nazwami: odmianę dla systemu GT (logowanie do
	/// Sfery GT, dane licencyjne DaneLicencyjneGT, RodzajSystemu 1) i odmianę dla Navireo (logowanie
	/// do Sfery Navireo przez KontrahenciManager, logo Navireo, dane bez numeru NIP). SprintaConnect
	/// pomija sprawdzanie licencji przy synchronizacji, więc nie jest żadną z nich.
	/// </remarks>
	[ComVisible(false)]
	public enum WersjaSprintaEnum
	{
		GT = 1,
		Navireo = 2,
		SprintaConnect = 3,

		Subiekt_GT = GT,
		Sprint = GT,
		POSTGT = GT,
		Plus = GT,
		Interfejs = GT,

		Auriga = Navireo,
		Forest = Navireo,
		Mox = Navireo,
		Pl = Navireo,
		Podstawowa = Navireo,
		SMB = Navireo,
		Kasa = Navireo,
		Lokalna = Navireo
	}

	/// <summary>
	/// Stan abonamentu, jaki podaje serwer licencji.
	/// </summary>
	[ComVisible(false)]
	public enum StanAbonamentu
	{
		Brak,
		Nocny,
		Aktywny
	}

	/// <summary>
	/// Status odpowiedzi serwera licencji (element "status" odpowiedzi).
	/// </summary>
	[ComVisible(false)]
	public enum StatusOdpowiedziSerweraLicencji
	{
		OK,
		ERROR
	}

	[ComVisible(false)]
	public enum TypAdresu
	{
		Glowny
	}

	[ComVisible(false)]
	public enum TypPracownika
	{
		TypOsoba
	}

	[ComVisible(false)]
	public enum TypUprawnieniaUzytkownika
	{
		PrzetwarzaniaDanychOsobowych,
		AdresEmail,
		TelefonKontaktowy,
		ZgodaNaSmsa
	}

	/// <summary>
	/// Wynik sprawdzenia możliwości uruchomienia stanowiska (IManagerLicencji.SprawdzMozliwoscUruchomienia).
	/// </summary>
	[ComVisible(false)]
	public static class Enumy
	{
		public enum LicencjonowanieEnum
		{
			Dozwolone = 0,
			BrakLicencjonowania = 1,
			Blad = 2
		}
	}

	[ComVisible(false)]
	public class NieMaTakiegoNumeruWersjiException : System.Exception
	{
		public NieMaTakiegoNumeruWersjiException(string message) : base(message) { }
	}

	/// <summary>
	/// Klucz licencyjny, którego nie da się odczytać lub zweryfikować.
	/// </summary>
	[ComVisible(false)]
	public class LicencjaException : System.Exception
	{
		public LicencjaException(string message) : base(message) { }
	}
}
