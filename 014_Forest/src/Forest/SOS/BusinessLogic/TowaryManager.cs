using SOSDataProvider;
using System;
using System.Collections.Generic;
using System.Drawing;
using Forest.Obiekty;

namespace Forest.SOS.BusinessLogic
{
	/// <summary>
	/// Service over DbAPI for the product list, stock, barcodes and prices. It keeps one cached
	/// full list plus a filtered selection, so an instance holds per-caller state between calls.
	/// </summary>
	public class TowaryManager
	{
		private DbAPI m_dbapi;
		private SubiektSprintZarzadzanie m_zarzadzanie;

		public TowaryManager(DbAPI dbapi, SubiektSprintZarzadzanie zarzadzanie)
		{
			m_zarzadzanie = zarzadzanie;
			m_dbapi = dbapi;
		}

		/// <summary>
		/// Pobiera z bazy danych towar o zadanym id, jeżeli pelne jest ustawione na prawde,
		/// pobierane sa rowniez inne dane towaru w tym jego zdjecie
		/// </summary>
		/// <param name="id"></param>
		/// <param name="pelne"></param>
		public Towar ZwrocDaneTowaru(int id, bool pelne)
		{
			Towar t = m_dbapi.ZwrocDaneTowaru(id);

			if (pelne)
			{
				UzupelnijDane(t);
			}

			return t;
		}

		public List<Tuple<Magazyn, Decimal, DateTime>> ZwrocStanInnychTowarow(int TowId)
		{
			return m_dbapi.ZwrocListeTowarowZInnychMagazynow(TowId);
		}

		/// <summary>
		/// Pobiera z bazy listę dodatkowych kodów kreskowych dla towaru o zadanym id
		/// </summary>
		/// <param name="TowId"></param>
		public List<Tuple<String,Decimal>> ZwrocDodatkoweKodyKreskowe(int TowId)
		{
			return m_dbapi.DodatkoweKodyKreskowe(TowId);
		}

		public Dictionary<int,Towar> ZwrocStanyMagazynowe()
		{
			return m_dbapi.ZwrocStanyMagazynowe();
		}

		/// <summary>
		/// Zwraca listę towarów według podanych parametrów
		/// </summary>
		/// <param name="trybWyszukiwania"></param>
		/// <param name="grupa"></param>
		/// <param name="cecha"></param>
		/// <param name="kluczWyszukiwania"></param>
		/// <param name="cennik"></param>
		/// <param name="odswiezWszystkie">Jeżeli ustawione na true, to zmusza do pobrania listy towarów z bazy danych.</param>
		/// <param name="mode"></param>
		/// <param name="stanEnum"></param>
		/// <param name="typTowaru"></param>
		/// <param name="aktywny"></param>
		public List<Towar> ZwrocListeTowarow(TrybWyszukiwania trybWyszukiwania, GrupaTowaru grupa, CechaTowaru cecha, string kluczWyszukiwania, Cennik cennik, bool odswiezWszystkie, ListaMode mode, StanEnum stanEnum, Towar.TypTowaru? typTowaru, bool? aktywny)
		{
			try
			{
				//Sprawdz, czy pobrac towary z bazy danych
				bool czyPobieraj = false;
				// The full list is reloaded when forced, on the first call, or when any filter
				// other than the search key and mode of searching differs from the last call. A
				// change only in search key reuses the cached dictionary.
				if (odswiezWszystkie ||
					m_Wybrane == null ||
					grupa.Id != m_grupaId ||
					cecha.Id != m_cechaId ||
					cennik.Id != m_cennikId ||
					mode != m_mode ||
					stanEnum != m_stan ||
					typTowaru != m_typ ||
					aktywny != m_aktywny)
				{
					// ListaMode maps to DbAPI.ListaTowarowEnum: przesort to naprzesort,
					// bezOplatDodatkowych to bezOplatDodatkowych, anything else to wszystko.
					// StanEnum is cast by value, so both enums must keep the same numeric values.
					m_Wszystkie = m_dbapi.ZwrocListeTowarow(cennik, grupa, cecha, mode == ListaMode.przesort ? DbAPI.ListaTowarowEnum.doPrzesortu : ((mode == ListaMode.bezOplatDodatkowych) ?DbAPI.ListaTowarowEnum.bezOplatDodatkowych : DbAPI.ListaTowarowEnum.wszystkie),(DbAPI.StanEnum)stanEnum, typTowaru, aktywny);
					czyPobieraj = true;
				}

				// With no search mode the selection is rebuilt from every cached product on each
				// call, even when nothing changed.
				if (trybWyszukiwania == null)
				{
					m_Wybrane = new List<Towar>();
					foreach (Towar t in m_Wszystkie.Values)
					{
						m_Wybrane.Add(t);
					}
				}
				else
				{
					//Jeżeli trzeba pobieraj inaczej operuj na liście towarów
					if (czyPobieraj || m_kluczWyszukiwania != kluczWyszukiwania || m_trybWyszukiwania != trybWyszukiwania)
					{
						List<Int32?> ids = m_dbapi.ZwrocIDTowarow(trybWyszukiwania, kluczWyszukiwania);

						m_Wybrane = new List<Towar>();
						foreach (int? i in ids)
						{
							// Ids the search returns that are not in the filtered dictionary are
							// dropped, so the result is the intersection of the search and the
							// filters.
							if (m_Wszystkie.ContainsKey(i))
							{
								m_Wybrane.Add(m_Wszystkie[i]);
							}
						}
					}
				}
			}
			catch
			{
				m_Wybrane = null;
				throw;
			}
			finally
			{
				m_trybWyszukiwania = trybWyszukiwania;
				m_grupaId = grupa.Id;
				m_cechaId = cecha.Id;
				m_kluczWyszukiwania = kluczWyszukiwania;
				m_cennikId = cennik.Id;
				m_mode = mode;
				m_stan = stanEnum;
				m_typ = typTowaru;
				m_aktywny = aktywny;
			}

			// The cached list itself is returned, not a copy. Changes made by the caller affect
			// what later calls return.
			return m_Wybrane;
		}

