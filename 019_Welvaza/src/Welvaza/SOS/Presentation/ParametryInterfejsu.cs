/*
 * Holds the saved layout of the application's data grids as one lazily loaded shared instance.
 * Each grid's entry stores a sort column, a sort direction, and a list of column names and widths.
 * Instancja reads the object from an XML file under the application data directory on first
 * access. If reading fails in any way it falls back to empty defaults. Each grid has its own
 * UstawieniaGrida behind a read-write property, and the setter of Instancja swaps the shared
 * object.
 */
namespace Forest.SOS.Presentation
{ 
    using System.Collections.Generic;
    using System.Windows.Forms;
    public class ParametryInterfejsu
    {

        /// <summary>
        /// Cached shared instance. It is null until the first Instancja read or an explicit
        /// assignment.
        /// </summary>
        private static ParametryInterfejsu m_instancja = null;        

        public static ParametryInterfejsu Instancja
        {
            get 
            {
                // Loading happens only while the cache is null. After the first read, later reads
                // see edits made on the returned object, not the file contents.
                if (m_instancja == null)
                    try
                    {
                        // The reader is asked for this type from the file at Sciezka and its
                        // result is cast back. A null result leaves the cache null, so the next
                        // read tries the file again.
                        m_instancja = (ParametryInterfejsu)new Forest.Common.XML.XMLReader(false).F_zwrocDaneZXML(typeof(ParametryInterfejsu), ParametryInterfejsu.Sciezka, "ustawienia", null);
                    }
                    catch
                    {
                        // Any exception from reading or casting, such as a missing or malformed
                        // file, yields a fresh default instance instead of propagating.
                        m_instancja = new ParametryInterfejsu();
                    }
                return m_instancja;
            }
            // Assigning replaces the cached object. Assigning null makes the next read load the
            // file again.
            set { m_instancja = value; }
        }

        /// <summary>
        /// Settings for one grid. The property hands out the stored object itself, so changes made
        /// through it change the shared configuration.
        /// </summary>
        public UstawieniaGrida GridTowary
        {
            get { return gridTowary; }
            set { gridTowary = value; }
        }
        
        public UstawieniaGrida GridTowaryLookup
        {
            get { return gridTowaryLookup; }
            set { gridTowaryLookup = value; }
        }

        public UstawieniaGrida GridKontrahenci
        {
            get { return gridKontrahenci; }
            set { gridKontrahenci = value; }
        }

        public UstawieniaGrida GridPrzyjecia
        {
            get { return gridPrzyjecia; }
            set { gridPrzyjecia = value; }
        }

        public UstawieniaGrida GridSprzedaz
        {
            get { return gridSprzedaz; }
            set { gridSprzedaz = value; }
        }

        /// <summary>
        /// Read-only view of the public static m_sciezka field, which can still be reassigned
        /// directly before the first load.
        /// </summary>
        public static string Sciezka
        {
            get { return m_sciezka; }
        }

        public UstawieniaGrida GridNumeracja
        {
            get { return gridNumeracja; }
            set { gridNumeracja = value; }
        }

        public UstawieniaGrida GridUzytkownicy
        {
            get { return gridUzytkownicy; }
            set { gridUzytkownicy = value; }
        }

        public UstawieniaGrida GridWaluty
        {
            get { return gridWaluty; }
            set { gridWaluty = value; }
        }

        public UstawieniaGrida GridZestawyPlatnosci
        {
            get { return gridZestawyPlatnosci; }
            set { gridZestawyPlatnosci = value; }
        }
     
        public UstawieniaGrida GridFormyPlatnosci
        {
            get { return gridFormyPlatnosci; }
            set { gridFormyPlatnosci = value; }
        }

        public UstawieniaGrida GridFiskalne
        {
            get { return gridFiskalne; }
            set { gridFiskalne = value; }
        }

        public UstawieniaGrida GridWyswietlacze
        {
            get { return gridWyswietlacze; }
            set { gridWyswietlacze = value; }
        }
        
        public UstawieniaGrida GridWagi
        {
            get { return gridWagi; }
            set { gridWagi = value; }
        }
        /// <summary>
        /// Backed by gridSprzedazyPlatnosci; the field and property names differ by one letter.
        /// </summary>
        public UstawieniaGrida GridSprzedazPlatnosci
        {
            get { return gridSprzedazyPlatnosci; }
            set { gridSprzedazyPlatnosci = value; }
        }

