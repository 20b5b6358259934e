/*
 * Pairs any object with the name of an action, held in two fields with no checks.
 */
namespace Forest.Obiekty
{
	public class ElementBufora
	{
		private object m_obiektBufora;
		private string m_nazwaAkcji;

		public object ObiektBufora
		{
			get { return m_obiektBufora; }
			set { m_obiektBufora = value; }
		}

		public string NazwaAkcji
		{
			get { return m_nazwaAkcji; }
			set { m_nazwaAkcji = value; }
		}
	}
}
