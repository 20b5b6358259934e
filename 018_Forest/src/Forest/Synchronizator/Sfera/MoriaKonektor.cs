using System;
using System.Linq;
using Forest.Common.DB;
using InsERT.Moria.Sfera;
using ZenleZa.Mox.ExternalLauncher;
using ZenleZa.Mox.ObiektyBiznesowe;
using ZenleZa.Mox.Runtime.Unity;

namespace Forest.Synchronizator.Sfera
{
    /// <summary>
    /// The one link of the synchroniser to the nexo business objects: PolaczZeSfera opens a
    /// session on the database named in the settings, logged on as the given operator (or as the
    /// first operator of the database when none is given), and StworzWyjatek turns what a failed
    /// save left in a business object into a MoriaException.
    /// </summary>
    public sealed class MoriaKonektor
    {
        private static readonly MoriaKonektor m_instancja = new MoriaKonektor();

        private MoriaKonektor()
        {
        }

        public static MoriaKonektor Instance
        {
            get { return m_instancja; }
        }

        /// <summary>Where the nexo binaries are, set by SyncObsluga once it has found them.</summary>
        public ExternalLaunchMessage ExternalLaunchMessage { get; set; }

        public UnityAdapter PolaczZeSfera(SystemZewnetrznyUstawienia ustawienia, string login = null, string haslo = null)
        {
            if (ustawienia == null)
                throw new MoriaException("Brak ustawień połączenia z systemem Subiekt nexo.");
            var baza = MagazynSfery.Baza(ustawienia.Serwer, ustawienia.Baza);
            var operatorzy = baza.Wszystkie<InsERT.Moria.ModelDanych.Uzytkownik>();
            var operatorSfery = login == null
                ? operatorzy.FirstOrDefault()
                : operatorzy.FirstOrDefault(u => u.Login == login && (u.Haslo ?? "") == (haslo ?? ""));
            if (operatorSfery == null)
                throw new MoriaException(login == null
                    ? "W bazie systemu Subiekt nexo nie ma żadnego operatora."
                    : string.Format("Nie udało się zalogować do systemu Subiekt nexo jako {0}.", login));
            return new UnityAdapter(baza, operatorSfery);
        }

        public MoriaException StworzWyjatek(IObiektBiznesowy obiekt)
        {
            if (obiekt == null || obiekt.Bledy.Count == 0)
                return new MoriaException();
            return new MoriaException(string.Join(Environment.NewLine, obiekt.Bledy));
        }
    }
}
