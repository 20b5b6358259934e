/*
 * Loads and saves the program's XML files for shops, external-system connection settings and
 * synchronizer settings, moving data between those files and the static KontekstKontrolera
 * properties. Each load method replaces the matching context property, and each save method
 * serializes what the context holds at that moment, so a save writes whatever the last load or
 * later edits left there. Password fields pass through an encode step before writing and a decode
 * step after reading, so the context works with decoded values while the files hold encoded ones.
 * One shared instance is reached through F_zwrocXMLManager.
 */
using Forest.Common.DB;
using Forest.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Synchronizator.Kontroler.Obiekty;

namespace Synchronizator.Kontroler.Logika
{
    public class XMLManager
    {
        /// <summary>
        /// Returns the shared instance built by the static field initializer.
        /// </summary>
        public static XMLManager F_zwrocXMLManager()
        {
            return m_XMLManager;
        }

        private string m_katalogMenedzera = Global.CommonApplicationDataDirectory + "menedzer";
        /// <summary>
        /// Paths are built by plain string concatenation, so they rely on
        /// CommonApplicationDataDirectory already ending with a path separator.
        /// </summary>
        private string m_plikBazForesta = Global.CommonApplicationDataDirectory + "synchronizacja\\sklepy.xml";
        private string m_plikPolaczeniaGT = Global.CommonApplicationDataDirectory + "synchronizacja\\system_zewn.xml";
        private string m_plikUstawieniaSynchronizatora = Global.CommonApplicationDataDirectory + "synchronizacja\\synchronizator.xml";

        private static XMLManager m_XMLManager = new XMLManager();

        private void F_sprawdzIUtworzKatalogMenedzera()
        {
        }

        public void F_pobierzSklepy()
        {
            // Resets to an empty list first, so a missing file leaves no shops rather than stale
            // ones; a deserialization error is not caught here and reaches the caller.
            KontekstKontrolera.SklepyForest = new List<SklepZUstawieniami>();
            FileInfo m_plik = new FileInfo(m_plikBazForesta);
            if (!m_plik.Exists)
                return;

            XmlSerializer m_deserializerBazForesta = new XmlSerializer(typeof(List<SklepZUstawieniami>));
            TextReader m_readerBazForesta = new StreamReader(m_plikBazForesta);
            List<SklepZUstawieniami> m_bazyForesta = (List<SklepZUstawieniami>)m_deserializerBazForesta.Deserialize(m_readerBazForesta);
            m_readerBazForesta.Close();

            KontekstKontrolera.SklepyForest = m_bazyForesta;
        }

        public void F_zapiszSklepy()
        {
            F_sprawdzIUtworzKatalogMenedzera();
            List<SklepZUstawieniami> sklepy = KontekstKontrolera.SklepyForest;
            XmlSerializer m_serializerBazForesta = new XmlSerializer(typeof(List<SklepZUstawieniami>));
            // Passing false overwrites any existing file instead of appending to it.
            TextWriter m_writerBazForesta = new StreamWriter(m_plikBazForesta, false, System.Text.Encoding.UTF8);
            m_serializerBazForesta.Serialize(m_writerBazForesta, sklepy);
            m_writerBazForesta.Close();
        }

        public void F_zapiszUstawieniaGT()
        {
            // Works on a copy, so the encoded passwords go only to the file and the context keeps
            // its plain values.
            SystemZewnetrznyUstawienia ustawienia = KontekstKontrolera.GTUstawienia.UtworzKopie() as SystemZewnetrznyUstawienia;

            ustawienia.Haslo = SzyfratorRSA.F_zakodujCiag(ustawienia.Haslo);
            ustawienia.HasloSzefa = SzyfratorRSA.F_zakodujCiag(ustawienia.HasloSzefa);

            F_sprawdzIUtworzKatalogMenedzera();
            XmlSerializer m_serializerPolaczen = new XmlSerializer(typeof(SystemZewnetrznyUstawienia));
            TextWriter m_writerPolaczen = new StreamWriter(m_plikPolaczeniaGT, false, System.Text.Encoding.UTF8);
            m_serializerPolaczen.Serialize(m_writerPolaczen, ustawienia);
            m_writerPolaczen.Close();
        }

