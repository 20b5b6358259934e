using System;
using System.Runtime.InteropServices;

namespace Forest.Licencje
{
	[ComVisible(false)]
	public interface IManagerLicencji
	{
		WersjaSprintaEnum WersjaSprinta { get; }

		void ZmienLicencjeWBazieDanych(IDaneLicencyjne daneLicencyjne, string connectionString);
		IDaneLicencyjne OdczytajLicencjeZBazyDanych(string connectionString);

		WynikSprawdzaniaMozliwosciSynchronizacji SprawdzMozliwoscSynchronizacji(string connectionString, bool czyNexo,
		                                                                        params object[] parametry);

		void AktualizujDaneLicencyjneDoBiezacejWersji(string connectionString);

		/// <summary>
		/// Wykonuje aktywację systemu online.
		/// </summary>
		OdpowiedzSerweraLicencji AktywujOnline<T>(T dane);

		int SprawdzMozliwoscUruchomienia(string connectionString, string nazwaBazy, out Exception e);

		void ZwolnijPolaczenie();

		bool CzyPosiadaUprawnieniaDoWersji(string connectionString, int idWersji);

		string BrakUprawnienDoWersjiKomunikat(string connectionString, int idWersji, string funkcjonalnosc, bool skrocony);

		StanAbonamentu SprawdzStanAbonamentu(string nip, string nrLicencji);

		bool ZarejestrujKodRozszerzen(string nrLicencji, string kodRozszerzen);

		void InicjalizujDaneLicencyjne(string connectionString);
	}
}
