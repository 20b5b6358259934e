namespace Forest.FormaterTekstowy
{
	/// <summary>
	/// Kontener komponentów tekstowych ułożonych w wiersze i kolumny.
	/// </summary>
	public interface ITabelarycznyKontenerKomponentowTekstowych : IKomponentTekstowy
	{
	}
}
