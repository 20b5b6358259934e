/*
 * Stores a preset decimal quantity together with an id; both constructors leave Id at 0, and the
 * parameterless one also leaves Wartosc at 0.
 */
namespace Forest.Obiekty
{
    public class PredefiniowanaIlosc
    {
        int m_id;

        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        decimal m_wartosc;

        public decimal Wartosc
        {
            get { return m_wartosc; }
            set { m_wartosc = value; }
        }
       
        public PredefiniowanaIlosc()
        { }

        public PredefiniowanaIlosc(decimal wartosc)
        {
            m_wartosc = wartosc;
        }
        
    }
}
