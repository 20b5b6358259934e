/*
 * Holds one document line: a Towar reference, quantity, unit prices, values before and after
 * discount, VAT data and state flags. Most members are plain get/set pairs. The derived ones
 * (RabatProcent, RabatBazodanowyProcent, StawkaVATCalkowita, TowarNazwa, JednostkaMiary) are
 * computed from the stored fields on each read. The Ilosc setter keeps CzyMozeBycUsunieta in step
 * with the quantity, and only the Koszt setter marks the line as changed for BylaZmiana, until
 * ResetujFlageZmiany clears it. Lines sort by Lp, and F_zwrocWartoscPola exposes some numeric
 * fields by lower-case name.
 */
using System;

namespace Forest.Obiekty
{
    [Serializable]
    public class Pozycja : ITypizowany, MiviNor.IIdentyfikowalny, IComparable
    {
        #region Members

        public enum StanPozycjiEnum
        {
            oczekujeDoFiskalizacji = 0,
            oczekujeDoZapisania = 1,
            niezapisywalny = 2,
            oczekujeDoUsuniecia = 3,
            zakonczony = 4,
            // Kinds that the code names besides the ones above.
            Nowa = 5,
            Utworzona = 6,
        }

        /// <summary>
        /// Aliases share a value with a base name, so comparisons treat them as equal. ToString on
        /// such a value may return any of its names, and that affects the text that
        /// Pozycja.ToString shows.
        /// </summary>
        public enum StanZapisuPozycjiEnum
        {
            oczekujeDoZapisania = 0,
            zapisana = 1,
            oczekujeDoUsuniecia = 2,
            pomijaj = 3,
            // The same values under the other names that the code uses.
            Zapisana = zapisana,
            // Kinds that the code names besides the ones above.
            NiezapisanaPozycja = oczekujeDoZapisania,
            Niezapisany = oczekujeDoZapisania,
            ZaznaczonaDoUsuniecia = oczekujeDoUsuniecia,
        }

        /// <summary>
        /// Towar, Wydanie and Zakup all equal Sprzedaz (0); FakturaDetaliczna and ZakupDetaliczny
        /// equal FSd (3); Korekta and KorektaKwotowa equal Zwrot (2). A stored value therefore
        /// cannot tell these names apart, and Platnosc (4) and Suma (5) are the only values beyond
        /// the first four.
        /// </summary>
        public enum TypPozycjiEnum
        {
            Sprzedaz = 0,
            Storno = 1,
            Zwrot = 2,
            FSd = 3,
            // The same values under the other names that the code uses.
            FakturaDetaliczna = FSd,
            Korekta = Zwrot,
            KorektaKwotowa = Zwrot,
            Towar = Sprzedaz,
            Wydanie = Sprzedaz,
            Zakup = Sprzedaz,
            ZakupDetaliczny = FSd,
            // Kinds that the code names besides the ones above.
            Platnosc = 4,
            Suma = 5,
        }
        public enum TypRodzajDokumentu
        {
            Paragon = 0,
            Zwrot = 1
        }
        /// <summary>
        /// Starts at -1, so a line whose Id was never assigned reports -1 from Id and from
        /// F_zwrocWartoscPola("id").
        /// </summary>
        private int m_id = -1;
        private bool m_czyMozeBycUsunieta = true;
        /// <summary>
        /// Read by KorygujeLp and by F_zwrocWartoscPola under the name "koryguje"; KorygujeId keeps
        /// a separate value in m_korygujeId.
        /// </summary>
        private int m_koryguje;
        private int m_korygujeId = 0;
        private decimal m_wartoscNettoPrzedRabatem;
        private decimal m_wartoscBruttoPrzedRabatem;
        private decimal m_wartoscRabat;
        private decimal m_wartoscNetto;
        private int m_lp;
        private decimal m_wartoscVat;
        private decimal m_ilosc;
        private decimal m_iloscZwracana;
        private Towar m_towar;
        private StanPozycjiEnum m_stanObiektu;
        private string m_opis = "";
        private decimal m_wartoscBrutto;
        private decimal m_cenaBrutto;
        private decimal m_cenaNetto;
        private decimal? m_stawkaVAT;
        private string m_stawkaVatSymbol;
        private decimal? m_koszt;
        private decimal? m_cenaWprowadzonaPrzezUzytkownika;
        private TypPozycjiEnum m_typPozycji;
        private TypRodzajDokumentu m_rodzajDokumentu;
        /// <summary>
        /// Stored as a fraction; RabatBazodanowyProcent multiplies it by 100.
        /// </summary>
        private decimal m_rabatBazodanowy = 0;
        private decimal m_cenaNettoPR = 0;
        private decimal m_cenaBruttoPR = 0;
        private bool m_pozycjaPrzywracana;
        private StanZapisuPozycjiEnum m_stanZapisuPozycji;
        /// <summary>
        /// Set only by the Koszt setter and cleared by ResetujFlageZmiany; no other setter touches
        /// it.
        /// </summary>
        private bool m_zmieniony = false;

