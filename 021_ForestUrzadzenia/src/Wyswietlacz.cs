/*
 * Writes text to a serial port. The constructor creates the port by name only, leaving the other
 * line settings at SerialPort defaults. F_otworzPort opens it, and F_wyswietlDane writes the
 * string as given, with no terminator.
 */
using Forest.Urzadzenia.ObiektyUstawien;
using System;
using System.IO.Ports;

namespace Forest.Urzadzenia
{
	public class Wyswietlacz
	{
		private SerialPort m_port;
		private WyswietlaczUstawienia m_ustawienia;

		public Wyswietlacz(WyswietlaczUstawienia ustawienia)
		{
			m_ustawienia = ustawienia;

			try
			{
				// If creation throws, m_port stays null and F_otworzPort returns false.
				m_port = new SerialPort(m_ustawienia.Port);
			}
			catch (Exception)
			{
			}
		}

		//otwieranie portu
		public bool F_otworzPort()
		{
			if (m_port == null)
			{
				return false;
			}

			try
			{
				m_port.Open(); //otwieram port
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		//wyslanie danych na port
		public void F_wyswietlDane(String dane)
		{
			m_port.Write(dane);
		}
	}
}
