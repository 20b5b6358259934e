/*
 * Checklist dialog for choosing customer features. The constructor checks each dictionary entry
 * whose Id appears in the passed list. The save link rebuilds Cechy from the checked items and
 * closes the form with OK.
 */
namespace Forest.SOS.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Forest.Obiekty;
    using System.Linq;
    using global::Synchronizator.Kontroler;
    public partial class CechyKhEditorControl : Form
    {

        List<CechaKontrahenta> m_cechy;
        public List<CechaKontrahenta> Cechy
        {
            get { return m_cechy; }
        }

        public CechyKhEditorControl(List<CechaKontrahenta> cechy)
        {
            InitializeComponent();
            m_cechy = cechy;

            // Matching is by Id, so the passed objects need not be the same instances as the
            // dictionary entries.
            List<int> zaznaczone = new List<int>();
            if (cechy != null)
                foreach (CechaKontrahenta cecha in cechy)
                    zaznaczone.Add(cecha.Id);

            List<CechaKontrahenta> availableCechy = KontekstKontrolera.Slowniki.ZwrocListeCechKontrahenta(false);
            for (int i = 0; i < availableCechy.Count; i++)
                checkedListBox1.Items.Add(availableCechy[i], zaznaczone.Contains(availableCechy[i].Id));
            }

        private void button1_Click(object sender, EventArgs e)
        {
            // A new list is built instead of editing the passed one, so the caller's list stays
            // untouched if the result is discarded. Items keep the order of the check list.
            m_cechy = new List<CechaKontrahenta>();            
            foreach (CechaKontrahenta cecha in checkedListBox1.CheckedItems)
                m_cechy.Add(cecha);
            this.DialogResult = DialogResult.OK;
        }
    }
}