        public UstawieniaGrida GridPozycjeSprzedaz
        {
            get { return gridPozycjeSprzedaz; }
            set { gridPozycjeSprzedaz = value; }
        }

        /// <summary>
        /// Backed by the field gridPozycjeMag.
        /// </summary>
        public UstawieniaGrida GridPozycjeMagazynowe
        {
            get { return gridPozycjeMag; }
            set { gridPozycjeMag = value; }
        }

        public UstawieniaGrida GridWitajSesje
        {
            get { return gridWitajSesje; }
            set { gridWitajSesje = value; }
        }

        public UstawieniaGrida GridWitajRaporty
        {
            get { return gridWitajRaporty; }
            set { gridWitajRaporty = value; }
        }

        public UstawieniaGrida GridWitajPrzyjecia
        {
            get { return gridWitajPrzyjecia; }
            set { gridWitajPrzyjecia = value; }
        }

        public UstawieniaGrida GridListaPlikow
        {
            get { return gridListaPlikow; }
            set { gridListaPlikow = value; }
        }

        public UstawieniaGrida GridSesjeBilansOtwarcia
        {
            get { return gridSesjeBilansOtwarcia; }
            set { gridSesjeBilansOtwarcia = value; }
        }

        public UstawieniaGrida GridSesjeBilansZamkniecia
        {
            get { return gridSesjeBilansZamkniecia; }
            set { gridSesjeBilansZamkniecia = value; }
        }

        public UstawieniaGrida GridSesje
        {
            get { return gridSesje; }
            set { gridSesje = value; }
        }

        public UstawieniaGrida GridWzorce
        {
            get { return gridWzorce; }
            set { gridWzorce = value; }
        }

        public UstawieniaGrida GridZadania
        {
            get { return gridZadania; }
            set { gridZadania = value; }
        }

        public UstawieniaGrida GridWynikiSync
        {
            get { return gridWynikiSync; }
            set { gridWynikiSync = value; }
        }

        public UstawieniaGrida GridStanowiska
        {
            get { return gridStanowiska; }
            set { gridStanowiska = value; }
        }

        public UstawieniaGrida GridDzialy
        {
            get { return gridDzialy; }
            set { gridDzialy = value; }
        }

        public UstawieniaGrida GridKategorie
        {
            get { return gridKategorie; }
            set { gridKategorie = value; }
        }

        /// <summary>
        /// Like every Grid property, the setter accepts null. After that this property returns null
        /// until a new object is assigned.
        /// </summary>
        public UstawieniaGrida GridWybierzTowaryWszystkie
        {
            get { return gridWybierzTowaryWszystkie; }
            set { gridWybierzTowaryWszystkie = value; }
        }

        public UstawieniaGrida GridWybierzTowaryWybrane
        {
            get { return gridWybierzTowaryWybrane; }
            set { gridWybierzTowaryWybrane = value; }
        }

        /// <summary>
        /// Creates an empty UstawieniaGrida for every grid field, so a default instance answers
        /// each Grid property with a non-null object whose column list is still null. A new grid
        /// needs a field, a property and a line here; without the line its property returns null on
        /// a default instance.
        /// </summary>
        public ParametryInterfejsu()
        {
            gridKontrahenci = new UstawieniaGrida();
            gridPrzyjecia = new UstawieniaGrida();
            gridSprzedaz = new UstawieniaGrida();
            gridTowary = new UstawieniaGrida();
            gridTowaryLookup = new UstawieniaGrida();
            gridNumeracja = new UstawieniaGrida();
            gridUzytkownicy = new UstawieniaGrida();
            gridWaluty = new UstawieniaGrida();
            gridZestawyPlatnosci = new UstawieniaGrida();
            gridFormyPlatnosci = new UstawieniaGrida();
            gridFiskalne = new UstawieniaGrida();
            gridWyswietlacze = new UstawieniaGrida();
            gridWagi = new UstawieniaGrida();
            gridSprzedazyPlatnosci = new UstawieniaGrida();
            gridPozycjeSprzedaz = new UstawieniaGrida();
            gridPozycjeMag = new UstawieniaGrida();
            gridWitajSesje = new UstawieniaGrida();
            gridWitajRaporty = new UstawieniaGrida();
            gridWitajPrzyjecia = new UstawieniaGrida();
            gridListaPlikow = new UstawieniaGrida();
            gridSesjeBilansOtwarcia = new UstawieniaGrida();
            gridSesjeBilansZamkniecia = new UstawieniaGrida();
            gridSesje = new UstawieniaGrida();
            gridWzorce = new UstawieniaGrida();
            gridStanowiska = new UstawieniaGrida();
            gridZadania = new UstawieniaGrida();
            gridWynikiSync = new UstawieniaGrida();
            gridDzialy = new UstawieniaGrida();
            gridKategorie = new UstawieniaGrida();
            gridWybierzTowaryWszystkie = new UstawieniaGrida();
            gridWybierzTowaryWybrane = new UstawieniaGrida();
        }
        
