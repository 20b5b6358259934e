/*
 * Defines a character-grid drawing surface where text and single characters are drawn at x,y
 * positions, copied onto another surface, cut into row fragments and rendered to a string.
 */
namespace Forest.FormaterTekstowy
{
	public interface IGrafikaTekstowa
	{
		string ZnakNowejLinii { get; set; }
		char ZnakSpacji { get; set; }
		int Szerokosc { get; }
		int Wysokosc { get; }

		int SzerokoscWycinka
		{
			get; set;
		}

		int WysokoscWycinka
		{
			get; set;
		}

		void F_RysujNa(int x, int y, string text);
		void F_RysujNa(int x, int y, char character);
		void F_KopiujDo(int x, int y, IGrafikaTekstowa destination);
		IGrafikaTekstowa F_Fragment(int startingRow, int length);
		string F_JakoString();
	}
}
