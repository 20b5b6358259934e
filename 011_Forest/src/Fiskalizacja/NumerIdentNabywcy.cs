using System;
using Forest.Obiekty;

namespace Forest.Obiekty
{
    /// <summary>
    /// Which documents carry the buyer's tax or personal number to the fiscal printer.
    /// </summary>
    [Serializable]
    public class FiskalizacjaIdNabywcyParametr
    {
        /// <summary>Receipts with the number typed in by hand.</summary>
        public bool FiskalizujIdNabywcyPA { get; set; }
        /// <summary>Receipts for a private customer with a NIP or PESEL.</summary>
        public bool FiskalizujIdNabywcyPAi { get; set; }
        /// <summary>Invoices.</summary>
        public bool FiskalizujIdNabywcyFS { get; set; }
        /// <summary>Simplified invoices.</summary>
        public bool FiskalizujIdNabywcyFSu { get; set; }
    }
}

namespace Forest.Fiskalizacja.Wspolne
{
    /// <summary>
    /// The buyer's number as it goes to the fiscal printer with a document; empty: none.
    /// </summary>
    [Serializable]
    public class NumerIdentNabywcyFiskalizacja
    {
        public TypNumeruIdNabywcy TypNumeruIdentNabywcy { get; set; }
        public string NumerIdentNabywcy { get; set; }
    }
}
