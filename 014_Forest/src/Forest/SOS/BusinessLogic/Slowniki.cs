/*
 * Serves the lookup lists used by the SOS module and checks edits to them before they are saved.
 * Voivodeships and assortment kinds are built in memory. Every other list comes from the database
 * through m_dbapi, in one of four ways: loaded once and kept until an edit clears it (control
 * characters, departments), reloaded when older than two seconds (price levels, purchase prices),
 * rebuilt on every call (payment forms), or fetched fresh each time. Write methods check their
 * argument, throwing an Exception with a Polish message on the first broken rule, before passing
 * it to DbAPI. Cached lists are handed out as the same instances, so changes a caller makes to
 * them show up in later calls.
 */
using System;
using System.Collections.Generic;
using Forest.Obiekty;
using SOSDataProvider;
using Forest.Common;
using System.Linq;

namespace Forest.SOS.BusinessLogic
{
    /// <summary>
    /// Klasa przechowujaca slowniki potrzebne w SOSie oraz zapewniajace do nich dostep.
    /// </summary>
    public class Slowniki
    {
        /// <summary>
        /// Source of every database-backed list and every write; set once in the constructor.
        /// </summary>
        private DbAPI m_dbapi;

        /// <summary>
        /// Used only to read the connection settings when purchase prices are reloaded.
        /// </summary>
        private SubiektSprintZarzadzanie m_zarzadzanie;

        /// <summary>
        /// Lista dzialow
        /// </summary>
        private List<Dzial> m_dzialy;

        /// <summary>
        /// Lista kategorii towarow.
        /// </summary>
        private List<Kategoria> m_kategorie;

        /// <summary>
        /// Cache of control characters, filled on the first ZwrocZnakiSterujace call; nothing in
        /// this class clears it.
        /// </summary>
        private List<ZnakiSterujace> m_znakiSterujace;

        /// <summary>
        /// Lista wojewodztw.
        /// </summary>
        private List<Wojewodztwo> m_wojewodztwa;

        /// <summary>
        /// Lista form płatności.
        /// </summary>
        private List<FormaPlatnosci> m_formyPl = null;
        /// <summary>
        /// Copy of m_formyPl with null at index 0; both are rebuilt on each ZwrocListeFormPlatnosci
        /// call and cleared after a payment form is added or edited.
        /// </summary>
        private List<FormaPlatnosci> m_formyPlSzer = null;

        /// <summary>
        /// Cached price levels and purchase prices, reloaded when their timestamp is more than two
        /// seconds old.
        /// </summary>
        private List<PoziomCen> m_poziomyCen = null;
        private List<CenaZakupu> m_poziomyCenZ = null;

        /// <summary>
        /// Timestamps start at construction time, but the lists start as null, so the first call
        /// loads them whatever the time.
        /// </summary>
        private DateTime m_poziomyCenOst = DateTime.Now;
        private DateTime m_poziomyCenZOst = DateTime.Now;


        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="dbapi">Dostęp do bazy danych</param>
        /// <param name="zarzadzanie">Obiekt zarządzania ustawieniami</param>
        public Slowniki(DbAPI dbapi, SubiektSprintZarzadzanie zarzadzanie)
        {
            // Both dependencies are stored as given; the constructor makes no database call.
            m_zarzadzanie = zarzadzanie;
            m_dbapi = dbapi;

            // Fixed list of the 16 voivodeships with ids 1 to 16 in alphabetical order;
            // ZwrocListeWojewodztw returns this same instance every time.
            m_wojewodztwa = new List<Wojewodztwo>();
            m_wojewodztwa.Add(new Wojewodztwo(1, "dolnośląskie"));
            m_wojewodztwa.Add(new Wojewodztwo(2, "kujawsko-pomorskie"));
            m_wojewodztwa.Add(new Wojewodztwo(3, "lubelskie"));
            m_wojewodztwa.Add(new Wojewodztwo(4, "lubuskie"));
            m_wojewodztwa.Add(new Wojewodztwo(5, "łódzkie"));
            m_wojewodztwa.Add(new Wojewodztwo(6, "małopolskie"));
            m_wojewodztwa.Add(new Wojewodztwo(7, "mazowieckie"));
            m_wojewodztwa.Add(new Wojewodztwo(8, "opolskie"));
            m_wojewodztwa.Add(new Wojewodztwo(9, "podkarpackie"));
            m_wojewodztwa.Add(new Wojewodztwo(10, "podlaskie"));
            m_wojewodztwa.Add(new Wojewodztwo(11, "pomorskie"));
            m_wojewodztwa.Add(new Wojewodztwo(12, "śląskie"));
            m_wojewodztwa.Add(new Wojewodztwo(13, "świętokrzyskie"));
            m_wojewodztwa.Add(new Wojewodztwo(14, "warmińsko-mazurskie"));
            m_wojewodztwa.Add(new Wojewodztwo(15, "wielkopolskie"));
            m_wojewodztwa.Add(new Wojewodztwo(16, "zachodniopomorskie"));
        }

