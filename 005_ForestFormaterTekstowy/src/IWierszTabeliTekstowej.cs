namespace Forest.FormaterTekstowy
{
	/// <summary>
	/// Wiersz tabeli tekstowej: komórki ułożone obok siebie.
	/// </summary>
	public interface IWierszTabeliTekstowej : IKomponentTekstowy
	{
	}
}
