using System;
using System.Collections.Generic;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Obiekty
{
	/// <summary>
	/// Klasa służy do przechowywania danych o dokumentach magazynowych
	/// </summary>
	public class DokumentMagazynowy : MiviNor.IIdentyfikowalny, IComparable, IMemento
	{
		/// <summary>
		/// The sync state as the duplicate and not-synchronised marks are written to the database.
		/// </summary>
		public enum EnumStatusSynchronizacji
		{
		    NieSynchronizowany = SyncStatusEnum.doSynchronizacji,
		    Zdublowany = SyncStatusEnum.odłożony
		}
		/// <summary>
		/// Typ wyliczeniowy określający aktualny status synchronizacji dokumentu   
		/// </summary>
		public enum SyncStatusEnum
		{
			/// <summary>
			/// A new document starts as doZatwierdzenia. ZwrocOpisStanu gives the text shown for
			/// each status.
			/// </summary>
			doZatwierdzenia,
			doSynchronizacji,
			zsynchronizowany,
			blad,
			odłożony,
			// The same values under the other names that the code uses.
			Blad = blad,
			DoZatwierdzenia = doZatwierdzenia,
			Edit = doZatwierdzenia,
			Nieprzetworzony = doSynchronizacji,
			Poczatkowa = doZatwierdzenia,
			Roboczy = doZatwierdzenia,
			Zatwierdzony = zsynchronizowany,
			nowy = doZatwierdzenia,
			odlozone = odłożony,
			roboczy = doZatwierdzenia,
			sycnhronizowane = zsynchronizowany,
			zatwierdzony = zsynchronizowany,
			Gotowy = zsynchronizowany, // written to the external system
			// Kinds that the code names besides the ones above.
			ManualnieDoWyslania = 6,
			Pominiety = 7,
			Wszystko = 8,
			Wyslany = 9,
			ZatwierdzenieAutomatyczne = 10,
			wysylany = 11,
			Oryginalny = zsynchronizowany,
		}

		/// <summary>
		/// The document states under the names of the warehouse document screens.
		/// </summary>
		public static class StatusDokumentu
		{
			public const SyncStatusEnum Zapisany = SyncStatusEnum.doZatwierdzenia;
		}

		private int? m_IdZewnetrznePrzychod;
		private int? m_IdZewnetrzneRozchod;
		private int m_Id = -1;
		private string m_NumerPrzychod;
		private string m_NumerRozchod;
		private string m_NrRozPrzychod;
		private string m_NrRozRozchod;
		private int m_NrPrzychod;
		private int m_NrRozchod;
		private DateTime m_DataUtworzenia;
		private DateTime? m_DataZatwierdzenia;
		private Uzytkownik m_Utworzyl;
		private Uzytkownik m_Zatwierdzil;
		private SyncStatusEnum m_status;
		private bool m_Wlasny;
		private List<DokumentMagazynowyPozycja> m_pozycje;
		private Magazyn m_magazynSklep;
		private Podmiot m_dostawca;
		private Magazyn m_magazynZrodlowyDocelowy;
		private DokumentMagazynowyEnum m_Typ;
		private string m_SyncInfo;
		private string m_Uwagi;
		private List<PoleWlasne> m_polaWlasne;
		private bool m_tylkoDoOdczytu=false;

		private KategoriaDokumentu m_Kategoria;

		public KategoriaDokumentu Kategoria
		{
			get { return m_Kategoria; }
			set { m_Kategoria = value; }
		}

		public int? doDokId;

		public int? DoDokId
		{
			get { return doDokId; }
			set { doDokId = value; }
		}

		private bool m_wybrany = true;

		/// <summary>
		/// Określa czy dany dokument jest wybrany w GUI
		/// </summary>
		public bool Wybrany { get { return m_wybrany; } set { m_wybrany = value; } }

		/// <summary>
		/// Document-level flag only. BylaZmiana also checks every line. Status, Uwagi, Dostawca,
		/// both dates, Utworzyl and Zatwierdzil set it only when the value really differs. Typ,
		/// numbers and warehouses never set it.
		/// </summary>
		private bool m_zmieniony = false;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public DokumentMagazynowy()
		{
			m_status = SyncStatusEnum.doZatwierdzenia;
			m_pozycje = new List<DokumentMagazynowyPozycja>();
			// Today gives the date with no time part.
			m_DataUtworzenia = DateTime.Today;
			m_polaWlasne = new List<PoleWlasne>();
			m_zmieniony = false;
			m_Kategoria = KategoriaDokumentu.Brak;
		}

		/// <summary>
		/// Resetuje flagi zmian w dokumencie
		/// </summary>
		public void ResetujFlageZmiany()
		{
			// Each line's flag is cleared too, so the next BylaZmiana starts clean for the whole
			// document.
			m_zmieniony = false;
			foreach(DokumentMagazynowyPozycja dmp in m_pozycje)
			{
				dmp.ResetujFlageZmiany();
			}
		}

		/// <summary>
		/// Określa czy była zmiana w dokumencie
		/// </summary>
		/// <returns></returns>
		public bool BylaZmiana()
		{
			if (m_zmieniony)
				return true;
			foreach (DokumentMagazynowyPozycja dokMagPoz in m_pozycje)
			{
				if (dokMagPoz.BylaZmiana())
					return true;
			}
			return false;
		}

		/// <summary>
		/// Informacje związane z wymianą danych pomiędzy magazynem a centralą
		/// </summary>
		public string InfoSync
		{
			get { return m_SyncInfo; }
			set {  m_SyncInfo = value; }
		}

		/// <summary>
		/// Kontrahent lub magazyn 
		/// </summary>
		public string MagazynKontrahent
		{
			get
			{
				// Internal documents show the shop warehouse, supplier documents show the
				// supplier's Akronim, and MM documents show the other warehouse. The result is an
				// empty string when that reference is null or the type is not listed.
				switch (m_Typ)
				{
					case DokumentMagazynowyEnum.InwentaryzacjaCzesciowa:
					case DokumentMagazynowyEnum.Inwentaryzacja:
					case DokumentMagazynowyEnum.PWauto:
					case DokumentMagazynowyEnum.Przesort:
					case DokumentMagazynowyEnum.PW:
					case DokumentMagazynowyEnum.RW:
						if(m_magazynSklep!=null)						
						    return m_magazynSklep.ToString();
						return string.Empty;
					case DokumentMagazynowyEnum.PZ:
					case DokumentMagazynowyEnum.ZwrotWZ:
					case DokumentMagazynowyEnum.PZa:
					case DokumentMagazynowyEnum.PZv:
					case DokumentMagazynowyEnum.WZa:
					case DokumentMagazynowyEnum.ZPZ:
						if (m_dostawca != null)
							return m_dostawca.Akronim;
						return string.Empty;
					case DokumentMagazynowyEnum.MM:
					case DokumentMagazynowyEnum.ZwrotMM:
						if(m_magazynZrodlowyDocelowy != null)
							return m_magazynZrodlowyDocelowy.ToString();
						return string.Empty;
					default:
						return string.Empty;
				}
			}			
		}

		/// <summary>
		/// Status  synchronizacji dokumentu
		/// </summary>
		public SyncStatusEnum Status
		{
			get { return m_status; }
			set { 
				// Assigning the current status again leaves the change flag alone.
				if(m_status != value )
				{
					m_zmieniony = true;
				}
				m_status = value; 
			}
		}

		/// <summary>
		/// Numer rozpoznawczy po stronie zewnętrznej przy wydaniach
		/// </summary>
		public string NrRozPrzychod
		{
			get { return m_NrRozPrzychod; }
			set { m_NrRozPrzychod = value; }
		}

		/// <summary>
		/// Numer rozpoznawczy po stronie zewnętrznej przy przychodach
		/// </summary>
		public string NrRozRozchod
		{
			get { return m_NrRozRozchod; }
			set { m_NrRozRozchod = value; }
		}

		/// <summary>
		/// Numer rozchodu  
		/// </summary>
		public int NrRozchod
		{ 
			get { return m_NrRozchod;}
			set { m_NrRozchod = value; }
		}

		/// <summary>
		/// Numer przychodu 
		/// </summary>
		public int NrPrzychod
		{
			get { return m_NrPrzychod; }
			set { m_NrPrzychod = value; }
		}

		/// <summary>
		/// Lista pól Użytkownika z wartościami danego dokumentu
		/// </summary>		
		public List<PoleWlasne> PolaWlasne
		{
			get { return m_polaWlasne; }
			set { m_polaWlasne = value; }
		}

		/// <summary>
		/// Uwagi 
		/// </summary>
		public string Uwagi
		{
			get { return m_Uwagi; }
			set 
			{ 
				// Null-safe comparison: the same text again, or null over null, leaves the change
				// flag alone.
				if(	(m_Uwagi == null && value != null)||
					(m_Uwagi != null && !m_Uwagi.Equals(value)))
				{
					m_zmieniony = true;
				}
				m_Uwagi = value; 
			}
		}

		/// <summary>
		/// Wyliczenie określające typ dokumentu
		/// </summary>
		public DokumentMagazynowyEnum Typ
		{
			get { return m_Typ; }
			set { m_Typ = value;}
		}

		/// <summary>
		/// Podmiot - dostawca lub odbiorca
		/// </summary>
		public Podmiot Dostawca
		{
			get { return m_dostawca; }
			set 
			{
				// Relies on Podmiot.Equals to decide whether the supplier changed.
				if ((m_dostawca == null && value != null) ||
					(m_dostawca != null && !m_dostawca.Equals(value)))
				{
					m_zmieniony = true;
				}
				m_dostawca = value;
			}
		}

		/// <summary>
		/// Określa czy mamy do czynienia z dokumentem magazynowym utworzonym po stronie 
		/// klienta czy pobranym z centrali
		/// </summary>
		public bool Wlasny
		{
			get { return m_Wlasny; }
			set { m_Wlasny = value; }
		}

		/// <summary>
		/// Identyfikator w bazie danych
		/// </summary>
		public int Id
		{
			get{ return m_Id;}
			set { m_Id = value; }
		}

		/// <summary>
		/// Identyfikator w bazie danych po stronie klienta dla rozchodów
		/// </summary>
		public int? IdZewnetrznePrzychod
		{
			get
			{
				return m_IdZewnetrznePrzychod;
			}
			set
			{
				m_IdZewnetrznePrzychod = value;
			}
		}

		/// <summary>
		/// Identyfikator w bazie danych dla po stronie klienta dla przychodów
		/// </summary>
		public int? IdZewnetrzneRozchod
		{
			get
			{
				return m_IdZewnetrzneRozchod;
			}
			set
			{
				m_IdZewnetrzneRozchod = value;
			}
		}

		/// <summary>
		/// Numer dokumentu przychodu w postaci ciągu znaków
		/// </summary>
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public string NumerPrzychod
		{
			get { return m_NumerPrzychod; }
			set { m_NumerPrzychod = value; }
		}

		/// <summary>
		/// Ciągi znaków identyfikujący numer dokumentu
		/// </summary>
		public string NumerDokumentu 
		{
			get
			{
				// ZPZ swaps roles: its own number is NumerRozchod and the linked one is
				// NumerPrzychod. Every other type uses NumerPrzychod as its own number.
				if(Typ == DokumentMagazynowyEnum.ZPZ)
				{
					return NumerRozchod;
				}
				else
				{
					return NumerPrzychod;
				}
			}
		}

		/// <summary>
		/// Numer dokumentu rozchodu w postaci ciągu znaków
		/// </summary>
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public string NumerRozchod
		{
			get { return m_NumerRozchod; }
			set { m_NumerRozchod = value; }
		}

		/// <summary>
		/// Ciągi znaków identyfikujący numer dokumentu powiązanego 
		/// </summary>
		public string NumerDokumentuPowiazanego
		{
			get
			{
				if (Typ == DokumentMagazynowyEnum.ZPZ)
				{
					return NumerPrzychod;
				}
				else
				{
					return NumerRozchod;
				}
			}
		}

		/// <summary>
		/// Data utworzenia dokumentu
		/// </summary>
		public DateTime DataUtworzenia
		{
			get {return m_DataUtworzenia;}
			set 
			{ 
				if(value != m_DataUtworzenia)
				{
					m_zmieniony = true;
				}
				m_DataUtworzenia = value;
			}
		}

		/// <summary>
		/// Data zatwierdzenia dokumentu
		/// </summary>
		public DateTime? DataZatwierdzenia
		{
			get { return m_DataZatwierdzenia; }
			set 
			{
				if (value != m_DataZatwierdzenia)
				{
					m_zmieniony = true;
				}
				m_DataZatwierdzenia = value; 
			}
		}

		/// <summary>
		/// Obiekt pracownika, który utworzył dokument 
		/// </summary>
		public Uzytkownik Utworzyl
		{
			get { return m_Utworzyl; }
			set 
			{ 
				if ((m_Utworzyl == null && value != null) ||
					(m_Utworzyl != null && !m_Utworzyl.Equals(value)))
				{
					m_zmieniony = true;
				}
				m_Utworzyl = value; 
			}
		}

		/// <summary>
		/// Obiekt pracownika, który zatwierdził dokument
		/// </summary>
		public Uzytkownik Zatwierdzil
		{
			get { return m_Zatwierdzil; }
			set 
			{ 
				if ((m_Zatwierdzil == null && value != null) ||
					(m_Zatwierdzil != null && !m_Zatwierdzil.Equals(value)))
				{
					m_zmieniony = true;
				}
				m_Zatwierdzil = value; 
			}
		}

		/// <summary>
		/// pozycje w dokumencie   
		/// </summary>
		public List<DokumentMagazynowyPozycja> Pozycje
		{
			get { return m_pozycje; }
			set { m_pozycje = value; }
		}

		/// <summary>
		/// Obiekt magazynu
		/// </summary>
		public Magazyn MagazynSklep
		{
			get { return m_magazynSklep; }
			set { m_magazynSklep = value; }
		}

		/// <summary>
		/// Obiekt magazynu docelowego lub źródłowego dla rozchodu lub przychodu - przy MM 
		/// </summary>
		public Magazyn MagazynZrodlowyDocelowy
		{
			get { return m_magazynZrodlowyDocelowy; }
			set { m_magazynZrodlowyDocelowy = value; }
		}

		/// <summary>
		/// Klasa służąca do porównania obiektów dokumentu magazynowego pod względem daty wystawienia
		/// </summary>
		public class DataWystawieniaComparer : IComparer<DokumentMagazynowy>
		{
			/// <summary>
			/// Funkcja porównuje dokumenty magazynowe ze sobą pod względem daty wystawienia
			/// </summary>
			/// <param name="x">Pierwszy porównywany dokument magazynowy</param>
			/// <param name="y">Drugi porównywany dokument magazynowy</param>
			/// <returns>0 - dane same, >0 - pierwszy większy, <0 - pierwszy mniejszy </returns>
			public int Compare(DokumentMagazynowy x, DokumentMagazynowy y)
			{
				// Orders by creation date only, so equal dates give 0. A null argument throws.
				return x.DataUtworzenia.CompareTo(y.DataUtworzenia);
			}
		}

		/// <summary>
		/// Tekstowa reprezentacja typu dokumentu bez opisu 
		/// </summary>
		public string NazwaTypu
		{
			// Takes the code before the first space, so "PZ Przyjęcie od dostawcy" gives "PZ". An
			// unmapped type gives an empty string.
			get { return Typ2String(m_Typ).Split(' ')[0]; }
		}

		/// <summary>
		/// Tekstowa reprezentacja typu dokumentu z odpowiednim opisem 
		/// </summary>
		public string NazwaTypuDluga
		{
			get { return Typ2String(m_Typ); }
		}

		/// <summary>
		/// Zamienia typ dokumentu na string zgodny z opisem w bazie HQ 
		/// </summary>
		/// <param name="typ">Typ wyliczeniowy dokumentu</param>
		/// <returns>Tekstowa postac dokumentu</returns>
		public static string Typ2String(DokumentMagazynowyEnum typ)
		{
			// These texts must match String2Typ exactly. Changing one here without the other
			// breaks the round trip.
			switch (typ)
			{
				case DokumentMagazynowyEnum.Inwentaryzacja: return "IW Inwentaryzacja";
				case DokumentMagazynowyEnum.MM: return "MMp Przesunięcie międzymagazynowe";
				case DokumentMagazynowyEnum.InwentaryzacjaCzesciowa: return "IWW Inwentaryzacja wyrównująca";
				case DokumentMagazynowyEnum.PZ: return "PZ Przyjęcie od dostawcy";
				case DokumentMagazynowyEnum.PW: return "PW Przyjęcie wewnętrzne";
				case DokumentMagazynowyEnum.RW: return "RW Rozchód wewnętrzny";
				case DokumentMagazynowyEnum.WZa: return "WZa Wydanie zewnętrzne automatyczne";
				case DokumentMagazynowyEnum.PZa: return "PZa Przyjęcie automatyczne";
				case DokumentMagazynowyEnum.PZv: return "PZv Przyjęcie vat";
				case DokumentMagazynowyEnum.ZwrotWZ: return "WZ Zwrot do dostawcy";
				case DokumentMagazynowyEnum.ZwrotMM: return "MMw Przesunięcie międzymagazynowe";
				case DokumentMagazynowyEnum.PWauto: return "PWa Przyjęcie wewnętrzne automatyczne";
				case DokumentMagazynowyEnum.Przesort: return "PR Przesort";
				case DokumentMagazynowyEnum.ZPZ: return "ZPZ Zwrot do PZ";
				
				default: 
					return string.Empty;
			}
		}

		/// <summary>
		/// Zamienia string zgodny z opisem w bazie HQ na typ dokumentu
		/// </summary>
		/// <param name="nazwa">Tekstowa postać dokumentu</param>
		/// <returns>Typ wyliczeniowy dokumentu</returns>
		public static DokumentMagazynowyEnum String2Typ(string nazwa)
		{
			// Exact, case-sensitive match. An unknown or null name throws instead of falling back
			// to a default type.
			switch (nazwa)
			{
				case "IW Inwentaryzacja": return DokumentMagazynowyEnum.Inwentaryzacja;
				case "MMp Przesunięcie międzymagazynowe" : return DokumentMagazynowyEnum.MM;
				case "IWW Inwentaryzacja wyrównująca" : return DokumentMagazynowyEnum.InwentaryzacjaCzesciowa;
				case "PZ Przyjęcie od dostawcy" : return DokumentMagazynowyEnum.PZ;
				case "PZa Przyjęcie automatyczne" : return DokumentMagazynowyEnum.PZa;
				case "WZa Wydanie zewnętrzne automatyczne" : return DokumentMagazynowyEnum.WZa;
				case "PZv Przyjęcie vat" : return DokumentMagazynowyEnum.PZv;
				case "WZ Zwrot do dostawcy" : return DokumentMagazynowyEnum.ZwrotWZ;
				case "MMw Przesunięcie międzymagazynowe" : return DokumentMagazynowyEnum.ZwrotMM;
				case "PWa Przyjęcie wewnętrzne automatyczne" : return DokumentMagazynowyEnum.PWauto;
				case "PW Przyjęcie wewnętrzne" : return DokumentMagazynowyEnum.PW;
				case "RW Rozchód wewnętrzny" : return DokumentMagazynowyEnum.RW;
				case "PR Przesort" : return DokumentMagazynowyEnum.Przesort;
				case "ZPZ Zwrot do PZ" : return DokumentMagazynowyEnum.ZPZ;
				default:
					throw new Exception("Niepoprawna wartość");
			}
		}

		/// <summary>
		/// Metoda służy do dodawania pozycji do dokumentu magazynowego 
		/// </summary>
		/// <param name="t">Towar, którego ma dotyczyć pozycja</param>
		/// <param name="ilosc">Ilość towaru dostępna na magazynie</param>
		/// <returns>Pozycja dodanego dokumentu</returns>
		public DokumentMagazynowyPozycja DodajPozycje(Towar t, decimal ilosc)
		{
			// The new line starts with no count, empty remarks, Id -1 and Lp 0. Lp is not numbered
			// here.
			DokumentMagazynowyPozycja dokMagTowar = new DokumentMagazynowyPozycja();
			dokMagTowar.Ilosc = ilosc;
			dokMagTowar.IloscFaktyczna = null;
			dokMagTowar.Towar = t;
			m_pozycje.Add(dokMagTowar);
			m_zmieniony = true;
			return dokMagTowar;
		}

		/// <summary>
		/// Funkcja służy do usuwania pozycji z dokumentu magazynowego
		/// </summary>
		/// <param name="pozycja">Pozycja ma zostać usunięta</param>
		public void UsunPozycje(DokumentMagazynowyPozycja pozycja)
		{
			// The document is marked changed even if the line was not in the list.
			m_pozycje.Remove(pozycja);
			m_zmieniony = true;
		}

		/// <summary>
		/// Oznacza czy ilości z dokumentu zgodzą się z ilościami faktycznymi  
		/// </summary>
		public bool Zgodny
		{
			get
			{
				// ZwrotMM and ZwrotWZ always match. For other types, one counted line short of
				// Ilosc makes the document non-matching, and an empty document matches.
				if (m_Typ == DokumentMagazynowyEnum.ZwrotMM || m_Typ == DokumentMagazynowyEnum.ZwrotWZ)
					return true;

				foreach (DokumentMagazynowyPozycja dokMagPoz in m_pozycje)
				{
					if (!dokMagPoz.Zgodna)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Funkcja służy do dodawania pozycji w dokumencie magazynowym
		/// </summary>
		/// <param name="pozycja">Pozycje, która ma być dodana</param>
		/// <param name="ilosc">Ilość towaru dodawanego</param>
		private void DodajPozycje(DokumentMagazynowyPozycja pozycja, decimal ilosc)
		{
			// Copies only the Id and Towar of the given line. Its count, remarks and Lp are not
			// carried over.
			DokumentMagazynowyPozycja dokMagTowar = new DokumentMagazynowyPozycja();
			dokMagTowar.Id = pozycja.Id;
			dokMagTowar.Ilosc = ilosc;
			dokMagTowar.IloscFaktyczna = null;
			dokMagTowar.Towar = pozycja.Towar;
			m_pozycje.Add(dokMagTowar);
			m_zmieniony = true;
		}

		/// <summary>
		/// Opis stany dokumentu wg zapisu w bazie
		/// </summary>
		/// <returns>Opis stanu dokumentu</returns>
		public string ZwrocOpisStanu()
		{
			// IWW is never synchronised, so its text ignores the status.
			if (m_Typ == DokumentMagazynowyEnum.InwentaryzacjaCzesciowa)
				return "Dokument nie podlega synchronizacji.";
			
			switch (m_status)
			{
				case SyncStatusEnum.blad:
					return string.Format("Wystąpił błąd podczas zapisu do systemu handlowego: {0}", m_SyncInfo);
				case SyncStatusEnum.doSynchronizacji:
					return "Dokument oczekuje na zapisanie do systemu handlowego.";
				case SyncStatusEnum.odłożony:
					return "Dokument został oznaczony jako odłożony.";
				case SyncStatusEnum.doZatwierdzenia:
					return "Dokument oczekuje na zatwierdzenie.";
				case SyncStatusEnum.zsynchronizowany:
					// For PZa and WZa, synchronised means downloaded from the trading system
					// rather than saved to it.
					if (m_Typ == DokumentMagazynowyEnum.PZa || m_Typ == DokumentMagazynowyEnum.WZa)
						return "Dokument automatyczny został pobrany z systemu handlowego";
					else
						return "Dokument został poprawnie zapisany do systemu handlowego.";
				default:
					return string.Empty;
			}
		}

		#region IIdentyfikowalny Members

		/// <summary>
		/// Funkcja służy do zwrócenia identyfikatora dokumentu magazynowego w bazie danych
		/// </summary>
		/// <returns>Identyfikator w bazie danych</returns>
		public int F_zwrocId()
		{
			return m_Id;
		}

		#endregion

		#region IComparable Members

		/// <summary>
		/// Funkcja porównuje dokumenty magazynowe
		/// </summary>
		/// <param name="obj">Porównywany obiekt</param>
		/// <returns>0 - dane same, >0 - obj większy, <0 - obj mniejszy</returns>
		public int CompareTo(object obj)
		{
			// Orders by Id. Every document not yet given an Id shares -1 and compares equal. obj
			// must be a DokumentMagazynowy.
			return m_Id.CompareTo(((DokumentMagazynowy)obj).Id);
		}

		#endregion

		#region IMemento Members

		/// <summary>
		/// Funkcja tworzy kopie obiektu
		/// </summary>
		/// <returns>Kopia obiektu</returns>
		public object UtworzKopie()
		{
			// Copies only the header fields that WczytajKopie restores. Lines, type, numbers, Id,
			// MagazynSklep and custom fields are not included. Referenced objects are shared, not
			// cloned.
			return
				new DokumentMagazynowy()
				{
					m_DataUtworzenia = m_DataUtworzenia,
					m_DataZatwierdzenia = m_DataZatwierdzenia,
					m_Utworzyl = m_Utworzyl,
					m_Zatwierdzil = m_Zatwierdzil,
					m_status = m_status,
					m_dostawca = m_dostawca,
					m_magazynZrodlowyDocelowy = m_magazynZrodlowyDocelowy,
					m_Uwagi = m_Uwagi,
				};
		}

		/// <summary>
		/// Funkcja służy do wczytywania kopii obiektu 
		/// </summary>
		/// <param name="kopia">Obiekt zapisany wcześniej za pomocą UtworzKopie</param>
		public void WczytajKopie(object kopia)
		{
			// Restores the fields without touching the change flag. kopia must be a
			// DokumentMagazynowy, otherwise the cast throws.
			DokumentMagazynowy dokMagKopia = (DokumentMagazynowy)kopia;
			m_DataUtworzenia = dokMagKopia.m_DataUtworzenia;
			m_DataZatwierdzenia = dokMagKopia.m_DataZatwierdzenia;	
			m_Utworzyl = dokMagKopia.m_Utworzyl;
			m_Zatwierdzil = dokMagKopia.m_Zatwierdzil;
			m_status = dokMagKopia.m_status;
			m_dostawca = dokMagKopia.m_dostawca;
			m_magazynZrodlowyDocelowy = dokMagKopia.m_magazynZrodlowyDocelowy;
			m_Uwagi = dokMagKopia.m_Uwagi;
		}

		#endregion
	}
}
