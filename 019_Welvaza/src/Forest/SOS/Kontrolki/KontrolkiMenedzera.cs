using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using MiviNor;
using Synchronizator.Kontroler;
using Synchronizator.Kontroler.DB;
using Synchronizator.Kontroler.Logika;

namespace Forest.SOS.Presentation
{
    /// <summary>
    /// Panel nagłówka paneli menedżera (panel MiviNor bez zmian zachowania).
    /// </summary>
    public class ForestPanelSOS : ForestPanel
    {
    }

    /// <summary>
    /// Rodzaj obiektu edytowanego w panelu parametrów.
    /// </summary>
    public enum ParametryFormModeEnum
    {
        Harmonogram,
        DefinicjaSynchronizacji
    }

    /// <summary>
    /// Siatka obiektów związanych z listą: wybrany obiekt, zaznaczanie po identyfikatorze, usuwanie zaznaczonego,
    /// układ kolumn z ustawień interfejsu. Dwuklik lub Enter zgłasza WybranoObiekt.
    /// </summary>
    public class KontolerGridView : DataGridView
    {
        public class WybranoObiektEventArgs : EventArgs
        {
            public WybranoObiektEventArgs(object obiekt) { Obiekt = obiekt; }
            public object Obiekt { get; private set; }
        }

        public event EventHandler<WybranoObiektEventArgs> WybranoObiekt;

        private List<int> m_aktywneKolumny;

        /// <summary>
        /// Indeksy widocznych kolumn; null pokazuje wszystkie.
        /// </summary>
        public List<int> AktywneKolumny
        {
            get { return m_aktywneKolumny; }
            set
            {
                m_aktywneKolumny = value;
                // A null value leaves every column's current visibility unchanged. Otherwise a
                // column is shown only if its index is in the list.
                if (value != null)
                    for (int i = 0; i < Columns.Count; i++) Columns[i].Visible = value.Contains(i);
            }
        }

        public object ZaznaczonyObiekt
        {
            get { return CurrentRow == null ? null : CurrentRow.DataBoundItem; }
        }

        /// <summary>
        /// Selects the first row whose bound item has the same id as obiekt. A null argument or no
        /// match leaves the selection unchanged.
        /// </summary>
        public void Zaznacz(IIdentyfikowalny obiekt)
        {
            if (obiekt == null) return;
            foreach (DataGridViewRow wiersz in Rows)
            {
                IIdentyfikowalny element = wiersz.DataBoundItem as IIdentyfikowalny;
                if (element != null && element.F_zwrocId() == obiekt.F_zwrocId() && wiersz.Cells.Count > 0)
                {
                    // The current cell cannot be set to a hidden cell, so the first visible column
                    // is used. If no column is visible, the last cell is taken.
                    int kolumna = 0;
                    while (kolumna < wiersz.Cells.Count - 1 && !Columns[kolumna].Visible) kolumna++;
                    CurrentCell = wiersz.Cells[kolumna];
                    return;
                }
            }
        }

        /// <summary>
        /// Removes the item from the bound data source, so nothing happens unless DataSource
        /// implements IList.
        /// </summary>
        public void UsunZaznaczony()
        {
            IList lista = DataSource as IList;
            if (CurrentRow != null && lista != null && CurrentRow.DataBoundItem != null)
                lista.Remove(CurrentRow.DataBoundItem);
        }

        public void UstawKonfiguracje(ParametryInterfejsu.UstawieniaGrida ustawienia)
        {
            // Saved columns with no name, an unknown name or a non-positive width are skipped.
            if (ustawienia == null || ustawienia.UstawieniaKolumn == null) return;
            foreach (ParametryInterfejsu.UstawieniaGrida.UstawieniaKolumny kolumna in ustawienia.UstawieniaKolumn)
                if (kolumna.Nazwa != null && Columns.Contains(kolumna.Nazwa) && kolumna.Szerokosc > 0)
                    Columns[kolumna.Nazwa].Width = kolumna.Szerokosc;
        }

        private void F_zglosWybor()
        {
            // Fires only for a row with a bound item; with no current row nothing is raised.
            if (ZaznaczonyObiekt != null && WybranoObiekt != null)
                WybranoObiekt(this, new WybranoObiektEventArgs(ZaznaczonyObiekt));
        }

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            if (e.RowIndex >= 0) F_zglosWybor();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter is consumed so the grid does not move to the next row and the form does not
            // receive it.
            if (keyData == Keys.Enter)
            {
                F_zglosWybor();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }

    /// <summary>
    /// Odnośnik z zegarem: po Start/Zeruj pokazuje TekstPoczatkowy, a po upływie OdstepCzasu TekstPoUplywieCzasu.
    /// </summary>
    public class TimerLinkLabel : LinkLabel
    {
        private readonly Timer m_zegar = new Timer();

        public TimerLinkLabel()
        {
            // The timer is one-shot: it stops on its first tick, so the text switches once per
            // Start or Zeruj.
            m_zegar.Tick += (s, e) => { m_zegar.Stop(); Text = TekstPoUplywieCzasu; };
        }

        public TimeSpan OdstepCzasu { get; set; } = TimeSpan.FromSeconds(30);
        public string TekstPoczatkowy { get; set; }
        public string TekstPoUplywieCzasu { get; set; }

        public void Start()
        {
            Zeruj();
        }

        public void Zeruj()
        {
            // Stopping first makes a call during a running countdown restart it from now.
            m_zegar.Stop();
            Text = TekstPoczatkowy;
            // Timer.Interval must be at least 1, so a zero or sub-millisecond OdstepCzasu becomes
            // 1 ms.
            m_zegar.Interval = Math.Max(1, (int)OdstepCzasu.TotalMilliseconds);
            m_zegar.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) m_zegar.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Raport ostatniego wykonania zadania synchronizacji; PrzejdzDoRaportu, gdy użytkownik chce go otworzyć.
    /// </summary>
    public class RaportForm : Form
    {
        private readonly PropertyGrid c_raport = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };

        public RaportForm()
        {
            Text = "Raport synchronizacji";
            Size = new Size(520, 480);
            StartPosition = FormStartPosition.CenterParent;
            FlowLayoutPanel przyciski = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            Button zamknij = new Button { Text = "Zamknij", DialogResult = DialogResult.Cancel };
            Button przejdz = new Button { Text = "Przejdź do raportu", Width = 130 };
            // PrzejdzDoRaportu is true only when a report was loaded, but the dialog closes with
            // OK either way.
            przejdz.Click += (s, e) => { PrzejdzDoRaportu = Raport != null; DialogResult = DialogResult.OK; };
            przyciski.Controls.Add(zamknij);
            przyciski.Controls.Add(przejdz);
            // Docking is laid out in reverse order of addition. The button bar, added last, takes
            // the bottom first and the grid fills the rest.
            Controls.Add(c_raport);
            Controls.Add(przyciski);
            CancelButton = zamknij;
        }

        public bool PrzejdzDoRaportu { get; private set; }
        public SyncRaport Raport { get; private set; }

        public DialogResult ShowDialog(IWin32Window wlasciciel, int harmonogramId)
        {
            List<SyncRaport> raporty = DBReader.F_zwrocDBReader().Synchronizacja_Raport_ZwrocListe(KontekstKontrolera.BiezacySklep, harmonogramId);
            // Only the first entry of the returned list is shown. A null or empty list shows
            // nothing.
            Raport = raporty == null || raporty.Count == 0 ? null : raporty[0];
            c_raport.SelectedObject = Raport;
            // This flag is reset on every showing so an earlier choice does not carry over.
            PrzejdzDoRaportu = false;
            return ShowDialog(wlasciciel);
        }
    }

    /// <summary>
    /// Lista kontrahentów bieżącego sklepu do wyboru; Enter lub dwuklik wybiera, Esc zamyka.
    /// </summary>
    public class PodmiotyPanel : UserControl
    {
        public enum TrybEnum { WyboryPodmiotRatalnychBON, WyboryPodmiotRatalnychKarta }

        public class PodmiotyPanelEventArgs : EventArgs
        {
            public PodmiotyPanelEventArgs(Podmiot podmiot) { Podmiot = podmiot; }
            public Podmiot Podmiot { get; private set; }
        }

        public event EventHandler<PodmiotyPanelEventArgs> WybranoPodmiot;
        public event EventHandler Zamknieto;

        private readonly ListBox c_lista = new ListBox { Dock = DockStyle.Fill };
        private readonly bool m_zWyborem;
        private readonly TrybEnum m_tryb;

