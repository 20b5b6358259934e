/*
 * Collects a problem report or a suggestion from the user and sends it to a server. The
 * constructor adapts the texts and icon to the window type. The send button validates the input,
 * builds a DaneBledu record (optionally with a memory snapshot), disables the form and starts a
 * background thread. That thread reports back through F_zakonczWysylanie, which hops to the UI
 * thread, closes the progress dialog, shows the outcome and closes the form. daneBledu and
 * wysylanieDialog are shared between the UI thread and the sending thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using MiviNor;
using Forest.Common;
using NBBClient;
using System.Threading;
using Forest.Licencje;
using zbieracz;

namespace RaportBledow {
	public partial class Form1 : Form {

		public enum TypOknaEnum {
			Blad,
			Sugestia
		}
		uint m_nbbApplicationId = 5082;

		/// <summary>
		/// Both window types clear the email and description fields set by the designer. Only Blad
		/// reloads the resource icon; Sugestia uses the system question icon.
		/// </summary>
		public Form1(TypOknaEnum typOkna) {
			InitializeComponent();
			
			this.typOkna = typOkna;
			switch ( typOkna ) {
				case TypOknaEnum.Blad:
					this.Text = Global.ApplicationName + " Raportuj Błąd";
					c_info.Text = "Jeśli wystąpiły problemy w pracy z programem " + Global.ApplicationName + " prosimy o podanie dokładnych informacji o miejscu wystąpienia błędu. Opis, razem z plikiem zawierającym techniczne informacje o błędzie, zostanie wysłany do firmy Vendoria. Żadne poufne i personalne informacje nie są gromadzone i przesyłane.";

					c_email.Text = String.Empty;
					c_opis.Text = String.Empty;

					forestLabel11.Text = "Opis błędu";
					forestLabel3.Text = "Zgłoś problem";

					this.Icon = ( (System.Drawing.Icon)( new System.ComponentModel.ComponentResourceManager( typeof( Form1 ) ).GetObject( "$this.Icon" ) ) );
					break;
				case TypOknaEnum.Sugestia:
					this.Text = Global.ApplicationName + " Zgłoś Sugestię";
					c_info.Text = "Drogi użytkowniku! Zależy nam, aby praca z programem była dla Ciebie jak najbardziej komfortowa. Jeśli brakuje Ci czegoś w programie, masz pomysł jak usprawnić jego działanie lub denerwuje Cię coś, co można ulepszyć - podziel się z nami tą wiedzą. W poniższym polu opisz swój pomysł i prześlij go nam. Jeśli chcesz, możesz podać zwrotny e-mail, na który wyślemy potwierdzenie przyjęcia zgłoszenia.";
					c_email.Text = String.Empty;
					c_opis.Text = String.Empty;

					forestLabel11.Text = "Sugestia";
					forestLabel3.Text = "Zgłoś sugestię";
					this.Icon = System.Drawing.SystemIcons.Question;
					break;
			}
		}


		/// <summary>
		/// Maps the running OS major.minor version to a platform id. For example, 6.1 gives 26, and
		/// any version not listed keeps the default of 1.
		/// </summary>
		private uint F_zwrocIDSystemu() {
			uint result = 1;
			if ( Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 1 ) {
				result = 16;
			} else if ( Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 2 ) {
				result = 21;
			} else if ( Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 0 ) {
				result = 20;
			} else if ( Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1 ) {
				result = 26;
			}
			return result;
		}

		private void c_anuluj_Click( object sender, EventArgs e ) {
			Close();
		}

		/// <summary>
		/// Returns null when F_tworzKopie reports failure, and c_ok_Click then sends the
		/// description alone.
		/// </summary>
		private Stream F_stworzKopie() {
			Kopia kopia = new Kopia();
			if ( kopia.F_tworzKopie() ) {
				return kopia.F_zapiszKopie();
			}
			return null;
		}

		/// <summary>
		/// The checks run in a fixed order: an empty description always blocks sending, but an
		/// empty email blocks it only for Blad, so suggestions may be anonymous.
		/// </summary>
		private void c_ok_Click( object sender, EventArgs e ) {

			if ( c_opis.Text == String.Empty ) {
				MessageBox.Show( typOkna == TypOknaEnum.Blad ? "Prosimy wypełnić opis błędu." : "Prosimy wypełnić treść sugestii." );
				return;
			}
			if ( c_email.Text == String.Empty && typOkna == TypOknaEnum.Blad ) {
				MessageBox.Show( "Prosimy o podanie adresu e-mail, który pozwoli nam na kontakt." );
				return;
			}

			daneBledu = new DaneBledu();
			Stream kopia = F_stworzKopie();
			if ( kopia == null ) {
				MessageBox.Show( "Z nieznanych przyczyn nie powiodło się tworzenie raportu. Zostanie wysłany sam opis błędu" );
			} else {
				// The buffer is sized to the whole stream, and Position is rewound to 0 so the
				// read starts at the beginning.
				byte[] bufor = new byte[kopia.Length];
				kopia.Position = 0;
				kopia.Read( bufor, 0, bufor.Length );
				daneBledu.memorydump = bufor;
			}
			daneBledu.description = c_opis.Text;
			daneBledu.email = c_email.Text;
			daneBledu.platformid = F_zwrocIDSystemu();
			daneBledu.programid = m_nbbApplicationId;
			daneBledu.techversion = Global.Wersja;
			daneBledu.version = NumerWersji.Aktualna.WersjaMarketingowa;
			// Disabling the form stops edits and repeat clicks while sending runs.
			// F_zakonczWysylanie re-enables it before closing.
			Enabled = false;
			F_wyslijDane();
		}

		/// <summary>
		/// The progress dialog is shown modeless and owned by this form, so the UI thread stays
		/// free while the worker thread sends daneBledu.
		/// </summary>
		private void F_wyslijDane() {
			wysylanieDialog = new WysylanieDialog();
			wysylanieDialog.Show( this );
			Thread watekWysylania = new Thread( new ThreadStart( F_watekWysylania ) );
			watekWysylania.Start();
		}

		/// <summary>
		/// Runs on the worker thread. Any status other than OK and any exception both end as Blad,
		/// so the user always gets a result message.
		/// </summary>
		private void F_watekWysylania() {
			try {
				PolaczenieZSerwerem polaczenie = new PolaczenieZSerwerem();
                ResponseStatus response = polaczenie.F_wyslijDaneBledu( daneBledu ).Status;
                if ( response == ResponseStatus.OK ) {
					F_zakonczWysylanie( StanWyslaniaEnum.Ok );
				} else {
					F_zakonczWysylanie( StanWyslaniaEnum.Blad );
				}
			} catch ( Exception ) {
				F_zakonczWysylanie( StanWyslaniaEnum.Blad );
			}
		}


		#region Koniec wątku wysyłania i komunikaty
			private delegate void ZakonczonoWysylanieDelegat( StanWyslaniaEnum stan );
			public enum StanWyslaniaEnum {
				Ok,
				Blad
			}
			/// <summary>
			/// When called from the worker thread, it re-invokes itself synchronously on the UI
			/// thread and returns. The rest then runs only on the UI thread, where touching
			/// controls is allowed.
			/// </summary>
			public void F_zakonczWysylanie( StanWyslaniaEnum stan ) {
				if ( this.InvokeRequired ) {
					ZakonczonoWysylanieDelegat deleg = new ZakonczonoWysylanieDelegat( F_zakonczWysylanie );
					this.Invoke( deleg, new Object[] { stan } );
					return;
				}
				wysylanieDialog.Close();
				if ( stan == StanWyslaniaEnum.Ok ) {
					MessageBox.Show( typOkna == TypOknaEnum.Blad ? "Raport został poprawnie wysłany. Dziękujemy za zgłoszenie." : "Sugestia została poprawnie wysłana, dziękujemy." );
				} else {
					MessageBox.Show( typOkna == TypOknaEnum.Blad ? "Nie powiodło się wysłanie raportu. Prosimy spróbować jeszcze raz." : "Nie powiodło się wysłanie sugestii. Prosimy spróbować jeszcze raz." );
				}
				// The form was disabled for the send; a disabled form ignores Close().
				Enabled = true;
				Close();
			}
		#endregion

        /// <summary>
        /// KeyPreview is enabled on the form, so Escape closes it whichever child control has
        /// focus.
        /// </summary>
        private void Form1_KeyDown( object sender, KeyEventArgs e ) {
            if ( e.KeyCode == Keys.Escape ) {
                Close();
            }
        }
    }
}
