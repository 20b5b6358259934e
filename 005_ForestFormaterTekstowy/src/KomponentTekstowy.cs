using System;
using System.Xml.XPath;

namespace Forest.FormaterTekstowy
{
    /// <summary>
    /// Abstrakcyjna klasa bazowa na komponent tekstowy.
    /// </summary>
    public abstract class KomponentTekstowy : IKomponentTekstowy
    {
        /// <summary>
        /// Zmienna przechowująca rodzica komponentu.
        /// </summary>
        protected IKomponentTekstowy parent;
        /// <summary>
        /// Zmienna przechowująca współrzędną X.
        /// </summary>
        protected int left;
        /// <summary>
        /// Zmienna przechowująca współrzędną Y.
        /// </summary>
        protected int top;
        /// <summary>
        /// Zmienna przechowująca szerokość komponentu.
        /// </summary>
        protected int width;
        /// <summary>
        /// Zmienna przechowująca wysokość komponentu.
        /// </summary>
        protected int height;
        /// <summary>
        /// Zmienna przechowująca sekwencję ucieczki poprzedząjącą tekst komponentu.
        /// </summary>
        protected string sekwencjaPrzed;
        /// <summary>
        /// Zmienna przechowująca sekwencję ucieczki następującą po tekście komponentu.
        /// </summary>
        protected string sekwencjaPo;
        /// <summary>
        /// Zmienna przechowująca minimalną szerokość komponentu.
        /// </summary>
        protected int minWidth;
        /// <summary>
        /// Zmienna przechowująca maksymalną szerokość komponentu.
        /// </summary>
        protected int maxWidth;
        /// <summary>
        /// Zmienna przechowująca minimalną wysokość komponentu.
        /// </summary>
        protected int minHeight;
        /// <summary>
        /// Zmienna przechowująca maksymalną wysokość komponentu.
        /// </summary>
        protected int maxHeight;

        /// <summary>
        /// Abstrakcyjna metoda służąca do wywołania procedury rysującej.
        /// </summary>
        /// <param name="g">Obiekt służący do rysowania zawartości komponentu.</param>

        public abstract void F_Rysuj(IGrafikaTekstowa g);

