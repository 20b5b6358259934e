/*
 * Models a storage location as a serializable record: id, symbol, name, description, flags, sync
 * date, and an optional address with its nullable key. Every property except Synchro is hidden
 * from property grids, and Synchro is shown under a synchronization category with a bool
 * converter. One shared placeholder instance, with id -1, stands for "nothing chosen yet".
 * Equality works two ways: the == operator compares id, name, description, symbol and the main
 * flag, while Equals compares the id alone.
 */
using System;
using System.ComponentModel;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Obiekty
{
    [Serializable]
    public class Magazyn
    {
        private Int32 m_id;
        private String m_symbol;
        private String m_nazwa;
        private String m_opis;
        private Boolean m_glowny;
        private Boolean m_czyPosowy;
        private Boolean m_synchro;
        private DateTime m_synchroDate;
        private Adres m_adres;
        private Int32? m_adresId;

        [Browsable(false)]
        public Int32 Id
        {
            get { return this.m_id; }
            set { this.m_id = value; }
        }

        [Browsable(false)]
        public String Symbol
        {
            get { return m_symbol; }
            set { m_symbol = value; }
        }

        [Browsable(false)]
        public String Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        [Browsable(false)]
        public String Opis
        {
            get { return m_opis; }
            set { m_opis = value; }
        }

        [Browsable(false)]
        public Boolean Glowny
        {
            get { return m_glowny; }
            set { m_glowny = value; }
        }

        [Browsable(false)]
        public String NazwaDluga
        {
            // Read-only and built from ToString, so symbol "M1" with name "Central" gives "M1 -
            // Central".
            get { return this.ToString(); }
        }

        [Browsable(false)]
        public Boolean CzyPosowy
        {
            get { return this.m_czyPosowy; }
            set { this.m_czyPosowy = value; }
        }

        [Browsable(false)]
        public DateTime SynchroData
        {
            get { return m_synchroDate; }
            set { m_synchroDate = value; }
        }

        [Category("Synchronizacja")]
        [DisplayName("Synchronizacja")]
        [DefaultValue(false)]
        [Browsable(true)]
        [TypeConverter(typeof(BoolConverter))]
        public Boolean Synchro
        {
            get { return m_synchro; }
            set { m_synchro = value; }
        }

        public override String ToString()
        {
            return String.Format("{0} - {1}", m_symbol, m_nazwa);
        }

        /// <summary>
        /// Created once by the static constructor, so every caller of MagazynWybierz gets the same
        /// reference.
        /// </summary>
        private static Magazyn m_magazyn_Wybierz;
        public static Magazyn MagazynWybierz
        {
            get { return Magazyn.m_magazyn_Wybierz; }
        }
        /// <summary>
        /// Runs once, before the type is first used. Fields not set here, such as Opis, stay null,
        /// and ToString on the placeholder yields "(brak) - wybierz magazyn".
        /// </summary>
        static Magazyn()
        {
            m_magazyn_Wybierz = new Magazyn();
            m_magazyn_Wybierz.m_id = -1;
            m_magazyn_Wybierz.m_glowny = false;
            m_magazyn_Wybierz.m_nazwa = "wybierz magazyn";
            m_magazyn_Wybierz.m_symbol = "(brak)";
        }

        [Browsable(false)]
        public Adres Adres
        {
            get { return m_adres; }
            set { m_adres = value; }
        }

        [Browsable(false)]
        public Int32? AdresId
        {
            get { return m_adresId; }
            set { m_adresId = value; }
        }

        public static bool operator==(Magazyn a,Magazyn b)
        {
            // Makes two nulls, or the same instance, equal before any field is read.
            if (object.ReferenceEquals(a,b))
                return true;
            // Casting to object keeps these null checks from calling this operator again.
            if ((object)a == null || (object)b == null)
                return false;
            return a.Id == b.Id && 
                a.Nazwa == b.Nazwa && 
                a.Opis == b.Opis && 
                a.Symbol == b.Symbol && 
                a.Glowny == b.Glowny;
        }
        public static bool operator !=(Magazyn a, Magazyn b)
        {
            return !(a == b);
        }
        public override bool Equals(object obj)
        {
            // Returns false for null or for a non-Magazyn object; a matching id alone is enough,
            // even when names differ.
            return obj is Magazyn && this.m_id == ((Magazyn)obj).Id;
        }
    }
}
