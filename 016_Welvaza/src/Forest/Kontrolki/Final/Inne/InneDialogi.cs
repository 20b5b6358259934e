using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MiviNor;

namespace Forest.Kontrolki.Final.Inne
{
    /// <summary>
    /// Okno oczekiwania na dane (baza, drukarka, usługa fiskalna); przycisk Przerwij zgłasza przerwanie ponawiania.
    /// </summary>
    public class PobieranieDialog : ProstyDialog
    {
        /// <summary>
        /// The default case also covers BazaDanych, so a new member added here without its own case
        /// shows the database message.
        /// </summary>
        public enum TypPobieranychDanychEnum { BazaDanych, Drukarka, DrukarkaFiskalna, DrukarkaFiskalnaNETSrv, RaportDobowy }

        private TypPobieranychDanychEnum m_typ = TypPobieranychDanychEnum.BazaDanych;
        /// <summary>
        /// The Przerwij button writes this flag and ZgloszonoPrzerwanie reads it; volatile lets a
        /// read on another thread see the write without a lock.
        /// </summary>
        private volatile bool m_zgloszonoPrzerwanie;
        private string m_procedura = String.Empty;

        public PobieranieDialog()
        {
            c_tytul.Text = "Proszę czekać";
            // Przerwij only records the request and leaves the dialog open, so the waiting code
            // has to poll ZgloszonoPrzerwanie and close the dialog itself.
            F_dodajPrzycisk("Przerwij", () => m_zgloszonoPrzerwanie = true);
            // Fills the message before any type or procedure is set, so a new dialog shows the
            // database text followed by an empty second line.
            F_odswiezOpis();
        }

        public bool ZgloszonoPrzerwanie { get { return m_zgloszonoPrzerwanie; } }

        public TypPobieranychDanychEnum TypPobieranychDanych
        {
            get { return m_typ; }
            // The setter redraws the message, so a type change shows at once.
            set { m_typ = value; F_odswiezOpis(); }
        }

        public void F_ustawProcedure(string procedura)
        {
            m_procedura = procedura;
            F_odswiezOpis();
        }

        private void F_odswiezOpis()
        {
            string co;
            switch (m_typ)
            {
                case TypPobieranychDanychEnum.Drukarka: co = "Trwa drukowanie..."; break;
                case TypPobieranychDanychEnum.DrukarkaFiskalna: co = "Trwa komunikacja z drukarką fiskalną..."; break;
                case TypPobieranychDanychEnum.DrukarkaFiskalnaNETSrv: co = "Trwa ponowne uruchamianie usługi fiskalizacji..."; break;
                case TypPobieranychDanychEnum.RaportDobowy: co = "Trwa wykonywanie raportu dobowego..."; break;
                default: co = "Trwa pobieranie danych z bazy..."; break;
            }
            // The procedure name goes on a second line; an empty procedure leaves that line blank.
            c_komunikat.Text = co + Environment.NewLine + m_procedura;
        }

        public override void F_resetuj()
        {
            // Reset clears only the interrupt flag; the type and the procedure text stay from the
            // previous showing.
            m_zgloszonoPrzerwanie = false;
        }
    }

    /// <summary>
    /// Pytanie o odzyskanie niezakończonych dokumentów kasjera zapisanych przed awarią.
    /// </summary>
    public class PrzywracanieDialog : ProstyDialog
    {
        public event Action OdzyskujDane;
        public event Action AnulujOdzyskiwanie;

        public PrzywracanieDialog()
        {
            c_tytul.Text = "Odzyskiwanie dokumentów";
            c_komunikat.Text = "Poprzednia praca programu nie została poprawnie zakończona. Czy odzyskać niezakończone dokumenty?";
            // The dialog closes first and the event is raised afterwards; with no subscriber,
            // either button only closes the dialog.
            F_dodajPrzycisk("Odzyskaj", () => { F_zamknijDialog(); if (OdzyskujDane != null) OdzyskujDane(); });
            F_dodajPrzycisk("Porzuć", () => { F_zamknijDialog(); if (AnulujOdzyskiwanie != null) AnulujOdzyskiwanie(); });
        }
    }

