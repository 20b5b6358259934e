/*
 * Describes a text graphics symbol by its representation and whether it is displayed.
 */
namespace Forest.FormaterTekstowy
{
	public interface ISymbolGrafikiTekstowej
	{
		#region Properties

		string Reprezentacja { get; }
		bool Wyswietlany { get; }

		#endregion
	}
}