		/// <summary>
		/// Zwraca liczbę towarów w bazie
		/// </summary>
		/// <returns></returns>
		public int ZwrocLiczbeTowarow()
		{
			return m_dbapi.ZwrocLiczbeTowarow();

		}

		/// <summary>
		/// Zwraca listę towarów wykorzystywaną w obsłudze kategorii.
		/// </summary>
		/// <param name="tylkoNiewybrane">Czy zwracać wyłącznie towary nie należące do kategorii, czy też wszystkie.</param>
		/// <param name="typKategorii"></param>
		/// <returns></returns>
		public List<Towar> ZwrocListeTowarowDoKategoriiUproszczone(bool tylkoNiewybrane,Kategoria.TypKategoriiEnum typKategorii)
		{
			return m_dbapi.ZwrocListeTowarowDoKategoriiUproszczone(tylkoNiewybrane,  typKategorii);
		}
		/// <summary>
		/// Zwraca listę towarów wykorzystywaną w obsłudze kategorii.
		/// </summary>
		/// <param name="tylkoNiewybrane">Czy zwracać wyłącznie towary nie należące do kategorii, czy też wszystkie.</param>
		/// <param name="typKategorii"></param>
		/// <returns></returns>
		public List<Towar> ZwrocListeTowarowDoKategorii(bool tylkoNiewybrane, Kategoria.TypKategoriiEnum typKategorii)
		{
			return m_dbapi.ZwrocListeTowarowDoKategorii(tylkoNiewybrane, typKategorii);

		}

		/// <summary>
		/// Zwraca listę pustych obiektów Towar, wykorzystywanych w trybie zrzutu danych na serwer.
		/// Takie puste obiekty zawierają wyłącznie informację o ID towaru.
		/// </summary>
		/// <param name="mode"></param>
		/// <returns></returns>
		public List<Towar> ZwrocListeWszystkichTowarowUproszczone(ListaMode mode)
		{
			// Unlike ZwrocListeTowarow, bezOplatDodatkowych is not mapped here and falls through
			// to wszystko.
			return m_dbapi.ZwrocListeTowarowUproszczone(Cennik.Dowolny, GrupaTowaru.Dowolna, CechaTowaru.Dowolna, mode == ListaMode.przesort ? DbAPI.ListaTowarowEnum.doPrzesortu : DbAPI.ListaTowarowEnum.wszystkie, DbAPI.StanEnum.wszystkie,null,null);
		}

