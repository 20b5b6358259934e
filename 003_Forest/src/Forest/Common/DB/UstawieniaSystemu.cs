using System.ComponentModel;
using Forest.Obiekty;
using Forest.Obiekty.Narzedzia;

namespace Forest.Common.DB
{
    /// <summary>
    /// These settings hold the system currency and the POS login and extra-login modes for display
    /// in a property grid.
    /// </summary>
    public class UstawieniaSystemu
    {
        /// <summary>
        /// S³ownik walut.
        /// </summary>
        private Waluta m_waluta;

        /// <summary>
        /// Sposób autentykacji w POS
        /// </summary>
        private RodzajAutentykacjiEnum m_logowanie;

        /// <summary>
        /// Waluta w której okreœlono ceny produktów.
        /// </summary>
        [TypeConverter()]
        [DisplayName("Symbol:")]
        [Category("Waluta systemu")]
        [Description("Symbol domyślnej waluty używanej w systemie ForeST (Wartość ze słownika walut)")]
        public Waluta Waluta
        {
            get
            {
                return (m_waluta);
            }
            set
            {
                m_waluta = value;
            }
        }

        /// <summary>
        /// W³aœciwoœæ okreœla sposób autentykacji w POS-ie
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Przy logowaniu:")]
        [Category("Sposób autentykacji")]
        [Description("Ustawienie sposobu logowania użytkowników POS")]
        public RodzajAutentykacjiEnum Logowanie
        {
            get
            {
                return m_logowanie;
            }
            set
            {
                m_logowanie = value;
            }
        }
		/// <summary>
		/// DefaultValue(null) never equals an enum value, so the grid always shows this property as
		/// changed.
		/// </summary>
		private RodzajAutentykacjiDologowanieEnum m_dologowywanie;
        /// <summary>
        /// W³aœciwoœæ okreœla sposób dologowywania siê u¿ytkowników w POS-ie (na przyk³ad magazynier).
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Przy dologowywaniu:")]
        [Category("Sposób autentykacji")]
        [Description("Ustawienia sposobu dologowywania użytkowników POS.")]
		public RodzajAutentykacjiDologowanieEnum Dologowywanie
		{
			get
			{
				return m_dologowywanie;
			}
			set
			{
				m_dologowywanie = value;
			}
		}
    }
}
