using System;

namespace Forest.Obiekty
{
    /// <summary>
    /// A VAT rate as kept in the shop's database and in the external trade system.
    /// </summary>
    [Serializable]
    public class StawkaVat
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        /// <summary>Percent; null for a rate that has none (exempt).</summary>
        public decimal? Procent { get; set; }
        public int Priorytet { get; set; }

        /// <summary>
        /// Rates are equal when all their data match.
        /// </summary>
        public static bool operator ==(StawkaVat a, StawkaVat b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if ((object)a == null || (object)b == null)
                return false;
            return a.Id == b.Id && a.Symbol == b.Symbol && a.Nazwa == b.Nazwa && a.Procent == b.Procent && a.Priorytet == b.Priorytet;
        }

        public static bool operator !=(StawkaVat a, StawkaVat b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return Nazwa;
        }
    }
}
