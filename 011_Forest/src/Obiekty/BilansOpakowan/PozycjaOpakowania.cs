/*
 * Describes one line of a document that moved returnable packaging. It holds the document's id,
 * kind, number and date, the product with its quantity, price and value, and a text for issue or
 * receipt. Lines compare by product id, so sorting places lines of the same product next to each
 * other. The display properties derive text from the raw document fields.
 */
using System;

namespace Forest.Obiekty.BilansOpakowan
{
    public class PozycjaOpakowania : IComparable
    {
        private int m_idDokumentu;

        public int IdDokumentu
        {
            get { return m_idDokumentu; }
            set { m_idDokumentu = value; }
        }

        private int m_typDokumentu;
        /// <summary>
        /// 1 - paragon
        /// 2 - zwrot
        /// 3 - faktura
        /// </summary>
        public int TypDokumentu
        {
            get { return m_typDokumentu; }
            set { m_typDokumentu = value; }
        }

        private string m_typDokumentuTekst;

        public string TypDokumentuTekst
        {
            get
            {
                // Codes 1, 2 and 3 map to their labels. Any other value, including the 0 of a
                // freshly created line, also reads "Paragon".
                switch (m_typDokumentu)
                {
                    case 1:
                        return "Paragon";
                    case 2:
                        return "Zwrot";
                    case 3:
                        return "Faktura";
                    default:
                        return "Paragon";
                }
            }
        }

        private string m_numerDokumentu;

        public string NumerDokumentu
        {
            get
            {
                // Without a number the getter falls back to the id: a document with id 42 and no
                // number shows "Id: 42". Setting null or an empty string brings this fallback
                // back.
                if (String.IsNullOrEmpty(m_numerDokumentu))
                    return String.Format("Id: {0}", m_idDokumentu);
                return m_numerDokumentu;
            }
            set { m_numerDokumentu = value; }
        }

        private DateTime m_dataWystawienia;

        public DateTime DataWystawienia
        {
            get { return m_dataWystawienia; }
            set { m_dataWystawienia = value; }
        }

        private int m_idTowaru;

        public int IdTowaru
        {
            get { return m_idTowaru; }
            set { m_idTowaru = value; }
        }

        private string m_nazwaTowaru;

        public string NazwaTowaru
        {
            get { return m_nazwaTowaru; }
            set { m_nazwaTowaru = value; }
        }

        private decimal m_ilosc;

        public decimal Ilosc
        {
            get { return m_ilosc; }
            set { m_ilosc = value; }
        }

        private decimal m_cena;

        public decimal Cena
        {
            get { return m_cena; }
            set { m_cena = value; }
        }

        private decimal m_wartosc;

        public decimal Wartosc
        {
            get { return m_wartosc; }
            set { m_wartosc = value; }
        }

        private string m_wydaniePrzyjecie;

        public string WydaniePrzyjecie
        {
            get { return m_wydaniePrzyjecie; }
            set { m_wydaniePrzyjecie = value; }
        }

		public int CompareTo(object obj)
		{
            // Null or DBNull counts as smaller; any other argument is cast to PozycjaOpakowania
            // and throws InvalidCastException for another type. Only IdTowaru decides, so lines
            // from different documents for the same product compare as 0.
            if (obj == null || obj == DBNull.Value)
                return 1;
            else
            {
                return this.m_idTowaru.CompareTo(((PozycjaOpakowania)obj).m_idTowaru);
            }
		}
    }
}
