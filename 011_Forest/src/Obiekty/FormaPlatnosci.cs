using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Xml.Serialization;
using MiviNor;
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Obiekty;
using Forest.Obiekty.Narzedzia;
using System.Linq;

namespace Forest.Obiekty
{
	/// <summary>
	/// Opis podstawowej formy płatności.
	/// </summary>
	[Serializable()]
    public class FormaPlatnosci : IComparable, IIdentyfikowalny, IMemento
	{
        /// <summary>
        /// Typ formy płatności.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<FormaPlatnosciTypEnum>))]
        public enum FormaPlatnosciTypEnum
        {
            /// <summary>
            /// Gotówka.
            /// </summary>
            [EnumName("Gotówka")]
            Gotówka,
            /// <summary>
            /// Karta.
            /// </summary>
            [EnumName("Karta")]
            Karta,
            /// <summary>
            /// Bon.
            /// </summary>
            [EnumName("Bon")]
            Bon,
            /// <summary>
            /// Kredyt kupiecki.
            /// </summary>
            [EnumName("Kredyt kupiecki")]
            KredytKupiecki,
            /// <summary>
            /// Kredyt - płatność tradytcyjnej forma, aczkolwiek nie związana z bezpośrednim jej rozliczeniem.
            /// Przykładowo wpłata na kredyt obciąża saldo klienta.
            /// Rozróżniamy w ten sposób płatność kredytem od płatności gotówką.
            /// </summary>
            [EnumName("Kredyt")]
            Kredyt,
            /// <summary>
            /// Płatność dowolna zapłata poza POSem.
            /// </summary>
            [EnumName("Przelew")]
            Przelew,
            // The same values under the other names that the code uses.
            Gotowka = Gotówka,
            PL_GOTOWKA = Gotówka,
            PL_KARTA = Karta,
            PL_PRZELEW = Przelew,
            karta_platnicza = Karta,
            odroczony = KredytKupiecki,
            rata = Kredyt,
            // Kinds that the code names besides the ones above.
            Przelewy24 = 6,
            KartaCredit = 7,
            KartaDebit = 8,
        }
        /// <summary>
        /// Eksport sprzedaży BON.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<EksportSprzedazyBONEnum>))]
        public enum EksportSprzedazyBONEnum
        {
            /// <summary>
            /// Zamiana na gotówkę.
            /// </summary>
            [EnumName("Zamień na gotówkę")]
            ZAMIEN_NA_GOTOWKE,
            /// <summary>
            /// Centrum ratalne.
            /// </summary>
            [EnumName("Zamień na płatność kredytem")]
            CENTRUM_RATALNE,
            /// <summary>
            /// Taki sam jak wzorcowy
            /// </summary>
            [EnumName("(brane z parametrów synchronizacji)")]
            TAKIE_JAK_W_PARAMETRACH
        };
        /// <summary>
        /// Kredyt - termin płatnosci.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<KredytKupieckiEnum>))]
        public enum KredytKupieckiEnum
        {
            /// <summary>
            /// Liczba dni zdefiniowana z ustawien
            /// </summary>
            [EnumName("(brane z parametrów synchronizacji)")]
            Z_PARAMETROW,
            /// <summary>
            /// Podawana liczba dni.
            /// </summary>
            [EnumName("Zdefiniuj liczbę dni")]
            LICZBA_DNI,
            /// <summary>
            /// Powiazana z ustawien forma platnosci.
            /// </summary>
            [EnumName("Powiąż z terminem ze słownika z systemu handlowego")]
            FORMA_POWIAZANA,
            // Kinds that the code names besides the ones above.
            TerminLiczbaDni = LICZBA_DNI,
            Zewnetrzny = FORMA_POWIAZANA,
        }
        /// <summary>
        /// Wielkość kontrolki z wyborem nominałów, odnosi się do wszystkich form płatności.
        /// </summary>
        public enum RodzajWypelnianiaEnum
        {
            /// <summary>
            /// Kontrolka wyboru kwoty.
            /// </summary>
            [EnumName("Kwota")]
            Kwota,
            /// <summary>
            /// Kontrolka wyboru nominałów (podpowiedzi podawane są z nominałów zdefiniowanych dla tej formy płatności).
            /// </summary>
            [EnumName("Nominały")]
            Nominaly,
            /// <summary>
            /// Wybór kwot zwiększającą się krokowo.
            /// </summary>
            [EnumName("Krokowo")]
            Krokowo,
            // Kinds that the code names besides the ones above.
            Mnoznik = 3,
            Nominal = Nominaly,
        }
        /// <summary>
        /// Jeden nominał wraz z ilością.
        /// </summary>
        [Serializable]
        public class NominalIlosc
        {
            decimal nominal;

            public decimal Nominal
            {
                get { return nominal; }
                set { nominal = value; }
            }
            int? ilosc;

