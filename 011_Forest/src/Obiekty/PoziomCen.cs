/*
 * Describes a price level by a level key (NazwaGT), a price list name and a currency. It gives
 * value equality through == and != and a numeric level derived from the key.
 */
using System;

namespace Forest.Obiekty
{
	[Serializable]
	public class PoziomCen
	{

		private String m_poleGT;

		public PoziomCen()
		{
		}

		private String m_nazwa;
		private String m_waluta;

		public String NazwaGT
		{
			get { return m_poleGT; }
			set { m_poleGT = value; }
		}

		public String NazwaCennika
		{
			get { return m_nazwa; }
			set { m_nazwa = value; }
		}

		public String Waluta
		{
			get { return m_waluta; }
			set { m_waluta = value; }
		}

		/// <summary>
		/// Waluta stays null here, and == compares it exactly.
		/// </summary>
		public PoziomCen(String poleGT, String nazwa)
		{
			m_nazwa = nazwa;
			m_poleGT = poleGT;
		}

		public static bool operator ==(PoziomCen a, PoziomCen b)
		{
			if (Object.ReferenceEquals(a, b))
				return true;

			if (((object)a == null) || ((object)b == null))
				return false;

			// Both names are compared after ToLower, so their case does not matter, but the
			// currency must match exactly. A null name reached here throws.
			return (a.NazwaCennika.ToLower() == b.NazwaCennika.ToLower()) && (a.NazwaGT.ToLower() == b.NazwaGT.ToLower()) && (a.Waluta == b.Waluta);
		}

		public int poziom()
		{
			int poz = 0;
			// Only the exact, case-sensitive keys "Cennik1" to "Cennik10" map to 1–10. "cennik3",
			// null or any other key leaves 0.
			switch (NazwaGT)
			{
				case "Cennik1": poz = 1;
					break;
				case "Cennik2": poz = 2;
					break;
				case "Cennik3": poz = 3;
					break;
				case "Cennik4": poz = 4;
					break;
				case "Cennik5": poz = 5;
					break;
				case "Cennik6": poz = 6;
					break;
				case "Cennik7": poz = 7;
					break;
				case "Cennik8": poz = 8;
					break;
				case "Cennik9": poz = 9;
					break;
				case "Cennik10": poz = 10;
					break;
			}
			return poz;
		}	

		public static bool operator !=(PoziomCen a, PoziomCen b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			// Shows only the price list name, which is null after the parameterless constructor.
			return m_nazwa;
		}
	}
}
