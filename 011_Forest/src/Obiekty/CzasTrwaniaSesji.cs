using System;

namespace Forest.Obiekty
{
    /// <summary>
    /// One absence interval of an operator; either end stays null while unknown, such as a return
    /// that has not happened yet.
    /// </summary>
    public class CzasTrwaniaSesji
    {
         #region Pola prywatne

        private DateTime? m_wyjscie;
        private DateTime? m_powrot;

        #endregion

        #region Właściwości
        
        /// <summary> Data wyjścia operatora z programu. </summary>
        public DateTime? Wyjscie
        {
            get { return m_wyjscie; }
            set { m_wyjscie = value; }
        }

        /// <summary> Data powrotu operatora do programu. </summary>
        public DateTime? Powrot
        {
            get { return m_powrot; }
            set { m_powrot = value; }
        }

        #endregion
    }
}
