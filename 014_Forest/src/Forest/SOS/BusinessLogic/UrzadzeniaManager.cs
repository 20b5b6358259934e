/*
 * Wraps DbAPI calls for device and workstation settings: barcode readers, customer displays,
 * fiscal printers, scales, R/S readers, workstations, inventory device settings and text printers.
 * Add and update methods first check the settings object and throw a plain Exception with a
 * user-facing message, so invalid data never reaches the database. Text printers are also kept in
 * a cache that is loaded on first read and then changed in place by add, update and delete. A
 * cache load, add or delete raises DrukarkiTekstoweZmiana. UstawUrzadzeniaDomyslne reads the
 * printer, scale and display lists and copies the default entry of each onto a workstation.
 */
using System;
using System.Collections.Generic;
using SOSDataProvider;
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Licencje;

namespace Forest.SOS.BusinessLogic
{
	public class UrzadzeniaManager
	{
		private DbAPI m_dbapi;
		private SubiektSprintZarzadzanie m_zarzadzanie;

		public UrzadzeniaManager(DbAPI dbapi, SubiektSprintZarzadzanie zarzadzanie)
		{
			m_zarzadzanie = zarzadzanie;
			m_dbapi = dbapi;
		}

		/// <summary>
		/// Zwraca ustawienia czytników kodów
		/// </summary>
		/// <returns></returns>
		public CzytnikiKodow UstawieniaCzytnikowKodow_Zwroc()
		{
			return m_dbapi.ZwrocUstawieniaCzytnikow();
		}

		public void UstawieniaCzytnikowKodow_Zapisz(CzytnikiKodow ust)
		{
			m_dbapi.ZapiszUstawieniaCzytnikow(ust);
		}
		#region Wyświetlacze
		public List<WyswietlaczUstawienia> Wyswietlacze_ZwrocListe()
		{
			return m_dbapi.Wyswietlacz_ZwrocListe();
		}
		public void Wyswietlacz_Usun(int p)
		{
			m_dbapi.Wyswietlacz_Usun(p);
		}
		public int Wyswietlacz_Dodaj(WyswietlaczUstawienia wyswietlaczUstawienia)
		{
			// Checks are inline rather than in SprawdzWyswietlacz: name and port must be
			// non-empty, the name at most 80 characters, and a non-null description at most 255.
			// For example, an 81-character name throws before Wyswietlacz_dodaj is called.
			if (String.IsNullOrEmpty(wyswietlaczUstawienia.Nazwa) || 
				String.IsNullOrEmpty(wyswietlaczUstawienia.Port))
			{
				throw new Exception("Nazwa oraz port nie mogą być puste.");
			}
			if(wyswietlaczUstawienia.Nazwa.Length > 80)
			{
				throw new Exception("Nazwa może składać się z maksymalnie 80 znaków.");
			}
			if(wyswietlaczUstawienia.Opis != null && wyswietlaczUstawienia.Opis.Length > 255)
			{
				throw new Exception("Opis może składać się z maksymalnie 255 znaków.");
			}
			return m_dbapi.Wyswietlacz_dodaj(wyswietlaczUstawienia);
		}
		public void Wyswietlacz_Zapisz(WyswietlaczUstawienia wyswietlaczUstawienia)
		{
			
			// Same rules as in Wyswietlacz_Dodaj, checked before Wyswietlacz_popraw writes the
			// changes.
			if (String.IsNullOrEmpty(wyswietlaczUstawienia.Nazwa) ||
				String.IsNullOrEmpty(wyswietlaczUstawienia.Port))
			{
				throw new Exception("Nazwa oraz port nie mogą być puste.");
			}
			if (wyswietlaczUstawienia.Nazwa.Length > 80)
			{
				throw new Exception("Nazwa może składać się z maksymalnie 80 znaków.");
			}
			if (wyswietlaczUstawienia.Opis != null && wyswietlaczUstawienia.Opis.Length > 255)
			{
				throw new Exception("Opis może składać się z maksymalnie 255 znaków.");
			}
			m_dbapi.Wyswietlacz_popraw(wyswietlaczUstawienia);
		}
		private void SprawdzWyswietlacz(WyswietlaczUstawienia ustawienia)
		{
			// Requires a name of 1 to 80 characters and, if a description is given, at most 255
			// characters.
			if (ustawienia.Nazwa == null || ustawienia.Nazwa.Length == 0 || ustawienia.Nazwa.Length > 80)
			{
				throw new Exception("Nazwa wyświetlacza nie może być pusta i może składać się z maksymalnie 80 znaków.");
			}
			if (ustawienia.Opis != null && ustawienia.Opis.Length > 255)
			{
				throw new Exception("Opis wyświetlacza może składać się z maksymalnie 255 znaków.");
			}
		}
		#endregion
		#region Drukarki fiskalne
		public List<DrukarkaFiskalnaUstawienia> DrukarkiFiskalne_ZwrocListe()
		{
			List<DrukarkaFiskalnaUstawienia> lista= m_dbapi.DrukarkiFiskalne_ZwrocListe();
			// After the list is read, these calls pass the database connection string, the
			// settings type, a version id and a property name, DrukujRabaty and then
			// StawkaOplatyRecyklingowej. They run on every list fetch, including the one inside
			// UstawUrzadzeniaDomyslne.
			AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(m_dbapi.BazaDanych.ConnectionString,typeof(DrukarkaFiskalnaUstawienia),NumerWersji.Id_Wersja_1_09, "DrukujRabaty");
			AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(m_dbapi.BazaDanych.ConnectionString, typeof(DrukarkaFiskalnaUstawienia), NumerWersji.Id_Wersja_2_03, "StawkaOplatyRecyklingowej");
			return lista;
		}
		public int DrukarkiFiskalne_Dodaj(DrukarkaFiskalnaUstawienia fp)
		{
			SprawdzDrukarkeFisk(fp);
			return m_dbapi.DrukarkiFiskalne_Dodaj(fp);
		}
		public void DrukarkaFiskalna_Usun(int p)
		{
			m_dbapi.DrukarkiFiskalne_Usun(p);
		}