        /// <summary>
        /// Lazy load: the first call reads from the database, later calls return the cached list.
        /// </summary>
        public List<ZnakiSterujace> ZwrocZnakiSterujace()
        {
            if ( m_znakiSterujace == null )
            {
                // If DbAPI returns null, the field stays null and the next call queries the
                // database again.
                m_znakiSterujace = m_dbapi.ZwrocZnakiSterujace();
            }

            return m_znakiSterujace;
        }

        /// <summary>
        /// Zwraca liste wojewodztw (stala hardkodowana).
        /// </summary>
        public List<Wojewodztwo> ZwrocListeWojewodztw()
        {
            // Returns the shared instance, so an entry added or removed by one caller is seen by
            // all later callers.
            return m_wojewodztwa;
        }

        /// <summary>
        /// Zwraca liste wszystkich firemnych walut z Subiekta.
        /// </summary>
        public List<Waluta> ZwrocListeWalut()
        {
            return m_dbapi.ZwrocListeWalut();
        }

        /// <summary>
        /// Zwraca liste obsługiwanych kas
        /// </summary>
        public List<Kasa> ZwrocListeKas()
        {
            return m_dbapi.Kasy_ZwrocListe();
        }

        /// <summary>
        /// Zwraca liste kategorii dokumentów.
        /// </summary>
        public List<KategoriaDokumentu> ZwrocListeKategorii()
        {
            // The list is fetched on every call, and the "none" entry is then put in front of it.
            List<KategoriaDokumentu> lista = m_dbapi.ZwrocKategorieDokumentow();

            // Brak goes to index 0, so it is the first choice, ahead of the categories from the
            // database.
            lista.Insert(0, KategoriaDokumentu.Brak);

            return lista;
        }


        /// <summary>
        /// Zwraca listę rodzajów towarów (opcjonalnie z pozycją opłaty dodatkowej)
        /// </summary>
        public List<RodzajAsortymentu> ZwrocListeRodzajowAsortymentu(bool zOplataDodatkowa = true)
        {
            // A new list is built on each call; the entry with a null type stands for "any kind".
            List<RodzajAsortymentu> lista = new List<RodzajAsortymentu>();

            lista.Add(new RodzajAsortymentu(null, "(dowolny)"));
            lista.Add(new RodzajAsortymentu(Towar.TypTowaru.TOW, "Towar"));
            lista.Add(new RodzajAsortymentu(Towar.TypTowaru.USL, "Usługa"));
            lista.Add(new RodzajAsortymentu(Towar.TypTowaru.OPK, "Opakowanie"));
            lista.Add(new RodzajAsortymentu(Towar.TypTowaru.KPL, "Komplet"));
            // With zOplataDodatkowa false the list has five entries; with true it has six, the
            // last being the extra-charge kind.
            if ( zOplataDodatkowa )
            {
                lista.Add(new RodzajAsortymentu(Towar.TypTowaru.OplataDodatkowa, "Opłata dodatkowa"));
            }

            return lista;
        }

        /// <summary>
        /// Reloads both payment-form lists from the database, replacing whatever was held before.
        /// </summary>
        private void UstawformyPlatnosci()
        {
            m_formyPl = m_dbapi.ZwrocListeFormPlatnosci();
            // Copied into a new list so that inserting the null entry below does not also change
            // m_formyPl.
            m_formyPlSzer = new List<FormaPlatnosci>(m_formyPl);
            // The null at index 0 gives a selector an empty choice; callers of the extended list
            // must allow for it.
            m_formyPlSzer.Insert(0, null);
        }

