/*
 * Windows service that exposes one InterfejsSynchronizatora object to remote clients over a .NET
 * Remoting TCP channel. OnStart picks a startup mode from the first argument, or from which
 * configuration file exists when there is no usable argument. Each mode registers the channel on a
 * port taken from the arguments or from saved settings, and then either starts the synchronizer
 * with database settings, passes it manager settings, or only opens the channel. After setup the
 * object is marshaled under the URI "Synchronizator". OnStop disconnects it, unregisters the
 * channel by name and stops the synchronizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using System.IO;

using Forest.Synchronizator;
using Forest.Common;
using Forest.Common.DB;
using Forest.Common.XML;
using Synchronizator.Kontroler.Obiekty;
using static Forest.Licencje.DostawcaManageraLicencji;
using Forest.Licencje;

namespace Synchronizator.Serwis
{
    public partial class SerwisSynchronizacji : ServiceBase
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Serializes the whole body of OnStart, so setup and marshaling never overlap.
        /// </summary>
        object lockObject = new object();

        /// <summary>
        /// Created during the first setup attempt; it is published remotely in OnStart and stopped
        /// in OnStop.
        /// </summary>
        private InterfejsSynchronizatora synchronizator;
        private ObjRef referencja;

        /// <summary>
        /// Cleared only after a mode's setup finishes without throwing, so a failed start redoes
        /// setup on the next OnStart; after a success, a later OnStart in the same process only
        /// marshals the object again.
        /// </summary>
        bool notInitialized = true;

        /// <summary>
        /// The three XML paths are built by plain concatenation, so
        /// Global.CommonApplicationDataDirectory must end with a path separator for them to land in
        /// its synchronizacja subfolder.
        /// </summary>
        string m_plikBazForesta = Global.CommonApplicationDataDirectory + @"synchronizacja\sklepy.xml";
        string m_plikUstawieniaSynchronizatora = Global.CommonApplicationDataDirectory + @"synchronizacja\synchronizator.xml";
        string m_plikPolaczeniaGT = Global.CommonApplicationDataDirectory + @"synchronizacja\system_zewn.xml";

        public SerwisSynchronizacji()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers a TCP channel on the given port, retrying while registration fails (for
        /// example while the port is still held). There are 31 attempts in all, with a 1 s pause
        /// after each of the first 30 failures; the 31st failure rethrows the last exception to the
        /// caller.
        /// </summary>
        private void InicjalizujRemoting(int port)
        {
            // With custom errors off, remote callers receive full exception details instead of a
            // generic message.
            RemotingConfiguration.CustomErrorsMode = CustomErrorsModes.Off;

            Dictionary<string, object> props = new Dictionary<string, object>();
            props["port"] = port;
            // OnStop looks the channel up by this exact name to unregister it, so the two strings
            // must stay equal.
            props["name"] = "kanal-serwera-synchronizacji";
            // Full filter level lets the channel's formatters deserialize any serializable type
            // that remote calls pass, not only the low-level set.
            props["typeFilterLevel"] = "Full";
            
            TcpChannel chnl = new System.Runtime.Remoting.Channels.Tcp.TcpChannel(props, null, null);

            int licznik = 0;
            bool zainicjowano = false;
            while (!zainicjowano)
            {
                try
                {
                    ChannelServices.RegisterChannel(chnl, false);
                    zainicjowano = true;
                }
                catch (Exception ex)
                {
                    log.Warn("Nie udana próba inicjalizacji remotingu", ex);
                    // licznik is compared before it is incremented: the values 0 to 29 each lead
                    // to a sleep and a retry, and the value 30 rethrows.
                    if (licznik++ < 30)
                        Thread.Sleep(1000);
                    else
                        throw;
                }
            }
        }

        /// <summary>
        /// Returns SyncUstawienia.UstawieniaDomyslne without reading anything when
        /// synchronizator.xml is missing; otherwise XML deserialization errors propagate to the
        /// caller.
        /// </summary>
        public SyncUstawienia F_pobierzUstawieniaSynchronizatora()
        {
            if (new FileInfo(m_plikUstawieniaSynchronizatora).Exists == false)
                return SyncUstawienia.UstawieniaDomyslne;

            XmlSerializer ser = new XmlSerializer(typeof(SyncUstawienia));
            TextReader reader = new StreamReader(m_plikUstawieniaSynchronizatora);
            SyncUstawienia objectToLoad = (SyncUstawienia)ser.Deserialize(reader);
            reader.Close();

            return objectToLoad;
        }

        /// <summary>
        /// Loads the external-system connection settings and decrypts both stored passwords with
        /// SzyfratorRSA; the defaults returned for a missing file skip decryption.
        /// </summary>
        public SystemZewnetrznyUstawienia F_pobierzUstawieniaGT()
        {
            if (new FileInfo(m_plikPolaczeniaGT).Exists == false)
                return SystemZewnetrznyUstawienia.UstawieniaDomyslne;

            XmlSerializer ser = new XmlSerializer(typeof(SystemZewnetrznyUstawienia));
            TextReader reader = new StreamReader(m_plikPolaczeniaGT);
            SystemZewnetrznyUstawienia objectToLoad = (SystemZewnetrznyUstawienia)ser.Deserialize(reader);
            objectToLoad.Haslo = SzyfratorRSA.F_rozkodujCiag(objectToLoad.Haslo);
            objectToLoad.HasloSzefa = SzyfratorRSA.F_rozkodujCiag(objectToLoad.HasloSzefa);
            reader.Close();

            return objectToLoad;
        }

        /// <summary>
        /// A missing sklepy.xml yields an empty list rather than null.
        /// </summary>
        public List<SklepZUstawieniami> F_pobierzSklepyZXML()
        {
            if (new FileInfo(m_plikBazForesta).Exists == false)
                return new List<SklepZUstawieniami>();

            XmlSerializer ser = new XmlSerializer(typeof(List<SklepZUstawieniami>));
            TextReader reader = new StreamReader(m_plikBazForesta);
            List<SklepZUstawieniami> objectToLoad = (List<SklepZUstawieniami>)ser.Deserialize(reader);
            reader.Close();

            return objectToLoad;
        }

        /// <summary>
        /// The first three modes come from args[0] values 0, 1 and 2; ZarzadzaniePlik and
        /// MenadzerPlik are chosen only by file detection when the mode is still Nieustalony.
        /// </summary>
        enum TypUruchomieniaEnum
        {
            Nieustalony,
            Uslugi,
            Zarzadzanie,
            ZarzadzaniePlik,
            Menadzer,
            MenadzerPlik
        }

        protected override void OnStart(string[] args)
        {
            lock (lockObject)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < args.Length; i++)
                {
                    // Index 6 carries the SQL password in the Uslugi argument layout, so it is
                    // replaced by asterisks before the arguments are logged.
                    sb.Append(i == 6 ? "***" : args[i]);
                    sb.Append(" ");
                } log.Error(string.Format("URUCHAMIANIE - WERSJA MARKETINGOWA: {0}, WERSJA TECHNICZNA: {1}", NumerWersji.Aktualna.WersjaMarketingowa, Global.Wersja));
                log.Error("Parametry uruchomienia: " + sb.ToString());

                if (notInitialized)
                {
                    try
                    {
                        synchronizator = new InterfejsSynchronizatora();

                        TypUruchomieniaEnum typUruchomienia = TypUruchomieniaEnum.Nieustalony;
                        if(args.Length >= 1)
                        {
                            // A non-numeric first argument throws FormatException, which the catch
                            // below reports as a start failure.
                            int typUruchomieniaArg = int.Parse(args[0]);
                            switch (typUruchomieniaArg)
                            {
                                case 0:
                                    typUruchomienia = TypUruchomieniaEnum.Uslugi;
                                    break;
                                case 1:
                                    typUruchomienia = TypUruchomieniaEnum.Zarzadzanie;
                                    break;
                                case 2:
                                    typUruchomienia = TypUruchomieniaEnum.Menadzer;
                                    break;
                                // Any number other than 0, 1 or 2 leaves the mode undecided, so
                                // file detection below decides it.
                                default:
                                    typUruchomienia = TypUruchomieniaEnum.Nieustalony;
                                    break;
                            }
                        }

                        // When both files exist, the single-database file wins, so the mode
                        // becomes ZarzadzaniePlik rather than MenadzerPlik.
                        if(typUruchomienia == TypUruchomieniaEnum.Nieustalony)
                        {
                            if(File.Exists(Global.PlikKonfiguracjiPolaczeniaJednaBaza))
                            {
                                typUruchomienia = TypUruchomieniaEnum.ZarzadzaniePlik;
                            }
                            else if (File.Exists(Global.PlikBazMenadzera))
                            {
                                typUruchomienia = TypUruchomieniaEnum.MenadzerPlik;
                            }
                            else
                            {
                                log.Error("Brak plików ustawień sychronizatora.");
                                throw new Exception("Brak plików ustawień sychronizatora.");
                            }
                        }

                        switch (typUruchomienia)
                        {
                            // Argument layout in this mode: args[1] port, args[2] SQL server,
                            // args[3] database, args[4] authentication mode as an integer, args[5]
                            // login and args[6] optional password.
                            case TypUruchomieniaEnum.Uslugi:
                                {
                                    log.Error("TypUruchomieniaEnum.Uslugi");
                                    int port = int.Parse(args[1]);
                                    ParametryUslugi parametryUslugi = new ParametryUslugi(port);
                                    // The port is saved before the channel is registered;
                                    // ZarzadzaniePlik later reads these ParametryUslugi back with
                                    // Wczytaj to get its port.
                                    parametryUslugi.Zapisz();
                                    InicjalizujRemoting(port);

                                    DBUstawienia ustawienia = new DBUstawienia();
                                    ustawienia.sql_server = args[2];
                                    ustawienia.database = args[3];
                                    ustawienia.auth_mode = (RodzajAutentykacji)int.Parse(args[4]);
                                    // Login and password are filled only for SQLServer
                                    // authentication. A missing args[6] gives an empty password,
                                    // while a missing args[5] throws and fails the start.
                                    if (ustawienia.auth_mode == RodzajAutentykacji.SQLServer)
                                    {
                                        ustawienia.SamLogin = args[5];

                                        if (args.Length > 6)
                                            ustawienia.SamoHaslo = args[6];
                                        else
                                            ustawienia.SamoHaslo = string.Empty;
                                    }
                                    synchronizator.Start(ustawienia);
                                    break;
                                }
                            // Only args[1] is used. Any saved ParametryUslugi keep their other
                            // values and get the new port, and just the channel is opened, without
                            // calling synchronizator.Start.
                            case TypUruchomieniaEnum.Zarzadzanie:
                                {
                                    log.Error("TypUruchomieniaEnum.Zarzadzanie");
                                    int port = int.Parse(args[1]);
                                    ParametryUslugi parametryUslugi = ParametryUslugi.Wczytaj();
                                    if (null == parametryUslugi)
                                    {
                                        parametryUslugi = new ParametryUslugi(port);
                                    }
                                    else
                                    {
                                        parametryUslugi.Port = port;
                                    }
                                    parametryUslugi.Zapisz();

                                    InicjalizujRemoting(port);
                                    break;
                                }
                            case TypUruchomieniaEnum.ZarzadzaniePlik:
                                {
                                    log.Error("TypUruchomieniaEnum.ZarzadzaniePlik");
                                    ParametryUslugi parametryUslugi = ParametryUslugi.Wczytaj();
                                    if (null != parametryUslugi)
                                    {
                                        // Opoznienie is in seconds; for example, 5 gives a 5000 ms
                                        // sleep before the channel is registered.
                                        if(0 < parametryUslugi.Opoznienie)
                                        {
                                            System.Threading.Thread.Sleep(parametryUslugi.Opoznienie * 1000);
                                        }
                                        InicjalizujRemoting(parametryUslugi.Port);

                                        ForestXML objectToLoad = ForestXML.ReadFromXML(Global.PlikKonfiguracjiPolaczeniaJednaBaza);

                                        // Database settings come from the startup section of the
                                        // single-database XML file rather than from arguments.
                                        DBUstawienia ustawienia = objectToLoad.startup;

                                        synchronizator.Start(ustawienia);
                                    }
                                    else
                                    {
                                        log.Error("Brak ustawien usługi (jeden sklep)");
                                        throw new Exception("Brak ustawień usługi (jeden sklep)");
                                    }
                                    break;
                                }
                            // The port comes from synchronizator.xml, or from the defaults if the
                            // file is missing. The external-system settings, with their passwords
                            // already decrypted, go to InicjujUstawieniaMenedzera instead of
                            // Start.
                            case TypUruchomieniaEnum.Menadzer:
                                {
                                    log.Error("TypUruchomieniaEnum.Menadzer");
                                    SyncUstawienia synchronizatorUstawienia = F_pobierzUstawieniaSynchronizatora();

                                    if (synchronizatorUstawienia != null)
                                    {
                                        log.Info("Wczytano ustawienia synchronizatora (wiele sklepów)");
                                        InicjalizujRemoting(synchronizatorUstawienia.Port);

                                        SystemZewnetrznyUstawienia uFSG = F_pobierzUstawieniaGT();

                                        synchronizator.InicjujUstawieniaMenedzera(uFSG);
                                    }
                                    else
                                    {
                                        log.Error("Brak ustawień sychronizatora (wiele sklepów)");
                                        throw new Exception("Brak ustawień sychronizatora (wiele sklepów)");
                                    }
                                    break;
                                }
                            // Same as Menadzer, except that it first waits Opoznienie seconds
                            // taken from the synchronizer settings.
                            case TypUruchomieniaEnum.MenadzerPlik:
                                {
                                    log.Error("TypUruchomieniaEnum.Menadzer");
                                    SyncUstawienia synchronizatorUstawienia = F_pobierzUstawieniaSynchronizatora();
                                    System.Threading.Thread.Sleep(synchronizatorUstawienia.Opoznienie * 1000);

                                    if (synchronizatorUstawienia != null)
                                    {
                                        log.Error("Wczytano ustawienia synchronizatora (wiele sklepów)");
                                        InicjalizujRemoting(synchronizatorUstawienia.Port);

                                        SystemZewnetrznyUstawienia uFSG = F_pobierzUstawieniaGT();

                                        synchronizator.InicjujUstawieniaMenedzera(uFSG);
                                    }
                                    else
                                    {
                                        log.Error("Brak ustawień sychronizatora (wiele sklepów)");
                                        throw new Exception("Brak ustawień sychronizatora (wiele sklepów)");
                                    }
                                    break;
                                }
                        }
                                                
                        notInitialized = false;
                    }
                    catch (Exception ex)
                    {
                        log.Fatal("Błąd podczas startu serwisu synchronizacji", ex);
                        throw new Exception("crap");
                    }
                }

                log.Error("Start serwisu synchronizacji");
                // Runs on every OnStart, including when setup was skipped, and publishes the
                // object under the URI "Synchronizator" on the registered channel.
                referencja = RemotingServices.Marshal(synchronizator, "Synchronizator");
            }
        }

        /// <summary>
        /// Shutdown order: disconnect the object first so no new remote calls reach it, then
        /// unregister the channel by name, then stop the synchronizer. Any failure is logged and
        /// rethrown to the service control manager.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                log.Error("Stop serwisu synchronizacji");
                RemotingServices.Disconnect(synchronizator);
                ChannelServices.UnregisterChannel(ChannelServices.GetChannel("kanal-serwera-synchronizacji"));
                synchronizator.Stop();
            }
            catch (Exception ex)
            {
                log.Fatal("Błąd podczas zatrzymywania serwisu synchronizacji", ex);
                throw;
            }
        }
    }
}
