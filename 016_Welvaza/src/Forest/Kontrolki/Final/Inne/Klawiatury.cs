using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Forest.Kontrolki.Final.Inne
{
    /// <summary>
    /// Klawiatura ekranowa: pole z nazwą wartości, przyciski znaków, OK i Anuluj. Rezultat to wpisany tekst
    /// albo null po anulowaniu. Znaki z klawiatury fizycznej przychodzą przez F_obsluzZnakZwykly.
    /// </summary>
    public class KlawiaturaAlfanumeryczna : ProstyDialog
    {
        protected TextBox c_wartosc;
        protected string m_rezultat;
        private bool m_podpowiedz;
        private List<global::Obiekty.InterfejsyKontrolek.PoleKlawiaturyEkranowej> m_pola;

        /// <summary>
        /// Space is one of the characters and gets a wider key labelled Spacja.
        /// </summary>
        public KlawiaturaAlfanumeryczna() : this("1234567890QWERTYUIOPASDFGHJKLZXCVBNM-.,@ ")
        {
        }

        protected KlawiaturaAlfanumeryczna(string znaki)
        {
            c_ramka.Size = new Size(620, 420);
            // ReadOnly, so the text changes only through F_obsluzZnakZwykly and its checks.
            c_wartosc = new TextBox { Dock = DockStyle.Top, Font = new Font("Tahoma", 14), ReadOnly = true };
            FlowLayoutPanel klawisze = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(6) };
            foreach (char znak in znaki)
            {
                char z = znak;
                Button klawisz = new Button { Text = z == ' ' ? "Spacja" : z.ToString(), Size = new Size(z == ' ' ? 120 : 52, 44) };
                klawisz.Click += (s, e) => F_obsluzZnakZwykly(z);
                klawisze.Controls.Add(klawisz);
            }
            Button cofnij = new Button { Text = "<-", Size = new Size(80, 44) };
            // The on-screen backspace sends '\b' down the same path as the physical keyboard.
            cofnij.Click += (s, e) => F_obsluzZnakZwykly('\b');
            klawisze.Controls.Add(cofnij);
            c_komunikat.Dock = DockStyle.Top;
            c_komunikat.Height = 30;
            c_ramka.Controls.Add(klawisze);
            c_ramka.Controls.Add(c_wartosc);
            // Keys are brought to the front so they dock last and fill the space below the
            // top-docked message and value box.
            klawisze.BringToFront();
            F_dodajPrzycisk("OK", F_zatwierdz);
            F_dodajPrzycisk("Anuluj", () => { m_rezultat = null; F_zamknijDialog(); });
        }

        public bool MaskujTekst
        {
            get { return c_wartosc.UseSystemPasswordChar; }
            set { c_wartosc.UseSystemPasswordChar = value; }
        }

        public string NazwaWartosci
        {
            get { return c_komunikat.Text; }
            set { c_komunikat.Text = value; c_tytul.Text = value; }
        }

        public string BiezacaWartosc
        {
            get { return c_wartosc.Text; }
            set { c_wartosc.Text = value ?? String.Empty; }
        }

        public List<global::Obiekty.InterfejsyKontrolek.PoleKlawiaturyEkranowej> PolaKlawiatury
        {
            get { return m_pola; }
            set { m_pola = value; }
        }

        /// <summary>
        /// Indeks pola z PolaKlawiatury, którego wartość jest edytowana.
        /// </summary>
        public int BiezacePole { get; set; }

        public Control KontrolkaKontekstowa { get; set; }

        public string Rezultat { get { return m_rezultat; } }

        /// <summary>
        /// '\b' deletes, '\r' confirms, 27 (Escape) cancels; any other control character is
        /// ignored.
        /// </summary>
        public override void F_obsluzZnakZwykly(char znak)
        {
            if (znak == '\b')
            {
                // Backspace also ends suggestion mode, so the suggested value is edited rather
                // than replaced.
                m_podpowiedz = false;
                // Backspace on empty text does nothing.
                if (c_wartosc.Text.Length > 0) c_wartosc.Text = c_wartosc.Text.Substring(0, c_wartosc.Text.Length - 1);
            }
            else if (znak == '\r')
                F_zatwierdz();
            else if (znak == (char)27)
            {
                m_rezultat = null;
                F_zamknijDialog();
            }
            else if (!char.IsControl(znak) && F_czyZnakDozwolony(m_podpowiedz ? String.Empty : c_wartosc.Text, znak))
            {
                // The value shown when the dialog opens is a suggestion that Enter accepts and the first character typed replaces.
                c_wartosc.Text = (m_podpowiedz ? String.Empty : c_wartosc.Text) + znak;
                m_podpowiedz = false;
            }
        }

        /// <summary>
        /// The base keyboard accepts every printable character; subclasses narrow this.
        /// </summary>
        protected virtual bool F_czyZnakDozwolony(string tekst, char znak)
        {
            return true;
        }

        protected virtual void F_zatwierdz()
        {
            m_rezultat = c_wartosc.Text;
            // An index outside PolaKlawiatury or a field without a TextBox only sets Rezultat.
            if (m_pola != null && BiezacePole >= 0 && BiezacePole < m_pola.Count && m_pola[BiezacePole].TextBox != null)
                m_pola[BiezacePole].TextBox.Text = m_rezultat;
            F_zamknijDialog();
        }

        public override void F_resetuj()
        {
            m_rezultat = null;
            // Marks the preset BiezacaWartosc as a suggestion that the first typed character
            // replaces.
            m_podpowiedz = true;
        }
    }

    /// <summary>
    /// Klawiatura numeryczna: przyjmuje liczbę z co najwyżej IloscCyfrPoPrzecinku miejscami po przecinku,
    /// ujemną tylko gdy MozliweUjemneWartosci.
    /// </summary>
    public class KlawiaturaNumeryczna : KlawiaturaAlfanumeryczna
    {
        /// <summary>
        /// The ',' key is mapped to the current culture's separator in F_obsluzZnakZwykly.
        /// </summary>
        public KlawiaturaNumeryczna() : base("7894561230,-")
        {
            c_ramka.Size = new Size(420, 420);
        }

        public int IloscCyfrPoPrzecinku { get; set; }
        public bool MozliweUjemneWartosci { get; set; }

        /// <summary>
        /// Gdy false, wartość zerowa jest pokazywana jako puste pole.
        /// </summary>
        public bool WyswietlajZero { get; set; } = true;

        private static char Separator
        {
            // Uses only the first character of the culture's decimal separator.
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]; }
        }

        public override void F_resetuj()
        {
            base.F_resetuj();
            decimal liczba;
            // Only a value that parses to zero is cleared; for example, "0,00" under a comma
            // culture becomes an empty field, while "0,50" stays.
            if (!WyswietlajZero && decimal.TryParse(BiezacaWartosc, NumberStyles.Number, CultureInfo.CurrentCulture, out liczba) && liczba == 0)
                BiezacaWartosc = String.Empty;
        }

        protected override bool F_czyZnakDozwolony(string tekst, char znak)
        {
            // A minus is accepted only as the first character and only when MozliweUjemneWartosci
            // is set; in suggestion mode tekst is empty, so a minus then starts a new value.
            if (znak == '-') return MozliweUjemneWartosci && tekst.Length == 0;
            // A separator is accepted only once, and only when decimals are allowed.
            if (znak == Separator) return IloscCyfrPoPrzecinku > 0 && tekst.IndexOf(Separator) < 0;
            if (!char.IsDigit(znak)) return false;
            int przecinek = tekst.IndexOf(Separator);
            // With IloscCyfrPoPrzecinku = 2, "12,3" gives 4 - 2 - 1 = 1 digit after the separator,
            // so one more digit is allowed; "12,34" gives 2, so a digit is rejected.
            return przecinek < 0 || tekst.Length - przecinek - 1 < IloscCyfrPoPrzecinku;
        }

        public override void F_obsluzZnakZwykly(char znak)
        {
            // Both '.' and ',' become the culture separator, so either key works in any culture.
            base.F_obsluzZnakZwykly(znak == '.' || znak == ',' ? Separator : znak);
        }
    }
}
