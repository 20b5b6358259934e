/*
 * Reads weights from a scale over a serial port, or emulates one when the port setting is
 * "emulacja". F_otworzPort opens the port and F_wyslijZadanieZwazenia sends the weigh command. The
 * reply arrives in the receive handler, which extracts the number, parses it and raises
 * ZwazonoTowar with the value rounded to three places, or with null if it cannot be parsed. In
 * emulation, a background thread raises a random mass instead. Dispose closes and releases the
 * port.
 */
using Forest.Urzadzenia.ObiektyUstawien;
using System;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;

namespace Forest.Urzadzenia
{
	public class Waga : IDisposable
	{
		public delegate void DelegatZwazonoTowar(decimal? waga);
		public event DelegatZwazonoTowar ZwazonoTowar;

		private SerialPort m_port;
		private WagaUstawienia m_ustawienia;

		private bool m_emulacjaWagi;
		Random m_emulatorRandom;

		public Waga(WagaUstawienia ustawienia)
		{
			m_ustawienia = ustawienia;

			if (ustawienia.Port == "emulacja")
			{
				m_emulacjaWagi = true;
				m_emulatorRandom = new Random();
			}
			else
			{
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
		}

		private void m_port_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// The pause lets more of the reply arrive, so that ReadExisting gets it in one read.
			Thread.Sleep(250);

			bool poprawnieZwazono = true;

			String tekstZwazonyTowar = m_port.ReadExisting();

			if (tekstZwazonyTowar == null || tekstZwazonyTowar == String.Empty)
			{
				return;
			}

			// With both bounds -1, every digit, dot and comma is kept, the rest dropped and separators
			// at either end trimmed; "ST,
			// 1.250kg" gives "1,250".
			if (m_ustawienia.PoczatekDanych == -1 && m_ustawienia.KoniecDanych == -1)
			{
				String tekstObrobiony = String.Empty;

				foreach (Char znak in tekstZwazonyTowar)
				{
					if (Char.IsDigit(znak) || znak == Char.Parse(".") || znak == Char.Parse(","))
					{
						tekstObrobiony += znak;
					}
				}

				tekstObrobiony = tekstObrobiony.Trim('.', ',');

				tekstObrobiony = tekstObrobiony.Replace('.', ',');

				tekstZwazonyTowar = tekstObrobiony;

				if (tekstZwazonyTowar == String.Empty)
				{
					poprawnieZwazono = false;
				}
			}
			else
			{
				// This is the fixed-window branch. For example, with PoczatekDanych 3 and
				// KoniecDanych 8, "ST 1.250kg" gives "1.250", then "1,250", then "1,25". If the
				// reply is shorter, the length is clamped. A reply exactly PoczatekDanych long
				// yields an empty string, which fails to parse and raises null.
				if (tekstZwazonyTowar.Length < m_ustawienia.PoczatekDanych)
				{
					return;
				}

				int dlugoscZwazonegoTekstu = m_ustawienia.KoniecDanych - m_ustawienia.PoczatekDanych;

				if (tekstZwazonyTowar.Length - m_ustawienia.PoczatekDanych < dlugoscZwazonegoTekstu)
				{
					dlugoscZwazonegoTekstu = tekstZwazonyTowar.Length - m_ustawienia.PoczatekDanych;
				}

				tekstZwazonyTowar = tekstZwazonyTowar.Substring(m_ustawienia.PoczatekDanych, dlugoscZwazonegoTekstu);

				tekstZwazonyTowar = tekstZwazonyTowar.Trim();

				tekstZwazonyTowar = tekstZwazonyTowar.Replace('.', ',');

				// Trailing zeros go only after the comma swap and only with a decimal part; a whole
				// number like "100" stays "100".
				if (tekstZwazonyTowar.Contains(","))
				{
					tekstZwazonyTowar = tekstZwazonyTowar.TrimEnd('0');
				}
			}

			// When the filtered text is empty, no event is raised at all. A parse failure, by
			// contrast, raises null.
			if (poprawnieZwazono)
			{
				decimal? masaTowaru;
				// TryParse uses the current culture, so the comma form parses as a decimal
				// fraction only where comma is that culture's separator.
				if (Decimal.TryParse(tekstZwazonyTowar, out decimal w_masaTowaru))
				{
					masaTowaru = Decimal.Round(w_masaTowaru, 3);

					if (ZwazonoTowar != null)
					{
						ZwazonoTowar(masaTowaru);
					}
				}
				else
				{
					if (ZwazonoTowar != null)
					{
						ZwazonoTowar(null);
					}
				}
			}
		}

		//otwieranie portu
		public bool F_otworzPort()
		{
			if (m_emulacjaWagi) return true;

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

		#region Emulator wagi
		private void EmulujWyslanieMasy()
		{
			Thread.Sleep(100);
			// NextDouble is in [0, 1), so the mass is in [0, 5) before rounding.
			decimal wygenerowanaMasa = ((decimal)m_emulatorRandom.NextDouble() * 5);

			wygenerowanaMasa = decimal.Round(wygenerowanaMasa, 3);

			if (ZwazonoTowar != null)
			{
				ZwazonoTowar(wygenerowanaMasa);
			}
		}
		#endregion

		//wyslanie komendy do wagi
		public void F_wyslijZadanieZwazenia()
		{
			if (m_emulacjaWagi)
			{
				// The emulated reading is raised on its own thread, so it arrives asynchronously,
				// as a real reply would.
				Thread w = new Thread(EmulujWyslanieMasy);
				w.Start();
			}
			else
			{
				if (m_port.IsOpen)
				{
					// In auto mode the command has escapes such as \r unescaped. In fixed-window
					// mode it is sent as stored.
					if (m_ustawienia.PoczatekDanych == -1 && m_ustawienia.KoniecDanych == -1)
					{
						if (m_ustawienia.WysylanieSekwencyjne == false)
						{
							String komenda = Regex.Unescape(m_ustawienia.KomendaWazenia);
							// WriteLine appends the port's NewLine string after the command.
							m_port.WriteLine(komenda);
						}
						else
						{
							String komenda = Regex.Unescape(m_ustawienia.KomendaWazenia);

							// In sequential mode, characters go one at a time with 100 ms gaps,
							// and no NewLine is appended.
							for (int i = 0; i < komenda.Length; i++)
							{
								Char znak = komenda[i];
								m_port.Write(znak.ToString());
								Thread.Sleep(100);
							}
						}
					}
					else
					{
						String komenda = m_ustawienia.KomendaWazenia;
						m_port.WriteLine(komenda);
					}
				}
			}
		}

		/// <summary>
		/// In emulation the port is null, so nothing is released.
		/// </summary>
		public void Dispose()
		{
			if (m_port != null)
			{
				if (m_port.IsOpen)
				{
					m_port.Close();
				}

				m_port.Dispose();
			}
		}
	}
}
