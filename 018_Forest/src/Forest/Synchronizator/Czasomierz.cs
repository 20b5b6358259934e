using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Forest.Common
{
    /// <summary>
    /// Measures how long the steps of a sync run take. Resetuj starts a new run,
    /// RozpocznijPomiar starts a step and returns its Uchwyt, whose Zakoncz ends it; ZwrocWyniki
    /// gives the totals per step as text for the log.
    /// </summary>
    public static class Czasomierz
    {
        private static readonly object m_blokada = new object();
        private static readonly List<Uchwyt> m_pomiary = new List<Uchwyt>();

        public static void Resetuj()
        {
            lock (m_blokada)
                m_pomiary.Clear();
        }

        public static Uchwyt RozpocznijPomiar(string nazwa, string opis = null)
        {
            var uchwyt = new Uchwyt(nazwa, opis);
            lock (m_blokada)
                m_pomiary.Add(uchwyt);
            return uchwyt;
        }

        /// <summary>
        /// One line per step name: how many times it ran and its total time. With szczegolowo
        /// every measurement of at least minimalnyCzas milliseconds is listed too.
        /// </summary>
        public static string ZwrocWyniki(bool szczegolowo, int minimalnyCzas)
        {
            List<Uchwyt> pomiary;
            lock (m_blokada)
                pomiary = m_pomiary.ToList();
            var sb = new StringBuilder("Czasy wykonania:");
            foreach (var grupa in pomiary.GroupBy(p => p.Nazwa))
                sb.AppendFormat("\n{0}: {1} x, {2} ms", grupa.Key, grupa.Count(), grupa.Sum(p => p.Czas));
            if (szczegolowo)
                foreach (var p in pomiary.Where(p => p.Czas >= minimalnyCzas))
                    sb.AppendFormat("\n  {0} {1}: {2} ms", p.Nazwa, p.Opis, p.Czas);
            return sb.ToString();
        }
    }

    /// <summary>
    /// One running measurement of the Czasomierz; disposing it ends it.
    /// </summary>
    public class Uchwyt : IDisposable
    {
        private readonly Stopwatch m_stoper = Stopwatch.StartNew();

        public Uchwyt(string nazwa, string opis)
        {
            Nazwa = nazwa;
            Opis = opis;
        }

        public string Nazwa { get; private set; }
        public string Opis { get; private set; }

        /// <summary>Milliseconds so far, or in all once Zakoncz was called.</summary>
        public long Czas { get { return m_stoper.ElapsedMilliseconds; } }

        public void Zakoncz()
        {
            m_stoper.Stop();
        }

        public void Dispose()
        {
            Zakoncz();
        }
    }
}