		/// <summary>
		/// Zwraca listę wszystkich towarów w systemie
		/// </summary>
		/// <param name="zCechami">Czy lista ma zawierać dane o cechach każdego z towarów. Może to znacząco opóźnić asynchroniczanie.</param>
		/// <param name="mode">Tryb listy towarów.</param>
		/// <returns></returns>
		public List<Towar> ZwrocListeWszystkichTowarow(bool zCechami, ListaMode mode)
		{
			// Reads straight from the database with every filter set to "any", and neither reads
			// nor updates the cache used by ZwrocListeTowarow.
			Dictionary<int?,Towar> wszystko = m_dbapi.ZwrocListeTowarow(
				Cennik.Dowolny, GrupaTowaru.Dowolna, 
				CechaTowaru.Dowolna, 
				mode == ListaMode.przesort ? DbAPI.ListaTowarowEnum.doPrzesortu : DbAPI.ListaTowarowEnum.wszystkie,
				 DbAPI.StanEnum.wszystkie,null,null);

			//Jeżeli trzeba przypisz cechy towarom, w przeciwnym razie odeślij po prostu listę towarów.
			if (zCechami) 
			{
				return m_dbapi.PrzypiszCechyTowarom(wszystko);
			}
			else 
			{
				List<Towar> wybrane = new List<Towar>();

				foreach (int? i in wszystko.Keys) 
				{
					wybrane.Add(wszystko[i]);
				}
				return wybrane;
			}
		}

		/// <summary>
		/// Uzupełnia otrzymany towar cenami, cechami i zdjęciem
		/// </summary>
		/// <param name="t"></param>
		public void UzupelnijDane(Towar t)
		{
			// Requires t.Id to have a value, otherwise Value throws. The photo is cast to Bitmap,
			// so a non-bitmap image throws InvalidCastException.
			t.ListaCech = m_dbapi.ZwrocCechyTowaru(t.Id.Value);
			t.ListaCen = m_dbapi.ZwrocCenyTowaru(t.Id.Value);
			t.Zdjecie = (Bitmap)m_dbapi.ZwrocZdjecieTowaru(t.Id.Value);
		}

		/// <summary>
		/// Pobiera z bazy towar o zadanym kodzie produktu
		/// </summary>
		/// <param name="kod"></param>
		/// <returns></returns>
		public Towar ZwrocDaneTowaru(string kod)
		{
			return m_dbapi.ZwrocDaneTowaru(kod);
		}

		/// <summary>
		/// Sprawdza czy w bazie są towary
		/// </summary>
		/// <returns></returns>
		public bool SaTowary()
		{
			return m_dbapi.SaTowary();
		}

		/// <summary>
		/// Zmienia cenę towaru o zadanych netto i brutto
		/// </summary>
		/// <param name="cena"></param>
		/// <param name="cenaNetto"></param>
		/// <param name="cenaBrutto"></param>
		public void ZmienCeneTowaru(Cena cena, decimal cenaNetto, decimal cenaBrutto, bool zablokujCene)
		{
			// A price with no product id is ignored silently, and its fields are left unchanged.
			if (cena.TowarId != null)
			{
				cena.CenaBrutto = cenaBrutto;
				cena.CenaNetto = cenaNetto;
				// The lock flag is set together with the new amounts, so every manual price change
				// also sets or clears the lock on synchronisation of that price.
				cena.ZablokowanaSynchronizacja = zablokujCene;
				m_dbapi.ZmienCeneTowaru(cena);
			}

		}

		/// <summary>
		/// Odblokowuje wszystkie ceny towarów
		/// </summary>
		public void OdblokujSynchronizacjeCen()
		{
			m_dbapi.OdblokujSynchronizacjeCen();
		}

		#region Tryby listy towarów

		public enum ListaMode
		{
			wszystko = 0,
			przesort = 1,
			bezOplatDodatkowych = 2,
		}
		#endregion

		#region Pola i zmienne globalne

		/// <summary>
		/// Cache for ZwrocListeTowarow: the full filtered dictionary keyed by product id, and the
		/// selection last returned from it.
		/// </summary>
		Dictionary<int?, Towar> m_Wszystkie;
		List<Towar> m_Wybrane;

		private int? m_grupaId;
		private int? m_cechaId;
		private int? m_cennikId;
		string m_kluczWyszukiwania;
		TrybWyszukiwania m_trybWyszukiwania;
		private ListaMode m_mode;
		private StanEnum m_stan;
		private Towar.TypTowaru? m_typ;
		private bool? m_aktywny;

		#endregion

		/// <summary>
		/// Values are cast straight to DbAPI.StanEnum, so they must match that enum number for
		/// number.
		/// </summary>
		public enum StanEnum
		{
			wszystkie = 0,
			zerowy_w_Subiekcie_Sprincie = 1,
			zerowy_w_systemie_handlowym = 2,
			niezerowy_w_Subiekcie_Sprincie = 3,
			niezerowym_w_systemie_handlowym = 4,
			rozny_w_systemie_handlowym_i_Subiekcie_Sprincie = 5,
		}
	}
}