		public void DrukarkaFiskalna_Popraw(DrukarkaFiskalnaUstawienia jm)
		{
			SprawdzDrukarkeFisk(jm);
			m_dbapi.DrukarkiFiskalne_Popraw(jm);
		}
		private void SprawdzDrukarkeFisk(DrukarkaFiskalnaUstawienia ustawienia)
		{
			// Both add and update go through this check, so a printer without a configuration name
			// or a computer address is rejected before the database call.
			if (String.IsNullOrEmpty(ustawienia.NazwaKonfiguracjiFiskalnej))
			{
				throw new Exception("Nazwa konfiguracji nie może być pusta.");
			}
			// AdresSerwisu is tested for null first, so its AdresSieciowyKomputera is read only on
			// a non-null object.
			if(ustawienia.AdresSerwisu == null || String.IsNullOrEmpty(ustawienia.AdresSerwisu.AdresSieciowyKomputera))
			{
				throw new Exception("Nazwa komputera nie może być pusta.");
			}
			// Only null or a name over 1000 characters is rejected here; an empty string passes
			// this test.
			if (ustawienia.NazwaUrzadzenia == null || ustawienia.NazwaUrzadzenia.Length > 1000)
			{
				throw new Exception("Nazwa drukarki fiskalnej nie może pusta.");
			}
		}

