/*
 * Extends a text component so it can hold child text components.
 */
namespace Forest.FormaterTekstowy
{
	public interface IKontenerKomponentowTekstowych : IKomponentTekstowy
	{
		void F_DodajKomponent(IKomponentTekstowy komponent);
	}
}
