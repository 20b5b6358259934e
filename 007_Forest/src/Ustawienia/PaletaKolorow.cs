/*
 * Holds the look of the interface: the colours and fonts that controls receive through F_inicjuj.
 * Kolor stores three int components and converts them to a Color on each read, with all three at
 * -1 meaning transparent. Czcionka stores a font name, size and style and builds a new Font on
 * each read. PaletaKolorow is a lazily created shared instance. Each of its public Kolor and
 * Czcionka fields pairs with a read-only property that returns the converted value, so editing a
 * field changes what later reads return.
 */
using System;
using System.Drawing;

namespace Forest.Ustawienia
{
    /// <summary>
    /// Keeps a colour twice: in the public field cosik and in the private field behind Cossik. The
    /// two start equal but are stored separately, so setting one leaves the other unchanged.
    /// </summary>
    public class KK {
        public Color Cossik {
            get { return m_cossik; }
            set { m_cossik = value; }
        }
        public Color cosik = Color.FromArgb(2, 2, 2);
        private Color m_cossik = Color.FromArgb(2, 2, 2);
    }

    /// <summary>
    /// The components are plain ints with no range check; they are only validated when F_zwrocKolor
    /// passes them to Color.FromArgb.
    /// </summary>
    public class Kolor {
        private int m_r;
        public int R {
            get { return m_r; }
            set { m_r = value; }
        }

        private int m_g;
        public int G {
            get { return m_g; }
            set { m_g = value; }
        }


        private int m_b;
        public int B {
            get { return m_b; }
            set { m_b = value; }
        }

        /// <summary>
        /// Leaves all components at 0, so F_zwrocKolor then returns opaque black.
        /// </summary>
        public Kolor() {

        }

        /// <summary>
        /// Stores the values as given; -1 in all three marks a transparent colour.
        /// </summary>
        public Kolor( int r, int g, int b )
        {
            m_r = r;
            m_g = g;
            m_b = b;
        }

        //metoda zwraca kolor jaki jest przechowany
        public Color F_zwrocKolor()
        {
            // Only the exact triple (-1, -1, -1) is transparent. A partial one such as (-1, 0, 0)
            // falls through to FromArgb, which throws ArgumentException for any component outside
            // 0 to 255.
            if (m_r == -1 && m_g == -1 && m_b == -1)
                return( Color.Transparent );

            // FromArgb with three arguments sets alpha to 255, so for example (119, 140, 155)
            // yields a fully opaque colour.
            return ( Color.FromArgb( m_r, m_g, m_b ) );
        }
    }

    /// <summary>
    /// Keeps a font description as plain values that can be edited before a Font is built.
    /// </summary>
    public class Czcionka {
        private FontStyle m_styl;
        private float m_rozmiar;
        private String m_nazwa;

        /// <summary>
        /// Leaves the name null, the size 0 and the style Regular until the properties are set.
        /// </summary>
        public Czcionka() {

        }
        public Czcionka( String nazwa, float rozmiar, FontStyle styl )
        {
            m_styl = styl;
            m_rozmiar = rozmiar;
            m_nazwa = nazwa;
        }

        /// <summary>
        /// Allocates a new Font on every call. Font is IDisposable, so whoever calls this owns the
        /// result, and repeated calls never share one object.
        /// </summary>
        public Font F_zwrocFont()
        {
            return (new Font(m_nazwa, m_rozmiar, m_styl ) );
        }

        public FontStyle Styl {
            get { return m_styl; }
            set { m_styl = value; }
        }

        public float Rozmiar
        {
            get { return m_rozmiar; }
            set  { m_rozmiar = value; }
        }

        public String Nazwa {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }
    }
    /*  
     * Klasa zawiera paletę kolorów wykorzystywanych w interfejsie lub kontrolkach
     */
    public class PaletaKolorow
    {
        /// <summary>
        /// Backing field of the shared palette; it is null until the first read or an explicit set.
        /// </summary>
        private static PaletaKolorow m_paletaKolorow;
        /// <summary>
        /// Created on first read with all the defaults below; later reads return the same object
        /// until the setter replaces it.
        /// </summary>
        public static PaletaKolorow Paleta {
            get
            {
                if (m_paletaKolorow == null)
                    m_paletaKolorow = new PaletaKolorow();
                return m_paletaKolorow;
            }
            // Assigning null is allowed: the next read then builds a fresh default palette.
            set { m_paletaKolorow = value; }
        }
        //ustawienia kontrolki pokazującej listę podsumowań
        public Kolor DokumentRamka = new Kolor(119, 140,155);
        /// <summary>
        /// Each Kolor* property converts its field on every read, so after DokumentRamka.R = 0 the
        /// next read of KolorDokumentRamka returns (0, 140, 155).
        /// </summary>
        public Color KolorDokumentRamka { get { return DokumentRamka.F_zwrocKolor(); } }

        public Kolor DokumentSekcjaZapalonaNaglowekTekst = new Kolor(255, 255, 255);
        public Color KolorDokumentSekcjaZapalonaNaglowekTekst { get { return DokumentSekcjaZapalonaNaglowekTekst.F_zwrocKolor(); } }

