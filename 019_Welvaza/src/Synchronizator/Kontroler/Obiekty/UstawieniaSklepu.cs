using System;
using Forest.Common.DB;
using Forest.Synchronizacja.Wspolne;

namespace Synchronizator.Kontroler.Obiekty
{
    /// <summary>
    /// Dane jednego sklepu wczytane przez menedżera: nazwane zapytania SQL jego bazy i definicja synchronizacji.
    /// </summary>
    public class UstawieniaSklepu
    {
        public ZapytaniaHandler Zapytania { get; set; }
        public SyncDefinicja DefinicjaSynchronizacji { get; set; }
    }
}