        /// <summary>
        /// Lists are cleared before the fields are nulled, so a caller still holding a list from an
        /// earlier ZwrocListeFormPlatnosci call finds it empty.
        /// </summary>
        private void WyczyscFormyPlatnosci()
        {
            if ( m_formyPl != null )
            {
                m_formyPl.Clear();
                m_formyPl = null;
            }
            if ( m_formyPlSzer != null )
            {
                m_formyPlSzer.Clear();
                m_formyPlSzer = null;
            }
        }

        /// <summary>
        /// Zwraca liste form placnosci.
        /// </summary>
        /// <param name="poszerz">Czy dołożyć pustą pozycję na początku listy</param>
        public List<FormaPlatnosci> ZwrocListeFormPlatnosci(bool poszerz)
        {
            // Reloads on every call, so the fields only hold the latest result; both variants are
            // rebuilt whichever one is requested.
            UstawformyPlatnosci();
            if ( poszerz )
            {
                return m_formyPlSzer;
            }
            else
            {
                return m_formyPl;
            }
        }

        /// <summary>
        /// Zwraca listę terminów.
        /// </summary>
        public List<FormaPlatnosciZewn> ZwrocListeFormPlatnosciZewn()
        {
            return m_dbapi.ZwrocListeFormPlatnosciZewn();
        }

        /// <summary>
        /// Wypełnia nominały nowo dodanej lub poprawianej formy płatności.
        /// </summary>
        public void WypelnijNominalyFormyPlatnosci( FormaPlatnosci fp )
        {
            // DbAPI fills the nominal values into the passed object itself; nothing is returned.
            m_dbapi.PrzypiszNominalyDoFormyPlatnosci(fp);
        }

        /// <summary>
        /// Zwraca liste jednostek miary.
        /// </summary>
        public List<JednostkaMiary> ZwrocListeJednostekMiary()
        {
            return m_dbapi.ZwrocListeJednostekMiary();
        }

        /// <summary>
        /// Dodaje nowa forme platnosci.
        /// </summary>
        /// <param name="fp">Dodawana forma płatności</param>
        public int DodajFormePlatnosci( FormaPlatnosci fp )
        {
            // The finally block clears the payment-form lists whether validation fails, the insert
            // throws, or the insert succeeds.
            try
            {
                SprawdzFormePlatnosci(fp);
                // Returns the value DbAPI gives back for the new payment form.
                return m_dbapi.DodajformePlatnosci(fp);
            }
            finally
            {
                WyczyscFormyPlatnosci();
            }
        }

        /// <summary>
        /// Checks run in order and the first failure throws. Example: Typ Kredyt with KredytForma
        /// TerminLiczbaDni and TerminDni 0 throws the day-count message, while TerminDni 1 passes.
        /// A Kredyt form with KredytForma Zewnetrzny must have FormaPlatnosciZewn set.
        /// </summary>
        private static void SprawdzFormePlatnosci(FormaPlatnosci fp)
        {
            if ( fp.Nazwa == null || fp.Nazwa.Length == 0 )
            {
                throw new Exception("Nazwa formy płatności nie może być pusta");
            }
            if ( fp.Waluta == null )
            {
                throw new Exception("Należy ustawić walutę formy płatności");
            }
            if ( fp.Skrot == null || fp.Skrot.Length == 0 )
            {
                throw new Exception("Skrót nie może być pusty");
            }
            // The day count is checked only for merchant credit by number of days; other types
            // accept any TerminDni.
            if ( fp.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Kredyt && fp.KredytForma == FormaPlatnosci.KredytKupieckiEnum.TerminLiczbaDni && fp.TerminDni <= 0 )
            {
                throw new Exception("Liczba dni musi być większa od 0.");
            }
            if ( fp.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Kredyt && fp.KredytForma == FormaPlatnosci.KredytKupieckiEnum.Zewnetrzny && fp.FormaPlatnosciZewn == null )
            {
                throw new Exception("Należy ustawić termin.");
            }
        }

        /// <summary>
        /// Poprawia forme platnosci.
        /// </summary>
        /// <param name="fp">Poprawiana forma płatności</param>
        public void PoprawFormePlatnosci(FormaPlatnosci fp)
        {
            // As with adding, the finally block empties the payment-form lists even when
            // validation throws.
            try
            {
                SprawdzFormePlatnosci(fp);
                m_dbapi.PoprawFormePlatnosci(fp);
            }
            finally
            {
                WyczyscFormyPlatnosci();
            }
        }

        /// <summary>
        /// Deletes the payment form with id p and returns DbAPI's result.
        /// </summary>
        public bool UsunFormePlatnosci(int p)
        {
            return m_dbapi.UsunFormePlatnosci(p);
        }