        public void F_zapiszUstawieniaSynchronizatora()
        {
            F_sprawdzIUtworzKatalogMenedzera();
            // Encodes the passwords in the shared context object itself; the decode after the
            // write restores it, and that decode runs only if serialization succeeds.
            KontekstKontrolera.SynchronizatorUstawienia.F_kodujHaslo();
            XmlSerializer m_serializerUstawienia = new XmlSerializer(typeof(SyncUstawienia));
            TextWriter m_writerUstawienia = new StreamWriter(m_plikUstawieniaSynchronizatora, false, System.Text.Encoding.UTF8);
            m_serializerUstawienia.Serialize(m_writerUstawienia, KontekstKontrolera.SynchronizatorUstawienia);
            m_writerUstawienia.Close();
            KontekstKontrolera.SynchronizatorUstawienia.F_rozkodujHaslo();
        }

        public bool F_pobierzUstawieniaGT()
        {
            FileInfo m_plik = new FileInfo(m_plikPolaczeniaGT);
            if (!m_plik.Exists)
            {
                // A missing file is not an error: defaults are used and the method still returns
                // true.
                KontekstKontrolera.GTUstawienia = SystemZewnetrznyUstawienia.UstawieniaDomyslne;
            }
            else try
            {
                XmlSerializer m_deserializerPolaczen = new XmlSerializer(typeof(SystemZewnetrznyUstawienia));
                TextReader m_readerPolaczen = new StreamReader(m_plikPolaczeniaGT);
                SystemZewnetrznyUstawienia ustawienia = (SystemZewnetrznyUstawienia)m_deserializerPolaczen.Deserialize(m_readerPolaczen);
                m_readerPolaczen.Close();
                ustawienia.Haslo = SzyfratorRSA.F_rozkodujCiag(ustawienia.Haslo);
                ustawienia.HasloSzefa = SzyfratorRSA.F_rozkodujCiag(ustawienia.HasloSzefa);
                KontekstKontrolera.GTUstawienia = ustawienia;
            }
            catch (Exception)
            {
                // Any failure while reading, deserializing or decoding falls back to defaults and
                // reports false.
                KontekstKontrolera.GTUstawienia = SystemZewnetrznyUstawienia.UstawieniaDomyslne;
                return false; ;
            }
            return true;
        }

        public bool F_pobierzUstawieniaSynchronizatora()
        {
            FileInfo m_plik = new FileInfo(m_plikUstawieniaSynchronizatora);
            // Same rule as the external-system settings: a missing file gives defaults and true, a
            // failure during reading gives defaults and false.
            if (!m_plik.Exists)
            {
                KontekstKontrolera.SynchronizatorUstawienia = SyncUstawienia.UstawieniaDomyslne;
            }
            else try
            {
                XmlSerializer m_deserializerUstawien = new XmlSerializer(typeof(SyncUstawienia));
                TextReader m_readerUstawien = new StreamReader(m_plikUstawieniaSynchronizatora);
                SyncUstawienia ustawienia = (SyncUstawienia)m_deserializerUstawien.Deserialize(m_readerUstawien);
                m_readerUstawien.Close();
                // Decoding happens before assignment, so the context only receives settings whose
                // password has already been decoded.
                ustawienia.F_rozkodujHaslo();
                KontekstKontrolera.SynchronizatorUstawienia = ustawienia;
            }
            catch (Exception)
            {
                KontekstKontrolera.SynchronizatorUstawienia = SyncUstawienia.UstawieniaDomyslne;
                return false; ;
            }
            return true;
        }
    }
}
