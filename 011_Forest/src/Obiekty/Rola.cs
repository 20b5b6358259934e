using System;

namespace Forest.Obiekty
{
	/// Klasa reprezentuje rolę Użytkownika
	[Serializable]
	public class Rola : ITypizowany, MiviNor.IIdentyfikowalny, IComparable
	{
		private int m_Id;
		private string m_Nazwa;
		private string m_Opis;

		/// <summary>
		/// Id uprawnienia
		/// </summary>
		public int Id
		{
			// Id is the only value F_zwrocId and CompareTo use.
			get { return m_Id; }
			set { m_Id = value; }
		}

		/// <summary>
		/// Nazwa uprawnienia
		/// </summary>
		public string Nazwa
		{
			get { return m_Nazwa; }
			set { m_Nazwa = value; }
		}

		/// <summary>
		/// Opis uprawnienia
		/// </summary>
		public string Opis
		{
			get { return m_Opis; }
			set { m_Opis = value; }
		}

		/// <summary>
		/// Konstruktor domyślny
		/// </summary>
		public Rola()
		{ }

		/// <summary>
		/// Konstruktor klasowy
		/// </summary>
		/// <param name="id">Identyfikator</param>
		/// <param name="nazwa">Nazwa</param>
		/// <param name="opis">Opis</param>
		public Rola(int id, string nazwa, string opis)
		{
			m_Id = id;
			m_Nazwa = nazwa;
			m_Opis = opis;
		}

		/// <summary>
		/// Właściwość określająca nazwę typu tego obiektu
		/// </summary>
		public string NazwaTypu { get { return "uprawnienie"; } }

		/// <summary>
		/// Funkcja zwraca Id tego obiektu
		/// </summary>
		/// <returns>Id obiektu</returns>
		public int F_zwrocId()
		{
			return m_Id;
		}

		/// <summary>
		/// Funkcja porównuje obiekty typu Rola
		/// </summary>
		/// <param name="obj">Drugi obiekt</param>
		/// <returns> 0 - jeżeli są takie same, licza mniejsza lub dodatnia</returns>
		public int CompareTo(object obj)
		{
			// A null argument sorts this role after it. A non-Rola argument throws on the cast.
			// Roles with equal Id compare as 0 whatever their names.
			if (obj == null)
				return 1;

			return m_Id.CompareTo(((Rola)obj).Id);
		}

	}
}
