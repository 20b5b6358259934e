using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Forest.Obiekty;

namespace Forest.Kontrolki.Final.Logowanie.Panele
{
    /// <summary>
    /// Wspólna część paneli logowania: pola tekstowe wypełniane znakami przekazanymi przez okno
    /// (Tab przechodzi do następnego pola, Enter zgłasza Loguj), komunikat błędu i lista pracowników.
    /// Dane sprawdza prezenter (F_zwrocLoginDla...), a panel zwraca znalezionego pracownika.
    /// </summary>
    public abstract class PanelLogowaniaBaza : UserControl, IPanelLogowania
    {
        /// <summary>
        /// Fields are kept in the order they were added, which is also the Tab order; m_biezacePole
        /// indexes this list and is reset to 0 whenever the fields are cleared.
        /// </summary>
        protected readonly List<TextBox> m_pola = new List<TextBox>();
        protected int m_biezacePole;
        protected Label c_blad;
        protected List<Uzytkownik> m_pracownicy = new List<Uzytkownik>();

        public event EventHandler Loguj;

        protected PanelLogowaniaBaza()
        {
            Size = new Size(520, 200);
            c_blad = new Label { Dock = DockStyle.Bottom, Height = 28, ForeColor = Color.DarkRed };
            Controls.Add(c_blad);
        }

