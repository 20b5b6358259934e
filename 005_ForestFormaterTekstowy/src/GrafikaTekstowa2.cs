using System;
using System.Collections.Generic;
using System.Text;

namespace Forest.FormaterTekstowy {
	/// <summary>
	/// Udostępnia operacje rysowania na grafice tekstowej.
	/// </summary>
	public class GrafikaTekstowa2 : IGrafikaTekstowa
	{
		/// <summary>
		/// Typ listy znaków tekstowych (Akapit tekstu + znaki sterujące).
		/// </summary>
		private class ListaSymboli : List<ISymbolGrafikiTekstowej>
		{
			/// <summary>
			/// Zwraca połączone reprezentacje wszystkich symboli z listy.
			/// </summary>
			/// <returns>Ciąg znaków złożony z reprezentacji symboli.</returns>
			public override string ToString()
			{
				StringBuilder result = new StringBuilder();
				foreach (var symbol in this)
				{
					if(symbol != null)
						result.Append(symbol.Reprezentacja);
				}
				return result.ToString();
			}

			/// <summary>
			/// Zwraca informację czy lista zawiera choć jeden znak wyświetlany na ekranie.
			/// </summary>
			/// <returns>Flaga oznaczająca czy na liście znajduje się widoczny znak lub null</returns>
			public bool ZawieraZnakWyswietlany()
			{
				foreach (var symbol in this) {
					if (symbol == null || symbol.Wyswietlany)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Typ linii tekstu skłądającej się z listy znaków.
		/// </summary>
		private class LiniaTekstowa : List<ListaSymboli>
		{
			/// <summary>
			/// Zwraca ciąg tekstowy złożony z kolejnych pozycji linii.
			/// </summary>
			/// <returns>Ciąg tekstowy linii</returns>
			public override string ToString()
			{
				StringBuilder result = new StringBuilder();
				foreach (var symbol in this)
				{
					if (symbol != null)
						result.Append(symbol.ToString());
					else
						result.Append(" ");
				}
				return result.ToString();
			}

			/// <summary>
			/// Zwraca szerokość linii tekstowej.
			/// </summary>
			/// <returns>Szerokość linii licząc do ostatniego widocznego znaku</returns>
			public int SzerokoscLinii()
			{
				// Width runs to the last cell that holds a visible symbol or space; trailing cells
				// with only control sequences are not counted. If the line has no cells it reports
				// 0.
				int rowLen = Count - 1;

				while (rowLen > 0 && !this[rowLen].ZawieraZnakWyswietlany())
					rowLen--;

				return rowLen + 1;
			}
		}

		/// <summary>
		/// Typ odpowiadający tablicy dwuwymiarowej (macierzy) zawierającej znaki znaków.
		/// </summary>
		private class MacierzTekstowa : List<LiniaTekstowa>
		{
			public MacierzTekstowa()
			{ }

			public MacierzTekstowa(IEnumerable<LiniaTekstowa> collection): base(collection)
			{ }

			/// <summary>
			/// Zwraca reprezentację tekstową macierzy.
			/// </summary>
			/// <returns>Tekstowa reprezentacja macierzy</returns>
			public override string ToString()
			{
				List<string> result = new List<string>();

				foreach (var symbols in this)
				{
					if (symbols != null)
						result.Add(symbols.ToString());
					else
						result.Add("");
				}

				return String.Join("\n", result.ToArray());
			}
		}

		private MacierzTekstowa linie = new MacierzTekstowa();

		private int szerokosc;
		private int wysokosc;

		private string znakNowejLinii = "\r\n";
		/// <summary>
		/// Udostępnia właściwość pobierającą i ustawiającą znak nowej linii.
		/// Domyślny znak '\r\n'
		/// </summary>
		public string ZnakNowejLinii
		{
			get { return znakNowejLinii; }
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				znakNowejLinii = value;
			}
		}

		private char znakSpacji = ' ';
		/// <summary>
		/// Udostępnia właściwość pobierającą i ustawiającą znak spacji.
		/// Domyślny znak ' '
		/// </summary>
		public char ZnakSpacji
		{
			get { return znakSpacji; }
			set { znakSpacji = value; }
		}

		/// <summary>
		/// Udostępnia właściwość pobierającą szerokość grafiki tekstowej liczoną do ostatniego wyświetlanego znaku.
		/// </summary>
		public int Szerokosc
		{
			get { return szerokosc; }
		}

		/// <summary>
		/// Udostępnia właściwość pobierającą wysokość grafiki tekstowej w liniach.
		/// </summary>
		public int Wysokosc
		{
			get { return wysokosc; }
		}

		private int szerokoscWycinka;
		/// <summary>
		/// Udostępnia właściwość pobierającą i ustawiającą szerokość wycinka grafiki tekstowej.
		/// </summary>
		public int SzerokoscWycinka
		{
			get { return szerokoscWycinka; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");
				szerokoscWycinka = value;
			}
		}

		private int wysokoscWycinka;
		/// <summary>
		/// Udostępnia właściwość pobierającą i ustawiającą wysokść wycinka grafiki tekstowej.
		/// </summary>
		public int WysokoscWycinka
		{
			get { return wysokoscWycinka; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value");

				wysokoscWycinka = value;
			}
		}

		/// <summary>
		/// Rysuje podany napis na grafice tekstowej na zadanej pozycji.
		/// </summary>
		/// <param name="x">Pozycja startowa akapitu na osi x</param>
		/// <param name="y">Pozycja startowa akapitu na osi y</param>
		/// <param name="text">Ciąg napisowy do narysowania</param>
		public void F_RysujNa(int x, int y, string text)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			if (x < 0)
				throw new ArgumentOutOfRangeException("x");
			if (y < 0)
				throw new ArgumentOutOfRangeException("y");

			for (int i = 0; i < text.Length; i++)
				F_RysujNa(x + i, y, text[i]);
		}

