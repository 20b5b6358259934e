/*
 * Hosts a property grid that edits an IMemento object in place, with save and cancel buttons,
 * Ctrl+S and Ctrl+Z shortcuts, and links that set every flagged bool option. Whenever an object is
 * loaded, a snapshot is taken with UtworzKopie. Cancel restores an existing object from that
 * snapshot, and each successful save refreshes it. In Harmonogram mode a save also adds or
 * modifies a task through the controller service, then raises DodanoElement for a new object or
 * PoprawionoElement for an existing one. m_bylaZmiana and salmon button text mark unsaved edits,
 * which SchowajPanel asks about before the panel is left.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Forest.Synchronizacja.Wspolne;
using Forest.Urzadzenia.ObiektyUstawien;
using System.Linq;

namespace Forest.SOS.Presentation
{

    public partial class ParametrEdycjaPanel : UserControl
    {
        /// <summary>
        /// Raised when a new object has been saved; in Harmonogram mode its Id has already been set
        /// from DodajZadanie.
        /// </summary>
        public event EventHandler<ParametrEdycjaPanel.ParametryEventAgrs> DodanoElement;
        /// <summary>
        /// Raised when an existing object has been saved, after the snapshot has been refreshed.
        /// </summary>
        public event EventHandler<ParametrEdycjaPanel.ParametryEventAgrs> PoprawionoElement;
        /// <summary>
        /// Raised from Anuluj after the grid has been refreshed.
        /// </summary>
        public event EventHandler AnulowanEdycje;

        private IMemento m_obiekt = null;
        /// <summary>
        /// Snapshot from UtworzKopie; Anuluj passes it to WczytajKopie, and every successful save
        /// replaces it.
        /// </summary>
        private object m_kopia;
        /// <summary>
        /// Picks the add path or the modify path in Zapisz, and makes Anuluj skip restoring from
        /// the snapshot.
        /// </summary>
        private bool m_nowy = false;
        /// <summary>
        /// Set by grid edits and by ZamienStan, cleared by save and cancel; SchowajPanel asks the
        /// user only while it is true.
        /// </summary>
        private bool m_bylaZmiana = false;
        /// <summary>
        /// When true, a save, a cancel or SchowajPanel also hides the panel.
        /// </summary>
        private bool m_schowaj = false;
        private ParametryFormModeEnum m_mode;
        /// <summary>
        /// While true, propertyGrid_PropertyValueChanged ignores events, so restoring the snapshot
        /// in Anuluj does not mark the panel as changed.
        /// </summary>
        private bool m_czekaj = false;

        public object Obiekt
        {
            get { return m_obiekt; }
        }

        #region KONSTRUKTOR
        /// <summary>
        /// Leaves the panel hidden with no object; PokazPanel must be called with arguments before
        /// Zapisz or Anuluj, which dereference m_obiekt.
        /// </summary>
        public ParametrEdycjaPanel()
        {

            InitializeComponent();
            this.Dock = DockStyle.Fill;
            global::Synchronizator.Kontroler.Logika.MyServiceProvider.Install(propertyGrid);

            this.Visible = false;

        }
        #endregion

        #region KONSTRUKTOR
        /// <summary>
        /// Same setup as PokazPanel, except the grid is collapsed and the panel stays hidden until
        /// PokazPanel() is called with no arguments.
        /// </summary>
        public ParametrEdycjaPanel(IMemento ustawianyObiekt, string tytul, string opis, ParametryFormModeEnum mode, bool nowy, bool schowajPoEdycji, PropertySort sortowanie)
        {
            InitializeComponent();

            this.Dock = DockStyle.Fill;

            global::Synchronizator.Kontroler.Logika.MyServiceProvider.Install(propertyGrid);

            m_mode = mode;

            m_nowy = nowy;
            m_schowaj = schowajPoEdycji;

            m_obiekt = ustawianyObiekt;
            m_kopia = ustawianyObiekt.UtworzKopie();

            propertyGrid.SelectedObject = ustawianyObiekt;
            propertyGrid.PropertySort = sortowanie;

            lbTytul.Text = tytul;
            lbOpis.Text = opis;

            propertyGrid.CollapseAllGridItems();
            propertyGrid.Focus();

            m_bylaZmiana = false;

            btZapisz.KolorFont = Color.White;
            btAnuluj.KolorFont = Color.White;

            btZapisz.Visible = ustawianyObiekt != null;

            this.Visible = false;

            propertyGrid.HelpVisible = true;

        }
        #endregion

        /// <summary>
        /// With no arguments it only shows the panel. Otherwise it needs at least eight entries:
        /// index 0 is not read, and 1 to 7 are cast in order, e.g. (x, obj, "Tytuł", "Opis", mode,
        /// false, true, PropertySort.Alphabetical). A wrong type throws InvalidCastException.
        /// </summary>
        public void PokazPanel(params object[] parametry)
        {
            if (parametry.Length == 0)
            {
                this.Visible = true;
                this.BringToFront();
                return;
            }

            IMemento ustawianyObiekt = (IMemento)parametry[1]; 
            string tytul = (string)parametry[2]; 
            string opis = (string)parametry[3]; 
            ParametryFormModeEnum mode = (ParametryFormModeEnum)parametry[4]; 
            bool nowy = (bool)parametry[5]; 
            bool schowajPoEdycji = (bool)parametry[6]; 
            PropertySort sortowanie = (PropertySort)parametry[7];

            m_mode = mode;

            m_nowy = nowy;
            m_schowaj = schowajPoEdycji;

            m_obiekt = ustawianyObiekt;
            // The snapshot is taken before the grid shows the object, so a cancel returns to the
            // state it had when loaded.
            m_kopia = ustawianyObiekt.UtworzKopie();

            propertyGrid.SelectedObject = ustawianyObiekt;
            propertyGrid.PropertySort = sortowanie;

            propertyGrid.Refresh();

            lbTytul.Text = tytul;
            lbOpis.Text = opis;

            // The grid is expanded here, while the constructor collapses it.
            propertyGrid.ExpandAllGridItems();
            propertyGrid.Focus();

            m_bylaZmiana = false;

            btZapisz.KolorFont = Color.White;
            btAnuluj.KolorFont = Color.White;

            btZapisz.Visible = ustawianyObiekt != null;

            this.Visible = true;

            btZapisz.Visible = true;
            btAnuluj.Visible = true;

            propertyGrid.HelpVisible = true;

            propertyGrid.Focus();
            this.BringToFront();
        }

        /// <summary>
        /// Only an existing object is rolled back; a new object keeps whatever was typed into it.
        /// </summary>
        public void Anuluj()
        {
            m_czekaj = true;
            if (!m_nowy)
            {
                m_obiekt.WczytajKopie(m_kopia);
            }
            btZapisz.KolorFont = Color.White;
            btAnuluj.KolorFont = Color.White;
            m_czekaj = false;
            propertyGrid.Refresh();
            if (AnulowanEdycje != null) AnulowanEdycje(this, new EventArgs());
            m_bylaZmiana = false;
            if (m_schowaj)
            {
                this.Visible = false;
            }
        }

        /// <summary>
        /// After a successful save, m_nowy is false, so the next save takes the ModyfikujZadanie
        /// path instead of adding the task again.
        /// </summary>
        public void Zapisz()
        {
            if (m_nowy)
            {
                try
                {
                    // The Id returned by the service is written to the object before DodanoElement
                    // handlers see it.
                    if (m_mode == ParametryFormModeEnum.Harmonogram)
                        ((SyncHarmonogram)m_obiekt).Id = global::Synchronizator.Kontroler.KontekstKontrolera.Logika.KontrolerUslugi.DodajZadanie((SyncHarmonogram)m_obiekt);

                    if (DodanoElement != null) DodanoElement(this, new ParametryEventAgrs(m_obiekt, m_mode));

                    m_nowy = false;
                    m_kopia = m_obiekt.UtworzKopie();

                    m_bylaZmiana = false;

                    btZapisz.KolorFont = Color.White;
                    btAnuluj.KolorFont = Color.White;

                    if (m_schowaj) this.Visible = false;
                }
                catch (Exception ex)
                {
                    // The remaining steps are skipped, so m_nowy, the snapshot and the salmon
                    // highlight keep their values and the user can try again.
                    MessageBox.Show(this, ex.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            else
            {
                try
                {
                    if (m_mode == ParametryFormModeEnum.Harmonogram) global::Synchronizator.Kontroler.KontekstKontrolera.Logika.KontrolerUslugi.ModyfikujZadanie((SyncHarmonogram)m_obiekt);

                    m_kopia = m_obiekt.UtworzKopie();

                    if (PoprawionoElement != null) PoprawionoElement(this, new ParametryEventAgrs(m_obiekt, m_mode));

                    btZapisz.KolorFont = Color.White;
                    btAnuluj.KolorFont = Color.White;

                    m_bylaZmiana = false;

                    if (m_schowaj) this.Visible = false;
                    else
                    {
                        string Komunikat = null;

                        // Only DefinicjaSynchronizacji mode gets the longer message about
                        // restarting the synchronisation server.
                        if (m_mode == ParametryFormModeEnum.DefinicjaSynchronizacji)
                            Komunikat = "Parametry zostały zmienione.\n\nUWAGA! W przypadku zmiany parametrów synchronizacji kontrahentów lub towarów\nwymagane jest ponowne uruchomienie Serwera Synchronizacji.";
                        else Komunikat = "Dane zostały zapisane.";
                        MessageBox.Show(this, Komunikat, "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void btZapisz_Click(object sender, EventArgs e)
        {
            Zapisz();
        }

        private void btAnuluj_Click(object sender, EventArgs e)
        {
            Anuluj();
        }

        private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            if (m_czekaj)
            {
                return;
            }
            // Value and OldValue are compared as object references, so any reassigned boxed value
            // counts as a change.
            if (e.ChangedItem.Value != e.OldValue)
            {
                m_bylaZmiana = true;
                btZapisz.KolorFont = Color.Salmon;
                btAnuluj.KolorFont = Color.Salmon;
            }
        }

        /// <summary>
        /// Returns false only when the user picks Cancel, so the caller can stay on the panel. Yes
        /// also returns true when Zapisz fails, because Zapisz shows the error itself instead of
        /// throwing.
        /// </summary>
        public bool SchowajPanel()
        {
            if (m_bylaZmiana)
            {
                switch (MessageBox.Show(this, "Czy chcesz zapisać zmiany?", "Pytanie", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        Zapisz();
                        m_bylaZmiana = false;
                        return true;
                    case DialogResult.No:
                        Anuluj();
                        m_bylaZmiana = false;
                        return true;
                    case DialogResult.Cancel:

                        return false;
                    default:
                        if (m_schowaj)
                        {
                            this.Visible = false;
                        }
                        return true;
                }
            }
            else
            {
                if (m_schowaj)
                {
                    this.Visible = false;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns true when Ctrl+S or Ctrl+Z was handled while the panel is visible, so the caller
        /// can stop processing the key.
        /// </summary>
        public bool BatonNacisniety(KeyEventArgs key, bool ctrl)
        {
            if (this.Visible & ctrl)
            {
                switch (key.KeyCode)
                {
                    case Keys.S:
                        Zapisz();
                        return true;

                    case Keys.Z:
                        Anuluj();
                        return true;

                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// On each selection change the current shop's settings connection string, the title label
        /// and the event are handed to PropertyGridSettings.ObsluzBlokadeFunkcjonalnosci.
        /// </summary>
        private void propertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            global::Synchronizator.Kontroler.Presentation.PropertyGridSettings.ObsluzBlokadeFunkcjonalnosci(global::Synchronizator.Kontroler.KontekstKontrolera.BiezacySklep.DbUstawienia.ConnectionString, lbTytul, e);
        }

        private void zaznaczLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ZamienStan(true);
        }

        private void odznaczLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ZamienStan(false);
        }

        /// <summary>
        /// Sets every bool property of SyncHarmonogram that carries SzczegolSynchronizacjiAttribute
        /// to wartosc, and skips those whose ReadOnlyAttribute reports read-only.
        /// </summary>
        public void ZamienStan(bool wartosc)
        {
            IEnumerable<System.Reflection.PropertyInfo> props = typeof(SyncHarmonogram).GetProperties().
                                                            Where(p => p.PropertyType == typeof(bool) &&
                                                            p.GetCustomAttributes(typeof(SzczegolSynchronizacjiAttribute), true).Count() > 0);

            foreach (System.Reflection.PropertyInfo p in props)
            {
                ReadOnlyAttribute attrib = (ReadOnlyAttribute)TypeDescriptor.GetProperties(typeof(SyncHarmonogram))[p.Name].Attributes[typeof(ReadOnlyAttribute)];
                // The read-only state is read through reflection, from the attribute's non-public
                // instance field named by PolaAtrybutow.IsReadOnly.
                if (attrib.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(attrib).Equals(false))
                {
                    // Values are set directly on the object, so the grid raises no
                    // PropertyValueChanged; the unsaved-change highlight is switched on below.
                    p.SetValue(m_obiekt, wartosc, null);
                }
            }
            m_bylaZmiana = true;
            btZapisz.KolorFont = Color.Salmon;
            btAnuluj.KolorFont = Color.Salmon;
            // The grid is refreshed so it shows the values that were set directly on the object.
            propertyGrid.Refresh();
        }

        /// <summary>
        /// Carries the saved object and the mode it was edited in to DodanoElement and
        /// PoprawionoElement handlers.
        /// </summary>
        public class ParametryEventAgrs : EventArgs
        {
            object m_obiekt;
            public object Element
            {
                get { return m_obiekt; }
            }
            ParametryFormModeEnum m_TypObiektu;
            public ParametryFormModeEnum TypObiektu
            {
                get { return m_TypObiektu; }
                set { m_TypObiektu = value; }
            }
            public ParametryEventAgrs(object nowyElement, ParametryFormModeEnum typ)
            {
                m_obiekt = nowyElement;
                m_TypObiektu = typ;
            }
        }
    }
}
