/*
 * Holds mutable settings for one column: internal and displayed names, visibility, a filtered flag
 * and alignment, each a plain property over a private field with no checks.
 */
namespace Forest.Obiekty
{
    public class KonfiguracjaKolumny
    {
        public bool Filtrowana
        {
            get { return m_filtrowana; }
            set { m_filtrowana = value; }
        }

        public Wyrownanie WyrownanieKolumny
        {
            get { return m_wyrownanieKolumny; }
            set { m_wyrownanieKolumny = value; }
        }

        public bool Widoczna
        {
            get { return m_widoczna; }
            set { m_widoczna = value; }
        }

        public string NazwaKolumny
        {
            get { return m_nazwaKolumny; }
            set { m_nazwaKolumny = value; }
        }

        public string WyswietlanaNazwa
        {
            get { return m_wyswietlanaNazwa; }
            set { m_wyswietlanaNazwa = value; }
        }

        private string m_nazwaKolumny;
        /// <summary>
        /// Both flags start false, so a new column is hidden and unfiltered until set.
        /// </summary>
        private bool m_widoczna;
        private bool m_filtrowana;

        private Wyrownanie m_wyrownanieKolumny;
        private string m_wyswietlanaNazwa;

        /// <summary>
        /// An unset alignment reads as DoLewej, the enum's zero value, because the field has no
        /// initializer.
        /// </summary>
        public enum Wyrownanie
        {
            DoLewej,
            Srodek,
            DoPrawej,
        }
    }
}
