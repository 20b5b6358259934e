/*
 * Adds and removes Windows Firewall authorized-application exceptions through the HNetCfg COM
 * objects, working on the current profile of the local policy. Both public methods get that
 * profile from ZwrocProfil. Any exception is caught and only logged, so callers get no sign that
 * the change failed.
 */
using System;
using System.Reflection;
using log4net;
using NetFwTypeLib;

namespace Common
{
  public static class FirewallManager
  {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public static void DodajWyjatekZapory(string nazwaPlikuWykonywalnego, string nazwaWyjatku)
    {
      try
      {
        INetFwProfile profile = ZwrocProfil();
        
        INetFwAuthorizedApplication authApp = (INetFwAuthorizedApplication) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication"));
        authApp.Name = nazwaWyjatku;
        authApp.ProcessImageFileName = nazwaPlikuWykonywalnego;
        authApp.Enabled = true;
        // A remote address of "*" together with NET_FW_SCOPE_ALL lets the executable accept
        // traffic from any remote host.
        authApp.RemoteAddresses = "*";
        authApp.Scope = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;

        profile.AuthorizedApplications.Add(authApp);
      }
      catch (Exception e)
      {
        log.Error("Błąd podczas dodawania wyjątku zapory", e);
      }
    }

    public static void UsunWyjatekZapory(string nazwaPlikuWykonywalnego)
    {
      try
      {
        INetFwProfile profile = ZwrocProfil();
        // The entry is found by its executable path, not by the exception name given when it was
        // added.
        profile.AuthorizedApplications.Remove(nazwaPlikuWykonywalnego);
      }
      catch (Exception e)
      {
        log.Error("Błąd podczas usuwania wyjątku zapory", e);
      }
    }

    private static INetFwProfile ZwrocProfil()
    {
      INetFwMgr mgr = (INetFwMgr)Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwMgr"));
      return mgr.LocalPolicy.CurrentProfile;
    }
  }
}
