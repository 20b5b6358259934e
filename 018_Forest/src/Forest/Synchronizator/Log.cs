using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Forest.Synchronizator
{
	public class Log
	{
		static StringBuilder m_log;
		static StringBuilder m_noweWpisy;
		/// <summary>
		/// One entry per client tick value. A client missing from the list receives the full log
		/// once; after that it only receives entries added since the previous call by any client.
		/// </summary>
		static List<long> m_tiki;//ostatni id wpisu logu odebrany przez klienta (z danym tikiem)

		static Log()
		{
			m_log = new StringBuilder();
			m_noweWpisy = new StringBuilder();
			m_tiki = new List<long>();
		}

		public static void Dopisz(string wpis)
		{
			// Locks on the type object, so Dopisz and ZwrocWpisy never run at the same time.
			lock (typeof(Log))
			{
				m_noweWpisy.AppendLine(String.Format("{0}: {1}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), wpis));
			}
		}

		public static string ZwrocWpisy(long tiki)
		{
			lock (typeof(Log))
			{
				// Pending entries move into the full log before the check below, so a first-time
				// caller also sees them.
				string bufor = m_noweWpisy.ToString();
				m_noweWpisy.Remove(0, m_noweWpisy.Length);
				m_log.Append(bufor);
				//konkretny klient nie dostaje wiecej niz caly log
				if (!m_tiki.Contains(tiki))
				{
					bufor = m_log.ToString();
					m_tiki.Add(tiki);
				}
				return bufor;
			}
		}
	}
}
