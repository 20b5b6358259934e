/*
 * Pairs a nullable Towar.TypTowaru with its display name. The parameterless constructor gives the
 * Towar type named "Towar", and a null type is allowed.
 */
namespace Forest.Obiekty
{
    public class RodzajAsortymentu
    {
        private Towar.TypTowaru? m_typ;
        private string m_nazwaTypu;

        public RodzajAsortymentu() : this(Towar.TypTowaru.Towar, "Towar")
        {
        }

        public RodzajAsortymentu(Towar.TypTowaru? typ, string nazwa)
        {
            m_typ = typ;
            m_nazwaTypu = nazwa;
        }

        public Towar.TypTowaru? TypTowaru
        {
            get { return m_typ; }
            set { m_typ = value; }
        }

        public string NazwaTypu
        {
            get { return m_nazwaTypu; }
            set { m_nazwaTypu = value; }
        }
    }
}