		/// <summary>
		/// Rysuje podany znak na grafice tekstowej na zadanej pozycji x, y
		/// </summary>
		/// <param name="x">Pozycja startowa akapitu na osi x</param>
		/// <param name="y">Pozycja startowa akapitu na osi y</param>
		/// <param name="character">Znak do narysowania na grafice tekstowej</param>
		public void F_RysujNa(int x, int y, char character)
		{
			ISymbolGrafikiTekstowej symbol = new ZnakGrafikiTekstowej(character);
			F_RysujNa(x, y, symbol);
		}

		/// <summary>
		/// Rysuje podany symbol grafiki tekstowej na zadanej pozycji.
		/// </summary>
		/// <param name="x">Pozycja startowa akapitu na osi x</param>
		/// <param name="y">Pozycja startowa akapitu na osi y</param>
		/// <param name="symbol">Znak grafiki tekstowej</param>
		public void F_RysujNa(int x, int y, ISymbolGrafikiTekstowej symbol)
		{
			if (x < 0)
				throw new ArgumentOutOfRangeException("x");
			if (y < 0)
				throw new ArgumentOutOfRangeException("y");

			// A clip size of 0 means no clipping; symbols drawn outside the clip area are dropped
			// silently.
			int width = szerokoscWycinka > 0 ? szerokoscWycinka : int.MaxValue;
			int height = wysokoscWycinka > 0 ? wysokoscWycinka : int.MaxValue;

			if (x >= width || y >= height)
				return;
			
			// Rows and cells are created as needed, so drawing far out leaves empty cells in
			// between that print as spaces.
			while (linie.Count <= y)
				linie.Add(new LiniaTekstowa());
			wysokosc = linie.Count;

			LiniaTekstowa row = linie[y];

			while (x >= row.Count)
				row.Add(new ListaSymboli());

			row[x].Add(symbol);

			// Width is recalculated over all rows after every symbol, so a long draw loop costs
			// time in proportion to the grid size.
			ObliczSzerokosc();
		}

		private void ObliczSzerokosc()
		{
			int mw = 0;
			foreach (LiniaTekstowa row in linie)
				mw = Math.Max(mw, row.SzerokoscLinii());

			szerokosc = mw;
		}

