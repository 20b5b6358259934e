/*
 * Turns text arriving on a serial port into codes. The constructor configures the port from the
 * settings and hooks the receive handler, and F_otworzPort then opens it. Each run of characters
 * ending in CR is raised through OdczytanoTowar. If port setup throws, the port stays null and
 * F_otworzPort returns false.
 */
using Forest.Urzadzenia.ObiektyUstawien;
using System;
using System.IO.Ports;
using System.Text;

namespace Forest.Urzadzenia
{
	public class CztynikRS
	{
		public delegate void DelegatOdczytanoTowar(string kod);
		public event DelegatOdczytanoTowar OdczytanoTowar;

		private SerialPort m_port;
		private CzytnikRSUstawienia m_ustawienia;

		public CztynikRS(CzytnikRSUstawienia ustawienia)
		{
			m_ustawienia = ustawienia;

			try
			{
				m_port = new SerialPort(ustawienia.Port);
				m_port.Parity = ustawienia.Parzystosc;
				m_port.BaudRate = ustawienia.PredkoscTransmisji;
				m_port.DataBits = ustawienia.IloscBitowDanych;
				m_port.StopBits = ustawienia.IloscBitowStopu;
				m_port.DataReceived += m_port_DataReceived;
			}
			catch (Exception)
			{
				m_port = null;
			}
		}

		private void m_port_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			StringBuilder sb = new StringBuilder();

			// ReadChar waits for data until the port's read timeout runs out, so a code split
			// across several receive events is still read through to its CR.
			char znak = (char)m_port.ReadChar();

			// An LF that followed the previous code's CR is skipped.
			if (((int)znak) == 10)
			{
				if (m_port.BytesToRead == 0)
				{
					return;
				}
				znak = (char)m_port.ReadChar();
			}

			// The CR is consumed here but is not added to the code.
			while (((int)znak) != 13)
			{
				sb.Append(znak);
				znak = (char)m_port.ReadChar();
			}

			String odczyt = sb.ToString();

			if (OdczytanoTowar != null)
			{
				OdczytanoTowar(odczyt);
			}

			// Bytes after the CR, such as a trailing LF or the next code, are handled in turn.
			if (m_port.BytesToRead > 0)
			{
				m_port_DataReceived(sender, e);
			}
		}

		public bool F_otworzPort()
		{
			if (m_port == null)
			{
				return false;
			}

			try
			{
				m_port.Open();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