        #endregion Members

        #region Konstruktory

        public Pozycja()
        {
        }

        /// <summary>
        /// Writes the quantity straight to the field, bypassing the Ilosc setter, so
        /// CzyMozeBycUsunieta keeps its initial true even for a zero or negative quantity.
        /// </summary>
        public Pozycja(Towar t, decimal ilosc)
        {
            this.m_towar = t;
            this.m_ilosc = ilosc;
        }

        /// <summary>
        /// Creates a new Towar carrying only the given id, so TowarNazwa and JednostkaMiary read
        /// from that bare object; the quantity also bypasses the Ilosc setter.
        /// </summary>
        public Pozycja(int towarId, decimal ilosc, decimal cenaNetto)
        {
            Forest.Obiekty.Towar t = new Towar();
            t.Id = towarId;
            this.m_towar = t;
            this.m_ilosc = ilosc;
        }

        #endregion Konstruktory

        #region Properties

        /// <summary>
        /// The result is the product name, or "brak towaru" without a Towar, followed by two spaces
        /// and the name of the StanZapisu value.
        /// </summary>
        public override string ToString()
        {
            var name = "brak towaru";

            if (m_towar != null)
            {
                name = m_towar.Nazwa;
            }

            name += "  " + StanZapisu.ToString();
            return name;
        }

        public TypPozycjiEnum TypPozycji
        {
            set { m_typPozycji = value; }
            get { return m_typPozycji; }
        }

        /// <summary>
        /// Reads through m_towar with no null check, so it needs Towar to be set; the same holds
        /// for JednostkaMiary.
        /// </summary>
        public string TowarNazwa
        {
            get { return m_towar.Nazwa; }
        }

        public StanZapisuPozycjiEnum StanZapisu
        {
            set { m_stanZapisuPozycji = value; }
            get { return m_stanZapisuPozycji; }
        }

