/*
 * Runs the sales presenter's main actions and routes keyboard input on the point-of-sale screen.
 * It opens sale and return documents, produces the daily report, logs users in, refreshes cached
 * data and drives the customer display from XML templates. It also shows confirmation dialogs over
 * a greyed snapshot of the active dialog. Keyboard input takes two steps: Presenter_KeyDown sets
 * the Kontekst modifier flags, classifies the key into m_typZnaku, handles the hotkeys and sends
 * special keys on to the active dialog. Presenter_KeyPress then reads the same m_typZnaku to
 * choose between barcode handling, ordinary character input and dropping the character. Both
 * handlers share m_trybDanychPrefiksowanych, which navigation keys and a consumed barcode reset.
 */
using System;
using Forest.Common.DB;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ServiceProcess;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;
using System.Drawing.Imaging;
using Forest.Common;
using Forest.Obiekty;
using Forest.Kontrolki.Final.Inne;
using Forest.Kontrolki.Final.Logowanie;
using Forest.Kontrolki.Final.Sprzedaz;
using Forest.FormaterTekstowy;
using Forest.ParserRaportow;
using System.Globalization;
using System.Security.Principal;
using System.Text;
namespace Forest.Presenter.Base
{
    public partial class Presenter : MiviNor.ForestDialog, IPresenterInterface, System.Windows.Forms.IMessageFilter
    {
        /// <summary>
        /// Sprawdza czy użytkownik o danym loginie i haśle ma uprawnienia do dostępu do opcji
        /// magazyn w presenterze odpowiedzialnym za sprzedaż (jako odpowiedzialnym za stany magazynowe).
        /// Służy do podwyższonia uprawnień użytkownika na czas wykonywania operacji.
        /// </summary>
        /// <returns>TAK/NIE</returns>
        public bool F_sprawdzUprawnienieStanow()
        {
            // Loads every user who holds the stock permission. The false argument is passed
            // through as it is.
            List<Uzytkownik> listaUprawnionych = this.F_DBzwrocListeUzytkownikow("sos.pos.stan.magazyn",false);

            // Membership is decided by List.Contains, so it depends on Uzytkownik equality with
            // the current employee. A null current employee matches only a null entry in the list.
            if (listaUprawnionych.Contains(Kontekst.KontekstInstance.BiezacyPracownik))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only HasValue is checked, so any stored day count, zero included, blocks the
        /// workstation.
        /// </summary>
        private void F_sprawdzCzyNieZostalaPrzekroczonaAktywacja()
        {
            if (Kontekst.KontekstInstance.PrzekroczonaIloscDniBezAktywacji.HasValue)
            {
                // The blocking dialog is created and initialised once, on first use, and then
                // reused on later calls.
                if (c_przeszkodaDialog == null)
                {
                    c_przeszkodaDialog = new PrzeszkodaDialog();

                    this.F_inicjujDialog(c_przeszkodaDialog);
                }
                F_wyswietlDialog(c_przeszkodaDialog, StanDzialaniaEnum.BlokadaStanowiskaPrzeszkoda, true, null, true);
            }
        }

        /// <summary>
        /// Rozpoczyna przyjmowanie zwrotu od klienta, czyli nowy dokument zwrotu
        /// </summary>
        public void F_rozpocznijNowyDokumentZwrotu()
        {			
			// Only an exact match between the open-document count and the employee's limit blocks
			// a new return. With a limit of 3 and 3 open documents, k87 is shown. Unlike the sale
			// path, the MultiDokumenty setting is not consulted here.
			if ( Kontekst.KontekstInstance.Dokumenty.Count == Kontekst.KontekstInstance.BiezacyPracownik.MaksymalnaIloscDokumentow  )
			{
				F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k87);
			}
			else
			{
				// Listeners are notified and the outgoing document's settings are saved before the
				// new document is created. After creation, BiezacyDokument is the document that
				// gets queued.
				if (PresenterPrzedPrzelaczeniemDokumentu != null)
					PresenterPrzedPrzelaczeniemDokumentu();

				F_zapiszUstawieniaOpuszczanegoDokumentu();
				m_logikaBiznesowa.F_stworzNowyDokument();
                // The customer display shows the goods-intake template. That template is filled
                // from the new current document.
                F_wyswietlNaWyswietlaczu(WzorzecWyswietlaczaEnum.TrwaPrzyjmowanieTowarow);
				F_kolejkujDokument(Kontekst.KontekstInstance.BiezacyDokument);
        		
                if (PresenterNowyDokument != null)
        			PresenterNowyDokument( Kontekst.KontekstInstance.BiezacyDokument );

				if (ZmianaDanychNaPaneluSprzedazy != null)
					ZmianaDanychNaPaneluSprzedazy();
			}
        }

