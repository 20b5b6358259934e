using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Forest.Obiekty;
using Forest.Kontrolki.Final.Logowanie;

namespace Forest.Kontrolki.Final.Bilans
{
    /// <summary>
    /// Wspólna część okien rozliczenia kasy: kwota dla każdej formy płatności stanowiska i pracownik
    /// zatwierdzający (z listy uprawnionych), wskazany przez panel logowania.
    /// </summary>
    public abstract class BilansDialogBaza : DialogZPanelemLogowania
    {
        /// <summary>
        /// Kept in the order the fields were created; m_biezacaKwota indexes into this list.
        /// </summary>
        private readonly List<KeyValuePair<FormaPlatnosci, TextBox>> m_kwoty = new List<KeyValuePair<FormaPlatnosci, TextBox>>();
        private List<Uzytkownik> m_uprawnieni = new List<Uzytkownik>();
        private Uzytkownik m_zatwierdzajacy;
        // The amount field that typed characters go to (clicked, or reached with Tab); -1: the approver's panel.
        private int m_biezacaKwota = -1;
        protected FlowLayoutPanel c_formy;
        protected TextBox c_uwagi;

        protected BilansDialogBaza()
        {
            c_ramka.Size = new Size(620, 560);
            c_formy = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 200, FlowDirection = FlowDirection.TopDown, AutoScroll = true };
            c_uwagi = new TextBox { Dock = DockStyle.Top, Visible = false };
            c_ramka.Controls.Add(c_uwagi);
            c_ramka.Controls.Add(c_formy);
            // Docking follows reverse z-order, so these two stack below the frame's existing
            // top-docked controls, with the remarks box above the amounts.
            c_uwagi.BringToFront();
            c_formy.BringToFront();
            F_dodajPrzycisk("Zatwierdź", F_obsluzLogowanie);
        }

        public Uzytkownik Zatwierdzajacy { get { return m_zatwierdzajacy; } }

        public void F_ustawRodzajLogowania(IPanelLogowania panel, List<Uzytkownik> uprawnieni)
        {
            F_ustawRodzajLogowania(panel);
            // With no list supplied, nobody passes the approval check in F_obsluzLogowanie.
            m_uprawnieni = uprawnieni ?? new List<Uzytkownik>();
            F_przyjmijPracownikow(m_uprawnieni);
        }

        /// <summary>
        /// Tworzy pola kwot dla form płatności z kontekstu.
        /// </summary>
        public override void F_inicjuj()
        {
            c_formy.Controls.Clear();
            m_kwoty.Clear();
            List<FormaPlatnosci> formy = Kontekst.KontekstInstance.FormyPlatnosci ?? new List<FormaPlatnosci>();
            foreach (FormaPlatnosci forma in formy)
            {
                Panel wiersz = new Panel { Size = new Size(580, 32) };
                wiersz.Controls.Add(new Label { Text = forma.Nazwa, Location = new Point(4, 6), Size = new Size(250, 24) });
                TextBox kwota = new TextBox { Location = new Point(260, 2), Size = new Size(160, 28), Text = "0" };
                // Index taken before Add, so it equals this row's position in m_kwoty; captured
                // per iteration for the click handler.
                int numer = m_kwoty.Count;
                kwota.MouseDown += (s, e) => m_biezacaKwota = numer;
                wiersz.Controls.Add(kwota);
                c_formy.Controls.Add(wiersz);
                m_kwoty.Add(new KeyValuePair<FormaPlatnosci, TextBox>(forma, kwota));
            }
        }

