/*
 * Describes one text printer: the target printer, code page, control codes, lines per page,
 * whether to print the original/copy label, character pitch, NLQ mode, name, id and a default
 * flag. The nested converter makes the object expandable in a property grid with a fixed property
 * order. UtworzKopie and WczytajKopie take and restore a snapshot of all ten fields so edits can
 * be rolled back. Equals, CompareTo and F_zwrocId all depend on the id alone.
 */
using System;
using Forest.Obiekty;
using MiviNor;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    [TypeConverter(typeof(DrukarkaTekstowaUstawieniaConverter))]
    public class DrukarkaTekstowaUstawienia : IMemento, IIdentyfikowalny, IComparable
    {
        #region Fields

        /// <summary>
        /// CPI17 is the first member, so a new object starts at 17 characters per inch.
        /// </summary>
        public enum CPIEnum
        {
            /// <summary>
            /// 17 znakow na cal
            /// </summary>
            CPI17,
            /// <summary>
            /// 20 znakow na cal
            /// </summary>
            CPI20
        }

        private CPIEnum m_CPI;
        /// <summary>
        /// New objects show this placeholder name until they are renamed, because ToString returns
        /// the name.
        /// </summary>
        private string m_nazwa = "(nowa drukarka tekstowa)";
        private bool m_nlq;
        /// <summary>
        /// The default is 80 lines per page; nothing here checks the range, so zero or negative
        /// values are stored as given.
        /// </summary>
        private int m_liczbaWierszyNaStronie = 80;
        private bool m_drukujNapisOryginalKopia = true;
        private int m_id;
        /// <summary>
        /// Starts as null, while the printer name below starts as an empty string.
        /// </summary>
        private string m_stronaKodowa;
        private string m_Drukarka = string.Empty;
        private ZnakiSterujace m_kodySterujace;
        private bool m_domyslna;
        #endregion

        #region Properties

        [TypeConverter(typeof(BoolConverter))]
        [DisplayName("Domyślna")]
        public bool Domyslna
        {
            get { return m_domyslna; }
            set { m_domyslna = value; }
        }

        [Browsable(true)]
        [TypeConverter()]
        public string Drukarka
        {
            get { return m_Drukarka; }
            set { m_Drukarka = value; }
        }

        [Browsable(true)]
        [TypeConverter()]
        [DisplayName("Strona kodowa")]
        public string StronaKodowa
        {
            get
            {
                return m_stronaKodowa;
            }
            set
            {
                m_stronaKodowa = value;
            }
        }

        [Browsable(true)]
        [DisplayName("Kody sterujące")]
        [TypeConverter()]
        public ZnakiSterujace KodySterujace
        {
            get
            {
                return m_kodySterujace;
            }
            set
            {
                m_kodySterujace = value;
            }
        }

        /// <summary>
        /// Liczba wierszy wydrukowana na przkazanej stronie. 
        /// </summary>
        ///
        [Browsable(true)]
        [DisplayName("Liczba wierszy na stronie")]
        public int LiczbaWierszyNaStronie
        {
            get
            {
                return m_liczbaWierszyNaStronie;
            }
            set
            {
                m_liczbaWierszyNaStronie = value;
            }
        }

        [Browsable(true)]
        [TypeConverter(typeof(BoolConverter))]
        [DisplayName("Drukuj napis oryginał/kopia")]
        public bool DrukujNapisOryginalKopia
        {
            get
            {
                return m_drukujNapisOryginalKopia;
            }
            set
            {
                m_drukujNapisOryginalKopia = value;
            }
        }

        [Browsable(true)]
        public CPIEnum CPI
        {
            get
            {
                return m_CPI;
            }
            set { m_CPI = value; }
        }

        [Browsable(true)]
        [TypeConverter(typeof(BoolConverter))]
        public bool NLQ
        {
            get
            {
                return m_nlq;
            }
            set
            {
                m_nlq = value;
            }
        }

        #endregion
        #region IReferencjalny Members

        /// <summary>
        /// Hidden from the grid, but still placed first in the converter's sort list.
        /// </summary>
        [Browsable(false)]
        public int Id
        {
            get
            {
                return m_id;
            }

            set
            {
                m_id = value;
            }
        }

        [Browsable(true)]
        public string Nazwa
        {
            get
            {
                return m_nazwa;
            }

            set
            {
                m_nazwa = value;
            }
        }

        #endregion
        #region IMemento Members

        /// <summary>
        /// Copies all ten fields into a new instance; the name, printer and code page strings are
        /// shared, which does no harm because strings are immutable.
        /// </summary>
        public object UtworzKopie()
        {
            return new DrukarkaTekstowaUstawienia()
            {
                Id = this.m_id,
                Nazwa = this.m_nazwa,
                CPI = this.m_CPI,
                Domyslna = this.m_domyslna,                       
                Drukarka = this.m_Drukarka,
                DrukujNapisOryginalKopia = this.m_drukujNapisOryginalKopia,
                KodySterujace = this.m_kodySterujace,
                LiczbaWierszyNaStronie = this.m_liczbaWierszyNaStronie,
                NLQ = this.m_nlq,               
                StronaKodowa = this.m_stronaKodowa,
            };
        }

        /// <summary>
        /// Uses as rather than a cast, so an argument of another type, or null, becomes null and
        /// the first member access throws NullReferenceException rather than InvalidCastException.
        /// </summary>
        public void WczytajKopie(object kopia)
        {
            DrukarkaTekstowaUstawienia dtu = kopia as DrukarkaTekstowaUstawienia;
            m_id = dtu.Id;
            m_nazwa = dtu.Nazwa;
            m_stronaKodowa = dtu.m_stronaKodowa;
            m_nlq = dtu.m_nlq;
            m_liczbaWierszyNaStronie = dtu.m_liczbaWierszyNaStronie;
            m_kodySterujace = dtu.m_kodySterujace;
            m_drukujNapisOryginalKopia = dtu.m_drukujNapisOryginalKopia;
            m_Drukarka = dtu.m_Drukarka;
            m_domyslna = dtu.m_domyslna;
            m_CPI = dtu.m_CPI;
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Two settings are equal when their ids match, whatever their other fields hold; two new
        /// objects, both with id 0, therefore compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var dt = obj as DrukarkaTekstowaUstawienia;
            if (dt == null)
            {
                return false;
            }
            return dt.Id == this.m_id;
        }
        /// <summary>
        /// Returns the name, which the grid shows as the collapsed text; the result is null if
        /// Nazwa was set to null.
        /// </summary>
        public override string ToString()
        {
            return m_nazwa;
        }
        #endregion
        #region IIdentyfikowalny Members

        public int F_zwrocId()
        {
            return m_id;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by id, with null sorting before this object; an argument that is not a
        /// DrukarkaTekstowaUstawienia throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            return m_id.CompareTo(((DrukarkaTekstowaUstawienia)obj).m_id);
        }

        #endregion

        /// <summary>
        /// Nested inside the class, so the TypeConverter attribute on the outer class can name it
        /// directly. Properties are read from the type, filtered by the attributes the grid passes
        /// and placed in the listed order.
        /// </summary>
        public class DrukarkaTekstowaUstawieniaConverter : ExpandableObjectConverter
        {
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
        Attribute[] attributes)
            {
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(
                typeof(DrukarkaTekstowaUstawienia), attributes);
                return pdc.Sort(new string[] { "Id", "Nazwa",
                "Drukarka", "KodySterujace",
                "LiczbaWierszyNaStronie", "DrukujNapisOryginalKopia",
                "NLQ",
                "StronaKodowa", "CPI", "Domyslna"});
            }
        } // koniec klasy konwertujacej


    }//koniec klasy
}