        /// <summary>
        /// Rozpoczyna przyjmowanie sprzedazy, tworzy nowy dokument.
        /// </summary>
        public void F_rozpocznijNowyDokument()
        {
            // Re-entry guard. The flag is set inside the try and cleared in the finally. This
            // return sits before the try, so a re-entrant call does not clear the discounts.
            if (m_rozpoczynanieNowegoDokumentu == true)
                return;

            try
            {
                // The flag must be up before Application.DoEvents below, because pumped key
                // messages can call this method again.
                m_rozpoczynanieNowegoDokumentu = true;

                // Refuses to open a document once the number of open documents reaches the
                // cashier's limit. With a limit of 3 and 3 open documents, k87 is shown and
                // nothing is created. The cashier's limit holds with Multidokumenty on (which
                // excludes on-line fiscalisation and saving, k81); without it one document is open.
                if ( !( Kontekst.KontekstInstance.Dokumenty.Count < (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.MultiDokumenty ? Kontekst.KontekstInstance.BiezacyPracownik.MaksymalnaIloscDokumentow : 1) ) )
                {
                    // Returning from inside the try still runs the finally, so discounts and the
                    // guard flag are reset even when the limit blocks a new document.
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k87);
                    return;
                }

                if (PresenterPrzedPrzelaczeniemDokumentu != null)
                    PresenterPrzedPrzelaczeniemDokumentu();
                 
                // DoEvents processes pending window messages here, which is why the re-entry guard
                // above is needed.
                Application.DoEvents();
                F_sprawdzCzyNieZostalaPrzekroczonaAktywacja();

                // A stale price list triggers a reload of goods with current prices and of system
                // parameters. Both flags are kept, and below they decide whether
                // PresenterOdswiezonoDane fires.
                bool pobranoCennik = F_DBczyCennikiAktualne();
                if (!pobranoCennik)
                {
                    F_DBpobierzTowaryZBiezacymiCenami(true);
                    F_DBpobierzParametrySystemu();
                }

                bool pobranoFormyPlatnosci = F_DBczyFormyPlatnosciAktualne();
                if (!pobranoFormyPlatnosci)
                    F_DBpobierzFormyPlatnosci();

                F_zapiszUstawieniaOpuszczanegoDokumentu();
                // A simplified retail invoice is the default only when both settings ask for it.
                // If Dokument reports that it is not legally allowed, k123 is shown and true is
                // passed to F_stworzNowyDokument. In every other case the parameterless overload
                // is used.
                if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokumentKontekstowy == Dokument.TypDokumentuEnum.FakturaDetaliczna && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DomyslnyDokumentUproszczony == true)
                {
                    if( Dokument.CzyFakturaUproszczonaPrawnieDopuszczona() == false )
                    {
                        Kontekst.IPresenter.F_wyswietlInformacje( Komunikaty.k123 );

                        m_logikaBiznesowa.F_stworzNowyDokument(true);
                    }
                    else
                        m_logikaBiznesowa.F_stworzNowyDokument();
                }
                else
                    m_logikaBiznesowa.F_stworzNowyDokument();

                // The new document is queued and the sale dialog is shown in the Sprzedaz state
                // before the display and listeners are updated.
                F_kolejkujDokument(Kontekst.KontekstInstance.BiezacyDokument);
                                
                F_wyswietlDialog(c_sprzedazDialog, StanDzialaniaEnum.Sprzedaz, true, null, false);
                F_wyswietlNaWyswietlaczu(WzorzecWyswietlaczaEnum.TrwaPrzyjmowanieTowarow);

                if (PresenterNowyDokument != null)
                    PresenterNowyDokument(Kontekst.KontekstInstance.BiezacyDokument);

                // The refresh event fires if either the price list or the payment forms were
                // reloaded. It stays silent only when both were already current.
                if (!(pobranoCennik && pobranoFormyPlatnosci))
                    if (PresenterOdswiezonoDane != null)
                        PresenterOdswiezonoDane();

