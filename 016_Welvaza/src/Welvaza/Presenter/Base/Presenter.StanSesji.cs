/*
 * Decides how the logged-in employee continues by reading their session state from the database
 * and branching on the configured shift-work mode. Depending on that mode and on whether and how a
 * session is open, it calls F_pracujZSesja, repairs the session and checks again, or shows an
 * error and returns to login. The rest of the partial class switches the sale dialog to its
 * summary panel, routes focus on activation and disposes the form's components.
 */
using System;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Windows.Forms;

using Common;
using Forest;
using Forest.Kontrolki;
using Forest.Obiekty;
using static Forest.Obiekty.ParametrySystemu;
using Forest.Ustawienia;
using MiviNor;
using System.Resources;

namespace Forest.Presenter.Base
{
    public partial class Presenter : ForestDialog , IPresenterInterface, IMessageFilter 
    {
        private void F_sprawdzStanSesji(bool ponowienie)
        {
            // The state is read once per call, so every branch below acts on this single snapshot
            // for the current employee's login.
            Sesja l_sesja = F_DBzwrocStanSesji(Kontekst.KontekstInstance.BiezacyPracownik.Login);

            switch (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.TrybPracyZmianowej)
            {
                // In this mode a missing session is not an error: F_pracujZSesja is called with
                // true as first argument, while an open session of the employee is continued with
                // false.
                case TrybPracyZmianowejEnum.Niewidoczny:

                    if (!l_sesja.SesjaOtwarta)
                    {
                            F_pracujZSesja(true,false);
                    }
                    else
                    {
                        switch (l_sesja.TypSesjiOtwartej)
                        {
                            case Sesja.TypSesjiOtwartejEnum.SesjaUzytkownika:
                                // When this check returns true, the employee's open session is
                                // ended first and F_pracujZSesja is then called with true, exactly
                                // as when no session was open.
                                if (l_sesja.F_czyDataOtwarciaWieksza())
                                {
                                    F_DBzakonczSesjeUzytkownika(Kontekst.KontekstInstance.BiezacyPracownik);
                                    F_pracujZSesja(true, false);
                                }
                                else
                                {
                                    F_pracujZSesja(false, false);
                                }
                                break;
                            case Sesja.TypSesjiOtwartejEnum.ZakonczonoOstatniaZmiane:
                                // After the repair the state is read again by the recursive call,
                                // so whatever state the repair leaves selects the next branch.
                                F_DBnaprawSesje();
                                F_sprawdzStanSesji();
                                break;
                            case Sesja.TypSesjiOtwartejEnum.SesjaWielouzytkownika:
                                // The message k155 is formatted with the session's own Komunikat,
                                // after which the user is sent back to login instead of working.
                                F_wyswietlDialogBledu(TypBleduEnum.Blad, String.Format(Komunikaty.k155, l_sesja.Komunikat));

                                F_przejdzDoLogowania();
                                break;
                        }
                    }

                    break;

                // This mode requires an already open session; without one the user gets an
                // information message and is returned to login.
                case TrybPracyZmianowejEnum.SOS:
                    if (!l_sesja.SesjaOtwarta)
                    {
                        F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k33);

                        F_przejdzDoLogowania();
                    }
                    else
                    {
                        switch (l_sesja.TypSesjiOtwartej)
                        {
                            case Sesja.TypSesjiOtwartejEnum.SesjaUzytkownika:
                                F_pracujZSesja(false, false);
                                break;
                            // Only this mode handles this session type, showing k68 followed by
                            // the session's Komunikat without opening a session or leaving the
                            // current screen.
                            case Sesja.TypSesjiOtwartejEnum.UzytkownikPracujeZnadSesja:
                                F_wyswietlDialogBledu(TypBleduEnum.Informacja, Komunikaty.k68 + l_sesja.Komunikat);
                                break;
                            case Sesja.TypSesjiOtwartejEnum.ZakonczonoOstatniaZmiane:
                                F_DBnaprawSesje();
                                F_sprawdzStanSesji();
                                break;
                            case Sesja.TypSesjiOtwartejEnum.SesjaWielouzytkownika:
                                F_wyswietlDialogBledu(TypBleduEnum.Blad, String.Format(Komunikaty.k155, l_sesja.Komunikat));

                                F_przejdzDoLogowania();
                                break;
                        }

                    }
                    break;

                // Like the first mode, but the second argument of F_pracujZSesja is the employee's
                // PokazujBilansPrzyOtwarciu flag instead of false.
                case TrybPracyZmianowejEnum.Luzny:
                    if (!l_sesja.SesjaOtwarta)
                    {
                        F_pracujZSesja(true, Kontekst.KontekstInstance.BiezacyPracownik.PokazujBilansPrzyOtwarciu);
                    }
                    else
                    {
                        switch (l_sesja.TypSesjiOtwartej)
                        {
                            case Sesja.TypSesjiOtwartejEnum.SesjaUzytkownika:
                                F_pracujZSesja(false, Kontekst.KontekstInstance.BiezacyPracownik.PokazujBilansPrzyOtwarciu);
                                break;
                            case Sesja.TypSesjiOtwartejEnum.ZakonczonoOstatniaZmiane:
                                F_DBnaprawSesje();
                                F_sprawdzStanSesji();
                                break;
                            case Sesja.TypSesjiOtwartejEnum.SesjaWielouzytkownika:
                                F_wyswietlDialogBledu(TypBleduEnum.Blad, String.Format(Komunikaty.k155, l_sesja.Komunikat));
                                F_przejdzDoLogowania();
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Convenience overload used by the repair branches to re-check the session state.
        /// </summary>
        private void F_sprawdzStanSesji()
        {
            F_sprawdzStanSesji(false);
        }

        private void Presenter_Load(object sender, EventArgs e)
        {
        }

        private void c_data_Click(object sender, EventArgs e)
        {

        }

        public void F_podsumowanieDokumentu()
        {
            c_sprzedazDialog.F_przelaczPanelNaPodsumowanie();
        }

        /// <summary>
        /// On activation focus goes to the currently shown child dialog when there is one,
        /// otherwise to the form itself.
        /// </summary>
        private void Presenter_Activated(object sender, EventArgs e)
        {
            if (c_aktywnyDialog != null)
                c_aktywnyDialog.Focus();
            else 
                base.Focus();

        }

        /// <summary>
        /// Designer components are released only on explicit disposal, before the base form
        /// disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
