using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Forest.Kontrolki.Final.Inne
{
    /// <summary>
    /// Wybór jednego obiektu z listy (paragon, klient, pozycja); Rezultat to wybrany obiekt albo null.
    /// </summary>
    public class WyborDialog : ProstyDialog
    {
        private ListBox c_lista;
        private object m_rezultat;

        public WyborDialog()
        {
            c_ramka.Size = new Size(600, 460);
            c_lista = new ListBox { Dock = DockStyle.Fill, Font = new Font("Tahoma", 11) };
            c_lista.DoubleClick += (s, e) => F_wybierz();
            c_ramka.Controls.Add(c_lista);
            c_lista.BringToFront();
            c_komunikat.Visible = false;
            F_dodajPrzycisk("Wybierz", F_wybierz);
            F_dodajPrzycisk("Anuluj", () => { m_rezultat = null; F_zamknijDialog(); });
        }

        public object Rezultat { get { return m_rezultat; } }

        public void F_ustawDane(string tytul, IEnumerable elementy)
        {
            c_tytul.Text = tytul;
            c_lista.Items.Clear();
            // Null elementy gives an empty list, and Wybierz then returns null.
            if (elementy != null)
                foreach (object element in elementy) c_lista.Items.Add(element);
            // The first item is preselected so Enter or Wybierz returns it without moving.
            if (c_lista.Items.Count > 0) c_lista.SelectedIndex = 0;
        }

        public override void F_obsluzZnakSpecjalnyDown(Keys e)
        {
            if (e == Keys.Down && c_lista.SelectedIndex < c_lista.Items.Count - 1) c_lista.SelectedIndex++;
            else if (e == Keys.Up && c_lista.SelectedIndex > 0) c_lista.SelectedIndex--;
            else base.F_obsluzZnakSpecjalnyDown(e);
        }

        private void F_wybierz()
        {
            // SelectedItem is null when nothing is selected, so Wybierz then reads the same as
            // Anuluj.
            m_rezultat = c_lista.SelectedItem;
            F_zamknijDialog();
        }

        public override void F_resetuj()
        {
            m_rezultat = null;
        }

        /// <summary>
        /// Pokazuje wybór przez prezentera (modalnie) i zwraca wybrany obiekt.
        /// </summary>
        public static object F_wybierz(string tytul, IEnumerable elementy)
        {
            // A fresh dialog is created on every call, so no earlier choice carries over.
            WyborDialog dialog = new WyborDialog();
            dialog.F_ustawDane(tytul, elementy);
            Forest.Obiekty.Kontekst.IPresenter.F_wyswietlDialog(dialog, true, null);
            // Rezultat is read after F_wyswietlDialog returns, so this depends on the call being
            // modal, as its true argument requests.
            return dialog.Rezultat;
        }
    }
}
