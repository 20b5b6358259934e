/*
 * Base for dictionary-style objects that carry a nullable Id and a name, with equality defined by
 * those two values. The print template and data source classes derive from it.
 */
namespace Forest.Obiekty
{
    public abstract class AbstrakcyjnyObiektSlownikowy
    {
        protected AbstrakcyjnyObiektSlownikowy()
        { }

        private int? id;

        public int? Id
        {
            get { return id; }
            set { id = value; }
        }

        private string nazwa;

        public string Nazwa
        {
            get { return nazwa; }
            set { nazwa = value; }
        }

        public object This
        {
            get { return this; }
        }

        /// <summary>
        /// Any two instances with equal Id and Nazwa match here, even when they are of different
        /// subclasses. Two objects with a null Id and a null name are also equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is AbstrakcyjnyObiektSlownikowy)
            {
                AbstrakcyjnyObiektSlownikowy obiekt = (AbstrakcyjnyObiektSlownikowy)obj;
                return obiekt.id == id && obiekt.nazwa == nazwa;
            }
            else
            {
                return false;
            }
        }
    }
}
