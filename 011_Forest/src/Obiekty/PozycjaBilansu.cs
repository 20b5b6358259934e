/*
 * A named balance line that holds one amount in its own currency and one in the system currency,
 * with no checks on either.
 */
namespace Forest.Obiekty
{
    public class PozycjaBilansu
    {
        /// <summary>
        /// Chains to the three-argument constructor, giving an empty name and both amounts 0.0.
        /// </summary>
        public PozycjaBilansu()
            : this("")
        {
        }

        public PozycjaBilansu(string nazwa)
            : this(nazwa, 0.0m, 0.0m)
        {
        }

        /// <summary>
        /// Values are stored as given; a null name or negative amounts are accepted.
        /// </summary>
        public PozycjaBilansu(string nazwa, decimal wartosc, decimal wartoscWalutaSystemowa)
        {
            this.nazwa = nazwa;
            this.wartosc = wartosc;
            this.wartoscWalutaSystemowa = wartoscWalutaSystemowa;
        }

        private string nazwa;
        public string Nazwa
        {
            get
            {
                return nazwa;
            }

            set
            {
                nazwa = value;
            }
        }

        private decimal wartosc;
        public decimal Wartosc
        {
            get
            {
                return wartosc;
            }

            set
            {
                wartosc = value;
            }
        }

        private decimal wartoscWalutaSystemowa;
        public decimal WartoscWalutaSystemowa
        {
            get
            {
                return wartoscWalutaSystemowa;
            }

            set
            {
                wartoscWalutaSystemowa = value;
            }
        }
    }
}
