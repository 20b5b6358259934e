/*
 * Holds a postal address with contact numbers as a serializable object for a property grid, where
 * the Browsable and DisplayName attributes decide which fields appear and under what label. The
 * constructor starts every string at empty and creates a Wojewodztwo, so the formatting properties
 * and the equality operator can read the fields with no further setup. AdresSformatowany and
 * AdresSformatowanyUlica build one-line text from street, house and flat numbers, and put a slash
 * between the numbers only when both exist. Operator == compares field values rather than
 * references, and DomyslnyAdresSklepu gives a fresh, filled-in sample on each read.
 */
using System;

namespace Forest.Obiekty
{
    [Serializable]    
    [System.ComponentModel.TypeConverterAttribute(typeof(PustyExpandableObjectConverter))]
    public class Adres : ITypizowany
    {
        public Adres()
        {
            // Wojewodztwo gets an instance here because operator == reads its Id without checking
            // it for null.
            m_wojewodztwo = new Wojewodztwo();
            // Every string starts empty rather than null, so the ToLower calls in operator == have
            // a value to work on for a newly built address.
            m_ulica        = string.Empty;
            m_nrDomu      = string.Empty;
            m_nrLokalu    = string.Empty;
            m_kod          = string.Empty;
            m_miejscowosc  = string.Empty;
            m_poczta       = string.Empty;
            m_skrytka      = string.Empty;
            m_gmina        = string.Empty;
            m_powiat       = string.Empty;
            m_telefon      = string.Empty;
            m_faks         = string.Empty;
        }

        /// <summary>
        /// Nullable, so an address has no id until one is assigned.
        /// </summary>
        private int? m_id;
        private string m_ulica;
        private string m_nrDomu;
        private string m_nrLokalu;
        private string m_kod;
        private string m_miejscowosc;
        private string m_poczta;
        private string m_skrytka;
        private string m_gmina;
        private string m_powiat;
        private string m_telefon;
        private string m_faks;
        private Wojewodztwo m_wojewodztwo;

