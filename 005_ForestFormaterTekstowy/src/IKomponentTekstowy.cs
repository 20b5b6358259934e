/*
 * Defines a positioned text component with size limits and sequences emitted before and after it,
 * which updates itself and draws onto a text surface.
 */
namespace Forest.FormaterTekstowy
{
	public interface IKomponentTekstowy
	{
		int X { get; set; }
		int Y { get; set; }
		int Szerokosc { get; }
		int Wysokosc { get; }
		int MaxSzerokosc { get; set; }
		int MaxWysokosc { get; set; }
		int MinSzerokosc { get; set; }
		int MinWysokosc { get; set; }
		string SekwencjaPrzed { get; set; }
		string SekwencjaPo { get; set; }

		void F_Rysuj(IGrafikaTekstowa g);
		void F_AktualizujKomponent();
	}

}
