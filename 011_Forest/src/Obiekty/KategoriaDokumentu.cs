/*
 * Holds a document category's numeric id and name, with equality, ordering by name, and
 * copy-and-restore of its state through UtworzKopie and WczytajKopie.
 */
using MiviNor;
using Forest.Urzadzenia.ObiektyUstawien;
using System;

namespace Forest.Obiekty {
    /// <summary>
    /// Klasa służy ułatwieniu pracy z Id i nazwą kategorii ProArt.
    /// Zwyczajnie, żeby w trakcie działania programu można ją było używać,
    /// ale jednocześnie daje możliwość tworzenia dla niej wiersza w tablesach ustawień
    /// (bo implementuje interfejs).
    /// </summary>
    [Serializable]
    public class KategoriaDokumentu : IIdentyfikowalny, IComparable, IMemento {

        private int m_id;
        private string m_nazwa;        

        public KategoriaDokumentu() {
        }

        public KategoriaDokumentu(int id, string nazwa) {
            m_id = id;
            m_nazwa = nazwa;
        }

        public int Id {
            get { return m_id; }
            set { m_id = value; }
        }

        public string Nazwa {
            get { return m_nazwa; }
            set { m_nazwa = value;}
        }

        /// <summary>
        /// Shared instance with id -1, standing for no category.
        /// </summary>
        public static KategoriaDokumentu Brak = new KategoriaDokumentu(-1, "(brak)");        

        /// <summary>
        /// Potrzebne do porównań.
        /// </summary>
        public static bool operator ==(KategoriaDokumentu a, KategoriaDokumentu b) {
            // Casting to object compares references without calling this operator again, so two
            // nulls count as equal.
            if((object)a == (object)b)
                return true;

            if((object)a == null || (object)b == null)
                return false;

            // Both name and id must match. Equals below checks only the id, so (5,"A") and (5,"B")
            // are equal by Equals but not by ==.
            return a.Nazwa == b.Nazwa && a.Id == b.Id;
        }

        public static bool operator !=(KategoriaDokumentu a, KategoriaDokumentu b) {
            return !(a == b);
        }

        public override string ToString() {
            return m_nazwa;
        }

        public override bool Equals(object obj) {
            // DBNull.Value and objects of other types are never equal to a category.
            if (obj == null || obj == DBNull.Value || !(obj is KategoriaDokumentu))
                return false;

            return m_id == ((KategoriaDokumentu)obj).Id;
        }

        public int CompareTo(object obj) {
            if(obj == null)
                return 1;

            // Orders by name only. An argument that is not a KategoriaDokumentu throws
            // InvalidCastException, and a null own name throws NullReferenceException.
            return m_nazwa.CompareTo( ((KategoriaDokumentu)obj).m_nazwa);
        }
        public int F_zwrocId() {
            return m_id;
        }
        public object UtworzKopie() {
            return new KategoriaDokumentu() {Id=m_id , Nazwa = m_nazwa};
        }
        public void WczytajKopie(object kopia) {
            // A null argument or one of another type leaves the current id and name unchanged.
            KategoriaDokumentu Dane = kopia as KategoriaDokumentu;                
            if (Dane != null) {
                m_id = Dane.m_id;
                m_nazwa = Dane.m_nazwa;
            }
        }
    }
}