        /// <summary>
        /// Właściwość niemodyfikowalna ukazująca rodzica komponentu.
        /// </summary>
        public IKomponentTekstowy Rodzic
        {
            get
            {
                return parent;
            }
        }
        /// <summary>
        /// Właściwość ukazująca współrzędną X komponentu.
        /// </summary>
        public virtual int X
        {
            get
            {
                return left;
            }
            set
            {
                // Unlike the size and sequence setters, changing the position does not request a
                // redraw from the parent.
                left = value;
            }
        }
        /// <summary>
        /// Właściwość ukazująca współrzędną Y komponentu.
        /// </summary>
        public virtual int Y
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
            }
        }
        /// <summary>
        /// Właściwość niemodyfikowalna ukazująca szerokość komponentu.
        /// </summary>
        public virtual int Szerokosc
        {
            // This class never assigns width, so it stays zero unless a subclass sets it.
            get
            {
                return width;
            }
        }
        /// <summary>
        /// Właściwość ukazująca sekwencję ucieczki poprzedzającą tekst komponentu.
        /// </summary>
        public virtual string SekwencjaPrzed
        {
            get
            {
                return sekwencjaPrzed;
            }
            set
            {
                sekwencjaPrzed = value;
                // Setting the sequence, even to the same value, always requests a redraw of the
                // parent chain.
                F_AktualizujKomponent();
            }
        }
        /// <summary>
        /// Właściwość ukazująca sekwencję ucieczki następującą po tekście komponentu.
        /// </summary>
        public virtual string SekwencjaPo
        {
            get
            {
                return sekwencjaPo;
            }
            set
            {
                sekwencjaPo = value;
                F_AktualizujKomponent();
            }
        }
        /// <summary>
        /// Konstruktor używający referencji do rodzica.
        /// </summary>
        /// <param name="rodzic">Referencja do rodzica nowoutworzonego obiektu.</param>
        public KomponentTekstowy(IKomponentTekstowy rodzic)
        {
            // A null parent makes this component a root; update requests then go no further.
            parent = rodzic;
        }
        /// <summary>
        /// Konstruktor służący do tworzenia obiektu na podstawie dokumentu XML.
        /// </summary>
        /// <param name="parent">Referencja do obiektu rodzica, do którego nowo utworzony obiekt zostanie przypisany.</param>
        /// <param name="navigable">Obiekt implementujący interfejs IXPathNavigable, z którego ta metoda ma czerpać informacje.</param>
        /// <exception cref="ArgumentNullException">Parametr navigable ma wartość null.</exception>
        public KomponentTekstowy(IKomponentTekstowy parent, IXPathNavigable navigable)
            : this(parent)
        {
            if (navigable == null)
            {
                throw new ArgumentNullException("navigable");
            }
            XPathNavigator n = navigable.CreateNavigator();
            // When the node has no attributes, nothing is read and every setting keeps its
            // default.
            if (n.MoveToFirstAttribute())
            {
                do
                {
                    // Attributes are matched by local name only, so any namespace prefix is
                    // ignored, and unrecognised attributes are skipped without error. Missing ones
                    // leave zero for numbers and null for the sequences.
                    switch (n.LocalName)
                    {
                        case "left":
                            // int.Parse uses the current culture and throws FormatException or
                            // OverflowException on text that isn't an integer in range, so a bad
                            // attribute aborts construction of the whole component.
                            left = int.Parse(n.Value);
                            break;
                        case "top":
                            top = int.Parse(n.Value);
                            break;
                        case "minWidth":
                            minWidth = int.Parse(n.Value);
                            break;
                        case "maxWidth":
                            maxWidth = int.Parse(n.Value);
                            break;
                        case "minHeight":
                            minHeight = int.Parse(n.Value);
                            break;
                        case "maxHeight":
                            maxHeight = int.Parse(n.Value);
                            break;
                        case "escBefore":
                            // The fields are written directly rather than through the setters, so
                            // loading from XML never triggers F_AktualizujKomponent on the parent.
                            sekwencjaPrzed = SekwencjeSterujace.Unescape(n.Value);
                            break;
                        case "escAfter":
                            sekwencjaPo = SekwencjeSterujace.Unescape(n.Value);
                            break;
                    }
                }
                while (n.MoveToNextAttribute());
            }
        }
        /// <summary>
        /// Właściwość niemodyfikowalna ukazująca wysokość komponentu.
        /// </summary>
        public virtual int Wysokosc
        {
            get
            {
                // Like width, height is never assigned here and stays zero unless a subclass sets
                // it.
                return height;
            }
        }
        /// <summary>
        /// Właściwość ukazująca minimalną szerokość komponentu.
        /// </summary>
        public virtual int MinSzerokosc
        {
            get
            {
                return minWidth;
            }
            set
            {
                // No check against maxWidth is made here; the value is stored as given and a
                // redraw is requested.
                minWidth = value;
                F_AktualizujKomponent();
            }
        }
        /// <summary>
        /// Właściwość ukazująca maksymalną szerokość komponentu.
        /// </summary>
        public virtual int MaxSzerokosc
        {
            get
            {
                return maxWidth;
            }
            set
            {
                maxWidth = value;
                F_AktualizujKomponent();
            }
        }
        /// <summary>
        /// Właściwość ukazująca minimalną wysokość komponentu.
        /// </summary>
        public virtual int MinWysokosc
        {
            get
            {
                return minHeight;
            }
            set
            {
                minHeight = value;
                F_AktualizujKomponent();
            }
        }
        /// <summary>
        /// Właściwość ukazująca maksymalną wysokość komponentu.
        /// </summary>
        public virtual int MaxWysokosc
        {
            get
            {
                return maxHeight;
            }
            set
            {
                maxHeight = value;
                F_AktualizujKomponent();
            }
        }
        /// <summary>
        /// Metoda służąca do wyrenderowania całego komponentu i wszystkich jego elementów od nowa.
        /// </summary>
        public virtual void F_AktualizujKomponent()
        {
            // The update request bubbles up the chain of parents and stops at the first component
            // whose parent is null; a root component does nothing here unless a subclass overrides
            // this method.
            if (parent != null)
            {
                parent.F_AktualizujKomponent();
            }
        }
    }
}
