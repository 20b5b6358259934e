/*
 * Holds one price entry of a product in a price list: net and gross amounts, a discount, a second
 * net and gross pair suffixed PR, and a flag that blocks synchronization. F_zwrocKopie and the ==
 * operator work over the same set of fields, and that set leaves out NazwaCennika. So a copy
 * compares equal to its source even though its price list name stays null. NazwaTypu reports a
 * fixed type label through ITypizowany.
 */
using System;

namespace Forest.Obiekty
{
    [Serializable]
    public class Cena : ITypizowany
    {
        /// <summary>
        /// Null means the price is not tied to a product yet. The == operator compares it with
        /// lifted nullable equality, so two nulls match and null never matches a number.
        /// </summary>
        private int? m_towarId = null;
        private int m_cennikId = 0;
        private String m_nazwaCennika;
        private decimal m_cenaNetto = 0;
        private decimal m_cenaBrutto = 0;
        private decimal m_rabat = 0;
        private decimal m_cenaNettoPR = 0;
        private decimal m_cenaBruttoPR = 0;

        private bool m_zablokowanaSynchronizacja = false;

        public Cena F_zwrocKopie()
        {
           // Each value is set through its property on a new object, and all of them are value
           // types, so later changes to the copy or the source do not reach the other.
           Cena kopiaCeny= new Cena();
           kopiaCeny.CenaBrutto = CenaBrutto;
           kopiaCeny.CenaBruttoPR = CenaBruttoPR;
           kopiaCeny.CenaNetto = CenaNetto;
           kopiaCeny.CenaNettoPR = CenaNettoPR;
           kopiaCeny.CennikId = CennikId;
           kopiaCeny.Rabat = Rabat;
           kopiaCeny.TowarId = TowarId;
           kopiaCeny.ZablokowanaSynchronizacja = ZablokowanaSynchronizacja;
           return kopiaCeny;
        }

        public String NazwaCennika
        {
            get { return m_nazwaCennika; }
            set { m_nazwaCennika = value; }
        }

        public decimal CenaBruttoPR
        {
            get { return m_cenaBruttoPR; }
            set { m_cenaBruttoPR = value; }
        }

        public decimal CenaNettoPR
        {
            get { return m_cenaNettoPR; }
            set { m_cenaNettoPR = value; }
        }

        public int? TowarId
        {
            get { return m_towarId; }
            set { m_towarId = value; }
        }

        public int CennikId
        {
            get { return m_cennikId; }
            set { m_cennikId = value; }
        }

        public decimal CenaBrutto
        {
            get { return m_cenaBrutto; }
            set { m_cenaBrutto = value; }
        }

        public decimal CenaNetto
        {
            get { return m_cenaNetto; }
            set { m_cenaNetto = value; }
        }

        public decimal Rabat
        {
            get { return m_rabat; }
            set { m_rabat = value; }
        }

        public bool ZablokowanaSynchronizacja
        {
            get { return m_zablokowanaSynchronizacja; }
            set { m_zablokowanaSynchronizacja = value; }
        }

        public static bool operator ==(Cena a, Cena b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // This compares values rather than references across eight fields. Because
            // NazwaCennika is left out, two prices with the same CennikId and amounts are equal
            // even when their list names differ.
            return a.CenaBruttoPR == b.CenaBruttoPR
                   && a.CennikId == b.CennikId
                   && a.Rabat == b.Rabat
                   && a.TowarId == b.TowarId
                   && a.CenaBrutto==b.CenaBrutto
                   && a.CenaNetto==b.CenaNetto 
                   && a.CenaNettoPR == b.CenaNettoPR
                   && a.ZablokowanaSynchronizacja ==b.ZablokowanaSynchronizacja;
        }

        public static bool operator !=(Cena a, Cena b)
        {
            return !(a == b);
        }

        public string NazwaTypu
        {
            // The label is a constant, so it is the same for every instance whatever its field
            // values.
            get { return "cena"; }
        }
    }

    
}
