/*
 * Builds a table from an XML definition in the tf namespace. The constructor reads default cell
 * settings from the table node, then the header's column nodes, then the body's row nodes, and
 * turns each row into an object through the table element factory. Rows are stacked top to bottom
 * as they are read, so the table height is the sum of their heights. Drawing renders every row
 * onto a fresh graphic and copies it at the table's own position.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;


namespace Forest.FormaterTekstowy
{
    /// <summary>
    /// Umożliwia reprezentację obiektu tabeli tekstowej.
    /// </summary>
    public class TabelaTekstowa : KomponentTekstowy, ITabelaTekstowa
    {
        private readonly XmlNamespaceManager namespaceManager;
        /// <summary>
        /// Bound to the prefix tf for the header and body paths, and exposed through
        /// XmlNamespaceURI so each row can select its cell children.
        /// </summary>
        private static readonly string xmlNamespaceURI = "http://www.insert.com.pl/TextPrintFormatter";
        /// <summary>
        /// Settings read from the table node itself. Rows merge each cell's column settings and
        /// their own settings onto these, and CzytajCialo changes their frame flags before each
        /// row.
        /// </summary>
        private IUstawieniaKomorkiTabeliTekstowej domyslneUstawieniaKomorki;

        /// <summary>
        /// Inicjuje obiekt tabeli tekstowej na podstawie wezła XML.
        /// </summary>
        /// <param name="rodzic">Obiekt rodzica tabelii tekstowej.</param>
        /// <param name="navigable">Wezeł przechowujący definicję tabeli.</param>
        public TabelaTekstowa(IKomponentTekstowy rodzic, IXPathNavigable navigable) : base(rodzic, navigable)
        {
            if (navigable == null)
            {
                throw new ArgumentNullException("navigable");
            }

            XPathNavigator navigator = navigable.CreateNavigator();
            
            namespaceManager = new XmlNamespaceManager(navigator.NameTable);
            namespaceManager.AddNamespace("tf", xmlNamespaceURI);

            domyslneUstawieniaKomorki = DostawcaFabrykiElementowTabeliTekstowej.FabrykaElementow.ZwrocUstawieniaKomorkiTekstowej(navigable);

            // The header must be read before the body, because each row looks up Kolumny by cell
            // index while it is built. Each pass gets its own clone, so both start from the table
            // node.
            CzytajNaglowek(navigator.Clone());
            CzytajCialo(navigator.Clone());
        }

        /// <summary>
        /// Wczytuje wiersze tabeli tekstowej.
        /// </summary>
        /// <param name="node">Obiekt nawigatora XML.</param>
        private void CzytajCialo(XPathNavigator node)
        {
            XPathNodeIterator wierszNodesIterator = node.Select("tf:body/tf:row", namespaceManager);

            bool pierwszyWierszPrzetwarzany = true;
            while (wierszNodesIterator.MoveNext()) 
            {
                XPathNavigator wierszNode = wierszNodesIterator.Current;
                // The flags go on the shared default settings before the row is built, because the
                // row merges them into every cell during construction. The first row also gets a
                // top edge, while later rows get only left and bottom. The row itself adds the
                // right edge to its last cell.
                if (pierwszyWierszPrzetwarzany)
                {
                    UstawieniaKomorki.FlagiRamki = FlagiRamki.Lewa | FlagiRamki.Gorna | FlagiRamki.Dolna;
                    pierwszyWierszPrzetwarzany = false;
                }
                else
                {
                    UstawieniaKomorki.FlagiRamki = FlagiRamki.Lewa | FlagiRamki.Dolna;
                }
                
                DodajWiersz(DostawcaFabrykiElementowTabeliTekstowej.FabrykaElementow.ZwrocWierszTabeliTekstowej(wierszNode, this));
            }
        }

        /// <summary>
        /// Dodaje wiersz tabeli tekstowej.
        /// </summary>
        /// <param name="wierszTabeliTekstowej">Wiersz tabeli tekstowej.</param>
        private void DodajWiersz(IWierszTabeliTekstowej wierszTabeliTekstowej)
        {
            wierszTabeliTekstowej.X = 0;
            // Each row is placed at the current table height, which then grows by the row's
            // height. For example, rows of height 3 and 2 land at Y 0 and Y 3, leaving a height of
            // 5.
            wierszTabeliTekstowej.Y = height;
            height += wierszTabeliTekstowej.Wysokosc;
            wiersze.Add(wierszTabeliTekstowej);
        }

        /// <summary>
        /// Wczytuje nagłówek tabeli tekstowej.
        /// </summary>
        /// <param name="node">Obiekt nawigatora XML.</param>
        private void CzytajNaglowek(XPathNavigator node)
        {
            XPathNodeIterator kolumnaNodesIterator = node.Select("tf:header/tf:column", namespaceManager);

            while (kolumnaNodesIterator.MoveNext())
            {
                XPathNavigator kolumnaNode = kolumnaNodesIterator.Current;
                kolumny.Add(DostawcaFabrykiElementowTabeliTekstowej.FabrykaElementow.ZwrocKolumneTabeliTekstowej(kolumnaNode));
            }
        }

        readonly IList<IKolumnaTabeliTekstowej> kolumny = new List<IKolumnaTabeliTekstowej>();
        readonly IList<IWierszTabeliTekstowej> wiersze = new List<IWierszTabeliTekstowej>();


        /// <summary>
        /// Kopiuje zawartość obiektu tabeli tekstowej do grafiki tekstowej.
        /// </summary>
        /// <param name="g">Grafika tekstowa.</param>
        public override void F_Rysuj(IGrafikaTekstowa g)
        {
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }
            // Rows draw at their own Y offsets into a separate graphic, which is then copied at
            // left, top, so the whole table moves as one block.
            IGrafikaTekstowa rysowanki = new GrafikaTekstowa2();

            foreach (IWierszTabeliTekstowej wierszTabeli in wiersze)
            {
                wierszTabeli.F_Rysuj(rysowanki);
            }

            rysowanki.F_KopiujDo(left, top, g);
        }

        /// <summary>
        /// Pobiera domyślne ustawienie komórek tabeli tekstowej.
        /// </summary>
        public IUstawieniaKomorkiTabeliTekstowej UstawieniaKomorki
        {
            get { return domyslneUstawieniaKomorki; }
        }

        /// <summary>
        /// Pobiera kolumny tabeli tekstowej.
        /// </summary>
        public IList<IKolumnaTabeliTekstowej> Kolumny
        {
            get { return kolumny; }
        }

        /// <summary>
        /// Pobiera URI przestrzeni nazw XML formatu tekstowego.
        /// </summary>
        public string XmlNamespaceURI
        {
            get { return xmlNamespaceURI; }
        }
    }
}