        /// <summary>
        /// Without zWyborem there is no Wybierz button, double-click does nothing and Enter is
        /// ignored. Escape and Zamknij still raise Zamknieto.
        /// </summary>
        public PodmiotyPanel(bool zWyborem, TrybEnum tryb)
        {
            m_zWyborem = zWyborem;
            m_tryb = tryb;
            // Right-to-left flow places the first button added, Zamknij, at the right edge.
            FlowLayoutPanel przyciski = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            Button zamknij = new Button { Text = "Zamknij" };
            zamknij.Click += (s, e) => F_zamknij();
            przyciski.Controls.Add(zamknij);
            if (zWyborem)
            {
                Button wybierz = new Button { Text = "Wybierz" };
                wybierz.Click += (s, e) => F_wybierz();
                przyciski.Controls.Add(wybierz);
                c_lista.DoubleClick += (s, e) => F_wybierz();
            }
            Controls.Add(c_lista);
            Controls.Add(przyciski);
        }

        public TrybEnum Tryb { get { return m_tryb; } }

        public void PokazPanel()
        {
            // The list is reloaded from the database for the current shop on each call.
            c_lista.Items.Clear();
            foreach (Podmiot podmiot in DBReader.F_zwrocDBReader().ZwrocListePodmiotow(KontekstKontrolera.BiezacySklep))
                c_lista.Items.Add(podmiot);
        }

        public void BatonNacisniety(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && m_zWyborem) F_wybierz();
            else if (e.KeyCode == Keys.Escape) F_zamknij();
        }

        private void F_wybierz()
        {
            Podmiot podmiot = c_lista.SelectedItem as Podmiot;
            if (podmiot != null && WybranoPodmiot != null)
                WybranoPodmiot(this, new PodmiotyPanelEventArgs(podmiot));
        }

        private void F_zamknij()
        {
            if (Zamknieto != null) Zamknieto(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Sprawdzenie, czy usługa synchronizacji działa, zanim menedżer zleci jej zadanie.
    /// </summary>
    public static class SynchronizatorTools
    {
        /// <summary>
        /// Returns true only when the service status is uruchomiony. Otherwise the user is told and
        /// false is returned.
        /// </summary>
        public static bool SprawdzDostepnoscSynchronizatora(IWin32Window wlasciciel)
        {
            if (KontekstKontrolera.Logika.KontrolerUslugi.Status == KontrolerUslugi.StatusEnum.uruchomiony)
                return true;
            MessageBox.Show(wlasciciel, "Usługa synchronizacji nie jest uruchomiona.", "Synchronizacja", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }
    }
}

namespace SOS.Forms
{
    /// <summary>
    /// Konto Windows (login, domena, hasło), na którym ma działać usługa synchronizacji.
    /// </summary>
    public class LogowanieWindowsDialog : Form
    {
        private readonly TextBox c_login = new TextBox { Location = new Point(110, 12), Width = 220 };
        private readonly TextBox c_domena = new TextBox { Location = new Point(110, 44), Width = 220 };
        private readonly TextBox c_haslo = new TextBox { Location = new Point(110, 76), Width = 220, UseSystemPasswordChar = true };

        public LogowanieWindowsDialog()
        {
            Text = "Konto Windows";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(350, 150);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new Label { Text = "Użytkownik:", Location = new Point(10, 15), AutoSize = true });
            Controls.Add(new Label { Text = "Domena:", Location = new Point(10, 47), AutoSize = true });
            Controls.Add(new Label { Text = "Hasło:", Location = new Point(10, 79), AutoSize = true });
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(174, 112) };
            Button anuluj = new Button { Text = "Anuluj", DialogResult = DialogResult.Cancel, Location = new Point(255, 112) };
            Controls.AddRange(new Control[] { c_login, c_domena, c_haslo, ok, anuluj });
            AcceptButton = ok;
            CancelButton = anuluj;
        }

        public string Login { get { return c_login.Text; } set { c_login.Text = value; } }
        public string Domena { get { return c_domena.Text; } set { c_domena.Text = value; } }
        /// <summary>
        /// The password has no setter, so it can only be typed in by the user.
        /// </summary>
        public string Haslo { get { return c_haslo.Text; } }
    }
}
