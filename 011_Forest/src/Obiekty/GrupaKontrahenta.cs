/*
 * Models a serializable contractor group made of an integer id and a name. The == operator
 * compares both fields, CompareTo orders groups by name alone, and ToString shows the name. Two
 * shared instances, Dowolna (-1) and Brak (-2), are created on first access and serve as special
 * entries.
 */
using System;

namespace Forest.Obiekty
{
    [Serializable()]
    public class GrupaKontrahenta : ITypizowany, IComparable
    {
        private int m_id;
        private string m_nazwa;
        private static GrupaKontrahenta m_dowolna;
        private static GrupaKontrahenta m_brak;

        public int Id
        {
            get 
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }
        
        public string Nazwa
        {
            get
            {
                return m_nazwa;
            }
            set
            {
                m_nazwa = value;
            }
        }
        
        public GrupaKontrahenta()
        { }

        public GrupaKontrahenta(int id, string nazwa)
        {
            m_id = id;
            m_nazwa = nazwa;
        }
        
        /// <summary>
        /// Two separate instances with equal Id and Nazwa count as equal. The ReferenceEquals check
        /// also returns true when both sides are null.
        /// </summary>
        public static bool operator ==(GrupaKontrahenta a, GrupaKontrahenta b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return a.Nazwa == b.Nazwa && a.Id == b.Id;
        }

        public static bool operator !=(GrupaKontrahenta a, GrupaKontrahenta b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return m_nazwa;
        }

        public static GrupaKontrahenta Dowolna
        {
            get
            {
                // The instance is built on first access and then reused, so every caller gets the
                // same object.
                if (m_dowolna == null)
                {
                    m_dowolna = new GrupaKontrahenta(-1, "(dowolna)");
                }
                return m_dowolna;
            }
        }

        public static GrupaKontrahenta Brak
        {
            get
            {
                if (m_brak == null)
                {
                    m_brak = new GrupaKontrahenta(-2, "(brak)");
                }
                return m_brak;
            }
        }

        #region ITypizowany Members

        public string NazwaTypu
        {
            // Each instance returns the same fixed type tag for ITypizowany.
            get { return "grupakontrahenta"; }
        }

        #endregion
        #region IComparable Members

        /// <summary>
        /// Groups with the same name but different Id compare as 0. A null argument sorts before
        /// this group, and an argument of another type makes the cast throw InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            return m_nazwa.CompareTo(((GrupaKontrahenta)(obj)).m_nazwa);
        }

        #endregion
    }
}
