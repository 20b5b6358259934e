namespace Forest.Obiekty
{
	/// <summary>
	/// Obiekt reprezentuje definicję pola Użytkownika
	/// </summary>
	public class PoleWlasne
	{
		private string m_Nazwa;
		/// <summary>
		/// The value is untyped, so callers must cast it back to whatever type they stored.
		/// </summary>
		private object m_wartosc;

		/// <summary>
		/// Nazwa pola Użytkownika
		/// </summary>
		public string Nazwa
		{
			get { return m_Nazwa; }
			set { m_Nazwa = value; }
		}

		/// <summary>
		/// Wartość pola Użytkownika
		/// </summary>
		public object Wartosc
		{
			get { return m_wartosc;}
			set { m_wartosc = value; }
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="nazwa">Nazwa pola</param>
		/// <param name="wartosc">Wartość pola</param>
		public PoleWlasne(string nazwa, object wartosc)
		{
			m_wartosc = wartosc;
			m_Nazwa = nazwa;
		}
	}
}