		#endregion
		#region Wagi
		public List<WagaUstawienia> Wagi_ZwrocListe()
		{
			return m_dbapi.Wagi_ZwrocListe();
		}
		public void Waga_Usun(int p)
		{
			m_dbapi.Waga_Usun(p);
		}
		public int Waga_Dodaj(WagaUstawienia wagaUstawienia)
		{
			SprawdzWagi(wagaUstawienia);
			return m_dbapi.Waga_Dodaj(wagaUstawienia);
		}
		public void Waga_Zapisz(WagaUstawienia wagaUstawienia)
		{
			SprawdzWagi(wagaUstawienia);
			m_dbapi.Waga_Popraw(wagaUstawienia);
		}
		private void SprawdzWagi(WagaUstawienia ustawienia)
		{
			// The port must have 1 to 10 characters: "COM1" passes, while null or "" throws. The
			// name is limited to 1 to 50 characters.
			if (ustawienia.Port == null || ustawienia.Port.Length == 0 || ustawienia.Port.Length > 10)
			{
				throw new Exception("Port powinien składać się z 1 do 10 znaków.");
			}
			if (ustawienia.Nazwa == null || ustawienia.Nazwa.Length == 0 || ustawienia.Nazwa.Length > 50)
			{
				throw new Exception("Nazwa wagi nie może być pusta i może składać się z maksymalnie 50 znaków.");
			}
			if (ustawienia.Opis != null && ustawienia.Opis.Length > 255)
			{
				throw new Exception("Opis wagi może składać się z maksymalnie 255 znaków.");
			}
		}
		#endregion
		#region Czytniki R/S
		public List<CzytnikRSUstawienia> CzytnikRS_ZwrocListe()
		{
			return m_dbapi.CzytnikRS_ZwrocListe();
		}
		public void CzytnikRS_Usun(int p)
		{
			m_dbapi.CzytnikRS_Usun(p);
		}
		public int CzytnikRS_Dodaj(CzytnikRSUstawienia czytnikRSUstawienia)
		{
			SprawdzCzytnikRS(czytnikRSUstawienia);
			return m_dbapi.CzytnikRS_Dodaj(czytnikRSUstawienia);
		}
		public void CzytnikRS_Zapisz(CzytnikRSUstawienia czytnikRSUstawienia)
		{
			SprawdzCzytnikRS(czytnikRSUstawienia);
			m_dbapi.CzytnikRS_Popraw(czytnikRSUstawienia);
		}
		private void SprawdzCzytnikRS(CzytnikRSUstawienia ustawienia)
		{
			// The same limits as for scales, checked before CzytnikRS_Dodaj or CzytnikRS_Popraw is
			// called.
			if (ustawienia.Port == null || ustawienia.Port.Length == 0 || ustawienia.Port.Length > 10)
			{
				throw new Exception("Port powinien składać się z 1 do 10 znaków.");
			}
			if (ustawienia.Nazwa == null || ustawienia.Nazwa.Length == 0 || ustawienia.Nazwa.Length > 50)
			{
				throw new Exception("Nazwa czytnika nie może być pusta i może składać się z maksymalnie 50 znaków.");
			}
			if (ustawienia.Opis != null && ustawienia.Opis.Length > 255)
			{
				throw new Exception("Opis czytnika może składać się z maksymalnie 255 znaków.");
			}
		}
		#endregion

		#region Stanowiska roboocze
		
		/// <summary>
		/// Pobiera listę stanowisk jakie są w bazie danych.
		/// </summary>
		public List<StanowiskoUstawienia> Stanowiska_ZwrocListe(bool wzorce)
		{
			// The wzorce flag is passed straight to DbAPI, which decides which stations the list
			// contains.
			return m_dbapi.Stanowiska_ZwrocListe(wzorce);
		}
		public List<StanowiskoUstawienia> Stanowiska_ZwrocListeWolnych()
		{
			return m_dbapi.Stanowiska_ZwrocListeWolnych();
		}
		public void Stanowisko_Usun(int p, bool wzorzec)
		{
			m_dbapi.Stanowiska_Usun(p, wzorzec);
		}
		private void SprawdzStanowisko(StanowiskoUstawienia stanowiskoUstawienia)
		{
			// Add and update both require a name of 1 to 255 characters and a description of at
			// most 255 characters.
			if (stanowiskoUstawienia.Nazwa == null || stanowiskoUstawienia.Nazwa.Length == 0 || stanowiskoUstawienia.Nazwa.Length > 255)
			{
				throw new Exception("Nazwa stanowiska nie może być pusta i może składać się z maksymalnie 255 znaków.");
			}
			if (stanowiskoUstawienia.Opis != null && stanowiskoUstawienia.Opis.Length > 255)
			{
				throw new Exception("Opis stanowiska może składać się z maksymalnie 255 znaków.");
			}
		}
		public int Stanowisko_Dodaj(StanowiskoUstawienia stanowiskoUstawienia)
		{
			SprawdzStanowisko(stanowiskoUstawienia);
			return m_dbapi.Stanowiska_Dodaj(stanowiskoUstawienia);
		}
		public void Stanowisko_Zapisz(StanowiskoUstawienia stanowiskoUstawienia)
		{
			SprawdzStanowisko(stanowiskoUstawienia);
			m_dbapi.Stanowiska_Popraw(stanowiskoUstawienia);
		}
		public void Stanowiska_ZapiszUstawieniaGlobalne(StanowiskoUstawienia stanowiskoUstawienia)
		{
			m_dbapi.Stanowiska_ZapiszUstawieniaGlobalne(stanowiskoUstawienia);
		}
		
