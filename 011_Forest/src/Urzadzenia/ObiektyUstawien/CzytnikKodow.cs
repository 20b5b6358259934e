/*
 * Holds the prefix and suffix characters that mark a scanned code of one kind, and which kind
 * (goods, client or user) the setting applies to. The prefix and suffix can be edited in a
 * property grid. The kind is hidden from the grid and is fixed by whoever constructs the object,
 * as CzytnikiKodow does for each of its three slots.
 */
using System.ComponentModel;
using System.Drawing.Design;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    [TypeConverter(typeof(CzytnikUstawieniaConverter))]
    public class CzytnikKodow
    {
        #region Fields
        /// <summary>
        /// Matches the three slots of CzytnikiKodow, whose copy methods always pass the value that
        /// belongs to the slot being filled.
        /// </summary>
        public enum TypKoduEnum
        {
            Towar,
            Klient,
            Uzytkownik
        }

        private TypKoduEnum m_typKodu;
        private char? m_Prefix;
        private char? m_Sufix;
        #endregion

        #region Properties

        [Browsable(false)]
        public TypKoduEnum TypKodu
        {
            get
            {
                return m_typKodu;
            }
            set
            {
                m_typKodu = value;
            }
        }

        [DefaultValue(null)]
        [DisplayName("Prefiks")]
        [Description("Prefiks kodu (pojedynczy znak, jeżeli pole jest puste oznacza to iż obsługa kodów jest wyłączona)")]
        public char? Prefix
        {
            get { return m_Prefix; }
            set { m_Prefix = value; }
        }

        [DefaultValue(null)]
        [DisplayName("Sufiks")]
        [Description("Sufiks kodu (pojedynczy znak, jeżeli pole jest puste oznacza to iż obsługa kodów jest wyłączona)")]
        public char? Sufix
        {
            get { return m_Sufix; }
            set { m_Sufix = value; }
        }
        #endregion
        /// <summary>
        /// This is the only constructor, so callers must supply all three values and nothing gets a
        /// default.
        /// </summary>
        public CzytnikKodow(char? prefix, char? sufix, TypKoduEnum typKodu)
        {
            m_typKodu = typKodu;
            m_Prefix = prefix;
            m_Sufix = sufix;
        }
    }
}