        /// <summary>
        /// Kwoty wpisane dla form płatności; pole, którego nie da się odczytać, liczy się jako 0.
        /// </summary>
        public List<Nominal> F_zwrocNominaly()
        {
            List<Nominal> nominaly = new List<Nominal>();
            foreach (KeyValuePair<FormaPlatnosci, TextBox> para in m_kwoty)
            {
                decimal kwota;
                // Both comma and dot become the current culture's decimal separator, so "12,50"
                // and "12.50" both read as 12.50.
                if (!decimal.TryParse(para.Value.Text.Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), NumberStyles.Number, CultureInfo.CurrentCulture, out kwota))
                    kwota = 0;
                nominaly.Add(new Nominal { FormaPlatnosci = para.Key, Mnoznik = 1, Kwota = kwota });
            }
            return nominaly;
        }

        /// <summary>
        /// Ustawia kwotę formy płatności o podanej nazwie.
        /// </summary>
        public void F_ustawKwote(string nazwaFormy, decimal kwota)
        {
            foreach (KeyValuePair<FormaPlatnosci, TextBox> para in m_kwoty)
                if (para.Key.Nazwa == nazwaFormy) para.Value.Text = kwota.ToString(CultureInfo.CurrentCulture);
        }

        public override void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            // Tab walks the fields and then returns to the panel: with 3 forms, -1 → 0 → 1 → 2 →
            // -1. With no forms it stays at -1.
            if (e == Keys.Tab) m_biezacaKwota = m_biezacaKwota + 1 < m_kwoty.Count ? m_biezacaKwota + 1 : -1;
            else if (m_biezacaKwota >= 0 && (e == Keys.Enter || e == Keys.Return)) m_biezacaKwota = -1;
            else if (m_biezacaKwota >= 0 && e == Keys.Back) F_obsluzZnakZwykly('\b');
            else base.F_obsluzZnakSpecjalnyDown(e);
        }

        public override void F_obsluzZnakZwykly(char znak)
        {
            if (m_biezacaKwota < 0) { base.F_obsluzZnakZwykly(znak); return; }
            TextBox pole = m_kwoty[m_biezacaKwota].Value;
            // Backspace on empty text leaves it empty.
            if (znak == '\b') pole.Text = pole.Text.Substring(0, Math.Max(0, pole.Text.Length - 1));
            else if (!char.IsControl(znak)) pole.Text = (pole.Text == "0" ? "" : pole.Text) + znak;
        }

        protected override void F_obsluzLogowanie()
        {
            Uzytkownik uzytkownik = m_panel == null ? null : m_panel.F_czyDaneLogowaniaPoprawne();
            // Valid credentials are not enough: the user must also be on the list of authorised
            // users.
            if (uzytkownik == null || !m_uprawnieni.Contains(uzytkownik))
            {
                if (m_panel != null) m_panel.F_wyswietlBladLogowania();
                return;
            }
            // The approver is stored before the callback so Zatwierdzajacy is already set when it
            // runs; the amounts are read only after the dialog closes.
            m_zatwierdzajacy = uzytkownik;
            F_zamknijDialog();
            F_zatwierdz(F_zwrocNominaly(), uzytkownik);
        }

        /// <summary>
        /// Receives a fresh list on each call, so implementations may change the amounts in place.
        /// </summary>
        protected abstract void F_zatwierdz(List<Nominal> nominaly, Uzytkownik zatwierdzajacy);

        public override void F_resetuj()
        {
            base.F_resetuj();
            m_biezacaKwota = -1;
            c_uwagi.Text = String.Empty;
            // Fields are kept and set back to "0"; only F_inicjuj rebuilds them.
            foreach (KeyValuePair<FormaPlatnosci, TextBox> para in m_kwoty) para.Value.Text = "0";
        }
    }

    /// <summary>
    /// Bilans otwarcia zmiany.
    /// </summary>
    public class BilansOtwarciaDialog : BilansDialogBaza
    {
        public BilansOtwarciaDialog()
        {
            c_tytul.Text = "Bilans otwarcia";
        }

        protected override void F_zatwierdz(List<Nominal> nominaly, Uzytkownik zatwierdzajacy)
        {
            Kontekst.IPresenter.F_wprowadzBilansPoczatkowy(nominaly, zatwierdzajacy);
            // The opening balance is entered first, then the opening balance is finalised.
            Kontekst.IPresenter.F_zakonczBilansPoczatkowy();
        }
    }

    /// <summary>
    /// Bilans zamknięcia zmiany.
    /// </summary>
    public class BilansZamknieciaDialog : BilansDialogBaza
    {
        public BilansZamknieciaDialog()
        {
            c_tytul.Text = "Bilans zamknięcia";
            F_dodajPrzycisk("Anuluj", F_zamknijDialog);
        }

        protected override void F_zatwierdz(List<Nominal> nominaly, Uzytkownik zatwierdzajacy)
        {
            Kontekst.IPresenter.F_wprowadzBilansKoncowy(nominaly, zatwierdzajacy);
            Kontekst.IPresenter.F_zakonczBilansKoncowy();
        }
    }

    /// <summary>
    /// Wypłata z kasy (pobranie dodatnie) z uwagami, zatwierdzana przez uprawnionego pracownika.
    /// </summary>
    public class PobranieDodatnieDialog : BilansDialogBaza
    {
        public PobranieDodatnieDialog()
        {
            c_tytul.Text = "Wypłata z kasy";
            c_uwagi.Visible = true;
            F_dodajPrzycisk("Anuluj", F_zamknijDialog);
        }

        protected override void F_zatwierdz(List<Nominal> nominaly, Uzytkownik zatwierdzajacy)
        {
            Kontekst.IPresenter.F_zakonczPobranieKasowe(nominaly, zatwierdzajacy, c_uwagi.Text, Kontekst.KontekstInstance.DomyslnaKasa);
        }
    }

    /// <summary>
    /// Wpłata do kasy (pobranie ujemne): kwoty zapisywane ze znakiem minus.
    /// </summary>
    public class PobranieUjemneDialog : BilansDialogBaza
    {
        public PobranieUjemneDialog()
        {
            c_tytul.Text = "Wpłata do kasy";
            c_uwagi.Visible = true;
            F_dodajPrzycisk("Anuluj", F_zamknijDialog);
        }

        protected override void F_zatwierdz(List<Nominal> nominaly, Uzytkownik zatwierdzajacy)
        {
            // Negated in place before sending: an entered 50 is recorded as -50.
            foreach (Nominal nominal in nominaly) nominal.Kwota = -nominal.Kwota;
            Kontekst.IPresenter.F_zakonczPobranieKasowe(nominaly, zatwierdzajacy, c_uwagi.Text, Kontekst.KontekstInstance.DomyslnaKasa);
        }
    }
}