        public Kolor DokumentSekcjaZapalonaNaglowekTlo = new Kolor(119,140,155);
        public Color KolorDokumentSekcjaZapalonaNaglowekTlo { get { return DokumentSekcjaZapalonaNaglowekTlo.F_zwrocKolor(); } }

        public Kolor KlientRamka = new Kolor(164, 136, 121);
        public Color KolorKlientRamka { get { return KlientRamka.F_zwrocKolor(); } }

        public Kolor KlientSekcjaZapalonaNaglowekTekst = new Kolor(255, 255, 255);
        public Color KolorKlientSekcjaZapalonaNaglowekTekst { get { return KlientSekcjaZapalonaNaglowekTekst.F_zwrocKolor(); } }

        public Kolor KlientSekcjaZapalonaNaglowekTlo = new Kolor( 164, 136, 121 );
        public Color KolorKlientSekcjaZapalonaNaglowekTlo { get { return KlientSekcjaZapalonaNaglowekTlo.F_zwrocKolor(); } }

        public Kolor PozycjeRamka = new Kolor( 82, 127, 64 );
        public Color KolorPozycjeRamka { get { return PozycjeRamka.F_zwrocKolor(); } }

        public Kolor PozycjeSekcjaZapalonaNaglowekTekst = new Kolor( 255, 255, 255 );
        public Color KolorPozycjeSekcjaZapalonaNaglowekTekst { get { return PozycjeSekcjaZapalonaNaglowekTekst.F_zwrocKolor(); } }

        public Kolor PozycjeSekcjaZapalonaNaglowekTlo = new Kolor( 82, 127, 64 );
        public Color KolorPozycjeSekcjaZapalonaNaglowekTlo { get { return PozycjeSekcjaZapalonaNaglowekTlo.F_zwrocKolor(); } }

        public Kolor PlatnoscRamka = new Kolor( 155,151,111 );
        public Color KolorPlatnoscRamka { get { return PlatnoscRamka.F_zwrocKolor(); } }

        public Kolor PlatnoscSekcjaZapalonaNaglowekTekst = new Kolor( 255, 255, 255 );
        public Color KolorPlatnoscSekcjaZapalonaNaglowekTekst { get { return PlatnoscSekcjaZapalonaNaglowekTekst.F_zwrocKolor(); } }

        public Kolor PlatnoscSekcjaZapalonaNaglowekTlo = new Kolor( 155, 151, 111 );
        public Color KolorPlatnoscSekcjaZapalonaNaglowekTlo { get { return PlatnoscSekcjaZapalonaNaglowekTlo.F_zwrocKolor(); } }

        public Kolor Obwodka = new Kolor( 173, 199, 216);
        public Color KolorObwodka { get { return Obwodka.F_zwrocKolor(); } }

        /// <summary>
        /// These are the dimmed-section colours; the dimmed header background further below differs
        /// from the rest by being transparent.
        /// </summary>
        public Kolor SekcjaWygaszonaTlo1 = new Kolor(233,237,240);
        public Color KolorSekcjaWygaszonaTlo1 { get { return SekcjaWygaszonaTlo1.F_zwrocKolor(); } }

        public Kolor SekcjaWygaszonaTlo2 = new Kolor(218,228,233);
        public Color KolorSekcjaWygaszonaTlo2 { get { return SekcjaWygaszonaTlo2.F_zwrocKolor(); } }

        /// <summary>
        /// Both lit-section backgrounds default to white (255, 255, 255) but are separate objects,
        /// so either can be changed alone.
        /// </summary>
        public Kolor SekcjaZapalonaTlo1 = new Kolor(255, 255, 255);
        public Color KolorSekcjaZapalonaTlo1 { get { return SekcjaZapalonaTlo1.F_zwrocKolor(); } }

        public Kolor SekcjaZapalonaTlo2 = new Kolor(255, 255, 255);
        public Color KolorSekcjaZapalonaTlo2 { get { return SekcjaZapalonaTlo2.F_zwrocKolor(); } }

        public Kolor SekcjaZapalonaTekst = new Kolor(76,106,124);
        public Color KolorSekcjaZapalonaTekst { get { return SekcjaZapalonaTekst.F_zwrocKolor(); } }

        public Kolor SekcjaWygaszonaNaglowekTekst = new Kolor(76, 106, 124);
        public Color KolorSekcjaWygaszonaNaglowekTekst { get { return SekcjaWygaszonaNaglowekTekst.F_zwrocKolor(); } }

        public Kolor SekcjaWygaszonaTekst = new Kolor(76,106,124);
        public Color KolorSekcjaWygaszonaTekst { get { return SekcjaWygaszonaTekst.F_zwrocKolor(); } }

        /// <summary>
        /// All three components are -1, so KolorSekcjaWygaszonaNaglowekTlo returns
        /// Color.Transparent without calling FromArgb.
        /// </summary>
        public Kolor SekcjaWygaszonaNaglowekTlo = new Kolor( -1, -1, -1 );
        public Color KolorSekcjaWygaszonaNaglowekTlo { get { return SekcjaWygaszonaNaglowekTlo.F_zwrocKolor(); } }

