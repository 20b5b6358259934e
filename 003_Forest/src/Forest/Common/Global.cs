/*
 * Holds process-wide settings in static fields. The static constructor fills fixed names, the
 * Windows administrator flag, the version of the executing assembly and an application name chosen
 * from the licence manager's edition. Inicjalizuj then builds every folder and file path from that
 * application name. Inicjalizuj must run before any path property is read, because those fields
 * stay null until then. Several name properties have setters, so other code can replace the
 * defaults at run time.
 */
using System;
using System.IO;

namespace Forest.Common
{
    public class Global
    {
        private static string applicationName;
        private static string systemHandlowyName;
        private static string scriptPath;
        private static string applicationDataDirectory;
        private static string commonApplicationDataDirectory;
        private static string mssqlserverDirectory;
        private static string m_przedrostakBazy;
        private static string m_wersja;
        private static string m_nazwaPos;
        private static string m_nazwaSos;
        private static string m_firma;
        private static string m_rozszerzeniaObrazkow;
        /// <summary>
        /// Beta has no setter and only the static constructor writes this field, with false, so in
        /// the shown code Beta stays false.
        /// </summary>
        private static bool m_beta;
        /// <summary>
        /// Filled once at type initialisation from the current Windows identity, so it reflects the
        /// process token and not a later change of group membership.
        /// </summary>
        private static bool m_Admin;
        private static string m_plikBazForesta;
        public const string SERVICENAME = "ForeST Synchronizacja";
        public const string SERVICEDISPLAYNAME = "Vendorix Szybka Sprzedaż Serwer komunikacji";
        /// <summary>
        /// This and the next three file paths stay null until Inicjalizuj runs, because only that
        /// method assigns them.
        /// </summary>
        private static string m_plikKonfiguracjiPolaczeniaJednaBaza;
        private static string m_plikParametrowUslugiSynchronizacji;
        private static string m_plikOpcjonalnyOpoznieniaStartuUslugi;
        private static string m_nazwaMenadzera;

        public static bool Admin
        {
            get { return m_Admin; }
        }

        public static string PlikBazMenadzera
        {
            get { return m_plikBazForesta; }
        }

        /// <summary>
        /// The only path property with a setter, so code running after Inicjalizuj can point the
        /// start-delay file elsewhere.
        /// </summary>
        public static string PlikOpcjonalnyOpoznieniaStartuUslugi
        {
            get { return m_plikOpcjonalnyOpoznieniaStartuUslugi; }
            set { m_plikOpcjonalnyOpoznieniaStartuUslugi = value; }
        }

        public static string PlikParametrowUslugiSynchronizacji
        {
            get { return m_plikParametrowUslugiSynchronizacji; }
        }

        public static string PlikKonfiguracjiPolaczeniaJednaBaza
        {
            get { return m_plikKonfiguracjiPolaczeniaJednaBaza; }
        }

