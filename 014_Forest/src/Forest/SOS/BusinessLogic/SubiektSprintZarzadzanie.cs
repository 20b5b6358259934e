namespace Forest.SOS.BusinessLogic
{
	using System.IO;

	using System;
	using System.Collections.Generic;

	using SOSDataProvider;
	using SOSBusinessLogic;
	using Forest.Obiekty;
	using Forest.Common.DB;
	using Forest.Licencje;
	using Forest.Common;

	public class SubiektSprintZarzadzanie
	{
        public class ZakladanieBazyEventArgs : EventArgs
        {
            private string m_info;

            public string Info
            {
                set { m_info = value; }
                get { return m_info; }
            }

            public ZakladanieBazyEventArgs(string info)
            {
                m_info = info;
            }
        }

        public static event EventHandler<ZakladanieBazyEventArgs> ZakladanieBazyEvent;

		private SOSDataProvider.DbAPI m_dbapi;
		private bool m_zainicjalizowany;
		private Uzytkownik m_zalogowanyUzytkownik;
		private Magazyn m_magazynSklepu;
		private KontrolerSynchronizatora m_kontrolerSynchronizacji;
		private KontrahenciManager m_kontrahenciManager;
		private TowaryManager m_towaryManager;
		private DokumentyManager m_dokumentyManager;
		private UrzadzeniaManager m_urzadzeniaManager;
		private SesjeManager m_sesjeManager;
		private RaportyManager m_raportyManager;
		private PracownicyManager m_pracownicyManager;
		private WydrukiManager m_wydrukiManager;
		private Slowniki m_slowniki;
		private AktywacjaManager m_aktywacjaManager;
		private ParametrySystemu m_parametrysystemu;

        /// <summary>
        /// Właściwość zwracająca obiekt KontrolerSynchronizatora
        /// </summary>
        public KontrolerSynchronizatora KontrolerSynchronizatora                
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_kontrolerSynchronizacji;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }
        /// <summary>
        /// Właściwość zwracająca obiekt KontrahenciManager
        /// </summary>
        public KontrahenciManager KontrahenciManager       
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_kontrahenciManager;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }
        /// <summary>
        /// Właściwość zwracająca obiekt TowaryManager
        /// </summary>
        public TowaryManager TowaryManager                     
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_towaryManager;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }
        /// <summary>
        /// Właściwość zwracająca obiekt DokumentyManager
        /// </summary>
        public DokumentyManager DokumentyManager           
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_dokumentyManager;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }
        /// <summary>
        /// Właściwość zwracająca obiekt UrzadzeniaManager
        /// </summary>
        public UrzadzeniaManager UrzadzeniaManager         
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_urzadzeniaManager;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }
        /// <summary>
        /// Właściwość zwracająca obiekt SesjeManager
        /// </summary>
        public SesjeManager SesjeManager                   
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_sesjeManager;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }
        /// <summary>
        /// Właściwość zwracająca obiekt RaportyManager
        /// </summary>
        public RaportyManager RaportyManager               
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_raportyManager;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }
        /// <summary>
        /// Właściwość zwracająca obiekt PracownicyManager
        /// </summary>
        public PracownicyManager PracownicyManager  
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_pracownicyManager;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }
        /// <summary>
        /// Właściwość zwracająca obiekt WydrukiManager
        /// </summary>
        public WydrukiManager WydrukiManager               
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_wydrukiManager;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }
        /// <summary>
        /// Właściwość zwracająca obiekt Slowniki
        /// </summary>
        public Slowniki Slowniki                           
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_slowniki;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }
        /// <summary>
        /// Właściwość zwracająca obiekt AktywacjaManager
        /// </summary>
        public AktywacjaManager AktywacjaManager           
        {
            get
            {
                if (m_zainicjalizowany)
                    return m_aktywacjaManager;
                else
                    throw new Exception("Objekt SubiektSprintZarzadzanie nie został zainicjalizowany.");
            }
        }

		static SubiektSprintZarzadzanie()
		{
			// Database setup messages are forwarded to ZakladanieBazyEvent once for the whole
			// type, so subscribers get them even before any instance exists.
			DbAPI.SetupMessage += new DBSetUpMessageDelegate(DbAPI_SetupMessage);
		}

        /// <summary>
        /// Konstruktor - inicjalizuje biznes logic
        /// </summary>
        /// <param name="ustawieniaBazy">Ustawienia bazy</param>
        public SubiektSprintZarzadzanie(DBUstawienia ustawieniaBazy)      
		{
			try
			{
				m_dbapi = new DbAPI(ustawieniaBazy);
				m_kontrolerSynchronizacji = new KontrolerSynchronizatora(m_dbapi, this);
				m_kontrahenciManager = new KontrahenciManager(m_dbapi, this);
				m_dokumentyManager = new DokumentyManager(m_dbapi, this);
				m_towaryManager = new TowaryManager(m_dbapi, this);
				m_urzadzeniaManager = new UrzadzeniaManager(m_dbapi, this);
				m_sesjeManager = new SesjeManager(m_dbapi, this);
				m_raportyManager = new RaportyManager(m_dbapi, this);
				m_pracownicyManager = new PracownicyManager(m_dbapi, this);
				m_wydrukiManager = new WydrukiManager(m_dbapi, this);
				m_slowniki = new Slowniki(m_dbapi, this);
				m_aktywacjaManager = new AktywacjaManager(m_dbapi, this);
				// Set last, so if any manager fails to build, the object is never marked
				// initialised and the manager properties keep throwing.
				m_zainicjalizowany = true;
			}
			catch (Exception e)
			{
				// The original exception is kept as the inner exception, while its message is
				// added to the new one.
				throw new Exception("Nie udało się zainicjalizować programu: " + e.Message, e);
			}
		}

		public Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia BiezaceStanowisko
		{
			get { return m_dbapi.Stanowisko_ZwrocBiezace(); }
		}

		public Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia BiezaceStanowisko_POS
		{
			get { return m_dbapi.Stanowisko_ZwrocBiezace_POS(); }
		}

		private static void DbAPI_SetupMessage(string message)
		{
			if (ZakladanieBazyEvent != null)
				ZakladanieBazyEvent(null, new ZakladanieBazyEventArgs(message));
		}

        /// <summary>
        /// Właściwość zwracająca dane bazy danych
        /// </summary>
        public DBUstawienia BazaDanych      
        {
            get { return m_dbapi.BazaDanych; }
        }

        /// <summary>
        /// Metoda zwracająca dane o licencji, ew. obiekt określający, że licencja nie została
        /// w tej bazie wprowadzona.
        /// </summary>
        /// <returns>Zwraca dane licencji</returns>
        public IDaneLicencyjne ZwrocDaneLicencyjne()
        {
            return m_dbapi.ZwrocDaneLicencyjne();
        }

        /// <summary>
        /// Metoda służąca do zapisywania aktualnych danych licencyjnych
        /// </summary>
        /// <param name="dane">Dane licencji do zapisania</param>
        public void ZapiszDaneLicencyjne(IDaneLicencyjne dane)
        {
            m_dbapi.ZapiszDaneLicencyjne(dane);
        }

        /// <summary>
        /// Metoda sprawdzająca, czy należy pokazać Kreator
        /// </summary>
        /// <returns>Zwraca true lub false, gdy odpowiednio należy lub nie należy pokazać Kreatora</returns>
        public bool CzyPokacKreator()
        {
            return m_dbapi.PokazKreator();
        }

        /// <summary>
        /// Metoda służąca do ustawiania w bazie informacji o pokazaniu Kreatora
        /// </summary>
        public void UstawKreatorPokazany()
        {
            m_dbapi.KreatorPokazany();
        }

        /// <summary>
        /// Właściwość pozwalająca na sprawdzenie, czy jest wersja demo
        /// </summary>
        public bool Demo
        {
            get
            {
                return m_dbapi.JestDemo();
            }
        }

        // Metody konfiguracyjne

        /// <summary>
        /// Metoda zwracająca opcje połączenia z serwisem fiskalizacji
        /// </summary>
        public OpcjePolaczeniaZSerwisemFiskalizacji ZwrocOpcjePolaczeniaZSerwisemFiskalizacji()
        {
            return m_dbapi.ZwrocOpcjePolaczeniaZSerwisemFiskalizacji();
        }

        /// <summary>
        /// Metoda zapisująca opcje połączenia z serwisem fiskalizacji
        /// </summary>
        /// <param name="opcje">Opcje połączenia do zapisania</param>
        public void ZapiszOpcjePolaczeniaZSerwisemFiskalizacji(OpcjePolaczeniaZSerwisemFiskalizacji opcje)
        {
            m_dbapi.ZapiszOpcjePolaczeniaZSerwisemFiskalizacji(opcje);
        }

		public void KontrolujUsluge()
		{
			// Only a user holding permission 17 may control the service; it throws when nobody is
			// logged in.
			if (!m_zalogowanyUzytkownik.MaUprawnienie(17))
				return;

			try
			{
				// Any failure while controlling the synchronisation service is ignored so it
				// cannot interrupt the caller.
				m_kontrolerSynchronizacji.KontrolujUsluge(m_dbapi.ZwrocUstawieniaPolaczenia_Sync(), m_dbapi.BazaDanych, true, false);
			}
			catch
			{
				// ignoruj
			}
		}

        /// <summary>
		/// Metoda logująca użytkownika
        /// </summary>
        /// <param name="id">Id użytkownika</param>
        /// <param name="haslo">Hasło</param>
		/// <param name="odblokowywanie">Jeżeli true, to nie resetuj danych uzytkownika</param>
        /// <returns>True jeżeli się udało</returns>
		public bool Loguj(int id, string haslo, bool odblokowywanie)
		{
			// Logowanie
			if (m_dbapi.Loguj(id, haslo))
			{
				// When unlocking, the stored user is kept as is and not reloaded, so an unlocked
				// session keeps its earlier data.
				if (odblokowywanie)
					return true;

				m_zalogowanyUzytkownik = m_dbapi.ZwrocDaneUzytkownika(id);

				return true;
			}
			return false;
		}

        /// <summary>
        /// Metoda wylogowująca użytkownika
        /// </summary>
		public void Wyloguj()
		{
			m_zalogowanyUzytkownik = null;
		}

		public void Rozlacz()
		{
			System.Data.SqlClient.SqlConnection.ClearAllPools();
		}
        
        /// <summary>
        /// Metoda konwertująca bazę do nowszej wersji.
        /// </summary>
		public void KonwertujBaze(int wersjaDo, int wersjaBiezaca)
		{
			m_dbapi.KonwertujBaze(wersjaDo, wersjaBiezaca);
		}

        /// <summary>
        /// Metoda zwracająca informacje, czy ostrzeżenie VAT powinno być wyświetlone
        /// </summary>
        /// <returns>Zwraca true, gdy ostrzeżenie powinno zostać wyświetlone</returns>
		public bool PokazacOstrzezenieVAT()
		{
			// Always false, so the VAT warning is never shown.
			return false;
		}

        /// <summary>
        /// Metoda służąca do ustawiania daty pokazania ostrzeżenia
        /// </summary>
        /// <param name="data">Data do ustawienia</param>
		public void ZmienDatePokazaniaOstrzezenia(DateTime data)
		{
			m_dbapi.ZmienDatePowiadomienia(ZalogowanyUzytkownik.Id, data, -1);
		}

        /// <summary>
        /// Metoda służąca do ustawiania daty pokazania ostrzeżenia
        /// </summary>
        /// <param name="data">Data do ustawienia</param>
        /// <param name="kreatorWykonany">Kreator wykonany</param>
        public void ZmienDatePokazaniaOstrzezenia(DateTime data, int kreatorWykonany)
        {
            m_dbapi.ZmienDatePowiadomienia(ZalogowanyUzytkownik.Id, data, kreatorWykonany);
        }

        /// <summary>
        /// Metoda zwracająca informację o tym, czy kreatory VAT zostały zrealizowane, czy nie.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, bool> CzyKreatorVATWykonany()
        {
			// Always reports three wizards, indices 0 to 2, all as done; nothing is read from the
			// database.
			int ile_Kreatorow = 3;
			Dictionary<int, bool> czyWykonany = new Dictionary<int, bool>();
			for (int i = 0; i < ile_Kreatorow; i++)
			{
				czyWykonany.Add(i, true);
			}
			return czyWykonany;
		}

	    #region Sekcja dotycząca Faktur Uproszczonych

	    /// <summary>
	    /// Metoda zwracająca uprawnienia do generowania faktur uproszczonych dla każdego typu faktury
	    /// </summary>
	   public System.Collections.Generic.Dictionary<int, UprawnienieFSu> ZwrocUprawnieniaDoFSu() {
	        return m_dbapi.PobierzUprawnieniaFakturUproszczonych();
	    }

        /// <summary>
        /// Metoda służąca do zapisywania setupu dotyczącego pozwolenia na stosowanie faktur uproszczonych
        /// </summary>
        /// <param name="slownikUprawnien">Uprawnienia, które należy zapisać</param>
	    public void ZapiszUprawnieniaFakturUproszczonych(System.Collections.Generic.Dictionary<int, UprawnienieFSu> slownikUprawnien )
	    {
            m_dbapi.ZapiszUprawnieniaFakturUproszczonych( slownikUprawnien );
	    }
	   #endregion
       #region Sekcja dotycząca domyślnych rodzajów dokumentów
        
           /// <summary>
        /// Metoda zwracająca domyślne typy dokumentów
        /// </summary>
        /// <returns>Domyślne ustawienia dokumentu</returns>
        public DomyslneDokumenty ZwrocDomyslneTypyDokumentow()
        {
            return m_dbapi.PobierzTypyDomyslnychDokumentow();
        }

        /// <summary>
        /// Metoda zapisująca ustawienia domyślnych dokumentów
        /// </summary>
        /// <param name="dokDomyslne">Dane ustawienia domyślnych dokumentów</param>
        public void ZapiszDomyslneDokumenty(DomyslneDokumenty dokDomyslne)
        {
            m_dbapi.ZapiszUstawieniaDomyslnychDokumentow(dokDomyslne);
        }
        /// <summary>
        /// Metoda służąca do ustawiania zaawansowanych wydruków dla typów dokumentów w polach Rodzaj i Drukarka Fiskalna w ustawieniach
        /// </summary>
        public void UstawWzorceWydruku2013()
        {
            m_dbapi.UstawWzorce2013(true, true);
        }
		
		/// <summary>
		/// Metoda służąca do zapytania, czy należy zapytać użytkownika o zgodę na wysyłanie informacji
		/// </summary>
		/// <returns>True, gdy należy zapytać</returns>
		public bool PokazPytanieOTelemetrie()
		{
			// Asking is needed only while no answer has been stored yet; both true and false count
			// as answered.
			return (!ParametrySystemu.ZgodaNaWysylanieInformacji.HasValue);
		}
		
		/// <summary>
		/// Metoda służąca do zapisania zgody na wysyłanie informacji
		/// </summary>
		public void ZapiszTelemetria(bool zgoda)
		{
			// Changes the cached system parameters, then saves the whole set.
			ParametrySystemu.ZgodaNaWysylanieInformacji = zgoda;
			this.m_dbapi.ZapiszUstawieniaSystemu(ParametrySystemu);
		}
        
        #endregion
		/// <summary>
		/// Właściwość zwracająca magazyn Sklepu
		/// </summary>
		public Magazyn Magazyn
		{
			get
			{
				return m_dbapi.ZwrocMagazynForesta();
			}
		}

		/// <summary>
		/// Właściwość zwracająca/ustawiająca zalogowanego użytkownika
		/// </summary>
        public Uzytkownik ZalogowanyUzytkownik
		{
			get { return m_zalogowanyUzytkownik; }
			set { m_zalogowanyUzytkownik = value; }
		}

		/// <summary>
		/// Metoda odświeżająca dane zalogowanego użytkownika z bazy danych.
		/// </summary>
		public void OdswiezDaneUzytkownika()
		{
			// Reloads by the current user's Id, so a user must be logged in.
			m_zalogowanyUzytkownik = m_dbapi.ZwrocDaneUzytkownika(m_zalogowanyUzytkownik.Id);
		}

		/// <summary>
		/// Metoda tworząca nową bazę danych
		/// </summary>
		/// <param name="baza">Baza docelowa</param>
		/// <param name="wpiszDanePrzykladowe">True, gdy chcemy, aby w bazie umieściły się przykłądowe dane tj. towary, kontrahenci, rejestry.</param>
		public static void ZalozNowaBazeDanych(DBUstawienia baza, bool wpiszDanePrzykladowe)
		{
			DbAPI.ZalozNowaBaze(baza, wpiszDanePrzykladowe);
		}

		/// <summary>
		/// Metoda sprawdzająca, czy zalogowany użytkownik ma uprawnienie (monitorująca o braku w razie niepowodzenia)
		/// </summary>
		/// <param name="uprawnienie">Sprawdzane uprawnienie</param>
		/// <returns>
		/// True, jeśli uprawnienie istnieje.
		/// False, jeśli uprawnienie nie istnieje.
		/// </returns>
		public bool SprawdzUprawnienie(int uprawnienie)
		{
			return SprawdzUprawnienie(uprawnienie, true);
		}

		/// <summary>
		/// Metoda sprawdzająca, czy zalogowany użytkownik ma uprawnienie
		/// </summary>
		/// <param name="uprawnienie">Sprawdzane uprawnienie</param>
		/// <param name="zMonitem">w razie niepowodzenia wyświetla monit o braku uprawnień</param>
		/// <returns>
		/// True, jeśli uprawnienie istnieje.
		/// False, jeśli uprawnienie nie istnieje.
		/// </returns>
		public bool SprawdzUprawnienie(int uprawnienie, bool zMonitem)
		{
			try
			{
				// A missing user or an unknown permission name throws and ends in the catch, which
				// also returns false.
				if (m_zalogowanyUzytkownik.MaUprawnienie(uprawnienie) == false)
				{
					if (zMonitem)
						System.Windows.Forms.MessageBox.Show(null, "Brak uprawnienia: "+m_pracownicyManager.UprawnieniaSlownik[uprawnienie].ToString(), "Brak dostępu", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				if (zMonitem)
					System.Windows.Forms.MessageBox.Show(null, "Błąd przy sprawdzaniu uprawnień: " + e.Message, "Błąd", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return false;
			}
		}

        /// <summary>
        /// Metoda sprawdzająca uprawnienia dla systemu handlowego
        /// </summary>
        /// <param name="info">parametr będący informacją o braku uprawnień</param>
        /// <param name="uprawnienia">Tablica zawierająca uprawnienia do sprawdzenia</param>
        /// <returns>Zwraca true lub false, gdy mamy / nie mamy wymaganego uprawnienia</returns>
        public bool SprawdzUprawnieniaZewn(out string info, params UprawnienieSystemHandlowy[] uprawnienia)
        {
            return m_zalogowanyUzytkownik.Uprawnienia.MaUprawnieniaZSystemuHandlowego(out info, uprawnienia);
        }
        /// <summary>
        /// Metoda zwracająca wersję bazy danych
        /// </summary>
        /// <returns>wersja bazy</returns>
		public string ZwrocWersjeBazy()
		{
			return m_dbapi.ZwrocWersjeBazy();
		}

        // Obsługa ustawień bazy Synchronizatora i Bazy Subiekta

        /// <summary>
        /// Metoda zwracająca ustawienia połączenia z syst. zew., synchronizatora oraz bazy SOS
        /// </summary>
        /// <returns>Klasa z wszystkimi ustawieniami</returns>
        public UstawieniaPolaczenia ZwrocUstawieniaPolaczenia()
        {
            UstawieniaPolaczenia u = new UstawieniaPolaczenia();
            u.DBUstawienia = m_dbapi.BazaDanych;
            u.GTUstawienia = m_dbapi.ZwrocUstawieniaPolaczenia_GT();
            // A connection with no database name is replaced by the default settings, so callers
            // always receive usable values.
            if (string.IsNullOrEmpty(u.GTUstawienia.Baza))
                u.GTUstawienia = SystemZewnetrznyUstawienia.UstawieniaDomyslne;

            u.SyncUstawienia = m_dbapi.ZwrocUstawieniaPolaczenia_Sync();
            return u;
        }

        /// <summary>
        /// Metoda zapisująca ustawienia połączenia z syst. zew. oraz synchronizatora
        /// </summary>
        /// <param name="ust">Ustawienia do zapisania</param>
		public void ZapiszUstawieniaPolaczenia(UstawieniaPolaczenia ust)
		{
			bool czyBazaGT = true;

			try
			{
				// The external database is checked before anything is saved; if the check fails,
				// neither the external nor the synchronisation settings change.
				czyBazaGT = SQLServerBrowser.SprawdzPoprawnoscWersjiBazySystemuZewnetrznego(ust.GTUstawienia);
			}
			catch (Exception e)
			{
				throw new Exception("Nie udało się sprawdzić wersji bazy danych systemu handlowego. Sprawdź, czy parametry połączenia są poprawne.\nBłąd: " + e.Message);
			}
			
			if (czyBazaGT)
			{
				m_dbapi.ZapiszParametryPolaczenia_GT(ust.GTUstawienia);
				m_dbapi.ZapiszPatametryPolaczenia_Sync(ust.SyncUstawienia);
			}
			else
			{
				throw new Exception("Baza danych \"" + ust.GTUstawienia.Baza + "\" nie jest prawidłową bazą danych systemu handlowego lub wersja bazy jest nieprawidłowa.\nBaza powinna być w wersji co najmniej 1.20");
			}
		}

		/// <summary>
		/// Metoda zwracająca ustawienia ogólne systemu.
		/// </summary>
		/// <returns>Ustawienia ogólne systemu.</returns>
		public ParametrySystemu ParametrySystemu
		{
			get
			{
				// Loaded on first use and kept; ZapiszUstawieniaSystemu replaces the cached copy,
				// so a later read returns what was saved.
				if (m_parametrysystemu == null)
					m_parametrysystemu = ZwrocUstawieniaSystemu();
				return m_parametrysystemu;
			}
		}

		/// <summary>
		/// Metoda zwracająca ustawienia ogólne systemu.
		/// </summary>
		/// <returns>Ustawienia ogólne systemu.</returns>
        public ParametrySystemu ZwrocUstawieniaSystemu()
        {
			// After loading, the listed settings are tied to licence versions so values locked by
			// the licence stay as stored.
			var param = m_dbapi.ZwrocUstawieniaSystemu();
			//Persystencja ustawień zablokowanych przez licencję
			AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(this.BazaDanych.ConnectionString, typeof(Forest.Obiekty.ParametrySystemu), NumerWersji.Id_Wersja_1_09, 
                "FiskalizujFakturyZOpakowaniami", "FiskalizujIdNabywcyFS", "FiskalizujIdNabywcyPA", "FiskalizujIdNabywcyFSu", "FiskalizujIdNabywcyPAi");
			AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(this.BazaDanych.ConnectionString, typeof(Forest.Obiekty.ParametrySystemu), NumerWersji.Id_Wersja_2_01,
				"ObslugaPromocji", "StrategiaRabatowania", "StosowaniePromocji");
            AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(this.BazaDanych.ConnectionString, typeof(Forest.Obiekty.ParametrySystemu), NumerWersji.Id_Wersja_2_03,
                "OplatyDodatkowe");
			return param;
        }

		/// <summary>
		/// Metoda ustawiająca ustawienia ogólne systemu.
		/// </summary>
		/// <param name="ust">Ustawienia ogólne systemu.</param>
		public void ZapiszUstawieniaSystemu(ParametrySystemu ust)
		{
			m_dbapi.ZapiszUstawieniaSystemu(ust);
			m_parametrysystemu = ust;
		}

		/// <summary>
		/// Metoda zwracająca ustawienia sklepu
		/// </summary>
		/// <returns>Ustawienia ogólne sklepu</returns>
        public Sklep ZwrocDaneSklepu()
        {
            return m_dbapi.ZwrocDaneSklepu();
        }


		/// <summary>
		/// Metoda ustawiajaca ustawienia sklepu
		/// </summary>
		/// <param name="s">Ustawienia ogólne sklepu do zapisania</param>
		public void ZapiszDaneSklepu(Sklep s, bool zmienAdresSklepu, bool sprawdzDanePodmiotu)
		{
			// Nothing is saved unless the shop data pass validation; the validation message is
			// returned in the exception.
			if (s.SprawdzPoprawnoscDanych(zmienAdresSklepu, sprawdzDanePodmiotu))
				m_dbapi.ZapiszDaneSklepu(s, zmienAdresSklepu);
			else
				throw new Exception("Niepoprawne dane:\n" + s.Blad);
		}

        /// <summary>
        /// Metoda zapisująca ustawienia systemu handlowego
        /// </summary>
        /// <param name="gTUstawienia">Ustawienia systemu handlowego do zapisania</param>
        public void ZapiszUstawieniaSystemuZewnetrznego(SystemZewnetrznyUstawienia gTUstawienia)
        {
			// Connection data can change only while the synchroniser is unconfigured or stopped.
			if (m_kontrolerSynchronizacji.Status != KontrolerSynchronizatora.StatusEnum.odłączony &&
				m_kontrolerSynchronizacji.Status != KontrolerSynchronizatora.StatusEnum.zatrzymany
				)
			{
				throw new Exception("Dane połączenia z systemem zewnętrznym można zmieniać tylko gdy synchronizator jest wyłączony.");
			}

			bool czyBazaSubiekta = true;

			try
			{
				czyBazaSubiekta = SQLServerBrowser.SprawdzPoprawnoscWersjiBazySystemuZewnetrznego(gTUstawienia);
			}
			catch (Exception e)
			{
				throw new Exception("Nie udało się sprawdzić wersji bazy danych systemu handlowego. Sprawdź, czy parametry połączenia są poprawne.\nBłąd: " + e.Message);
			}

			if (czyBazaSubiekta)
			{
				m_dbapi.ZapiszParametryPolaczenia_GT(gTUstawienia);
			}
			else
				throw new Exception(
					String.Format(gTUstawienia.RodzajSystemuZewnetrznego == SystemZewnetrzny.Sys3If ?
					(String.IsNullOrEmpty(gTUstawienia.HasloSzefa) ? "Nie podano hasła szefa do bazy danych \"{0}\" systemu handlowego Subiekt nexo." : "Baza danych \"{0}\" nie jest prawidłową bazą danych systemu handlowego Subiekt nexo lub wersja bazy jest nieprawidłowa."):
					"Baza danych \"{0}\" nie jest prawidłową bazą danych systemu handlowego Subiekt GT / Navireo lub wersja bazy jest nieprawidłowa." + Environment.NewLine + "Baza powinna być w wersji co najmniej 1.20.", gTUstawienia.Baza));
        }

        /// <summary>
        /// Metoda zapisująca ustawienia synchronizatora
        /// </summary>
        /// <param name="syncUstawienia">Ustawienia synchronizatora do zapisania</param>
        public void ZapiszUstawieniaSynchronizatora(SyncUstawienia syncUstawienia)
        {
            // The service is checked with the new settings before they are saved; if that throws,
            // nothing is stored.
            m_kontrolerSynchronizacji.KontrolujUsluge(syncUstawienia, m_dbapi.BazaDanych, false, false);
            m_dbapi.ZapiszPatametryPolaczenia_Sync(syncUstawienia);
        }

        /// <summary>
        /// Metoda testująca połączenie
        /// </summary>
        /// <param name="parametry">Parametry poł. do sprawdzenia</param>
		public static bool TestujPolaczenie(DBUstawienia parametry, bool krotko)
		{
			return DbAPI.TestujPolaczenie(parametry, krotko);
		}

		public static bool TestujPolaczenieSerwer(DBUstawienia parametry)
		{
			return DbAPI.TestujPolaczenieSerwer(parametry);
		}

		/// <summary>
		/// Metoda wykonująca archiwizację bazy danych systemu
		/// </summary>
		/// <param name="sciezkaDocelowa">Ścieżka do której przeznaczona jest kopia</param>
		/// <param name="sciezkaRobocza">Ścieżka do której kopia będzie wykonana na serwerze</param>
		/// <param name="nazwaPodmiotu">True, gdy nazwa kopii ma się składać z nazwy bazy danych</param>
		/// <param name="nazwaArchiwum">Nazwa kopii</param>
		/// <param name="kompresja">True, gdy kopia powinna zostać skompresowana</param>
		/// <param name="nadpisuj">True, gdy tworzony plik ma zastąpić plik o podanej nazwie</param>
		/// <param name="dodajDateGodzine">True, gdy data i godzina wykonania kopii mają zostać dodane do nazwy</param>
		/// <param name="zabezpieczArchiwum">True, gdy archiwum powinno zostać zabezpieczone hasłem</param>
		/// <param name="hasloArchiwum">Hasło archiwizacji</param>
		public void Arch(string sciezkaDocelowa, string sciezkaRobocza, bool nazwaPodmiotu, string nazwaArchiwum, bool kompresja, bool nadpisuj, bool dodajDateGodzine, bool zabezpieczArchiwum = false, string hasloArchiwum = "")
		{
			// The archive name is taken from the database name when requested, replacing any name
			// passed in.
			if (nazwaPodmiotu)
				nazwaArchiwum = m_dbapi.BazaDanych.database;

			if (dodajDateGodzine)
				nazwaArchiwum = String.Format(@"{0}_{1:yyyyMMdd_HHmmss}", nazwaArchiwum, DateTime.Now);

			string nazwaKonPliku = kompresja ? nazwaArchiwum + ".zip" : nazwaArchiwum + ".bak";

			// Checked after the name was built, so an empty name only fails when neither the
			// database name nor any name given supplied one.
			if (nazwaArchiwum.Length <= 0)
				throw new Exception("Nazwa archiwum nie może być pusta.");
			if (sciezkaRobocza.Length <= 0 || sciezkaDocelowa.Length <= 0)
				throw new Exception("Lokalizacje nie mogą być puste.");
			// The target folder must already exist, but the working folder is created, since the
			// server writes the backup there.
			if (Directory.Exists(sciezkaDocelowa) == false)
				throw new Exception("Ścieżka docelowa nie istnieje.");
			if (Directory.Exists(sciezkaRobocza) == false)
				Directory.CreateDirectory(sciezkaRobocza);
			if (sciezkaDocelowa.EndsWith(@"\"))
				sciezkaDocelowa = sciezkaDocelowa.Substring(0, sciezkaDocelowa.Length - 1);
			if (sciezkaRobocza.EndsWith(@"\"))
				sciezkaRobocza = sciezkaRobocza.Substring(0, sciezkaRobocza.Length - 1);
			// Without overwriting, an existing target file stops the backup before the server does
			// any work.
			if (nadpisuj == false)
				if (File.Exists(sciezkaDocelowa + @"\" + nazwaKonPliku))
					throw new Exception("Plik o podanej nazwie już istnieje. Zmień nazwę pliku lub zaznacz nadpisywanie pliku.");

			string serwer = m_dbapi.BazaDanych.sql_server;
			string baza = m_dbapi.BazaDanych.database;
			string login = m_dbapi.BazaDanych.SamLogin;
			string haslo = m_dbapi.BazaDanych.SamoHaslo;

			Microsoft.SqlServer.Management.Common.ServerConnection srvConnection = new Microsoft.SqlServer.Management.Common.ServerConnection(serwer);
			// Windows authentication uses the current account; only SQL Server authentication
			// copies the login and password into the connection.
			srvConnection.LoginSecure = m_dbapi.BazaDanych.auth_mode == RodzajAutentykacji.Windows;

			if (srvConnection.LoginSecure == false)
			{
				srvConnection.Login = login;
				srvConnection.Password = haslo;
			}

			Microsoft.SqlServer.Management.Smo.Server srv = new Microsoft.SqlServer.Management.Smo.Server(srvConnection);

			string plikRoboczy = string.Empty;
			string plikDocelowy = string.Empty;
			try
			{
				if (srv != null)
				{
					Microsoft.SqlServer.Management.Smo.Backup bu = new Microsoft.SqlServer.Management.Smo.Backup();
					bu.Action = Microsoft.SqlServer.Management.Smo.BackupActionType.Database;
					bu.Database = baza;
					bu.Incremental = false;
					// Initialize overwrites any earlier backup sets in the working file, so it
					// holds exactly this one backup.
					bu.Initialize = true;
					bu.LogTruncation = Microsoft.SqlServer.Management.Smo.BackupTruncateLogType.Truncate;

					plikRoboczy = sciezkaRobocza + @"\" + nazwaArchiwum + @".bak";

					Microsoft.SqlServer.Management.Smo.BackupDeviceItem bdi = new Microsoft.SqlServer.Management.Smo.BackupDeviceItem(plikRoboczy, Microsoft.SqlServer.Management.Smo.DeviceType.File);
					bu.Devices.Add(bdi);
					try
					{
						bu.SqlBackup(srv);
					}
					catch (Exception e)
					{
						if (e.InnerException != null)
							throw new Exception("Serwer nie mógł przeprowadzić archiwizacji." +
								"\n\n" + "Częstą przyczyną takiej sytuacji jest brak dostępu serwera do folderu roboczego wskazanego przy archiwizacji. Przy pracy w sieci proszę zwrócić uwagę na prawa dostępu do folderu sieciowego będącego folderem roboczym.");
						else
							throw e;
					}

					bu.Devices.Remove(bdi);

					if (kompresja)
					{
						plikDocelowy = sciezkaDocelowa + @"\" + nazwaArchiwum + @".zip";
						if (nadpisuj && File.Exists(plikDocelowy))
							File.Delete(plikDocelowy);
						Compress(plikRoboczy, plikDocelowy, zabezpieczArchiwum, hasloArchiwum);
					}
					else
					{
						plikDocelowy = sciezkaDocelowa + @"\" + nazwaArchiwum + @".bak";
						// The comparison ignores case because Windows paths do; when the working
						// and target folders match, the .bak is already in place and is not moved.
						if (plikRoboczy.ToUpper().Equals(plikDocelowy.ToUpper()) == false)
						{
							if (nadpisuj && File.Exists(plikDocelowy))
								File.Delete(plikDocelowy);
							File.Move(plikRoboczy, plikDocelowy);
						}
					}
				}
				else
					throw new Exception("A connection to a SQL server was not established.");
			}
			finally
			{
				// The working .bak is removed unless it is itself the final file; after
				// compression it is already gone and deleting a missing file does not throw.
				if (plikRoboczy.ToUpper().Equals(plikDocelowy.ToUpper()) == false)
					File.Delete(plikRoboczy);
			}
		}

		/// <summary>
		/// Metoda wykonująca dezarchiwizację bazy danych
		/// </summary>
		/// <param name="dbUstawienia">Ustawienia bazy danych, która ma zostać wykorzystana</param>
		/// <param name="lokalizacjaPliku">Ścieżka do miejsca, w którym znajduje się plik</param>
		/// <param name="sciezkaRobocza">Ścieżka, w której będzie dokonywana dezarchiwizacja</param>
		/// <param name="nadpisywacBaze">True, gdy docelowa baza danych ma zostać usunięta, jeśli istnieje</param>
		/// <param name="zmianaNazwy">True, gdy docelowa baza danych ma mieć inną nazwę, niż oryginał</param>
		/// <param name="nowaNazwa">Nowa nazwa bazy danych</param>
		/// <param name="zabezpieczoneHaslem">True, gdy archiwum jest zabezpieczone hasłem</param>
		/// <param name="hasloArchiwum">Hasło archiwizacji</param>
		public static void Dearch(DBUstawienia dbUstawienia, string lokalizacjaPliku, string sciezkaRobocza, bool nadpisywacBaze, bool zmianaNazwy, string nowaNazwa, bool zabezpieczoneHaslem = false, string hasloArchiwum = "")
		{
			if (zmianaNazwy && nowaNazwa.Length <= 0)
				throw new Exception("Nazwa bazy danych nie może być pusta.");
			if (lokalizacjaPliku.Length <= 0 || sciezkaRobocza.Length <= 0)
				throw new Exception("Lokalizacje nie mogą być puste.");
			if (File.Exists(lokalizacjaPliku) == false)
				throw new Exception("Plik nie istnieje.");
			if (dbUstawienia.sql_server.Length <= 0 || (dbUstawienia.auth_mode == RodzajAutentykacji.SQLServer && dbUstawienia.SamLogin.Length <= 0))
				throw new Exception("Niepełne dane połączenie z serwerem bazy danych.");
			if (Directory.Exists(sciezkaRobocza) == false)
				Directory.CreateDirectory(sciezkaRobocza);
			if (sciezkaRobocza.EndsWith(@"\"))
				sciezkaRobocza = sciezkaRobocza.Substring(0, sciezkaRobocza.Length - 1);

			string serwer = dbUstawienia.sql_server;
			string baza = dbUstawienia.database;
			string login = dbUstawienia.SamLogin;
			string haslo = dbUstawienia.SamoHaslo;

			Microsoft.SqlServer.Management.Common.ServerConnection srvConnection = new Microsoft.SqlServer.Management.Common.ServerConnection(serwer);
			srvConnection.LoginSecure = dbUstawienia.auth_mode == RodzajAutentykacji.Windows;

			if (srvConnection.LoginSecure == false)
			{
				srvConnection.Login = login;
				srvConnection.Password = haslo;
			}

			Microsoft.SqlServer.Management.Smo.Server srv = new Microsoft.SqlServer.Management.Smo.Server(srvConnection);
			string lokalizacjaBak;
			bool czyUsunacBaza = false;
			try
			{
				// Any file is first tried as a zip; only a wrong password stops the restore, while
				// any other read failure drops to the plain .bak path below.
				lokalizacjaBak = sciezkaRobocza + @"\" + DeCompress(lokalizacjaPliku, sciezkaRobocza, zabezpieczoneHaslem, hasloArchiwum);
				// Set only when extraction succeeded, so the extracted .bak is deleted at the end
				// while a copied or original .bak is left in place.
				czyUsunacBaza = true;
			}
			catch (Ionic.Zip.BadPasswordException)
			{
				throw new Exception(String.Format("Nie udało się wypakować archiwum. {0}", zabezpieczoneHaslem ? "Podano niepoprawne hasło do archiwum." : "Najprawdopodobniej jest ono zabezpieczone hasłem."));
			}
			catch (Exception)
			{
				// A non-zip file is copied into the working folder so the server reads it from
				// there; when it already lies in that folder it is used where it is.
				string plikKopii = sciezkaRobocza + @"\" + System.IO.Path.GetFileName(lokalizacjaPliku);
				if (Path.GetFullPath(plikKopii).ToUpper().Equals(Path.GetFullPath(lokalizacjaPliku).ToUpper()) == false)
				{
					File.Delete(plikKopii);
					File.Copy(lokalizacjaPliku, plikKopii);
				}
				lokalizacjaBak = plikKopii;
			}

			Microsoft.SqlServer.Management.Smo.Restore res = new Microsoft.SqlServer.Management.Smo.Restore();
			res.Action = Microsoft.SqlServer.Management.Smo.RestoreActionType.Database;
			try
			{
				Microsoft.SqlServer.Management.Smo.BackupDeviceItem bdi = new Microsoft.SqlServer.Management.Smo.BackupDeviceItem(lokalizacjaBak, Microsoft.SqlServer.Management.Smo.DeviceType.File);
				res.Devices.Add(bdi);
				// The file list is read by row position: row 0 is taken as the log file and row 1
				// as the data file, so the backup must contain at least two files.
				System.Data.DataTable result = res.ReadFileList(srv);
				string nazwaLog = result.Rows[0][0].ToString();
				string lokalizacjaLog = result.Rows[0][1].ToString();
				string nazwaPlik = result.Rows[1][0].ToString();
				string lokalizacjaPlik = result.Rows[1][1].ToString();
				string sciezkaMSSQLData = PobierzSciezkeMDF(srvConnection);
				if (String.IsNullOrEmpty(sciezkaMSSQLData) == false)
				{
					if (zmianaNazwy)
					{
						res.RelocateFiles.Add(new Microsoft.SqlServer.Management.Smo.RelocateFile(nazwaLog, Path.Combine(sciezkaMSSQLData, nowaNazwa + Path.GetExtension(lokalizacjaLog))));
						res.RelocateFiles.Add(new Microsoft.SqlServer.Management.Smo.RelocateFile(nazwaPlik, Path.Combine(sciezkaMSSQLData, nowaNazwa + Path.GetExtension(lokalizacjaPlik))));
						res.Database = nowaNazwa;
					}
					else
					{
						res.RelocateFiles.Add(new Microsoft.SqlServer.Management.Smo.RelocateFile(nazwaLog, Path.Combine(sciezkaMSSQLData, nazwaLog + Path.GetExtension(lokalizacjaLog))));
						res.RelocateFiles.Add(new Microsoft.SqlServer.Management.Smo.RelocateFile(nazwaPlik, Path.Combine(sciezkaMSSQLData, nazwaLog + Path.GetExtension(lokalizacjaPlik))));
						// Without a new name the database takes the logical name of row 0, and the
						// relocated files are named after that same name.
						res.Database = nazwaLog;
					}
				}
				else
				{
					if (zmianaNazwy)
					{
						res.RelocateFiles.Add(new Microsoft.SqlServer.Management.Smo.RelocateFile(nazwaLog, Path.Combine(Path.GetDirectoryName(lokalizacjaLog), nowaNazwa + Path.GetExtension(lokalizacjaLog))));
						// When the server's data folder is unknown, files stay in the folders
						// recorded in the backup and only their names change.
						res.RelocateFiles.Add(new Microsoft.SqlServer.Management.Smo.RelocateFile(nazwaPlik, Path.Combine(Path.GetDirectoryName(lokalizacjaPlik), nowaNazwa + "_log" + Path.GetExtension(lokalizacjaPlik))));
						res.Database = nowaNazwa;
					}
					else
					{
						res.Database = nazwaLog;
					}
				}
				// The caller's settings object is updated with the restored database name, so it
				// points at the database just created.
				dbUstawienia.database = res.Database;
				res.ReplaceDatabase = nadpisywacBaze;
				res.NoRecovery = false;
				// An existing database is only replaced when overwriting was chosen; otherwise the
				// extracted file is removed and the restore stops.
				if (srv.Databases.Contains(res.Database) && nadpisywacBaze == false)
				{
					if (czyUsunacBaza)
						File.Delete(lokalizacjaBak);
					throw new Exception("Baza o podanej nazwie już istnieje, a nie zaznaczono opcji o nadpisywaniu. Nie zostanie ona przywrócona.");
				}
				try
				{
					res.SqlRestore(srv);
				}
				catch (Exception e)
				{
					if (czyUsunacBaza)
						File.Delete(lokalizacjaBak);
					string error = "Serwer nie mógł przeprowadzić dearchiwizacji. Być może baza jest w tej chwili wykorzystywana przez inną aplikację systemu Subiekt Sprint."
						+ "\n\n"
						+ "Szczegóły błędu:" + "\n";
					if (e.InnerException != null)
						throw new Exception(error + e.InnerException.InnerException);
					else
						throw new Exception(error + e.Message);
				}
				res.Devices.Remove(bdi);
			}
			catch (Exception e)
			{
				if (e.InnerException != null)
				{
					// The type is matched by name so SQL errors can be told apart without
					// referencing their type; a message containing "incorrectly formed" gets its
					// own explanation.
					if (e.InnerException.GetType().Name.ToLower() == "sqlexception")
					{
						string messag = "Serwer ma problem z dostępem do lokalizacji roboczej lub nie może jej odnaleźć. Pełna treść komunikatu:\n";
						if (e.InnerException.Message.Contains("incorrectly formed"))
							messag = "Plik z archiwum bazy danych jest nieprawidłowy. Najprawdopodobniej nastąpiła próba dearchiwizacji pliku stworzonego na nowszej wersji serwera bazy danych. Pełna treść komunikatu:\n";
						throw new Exception(messag + e.InnerException.Message);
					}
					else
						throw new Exception("Nieoczekiwany błąd wewnętrzny. Pełna treść komunikatu: " + e.InnerException.Message);
				}
				else
					throw new Exception("Błąd: " + e.Message);
			}
			// Reached only after a successful restore; the failure paths above delete the
			// extracted file themselves before throwing.
			if (czyUsunacBaza)
				File.Delete(lokalizacjaBak);
		}

		/// <summary>
		/// metoda służąca do zwrócenia ścieżki do folderu bazodanowego (.mdf)
		/// </summary>
		private static string PobierzSciezkeMDF(Microsoft.SqlServer.Management.Common.ServerConnection srvConn)
		{
			// Takes the path of the master database's first file and cuts it just before
			// "master.mdf", giving the server's data folder with its trailing separator.
			string query = @"SELECT SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1) FROM master.sys.master_files WHERE database_id = 1 AND file_id = 1";
			System.Data.SqlClient.SqlConnection dbConn = null;
			try
			{
				dbConn = new System.Data.SqlClient.SqlConnection(srvConn.ConnectionString);
				dbConn.Open();
				// The query names master.sys.master_files fully, so it would run from any
				// database; the switch keeps the connection on master regardless of its default.
				dbConn.ChangeDatabase("master");
				return (string)new System.Data.SqlClient.SqlCommand(query, dbConn).ExecuteScalar();
			}
			finally
			{
				if (dbConn != null)
				{
					dbConn.Close();
					dbConn.Dispose();
				}
			}
		}

		#region Obsługa przenoszenia bazy danych

		private static bool SprawdzWersjeBazy(string lokalizacjaBak, string connectionString)
		{
			return true;
		}

		#endregion

		#region Obsługa kompresji/dekompresji ZIP

		private void Compress(string sciezkaZrodlowa, string sciezkaDocelowa, bool zabezpieczHaslem, string haslo)
		{
			using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
			{
				// A password is applied only when protection is requested and the password is
				// non-empty; otherwise the archive is written unprotected.
				if (zabezpieczHaslem && (String.IsNullOrEmpty(haslo) == false))
					zip.Password = haslo;

				// An empty directory name stores the file at the archive root, so DeCompress
				// extracts it straight into the working folder and its bare name is the file name.
				zip.AddFile(sciezkaZrodlowa, "");
				zip.Save(sciezkaDocelowa);

				// The uncompressed working copy is removed once the zip is saved; if Save throws,
				// the finally block in Arch still deletes it.
				File.Delete(sciezkaZrodlowa);
			}
		}

		private static string DeCompress(string sciezkaZrodlowa, string sciezkaRobocza, bool zabezpieczoneHaslem, string haslo)
		{
			using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(sciezkaZrodlowa))
			{
				// The trailing separator makes the prefix test match whole folder names only, so a
				// sibling such as "Robocze2" does not pass as inside "Robocze".
				string folderRoboczy = Path.GetFullPath(sciezkaRobocza + @"\");
				foreach (Ionic.Zip.ZipEntry e in zip)
				{
					// Every entry must resolve inside the working folder; a name such as
					// "..\x.bak" would otherwise be written outside it, so extraction stops before
					// any file is written.
					string sciezkaPliku = Path.GetFullPath(Path.Combine(folderRoboczy, e.FileName));
					if (sciezkaPliku.StartsWith(folderRoboczy, StringComparison.OrdinalIgnoreCase) == false)
						throw new Exception(String.Format("Archiwum zawiera plik o nieprawidłowej ścieżce: {0}", e.FileName));
				}

				if (zabezpieczoneHaslem && (String.IsNullOrEmpty(haslo) == false))
					foreach (Ionic.Zip.ZipEntry e in zip)
						e.ExtractWithPassword(sciezkaRobocza + @"\", Ionic.Zip.ExtractExistingFileAction.OverwriteSilently, haslo);
				else
					zip.ExtractAll(sciezkaRobocza + @"\", Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);

				// Only the first entry's name is returned, and the restore treats it as the .bak
				// file, so an archive is expected to hold a single backup file as written by
				// Compress.
				foreach (Ionic.Zip.ZipEntry e in zip)
					return e.FileName;
			}
			// Reached only for an archive with no entries; the caller then builds a path ending in
			// the working folder itself.
			return "";
		}
		#endregion

		public ParametryArchiwizacji ZwrocParametryArchiwizacji()
		{
			var param = m_dbapi.ZwrocParametryArchiwizacji();
			AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(this.BazaDanych.ConnectionString, typeof(ParametryArchiwizacji), NumerWersji.Id_Wersja_1_10, "ZabezpieczenieArchiwumHaslem", "HasloArchiwum");
			return param;
		}

		public void PoprawParametryArchiwizacji(ParametryArchiwizacji p)
		{
			// A password is kept only while protection is on; enabling protection with an empty
			// password is rejected.
			if (!p.ZabezpieczenieArchiwumHaslem)
				p.HasloArchiwum = string.Empty;
			if (p.ZabezpieczenieArchiwumHaslem && string.IsNullOrEmpty(p.HasloArchiwum))
				throw new Exception("Hasło archiwum nie może być puste.");
			m_dbapi.PoprawParametryArchiwizacji(p);
		}

		public bool PokazListeZmian()
		{
			return UstawieniaDodatkowe.Instancja.PokazListeZmian;
		}

		public void NiePokazujListyZmian()
		{
			UstawieniaDodatkowe.Instancja.PokazListeZmian = false;
			UstawieniaDodatkowe.Instancja.Zapisz();
		}

		public void WydrukBilansu(int idSesji, bool zamkniecie)
		{
			Sesja s = new Sesja();
			s.Id = idSesji;
			// Reloads the session by its Id before printing; a true closing flag prints BZ,
			// otherwise BO.
			s = SesjeManager.ZwrocDaneSesji(s);
			if (zamkniecie)
				WydrukiManager.DrukujBZ(s);
			else
				WydrukiManager.DrukujBO(s);
		}

		public string ZwrocNumerWersjiSerweraSql()
		{
			return m_dbapi.ZwrocNumerWersjiSerweraSql();
		}
	}
}
