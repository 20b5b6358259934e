using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Forest.Obiekty
{
    /// <summary>
    /// A product (goods, service, packaging, set or fee) as sold at the till, kept in the shop's
    /// database and synchronised with the external trade system.
    /// </summary>
    [Serializable]
    public class Towar : IComparable
    {
        /// <summary>
        /// Kind of product. The database codes are 1 goods, 2 packaging, 3 service, 4 set, 5 fee;
        /// the other names are the same kinds as the other systems and screens call them.
        /// </summary>
        public enum TypTowaru
        {
            Towar = 1,
            TOW = Towar,
            towar = Towar,
            TowarPowiazany = Opakowanie,
            Opakowanie = 2,
            OPK = Opakowanie,
            TowarPowtarzalny = Opakowanie,
            Usluga = 3,
            Usługa = Usluga,
            USL = Usluga,
            USLUGA = Usluga,
            usluga = Usluga,
            Kurs = Usluga,
            Nieewidencjonowany = Usluga,
            Komplet = 4,
            KPL = Komplet,
            towarZlozony = Komplet,
            OplataDodatkowa = 5,
            Oplata = OplataDodatkowa,
            uslugaDodatkowa = OplataDodatkowa
        }

        /// <summary>
        /// Names of the columns that F_przypiszWartoscDoPola takes (the product queries' aliases).
        /// </summary>
        public enum Pola
        {
            id, typ, symbol, nazwa, nazwafiskalna, opis, kod, grupa, grupaid, plu, pkwiu, dowazenia, cenaotwarta,
            jednostka, poziomkwant, vat, vatid, symbolvat, vatnazwa, stan, stanzewn, rabat, cenanettopr, cenabruttopr,
            cenabrutto, cenanetto, opakowanie, oplatarecyklingowa, powiazanaoplata, oplatapodlegajacavat, dostepnosc,
            aktywny, zablokowanacena, zdjecie
        }

        private int? m_id;
        private TypTowaru m_typ = TypTowaru.Towar;
        private string m_symbol = string.Empty;
        private string m_nazwa = string.Empty;
        private string m_nazwaFiskalna = string.Empty;
        private string m_opis = string.Empty;
        private string m_kod = string.Empty;
        private string m_grupa = string.Empty;
        private int? m_grupaId;
        private string m_plu = string.Empty;
        private string m_pkwiu = string.Empty;
        private JednostkaMiary m_jednostkaMiary = new JednostkaMiary();
        private Cena m_ceny = new Cena();
        private decimal? m_stawkaVat;
        private string m_symbolVat = string.Empty;
        private string m_vatNazwa = string.Empty;
        private int m_vatId = -1;

        public int? Id { get { return m_id; } set { m_id = value; } }
        public TypTowaru Typ { get { return m_typ; } set { m_typ = value; } }
        public string Symbol { get { return m_symbol; } set { m_symbol = value; } }
        public string Nazwa { get { return m_nazwa; } set { m_nazwa = value; } }
        public string NazwaFiskalna { get { return m_nazwaFiskalna; } set { m_nazwaFiskalna = value; } }
        public string Opis { get { return m_opis; } set { m_opis = value; } }
        /// <summary>Main barcode.</summary>
        public string Kod { get { return m_kod; } set { m_kod = value; } }
        public string Grupa { get { return m_grupa; } set { m_grupa = value; } }
        public int? GrupaId { get { return m_grupaId; } set { m_grupaId = value; } }
        public string PLU { get { return m_plu; } set { m_plu = value; } }
        public string PKWiU { get { return m_pkwiu; } set { m_pkwiu = value; } }
        public JednostkaMiary JednostkaMiary { get { return m_jednostkaMiary; } set { m_jednostkaMiary = value; } }
        /// <summary>Prices in the current price list.</summary>
        public Cena Ceny { get { return m_ceny; } set { m_ceny = value; } }
        /// <summary>Gross price after the discount (from Ceny).</summary>
        public decimal CenaBrutto { get { return m_ceny == null ? 0 : m_ceny.CenaBrutto; } }
        public List<Cena> ListaCen { get; set; }
        public List<CechaTowaru> ListaCech { get; set; }
        /// <summary>Extra barcodes with the quantity each stands for.</summary>
        public List<Tuple<string, decimal>> DodatkoweKodyKreskowe { get; set; }
        /// <summary>VAT rate in percent; null: exempt.</summary>
        public decimal? StawkaVat { get { return m_stawkaVat; } set { m_stawkaVat = value; } }
        public string SymbolVat { get { return m_symbolVat; } set { m_symbolVat = value; } }
        public string VatNazwa { get { return m_vatNazwa; } set { m_vatNazwa = value; } }
        /// <summary>Id of the VAT rate; -1 when unknown.</summary>
        public int VatId { get { return m_vatId; } set { m_vatId = value; } }
        public decimal StanMagazynowy { get; set; }
        public decimal StanMagazynowySystemZewnetrzny { get; set; }
        public bool DoWazenia { get; set; }
        public bool CenaOtwarta { get; set; }
        public bool CenaZablokowana { get; set; }
        public bool Aktywny { get; set; } = true;
        /// <summary>false: blocked (no longer in the external system).</summary>
        public bool Dostepny { get; set; } = true;
        public int? OpakowaniePowiazaneId { get; set; }
        /// <summary>The packaging or linked product sold together with this one.</summary>
        public Towar OpakowaniePoziazane { get; set; }
        public int? OplataRecyklingowaId { get; set; }
        /// <summary>The recycling fee product charged with this one.</summary>
        public Towar OplataRecyklingowa { get; set; }
        /// <summary>This product is itself a recycling fee.</summary>
        public bool StanowiOplateRecyklingowa { get; set; }
        public bool OplataPodlegajacaVat { get; set; }
        /// <summary>Picture as read from the database (bytes) or the external system.</summary>
        public object ZdjecieObj { get; set; }
        public Bitmap Zdjecie { get; set; }

        /// <summary>
        /// Database code of the product kind.
        /// </summary>
        public int F_zwrocTyp()
        {
            return (int)m_typ;
        }

        /// <summary>
        /// Sets the field named by a product query column (any case; see Pola). Null leaves numbers
        /// and flags as they are and makes texts empty; unknown names are ignored.
        /// </summary>
        public void F_przypiszWartoscDoPola(string nazwaPola, object wartosc)
        {
            string tekst = wartosc == null ? string.Empty : wartosc.ToString();
            switch (nazwaPola.ToLower())
            {
                case "id": m_id = wartosc == null ? (int?)null : int.Parse(tekst); break;
                case "typ": if (wartosc != null) { int t = int.Parse(tekst); m_typ = Enum.IsDefined(typeof(TypTowaru), t) ? (TypTowaru)t : TypTowaru.Towar; } break;
                case "symbol": m_symbol = tekst; break;
                case "nazwa": m_nazwa = tekst; break;
                case "nazwafiskalna": m_nazwaFiskalna = tekst; break;
                case "opis": m_opis = tekst; break;
                case "kod": m_kod = tekst; break;
                case "grupa": m_grupa = tekst; break;
                case "grupaid": m_grupaId = wartosc == null ? (int?)null : int.Parse(tekst); break;
                case "plu": m_plu = tekst; break;
                case "pkwiu": m_pkwiu = tekst; break;
                case "dowazenia": if (wartosc != null) DoWazenia = bool.Parse(tekst); break;
                case "cenaotwarta": if (wartosc != null) CenaOtwarta = bool.Parse(tekst); break;
                case "zablokowanacena": if (wartosc != null) CenaZablokowana = bool.Parse(tekst); break;
                case "aktywny": if (wartosc != null) Aktywny = bool.Parse(tekst); break;
                case "dostepnosc": if (wartosc != null) Dostepny = bool.Parse(tekst); break;
                case "jednostka": m_jednostkaMiary.Jednostka = tekst; break;
                case "poziomkwant": if (wartosc != null) m_jednostkaMiary.PoziomKwantyfikacji = int.Parse(tekst); break;
                case "vat": m_stawkaVat = wartosc == null ? (decimal?)null : decimal.Parse(tekst); break;
                case "vatid": m_vatId = wartosc == null ? -1 : int.Parse(tekst); break;
                case "symbolvat": m_symbolVat = tekst; break;
                case "vatnazwa": m_vatNazwa = tekst; break;
                case "stan": StanMagazynowy = wartosc == null ? 0 : decimal.Parse(tekst); break;
                case "stanzewn": StanMagazynowySystemZewnetrzny = wartosc == null ? 0 : decimal.Parse(tekst); break;
                case "rabat": m_ceny.Rabat = wartosc == null ? 0 : decimal.Parse(tekst); break;
                case "cenanettopr": m_ceny.CenaNettoPR = wartosc == null ? 0 : decimal.Parse(tekst); break;
                case "cenabruttopr": m_ceny.CenaBruttoPR = wartosc == null ? 0 : decimal.Parse(tekst); break;
                case "cenabrutto": m_ceny.CenaBrutto = wartosc == null ? 0 : decimal.Parse(tekst); break;
                case "cenanetto": m_ceny.CenaNetto = wartosc == null ? 0 : decimal.Parse(tekst); break;
                case "opakowanie": OpakowaniePowiazaneId = wartosc == null ? (int?)null : int.Parse(tekst); break;
                case "oplatarecyklingowa": if (wartosc != null) StanowiOplateRecyklingowa = bool.Parse(tekst); break;
                case "powiazanaoplata": OplataRecyklingowaId = wartosc == null ? (int?)null : int.Parse(tekst); break;
                case "oplatapodlegajacavat": if (wartosc != null) OplataPodlegajacaVat = bool.Parse(tekst); break;
                case "zdjecie": ZdjecieObj = wartosc; break;
            }
        }

        /// <summary>
        /// true when both pictures are missing or both hold the same bytes.
        /// </summary>
        public static bool F_porownajZdjeciaObj(Towar a, Towar b)
        {
            byte[] za = a == null ? null : a.ZdjecieObj as byte[];
            byte[] zb = b == null ? null : b.ZdjecieObj as byte[];
            if (za == null || zb == null)
                return za == null && zb == null;
            return za.SequenceEqual(zb);
        }

        /// <summary>
        /// Products are equal when the data that the synchronisation keeps in step match: kind,
        /// names, codes, group, unit, VAT, flags, linked packaging and fee. Id, prices, stock and
        /// picture are not compared.
        /// </summary>
        public static bool operator ==(Towar a, Towar b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if ((object)a == null || (object)b == null)
                return false;
            int? oplataA = a.OplataRecyklingowa == null ? a.OplataRecyklingowaId : a.OplataRecyklingowa.Id;
            int? oplataB = b.OplataRecyklingowa == null ? b.OplataRecyklingowaId : b.OplataRecyklingowa.Id;
            return a.m_typ == b.m_typ && a.m_symbol == b.m_symbol && a.m_nazwa == b.m_nazwa
                && a.m_nazwaFiskalna == b.m_nazwaFiskalna && a.m_opis == b.m_opis && a.m_kod == b.m_kod
                && a.m_grupaId == b.m_grupaId && a.m_plu == b.m_plu && a.m_pkwiu == b.m_pkwiu
                && a.m_jednostkaMiary == b.m_jednostkaMiary && a.m_vatId == b.m_vatId
                && a.DoWazenia == b.DoWazenia && a.CenaOtwarta == b.CenaOtwarta && a.Dostepny == b.Dostepny
                && a.OpakowaniePowiazaneId == b.OpakowaniePowiazaneId && oplataA == oplataB
                && a.StanowiOplateRecyklingowa == b.StanowiOplateRecyklingowa && a.OplataPodlegajacaVat == b.OplataPodlegajacaVat;
        }

        public static bool operator !=(Towar a, Towar b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Orders by name.
        /// </summary>
        public int CompareTo(object obj)
        {
            Towar inny = obj as Towar;
            return inny == null ? 1 : string.Compare(m_nazwa, inny.m_nazwa, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return m_nazwa;
        }
    }
}