        /// <summary>
        /// Zwraca wszystkie dostpne magazyny.
        /// </summary>
        public List<Magazyn> ZwrocListeMagazynow(bool zMagazynemForesta)
        {
            return m_dbapi.ZwrocListeMagazynow(zMagazynemForesta);
        }

        /// <summary>
        /// Zmienia jednostke miary.
        /// </summary>
        /// <param name="jm">Poprawiana jednostka miary</param>
        public void PoprawJednostkeMiary(JednostkaMiary jm)
        {
            // The quantisation level must be from 0 to 3 inclusive; for example 4 or -1 is
            // rejected before any database call.
            if ( jm.PoziomKwantyfikacji < 0 || jm.PoziomKwantyfikacji > 3 )
            {
                throw new Exception("Niepoprawny poziom kwantyfikacji.");
            }
            m_dbapi.PoprawJednostkeMiary(jm);
        }

        /// <summary>
        /// Zmienia walute.
        /// </summary>
        /// <param name="w">Poprawiana waluta</param>
        public void PoprawWalute(Waluta w)
        {
            // The currency symbol must have 1 to 3 characters: "PLN" passes, "EURO" or an empty
            // string throws.
            if ( w.Symbol == null || w.Symbol.Length == 0 || w.Symbol.Length > 3 )
            {
                throw new Exception("Niepoprawny symbol.");
            }
            if ( w.Nazwa == null || w.Nazwa.Length == 0 )
            {
                throw new Exception("Niepoprawna nazwa.");
            }
            m_dbapi.PoprawWalute(w);
        }

        public List<KonfiguracjaZestawu> ZwrocListeZestawowPlatnosci()
        {
            return m_dbapi.ZwrocListeZestawowPlatnosci();
        }

        public bool UsunZestawPlatnosci(int p)
        {
            return m_dbapi.UsunZestawPlatnosci(p);
        }

        public int DodajZestawPlatnosci(KonfiguracjaZestawu konfiguracjaZestawu)
        {
            // The name must have 1 to 20 characters; the shortcut must not be empty; the priority
            // must be 0 to 100 inclusive; and at least one payment form is required.
            if ( konfiguracjaZestawu.Nazwa == null || konfiguracjaZestawu.Nazwa.Length == 0 || konfiguracjaZestawu.Nazwa.Length > 20 )
            {
                throw new Exception("Nazwa zestawu płatności nie może być pusta i może mieć maksymalnie 20 znaków.");
            }
            if ( konfiguracjaZestawu.Skrot == null || konfiguracjaZestawu.Skrot.Length == 0 )
            {
                throw new Exception("Skrót nie może być pusty");
            }
            if ( konfiguracjaZestawu.Priorytet < 0 || konfiguracjaZestawu.Priorytet > 100 )
            {
                throw new Exception("Priorytet musi być z zakresu 0-100.");
            }
            if ( konfiguracjaZestawu.FormyPlatnosci == null || konfiguracjaZestawu.FormyPlatnosci.Count == 0 )
            {
                throw new Exception("Zestaw płatności musi mieć ustawioną przynajmniej jedną formę płatności.");
            }
            // The shortcut is checked for uniqueness only when the new set is visible, and only
            // against other visible sets.
            if ( konfiguracjaZestawu.Widoczny )
            {
                List<KonfiguracjaZestawu> zestawyPlatnosci = this.ZwrocListeZestawowPlatnosci();
                // After the check above Skrot is never empty, so this always yields its upper-case
                // form.
                string skrotZestawu = string.IsNullOrEmpty(konfiguracjaZestawu.Skrot) ? string.Empty : konfiguracjaZestawu.Skrot.ToUpper();
                // Case is ignored through ToUpper. Example: a new visible set with shortcut "k" is
                // rejected if a visible set already uses "K"; it is accepted if that set is
                // hidden.
                bool skrotJestJuzUzyty = zestawyPlatnosci.Any(z => z.Widoczny && !string.IsNullOrEmpty(z.Skrot) && z.Skrot.ToUpper().Equals(skrotZestawu));
                if ( skrotJestJuzUzyty )
                {
                    throw new Exception("Podany skrót klawiszowy został już użyty w innym aktywnym zestawie płatności");
                }
            }
            return m_dbapi.DodajZestawPlatnosci( konfiguracjaZestawu );
        }

