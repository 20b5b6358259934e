using System;

namespace Forest.Obiekty
{
	/// <summary>
	/// Klasa służy do przechowywania danych o pozycjach dokumentach magazynowych
	/// </summary>
	public class DokumentMagazynowyPozycja
	{
		private int m_lp;
		/// <summary>
		/// Stays -1 until an Id is assigned.
		/// </summary>
		private int m_id = -1;
		private Towar m_Towar;
		private decimal m_ilosc;
		private decimal? m_iloscFaktyczna;
		private string m_uwagi;
		private bool m_zmieniony = false;
		private bool m_wybrana = true;

		/// <summary>
		/// Określa czy dana pozycja jest wybrana w GUI
		/// </summary>
		public bool Wybrana { get { return m_wybrana; } set { m_wybrana = value; } }

		/// <summary>
		/// Numer kolejny pozycji w dokumencie
		/// </summary>
		public int Lp
		{
			get { return m_lp; }
			set 
			{	
				m_lp = value; 
			}
		}

		/// <summary>
		/// Identyfikator w bazie danych Forest
		/// </summary>
		public int Id { get { return m_id; } set { m_id = value; } }

		/// <summary>
		/// Obiekt towaru
		/// </summary>
		public Towar Towar
		{
			get { return m_Towar; }
			set 
			{ 
				m_Towar = value;
				// Towar must be set before TowarId, TowarSymbol, TowarNazwa or JednostkaMiary are
				// used. Those pass-throughs read and write the Towar object itself.
				m_zmieniony = true;
			}
		}

		/// <summary>
		/// Identyfikator towaru w bazie danych Forest
		/// </summary>
		public int TowarId
		{
			// Throws if Towar is null or its Id has no value.
			get { return m_Towar.Id.Value; }
			set { m_Towar.Id = value; }
		}

		/// <summary>
		/// Symbol towaru
		/// </summary>
		public string TowarSymbol
		{
			get { return m_Towar.Symbol; }
			set { m_Towar.Symbol = value; }
		}
		
		/// <summary>
		/// Nazwa towaru
		/// </summary>
		public string TowarNazwa
		{
			get { return m_Towar.Nazwa; }
			set { m_Towar.Nazwa = value; }
		}

		/// <summary>
		/// Wymagana ilość danego tovaru na magazynie
		/// </summary>
		public decimal IloscWgKomputera
		{
			get { return m_ilosc; }
			// Changing the expected quantity drops the counted quantity and the remarks, since
			// they referred to the old figure.
			set 
			{ 
				m_ilosc = value;
				m_iloscFaktyczna = null;
				m_uwagi = "";
				m_zmieniony = true;
			}
		}

		/// <summary>
		/// Wymagana ilość danego tovaru na magazynie
		/// </summary>
		public decimal Ilosc
		{
			get { return m_ilosc; }
			// Same field and same reset as IloscWgKomputera.
			set
			{
				m_ilosc = value;
				m_iloscFaktyczna = null;
				m_uwagi = "";
				m_zmieniony = true;
			}
		}

		/// <summary>
		/// Ilość przyjęta do magazynu podczas różnych operacji: inwentaryzacja, przesort, PW - ewentualne ale mniejsze niż wymagana w HQ 
		/// </summary>
		public decimal? IloscFaktyczna 
		{
			get { return m_iloscFaktyczna; }
			set 
			{ 
				// Null passes both checks. The count may not exceed the expected quantity, so with
				// Ilosc 10 a value of 12 is rejected.
				if(value < 0)
					throw new Exception("Niepoprawna wartość - powinna być większa lub równa 0.");
				if(value.HasValue && value.Value > m_ilosc)
					throw new Exception("Niepoprawna wartość.");
				m_iloscFaktyczna = value;
				m_zmieniony = true;
			}
		}

		/// <summary>
		/// Ilość towaru do umieszczenia w magazynie, inwentaryzacja: faktyczna ilość w magazynie 
		/// </summary>
		public decimal? IloscWMagazynie
		{
			get
			{
				return m_iloscFaktyczna;
			}
			set
			{
				// Unlike IloscFaktyczna, a value above Ilosc is allowed here, e.g. a stocktake
				// count of 12 against 10.
				if (value < 0)
					throw new Exception("Niepoprawna wartość - powinna być większa lub równa 0.");
				m_iloscFaktyczna = value;
				m_zmieniony = true;
			}
		}
		
		/// <summary>
		/// Ilość fizyczna towaru na magazynie, który nie pasuje do wymaganej nazwy i parametrów 
		/// </summary>
		public decimal? IloscOdrzucona
		{
			get 
			{
				// Shortfall: Ilosc 10 with a count of 7 gives 3. It is null when nothing is
				// counted or the count reaches Ilosc.
				if (m_iloscFaktyczna != null && m_ilosc - m_iloscFaktyczna > 0)
				{
					return m_ilosc - m_iloscFaktyczna;
				}
				return null;
			}
			set 
			{
				if (value < 0)
					throw new Exception("Niepoprawna wartość - powinna być większa lub równa 0.");
				// The shortfall is stored as a count, so 3 rejected out of 10 stores 7. A null
				// value stores null.
				decimal? pom = m_ilosc - value;
				if (pom < 0) 
					throw new Exception("Niepoprawna wartość.");
				m_iloscFaktyczna = m_ilosc - value;
				m_zmieniony = true;
			}
		}

		/// <summary>
		/// Ilość przychodu magazynowego z danego towaru  
		/// </summary>
		public decimal? Przychod
		{
			get
			{
				// Surplus: Ilosc 10 with a count of 12 gives 2, otherwise null.
				if (m_iloscFaktyczna != null && m_iloscFaktyczna - m_ilosc > 0)
					return m_iloscFaktyczna - m_ilosc;
				return null;
			}
			set
			{
				if (value < 0)
					throw new Exception("Niepoprawna wartość - powinna być większa lub równa 0.");
				// Stores Ilosc plus the surplus, so 2 with Ilosc 10 stores 12. A null value stores
				// null.
				m_iloscFaktyczna = m_ilosc + value;
				m_zmieniony = true;
			}
		}

		/// <summary>
		/// Jednostka miary danego towaru
		/// </summary>
		public JednostkaMiary JednostkaMiary
		{
			get { return m_Towar.JednostkaMiary; }
			set { m_Towar.JednostkaMiary = value; }
		}

		/// <summary>
		/// Uwagi odnośnie danej pozycji
		/// </summary>
		public string Uwagi
		{
			get { return m_uwagi; }
			set 
			{ 
				m_uwagi = value;
				m_zmieniony = true;
			}
		}

		/// <summary>
		/// Oznacza czy ilość towaru na magazynie odpowiada wymaganej ilości 
		/// </summary>
		public bool Zgodna
		{
			// An uncounted line counts as matching. A counted line matches when the count is at
			// least Ilosc.
			get{
				if (m_iloscFaktyczna != null)
					return m_ilosc <= m_iloscFaktyczna;
				return true;
			}
		}

		/// <summary>
		/// The line setters set the flag even when the value is unchanged.
		/// </summary>
		public void ResetujFlageZmiany()
		{
			m_zmieniony = false;
		}

		public bool BylaZmiana()
		{
		    return m_zmieniony;
		}
	}
}
