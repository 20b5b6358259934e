/*
 * Serializable holder for one shop and its database connection settings. The runtime-only
 * connection and warehouse flags carry XmlIgnore, so XmlSerializer leaves them out. The get-only
 * BazaDanych and DaneBazy compose display text and are also not serialized, because XmlSerializer
 * skips read-only properties.
 */
using System;
using System.Xml.Serialization;
using Forest.Common.DB;

namespace Synchronizator.Kontroler.Obiekty
{
    [Serializable]
    public class SklepZUstawieniami
    {
        /// <summary>
        /// Creating the settings object up front lets BazaDanych and DaneBazy work on a new shop.
        /// If DbUstawienia is later set to null, both throw.
        /// </summary>
        public SklepZUstawieniami()
        {
            m_dbUstawienia = new DBUstawienia();
        }

        private bool? m_jestPolaczenie;
        [XmlIgnore]
        public bool? JestPolaczenie
        {
            get { return m_jestPolaczenie; }
            set { m_jestPolaczenie = value; }

        }

        private bool m_sprawdzonoMagazyny;
        [XmlIgnore]
        public bool SprawdzonoMagazyny
        {
            get { return m_sprawdzonoMagazyny; }
            set { m_sprawdzonoMagazyny = value; }

        }

        private int m_lp;
        public int Lp
        {
            get { return m_lp; }
            set { m_lp = value; }
        }

        private string m_guid;
        public string Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        private DBUstawienia m_dbUstawienia;
        public DBUstawienia DbUstawienia
        {
            get { return m_dbUstawienia; }
            set { m_dbUstawienia = value; }
        }

        /// <summary>
        /// For database "Sklep1" on server "SRV" this gives "Sklep1 na SRV".
        /// </summary>
        public string BazaDanych
        {
            get { return m_dbUstawienia.database + " na " + m_dbUstawienia.sql_server; }
        }

        private string m_nazwa;
        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        private string m_akronim;
        public string Akronim
        {
            get { return m_akronim; }
            set { m_akronim = value; }
        }

        private string m_adres;
        public string Adres
        {
            get { return m_adres; }
            set { m_adres = value; }
        }

        /// <summary>
        /// With acronym "S1" and the settings above this gives "S1, baza: Sklep1 na SRV".
        /// </summary>
        public string DaneBazy
        {
            get { return m_akronim + ", baza: " + BazaDanych; }
        }

        private string m_kod;
        public string Kod
        {
            get { return m_kod; }
            set { m_kod = value; }
        }

        private string m_miasto;
        public string Miasto
        {
            get { return m_miasto; }
            set { m_miasto = value; }
        }

    }
}
