/*
 * Handles licences fetched from the Navireo trading system and a .NET version check run before
 * synchronization. Fetching confirms the licence manager reports Navireo, reads the Forest
 * database identifier from the licence stored in the database, then asks the Sfera API for the
 * requested number of licences. The file also holds a comparer that orders documents by opening
 * date, newest first.
 */
using Forest.Common;
using Forest.Licencje;
using Forest.Obiekty;
using Forest.Synchronizator.Sfera;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Forest.Synchronizator
{
    /// <summary>
    /// Klasa umożliwiająca synchronizowanie bazy Forest z systemem zewnętrznym
    /// </summary>
    public partial class Synchronizacja
    {
        /// <summary>
        /// Throws InvalidOperationException unless the licence manager's version is Navireo, so the
        /// Sfera call is never reached for other systems.
        /// </summary>
        internal InformacjeLicencyjneNavireo F_PobierzLicencjeZNavireo(int liczbaLicencji)
        {
            if (DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta !=
                WersjaSprintaEnum.Navireo)
            {
                throw new InvalidOperationException("Nieprawidłowy system handlowy - oczekiwano Navireo");
            }
            // The licence read from the Forest database supplies the identifier that is passed to
            // Navireo with the request.
            var ld = DostawcaManageraLicencji.ManagerLicencji.OdczytajLicencjeZBazyDanych(m_ForestDB.Settings.ConnectionString);
            return PobierzLicencje(ld.IdentyfikatorBazyForesta, liczbaLicencji);
        }
        private InformacjeLicencyjneNavireo PobierzLicencje(Guid identyfikatorBazyForesta, int liczbaLicencji)
        {
            // The request needs the Navireo-specific API type, so any other Sfera implementation
            // is rejected with ArgumentException before logging in.
            var api = m_sfera as GtNavireoSferaApi;
            if (api == null)
            {
                throw new ArgumentException("Niepoprawne API do Sfery - oczekiwano API Navireo");
            }

            F_LogujDoSfery(null, null);
            try
            {
                return api.PobierzLicencjeZNavireo(identyfikatorBazyForesta, liczbaLicencji);
            }
            finally
            {
                // Logging out in finally ends the Sfera session even when the request throws.
                F_WylogujZeSfery();
            }
        }

        public WynikSprawdzaniaMozliwosciSynchronizacji F_sprawdzCzyPoprawnaWersjaNet()
        {
            // The check fails only for a Forest version syncing with Navireo whose registry
            // Release value is below the fixed threshold; every other combination passes.
            if (DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == WersjaSprintaEnum.Forest &&
                m_SystemZewnDB.Settings.RodzajSystemuZewnetrznego == SystemZewnetrzny.Navireo
                &&

                Convert.ToInt32(Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\").GetValue("Release"))
                < 394254)
            {
                return new WynikSprawdzaniaMozliwosciSynchronizacji(false, "brak aktualnej wersji pakietu .NET. Wymagana wersja to 4.6.1 lub nowsza.");
            }
          
            return new WynikSprawdzaniaMozliwosciSynchronizacji(true);
        }
        private static string unauthorizedExceptionMessage = "Użytkownik zlecający zadanie synchronizacji prawdopodobnie nie posiada odpowiednich uprawnień do wykonania operacji w systemie handlowym. Zmień użytkownika zlecającego w Synchronizacja/Zadania/Popraw.";
        #region enumy
        /// <summary>
        /// Lista dostępnych statusów licencji do synchronizacji z Sferą.
        /// </summary>
        public enum StatusLicencjiEnum
        {
            Demo = 1,
            Wygasla = 2,
            Zarejestrowana = 4,
            Prawidlowa = 8,
            /// <summary>
            /// Equals Prawidlowa | Zarejestrowana (8 + 4); the other values are distinct powers of
            /// two.
            /// </summary>
            PrawodlowaIZarejestrowana = 12,
            Niezarejestrowana = 16,
            ZleUprawnienia = 32,
            Nowa = 64
        }
        #endregion

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static object m_dokumentyLock = new object();

        private static int idProduktuInGT = 35;
    }

    public class KomparatorPoDacieWystDokumentu : IComparer<Dokument>
    {
        /// <summary>
        /// Dates are compared in reverse, so a document opened on the 5th sorts before one opened
        /// on the 3rd.
        /// </summary>
        public int Compare(Dokument x, Dokument y)
        {
            if (x.DataOtwarcia > y.DataOtwarcia)
                return -1;
            if (x.DataOtwarcia == y.DataOtwarcia)
                return 0;
            return 1;
        }
    }
}
