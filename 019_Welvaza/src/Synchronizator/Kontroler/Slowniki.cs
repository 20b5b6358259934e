using System;
using System.Collections.Generic;
using Forest.Obiekty;
using Synchronizator.Kontroler.DB;

namespace Synchronizator.Kontroler
{
    /// <summary>
    /// Słowniki bieżącego sklepu menedżera.
    /// </summary>
    public class Slowniki
    {
        /// <summary>
        /// Cechy kontrahentów bieżącego sklepu, posortowane; z rozszerz na początku "dowolna".
        /// </summary>
        public List<CechaKontrahenta> ZwrocListeCechKontrahenta(bool rozszerz)
        {
            List<CechaKontrahenta> cechy = DBReader.F_zwrocDBReader().ZwrocCechyKontrahentow(KontekstKontrolera.BiezacySklep);
            cechy.Sort();
            if (rozszerz)
                cechy.Insert(0, CechaKontrahenta.Dowolna);
            return cechy;
        }
    }
}