        public static bool Beta
        {
            get
            {
                return m_beta;
            }
        }
        /// <summary>
        /// The value follows the description|pattern pair format of a file dialog filter. There are
        /// six pairs: the first combines all five image types and the last matches every file.
        /// </summary>
        public static string RozszerzeniaObrazkow
        {
            get
            {
                return m_rozszerzeniaObrazkow;
            }
        }
        public static string Firma
        {
            get
            {
                return m_firma;
            }
            set
            {
                m_firma = value;
            }
        }
        public static string NazwaMenadzera
        {
            get
            {
                return m_nazwaMenadzera;
            }
            set
            {
                m_nazwaMenadzera = value;
            }
        }
        public static string NazwaPos
        {
            get
            {
                return m_nazwaPos;
            }
            set
            {
                m_nazwaPos = value;
            }
        }
        public static string NazwaSos
        {
            get
            {
                return m_nazwaSos;
            }
            set
            {
                m_nazwaSos = value;
            }
        }
        public static string Wersja
        {
            get
            {
                return m_wersja;
            }
            set
            {
                m_wersja = value;
            }
        }
        public static string PrzedrostekBazy
        {
            get { return m_przedrostakBazy; }
            set { m_przedrostakBazy = value; }
        }
        /// <summary>
        /// A relative folder name ending in a backslash, so callers can append a file name
        /// directly.
        /// </summary>
        public static string MsSqlServerDirectory
        {
            get
            {
                return mssqlserverDirectory;
            }
        }
        public static string ApplicationName
        {
            get
            {
                return applicationName;
            }
        }
        public static string SystemHandlowyName
        {
            get { return systemHandlowyName; }
        }
        public static string ScriptPath
        {
            get
            {
                return scriptPath;
            }
        }
        /// <summary>
        /// Null until Inicjalizuj runs, since the static constructor does not set it.
        /// </summary>
        public static string ApplicationDataDirectory
        {
            get
            {
                return applicationDataDirectory;
            }
        }
        public static string CommonApplicationDataDirectory
        {
            get
            {
                return commonApplicationDataDirectory;
            }
        }
        /// <summary>
        /// Runs once, before the first access to any member of Global, so the values below are
        /// ready even if Inicjalizuj is never called.
        /// </summary>
        static Global()
        {
            m_rozszerzeniaObrazkow = "Obrazy (*.bmp;*.jpg;*.jpeg;*.gif;*.png)|*.bmp;*.jpg;*.jpeg;*.gif;*.png|" +
                                            "Obrazy BMP (*.bmp)|*.bmp|" +
                                            "Obrazy JPEG (*.jpeg;*.jpg)|*.jpg;*.jpeg|" +
                                            "Obrazy GIF (*.gif)|*.gif|" +
                                            "Obrazy PNG (*.png)|*.png|" +
                                            "Wszystkie pliki (*.*)|*.*";
            m_beta = false;
            m_Admin = false;

            // IsInRole checks the token of the running process. Under User Account Control a
            // non-elevated process usually gets false here even for a member of Administrators.
            System.Security.Principal.WindowsPrincipal pricipal = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent());
            m_Admin = pricipal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);

            m_firma = "Vendorix S.A.";
            // The licence edition picks the application name. Inicjalizuj puts that name into both
            // data paths, so each edition gets its own folders.
            if (Licencje.DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == Licencje.WersjaSprintaEnum.Subiekt_GT)
            {
                applicationName = "Subiekt Sprint";
                systemHandlowyName = "Subiekt GT / Subiekt nexo";
            }
            else
            {
                applicationName = "Navireo Szybka Sprzedaż";
                systemHandlowyName = "Navireo";
            }
            m_nazwaPos = "Stanowisko Sprzedaży";
            m_nazwaSos = "Zarządzanie Sklepem";
            m_nazwaMenadzera = "Menedżer synchronizacji";
            mssqlserverDirectory = "mssqlserver\\";
            m_przedrostakBazy = "Vendorix_";
            m_wersja = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        /// <summary>
        /// Paths are joined with backslashes and each folder path ends with one. For example, if
        /// the common data folder is C:\ProgramData, the sync files land in
        /// C:\ProgramData\&lt;company&gt;\&lt;applicationName&gt;\synchronizacja\. Depends on
        /// applicationName, which the static constructor has already set.
        /// </summary>
        public static void Inicjalizuj()
        {
            applicationDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + "Vendorix" + "\\" + applicationName + "\\";
            commonApplicationDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + "Vendorix" + "\\" + applicationName + "\\";
            scriptPath = commonApplicationDataDirectory + "SQL\\";
            // Directory.CreateDirectory also creates missing parent folders, so the whole common
            // data tree comes into existence here on first run.
            if(!Directory.Exists(Global.commonApplicationDataDirectory + "synchronizacja"))
            {
                Directory.CreateDirectory(Global.commonApplicationDataDirectory + "synchronizacja");
            }
            m_plikKonfiguracjiPolaczeniaJednaBaza = commonApplicationDataDirectory + "synchronizacja" + "\\" + "startup.xml";
            m_plikParametrowUslugiSynchronizacji = commonApplicationDataDirectory + "synchronizacja" + "\\" + "parametryUslugi.xml";
            m_plikBazForesta = commonApplicationDataDirectory + "synchronizacja" + "\\" + "sklepy.xml";            
            // Unlike the three files above, this one sits directly in the common data folder and
            // not in synchronizacja.
            m_plikOpcjonalnyOpoznieniaStartuUslugi = commonApplicationDataDirectory + "opoznienieFiskalizacji.txt";
        }
        /// <summary>
        /// True for the NT platform with major version 6 or higher. For example, 6.1 gives true and
        /// 5.1 gives false.
        /// </summary>
        public static bool AtLeastVista()
        {
            return (Environment.OSVersion.Platform == System.PlatformID.Win32NT
                                        && !(Environment.OSVersion.Version.Major < 6));
        }       
    }
}