		public void UstawUrzadzeniaDomyslne(StanowiskoUstawienia s)
		{
			// The text printer list comes from the cache and may raise DrukarkiTekstoweZmiana if
			// this is its first load.
			List<DrukarkaFiskalnaUstawienia> drukarkiFisk = DrukarkiFiskalne_ZwrocListe();
			List<WagaUstawienia> wagi = Wagi_ZwrocListe();
			List<WyswietlaczUstawienia> wysw = Wyswietlacze_ZwrocListe();
			List<DrukarkaTekstowaUstawienia> drukarkiTxt = DrukarkiTekstowe_ZwrocListe();

			// Each loop takes the first entry marked as default. If a list has no default, the
			// matching field of s keeps its previous value.
			foreach (DrukarkaFiskalnaUstawienia df in drukarkiFisk)
			{
				if (df.Domyslna)
				{
					s.DrukarkaFiskalna = df;
					break;
				}
			}
			foreach (DrukarkaTekstowaUstawienia drukarkaTxt in drukarkiTxt)
			{
				if (drukarkaTxt.Domyslna)
				{
					s.DrukarkaTekstowa = drukarkaTxt;
					break;
				}
			}
			foreach (WagaUstawienia w in wagi)
			{
				if (w.Domyslny)
				{
					s.Waga = w;
					break;
				}
			}
			foreach (WyswietlaczUstawienia w in wysw)
			{
				if (w.Domyslny)
				{
					s.Wyswietlacz = w;
					// Return here ends the method just as break would, because this is the last
					// loop.
					return;
				}
			}
			
		}	

		#endregion
		
		/// <summary>
		/// Pobiera ustawienia inwentaryzatora z bazy danych
		/// </summary>
		/// <returns></returns>
		public UstawieniaInwentaryzatora ZwrocUstawieniaInwentaryzatora()
		{
			return m_dbapi.ZwrocUstawieniaInwentaryzatora();
		}

		/// <summary>
		/// Zapisuje ustawienia inwentaryzatora w bazie danych
		/// </summary>
		/// <param name="ust"></param>
		public void PoprawUstawieniaInwentaryzatora(UstawieniaInwentaryzatora ust)
		{
			// DanePoprawne decides validity. If it returns false, nothing is written and an
			// Exception is thrown.
			if (ust.DanePoprawne())
			{
				m_dbapi.PoprawUstawieniaInwentaryzatora(ust);
			}
			else
			{
				throw new Exception("Ustawienia inwentaryzatora nie są poprawne.");
			}
		}

		#region Drukarki tekstowe

		/// <summary>
		/// Odpala eventa informującego o tym, że lista drukarek tekstowych została zmieniona
		/// </summary>
		private void OdpalDrukarkiTekstoweZmienione()
		{
			// The null check skips raising the event when no handler is attached.
			if (DrukarkiTekstoweZmiana != null)
			{
				DrukarkiTekstoweZmiana(this, new EventArgs());
			}
		}

		/// <summary>
		/// Zwraca listę drukarek z bazy danych
		/// </summary>
		/// <returns></returns>
		public List<DrukarkaTekstowaUstawienia> DrukarkiTekstowe_ZwrocListe()
		{
			// The list is read from the database only while the cache is null. Later calls return
			// the same List instance, so callers share the cached object.
			if (m_DrukarkiTekstowe == null)
			{
				m_DrukarkiTekstowe = m_dbapi.DrukarkiTekstowe_ZwrocListe();
				OdpalDrukarkiTekstoweZmienione();
			}
			return m_DrukarkiTekstowe;
		}