        /// <summary>
        /// Poprawia zestaw platnosci.
        /// </summary>
        /// <param name="konfiguracjaZestawu">Poprawiany zestaw płatności</param>
        public void PoprawZestawPlatnosci( KonfiguracjaZestawu konfiguracjaZestawu )
        {
            // Applies the same field rules as DodajZestawPlatnosci, plus the limits on form types
            // below.
            if ( konfiguracjaZestawu.Nazwa == null || konfiguracjaZestawu.Nazwa.Length == 0 || konfiguracjaZestawu.Nazwa.Length > 20 )
            {
                throw new Exception("Nazwa zestawu płatności nie może być pusta i może mieć maksymalnie 20 znaków.");
            }
            if ( konfiguracjaZestawu.Skrot == null || konfiguracjaZestawu.Skrot.Length == 0 )
            {
                throw new Exception("Skrót nie może być pusty");
            }
            if ( konfiguracjaZestawu.Priorytet < 0 || konfiguracjaZestawu.Priorytet > 100 )
            {
                throw new Exception("Priorytet musi być z zakresu 0-100.");
            }
            if ( konfiguracjaZestawu.FormyPlatnosci == null || konfiguracjaZestawu.FormyPlatnosci.Count == 0 )
            {
                throw new Exception("Zestaw płatności musi mieć ustawioną przynajmniej jedną formę płatności.");
            }
            // A set may hold at most one Przelewy24 form and, in the next check, at most one
            // merchant-credit form. Example: two Kredyt entries throw, but one Kredyt plus one
            // Przelewy24 passes.
            if ( konfiguracjaZestawu.FormyPlatnosci.Count(fp => fp.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Przelewy24) > 1 )
            {
                throw new Exception("W zestawie nie może być więcej niż jednej formy płatności kredytowej.");
            }
            if ( konfiguracjaZestawu.FormyPlatnosci.Count(fp => fp.Typ == FormaPlatnosci.FormaPlatnosciTypEnum.Kredyt) > 1 )
            {
                throw new Exception("W zestawie nie może być więcej niż jednej formy płatności kredytem kupieckim.");
            }
            if ( konfiguracjaZestawu.Widoczny )
            {
                List<KonfiguracjaZestawu> zestawyPlatnosci = this.ZwrocListeZestawowPlatnosci();
                string skrotZestawu = string.IsNullOrEmpty(konfiguracjaZestawu.Skrot) ? string.Empty : konfiguracjaZestawu.Skrot.ToUpper();
                // The set being edited is excluded by Id, so saving it with its own unchanged
                // shortcut does not count as a clash.
                bool skrotJestJuzUzyty = zestawyPlatnosci.Any(z => z.Widoczny && z.Id != konfiguracjaZestawu.Id && !string.IsNullOrEmpty(z.Skrot) && z.Skrot.ToUpper().Equals(skrotZestawu));
                if ( skrotJestJuzUzyty )
                {
                    throw new Exception("Podany skrót klawiszowy został już użyty w innym aktywnym zestawie płatności");
                }
            }
            m_dbapi.PoprawZestawPlatnosci( konfiguracjaZestawu ); 
        }

        public List<PoziomCen> ZwrocListePoziomowCen()
        {
            // Reloads when the cache is missing or older than two seconds. Example: a load at
            // 10:00:00.0 is reused by a call at 10:00:01.5, and a call at 10:00:02.1 reloads.
            if ( ( m_poziomyCenOst.AddSeconds(2.0) ) < DateTime.Now || m_poziomyCen == null )
            {
                if ( m_poziomyCen != null )
                {
                    // The old list is emptied, so a caller still holding it from an earlier call
                    // sees no entries after a reload.
                    m_poziomyCen.Clear();
                }
                var poziomy = m_dbapi.ZwrocPoziomyCen();
                m_poziomyCen = new List<PoziomCen>();
                foreach ( var p in poziomy )
                {
                    // Only levels with a non-empty price-list name are kept; the rest are dropped
                    // from the cached list.
                    if ( p.NazwaCennika.Length > 0 )
                    {
                        m_poziomyCen.Add(p);
                    }
                }

                // The timestamp is taken after loading, so the two seconds count from the end of
                // the load.
                m_poziomyCenOst = DateTime.Now;
            }
            
            return m_poziomyCen;
        }

