using System;
using System.Drawing;
using System.Windows.Forms;

namespace Forest.Kontrolki.Final.Inne
{
    /// <summary>
    /// Okno z komunikatem błędu lub informacji, zamykane przyciskiem OK.
    /// </summary>
    public class BladDialog : ProstyDialog
    {
        public enum TypBleduEnum { Blad, Informacja }

        private TypBleduEnum m_typ;
        public TypBleduEnum Typ { get { return m_typ; } }
        /// <summary>
        /// Reads back the text currently shown.
        /// </summary>
        public string Komunikat { get { return c_komunikat.Text; } }

        public BladDialog()
        {
            F_dodajPrzycisk("OK", F_zamknijDialog);
        }

        public void F_przypiszDane(TypBleduEnum typ, string komunikat)
        {
            m_typ = typ;
            // Informacja gets a black title; only Blad is shown in dark red.
            c_tytul.Text = typ == TypBleduEnum.Blad ? "Błąd" : "Informacja";
            c_tytul.ForeColor = typ == TypBleduEnum.Blad ? Color.DarkRed : Color.Black;
            c_komunikat.Text = komunikat;
        }
    }

    /// <summary>
    /// Okno błędu krytycznego: po jego zamknięciu aplikacja kończy pracę.
    /// </summary>
    public class BladKrytycznyDialog : ProstyDialog
    {
        public enum TypBleduEnum { Blad }

        public BladKrytycznyDialog()
        {
            // The only button ends the application after the dialog closes.
            F_dodajPrzycisk("Zamknij program", () => { F_zamknijDialog(); Application.Exit(); });
        }

        public void F_przypiszDane(TypBleduEnum typ, string komunikat)
        {
            c_tytul.Text = "Błąd krytyczny";
            c_tytul.ForeColor = Color.DarkRed;
            c_komunikat.Text = komunikat;
        }
    }

    /// <summary>
    /// Pytanie z odpowiedzią Tak/Nie.
    /// </summary>
    public class PotwierdzenieDialog : ProstyDialog
    {
        /// <summary>
        /// The buttons here set only Tak and Nie; the other values come only from callers of
        /// F_zakoncz.
        /// </summary>
        public enum RezultatEnum { Brak, Tak, Nie, NieFiskalizuj, DialogWyswietlony }

        private RezultatEnum m_rezultat = RezultatEnum.Brak;
        public RezultatEnum Rezultat { get { return m_rezultat; } }

        public PotwierdzenieDialog()
        {
            c_tytul.Text = "Potwierdzenie";
            F_dodajPrzycisk("Tak", () => F_zakoncz(RezultatEnum.Tak));
            F_dodajPrzycisk("Nie", () => F_zakoncz(RezultatEnum.Nie));
        }

        public void F_zakoncz(RezultatEnum rezultat)
        {
            m_rezultat = rezultat;
            F_zamknijDialog();
        }

        public override void F_resetuj()
        {
            // Reset to Brak so a dialog closed without a button does not report an earlier answer.
            m_rezultat = RezultatEnum.Brak;
        }
    }

    /// <summary>
    /// Wybór działania dla ostatnio zapisanego dokumentu: ponowny wydruk, zatwierdzenie lub fiskalizacja.
    /// </summary>
    public class WydrukOstatniegoDokumentuDialog : ProstyDialog
    {
        public enum RezultatEnum { Nic, Drukuj, Zatwierdz, FiskalizujIDrukuj, Anuluj, DialogWyswietlony }

        private RezultatEnum m_rezultat = RezultatEnum.Nic;
        public RezultatEnum Rezultat { get { return m_rezultat; } }

        public WydrukOstatniegoDokumentuDialog()
        {
            c_tytul.Text = "Ostatni dokument";
            F_dodajPrzycisk("Fiskalizuj i drukuj", () => F_zakoncz(RezultatEnum.FiskalizujIDrukuj));
            F_dodajPrzycisk("Drukuj", () => F_zakoncz(RezultatEnum.Drukuj));
            F_dodajPrzycisk("Zatwierdź", () => F_zakoncz(RezultatEnum.Zatwierdz));
            F_dodajPrzycisk("Anuluj", () => F_zakoncz(RezultatEnum.Anuluj));
        }

        public void F_zakoncz(RezultatEnum rezultat)
        {
            m_rezultat = rezultat;
            F_zamknijDialog();
        }

        public override void F_resetuj()
        {
            // Reset to Nic so a new showing does not report an earlier choice.
            m_rezultat = RezultatEnum.Nic;
        }
    }

    /// <summary>
    /// Błąd drukarki fiskalnej: naprawa i ponowienie, dokument bez fiskalizacji albo anulowanie fiskalizacji.
    /// </summary>
    public class BladFiskalizacjiDialog : ProstyDialog
    {
        public enum RezultatEnum { Brak, Napraw, NieFiskalizuj, AnulujFiskalizacje, DialogWyswietlony }

        private RezultatEnum m_rezultat = RezultatEnum.Brak;
        public RezultatEnum Rezultat { get { return m_rezultat; } }

        public BladFiskalizacjiDialog()
        {
            c_tytul.Text = "Błąd fiskalizacji";
            c_tytul.ForeColor = Color.DarkRed;
            F_dodajPrzycisk("Napraw", () => F_zakoncz(RezultatEnum.Napraw));
            F_dodajPrzycisk("Nie fiskalizuj", () => F_zakoncz(RezultatEnum.NieFiskalizuj));
            // The Anuluj button maps to AnulujFiskalizacje, not to a separate cancel value.
            F_dodajPrzycisk("Anuluj", () => F_zakoncz(RezultatEnum.AnulujFiskalizacje));
        }

        public void F_zakoncz(RezultatEnum rezultat)
        {
            m_rezultat = rezultat;
            F_zamknijDialog();
        }

        public override void F_resetuj()
        {
            m_rezultat = RezultatEnum.Brak;
        }
    }
}