                if (ZmianaDanychNaPaneluSprzedazy != null)
                    ZmianaDanychNaPaneluSprzedazy();
            }
            finally
            {
                // Runs on every exit from the try, including the k87 return and exceptions, so
                // each new document starts without a current discount or manual discount.
                Kontekst.KontekstInstance.BiezacyRabat = null;
                Kontekst.KontekstInstance.BiezacyRabatReczny = null;
                m_rozpoczynanieNowegoDokumentu = false;
            }
        }

        /// <summary>
        /// Rozpoczyna na nowo przyjmowanie sprzedaży, jest to zabieg celowy zastosowany w funkcji przywracania dokumentu.
        /// </summary>
        public void F_rozpocznijNowyDokumentZPrzywracania()
        {            
            // Restore path: there is no document-limit check, activation check, data refresh, sale
            // dialog or customer display update. The outgoing settings are still saved before
            // creation.
            F_zapiszUstawieniaOpuszczanegoDokumentu();
            m_logikaBiznesowa.F_stworzNowyDokument();
            F_kolejkujDokument(Kontekst.KontekstInstance.BiezacyDokument);
            if (PresenterNowyDokument != null)
                PresenterNowyDokument(Kontekst.KontekstInstance.BiezacyDokument);
        }

        /// <summary>
        /// Wykonuje raport dobowy
        /// </summary>
        public void F_wykonajRaportDobowy()
        {
            // The report is allowed in four states and only when F_czyDokumentyZakonczone confirms
            // the documents are finished. In an allowed state with unfinished documents, the else
            // branch shows k27.
            if ((StanDzialania == StanDzialaniaEnum.BlokadaStanowiskaPrzeszkoda || StanDzialania == StanDzialaniaEnum.BlokadaStanowiskaRecznaTylkoDane ||
                StanDzialania == StanDzialaniaEnum.Sprzedaz || StanDzialania == StanDzialaniaEnum.BlokadaStanowiskaPoZmianie ) &&
                F_czyDokumentyZakonczone())
            {
                // Checks the permission, and the method's name indicates it may let another user
                // log in to supply it. Without the permission, k72 is shown.
                bool uprawnienie = F_sprawdzUprawnienieLubDologuj("sprzedaz:raportdobowy");
                if (uprawnienie)
                {
                    // A false result from the fiscal report call is shown as error k76.
                    var wynik = F_FSKraportDobowy();
                    if (!wynik)
                        F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k76);
                }
                else
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k72);
            }
            else
                if (StanDzialania == StanDzialaniaEnum.StanowiskoEksploatacja)
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k75);
                else 
                    F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k27);
        }

        /// <summary>
        /// Odświeża buforowane dane na stanowisku (towary z bieżącymi cenami).
        /// </summary>
        public void F_odswiezBuforowaneDane()
        {
			// Refresh is allowed only in the Dane, Sprzedaz, BlokadaStanowiskaPoZmianie,
			// FakturaDetaliczna and Zwrot states. Any other state shows k96 and loads nothing.
			if (Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.Dane && Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.Sprzedaz && Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.BlokadaStanowiskaPoZmianie &&
				Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.FakturaDetaliczna && Kontekst.KontekstInstance.StanDzialania != StanDzialaniaEnum.Zwrot)
			{
				F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k96);
				return;
			}
			else
			{
				// The goods are reloaded with true, the same argument the new-document path uses,
				// and then listeners are told the data changed.
				this.F_DBpobierzTowaryZBiezacymiCenami(true);

				if (PresenterOdswiezonoDane != null)
					PresenterOdswiezonoDane();
			}			
        }

        /// <summary>
        /// Wykonuje operację logowania do systemu (mierzy czy dane logowania są poprawne).
        /// </summary>
        public void F_logujDoSystemu()
        {
			// The dialog's result is stored in the context even when it is null, so a failed login
			// leaves no current employee.
			Uzytkownik pracownik = c_logowanieDialog.InterfejsLogowania.F_czyDaneLogowaniaPoprawne();
			Kontekst.KontekstInstance.BiezacyPracownik = pracownik;

			if (pracownik != null)
			{
                // The re-login flag is set before the permission check and stays set when
                // permission is refused.
                m_ponowneLogowanieDoAplikacji = true;
				// The sales permission is checked by login. Without it, k28 is shown and the login
				// screen returns.
				bool mozna = this.F_DBczyJestUprawnienie(pracownik.Login, "sprzedaż", false);
				if (!mozna)
				{
					F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k28);
					F_przejdzDoLogowania();
					return;
				}

                F_sprawdzStanSesji();
			}
			else
			{
                // With Windows logon, a failure shows k36 followed by the current Windows account
                // name, starts explorer.exe and closes this form. Other logon types only show the
                // login error in the dialog.
                if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TypLogowania == Obiekty.ParametrySystemu.LogowanieTypEnum.Windows)
                {
                    F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k36 + WindowsIdentity.GetCurrent().Name);
                    System.Diagnostics.Process.Start("explorer.exe");
                    this.Close();
                }
                else
				    c_logowanieDialog.InterfejsLogowania.F_wyswietlBladLogowania();
			}
        }

        /// <summary>
        /// Wyświetla dialog wydruku ostatniego dokumentu na ekranie
        /// </summary>
        /// <param name="komunikat">Komunikat wyświetlany
        /// </param>
        /// <returns>typ wyliczeiniowy RezultatEnum
        /// </returns>
        private WydrukOstatniegoDokumentuDialog.RezultatEnum F_wyswietlDialogWydrukOstatniegoDokumentu(string komunikat)
        {

            // A dialog that is already on screen is not shown again. The caller receives
            // DialogWyswietlony instead of a user answer.
            if (c_wydrukOstatniegoDokumentuDialog.DialogAktualnieWyswietlony)
                return WydrukOstatniegoDokumentuDialog.RezultatEnum.DialogWyswietlony;

            // A snapshot of the active dialog is greyed and set as the backdrop of the dialog
            // being shown.
            Bitmap aktualnaKanwa = this.F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
            aktualnaKanwa = MiviNor.Funkcje.F_wyszarzObraz(aktualnaKanwa);
            c_wydrukOstatniegoDokumentuDialog.ZdjecieDialogu = aktualnaKanwa;

            c_wydrukOstatniegoDokumentuDialog.F_przypiszKomunikat(komunikat);

            F_wyswietlDialog(c_wydrukOstatniegoDokumentuDialog, true, null, true);

            // The result is read from the dialog after F_wyswietlDialog returns.
            return c_wydrukOstatniegoDokumentuDialog.Rezultat;
        }

        /// <summary>
        /// Wyświetla dialog Potwierdzenia na ekranie
        /// </summary>
        /// <param name="komunikat">Komunikat wyświetlany
        /// </param>
        /// <returns>typ wyliczeiniowy RezultatEnum Tak/Nie/DialogWyswietlony
        /// </returns>
        public Boolean F_wyswietlDialogTakNie(string komunikat)
        {
            // Every result other than Tak gives false, including DialogWyswietlony when a
            // confirmation is already open.
            PotwierdzenieDialog.RezultatEnum rezultat = F_wyswietlDialogPotwierdzenia(komunikat);
            if (rezultat == PotwierdzenieDialog.RezultatEnum.Tak)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Wyświetla dialog Potwierdzenia na ekranie
        /// </summary>
        /// <param name="komunikat">Komunikat wyświetlany
        /// </param>
        /// <returns>typ wyliczeiniowy RezultatEnum Tak/Nie/DialogWyswientlony
        /// </returns>
        private PotwierdzenieDialog.RezultatEnum F_wyswietlDialogPotwierdzenia(string komunikat)
        {

            // Uses the same snapshot, grey and show sequence as the last-document print dialog,
            // applied to the confirmation dialog.
            if (c_potwierdzenieDialog.DialogAktualnieWyswietlony)
                return PotwierdzenieDialog.RezultatEnum.DialogWyswietlony;

            Bitmap aktualnaKanwa = this.F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
            aktualnaKanwa = MiviNor.Funkcje.F_wyszarzObraz(aktualnaKanwa);
            c_potwierdzenieDialog.ZdjecieDialogu = aktualnaKanwa;

            c_potwierdzenieDialog.F_przypiszKomunikat(komunikat);

            bool czyZablokowalSie = F_wyswietlDialog(c_potwierdzenieDialog, true, null, true);
            
            return c_potwierdzenieDialog.Rezultat;
        }

        /// <summary>
        /// Wyświetla dialog Potwierdzenia na ekranie
        /// </summary>
        /// <param name="komunikat">Komunikat wyświetlany
        /// </param>
        /// <returns>typ wyliczeiniowy RezultatEnum Tak/Nie/DialogWyswientlony
        /// </returns>
        private BladFiskalizacjiDialog.RezultatEnum F_wyswietlDialogBladFiskalizacj(string komunikat)
        {

            // Same pattern for the fiscalisation error dialog. A second request while it is open
            // returns DialogWyswietlony.
            if (c_bladFiskalizacjiDialog.DialogAktualnieWyswietlony)
                return BladFiskalizacjiDialog.RezultatEnum.DialogWyswietlony;

            Bitmap aktualnaKanwa = this.F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
            aktualnaKanwa = MiviNor.Funkcje.F_wyszarzObraz(aktualnaKanwa);
            c_bladFiskalizacjiDialog.ZdjecieDialogu = aktualnaKanwa;

            c_bladFiskalizacjiDialog.F_przypiszKomunikat(komunikat);

            bool czyZablokowalSie = F_wyswietlDialog(c_bladFiskalizacjiDialog, true, null, true);

            return c_bladFiskalizacjiDialog.Rezultat;
        }

        /// <summary>
        /// Wysyła zadanie odczytu masy do wagi (szalki elektronicznej), jeżeli szalka nie jest podłączona wyświetla komunikat.
        /// </summary>
        public void F_wyslijZadanieOdczytuMasy()
        {
            // With no scale configured, k60 is shown. Otherwise a weighing request is sent to the
            // scale and the terminal beeps.
            if (Urzadzenia.Urzadzenia.Waga != null)
            {
                Urzadzenia.Urzadzenia.Waga.F_wyslijZadanieZwazenia();
                Kontekst.F_beep();
            }
            else
            {
                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k60);
            }
        }

        /// <summary>
        /// Aktualizuje kontrahenta w dokumencie o podanym identyfikatorze
        /// </summary>
        /// <param name="dokId"></param>
        public void F_aktualizujKontrahentaDokumentu(int dokId, int khId)
        {
            // The Wynik filled by the business logic stays local, and the method returns nothing.
            Wynik wynikOperacji = new Wynik();
            m_logikaBiznesowa.F_aktualizujOdbiorceDokumentu(dokId, khId, out wynikOperacji);
        }
		
		/// <summary>
		/// Reads the file line by line. AppendLine ends every line, the last one included, with
		/// Environment.NewLine.
		/// </summary>
		private string F_odczytajPlik(string sciezka)
        {
            StreamReader fileStream = new StreamReader(sciezka);
            StringBuilder odczytanePliki = new StringBuilder();

            string wiersz = null;
            while ((wiersz = fileStream.ReadLine()) != null)
            {
                odczytanePliki.AppendLine(wiersz);
            }
			fileStream.Close();
            return odczytanePliki.ToString();
        }

		/// <summary>
		/// Each enum value maps to a file named after the value under the Wyswietlacz folder. The
		/// first missing file gives false.
		/// </summary>
		private bool F_czyIstniejaWszystkieWzorce()
		{
			foreach ( int id in Enum.GetValues( typeof( WzorzecWyswietlaczaEnum ) ) )
			{
				FileInfo fi = new FileInfo(Global.CommonApplicationDataDirectory + @"Wyswietlacz\" + 
											((WzorzecWyswietlaczaEnum)id).ToString() +".xml");

				if (!fi.Exists)
					return false;
			}
			return true;
		}

        /// <summary>
        /// The display is updated only if a display device exists and the template file exists.
        /// Otherwise the call returns silently. The template text is filled with the parameters
        /// below, parsed to XML, drawn as text and sent to the device as a string.
        /// </summary>
        public void F_wyswietlNaWyswietlaczu(WzorzecWyswietlaczaEnum wzorzec, List<object> obiekty = null)
        {
            if (Urzadzenia.Urzadzenia.Wyswietlacz == null)
                return;

            FileInfo fi = new FileInfo(Global.CommonApplicationDataDirectory + @"Wyswietlacz\" + wzorzec.ToString() + ".xml");

            if (!fi.Exists)
                return;

            string wzorzecString = F_odczytajPlik(fi.FullName);
            
            Dictionary<string, object> parametry = new Dictionary<string, object>();

            switch (wzorzec)
            {
				// The NASLUCH and Wejscie templates receive the same two values, company and
				// application name.
				case WzorzecWyswietlaczaEnum.NASLUCH:
					parametry["firma"] = Global.Firma;
            	    parametry["nazwa"] = Global.ApplicationName;
            	    break;

				case WzorzecWyswietlaczaEnum.Wejscie:
					parametry["firma"] = Global.Firma;
            	    parametry["nazwa"] = Global.ApplicationName;
            	    break;
				
				case WzorzecWyswietlaczaEnum.WybranyKlient:
					// With no client selected, nothing is displayed.
					if (Kontekst.KontekstInstance.BiezacyKlient == null)
						return;
					parametry["Podmiot"] = Kontekst.KontekstInstance.BiezacyKlient;
            	    break;
				
				case WzorzecWyswietlaczaEnum.TrwaPrzyjmowanieTowarow:
					parametry["Dokument"] = Kontekst.KontekstInstance.BiezacyDokument;
            	    break;

                case WzorzecWyswietlaczaEnum.Pracownik:
                    Uzytkownik uzyt = Kontekst.KontekstInstance.BiezacyPracownik;
            	    if (uzyt == null)
            	        return;

            	    // First name and surname are joined by one space, and an empty first name
            	    // gives just the surname. A null first name is not equal to String.Empty, so
            	    // it produces a leading space.
            	    string imieZNazwiskiem = uzyt.Imie;
            	    if (imieZNazwiskiem != String.Empty)
            	        imieZNazwiskiem += " ";
            	    imieZNazwiskiem += uzyt.Nazwisko;
            	    parametry["ImieZNazwiskiem"] = imieZNazwiskiem;
            	    break;
                
				case WzorzecWyswietlaczaEnum.DodanoPozycje:
            	    Dokument dokNowa = Kontekst.KontekstInstance.BiezacyDokument;
					// The template expects the caller to pass the added position as the first
					// element of obiekty.
					Pozycja pozycjaDodana = (Pozycja)obiekty[0];
					parametry["Pozycja"] = pozycjaDodana;

            	    string cenaZIloscia;
            	        // Quantity and unit are joined with no space, then a space and the gross
            	        // price follow. A quantity of 2, unit "kg" and price 3.50 give "2kg 3.50",
            	        // formatted by the current culture.
            	        cenaZIloscia = pozycjaDodana.Ilosc + pozycjaDodana.Towar.JednostkaMiary.Jednostka + " " + pozycjaDodana.Towar.CenaBrutto.ToString();

            	    parametry["CenaZIloscia"] = cenaZIloscia;
            	    parametry["Dokument"] = Kontekst.KontekstInstance.BiezacyDokument;
            	    break;
                
				case WzorzecWyswietlaczaEnum.TrwaPrzyjmowanieDokumentuZwrotuZwrotu:
            	    parametry["Dokument"] = Kontekst.KontekstInstance.BiezacyDokument;
            	    break;
                
				case WzorzecWyswietlaczaEnum.WyswietleniePozycji:
            	    parametry["Dokument"] = Kontekst.KontekstInstance.BiezacyDokument;
            	    break;
                
				case WzorzecWyswietlaczaEnum.ZakonczonoPrzyjmowanieDokumentuZwrotu:
            	    parametry["Dokument"] = Kontekst.KontekstInstance.BiezacyDokument;
					// Change is taken from a payment with a negative amount, and the last such
					// payment in the list wins. An amount of -5.00 shows as 5.00.
					FormaPlatnosci formaPlatnosciOResztaDok = null;
					foreach (FormaPlatnosci fp in Kontekst.KontekstInstance.BiezacyDokument.FormyPlatnosci)
					{
						if (fp.Kwota < 0)
							formaPlatnosciOResztaDok = fp;
					}

					if (formaPlatnosciOResztaDok != null)
						parametry["reszta"] = -formaPlatnosciOResztaDok.Kwota;
					else
					{
						// With no negative payment, zero is formatted with two decimals and the
						// current culture's decimal separator, for example "0.00" or "0,00". This
						// branch stores a string, while the other stores a number.
						NumberFormatInfo nfi = new NumberFormatInfo();
						nfi.NumberDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
						nfi.NumberDecimalDigits = 2;
						string resztaZero = 0.ToString("N", nfi);
						parametry["reszta"] = resztaZero;
					}
					break;
            }

			// The default parsing engine is given the parameters and substitutes them into the
			// template. Its output must be well-formed XML, because XmlDocument.LoadXml throws
			// otherwise.
			var silnik = SilnikParsujacy.F_ZwrocDomyslnySilnikParsujacy(parametry);

			var sparsowanyWzorzec = silnik.F_ParsujDokument( wzorzecString );

			var xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(sparsowanyWzorzec);

			// The root element is turned into a text document and drawn into a GrafikaTekstowa2
			// buffer. The buffer's string form is what the display receives.
			var doc = DokumentTekstowy.F_LadujZWezlaXML(xmlDoc.DocumentElement);

            var buffer2 = new GrafikaTekstowa2();
            doc.F_Rysuj(buffer2);
            var writer = buffer2.F_JakoString();

            Urzadzenia.Urzadzenia.Wyswietlacz.F_wyswietlDane(writer);
        }		

        /// <summary>
        /// The static GraOdpalona flag keeps a second instance from opening while one is running.
        /// </summary>
        private void F_odpalGre()
        {
            if (Game.GraOdpalona)
                return;

            Game game = new Game();
            F_wyswietlDialog(game, true, null, true);
        }

        /// <summary>
        /// Later checks overwrite earlier ones. Letters, OEM punctuation and the numpad operators
        /// end up as Litera even after the Specjalny default. Function keys, arrows, Enter, Delete,
        /// PageUp/PageDown (Prior/Next), Insert, Home and End count as Ruchowy.
        /// </summary>
        private void F_okreslTypZnaku(KeyEventArgs e)
        {
            if ((e.KeyCode >= Keys.F1 && e.KeyCode <= Keys.F24) ||
                e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Return || e.KeyCode == Keys.Delete || e.KeyCode == Keys.Next || e.KeyCode == Keys.Prior ||
                e.KeyCode == Keys.Insert || e.KeyCode == Keys.Home || e.KeyCode == Keys.End)
            {
                m_typZnaku = TypZnakuEnum.Ruchowy;
            }
            else
            {
                if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9 )
                {
                    // Only Shift alone turns a top-row digit into a letter, as in Shift+1. Shift
                    // combined with another modifier leaves it a digit.
                    if (ModifierKeys == Keys.Shift)
                        m_typZnaku = TypZnakuEnum.Litera;
                    else
                        m_typZnaku = TypZnakuEnum.Cyfra;
                }
                else
                {
                    if (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9 )
                        m_typZnaku = TypZnakuEnum.Cyfra;
                    else
                        m_typZnaku = TypZnakuEnum.Specjalny;
                }
                if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z )
                    m_typZnaku = TypZnakuEnum.Litera;
                
                // The OemSemicolon to Oemtilde range covers the standard punctuation keys, which
                // are classified as Litera so that KeyPress types them as characters.
                if ((e.KeyCode >= Keys.OemSemicolon && e.KeyCode <= Keys.Oemtilde) ||
                    e.KeyCode == Keys.OemPipe || e.KeyCode == Keys.OemQuotes || e.KeyCode == Keys.Add ||
                    e.KeyCode == Keys.Subtract || e.KeyCode == Keys.Divide || e.KeyCode == Keys.Multiply || e.KeyCode == Keys.Decimal)
                    m_typZnaku = TypZnakuEnum.Litera;
            }
        }
        
        #region Zdarzenia KeyDown, KeyUp

        /// <summary>
        /// Handles every key. Modifier flags are cleared and recomputed on each press. e.Modifiers
        /// is compared for equality, so Ctrl+Shift sets neither the Shift nor the Control flag.
        /// </summary>
        private void Presenter_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            m_obsluzonoZnakKoduKreskowego = false;

            Kontekst.WcisnietyShift = false;
            Kontekst.WcisnietyControl = false;
            Kontekst.WcisnietyAlt = false;
            Kontekst.WcisnietyPrawyAlt = false;

            // Ctrl+Alt together is treated as the right Alt key, which is how AltGr reaches
            // Windows Forms.
            if (ModifierKeys == (Keys.Control | Keys.Alt))
                Kontekst.WcisnietyPrawyAlt = true;

            if (e.Modifiers == Keys.Shift)
                Kontekst.WcisnietyShift = true;
            if (e.Modifiers == Keys.Control)
                Kontekst.WcisnietyControl = true;
            if (e.Modifiers == Keys.Alt)
                Kontekst.WcisnietyAlt = true;

            // While data is being loaded, keys are ignored after the modifier flags are updated.
            if (Kontekst.KontekstInstance.TrwaPobieranieDanych != 0)
                return;

            if (e.KeyCode == Keys.D && Kontekst.WcisnietyAlt)
            {
                c_aktywnyDialog.F_obsluzZnakSpecjalnyDown(Keys.D);
                return;
            }

            // Paste replays the clipboard text character by character through KeyPress. m_typZnaku
            // is forced to Litera so that KeyPress's special-key filter does not drop the pasted
            // characters.
            if (e.KeyCode == Keys.V && Kontekst.WcisnietyControl)
            {
                string tekstSchowka = Clipboard.GetText();
                if (tekstSchowka != null)
                {
                    foreach (char znak in tekstSchowka)
                    {
                        m_typZnaku = TypZnakuEnum.Litera;
                        Presenter_KeyPress(this, new KeyPressEventArgs(znak));
                    }
                }
                return;
            }

            if (StanDzialania == StanDzialaniaEnum.BlokadaStanowiska && e.KeyCode == Keys.G && Kontekst.WcisnietyControl)
            {
                F_odpalGre();
                return;
            }

            F_okreslTypZnaku(e);

            // Unmodified letters and digits stop here and are handled by KeyPress. Special and
            // navigation keys, and any key pressed with a modifier, continue to the hotkeys.
            if (!(m_typZnaku == TypZnakuEnum.Specjalny || m_typZnaku == TypZnakuEnum.Ruchowy || Kontekst.WcisnietyControl || Kontekst.WcisnietyAlt || Kontekst.WcisnietyPrawyAlt || Kontekst.WcisnietyShift))
                return;
            
            // Any navigation key except Enter ends prefixed-data input.
            if (m_typZnaku == TypZnakuEnum.Ruchowy && e.KeyCode != Keys.Return)
                m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Brak;

            Kontekst.Dymek.F_wylaczDymek();

            Keys klawiszDoPrzekazania = e.KeyCode;

            // The hotkeys form one else-if chain, so only the first match runs. Alt+F4 closes the
            // application only after the user answers Tak to k74.
            if (e.KeyCode == Keys.F4 && e.Alt == true)
            {
                if (F_wyswietlDialogPotwierdzenia(Komunikaty.k74) == PotwierdzenieDialog.RezultatEnum.Tak)
                    F_zamknijAplikacje(true);
            }
            else    
                //F8 na przycisku z klawiatury
            if (e.KeyCode == Keys.F8 && e.Alt == true)
                F_wyswietlPozycjeDoStorno();
            else
                //CTRL+F4
            if (e.KeyCode == Keys.F4 && e.Control == true)
                    F_wylogujZeZmiany();
            else
                //ALT+F5
            if (e.KeyCode == Keys.F5 && e.Alt == true)
                    F_odswiezBuforowaneDane();
           else
                //CTRL+F5
            if (e.KeyCode == Keys.F5 && e.Control == true)
                F_otworzSzuflade(true, true, true);
            else
                //PAUSE
            if (e.KeyCode == Keys.Pause)
                F_blokujStanowisko();
            else
                //CTRL+P            
            if (e.KeyCode == Keys.P && e.Control == true)
                F_WydrukOstatniegoDokumentuCzyFiskalizowac();            
            else
                //ALT+M, minimalizuj
            if (e.KeyCode == Keys.M && e.Alt == true)            
                F_minimalizuj();
            else
                //ALT+Y, usun wszystko
            if (e.KeyCode == Keys.Y && e.Alt == true)
            {
                // Besides removing all discounts, an open menu dialog is closed.
                F_usunWszystkieRabaty();

                if( c_menuDialog != null )
                    c_menuDialog.F_zamknijDialog();
            }
            else
                //RAPORT DOBOWY CTRL+R            
            if (e.KeyCode == Keys.R && e.Control == true)
                F_wykonajRaportDobowy();            
            else
                //CTRL+K
            if (e.KeyCode == Keys.K && e.Control == true)
                F_przewidywanyStanKasy();
            else
                //CTRL+F8
            if (e.KeyCode == Keys.F8 &&  e.Control==true)
                F_wprowadzPobranieKasoweUjemne();
            else            
                //CTRL+F7
            if (e.KeyCode == Keys.F7 && e.Control == true)
                F_wprowadzPobranieKasoweDodatnie();
            else
                //CTRL+M
                if (e.KeyCode == Keys.M && e.Control == true)
                F_zamknijZmiane();
            else
                    //CTRL+X
                if (e.KeyCode == Keys.X && e.Control == true && e.Alt == false)
                {

                    // An active menu is closed first. Cancellation then depends on the state: a
                    // return, a retail invoice, or otherwise the current document. The first two
                    // show k57.
                    if (c_aktywnyDialog == c_menuDialog)
                    { 
                        dialog_Closing(c_menuDialog);
                        c_menuDialog.F_zamknijDialog();
                    }

                if (Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.Zwrot)
                    c_zwrotDialog.F_anulujWystawianieZwrotu(Komunikaty.k57);
                else
					if (Kontekst.KontekstInstance.StanDzialania == StanDzialaniaEnum.FakturaDetaliczna)
                        c_detalicznaDialog.F_anulujWystawianieFakturyDetalicznej(Komunikaty.k57);
					else
                        F_anulujuBiezacyDokument();
                }
				else
                if (m_trybDanychPrefiksowanych == TrybDanychPrefiksowanychEnum.Brak)
                c_aktywnyDialog.F_obsluzZnakSpecjalnyDown(klawiszDoPrzekazania);
        }

        

        /// <summary>
        /// Receives characters after KeyDown, relying on the m_typZnaku set there. Clipboard paste
        /// also calls it directly.
        /// </summary>
        private void Presenter_KeyPress(object sender, KeyPressEventArgs e)        
        {
            e.Handled = true;
            char znak = e.KeyChar;

            // Character 3 comes from Ctrl+C and is ignored.
            if (znak == 3 /* ctrl+c */)
                return;

            // By De Morgan, this is true when the state is Sprzedaz, Dane, StanowiskoEksploatacja,
            // PrzyjmowanieParagonu, Zwrot, PrzyjmowaniePaniedzialku, BlokadaStanowiskaPrzeszkoda
            // or BlokadaStanowiskaRecznaTylkoDane. Barcode detection runs only in those states.
            if (!(StanDzialania != StanDzialaniaEnum.Sprzedaz && StanDzialania != StanDzialaniaEnum.Dane
                && StanDzialania != StanDzialaniaEnum.StanowiskoEksploatacja && StanDzialania != StanDzialaniaEnum.PrzyjmowanieParagonu 
                && StanDzialania != StanDzialaniaEnum.Zwrot && StanDzialania != StanDzialaniaEnum.PrzyjmowaniePaniedzialku &&
                StanDzialania != StanDzialaniaEnum.BlokadaStanowiskaPrzeszkoda) || StanDzialania == StanDzialaniaEnum.BlokadaStanowiskaRecznaTylkoDane)
            {
                // Barcode detection runs before the data-loading check, so scanner input is still
                // processed during a load. A consumed character never reaches the ordinary
                // character handler.
                m_obsluzonoZnakKoduKreskowego = F_obsluzKodKreskowy(znak.ToString());
            
                if (m_obsluzonoZnakKoduKreskowego == true)
                {
                    if (c_aktywnyDialog is IObslugujeKodyKreskowe)
                    {
                        bool obsluzonoZnakKodKreskowe = ((IObslugujeKodyKreskowe)c_aktywnyDialog).F_obsluzZnakKoduKreskowego(znak);
                        
                        // When the dialog accepts the barcode character, prefixed input and the
                        // collected string m_wprowadzonyCiag are reset.
                        if (obsluzonoZnakKodKreskowe == true)
                        {
                            m_trybDanychPrefiksowanych = TrybDanychPrefiksowanychEnum.Brak;
                            m_wprowadzonyCiag = "";
                        }
                    }
                    return;
                }    
            }            
            
            if (Kontekst.KontekstInstance.TrwaPobieranieDanych != 0)
                return;

            // Backspace is handled by calling KeyUp with Keys.Back and a null sender.
            if (znak == (char)Keys.Back)
			{
                Presenter_KeyUp(null, new KeyEventArgs(Keys.Back));
			}
            else
                if (c_aktywnyDialog is DefiniowaniePolaczeniaDialog && e.KeyChar == '\\')
                {
                    c_aktywnyDialog.F_obsluzZnakZwykly(e.KeyChar);
                }
                else
                {
                    // Characters from keys that KeyDown classified as special or navigation are
                    // dropped, except the space, because KeyDown already acted on those keys.
                    if ((m_typZnaku == TypZnakuEnum.Specjalny || m_typZnaku == TypZnakuEnum.Ruchowy) && e.KeyChar != ' ')
                        return;
                                    
                    c_aktywnyDialog.F_obsluzZnakZwykly(znak);
                }                     
        }

        #endregion
    }
}
