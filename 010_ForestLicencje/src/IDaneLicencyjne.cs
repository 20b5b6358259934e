using System;
using System.Runtime.InteropServices;

namespace Forest.Licencje
{
	[ComVisible(false)]
	public interface IDaneLicencyjne
	{
		Guid IdentyfikatorBazyForesta { get; set; }

		int ZwrocLiczbeStanowisk();
		byte[] ZwrocZaszyfrowaneDane();
		StatusLicencji SprawdzStatusLicencji();
	}
}
