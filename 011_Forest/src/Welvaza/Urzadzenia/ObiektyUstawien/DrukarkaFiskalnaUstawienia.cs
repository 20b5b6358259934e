/*
 * Holds one fiscal printer configuration that is edited in a property grid. The attributes on the
 * properties drive that editing, and the setters keep the protocol, line types and footer lines
 * consistent. Setting NazwaUrzadzenia asks a remote fiscalisation server, found through
 * AdresSerwisu, for the protocol name. That protocol then decides whether the line types apply and
 * how long footer lines may be. UstawWidocznosc rewrites the grid's read-only flags after each
 * such change. Set AdresSerwisu before NazwaUrzadzenia, and the line types before the footer
 * lines, or the checks use stale values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MiviNor;
using Forest.Obiekty.Narzedzia;
using System.Windows.Forms;
using System.Reflection;
using Forest.Fiskalizacja.Wspolne;

using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
	public class DrukarkaFiskalnaUstawienia : IMemento, IComparable<DrukarkaFiskalnaUstawienia>, IIdentyfikowalny, IComparable
	{
		private int m_id = 0;
		private string m_nazwaUrzadzenia = null;
        /// <summary>
        /// Starts as "Thermal" and is only ever compared with "Elzab", so every protocol other than
        /// Elzab gets the same generic treatment.
        /// </summary>
        private string m_protokol = "Thermal";

        public const string Descr_DrukowanieRabatow = "Parametr określający czy na wydruku z drukarki będą wykazane rabaty oraz narzuty.";

        /// <summary>
        /// The numeric values (0, then 48 to 63) are sent after a semicolon by
        /// FormatowaneLinieDodatkowe through a Byte cast, so any new member must stay within 0 to
        /// 255.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<TypKomunikatuMera>))]
        public enum TypKomunikatuMera : int
        {
            [EnumName("(brak)")] BRAK = 0,
            [EnumName("Zapłacono")] ZAPLACONO = 48,
            [EnumName("Reszta")] RESZTA = 49,
            [EnumName("Sposób zapłaty")] SPOSOB_ZAPLATY = 50,
            [EnumName("Zapraszamy")] ZAPRASZAMY = 51,
            [EnumName("Otwarte")] OTWARTE = 52,
            [EnumName("Obsługujący")] OBSLUGUJACY = 53,
            [EnumName("Komputerowy")] KOMPUTEROWY = 54,
            [EnumName("Voucher")] VOUCHER = 55,
            [EnumName("Opakowania zwrotne")] OPAK_ZWROTNE = 56,
            [EnumName("Zwrot opakowań zwrotnych")] ZWROT_OPAK_ZW = 57,
            [EnumName("Gotówka")] GOTOWKA = 58,
            [EnumName("Bez narzutu")] BEZ_NARZUTU = 59,
            [EnumName("Numer")] NUMER = 60,
            [EnumName("Stan licznika")] STAN_LICZNIKA = 61,
            [EnumName("Klient")] KLIENT = 62,
            [EnumName("Karta kredytowa")] KARTA_KREDYTOWA = 63,
        }

        #region Słownik dopuszczalnych długości dodatkowych linii

        /// <summary>
        /// Maximum footer line length for each line type, consulted only under the Elzab protocol.
        /// Every declared member has an entry, but an integer cast to the enum that is not listed
        /// here would throw KeyNotFoundException in the line setters. BRAK maps to 0, yet the
        /// setters return before they ever look it up.
        /// </summary>
        private static Dictionary<TypKomunikatuMera, Int32> sl_dlugosciLinii = new Dictionary<TypKomunikatuMera, Int32>()
        {
	        { TypKomunikatuMera.BRAK, 0 }, 
	        { TypKomunikatuMera.ZAPLACONO, 28},
	        { TypKomunikatuMera.RESZTA, 31},
	        { TypKomunikatuMera.SPOSOB_ZAPLATY, 22},
	        { TypKomunikatuMera.ZAPRASZAMY, 27},
	        { TypKomunikatuMera.OTWARTE, 30},
	        { TypKomunikatuMera.OBSLUGUJACY, 26},
	        { TypKomunikatuMera.KOMPUTEROWY, 26},
	        { TypKomunikatuMera.VOUCHER, 30},
	        { TypKomunikatuMera.OPAK_ZWROTNE, 31},
	        { TypKomunikatuMera.ZWROT_OPAK_ZW, 25},
	        { TypKomunikatuMera.GOTOWKA, 30},
	        { TypKomunikatuMera.BEZ_NARZUTU, 26},
	        { TypKomunikatuMera.NUMER, 32},
	        { TypKomunikatuMera.STAN_LICZNIKA, 24},
	        { TypKomunikatuMera.KLIENT, 31},
	        { TypKomunikatuMera.KARTA_KREDYTOWA, 22}
        };

        #endregion

        /// <summary>
        /// While this is true, the NazwaUrzadzenia setter skips the remote protocol lookup;
        /// UtworzKopie raises it during copying.
        /// </summary>
        private Boolean m_pobieranieDanych = false;
		private string m_nazwaKonfiguracjiFiskalnej = "";
        private string m_stawkaOplatyRecyklingowej = String.Empty;
		private AdresSerwisuFiskalizacji m_adresSerwisu = null;
		private Boolean m_domyslna = false;
		private string m_dodatkowaLinia1 = String.Empty;
		private string m_dodatkowaLinia2 = String.Empty;
		private Boolean m_drukujNrSystemowy = false;
		/// <summary>
		/// Both line types default to BRAK (0), the enum's zero value.
		/// </summary>
		private TypKomunikatuMera m_typLinii1;
		private TypKomunikatuMera m_typLinii2;
        private Boolean m_DrukujRabaty = true;
        /// <summary>
        /// The field initialiser already sets this flag to false, so a new instance has the default
        /// protocol and no remote lookup pending.
        /// </summary>
        public DrukarkaFiskalnaUstawienia()
        {
            m_pobieranieDanych = false;
        }

       
        [Browsable(false)]
        public string Protokol
        {
            get { return m_protokol; }
            set { m_protokol = value; }
        }

        [Browsable(false)]
        public Boolean PobieranieDanych
        {
          get { return m_pobieranieDanych; }
          set{m_pobieranieDanych = value;}
        }

		[Browsable(false)]
        public int Id
		{
			get { return m_id; }
			set { m_id=value; }
		}

		[DefaultValue(null)]	
		[TypeConverter(typeof(StringInStringOutConverter))]			
		[DisplayName("Drukarka fiskalna:")]		
        [Description("Nazwa pod jaką dana konfiguracja jest identyfikowana w serwisie fiskalizacji (skorzystaj z menu rozwijanego - jeśli nie znajdziesz tam odpowiedniej drukarki sprawdź czy poprawna jest nazwa sieciowa komputera).")]			
		[Category("1. Podstawowe")]
		[ReadOnly(false)]
		[Browsable(true)]											
        public string NazwaUrzadzenia
		{
			get { return m_nazwaUrzadzenia; }
            set
            {
                m_nazwaUrzadzenia = value;
                try
                {
                    // The lookup runs only outside copying and only once an address is known;
                    // otherwise m_protokol keeps its previous value.
                    if ((false == m_pobieranieDanych)&&(null!=m_adresSerwisu))
                    {
                        // Activator.GetObject only builds a remoting proxy, so a server that
                        // cannot be reached fails on the next line's call and lands in the catch.
                        ISerwerFiskalizacji serwerFiskalizacji = (ISerwerFiskalizacji)Activator.GetObject(typeof(ISerwerFiskalizacji), m_adresSerwisu.AdresSerweraFiskalizacji);
                        m_protokol = serwerFiskalizacji.ZwrocNazweProtokolu(m_nazwaUrzadzenia);
                    }
                }
                catch
                {
                    // Any failure, including an unknown device or an unreachable server, falls
                    // back to the default protocol instead of leaving the previous one.
                    m_protokol = "Thermal";
                }
                
                // The protocol may have changed, so the read-only state of the line type and
                // footer properties is recomputed.
                UstawWidocznosc();  
            }
		}

        [DefaultValue(null)]		
        [DisplayName("Nazwa komputera:")]		
        [Description("Sieciowa nazwa komputera, na którym działa serwis fiskalizacji, do którego podłączona jest drukarka fiskalna.")]			    
        [TypeConverter(typeof(NazwaSerwisuFiskalizacjiConverter))]			
        [Category("1. Podstawowe")]
        [ReadOnly(false)]
        [Browsable(true)]
        public AdresSerwisuFiskalizacji AdresSerwisu
        {
            // Changing the address alone does not query the protocol again; only assigning
            // NazwaUrzadzenia does.
            get { return m_adresSerwisu; }
            set { m_adresSerwisu = value; }
        }

		[TypeConverter(typeof(BoolConverter))]		
		[DisplayName("Domyślna konfiguracja fiskalna:")]	
        [Description("Pole określające, czy ta konfiguracja fiskalna jest domyślna dla stanowisk.")]						
		[Category("1. Podstawowe")]
		[ReadOnly(false)]
		[Browsable(true)]						
		public bool Domyslna
		{
			get { return m_domyslna; }
			set { m_domyslna = value; }
		}

		[DefaultValue(null)]	
		[TypeConverter(typeof(StringInStringOutConverter))]			
		[DisplayName("Nazwa konfiguracji fiskalnej:")]			
		[Description("Nazwa identyfikująca daną konfigurację w sklepie (np. \"Drukarka w biurze\").")]
		[Category("1. Podstawowe")]
		[ReadOnly(false)]						
		public string NazwaKonfiguracjiFiskalnej
		{
			get { return m_nazwaKonfiguracjiFiskalnej; }
			set { m_nazwaKonfiguracjiFiskalnej = value; }
		}

		[TypeConverter(typeof(BoolConverter))]		
		[DisplayName("Wydruk numeru systemowego:")]
        [Description("Określa czy na paragonach ma być drukowany numer systemowy (Id) paragonu.\nW przypadku drukarek firmy Innova, numer nie będzie drukowany przy fiskalizacji on-line. W drukarkach z protokołem Novitus w ustawieniach zgodności jako źródło numeru systemowego należy ustawić opcję brak.")]		
		[Category("2. Ustawienia wydruków")]
		[ReadOnly(false)]
		[Browsable(true)]								
		public bool DrukujNumerSystemowy
		{
			get { return m_drukujNrSystemowy; }
			set { m_drukujNrSystemowy = value; }
		}

		[DefaultValue("")]		
		[TypeConverter(typeof(StringInStringOutConverter))]			
		[DisplayName("Dodatkowa linia 1:")]			
		[Description("Treść dodatkowej linii drukowanej w stopce paragonu.")]
		[Category("2. Ustawienia wydruków")]
		[ReadOnly(false)]
		[Browsable(true)]						
		public string DodatkowaLinia1
		{
			get { return m_dodatkowaLinia1;}
			set 
            {
                // Null and empty input are both stored as an empty string, and no length check
                // applies.
                String val = value;
                Int32 max = 40;

                if (String.IsNullOrEmpty(val)) 
                    val = String.Empty;
                else
                {
                    // Under Elzab a line whose type is BRAK is rejected by returning early, so the
                    // old text stays unchanged rather than being cleared.
                    if (m_protokol.Equals("Elzab"))
                    {
                        if (TypKomunikatuMera.BRAK == TypLinii1)
                            return;
                        else
                            max = sl_dlugosciLinii[this.TypLinii1];
                    }
                    if (val.Length > max)
                    {
                        val = val.Substring(0, max);
                        // The modal message box appears from inside the setter, so any assignment
                        // of an over-long value, including one made by code, waits for the user to
                        // dismiss it.
                        MessageBox.Show(String.Format("W danym przypadku długość dodatkowej linii nie może wynieść więcej niż {0} znaków.", max), "Uwaga",
                           MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                m_dodatkowaLinia1 = val;
            }
		}

		[DefaultValue("")]
		[TypeConverter(typeof(StringInStringOutConverter))]
		[DisplayName("Dodatkowa linia 2:")]			
		[Description("Treść dodatkowej linii drukowanej w stopce paragonu.")]
		[Category("2. Ustawienia wydruków")]
		[ReadOnly(false)]
		[Browsable(true)]						
		public string DodatkowaLinia2
		{
			get { return m_dodatkowaLinia2;}
			set
            {
                String val = value;
                Int32 max = 40;

                if (String.IsNullOrEmpty(val))
                    val = String.Empty;
                else
                {
                    // Same rules as DodatkowaLinia1, but checked against TypLinii2 and its entry
                    // in the length table.
                    if (m_protokol.Equals("Elzab"))
                    {
                        if (TypKomunikatuMera.BRAK == TypLinii2)
                            return;
                        else
                            max = sl_dlugosciLinii[this.TypLinii2];
                    }
                    if (val.Length > max)
                    {
                        val = val.Substring(0, max);
                        MessageBox.Show(String.Format("W danym przypadku długość dodatkowej linii nie może wynieść więcej niż {0} znaków.", max), "Uwaga",
                           MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                m_dodatkowaLinia2 = val;
            }
		}
        [TypeConverter(typeof(EnumConverter<TypKomunikatuMera>))]
        [DisplayName("Typ dodatkowej linii 1:")]
		[Description("Typ dodatkowej linii drukowanej w stopce paragonu (tylko dla protokołu Elzab).")]
		[Category("2. Ustawienia wydruków")]
		[ReadOnly(false)]
		[Browsable(true)]
        public TypKomunikatuMera TypLinii1
        {
            get
            {
                // Outside Elzab the getter reports BRAK but keeps the stored field, so switching
                // back to Elzab brings the earlier choice back. FormatowaneLinieDodatkowe reads
                // the field directly.
                if (m_protokol.Equals("Elzab"))
                    return m_typLinii1;
                else
                    return TypKomunikatuMera.BRAK;
            }
            set { 
                // The footer line's read-only state depends on this type, so it is refreshed
                // straight away.
                m_typLinii1 = value;
                UstawWidocznosc();  
            }
        }

        [TypeConverter(typeof(EnumConverter<TypKomunikatuMera>))]
        [DisplayName("Typ dodatkowej linii 2:")]
		[Description("Typ dodatkowej linii drukowanej w stopce paragonu (tylko dla protokołu Elzab).")]
		[Category("2. Ustawienia wydruków")]
		[ReadOnly(false)]
		[Browsable(true)]
        public TypKomunikatuMera TypLinii2
        {
            get
            {
                // Hides the stored type under any protocol but Elzab, the same way as TypLinii1.
                if (m_protokol.Equals("Elzab"))
                    return m_typLinii2;
                else
                    return TypKomunikatuMera.BRAK;
            }
            set { 
                m_typLinii2 = value;
                UstawWidocznosc();   
            }
        }

        [TypeConverter(typeof(BoolConverter))]
        [DisplayName("Drukowanie rabatów:")]
        [Description("Parametr określający czy na wydruku z drukarki będą wykazane rabaty oraz narzuty.")]
		[Category("2. Ustawienia wydruków")]
		[ReadOnly(false)]
		[Browsable(true)]
        public bool DrukujRabaty
        {
            get { return m_DrukujRabaty; }
            set { m_DrukujRabaty = value; }
        }

		[TypeConverter(typeof(StringInStringOutConverter))]		
		[DisplayName("Stawka opłaty dodatkowej nieopodatkowanej:")]			
		[Description("Stawka technicznego zera dla rejestracji dodatkowych opłat nieopodatkowanych (np. opłata klimatyczna).")]
		[Category("2. Ustawienia wydruków")]
		[ReadOnly(false)]
		[Browsable(true)] 
        public string StawkaOplatyRecyklingowej
        {
            get { return m_stawkaOplatyRecyklingowej; }
            set { m_stawkaOplatyRecyklingowej = value; }
        }   
        public override string ToString()
        {
            return this.m_nazwaKonfiguracjiFiskalnej;
        }

		/// <summary>
		/// Returns property names in a fixed display order. The array size must match the number of
		/// assignments, since one more name would throw IndexOutOfRangeException. Id, Protokol and
		/// StawkaOplatyRecyklingowej are not listed.
		/// </summary>
		public static string[] GrtPropNames()
		{
			String[] names = new string[10];
			int idx = 0;
			names[idx++] = "NazwaKonfiguracjiFiskalnej";
			names[idx++] = "AdresSerwisu";
			names[idx++] = "NazwaUrzadzenia";
			names[idx++] = "Domyslna";
			names[idx++] = "DrukujNumerSystemowy";
            names[idx++] = "DrukujRabaty";
			names[idx++] = "TypLinii1";
			names[idx++] = "DodatkowaLinia1";
			names[idx++] = "TypLinii2";
			names[idx++] = "DodatkowaLinia2";
			return names;
		}

        /// <summary>
        /// Writes the private field named by PolaAtrybutow.IsReadOnly on each ReadOnlyAttribute
        /// through reflection. The attributes are fetched through the type, not the instance, so
        /// the flags follow whichever object set them last. Example: under Elzab with TypLinii1 =
        /// BRAK, TypLinii1 is editable and DodatkowaLinia1 is read-only. Under Thermal, both types
        /// are read-only and both lines are editable.
        /// </summary>
        private void UstawWidocznosc()
        {
            // Indexing the attribute collection relies on every one of these four properties
            // declaring ReadOnly; all of them do so with false.
            ReadOnlyAttribute attr = (ReadOnlyAttribute)TypeDescriptor.GetProperties(this.GetType())["TypLinii1"].Attributes[typeof(ReadOnlyAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly,
                BindingFlags.NonPublic | BindingFlags.Instance).SetValue(attr, !m_protokol.Equals("Elzab"));

            attr = (ReadOnlyAttribute)TypeDescriptor.GetProperties(this.GetType())["TypLinii2"].Attributes[typeof(ReadOnlyAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly,
                BindingFlags.NonPublic | BindingFlags.Instance).SetValue(attr, !m_protokol.Equals("Elzab"));

            attr = (ReadOnlyAttribute)TypeDescriptor.GetProperties(this.GetType())["DodatkowaLinia1"].Attributes[typeof(ReadOnlyAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly,
                BindingFlags.NonPublic | BindingFlags.Instance).SetValue(attr, 
                m_protokol.Equals("Elzab") && m_typLinii1 == TypKomunikatuMera.BRAK);

            attr = (ReadOnlyAttribute)TypeDescriptor.GetProperties(this.GetType())["DodatkowaLinia2"].Attributes[typeof(ReadOnlyAttribute)];
            attr.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.IsReadOnly,
                BindingFlags.NonPublic | BindingFlags.Instance).SetValue(attr, 
                m_protokol.Equals("Elzab") && m_typLinii2 == TypKomunikatuMera.BRAK);
        }

        [Browsable(false)]
        public List<String> FormatowaneLinieDodatkowe
        {
            get
            {
                List<String> formLinie = new List<string>();

                // Under Elzab each line becomes "text;code", so a line "Dziekujemy" of type
                // ZAPLACONO gives "Dziekujemy;48", and an empty line of type BRAK gives ";0".
                // Other protocols pass the text as it is.
                String linia1 = m_protokol.Equals("Elzab") ? String.Format("{0};{1}", m_dodatkowaLinia1, ((Byte)m_typLinii1).ToString()) : m_dodatkowaLinia1;
                String linia2 = m_protokol.Equals("Elzab") ? String.Format("{0};{1}", m_dodatkowaLinia2, ((Byte)m_typLinii2).ToString()) : m_dodatkowaLinia2;

                formLinie.Add(linia1);
                formLinie.Add(linia2);
                return formLinie;
            }
        }

		#region IMemento Members
		public object UtworzKopie()
		{
			DrukarkaFiskalnaUstawienia ustawienia = new DrukarkaFiskalnaUstawienia();
            // Raising the flag stops the NazwaUrzadzenia setter from calling the remote server
            // while copying. The finally block lowers it again so that later edits on the copy do
            // query the server.
            ustawienia.PobieranieDanych = true;
            try
            {
                ustawienia.Id = this.m_id;
                // The address object is assigned by reference, so the copy and the original share
                // it.
                ustawienia.AdresSerwisu = this.m_adresSerwisu;
                ustawienia.NazwaUrzadzenia = this.m_nazwaUrzadzenia;
                ustawienia.Domyslna = this.m_domyslna;
                ustawienia.NazwaKonfiguracjiFiskalnej = this.m_nazwaKonfiguracjiFiskalnej;
                ustawienia.DrukujNumerSystemowy = this.m_drukujNrSystemowy;
                // The protocol is copied after NazwaUrzadzenia, overwriting whatever that setter
                // left, and before the line types and lines so that their rules see the right
                // protocol.
                ustawienia.Protokol = this.m_protokol;
                ustawienia.TypLinii1 = this.m_typLinii1;
                ustawienia.TypLinii2 = this.m_typLinii2;
                // The lines go through their setters and are checked again against the copied
                // types. Under Elzab with type BRAK the setter returns early, so the copy keeps
                // its empty string.
                ustawienia.DodatkowaLinia1 = this.m_dodatkowaLinia1;
                ustawienia.DodatkowaLinia2 = this.m_dodatkowaLinia2;
                ustawienia.DrukujRabaty = this.m_DrukujRabaty;;
                ustawienia.StawkaOplatyRecyklingowej = this.m_stawkaOplatyRecyklingowej;
            }
            finally
            {
                ustawienia.PobieranieDanych = false;
            }
			return ustawienia;
		}

		public void WczytajKopie(object k)
		{
			// The cast throws InvalidCastException for an object of another type, and the next
			// line throws NullReferenceException for null.
			DrukarkaFiskalnaUstawienia ustawienia = (DrukarkaFiskalnaUstawienia)k;
			// Assigns the fields directly, bypassing the setters, so no remote lookup, truncation,
			// message box or read-only refresh takes place.
			this.m_id = ustawienia.Id;
			this.m_adresSerwisu = ustawienia.m_adresSerwisu;
			this.m_nazwaUrzadzenia = ustawienia.m_nazwaUrzadzenia;
			this.m_domyslna = ustawienia.m_domyslna;
			this.m_nazwaKonfiguracjiFiskalnej = ustawienia.m_nazwaKonfiguracjiFiskalnej;
			this.m_drukujNrSystemowy = ustawienia.m_drukujNrSystemowy;
			this.m_dodatkowaLinia1 = ustawienia.m_dodatkowaLinia1;
			this.m_dodatkowaLinia2 = ustawienia.m_dodatkowaLinia2;
			this.m_typLinii1 = ustawienia.m_typLinii1;
			this.m_typLinii2 = ustawienia.m_typLinii2;
            this.m_protokol = ustawienia.m_protokol;
			this.m_DrukujRabaty = ustawienia.m_DrukujRabaty;
            this.m_stawkaOplatyRecyklingowej = ustawienia.StawkaOplatyRecyklingowej;
		}

		#endregion

		#region IComparable<DrukarkaFiskalnaUstawienia> Members
		public Int32 CompareTo(DrukarkaFiskalnaUstawienia other)
		{
			// Null counts as smaller, so it sorts before any configuration.
			if (other == null)
				return 1;
			// Orders only by Id, so two configurations with the same Id compare as equal whatever
			// their other settings.
			return this.m_id.CompareTo(other.Id);
		}

		/// <summary>
		/// Returns the same value as the Id property.
		/// </summary>
		public Int32 F_zwrocId()
		{
			return this.m_id;
		}

		#endregion

		#region IComparable Members

		public Int32 CompareTo(object obj)
		{
			if (obj == null)
				return 1;
			// A non-null argument of another type throws InvalidCastException.
			return m_id.CompareTo(((DrukarkaFiskalnaUstawienia)obj).Id);
		}

		#endregion
    }
}
