/*
 * Holds a control paired with a description string; the constructor stores both as given, without
 * checks, and each property simply reads or replaces its field afterwards.
 */
using System.Windows.Forms;

namespace Obiekty.InterfejsyKontrolek
    {
    public class PoleKlawiaturyEkranowej
        {
        private Control m_textBox;
        private string m_opisPola;

        public PoleKlawiaturyEkranowej(Control textBox, string opisPola)
            {
            m_textBox = textBox;
            m_opisPola = opisPola;
            }

        public Control TextBox
            {
            get { return m_textBox; }
            set { m_textBox = value; }
            }

        public string OpisPola
            {
            get { return m_opisPola; }
            set { m_opisPola = value; }
            }
        }
    }
