using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Forest.Obiekty;
using Forest.Kontrolki.Final.Inne;

namespace Forest.Kontrolki.Final.Sprzedaz
{
    /// <summary>
    /// Ekran sprzedaży: kod towaru (wpisany lub z czytnika), lista pozycji bieżącego dokumentu, suma
    /// i panel płatności. Działania przekazuje prezenterowi; listę odświeża po jego zdarzeniach.
    /// </summary>
    public class SprzedazDialog : MiviNor.ForestDialog
    {
        public enum KontekstEnum { Sprzedaz, SprawdzanieCeny, EdytujTowar, EdytujRabatTowaru, EdytujRabatTowaru_KlientIndywidualny, Platnosc }

        private KontekstEnum m_kontekst = KontekstEnum.Sprzedaz;
        protected Label c_typDokumentu;
        protected Label c_klient;
        protected TextBox c_kod;
        protected ListView c_pozycje;
        protected Label c_suma;
        protected Panel c_platnosc;
        protected ComboBox c_formaPlatnosci;
        protected TextBox c_kwota;
        /// <summary>
        /// True while c_kwota holds a suggested amount rather than one the cashier typed.
        /// </summary>
        private bool m_kwotaPodpowiedz;
        protected FlowLayoutPanel c_przyciski;
        /// <summary>
        /// The presenter handlers are attached only once, so repeated F_inicjuj calls do not
        /// refresh the list several times per event.
        /// </summary>
        private bool m_podpieto;

        public SprzedazDialog()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Size = new Size(1024, 768);
            BackColor = Color.FromArgb(217, 224, 227);

