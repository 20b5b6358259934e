using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Forest
{
	/// <summary>
	/// Forma służy do testownia obsługi kontrolek w trybie dotyku
	/// </summary>
	public partial class FormaTestowa : Form
	{
		#region Zmienne lokalne
		/// <summary>
		/// Ustawia forme jako aktywną przez co nie nastąpi uruchomienie formy głównej
		/// </summary>
		private static Boolean m_formaAktywna = false;
		public static Boolean FormaAktywna
		{
			get { return m_formaAktywna; }
			set { m_formaAktywna = value; }
		}

		/// <summary>
		/// ASCII gives one byte per character, so "aaaa" and "bbbb" are four bytes each.
		/// </summary>
		Encoding enc = Encoding.ASCII;
		System.IO.FileStream ff = null;

		#endregion


		#region Publiczne
		/// <summary>
		/// Konstruktor
		/// </summary>
		public FormaTestowa()
		{
			InitializeComponent();
			// Włączaj funckję podświetlania przycisków dotykowych
			MiviNor.KontrolkiUstawienia.InterfejsDotykowy = true;

			// uruchamiaj klawiaturę ekranową chociaż w trybie desktop
			Obiekty.Kontekst.IPresenter = new Presenter.Base.Presenter();
		}

		#endregion


		#region Zdarzenia formy

		private void forestPanel1_MouseDown(object sender, MouseEventArgs e)
		{
			Obiekty.Kontekst.IPresenter.F_wprowadzZKlawiaturyEkranowej("Ilość", "2222", 2, true, forestPanel1, false);
			// wygaszenie podświetlenia po wywołaniu klawiatury ekranowej
			((MiviNor.ForestPanel)sender).F_wylaczPodswietlenieDotykowe();
		}

		private void forestButton1_Click(object sender, EventArgs e)
		{
			xxx.Stan = MiviNor.ForestTextBoxMulti.StanEnum.Karetka;
			forestTextBox1.Stan = MiviNor.ForestTextBox.StanEnum.Karetka;
		}

		private void forestButton4_Click(object sender, EventArgs e)
		{
			// Only xxx goes back to inactive; forestTextBox1 stays active after forestButton1.
			xxx.Stan = MiviNor.ForestTextBoxMulti.StanEnum.Brak;
		}

		private void forestButton5_Click(object sender, EventArgs e)
		{
			xxx.Text += " dfdfff";
		}

		private string MEval(Match m)
		{			
			// Group 1 is read as hexadecimal, so "41" gives "A"; a non-hex group throws
			// FormatException.
			return ((char)int.Parse(m.Groups[1].Value, System.Globalization.NumberStyles.HexNumber)).ToString();
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// Closed before the message box, so the file is not held open while the dialog waits;
			// a missing file throws here.
			System.IO.StreamReader sr = new System.IO.StreamReader(@"C:\xxxxx.txt");
			string aaa = sr.ReadToEnd();
			sr.Close();
			MessageBox.Show(aaa);
		}

		private void button2_Click(object sender, EventArgs e)
		{
			// OpenOrCreate keeps existing content, so only the first four bytes change; a file
			// holding "xyz123" ends as "bbbb23".
			ff = new System.IO.FileStream(@"C:\xxxxx.txt", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
			byte[] data1 = enc.GetBytes(@"aaaa");
			byte[] data2 = enc.GetBytes(@"bbbb");

			// Put the byte array into the file. When you write to a file, the data will start 
			// at the current position of the file's internal pointer.
			ff.Write(data1, 0, data1.Length);

			// Move the pointer back to the beginning of the file.
			ff.Position = 0;

			// Overwrite the first data1.Length bytes of the file.
			ff.Write(data2, 0, data1.Length);

			ff.Close();
		}

		#endregion
	}
}
