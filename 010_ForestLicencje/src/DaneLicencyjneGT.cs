using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml.Serialization;

using log4net;

using Forest.Licencje;

namespace Forest.Licencje
{
	/// <summary>
	/// Dane licencji na produkty w wersji 4.0 (i późniejszych).
	/// </summary>
	/// <remarks>
	/// Dane licencyjne w wersji 4.0 zawierają szczegółowe dane o licencjonowaniu
	/// oprogramowania.
	/// <para>
	/// Ponieważ licencja to jak dotąd prosta odmiana licencji na oprogramowanie,
	/// zawiera ona szczegółowe informacje na temat osoby posiadająca licencję i
	/// ilości stanowisk.
	/// </para>
	/// </remarks>
	[ComVisible(false)]
    [XmlRoot("dane-licencyjne")]
    public class DaneLicencyjneGT : IDaneLicencyjne
    {
        /// <summary>
        /// Shared by all instances; only used to log key-parsing failures in SprawdzStatusLicencji.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
		/// <summary>
		/// Serializer używany do serializacji klasy DaneLicencyjneGT.
		/// </summary>
		/// <remarks>
		/// Inicjalizacja serializatora kosztuje czas, dlatego wszystkie instancje
		/// DaneLicencyjneGT korzystają ze wspólnego, statycznego serializatora.
		/// </remarks>
        static readonly XmlSerializer serializer = new XmlSerializer(typeof(DaneLicencyjneGT));
        
        Guid _identyfikatorBazyForesta = Guid.Empty;
        bool _synchronizowane = false;
        private String _nip;
        private DateTime _dataZalozeniaPodmiotu;
        private DateTime? _dataRejestracji = null;
        private String _numerLicencji;
        private string _numerAktywacji;
        private int _wersjaUprawnien = -1;
        private string[] _numeryKodowRozszerzenLiczbyStanowisk;

        /// <summary>
        /// Identyfikator bazy danych Foresta (GUID), do którego została przyznana licencja.
        /// </summary>
        [XmlElement("db-id")]
        public Guid IdentyfikatorBazyForesta
        {
            get { return _identyfikatorBazyForesta; }
            set { _identyfikatorBazyForesta = value; }
        }

        /// <summary>
        /// Okresla czy po aktywacji licencji wykonano synchronizację uprawnień z serwerem licencji
        /// </summary>
        [XmlElement("synchronizowane")]
        public bool Synchronizowane
        {
            get { return _synchronizowane; }
            set { _synchronizowane = value; }
        }

        /// <summary>
        /// Numer NIP posiadacz licencji.
        /// </summary>
        [XmlElement("nip")]
        public String Nip
        {
            get { return this._nip; }
            set { UstawNip(value); }
        }
        private void UstawNip(String nip)
        {
                this._nip = nip;
        }

        /// <summary>
        /// Data załozenia podmiotu.
        /// </summary>
        /// <remarks>
        /// Data jest ustawiona automatycznie na dzień bieżący podczas tworzenia nowego podmiotu (metoda
        /// <c>TworzNoweDaneLicencyjne()</c>).
        /// </remarks>
        [XmlElement("data-zalozenia-podmiotu")]
        public DateTime DataZalozeniaPodmiotu
        {
            get
            {
                return this._dataZalozeniaPodmiotu;
            }
            set
            {
                UstawDateZalozeniaPodmiotu(value);
            }
        }
        private void UstawDateZalozeniaPodmiotu(DateTime dataZalozeniaPodmiotu)
        {
            // The setter also runs during XML deserialization, so a stored founding date later
            // than the current clock makes loading fail with ArgumentException.
            if (dataZalozeniaPodmiotu <= DateTime.Now)
            {
                this._dataZalozeniaPodmiotu = dataZalozeniaPodmiotu;
            }
            else
            {
                throw new ArgumentException("dataZalozeniaPodmiotu");
            }
        }


        /// <summary>
        /// Data rejestracji licencji.
        /// </summary>
        [XmlElement("data-rejestracji")]
        public DateTime? DataRejestracji
        {
            get
            {
                return this._dataRejestracji;
            }
            set
            {
                UstawDateRejestracji(value);
            }
        }

