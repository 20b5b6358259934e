// Stands in for the licence-key decoder of the licence maker (keys and extension codes are
// issued and verified by the maker's licence server; the key format is not part of this code).
// It decodes nothing: every key and every extension code is refused with LicencjaException, so a
// licence data set that carries a key never passes the checks of DaneLicencyjneGT.
using System;
using System.Runtime.InteropServices;

namespace Forest.Licencje
{
	[ComVisible(false)]
	public class Licencja
	{
		public Licencja(string numer)
		{
			throw new LicencjaException("Nie można zweryfikować klucza licencyjnego: " + (numer ?? "(brak)"));
		}

		public int IdProgramu { get; }
		public long Nip { get; }
		public DateTime? DataRejestracji { get; }
		public int NrLicencji { get; }
		public int IdWersjiProgramu { get; }
	}

	[ComVisible(false)]
	public class RozszerzenieLiczbyStanowisk
	{
		public RozszerzenieLiczbyStanowisk(string numerKodu)
		{
			throw new LicencjaException("Nie można zweryfikować kodu rozszerzenia: " + (numerKodu ?? "(brak)"));
		}

		public int IdProgramu { get; }
		public int LiczbaStanowisk { get; }
	}
}
