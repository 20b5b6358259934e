/*
 * Serializable description of a payment form with a name, a type from
 * FormaPlatnosci.FormaPlatnosciTypEnum, a Termin number and an institution. Lists can sort it
 * through IComparable and display it by its name.
 */
using System;
using System.ComponentModel;

namespace Forest.Obiekty
{
    [Serializable]
    public class FormaPlatnosciZewn : IComparable
    {
        private FormaPlatnosci.FormaPlatnosciTypEnum m_formaPlatnosciTyp;
        private string m_nazwa;
        private int m_id;
        private int m_termin;
        /// <summary>
        /// Starts null. In operator == the institution is matched by its Id, not by reference.
        /// </summary>
        private Podmiot m_instytucja;

        [Description("Nazwa formy płatności.")]
        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        public FormaPlatnosci.FormaPlatnosciTypEnum Typ
        {
            get { return m_formaPlatnosciTyp; }
            set { m_formaPlatnosciTyp = value; }
        }

        [Browsable(false)]
        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public int Termin
        {
            get { return m_termin; }
            set { m_termin = value; }
        }

        public Podmiot Instytucja
        {
            get { return m_instytucja; }
            set { m_instytucja = value; }
        }

        public static bool operator ==(FormaPlatnosciZewn a, FormaPlatnosciZewn b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }
            if ((object)a == null || (object)b == null)
            {
                return false;
            }
            // A null Instytucja matches only another null Instytucja. Every
            // field takes part, whereas CompareTo uses Id alone.
            if (   a.Id == b.Id
                && ((object)a.Instytucja == null
                    ? (object)b.Instytucja == null
                    : (object)b.Instytucja != null && a.Instytucja.Id == b.Instytucja.Id)
                && a.Nazwa == b.Nazwa
                && a.Termin == b.Termin
                && a.Typ == b.Typ)
                return true;

                return false;
        }
        public static bool operator !=(FormaPlatnosciZewn a, FormaPlatnosciZewn b)
        {
            return !(a == b);
        }

        public int CompareTo(object obj)
        {
            // obj must be a non-null FormaPlatnosciZewn: any other type makes this cast throw
            // InvalidCastException, and null makes reading t.Id throw NullReferenceException.
            FormaPlatnosciZewn t = (FormaPlatnosciZewn)obj;
            // Sorts in ascending Id order: an Id of 3 compared with 7 returns a negative number,
            // so 3 comes first.
            return this.Id.CompareTo(t.Id);
        }

        public override string ToString()
        {
            // Returns the name field directly, which stays null until Nazwa is set.
            return m_nazwa;
        }
    }
}
