/*
 * Holds a reduced goods record: identity, names, codes, VAT data, prices, stock level and a
 * thumbnail. Values usually arrive one named field at a time through F_przypiszWartoscDoPola,
 * which parses each loosely typed value into the matching private field, while the properties let
 * callers read or overwrite the same fields directly. Instances are ordered by Id through
 * CompareTo, and F_zwrocId returns that same Id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using MiviNor;

namespace Forest.Obiekty
{
    public class TowarUproszczony : IIdentyfikowalny, IComparable
    {
        #region Pola prywatne

        private Int32 m_id;
        private Towar.TypTowaru m_typTowaru;
        private String m_symbol;
        private String m_nazwaFiskalna;
        private String m_nazwa;
        private String m_opis;
        private Decimal m_stanMagazynowy;
        private Int32? m_grupaId;
        private String m_grupa;
        private String m_plu;
        private String m_pkwiu;
        private List<String> m_kodyKreskowe;
        private Boolean m_doWazenia;
        private Boolean m_cenaOtwarta;
        private String m_symbolJednostkiMiary;
        /// <summary>
        /// Filled by the "poziomkwant" key and exposed as PrecyzjaJednostkiMiary.
        /// </summary>
        private Int32 m_precyzja;
        private String m_nazwaStawkiVat;
        private String m_symbolStawkiVat;
        private Decimal? m_procentStawkiVat;
        private Decimal m_cenaNetto;
        private Decimal m_cenaNettoPR;
        private Decimal m_cenaBrutto;
        private Decimal m_cenaBruttoPR;
        private Decimal m_rabat;
        private Int32 m_cennikId;
        private Int32? m_opakowaniePowiazaneId;
        private Bitmap m_zdjecieMiniatura;

        #endregion

        #region	Konstruktor

        /// <summary>
        /// Starts every text field as an empty string, so those getters return "" rather than null
        /// until something else is assigned; the barcode list stays null until KodyKreskowe is
        /// first read.
        /// </summary>
        public TowarUproszczony()
        {
            this.m_symbol = String.Empty;
            this.m_nazwa = String.Empty;
            this.m_opis = String.Empty;
            this.m_nazwaFiskalna = String.Empty;
            this.m_grupa = String.Empty;
            this.m_plu = String.Empty;
            this.m_pkwiu = String.Empty;
            this.m_symbolJednostkiMiary = String.Empty;
            this.m_nazwaStawkiVat = String.Empty;
            this.m_symbolStawkiVat = String.Empty;
        }

        #endregion

        #region Właściwości

        public Int32 Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public Towar.TypTowaru TypTowaru
        {
            get { return m_typTowaru; }
            set { m_typTowaru = value; }
        }

        public String Symbol
        {
            get { return m_symbol; }
            set { m_symbol = value; }
        }

        public String NazwaFiskalna
        {
            get { return m_nazwaFiskalna; }
            set { m_nazwaFiskalna = value; }
        }
        
        public String Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

        public String Opis
        {
            get { return m_opis; }
            set { m_opis = value; }
        }

        public Decimal StanMagazynowy
        {
            get { return m_stanMagazynowy; }
            set { m_stanMagazynowy = value; }
        }

        public Int32? GrupaId
        {
            get { return m_grupaId; }
            set { m_grupaId = value; }
        }

        public String Grupa
        {
            get { return m_grupa; }
            set { m_grupa = value; }
        }

        public String PLU
        {
            get { return m_plu; }
            set { m_plu = value; }
        }

        public String PKWiU
        {
            get { return m_pkwiu; }
            set { m_pkwiu = value; }
        }

        /// <summary>
        /// Created lazily on first read, so callers can add to it without a null check; if the
        /// setter stores null, the next read makes a fresh empty list.
        /// </summary>
        public List<String> KodyKreskowe
        {
            get
            {
                if (m_kodyKreskowe == null)
                {
                    m_kodyKreskowe = new List<string>();
                }
                return m_kodyKreskowe;
            }
            set { m_kodyKreskowe = value; }
        }

        public Boolean DoWazenia
        {
            get { return m_doWazenia; }
            set { m_doWazenia = value; }
        }

        public Boolean CenaOtwarta
        {
            get { return m_cenaOtwarta; }
            set { m_cenaOtwarta = value; }
        }

        public String SymbolJednostkiMiary
        {
            get { return m_symbolJednostkiMiary; }
            set { m_symbolJednostkiMiary = value; }
        }

        public Int32 PrecyzjaJednostkiMiary
        {
            get { return m_precyzja; }
            set { m_precyzja = value; }
        }

        public String NazwaStawkiVat
        {
            get { return m_nazwaStawkiVat; }
            set { m_nazwaStawkiVat = value; }
        }

        public String SymbolStawkiVat
        {
            get { return m_symbolStawkiVat; }
            set { m_symbolStawkiVat = value; }
        }

        public Decimal? ProcentStawkiVat
        {
            get { return m_procentStawkiVat; }
            set { m_procentStawkiVat = value; }
        }

        public Decimal CenaNetto
        {
            get { return m_cenaNetto; }
            set { m_cenaNetto = value; }
        }

        public Decimal CenaNettoPR
        {
            get { return m_cenaNettoPR; }
            set { m_cenaNettoPR = value; }
        }

        public Decimal CenaBrutto
        {
            get { return m_cenaBrutto; }
            set { m_cenaBrutto = value; }
        }

        public Decimal CenaBruttoPR
        {
            get { return m_cenaBruttoPR; }
            set { m_cenaBruttoPR = value; }
        }

        public Decimal Rabat
        {
            get { return m_rabat; }
            set { m_rabat = value; }
        }

        public Int32 CennikId
        {
            get { return m_cennikId; }
            set { m_cennikId = value; }
        }

        public Int32? OpakowaniePowiazaneId
        {
            get { return m_opakowaniePowiazaneId; }
            set { m_opakowaniePowiazaneId = value; }
        }

        public Bitmap ZdjecieMiniatura
        {
            get { return m_zdjecieMiniatura; }
            set { m_zdjecieMiniatura = value; }
        }

        #endregion

        #region Metody

        /// <summary>
        /// Looks up the field by a name that is matched without regard to case, converts the value
        /// by parsing its ToString text, and ignores any name it does not know. CenaNetto, CennikId
        /// and TowarUproszczony's ZdjecieMiniatura are covered by cases only where listed below;
        /// CenaNetto and CennikId have no case and change only through their properties.
        /// </summary>
        public void F_przypiszWartoscDoPola(String nazwaPola, Object wartosc)
        {
            switch (nazwaPola.ToLower())
            {
                // Parsed with no null check, so the value must be present and hold integer text.
                case "id": m_id = Int32.Parse(wartosc.ToString()); break;
                case "nazwa": m_nazwa = global::Obiekty.Funkcje.GetString(wartosc); break;
                case "plu": m_plu = global::Obiekty.Funkcje.GetString(wartosc); break;
                case "pkwiu": m_pkwiu = global::Obiekty.Funkcje.GetString(wartosc); break;
                // Boolean.Parse accepts only "True" or "False" in any case; a null value leaves
                // the earlier flag unchanged.
                case "dowazenia": if (wartosc != null) { m_doWazenia = Boolean.Parse(wartosc.ToString()); } break;
                case "cenaotwarta": if (wartosc != null) { m_cenaOtwarta = Boolean.Parse(wartosc.ToString()); } break;
                case "nazwafiskalna": m_nazwaFiskalna = global::Obiekty.Funkcje.GetString(wartosc); break;
                // The "poziomkwant" key feeds the unit precision field.
                case "poziomkwant": if (wartosc != null) { m_precyzja = Int32.Parse(wartosc.ToString()); } break;
                case "opakowanie": if (wartosc != null) { m_opakowaniePowiazaneId = Int32.Parse(wartosc.ToString()); } break;
                // Appends instead of replacing, so a goods item with several barcodes arrives as
                // several "kod" calls; duplicates are kept.
                case "kod": KodyKreskowe.Add(global::Obiekty.Funkcje.GetString(wartosc)); break;
                // Decimal.Parse reads the text with the current culture, so the decimal separator
                // must match it; null gives 0.00.
                case "rabat": m_rabat = (wartosc == null ? 0.00M : Decimal.Parse(wartosc.ToString())); break;
                case "cenanettopr": m_cenaNettoPR = (wartosc != null ? Decimal.Parse(wartosc.ToString()) : 0.00M); break;
                case "cenabruttopr": m_cenaBruttoPR = (wartosc != null ? Decimal.Parse(wartosc.ToString()) : 0.00M); break;
                case "cenabrutto": m_cenaBrutto = (wartosc != null ? Decimal.Parse(wartosc.ToString()) : 0.00M); break;
                // Maps the numeric code to the goods type: 2 gives Opakowanie, 3 Usługa, 4
                // Komplet, while 1 and any other number, such as 7, give Towar; a null value
                // leaves the type unchanged.
                case "typ":
                    if (wartosc != null)
                    {
                        switch (Int32.Parse(wartosc.ToString()))
                        {
                            case 1: m_typTowaru = Towar.TypTowaru.Towar; break;
                            case 2: m_typTowaru = Towar.TypTowaru.Opakowanie; break;
                            case 3: m_typTowaru = Towar.TypTowaru.Usługa; break;
                            case 4: m_typTowaru = Towar.TypTowaru.Komplet; break;
                            default: m_typTowaru = Towar.TypTowaru.Towar; break;
                        }
                    }
                    break;
                case "symbolvat": m_symbolStawkiVat = global::Obiekty.Funkcje.GetString(wartosc); break;
                case "vatnazwa": m_nazwaStawkiVat = global::Obiekty.Funkcje.GetString(wartosc); break;
                // A null value stores 0.00 rather than null, so after this case runs
                // ProcentStawkiVat always has a value.
                case "vat": m_procentStawkiVat = (wartosc != null ? Decimal.Parse(wartosc.ToString()) : 0.00M); break;
                case "jednostka": m_symbolJednostkiMiary = global::Obiekty.Funkcje.GetString(wartosc); break;
                case "grupa": m_grupa = global::Obiekty.Funkcje.GetString(wartosc); break;
                // Unlike the VAT rate, a null here keeps the group id null, so "no group" stays
                // distinct from group 0.
                case "grupaid": m_grupaId = (wartosc != null ? (Int32?)(Int32.Parse(wartosc.ToString())) : null); break;
                case "opis": m_opis = global::Obiekty.Funkcje.GetString(wartosc); break;
                case "symbol": m_symbol = global::Obiekty.Funkcje.GetString(wartosc); break;
                case "stan": m_stanMagazynowy = (wartosc != null ? Decimal.Parse(wartosc.ToString()) : 0.00M); break;
                // Conversion of the raw picture data into a Bitmap is left to
                // Funkcje.F_konwertujNaObraz.
                case "zdjecie": m_zdjecieMiniatura = global::Obiekty.Funkcje.F_konwertujNaObraz(wartosc); break;
            }
        }

        public int F_zwrocId()
        {
            return this.m_id;
        }

        #region IComparable Members

        /// <summary>
        /// Orders goods by Id alone, ignoring names and prices.
        /// </summary>
        public int CompareTo(object obj)
        {
            TowarUproszczony porownywanyElement = obj as TowarUproszczony;
            if (porownywanyElement == null)
            {
                // Null or an object of another type is treated as greater, so it sorts after this
                // item.
                return -1;
            }
            // For example an item with Id 3 compared with one of Id 7 gives a negative result, and
            // equal Ids give 0.
            return this.m_id.CompareTo(porownywanyElement.Id);
        }
        #endregion
        #endregion
    }
}
