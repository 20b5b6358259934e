using System;
using System.Windows.Forms;

namespace MiviNor
{
    /// <summary>
    /// Obiekt identyfikowalny przez Id
    /// </summary>
    public interface IIdentyfikowalny : IComparable
    {
        /// <summary>
        /// Zwraca Id obiektu
        /// </summary>
        int F_zwrocId();
    }    
}
