using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Forest.Obiekty
{
    /// <summary>
    /// A customer or other party (also the shop's own firm and a payment institution), kept in the
    /// shop's database and synchronised with the external trade system.
    /// </summary>
    [Serializable]
    public class Podmiot : IComparable
    {
        private int m_id;
        private string m_symbol = string.Empty;
        private string m_nazwa = string.Empty;
        private string m_akronim = string.Empty;
        private string m_nip = string.Empty;
        private string m_pesel = string.Empty;
        private Adres m_adres = new Adres();

        public Podmiot()
        {
        }

        /// <param name="czyJestWBazie">true: read from the shop's database.</param>
        public Podmiot(bool czyJestWBazie)
        {
            CzyJestWBazie = czyJestWBazie;
        }

        public Podmiot(int id, string nazwa)
        {
            m_id = id;
            m_nazwa = nazwa;
        }

        public int Id { get { return m_id; } set { m_id = value; } }
        /// <summary>Id in the external trade system; null when not known there.</summary>
        public int? IdZewn { get; set; }
        public bool CzyJestWBazie { get; set; }
        public string Symbol { get { return m_symbol; } set { m_symbol = value; } }
        public string Nazwa { get { return m_nazwa; } set { m_nazwa = value; } }
        public string Akronim { get { return m_akronim; } set { m_akronim = value; } }
        public string NIP { get { return m_nip; } set { m_nip = value; } }
        public string PESEL { get { return m_pesel; } set { m_pesel = value; } }
        public string REGON { get; set; }
        public string Bank { get; set; }
        public string NrRachBank { get; set; }
        public string Email { get; set; }
        public string WWW { get; set; }
        public string Opis { get; set; }
        public string KodKarty { get; set; }
        public string NrKarty { get; set; }
        public string NrDowoduOs { get; set; }
        public string OrganWydajacy { get; set; }
        public DateTime? DataWydania { get; set; }
        public string PracownikPodstawowy { get; set; }
        public Adres Adres { get { return m_adres; } set { m_adres = value; } }
        public GrupaKontrahenta Grupa { get; set; }
        public List<CechaKontrahenta> Cechy { get; set; }
        public Cennik Cennik { get; set; }
        /// <summary>Loyalty programme (customer group) number; 0 none.</summary>
        public int Program { get; set; }
        public decimal? Rabat { get; set; }
        /// <summary>A private person, not a firm.</summary>
        public bool Indywidualny { get; set; }
        public bool Detaliczny { get; set; }
        public bool Aktywny { get; set; } = true;
        /// <summary>A customer entered at the till with only a few fields.</summary>
        public bool CzyUproszczony { get; set; }
        public bool KredytKupiecki { get; set; }
        public bool CentrumKarta { get; set; }
        public bool CentrumRaty { get; set; }
        /// <summary>Picture as read from the database (bytes) or the external system.</summary>
        public object ZdjecieObj { get; set; }
        public Image Zdjecie { get; set; }

        /// <summary>
        /// Sets the field named by a customer query column (any case). Null makes a text empty and
        /// leaves numbers and flags as they are; unknown names are ignored.
        /// </summary>
        public void F_przypiszWartoscDoPola(string nazwaPola, object wartosc)
        {
            string tekst = wartosc == null ? string.Empty : wartosc.ToString();
            switch (nazwaPola.ToLower())
            {
                case "id": if (wartosc != null) m_id = int.Parse(tekst); break;
                case "idzewn": IdZewn = wartosc == null ? (int?)null : int.Parse(tekst); break;
                case "symbol": m_symbol = tekst; break;
                case "nazwa": m_nazwa = tekst; break;
                case "akronim": m_akronim = tekst; break;
                case "nip": m_nip = tekst; break;
                case "pesel": m_pesel = tekst; break;
                case "regon": REGON = tekst; break;
                case "bank": Bank = tekst; break;
                case "rachunek": NrRachBank = tekst; break;
                case "email": Email = tekst; break;
                case "www": WWW = tekst; break;
                case "opis": Opis = tekst; break;
                case "kodkarty": KodKarty = tekst; break;
                case "nrkarty": NrKarty = tekst; break;
                case "nrdowodu": NrDowoduOs = tekst; break;
                case "organwyd": OrganWydajacy = tekst; break;
                case "datawydania": DataWydania = wartosc == null ? (DateTime?)null : Convert.ToDateTime(wartosc); break;
                case "pracownikpodst": PracownikPodstawowy = tekst; break;
                case "program": if (wartosc != null) Program = int.Parse(tekst); break;
                case "rabat": Rabat = wartosc == null ? (decimal?)null : Convert.ToDecimal(wartosc); break;
                case "indywidualny": if (wartosc != null) Indywidualny = Convert.ToBoolean(wartosc); break;
                case "czydetaliczny": if (wartosc != null) Detaliczny = Convert.ToBoolean(wartosc); break;
                case "aktywny": if (wartosc != null) Aktywny = Convert.ToBoolean(wartosc); break;
                case "czyuproszczony": if (wartosc != null) CzyUproszczony = Convert.ToBoolean(wartosc); break;
                case "kredytkupiecki": if (wartosc != null) KredytKupiecki = Convert.ToBoolean(wartosc); break;
                case "centrumkarta": if (wartosc != null) CentrumKarta = Convert.ToBoolean(wartosc); break;
                case "centrumraty": if (wartosc != null) CentrumRaty = Convert.ToBoolean(wartosc); break;
                case "ulica": m_adres.Ulica = tekst; break;
                case "nrdomu": m_adres.NrDomu = tekst; break;
                case "nrlokalu": m_adres.NrLokalu = tekst; break;
                case "kod": m_adres.Kod = tekst; break;
                case "miejscowosc": m_adres.Miejscowosc = tekst; break;
                case "telefon": m_adres.Telefon = tekst; break;
                case "zdjecie": ZdjecieObj = wartosc; break;
            }
        }

        /// <summary>
        /// true when both pictures are missing or both hold the same bytes.
        /// </summary>
        public static bool F_porownajZdjeciaObj(Podmiot a, Podmiot b)
        {
            byte[] za = a == null ? null : a.ZdjecieObj as byte[];
            byte[] zb = b == null ? null : b.ZdjecieObj as byte[];
            if (za == null || zb == null)
                return za == null && zb == null;
            return za.SequenceEqual(zb);
        }

        /// <summary>
        /// Parties are equal when the data that the synchronisation keeps in step match: names,
        /// identifiers, contact and document data, address, flags, programme and discount. Id,
        /// external id and picture are not compared.
        /// </summary>
        public static bool operator ==(Podmiot a, Podmiot b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if ((object)a == null || (object)b == null)
                return false;
            return a.m_symbol == b.m_symbol && a.m_nazwa == b.m_nazwa && a.m_akronim == b.m_akronim
                && a.m_nip == b.m_nip && a.m_pesel == b.m_pesel && a.REGON == b.REGON && a.Bank == b.Bank
                && a.NrRachBank == b.NrRachBank && a.Email == b.Email && a.WWW == b.WWW && a.Opis == b.Opis
                && a.NrDowoduOs == b.NrDowoduOs && a.OrganWydajacy == b.OrganWydajacy && a.DataWydania == b.DataWydania
                && a.PracownikPodstawowy == b.PracownikPodstawowy && a.m_adres == b.m_adres && a.Program == b.Program
                && a.Rabat == b.Rabat && a.Indywidualny == b.Indywidualny && a.Detaliczny == b.Detaliczny
                && a.Aktywny == b.Aktywny && a.CentrumKarta == b.CentrumKarta && a.CentrumRaty == b.CentrumRaty;
        }

        public static bool operator !=(Podmiot a, Podmiot b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Orders by name.
        /// </summary>
        public int CompareTo(object obj)
        {
            Podmiot inny = obj as Podmiot;
            return inny == null ? 1 : string.Compare(m_nazwa, inny.m_nazwa, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return m_nazwa;
        }
    }
}