    /// <summary>
    /// Blokada stanowiska: przekroczono liczbę dni pracy bez aktywacji. Można jedynie zamknąć program.
    /// </summary>
    public class PrzeszkodaDialog : ProstyDialog
    {
        public PrzeszkodaDialog()
        {
            c_tytul.Text = "Stanowisko zablokowane";
            c_tytul.ForeColor = Color.DarkRed;
            c_komunikat.Text = "Przekroczono dopuszczalną liczbę dni pracy bez aktywacji programu. Aktywuj program, aby kontynuować pracę.";
            // This is the only button, so leaving the dialog always ends the application.
            F_dodajPrzycisk("Zamknij program", () => { F_zamknijDialog(); Application.Exit(); });
        }
    }

    /// <summary>
    /// Wybór jednej z kilku opcji; Rezultat to wartość wybranej opcji albo null po anulowaniu.
    /// </summary>
    public class TaskDialog : ProstyDialog
    {
        private object m_rezultat;
        private FlowLayoutPanel c_opcje;

        public TaskDialog()
        {
            c_ramka.Height = 380;
            c_opcje = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 160, FlowDirection = FlowDirection.TopDown };
            c_ramka.Controls.Add(c_opcje);
            // WinForms docks controls from the back of the z-order to the front, so bringing
            // c_komunikat to the front last gives it the space left after the bottom-docked
            // options panel.
            c_opcje.BringToFront();
            c_komunikat.BringToFront();
            // Cancel leaves Rezultat null, so an option whose Wartosc is null reads the same as a
            // cancel.
            F_dodajPrzycisk("Anuluj", () => { m_rezultat = null; F_zamknijDialog(); });
        }

        public object Rezultat { get { return m_rezultat; } }

        public void F_ustawDane(string tytul, string opis)
        {
            c_tytul.Text = tytul;
            c_komunikat.Text = opis;
        }

        public void F_ustawOpcjeDoWyboru(List<ForestTaskDialogElement> elementy)
        {
            // Replaces any options from an earlier call, so the list shown is exactly the last one
            // passed in.
            c_opcje.Controls.Clear();
            foreach (ForestTaskDialogElement element in elementy)
            {
                // Each click handler captures its own element, so every button returns its own
                // Wartosc.
                ForestTaskDialogElement wybrany = element;
                Button opcja = new Button { Text = element.Nazwa + " " + element.Wartosc, Width = 520, Height = 46, Image = element.Zdjecie, ImageAlign = ContentAlignment.MiddleLeft };
                opcja.Click += (s, e) => { m_rezultat = wybrany.Wartosc; F_zamknijDialog(); };
                c_opcje.Controls.Add(opcja);
            }
        }