		/// <summary>
		/// Kopiuje zawartość grafiki tekstowej do innej grafiki tekstowej w określonej pozycji.
		/// </summary>
		/// <param name="x">Pozycja startowa akapitu na osi x</param>
		/// <param name="y">Pozycja startowa akapitu na osi y</param>
		/// <param name="destination">Docelowa grafika tekstowa</param>
		public void F_KopiujDo(int x, int y, IGrafikaTekstowa destination)
		{
			if (x < 0)
				throw new ArgumentOutOfRangeException("x");
			if (y < 0)
				throw new ArgumentOutOfRangeException("y");
			if (destination == null)
				throw new ArgumentNullException("destination");

			// Only another GrafikaTekstowa2 can receive a copy, because the per-cell symbol lists
			// are copied one by one.
			if (destination is GrafikaTekstowa2)
			{
				GrafikaTekstowa2 dest = destination as GrafikaTekstowa2;

				for (int i = 0; i < linie.Count; i++)
				{
					var row = linie[i];
					for (int j = 0; j < row.Count; j++)
					{
						// Every symbol is copied in order, including hidden ones, so the last
						// visible symbol drawn at a position is the one that shows on top.
						foreach (var symbol in row[j])
							dest.F_RysujNa(x + j, y + i, symbol);
					}
				}
			}
			else
			{
				throw new InvalidOperationException("Invalid destination");
			}
		}

		/// <summary>
		/// Zwraca fragment grafiki tekstowej jako nową grafikę tekstową.
		/// </summary>
		/// <param name="startingRow">Rząd od którego fragment musi się zaczynać</param>
		/// <param name="length">Długość wycinka od pozycji startowej</param>
		/// <returns>Grafika tekstowa będąca wycinkiem bieżącej grafiki</returns>
		public IGrafikaTekstowa F_Fragment(int startingRow, int length)
		{
			if (startingRow < 0)
				throw new ArgumentOutOfRangeException("startingRow");
			if (length < 0)
				throw new ArgumentOutOfRangeException("length");

			// The new fragment shares the row objects with this grid, so drawing later into either
			// may change both. GetRange throws if the range goes past the last row.
			GrafikaTekstowa2 fragment = new GrafikaTekstowa2
			{
				linie = new MacierzTekstowa(linie.GetRange(startingRow, length))
			};

			fragment.ObliczSzerokosc();
			fragment.wysokosc = length;

			return fragment;
		}

		/// <summary>
		/// Zwraca grafikę tekstową jako napis. Z każdej pozycji brany jest ostatnio narysowany znak wyświetlany wraz ze znakami sterującymi.
		/// </summary>
		/// <returns>Grafika tekstowa jako napis</returns>
		public string F_JakoString()
		{
			List<string> result = new List<string>();
			foreach (var row in linie)
			{
				StringBuilder rowSb = new StringBuilder();
				foreach (var symbolsList in row)
				{
					ListaSymboli cleaned = Czysc(symbolsList);
					// A cell that exists but is empty prints as a space so the following columns
					// keep their place.
					if (cleaned.Count == 0)
						rowSb.Append(znakSpacji);
					else
					{
						foreach(ISymbolGrafikiTekstowej symbol in cleaned)
						{
							if (symbol == null)
								rowSb.Append(znakSpacji);
							else
								rowSb.Append(symbol.Reprezentacja);
						}
					}
				}
				result.Add(rowSb.ToString());
			}

			return String.Join(znakNowejLinii, result.ToArray());
		}

		/// <summary>
		/// Scanning from the end, keeps only the last visible symbol or null in the cell but every
		/// control sequence, in their original order.
		/// </summary>
		private ListaSymboli Czysc(ListaSymboli listaSymboli)
		{
			bool stopAdd = false;
			ListaSymboli result = new ListaSymboli();
			for (int i = listaSymboli.Count - 1; i >= 0; i--)
			{
				ISymbolGrafikiTekstowej symbol = listaSymboli[i];
				if (symbol == null || symbol.Wyswietlany)
				{
					if (!stopAdd)
						result.Insert(0, symbol);
					stopAdd = true;
				}
				else
				{
					result.Insert(0, symbol);
				}
			}
			return result;
		}

		/// <summary>
		/// Draws the symbols one after another; only visible symbols and nulls move to the next
		/// column, so a control sequence shares a cell with the next character.
		/// </summary>
		public void F_RysujNa(int x, int y, List<ISymbolGrafikiTekstowej> list)
		{
			int spaceSymbols = 0;
			foreach (var symbol in list)
			{
				F_RysujNa(x + spaceSymbols, y, symbol);
				if (symbol == null || symbol.Wyswietlany)
					spaceSymbols += 1;
			}
		}
	}
}
