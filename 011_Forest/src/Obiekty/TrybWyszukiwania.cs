using System;
using System.Drawing;
using MiviNor;

namespace Forest.Obiekty
{
    public class TrybWyszukiwania : ITypizowany, IIdentyfikowalny, IComparable
    {
        private int m_id;
        private TypWyszukiwaniaEnum m_typWyszukiwania;
        private string m_zapytanieSQL;
        private string m_nazwa;
        private string m_proceduraDB;
        private string m_nazwaPlikuWiersza;
        private string m_klasaWiersza;
        private Image m_zdjecie;

        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public TypWyszukiwaniaEnum TypWyszukiwania
        {
            get { return m_typWyszukiwania; }
            set { m_typWyszukiwania = value; }
        }

        public string ZapytanieSQL
        {
            get { return m_zapytanieSQL; }
            set { m_zapytanieSQL = value; }
        }

        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        public string ProceduraDB
        {
            get { return m_proceduraDB; }
            set { m_proceduraDB = value; }
        }

        public string NazwaPlikuWiersza
        {
            get { return m_nazwaPlikuWiersza; }
            set { m_nazwaPlikuWiersza = value; }
        }

        public string KlasaWiersza
        {
            get { return m_klasaWiersza; }
            set { m_klasaWiersza = value; }
        }

        public Image Zdjecie
        {
            get { return m_zdjecie; }
            set { m_zdjecie = value; }
        }

        public string NazwaTypu
        {
            // Fixed type name, the same for every instance regardless of TypWyszukiwania.
            get { return "trybwyszukiwania"; }
        }

        /// <summary>
        /// Zwraca Id obiektu
        /// </summary>
        public int F_zwrocId()
        {
            // Search modes are loaded with a procedure and no Id, so the procedure tells them apart;
            // filters carry an Id and no procedure.
            return m_proceduraDB != null ? m_proceduraDB.GetHashCode() : m_id;
        }

        /// <summary>
        /// Dane porównanie obiektów - dzięki temu listy tych obiektów będą mogły być sortowane
        /// </summary>
        /// <param name="obj">Obiekt docelowy</param>
        /// <returns>Wynik porównania</returns>
        public int CompareTo(object obj)
        {
            return 0;
        }

        public enum TypWyszukiwaniaEnum
        {
            Wyszukiwanie,
            Filtr,
            // Kinds that the code names besides the ones above.
            Towar = 2,
        }
    }
}
