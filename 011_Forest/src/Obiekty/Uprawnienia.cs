/*
 * Holds one user's permissions: a role's permission list, lists of permissions added to and
 * removed from it, and a list of trading-system permissions. MaUprawnienie combines the first
 * three lists to answer for a numeric id. MaUprawnieniaZSystemuHandlowego checks trading-system
 * permissions and lists the missing ones. Sorting goes by role name through ToString.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace Forest.Obiekty
{
    [Serializable]
    public class Uprawnienia : IComparable
    {
        /// <summary>
        /// Matched by List.Contains, so the element type's Equals decides whether a trading-system
        /// permission counts as held.
        /// </summary>
        List<UprawnienieSystemHandlowy> m_uprawnieniaSystemHandlowy;
        List<Uprawnienie> m_uprawnieniaRola;
        List<Uprawnienie> m_uprawnieniaDodane;
        List<Uprawnienie> m_uprawnieniaOdjete;
        Rola m_Rola;

        public List<UprawnienieSystemHandlowy> UprawnieniaSystemHandlowy
        {
            get { return m_uprawnieniaSystemHandlowy; }
            set { m_uprawnieniaSystemHandlowy = value; }
        }

        public List<Uprawnienie> UprawnieniaRola
        {
            get { return m_uprawnieniaRola; }
            set { m_uprawnieniaRola = value; }
        }

        public List<Uprawnienie> UprawnieniaDodane
        {
            get { return m_uprawnieniaDodane; }
            set { m_uprawnieniaDodane = value; }
        }

        public List<Uprawnienie> UprawnieniaOdjete
        {
            get { return m_uprawnieniaOdjete; }
            set { m_uprawnieniaOdjete = value; }
        }

        [ReadOnly(true)]
        public Rola Rola
        {
            get { return m_Rola; }
            set { m_Rola = value; }
        }

        /// <summary>
        /// All four lists start empty, so checks work before any data is loaded; Rola stays null.
        /// </summary>
        public Uprawnienia()
        {
            m_uprawnieniaDodane = new List<Uprawnienie>();
            m_uprawnieniaOdjete = new List<Uprawnienie>();
            m_uprawnieniaRola = new List<Uprawnienie>();
            m_uprawnieniaSystemHandlowy = new List<UprawnienieSystemHandlowy>();
        }

        /// <summary>
        /// Every absent permission adds a "- name" line to info, and info is empty when nothing is
        /// missing. Called with no arguments it returns true.
        /// </summary>
        public bool MaUprawnieniaZSystemuHandlowego(out string info, params UprawnienieSystemHandlowy[] uprawnienia)
        {
            var infoAll = new StringBuilder("Brak uprawnień z Systemu Handlowego:\n");
            var success = true;
            foreach (var u in uprawnienia)
            {
                if (!m_uprawnieniaSystemHandlowy.Contains(u))
                {
                    infoAll.AppendLine($"- {u.Nazwa}");
                    success = false;
                }
            }
            info = success ? string.Empty : infoAll.ToString();
            return success;
        }

        public bool MaUprawnienie(int p)
        {
            // Removed permissions are checked first, so they override the role and added lists.
            // For example, id 5 in both Odjete and Rola gives false.
            foreach (Uprawnienie u in m_uprawnieniaOdjete)
            {
                if (u.Id == p)
                    return false;
            }

            foreach (Uprawnienie u in m_uprawnieniaRola)
            {
                if (u.Id == p)
                    return true;
            }

            foreach (Uprawnienie u in m_uprawnieniaDodane)
            {
                if (u.Id == p)
                    return true;
            }

            // An id found in no list is denied.
            return false;
        }

        public override string ToString()
        {
            if (m_Rola != null)
                return m_Rola.Nazwa;
            else
                return base.ToString();
        }

        /// <summary>
        /// Dane porównanie obiektów - dzięki temu listy tych obiektów będą mogły być sortowane
        /// </summary>
        /// <param name="obj">Obiekt docelowy</param>
        /// <returns>Wynik porównania</returns>
        public int CompareTo(object obj)
        {
            var inne = obj as Uprawnienia;
            // A null or non-Uprawnienia object returns 1, so this instance sorts after it.
            if (inne is null) return 1;
            return string.Compare(this.ToString(), inne.ToString());
        }
    }
}
