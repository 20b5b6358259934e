using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;

using log4net;

using Forest.Licencje.Extensions;
using Forest.Licencje.pl.com.insert.ws;

namespace Forest.Licencje
{
	/// <summary>
	/// Manager licencji odmiany dla systemu GT: dane licencyjne DaneLicencyjneGT (licencja, aktywacja,
	/// kody rozszerzeń liczby stanowisk), abonament i rozszerzenia na serwerze licencji.
	/// </summary>
	[ComVisible(false)]
	public class ManagerLicencjiGT : AbstrakcyjnyManagerLicencji
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public override WersjaSprintaEnum WersjaSprinta
		{
			get { return WersjaSprintaEnum.GT; }
		}

		protected override IDaneLicencyjne Odszyfruj(byte[] zaszyfrowaneDane)
		{
			using (var strumien = new MemoryStream(zaszyfrowaneDane))
			{
				return DaneLicencyjneGT.OdszyfrujZeStrumienia(strumien);
			}
		}

		protected override IDaneLicencyjne TworzNoweDaneLicencyjne()
		{
			return DaneLicencyjneGT.TworzNoweDaneLicencyjne();
		}

		/// <summary>
		/// Uprawnienia do wersji daje wersja uprawnień licencji (ustawiana aktywacją), o ile dane
		/// licencyjne są poprawne i nie minął termin demo ani aktywacji.
		/// </summary>
		public override bool CzyPosiadaUprawnieniaDoWersji(string connectionString, int idWersji)
		{
			var dane = (DaneLicencyjneGT)OdczytajLicencjeZBazyDanych(connectionString);
			switch (dane.SprawdzStatusLicencji())
			{
				case StatusLicencji.BledneDane:
				case StatusLicencji.DemoPoTerminie:
				case StatusLicencji.NiezarejestrowanyPoTerminie:
					return false;
			}
			return dane.WersjaUprawnien >= idWersji;
		}

		/// <summary>
		/// Stan abonamentu licencji nrLicencji według raportów programów podmiotu o numerze NIP na
		/// serwerze licencji: Aktywny, gdy któryś abonament jest ważny dziś, inaczej Brak.
		/// </summary>
		public override StanAbonamentu SprawdzStanAbonamentu(string nip, string nrLicencji)
		{
			var usluga = new RegistrationVerifierService();
			usluga.Url = Properties.Settings.Default.AdresSerweraLicencji + "RegistrationVerifier";
			ProgramReport2[] raporty = usluga.getProgramReports2(nip.Replace("-", ""));

			ProgramReport2 raport = (raporty ?? new ProgramReport2[0]).FirstOrDefault(r =>
				r.programId == DaneLicencyjneGT.NrForesta && r.licenseCode == nrLicencji);
			if (raport == null || raport.subscriptionInfos == null)
				return StanAbonamentu.Brak;

			return raport.subscriptionInfos.Any(s => s.expirationDate >= DateTime.Today)
				? StanAbonamentu.Aktywny
				: StanAbonamentu.Brak;
		}

		/// <summary>
		/// Rejestruje kod rozszerzenia licencji w usłudze rejestracji. True, gdy usługa go przyjęła.
		/// </summary>
		public override bool ZarejestrujKodRozszerzen(string nrLicencji, string kodRozszerzen)
		{
			// Uwierzytelnienie HTTP Basic tylko wtedy, gdy zasoby podają użytkownika usługi.
			string uzytkownik = Resources.RegistrationExtensionUser;
			var wiazanie = new BasicHttpBinding();
			if (!string.IsNullOrEmpty(uzytkownik))
			{
				wiazanie.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
				wiazanie.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
			}
			var klient = new RegistrationServiceClient(wiazanie,
				new EndpointAddress(Properties.Settings.Default.AdresSerweraLicencji + "RegistrationService"));
			klient.ClientCredentials.UserName.UserName = uzytkownik;
			klient.ClientCredentials.UserName.Password = Resources.RegistrationExtensionPassword;
			try
			{
				response odpowiedz = klient.registerExtension(nrLicencji, kodRozszerzen);
				log.InfoFormat("Rejestracja kodu rozszerzenia: [{0}] {1}", odpowiedz.status, odpowiedz.message);
				return odpowiedz.statusSpecified && odpowiedz.status == status.OK;
			}
			finally
			{
				klient.Abort();
			}
		}
	}
}
