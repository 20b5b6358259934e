/*
 * Shop data and the data of its trading-system entity, edited in a property grid where
 * SklepConverter fixes the property order. SprawdzPoprawnoscDanych checks required fields and
 * length limits, and the REGON format. It gathers every problem into one message kept in Blad.
 * UstawStaryMagazyn records a baseline warehouse that ZmienionoMagazyn compares against.
 * UtworzKopie and WczytajKopie copy every field except that baseline and the error text, and build
 * new Adres objects instead of sharing them.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Urzadzenia;

namespace Forest.Obiekty
{
    //wlasny Converter
    public class SklepConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The descriptors are always taken from the Sklep type; the value passed in is not
            // consulted.
            PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(typeof(Sklep), attributes);

            return collection.Sort(new string[] {
                //pierwsze musza byc wlasnosci sklepu dla IdSklepu (reflekcja)
                "NazwaSklepu",
                "OpisSklepu",
                "Magazyn",
                "AdresSklepu",
                "NazwaPodmiotu",
                "OpisPodmiotu",
                "AdresPodmiotu",
                "Pesel",  
                "Regon",
                "NIP",
                "NumerDowodu",
                "OrganWydajacy",
                "DataWydania",
                "EmailPodmiot",
                "Bank",
                "NumerRachunku",
                  
                "IdSklepu",
                "IdPodmiotu",                  
            });
        }
    }

    /// <summary>
    /// Reprezentuje sklep w systemie.
    /// </summary>
    
    [TypeConverter(typeof(PustyExpandableObjectConverter)), Serializable]
    public class Sklep : ITypizowany, IMemento
    {
        private int m_idsklepu;
        private String m_nazwaSklepu;
        private String m_opisSklepu;
        private Adres m_adresSklepu;
        private Magazyn m_magazyn;
        /// <summary>
        /// Baseline warehouse for change detection; set only through UstawStaryMagazyn and never
        /// copied by the memento methods.
        /// </summary>
        private Magazyn m_staryMagazyn;


        private int m_idPodmiotu;
        private String m_nazwaPodmiotu;
        private String m_opisPodmiotu;
        private String m_regon;
        private String m_nip;
        private String m_emailPodmiot;
        private string m_bank;
        private string m_numerRachunku;
        private Adres m_adresPodmiotu;
        /// <summary>
        /// Text from the last validation run; null after a run that passed or before any run.
        /// </summary>
        private string m_blad;

        /// <summary>
        /// Call this with the warehouse as loaded before editing, so that ZmienionoMagazyn has
        /// something to compare with.
        /// </summary>
        public void UstawStaryMagazyn(Magazyn magazyn)
        {
            m_staryMagazyn = magazyn;
        }

        public bool ZmienionoMagazyn()
        {
            // False until a baseline is set. After that the result comes from Magazyn.Equals on
            // the current warehouse, so a null current warehouse throws NullReferenceException.
            return m_staryMagazyn != null && !m_magazyn.Equals(m_staryMagazyn);
        }


        [Browsable(false),TypeConverter()]
        public int IdSklepu
        {
            get {
                return m_idsklepu;
            }

            set {
                m_idsklepu = value;
            }
        }

        [Browsable(false), TypeConverter()]
        public int IdPodmiotu
        {
            get {
                return m_idPodmiotu;
            }

            set {
                m_idPodmiotu = value;
            }
        }

        [Category("1. Sklep"),TypeConverter(),Browsable(true),DisplayName("Nazwa")]
        public string NazwaSklepu
        {
            get {
                return m_nazwaSklepu;
            }

            set {
                m_nazwaSklepu = value;
            }
        }

        [Category("1. Sklep"), TypeConverter(), Browsable(true), DisplayName("Opis")]
        public string OpisSklepu
        {
            get {
                return m_opisSklepu;
            }

            set {
                m_opisSklepu = value;
            }
        }

        /// <summary>
        /// Hidden from the grid despite its category, so the warehouse is set only from code.
        /// </summary>
        [Category("1. Sklep"), TypeConverter(), Browsable(false)]
        public Magazyn Magazyn
        {
            get {
                return m_magazyn;
            }

            set {
                m_magazyn = value;
            }
        }

        [Category("1. Sklep"), Browsable(true), TypeConverter(typeof(AdresConverter)), DisplayName("Adres")]
        public Adres AdresSklepu
        {
            get {
                return m_adresSklepu;
            }

            set {
                m_adresSklepu = value;
            }
        }

        [Category("2. Podmiot systemu handlowego"), TypeConverter(), Browsable(true), DisplayName("Nazwa")]
        public string NazwaPodmiotu
        {
            get {
                return m_nazwaPodmiotu;
            }

            set {
                m_nazwaPodmiotu = value;
            }
        }

        [Category("2. Podmiot systemu handlowego"), TypeConverter(), Browsable(false), DisplayName("Opis")]
        public String OpisPodmiotu
        {
            get {
                return m_opisPodmiotu;
            }

            set {
                m_opisPodmiotu = value;
            }
        }
        [Category("2. Podmiot systemu handlowego"), TypeConverter(), Browsable(true)]
        public string Regon
        {
            get {
                return m_regon;
            }

            set {
                m_regon = value;
            }
        }

        [Category("2. Podmiot systemu handlowego"), TypeConverter(), Browsable(true), ReadOnly(false)]
        public string NIP
        {
            get {
                return m_nip;
            }

            set {
                m_nip = value;
            }
        }

        [Category("2. Podmiot systemu handlowego"), TypeConverter(), Browsable(true), DisplayName("Adres e-mail")]
        public string EmailPodmiot
        {
            get {
                return m_emailPodmiot;
            }

            set {
                m_emailPodmiot = value;
            }
        }

        [Category("2. Podmiot systemu handlowego"), TypeConverter(), Browsable(true)]
        public string Bank
        {
            get {
                return m_bank;
            }

            set {
                m_bank = value;
            }
        }

        [Category("2. Podmiot systemu handlowego"), TypeConverter(), Browsable(true), DisplayName("Numer rachunku bankowego")]
        public string NumerRachunku
        {
            get {
                return m_numerRachunku;
            }

            set {
                m_numerRachunku = value;
            }
        }

        [Category("2. Podmiot systemu handlowego"), Browsable(true), TypeConverter(typeof(AdresConverter)), DisplayName("Adres")]
        public Adres AdresPodmiotu
        {
            get {
                return m_adresPodmiotu;
            }

            set {
                m_adresPodmiotu = value;
            }
        }

        /// <summary>
        /// Both addresses start as empty Adres objects. The validation reads their fields without a
        /// null check, so they must not be set to null before validation.
        /// </summary>
        public Sklep()
        {
            m_adresPodmiotu = new Adres();
            m_adresSklepu = new Adres();
        }

        [Browsable(false)]
        public string Blad
        {
            // Read-only; only SprawdzPoprawnoscDanych writes it.
            get { return m_blad; }
        }
        /// <summary>
        /// Weryfikuje poprawnosc wartosci danych obiektu, a opis nieprawidlowosci zapisuje w Blad.
        /// </summary>
        /// <param name="zmienAdresSklepu">zmien adres sklepu</param>
        /// <param name="sprawdzPodmiot">sprawdz dane podmiotu systemu handlowego</param>
        /// <returns>Prawda jesli poprawnosc jest zachowana.</returns>
        public bool SprawdzPoprawnoscDanych(bool zmienAdresSklepu, bool sprawdzPodmiot)
        {
            // Each failed rule appends one line beginning with "- " and ending with "\n", so
            // several problems show up together.
            StringBuilder blad = new StringBuilder();

            // A null or empty name fails here. A 300-character name fails only the length rule
            // below.
            if (m_nazwaSklepu == null || m_nazwaSklepu.Length == 0)
                blad.Append("- niepoprawna nazwa sklepu\n");
            if (m_nazwaSklepu!=null && m_nazwaSklepu.Length>255)
                blad.Append("- nazwa sklepu może mieć maksymalnie 255 znaków\n");
            if (m_opisSklepu != null && m_opisSklepu.Length > 255)
                blad.Append("- opis sklepu może mieć maksymalnie 255 znaków\n");
            // Shop address limits: street 60, house and unit 10, town, post office, municipality
            // and county 40, phone and fax 256, postal code 8, PO box 10. Null fields are skipped,
            // and the province is not checked.
            if (m_adresSklepu.Ulica != null && m_adresSklepu.Ulica.Length > 60)
                blad.Append("- sklep -> ulica może mieć maksymalnie 60 znaków\n");
            if (m_adresSklepu.NrDomu != null && m_adresSklepu.NrDomu.Length > 10)
                blad.Append("- sklep -> numer domu może mieć maksymalnie 10 znaków\n");
            if (m_adresSklepu.NrLokalu != null && m_adresSklepu.NrLokalu.Length > 10)
                blad.Append("- sklep -> numer lokalu może mieć maksymalnie 10 znaków\n");
            if (m_adresSklepu.Miejscowosc != null && m_adresSklepu.Miejscowosc.Length > 40)
                blad.Append("- sklep -> miejscowość może mieć maksymalnie 40 znaków\n");
            if (m_adresSklepu.Telefon != null && m_adresSklepu.Telefon.Length > 256)
                blad.Append("- sklep -> telefon może mieć maksymalnie 256 znaków\n");
            if (m_adresSklepu.Faks != null && m_adresSklepu.Faks.Length > 256)
                blad.Append("- sklep -> faks może mieć maksymalnie 256 znaków\n");
            if (m_adresSklepu.Kod != null && m_adresSklepu.Kod.Length > 8)
                blad.Append("- sklep -> kod może mieć maksymalnie 8 znaków\n");
            if (m_adresSklepu.Poczta != null && m_adresSklepu.Poczta.Length > 40)
                blad.Append("- sklep -> poczta może mieć maksymalnie 40 znaków\n");
            if (m_adresSklepu.Gmina != null && m_adresSklepu.Gmina.Length > 40)
                blad.Append("- sklep -> gmina może mieć maksymalnie 40 znaków\n");
            if (m_adresSklepu.Powiat != null && m_adresSklepu.Powiat.Length > 40)
                blad.Append("- sklep -> powiat może mieć maksymalnie 40 znaków\n");
            if (m_adresSklepu.Skrytka != null && m_adresSklepu.Skrytka.Length > 10)
                blad.Append("- sklep -> skrytka może mieć maksymalnie 10 znaków\n");
            // Entity name, NIP, REGON and entity address are checked only when sprawdzPodmiot is
            // true; shop checks always run.
            if (sprawdzPodmiot)
            {
                if (m_nazwaPodmiotu == null || m_nazwaPodmiotu.Length == 0)
                    blad.Append("- niepoprawna nazwa podmiotu\n");
                // NIP is only checked for presence; its format is not validated.
                if (String.IsNullOrEmpty(m_nip))
                    blad.Append("- niepoprawny numer NIP podmiotu\n");
                // REGON may be empty. Otherwise, after dashes are removed, it must be exactly nine
                // digits. For example, "123-456-789" becomes "123456789" and passes, while
                // "12345678" or a 14-digit value fails.
                if (!String.IsNullOrEmpty(m_regon) && !Regex.IsMatch(m_regon.Replace("-", ""),"^[0-9]{9}$"))
                    blad.Append("- niepoprawny numer REGON podmiotu\n");

                // Same limits as the shop address; null fields are skipped.
                if (m_adresPodmiotu.Ulica != null && m_adresPodmiotu.Ulica.Length > 60)
                    blad.Append("- podmiot -> ulica może mieć maksymalnie 60 znaków\n");
                if (m_adresPodmiotu.NrDomu != null && m_adresPodmiotu.NrDomu.Length > 10)
                    blad.Append("- podmiot -> numer domu może mieć maksymalnie 10 znaków\n");
                if (m_adresPodmiotu.NrLokalu != null && m_adresPodmiotu.NrLokalu.Length > 10)
                    blad.Append("- podmiot -> numer lokalu może mieć maksymalnie 10 znaków\n");
                if (m_adresPodmiotu.Miejscowosc != null && m_adresPodmiotu.Miejscowosc.Length > 40)
                    blad.Append("- podmiot -> miejscowość może mieć maksymalnie 40 znaków\n");
                if (m_adresPodmiotu.Telefon != null && m_adresPodmiotu.Telefon.Length > 256)
                    blad.Append("- podmiot -> telefon może mieć maksymalnie 256 znaków\n");
                if (m_adresPodmiotu.Faks != null && m_adresPodmiotu.Faks.Length > 256)
                    blad.Append("- podmiot -> faks może mieć maksymalnie 256 znaków\n");
                if (m_adresPodmiotu.Kod != null && m_adresPodmiotu.Kod.Length > 8)
                    blad.Append("- podmiot -> kod może mieć maksymalnie 8 znaków\n");
                if (m_adresPodmiotu.Poczta != null && m_adresPodmiotu.Poczta.Length > 40)
                    blad.Append("- podmiot -> poczta może mieć maksymalnie 40 znaków\n");
                if (m_adresPodmiotu.Gmina != null && m_adresPodmiotu.Gmina.Length > 40)
                    blad.Append("- podmiot -> gmina może mieć maksymalnie 40 znaków\n");
                if (m_adresPodmiotu.Powiat != null && m_adresPodmiotu.Powiat.Length > 40)
                    blad.Append("- podmiot -> powiat może mieć maksymalnie 40 znaków\n");
                if (m_adresPodmiotu.Skrytka != null && m_adresPodmiotu.Skrytka.Length > 10)
                blad.Append("- podmiot -> skrytka może mieć maksymalnie 10 znaków\n");
            }

            // Any collected line makes the run fail, and the whole message is stored. A clean run
            // clears the earlier message.
            if (blad.Length > 0)
            {
                m_blad = blad.ToString();
                return false;
            }

            m_blad = null;            
            return true;

        }

        #region ITypizowany Members

        [Browsable(false), TypeConverter()]
        public string NazwaTypu
        {
            get
            {
                return "sklep2";
            }
        }

        #endregion

        #region IMemento Members

        public object UtworzKopie()
        {
            // The new object's constructor already gives it two empty addresses. When a source
            // address is null, the copy keeps that empty Adres instead of null.
            Sklep sklep = new Sklep();

            sklep.IdPodmiotu = this.m_idPodmiotu;
            sklep.NazwaPodmiotu = this.m_nazwaPodmiotu;
            sklep.OpisPodmiotu = this.m_opisPodmiotu;
            sklep.NIP= this.m_nip;            
            sklep.NumerRachunku= this.m_numerRachunku;           
            sklep.Bank= this.m_bank;           
            sklep.EmailPodmiot = this.m_emailPodmiot;
            sklep.Regon = this.m_regon;

            if (m_adresPodmiotu != null)
            {
                // A fresh Adres copied field by field, so edits to the copy's address do not reach
                // the original.
                sklep.AdresPodmiotu = new Adres();
                sklep.AdresPodmiotu.Telefon = this.m_adresPodmiotu.Telefon;
                sklep.AdresPodmiotu.Faks = this.m_adresPodmiotu.Faks;
                sklep.AdresPodmiotu.Id = this.m_adresPodmiotu.Id;
                sklep.AdresPodmiotu.Gmina = this.m_adresPodmiotu.Gmina;
                sklep.AdresPodmiotu.Ulica = this.m_adresPodmiotu.Ulica;
                sklep.AdresPodmiotu.NrDomu = this.m_adresPodmiotu.NrDomu;
                sklep.AdresPodmiotu.NrLokalu = this.m_adresPodmiotu.NrLokalu;
                sklep.AdresPodmiotu.Kod = this.m_adresPodmiotu.Kod;
                sklep.AdresPodmiotu.Miejscowosc = this.m_adresPodmiotu.Miejscowosc;
                sklep.AdresPodmiotu.Poczta = this.m_adresPodmiotu.Poczta;
                sklep.AdresPodmiotu.Skrytka = this.m_adresPodmiotu.Skrytka;
                sklep.AdresPodmiotu.Powiat = this.m_adresPodmiotu.Powiat;
                sklep.AdresPodmiotu.Wojewodztwo = this.m_adresPodmiotu.Wojewodztwo;
            }


            sklep.IdSklepu = this.m_idsklepu;
            sklep.NazwaSklepu = this.m_nazwaSklepu;
            sklep.OpisSklepu = this.m_opisSklepu;      
            // The warehouse reference is shared, not duplicated, and the baseline warehouse and
            // error text are not copied.
            sklep.Magazyn = this.m_magazyn;            

            if (m_adresSklepu != null)
            {
                sklep.AdresSklepu = new Adres();
                sklep.AdresSklepu.Id = this.m_adresSklepu.Id;
                sklep.AdresSklepu.Telefon = this.m_adresSklepu.Telefon;
                // Writing the field here reaches the same Adres just assigned through the
                // property, because the setter stores the value directly.
                sklep.m_adresSklepu.Faks = this.m_adresSklepu.Faks;
                sklep.m_adresSklepu.Gmina = this.m_adresSklepu.Gmina;
                sklep.m_adresSklepu.Ulica = this.m_adresSklepu.Ulica;
                sklep.m_adresSklepu.NrDomu = this.m_adresSklepu.NrDomu;
                sklep.m_adresSklepu.NrLokalu = this.m_adresSklepu.NrLokalu;
                sklep.m_adresSklepu.Kod = this.m_adresSklepu.Kod;
                sklep.m_adresSklepu.Miejscowosc = this.m_adresSklepu.Miejscowosc;
                sklep.m_adresSklepu.Poczta = this.m_adresSklepu.Poczta;
                sklep.m_adresSklepu.Skrytka = this.m_adresSklepu.Skrytka;
                sklep.m_adresSklepu.Powiat = this.m_adresSklepu.Powiat;
                sklep.m_adresSklepu.Wojewodztwo = this.m_adresSklepu.Wojewodztwo;
            }
                        
            return sklep;
        }

        public void WczytajKopie(object kopia)
        {
            // Any other type throws InvalidCastException. The baseline warehouse and error text of
            // this object stay as they were.
            Sklep s = (Sklep)kopia;

            this.m_idPodmiotu = s.m_idPodmiotu;
            this.m_nazwaPodmiotu = s.m_nazwaPodmiotu;
            this.m_opisPodmiotu = s.m_opisPodmiotu;
            this.m_nip = s.m_nip;            
            this.m_numerRachunku = s.m_numerRachunku;            
            this.m_bank = s.m_bank;
            this.m_emailPodmiot = s.m_emailPodmiot;
            this.m_regon = s.m_regon;

            // When the copy has no entity address, this object keeps its current one instead of
            // becoming null.
            if (s.AdresPodmiotu != null)
            {
                this.m_adresPodmiotu = new Adres();
                this.m_adresPodmiotu.Telefon = s.m_adresPodmiotu.Telefon;
                this.m_adresPodmiotu.Faks = s.m_adresPodmiotu.Faks;
                this.m_adresPodmiotu.Id = s.m_adresPodmiotu.Id;
                this.m_adresPodmiotu.Gmina = s.m_adresPodmiotu.Gmina;
                this.m_adresPodmiotu.Ulica = s.m_adresPodmiotu.Ulica;
                this.m_adresPodmiotu.NrDomu = s.m_adresPodmiotu.NrDomu;
                this.m_adresPodmiotu.NrLokalu = s.m_adresPodmiotu.NrLokalu;
                this.m_adresPodmiotu.Kod = s.m_adresPodmiotu.Kod;
                this.m_adresPodmiotu.Miejscowosc = s.m_adresPodmiotu.Miejscowosc;                
                this.m_adresPodmiotu.Powiat = s.m_adresPodmiotu.Powiat;
                this.m_adresPodmiotu.Poczta = s.m_adresPodmiotu.Poczta;
                this.m_adresPodmiotu.Skrytka = s.m_adresPodmiotu.Skrytka;
                this.m_adresPodmiotu.Wojewodztwo = s.m_adresPodmiotu.Wojewodztwo;
            }


            this.m_idsklepu = s.m_idsklepu;
            this.m_nazwaSklepu = s.m_nazwaSklepu;
            this.m_opisSklepu = s.m_opisSklepu;            
            // Shares the copy's warehouse reference rather than duplicating it.
            this.m_magazyn = s.m_magazyn;

            // When the copy has no shop address, this object keeps its current one; otherwise a
            // new Adres replaces it.
            if (s.AdresSklepu != null)
            {
                this.m_adresSklepu = new Adres();

                this.m_adresSklepu.Id = s.m_adresSklepu.Id;
                this.m_adresSklepu.Telefon = s.m_adresSklepu.Telefon;
                this.m_adresSklepu.Faks = s.m_adresSklepu.Faks;
                this.m_adresSklepu.Gmina = s.m_adresSklepu.Gmina;
                this.m_adresSklepu.Ulica = s.m_adresSklepu.Ulica;
                this.m_adresSklepu.NrDomu = s.m_adresSklepu.NrDomu;
                this.m_adresSklepu.NrLokalu = s.m_adresSklepu.NrLokalu;
                this.m_adresSklepu.Kod = s.m_adresSklepu.Kod;
                this.m_adresSklepu.Miejscowosc = s.m_adresSklepu.Miejscowosc;
                this.m_adresSklepu.Poczta = s.m_adresSklepu.Poczta;
                this.m_adresSklepu.Skrytka = s.m_adresSklepu.Skrytka;
                this.m_adresSklepu.Powiat = s.m_adresSklepu.Powiat;
                this.m_adresSklepu.Wojewodztwo = s.m_adresSklepu.Wojewodztwo;
            }
        }

        #endregion
    }
}
