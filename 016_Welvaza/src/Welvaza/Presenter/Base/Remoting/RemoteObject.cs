/*
 * Keeps two parallel lists in which index i of each describes the same F_dodajPOS registration. As
 * a MarshalByRefObject, it is reached by reference from other application domains or processes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;


namespace Forest.Presenter.Base.Remoting
{
    /// <summary>
    /// Remoting object.
    /// </summary>
    public class RemoteObject : MarshalByRefObject, IRemoteObject
    {
        List<String> m_nazwy = new List<string>();
        List<int> m_procesy = new List<int>();

        public List<int> F_zwrocIdyProcesow()
        {
            return m_procesy;
        }

        /// <summary>
        /// Zwraca nazwy zalogowanych użytkowników.
        /// </summary>
        /// <returns></returns>
        public List<String> F_nazwyUzytkownikow()
        {
            return m_nazwy;
        }

        /// <summary>
        /// Both lists are appended together so their indexes stay aligned. A repeated process id is
        /// added again.
        /// </summary>
        public void F_dodajPOS(String nazwaUzytkownika, int proces)
        {
            m_nazwy.Add(nazwaUzytkownika);
            m_procesy.Add(proces);
        }

        public void F_usunPOS(int proces)
        {
        }
    }
}
