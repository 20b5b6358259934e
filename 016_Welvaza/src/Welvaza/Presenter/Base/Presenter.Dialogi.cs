/*
 * Creates the presenter's dialogs at start-up and shows them over the presenter. Shown dialogs are
 * kept in the m_dialogi list, and its last entry is treated as the dialog on top. F_inicjujDialogi
 * creates each dialog once and reports start-up progress from 20 to 90 through TrwaUruchamianie,
 * and later showings reuse these instances. Showing a dialog goes through the private
 * F_wyswietlDialog, which adds the dialog to the list and makes it c_aktywnyDialog. It also
 * attaches the keyboard, closing and activation handlers once and shows the dialog modally or not.
 * Key events raised on a dialog are passed on to the presenter's own key handlers, so the
 * presenter still receives keys while a dialog has focus.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Forest.Kontrolki.Final.Logowanie;
using Forest.Kontrolki.Final.Inne;
using Forest.Kontrolki.Final.Bilans;
using MiviNor;
using Forest.Wydruki;
using Forest.Obiekty;
using Forest.Urzadzenia;
using Forest.Common;
using System.Data.SqlClient;
using Forest.LogikaBiznesowa;
using Forest.ParserRaportow;
using Forest.Kontrolki.Final.Sprzedaz;
using System.Diagnostics.Contracts;

namespace Forest.Presenter.Base
{
    /// <summary>
    /// Czesc kod odpowiedzialny za przechwytywanie klawiszy itp.
    /// </summary>
    public partial class Presenter
    {
        /// <summary>
        /// Layout is suspended while the dialogs are created and resumed at the end, so the form
        /// does not lay itself out after each one. Unlike the others, c_bladDialog and
        /// c_pobieranieDialog are created here without being passed to F_inicjujDialog.
        /// </summary>
        private void F_inicjujDialogi()
        {
            TrwaUruchamianie(20);
            SuspendLayout();
            c_bladDialog = new BladDialog();
            m_klawiaturaAlfanumeryczna = new KlawiaturaAlfanumeryczna();
            F_inicjujDialog(m_klawiaturaAlfanumeryczna);

            TrwaUruchamianie(30);
            m_klawiaturaNumeryczna = new KlawiaturaNumeryczna();
            F_inicjujDialog(m_klawiaturaNumeryczna);

            TrwaUruchamianie(40);
            #region inicjujemy okienka

            c_pobieranieDialog = new PobieranieDialog();


            c_logowanieDialog = new LogowanieDialog();
            F_inicjujDialog(c_logowanieDialog);

            c_rabatKoncowyDialog = new RabatKoncowyDokumentu();
            F_inicjujDialog(c_rabatKoncowyDialog);
            
            c_dologowanieDialog = new DologowanieDialog();
            F_inicjujDialog(c_dologowanieDialog);
            
            TrwaUruchamianie(50);

            c_blokadaDialog = new BlokadaDialog2();
            F_inicjujDialog(c_blokadaDialog);

            c_bilansOtwarciaDialog = new BilansOtwarciaDialog();
            F_inicjujDialog(c_bilansOtwarciaDialog);
            
            c_bilansZamknieciaDialog = new BilansZamknieciaDialog();
            F_inicjujDialog(c_bilansZamknieciaDialog);
            TrwaUruchamianie(60);

            c_pobranieDodatnieDialog = new PobranieDodatnieDialog();
            F_inicjujDialog(c_pobranieDodatnieDialog);

            c_wydrukOstatniegoDokumentuDialog = new WydrukOstatniegoDokumentuDialog();
            F_inicjujDialog(c_wydrukOstatniegoDokumentuDialog);

            c_potwierdzenieDialog = new PotwierdzenieDialog();
            F_inicjujDialog(c_potwierdzenieDialog);

            c_bladFiskalizacjiDialog = new BladFiskalizacjiDialog();
            F_inicjujDialog(c_bladFiskalizacjiDialog);

            c_iloscDialog = new IloscDialog();
            F_inicjujDialog(c_iloscDialog);

            c_cenaDialog = new CenaDialog();
            F_inicjujDialog(c_cenaDialog);

            TrwaUruchamianie(70);

            c_pobranieUjemneDialog = new PobranieUjemneDialog();
            F_inicjujDialog(c_pobranieUjemneDialog);

            

            c_sprzedazDialog = new SprzedazDialog();
            F_inicjujDialog(c_sprzedazDialog);

            c_zwrotDialog = new ZwrotDialog();
            F_inicjujDialog(c_zwrotDialog);

            c_detalicznaDialog = new DetalicznaDialog();
            F_inicjujDialog(c_detalicznaDialog);
            #endregion
            TrwaUruchamianie(80);
            ResumeLayout();
            TrwaUruchamianie(90);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
        }

        /// <summary>
        /// These forwarders are attached to each dialog in F_wyswietlDialog on its first showing.
        /// </summary>
        void DialogKeyPress(object sender, KeyPressEventArgs e)
        {
            Presenter_KeyPress(sender, e);
        }

        void DialogKeyDown(object sender, KeyEventArgs e)
        {
            Presenter_KeyDown(sender, e);
        }

        void DialogKeyUp(object sender, KeyEventArgs e)
        {
            Presenter_KeyUp(sender, e);
        }



        /// <summary>
        /// Marks the dialog as having changed the operating state and stores the new state in the
        /// shared context before the dialog is shown, so the state is already set while the dialog
        /// is open. The bool returned by the core overload is dropped.
        /// </summary>
        private void F_wyswietlDialog(ForestDialog dialog, StanDzialaniaEnum stanDzialania, bool pelnyEkran, Nullable<Point> lokalizacja, bool modalny)
        {
            dialog.ZmienilStanDzialnia = true;
            Kontekst.KontekstInstance.StanDzialania = stanDzialania;
            F_wyswietlDialog(dialog, pelnyEkran, lokalizacja, modalny);
        }

        /// <summary>
        /// Wyswietla dialog w tym presenterze
        /// </summary>
        /// <param name="dialog">Dialog jaki chcemy wyświetlić</param>
        public void F_wyswietlDialog(Control dialog,bool pelnyEkran,Nullable<Point> lokalizacja)
        {
            // Controls that are not a WelvazaDialog are ignored without any message. Dialogs
            // shown through here are always modal.
            if (!(dialog is ForestDialog)) return;
            ForestDialog welvazaDialog = (ForestDialog)dialog;
            F_wyswietlDialog(welvazaDialog, pelnyEkran, lokalizacja, true);
        }

        /// <summary>
        /// Returns false without showing anything when a modal request targets the dialog already
        /// on top of the list or a dialog already displayed; otherwise returns true after showing
        /// it. For a modal dialog the call returns only after the dialog closes.
        /// </summary>
        private bool F_wyswietlDialog(ForestDialog dialog,bool pelnyEkran,Nullable<Point> lokalizacja,bool modalny)
        {
            bool dialogNaWierzchu = false;
            // dialogNaWierzchu means the dialog is already on top of the stack, so it is made visible
            // again instead of shown anew.
            if (m_dialogi.Count > 0)
            {
                if (dialog == m_dialogi[m_dialogi.Count - 1])
                {
                    dialogNaWierzchu = true;
                }
            }
             
            if (dialogNaWierzchu && modalny) return false;

            if (dialog.DialogAktualnieWyswietlony)
            {
                if (modalny)
                {
                    return false;
                }
            }
            //1. Zapobieganie zapychaniu listy
            if (m_dialogi.Count > 10)
            {
                // Trims the list from the oldest end: with 12 entries start is 2, so indices 2, 1
                // and 0 are removed and 9 remain, and after the Add below the list holds 10.
                // Removing from the highest index down keeps the lower indices valid during the
                // loop.
                int start = m_dialogi.Count - 10;

                for (int i = start; i >= 0; i--)
                {
                    m_dialogi.RemoveAt(i);
                }
            }

            //a. sprawdzamy czy dialog jest formatowany na caly ekran - jesli tak to formatujemy i liczymy pozycje na ekranie
            if (pelnyEkran && dialog.Size != Size) dialog.Size = Size;
            // In windowed mode the dialog is centred on the primary screen: an 800 x 600 dialog on
            // a 1024 x 768 screen is placed at (112, 84). Kontekst.PelnyEkran is set from the
            // workstation data in F_inicjujAplikacje.
            if (!Kontekst.PelnyEkran) //jesli aplikacja jest wyswietlana w oknie musimy recznie kalkulowac pozycje dla kazdego okienka
            {
                dialog.StartPosition = FormStartPosition.Manual;
                int wysokoscEkranu = Screen.PrimaryScreen.Bounds.Height;
                int szerokoscEkranu = Screen.PrimaryScreen.Bounds.Width;
                int x = (szerokoscEkranu - dialog.Width) / 2;
                int y = (wysokoscEkranu - dialog.Height) / 2;

                dialog.Location = new Point(x, y);
            }

            if (lokalizacja.HasValue) dialog.KorektaLokalizacji = lokalizacja.Value;
            
            //b. dodajemy nowy dialog do listy
            m_dialogi.Add(dialog);
            //c. resetujemy widoczne dane na nim
            dialog.F_resetuj();

            //d. przypisanie danych i ustawienie wszystkiego co tylko sie da do tego co widocznie w aktywnym oknie
            c_aktywnyDialog = dialog;


            // Applied after the centring above, so an explicit location always replaces the
            // centred position.
            if (lokalizacja.HasValue)
            {
                dialog.StartPosition = FormStartPosition.Manual;
                dialog.Location = lokalizacja.Value;
            }

         
            // The SubskrybujeZdarzenia flag attaches the handlers only on the first showing.
            // Because dialogs are reused, attaching them on every call would run each handler once
            // per showing for every event.
            if (!dialog.SubskrybujeZdarzenia)
            {
                dialog.KeyDown += new KeyEventHandler(DialogKeyDown);
                dialog.KeyPress += new KeyPressEventHandler(DialogKeyPress);
                dialog.KeyUp += new KeyEventHandler(DialogKeyUp);
                dialog.Closing += new ForestDialog.ClosingDelegat(dialog_Closing);
                dialog.SubskrybujeZdarzenia = true;
                dialog.Activated += new EventHandler(dialog_Activated);
                dialog.Deactivate += new EventHandler(dialog_Deactivate);

            }

            F_oddajFocus();

            //f. pokazujemy wszystkie kontrolki dialogu!
            if (dialogNaWierzchu)dialog.Opacity = 1;
            else
            {
                // A dialog already on top is only made opaque again. Any other dialog is hidden,
                // passed to F_pokazDialog and left at opacity 0 before it is shown below.
                dialog.Visible = false;
                dialog.F_pokazDialog();
                dialog.Opacity = 0;
            }


            if (modalny)
            {
               // The dialog below it in the list becomes its parent, and ShowDialog blocks until
               // the dialog closes. DialogResult is reset afterwards, so callers read results from
               // the dialog's own properties, as F_wybierzPolaczenie does with WybranyPlik.
               if (m_dialogi.Count > 1) dialog.KontrolkaNadrzedna = m_dialogi[m_dialogi.Count - 2];
               dialog.ShowDialog(this);
                dialog.DialogResult = DialogResult.None;
                Kontekst_PrzejmijFocus();
            }
            else
            {
                // A non-modal dialog returns at once. One already on top is only made visible
                // again; otherwise it is shown owned by the presenter and raised.
                if (dialogNaWierzchu) dialog.Visible = true;
                else { dialog.Show(this); dialog.BringToFront(); }
                Kontekst_PrzejmijFocus();
            }

            return true;
        }

        /// <summary>
        /// The context takes focus back whenever a shown dialog is activated or deactivated.
        /// </summary>
        void dialog_Deactivate(object sender, EventArgs e)
        {
            Kontekst_PrzejmijFocus();
        }

        void dialog_Activated(object sender, EventArgs e)
        {
            Kontekst_PrzejmijFocus();
        }
    }
}
