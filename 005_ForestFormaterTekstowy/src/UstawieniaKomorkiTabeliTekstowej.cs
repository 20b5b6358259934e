using System;
using System.Xml.XPath;

namespace Forest.FormaterTekstowy
{
    /// <summary>
    /// Przechowuje ustawienia komórek tabeli tekstowej.
    /// </summary>
    public class UstawieniaKomorkiTabeliTekstowej : IUstawieniaKomorkiTabeliTekstowej
    {
        private int? maksymalnaWysokosc;
        /// <summary>
        /// Pobiera lub ustawia maksymalną wysokość komórki tabeli tekstowej.
        /// </summary>
        public int? MaksymalnaWysokosc
        {
            get { return maksymalnaWysokosc; }
            set { maksymalnaWysokosc = value; }
        }
        
        private int? szerokosc;
        /// <summary>
        /// Pobiera lub ustawia szerokość komórki tabeli tekstowej.
        /// </summary>
        public int? Szerokosc
        {
            get { return szerokosc; }
            set { szerokosc = value; }
        }
        
        private WyrownanieTekstu? wyrownanieTekstu;
        /// <summary>
        /// Pobiera lub ustawia wyrównanie tekstu w komórce tabeli tekstowej.
        /// </summary>
        public WyrownanieTekstu? WyrownanieTekstu
        {
            get { return wyrownanieTekstu; }
            set { wyrownanieTekstu = value; }
        }

        private string sekwencjaSterujacaPrzed;
        /// <summary>
        /// Pobiera lub ustawia sekwencję sterującą drukarki umieszczaną przed tekstem komórki.
        /// </summary>
        public string SekwencjaSterujacaPrzed
        {
            get { return sekwencjaSterujacaPrzed; }
            // Stored unescaped, so the getter returns the printer bytes, not the XML text form.
            set { sekwencjaSterujacaPrzed = SekwencjeSterujace.Unescape(value); }
        }

        private string sekwencjaSterujacaPo;
        /// <summary>
        /// Pobiera lub ustawia sekwencję sterującą drukarki umieszczaną po tekście w komórce.
        /// </summary>
        public string SekwencjaSterujacaPo
        {
            get { return sekwencjaSterujacaPo; }
            set { sekwencjaSterujacaPo = SekwencjeSterujace.Unescape(value); }
        }

        static readonly UstawieniaKomorkiTabeliTekstowej ustawieniaDomyslne;
        static UstawieniaKomorkiTabeliTekstowej()
        {
            ustawieniaDomyslne = new UstawieniaKomorkiTabeliTekstowej();
        }

        /// <summary>
        /// Inicjuje obiekt ustawień komórki tabeli tekstowej.
        /// </summary>
        public UstawieniaKomorkiTabeliTekstowej()
        {
        }

        /// <summary>
        /// Inicjuje obiekt ustawień komórki tabeli tekstowej.
        /// </summary>
        /// <param name="node">Wezeł przechowujący definicję ustawień komórki.</param>
        /// <exception cref="T:System.ArgumentNullException"> parametr node wynosi null.</exception>
        public UstawieniaKomorkiTabeliTekstowej(IXPathNavigable node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            XPathNavigator navigator = node.CreateNavigator();

            string maksWysokosc = ValueOfAttribute(navigator, "cellMaxHeight");
            // A missing attribute leaves the setting null, meaning "inherit" in Polacz; malformed
            // numbers or enum names throw.
            this.maksymalnaWysokosc = (maksWysokosc == null) ? (int?)null : Int32.Parse(maksWysokosc);
            string szer = ValueOfAttribute(navigator, "cellWidth");
            this.szerokosc = (szer == null) ? (int?)null : Int32.Parse(szer);
            string wyrow = ValueOfAttribute(navigator, "cellTextAlign");
            this.wyrownanieTekstu = (wyrow == null) ? (WyrownanieTekstu?)null : (WyrownanieTekstu)Enum.Parse(typeof(WyrownanieTekstu), wyrow);

            string sekwprzed = ValueOfAttribute(navigator, "cellEscBefore");
            // Set through the property so the value is unescaped.
            if (sekwprzed != null) this.SekwencjaSterujacaPrzed = sekwprzed;
            string sekwpo = ValueOfAttribute(navigator, "cellEscAfter");
            if (sekwpo != null) this.SekwencjaSterujacaPo = sekwpo;
        }

        private string ValueOfAttribute(XPathNavigator node, string attrName)
        {
            var n = node.SelectSingleNode(string.Format("@{0}", attrName));
            if (n != null)
            {
                return n.Value;
            }
            return null;
        }

        /// <summary>
        /// Łączy definicje ustawień komórek.
        /// </summary>
        /// <param name="inne">Ustawienia komórek łączone z niniejszymi ustawieniami komórek.</param>
        /// <returns>
        /// Obiekt ustawień komórek tabeli tekstowej składający się z połączonych ustawień komórek.
        /// </returns>
        public IUstawieniaKomorkiTabeliTekstowej Polacz(IUstawieniaKomorkiTabeliTekstowej inne)
        {
            if (inne == null)
            {
                throw new ArgumentNullException("inne");
            }
            
            UstawieniaKomorkiTabeliTekstowej noweUstawienia = new UstawieniaKomorkiTabeliTekstowej();

            noweUstawienia.szerokosc = inne.Szerokosc ?? this.szerokosc;
            noweUstawienia.maksymalnaWysokosc = inne.MaksymalnaWysokosc ?? this.maksymalnaWysokosc;
            noweUstawienia.wyrownanieTekstu = inne.WyrownanieTekstu ?? this.wyrownanieTekstu;
            // Values are copied straight into the fields, as both sides are already unescaped;
            // using the property would unescape again.
            noweUstawienia.sekwencjaSterujacaPrzed = (sekwencjaSterujacaPrzed != null) ? string.Join("", new string[] { sekwencjaSterujacaPrzed, inne.SekwencjaSterujacaPrzed }) : inne.SekwencjaSterujacaPrzed;
            noweUstawienia.sekwencjaSterujacaPo = (sekwencjaSterujacaPo != null) ? string.Join("", new string[] { sekwencjaSterujacaPo, inne.SekwencjaSterujacaPo }) : inne.SekwencjaSterujacaPo;
            // Frame flags are replaced, not merged: other's flags win over this object's whenever
            // set.
            noweUstawienia.flagiRamki = inne.FlagiRamki ?? this.flagiRamki;

            return noweUstawienia;
        }

        private FlagiRamki? flagiRamki;
        /// <summary>
        /// Pobiera lub ustawia flagi ramki określające, gdzie powinna się znajdować ramka obiektu.
        /// </summary>
        public FlagiRamki? FlagiRamki
        {
            get
            {
                return flagiRamki ;
            }
            set
            {
                this.flagiRamki = value;
            }
        }
    }
}
