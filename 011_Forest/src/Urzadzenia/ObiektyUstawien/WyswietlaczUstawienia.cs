using System;
using System.ComponentModel;
using System.IO.Ports;
using MiviNor;

namespace Forest.Urzadzenia.ObiektyUstawien
{
    /// <summary>
    /// Settings of a customer display on a serial port.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WyswietlaczUstawienia : IMemento, IIdentyfikowalny, IComparable
    {
        private int m_id;
        private string m_nazwa;
        private string m_opis;
        private string m_port;
        private bool m_domyslny;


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

        /// <summary>
        /// Copies all five fields. A new field must also be added here and in WczytajKopie.
        /// </summary>
        public object UtworzKopie()
        {
            return new WyswietlaczUstawienia() { Id = m_id, Nazwa = m_nazwa, Opis = m_opis, Port = m_port, Domyslny = m_domyslny };
        }

        public void WczytajKopie(object kopia)
        {
            // Any other type throws InvalidCastException, and null throws NullReferenceException
            // on the first field read.
            WyswietlaczUstawienia k = (WyswietlaczUstawienia)kopia;
            m_id = k.m_id;
            m_nazwa = k.m_nazwa;
            m_opis = k.m_opis;
            m_port = k.m_port;
            m_domyslny = k.m_domyslny;
        }

        public int F_zwrocId()
        {
            return m_id;
        }

        /// <summary>
        /// Orders by Id only. Null or another type gives 1, placing this object after it.
        /// </summary>
        public int CompareTo(object obj)
        {
            WyswietlaczUstawienia inny = obj as WyswietlaczUstawienia;
            return inny == null ? 1 : m_id.CompareTo(inny.m_id);
        }

        public override string ToString()
        {
            // A display without a name shows as null in lists.
            return m_nazwa;
        }
    }
}
