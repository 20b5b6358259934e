/*
 * Process-wide settings kept in static fields and read or written through static properties, with
 * no validation or change notification. Every caller sees the same values, and a change affects
 * only code that reads the setting afterwards.
 */
using System.Drawing;
using System.Windows.Forms;
using MiviNor;



namespace MiviNor
{
    public class KontrolkiUstawienia
    {
        /// <summary>
        /// Defaults: normal list scrolling direction, shortcuts shown, graphic effects off, cursor
        /// not hidden, touch interface off.
        /// </summary>
        static bool m_odwroconyKierunekPrzewijaniaListy = false;
        static bool m_skrotyWidoczne = true;
        static bool m_efektyGraficzne  = false;
        static bool m_ukrywajKursor = false;
        static bool m_interfejsDotykowy = false;
        /// <summary>
        /// The colour fields have no initialiser, so each holds default(Color), which is
        /// Color.Empty, until its setter runs.
        /// </summary>
        static Color m_kolorTlaPrzycisku;
        static Color m_kolorWygaszonyTlaPrzycisku;
        static Color m_kolorRamkiPrzycisku;
        static Color m_kolorPaska;

        public static bool OdwroconyKierunekPrzewijaniaListy
        {
            set
            {
                m_odwroconyKierunekPrzewijaniaListy = value;
            }
            get
            {
                return m_odwroconyKierunekPrzewijaniaListy;
            }
        }

        public static bool SkrotyWidoczne
        {
            set
            {
                m_skrotyWidoczne = value;
            }
            get
            {
                return m_skrotyWidoczne;
            }
        }

        public static bool EfektyGraficzne
        {
            set
            {
                m_efektyGraficzne = value;
            }
            get
            {
                return m_efektyGraficzne;
            }
        }

        public static bool UkrywajKursor
        {
            set
            {
                m_ukrywajKursor = value;
            }
            get
            {
                return m_ukrywajKursor;
            }
        }

        public static bool InterfejsDotykowy
        {
            set
            {
                m_interfejsDotykowy = value;
            }
            get
            {
                return m_interfejsDotykowy;
            }
        }

        /// <summary>
        /// The colour properties store into differently named fields:
        /// ObecnyAktywnyKolorTlaPrzycisku uses m_kolorTlaPrzycisku, and
        /// ObecnyNieaktywnyKolorTlaPrzycisku uses m_kolorWygaszonyTlaPrzycisku.
        /// </summary>
        public static Color ObecnyAktywnyKolorTlaPrzycisku
        {
            set
            {
                m_kolorTlaPrzycisku = value;
            }
            get
            {
                return m_kolorTlaPrzycisku;
            }
        }

        public static Color ObecnyNieaktywnyKolorTlaPrzycisku
        {
            set
            {
                m_kolorWygaszonyTlaPrzycisku = value;
            }
            get
            {
                return m_kolorWygaszonyTlaPrzycisku;
            }
        }

        public static Color ObecnyKolorRamkiPrzycisku
        {
            set
            {
                m_kolorRamkiPrzycisku = value;
            }
            get
            {
                return m_kolorRamkiPrzycisku;
            }
        }

        /// <summary>
        /// Like the other colours, this starts as Color.Empty, whose alpha is zero, so anything
        /// drawn with it before it is set is transparent.
        /// </summary>
        public static Color ObecnyKolorPaska
        {
            set
            {
                m_kolorPaska = value;
            }
            get
            {
                return m_kolorPaska;
            }
        }
    }
}
