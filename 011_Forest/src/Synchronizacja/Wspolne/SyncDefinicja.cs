/*
 * Holds the settings for synchronising with an external trading system as one object that a
 * property grid edits, with nested groups for sales export, contractors, goods, price lists, stock
 * documents and cash documents. Setters that switch a mode call UstawWidocznosc. That method
 * rewrites the Browsable attribute of dependent properties through reflection, so the grid shows
 * only the fields that apply to the current mode. CzyDanePoprawne checks rules that span fields
 * and throws on the first one broken. UtworzKopie and WczytajKopie implement IMemento by copying
 * setting values one field at a time, and ZwrocInstancje hands out one shared instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Forest.Urzadzenia;
using Forest.Obiekty;
using Forest.Urzadzenia.ObiektyUstawien;
using System.Reflection;
using Forest.Obiekty.Narzedzia;

namespace Forest.Synchronizacja.Wspolne
{
	/// <summary>
	/// Each nested setting class below carries the same Serializable attribute, which serialization
	/// needs for the group fields held here; the TypeConverter controls how the grid presents the
	/// whole object.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(SyncDefinicjaConverter))]
	public class SyncDefinicja : IMemento
	{
		/// <summary>
		/// Returns the nine top-level property names in a fixed order, built as a list and then
		/// turned into an array. Kreator, KontrolerSynchronizacji and WylacznoscMagazynu are not in
		/// it. The names are plain strings that the compiler does not check, so renaming a property
		/// requires renaming it here too.
		/// </summary>
		public static string[] GetPropNames()
		{

			return new List<string>() 
			{ 
			"Magazyn",
		   "Kontrahenci",
		   "Towary",
		   "Cenniki",
		   "EksportSprzedazy",
		   "Przyjecia",
		   "DokumentyKasowe",
		   "InwentaryzacjaCena",
		   "UsuwajRaportyCzas"
			}.ToArray();
		}

		#region ::::::::::::::::::Pola obiektu::::::::::::::::::::::::

		/// <summary>
		/// Wizard-mode flag; while it is true, UstawWidocznosc hides KontrolerSynchronizacji.
		/// </summary>
		bool m_kreator;
		/// <summary>
		/// The grid never shows this property. Setting it recomputes visibility for every group at
		/// once, and RefreshProperties.All makes a grid showing this object read its properties
		/// again after the change.
		/// </summary>
		[Browsable(false), RefreshProperties(RefreshProperties.All)]
		public bool Kreator
		{
			get { return m_kreator; }
			set 
			{ 
				m_kreator = value;
				UstawWidocznosc();
			}
		}

		/// <summary>
		/// Starts as true, so a freshly built definition has warehouse exclusivity on; both memento
		/// methods carry the value across.
		/// </summary>
		private bool m_wylacznoscMagazynu = true;

		/// <summary>
		/// Backed by m_magazyn, which is declared further down. The constructor leaves it null, so
		/// readers must cope with a missing warehouse. CzyDanePoprawne demands one only when the
		/// previous definition had a warehouse with a symbol.
		/// </summary>
		[TypeConverter]
		[Description("Magazyn w systemie handlowym, z którym będą synchronizowane dane. Dokumenty wystawione w programie będą przypisywane do tego magazynu w systemie handlowym. Także niektóre dokumenty magazynowe z tego magazynu będą importowane do programu.")]
		[Browsable(true)]
		public Magazyn Magazyn
		{
			get { return m_magazyn; }
			set { m_magazyn = value; }
		}

		/// <summary>
		/// Stores the baseline that ZmienionoMagazyn compares against; call it before the user
		/// edits, or the comparison has nothing to work with.
		/// </summary>
		public void UstawStaryMagazyn(Magazyn magazyn)
		{
			m_staryMagazyn = magazyn;
		}
		
		/// <summary>
		/// With no baseline stored this always returns false, whatever m_magazyn holds. Otherwise
		/// the result is the negation of Magazyn.Equals between baseline and current value: with
		/// baseline W1 and current W2, it returns true exactly when W1.Equals(W2) is false.
		/// </summary>
		public bool ZmienionoMagazyn()
		{
			return m_staryMagazyn != null && !m_staryMagazyn.Equals(m_magazyn);
		}

		/// <summary>
		/// The constructor creates this group object. UstawWidocznosc, CzyDanePoprawne and both
		/// memento methods dereference it without a check, so it must not be set to null.
		/// </summary>
		UstawieniaSprzedazy m_sprzedaz;

		[DefaultValue(null)]
		[DisplayName("Eksport sprzedaży:")]
		[Description("Parametry określające sposób przesłania i zapisu sprzedaży zarejestrowanej w Subiekcie Sprincie do zewnętrznego systemu handlowego.")]
		public UstawieniaSprzedazy EksportSprzedazy
		{
			get { return m_sprzedaz; }
			set { m_sprzedaz = value; }
		}

		/// <summary>
		/// The constructor creates it. Its Tryb decides which of Zestaw, Grupy or Cechy is visible
		/// and which one CzyDanePoprawne requires.
		/// </summary>
		UstawieniaKontrahentow m_kh;

		/// <summary>
		/// RefreshProperties.All makes the grid read the nested properties again once the group
		/// object is replaced.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Synchronizacja kontrahentów:")]
		[Description("Grupa parametrów decydujących, jaki zakres danych kontrahentów będzie pobierany z systemu handlowego.")]
		[RefreshProperties(RefreshProperties.All)]
		public UstawieniaKontrahentow Kontrahenci
		{
			get { return m_kh; }
			set { m_kh = value; }
		}

		/// <summary>
		/// The constructor creates it. Like the contractor group, it has a mode that governs
		/// visibility and validation.
		/// </summary>
		UstawieniaTowarow m_tw;

		/// <summary>
		/// Replacing the whole goods group refreshes the grid for the same reason as Kontrahenci.
		/// </summary>
		[DefaultValue(null)]
		[DisplayName("Synchronizacja towarów:")]
		[Description("Grupa parametrów decydujących, jaki zakres danych asortymentowych będzie pobierany z systemu handlowego.")]
		[RefreshProperties(RefreshProperties.All)]
		public UstawieniaTowarow Towary
		{
			get { return m_tw; }
			set { m_tw = value; }
		}

		/// <summary>
		/// The constructor creates it. Its property order in the grid comes from
		/// UstawieniaPrzyjecConverter, not from declaration order.
		/// </summary>
		UstawieniaPrzyjec m_przyjecia;


		[DefaultValue(null)]
		[DisplayName("Synchronizacja dokumentów magazynowych:")]
		[Description("Grupa parametrów określających, w jaki sposób  ma przebiegać synchronizacja dokumentów magazynowych do i z systemu handlowego.")]
		public UstawieniaPrzyjec Przyjecia
		{
			get { return m_przyjecia; }
			set { m_przyjecia = value; }
		}

		/// <summary>
		/// The constructor creates it. PoziomGlowny is the only part CzyDanePoprawne looks at.
		/// </summary>
		UstawieniaCennikow m_cenniki;

		[DefaultValue(null)]
		[DisplayName("Synchronizacja cenników:")]
		[Description("Grupa parametrów określająca, jakie ceny sprzedaży mają zostać pobrane z systemu handlowego.")]
		public UstawieniaCennikow Cenniki
		{
			get { return m_cenniki; }
			set { m_cenniki = value; }
		}


		/// <summary>
		/// The constructor creates it. This group has no UstawWidocznosc, so
		/// SyncDefinicja.UstawWidocznosc skips it.
		/// </summary>
		UstawieniaDokumentowKasowych m_dokumentyKasowe;

		[DefaultValue(null)]
		[DisplayName("Dokumenty kasowe:")]
		[Description("Grupa parametrów ustalająca sposób i zakres eksportowania wpłat i wypłat kasowych (KP, KW) dotyczących rozliczania sesji kasjerów.")]
		public UstawieniaDokumentowKasowych DokumentyKasowe
		{
			get { return m_dokumentyKasowe; }
			set { m_dokumentyKasowe = value; }
		}

		/// <summary>
		/// The constructor does not assign it, so it keeps the type's default value until set; both
		/// memento methods assign it directly.
		/// </summary>
		CenaZakupu m_CenaInwentaryzacji;

		[DefaultValue(null)]
		[DisplayName("Cena dla eksportowanych dokumentów poinwentaryzacyjnych:")]
		[TypeConverter]
		[Editor]
		[Description("Parametr ten pozwala ustalić, z jaką ceną eksportowane będą dokumenty przychodu i rozchodu wewnętrznego powstałe w wyniku wykonania inwentaryzacji. Parametr dotyczy ww. dokumentów eksportowanych do systemu handlowego.")]
		public CenaZakupu InwentaryzacjaCena
		{
			get { return m_CenaInwentaryzacji; }
			set { m_CenaInwentaryzacji = value; }
		}

		#endregion


		/// <summary>
		/// Defaults to numeric 0, which is nigdy, so a new definition starts with report deletion
		/// switched off.
		/// </summary>
		UsuwajCzasEnum m_UsuwajRaportyCzas;
		[DefaultValue(null)]
		[DisplayName("Usuwanie raportów synchronizacji:")]
		[Description("Parametr decyduje o automatycznym usuwaniu raportów z synchronizacji starszych niż wskazana liczba dni.")]
		public UsuwajCzasEnum UsuwajRaportyCzas
		{
			get { return m_UsuwajRaportyCzas; }
			set { m_UsuwajRaportyCzas = value; }
		}


        /// <summary>
        /// Values 0 to 4 are the stored choices, each with an EnumName text. Each alias below
        /// shares a numeric value with one of them. A switch can therefore hold only one case label
        /// per value, and Enum.ToString on such a value may return either name.
        /// </summary>
        [TypeConverter(typeof(EnumConverter<UsuwajCzasEnum>))]
        public enum UsuwajCzasEnum
        {
            [EnumName("nie usuwaj nigdy")]
            nigdy = 0,
            [EnumName("1 dzień")]
            dzien = 1,

            [EnumName("7 dni")]
            po7dniach = 2,

            [EnumName("30 dni")]
            po30dniach = 3,

            [EnumName("60 dni")]
            po60dniach = 4,
            // The same values under the other names that the code uses.
            Nigdy = nigdy,
            // Kinds that the code names besides the ones above.
            DweMiesiace = po60dniach,
            Miesiac = po30dniach,
            Tydzien = po7dniach,
            Wczoraj = dzien,
        }


        /// <summary>
        /// Holds an enum value from ParametrySystemu; until assigned, it is that enum's zero value.
        /// </summary>
        ParametrySystemu.KontrolerSynchronizacjiEnum m_kontroler;
        /// <summary>
        /// UstawWidocznosc overwrites the Browsable flag with the opposite of Kreator.
        /// Browsable(true) as written therefore holds only until the first visibility pass.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Kontroler synchronizacji:")]
        [Description("Parametr określa, który program będzie wykorzystywany do zarządzania synchronizacją z systemem zewnętrznym.")]
        [TypeConverter]
        [Browsable(true)] 
        public ParametrySystemu.KontrolerSynchronizacjiEnum KontrolerSynchronizacji
        {
            get { return m_kontroler; }
            set { m_kontroler = value; }
        }


        /// <summary>
        /// m_magazyn backs Magazyn. m_staryMagazyn is only the baseline set by UstawStaryMagazyn,
        /// and neither memento method copies it.
        /// </summary>
        Magazyn m_magazyn;
        Magazyn m_staryMagazyn;
        /// <summary>
        /// Stored in m_wylacznoscMagazynu. BoolConverter lets the grid edit it as a yes/no choice.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName("Wyłączność magazynu dla sklepu:")]
        [Description("Domyślne ustawienie tego parametru (Tak) powoduje, iż każdy magazyn po stronie systemu handlowego może być powiązany z jednym sklepem Subiekta Sprint [Szybkiej Sprzedaży]. Ustawienie parametru na Nie spowoduje, iż podczas synchronizacji w danych magazynu po stronie systemu handlowego nie będą wpisywane dane sklepu Subiekta Sprint [Szybkiej sprzedaży], co umożliwi synchronizowanie danych wielu sklepów z tym magazynem. Ze względu na spójność danych, zdecydowanie zalecamy pozostawienie tego parametru w wartości domyślnej (Tak).")]
        [TypeConverter(typeof(BoolConverter))]
        [Browsable(true)]
        public bool WylacznoscMagazynu
        {
            get { return m_wylacznoscMagazynu; }
            set { m_wylacznoscMagazynu = value; }
        }


        /// <summary>
        /// The instance shared through ZwrocInstancje; once created, it stays referenced by this
        /// static field.
        /// </summary>
        static SyncDefinicja m_instancja;
		/// <summary>
		/// Creates all six nested groups, so every group reference is non-null and starts with its
		/// own defaults: contractor and goods modes POBIERZ_WSZYSTKIE, 14 credit days, automatic PW
		/// on. It does not run UstawWidocznosc; callers get that from ZwrocInstancje or from the
		/// Kreator setter.
		/// </summary>
		public SyncDefinicja()
		{

			m_sprzedaz = new UstawieniaSprzedazy();
			m_kh = new UstawieniaKontrahentow();
			m_cenniki = new UstawieniaCennikow();
			m_tw = new UstawieniaTowarow();
			m_przyjecia = new UstawieniaPrzyjec();
			m_dokumentyKasowe = new UstawieniaDokumentowKasowych();
		}

        /// <summary>
        /// Creates the shared instance on the first call and returns the same object afterwards.
        /// The Browsable flags belong to the type and any instance's setters can change them, so
        /// visibility is recomputed on every call to match the shared instance.
        /// </summary>
        public static SyncDefinicja ZwrocInstancje()
        {
            if (m_instancja == null)
            {
                m_instancja = new SyncDefinicja();
            }
            m_instancja.UstawWidocznosc();
            return m_instancja;
        }

		/// <summary>
		/// Asks the sales, contractor, price-list, goods and stock-document groups to update their
		/// dependent flags, then makes KontrolerSynchronizacji browsable only outside wizard mode.
		/// The method needs the groups built by the constructor.
		/// </summary>
		public void UstawWidocznosc()
		{
			m_sprzedaz.UstawWidocznosc();
			m_kh.UstawWidocznosc();
			m_cenniki.UstawWidocznosc();
			m_tw.UstawWidocznosc();
			m_przyjecia.UstawWidocznosc();
			
			// TypeDescriptor hands back the attribute instance from the type's property metadata.
			// The flag is changed in place through a non-public field named by
			// PolaAtrybutow.Browsable, because BrowsableAttribute has no setter. The change
			// therefore affects the property for the type, not only for this object, and the last
			// instance to run wins.
			BrowsableAttribute ba = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["KontrolerSynchronizacji"].Attributes[typeof(BrowsableAttribute)];
			ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ba, !m_kreator);
		}

        /// <summary>
        /// Dodatkowa weryfikacja poprawnosci danych w obiekcie
        /// </summary>
        public void CzyDanePoprawne()
        {
            // Runs the same checks with no previous definition. The price-list and warehouse rules
            // need one, so they are skipped and only the mode and credit rules apply.
            CzyDanePoprawne(null);
        }

        /// <summary>
        /// Dodatkowa weryfikacja poprawnosci danych w obiekcie
        /// </summary>
        /// <param name="poprzedniaDefinicja">Poprzednia wersja definicji w celu porownania</param>
        public void CzyDanePoprawne(SyncDefinicja poprzedniaDefinicja)
        {
            // A main price list is required only when the previous definition had one with a
            // non-empty name. In that case the new one needs both NazwaCennika and NazwaGT filled
            // in. A definition that never had a main price list may stay without one.
            if (poprzedniaDefinicja != null && poprzedniaDefinicja.Cenniki.PoziomGlowny != null && !String.IsNullOrEmpty(poprzedniaDefinicja.Cenniki.PoziomGlowny.NazwaCennika))
            {
                if (m_cenniki.PoziomGlowny == null || String.IsNullOrEmpty(m_cenniki.PoziomGlowny.NazwaCennika)
                    || String.IsNullOrEmpty(m_cenniki.PoziomGlowny.NazwaGT))
                    throw new Exception("Należy ustawić cennik główny.");
            }

            //Magazyn
            if (poprzedniaDefinicja != null && poprzedniaDefinicja.Magazyn != null && !String.IsNullOrEmpty(poprzedniaDefinicja.Magazyn.Symbol))
            {
                // The warehouse follows the same pattern: once the previous definition had a
                // warehouse with a symbol, the new one may not drop it.
                if (m_magazyn == null || String.IsNullOrEmpty(m_magazyn.Symbol))
                {
                    throw new Exception("Należy ustawić magazyn.");
                }
            }

            //Kontrahenci, Towary
            if (m_kh.Tryb == UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.POBIERZ_Z_ZESTAWU
                && String.IsNullOrEmpty(m_kh.Zestaw))
                throw new Exception("Należy wybrać zestaw kontrahentów do synchronizacji.");

            // Each selective mode needs its own input: a set name for POBIERZ_Z_ZESTAWU, and at
            // least one group or feature for the list modes, where a null list counts as empty.
            // Checks run in order and the first failure throws, so only one message reaches the
            // user per call.
            if (m_kh.Tryb == UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.POBIERZ_Z_WYBRANYCH_GRUP
                && (m_kh.Grupy == null || m_kh.Grupy.Count == 0))
                throw new Exception("Należy wybrać przynajmniej jedną grupę (może to być również \"(brak grupy)\") kontrahentów" +
                    " do synchronizacji.");

            if (m_kh.Tryb == UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.POBIERZ_Z_WYBRANYMI_CECHAMI
                && (m_kh.Cechy == null || m_kh.Cechy.Count == 0))
                throw new Exception("Należy wybrać przynajmniej jedną cechę kontrahentów" +
                    " do synchronizacji.");

            // The goods rules mirror the contractor rules one for one; Parametr on the goods group
            // depends on the same guarantees.
            if (m_tw.Tryb == UstawieniaTowarow.UstawieniaSyncTowarowEnum.POBIERZ_Z_ZESTAWU
                && String.IsNullOrEmpty(m_tw.Zestaw))
                throw new Exception("Należy wybrać zestaw towarów do synchronizacji.");

            if (m_tw.Tryb == UstawieniaTowarow.UstawieniaSyncTowarowEnum.POBIERZ_Z_WYBRANYCH_GRUP
                && (m_tw.Grupy == null || m_tw.Grupy.Count == 0))
                throw new Exception("Należy wybrać przynajmniej jedną grupę (może to być również \"(brak grupy)\") towarów" +
                    " do synchronizacji.");

            if (m_tw.Tryb == UstawieniaTowarow.UstawieniaSyncTowarowEnum.POBIERZ_Z_WYBRANYMI_CECHAMI
                && (m_tw.Cechy == null || m_tw.Cechy.Count == 0))
                throw new Exception("Należy wybrać przynajmniej jedną cechę towarów" +
                    " do synchronizacji.");

            //Ustawienia sprzedaży
            if (m_sprzedaz.KredytKupieckiTermin == UstawieniaSprzedazy.KredytKupieckiEnum.FORMA_POWIAZANA && m_sprzedaz.KredytKupieckiForma == null)
                throw new Exception("Należy ustawić termin płatności kredytem kupieckim.");
            // For example, LICZBA_DNI with KredytKupieckiDni 0 or -3 throws, while 14, the
            // default, passes. FORMA_POWIAZANA needs KredytKupieckiForma and ignores the day
            // count. The alias Inny (4) matches neither branch and passes both checks.
            if (m_sprzedaz.KredytKupieckiTermin == UstawieniaSprzedazy.KredytKupieckiEnum.LICZBA_DNI
                && m_sprzedaz.KredytKupieckiDni <= 0)
                throw new Exception("Liczba dni powinna być większa od 0.");
        }

        /// <summary>
        /// Builds the memento as a new SyncDefinicja, so its groups start from constructor
        /// defaults, then copies the values assigned below. Only those values survive a copy and
        /// restore; Magazyn, Kreator and FakturaDetaliczna, for example, keep the new instance's
        /// values. A new setting needs a line here and a matching line in WczytajKopie.
        /// </summary>
        public object UtworzKopie()
		{
			SyncDefinicja result = new SyncDefinicja();
			// The Cenniki getter and the m_cenniki field reach the same group object, so either
			// form writes into the copy.
			result.Cenniki.CennikiPromocyjne = m_cenniki.CennikiPromocyjne;
			result.m_cenniki.PoziomGlowny = m_cenniki.PoziomGlowny;

            // Assigning Tryb goes through its setter, which runs UstawWidocznosc. Making a copy
            // therefore also sets the type-wide visibility flags to this definition's mode.
            result.m_tw.Tryb = m_tw.Tryb;
			result.m_tw.Zestaw = m_tw.Zestaw;
			// Lists are assigned by reference, so the copy and this definition share the same
			// Grupy and Cechy lists. Adding or removing items in one shows in the other; only
			// assigning a new list separates them.
			result.m_tw.Grupy = m_tw.Grupy;
            result.m_tw.Cechy = m_tw.Cechy;

            result.m_kh.Cechy = m_kh.Cechy;

            result.m_kh.Grupy = m_kh.Grupy;
            result.m_kh.Tryb = m_kh.Tryb;
            result.m_kh.Zestaw = m_kh.Zestaw;

			// Stock-document settings are copied field by field, not by sharing the group object,
			// so later edits to this group's plain values do not reach the copy.
			result.m_przyjecia.CenaPZ = m_przyjecia.CenaPZ;

			result.m_przyjecia.MM = m_przyjecia.MM;
			result.m_przyjecia.PZ = m_przyjecia.PZ;
            result.m_przyjecia.PW = m_przyjecia.PW;
			result.m_przyjecia.RW = m_przyjecia.RW;
			result.m_przyjecia.PZa = m_przyjecia.PZa;
			result.m_przyjecia.WZa = m_przyjecia.WZa;
            result.m_przyjecia.PWRWWZaWystawionePo = m_przyjecia.PWRWWZaWystawionePo;
			result.m_przyjecia.PZv = m_przyjecia.PZv;
            result.m_przyjecia.ImportKorektPrzyjeciaZewnetrznego = m_przyjecia.ImportKorektPrzyjeciaZewnetrznego;

			result.m_CenaInwentaryzacji = m_CenaInwentaryzacji;

			// GrupujParagony and KredytKupieckiTermin below are also set through setters that
			// refresh the sales group's visibility flags.
			result.m_sprzedaz.Bon = m_sprzedaz.Bon;
			result.m_sprzedaz.CenaPW = m_sprzedaz.CenaPW;
			result.m_sprzedaz.CentrumAutoryzacjiKarta = m_sprzedaz.CentrumAutoryzacjiKarta;
			result.m_sprzedaz.CentrumRatalneBON = m_sprzedaz.CentrumRatalneBON;
			result.m_sprzedaz.GrupujParagony = m_sprzedaz.GrupujParagony; 
			result.m_sprzedaz.OpcjeGrupowania = m_sprzedaz.OpcjeGrupowania;

			result.m_dokumentyKasowe.EksportRozliczenKasowych = m_dokumentyKasowe.EksportRozliczenKasowych;

			result.m_sprzedaz.OpcjeGrupowania = m_sprzedaz.OpcjeGrupowania;

			// The warehouse-exclusivity flag comes after the group fields; the order of these
			// plain field assignments does not matter.
			result.m_wylacznoscMagazynu = m_wylacznoscMagazynu;
			result.m_przyjecia.AutomatyczneZatwierdzanieDokumentow = m_przyjecia.AutomatyczneZatwierdzanieDokumentow;
			result.m_sprzedaz.KredytKupieckiTermin = m_sprzedaz.KredytKupieckiTermin;
			result.m_sprzedaz.KredytKupieckiForma = m_sprzedaz.KredytKupieckiForma;
			result.m_sprzedaz.KredytKupieckiDni = m_sprzedaz.KredytKupieckiDni;
			result.m_sprzedaz.GenerujAutomatyczniePW = m_sprzedaz.GenerujAutomatyczniePW;
			result.m_tw.Zdjecia = m_tw.Zdjecia;
			result.m_dokumentyKasowe.DataPoczatkowaDokumentyKasowe = m_dokumentyKasowe.DataPoczatkowaDokumentyKasowe;
			// The report-deletion period and the sync controller finish the copy.
			result.m_UsuwajRaportyCzas = m_UsuwajRaportyCzas;
			result.m_kontroler = m_kontroler;
			return result;
		}
		/// <summary>
		/// Reverses UtworzKopie by writing the memento's values into this object's existing groups
		/// instead of replacing them, so outside references to those groups stay valid. An argument
		/// of another type fails at the cast with InvalidCastException, and null fails at the first
		/// member access.
		/// </summary>
		public void WczytajKopie(object kopia)
		{
			SyncDefinicja memento = ((SyncDefinicja)kopia);

			m_cenniki.CennikiPromocyjne = memento.Cenniki.CennikiPromocyjne;
			m_cenniki.PoziomGlowny = memento.Cenniki.PoziomGlowny;

			// The Tryb setters run here as well, so after a restore the visibility flags follow
			// the restored modes.
			m_tw.Tryb = memento.m_tw.Tryb;
			m_tw.Zestaw = memento.m_tw.Zestaw;
			m_tw.Grupy = memento.m_tw.Grupy;
            m_tw.Cechy = memento.m_tw.Cechy;

            // The contractor lists are taken by reference from the memento, so this definition and
            // the memento share them afterwards.
            m_kh.Cechy = memento.m_kh.Cechy;
            m_kh.Grupy = memento.m_kh.Grupy;
            m_kh.Tryb = memento.m_kh.Tryb;
			m_kh.Zestaw = memento.m_kh.Zestaw;
			
			// The stock-document values come back in the same set UtworzKopie copied out,
			// ImportKorektPrzyjeciaZewnetrznego included.
			m_przyjecia.CenaPZ = memento.m_przyjecia.CenaPZ;

			m_przyjecia.MM = memento.m_przyjecia.MM;
			m_przyjecia.PZ = memento.m_przyjecia.PZ;
			m_przyjecia.PW = memento.m_przyjecia.PW;
			m_przyjecia.RW = memento.m_przyjecia.RW;
			m_przyjecia.PZa = memento.m_przyjecia.PZa;
			m_przyjecia.WZa = memento.m_przyjecia.WZa;
			m_przyjecia.PWRWWZaWystawionePo = memento.m_przyjecia.PWRWWZaWystawionePo;
            m_przyjecia.ImportKorektPrzyjeciaZewnetrznego = memento.m_przyjecia.ImportKorektPrzyjeciaZewnetrznego;
            m_przyjecia.PZv = memento.m_przyjecia.PZv;

			m_CenaInwentaryzacji = memento.m_CenaInwentaryzacji;

			// GrupujParagony goes through its setter and so shows or hides OpcjeGrupowania to
			// match the restored value.
			m_sprzedaz.Bon = memento.m_sprzedaz.Bon;
			m_sprzedaz.CenaPW = memento.m_sprzedaz.CenaPW;
			m_sprzedaz.CentrumAutoryzacjiKarta = memento.m_sprzedaz.CentrumAutoryzacjiKarta;
			m_sprzedaz.CentrumRatalneBON = memento.m_sprzedaz.CentrumRatalneBON;
			m_sprzedaz.GrupujParagony = memento.m_sprzedaz.GrupujParagony;
			m_sprzedaz.OpcjeGrupowania = memento.m_sprzedaz.OpcjeGrupowania;

			m_dokumentyKasowe.EksportRozliczenKasowych = memento.m_dokumentyKasowe.EksportRozliczenKasowych;

			m_sprzedaz.OpcjeGrupowania = memento.m_sprzedaz.OpcjeGrupowania;

            // KredytKupieckiTermin, assigned a few lines below, also refreshes visibility,
            // choosing between the term field and the day count.
            m_wylacznoscMagazynu = memento.m_wylacznoscMagazynu;
			m_przyjecia.AutomatyczneZatwierdzanieDokumentow = memento.m_przyjecia.AutomatyczneZatwierdzanieDokumentow;
			m_sprzedaz.KredytKupieckiTermin = memento.m_sprzedaz.KredytKupieckiTermin;
			m_sprzedaz.KredytKupieckiForma = memento.m_sprzedaz.KredytKupieckiForma;
			m_sprzedaz.KredytKupieckiDni = memento.m_sprzedaz.KredytKupieckiDni;
			m_sprzedaz.GenerujAutomatyczniePW = memento.m_sprzedaz.GenerujAutomatyczniePW;
			m_tw.Zdjecia = memento.m_tw.Zdjecia;
			m_dokumentyKasowe.DataPoczatkowaDokumentyKasowe = memento.m_dokumentyKasowe.DataPoczatkowaDokumentyKasowe;
			m_UsuwajRaportyCzas = memento.m_UsuwajRaportyCzas;
			m_kontroler = memento.m_kontroler;
        }

		/// <summary>
		/// Ustawienia cennikowe
		/// </summary>
		[Serializable]
		[TypeConverter(typeof(PustyExpandableObjectConverter))]
		public class UstawieniaCennikow
		{
			/// <summary>
			/// m_poziomCenDlaGlownego backs PoziomGlowny and starts null. m_cennikiPromocyjne
			/// starts false.
			/// </summary>
			PoziomCen m_poziomCenDlaGlownego;
			bool m_cennikiPromocyjne;

			/// <summary>
			/// CzyDanePoprawne reads this through Cenniki.PoziomGlowny and may require both its
			/// NazwaCennika and its NazwaGT.
			/// </summary>
			[DefaultValue(null)]
			[DisplayName("Główny cennik systemu:")]
			[TypeConverter]
			[Browsable(true)]
			[Description("Parametr pozwala wybrać, który z pobranych cenników ma być głównym w systemie. Cennik główny odpowiada za podpowiadanie domyślnych cen na stanowiskach sprzedaży.")]
			public PoziomCen PoziomGlowny
			{
				get
				{
					return m_poziomCenDlaGlownego;
				}
				set
				{
					m_poziomCenDlaGlownego = value;
				}
			}



			/// <summary>
			/// The grid hides this property, but both memento methods still copy it.
			/// </summary>
			[DefaultValue(null)]
			[DisplayName("Cenniki promocyjne:")]
			[TypeConverter(typeof(BoolConverter))]
			[Browsable(false)]
			[Description("Parametr odpowiada za uwzględnianie w programie zdefiniowanych w systemie handlowym promocji.")]
			public bool CennikiPromocyjne
			{
				get
				{
					return m_cennikiPromocyjne;
				}
				set
				{
					m_cennikiPromocyjne = value;
				}
			}

			/// <summary>
			/// Empty; it exists so SyncDefinicja.UstawWidocznosc can call every group the same way.
			/// </summary>
			internal void UstawWidocznosc()
			{
			}
		}

		/// <summary>
		/// Ustawienia kontrahentów
		/// </summary>
		[Serializable]
		[TypeConverter(typeof(PustyExpandableObjectConverter))]
		public class UstawieniaKontrahentow
		{
			/// <summary>
			/// The named modes start at 1, so a value of 0 matches none of them; the constructor
			/// sets POBIERZ_WSZYSTKIE. Automatyczni (6), Nic (10) and Reczni (11) have no display
			/// text, and Parametr returns null for them through its default branch.
			/// </summary>
			[TypeConverter(typeof(EnumConverter<UstawieniaSyncKontrahentowEnum>))]
			public enum UstawieniaSyncKontrahentowEnum
			{
				[EnumName("pobierz wszystkich aktywnych")]
				POBIERZ_WSZYSTKIE = 1, 
				[EnumName("pobierz z wybranych grup")]
				POBIERZ_Z_WYBRANYCH_GRUP = 2, 
				[EnumName("pobierz z wybranymi cechami")]
				POBIERZ_Z_WYBRANYMI_CECHAMI = 3, 
				[EnumName("pobierz z zestawu")]
				POBIERZ_Z_ZESTAWU = 4,
				// Kinds that the code names besides the ones above.
				Aktywni = POBIERZ_WSZYSTKIE,
				Automatyczni = 6,
				Cechy = POBIERZ_Z_WYBRANYMI_CECHAMI,
				Grupa = POBIERZ_Z_WYBRANYCH_GRUP,
				Grupy = POBIERZ_Z_WYBRANYCH_GRUP,
				Nic = 10,
				Reczni = 11,
				Wszystko = POBIERZ_WSZYSTKIE,
				WybraneCechy = POBIERZ_Z_WYBRANYMI_CECHAMI,
				WybraneGrupy = POBIERZ_Z_WYBRANYCH_GRUP,
				Zestaw = POBIERZ_Z_ZESTAWU,
} 

			/// <summary>
			/// The mode that Parametr, UstawWidocznosc and CzyDanePoprawne all read.
			/// </summary>
			UstawieniaSyncKontrahentowEnum m_tryb;

			/// <summary>
			/// Dodatkowy warunek definiujący synchronizację
			/// </summary>
			List<CechaKontrahenta> m_cechy;
			/// <summary>
			/// Dodatkowy warunek definiujący synchronizację
			/// </summary>
			List<GrupaKontrahenta> m_grupy;
			/// <summary>
			/// Dodatkowy warunek definiujący synchronizację
			/// </summary>
			string m_zestaw;


			/// <summary>
			/// The setter recomputes which of Zestaw, Grupy and Cechy are visible, and
			/// RefreshProperties.All makes the grid redraw so the matching field appears straight
			/// away.
			/// </summary>
			[Browsable(true), RefreshProperties(RefreshProperties.All)]
			[DisplayName("Zbiór kontrahentów:")]
			[Description("Parametr pozwalający wybrać, jaki zbiór kontrahentów zostanie zaimportowany. Zalecane ustawienie to pobieranie wszystkich aktywnych, ale można także wskazać tylko kontrahentów ze wskazanych grup, posiadających wybrane cechy lub z wybranego zestawu.")]
			public UstawieniaSyncKontrahentowEnum Tryb
			{
				get { return m_tryb; }
				set
				{
					m_tryb = value;
					UstawWidocznosc();
				}
			}

			/// <summary>
			/// Used only in POBIERZ_Z_ZESTAWU mode. There Parametr returns it as it is, and
			/// CzyDanePoprawne rejects null or empty.
			/// </summary>
			[DefaultValue(null)]
			[DisplayName("Zestaw:")]
			[TypeConverter]
			[Browsable(true)]
			[Description("Należy wskazać własny zestaw z danymi kontrahentów.")]
			public string Zestaw
			{
				get { return m_zestaw; }
				set { m_zestaw = value; }
			}

			/// <summary>
			/// Starts null. CzyDanePoprawne treats null like an empty list, and Parametr needs at
			/// least one item when the mode is POBIERZ_Z_WYBRANYCH_GRUP.
			/// </summary>
			[Browsable(true)]
			[TypeConverter]
			[DisplayName("Grupy:")]
			[Editor]
			[Description("Zostaną zsynchronizowani kontrahenci należący do wskazanych grup. Można wybrać wiele grup.")]
			public List<GrupaKontrahenta> Grupy
			{
				get { return m_grupy; }
				set { m_grupy = value; }
			}

			/// <summary>
			/// Starts null and has the same requirements as Grupy, but for
			/// POBIERZ_Z_WYBRANYMI_CECHAMI.
			/// </summary>
			[Browsable(true)]
			[DisplayName("Cechy:")]
			[TypeConverter]
			[Editor]
			[Description("Zostaną zsynchronizowani kontrahenci posiadający określone cechy. Można wybrać wiele cech.")]
			public List<CechaKontrahenta> Cechy
			{
				get { return m_cechy; }
				set { m_cechy = value; }
			}



			/// <summary>
			/// Turns the current mode into the selection filter text: empty for all contractors,
			/// comma-separated Ids for groups or features, the set name for a set, and null for any
			/// other value. For example, groups with Ids 3 and 7 build "3,7," and removing the
			/// trailing comma leaves "3,7".
			/// </summary>
			[Browsable(false)]
			public string Parametr
			{
				get
				{
					switch (m_tryb)
					{
						case UstawieniaSyncKontrahentowEnum.POBIERZ_WSZYSTKIE:
							return string.Empty;
						case UstawieniaSyncKontrahentowEnum.POBIERZ_Z_WYBRANYCH_GRUP:
							StringBuilder s = new StringBuilder();
							// The list must be non-null and hold at least one item. A null list
							// throws when enumerated, and an empty one leaves the builder at
							// length 0, so Remove(-1, 1) throws ArgumentOutOfRangeException.
							// CzyDanePoprawne rejects both cases for this mode.
							foreach (GrupaKontrahenta gk in m_grupy)
							{
								s.Append(gk.Id);
								s.Append(',');
							}
							return s.Remove(s.Length - 1, 1).ToString();
						case UstawieniaSyncKontrahentowEnum.POBIERZ_Z_WYBRANYMI_CECHAMI:
							StringBuilder r = new StringBuilder();
							// Same shape and same precondition as the group branch, built from the
							// feature Ids.
							foreach (CechaKontrahenta gk in m_cechy)
							{
								r.Append(gk.Id);
								r.Append(',');
							}
							return r.Remove(r.Length - 1, 1).ToString();
						case UstawieniaSyncKontrahentowEnum.POBIERZ_Z_ZESTAWU:
							return m_zestaw;
						// Reached by the values without display text, such as Nic or Reczni, and
						// by 0.
						default:
							return null;
					}
				}
			}

			/// <summary>
			/// For each of the three selective modes, exactly one of Zestaw, Cechy and Grupy is
			/// visible; for POBIERZ_WSZYSTKIE or any other value, all three are hidden. The flags
			/// change on the type through the same reflection as in SyncDefinicja.UstawWidocznosc.
			/// </summary>
			public void UstawWidocznosc()
			{
				BrowsableAttribute ba = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Zestaw"].Attributes[typeof(BrowsableAttribute)];
				ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ba, m_tryb == UstawieniaSyncKontrahentowEnum.POBIERZ_Z_ZESTAWU);

				ba = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Cechy"].Attributes[typeof(BrowsableAttribute)];
				ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ba, m_tryb == UstawieniaSyncKontrahentowEnum.POBIERZ_Z_WYBRANYMI_CECHAMI);


				ba = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Grupy"].Attributes[typeof(BrowsableAttribute)];
				ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ba, m_tryb == UstawieniaSyncKontrahentowEnum.POBIERZ_Z_WYBRANYCH_GRUP);


			}

			/// <summary>
			/// Sets the field directly, not through the setter, so construction does not touch the
			/// visibility flags.
			/// </summary>
			public UstawieniaKontrahentow()
			{
				m_tryb = UstawieniaSyncKontrahentowEnum.POBIERZ_WSZYSTKIE;
			}
		}

		/// <summary>
		/// ustawienia towarowe
		/// </summary>
		[Serializable]
		[TypeConverter(typeof(PustyExpandableObjectConverter))]
		public class UstawieniaTowarow
		{
			/// <summary>
			/// The named modes match the contractor values 1 to 4. Of the aliases, only jeden (11)
			/// has a value of its own; it has no display text and Parametr returns null for it.
			/// </summary>
			[TypeConverter(typeof(EnumConverter<UstawieniaSyncTowarowEnum>))]
			public enum UstawieniaSyncTowarowEnum
			{
				[EnumName("pobierz wszystkie aktywne")]
				POBIERZ_WSZYSTKIE = 1, 
				[EnumName("pobierz z wybranych grup")]
				POBIERZ_Z_WYBRANYCH_GRUP = 2, 
				[EnumName("pobierz z wybranymi cechami")]
				POBIERZ_Z_WYBRANYMI_CECHAMI = 3, 
				[EnumName("pobierz z zestawu")]
				POBIERZ_Z_ZESTAWU = 4,
				// Kinds that the code names besides the ones above.
				Aktywne = POBIERZ_WSZYSTKIE,
				Cechy = POBIERZ_Z_WYBRANYMI_CECHAMI,
				Grupa = POBIERZ_Z_WYBRANYCH_GRUP,
				Grupowanie = POBIERZ_Z_WYBRANYCH_GRUP,
				Grupy = POBIERZ_Z_WYBRANYCH_GRUP,
				Zestaw = POBIERZ_Z_ZESTAWU,
				jeden = 11,
				lista_atrybuty = POBIERZ_Z_WYBRANYMI_CECHAMI,
				lista_grupy = POBIERZ_Z_WYBRANYCH_GRUP,
				wszystkie = POBIERZ_WSZYSTKIE,
} 

			/// <summary>
			/// The goods mode; it drives Parametr, UstawWidocznosc and the goods checks in
			/// CzyDanePoprawne.
			/// </summary>
			UstawieniaSyncTowarowEnum m_tryb;

			/// <summary>
			/// dodatkowy warunek definiujący synchronizację
			/// </summary>
			List<CechaTowaru> m_cechy;
			/// <summary>
			/// dodatkowy warunek definiujący synchronizację
			/// </summary>
			List<GrupaTowaru> m_grupy;
			/// <summary>
			/// dodatkowy warunek definiujący synchronizację
			/// </summary>
			string m_zestaw;
			/// <summary>
			/// Starts false, so by default photos are not part of the goods data.
			/// </summary>
			bool m_zdjecia;


			/// <summary>
			/// As with contractors, the setter refreshes visibility and RefreshProperties.All
			/// redraws the grid.
			/// </summary>
			[Browsable(true), RefreshProperties(RefreshProperties.All)]
			[DisplayName("Zbiór asortymentu:")]
			[Description("Parametr pozwalający wybrać, jaki zbiór asortymentu zostanie zaimportowany. Zalecane ustawienie to pobieranie wszystkich aktywnych, ale można także wskazać tylko asortyment ze wskazanych grup, posiadających wybrane cechy lub z wybranego zestawu.")]
			public UstawieniaSyncTowarowEnum Tryb
			{
				get { return m_tryb; }
				set
				{
					m_tryb = value;
					UstawWidocznosc();
				}
			}

			/// <summary>
			/// Used only in POBIERZ_Z_ZESTAWU mode, where Parametr returns it unchanged.
			/// </summary>
			[DefaultValue(null)]
			[DisplayName("Zestaw:")]
			[TypeConverter]
			[Browsable(true)]
			[Description("Należy wskazać własny zestaw z danymi towarów.")]
			public string Zestaw
			{
				get { return m_zestaw; }
				set { m_zestaw = value; }
			}

			/// <summary>
			/// Starts null; CzyDanePoprawne requires at least one entry in group mode.
			/// </summary>
			[Browsable(true)]
			[TypeConverter]
			[DisplayName("Grupy:")]
			[Editor]
			[Description("Zostaną zsynchronizowane towary należące do wskazanych grup. Można wybrać wiele grup.")]
			public List<GrupaTowaru> Grupy
			{
				get { return m_grupy; }
				set { m_grupy = value; }
			}

			[Browsable(true)]
			[DisplayName("Cechy:")]
			[TypeConverter]
			[Editor]
			[Description("Zostaną zsynchronizowane towary posiadające określone cechy. Można wybrać wiele cech.")]
			public List<CechaTowaru> Cechy
			{
				get { return m_cechy; }
				set { m_cechy = value; }
			}

			/// <summary>
			/// Same conversion as the contractor Parametr. The feature case comes before the group
			/// case, which has no effect because each case handles a different value. For example,
			/// features with Ids 5 and 9 give "5,9".
			/// </summary>
			[Browsable(false)]
			public string Parametr
			{
				get
				{
					switch (m_tryb)
					{
                        case UstawieniaSyncTowarowEnum.POBIERZ_WSZYSTKIE:
							return string.Empty;
                        case UstawieniaSyncTowarowEnum.POBIERZ_Z_WYBRANYMI_CECHAMI:
                            StringBuilder r = new StringBuilder();
                            // The list must be non-null and non-empty, for the same reason as in
                            // the contractor version: an empty builder makes Remove(-1, 1) throw.
                            foreach (CechaTowaru ct in m_cechy)
                            {
                                r.Append(ct.Id);
                                r.Append(',');
                            }
                            return r.Remove(r.Length - 1, 1).ToString();

                        case UstawieniaSyncTowarowEnum.POBIERZ_Z_WYBRANYCH_GRUP:
                            StringBuilder s = new StringBuilder();
                            foreach (GrupaTowaru gt in m_grupy)
                            {
                                s.Append(gt.Id);
                                s.Append(',');
                            }
                            return s.Remove(s.Length - 1, 1).ToString();

                        case UstawieniaSyncTowarowEnum.POBIERZ_Z_ZESTAWU:
							return m_zestaw;

						default:
                            return null;
					}
				}
			}

			/// <summary>
			/// Copied by both memento methods; it does not affect visibility.
			/// </summary>
			[Browsable(true)]
			[DisplayName("Pobieranie zdjęć:")]
			[TypeConverter(typeof(BoolConverter))]
			[Editor]
			[Description("Parametr decyduje, czy wraz z danymi asortymentu mają zostać pobrane ich zdjęcia. W przypadku pobrania w zależności od liczby i jakości zdjęć proces pobierania danych może się znacząco wydłużyć.")]
			public bool Zdjecia
			{
				get { return m_zdjecia; }
				set { m_zdjecia = value; }
			}
			/// <summary>
			/// Mirrors the contractor version: the one field for the selective mode is shown and
			/// the other two are hidden.
			/// </summary>
			public void UstawWidocznosc()
			{
				BrowsableAttribute ba = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Zestaw"].Attributes[typeof(BrowsableAttribute)];
				ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ba, m_tryb == UstawieniaSyncTowarowEnum.POBIERZ_Z_ZESTAWU);

				ba = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Cechy"].Attributes[typeof(BrowsableAttribute)];
				ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ba, m_tryb == UstawieniaSyncTowarowEnum.POBIERZ_Z_WYBRANYMI_CECHAMI);

				ba = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["Grupy"].Attributes[typeof(BrowsableAttribute)];
				ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ba, m_tryb == UstawieniaSyncTowarowEnum.POBIERZ_Z_WYBRANYCH_GRUP);

				
			}

			/// <summary>
			/// Assigns the field directly, so no visibility pass runs during construction.
			/// </summary>
			public UstawieniaTowarow()
			{
				m_tryb = UstawieniaSyncTowarowEnum.POBIERZ_WSZYSTKIE;
			}
		}

		/// <summary>
		/// Ustawienia synchronizacji dokumentow magazynowych
		/// </summary>
		[Serializable]
		[TypeConverter(typeof(UstawieniaPrzyjecConverter))]
		public class UstawieniaPrzyjec
		{
            /// <summary>
            /// Nie is 0, so new settings start without automatic approval.
            /// </summary>
            [TypeConverter(typeof(EnumConverter<AutomatyczneZatwierdzanie>))]
            public enum AutomatyczneZatwierdzanie
            { 
                [EnumName("nie")]
                Nie = 0,
                [EnumName("tak")]
                Tak = 1,
            }

            /// <summary>
            /// This enum has no TypeConverter of its own; the property that uses it names
            /// EnumConverter&lt;ImportKorektPZ&gt;. NieImportuj (0) is the default, and
            /// ImportujPozycjeUjemne (2) has no display text.
            /// </summary>
            public enum ImportKorektPZ
            {
                [EnumName("Nie importuj")]
                NieImportuj = 0,
                [EnumName("Pozycje przychodujące jako PW")]
                PozycjeDodatnieJakoPW = 1,
                // Kinds that the code names besides the ones above.
                ImportujPozycjeUjemne = 2,
            }
			/// <summary>
			/// All flags start false, the date starts at DateTime.MinValue and the enums start at
			/// 0. A new group therefore imports no document type until configured.
			/// </summary>
			AutomatyczneZatwierdzanie m_automatyczneZatwierdzanieDokumentow;
			bool m_PZa;
			bool m_PZ;
			bool m_PZv;
			bool m_PW;
			bool m_RW;
			bool m_WZa;
			bool m_MM;
			DateTime m_PWRWWZaWystawionePo;
			ImportKorektPZ m_importKorektPz;
			CenaZakupu m_cenaPZ;

			/// <summary>
			/// Each import flag below is a plain stored bool with no side effects; BoolConverter
			/// lets the grid edit it as a yes/no choice.
			/// </summary>
			[Browsable(true)]
			[TypeConverter(typeof(BoolConverter))]
			[DefaultValue(null)]
			[DisplayName("Import przyjęć zewnętrznych zwykłych (PZ):")]
			[Description("Parametr decydujący, czy dokumenty przyjęć zewnętrznych (PZ) zostaną zaimportowane do programu z systemu handlowego. Gdy wybrano pobieranie tych dokumentów, zostaną one zapisane, jako niezatwierdzone bądź zatwierdzone w zależności od ustawienia parametru \"Automatyczne zatwierdzanie dokumentów magazynowych\".")]
			public bool PZ
			{
				get { return m_PZ; }
				set { m_PZ = value; }
			}

			[Browsable(true)]
			[TypeConverter(typeof(BoolConverter))]
			[DefaultValue(null)]
			[DisplayName("Import przyjęć zewnętrznych z VAT (vPZ):")]
			[Description("Parametr decydujący, czy dokumenty przyjęć zewnętrznych z VAT (vPZ) zostaną zaimportowane do programu z systemu handlowego. Gdy wybrano pobieranie tych dokumentów, zostaną one zapisane jako niezatwierdzone, czyli należy je ręcznie zatwierdzić, aby wpłynęły na stan magazynowy.")]
			public bool PZv
			{
				get { return m_PZv; }
				set { m_PZv = value; }
			}

			[Browsable(true)]
			[TypeConverter(typeof(BoolConverter))]
			[DefaultValue(null)]
			[DisplayName("Import automatycznych przyjęć zewnętrznych (aPZ):")]
			[Description("Parametr decydujący, czy dokumenty automatycznych przyjęć zewnętrznych (aPZ) zostaną zaimportowane do programu z systemu handlowego. Dokumenty tego typu powstają w systemie handlowym wraz z zapisem dokumentów handlowych przychodujących stan towaru (np. wraz z fakturą zakupu). Gdy wybrano pobieranie tych dokumentów, zostaną one zapisane od razu jako zatwierdzone, czyli wpłyną na stan magazynowy w programie.")]
			public bool PZa
			{
				get { return m_PZa; }
				set { m_PZa = value; }
			}

			[Browsable(true)]
			[TypeConverter(typeof(BoolConverter))]
			[DefaultValue(null)]
			[DisplayName("Import przesunięć międzymagazynowych (MM):")]
			[Description("Parametr decydujący, czy dokumenty przesunięć międzymagazynowych wprowadzających (przychodzące) oraz wyprowadzających (wychodzące) towary mają być importowane z systemu handlowego. Pobierane dokumenty wychodzące zostaną zapisane od razu jako zatwierdzone, czyli wpłyną na stan magazynowy w programie. Natomiast MMki przychodzące nie będą zatwierdzone – aby wpływały na stan magazynowy, muszą zostać zatwierdzone.")]
			public bool MM
			{
				get { return m_MM; }
				set { m_MM = value; }
			}

			[Browsable(true)]
			[TypeConverter(typeof(BoolConverter))]
			[DefaultValue(null)]
			[DisplayName("Import przyjęć wewnętrznych (PW):")]
			[Description("Parametr decydujący, czy dokumenty przychodów wewnętrznych (PW) zostaną zaimportowane do programu z systemu handlowego. Gdy wybrano pobieranie tych dokumentów, zostaną one zapisane od razu jako zatwierdzone, czyli wpłyną na stan magazynowy w programie.")]
			public bool PW
			{
				get { return m_PW; }
				set { m_PW = value; }
			}

			[Browsable(true)]
			[TypeConverter(typeof(BoolConverter))]
			[DefaultValue(null)]
			[DisplayName("Import rozchodów wewnętrznych (RW):")]
			[Description("Parametr decydujący, czy dokumenty rozchodów wewnętrznych (RW) zostaną zaimportowane do programu z systemu handlowego. Gdy wybrano pobieranie tych dokumentów, zostaną one zapisane od razu jako zatwierdzone, czyli wpłyną na stan magazynowy w programie.")]
			public bool RW
			{
				get { return m_RW; }
				set { m_RW = value; }
			}

			[Browsable(true)]
			[TypeConverter(typeof(BoolConverter))]
			[DefaultValue(null)]
			[DisplayName("Import automatycznych wydań magazynowych (aWZ):")]
			[Description("Parametr decydujący, czy dokumenty automatycznych wydań zewnętrznych (aWZ) zostaną zaimportowane do programu z systemu handlowego. W czasie importu pobierane są wyłącznie automatyczne wydania wygenerowane poprzez korekty faktur zakupu (powstają dla  zwracanych pozycji asortymentowych). Gdy wybrano pobieranie tych dokumentów, zostaną one zapisane od razu jako zatwierdzone, czyli wpłyną na stan magazynowy w programie.")]
			public bool WZa
			{
				get { return m_WZa; }
				set { m_WZa = value; }
			}

			/// <summary>
			/// Cut-off date for several imported document types. Until set, it holds
			/// DateTime.MinValue.
			/// </summary>
			[Browsable(true)]
			[DefaultValue(null)]
			[DisplayName("Import PW, RW, aWZ, aPZ, ZPZ młodszych niż:")]
			[Description("Data tego parametru określa, które dokumenty wydań, przyjęć, korekt wydań zewnętrznych i wewnętrznych będą importowane do programu z systemu handlowego. Przed rozpoczęciem współpracy z systemem handlowym należy ustalić w nim rzeczywiste stany magazynowe (wykonać inwentaryzację) i ustawić tę datę na dzień następujący po dacie wykonania inwentaryzacji. Dzięki temu zostaną zaimportowane prawidłowe stany magazynowe na dzień wykonania importu, a dokumenty wpływające na wcześniejsze ruchy magazynowe nie spowodują powtórnego ich uwzględnienia w wyliczeniu stanów magazynowych.")]
			public DateTime PWRWWZaWystawionePo
			{
				get { return m_PWRWWZaWystawionePo; }
				set { m_PWRWWZaWystawionePo = value; }
			}

			/// <summary>
			/// Not assigned by any constructor, so it keeps the type's default until edited; both
			/// memento methods copy it.
			/// </summary>
			[Browsable(true)]
			[Editor]
			[TypeConverter]
			[DefaultValue(null)]
			[DisplayName("Cena dla eksportowanych przyjęć i zwrotów z przyjęć:")]
			[Description("W programie „Zarządzanie” przyjęcia i zwroty z przyjęć magazynowych zapisuje się bez wskazania ceny. Podczas eksportowania ich do systemu handlowego następuje nadanie cen, a parametr ten ustala jakiego rodzaju cena to będzie.")]
			public CenaZakupu CenaPZ
			{
				get { return m_cenaPZ; }
				set { m_cenaPZ = value; }
			}
			/// <summary>
			/// Carries its own EnumConverter because the enum type itself declares none.
			/// </summary>
			[Browsable(true)]
			[Editor]
			[TypeConverter(typeof(EnumConverter<ImportKorektPZ>))]
			[DefaultValue(null)]
			[DisplayName("Import korekt do przyjęć zewnętrznych (kPZ):")]
			[Description("Parametr dotyczy wyłącznie współpracy z system handlowym Subiekt nexo. Określa sposób importu korekt przyjęć zewnętrznych zawierających pozycje przychodujące. Ich import może być blokowany lub pozycje przychodujące tych dokumentów mogą być importowane jako powiązane przyjęcia wewnętrzne (PW).")]
			public ImportKorektPZ ImportKorektPrzyjeciaZewnetrznego
			{
				get { return m_importKorektPz; }
				set { m_importKorektPz = value; }
			}

			/// <summary>
			/// Stored as an enum with values Nie and Tak, not as a bool.
			/// </summary>
			[DefaultValue(null)]
			[DisplayName("Automatyczne zatwierdzanie dokumentów magazynowych:")]
			[Description("Parametr ustawia automatyczne zatwierdzanie dokumentów magazynowych importowanych z systemu handlowego.")]
			[ReadOnly(false)]
			public AutomatyczneZatwierdzanie AutomatyczneZatwierdzanieDokumentow
			{
				get { return m_automatyczneZatwierdzanieDokumentow; }
				set { m_automatyczneZatwierdzanieDokumentow = value; }
			}


			/// <summary>
			/// Empty; it keeps the call from SyncDefinicja.UstawWidocznosc uniform across groups.
			/// </summary>
			public void UstawWidocznosc()
			{
			}

			/// <summary>
			/// Fixed display order for UstawieniaPrzyjecConverter, covering all eleven properties
			/// of this class. A property added to the class without an entry here still appears,
			/// placed after the listed ones.
			/// </summary>
			public static string[] GrtPropNames()
			{
				return new string[] 
                {
					"PZ",
					"ImportKorektPrzyjeciaZewnetrznego",
					"PZv",
					"PZa",
					"MM",
					"PW",
					"RW",
					"WZa",
					"PWRWWZaWystawionePo",
					"CenaPZ",
					"AutomatyczneZatwierdzanieDokumentow"
				};
			}
		}

		/// <summary>
		/// Konwerter dla UstawieniaPrzyjec
		/// </summary>
		public class UstawieniaPrzyjecConverter : ExpandableObjectConverter
		{
			/// <summary>
			/// Zwraca pusty łańcuch znaków
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				// Returns an empty string for every value and destination type, so the collapsed
				// row in the grid shows no summary text.
				return string.Empty;
			}
			/// <summary>
			/// Returning true is what lets the grid expand the group and call GetProperties.
			/// </summary>
			public override bool GetPropertiesSupported(ITypeDescriptorContext context)
			{
				return true;
			}
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				// Takes the UstawieniaPrzyjec descriptors filtered by the grid's attributes,
				// regardless of value, and sorts them with GrtPropNames. Names in the array come
				// first in that order and any others follow alphabetically.
				return TypeDescriptor.GetProperties(typeof(UstawieniaPrzyjec), attributes).Sort(UstawieniaPrzyjec.GrtPropNames());

			}
		}

		/// <summary>
		/// The cash-documents group has no mode switches and no UstawWidocznosc; the memento copies
		/// both of its values.
		/// </summary>
		[Serializable]
		[TypeConverter(typeof(PustyExpandableObjectConverter))]
		public class UstawieniaDokumentowKasowych
		{
			/// <summary>
			/// Starts false; this matches the DefaultValue(false) on the property.
			/// </summary>
			bool m_eksportRozliczenKasowych;
			[DefaultValue(false)]
			[DisplayName("Eksport rozliczeń kasjerów:")]
			[Description("Parametr decydujący, czy wpłaty i wypłaty rozliczające sesje kasjerów (np. dopłaty z tytułu niedoboru gotówki w kasie) mają być eksportowane do systemu handlowego. Jeśli parametr zostanie ustawiony na „tak”, będą one eksportowane jako wpłaty i wypłaty (KP i KW) w systemie handlowym.")]
			[TypeConverter(typeof(BoolConverter))]
			public bool EksportRozliczenKasowych
			{
				get { return m_eksportRozliczenKasowych; }
				set { m_eksportRozliczenKasowych = value; }
			}

			/// <summary>
			/// Set to the current time when the group is built, so each new definition gets its own
			/// default start date. The memento copies the stored value, so a copy keeps the
			/// original's date and not the time it was made.
			/// </summary>
			DateTime m_dataPoczatkowaDokKasowe = DateTime.Now;
			[DisplayName("Eksport rozliczeń kasjerów począwszy od:")]
			[Description("We wcześniejszych wersjach programu nie była dostępna opcja eksportowania rozliczeń, dlatego użytkownik, który chciał je ewidencjonować, musiał zapisywać je bezpośrednio w systemie handlowym. Od momentu pojawienia się parametru „Eksport rozliczeń kasjerów” możliwy jest automatyczny eksport tych danych do systemu handlowego. Aby uniknąć powtórnego zapisania tych danych w systemie handlowym, należy wskazać datę, od której nastąpi eksportowanie danych.")]
			public DateTime DataPoczatkowaDokumentyKasowe
			{
				get { return m_dataPoczatkowaDokKasowe; }
				set { m_dataPoczatkowaDokKasowe = value; }
			}
		}

		/// <summary>
		/// Ustawienia sprzedarzy
		/// </summary>
		[Serializable]
		[TypeConverter(typeof(PustyExpandableObjectConverter))]
		public class UstawieniaSprzedazy
		{
			/// <summary>
			/// Backs GrupujParagony and decides whether OpcjeGrupowania is visible.
			/// </summary>
			bool m_GrupujParagony;

			/// <summary>
			/// A const, because an attribute argument must be a compile-time constant; the
			/// Description of OpcjeGrupowania uses it.
			/// </summary>
			public const string Description_OpcjeGrupowania = "Parametr pozwala na określenie poziomu grupowania paragonów. Ustawienie 'Grupuj wszystkie' utworzy dwa zbiorcze paragony - dla paragonów zafiskalizowanych i niezafiskalizowanych, pozostałe ustawienia pozwalają na odpowiednie zgrupowanie paragonów po kasie, na której były wystawiane oraz po użytkowniku wystawiającym.";


			/// <summary>
			/// The setter refreshes visibility, which shows OpcjeGrupowania only while grouping is
			/// on; RefreshProperties.All makes the grid show or hide it at once.
			/// </summary>
			[TypeConverter(typeof(BoolConverter))]
			[DisplayName("Grupowanie paragonów:")]
			[Browsable(true), RefreshProperties(RefreshProperties.All)]
			[Description("Parametr decyduje, czy paragony zwykłe wystawione w programie „Sprzedaż” mają mieć odzwierciedlenie 1:1 w systemie handlowym, czy też w czasie przesyłania danych mają zostać zgrupowane w jeden zbiorczy paragon. Grupowanie przyspiesza proces synchronizacji, ale jednocześnie uniemożliwi w systemie handlowym odnalezienie wybranego pojedynczego paragonu wystawionego na stanowisku sprzedaży, co może utrudniać np. wystawianie zwrotów ze sprzedaży detalicznej czy też faktury detalicznej do wskazanego paragonu (w systemie handlowym zostaną zapisane jako niepowiązane z dokumentem źródłowym).")]
			public bool GrupujParagony
			{
				get
				{
					return m_GrupujParagony;
				}
				set
				{
					m_GrupujParagony = value;
					UstawWidocznosc();
				}
			}

			/// <summary>
			/// Starts at BRAK, whose display text is "Grupuj wszystkie".
			/// </summary>
			OpcjeGrupowaniaParagonow m_grupowanieOpcje = OpcjeGrupowaniaParagonow.BRAK;

			/// <summary>
			/// Browsable(false) holds only until UstawWidocznosc runs, which replaces it with the
			/// current GrupujParagony value.
			/// </summary>
			[Browsable(false)]
			[Editor]
			[TypeConverter]
			[DisplayName("Opcje grupowania paragonów:")]
			[Description(Description_OpcjeGrupowania)]
			[ReadOnly(false), RefreshProperties(RefreshProperties.All)]
			public OpcjeGrupowaniaParagonow OpcjeGrupowania
			{
				get { return m_grupowanieOpcje; }
				set { m_grupowanieOpcje = value; }
			}

			/// <summary>
			/// Starts at 0, NIEPOWIAZANA. Neither memento method copies this field.
			/// </summary>
			FakturaDetalicznaEnum m_FakturaDetaliczna;


			[Browsable(false)]
			[Editor]
			[TypeConverter]
			[DisplayName("Faktura detaliczna:")]
			[Description("Ustawienie parametru decyduje o sposobie powiązania faktury detalicznej z paragonem")]
			public FakturaDetalicznaEnum FakturaDetaliczna
			{
				get { return m_FakturaDetaliczna; }
				set { m_FakturaDetaliczna = value; }
			}

			/// <summary>
			/// m_bon starts at 0, ZAMIEN_NA_GOTOWKE. The payment-form fields start unassigned until
			/// set in the grid.
			/// </summary>
			EksportSprzedazyBONEnum m_bon;
			FormaPlatnosciZewn m_centrumRatalneBON;
			EksportSprzedazyStanyMagEnum m_stanyMag;


			FormaPlatnosciZewn m_centrumAutoryzacjiKarta;

			FormaPlatnosciZewn m_kredytKupiecki;

			CenaZakupu m_cenaPW;

			#region Wyliczenia
			/// <summary>
			/// NIEPOWIAZANA is 0 and listed last, so it is the default even though it is not first.
			/// </summary>
			[TypeConverter(typeof(EnumConverter<FakturaDetalicznaEnum>))]
			public enum FakturaDetalicznaEnum
			{
				[EnumName("Związana z paragonem jeśli to możliwe")]
				MIESZANE = 1,
				[EnumName("Tylko powiązane z paragonem")]
				POWIAZANE = 2,
				[EnumName("Zawsze niepowiązana z paragonem")]
				NIEPOWIAZANA = 0
			}

			/// <summary>
			/// Brutto and Paragon both share value 0 with ZAMIEN_NA_GOTOWKE.
			/// </summary>
			[TypeConverter(typeof(EnumConverter<EksportSprzedazyBONEnum>))]
			public enum EksportSprzedazyBONEnum
			{
				[EnumName("Zamień na gotówkę")]
				ZAMIEN_NA_GOTOWKE = 0,
				[EnumName("Zamień na płatność kredytem")]
				CENTRUM_RATALNE = 1,
				// Kinds that the code names besides the ones above.
				Brutto = ZAMIEN_NA_GOTOWKE,
				Paragon = ZAMIEN_NA_GOTOWKE,
}

			/// <summary>
			/// Has no converter and no display texts.
			/// </summary>
			public enum EksportSprzedazyStanyMagEnum
			{
				IGNORUJ_BRAKI = 0,
				UTWORZ_PW = 1

			}

			/// <summary>
			/// LICZBA_DNI is 0, so a new group uses a day count. With the default of 14 days, that
			/// passes the check in CzyDanePoprawne.
			/// </summary>
			[TypeConverter(typeof(EnumConverter<KredytKupieckiEnum>))]
			public enum KredytKupieckiEnum
			{
				[EnumName("Liczba dni")]
				LICZBA_DNI = 0,
				[EnumName("Pozycja ze słownika terminów")]
				FORMA_POWIAZANA = 1,
				// Kinds that the code names besides the ones above.
				Form = FORMA_POWIAZANA,
				FormaPlatnosci = FORMA_POWIAZANA,
				Inny = 4,
				StaleDni = LICZBA_DNI,
} 

			/// <summary>
			/// GrupujPoKasieIPoSamochodzie (4) has no display text.
			/// </summary>
			[TypeConverter(typeof(EnumConverter<OpcjeGrupowaniaParagonow>))]
			public enum OpcjeGrupowaniaParagonow
			{
				[EnumName("Grupuj wszystkie")]
				BRAK = 0,
				[EnumName("Grupuj wg kasy")]
				KASA = 1,
				[EnumName("Grupuj wg kasy i wystawiającego")]
				USER = 2,
				// Kinds that the code names besides the ones above.
				GrupujPoKasie = KASA,
				GrupujPoKasieIPoSamochodzie = 4,
}
			#endregion




			#region Właściwości (parametry)
			/// <summary>
			/// Starts at LICZBA_DNI; UstawWidocznosc reads it to choose between the term field and
			/// the day count.
			/// </summary>
			KredytKupieckiEnum m_kkEnum;
			/// <summary>
			/// Termin płatności kredytem kupieckim, liczba dni
			/// </summary>
			int m_kkDni = 14;


			/// <summary>
			/// Starts true, so automatic internal receipts are generated unless switched off.
			/// </summary>
			bool m_generujAutomatycznePW = true;

			/// <summary>
			/// Stores which payment mapping applies to vouchers.
			/// </summary>
			[DisplayName("Płatność bonami:")]
			[DefaultValue(null)]
			[Description("Parametr pozwalający wybrać, na jaką formę płatności w systemie handlowym mają być mapowane płatności bonami. Do wyboru jest gotówka lub płatność kredytowa (ratalna).")]
			[Browsable(true), RefreshProperties(RefreshProperties.All)]
			public EksportSprzedazyBONEnum Bon
			{
				get { return m_bon; }
				set { m_bon = value; }
			}
			/// <summary>
			/// Ustawienie formy płatności FK
			/// </summary>
			[Browsable(true)]
			[Editor]
			[TypeConverter]
			[DisplayName("Domyślna forma płatności kartą:")]
			[Description("Ustawienie parametru decyduje, jaka forma płatności kartą zdefiniowana zostanie jako domyślna dla zapisywanych w systemie handlowym dokumentów sprzedaży. Formy płatności pobierane są z systemu handlowego.")]
			public FormaPlatnosciZewn CentrumAutoryzacjiKarta
			{
				get { return m_centrumAutoryzacjiKarta; }
				set { m_centrumAutoryzacjiKarta = value; }
			}
			/// <summary>
			/// Ustawienie formy płatności BON
			/// </summary>
			[Browsable(true)]
			[Editor]
			[TypeConverter]
			[DisplayName("Domyślna forma płatności kredytowej (ratalnej):")]
			[Description("Ustawienie parametru decyduje, jaka forma płatności kredytowej (ratalnej) zdefiniowana zostanie jako domyślna. Formy płatności pobierane są z systemu handlowego.")]
			public FormaPlatnosciZewn CentrumRatalneBON
			{
				get { return m_centrumRatalneBON; }
				set { m_centrumRatalneBON = value; }
			}
			/// <summary>
			/// The setter refreshes visibility, and RefreshProperties.All makes the grid swap
			/// between KredytKupieckiForma and KredytKupieckiDni straight away.
			/// </summary>
			[Browsable(true)]
			[Editor]
			[TypeConverter]
			[DisplayName("Domyślny termin dla płatności odroczonych:")]
			[Description("Parametr pozwalający na domyślne ustawienie terminu zapłaty dla płatności odroczonych. Termin podaje się w dniach (liczonych od daty wystawienia dokumentu) albo poprzez wskazanie wartości ze zdefiniowanego w systemie handlowym słownika terminów.")]
			[RefreshProperties(RefreshProperties.All)]
			public KredytKupieckiEnum KredytKupieckiTermin
			{
				get { return m_kkEnum; }
				set
				{
					m_kkEnum = value;
					UstawWidocznosc();
				}
			}
			/// <summary>
			/// Visible only for FORMA_POWIAZANA, and in that mode CzyDanePoprawne rejects null.
			/// </summary>
			[Browsable(true)]
			[Editor]
			[TypeConverter]
			[DisplayName("     termin:")]
			[Description("Ustawienie parametru decyduje, jaki termin płatności zdefiniowany zostanie jako domyślny. Terminy płatności pobierane są z systemu handlowego.")]
			public FormaPlatnosciZewn KredytKupieckiForma
			{
				get { return m_kredytKupiecki; }
				set { m_kredytKupiecki = value; }
			}
			
			/// <summary>
			/// Visible only for LICZBA_DNI, and in that mode CzyDanePoprawne requires a value above
			/// 0.
			/// </summary>
			[Browsable(true)]
			[Editor]
			[TypeConverter]
			[DisplayName("     liczba dni:")]
			[Description("Należy wpisać domyślną (podpowiadaną) liczbę dni na spłatę należności przy płatności odroczonej.")]
			public int KredytKupieckiDni
			{
				get { return m_kkDni; }
				set { m_kkDni = value; }
			}

			/// <summary>
			/// Both memento methods copy it.
			/// </summary>
			[Browsable(true)]
			[DefaultValue(null)]
			[DisplayName("Generuj automatyczny przychód wewnętrzny na brakujące ilości:")]
			[Description("Parametr określa zachowanie programu w czasie synchronizowania dokumentów w przypadku braku towarów na stanie w systemie zewnętrznym. W takiej sytuacji może zostać utworzony automatyczny przychód wewnętrzny na brakujące towary (ustawienie: TAK) lub też dokument zostanie zapisany z wycofanym skutkiem magazynowym (ustawienie: NIE).")]
			[TypeConverter(typeof(BoolConverter))]
			[ReadOnly(false)]
			public bool GenerujAutomatyczniePW
			{
				get { return m_generujAutomatycznePW; }
				set { m_generujAutomatycznePW = value; }
			}


			/// <summary>
			/// Not assigned by the constructor; both memento methods copy it.
			/// </summary>
			[Browsable(true)]
			[Editor]
			[TypeConverter]
			[DefaultValue(null)]
			[DisplayName("Cena dla uzupełnianych pozycji stanów magazynowych:")]
			[Description("Wybór ceny, w jakiej zostaną przyjęte na stan brakujące pozycje asortymentowe generowane w czasie zapisywania przyjęcia wewnętrznego (patrz też parametr „Uzupełnianie stanów magazynowych”).")]
			public CenaZakupu CenaPW
			{
				get { return m_cenaPW; }
				set { m_cenaPW = value; }
			}



			#endregion

			/// <summary>
			/// For example, with FORMA_POWIAZANA and grouping off, the term field is shown, the day
			/// count is hidden and OpcjeGrupowania is hidden. With Inny (4), both credit fields are
			/// hidden. The flags change on the type, so every instance shows what the last call
			/// decided.
			/// </summary>
			public void UstawWidocznosc()
			{
				BrowsableAttribute ba = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["KredytKupieckiForma"].Attributes[typeof(BrowsableAttribute)];
				ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ba, m_kkEnum == KredytKupieckiEnum.FORMA_POWIAZANA);

				ba = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["KredytKupieckiDni"].Attributes[typeof(BrowsableAttribute)];
				ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ba, m_kkEnum == KredytKupieckiEnum.LICZBA_DNI);

				ba = (BrowsableAttribute)TypeDescriptor.GetProperties(GetType())["OpcjeGrupowania"].Attributes[typeof(BrowsableAttribute)];
				ba.GetType().GetField(global::Forest.Obiekty.Narzedzia.PolaAtrybutow.Browsable, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ba, m_GrupujParagony);
			}
		}
	}
}
