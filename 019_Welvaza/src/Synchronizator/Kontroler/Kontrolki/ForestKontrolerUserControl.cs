/*
 * Base user control giving derived controls overridable do-nothing hooks for reset, key presses
 * and shop name; key handling returns false unless overridden, and the header is a plain stored
 * string.
 */
using System.Windows.Forms;

namespace Synchronizator.Kontroler.Kontrolki
{
    public class ForestKontrolerUserControl : UserControl, IKlawisz
    {
        private string m_naglowek;

        public virtual void F_resetuj()
        { }

        public string Naglowek
        {
            get { return m_naglowek; }
            set { m_naglowek = value; }
        }

        public virtual bool F_NacisnietoKlawisze(Keys klawisz, bool ctrl)
        {
            return false;
        }


        public virtual void F_ustawNazweSklepu(string nazwaSklepu)
        {

        }
    }
}
