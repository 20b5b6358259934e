/*
 * Gives the whole process one shared instance of each device class through static properties. Each
 * property is a plain get and set over a static field, with no locking or validation. Fields start
 * null until code assigns them, so callers must check before use.
 */
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Urzadzenia
{
	public class Urzadzenia
	{
		private static Wyswietlacz m_wyswietlacz;
		private static Waga m_waga;
		private static Szuflada m_szuflada;
		private static DrukarkaTekstowa m_drukarkaTekstowa;
		private static DrukarkaFiskalna m_drukarkaFiskalna;
		private static CztynikRS m_czytnikRS;

		public static Wyswietlacz Wyswietlacz
		{
			get
			{
				return m_wyswietlacz;
			}

			set
			{
				m_wyswietlacz = value;
			}
		}

		public static Waga Waga
		{
			get
			{
				return m_waga;
			}

			set
			{
				m_waga = value;
			}
		}

		public static Szuflada Szuflada
		{
			get
			{
				return m_szuflada;
			}

			set
			{
				m_szuflada = value;
			}
		}

		public static DrukarkaTekstowa DrukarkaTekstowa
		{
			get
			{
				return m_drukarkaTekstowa;
			}

			set
			{
				m_drukarkaTekstowa = value;
			}
		}

		public static DrukarkaFiskalna DrukarkaFiskalna
		{
			get
			{
				return m_drukarkaFiskalna;
			}

			set
			{
				m_drukarkaFiskalna = value;
			}
		}

		/// <summary>
		/// The property is spelled CzytnikRS while its type is spelled CztynikRS; both refer to the
		/// same class.
		/// </summary>
		public static CztynikRS CzytnikRS
		{
			get
			{
				return m_czytnikRS;
			}

			set
			{
				m_czytnikRS = value;
			}
		}
	}
}
