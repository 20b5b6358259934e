/*
 * Serializable province record with a nullable id and a name; ToString shows the name, and
 * equality compares ids only.
 */
using System;

namespace Forest.Obiekty
{
	[Serializable()]
	public class Wojewodztwo
	{
		private System.Nullable<int> m_id;
		private string m_nazwa;

		public System.Nullable<int> Id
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

		public string Nazwa
		{
			get
			{
				return m_nazwa;
			}
			set
			{
				m_nazwa = value;
			}
		}

		public Wojewodztwo()
		{
		}

		public Wojewodztwo(int id, string nazwa)
		{
			this.m_id = id;
			this.m_nazwa = nazwa;
		}

		public override string ToString()
		{
			return this.m_nazwa;
		}

		public override bool Equals(object obj)
		{
			if (obj == null | obj == System.DBNull.Value)
			{
				return false;
			}
			// Names are ignored: two instances with id 3 are equal whatever their names, and two
			// null ids also compare equal.
			return this.m_id == (((Wojewodztwo)(obj)).m_id);
		}
	}
}
