/*
 * Starts or stops the service named "ForeST Synchronizacja" on a given machine and returns a
 * numeric exit code. Main parses the arguments into static fields. KontrolujUsluge then finds the
 * service and keeps its controller. Only after that does UruchomUsluge or ZatrzymajUsluge act on
 * it, and each of those returns 3 while no controller was found. In advanced mode, each step
 * impersonates the given user separately and reverts in a finally block.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using Forest.Common;

namespace Synchronizator.Tools {
  static class Program {
    /// <summary>
    /// The first argument picks the operation: "start" gives URUCHOM and any other value gives
    /// ZATRZYMAJ.
    /// </summary>
    private enum OperacjaEnum { URUCHOM = 0, ZATRZYMAJ = 1 };

    /// <summary>
    /// Set by KontrolujUsluge to the matching service; it is the only controller from the
    /// enumeration that is not disposed.
    /// </summary>
    static ServiceController m_serviceController;
    static OperacjaEnum operacja;
    static string adres;
    static bool zaawansowane;
    static string uzytkownik;
    static string haslo;
    static string domena;
    static int port;
    /// <summary>
    /// Used both to read an empty password and to record the message of an unexpected exception.
    /// </summary>
    static string tempPath;
    
    [STAThread]
    static int Main(params string[] args) {
      // dopuszczalne kody wyjścia:
      // 0 powodzenie
      // 1 niepowodzenie podszyncia
      // 2 usluga nie istnieje
      // 3 nie zainicjalizowano usugi
      // 4 uruchomienie - błąd
      // 5 uruchomienie - czas upłynął
      // 6 wczytanie parametrów - błąd
      // 7 inny

      try {
        try {
          // Any exception while parsing, such as a missing argument or a non-numeric port, ends
          // with 6 before the service is touched.
          WczytajParametry(args);
        }
        catch {
          return 6;
        }

        var kodWyjscia = KontrolujUsluge();
        if (kodWyjscia == 0) {
          if (operacja == OperacjaEnum.URUCHOM) {
            return UruchomUsluge();
          }
          else {
            return ZatrzymajUsluge();
          }
        }
        else {
          return kodWyjscia;
        }
      }
      catch (Exception ex) {
        try {
          // A failure to write the message is swallowed, so 7 is still returned.
          System.IO.File.WriteAllText(tempPath, ex.Message);
        }
        catch {

        }
        return 7;
      }
    }

    /// <summary>
    /// Expects "start address port flag tempPath [user password [domain]]"; for example, "start srv
    /// 9000 TRUE t u p" gives port 9000, advanced mode and a null domain. Any other first word
    /// means stop, whose layout lacks the port, so each later index is one lower. The flag is
    /// compared without regard to case.
    /// </summary>
    static void WczytajParametry(params string[] args) {
      if (args[0] == "start") {
        operacja = OperacjaEnum.URUCHOM;
        adres = args[1];
        port = Int32.Parse(args[2]);
        zaawansowane = args[3].ToLower().Equals("true");
        tempPath = args[4];

        if (zaawansowane) {
          uzytkownik = args[5];
          haslo = args[6];
          if (args.Length >= 8) {
            domena = args[7];
          }
        }
      }
      else {
        operacja = OperacjaEnum.ZATRZYMAJ;
        adres = args[1];
        zaawansowane = args[2].ToLower().Equals("true");
        tempPath = args[3];
        if (zaawansowane) {
          uzytkownik = args[4];
          haslo = args[5];
          if (args.Length >= 7) {
            domena = args[6];
          }
        }
      }
      // An empty password is read from the temp file, where the controller puts it to keep it
      // off the command line.
      if (zaawansowane && haslo.Length == 0)
        haslo = File.ReadAllText(tempPath);
    }

    static int KontrolujUsluge() {
      m_serviceController = null;
      bool impersonacja = false;
      try {
        #region Impersonacja
        if (zaawansowane) {
          // This impersonation lasts only for the lookup, so start and stop must impersonate
          // again.
          impersonacja = ImpersonationUtil.Impersonate(uzytkownik, haslo, domena);

          if (!impersonacja) {
            return 1;
          }
        }
        #endregion
        #region Wybierz usługę
        try {
          // Any exception while listing the machine's services gives 1, the same code as a failed
          // impersonation.
          ServiceController[] services = ServiceController.GetServices(adres);
          foreach (ServiceController s in services) {
            // If several services match, the last one wins.
            if (s.ServiceName.Equals("ForeST Synchronizacja")) {
              m_serviceController = s;
            }
          }
          foreach (ServiceController s in services) {
            if (s != m_serviceController) {
              s.Dispose();
            }
          }
        }
        catch {
          return 1;
        }

        if (m_serviceController == null) {
          return 2;
        }
        #endregion
        return 0;
      }
      finally {
        #region Koniec impersonacji
        if (impersonacja) {
          ImpersonationUtil.UnImpersonate();
        }
        #endregion
      }
    }

    /// <summary>
    /// Opens a TCP remoting channel on the port and stops it listening at once. Its only effect for
    /// the caller is whether it throws, which UruchomUsluge turns into code 4.
    /// </summary>
    static void SprawdzCzyPortWolny(int port) {
      Dictionary<string, object> channelProperties = new Dictionary<string, object>();
      channelProperties["port"] = port;
      channelProperties["name"] = "kanal-serwera-synchronizacji";
      channelProperties["typeFilterLevel"] = "Low";

      TcpChannel tcpChannel = new TcpChannel(channelProperties, new BinaryClientFormatterSinkProvider(), new BinaryServerFormatterSinkProvider());
      tcpChannel.StopListening(null);
    }

    static int UruchomUsluge() {

      if (m_serviceController == null) {
        return 3;
      }
      #region Start usługi
      // Only a stopped service is started; any other status returns 0 without acting.
      if (m_serviceController.Status == ServiceControllerStatus.Stopped) {
        bool impersonacja = false;
        try {
          #region Impersonacja
          if (zaawansowane) {
            impersonacja = ImpersonationUtil.Impersonate(uzytkownik, haslo, domena);

            if (!impersonacja) {
              return 1;
            }
          }
          #endregion
          try {
            SprawdzCzyPortWolny(port);
            // The service receives "1" and the port as its start arguments.
            m_serviceController.Start(new string[] { "1", port.ToString() });
          }
          catch {
            return 4;
          }
          try {
            // Waits up to 60 seconds; a timeout or other failure gives 5.
            m_serviceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 60));
          }
          catch {
            return 5;
          }
        }
        finally {
          #region Koniec impersonacji
          if (impersonacja) {
            ImpersonationUtil.UnImpersonate();
          }
          #endregion
        }
      }
      #endregion
      return 0;
    }

    public static int ZatrzymajUsluge() {

      if (m_serviceController == null) {
        return 3;
      }
      #region Stop usługi
      if (m_serviceController.Status != ServiceControllerStatus.Stopped) {
        bool impersonacja = false;
        try {
          #region Impersonacja
          if (zaawansowane) {
            impersonacja = ImpersonationUtil.Impersonate(uzytkownik, haslo, domena);

            if (!impersonacja) {
              return 1;
            }
          }
          #endregion
          // A stop already in progress is only waited on, not requested again.
          if (m_serviceController.Status != ServiceControllerStatus.StopPending) {
            m_serviceController.Stop();
          }
          // Waits up to 30 seconds. Exceptions from here or from Stop reach Main, which records
          // the message and returns 7.
          m_serviceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
        }
        finally {
          #region Koniec impersonacji
          if (impersonacja) {
            ImpersonationUtil.UnImpersonate();
          }
          #endregion
        }
      }
      #endregion
      return 0;
    }
  }
}