            Panel gora = new Panel { Dock = DockStyle.Top, Height = 80 };
            c_typDokumentu = new Label { Location = new Point(10, 6), Size = new Size(300, 30), Font = new Font("Tahoma", 14, FontStyle.Bold) };
            c_klient = new Label { Location = new Point(320, 6), Size = new Size(500, 30), Font = new Font("Tahoma", 11) };
            gora.Controls.Add(new Label { Text = "Kod:", Location = new Point(10, 46), Size = new Size(50, 26) });
            c_kod = new TextBox { Location = new Point(60, 42), Size = new Size(360, 30), Font = new Font("Tahoma", 14) };
            c_kod.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; F_zatwierdzKod(); } };
            gora.Controls.AddRange(new Control[] { c_typDokumentu, c_klient, c_kod });

            c_pozycje = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, Font = new Font("Tahoma", 11) };
            c_pozycje.Columns.Add("Lp", 50);
            c_pozycje.Columns.Add("Towar", 420);
            c_pozycje.Columns.Add("Ilość", 100);
            c_pozycje.Columns.Add("Cena", 120);
            c_pozycje.Columns.Add("Wartość", 140);

            c_suma = new Label { Dock = DockStyle.Bottom, Height = 44, Font = new Font("Tahoma", 18, FontStyle.Bold), TextAlign = ContentAlignment.MiddleRight };

            c_platnosc = new Panel { Dock = DockStyle.Bottom, Height = 60, Visible = false };
            c_formaPlatnosci = new ComboBox { Location = new Point(10, 14), Size = new Size(240, 30), DropDownStyle = ComboBoxStyle.DropDownList };
            c_kwota = new TextBox { Location = new Point(260, 12), Size = new Size(160, 30), Font = new Font("Tahoma", 12) };
            Button zaplac = new Button { Text = "Zapłać", Location = new Point(430, 8), Size = new Size(130, 42) };
            zaplac.Click += (s, e) => F_zaplac();
            Button wroc = new Button { Text = "Wróć", Location = new Point(570, 8), Size = new Size(130, 42) };
            wroc.Click += (s, e) => F_przelaczPanelNaSprzedaz();
            c_platnosc.Controls.AddRange(new Control[] { c_formaPlatnosci, c_kwota, zaplac, wroc });

            c_przyciski = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 56, Padding = new Padding(4) };
            F_dodajPrzyciski();

            // Later-added Bottom controls dock first: c_przyciski is at the very bottom, with
            // c_platnosc above it and c_suma above that. gora takes the top, and the item list
            // fills what is left.
            Controls.Add(c_pozycje);
            Controls.Add(c_suma);
            Controls.Add(c_platnosc);
            Controls.Add(c_przyciski);
            Controls.Add(gora);
        }

        protected virtual void F_dodajPrzyciski()
        {
            F_dodajPrzycisk("Ilość", F_zmienIlosc);
            F_dodajPrzycisk("Storno", () => Kontekst.IPresenter.F_wyswietlPozycjeDoStorno());
            F_dodajPrzycisk("Rabat", F_rabatNaDokument);
            F_dodajPrzycisk("Klient", () => F_wybierzKlienta(false));
            // This only switches the context. F_SprawdzCene sets it back to Sprzedaz.
            F_dodajPrzycisk("Cena", () => m_kontekst = KontekstEnum.SprawdzanieCeny);
            F_dodajPrzycisk("Płatność", () => Kontekst.IPresenter.F_podsumowanieDokumentu());
            F_dodajPrzycisk("Nowy dok.", () => Kontekst.IPresenter.F_rozpocznijNowyDokument());
            F_dodajPrzycisk("Dokumenty", F_przelaczDokument);
            F_dodajPrzycisk("Zwrot", () => Kontekst.IPresenter.F_przejdzDoWystawianiaZwrotu());
            F_dodajPrzycisk("Fakt. det.", () => Kontekst.IPresenter.F_przejdzDoWystawianiaFakturyDetalicznej());
            F_dodajPrzycisk("Menu", () => Kontekst.IPresenter.F_wyswietlMenuKontekstowe());
        }

        protected void F_dodajPrzycisk(string tekst, Action akcja)
        {
            Button przycisk = new Button { Text = tekst, Size = new Size(88, 44) };
            przycisk.Click += (s, e) => akcja();
            c_przyciski.Controls.Add(przycisk);
        }

        public KontekstEnum BiezacyKontekst
        {
            get { return m_kontekst; }
            set { m_kontekst = value; }
        }

        /// <summary>
        /// Podpina się pod zdarzenia prezentera (raz) i ustawia formy płatności.
        /// </summary>
        public override void F_inicjuj()
        {
            // If no presenter exists yet, attaching is retried on the next call.
            if (!m_podpieto && Kontekst.IPresenter != null)
            {
                IPresenterInterface p = Kontekst.IPresenter;
                p.PresenterNowaPozycja += poz => F_odswiez();
                p.PresenterUsunietoPozycje += poz => F_odswiez();
                p.PresenterNowyDokument += d => F_odswiez();
                p.PresenterPoPrzelaczeniuDokumentu += () => F_odswiez();
                p.PresenterZmianaIlosci += (i, s) => F_odswiez();
                p.PresenterZmianaKlienta += k => F_odswiez();
                p.PresenterZmianaTypuDokumentu += t => F_odswiez();
                p.PresenterZakonczonoDokument += d => { F_przelaczPanelNaSprzedaz(); F_odswiez(); };
                p.PresenterAnulowanoDokument += d => { F_przelaczPanelNaSprzedaz(); F_odswiez(); };
                m_podpieto = true;
            }
            // Payment forms are reloaded on every call, and the first one is selected.
            c_formaPlatnosci.Items.Clear();
            if (Kontekst.KontekstInstance.FormyPlatnosci != null)
                foreach (FormaPlatnosci forma in Kontekst.KontekstInstance.FormyPlatnosci) c_formaPlatnosci.Items.Add(forma);
            if (c_formaPlatnosci.Items.Count > 0) c_formaPlatnosci.SelectedIndex = 0;
        }

        public override void F_resetuj()
        {
            m_kontekst = KontekstEnum.Sprzedaz;
            F_przelaczPanelNaSprzedaz();
            F_odswiez();
        }

        /// <summary>
        /// Odczytuje pozycje, typ, klienta i sumę bieżącego dokumentu.
        /// </summary>
        public void F_odswiez()
        {
            // Presenter events may arrive off the UI thread. BeginInvoke queues the refresh and
            // returns before it runs.
            if (InvokeRequired) { BeginInvoke(new Action(F_odswiez)); return; }
            Dokument dokument = Kontekst.KontekstInstance.BiezacyDokument;
            c_pozycje.Items.Clear();
            if (dokument == null) { c_suma.Text = String.Empty; return; }
            foreach (Pozycja pozycja in dokument.Pozycje)
            {
                // The quantity shows up to three decimals (2.5 gives "2.5", 1 gives "1"); money
                // always shows two. Both use the current culture.
                ListViewItem wiersz = new ListViewItem(new string[] { pozycja.Lp.ToString(), pozycja.TowarNazwa, pozycja.Ilosc.ToString("0.###"), pozycja.CenaBrutto.ToString("0.00"), pozycja.WartoscBrutto.ToString("0.00") });
                // The row keeps its Pozycja so storno can reach it.
                wiersz.Tag = pozycja;
                c_pozycje.Items.Add(wiersz);
            }
            // The last row is selected, so storno without a choice targets the most recent item.
            if (c_pozycje.Items.Count > 0) c_pozycje.Items[c_pozycje.Items.Count - 1].Selected = true;
            c_typDokumentu.Text = dokument.TypSlownie;
            c_klient.Text = Kontekst.KontekstInstance.BiezacyKlient == null ? String.Empty : "Klient: " + Kontekst.KontekstInstance.BiezacyKlient;
            c_suma.Text = "Razem: " + dokument.WartoscCalkowita.ToString("0.00");
        }

        public void F_usunWszystkiePozycjeZListy()
        {
            c_pozycje.Items.Clear();
        }

        private void F_zatwierdzKod()
        {
            // The field is emptied before handling so the next scan starts clean; a blank code
            // does nothing.
            string kod = c_kod.Text.Trim();
            c_kod.Text = String.Empty;
            if (kod.Length == 0) return;
            F_obsluzKodKreskowy(kod);
        }

        /// <summary>
        /// Kod wpisany na ekranie sprzedaży idzie tą samą drogą co kod z czytnika.
        /// </summary>
        public virtual void F_obsluzKodKreskowy(string kod)
        {
            // Without a presenter of this type nothing is sold, but the list is still refreshed.
            Forest.Presenter.Base.Presenter prezenter = Kontekst.IPresenter as Forest.Presenter.Base.Presenter;
            if (prezenter != null) prezenter.F_zakupTowar(kod);
            F_odswiez();
        }

        /// <summary>
        /// Pokazuje cenę towaru o podanym kodzie zamiast go sprzedawać, po czym wraca do sprzedaży.
        /// </summary>
        public void F_SprawdzCene(string kod)
        {
            m_kontekst = KontekstEnum.Sprzedaz;
            Towar towar = Kontekst.IPresenter.F_zwrocTowarOKodzie(kod);
            if (towar == null)
                Kontekst.IPresenter.F_wyswietlInformacje("Nie znaleziono towaru o kodzie " + kod);
            else
                Kontekst.IPresenter.F_wyswietlInformacje(towar.Nazwa + Environment.NewLine + "Cena: " + towar.CenaBrutto.ToString("0.00"));
        }

        private void F_zmienIlosc()
        {
            string wynik = Kontekst.IPresenter.F_wprowadzZKlawiaturyEkranowej("Ilość", Kontekst.KontekstInstance.BiezacaIlosc.ToString(CultureInfo.CurrentCulture), 3, false, this, false);
            decimal ilosc;
            // A null result, unparsable text, or zero or a negative value leaves the quantity
            // unchanged.
            if (wynik != null && decimal.TryParse(wynik, NumberStyles.Number, CultureInfo.CurrentCulture, out ilosc) && ilosc > 0)
                Kontekst.KontekstInstance.BiezacaIlosc = ilosc;
        }

        private void F_rabatNaDokument()
        {
            string wynik = Kontekst.IPresenter.F_wprowadzZKlawiaturyEkranowej("Rabat na dokument [%]", "0", 2, false, this, false);
            decimal rabat;
            // The percentage becomes a fraction: 15 gives 0.15. The range is not checked here.
            if (wynik != null && decimal.TryParse(wynik, NumberStyles.Number, CultureInfo.CurrentCulture, out rabat))
                Kontekst.IPresenter.F_wprowadzRabatNaDokument(rabat / 100, true);
        }

        private void F_przelaczDokument()
        {
            string wynik = Kontekst.IPresenter.F_wprowadzZKlawiaturyEkranowej("Numer otwartego dokumentu", "1", 0, false, this, false);
            int lp;
            // The cashier counts the open documents from 1; the presenter from 0.
            if (wynik != null && int.TryParse(wynik, out lp))
                Kontekst.IPresenter.F_przelaczBiezacyDokumentLp(lp - 1);
        }

        /// <summary>
        /// Wybór klienta z listy; true, gdy dokument ma klienta.
        /// </summary>
        private bool F_wybierzKlienta(bool zUproszczonymi)
        {
            // Nothing chosen gives null, and the current customer is kept.
            Podmiot podmiot = WyborDialog.F_wybierz("Wybierz klienta", Kontekst.IPresenter.F_DBzwrocKlientow(zUproszczonymi)) as Podmiot;
            // The chosen customer becomes the current one; the presenter puts it on the document (F_zmienKontrahenta edits a customer's data).
            if (podmiot != null)
                Kontekst.KontekstInstance.BiezacyKlient = podmiot;
            F_odswiez();
            // Also true when a customer was already set and none was chosen now.
            return Kontekst.KontekstInstance.BiezacyKlient != null;
        }

        /// <summary>
        /// Faktura uproszczona wymaga klienta: zwraca true, gdy jest już wybrany lub zostanie wybrany teraz.
        /// </summary>
        public bool F_kontrahentUproszczony()
        {
            if (Kontekst.KontekstInstance.BiezacyKlient != null) return true;
            return F_wybierzKlienta(true);
        }

        public Control PobierzPanelTypu()
        {
            return c_typDokumentu;
        }

        public void ZmienTypDokumentuNaFakture()
        {
            // BiezacyDokument is used without a null check.
            Kontekst.KontekstInstance.BiezacyDokument.CzyUproszczona = false;
            Kontekst.KontekstInstance.BiezacyDokument.Typ = Dokument.TypDokumentuEnum.Faktura;
            F_odswiez();
        }

        /// <summary>
        /// Storno zaznaczonej (domyślnie ostatniej) pozycji.
        /// </summary>
        public void F_wyswietlPozycjeDoStorno()
        {
            // With nothing selected there is no storno and no refresh.
            if (c_pozycje.SelectedItems.Count == 0) return;
            Pozycja pozycja = c_pozycje.SelectedItems[0].Tag as Pozycja;
            if (pozycja != null) F_stornuj(pozycja);
            F_odswiez();
        }

        protected virtual void F_stornuj(Pozycja pozycja)
        {
            Kontekst.IPresenter.F_stornujPozycje(pozycja);
        }

        public void F_przelaczPanelNaPodsumowanie()
        {
            m_kontekst = KontekstEnum.Platnosc;
            Dokument dokument = Kontekst.KontekstInstance.BiezacyDokument;
            // Formatted with the current culture, so F_zaplac parses it back with the same
            // culture.
            c_kwota.Text = dokument == null ? "0" : dokument.WartoscCalkowita.ToString("0.00", CultureInfo.CurrentCulture);
            m_kwotaPodpowiedz = true;
            c_platnosc.Visible = true;
        }

        public void F_przejdzDoPlatnosci()
        {
            F_przelaczPanelNaPodsumowanie();
        }

        private void F_przelaczPanelNaSprzedaz()
        {
            if (InvokeRequired) { BeginInvoke(new Action(F_przelaczPanelNaSprzedaz)); return; }
            // Only the payment context is left; any other context stays as it was.
            if (m_kontekst == KontekstEnum.Platnosc) m_kontekst = KontekstEnum.Sprzedaz;
            c_platnosc.Visible = false;
        }

        /// <summary>
        /// Dodaje płatność wybraną formą na wpisaną kwotę i kończy dokument.
        /// </summary>
        private void F_zaplac()
        {
            FormaPlatnosci forma = c_formaPlatnosci.SelectedItem as FormaPlatnosci;
            decimal kwota;
            // With no form selected or an unparsable amount, nothing is added.
            if (forma == null || !decimal.TryParse(c_kwota.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out kwota)) return;
            F_zaplac(forma, kwota);
        }

        public StanZafiskalizowaniaDokumentuEnum F_zaplac(FormaPlatnosci forma, decimal kwota)
        {
            // Kwota is set on the object UtworzKopie returns, not on the form offered in the list.
            FormaPlatnosci platnosc = (FormaPlatnosci)forma.UtworzKopie();
            platnosc.Kwota = kwota;
            Dokument dokument = Kontekst.KontekstInstance.BiezacyDokument;
            dokument.FormyPlatnosci.Add(platnosc);
            // A part payment leaves the rest to pay in another form; the document is closed once it is paid.
            decimal reszta = dokument.WartoscCalkowita - dokument.FormyPlatnosci.Sum(f => f.Kwota);
            // Example: total 100.00 with 60.00 paid leaves 40.00, shown as the new suggestion.
            // Brak is returned and the document stays open.
            if (reszta > 0) { c_kwota.Text = reszta.ToString("0.00", CultureInfo.CurrentCulture); m_kwotaPodpowiedz = true; return StanZafiskalizowaniaDokumentuEnum.Brak; }
            // What was handed over above the total is given back as change: a negative payment in the till's change form.
            if (reszta < 0) { FormaPlatnosci formaReszty = (FormaPlatnosci)Kontekst.KontekstInstance.DomyslnaFormaReszty.UtworzKopie(); formaReszty.Kwota = reszta; dokument.FormyPlatnosci.Add(formaReszty); }
            // Reached once the payments cover the total. Example: 120.00 handed over on 100.00
            // adds a change payment of −20.00, so the forms sum to 100.00.
            StanZafiskalizowaniaDokumentuEnum stan = Kontekst.IPresenter.F_zakonczWprowadzaniePlatnosci();
            // A closed document has left the open ones: the sale goes on with a new one, or with the last open one (as after cancelling).
            if (!Kontekst.KontekstInstance.Dokumenty.ContainsKey(dokument.GuidDokumentu))
            {
                // Dokumenty is counted from 0, so Count − 1 is the last open document.
                if (Kontekst.KontekstInstance.Dokumenty.Count == 0) Kontekst.IPresenter.F_rozpocznijNowyDokument();
                else Kontekst.IPresenter.F_przelaczBiezacyDokumentLp(Kontekst.KontekstInstance.Dokumenty.Count - 1);
            }
            F_przelaczPanelNaSprzedaz();
            F_odswiez();
            return stan;
        }

        public override void F_obsluzZnakZwykly(char znak)
        {
            // While paying, the keys enter the amount.
            TextBox pole = c_platnosc.Visible ? c_kwota : c_kod;
            // ...and a payment form's shortcut letter (Skrot) chooses that form.
            FormaPlatnosci forma = c_platnosc.Visible ? c_formaPlatnosci.Items.OfType<FormaPlatnosci>().FirstOrDefault(f => string.Equals(f.Skrot, znak.ToString(), StringComparison.OrdinalIgnoreCase)) : null;
            // While paying, a character matching a form's Skrot (ignoring case) selects that form
            // instead of being typed. This check comes before Enter and Backspace.
            if (forma != null) c_formaPlatnosci.SelectedItem = forma;
            else if (znak == '\r') { if (c_platnosc.Visible) F_zaplac(); else F_zatwierdzKod(); }
            else if (znak == '\b') { m_kwotaPodpowiedz = false; if (pole.Text.Length > 0) pole.Text = pole.Text.Substring(0, pole.Text.Length - 1); }
            // The amount to pay (or the rest) is a suggestion that Enter accepts and the first character typed replaces.
            else if (!char.IsControl(znak)) { pole.Text = (pole == c_kwota && m_kwotaPodpowiedz ? String.Empty : pole.Text) + znak; m_kwotaPodpowiedz = false; }
        }

        public override void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            // Enter pays while the payment panel is shown and confirms the code otherwise. Esc
            // only closes the payment panel.
            if (e == Keys.Back) F_obsluzZnakZwykly('\b');
            else if ((e == Keys.Enter || e == Keys.Return) && c_platnosc.Visible) F_zaplac();
            else if (e == Keys.Enter || e == Keys.Return) F_zatwierdzKod();
            else if (e == Keys.Escape && c_platnosc.Visible) F_przelaczPanelNaSprzedaz();
        }
    }

    /// <summary>
    /// Wspólna część zwrotu i faktury detalicznej: wybór paragonu, zaznaczenie jego pozycji (ręcznie
    /// lub kodem z czytnika), przeniesienie ich na dokument i rozliczenie.
    /// </summary>
    public abstract class DokumentDoParagonuDialog : ProstyDialog
    {
        private CheckedListBox c_pozycjeParagonu;
        private ComboBox c_formaPlatnosci;

        protected DokumentDoParagonuDialog()
        {
            // A larger frame than the base 560×300, with the message reduced to a 36 px strip at
            // the top.
            c_ramka.Size = new Size(700, 520);
            c_komunikat.Dock = DockStyle.Top;
            c_komunikat.Height = 36;
            c_pozycjeParagonu = new CheckedListBox { Dock = DockStyle.Fill, Font = new Font("Tahoma", 11), CheckOnClick = true };
            c_formaPlatnosci = new ComboBox { Dock = DockStyle.Bottom, DropDownStyle = ComboBoxStyle.DropDownList };
            c_ramka.Controls.Add(c_pozycjeParagonu);
            c_ramka.Controls.Add(c_formaPlatnosci);
            // Bringing the list to the front makes it dock last, so it fills the space left by the
            // title, message, payment box and buttons.
            c_pozycjeParagonu.BringToFront();
            // Zatwierdź is added first, so it appears rightmost. This class's own key handling
            // reacts only to Escape.
            F_dodajPrzycisk("Zatwierdź", () => F_zatwierdz());
            F_dodajPrzycisk("Paragon", F_wybierzParagon);
            F_dodajPrzycisk("Anuluj", F_zamknijDialog);
        }

        protected abstract List<Dokument> F_zwrocParagony();

        public override void F_inicjuj()
        {
            c_formaPlatnosci.Items.Clear();
            if (Kontekst.KontekstInstance.FormyPlatnosci != null)
                foreach (FormaPlatnosci forma in Kontekst.KontekstInstance.FormyPlatnosci) c_formaPlatnosci.Items.Add(forma);
            if (c_formaPlatnosci.Items.Count > 0) c_formaPlatnosci.SelectedIndex = 0;
        }

        public override void F_resetuj()
        {
            c_pozycjeParagonu.Items.Clear();
            c_komunikat.Text = "Wybierz paragon.";
        }

        private void F_wybierzParagon()
        {
            Dokument paragon = WyborDialog.F_wybierz("Wybierz paragon", F_zwrocParagony()) as Dokument;
            if (paragon != null) F_ustawParagon(paragon);
        }

        public void F_ustawParagon(Dokument paragon)
        {
            // The receipt becomes the returned document and the current one's related document,
            // and its customer is copied over. BiezacyDokument must not be null.
            Kontekst.KontekstInstance.DokumentZwracany = paragon;
            Kontekst.KontekstInstance.BiezacyDokument.Powiazany = paragon;
            Kontekst.KontekstInstance.BiezacyDokument.Kontrahent = paragon.Kontrahent;
            c_komunikat.Text = paragon.ToString();
            c_pozycjeParagonu.Items.Clear();
            // Choosing another receipt reloads the rows, so earlier ticks are lost.
            foreach (Pozycja pozycja in Kontekst.IPresenter.F_DBzwrocPozycjeDokumentu(paragon))
                c_pozycjeParagonu.Items.Add(new WierszPozycji(pozycja));
        }

        /// <summary>
        /// Zaznacza pierwszą niezaznaczoną pozycję paragonu z towarem o tym kodzie.
        /// </summary>
        public void F_obsluzKodKreskowy(string kod)
        {
            // Unknown codes are ignored. Each scan ticks one more row, so two rows of the same
            // product need two scans. Products are compared by Id.
            Towar towar = Kontekst.IPresenter.F_zwrocTowarOKodzie(kod);
            if (towar == null) return;
            for (int i = 0; i < c_pozycjeParagonu.Items.Count; i++)
            {
                Pozycja pozycja = ((WierszPozycji)c_pozycjeParagonu.Items[i]).Pozycja;
                if (!c_pozycjeParagonu.GetItemChecked(i) && pozycja.Towar != null && pozycja.Towar.Id == towar.Id)
                {
                    c_pozycjeParagonu.SetItemChecked(i, true);
                    return;
                }
            }
        }

        /// <summary>
        /// Przenosi zaznaczone pozycje w całej ilości na dokument i rozlicza go wybraną formą płatności.
        /// </summary>
        public StanZafiskalizowaniaDokumentuEnum F_zatwierdz()
        {
            foreach (object element in c_pozycjeParagonu.CheckedItems)
            {
                Pozycja pozycja = ((WierszPozycji)element).Pozycja;
                // Always the whole quantity of the row; a partial return is not possible here.
                pozycja.IloscZwracana = pozycja.Ilosc;
                Kontekst.IPresenter.F_dokonajZwrotuPozycjiLubZakupuDetalicznej(pozycja);
            }
            Dokument dokument = Kontekst.KontekstInstance.BiezacyDokument;
            FormaPlatnosci forma = c_formaPlatnosci.SelectedItem as FormaPlatnosci;
            // Rows are already passed to the presenter before this check; on Blad the dialog stays
            // open.
            if (dokument == null || dokument.Pozycje.Count == 0 || forma == null) return StanZafiskalizowaniaDokumentuEnum.Blad;
            FormaPlatnosci platnosc = (FormaPlatnosci)forma.UtworzKopie();
            // A single payment for the full total; no change is computed.
            platnosc.Kwota = dokument.WartoscCalkowita;
            dokument.FormyPlatnosci.Add(platnosc);
            StanZafiskalizowaniaDokumentuEnum stan = Kontekst.IPresenter.F_zakonczWprowadzaniePlatnosci();
            F_zamknijDialog();
            return stan;
        }

        protected void F_anuluj(string komunikat)
        {
            // The dialog closes only when the answer is yes.
            if (Kontekst.IPresenter.F_wyswietlDialogTakNie(komunikat))
                F_zamknijDialog();
        }

        public override void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            if (e == Keys.Escape) F_zamknijDialog();
        }

        /// <summary>
        /// The checked list shows ToString, for example "3. Name  2 x 4.50".
        /// </summary>
        private class WierszPozycji
        {
            public readonly Pozycja Pozycja;
            public WierszPozycji(Pozycja pozycja) { Pozycja = pozycja; }
            public override string ToString()
            {
                return Pozycja.Lp + ". " + Pozycja.TowarNazwa + "  " + Pozycja.Ilosc.ToString("0.###") + " x " + Pozycja.CenaBrutto.ToString("0.00");
            }
        }
    }

    /// <summary>
    /// Zwrot towaru z paragonu.
    /// </summary>
    public class ZwrotDialog : DokumentDoParagonuDialog
    {
        public ZwrotDialog()
        {
            c_tytul.Text = "Zwrot";
        }

        protected override List<Dokument> F_zwrocParagony()
        {
            return Kontekst.IPresenter.F_ZwrocListeParagonow();
        }

        public void F_anulujWystawianieZwrotu(string komunikat)
        {
            F_anuluj(komunikat);
        }
    }

    /// <summary>
    /// Faktura VAT detaliczna do paragonu.
    /// </summary>
    public class DetalicznaDialog : DokumentDoParagonuDialog
    {
        public DetalicznaDialog()
        {
            c_tytul.Text = "Faktura detaliczna";
        }

        protected override List<Dokument> F_zwrocParagony()
        {
            return Kontekst.IPresenter.F_ZwrocListeParagonowDlaFakturyDetalicznej();
        }

        public void F_anulujWystawianieFakturyDetalicznej(string komunikat)
        {
            F_anuluj(komunikat);
        }
    }
}
