using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Forest.Common.DB;
using Forest.Obiekty;

namespace Forest.Kontrolki.Final.Inne
{
    /// <summary>
    /// Wybór jednego z plików połączenia z bazą; WybranyPlik to wybrane połączenie albo null.
    /// </summary>
    public class WyborPolaczeniaDialog : ProstyDialog
    {
        /// <summary>
        /// Items are WierszPolaczenia wrappers, so the list shows their ToString while the
        /// selection keeps the DanePolaczenia.
        /// </summary>
        private readonly ListBox c_lista = new ListBox { Dock = DockStyle.Fill, Font = new Font("Tahoma", 11) };
        private DanePolaczenia m_wybrany;

        public WyborPolaczeniaDialog()
        {
            c_tytul.Text = "Wybierz bazę danych";
            c_komunikat.Visible = false;
            c_ramka.Size = new Size(600, 400);
            c_ramka.Controls.Add(c_lista);
            c_lista.BringToFront();
            c_lista.DoubleClick += (s, e) => F_wybierz();
            F_dodajPrzycisk("Wybierz", F_wybierz);
            F_dodajPrzycisk("Anuluj", () => { m_wybrany = null; F_zamknijDialog(); });
        }

        public DanePolaczenia WybranyPlik { get { return m_wybrany; } }

        public void F_ustawPlikiDoWyboru(List<DanePolaczenia> pliki)
        {
            c_lista.Items.Clear();
            foreach (DanePolaczenia plik in pliki)
                c_lista.Items.Add(new WierszPolaczenia(plik));
            // The first entry is preselected so Wybierz works at once; on an empty list nothing is
            // selected and Wybierz returns null.
            if (c_lista.Items.Count > 0) c_lista.SelectedIndex = 0;
        }

        private void F_wybierz()
        {
            WierszPolaczenia wiersz = c_lista.SelectedItem as WierszPolaczenia;
            // With no selection, Wybierz gives the same null as Anuluj.
            m_wybrany = wiersz == null ? null : wiersz.Polaczenie;
            F_zamknijDialog();
        }

        public override void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            // Arrow keys move the selection within the list bounds; all other keys go to the base
            // handling.
            if (e == Keys.Down && c_lista.SelectedIndex < c_lista.Items.Count - 1) c_lista.SelectedIndex++;
            else if (e == Keys.Up && c_lista.SelectedIndex > 0) c_lista.SelectedIndex--;
            else base.F_obsluzZnakSpecjalnyDown(e);
        }

        private class WierszPolaczenia
        {
            public readonly DanePolaczenia Polaczenie;
            public WierszPolaczenia(DanePolaczenia polaczenie) { Polaczenie = polaczenie; }
            public override string ToString()
            {
                // ListBox shows an item by calling ToString, so this text is what the user sees.
                return Polaczenie.NazwaBazy + " na " + Polaczenie.NazwaSerwera + " (" + Polaczenie.NazwaPliku + ")";
            }
        }
    }

    /// <summary>
    /// Nowe połączenie z bazą: serwer, baza, użytkownik SQL i hasło. DanePolaczenia to podane ustawienia
    /// albo null po anulowaniu.
    /// </summary>
    public class DefiniowaniePolaczeniaDialog : ProstyDialog
    {
        private readonly TextBox c_serwer = new TextBox { Text = "127.0.0.1,14330" };
        private readonly TextBox c_baza = new TextBox { Text = "forest" };
        private readonly TextBox c_login = new TextBox { Text = "forest" };
        private readonly TextBox c_haslo = new TextBox { UseSystemPasswordChar = true };
        private DBUstawienia m_ustawienia;

        public DefiniowaniePolaczeniaDialog()
        {
            c_tytul.Text = "Połączenie z bazą danych";
            c_komunikat.Visible = false;
            c_ramka.Size = new Size(560, 300);
            Panel pola = new Panel { Dock = DockStyle.Fill };
            F_dodajPole(pola, 0, "Serwer:", c_serwer);
            F_dodajPole(pola, 1, "Baza danych:", c_baza);
            F_dodajPole(pola, 2, "Użytkownik:", c_login);
            F_dodajPole(pola, 3, "Hasło:", c_haslo);
            c_ramka.Controls.Add(pola);
            pola.BringToFront();
            F_dodajPrzycisk("Zapisz", F_zapisz);
            F_dodajPrzycisk("Anuluj", () => { m_ustawienia = null; F_zamknijDialog(); });
        }

        private static void F_dodajPole(Panel pola, int wiersz, string opis, TextBox pole)
        {
            // Rows are 36 px apart, and each label sits 4 px lower than its box: row 2 puts the
            // label at y 86 and the box at y 82.
            pola.Controls.Add(new Label { Text = opis, Location = new Point(12, 14 + wiersz * 36), Size = new Size(120, 24) });
            pole.Location = new Point(140, 10 + wiersz * 36);
            pole.Width = 320;
            pola.Controls.Add(pole);
        }

        public DBUstawienia DanePolaczenia { get { return m_ustawienia; } }

        private void F_zapisz()
        {
            DBUstawienia ustawienia = new DBUstawienia();
            ustawienia.sql_server = c_serwer.Text;
            ustawienia.database = c_baza.Text;
            // Mixed authentication is always used; the login and password come from the fields.
            ustawienia.auth_mode = RodzajAutentykacji.mixed;
            ustawienia.SamLogin = c_login.Text;
            ustawienia.SamoHaslo = c_haslo.Text;
            // Assigned only after every field is copied, so DanePolaczenia is either complete or
            // null.
            m_ustawienia = ustawienia;
            F_zamknijDialog();
        }

        public override void F_resetuj()
        {
            // Clears the earlier result but keeps the typed field values.
            m_ustawienia = null;
        }
    }
}
