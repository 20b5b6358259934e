namespace Forest.FormaterTekstowy
{
	/// <summary>
	/// Komórka tabeli tekstowej: etykieta w ramce.
	/// </summary>
	public interface IKomorkaTabeliTekstowej : IKomponentTekstowy
	{
	}
}