        protected TextBox F_dodajPole(string opis, bool maskuj)
        {
            // Each field sits 44 px below the previous one: the first at y = 10, the second at 54,
            // and a third row would start at 98.
            int y = 10 + m_pola.Count * 44;
            Controls.Add(new Label { Text = opis, Location = new Point(10, y + 4), Size = new Size(150, 24) });
            TextBox pole = new TextBox { Location = new Point(170, y), Size = new Size(320, 28), Font = new Font("Tahoma", 12), UseSystemPasswordChar = maskuj };
            // SuppressKeyPress keeps Enter from reaching the TextBox itself. This covers a key
            // typed into a focused field; keys passed in by the window take the F_obsluzZnak...
            // path.
            pole.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; F_zglosLogowanie(); } };
            Controls.Add(pole);
            m_pola.Add(pole);
            return pole;
        }

        /// <summary>
        /// The as cast gives null when the context presenter is not of this type.
        /// </summary>
        protected static Forest.Presenter.Base.Presenter Prezenter
        {
            get { return Kontekst.IPresenter as Forest.Presenter.Base.Presenter; }
        }

        /// <summary>
        /// The old message is cleared before the check starts, so it does not stay up during the
        /// new attempt. A failed check sets it again through F_wyswietlBladLogowania.
        /// </summary>
        protected void F_zglosLogowanie()
        {
            c_blad.Text = String.Empty;
            if (Loguj != null) Loguj(this, EventArgs.Empty);
        }

        /// <summary>
        /// Data a panel does not collect is returned as an empty string; each panel overrides only
        /// what it has.
        /// </summary>
        public virtual string F_zwrocLogin() { return String.Empty; }
        public virtual string F_zwrocHaslo() { return String.Empty; }
        public virtual string F_zwrocKodKarty() { return String.Empty; }
        public virtual string F_zwrocPin() { return String.Empty; }

        public abstract ParametrySystemu.LogowanieTypEnum F_zwrocTypLogowania();
        public abstract Uzytkownik F_czyDaneLogowaniaPoprawne();

        /// <summary>
        /// Tab wraps round: with two fields it goes 0, 1, 0. The Count check avoids a modulo by
        /// zero on a panel without fields.
        /// </summary>
        public void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            if (e == Keys.Enter || e == Keys.Return)
                F_zglosLogowanie();
            else if (e == Keys.Tab && m_pola.Count > 0)
                m_biezacePole = (m_biezacePole + 1) % m_pola.Count;
            else if (e == Keys.Back)
                F_obsluzZnakZwykly('\b');
        }

        public void F_obsluzZnakSpecjalnyUp(Keys e) { }
        public void F_obsluzKolkoMyszy(int delta) { }

        public void F_obsluzZnakZwykly(char znak)
        {
            // Panels without fields (such as the Windows one) ignore characters; without this the
            // index would be out of range.
            if (m_pola.Count == 0) return;
            TextBox pole = m_pola[m_biezacePole];
            // Backspace always removes the last character, whatever the caret position. '\r'
            // submits, and any other control character is dropped.
            if (znak == '\b')
            {
                if (pole.Text.Length > 0) pole.Text = pole.Text.Substring(0, pole.Text.Length - 1);
            }
            else if (znak == '\r')
                F_zglosLogowanie();
            else if (!char.IsControl(znak))
                pole.Text += znak;
        }

        public virtual void F_przyjmijPracownikow(List<Uzytkownik> pracownicy)
        {
            // A null list becomes an empty one, so subclasses can enumerate m_pracownicy without a
            // check.
            m_pracownicy = pracownicy ?? new List<Uzytkownik>();
        }

        public void F_wyswietlBladLogowania()
        {
            c_blad.Text = "Niepoprawne dane logowania.";
            F_wyczyscPola();
        }

        public void F_resetuj()
        {
            c_blad.Text = String.Empty;
            F_wyczyscPola();
        }

        private void F_wyczyscPola()
        {
            // Read-only fields keep their text, and typing goes back to the first field.
            foreach (TextBox pole in m_pola) if (!pole.ReadOnly) pole.Text = String.Empty;
            m_biezacePole = 0;
        }
    }

    /// <summary>
    /// Logowanie kodem karty (wpisanym lub odczytanym czytnikiem).
    /// </summary>
    public class LogowanieKod : PanelLogowaniaBaza
    {
        private TextBox c_kod;

        public LogowanieKod()
        {
            c_kod = F_dodajPole("Kod karty:", true);
        }

        public override string F_zwrocKodKarty() { return c_kod.Text; }
        public override ParametrySystemu.LogowanieTypEnum F_zwrocTypLogowania() { return ParametrySystemu.LogowanieTypEnum.Kod; }

        public override Uzytkownik F_czyDaneLogowaniaPoprawne()
        {
            return Prezenter.F_zwrocLoginDlaLogowaniaKarty(c_kod.Text);
        }
    }

    /// <summary>
    /// Logowanie kodem karty i numerem PIN.
    /// </summary>
    public class LogowanieKodPin : PanelLogowaniaBaza
    {
        private TextBox c_kod;
        private TextBox c_pin;

        public LogowanieKodPin()
        {
            c_kod = F_dodajPole("Kod karty:", true);
            c_pin = F_dodajPole("PIN:", true);
        }

        public override string F_zwrocKodKarty() { return c_kod.Text; }
        public override string F_zwrocPin() { return c_pin.Text; }
        public override ParametrySystemu.LogowanieTypEnum F_zwrocTypLogowania() { return ParametrySystemu.LogowanieTypEnum.KodPin; }

        public override Uzytkownik F_czyDaneLogowaniaPoprawne()
        {
            return Prezenter.F_DBzwrocLoginDlaLogowaniaKartyPin(c_kod.Text, c_pin.Text);
        }
    }

    /// <summary>
    /// Logowanie nazwą użytkownika (wybraną z listy pracowników albo wpisaną) i hasłem.
    /// </summary>
    public class LogowanieUzytkownik : PanelLogowaniaBaza
    {
        private TextBox c_login;
        private TextBox c_haslo;
        private ListBox c_lista;

        public LogowanieUzytkownik()
        {
            c_login = F_dodajPole("Użytkownik:", false);
            c_haslo = F_dodajPole("Hasło:", true);
            // A list always shown: the till takes the focus back on every mouse release, which closes a drop-down at once.
            c_lista = new ListBox { Location = new Point(170, 98), Size = new Size(320, 100) };
            // Picking a name fills the login and moves typing to the password, which is the second
            // field added (index 1).
            c_lista.Click += (s, e) =>
            {
                Uzytkownik wybrany = c_lista.SelectedItem as Uzytkownik;
                if (wybrany != null) { c_login.Text = wybrany.Login; m_biezacePole = 1; }
            };
            Controls.Add(c_lista);
        }

        public override void F_przyjmijPracownikow(List<Uzytkownik> pracownicy)
        {
            // The base call runs first, so m_pracownicy is never null when the list is filled.
            base.F_przyjmijPracownikow(pracownicy);
            c_lista.Items.Clear();
            foreach (Uzytkownik u in m_pracownicy) c_lista.Items.Add(u);
        }

        public override string F_zwrocLogin() { return c_login.Text; }
        public override string F_zwrocHaslo() { return c_haslo.Text; }
        public override ParametrySystemu.LogowanieTypEnum F_zwrocTypLogowania() { return ParametrySystemu.LogowanieTypEnum.Uzytkownik; }

        public override Uzytkownik F_czyDaneLogowaniaPoprawne()
        {
            return Prezenter.F_zwrocLoginDlaLogowaniaTradycyjnego(c_login.Text, c_haslo.Text);
        }
    }

    /// <summary>
    /// Logowanie kontem Windows, pod którym działa program; Enter lub przycisk zatwierdza.
    /// </summary>
    public class LogowanieWindows : PanelLogowaniaBaza
    {
        public LogowanieWindows()
        {
            Controls.Add(new Label { Text = "Konto: " + Environment.UserDomainName + "\\" + Environment.UserName, Location = new Point(10, 14), Size = new Size(480, 24) });
            Button zaloguj = new Button { Text = "Zaloguj", Location = new Point(10, 50), Size = new Size(130, 40) };
            zaloguj.Click += (s, e) => F_zglosLogowanie();
            Controls.Add(zaloguj);
        }

        /// <summary>
        /// Only the user name is returned, without the domain shown on the label.
        /// </summary>
        public override string F_zwrocLogin() { return Environment.UserName; }
        public override ParametrySystemu.LogowanieTypEnum F_zwrocTypLogowania() { return ParametrySystemu.LogowanieTypEnum.Windows; }

        public override Uzytkownik F_czyDaneLogowaniaPoprawne()
        {
            return Prezenter.F_DBzwrocLoginDlaLogowaniaWindows();
        }
    }
}
