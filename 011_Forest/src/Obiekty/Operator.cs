using System;

namespace Forest.Obiekty
{
    /// <summary>
    /// Plain operator data; it carries no login logic and all fields may be null until set.
    /// </summary>
    public class Operator
    {
        #region Pola prywatne

        // Numer, pod którym wprowadzono operatora w menadżerze firmowym.
        private Int32 m_id;
        // Nazwa operatora.
        private String m_nazwa;
        // Imię operatora.
        private String m_imie;
        // Nazwisko operatora.
        private String m_nazwisko;

        #endregion
        #region Właściwości
        
        /// <summary> Numer, pod którym wprowadzono operatora w menadżerze firmowym. </summary>
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary> Nazwa operatora. </summary>
        public String Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        /// <summary> Imię operatora. </summary>
        public String Imie
        {
            get { return m_imie; }
            set { m_imie = value; }
        }

        /// <summary> Nazwisko operatora. </summary>
        public String Nazwisko
        {
            get { return m_nazwisko; }
            set { m_nazwisko = value; }
        }

        #endregion

        #region Metody

        #endregion
    }


}
