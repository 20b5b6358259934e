/*
 * Holds one permission record as plain mutable fields with public accessors, marked serializable,
 * exposing a fixed type name through ITypizowany and using its description as its string form.
 */
using System;

namespace Forest.Obiekty
{
    [Serializable]
    public class Uprawnienie : ITypizowany
    {
        private int m_Id;
        private string m_Nazwa;
        private string m_Opis;
        private string m_tytul;
        private Boolean m_wybrane;

        public Boolean Wybrane
        {
            get { return m_wybrane; }
            set { m_wybrane = value; }
        }
        public string Tytul
        {
            get { return m_tytul; }
            set { m_tytul = value; }
        }
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        public string Nazwa
        {
            get { return m_Nazwa; }
            set { m_Nazwa = value; }
        }

        public string Opis
        {
            get { return m_Opis; }
            set { m_Opis = value; }
        }
      
        public Uprawnienie()
        {

        }

        /// <summary>
        /// Only Id, Nazwa and Opis are set here; Tytul stays null, Wybrane stays false, and Opis is
        /// null unless passed.
        /// </summary>
        public Uprawnienie(int id, string nazwa, string opis = null)
        {
            m_Id = id;
            m_Nazwa = nazwa;
            m_Opis = opis;
        }

        #region ITypizowany Members

        /// <summary>
        /// The type name is a constant, lowercase "uprawnienie", and differs from the one
        /// UprawnienieSystemHandlowy returns.
        /// </summary>
        public string NazwaTypu
        {
            get { return "uprawnienie"; }
        }

        #endregion

        /// <summary>
        /// The string form is the description, not Nazwa or Id, so an instance built without opis
        /// yields null here.
        /// </summary>
        public override string ToString()
        {
            return m_Opis;
        }
    }
}
