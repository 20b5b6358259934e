using System.Collections.Generic;
using System.Xml.XPath;

namespace Forest.FormaterTekstowy
{
    /// <summary>
    /// Przechowuje komponenty tekstowe.
    /// </summary>
    public class KontenerKomponentowTekstowych : KomponentTekstowy, IKontenerKomponentowTekstowych
    {
        /// <summary>
        /// Dodaje komponent tekstowy.
        /// </summary>
        /// <param name="komponent">Komponent tekstowy.</param>
        public void F_DodajKomponent(IKomponentTekstowy komponent)
        {
            components.Add(komponent);
            F_AktualizujKomponent();
        }

        /// <summary>
        /// Usuwa komponent tekstowy.
        /// </summary>
        /// <param name="komponent">Komponent tekstowy.</param>
        public void F_UsunKomponent(IKomponentTekstowy komponent)
        {
            if (components.Remove(komponent))
            {
                F_AktualizujKomponent();
            }
        }

        /// <summary>
        /// Kopiuje zawartość kontenera komponentów tekstowych do grafiki tekstowej.
        /// </summary>
        /// <param name="g">Grafika tekstowa.</param>
        public override void F_Rysuj(IGrafikaTekstowa g)
        {
            innerGraphics.F_KopiujDo(left, top, g);
        }

        /// <summary>
        /// Inicjuje obiekt kontenera komponentów tekstowych.
        /// </summary>
        /// <param name="rodzic">Komponent odpowiedzialny za przechowywanie niniejszego kontera komponentów tekstowych.</param>
        public KontenerKomponentowTekstowych(IKomponentTekstowy rodzic) : base(rodzic)
        {
        }

        /// <summary>
        /// Content is pre-rendered on each update; F_Rysuj only copies this buffer.
        /// </summary>
        GrafikaTekstowa2 innerGraphics = new GrafikaTekstowa2();
        List<IKomponentTekstowy> components = new List<IKomponentTekstowy>();

        /// <summary>
        /// Aktualizuje komponent kontenera komponentów.
        /// </summary>
        public override void F_AktualizujKomponent()
        {
            // A fresh canvas on every update so removed components leave no trace.
            innerGraphics = new GrafikaTekstowa2();

            if (!string.IsNullOrEmpty(sekwencjaPrzed))
            {
                innerGraphics.F_RysujNa(0, 0, new SekwencjaSterujacaGrafikiTekstowej(sekwencjaPrzed));
            }

            int maxseqleft = 0, maxseqbottom = 0;
            foreach (IKomponentTekstowy component in components)
            {
                // Size is the bounding box of components measured from the origin, not from the
                // leftmost component.
                maxseqleft = System.Math.Max(maxseqleft, component.X + component.Szerokosc);
                maxseqbottom = System.Math.Max(maxseqbottom, component.Y + component.Wysokosc);
            }

            // ogranicz szerokość i wysokość do granic (jeżeli istnieją)
            if (maxWidth > 0)
            {
                width = System.Math.Min(maxseqleft, maxWidth);
            }
            else
            {
                width = maxseqleft;
            }
            if (maxHeight > 0)
            {
                height = System.Math.Min(maxseqbottom, maxHeight);
            }
            else
            {
                height = maxseqbottom;
            }
            
            innerGraphics.SzerokoscWycinka = maxWidth;
            innerGraphics.WysokoscWycinka = maxHeight;
            
            foreach (IKomponentTekstowy component in components)
            {
                component.F_Rysuj(innerGraphics);
            }

            // With an empty container there is no last cell to hold the closing sequence, so it is
            // omitted.
            if (!string.IsNullOrEmpty(sekwencjaPo) && width > 0 && height > 0)
            {
                innerGraphics.F_RysujNa(width - 1, height - 1, new SekwencjaSterujacaGrafikiTekstowej(sekwencjaPo));
            }

            base.F_AktualizujKomponent();
        }

        /// <summary>
        /// Inicjuje obiekt kontenera komponentów tekstowych.
        /// </summary>
        /// <param name="parent">Komponent odpowiedzialny za przechowywanie niniejszego obiektu kontenera komponentów tekstowych.</param>
        /// <param name="navigable">Wezeł XML definiujący kontener komponentów tekstowych.</param>
        internal KontenerKomponentowTekstowych(IKomponentTekstowy parent, IXPathNavigable navigable) : base(parent, navigable)
        {
            XPathNavigator navigator = navigable.CreateNavigator();

            if (navigator.MoveToFirstChild())
            {
                do
                {
                    // Only element children become components; text and comments between them are
                    // skipped.
                    if (navigator.NodeType == XPathNodeType.Element)
                    {
                        IKomponentTekstowy komponent = DostawcaFabrykiElementowWydruku.FabrykaElementow.StworzKomponent(this, navigator.Clone());
                        this.F_DodajKomponent(komponent);
                    }
                }
                while (navigator.MoveToNext());
            }
        }
    }
}
