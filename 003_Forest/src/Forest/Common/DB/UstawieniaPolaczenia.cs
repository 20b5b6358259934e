/*
 * Bundles the three connection settings shown in the configuration grid: the ForeST database, the
 * external system used for synchronization and the synchronizer service. The memento pair covers
 * only the external system and synchronizer parts, and DBUstawienia is neither copied nor
 * restored. UtworzKopie builds new settings objects and fills them field by field. WczytajKopie
 * instead writes the snapshot's values into the objects already held, so both GTUstawienia and
 * SyncUstawienia must be set before either method runs.
 */
using System.ComponentModel;
using Forest.Urzadzenia.ObiektyUstawien;

namespace Forest.Common.DB
{
    public class UstawieniaPolaczenia : IMemento
    {
        private DBUstawienia m_dbUStawienia;
        private SystemZewnetrznyUstawienia m_GTUstawienia;
        private SyncUstawienia m_SyncUstawienia;

        /// <summary>
        /// W³adoœci docelowego systemu zewnêtrznego.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName(@"Połączenie z bazą danych")]
        [Description("Umożliwia podgląd ustawień połaczenia z bazą danych ForeST. Dane te są zapisane w pliku startowym lub w pliku domyślnym Forest.xml.")]
        public DBUstawienia DBUstawienia
        {
            get { return m_dbUStawienia; }
            set { m_dbUStawienia = value; }
        }

        /// <summary>
        /// W³adoœci docelowego systemu zewnêtrznego.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName(@"Połączenie z systemem zewnętrznym")]
        [Description("Ustawienia połączenia z systemem zewnętrznym - do synchronizacji danych.")]
        public SystemZewnetrznyUstawienia GTUstawienia
        {
            get { return m_GTUstawienia; }
            set { m_GTUstawienia = value; }
        }
        /// <summary>
        /// W³adoœci docelowego systemu zewnêtrznego.
        /// </summary>
        [DefaultValue(null)]
        [DisplayName(@"Połączenie z Synchronizatorem")]
        [Description("Ustawienia połączenia z Synchronizatorem.")]
        public SyncUstawienia SyncUstawienia
        {
            get { return m_SyncUstawienia; }
            set { m_SyncUstawienia = value; }
        }

        #region IMemento Members

        public object UtworzKopie()
        {
            UstawieniaPolaczenia up = new UstawieniaPolaczenia();
            up.m_GTUstawienia = new SystemZewnetrznyUstawienia();
            up.GTUstawienia.AutentykacjaWindows = GTUstawienia.AutentykacjaWindows;
            up.GTUstawienia.Baza = GTUstawienia.Baza;
            up.GTUstawienia.Haslo = GTUstawienia.Haslo;
            up.GTUstawienia.Uzytkownik = GTUstawienia.Uzytkownik;
            up.GTUstawienia.Serwer = GTUstawienia.Serwer;
            // Values go through the SyncUstawienia setters: Adres must be non-null, since its
            // setter lower-cases it, and setting Haslo leaves the copy's HasloZakodowane false.
            up.SyncUstawienia = new SyncUstawienia();
            up.SyncUstawienia.Adres = this.SyncUstawienia.Adres;
            up.SyncUstawienia.Port = this.SyncUstawienia.Port;
            up.SyncUstawienia.Uzytkownik = this.SyncUstawienia.Uzytkownik;
            up.SyncUstawienia.Domena = this.SyncUstawienia.Domena;
            up.SyncUstawienia.Haslo = this.SyncUstawienia.Haslo;
            // Setting Zaawansowane also updates the Browsable attributes of the account
            // properties.
            up.SyncUstawienia.Zaawansowane = this.SyncUstawienia.Zaawansowane;
            return up;
        }

        public void WczytajKopie(object kopia)
        {
            // Throws InvalidCastException for any other type; the snapshot should come from
            // UtworzKopie so that its inner objects exist.
            UstawieniaPolaczenia up = (UstawieniaPolaczenia)kopia;

            m_GTUstawienia.AutentykacjaWindows = up.m_GTUstawienia.AutentykacjaWindows;
            m_GTUstawienia.Baza = up.m_GTUstawienia.Baza;
            m_GTUstawienia.Haslo = up.m_GTUstawienia.Haslo;
            m_GTUstawienia.Uzytkownik = up.m_GTUstawienia.Uzytkownik;
            m_GTUstawienia.Serwer = up.m_GTUstawienia.Serwer;

            m_SyncUstawienia.Adres = up.m_SyncUstawienia.Adres;
            m_SyncUstawienia.Port = up.m_SyncUstawienia.Port;
            m_SyncUstawienia.Uzytkownik = up.m_SyncUstawienia.Uzytkownik;
            m_SyncUstawienia.Zaawansowane = up.m_SyncUstawienia.Zaawansowane;
            m_SyncUstawienia.Domena = up.m_SyncUstawienia.Domena;
            // Assigning Haslo clears HasloZakodowane, so after a restore the password is treated
            // as plain text.
            m_SyncUstawienia.Haslo = up.m_SyncUstawienia.Haslo;
        }

        #endregion
    }
}
