/*
 * Holds application settings: connection data, system parameters, two on/off switches and the
 * screen layout of several named containers. One shared instance is created on the first read of
 * UstawieniaInstance and returned on every later read, though the public constructor still lets
 * other instances be made. Each new instance gets only the context container positioned, and the
 * other container slots stay null until assigned.
 */
using System;
using System.Xml.Serialization;

using Forest.Obiekty;
namespace Forest.Ustawienia
    {
    public class Ustawienia
        {
        /// <summary>
        /// Both switches start as true in every new instance.
        /// </summary>
        private bool m_czyRozciagacPanele = true;
        private bool m_uzywajBeepera = true;
        /// <summary>
        /// Created together with the instance, so UstawieniaGUI is non-null unless replaced through
        /// its setter.
        /// </summary>
        private UstawieniaGUITyp m_ustawieniaGUI = new UstawieniaGUITyp();
        /// <summary>
        /// Backing field for the shared instance. It stays null until UstawieniaInstance is first
        /// read, and changes made through the returned object are what every later reader sees.
        /// </summary>
        private static Ustawienia m_ustawienia;
        private ParametrySystemu m_parametrySystemu;
        private DanePolaczenia m_danePolaczenia;
        private String m_connectionString;

        public static Ustawienia UstawieniaInstance
            {
            get
                {
                if (m_ustawienia == null)
                    m_ustawienia = new Ustawienia();
                return m_ustawienia;
                }
            }

        public ParametrySystemu ParametrySystemu
            {
            get { return m_parametrySystemu; }
            set { m_parametrySystemu = value; }
            }

        public DanePolaczenia DanePolaczenia
            {
            get { return m_danePolaczenia; }
            set { m_danePolaczenia = value; }
            }

        public String ConnectionString
            {
            get { return m_connectionString; }
            set { m_connectionString = value; }
            }

        public Boolean CzyRozciagacPanele
            {
            get { return m_czyRozciagacPanele; }
            set { m_czyRozciagacPanele = value; }
            }

        public Boolean UzywajBeepera
            {
            get { return m_uzywajBeepera; }
            set { m_uzywajBeepera = value; }
            }

        public Ustawienia.UstawieniaGUITyp UstawieniaGUI
            {
            get { return m_ustawieniaGUI; }
            set { m_ustawieniaGUI = value; }
            }

        /// <summary>
        /// The context container is placed at X 10, Y 75 and sized 350 by 430. Because this happens
        /// here, it applies to every instance, shared or not.
        /// </summary>
        public Ustawienia()
            {
            m_ustawieniaGUI.KontenerKontekstowy = new UstawienieKontenera();
            m_ustawieniaGUI.KontenerKontekstowy.X = 10;
            m_ustawieniaGUI.KontenerKontekstowy.Y = 75;
            m_ustawieniaGUI.KontenerKontekstowy.Szerokosc = 350;
            m_ustawieniaGUI.KontenerKontekstowy.Wysokosc = 430;
            }

        /// <summary>
        /// Nested type reachable as Ustawienia.UstawieniaGUITyp. It holds six container slots with
        /// no defaults of its own, each null until set.
        /// </summary>
        public class UstawieniaGUITyp
            {
            private UstawienieKontenera m_kontenerKontekstowy;
            private UstawienieKontenera m_kontenerPodsumowanie;
            private UstawienieKontenera m_kontenerPozycji;
            private UstawienieKontenera m_kontenerGorny;
            private UstawienieKontenera m_kontenerStanu;
            private UstawienieKontenera m_kontenerNaglowka;

            public UstawienieKontenera KontenerKontekstowy
                {
                set { m_kontenerKontekstowy = value; }
                get { return m_kontenerKontekstowy; }
                }

            public UstawienieKontenera KontenerPodsumowanie
                {
                set { m_kontenerPodsumowanie = value; }
                get { return m_kontenerPodsumowanie; }
                }

            public UstawienieKontenera KontenerPozycji
                {
                set { m_kontenerPozycji = value; }
                get { return m_kontenerPozycji; }
                }

            public UstawienieKontenera KontenerGorny
                {
                set { m_kontenerGorny = value; }
                get { return m_kontenerGorny; }
                }

            public UstawienieKontenera KontenerStanu
                {
                set { m_kontenerStanu = value; }
                get { return m_kontenerStanu; }
                }

            public UstawienieKontenera KontenerNaglowka
                {
                set { m_kontenerNaglowka = value; }
                get { return m_kontenerNaglowka; }
                }
            };
        };

    /// <summary>
    /// Position and size of one container as plain integers. Each value is 0 until set, and nothing
    /// checks ranges, so negative or zero sizes are stored as given.
    /// </summary>
    public class UstawienieKontenera
        {
        private int m_x;
        private int m_y;
        private int m_szerokosc;
        private int m_wysokosc;

        public int X
            {
            set { this.m_x = value; }
            get { return this.m_x; }
            }
            
        public int Y
            {
            set { this.m_y = value; }
            get { return this.m_y; }
            }
            
        public int Szerokosc
            {
            set { this.m_szerokosc = value; }
            get { return this.m_szerokosc; }
            }
            
        public int Wysokosc
            {
            set { this.m_wysokosc = value; }
            get { return this.m_wysokosc; }
            }
        };
    };