        public override void F_resetuj()
        {
            m_rezultat = null;
        }
    }

    /// <summary>
    /// Informacje o programie.
    /// </summary>
    public class AboutDialog : ProstyDialog
    {
        public AboutDialog()
        {
            c_tytul.Text = "Informacje o programie";
            F_dodajPrzycisk("Zgłoś błąd", () => Forest.Obiekty.Kontekst.IPresenter.F_raportujBlad());
            F_dodajPrzycisk("OK", F_zamknijDialog);
        }

        public override void F_resetuj()
        {
            // Built at reset rather than in the constructor, so it uses the window Text as it is
            // when the dialog is shown again.
            c_komunikat.Text = Text + Environment.NewLine + "Wersja pliku: " + Application.ProductVersion;
        }
    }

    /// <summary>
    /// Menu stanowiska; Rezultat to wybrana opcja (Brak po zamknięciu bez wyboru).
    /// </summary>
    public class MenuDialog : ProstyDialog
    {
        public enum RezultatEnum
        {
            /// <summary>
            /// Brak means the menu was closed without a choice; it is also the value after reset.
            /// </summary>
            Brak, Informacje, RaportDobowy, WlaczSkroty, WylaczSkroty, WyjdzOdAplikacji, ZamknijZmiane, PobranieUjemne,
            PobranieDodatnie, RaportZKasy, AnulujDokument, OtworzSzuflade, RefreshBazy, Blokada, Wyloguj,
            RestartFiskalizacji, StanKasy, ReprintLubFiskalizacja, Minimalizuj, UsunWszystkieRabaty
        }

        private RezultatEnum m_rezultat = RezultatEnum.Brak;
        public RezultatEnum Rezultat { get { return m_rezultat; } }

        public MenuDialog()
        {
            c_tytul.Text = "Menu";
            c_ramka.Size = new Size(560, 520);
            c_komunikat.Visible = false;
            FlowLayoutPanel opcje = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(6) };
            c_ramka.Controls.Add(opcje);
            opcje.BringToFront();
            // The order of these calls sets the order of the buttons in the flow panel.
            F_dodajOpcje(opcje, "Anuluj dokument", RezultatEnum.AnulujDokument);
            F_dodajOpcje(opcje, "Usuń wszystkie rabaty", RezultatEnum.UsunWszystkieRabaty);
            F_dodajOpcje(opcje, "Wpłata do kasy", RezultatEnum.PobranieUjemne);
            F_dodajOpcje(opcje, "Wypłata z kasy", RezultatEnum.PobranieDodatnie);
            F_dodajOpcje(opcje, "Stan kasy", RezultatEnum.StanKasy);
            F_dodajOpcje(opcje, "Raport z kasy", RezultatEnum.RaportZKasy);
            F_dodajOpcje(opcje, "Raport dobowy", RezultatEnum.RaportDobowy);
            F_dodajOpcje(opcje, "Otwórz szufladę", RezultatEnum.OtworzSzuflade);
            F_dodajOpcje(opcje, "Ostatni dokument", RezultatEnum.ReprintLubFiskalizacja);
            F_dodajOpcje(opcje, "Restart fiskalizacji", RezultatEnum.RestartFiskalizacji);
            F_dodajOpcje(opcje, "Odśwież dane", RezultatEnum.RefreshBazy);
            F_dodajOpcje(opcje, "Włącz skróty", RezultatEnum.WlaczSkroty);
            F_dodajOpcje(opcje, "Wyłącz skróty", RezultatEnum.WylaczSkroty);
            F_dodajOpcje(opcje, "Blokada", RezultatEnum.Blokada);
            F_dodajOpcje(opcje, "Wyloguj", RezultatEnum.Wyloguj);
            F_dodajOpcje(opcje, "Zamknij zmianę", RezultatEnum.ZamknijZmiane);
            F_dodajOpcje(opcje, "Minimalizuj", RezultatEnum.Minimalizuj);
            F_dodajOpcje(opcje, "Informacje", RezultatEnum.Informacje);
            F_dodajOpcje(opcje, "Wyjdź z programu", RezultatEnum.WyjdzOdAplikacji);
            // Zamknij goes through F_wybierz with Brak, so the caller always gets a defined
            // Rezultat.
            F_dodajPrzycisk("Zamknij", () => F_wybierz(RezultatEnum.Brak));
        }

        private void F_dodajOpcje(FlowLayoutPanel opcje, string tekst, RezultatEnum rezultat)
        {
            Button opcja = new Button { Text = tekst, Size = new Size(168, 40) };
            opcja.Click += (s, e) => F_wybierz(rezultat);
            opcje.Controls.Add(opcja);
        }

        /// <summary>
        /// Public so a choice can be made without a click; it always closes the dialog.
        /// </summary>
        public void F_wybierz(RezultatEnum rezultat)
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
