using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Forest.Obiekty;

namespace Forest.Kontrolki.Final.Logowanie
{
    /// <summary>
    /// Okno z panelem logowania (IPanelLogowania) wybranym przez prezentera według parametrów systemu.
    /// Znaki z klawiatury i kod z czytnika trafiają do panelu; zgłoszenie Loguj obsługuje klasa pochodna.
    /// </summary>
    public abstract class DialogZPanelemLogowania : ProstyDialog
    {
        protected IPanelLogowania m_panel;

        protected DialogZPanelemLogowania()
        {
            c_ramka.Size = new Size(560, 340);
        }

        public IPanelLogowania InterfejsLogowania { get { return m_panel; } }

        public void F_ustawRodzajLogowania(IPanelLogowania panel)
        {
            // The old panel is detached from Loguj and removed before the new one is attached, so
            // only one panel raises Loguj; null just clears the panel.
            if (m_panel != null)
            {
                m_panel.Loguj -= panel_Loguj;
                c_ramka.Controls.Remove(m_panel as Control);
            }
            m_panel = panel;
            if (m_panel == null) return;
            m_panel.Loguj += panel_Loguj;
            // A panel that is not a Control still raises Loguj but is never shown.
            Control kontrolka = m_panel as Control;
            if (kontrolka != null)
            {
                kontrolka.Dock = DockStyle.Fill;
                c_ramka.Controls.Add(kontrolka);
                kontrolka.BringToFront();
            }
        }

        public void F_przyjmijPracownikow(List<Uzytkownik> pracownicy)
        {
            if (m_panel != null) m_panel.F_przyjmijPracownikow(pracownicy);
        }

        /// <summary>
        /// Kod odczytany czytnikiem: wpisuje go do panelu i zatwierdza.
        /// </summary>
        public void F_wprowadzKodZCzytnika(string kod)
        {
            if (m_panel == null || kod == null) return;
            // Reset first so characters typed earlier do not mix with the scanned code.
            m_panel.F_resetuj();
            foreach (char znak in kod) m_panel.F_obsluzZnakZwykly(znak);
            // Enter submits the code the same way the keyboard would.
            m_panel.F_obsluzZnakSpecjalnyDown(Keys.Enter);
        }

        private void panel_Loguj(object sender, EventArgs e)
        {
            F_obsluzLogowanie();
        }

        protected abstract void F_obsluzLogowanie();

        /// <summary>
        /// The balances are shown without ShowDialog and again at the next shift: closing hides the window
        /// (and tells the presenter, as a close does) instead of disposing it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Modal closes, closes already cancelled, and closes not started by the user pass
            // through unchanged.
            if (Modal || e.Cancel || e.CloseReason != CloseReason.UserClosing) return;
            e.Cancel = true;
            Hide();
            // A cancelled close does not raise FormClosed, so it is raised here for listeners that
            // expect a close.
            OnFormClosed(new FormClosedEventArgs(e.CloseReason));
        }

        public override void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            // Only Escape reaches the dialog; every other key, Enter included, goes to the panel.
            if (e == Keys.Escape) base.F_obsluzZnakSpecjalnyDown(e);
            else if (m_panel != null) m_panel.F_obsluzZnakSpecjalnyDown(e);
        }

        public override void F_obsluzZnakSpecjalnyUp(Keys e)
        {
            if (m_panel != null) m_panel.F_obsluzZnakSpecjalnyUp(e);
        }

        public override void F_obsluzZnakZwykly(char znak)
        {
            if (m_panel != null) m_panel.F_obsluzZnakZwykly(znak);
        }

        public override void F_obsluzKolkoMyszy(int delta)
        {
            if (m_panel != null) m_panel.F_obsluzKolkoMyszy(delta);
        }

        public override void F_resetuj()
        {
            if (m_panel != null) m_panel.F_resetuj();
        }
    }

    /// <summary>
    /// Logowanie kasjera do stanowiska: zgłoszenie z panelu przekazuje prezenterowi (F_logujDoSystemu).
    /// </summary>
    public class LogowanieDialog : DialogZPanelemLogowania
    {
        public LogowanieDialog()
        {
            c_tytul.Text = "Logowanie";
            F_dodajPrzycisk("Zaloguj", F_obsluzLogowanie);
            F_dodajPrzycisk("Zamknij program", () => Kontekst.IPresenter.F_zamknijAplikacje(false));
        }

        protected override void F_obsluzLogowanie()
        {
            Kontekst.IPresenter.F_logujDoSystemu();
        }
    }

    /// <summary>
    /// Blokada stanowiska: odblokowuje ją zalogowany kasjer albo (przez dologowanie) inny uprawniony pracownik.
    /// </summary>
    public class BlokadaDialog2 : DialogZPanelemLogowania
    {
        public BlokadaDialog2()
        {
            c_tytul.Text = "Stanowisko zablokowane";
            F_dodajPrzycisk("Odblokuj", F_obsluzLogowanie);
            F_dodajPrzycisk("Inny pracownik", () => Kontekst.IPresenter.F_odblokujStanowiskoPrzezDologowanie());
        }

        protected override void F_obsluzLogowanie()
        {
            Uzytkownik uzytkownik = m_panel.F_czyDaneLogowaniaPoprawne();
            // Only the logged-in cashier unlocks; any other valid login shows the login error.
            if (uzytkownik != null && uzytkownik == Kontekst.KontekstInstance.BiezacyPracownik)
                F_zamknijDialog();
            else
                m_panel.F_wyswietlBladLogowania();
        }
    }

    /// <summary>
    /// Dologowanie pracownika z wymaganym uprawnieniem; Dologowano mówi, czy się udało.
    /// </summary>
    public class DologowanieDialog : DialogZPanelemLogowania
    {
        private List<Uzytkownik> m_uprawnieni = new List<Uzytkownik>();
        private bool m_dologowano;

        public DologowanieDialog()
        {
            c_tytul.Text = "Wymagane uprawnienia";
            F_dodajPrzycisk("Zatwierdź", F_obsluzLogowanie);
            F_dodajPrzycisk("Anuluj", () => { m_dologowano = false; F_zamknijDialog(); });
        }

        public bool Dologowano { get { return m_dologowano; } }

        public void F_przypiszUprawnienie(string uprawnienie)
        {
            c_tytul.Text = "Wymagane uprawnienie: " + uprawnienie;
        }

        public void F_przypiszPracownikow(List<Uzytkownik> uprawnieni)
        {
            // Null becomes an empty list, and then no login can succeed.
            m_uprawnieni = uprawnieni ?? new List<Uzytkownik>();
            F_przyjmijPracownikow(m_uprawnieni);
        }

        protected override void F_obsluzLogowanie()
        {
            Uzytkownik uzytkownik = m_panel.F_czyDaneLogowaniaPoprawne();
            // The user must also be in the list of authorised workers, not just have valid
            // credentials.
            if (uzytkownik != null && m_uprawnieni.Contains(uzytkownik))
            {
                m_dologowano = true;
                F_zamknijDialog();
            }
            else
                m_panel.F_wyswietlBladLogowania();
        }

        public override void F_resetuj()
        {
            base.F_resetuj();
            // Clears the flag after the panel reset, so a new showing starts as not logged in.
            m_dologowano = false;
        }
    }
}
