using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Forest.Common
{

    /// <summary>
    /// Measures elapsed wall-clock time between F_start and F_stop using shared static state. Only
    /// one measurement can run at a time.
    /// </summary>
    public class Czas
    {
        private static DateTime przed, po;

        public static void F_start()
        {
            przed = DateTime.Now;
        }
        public static void F_stop()
        {
            po = DateTime.Now;

            // A tick is 100 ns, so dividing by 10000 gives whole milliseconds. For example, 15 000
            // 000 ticks shows 1500.
            MessageBox.Show((((po.Ticks - przed.Ticks) / 10000)).ToString());
        }
    }

    /// <summary>
    /// Globalne parametry dodatkowe aplikacji 
    /// </summary>
    public class UstawieniaDodatkowe
    {
        #region PrzepiszKodDoDrzewa i Logowanie

        private bool autoPrzeliczanie;
        private int logujDluzszeOd;
        private bool wlaczLogSzczegolowy;
        private bool wlaczLog;


        #endregion

        /// <summary>
        /// The shared instance exists even when the file is missing or unreadable, because it is
        /// created before the load is tried.
        /// </summary>
        static UstawieniaDodatkowe m_domyslne;
        #region Właściwości
        public int CommandTimeoutShort
        {
            get { return m_commandTimeoutShort; }
            set { m_commandTimeoutShort = value; }
        }
        public int CommandTimeout
        {
            get { return m_commandTimeout; }
            set { m_commandTimeout = value; }
        }

        /// <summary>
        /// Timeout dla komend bardzo długich (tzw LONG) typu OBLICZ STANY
        /// </summary>
        public int LongCommandTimeout
        {
            get { return m_longCommandTimeout; }
            set { m_longCommandTimeout = value; }
        }
        public int ConnectionTimeout
        {
            get { return m_connectionTimeout; }
            set { m_connectionTimeout = value; }
        }
      

        #region Logowanie

        /// <summary>
        /// Minimalny czas trwania komendy okreslonej w sek, który spowoduje zarejestrowanie komendy w pliku
        /// </summary>
        public int MinimalnyCzasLogowanychZdarzen
        {
            get { return logujDluzszeOd; }
            set { logujDluzszeOd = value; }
        }

        /// <summary>
        /// Czy logować do pliku komendy
        /// </summary>
        public bool WlaczLog
        {
            get { return wlaczLog; }
            set { wlaczLog = value; }
        }

        /// <summary>
        /// Czy logować szczegółowo instrukcje
        /// </summary>
        public bool WlaczLogSzczegolowy
        {
            get { return wlaczLogSzczegolowy; }
            set { wlaczLogSzczegolowy = value; }
        }

        #endregion
        #endregion

        #region PrzepiszKodDoDrzewa i Logowanie


        /// <summary>
        /// Automatyczne przeliczanie pod[cech w ramach listy dokumentów
        /// </summary>
        public bool AutoPrzeliczanie
        {
            get { return autoPrzeliczanie; }
            set { autoPrzeliczanie = value; }
        }
        #endregion

        /// <summary>
        /// Określa czy po wczytaniu programu ma się pojawiać okno z listą zmian
        /// </summary>
        public bool PokazListeZmian
        {
            get { return pokazListeZmian; }
            set { pokazListeZmian = value; }
        }

        /// <summary>
        /// Instancja domyślna
        /// </summary>
        public static UstawieniaDodatkowe Instancja
        {
            get { return m_domyslne; }
        }

        /// <summary>
        /// These defaults apply when the XML file is absent or leaves out an element. XmlSerializer
        /// keeps constructor values for elements it does not find.
        /// </summary>
        private int m_connectionTimeout = 100;
        private int m_commandTimeout = 1800;
        private int m_commandTimeoutShort = 1;
        private int m_longCommandTimeout = 3600;

        private bool pokazListeZmian = true;

        /// <summary>
        /// Any read or parse failure is swallowed, so the defaults above stay in effect.
        /// </summary>
        static UstawieniaDodatkowe()
        {

            m_domyslne = new UstawieniaDodatkowe();
            try
            {
                var xmlser = new XmlSerializer(typeof(UstawieniaDodatkowe));

                // The directory is joined by plain concatenation, so
                // CommonApplicationDataDirectory must end with a separator.
                using (var strumien = File.OpenRead(string.Format("{0}UstawieniaDodatkowe.xml", Global.CommonApplicationDataDirectory)))
                    m_domyslne = (UstawieniaDodatkowe)xmlser.Deserialize(strumien);
            }
            catch { }
        }

        /// <summary>
        /// Saves the shared instance, not this object. Calling it on another instance writes the
        /// values held in Instancja.
        /// </summary>
        public void Zapisz()
        {
            try
            {
                var xmlser = new XmlSerializer(typeof(UstawieniaDodatkowe));

                // The data is written to a temporary file first and then swapped in, so a failure
                // partway through leaves the existing file intact. Errors reach the caller.
                var sciezka = string.Format("{0}UstawieniaDodatkowe.xml", Global.CommonApplicationDataDirectory);
                var tymczasowy = sciezka + ".tmp";
                using (var strumien = File.Create(tymczasowy))
                    xmlser.Serialize(strumien, m_domyslne);
                if (File.Exists(sciezka))
                    File.Replace(tymczasowy, sciezka, null);
                else
                    File.Move(tymczasowy, sciezka);
            }
            catch { throw; }
        }
    }

    public class SOSPropertyGrid : PropertyGrid
    {
        public SOSPropertyGrid()
        {
            // Charset 238 selects the Central European code page, so Polish characters draw
            // correctly on systems without Unicode font fallback.
            Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular,
                                System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        }
    }
}
