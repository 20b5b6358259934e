using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Forest.Common
{
    /// <summary>
    /// Runs the calling thread as another Windows account (the service's administrator), so that
    /// the service controller can reach a service on this or another machine. Impersonate logs
    /// the account on and starts the impersonation; UnImpersonate ends it and frees the token.
    /// </summary>
    public static class ImpersonationUtil
    {
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        [ThreadStatic]
        private static WindowsImpersonationContext m_kontekst;
        [ThreadStatic]
        private static IntPtr m_token;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int dwLogonType, int dwLogonProvider, out IntPtr phToken);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// True when the account was logged on and the thread now runs as it. A null or empty
        /// domain means the local machine.
        /// </summary>
        public static bool Impersonate(string uzytkownik, string haslo, string domena)
        {
            UnImpersonate();
            IntPtr token;
            if (!LogonUser(uzytkownik, string.IsNullOrEmpty(domena) ? "." : domena, haslo, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out token))
                return false;
            m_token = token;
            m_kontekst = new WindowsIdentity(token).Impersonate();
            return true;
        }

        public static void UnImpersonate()
        {
            if (m_kontekst != null)
            {
                m_kontekst.Undo();
                m_kontekst = null;
            }
            if (m_token != IntPtr.Zero)
            {
                CloseHandle(m_token);
                m_token = IntPtr.Zero;
            }
        }
    }
}
