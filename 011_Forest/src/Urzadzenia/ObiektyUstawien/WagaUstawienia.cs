using System;
using System.ComponentModel;
using System.IO.Ports;
using MiviNor;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    /// <summary>
    /// Settings of a scale on a serial port.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WagaUstawienia : IMemento, IIdentyfikowalny, IComparable
    {
        private int m_id;
        private string m_nazwa;
        private string m_opis;
        private string m_port;
        private bool m_domyslny;
        /// <summary>
        /// The defaults give 9600 baud, 8 data bits, no parity and one stop bit (9600 8N1). Both
        /// data positions start at -1.
        /// </summary>
        private int m_poczatekDanych = -1;
        private int m_koniecDanych = -1;
        private Parity m_parzystosc = Parity.None;
        private int m_predkoscTransmisji = 9600;
        private int m_iloscBitowDanych = 8;
        private StopBits m_iloscBitowStopu = StopBits.One;
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string m_komendaWazenia = string.Empty;
        private bool m_wysylanieSekwencyjne;

        [Browsable(false)]
        public int Id { get { return m_id; } set { m_id = value; } }

        [DisplayName("Nazwa")]
        public string Nazwa { get { return m_nazwa; } set { m_nazwa = value; } }

        [DisplayName("Opis")]
        public string Opis { get { return m_opis; } set { m_opis = value; } }

        /// <summary>Serial port name (COM1...); "emulacja": no device.</summary>
        [DisplayName("Port")]
        public string Port { get { return m_port; } set { m_port = value; } }

        [DisplayName("Domyślny")]
        [TypeConverter(typeof(BoolConverter))]
        public bool Domyslny { get { return m_domyslny; } set { m_domyslny = value; } }

        /// <summary>Position in the scale's answer where the weight starts; -1 with KoniecDanych -1: the whole answer.</summary>
        [DisplayName("Początek danych")]
        public int PoczatekDanych { get { return m_poczatekDanych; } set { m_poczatekDanych = value; } }

        [DisplayName("Koniec danych")]
        public int KoniecDanych { get { return m_koniecDanych; } set { m_koniecDanych = value; } }

        [DisplayName("Parzystość")]
        public Parity Parzystosc { get { return m_parzystosc; } set { m_parzystosc = value; } }

        [DisplayName("Prędkość transmisji")]
        public int PredkoscTransmisji { get { return m_predkoscTransmisji; } set { m_predkoscTransmisji = value; } }

        [DisplayName("Ilość bitów danych")]
        public int IloscBitowDanych { get { return m_iloscBitowDanych; } set { m_iloscBitowDanych = value; } }

        [DisplayName("Ilość bitów stopu")]
        public StopBits IloscBitowStopu { get { return m_iloscBitowStopu; } set { m_iloscBitowStopu = value; } }

        /// <summary>Command sent to ask for the weight, with escapes such as \x05.</summary>
        [DisplayName("Komenda ważenia")]
        public string KomendaWazenia { get { return m_komendaWazenia; } set { m_komendaWazenia = value; } }

        /// <summary>true: the scale sends the weight by itself, without being asked.</summary>
        [DisplayName("Wysyłanie sekwencyjne")]
        [TypeConverter(typeof(BoolConverter))]
        public bool WysylanieSekwencyjne { get { return m_wysylanieSekwencyjne; } set { m_wysylanieSekwencyjne = value; } }
        /// <summary>
        /// Copies every field. All fields are value types or strings, so the copy shares nothing
        /// that can change. A new field must be added here and in WczytajKopie, or restoring a copy
        /// loses it.
        /// </summary>
        public object UtworzKopie()
        {
            return new WagaUstawienia() { Id = m_id, Nazwa = m_nazwa, Opis = m_opis, Port = m_port, Domyslny = m_domyslny,
                PoczatekDanych = m_poczatekDanych, KoniecDanych = m_koniecDanych, Parzystosc = m_parzystosc,
                PredkoscTransmisji = m_predkoscTransmisji, IloscBitowDanych = m_iloscBitowDanych,
                IloscBitowStopu = m_iloscBitowStopu, KomendaWazenia = m_komendaWazenia, WysylanieSekwencyjne = m_wysylanieSekwencyjne };
        }

        /// <summary>
        /// Restores every field, Id included. Any other type throws InvalidCastException, and null
        /// throws NullReferenceException on the first field read.
        /// </summary>
        public void WczytajKopie(object kopia)
        {
            WagaUstawienia k = (WagaUstawienia)kopia;
            m_id = k.m_id;
            m_nazwa = k.m_nazwa;
            m_opis = k.m_opis;
            m_port = k.m_port;
            m_domyslny = k.m_domyslny;
            m_poczatekDanych = k.m_poczatekDanych;
            m_koniecDanych = k.m_koniecDanych;
            m_parzystosc = k.m_parzystosc;
            m_predkoscTransmisji = k.m_predkoscTransmisji;
            m_iloscBitowDanych = k.m_iloscBitowDanych;
            m_iloscBitowStopu = k.m_iloscBitowStopu;
            m_komendaWazenia = k.m_komendaWazenia;
            m_wysylanieSekwencyjne = k.m_wysylanieSekwencyjne;
        }

        public int F_zwrocId()
        {
            return m_id;
        }

        /// <summary>
        /// Orders by Id only, so two settings with the same Id compare equal. Null or another type
        /// gives 1, placing this object after it.
        /// </summary>
        public int CompareTo(object obj)
        {
            WagaUstawienia inny = obj as WagaUstawienia;
            return inny == null ? 1 : m_id.CompareTo(inny.m_id);
        }

        /// <summary>
        /// A setting without a name shows as null in lists.
        /// </summary>
        public override string ToString()
        {
            return m_nazwa;
        }
    }
}