        /// <summary>
        /// Built once at type initialization by plain concatenation. ApplicationDataDirectory must
        /// already end with a path separator for the file to sit inside that directory.
        /// </summary>
        public static string m_sciezka = Forest.Common.Global.ApplicationDataDirectory + "konfiguracja-zarzadzanie-interfejs.xml";

        private UstawieniaGrida gridTowary;
        private UstawieniaGrida gridTowaryLookup;

        private UstawieniaGrida gridKontrahenci;
        private UstawieniaGrida gridPrzyjecia;
        private UstawieniaGrida gridSprzedaz;
        private UstawieniaGrida gridNumeracja;
        private UstawieniaGrida gridUzytkownicy;
        private UstawieniaGrida gridWaluty;
        private UstawieniaGrida gridZestawyPlatnosci;
        private UstawieniaGrida gridFormyPlatnosci;
        private UstawieniaGrida gridFiskalne;
        private UstawieniaGrida gridWyswietlacze;
        private UstawieniaGrida gridWagi;
        private UstawieniaGrida gridSprzedazyPlatnosci;
        private UstawieniaGrida gridPozycjeSprzedaz;
        private UstawieniaGrida gridPozycjeMag;
        private UstawieniaGrida gridWitajSesje;
        private UstawieniaGrida gridWitajRaporty;
        private UstawieniaGrida gridWitajPrzyjecia;
        private UstawieniaGrida gridListaPlikow;
        private UstawieniaGrida gridSesjeBilansOtwarcia;
        private UstawieniaGrida gridSesjeBilansZamkniecia;
        private UstawieniaGrida gridSesje;
        private UstawieniaGrida gridWzorce;
        private UstawieniaGrida gridZadania;
        private UstawieniaGrida gridWynikiSync;
        private UstawieniaGrida gridStanowiska;
        private UstawieniaGrida gridDzialy;
        private UstawieniaGrida gridKategorie;
        private UstawieniaGrida gridWybierzTowaryWszystkie;
        private UstawieniaGrida gridWybierzTowaryWybrane;

        /// <summary>
        /// Layout of one grid: which column is sorted, in which direction, and the name and width
        /// of each column.
        /// </summary>
        public class UstawieniaGrida
        {           
            
            /// <summary>
            /// No constructor creates this list, so it stays null until it is assigned or loaded,
            /// and readers must handle null.
            /// </summary>
            private List<UstawieniaKolumny> m_ustawieniaKolumn;

            /// <summary>
            /// One column entry, identified by its name, with its width; the width is 0 until set.
            /// </summary>
            public class UstawieniaKolumny
            {
                private int m_szerokosc;
                
                private string m_nazwa;                

                public string Nazwa
                {
                    get { return m_nazwa; }
                    set { m_nazwa = value; }
                }

                public int Szerokosc
                {
                    get { return m_szerokosc; }
                    set { m_szerokosc = value; }
                }
            }

            /// <summary>
            /// The sort column is stored by name, not by position. It is null, and Rosnaco is
            /// false, until set.
            /// </summary>
            private string m_nazwaSortowanejKolumny;
                       
            private bool m_rosnaco;

            public string NazwaSortowanejKolumny
            {
                get { return m_nazwaSortowanejKolumny; }
                set { m_nazwaSortowanejKolumny = value; }
            }

            public bool Rosnaco
            {
                get { return m_rosnaco; }
                set { m_rosnaco = value; }
            }

            /// <summary>
            /// Returns the stored list itself, not a copy, so additions made through it change the
            /// settings directly.
            /// </summary>
            public List<UstawieniaKolumny> UstawieniaKolumn
            {
                get { return m_ustawieniaKolumn; }
                set { m_ustawieniaKolumn = value; }
            }
        }
        
    }
}
