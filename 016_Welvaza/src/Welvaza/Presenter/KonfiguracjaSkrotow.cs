/*
 * Maps a pressed key and its modifier state to the name of an action, using three fixed tables
 * filled in the constructor: one for Alt, one for Ctrl and one for keys pressed alone.
 * F_zwrocAkcje checks Alt first, then Ctrl, then plain keys, and returns null when the chosen
 * table has no entry for the key.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Forest.Presenter
{
    /// <summary>
    /// Klasa odpowiedzialna za rejestracje klawiszy wyswietlanych nad gridem
    /// towarów.
    /// </summary>
    public class KonfiguracjaSkrotow
    {
        /// <summary>
        /// Grupa klawiszy wciskanych jednoczesnie z ctrl.
        /// </summary>
        private SortedDictionary<Keys, string> m_grupaCtrl;
        /// <summary>
        /// Grupa klawiszy wciskanych jednoczesnie z ctrl.
        /// </summary>
        public SortedDictionary<Keys, string> GrupaCtrl
        {
            get { return m_grupaCtrl; }
            // Replacing the dictionary changes what F_zwrocAkcje finds for Ctrl combinations; a
            // null value makes those lookups throw.
            set { m_grupaCtrl = value; }
        }
		
        /// <summary>
        /// Grupa klawiszy wciskanych jednoczesnie z alt.
        /// </summary>
        private SortedDictionary<Keys, string> m_grupaAlt;
        /// <summary>
        /// Grupa klawiszy wciskanych pojedynczo.
        /// </summary>
        private SortedDictionary<Keys, string> m_grupaPojedyncze;

        /// <summary>
        /// Konstruktor klasy KonfiguracjaSkrotow
        /// </summary>
        public KonfiguracjaSkrotow()
        {
            m_grupaAlt = new SortedDictionary<Keys, string>();
            m_grupaCtrl = new SortedDictionary<Keys, string>();
            m_grupaPojedyncze = new SortedDictionary<Keys, string>();

            // Each Add throws if its key is already in that table, so a key can appear only once
            // per group.
            m_grupaCtrl.Add(Keys.T, 	    "pobierzTowary");

            m_grupaCtrl.Add(Keys.W,         "wlaczWyszukiwanie");

            m_grupaAlt.Add(Keys.P,          "zamknijParagon");

            m_grupaAlt.Add(Keys.C,          "wyczyscKlienta");

            m_grupaAlt.Add(Keys.B,          "blokada");

            m_grupaPojedyncze.Add(Keys.F1,  "wprowadzKodTowaru");

            m_grupaPojedyncze.Add(Keys.F3,  "wprowadzTowary");

            m_grupaPojedyncze.Add(Keys.F2,  "wprowadzIlosc");

            m_grupaPojedyncze.Add(Keys.F4,  "wprowadzKlienta");

            m_grupaPojedyncze.Add(Keys.F5,  "edytujPozycje");

            m_grupaPojedyncze.Add(Keys.F6,  "widokZwrotu");
        }

        /// <summary>
        /// Only one table is consulted: Alt wins over Ctrl, so Alt+Ctrl+P returns zamknijParagon,
        /// and Ctrl+F1 returns null even though F1 alone maps to wprowadzKodTowaru.
        /// </summary>
        public string F_zwrocAkcje(Keys klawisz, bool alt, bool ctrl, bool shift)
        {
            if (alt)
            {
                if (m_grupaAlt.ContainsKey(klawisz))
                    return m_grupaAlt[klawisz];
            }
            else if (ctrl)
            {
                if (m_grupaCtrl.ContainsKey(klawisz))
                    return m_grupaCtrl[klawisz];
            }
            else // zwykły klawisz.
            {
                // Shift without Alt or Ctrl gives null, so Shift+F2 triggers nothing; Shift
                // pressed together with Alt or Ctrl is not checked.
                if(shift)
                    return null;
                if (m_grupaPojedyncze.ContainsKey(klawisz))
                    return m_grupaPojedyncze[klawisz];
            }
            return null;
        }
    }
}
