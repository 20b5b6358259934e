using System;
using System.Runtime.InteropServices;

namespace Forest.Licencje
{
	/// <summary>
	/// Licencje stanowisk przydzielone bazie Foresta przez Navireo: ich liczba i, dla licencji demo,
	/// data wygaśnięcia. Przechodzi przez remoting synchronizatora, stąd [Serializable].
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	public class InformacjeLicencyjneNavireo
	{
		private readonly int liczbaLicencji;
		private readonly DateTime? dataWygasniecia;

		public InformacjeLicencyjneNavireo(int liczbaLicencji)
		{
			this.liczbaLicencji = liczbaLicencji;
		}

		public InformacjeLicencyjneNavireo(int liczbaLicencji, DateTime dataWygasniecia)
			: this(liczbaLicencji)
		{
			this.dataWygasniecia = dataWygasniecia;
		}

		public int LiczbaLicencji
		{
			get { return liczbaLicencji; }
		}

		/// <summary>
		/// Data wygaśnięcia licencji demo; null dla licencji pełnej.
		/// </summary>
		public DateTime? DataWygasniecia
		{
			get { return dataWygasniecia; }
		}

	}
}