        public List<CenaZakupu> ZwrocListeCenZakupu()
        {
            // Uses the same two-second rule and emptying of the old list as ZwrocListePoziomowCen,
            // but keeps every row DbAPI returns.
            if ( ( m_poziomyCenZOst.AddSeconds(2.0) ) < DateTime.Now || m_poziomyCenZ == null )
            {
                if ( m_poziomyCenZ != null )
                {
                    m_poziomyCenZ.Clear();
                }
                // The external-system setting is read again on each reload; when it is
                // LSEwidencje, DbAPI is asked for purchase prices including records.
                bool zEwidencjami = m_zarzadzanie.ZwrocUstawieniaPolaczenia().GTUstawienia.RodzajSystemuZewnetrznego == SystemZewnetrzny.LSEwidencje;
                m_poziomyCenZ = m_dbapi.ZwrocPoziomyCenZakupu(zEwidencjami);
                m_poziomyCenZOst = DateTime.Now;
            }
            
            return m_poziomyCenZ;
        }

        public List<CechaTowaru> ZwrocListeCechTowaru(bool rozszerz)
        {
            List<CechaTowaru> cechy = m_dbapi.ZwrocCechyTowarow();
            // Sort uses the element type's own ordering, and the special entries are added after
            // it so they stay at the top.
            cechy.Sort();
            if ( rozszerz )
            {
                // Inserting Brak and then Dowolna at index 0 gives the order Dowolna, Brak, then
                // the sorted features.
                cechy.Insert(0, CechaTowaru.Brak);
                cechy.Insert(0, CechaTowaru.Dowolna);
            }
            return cechy;
        }

        public List<GrupaTowaru> ZwrocListeGrupTowaru(bool rozszerz)
        {
            List<GrupaTowaru> grupy = m_dbapi.ZwrocGrupyTowarow();
            grupy.Sort();
            // Brak is always first; with rozszerz true, Dowolna is placed in front of it.
            grupy.Insert(0, GrupaTowaru.Brak);
            if ( rozszerz )
            {
                grupy.Insert(0, GrupaTowaru.Dowolna);
            }
            return grupy;
        }

        /// <summary>
        /// Zwraca liste trybow wyszukiwania towarow.
        /// </summary>
        public List<TrybWyszukiwania> ZwrocListeTrybowWyszukiwaniaTowaru()
        {
            return m_dbapi.ZwrocTrybyWyszukiwaniaTowarow();
        }

        /// <summary>
        /// Zwraca liste dostepnych dzialow.
        /// </summary>
        public List<Dzial> ZwrocListeDzialow()
        {
            // Uses the cached list; only the overload with true forces a database read.
            return this.ZwrocListeDzialow(false);
        }

        /// <summary>
        /// Zwraca liste dostepnych dzialow.
        /// </summary>
        public List<Dzial> ZwrocListeDzialow( bool wymusPobranie )
        {
            // A forced read bypasses the cache and does not store its result, so later cached
            // calls may still return the older list.
            if ( wymusPobranie )
            {
                return m_dbapi.ZwrocListeDzialow();
            }
            else
            {
                if ( m_dzialy == null )
                {
                    // Lazy load; the cache is cleared by department and category edits in this
                    // class.
                    m_dzialy = m_dbapi.ZwrocListeDzialow();
                }
                return m_dzialy;
            }
        }

        /// <summary>
        /// The department name must have 1 to 20 characters; for example a 21-character name
        /// throws.
        /// </summary>
        private static void SprawdzDzial(Dzial d)
        {
            if ( string.IsNullOrEmpty(d.Nazwa) || d.Nazwa.Length > 20)
            {
                throw new Exception("Nazwa nie może być pusta i może mieć maksymalnie 20 znaków.");
            }
        }

        /// <summary>
        /// Poprawia dzial w bazie.
        /// </summary>
        /// <param name="d">Poprawiany dział</param>
        public void PoprawDzial(Dzial d)
        {
            SprawdzDzial(d);
            // The cache is cleared before the write, so the next cached ZwrocListeDzialow call
            // reads again even if the write throws.
            m_dzialy = null;
            m_dbapi.PoprawDzial(d);
        }

        /// <summary>
        /// Dodaje nowy dzial do bazy.
        /// </summary>
        /// <param name="d">Dodawany dział</param>
        public int DodajDzial(Dzial d)
        {
            SprawdzDzial(d);
            m_dzialy = null;
            return m_dbapi.DodajDzial(d);
        }