		/// <summary>
		/// Usuwa drukarkę tekstową o zadanym id
		/// </summary>
		/// <param name="p"></param>
		public void DrukarkaTekstowa_Usun(int p)
		{
			m_dbapi.DrukarkaTekstowa_Usun(p);
			if (m_DrukarkiTekstowe != null)
			{
				// List.Remove matches entries with Equals against a probe object that carries only
				// Id p. Remove returns false without error when no entry matches.
				m_DrukarkiTekstowe.Remove(new DrukarkaTekstowaUstawienia() { Id = p });
			}
			else
			{
				// When nothing was cached yet, the list is read again after the delete, so it no
				// longer holds the removed printer.
				m_DrukarkiTekstowe = m_dbapi.DrukarkiTekstowe_ZwrocListe();
			}
			OdpalDrukarkiTekstoweZmienione();
		}

		/// <summary>
		/// Dodaje nową drukarkę tekstową
		/// </summary>
		/// <param name="drukarkaTekstowaUstawienia"></param>
		/// <returns></returns>
		public int DrukarkiTekstowe_Dodaj(DrukarkaTekstowaUstawienia drukarkaTekstowaUstawienia)
		{
			SprawdzDrukarkeTxt(drukarkaTekstowaUstawienia);
			// The database returns the new id, which is then given to the caller's object before
			// it is put in the cache.
			int id = m_dbapi.DrukarkaTekstowa_Dodaj(drukarkaTekstowaUstawienia);

			if (m_DrukarkiTekstowe != null)
			{
				drukarkaTekstowaUstawienia.Id = id;
				m_DrukarkiTekstowe.Add(drukarkaTekstowaUstawienia);
			}
			else
			{
				// When the cache was empty, the caller's object is not given the new id; the fresh
				// list from the database already holds the new printer.
				m_DrukarkiTekstowe = m_dbapi.DrukarkiTekstowe_ZwrocListe();
			}
			OdpalDrukarkiTekstoweZmienione();
			return id;
		}

		/// <summary>
		/// Poprawia istniejącą drukarkę tekstową
		/// </summary>
		/// <param name="drukarkaTekstowaUstawienia"></param>
		public void DrukarkaTekstowa_Popraw(DrukarkaTekstowaUstawienia drukarkaTekstowaUstawienia)
		{
			SprawdzDrukarkeTxt(drukarkaTekstowaUstawienia);
			m_dbapi.DrukarkaTekstowa_Popraw(drukarkaTekstowaUstawienia);
			if (m_DrukarkiTekstowe != null)
			{
				// Remove followed by Add puts the updated object at the end of the list. Unlike
				// add and delete, no DrukarkiTekstoweZmiana event is raised here.
				m_DrukarkiTekstowe.Remove(drukarkaTekstowaUstawienia);
				m_DrukarkiTekstowe.Add(drukarkaTekstowaUstawienia);
			}
		}

		private void SprawdzDrukarkeTxt(DrukarkaTekstowaUstawienia ustawienia)
		{
			// Add and update both require a name, a chosen set of control codes and a code page.
			if (String.IsNullOrEmpty(ustawienia.Nazwa))
			{
				throw new Exception("Nazwa nie może być pusty.");
			}
			if (ustawienia.KodySterujace == null)
			{
				throw new Exception("Należy wybrać zestaw kodów sterujących");
			}
			if (String.IsNullOrEmpty(ustawienia.StronaKodowa))
			{
				throw new Exception("Należy ustawić stronę kodową.");
			}
		}
		
		/// <summary>
		/// Raised after the cache is first loaded and after each add or delete of a text printer.
		/// </summary>
		public event EventHandler DrukarkiTekstoweZmiana;
		/// <summary>
		/// Starts as null; DrukarkiTekstowe_ZwrocListe, DrukarkaTekstowa_Usun and
		/// DrukarkiTekstowe_Dodaj fill it when it is null.
		/// </summary>
		private List<DrukarkaTekstowaUstawienia> m_DrukarkiTekstowe;
		#endregion
	}
}