        public Kolor StatusGornyTlo1 = new Kolor(80,120,138);
        public Color KolorStatusGornyTlo1 { get { return StatusGornyTlo1.F_zwrocKolor(); } }

        public Kolor StatusGornyTlo2 = new Kolor(70,100,120);
        public Color KolorStatusGornyTlo2 { get { return StatusGornyTlo2.F_zwrocKolor(); } }

        public Kolor PrzyciskuOKWcisnietyTlo1 = new Kolor(65,166,42);
        public Color KolorPrzyciskuOKWcisnietyTlo1 { get { return PrzyciskuOKWcisnietyTlo1.F_zwrocKolor(); } }

        public Kolor PrzyciskuOKWcisnietyTlo2 = new Kolor(54,139,35);
        public Color KolorPrzyciskuOKWcisnietyTlo2 { get { return PrzyciskuOKWcisnietyTlo2.F_zwrocKolor(); } }

        public Kolor PrzyciskuOKStandardowyTlo1 = new Kolor(60,160,40);
        public Color KolorPrzyciskuOKStandardowyTlo1 { get { return PrzyciskuOKStandardowyTlo1.F_zwrocKolor(); } }

        public Kolor PrzyciskuOKStandardowyTlo2 = new Kolor(44,119,40);
        public Color KolorPrzyciskuOKStandardowyTlo2 { get { return PrzyciskuOKStandardowyTlo2.F_zwrocKolor(); } }

        /// <summary>
        /// The button text has one colour, while the pressed and standard button states each use
        /// their own pair of background colours.
        /// </summary>
        public Kolor PrzyciskOKTekst = new Kolor(255,255,255);
        public Color KolorPrzyciskOKTekst { get { return PrzyciskOKTekst.F_zwrocKolor(); } }

        public Kolor KontekstTlo1 = new Kolor(227,237,242);
        public Color KolorKontekstTlo1 { get { return KontekstTlo1.F_zwrocKolor(); } }

        public Kolor KontekstTlo2 = new Kolor(173,199,216);
        public Color KolorKontekstTlo2 { get { return KontekstTlo2.F_zwrocKolor(); } }

        /// <summary>
        /// Context-menu text has separate standard and pressed colours, dark grey and black by
        /// default.
        /// </summary>
        public Kolor KontekstMenuTekstStandardowy = new Kolor( 65, 65, 65 );
        public Color KolorKontekstMenuTekstStandardowy { get { return KontekstMenuTekstStandardowy.F_zwrocKolor(); } }

        public Kolor KontekstMenuTekstWcisniety = new Kolor( 0, 0, 0);
        public Color KolorKontekstMenuTekstWcisniety { get { return KontekstMenuTekstWcisniety.F_zwrocKolor(); } }

        //ustawienia czcionki dla nieaktywnych naglowkow
        public Czcionka CzcionkaMala = new Czcionka( "Tahoma", 10, System.Drawing.FontStyle.Regular );
        /// <summary>
        /// Each Font* property calls F_zwrocFont, so every read returns a new Font. The sizes step
        /// through 10, 12, 16 and 18 in Tahoma, each in Regular and Bold.
        /// </summary>
        public Font FontMaly { get { return CzcionkaMala.F_zwrocFont(); } }
        public Czcionka CzcionkaMalaPogrubiona = new Czcionka("Tahoma", 10, System.Drawing.FontStyle.Bold);
        public Font FontMalyPogrubiony { get { return CzcionkaMalaPogrubiona.F_zwrocFont(); } }

        public Czcionka CzcionkaSrednia = new Czcionka("Tahoma", 12, System.Drawing.FontStyle.Regular);
        public Font FontSredni { get { return CzcionkaSrednia.F_zwrocFont(); } }
        public Czcionka CzcionkaSredniaPogrubiona = new Czcionka("Tahoma", 12, System.Drawing.FontStyle.Bold);
        public Font FontSredniPogrubiony { get { return CzcionkaSredniaPogrubiona.F_zwrocFont(); } }

        public Czcionka CzcionkaSrednioDuza = new Czcionka("Tahoma", 16, System.Drawing.FontStyle.Regular);
        public Font FontSrednioDuzy { get { return CzcionkaSrednioDuza.F_zwrocFont(); } }
        public Czcionka CzcionkaSrednioDuzaPogrubiona = new Czcionka("Tahoma", 16, System.Drawing.FontStyle.Bold);
        public Font FontSrednioDuzyPogrubiony { get { return CzcionkaSrednioDuzaPogrubiona.F_zwrocFont(); } }

        public Czcionka CzcionkaDuza = new Czcionka("Tahoma", 18, System.Drawing.FontStyle.Regular);
        public Font FontDuzy { get { return CzcionkaDuza.F_zwrocFont(); } }
        public Czcionka CzcionkaDuzaPogrubiona = new Czcionka("Tahoma", 18, System.Drawing.FontStyle.Bold);
        public Font FontDuzyPogrubiony { get { return CzcionkaDuzaPogrubiona.F_zwrocFont(); } }
    }
}
