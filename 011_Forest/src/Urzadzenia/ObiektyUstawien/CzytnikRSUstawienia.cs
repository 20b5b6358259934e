/*
 * Stores the settings of one serial-port code reader: port, parity, baud rate, data and stop bits,
 * and the character codes that open and close a data frame, plus an id, a name, a description and
 * a default flag. The object is edited in a property grid, where CzytnikRSUstawieniaConverter
 * orders its properties and ToString supplies the collapsed text. UtworzKopie and WczytajKopie
 * take and restore a snapshot of every field, so an edit can be rolled back by loading an earlier
 * copy. CompareTo and F_zwrocId both work on the id alone.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using MiviNor;
using System.IO.Ports;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    [TypeConverter(typeof(CzytnikRSUstawieniaConverter))]
    public class CzytnikRSUstawienia : IMemento, IIdentyfikowalny, IComparable
    {
        #region Properties
        private int m_id;
        private string m_opis;
        private string m_nazwa;
        /// <summary>
        /// The frame markers are kept as character codes in an int; the parameterless constructor
        /// leaves the start at 0 and sets the end to 5.
        /// </summary>
        private int m_poczatekDanych;
        private int m_koniecDanych;
        private string m_port;
        private Parity m_parzystosc;
        private int m_predkoscTransmisji;
        private int m_iloscBitowDanych;
        private StopBits m_iloscBitowStopu;
        /// <summary>
        /// Set only through the Domyslny setter and the copy methods; the ten-argument constructor
        /// has no parameter for it, so it starts false there.
        /// </summary>
        private bool m_domyslny;

        [TypeConverter(typeof(BoolConverter))]
        [Category("1. Dane podstawowe")]
        [DisplayName("Domyślna")]
        public bool Domyslny
        {
            get
            {
                return m_domyslny;
            }

            set
            {
                m_domyslny = value;
            }
        }

        [DefaultValue(null)]
        [DisplayName("Nazwa")]
        [Category("1. Dane podstawowe")]
        [Description("Nazwa czytnika")]
        public string Nazwa
        {
            get
            {
                return m_nazwa;
            }
            set
            {
                m_nazwa = value;
            }
        }

        [DefaultValue(null)]
        [DisplayName("Opis")]
        [Category("1. Dane podstawowe")]
        [Description("Opis czytnika")]
        public string Opis
        {
            get
            {
                return m_opis;
            }
            set
            {
                m_opis = value;
            }
        }

        [Browsable(false)]
        public int Id
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }

        /// <summary>
        /// Hidden from the grid despite its category, so the frame markers can only be changed in
        /// code; the converter's sort list still names both of them.
        /// </summary>
        [Category("2. Szczegóły protokołu")]
        [DefaultValue(null)]
        [DisplayName("Początek danych")]
        [Description("Początek danych")]
        [Browsable(false)]
        public int PoczatekDanych
        {
            get { return m_poczatekDanych; }
            set { m_poczatekDanych = value; }
        }

        [Category("2. Szczegóły protokołu")]
        [DefaultValue(null)]
        [DisplayName("Koniec danych")]
        [Description("Koniec danych")]
        [Browsable(false)]
        public int KoniecDanych
        {
            get { return m_koniecDanych; }
            set { m_koniecDanych = value; }
        }

        [Category("2. Szczegóły protokołu")]
        [DefaultValue(null)]
        [DisplayName("Port")]
        [Description("Port")]
        [TypeConverter()]
        public string Port
        {
            get { return m_port; }
            set { m_port = value; }
        }

        [Category("2. Szczegóły protokołu")]
        [DefaultValue(null)]
        [DisplayName("Parzystość")]
        [Description("Parzystość")]
        [TypeConverter()]
        public Parity Parzystosc
        {
            get { return m_parzystosc; }
            set { m_parzystosc = value; }
        }

        [Category("2. Szczegóły protokołu")]
        [DefaultValue(null)]
        [DisplayName("Prędkość transmisji")]
        [Description("Prędkość transmisji")]
        [TypeConverter()]
        public int PredkoscTransmisji
        {
            get { return m_predkoscTransmisji; }
            set { m_predkoscTransmisji = value; }
        }

        [Category("2. Szczegóły protokołu")]
        [DefaultValue(null)]
        [DisplayName("Ilość bitów danych")]
        [Description("Ilość bitów danych")]
        [TypeConverter()]
        public int IloscBitowDanych
        {
            get { return m_iloscBitowDanych; }
            set { m_iloscBitowDanych = value; }
        }

        [Category("2. Szczegóły protokołu")]
        [DefaultValue(null)]
        [DisplayName("Ilość bitów stopu")]
        [Description("Ilość bitów stopu")]
        [TypeConverter()]
        public StopBits IloscBitowStopu
        {
            get { return m_iloscBitowStopu; }
            set { m_iloscBitowStopu = value; }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Defaults to 9600 baud, 8 data bits, no parity and one stop bit; the id stays 0 and the
        /// name stays null, so ToString returns null until Nazwa is set.
        /// </summary>
        public CzytnikRSUstawienia()
        {
            m_predkoscTransmisji = 9600;
            m_iloscBitowDanych = 8;
            m_iloscBitowStopu = StopBits.One;
            m_parzystosc = Parity.None;
            m_koniecDanych = (int)'\x05';//ENQ
        }

        /// <summary>
        /// The port parameter has the same name as the field, so this.m_port is needed to reach the
        /// field; without it the parameter would be assigned to itself.
        /// </summary>
        public CzytnikRSUstawienia(int id, string opis, string nazwa, int poczatekDanych,
            int koniecDanych, string m_port, Parity parzystosc, int predkoscTransmisji,
            int iloscBitowDanych, StopBits iloscBitowStopu)
        {
            this.m_id = id;
            this.m_opis = opis;
            this.m_nazwa = nazwa;
            this.m_poczatekDanych = poczatekDanych;
            this.m_koniecDanych = koniecDanych;
            this.m_port = m_port;
            this.m_parzystosc = parzystosc;
            this.m_predkoscTransmisji = predkoscTransmisji;
            this.m_iloscBitowDanych = iloscBitowDanych;
            this.m_iloscBitowStopu = iloscBitowStopu;
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Nazwa may be null, and then this returns null as well.
        /// </summary>
        public override string ToString()
        {
            return Nazwa;
        }
        #endregion

        #region IMemento Members

        /// <summary>
        /// Builds a new instance holding all eleven values, set through the setters; the strings
        /// are shared, which does no harm because strings are immutable.
        /// </summary>
        public object UtworzKopie()
        {
            return new CzytnikRSUstawienia() { Id = this.m_id, Nazwa = this.m_nazwa,
            IloscBitowDanych=this.m_iloscBitowDanych, IloscBitowStopu=this.m_iloscBitowStopu,
            KoniecDanych=this.m_koniecDanych, PoczatekDanych=this.m_poczatekDanych,
            Parzystosc=this.m_parzystosc, PredkoscTransmisji=this.m_predkoscTransmisji,
            Port=this.m_port, Domyslny=this.m_domyslny, Opis=this.m_opis};
        }

        /// <summary>
        /// Overwrites every field from the given copy, the id included; an argument of another type
        /// throws InvalidCastException, and null throws NullReferenceException at the first member
        /// access.
        /// </summary>
        public void WczytajKopie(object k)
        {
            CzytnikRSUstawienia cru = (CzytnikRSUstawienia)k;
            this.m_id = cru.Id;
            this.m_nazwa = cru.Nazwa;
            this.m_iloscBitowDanych = cru.IloscBitowDanych;
            this.m_iloscBitowStopu = cru.IloscBitowStopu;
            this.m_koniecDanych = cru.m_koniecDanych;
            this.m_poczatekDanych = cru.m_poczatekDanych;
            this.m_parzystosc = cru.m_parzystosc;
            this.m_predkoscTransmisji = cru.PredkoscTransmisji;
            this.m_port = cru.m_port;
            this.m_domyslny = cru.Domyslny;
            this.m_opis = cru.m_opis;
        }
        #endregion

        #region IIdentyfikowalny Members

        public int F_zwrocId()
        {
            return m_id;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by id only, so ids 3 and 7 give a negative result; a null argument sorts before
        /// this object, and an argument that is not a CzytnikRSUstawienia throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            return m_id.CompareTo(((CzytnikRSUstawienia)obj).Id);
        }

        #endregion
    }
}
