namespace Forest.FormaterTekstowy
{
	/// <summary>
	/// Ramka tekstowa wokół komponentu tekstowego.
	/// </summary>
	public interface IRamkaTekstowa : IKomponentTekstowy
	{
	}
}