        [XmlIgnore]
        public DateTime? DataWaznosciBezAktywacji
        {
            get { return ZwrocDateWaznosciBezAktywacji(); }
            set { }
        }

        private DateTime? ZwrocDateWaznosciBezAktywacji()
        {
            if (!_dataRejestracji.HasValue)
                return null;

            return _dataRejestracji.Value + czasNaAktywacje;
        }

        private void UstawDateRejestracji(DateTime? dataRejestracji)
        {
            // Only rejects a date before the founding date already held. During deserialization
            // "data-zalozenia-podmiotu" precedes "data-rejestracji", so the loaded founding date
            // is the one compared; reordering the properties would check against DateTime.MinValue
            // instead.
            if (dataRejestracji == null ||
                dataRejestracji >= this._dataZalozeniaPodmiotu)
            {
                this._dataRejestracji = dataRejestracji;
            }
            else
            {
                throw new ArgumentException("dataRejestracji");
            }
        }

		/// <summary>
		/// Nie czytać. Lub chociaż nie ustawiać.
		/// </summary>
		[XmlIgnore]
		public bool DataRejestracjiSpecified
		{
        	// XmlSerializer's "Specified" pattern: the registration element is written only when a
        	// date exists. The setter ignores input, so reading never changes the date through
        	// this flag.
        	get 
        	{
				return this._dataRejestracji.HasValue;
			}
        	set 
        	{
			}
		}

		/// <summary>
		/// Numer klucza licencyjnego.
		/// </summary>
		/// <exception cref="ArgumentException">
		/// Przekazano numer klucza o niepoprawnej składni, lub klucz do innego
		/// produktu, lub klucz będący kluczem aktywacyjnym.
		/// </exception>
		[XmlElement("numer-licencji")]
        public String NumerLicencji
        {
            get {
            	return this._numerLicencji;
			}
			set
			{
                UstawNumerLicencji(value);
			}
        }
        private void UstawNumerLicencji(string numerLicencji)
        {
            // Accepts only a bare licence key for this program: no NIP and no registration date
            // encoded. A key carrying either is an activation key and is refused here.
            var licencja = new Licencja(numerLicencji);

            if (licencja.IdProgramu == NrForesta
                && licencja.Nip == 0L
                && !licencja.DataRejestracji.HasValue)
            {
                _numerLicencji = numerLicencji;
            }
            else
                throw new ArgumentException("numerLicencji");
        }
        /// <summary>
        /// Numer klucza aktywującego licencję.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Przekazano numer klucza o niepoprawnej składni, lub klucz do innego
        /// produktu, lub klucz nie będący kluczem aktywacyjnym.
        /// </exception>
        [XmlElement("numer-aktywacyjny")]
        public String NumerAktywacji
        {
            get
            {
                return this._numerAktywacji;
            }
            set
            {
                UstawNumerAktywacji(value);
            }
        }
        private void UstawNumerAktywacji(string numerAktywacji)
        {
            // Needs NumerLicencji and Nip set first. During deserialization "numer-licencji" is
            // read before "numer-aktywacyjny", which keeps this check valid for stored data.
            Licencja newAktywacja = new Licencja(numerAktywacji);
            Licencja licencja = new Licencja(_numerLicencji);

            if (newAktywacja.IdProgramu == NrForesta
                && newAktywacja.Nip.ToString() == _nip
                && newAktywacja.DataRejestracji.HasValue
                && newAktywacja.NrLicencji == licencja.NrLicencji)
            {
                _numerAktywacji = numerAktywacji;
                // The activation key overwrites the permission version. On load,
                // "wersja-uprawnien" comes later in the XML, so the stored value wins over the one
                // taken from the key.
                _wersjaUprawnien = newAktywacja.IdWersjiProgramu;
            }
            else
                throw new ArgumentException("numerAktywacji");
        }
		/// <summary>
		/// Numery kluczy rozszerzeń liczby stanowisk dodatkowych.
		/// </summary>
		/// <exception cref="ArgumentException">
		/// Nie ustawiono numeru licencji lub numery kluczy się powtarzają.
		/// </exception>
		[XmlArray("rozszerzenia-stanowisk")]
		[XmlArrayItem("kod-rozszerzenia")]
		public String[] NumeryKodowRozszerzenLiczbyStanowisk
		{
		    get
		    {
		        return this._numeryKodowRozszerzenLiczbyStanowisk;
		    }
        	set
        	{
                UstawNumeryKodowRozszerzenLiczbyStanowisk(value);
			}
        }

