using System;

namespace Forest.Obiekty
{
	/// <summary>
	/// Cecha przypisana do kontrahenta
	/// </summary>
	[Serializable]
	public class CechaKontrahenta : IComparable
	{
		private int m_id;
		private string m_nazwa;
		private static CechaKontrahenta m_dowolna = null;

		public int Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		public string Nazwa
		{
			get { return m_nazwa; }
			set { m_nazwa = value; }
		}

		public CechaKontrahenta( int id, string nazwa )
		{
			m_id = id;
			m_nazwa = nazwa;
		}

		
		public CechaKontrahenta()
		{
		}

		/// <summary>
		/// Test na równość
		/// </summary>
		/// <param name="a">1. cecha</param>
		/// <param name="b">2. cecha</param>
		/// <returns>Wynik testu</returns>
		public static bool operator ==( CechaKontrahenta a, CechaKontrahenta b )
		{
			// Also returns true when both are null.
			if ( Object.ReferenceEquals( a, b ) )
			{
				return true;
			}

			// Casting to object stops this check from calling the operator again, which would
			// recurse endlessly.
			if ( ( object )a == null || ( object )b == null )
			{
				return false;
			}

			return ( a.Nazwa == b.Nazwa && a.Id == b.Id );
		}

		/// <summary>
		/// Test na nierówność
		/// </summary>
		/// <param name="a">1. cecha</param>
		/// <param name="b">2. cecha</param>
		/// <returns>Wynik testu</returns>
		public static bool operator !=( CechaKontrahenta a, CechaKontrahenta b )
		{
			return !( a == b );
		}

		/// <summary>
		/// Nazwa cechy w formie tekstowej
		/// </summary>
		/// <returns>Nazwa cechy</returns>
		public override string ToString()
		{
			return m_nazwa;
		}

		/// <summary>
		/// Obiekt cechy "Dowolna"
		/// </summary>
		public static CechaKontrahenta Dowolna
		{
			get
			{
				if ( m_dowolna == null )
				{
					// Id -1 marks the shared "any" entry, built once.
					m_dowolna = new CechaKontrahenta( -1, "(dowolna)" );
				}
				return m_dowolna;
			}
		}
		public int CompareTo(object obj)
		{
			if (obj == null) return 1;

			// Any other type throws InvalidCastException.
			CechaKontrahenta cecha = (CechaKontrahenta)obj;
			// Orders by name only, so entries with equal names but different Ids compare as 0
			// while == treats them as different. Throws if this entry's name is null.
			return m_nazwa.CompareTo(cecha.m_nazwa);
		}
	}
}
