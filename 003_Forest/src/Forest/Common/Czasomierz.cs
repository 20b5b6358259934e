using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Forest.Common
{
    /// <summary>
    /// One running measurement of the stopwatch: ended once with Zakoncz (or at the end of a
    /// using block).
    /// </summary>
    public class Uchwyt : IDisposable
    {
        private readonly Stopwatch m_stoper = Stopwatch.StartNew();

        internal Uchwyt(string nazwa, string opis, int poziom)
        {
            Nazwa = nazwa;
            Opis = opis;
            Poziom = poziom;
        }

        public string Nazwa { get; private set; }
        public string Opis { get; private set; }
        internal int Poziom { get; private set; }
        public bool Zakonczony { get; private set; }
        public TimeSpan Czas { get { return m_stoper.Elapsed; } }

        public void Zakoncz()
        {
            if (Zakonczony)
                return;
            m_stoper.Stop();
            Zakonczony = true;
            Czasomierz.F_zakonczony(this);
        }

        public void Dispose()
        {
            Zakoncz();
        }
    }

    /// <summary>
    /// Times the steps of a long job (a synchronisation): each step started with RozpocznijPomiar
    /// and ended with Zakoncz; a step started while another runs is nested in it. ZwrocWyniki
    /// lists them for the log.
    /// </summary>
    public static class Czasomierz
    {
        private static readonly object s_blokada = new object();
        private static readonly List<Uchwyt> s_pomiary = new List<Uchwyt>();
        private static int s_poziom;

        public static void Resetuj()
        {
            lock (s_blokada)
            {
                s_pomiary.Clear();
                s_poziom = 0;
            }
        }

        public static Uchwyt RozpocznijPomiar(string nazwa)
        {
            return RozpocznijPomiar(nazwa, null);
        }

        public static Uchwyt RozpocznijPomiar(string nazwa, string opis)
        {
            lock (s_blokada)
            {
                Uchwyt u = new Uchwyt(nazwa, opis, s_poziom++);
                s_pomiary.Add(u);
                return u;
            }
        }

        internal static void F_zakonczony(Uchwyt u)
        {
            lock (s_blokada)
            {
                if (s_poziom > 0)
                    s_poziom--;
            }
        }

        /// <summary>
        /// The steps in the order they started, indented by nesting, with their time in
        /// milliseconds. Steps shorter than minimalnyCzasSek seconds are left out; without szczegolowo only
        /// the outermost steps are listed.
        /// </summary>
        public static string ZwrocWyniki(bool szczegolowo, int minimalnyCzasSek)
        {
            StringBuilder sb = new StringBuilder();
            lock (s_blokada)
            {
                foreach (Uchwyt u in s_pomiary)
                {
                    if (!szczegolowo && u.Poziom > 0)
                        continue;
                    long ms = (long)u.Czas.TotalMilliseconds;
                    if (u.Czas.TotalSeconds < minimalnyCzasSek)
                        continue;
                    sb.Append(' ', 2 * u.Poziom).Append(u.Nazwa);
                    if (!string.IsNullOrEmpty(u.Opis))
                        sb.Append(" (").Append(u.Opis).Append(')');
                    sb.Append(": ").Append(ms).Append(" ms").Append(u.Zakonczony ? string.Empty : " (niezakończony)").AppendLine();
                }
            }
            return sb.ToString();
        }
    }
}
