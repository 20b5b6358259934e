using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Forest
{
    /// <summary>
    /// Powłoka systemu Windows: program jako powłoka (logowanie systemowe) albo Explorer, blokada stacji,
    /// wylogowanie i wyłączenie komputera.
    /// </summary>
    public static class Shell
    {
        /// <summary>
        /// Flags for ExitWindowsEx, combined with OR: EWX_SHUTDOWN | EWX_FORCE is 0x1 | 0x4 = 0x5.
        /// EWX_LOGOFF is 0, so ORing it into another flag changes nothing.
        /// </summary>
        public const uint EWX_LOGOFF = 0x0;
        public const uint EWX_SHUTDOWN = 0x1;
        public const uint EWX_FORCE = 0x4;

        private const string KluczWinlogon = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";
        private const string PowlokaExplorer = "explorer.exe";

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool LockWorkStation();

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool ExitWindowsEx(uint uFlags, uint dwReason);

        private static string F_zwrocPowloke()
        {
            // Null when the Winlogon key or its Shell value is missing, or when the value is not a
            // string.
            using (RegistryKey klucz = Registry.LocalMachine.OpenSubKey(KluczWinlogon))
                return klucz == null ? null : klucz.GetValue("Shell") as string;
        }

        private static void F_ustawPowloke(string powloka)
        {
            // CreateSubKey opens the key for writing and creates it if absent. Writing under HKLM
            // needs administrative rights.
            using (RegistryKey klucz = Registry.LocalMachine.CreateSubKey(KluczWinlogon))
                klucz.SetValue("Shell", powloka);
        }

        public static bool F_czyShellemJestForest()
        {
            string powloka = F_zwrocPowloke();
            // Compared without regard to case against the full path of the running executable.
            // F_UstawShellaForest writes that same string.
            return powloka != null && String.Equals(powloka, Application.ExecutablePath, StringComparison.OrdinalIgnoreCase);
        }

        public static void F_UstawShellaForest()
        {
            F_ustawPowloke(Application.ExecutablePath);
        }

        public static void F_UstawShellaExplorer()
        {
            // A bare file name, so F_czyShellemJestForest returns false after this call.
            F_ustawPowloke(PowlokaExplorer);
        }

        public static void F_wylaczKomputer()
        {
            ExitWindowsEx(EWX_SHUTDOWN | EWX_FORCE, 0);
        }
    }
}
