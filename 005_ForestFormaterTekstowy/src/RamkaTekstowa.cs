using System;

namespace Forest.FormaterTekstowy {
	/// <summary>
	/// Zapewnia obramowanie wokół komponentu tekstowego.
	/// </summary>
	public class RamkaTekstowa : KomponentTekstowy, IRamkaTekstowa
	{

		private readonly IKomponentTekstowy komponent;

		/// <summary>
		/// Udostępnia właściwość pobierającą komponent tekstowy otoczony ramką.
		/// </summary>
		public IKomponentTekstowy Komponent
		{
			get { return komponent; }
		}

		private readonly FlagiRamki flagi;

		/// <summary>
		/// Udostępnia właściwość pobierającą flagi ramki informujące jakie krawędzie mają się pojawić wokół komponentu.
		/// </summary>
		public FlagiRamki Flagi
		{
			get { return flagi; }
		}

		/// <summary>
		/// Tworzy nową ramkę tekstową dla podanego komponentu.
		/// </summary>
		public RamkaTekstowa(IKomponentTekstowy komponent, FlagiRamki flagi)
			: this(null, komponent, flagi)
		{
		}

		/// <summary>
		/// Tworzy nową ramkę tekstową dla podanego komponentu.
		/// </summary>
		public RamkaTekstowa(KomponentTekstowy rodzic, IKomponentTekstowy komponent, FlagiRamki flagi)
			: base(rodzic)
		{
			if (komponent == null)
				throw new ArgumentNullException("komponent");

			this.komponent = komponent;
			this.flagi = flagi;
			Setup();
		}

		private GrafikaTekstowa2 innerGraphics;

		/// <summary>
		/// The component is drawn once here; a component changed afterwards does not show until
		/// Setup runs again.
		/// </summary>
		private void Setup()
		{ 
			// set in-graphics
			innerGraphics = new GrafikaTekstowa2();

			// set width/height
			width = komponent.Szerokosc;
			height = komponent.Wysokosc;

			// set the component position
			komponent.X = komponent.Y = 0;
			if (PosiadaRamke(FlagiRamki.Lewa))
			{
				komponent.X += 1;
				width += 1;
			}
			if (PosiadaRamke(FlagiRamki.Gorna))
			{
				komponent.Y += 1;
				height += 1;
			}
			if (PosiadaRamke(FlagiRamki.Dolna))
				height += 1;
			if (PosiadaRamke(FlagiRamki.Prawa))
				width += 1;

			// draw the border
			BudujRamke();

			// draw the component
			komponent.F_Rysuj(innerGraphics);
		}

		private void BudujRamke()
		{
			if (PosiadaRamke(FlagiRamki.Lewa))
			{
				for (int i = 0; i < height; i++)
					innerGraphics.F_RysujNa(0, i, '|');
			}

			if (PosiadaRamke(FlagiRamki.Gorna))
			{
				for (int i = 0; i < width; i++)
					innerGraphics.F_RysujNa(i, 0, '-');
			}

			if (PosiadaRamke(FlagiRamki.Prawa))
			{
				for (int i = 0; i < height; i++)
					innerGraphics.F_RysujNa(width - 1, i, '|');
			}

			if (PosiadaRamke(FlagiRamki.Dolna))
			{
				for (int i = 0; i < width; i++)
					innerGraphics.F_RysujNa(i, height - 1, '-');
			}

			// Corners are drawn last so that '+' is the last visible symbol in those cells and
			// wins when printed.
			if (PosiadaRamke(FlagiRamki.Lewa | FlagiRamki.Gorna))
				innerGraphics.F_RysujNa(0, 0, '+');
			if (PosiadaRamke(FlagiRamki.Gorna | FlagiRamki.Prawa))
				innerGraphics.F_RysujNa(width - 1, 0, '+');
			if (PosiadaRamke(FlagiRamki.Prawa | FlagiRamki.Dolna))
				innerGraphics.F_RysujNa(width - 1, height - 1, '+');
			if (PosiadaRamke(FlagiRamki.Lewa | FlagiRamki.Dolna))
				innerGraphics.F_RysujNa(0, height - 1, '+');
		}

		private bool PosiadaRamke(FlagiRamki flagiRamki)
		{
			// Flag value 0 asks "no border at all" and is true only when flagi equals Brak;
			// otherwise every requested edge must be set.
			return (flagiRamki == 0) ? (flagi == FlagiRamki.Brak) : ((flagi & flagiRamki) == flagiRamki);
		}

		/// <summary>
		/// Rysuje wystąpienie grafiki na podaną grafikę
		/// </summary>
		/// <param name="g">Grafika docelowa</param>
		public override void F_Rysuj(IGrafikaTekstowa g)
		{
			if (g == null)
				throw new ArgumentNullException("g");

			innerGraphics.F_KopiujDo(left, top, g);
		}
		public override int MinWysokosc
		{
			get { return base.MinWysokosc; }
			set
			{
				base.MinWysokosc = value;
				AktualizujMinWysokoscKomponentu();
			}
		}

		/// <summary>
		/// The minimum height given counts the border rows, so those are taken off before it goes
		/// to the component. Example: minimum 5 with top and bottom edges gives the component 3.
		/// </summary>
		private void AktualizujMinWysokoscKomponentu()
		{
			int adjustment = 0;
			if (PosiadaRamke(FlagiRamki.Gorna))
				adjustment--;
			if (PosiadaRamke(FlagiRamki.Dolna))
				adjustment--;
			int finalMinHeight = minHeight + adjustment;
			if (finalMinHeight < 0)
				finalMinHeight = 0;
			komponent.MinWysokosc = finalMinHeight;
			Setup();
		}
	}
}