        /// <summary>
        /// Usuwa dzial
        /// </summary>
        /// <param name="d">Usuwany dział</param>
        public void UsunDzial(Dzial d)
        {
            // Deleting does no validation; it only clears the department cache and passes the call
            // on.
            m_dzialy = null;
            m_dbapi.UsunDzial(d);
        }

        /// <summary>
        /// Zwraca liste cennikow.
        /// </summary>
        public List<Cennik> ZwrocListeCennikow(bool rozszerz, bool tylkoGlowne)
        {
            // A fresh list is fetched on every call; with tylkoGlowne, only entries whose Glowny
            // flag is set are kept.
            List<Cennik> cenniki = m_dbapi.ZwrocListeCennikow();
            if ( tylkoGlowne )
            {
                List<Cennik> c = new List<Cennik>();
                foreach ( Cennik cen in cenniki )
                {
                    if ( cen.Glowny )
                    {
                        c.Add(cen);
                    }
                }

                cenniki = c;
            }
            if ( rozszerz )
            {
                // Dowolny is inserted after filtering, so it stays first even when only main price
                // lists are returned.
                cenniki.Insert(0, Cennik.Dowolny);
            }
            return cenniki;
        }


        /// <summary>
        /// Zwraca liste cech kontrahentow.
        /// </summary>
        public List<CechaKontrahenta> ZwrocListeCechKontrahenta(bool rozszerz)
        {
            List<CechaKontrahenta> cechy = m_dbapi.ZwrocCechyKontrahentow();
            // Sorted before the "any" entry is added, so Dowolna stays at index 0 when rozszerz is
            // true.
            cechy.Sort();
            if ( rozszerz )
            {
                cechy.Insert(0, CechaKontrahenta.Dowolna);
            }
            return cechy;
        }

        /// <summary>
        /// Zwraca liste grup kontrahentow.
        /// </summary>
        public List<GrupaKontrahenta> ZwrocListeGrupKontrahenta(bool rozszerz)
        {
            List<GrupaKontrahenta> grupy = m_dbapi.ZwrocGrupyKontrahentow();
            // Same pattern as for features: sort, then optionally put Dowolna first; unlike
            // product groups, there is no Brak entry.
            grupy.Sort();
            if ( rozszerz )
            {
                grupy.Insert(0, GrupaKontrahenta.Dowolna);
            }
            return grupy;
        }

        /// <summary>
        /// Zwraca liste trybow wyszukiwania kontrahentow.
        /// </summary>
        public List<TrybWyszukiwania> ZwrocListeTrybowWyszukiwaniaKontrahentow()
        {
            return m_dbapi.ZwrocTrybyWyszukiwaniaKontrahentow();
        }

        /// <summary>
        /// Zwraca liste trybow wyszukiwania dokumentow.
        /// </summary>
        public List<TrybWyszukiwania> ZwrocListeTrybowWyszukiwaniaDokumentowSprzedazy()
        {
            return m_dbapi.ZwrocTrybyWyszukiwaniaDokumentow();
        }

        /// <summary>
        /// Zwraca liste trybów wyszukiwania dokumentow magazynowych.
        /// </summary>
        public List<TrybWyszukiwania> ZwrocListeTrybowWyszukiwaniaDokumentowMag()
        {
            return m_dbapi.ZwrocTrybyWyszukiwaniaDokumentowMag();
        }


        /// <summary>
        /// Zwraca liste zestawow cech.
        /// </summary>
        public List<string> ZwrocListeZestawow( bool kh, bool tw )
        {
            return m_dbapi.ZwrocListeZestawow(kh, tw);
        }

        /// <summary>
        /// Zwraca liste kategorii.
        /// </summary>
        /// <param name="tylkoNieprzypisane">Czy zwrócić tylko nieprzypisane kategorie</param>
        /// <param name="typkategorii">Typ kategorii</param>
        public List<Kategoria> ZwrocListeKategorii( bool tylkoNieprzypisane, Kategoria.TypKategoriiEnum typkategorii )
        {
            return m_dbapi.ZwrocListeKategorii(tylkoNieprzypisane, typkategorii);
        }

        /// <summary>
        /// Usuwa kategorie.
        /// </summary>
        /// <param name="kategoria">Usuwana kategoria</param>
        public void UsunKategorie(Kategoria kategoria)
        {
            m_dbapi.UsunKategorie(kategoria);
            // Category changes also clear the department cache, so the next cached
            // ZwrocListeDzialow call reloads departments.
            m_dzialy = null;
        }

