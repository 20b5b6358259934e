/*
 * Holds the two symbol kinds. A displayed character fills one cell, and a control sequence fills
 * none. GrafikaTekstowa2 uses Wyswietlany to move positions along and to measure width.
 */
namespace Forest.FormaterTekstowy
{
	public class ZnakGrafikiTekstowej : ISymbolGrafikiTekstowej
	{
		private readonly string reprezentacja;

		public ZnakGrafikiTekstowej(char character)
		{
			reprezentacja = character.ToString();
		}

		public string Reprezentacja
		{
			get { return reprezentacja; }
		}

		public bool Wyswietlany
		{
			get { return true; }
		}
	}

	public class SekwencjaSterujacaGrafikiTekstowej : ISymbolGrafikiTekstowej
	{
		private readonly string reprezentacja;

		public SekwencjaSterujacaGrafikiTekstowej(string escapeSequence)
		{
			reprezentacja = escapeSequence;
		}

		public string Reprezentacja
		{
			get { return reprezentacja; }
		}

		public bool Wyswietlany
		{
			get { return false; }
		}
	}
}
