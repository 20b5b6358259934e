/*
 * Holds the text printer's settings object, set by the constructor and replaceable through
 * Ustawienia; it does no device input or output.
 */
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Urzadzenia
{
	public class DrukarkaTekstowa
	{
		private DrukarkaTekstowaUstawienia m_ustawienia;

		public DrukarkaTekstowaUstawienia Ustawienia
		{
			get
			{
				return m_ustawienia;
			}

			set
			{
				m_ustawienia = value;
			}
		}

		public DrukarkaTekstowa(DrukarkaTekstowaUstawienia ustawienia)
		{
			m_ustawienia = ustawienia;
		}
	}
}
