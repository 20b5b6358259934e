/*
 * Lays out cell containers in a fixed grid of rows and columns, stored as components[row, column].
 * A component is added to its cell's container, which is created on first use, and every addition
 * reruns the layout. The layout places cells left to right and rows top to bottom, and it can cap
 * the width of one resizable column when a row is wider than the maximum width. Drawing renders
 * the cells in row order onto a bounded graphic, optionally wrapped in control sequences, and
 * copies the result to the target at the container's position.
 */
using System;
using System.Xml.XPath;

namespace Forest.FormaterTekstowy
{
    /// <summary>
    /// Przechowuje komponenty tekstowe w formie tabeli kontenerów komponentów tekstowych. Umożliwia ułożenie kontenerów komponentów tekstowych według wierszy i kolumn.
    /// </summary>
    public class TabelarycznyKontenerKomponentowTekstowych : KomponentTekstowy, ITabelarycznyKontenerKomponentowTekstowych
    {
        /// <summary>
        /// Inicjuje obiekt tabelarycznego kontenera komponentów tekstowych.
        /// </summary>
        /// <param name="rodzic">Obiekt rodzica komponentu przechowującego komponenty.</param>
        /// <param name="liczbaKolumn">Liczba kolumn tabeli.</param>
        /// <param name="liczbaWierszy">Liczba wierszy tabeli.</param>
        public TabelarycznyKontenerKomponentowTekstowych(KomponentTekstowy rodzic, int liczbaKolumn, int liczbaWierszy) : base(rodzic)
        {
            columns = liczbaKolumn;
            rows = liczbaWierszy;
            components = new IKontenerKomponentowTekstowych[liczbaWierszy, liczbaKolumn];
            // By default the last column is the one narrowed when a row is too wide.
            kolumnaZmieniajacaRozmiar = liczbaKolumn - 1;
        }

        /// <summary>
        /// Inicjuje obiekt tabelarycznego kontenera komponentów tekstowych.
        /// </summary>
        /// <param name="parent">Obiekt rodzica komponentu przechowującego komponenty.</param>
        /// <param name="navigable">Definicja komponentu w formacie XML.</param>
        internal TabelarycznyKontenerKomponentowTekstowych(IKomponentTekstowy parent, IXPathNavigable navigable) : base(parent, navigable)
        {
            XPathNavigator navigator = navigable.CreateNavigator();

            if (navigator.LocalName != "layout")
            {
                throw new Exception("Not a layout");
            }

            // Both attributes are required. The grid array is sized from them, so the row and
            // component children must not outnumber them.
            rows = navigator.SelectSingleNode("@rows").ValueAsInt;
            columns = navigator.SelectSingleNode("@columns").ValueAsInt;

            
            XPathNavigator resizableColumnAttr = navigator.SelectSingleNode("@resizableColumn");

            // When @resizableColumn is absent, the last column is used, the same as in the other
            // constructor.
            kolumnaZmieniajacaRozmiar = resizableColumnAttr == null ? columns - 1 : resizableColumnAttr.ValueAsInt;

            components = new IKontenerKomponentowTekstowych[rows, columns];

            // Row and component elements are matched by name in the formatter namespace. Each
            // component element is one cell, and its position within the row gives the column
            // index.
            XPathNodeIterator rowNodes = navigator.SelectChildren("row", "http://www.insert.com.pl/TextPrintFormatter");
            int rowIndex = 0;
            while (rowNodes.MoveNext())
            {
                XPathNodeIterator columnNodes = rowNodes.Current.SelectChildren("component", "http://www.insert.com.pl/TextPrintFormatter");
                int colIndex = 0;
                while (columnNodes.MoveNext())
                {
                    XPathNavigator componentContainerNode = columnNodes.Current.Clone();
                    // Every child node of a component element is created through the element
                    // factory and added to the same cell, so one cell can hold several components.
                    if (componentContainerNode.MoveToFirstChild())
                    {
                        do
                        {
                            IKomponentTekstowy komponent = DostawcaFabrykiElementowWydruku.FabrykaElementow.StworzKomponent(this, componentContainerNode.Clone());
                            this.F_DodajKomponent(komponent, colIndex, rowIndex);
                        }
                        while (componentContainerNode.MoveToNext());
                    }

                    colIndex++;
                }

                rowIndex++;
            }
            // Runs the layout once more after loading; it has also run after each added component.
            F_AktualizujKomponent();
        }

        public IKontenerKomponentowTekstowych[,] Komponenty
        {
            get { return components; }
        }
        readonly int columns;
        readonly int rows;
        readonly IKontenerKomponentowTekstowych[,] components;
        readonly int kolumnaZmieniajacaRozmiar;

