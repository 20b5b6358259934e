/*
 * Holds the fiscal printer's settings object, set by the constructor and replaceable through
 * Ustawienia; it does no device input or output.
 */
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Urzadzenia
{
	public class DrukarkaFiskalna
	{
		private DrukarkaFiskalnaUstawienia m_ustawienia;

		public DrukarkaFiskalna(DrukarkaFiskalnaUstawienia ustawienia)
		{
			m_ustawienia = ustawienia;
		}

		public DrukarkaFiskalnaUstawienia Ustawienia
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
	}
}
