/*
 * Pairs an integer TowarId with a string Kod; the setters store any value unchecked, and Kod
 * starts null.
 */
namespace Forest.Obiekty
{
    public class KodTowaru
    {
        public int TowarId
        {
            get => m_towarId;
            set => m_towarId = value;
        }

        public string Kod
        {
            get => m_kod;
            set => m_kod = value;
        }

        private int m_towarId;

        private string m_kod;
    }

}
