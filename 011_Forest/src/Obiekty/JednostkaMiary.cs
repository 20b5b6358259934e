/*
 * A unit of measure with a symbol, a name and a quantification level. Component-model attributes
 * control how these appear in a property editor. The symbol and name setters enforce maximum
 * lengths by throwing ApplicationException. Units are equal when their symbols match ignoring
 * case, but they sort by a case-sensitive comparison of symbols. SymbolTylkoDoOdczytu uses
 * reflection to switch the symbol property's read-only flag at run time.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace Forest.Obiekty
{
	/// <summary>
	/// JEDNOSTKA MIARY 
	/// </summary>
    [Serializable]
    public class JednostkaMiary : ICloneable, IComparable
    {
        #region Deklaracje lokalnych zmiennych
        private String m_jednostka;
        private int m_poziomKwantyfikacji;

        private string m_nazwa;

        #endregion

        #region Definicja właściwości (property)
		
		[DefaultValue(null)]
		[DisplayName("Symbol")]
		[Description("Symbol jednostki miary (pole wymagane, maksymalna długość 32 znaki).")]
        [ReadOnly(false)]
        public String Jednostka
		{
            
			get { return m_jednostka; }
			set
			{
                // A symbol longer than 32 characters throws and leaves the old value in place. A
                // null value fails on Length before any check.
                if (value.Length <= 32)
                {
                    m_jednostka = value;
                }
                else
                    throw new ApplicationException();
			}
		}
		
		[Browsable(false)]
		[DefaultValue(null)]
        [DisplayName("Nazwa")]
		[Description("Nazwa jednostki miary (pole wymagane, maksymalna długość 50 znaków).")]
        public string Nazwa
		{
			get { return m_nazwa; }
			set
			{
                // Same rule as Jednostka, with a limit of 50 characters. Browsable(false) hides
                // this property from property editors.
                if (value.Length <= 50 )
                {
                    m_nazwa = value;
                }
                else
                    throw new ApplicationException();
			}
		}
		
		[DefaultValue(null)]
        [DisplayName("Poziom kwantyfikacji")]
		[Description("Poziom kwantyfikacji jednostki miary (pole wymagane, dopuszczalne wartości to 0, 1, 2, i 3).")]
		public int PoziomKwantyfikacji
		{
			get { return m_poziomKwantyfikacji; }
			set { m_poziomKwantyfikacji = value; }
		}

        /// <summary>
        /// Exposes the level as text. The setter uses int.Parse, so "2" stores 2 and non-numeric
        /// text throws FormatException.
        /// </summary>
        public string PoziomString
        {
            get { return this.m_poziomKwantyfikacji.ToString(); }
            set { this.m_poziomKwantyfikacji = int.Parse(value); }
        }
        #endregion

        #region Konstruktor
		
		public JednostkaMiary()
		{
		}
		
		/// <summary>
		/// A null or empty symbol becomes "Nowa". The name and level are assigned straight to the
		/// fields, so the setters' length limits are not applied here.
		/// </summary>
		public JednostkaMiary(String symbol, string nazwa, int poziomKw)
		{
			if (symbol == null || symbol.Length == 0)
			{
				m_jednostka = "Nowa";
			}
			else
			{
				m_jednostka = symbol;
			}
			m_nazwa = nazwa;
			m_poziomKwantyfikacji = poziomKw;
		}

        #endregion

        #region Metody

        public override string ToString()
        {
            return m_jednostka;
        }


        /// <summary>
        /// ustawia właściwość symbolu jako tylko do odczytu
        /// </summary>
        public void SymbolTylkoDoOdczytu(bool tak)
        {
            // Looks up the ReadOnlyAttribute that TypeDescriptor reports for Jednostka and sets
            // its non-public field, named by PolaAtrybutow.IsReadOnly, to the given value. The
            // attribute comes from the type's descriptor rather than from this object.
            ReadOnlyAttribute ra = (ReadOnlyAttribute)TypeDescriptor.GetProperties(GetType())["Jednostka"].Attributes[typeof(ReadOnlyAttribute)];
            ra.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ra, tak);
        }


        /// <summary>
        /// Compares only the symbols, lower-cased, so "KG" equals "kg". Name and level are ignored.
        /// </summary>
        public static bool operator ==(JednostkaMiary a, JednostkaMiary b)
        {
            //od razu odsył na true, jak adresy są takie same, chodzi o określenie przekazania dwu tych 
            //samych elementów
            if (object.ReferenceEquals(a, b))
                return true;
            else if ((object)(a) == null || (object)(b) == null)
                return false;
            else
                return ( a.Jednostka.ToLower() == (b.Jednostka.ToLower()) );
        }

        public static bool operator !=(JednostkaMiary a, JednostkaMiary b)
        {
            return !(a == b);
        }
        #endregion


        #region ICloneable Members

        [Browsable(false)]
        public object Clone()
        {
            return null;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// A null or DBNull argument returns 1. Symbols are compared case-sensitively, so two units
        /// that are equal under == can still get a nonzero result.
        /// </summary>
        public int CompareTo(object obj)
        {
            if ((obj == null) || (obj == System.DBNull.Value))
                return 1;

            JednostkaMiary j = (JednostkaMiary)obj;
            return m_jednostka.CompareTo(j.m_jednostka);
        }

        #endregion
    }
}