        /// <summary>
        /// Id takes no part in operator ==, so two addresses with different ids but the same fields
        /// are equal.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.TypeConverterAttribute]
        public int? Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverterAttribute]
        public string Ulica
        {
            get { return m_ulica; }
            set { m_ulica = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverterAttribute]
        [System.ComponentModel.DisplayName("Numer domu")]
        public string NrDomu
        {
            get { return m_nrDomu; }
            set { m_nrDomu = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverterAttribute]
        [System.ComponentModel.DisplayName("Numer lokalu")]
        public string NrLokalu
        {
            get { return m_nrLokalu; }
            set { m_nrLokalu = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverterAttribute]
        public string Kod
        {
            get { return m_kod; }
            set { m_kod = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverterAttribute]
        [System.ComponentModel.DisplayName("Miejscowość")]
        public string Miejscowosc
        {
            get { return m_miejscowosc; }
            set { m_miejscowosc = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverterAttribute]
        public string Poczta
        {
            get { return m_poczta; }
            set { m_poczta = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverterAttribute]
        public string Skrytka
        {
            get { return m_skrytka; }
            set { m_skrytka = value; }
        }

        /// <summary>
        /// Gmina and Powiat are hidden from the property grid but still take part in operator ==.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.TypeConverterAttribute]
        public string Gmina
        {
            get { return m_gmina; }
            set { m_gmina = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.TypeConverterAttribute]
        public string Powiat
        {
            get { return m_powiat; }
            set { m_powiat = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverterAttribute]
        public string Telefon
        {
            get { return m_telefon; }
            set { m_telefon = value; }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverterAttribute]
        public string Faks
        {
            get { return m_faks; }
            set { m_faks = value; }
        }

        /// <summary>
        /// Equality uses only this object's Id, so two distinct Wojewodztwo instances with the same
        /// Id count as the same region.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverterAttribute]
        [System.ComponentModel.DisplayName("Województwo")]
        public Wojewodztwo Wojewodztwo
        {
            get { return m_wojewodztwo; }
            set { m_wojewodztwo = value; }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.TypeConverterAttribute]
        public string AdresSformatowany
        {
            get
            {
                // The slash goes between house and flat number only when both are present: NrDomu
                // "2" with NrLokalu "5" reads "2/5", and with NrLokalu empty it reads "2".
                string slesh = "";
                if (!string.IsNullOrEmpty(NrDomu) && !string.IsNullOrEmpty(NrLokalu))
                {
                    slesh = "/";
                }
                // An address with none of these parts gives an empty string instead of the bare "
                // , " that the format below would produce.
                if (string.IsNullOrEmpty(Ulica) &&
                    string.IsNullOrEmpty(NrDomu) &&
                    string.IsNullOrEmpty(slesh) &&
                    string.IsNullOrEmpty(NrLokalu) &&
                    string.IsNullOrEmpty(Kod) &&
                    string.IsNullOrEmpty(Miejscowosc))
                    return "";
                // For the shop default this gives "Przykładowa 2, 55-555 Wrocław". With only Kod
                // set it gives " , 55-555 ", because empty parts leave their spaces and comma in
                // place.
                return string.Format("{0} {1}{2}{3}, {4} {5}", Ulica, NrDomu, slesh, NrLokalu, Kod, Miejscowosc);
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.TypeConverterAttribute]
        public string AdresSformatowanyUlica
        {
            get
            {
                string slesh = "";
                if (!string.IsNullOrEmpty(NrDomu) && !string.IsNullOrEmpty(NrLokalu))
                {
                    slesh = "/";
                }
                // Unlike AdresSformatowany there is no empty check, so an address with no street
                // or numbers gives a single space.
                return string.Format("{0} {1}{2}{3}", Ulica, NrDomu, slesh, NrLokalu);
            }
        }

        /// <summary>
        /// The same reference, including two nulls, is equal, and a single null against an address
        /// is unequal.
        /// </summary>
        public static bool operator ==(Adres a, Adres b)
        {
            if (Object.ReferenceEquals(a, b))
            {
                return true;
            }
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            // Faks, Gmina, Kod and Telefon must match exactly, while the other strings are
            // compared after ToLower, so "Wrocław" equals "wrocław". Each lowercased field and
            // Wojewodztwo must be non-null on both sides, or the comparison throws
            // NullReferenceException.
            if (a.Faks == b.Faks &&
                a.Gmina == b.Gmina &&
                a.Kod == b.Kod &&
                a.Miejscowosc.ToLower() == b.Miejscowosc.ToLower() &&
                a.NrDomu.ToLower() == b.NrDomu.ToLower() &&
                a.NrLokalu.ToLower() == b.NrLokalu.ToLower() &&
                a.Poczta.ToLower() == b.Poczta.ToLower() &&
                a.Powiat.ToLower() == b.Powiat.ToLower() &&
                a.Skrytka.ToLower() == b.Skrytka.ToLower() &&
                a.Telefon == b.Telefon &&
                a.Ulica.ToLower() == b.Ulica.ToLower() &&
                a.Wojewodztwo.Id == b.Wojewodztwo.Id)
                return true;

            return false;
        }
        /// <summary>
        /// Defined as the negation of ==, so the two operators always agree.
        /// </summary>
        public static bool operator !=(Adres a, Adres b)
        {
            return !(a == b);
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.TypeConverterAttribute]
        public string NazwaTypu
        {
            get
            {
                // The same lowercase text for every instance, whatever the field values.
                return "adres";
            }
        }
        
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.TypeConverterAttribute]
        public static Adres DomyslnyAdresSklepu
        {
            get
            {
                // A new Adres is built on every read, so a caller that edits the result does not
                // change what the next caller gets.
                return new Adres()
                {
                    Wojewodztwo = new Wojewodztwo(1, "dolnośląskie"),
                    Ulica = "Przykładowa",
                    Telefon = "12345",
                    Skrytka = "",
                    Powiat = "",
                    Poczta = "",
                    NrLokalu = "",
                    NrDomu = "2",
                    Miejscowosc = "Wrocław",
                    Kod = "55-555",
                    Gmina = "",
                    Faks = "12345"
                };
            }
        }
    }
}