		/// <summary>
		/// Wersja uprawnień dla licencji.
		/// </summary>
		/// <value><c>-1</c> jeżeli wersja uprawnień nie została ustawiona.</value>
		[XmlElement("wersja-uprawnien")]
		public int WersjaUprawnien
        {
            get
            {
                return this._wersjaUprawnien;
            }
            set
            {
                this._wersjaUprawnien = value;
            }
        }

        /// <summary>
        /// Needs the licence number set first. Duplicates are found by collapsing into a
        /// dictionary, e.g. {"A","B","A"} gives 2 entries for 3 codes and throws. A null array
        /// fails in the foreach.
        /// </summary>
        private void UstawNumeryKodowRozszerzenLiczbyStanowisk(string[] numeryKodow)
        {
            if (!String.IsNullOrEmpty(_numerLicencji))
            {
                var numeryDict = new System.Collections.Generic.Dictionary<String, String>();

                foreach (string numerKodu in numeryKodow)
                {
                    numeryDict[numerKodu] = numerKodu;
                }

                if (numeryKodow.Length == numeryDict.Count)
                    _numeryKodowRozszerzenLiczbyStanowisk = numeryKodow;
                else
                    throw new ArgumentException("numeryKodow");
            }
            else
                throw new ArgumentException("numeryKodow");
        }

        /// <summary>
        /// Odszyfrowuje dane licencyjne w wersji 4.0 i późniejszych zwracając obiekt
        /// klasy DaneLicencyjneGT reprezentujący dane licencji.
        /// </summary>
        /// <param name="strumien">Strumień w którym znajdują się zaszyfrowane dane licencyjne.</param>
        /// <exception cref="System.Security.Cryptography.CryptographicException">
        /// Przekazano dane o niepoprawnej składni lub złym algorytmie.
        /// </exception>
        public static DaneLicencyjneGT OdszyfrujZeStrumienia(Stream strumien)
        {
            CryptoStream cs = Szyfrowanie.StrumienDeszyfrujacy(strumien);
            return (DaneLicencyjneGT)serializer.Deserialize(cs);
        }

        /// <summary>
        /// Serializuje i szyfruje dane obecnego obiektu do strumienia
        /// </summary>
        /// <param name="strumien">Strumień do którego ma być zapisane zaszyfrowane dane licencyjne.</param>
        public static void ZaszyfrujDoStrumienia(Stream strumien, DaneLicencyjneGT dane)
        {
            CryptoStream cs = Szyfrowanie.StrumienSzyfrujacy(strumien);
            serializer.Serialize(cs, dane);
            // FlushFinalBlock writes the last padded cipher block; without it the tail of the XML
            // is lost and decryption fails. The CryptoStream is not disposed, so the caller's
            // stream stays open.
            cs.FlushFinalBlock();
            cs.Flush();
            strumien.Flush();
        }

        /// <summary>
        /// Zwraca liczbę stanowisk dozwoloną przez licencje.
        /// </summary>
        /// <returns>
        /// Liczba stanowisk dozwolona licencją.
        /// </returns>
        public int ZwrocLiczbeStanowisk()
        {
        	// An expired demo still gets 3 seats; inconsistent data gives -1, which callers must
        	// treat as "no valid licence".
        	switch(SprawdzStatusLicencji())
        	{
                case StatusLicencji.DemoPoTerminie:
        			return 3;
        		case StatusLicencji.BledneDane:
        			return -1;
        	}

			// Each extension key adds its seats, e.g. keys worth 2 and 5 seats give 1 + 2 + 5 = 8.
			// Extensions count only when a licence number is present.
			int liczbaStanowisk = 1; // Licencja podstawowa jest na 1 stanowisko.

			if (null != this._numerLicencji && null != this._numeryKodowRozszerzenLiczbyStanowisk)
			{
				foreach(String numerKodu in this._numeryKodowRozszerzenLiczbyStanowisk)
				{
					RozszerzenieLiczbyStanowisk rozszerzenie = new RozszerzenieLiczbyStanowisk(numerKodu);
					liczbaStanowisk += rozszerzenie.LiczbaStanowisk;
				}
			}

			return liczbaStanowisk;
        }

