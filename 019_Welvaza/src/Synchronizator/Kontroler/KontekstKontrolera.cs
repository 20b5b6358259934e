/*
 * Holds the controller's shared state in static members, so every part of the program reads and
 * replaces the same shop list, per-shop settings, current shop, external-system settings and
 * synchronizer settings. Three events let the presentation side react to messages, changed shop
 * settings and exceptions. Callers raise these events through the F_ helper methods rather than
 * invoking them directly. The dictionary, report, contractor and business-logic managers are
 * created once, when the type is first used, and can be swapped through their setters.
 */
using System;
using System.Collections.Generic;
using Synchronizator.Kontroler.Obiekty;
using Forest.Common.DB;
using Synchronizator.Kontroler.Presentation;

namespace Synchronizator.Kontroler {
    public class KontekstKontrolera {
        public delegate void WyswietlInformacjeDelegat(String tekst);
        public delegate void ZmianaUstawienSklepowDelegat();
        public delegate void WystapilWyjatekDelegat(Exception e);
        /// <summary>
        /// Starts as an empty list, so readers see no shops rather than null until a list is
        /// assigned. The setter replaces the reference, so code that kept the old list keeps seeing
        /// its old contents.
        /// </summary>
        private static List<SklepZUstawieniami> m_bazy = new List<SklepZUstawieniami>();
        public static List<SklepZUstawieniami> SklepyForest {
            get { return m_bazy; }
            set { m_bazy = value; }
        }
        /// <summary>
        /// A SortedDictionary returns its settings in ascending key order. Adding a key that
        /// already exists throws, while assigning through the indexer overwrites the entry.
        /// </summary>
        private static SortedDictionary<String, UstawieniaSklepu> m_daneSklepow = new SortedDictionary<String ,UstawieniaSklepu>();
        public static SortedDictionary<String, UstawieniaSklepu> DaneSklepow {
            get { return KontekstKontrolera.m_daneSklepow; }
            set { KontekstKontrolera.m_daneSklepow = value; }
        }

        /// <summary>
        /// Has no initializer, so it stays null until some code assigns the current shop's
        /// settings. The same holds for the current shop and both settings objects below.
        /// </summary>
        private static UstawieniaSklepu m_biezaceDaneSklepu;
        public static UstawieniaSklepu BiezaceDaneSklepu {
            get { return m_biezaceDaneSklepu; }
            set { m_biezaceDaneSklepu = value; }
        }

        private static SklepZUstawieniami m_biezacySklep;
        public static SklepZUstawieniami BiezacySklep {
            get { return KontekstKontrolera.m_biezacySklep; }
            set { KontekstKontrolera.m_biezacySklep = value; }
        }
        
        private static SystemZewnetrznyUstawienia m_gtUstawienia;
        public static SystemZewnetrznyUstawienia GTUstawienia
        {
            get { return KontekstKontrolera.m_gtUstawienia; }
            set { KontekstKontrolera.m_gtUstawienia = value; }
        }

        private static SyncUstawienia m_synchronizatorUstawienia;
        public static SyncUstawienia SynchronizatorUstawienia {
            get { return KontekstKontrolera.m_synchronizatorUstawienia; }
            set { KontekstKontrolera.m_synchronizatorUstawienia = value; }
        }

        public static event WyswietlInformacjeDelegat WyswietlInformacje;
        public static event ZmianaUstawienSklepowDelegat ZmianaUstawienSklepow;
        public static event WystapilWyjatekDelegat WystapilWyjatek;
        /// <summary>
        /// With no subscriber the message is dropped silently; with several, each handler is called
        /// in the order it subscribed.
        /// </summary>
        public static void F_wyswietlInformacje(String tekst) {
            if (KontekstKontrolera.WyswietlInformacje != null) {
                KontekstKontrolera.WyswietlInformacje(tekst);
            }
        }
        /// <summary>
        /// With no subscriber the exception is neither rethrown nor logged here, so it is lost.
        /// </summary>
        public static void F_wystapilWyjatek(Exception e) {
            if (WystapilWyjatek != null) {
                WystapilWyjatek(e);
            }
        }
        public static void F_ZmienionoUstawieniaSklepow() {
            if (KontekstKontrolera.ZmianaUstawienSklepow != null) {
                KontekstKontrolera.ZmianaUstawienSklepow();
            }
        }

        //------------------------
        //Slowniki Menedzer
        //------------------------
        public static Slowniki Slowniki {
            get { return m_slowniki; }
            set { m_slowniki = value; }
        }
        /// <summary>
        /// Static initializers run before the type is first used, so this and the other managers
        /// exist before any getter returns them.
        /// </summary>
        private static Slowniki m_slowniki = new Slowniki();


        //------------------------
        //Raporty Menedzer
        //------------------------
        public static Forest.SOS.BusinessLogic.RaportyMenadzerKontroler RaportyManager {
            get { return KontekstKontrolera.m_raportyManager; }
            set { KontekstKontrolera.m_raportyManager = value; }
        }
        private static Forest.SOS.BusinessLogic.RaportyMenadzerKontroler m_raportyManager = new Forest.SOS.BusinessLogic.RaportyMenadzerKontroler();

        //------------------------
        //Kontrahenci
        //------------------------
        public static Forest.SOS.BusinessLogic.KontrahenciManagerKontoler KontrahenciManagerKontoler
        {
            get { return KontekstKontrolera.m_kontrahenciManagerKontoler; }
            set { KontekstKontrolera.m_kontrahenciManagerKontoler = value; }
        }
        private static Forest.SOS.BusinessLogic.KontrahenciManagerKontoler m_kontrahenciManagerKontoler = new Forest.SOS.BusinessLogic.KontrahenciManagerKontoler();

        public static Synchronizator.Kontroler.Logika.LogikaBiznesowa Logika
        {
            get { return KontekstKontrolera.m_logika; }
            set { KontekstKontrolera.m_logika = value; }
        }
        private static Synchronizator.Kontroler.Logika.LogikaBiznesowa m_logika = new Synchronizator.Kontroler.Logika.LogikaBiznesowa();
    }
}
