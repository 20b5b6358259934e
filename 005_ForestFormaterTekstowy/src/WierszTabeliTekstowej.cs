using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Forest.FormaterTekstowy
{
    /// <summary>
    /// Umożliwia reprezentację wiersza tabeli tekstowej.
    /// </summary>
    public class WierszTabeliTekstowej : KomponentTekstowy, IWierszTabeliTekstowej
    {
        private readonly IUstawieniaKomorkiTabeliTekstowej ustawieniaKomorkiWiersza;
        private readonly IList<IKomorkaTabeliTekstowej> komorki = new List<IKomorkaTabeliTekstowej>();

        /// <summary>
        /// Inicjuje obiekt wiersza tabeli tekstowej na podstawie XML.
        /// </summary>
        /// <param name="tabela">Obiekt tabeli tekstowej.</param>
        /// <param name="node">Wezeł przechowujący informację o wierszu tabeli.</param>
        public WierszTabeliTekstowej(ITabelaTekstowa tabela, IXPathNavigable node) : base((IKomponentTekstowy)null)
        {
            if (tabela == null)
            {
                throw new ArgumentNullException("tabela");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            XPathNavigator navigator = node.CreateNavigator();

            ustawieniaKomorkiWiersza = DostawcaFabrykiElementowTabeliTekstowej.FabrykaElementow.ZwrocUstawieniaKomorkiTekstowej(node);

            int kolumnaNumer = 0;

            // Cell settings are merged in order table, column, row, so the row overrides column
            // and table.
            IUstawieniaKomorkiTabeliTekstowej ustawieniaTabeli = tabela.UstawieniaKomorki;

            XPathNodeIterator komorkaNodesIterator = navigator.SelectChildren("cell", tabela.XmlNamespaceURI);
            while (komorkaNodesIterator.MoveNext())
            {
                // ustawienia komorek dla kolejnej kolumny tabeli
                IUstawieniaKomorkiTabeliTekstowej wKolumnie = tabela.Kolumny[kolumnaNumer].UstawieniaKomorki;

                // łączenie ustawien tabeli z wierszem w kolumnie
                IUstawieniaKomorkiTabeliTekstowej ustawienia = ustawieniaTabeli.Polacz(wKolumnie);

                // łączenie z ustawieniami wiersza
                ustawienia = ustawienia.Polacz(ustawieniaKomorkiWiersza);

                // dodaj prawa ramka do ostatniej komórki
                if (komorkaNodesIterator.CurrentPosition == komorkaNodesIterator.Count)
                {
                    // If no flags were set, null | Prawa stays null and no right frame is added.
                    ustawienia.FlagiRamki |= FlagiRamki.Prawa;
                }

                IKomorkaTabeliTekstowej komorka = DostawcaFabrykiElementowTabeliTekstowej.FabrykaElementow.ZwrocKomorkeTabeliTekstowej(ustawienia, komorkaNodesIterator.Current);

                // Cells are laid side by side; the row's height is that of its tallest cell.
                komorka.X = width;
                komorka.Y = 0;
                width += komorka.Szerokosc;
                height = Math.Max(height, komorka.Wysokosc);
                
                komorki.Add(komorka);

                kolumnaNumer++;
            }

            // Every cell is stretched to the row height so frames line up.
            foreach (IKomorkaTabeliTekstowej komorka in komorki)
            {
                komorka.MinWysokosc = height;
            }
        }

        /// <summary>
        /// Kopiuje zawartość obiektu wiersza tabeli tekstowej do grafiki tekstowej.
        /// </summary>
        /// <param name="g">Obiekt grafiki tekstowej.</param>
        /// <exception cref="T:System.ArgumentNullException">Parametr g wynosi null.</exception>
        public override void F_Rysuj(IGrafikaTekstowa g)
        {
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }

            GrafikaTekstowa2 rysowanki = new GrafikaTekstowa2();

            foreach (IKomorkaTabeliTekstowej komorka in komorki)
            {
                komorka.F_Rysuj(rysowanki);
            }

            rysowanki.F_KopiujDo(left, top, g);
        }
    }
}