        /// <summary>
        /// Checks consistency only, without decoding any key: either no registration date and no
        /// licence number, or a past registration date with a licence number. The founding date
        /// must not be in the future, and activation keys or extensions require a licence number.
        /// </summary>
        private bool SprawdzSensownosc()
        {
            return (
                // Sprawdź czy posiadacz licencji ma numer NIP i licencje albo nie ma wcale.
                ((!this._dataRejestracji.HasValue && String.IsNullOrEmpty(this._numerLicencji)
				|| (this._dataRejestracji.HasValue && this._dataRejestracji <= DateTime.Now && !String.IsNullOrEmpty(this._numerLicencji)))
				// Sprawdź czy posiadacz licencji ma sensowną datę założenia (nie pozwala na zdefiniowanie w danych złych dat).
				&& this._dataZalozeniaPodmiotu <= DateTime.Now
				// Nie można jednocześnie ustawić danych aktywacji, ale nie ustawić licencji.
				&& (String.IsNullOrEmpty(this._numerAktywacji) || !String.IsNullOrEmpty(this._numerLicencji))
				// Nie można ustawić numerów rozszerzeń, jeżeli posiadacz licencji ich nie posiada.
				&& (this._numeryKodowRozszerzenLiczbyStanowisk == null || this._numeryKodowRozszerzenLiczbyStanowisk.Length == 0 || this._numerLicencji != null)
				));
        }

		/// <summary>
		/// Zwraca status licencji.
		/// </summary>
		/// <returns>
		/// Status z wyliczeniu StatusLicencji.
		/// </returns>
		/// <exception cref="System.Security.Cryptography.CryptographicException">
		/// Przekazano dane o niepoprawnej składni lub złym algorytmie.
		/// </exception>
		public StatusLicencji SprawdzStatusLicencji()
		{
			StatusLicencji status = StatusLicencji.BledneDane;
			// Read once so every time window below is judged against the same moment.
			DateTime czasJakTeraz = DateTime.Now;

			try
			{
				if (!SprawdzSensownosc())
					return StatusLicencji.BledneDane;

				if (null != this._numerLicencji)
				{
					Licencja licencja = new Licencja(this._numerLicencji);

					// Sprawdź czy numer NIP ustawiony w danych jest poprawny (normalnie zaszyfrowany numer NIP
					// w numerze seryjnym podmiotu powinien się zgadzać, ale sprawdzenie tego nie zaszkodzi).
					if ((licencja.Nip != 0L && licencja.Nip.ToString() != this._nip)
						|| licencja.IdProgramu != NrForesta)
					{
						// Dane naruszają reguły sensowności, coś tu nie gra, więc przyjmujemy, że to oszustwo.
						return StatusLicencji.BledneDane;
					}

					if (null != this._numerAktywacji)
					{
						Licencja aktywacja = new Licencja(this._numerAktywacji);

						// Sprawdź czy NIP, program i numer licencji numeru aktywacyjnego pasują do licencji.
						if (aktywacja.Nip.ToString() != this._nip || aktywacja.IdProgramu != NrForesta
							|| aktywacja.NrLicencji != licencja.NrLicencji)
						{
							// Dane naruszają reguły sensowności, coś tu nie gra, więc przyjmujemy, że to oszustwo.
							return StatusLicencji.BledneDane;
						}


                        // An activation for a version below the current paid one is reported as
                        // registered but open to activation for the newer version.
                        if (aktywacja.IdWersjiProgramu < NumerWersji.Aktualna.IdWersjiPlatnej)
                            status = StatusLicencji.ZarejestrowanyMozliwoscAktywacji;
                        else
                            status = StatusLicencji.Zarejestrowany;
					} // nieaktywowana licencja
					else if (czasJakTeraz - this._dataRejestracji.Value < czasNaAktywacje)
					{
						status = StatusLicencji.Niezarejestrowany;
					}
					else
					{
						status = StatusLicencji.NiezarejestrowanyPoTerminie;
					}
				} // licencja "DEMO"
				else if (czasJakTeraz - this._dataZalozeniaPodmiotu < czasNaRejestracje)
				{
					status = StatusLicencji.Demo;
				}
				else
				{
					status = StatusLicencji.DemoPoTerminie;
				}

				// Sprawdza czy wszystkie klucze rozszerzeń pasują do programu.
				if (this._numeryKodowRozszerzenLiczbyStanowisk != null)
				{
					// Runs after the status is chosen, so an extension key for another program
					// turns any status into BledneDane.
					foreach (string numerKodu in this._numeryKodowRozszerzenLiczbyStanowisk)
					{
						RozszerzenieLiczbyStanowisk r = new RozszerzenieLiczbyStanowisk(numerKodu);
						if (r.IdProgramu != NrForesta)
							return StatusLicencji.BledneDane;
					}
				}
			}
			catch (LicencjaException ex)
			{
			    // Only LicencjaException is mapped to BledneDane; other exceptions reach the
			    // caller.
			    log.Error("Błąd podczas odczytywania danych licencji", ex);
				return StatusLicencji.BledneDane;
			}

			return status;
		}

