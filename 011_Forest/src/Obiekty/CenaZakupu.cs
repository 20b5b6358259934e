/*
 * Holds a purchase price as a plain id and name pair that can be serialized; its text form is just
 * the name, so lists and combo boxes showing it display the name.
 */
using System;

namespace Forest.Obiekty
{
    /// <summary>
    /// Reprezentuje cenę zakupu towaru.
    /// </summary>
    [Serializable]
    public class CenaZakupu
    {
        private Int32 m_id;
        private String m_nazwa;

        public Int32 Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        public String Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        public CenaZakupu()
        {
        }

        /// <summary>
        /// Sets both fields at once; the parameterless constructor leaves Id at 0 and Nazwa null.
        /// </summary>
        public CenaZakupu(Int32 id, String nazwa)
        {
            this.m_id = id;
            this.m_nazwa = nazwa;
        }

        /// <summary>
        /// Zwraca nazwę ceny.
        /// </summary>
        public override string ToString()
        {
            return this.m_nazwa;
        }
    }
}