        /// <summary>
        /// Dodaje kategorie.
        /// </summary>
        /// <param name="kategoria">Dodawana kategoria</param>
        public int DodajKategorie( Kategoria kategoria )
        {
            // Validation runs before the cache is cleared and before the insert, so an invalid
            // category leaves the cache in place.
            SprawdzKategorie(kategoria);
            m_dzialy = null;
            return m_dbapi.DodajKategorie(kategoria);
        }

        /// <summary>
        /// Sprawdza kategorię towarów przed zapisem do bazy.
        /// </summary>
        /// <param name="k">Sprawdzana kategoria</param>
        private void SprawdzKategorie( Kategoria k )
        {
            // The name must have 1 to 50 characters; the switch then requires the collection that
            // matches the category's Typ.
            if ( string.IsNullOrEmpty(k.Nazwa) || k.Nazwa.Length > 50 )
            {
                throw new Exception("Nazwa nie może być pusta i może mieć maksymalnie 50 znaków.");
            }
            // Typ values not listed below pass with only the name check.
            switch (k.Typ)
            {
                case Kategoria.UstawieniaZbioruEnum.TowarEnum:
                    if ( k.Towary == null || k.Towary.Count == 0 )
                    {
                        throw new Exception("Należy wybrać co najmniej jeden towar.");
                    }
                    break;
                case Kategoria.UstawieniaZbioruEnum.GrupaEnum:
                    if ( k.Grupy == null || k.Grupy.Count == 0 )
                    {
                        throw new Exception("Należy wybrać co najmniej jedną grupę.");
                    }
                    break;
                case Kategoria.UstawieniaZbioruEnum.CechaEnum:
                    if ( k.Cechy == null || k.Cechy.Count == 0 )
                    {
                        throw new Exception("Należy wybrać co najmniej jedną cechę.");
                    }
                    break;
                case Kategoria.UstawieniaZbioruEnum.ZapytanieEnum:
                    // Only emptiness of the SQL text is checked here.
                    if ( string.IsNullOrEmpty(k.ZapytanieSQL) )
                    {
                        throw new Exception("Należy podac zapytanie SQL wyszukujące towary. Zapytanie nie może byc dłuższe niż 2000 znaków.");
                    }
                    break;
            }
        }

        /// <summary>
        /// Poprawia kategorie.
        /// </summary>
        /// <param name="kategoria">Poprawiana kategoria</param>
        public void PoprawKategorie(Kategoria kategoria)
        {
            SprawdzKategorie(kategoria);
            m_dzialy = null;
            m_dbapi.PoprawKategorie(kategoria);
        }

        /// <summary>
        /// Zwraca listę promocji.
        /// </summary>
        public List<Promocja> ZwrocPromocje()
        {
            return m_dbapi.Promocje();
        }

        /// <summary>
        /// Ustawia wszystkie promocje na żądany stan.
        /// </summary>
        /// <param name="nieaktywna">Stan aktywności wszystkich promocji</param>
        public void UstawWszystkiePromocje(Boolean nieaktywna)
        {
            // The flag is passed on unchanged and applied by DbAPI to every promotion at once.
            m_dbapi.UstawWszystkiePromocje(nieaktywna);
        }

        /// <summary>
        /// Ustawia stan aktywności zadanej promocji.
        /// </summary>
        /// <param name="id">ID promocji do zmiany</param>
        /// <param name="nieaktywna">Stan aktywności zadanej promocji</param>
        public void ZmienPromocje(int id, Boolean nieaktywna)
        {
            m_dbapi.ZmienPromocje(id, nieaktywna);
        }

        /// <summary>
        /// Pobiera indeksy towarów objętych promocją.
        /// </summary>
        /// <param name="grupa">Czy promocja dotyczy grupy</param>
        /// <param name="id">ID promocji</param>
        public List<String> PobierzTowaryPromocji(bool grupa, int id)
        {
            return m_dbapi.PobierzTowaryPromocji(grupa, id);
        }

        /// <summary>
        /// Pobiera symbole kontrahentów objętych promocją.
        /// </summary>
        /// <param name="grupa">Czy promocja dotyczy grupy</param>
        /// <param name="id">ID promocji</param>
        public List<String> PobierzKontrahentowPromocji(bool grupa, int id)
        {
            return m_dbapi.PobierzKontrahentowPromocji(grupa, id);
        }

    }
}