		/// <summary>
		/// Zwraca zaszyfrowane dane, które można następnie umieścić w rejestrze w celu przechowywania.
		/// </summary>
		/// <returns>
		/// Zaszyfrowane dane licencyjne.
		/// </returns>
		public Byte[] ZwrocZaszyfrowaneDane()
		{
			byte[] zaszyfrowaneDane = null;

            using (MemoryStream mem = new MemoryStream())
            {
                DaneLicencyjneGT.ZaszyfrujDoStrumienia(mem, this);
                byte[] dane = mem.ToArray();
                int dlugosc = dane.Length;
                zaszyfrowaneDane = new byte[dlugosc];
                Array.Copy(dane, zaszyfrowaneDane, dlugosc);

            }

			return zaszyfrowaneDane;
		}

		/// <summary>
		/// Tworzy nowe dane licencyjne o podstawowych wartościach.
		/// </summary>
		/// <returns>
		/// Wyczyszczone i puste dane licencyjne ze świeżo wygenerowanym identyfikatorem bazy Foresta.
		/// </returns>
        public static DaneLicencyjneGT TworzNoweDaneLicencyjne()
        {
			// Founding date is today at midnight, so the 45-day demo window counts from the start
			// of the day.
			return new DaneLicencyjneGT()
			{
                _identyfikatorBazyForesta = Guid.NewGuid(),
				_dataZalozeniaPodmiotu = DateTime.Today
			};
        }

        /// <summary>
        /// Clears licence, activation and extension data but keeps the database id, NIP, founding
        /// date and WersjaUprawnien.
        /// </summary>
        public void Reset()
        {
            this._dataRejestracji = null;
            this._numerLicencji = null;
            this._numerAktywacji = null;
            this._numeryKodowRozszerzenLiczbyStanowisk = null;
            this._synchronizowane = false;
        }

        /// <summary>
        /// Numer programu FOREST
        /// </summary>
        public static readonly Int32 NrForesta = 53;

		/// <summary>
		/// Czas, jaki zostaje przyznany klientowi na rejestrację po jego założeniu.
		/// </summary>
		static readonly TimeSpan czasNaRejestracje = TimeSpan.FromDays(45);

		/// <summary>
		/// Czas, jaki zostaje przyznany klientowi na aktywację licencji po jego rejestracji.
		/// </summary>
		private static readonly TimeSpan czasNaAktywacje = TimeSpan.FromDays(30);
    }
}