            public int? Ilosc
            {
                get { return ilosc; }
                set { ilosc = value; }
            }

            public NominalIlosc() { }
            public NominalIlosc(decimal nominal, int? ilosc)
            {
                this.nominal = nominal;
                this.ilosc = ilosc;
            }

            /// <summary>
            /// Kwota dla danego rozbicia.
            /// </summary>
            public decimal Kwota
            {
                get
                {
                    // Ilosc must be set before reading Kwota; a null count throws
                    // InvalidOperationException.
                    return this.nominal * this.ilosc.Value;
                }
            }
        }

        List<decimal> m_nominaly = new List<decimal>();

        private string m_nazwa;
        /// <summary>
        /// Nazwa formy płatności.
        /// </summary>
        [Description("Nazwa formy płatności. (Pole wymagane, maksymalna długość: 50 znaków)")]
		[ReadOnly(false)]
		[Browsable(true)]
        public string Nazwa
        {
            get { return m_nazwa; }
            set { m_nazwa = value; }
        }

		private FormaPlatnosciTypEnum m_formaPlatnosciTyp;
        /// <summary>
        /// Typ formy płatności.
        /// </summary>
        [Description("Typ formy płatności.")]
		[ReadOnly(false)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        public FormaPlatnosciTypEnum Typ
		{
			get { return m_formaPlatnosciTyp; }
			set 
            {
                m_formaPlatnosciTyp = value;
                // The linked external form depends on the type, so changing the type always clears
                // it.
                m_formaPlatnosciZewn = null;
                UstawWidocznosc();
            }
		}
        EksportSprzedazyBONEnum m_bonEnum = EksportSprzedazyBONEnum.TAKIE_JAK_W_PARAMETRACH;
        /// <summary>
        /// Eksport sprzedazy BONEM.
        /// </summary>
        [DisplayName("Obsługa płatności")]
        [Description("Jeżeli są realizowane płatności bonami należy określić sposób zapisu takich dokumentów w systemie handlowym. Płatność bonami może być zapisana jako płatność na centrum ratalne lub płatność gotówkowa.")]
        [ReadOnly(false)]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        public EksportSprzedazyBONEnum BonEnum
        {
            get { return m_bonEnum; }
            set
            {
                m_bonEnum = value;
                UstawWidocznosc();
            }
        }
        KredytKupieckiEnum m_kredytForma = KredytKupieckiEnum.Z_PARAMETROW;
        /// <summary>
        /// Kredyt kupiecki - forma eksportu do SH.
        /// </summary>
        [Description("Termin płatności")]
        [DisplayName("Termin płatności")]
        [ReadOnly(false)]
        [TypeConverter]
        [Browsable(true)]
        [RefreshProperties(RefreshProperties.All)]
        public KredytKupieckiEnum KredytForma
        {
            get { return m_kredytForma; }
            set { m_kredytForma = value; UstawWidocznosc(); }
        }

        FormaPlatnosciZewn m_formaPlatnosciZewn;
        /// <summary>
        /// Identyfikator formy płatności ze Sklepu Internetowego, powiązanej z lokalną formą płatności w POS.
        /// </summary>
        [Description("Powiązana forma płatności z Systemu Handlowego")]
        [DisplayName("Powiązana forma płatności z Systemu Handlowego")]
        [ReadOnly(false)]
        [TypeConverter]
        [Browsable(true)]
        public FormaPlatnosciZewn FormaPlatnosciZewn
        {
            get { return m_formaPlatnosciZewn; }
            set { m_formaPlatnosciZewn = value; }
        }
        /// <summary>
        /// Defaults to 14 days. It is shown in the editor only for merchant credit with a
        /// user-defined number of days.
        /// </summary>
        int m_dni = 14;

        /// <summary>
        /// Liczba dni dla kredytu.
        /// </summary>
        [Description("Liczba dni")]
        [DisplayName("    Liczba dni")]
        [ReadOnly(false)]
        [TypeConverter]
        [Browsable(true)]
        public int TerminDni
        {
            get { return m_dni; }
            set { m_dni = value; }
        }

        private Waluta m_waluta;
        /// <summary>
        /// Waluta w której realizowana jest płatności.
        /// </summary>
        [Description("Waluta w której realizowana jest płatność. (Pole wymagane, wartość ze słownika walut)")]
        [TypeConverter]
        [ReadOnly(false)]
        [Browsable(true)]
        public Waluta Waluta
        {
            get { return m_waluta; }
            set { m_waluta = value; }
        }

        private string m_skrot;
        /// <summary>
        /// Przypisanie klawisza skrótu.
        /// </summary>
		[DefaultValue(null)]
		[DisplayName("Skrót klawiszowy")]
		[Description("Przypisanie klawisza z klawiatury w celu szybkiego wyboru formy płatności (Pole wymagane).")]
		[Editor]
        [ReadOnly(false)]
        [Browsable(true)]
        public string Skrot
        {
            get { return m_skrot; }
            set { m_skrot = value; }
        }

        private int m_priorytet;
        /// <summary>
        /// Priorytet, określający pozycję wyświetlania formy płatności na ekranie POS - wyższa wartość informuje o pierwszeństwie wyświetlania danej formy płatności.
        /// </summary>
		[Description("Parametr decydujący o pozycji na liście form płatności - wyższa wartość decyduje o pierwszeństwie (Pole wymagane, wartości całkowite z przedziału 0-100).")]
		[ReadOnly(false)]
        [DisplayName("Priorytet określający kolejność")]
        [Browsable(true)]
		public int Priorytet
        {
            get { return m_priorytet; }
            set { m_priorytet = value; }
        }

        private int m_id;
        /// <summary>
        /// Unikalny w obrębie punktu identyfikator.
        /// </summary>
        [Browsable(false)]
		[ReadOnly(false)]
		public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        private Image m_zdjecie;
        /// <summary>
        /// Zdjęcie, które będzie wyświetlane przy wyborze tej formy płatności na stanowisku POS.
        /// </summary>
		[Browsable(true )]
		[Editor]
		[TypeConverter(typeof(TypeConverter))]
		[Description("Zdjęcie, które będzie wyświetlane przy wyborze tej formy płatności na stanowisku POS.")]
		[DisplayName("Zdjęcie")]
		[ReadOnly(false)]
		[XmlIgnore]
        public Image Zdjecie
        {
            get { return m_zdjecie; }
            set { m_zdjecie = value; }
        }

        bool m_mozliwaPlatnosc = true;

        /// <summary>
        /// Czy dostępna jest możliwość płatności tą formą podczas sprzedaży.
        /// </summary>
		[TypeConverter(typeof(BoolConverter))]
		[DefaultValue(null)]
		[DisplayName("Możliwa płatność")]
		[ReadOnly(false)]
        [Browsable(false)]
        public bool MozliwaPlatnosc
        {
            get { return m_mozliwaPlatnosc; }
            set { m_mozliwaPlatnosc = value; }
        }

        private bool m_mozliwaReszta;

        /// <summary>
        /// Czy dostępna jest możliwość wydania reszty tą formą płatności na POS.
        /// </summary>
		[TypeConverter(typeof(BoolConverter))]
		[DefaultValue(null)]
		[DisplayName("Wydawanie reszty")]
		[ReadOnly(false)]
		[Description("Ustawienie możliwości wydawania reszty dla danej formy płatności.")]
        [Browsable(true)]
		public bool MozliwaReszta
        {
            get { return m_mozliwaReszta; }
            set { m_mozliwaReszta = value; }
        }

        /// <summary>
        /// Pokazywanie pól w zależności od wybranego typu.
        /// </summary>
        void UstawWidocznosc()
        {
            // The Browsable and DisplayName attributes are changed through their private fields
            // "browsable" and "_displayName". TypeDescriptor caches attributes per type, so the
            // change affects every FormaPlatnosci shown in a property grid, not just this
            // instance.
            BrowsableAttribute Attr;
            DisplayNameAttribute DisplayName;
            Attr = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["FormaPlatnosciZewn"].Attributes[typeof(BrowsableAttribute)];
            // The linked external payment form is shown for: a voucher exported as instalment
            // credit, a card, merchant credit linked to the trading-system term, and credit.
            Attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Attr, ((m_formaPlatnosciTyp == FormaPlatnosciTypEnum.Bon && m_bonEnum == EksportSprzedazyBONEnum.CENTRUM_RATALNE) || m_formaPlatnosciTyp == FormaPlatnosciTypEnum.Karta || (m_formaPlatnosciTyp == FormaPlatnosciTypEnum.KredytKupiecki && m_kredytForma == KredytKupieckiEnum.FORMA_POWIAZANA) ||m_formaPlatnosciTyp == FormaPlatnosciTypEnum.Kredyt));

            Attr = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["BonEnum"].Attributes[typeof(BrowsableAttribute)];
            Attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Attr, (m_formaPlatnosciTyp == FormaPlatnosciTypEnum.Bon));