        /// <summary>
        /// Dodaje komponent tekstowy do kontenera.
        /// </summary>
        /// <param name="komponent">Komponent tekstowy.</param>
        /// <param name="x">Indeks kolumny.</param>
        /// <param name="y">Indeks wiersza.</param>
        public void F_DodajKomponent(IKomponentTekstowy komponent, int x, int y)
        {
            // Indexing is [y, x], row first, which is the reverse of the parameter order.
            bool noContainerExists = (components[y, x]) == null;
            if (noContainerExists)
            {
                IKontenerKomponentowTekstowych kontener = DostawcaFabrykiElementowWydruku.FabrykaElementow.StworzKontenerKomponentowTekstowych(this);
                components[y, x] = kontener;
            }
            
            components[y, x].F_DodajKomponent(komponent);
            F_AktualizujKomponent();
        }

        /// <summary>
        /// Kopiuje zawartość tabelarycznego kontenera komponentów tekstowych do grafiki tekstowej.
        /// </summary>
        /// <param name="g">Grafika tekstowa.</param>
        public override void F_Rysuj(IGrafikaTekstowa g)
        {
            GrafikaTekstowa2 rysowanki = new GrafikaTekstowa2();
            if (!string.IsNullOrEmpty(sekwencjaPrzed))
            {
                rysowanki.F_RysujNa(0, 0, new SekwencjaSterujacaGrafikiTekstowej(sekwencjaPrzed));
            }

            rysowanki.SzerokoscWycinka = maxWidth;
            rysowanki.WysokoscWycinka = maxHeight;

            for (int wiersz = 0; wiersz < rows; wiersz++)
            {
                for (int kolumna = 0; kolumna < columns; kolumna++)
                {
                    IKomponentTekstowy komponent = components[wiersz,kolumna];
                    if (komponent != null)
                    {
                        komponent.F_Rysuj(rysowanki);
                    }
                }
            }

            if (!string.IsNullOrEmpty(sekwencjaPo))
            {
                // The closing sequence goes at the bottom-right cell of the laid-out area, using
                // the width and height from the last layout.
                rysowanki.F_RysujNa(width - 1, height - 1, new SekwencjaSterujacaGrafikiTekstowej(sekwencjaPo));
            }

            rysowanki.F_KopiujDo(left, top, g);
        }


        private bool updating;
        /// <summary>
        /// Aktualizuje dane obiektu tabelarycznego kontenera komponentów tekstowych.
        /// </summary>
        public override void F_AktualizujKomponent()
        {
            // While a layout is running, the flag makes any further call return at once, so
            // setting child positions and widths cannot restart it.
            if (!updating)
            {
                updating = true;
                int rowTop = 0;
                width = 0;

                for (int wiersz = 0; wiersz < rows; wiersz++)
                {
                    int colLeft = 0;
                    int rowHeight = 0;

                    for (int kolumna = 0; kolumna < columns; kolumna++)
                    {
                        IKomponentTekstowy komponent = components[wiersz,kolumna];

                        if (komponent != null)
                        {
                            // Null cells take no width, so later cells in the row shift left into
                            // the gap. The row is as tall as its tallest cell.
                            komponent.X = colLeft;
                            komponent.Y = rowTop;

                            colLeft += komponent.Szerokosc;
                            rowHeight = Math.Max(rowHeight, komponent.Wysokosc);
                        }
                    }

                    if (colLeft > maxWidth && components[wiersz, this.kolumnaZmieniajacaRozmiar] != null)
                    {
                        // An empty cell here is null, so such a row is left as it is.
                        IKomponentTekstowy kolumnaZmieniajacaRozmiar = components[wiersz, this.kolumnaZmieniajacaRozmiar];
                        // stala is the total width of the other cells in the row. Example:
                        // maxWidth 40 and widths 10, 15 and a resizable 25 give colLeft 50, stala
                        // 25 and maks 15. That cell's MaxSzerokosc becomes 15, or stays lower if
                        // it is already below 15. A zero MaxSzerokosc counts as unset. With
                        // maxWidth 0, maks is never positive, so nothing is capped.
                        int stala = colLeft - kolumnaZmieniajacaRozmiar.Szerokosc;
                        int maks = maxWidth - stala;
                        if (maks > 0)
                        {
                            if (kolumnaZmieniajacaRozmiar.MaxSzerokosc == 0)
                            {
                                kolumnaZmieniajacaRozmiar.MaxSzerokosc = maks;
                            }
                            else
                            {
                                kolumnaZmieniajacaRozmiar.MaxSzerokosc = Math.Min(maks, kolumnaZmieniajacaRozmiar.MaxSzerokosc);
                            }
                        }
                        
                    }

                    // The width uses colLeft from before any cap, so the cap set above does not
                    // reduce the width in this pass.
                    width = Math.Max(width, colLeft);
                    rowTop += rowHeight;
                }
                // Height is the sum of all row heights. The base update runs with the new width
                // and height before the flag is cleared.
                height = rowTop;

                base.F_AktualizujKomponent();
                updating = false;
            }
        }
    }
}
