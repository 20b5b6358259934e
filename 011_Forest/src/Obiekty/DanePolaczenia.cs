/*
 * Holds the settings of one connection: server, file, login and database names, plus an integer
 * id. Both F_zwrocId and CompareTo read that id, so lists of these objects sort by id alone.
 */
using System;

namespace Forest.Obiekty
{
	public class DanePolaczenia : MiviNor.IIdentyfikowalny, IComparable
	{
		private string m_nazwaSerwera;
		private string m_nazwaPliku;
		private string m_login;
		private string m_nazwaBazy;
		private int m_id;

		public string NazwaSerwera
		{
			get
			{
				return m_nazwaSerwera;
			}
			set
			{
				m_nazwaSerwera = value;
			}
		}

		public string NazwaPliku
		{
			get
			{
				return m_nazwaPliku;
			}
			set
			{
				m_nazwaPliku = value;
			}
		}

		public string Login
		{
			get
			{
				return m_login;
			}
			set
			{
				m_login = value;
			}
		}

		public string NazwaBazy
		{
			get
			{
				return m_nazwaBazy;
			}
			set
			{
				m_nazwaBazy = value;
			}
		}

		public int Id
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
			}
		}

		#region IIdentyfikowalny Members

		public int F_zwrocId()
		{
			return m_id;
		}

		#endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			// A null argument throws on reading Id, and any other type throws on this cast. Ids 3
			// and 7 give a negative result.
			DanePolaczenia dP = (DanePolaczenia)obj;
			return (this.m_id.CompareTo(dP.Id));
		}

		#endregion
	}
}