            Attr = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["TerminDni"].Attributes[typeof(BrowsableAttribute)];
            // The number of days is shown only for merchant credit with a user-defined number of
            // days.
            Attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Attr, (m_formaPlatnosciTyp == FormaPlatnosciTypEnum.KredytKupiecki && m_kredytForma == KredytKupieckiEnum.LICZBA_DNI));

            Attr = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["KredytForma"].Attributes[typeof(BrowsableAttribute)];
            Attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Attr, (m_formaPlatnosciTyp == FormaPlatnosciTypEnum.KredytKupiecki));

            DisplayName = (DisplayNameAttribute)TypeDescriptor.GetProperties(GetType())["FormaPlatnosciZewn"].Attributes[typeof(DisplayNameAttribute)];
            // For merchant credit, the same property holds the linked term, so only its label
            // changes.
            DisplayName.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.DisplayName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(DisplayName, (m_formaPlatnosciTyp == FormaPlatnosciTypEnum.KredytKupiecki)?"    Termin:":"Powiązana forma płatności z Systemu Handlowego");
        }

        /// <summary>
        /// Operator równości.
        /// </summary>
        /// <param name="a">Lewy operand porównania.</param>
        /// <param name="b">Prawy operand porównania.</param>
        /// <returns>Prawda lub fałsz.</returns>
        public static bool operator ==(FormaPlatnosci a, FormaPlatnosci b)
        {
            if ((object)a == (object)b)
            {
                return true;
            }
            // jeśli jeden jest nullem to false
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            // Two forms are equal only when their id and both flags match. Same id with different
            // MozliwaReszta compares unequal.
            return F_zwrocRozszerzoneId(a) == F_zwrocRozszerzoneId(b);
        }
        /// <summary>
        /// Operator nierówności.
        /// </summary>
        /// <param name="a">Lewy operand porównania.</param>
        /// <param name="b">Prawy operand porównania.</param>
        /// <returns>Prawda lub fałsz.</returns>
        public static bool operator !=(FormaPlatnosci a, FormaPlatnosci b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Zwraca rozszerzone ID.
        /// </summary>
        /// <param name="forma">Wybrana forma płatności.</param>
        /// <returns>Rozszerzone ID.</returns>
        private static Int32 F_zwrocRozszerzoneId(FormaPlatnosci forma)
        {
            // The id gets two digits appended: the payment flag, then the change flag. For
            // example, id 42 with payment allowed and change not allowed gives "4210", which is
            // 4210. An id above 21474836 makes Int32.Parse throw OverflowException.
            String tmp = forma.m_id.ToString();
            if (forma.m_mozliwaPlatnosc)
            {
                tmp += "1";
            }
            else
            {
                tmp += "0";
            }
            if (forma.m_mozliwaReszta)
            {
                tmp += "1";
            }
            else
            {
                tmp += "0";
            }
            return Int32.Parse(tmp);
        }

        /// <summary>
        /// <para>Porównuje biżącą formę płatności z inną.</para>
        /// <para>-1 jeżeli ta jest wcześniej, 0 jeżeli ta sama, 1 jeżeli ta jest później.</para>
        /// </summary>
        /// <param name="obj">Forma płatności do porównania.</param>
        /// <returns><para>-1 jeżeli ta jest wcześniej, 0 jeżeli ta sama, 1 jeżeli ta jest później.</para></returns>
        public int CompareTo(object obj)
        {
            // Compares the other form against this one, so a higher extended id sorts first. For
            // example, this 4210 against another 5011 returns 1. A non-FormaPlatnosci argument
            // throws InvalidCastException.
            Int32 forma = F_zwrocRozszerzoneId((FormaPlatnosci)obj);
            Int32 czas = F_zwrocRozszerzoneId(this);
            return forma.CompareTo(czas);
        }

        /// <summary>
        /// Czyści rejestr wybranych nominałów.
        /// </summary>
        public void F_wyczyscZaplaconeNominaly()
        {
            // Rebuilds the paid counts from the current denominations. Counts for denominations no
            // longer in the list are dropped.
            m_nominalyZaplacone.Clear();
            foreach (decimal decKlucz in m_nominaly)
            {
                m_nominalyZaplacone[decKlucz] = 0;
            }
        }

        /// <summary>
        /// Slownik nominałów i ich ilości.
        /// </summary>
        private SortedDictionary<decimal, Int32> m_nominalyZaplacone = new SortedDictionary<decimal, Int32>();

        private RodzajWypelnianiaEnum m_rodzajWypelniania;
        /// <summary>
        /// Rodzaj wypełniania kwoty płatności.
        /// </summary>
        [ReadOnly(false)]
        [DefaultValue(null)]
        [DisplayName("Rodzaj wypełnienia")]
        [Browsable(false)]
        public RodzajWypelnianiaEnum RodzajWypelniania
        {
            get { return m_rodzajWypelniania; }
            set { m_rodzajWypelniania = value; }
        }

        /// <summary>
        /// Slownik nominałów i ich ilości.
        /// </summary>
        [Browsable(false )]
        [ReadOnly(false)]
        [XmlIgnore]
        public SortedDictionary<decimal, Int32> NominalyZaplacone
        {
            get
            {
                return this.m_nominalyZaplacone;
            }
            set
            {
                this.m_nominalyZaplacone = value;
            }
        }

        private bool m_zmianaResztyMozliwa;
        /// <summary>
        /// Czy dostępna jest możliwość zmiany rodzaju wydawanej reszty zaproponowanej przez POS-a
        /// </summary>
        [XmlIgnore]
        [Browsable(false )]
        [ReadOnly(false)]
        public bool ZmianaResztyMozliwa
        {
            get
            {
                return m_zmianaResztyMozliwa;
            }
            set
            {
                m_zmianaResztyMozliwa = value;
            }
        }

        /// <summary>
        /// Nominał akceptowany przez forme płatności - używany jako podpowiedź.
        /// </summary>
        [TypeConverter(typeof(NominalyConverter))]
        [Editor]
        [ReadOnly(false)]
        [DisplayName("Nominały")]
        [Description("Parametr służący kontroli w trakcie przeprowadzania operacji gotówkowych. Należy podać wszystkie występujące nominały danej formy płatności (w formacie 0,00) oddzielone od siebie średnikami (Przykład: 0,01; 0,05; 0,10).")]
        public List<decimal> Nominaly
        {
            get
            {
                return m_nominaly;
            }
            // Replacing the list resets the paid counts to 0, one entry per denomination, with
            // duplicates collapsing into one key. Adding to the list returned by the getter does
            // not touch the paid counts.
            set
            {
                m_nominaly = value;

                // zeruje ilości zapłacone poszczególnymi nominałami
                m_nominalyZaplacone.Clear();

                foreach (decimal decKlucz in m_nominaly)
                {
                    m_nominalyZaplacone[decKlucz] = 0;
                }
            }
        }

        private bool m_splacaReszte;
        /// <summary>
        /// Czy forma płatności ma splacać resztę z transakcji.
        /// </summary>
        [Browsable(false)]
        public bool SplacaReszte
        {
            get
            {
                return m_splacaReszte;
            }
            set
            {
                m_splacaReszte = value;
            }
        }

        private decimal m_kwotaReszty;
        /// <summary>
        /// Kwota reszty wyliczona przez POS w walucie płatności.
        /// </summary>
		[Browsable(false )]
		[ReadOnly(false)]
		public decimal KwotaReszty
        {
            get
            {
                return this.m_kwotaReszty;
            }
            set
            {
                this.m_kwotaReszty = value;
            }
        }
        private decimal m_kwotaWWalucieGlownej;
        /// <summary>
        /// Kwota płatności w walucie głównej.
        /// </summary>
        [Browsable(false)]
        public decimal KwotaWWalucieGlownej
        {
            get
            {
                return m_kwotaWWalucieGlownej;
            }
        }
        private decimal m_kwota;
        /// <summary>
        /// Określa kwotę płatności w walucie stanowiska sprzedaży.
        /// </summary>
		[Browsable(true )]
		[ReadOnly(false)]
        public decimal Kwota
        {
            get
            {
                return this.m_kwota;
            }
            // Setting the amount recomputes the main-currency amount only when a currency is set.
            // Otherwise the previous main-currency value stays.
            set
            {
				this.m_kwota = value;

                if (this.m_waluta != null)
                {
                    m_kwotaWWalucieGlownej = m_kwota * m_waluta.Kurs;
                }

                // A new amount invalidates any chosen breakdown, so all counts are reset to null.
                if (m_rozbicie != null)
                {
                    foreach (NominalIlosc nominal in m_rozbicie)
                    {
                        nominal.Ilosc = null;
                    }
                }
            }
        }
		/// <summary>
		/// Kwota przez właściwość KwotaString.
		/// </summary>
		[Browsable(false )]
		[ReadOnly(false)]
        public string KwotaString
        {
            get
            {
                // The amount is formatted with the current culture's decimal separator. A null
                // currency prints as an empty string.
                return string.Format("{0:0.00} {1}", this.m_kwota, this.m_waluta);
            }
        }

        /// <summary>
        /// Kwota reszty wyrażona przez właściwość KwotaResztyString.
        /// </summary>
		[Browsable(false )]
		[ReadOnly(false)]
        public string KwotaResztyString
        {
            get
            {
                return string.Format("{0:0.00} {1}", this.m_kwotaReszty, this.m_waluta);
            }
        }
		/// <summary>
		/// Funkcja sprawdza, czy podana kwota jest poprawna do zapłaty daną formą płatności. W zależności od zdefiniowanch nominałów.
		/// </summary>
		/// <param name="zeroPoprawne">Czy zero jest poprawne.</param>
		/// <returns>Poprawność kwoty.</returns>
		public bool F_czyKwotaPoprawna(bool zeroPoprawne)
		{
            // Zero is rejected only when the caller disallows it. Every other amount goes through
            // the denomination check.
            if ((zeroPoprawne == false) && (m_kwota == decimal.Zero))
                return false;
            return F_czyKwotaPoprawna(m_kwota);
		}

        /// <summary>
        /// Czy w bilansie otwarcia udostępnić daną formę płatności.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Dostępna w bilansie otwarcia")]
        [TypeConverter(typeof(BoolConverter))]
        [ReadOnly(false)]
        [Description("Czy forma płatności ma być dostępna w czasie sporządzania bilansu otwarcia sesji. Udostępnianie bądź blokowanie formy płatności przy wprowadzaniu bilansu otwarcia sesji.")]
        public bool BilansOtwarciaWidoczna
        {
            get
            {
                return m_bilansOtwarciaWidoczna;
            }
            set
            {
                this.m_bilansOtwarciaWidoczna = value;
            }
        }

        private bool m_bilansOtwarciaWidoczna = true;

        /// <summary>
        /// Czy w bilansie zamknięcia udostępnić daną formę płatności.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Dostępna w bilansie zamknięcia")]
        [TypeConverter(typeof(BoolConverter))]
        [ReadOnly(false)]
        [Description("Czy forma płatności ma być dostępna w czasie sporządzania bilansu zamknięcia sesji. Udostępnianie bądź blokowanie formy płatności przy wprowadzaniu bilansu zamknięcia sesji.")]
        public bool BilansZamknieciaWidoczna
        {
            get
            {
                return m_bilansZamknieciaWidoczna;
            }
            set
            {
                this.m_bilansZamknieciaWidoczna = value;
            }
        }

        private bool m_bilansZamknieciaWidoczna = true;

        /// <summary>
        /// Zwraca kopię formy.
        /// </summary>
        /// <returns>Kopia</returns>
        public FormaPlatnosci F_zwrocKopie()
        {
            FormaPlatnosci kopia = new FormaPlatnosci();

            kopia.BilansOtwarciaWidoczna = this.m_bilansOtwarciaWidoczna;
            kopia.BilansZamknieciaWidoczna = this.m_bilansZamknieciaWidoczna;
            kopia.Id = this.m_id;
            // Waluta must not be null here. It is set before Kwota so that the copy's
            // main-currency amount is computed from the copied rate.
            kopia.Waluta = this.m_waluta.ZwrocKopie();
            kopia.Kwota = this.m_kwota;
            kopia.KwotaReszty = this.m_kwotaReszty;
            kopia.MozliwaPlatnosc = this.m_mozliwaPlatnosc;
            kopia.MozliwaReszta = this.m_mozliwaReszta;
            kopia.Nazwa = this.Nazwa;
            // Assigning through Nominaly resets the copy's paid counts. They are then replaced by
            // the assignment to NominalyZaplacone below.
            kopia.Nominaly = new List<decimal>();
            foreach (decimal nominal in this.m_nominaly)
            {
                kopia.Nominaly.Add(nominal);
            }
            kopia.NominalyZaplacone = new SortedDictionary<decimal, Int32>(this.m_nominalyZaplacone);
            kopia.Priorytet = this.m_priorytet;
            kopia.RodzajWypelniania = this.m_rodzajWypelniania;
            kopia.m_skrot = this.m_skrot;
            // Typ is set before FormaPlatnosciZewn because its setter clears FormaPlatnosciZewn and
            // refreshes the property visibility.
            kopia.Typ = this.Typ;
            kopia.BonEnum = this.m_bonEnum;
            kopia.KredytForma = this.m_kredytForma;
            kopia.TerminDni = this.m_dni;
            kopia.FormaPlatnosciZewn = this.m_formaPlatnosciZewn;

            if (this.m_zdjecie != null)
                kopia.Zdjecie = (Image)this.m_zdjecie.Clone();
            else
                kopia.Zdjecie = null;

            return kopia;
        }

        //**********************************************************
        //Funkcja kopiująca wszystkie właściwości danej formy płatności
        //do obiektu tej klasy (bez tworzenia nowego obiektu).
        //**********************************************************
        public void F_WczytajZKopii(FormaPlatnosci formaPlatnosci)
        {
			this.m_bilansOtwarciaWidoczna = formaPlatnosci.BilansOtwarciaWidoczna;
            this.m_bilansZamknieciaWidoczna = formaPlatnosci.BilansZamknieciaWidoczna;
			this.m_id = formaPlatnosci.Id;
			this.m_kwota = formaPlatnosci.Kwota;
			this.m_kwotaReszty = formaPlatnosci.KwotaReszty;
			this.m_mozliwaPlatnosc = formaPlatnosci.MozliwaPlatnosc;
			this.m_mozliwaReszta = formaPlatnosci.MozliwaReszta;
			this.m_nazwa = formaPlatnosci.Nazwa;
			this.m_nominaly = new List<decimal>();
			foreach (decimal nominal in formaPlatnosci.Nominaly)
			{
				this.m_nominaly.Add(nominal);
			}
			this.m_nominalyZaplacone = formaPlatnosci.NominalyZaplacone;
			this.m_priorytet = formaPlatnosci.Priorytet;
            this.m_rodzajWypelniania = formaPlatnosci.RodzajWypelniania;
			this.m_skrot = formaPlatnosci.Skrot;
            this.m_formaPlatnosciTyp = formaPlatnosci.Typ;
            // The currency is loaded into a new Waluta of this object's own, and the image is
            // cloned, so later edits to the source do not reach this form through them.
            this.m_waluta = new Waluta();
            this.m_waluta.F_WczytajZKopii(formaPlatnosci.Waluta);
			this.m_zdjecie = formaPlatnosci.Zdjecie != null ? (Image)formaPlatnosci.Zdjecie.Clone() : null;
        }

		/// <summary>
		/// Funkcja sprawdza, czy podana kwota jest poprawna do zapłaty daną formą płatności. W zależności od zdefiniowanch nominałów.
		/// </summary>
		/// <param name="kwota">Kwota do sprawdzenia.</param>
		/// <returns>Poprawność kwoty.</returns>
        public bool F_czyKwotaPoprawna(decimal kwota)
        {
            // Decides whether the amount can be made up exactly from the denominations, treating
            // each as usable any number of times. An exception anywhere in the body, including
            // division by a zero denomination, makes the result false.
            try
            {
                if (kwota < 0)
                    return false;

                // Fast path: if one denomination divides the amount exactly, no table is needed.
                // For example, 1.50 with a denomination of 0.50 gives remainder 0 and returns
                // true.
                foreach (decimal nominal in m_nominaly)
                {
                    if (kwota % nominal == 0)
                    {
                        return true;
                    }
                }

                // Amounts whose rounded value has five or more characters (9999.5 and up, since
                // Round uses banker's rounding) are rejected here. This keeps the table below
                // about a million entries.
                decimal okraglone = decimal.Round(kwota);

                if (okraglone.ToString().Length >= 5)
                {
                    return false;
                }
                
                List<int> tabTmpNominaly = new List<int>();

                foreach (decimal dec in m_nominaly)
                {
                    // Works in hundredths, and the int casts truncate anything below a hundredth.
                    // An amount under 0.01 becomes 0 and is therefore accepted.
                    tabTmpNominaly.Add((int)(dec * 100));
                }

                int nieskonczonosc = 100000000;
                int pobrana = (int)(kwota * 100);

                // tabOczekiwane[i] is the fewest coins that make i hundredths, and nieskonczonosc
                // marks a sum not yet reachable. For example, with denominations 0.20 and 0.50,
                // 0.70 becomes 70 = 20 + 50, giving 2 coins and true. 0.30 never gets below
                // nieskonczonosc, so the result is false.
                int[] tabOczekiwane = new int[pobrana + 1];
                tabOczekiwane[0] = 0;

                for (int i = 1; i <= pobrana; i++)
                    tabOczekiwane[i] = nieskonczonosc;

                for (int i = 0; i < m_nominaly.Count; i++)
                {
                    int wartosc = tabTmpNominaly[i];

                    // Scanning j upward lets the same denomination be reused within one pass. When
                    // a denomination exceeds the amount, this loop does not run.
                    for (int j = 0; j <= pobrana - wartosc; j++)
                    {
                        if (tabOczekiwane[j] < nieskonczonosc)
                            if (tabOczekiwane[j] + 1 < tabOczekiwane[j + wartosc])
                                tabOczekiwane[j + wartosc] = tabOczekiwane[j] + 1;
                    }
                }

                // With an empty denomination list, only an amount that truncates to 0 is
                // reachable.
                if (tabOczekiwane[pobrana] == nieskonczonosc)
                    return false;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the extended id (id plus the two flag digits), not the plain Id.
        /// </summary>
        public int F_zwrocId()
        {
            return F_zwrocRozszerzoneId(this);
        }

		/// <summary>
		/// Returns Nazwa, which may be null.
		/// </summary>
		public override string ToString()
		{
			return m_nazwa;
		}

        private List<NominalIlosc> m_rozbicie = new List<NominalIlosc>();
        /// <summary>
        /// Lista występujących nominałów - zawiera informację o ewentualnych wybranych przez sprzedawcę ilościach.
        /// </summary>
        [Browsable(false )]
        [ReadOnly(false)]
        public List<NominalIlosc> Rozbicie
        {
            get
            {
                return this.m_rozbicie;
            }
            set
            {
                this.m_rozbicie = value;
            }
        }

        /// <summary>
        /// Przelicza kwotę wedłóg występujących nominałów.
        /// </summary>
        public void Przelicz()
        {
            m_kwota = default(decimal);
            foreach (NominalIlosc nominal in m_rozbicie)
            {
                // Denominations whose count is null are skipped. For example, two of 10.00 and one
                // of 0.50 give 20.50.
                if (nominal.Ilosc != null)
                {
                    m_kwota = m_kwota + nominal.Ilosc.Value * nominal.Nominal;
                }
            }
        }
		/// <summary>
		/// Changes the ReadOnly attribute for the whole type, so it applies to every instance shown
		/// afterwards.
		/// </summary>
		public static void WalutaEdytowalna(bool tak)
		{
			ReadOnlyAttribute Attr;
			Attr = (ReadOnlyAttribute)TypeDescriptor.GetProperties(typeof( FormaPlatnosci ))["Waluta"].Attributes[typeof(ReadOnlyAttribute)];
			Attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Attr, !tak);
		}
		/// <summary>
		/// Type-wide, like WalutaEdytowalna: it shows or hides the amount fields for all forms at
		/// once.
		/// </summary>
		public static void PokazKwoty(bool pokaz)
		{
			BrowsableAttribute Attr;
			Attr = (BrowsableAttribute)TypeDescriptor.GetProperties(typeof( FormaPlatnosci ))["Kwota"].Attributes[typeof(BrowsableAttribute)];
			Attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Attr, pokaz);
			Attr = (BrowsableAttribute)TypeDescriptor.GetProperties(typeof( FormaPlatnosci ))["KwotaString"].Attributes[typeof(BrowsableAttribute)];
			Attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Attr, pokaz);
			Attr = (BrowsableAttribute)TypeDescriptor.GetProperties(typeof( FormaPlatnosci ))["KwotaResztyString"].Attributes[typeof(BrowsableAttribute)];
			Attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Attr, pokaz);
		}

        /// <summary>
        /// Zwraca kopię danej formy płatności.
        /// </summary>
        /// <returns></returns>
        public object UtworzKopie()
        {
            // Image and currency are assigned by reference, so this memento shares them with the
            // source.
            return new FormaPlatnosci()
            {
                Id = this.m_id,
                Skrot = this.m_skrot,
                Nazwa = this.Nazwa,
                MozliwaPlatnosc = this.m_mozliwaPlatnosc,
                MozliwaReszta = this.m_mozliwaReszta,
                Priorytet = this.m_priorytet,
                BilansOtwarciaWidoczna = this.m_bilansOtwarciaWidoczna,
                BilansZamknieciaWidoczna = this.m_bilansZamknieciaWidoczna,
                Zdjecie = this.m_zdjecie,
                Waluta = this.Waluta,
                BonEnum = this.BonEnum,
                Typ = this.m_formaPlatnosciTyp,
                FormaPlatnosciZewn = this.FormaPlatnosciZewn,
                KredytForma = this.m_kredytForma,
                TerminDni = this.m_dni
            };
        }

        /// <summary>
        /// Kopiuje właściwości podanego obiektu.
        /// </summary>
        /// <param name="kopia">Kopia.</param>
        public void WczytajKopie(object kopia)
        {
            // The type is assigned to its field, bypassing the Typ setter so it does not clear the
            // linked external form. The following setters then refresh visibility for the new
            // type. The argument must be a FormaPlatnosci or the cast throws.
            FormaPlatnosci src = (FormaPlatnosci)kopia;
            this.m_id = src.m_id;
            this.m_skrot = src.m_skrot;
            this.m_nazwa = src.m_nazwa;
            this.m_mozliwaPlatnosc = src.m_mozliwaPlatnosc;
            this.m_mozliwaReszta = src.m_mozliwaReszta;
            this.m_priorytet = src.m_priorytet;
            this.m_bilansOtwarciaWidoczna = src.m_bilansOtwarciaWidoczna;
            this.m_bilansZamknieciaWidoczna = src.m_bilansZamknieciaWidoczna;
            this.m_zdjecie = src.m_zdjecie;
            this.m_waluta = src.Waluta;
            this.m_formaPlatnosciTyp = src.m_formaPlatnosciTyp;
            this.BonEnum = src.BonEnum;
            // Set after the type so it is kept.
            this.FormaPlatnosciZewn = src.FormaPlatnosciZewn;
            this.KredytForma = src.KredytForma;
            this.TerminDni = src.TerminDni;
        }
	}

	public class KomparatorPoPriorytecie : System.Collections.Generic.IComparer<FormaPlatnosci>
	{
		/// <summary>
		/// A higher priority comes first, and equal priorities are ordered by name with
		/// culture-sensitive String.Compare, where a null name sorts first. A null form throws
		/// NullReferenceException.
		/// </summary>
		public int Compare(FormaPlatnosci x, FormaPlatnosci y)
		{
			if (x.Priorytet > y.Priorytet)
			{
				return -1;
			}
			else if (x.Priorytet == y.Priorytet)
			{
				return String.Compare(x.Nazwa, y.Nazwa);
			}
			else
			{
				return 1;
			}
		}
	}
}
