/*
 * Defines the cell settings of a text table, whose width, height limit, alignment and frame flags
 * are nullable, together with the text alignment options.
 */
namespace Forest.FormaterTekstowy
{
	public interface IUstawieniaKomorkiTabeliTekstowej
	{
		#region Properties

		int? Szerokosc { get; set; }
		int? MaksymalnaWysokosc { get; set; }
		WyrownanieTekstu? WyrownanieTekstu { get; set; }
		FlagiRamki? FlagiRamki { get; set; }
		string SekwencjaSterujacaPrzed { get; set; }
		string SekwencjaSterujacaPo { get; set; }

		#endregion

		#region Public methods

		/// <summary>
		/// Combines these settings with another set and returns the resulting settings object.
		/// </summary>
		IUstawieniaKomorkiTabeliTekstowej Polacz(IUstawieniaKomorkiTabeliTekstowej inna);

		#endregion
	}

	public enum WyrownanieTekstu
	{
		DoLewej,
		DoSrodka,
		Wyjustowany,
		DoPrawej,
	}
}
