/*
 * Holds one option's value, name, description and picture. Its identifier and its sort order both
 * come from the value's hash code, so two elements whose values hash alike compare as equal.
 */
using Obiekty;
using System;

namespace MiviNor
{
    public class ForestTaskDialogElement : IIdentyfikowalny, IComparable
    {
        string m_opis;
        System.Drawing.Bitmap m_zdjecie;
        object m_wartosc;
        string m_nazwa;

        public ForestTaskDialogElement(object wartosc, string nazwa, string opis, System.Drawing.Bitmap zdjecie)
        {
            m_wartosc = wartosc;
            m_nazwa = nazwa;
            m_opis = opis;
            m_zdjecie = zdjecie;
        }

        /// <summary>
        /// Leaves every field unset; until Wartosc is assigned, the identifier is -1.
        /// </summary>
        public ForestTaskDialogElement()
        {

        }

        public string Opis
        {
            set
            {
                m_opis = value;
            }
            get
            {
                return m_opis;
            }
        }

        public System.Drawing.Bitmap Zdjecie
        {
            set
            {
                m_zdjecie = value;
            }
            get
            {
                return m_zdjecie;
            }
        }

        public object Wartosc
        {
            set
            {
                m_wartosc = value;
            }
            get
            {
                return m_wartosc;
            }
        }

        public string Nazwa
        {
            set
            {
                m_nazwa = value;
            }
            get
            {
                return m_nazwa;
            }
        }

        public int F_zwrocId()
        {
            // An element without a value gets -1 as its identifier.
            if (m_wartosc != null)
            {
                return m_wartosc.GetHashCode();
            }
            else
            {
                return -1;
            }

        }

        public int CompareTo(object obj)
        {
            // obj must be a ForestTaskDialogElement: any other type makes the cast throw, and null
            // fails on the call that follows.
            ForestTaskDialogElement f = (ForestTaskDialogElement)obj;
            return this.F_zwrocId().CompareTo(f.F_zwrocId());
        }
    }
}
