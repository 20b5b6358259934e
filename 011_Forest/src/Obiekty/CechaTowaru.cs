/*
 * Describes a product feature as an id and a display name, with two shared sentinel instances for
 * the "any feature" and "no feature" cases. The == operator compares both name and id, while
 * sorting through CompareTo uses the name only. So two features with the same name but different
 * ids sort next to each other, yet are not equal.
 */
using System;
using MiviNor;


namespace Forest.Obiekty
{
    [Serializable]
    public class CechaTowaru : IIdentyfikowalny, IComparable
    {
        private Int32 m_id;

        private String m_nazwa;

        private static CechaTowaru m_dowolna;

        private static CechaTowaru m_brak;

        public CechaTowaru()
        {
            
        }

        public CechaTowaru(Int32 id, String nazwa)
        {
            m_id = id;
            m_nazwa = nazwa;
        }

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

        public static bool operator ==(CechaTowaru a, CechaTowaru b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Both sides are non-null here, and both name and id must match, so equal names with
            // ids 3 and 4 still give false.
            return a.Nazwa == b.Nazwa && a.Id == b.Id;
        }

        public static bool operator !=(CechaTowaru a, CechaTowaru b)
        {
            return !(a == b);
        }

        public static CechaTowaru Dowolna
        {
            get
            {
                // The instance is created on first access and then reused, so every caller gets
                // the same object with id -1.
                if (m_dowolna == null)
                    m_dowolna = new CechaTowaru(-1, "(dowolna)");
                return m_dowolna;
            }
        }

        public static CechaTowaru Brak
        {
            get
            {
                // This works like Dowolna but uses id -2, so the two sentinels never compare equal
                // to each other.
                if (m_brak == null)
                    m_brak = new CechaTowaru(-2, "(brak cech)");
                return m_brak;
            }
        }

        public override String ToString()
        {
            return m_nazwa;
        }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
            // The argument is cast without a type check, so obj must be a CechaTowaru, and
            // ordering is by the name string alone.
            return m_nazwa.CompareTo(((CechaTowaru)obj).m_nazwa);
        }

        public int F_zwrocId()
        {
            return m_id;
        }
    }
}
