/*
 * Builds a text label from an XML node and lays its text out inside width and height bounds. The
 * constructor turns the node's text into single-character symbols, with whitespace stored as null
 * separators, and turns escape elements into control sequences. It then lays the label out at
 * once. Layout splits the symbols into words and wraps them greedily into rows. Each row is drawn
 * aligned into a private graphics, which is padded to the minimum size and framed by the before
 * and after sequences. F_Rysuj only copies that graphics, so the layout has to be rebuilt whenever
 * a setting changes.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Forest.FormaterTekstowy {
	public class EtykietaTekstowaZKodamiSterujacymi : KomponentTekstowy, IEtykietaTekstowa
	{
		/// <summary>
		/// Stays at the enum's default value when the node has no align attribute.
		/// </summary>
		private WyrownanieTekstu textAlignment;

		/// <summary>
		/// Pojedyncza sekwencja tekstowa. Albo znak tekstu, albo znak sterowania.
		/// </summary>
		private readonly List<ISymbolGrafikiTekstowej> symbole = new List<ISymbolGrafikiTekstowej>();

		/// <summary>
		/// Przechowuje wyrenderowaną grafikę w środku.
		/// </summary>
		private GrafikaTekstowa2 innerGraphics = new GrafikaTekstowa2();
		
		/// <summary>
		/// Tworzy nowy komponent tekstowy.
		/// </summary>
		public EtykietaTekstowaZKodamiSterujacymi(IKomponentTekstowy parent, IXPathNavigable node)
			: base(parent, node)
		{
			XPathNavigator navigator = node.CreateNavigator();
			XPathNavigator textAlignmentProperty = navigator.SelectSingleNode("@align");
			if (textAlignmentProperty != null)
				textAlignment = (WyrownanieTekstu)Enum.Parse(typeof(WyrownanieTekstu), textAlignmentProperty.Value);

			// Only direct children are visited; elements other than escape are ignored, and an
			// escape element must carry a value attribute.
			if (navigator.MoveToFirstChild())
			{
				do
				{
					if (navigator.NodeType == XPathNodeType.Text)
					{
						string text = navigator.Value;
						foreach (char ch in text)
						{
							symbole.Add(char.IsWhiteSpace(ch)
							            	? null
							            	: new ZnakGrafikiTekstowej(ch));
						}
					}
					else if (navigator.LocalName == "escape")
					{
						string escValue = SekwencjeSterujace.Unescape(navigator.SelectSingleNode("@value").Value);
						symbole.Add(new SekwencjaSterujacaGrafikiTekstowej(escValue));
					}
				} while (navigator.MoveToNext());
			}

			// Lays out once here so the width and height are valid as soon as the label exists.
			F_AktualizujKomponent();
		}

		/// <summary>
		/// Przyrównanie tekstu do prawej, środka lub lewej
		/// </summary>
		public WyrownanieTekstu WyrownanieTekstu
		{
			get { return textAlignment; }
			set
			{
				textAlignment = value;
				// The alignment changes every rendered row, so the whole layout is rebuilt.
				F_AktualizujKomponent();
			}
		}

		public override void F_AktualizujKomponent()
		{
			List<List<ISymbolGrafikiTekstowej>> words = SplitTokens();

			// reset inner graphics
			innerGraphics = new GrafikaTekstowa2();

			// Drawn before the text so the sequence comes ahead of the first character in cell
			// 0,0. It is not displayed, so it adds no width.
			if (sekwencjaPrzed != null)
				innerGraphics.F_RysujNa(0, 0, new SekwencjaSterujacaGrafikiTekstowej(sekwencjaPrzed));

			RenderBoundedText(words);

			// Size is taken before the after-sequence is drawn, so that sequence lands in the
			// bottom-right cell behind the last character.
			width = innerGraphics.Szerokosc;
			height = innerGraphics.Wysokosc;

			if (SekwencjaPo != null)
				innerGraphics.F_RysujNa(width - 1, height - 1, new SekwencjaSterujacaGrafikiTekstowej(sekwencjaPo));

			base.F_AktualizujKomponent();
		}

		/// <summary>
		/// Dzieli tekst na wiele słów.
		/// </summary>
		private List<List<ISymbolGrafikiTekstowej>> SplitTokens()
		{
			// Runs of nulls collapse into one break, and control sequences stay inside the word
			// next to them: "ab  c" gives [a,b] and [c].
			List<List<ISymbolGrafikiTekstowej>> words = new List<List<ISymbolGrafikiTekstowej>>();

			List<ISymbolGrafikiTekstowej> word = new List<ISymbolGrafikiTekstowej>();
			foreach (var symbol in symbole)
			{
				if (symbol != null)
					word.Add(symbol);
				else if (word.Count > 0)
				{
					words.Add(word);
					word = new List<ISymbolGrafikiTekstowej>();
				}
			}

			if (word.Count > 0)
				words.Add(word);

			return words;
		}

		/// <summary>
		/// Displayed symbols and nulls count one cell each, and control sequences count zero, so
		/// "a", then a control sequence, then "b" measures 2.
		/// </summary>
		private static int GetWordLength(IList<ISymbolGrafikiTekstowej> word)
		{
			int sum = 0;
			foreach (var symbol in word)
			{
				if (symbol == null || symbol.Wyswietlany)
					sum++;
			}
			return sum;
		}

		
		/// <summary>
		/// Wraps greedily. A zero max width or max height means unbounded, and words that fall past
		/// the last allowed row are dropped.
		/// </summary>
		private void RenderBoundedText(List<List<ISymbolGrafikiTekstowej>> wordsList)
		{
			int row = 0;
			List<ISymbolGrafikiTekstowej> line = new List<ISymbolGrafikiTekstowej>();

			int actualMaxWidth = maxWidth != 0 ? maxWidth : int.MaxValue;
			int actualMaxHeight = maxHeight != 0 ? maxHeight : int.MaxValue;

			while (wordsList.Count > 0 && row < actualMaxHeight)
			{
				var word = wordsList[0];
				// The fit test counts every symbol already in the line, while the word is measured
				// in cells. With width 5, the line "ab " plus "cd" makes 5, which fits.
				if (line.Count + GetWordLength(word) <= actualMaxWidth)
				{
					line.AddRange(word);
					// A separator is added only while room remains, so a full row gets no trailing
					// space.
					if(GetWordLength(line) < actualMaxWidth)
						line.Add(null); // white space
					wordsList.RemoveAt(0);
				}
				else
				{
					// A word wider than the whole row is split. At width 4, on an empty row,
					// "abcdef" renders "abcd" and puts "ef" first in the queue.
					if (GetWordLength(word) > actualMaxWidth)
					{
						int lengthToFit = actualMaxWidth - line.Count;
						List<ISymbolGrafikiTekstowej> wordPart1 = new List<ISymbolGrafikiTekstowej>();
						int index = 0;
						int thresholdLeft = lengthToFit;
						// Control symbols are copied without using up room, so they stay in the
						// first part.
						while (thresholdLeft > 0)
						{
							ISymbolGrafikiTekstowej symbol = word[index++];
							wordPart1.Add(symbol);
							if (symbol.Wyswietlany)
								thresholdLeft--;
						}
						
						List<ISymbolGrafikiTekstowej> wordPart2 = word.GetRange(index, word.Count - index);

						line.AddRange(wordPart1);
						wordsList.RemoveAt(0);
						wordsList.Insert(0, wordPart2);
					}
					// The row is flushed in both cases. A word that merely doesn't fit is left in
					// the queue and moves to the next row unchanged.
					RenderLine(row, line);
					line = new List<ISymbolGrafikiTekstowej>();
					row++;
				}
			}

			if (row < actualMaxHeight)
				RenderLine(row, line);

			// Padding draws one space symbol in the last required row or column, which stretches
			// the graphics to the minimum size.
			if (minHeight > 0 && innerGraphics.Wysokosc < minHeight)
				innerGraphics.F_RysujNa(0, minHeight - 1, innerGraphics.ZnakSpacji);

			if (minWidth > 0 && innerGraphics.Szerokosc < minWidth)
				innerGraphics.F_RysujNa(minWidth - 1, 0, innerGraphics.ZnakSpacji);
		}

		/// <summary>
		/// Renderuje pojedynczą linię w grafikę tekstową.
		/// </summary>
		private void RenderLine(int lineNumber, List<ISymbolGrafikiTekstowej> line)
		{
			// trim to the left
			while (line.Count > 0 && line[0] == null)
				line.RemoveAt(0);

			// trim to the right
			while (line.Count > 0 && line[line.Count - 1] == null)
				line.RemoveAt(line.Count - 1);

			// Measured after the edge nulls are trimmed, so alignment works on the visible content
			// only.
			int textLength = GetWordLength(line);

			// Short rows are widened to the minimum width: text 4 with minWidth 10 leaves 6
			// padding cells.
			int length = Math.Max(textLength, minWidth);

			List<ISymbolGrafikiTekstowej> spaces;

			int spacesCount = length - textLength;
			switch (textAlignment)
			{
				case Forest.FormaterTekstowy.WyrownanieTekstu.DoLewej:
					// Trailing nulls are drawn so the row still spans the full padded width.
					spaces = ListaSpacji(spacesCount);
					innerGraphics.F_RysujNa(0, lineNumber, line);
					innerGraphics.F_RysujNa(textLength, lineNumber, spaces);
					break;
				case Forest.FormaterTekstowy.WyrownanieTekstu.DoPrawej:
					innerGraphics.F_RysujNa(spacesCount, lineNumber, line);
					break;
				case Forest.FormaterTekstowy.WyrownanieTekstu.DoSrodka:
					// Padding splits with the extra cell on the right: text 3 and minWidth 10
					// leave 7, so 3 go left and 4 go right.
					spacesCount = spacesCount / 2;
					spaces = ListaSpacji(length - spacesCount - textLength);
					innerGraphics.F_RysujNa(spacesCount, lineNumber, line);
					innerGraphics.F_RysujNa(spacesCount + textLength, lineNumber, spaces);
					break;
				case Forest.FormaterTekstowy.WyrownanieTekstu.Wyjustowany:
					throw new NotSupportedException("not implemented");
				default:
					return;
			}
		}

		/// <summary>
		/// Zwraca listę spacji
		/// </summary>
		/// <param name="ilosc">Ile wygenerować spacji</param>
		/// <returns>Lista spacji</returns>
		private static List<ISymbolGrafikiTekstowej> ListaSpacji(int ilosc)
		{
			// Null entries are blank cells that GrafikaTekstowa2 writes out as its space
			// character.
			List<ISymbolGrafikiTekstowej> spaces = new List<ISymbolGrafikiTekstowej>();
			for (int i = 0; i < ilosc; i++)
				spaces.Add(null);
			return spaces;
		}

		/// <summary>
		/// Rysuje wystąpienie grafiki na podaną grafikę
		/// </summary>
		/// <param name="g">Grafika docelowa</param>
		public override void F_Rysuj(IGrafikaTekstowa g)
		{
			if (g == null)
				throw new ArgumentNullException("g");

			// Copies the ready graphics at the label's position; no layout happens while drawing.
			innerGraphics.F_KopiujDo(left, top, g);
		}
	}
}
