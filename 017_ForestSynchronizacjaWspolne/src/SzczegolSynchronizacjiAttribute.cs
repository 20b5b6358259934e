using System;

namespace Forest.Synchronizacja.Wspolne
{
    /// <summary>
    /// Wskazuje, że jest to właściwość określająca szczegóły synchronizacji
    /// </summary>
    public class SzczegolSynchronizacjiAttribute : Attribute
    {
    }
}
