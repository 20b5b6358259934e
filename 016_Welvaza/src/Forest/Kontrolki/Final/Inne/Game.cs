using System;
using System.Drawing;
using System.Windows.Forms;

namespace Forest.Kontrolki.Final.Inne
{
    /// <summary>
    /// Ukryta gra stanowiska w najprostszej postaci: zgadywanie liczby od 1 do 100 wpisywanej z klawiatury.
    /// GraOdpalona jest ustawione, dopóki okno jest otwarte.
    /// </summary>
    public class Game : ProstyDialog
    {
        private static bool s_graOdpalona;
        private readonly Random m_losowanie = new Random();
        private int m_liczba;
        private string m_wpis = String.Empty;

        public Game()
        {
            c_tytul.Text = "Zgadnij liczbę od 1 do 100";
            F_dodajPrzycisk("Zamknij", F_zamknijDialog);
        }

        public static bool GraOdpalona { get { return s_graOdpalona; } }

        public override void F_resetuj()
        {
            s_graOdpalona = true;
            m_liczba = m_losowanie.Next(1, 101);
            m_wpis = String.Empty;
            c_komunikat.Text = "Wpisz liczbę i naciśnij Enter.";
        }

        public override void F_obsluzZnakZwykly(char znak)
        {
            if (char.IsDigit(znak) && m_wpis.Length < 3) m_wpis += znak;
            else if (znak == '\r') F_sprawdz();
            c_komunikat.Text = m_wpis;
        }

        public override void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            if (e == Keys.Enter || e == Keys.Return) F_sprawdz();
            else base.F_obsluzZnakSpecjalnyDown(e);
        }

        private void F_sprawdz()
        {
            int strzal;
            if (!int.TryParse(m_wpis, out strzal)) return;
            m_wpis = String.Empty;
            c_komunikat.Text = strzal == m_liczba ? "Brawo! To " + m_liczba + "." : strzal < m_liczba ? strzal + ": za mało." : strzal + ": za dużo.";
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            s_graOdpalona = false;
            base.OnFormClosed(e);
        }
    }
}