        /// <summary>
        /// Percentage by which CenaBrutto lies below CenaBruttoPR, rounded to two places away from
        /// zero. Example: CenaBruttoPR 200 and CenaBrutto 150 give 100 - 75 = 25.00. A price above
        /// the reference gives a negative result, and a reference of 0 or less returns 0 instead of
        /// dividing.
        /// </summary>
        public decimal RabatProcent
        {
            get
            {
                if (m_cenaBruttoPR > 0)
                    return decimal.Round((100 - (m_cenaBrutto / m_cenaBruttoPR * 100)), 2, MidpointRounding.AwayFromZero);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Any assignment, even of the same value or null, raises the change flag that BylaZmiana
        /// reads.
        /// </summary>
        public decimal? Koszt
        {
            set
            {
                m_koszt = value;
                m_zmieniony = true;
            }
            get { return m_koszt; }
        }
        public decimal? CenaWprowadzonaPrzezUzytkownika
        {
            set { m_cenaWprowadzonaPrzezUzytkownika = value; }
            get { return m_cenaWprowadzonaPrzezUzytkownika; }
        }
        public string StawkaVatSymbol
        {
            set { m_stawkaVatSymbol = value; }
            get { return m_stawkaVatSymbol; }
        }
        public decimal? StawkaVAT
        {
            set { m_stawkaVAT = value; }
            get { return m_stawkaVAT; }
        }
        /// <summary>
        /// The rate times 100, cut toward zero by the int cast: 0.23 gives 23 and 0.055 gives 5. A
        /// null StawkaVAT makes the cast throw InvalidOperationException.
        /// </summary>
        public int StawkaVATCalkowita
        {
            get { return (int)(m_stawkaVAT * 100); }
        }
        public string Opis
        {
            get { return m_opis; }
            set { m_opis = value; }
        }

        public JednostkaMiary JednostkaMiary
        {
            get { return m_towar.JednostkaMiary; }
        }
        public decimal CenaNetto
        {
            get { return m_cenaNetto; }
            set { m_cenaNetto = value; }
        }
        public decimal CenaNettoPR
        {
            get { return m_cenaNettoPR; }
            set { m_cenaNettoPR = value; }
        }
        public decimal CenaBruttoPR
        {
            get { return m_cenaBruttoPR; }
            set { m_cenaBruttoPR = value; }
        }
        /// <summary>
        /// Example: a stored 0.12345 gives 12.345, rounded away from zero to 12.35.
        /// </summary>
        public decimal RabatBazodanowyProcent
        {
            get
            {
                return decimal.Round(m_rabatBazodanowy * 100, 2, MidpointRounding.AwayFromZero);
            }
        }
        public decimal RabatBazodanowy
        {
            get { return m_rabatBazodanowy; }
            set { m_rabatBazodanowy = value; }
        }

        public TypRodzajDokumentu RodzajDokumentu
        {
            get { return m_rodzajDokumentu; }
            set { m_rodzajDokumentu = value; }
        }

        public decimal CenaBrutto
        {
            get { return m_cenaBrutto; }
            set { m_cenaBrutto = value; }
        }

        public int KorygujeId
        {
            get { return m_korygujeId; }
            set { m_korygujeId = value; }
        }
        public int KorygujeLp
        {
            get { return m_koryguje; }
            set { m_koryguje = value; }
        }

        public decimal WartoscNettoPrzedRabatem
        {
            get { return m_wartoscNettoPrzedRabatem; }
            set { m_wartoscNettoPrzedRabatem = value; }
        }
        public decimal WartoscRabatu
        {
            get { return m_wartoscRabat; }
            set { m_wartoscRabat = value; }
        }
        public decimal WartoscBruttoPrzedRabatem
        {
            get { return m_wartoscBruttoPrzedRabatem; }
            set { m_wartoscBruttoPrzedRabatem = value; }
        }

        public int Lp
        {
            get { return m_lp; }
            set { m_lp = value; }
        }

        public decimal WartoscNetto
        {
            get { return m_wartoscNetto; }
            set { m_wartoscNetto = value; }
        }

        public decimal WartoscVat
        {
            set { m_wartoscVat = value; }
            get { return m_wartoscVat; }
        }

        public StanPozycjiEnum Stan
        {
            set { m_stanObiektu = value; }
            get { return m_stanObiektu; }
        }

        public int Id
        {
            set { m_id = value; }
            get { return m_id; }
        }

        public bool CzyMozeBycUsunieta
        {
            get { return m_czyMozeBycUsunieta; }
            set { m_czyMozeBycUsunieta = value; }
        }

        public decimal WartoscBrutto
        {
            set { m_wartoscBrutto = value; }
            get { return m_wartoscBrutto; }
        }

        public decimal IloscZwracana
        {
            set { m_iloscZwracana = value; }
            get { return m_iloscZwracana; }
        }

        /// <summary>
        /// A quantity above zero, or any quantity for a Towar of type Opakowanie, allows removal; 0
        /// or -1 on another product sets CzyMozeBycUsunieta to false. Setting Towar afterwards does
        /// not recompute the flag.
        /// </summary>
        public decimal Ilosc
        {
            set
            {
                m_ilosc = value;
                if (m_ilosc > 0 || (m_towar != null && m_towar.Typ == Towar.TypTowaru.Opakowanie))
                {
                    m_czyMozeBycUsunieta = true;
                }
                else
                {
                    m_czyMozeBycUsunieta = false;
                }
            }
            get { return m_ilosc; }
        }

        public Towar Towar
        {
            set { m_towar = value; }
            get { return m_towar; }
        }

        #endregion Properties

        #region Metody

        /// <summary>
        /// Builds a new Pozycja from the listed values. Towar is the same reference, so changes to
        /// the product show in both lines. Properties not listed, among them TypPozycji,
        /// StanZapisu, Koszt, StawkaVAT, StawkaVatSymbol, RabatBazodanowy, IloscZwracana and
        /// PozycjaPrzywracana, keep a new object's defaults, and the copy's change flag starts
        /// false.
        /// </summary>
        public Pozycja F_zwrocKopie()
        {
            return new Pozycja()
            {
                Id = this.Id,
                Ilosc = this.Ilosc,
                KorygujeLp = this.KorygujeLp,
                KorygujeId = this.KorygujeId,
                Lp = this.Lp,
                Stan = this.Stan,
                Towar = this.Towar,
                // After Ilosc, whose setter sets the flag from the quantity.
                CzyMozeBycUsunieta = this.CzyMozeBycUsunieta,
                RodzajDokumentu = this.RodzajDokumentu,
                CenaBrutto = this.CenaBrutto,
                CenaNetto = this.CenaNetto,
                CenaNettoPR = this.CenaNettoPR,
                CenaBruttoPR = this.CenaBruttoPR,
                Opis = this.Opis,
                m_rodzajDokumentu = this.RodzajDokumentu,
                WartoscBrutto = this.WartoscBrutto,
                WartoscBruttoPrzedRabatem = this.WartoscBruttoPrzedRabatem,
                WartoscNetto = this.WartoscNetto,
                WartoscNettoPrzedRabatem = this.WartoscNettoPrzedRabatem,
                WartoscRabatu = this.WartoscRabatu,
                WartoscVat = this.WartoscVat
            };
        }

        public bool PozycjaPrzywracana
        {
            get { return m_pozycjaPrzywracana; }
            set { m_pozycjaPrzywracana = value; }
        }

        /// <summary>
        /// Joins the decimal text of Lp and of the Towar id, then parses the result. Example: Lp 3
        /// with Towar id 42 gives "342" and so 342. Without a Towar, or with no id, the result is
        /// just Lp. A joined text beyond int range makes int.Parse throw OverflowException.
        /// </summary>
        public int F_zwrocId()
        {
            string idWynikowe = this.m_lp.ToString();
            string idTowaru = string.Empty;
            if (this.m_towar != null)
            {
                if (this.m_towar.Id.HasValue)
                    idTowaru = this.m_towar.Id.Value.ToString();
            }
            return int.Parse(idWynikowe + idTowaru);
        }

        /// <summary>
        /// Orders lines by Lp ascending. obj must be a Pozycja, because the cast throws
        /// InvalidCastException otherwise, and a null obj fails when p.Lp is read.
        /// </summary>
        public int CompareTo(object obj)
        {
            Pozycja p = (Pozycja)obj;
            return this.m_lp.CompareTo(p.Lp);
        }

        public string NazwaTypu
        {
            get { return "pozycja"; }
        }

        /// <summary>
        /// Lower-cases the name first, so matching ignores case. With the prefix flag the first
        /// eight characters are dropped, and a name shorter than that makes Substring throw.
        /// "wartoscnettopr" and "wartoscbruttopr" return the values before discount, "koryguje"
        /// returns KorygujeLp, and any other name throws Exception with the reduced name in its
        /// message.
        /// </summary>
        public object F_zwrocWartoscPola(string nazwaPola, bool podaneZPrefiksem)
        {
            nazwaPola = nazwaPola.ToLower();
            if (podaneZPrefiksem)
                nazwaPola = nazwaPola.Substring(8, (nazwaPola.Length - 8));
            if (nazwaPola.Equals("id"))
                return this.m_id;
            if (nazwaPola.Equals("ilosc"))
                return this.m_ilosc;
            if (nazwaPola.Equals("koryguje"))
                return this.m_koryguje;
            if (nazwaPola.Equals("lp"))
                return this.m_lp;
            if (nazwaPola.Equals("wartoscnetto"))
                return this.m_wartoscNetto;
            if (nazwaPola.Equals("wartoscnettopr"))
                return this.m_wartoscNettoPrzedRabatem;
            if (nazwaPola.Equals("wartoscbrutto"))
                return this.m_wartoscBrutto;
            if (nazwaPola.Equals("wartoscbruttopr"))
                return this.m_wartoscBruttoPrzedRabatem;
            if (nazwaPola.Equals("wartoscrabat"))
                return this.m_wartoscRabat;
            if (nazwaPola.Equals("wartoscvat"))
                return this.m_wartoscVat;
            throw new Exception("Brak pola " + nazwaPola + " w definicji Pozycji!");
        }

        public void ResetujFlageZmiany()
        {
            m_zmieniony = false;
        }
        /// <summary>
        /// True only if Koszt was assigned since construction or since the last ResetujFlageZmiany.
        /// </summary>
        public bool BylaZmiana()
        {
            return m_zmieniony;
        }

        #endregion Metody
    }
}
