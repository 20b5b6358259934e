/*
 * Picks the concrete database handler and Sfera API implementations for an external system, keyed
 * on the system kind that SQLServerBrowser.RodzajSystemuZewnetrznego reports for the given
 * settings. Gestor and GestorHandel share the GtNavireo implementations, while Moria has its own.
 * ZwrocSferaApi receives a database handler, such as one built by ZwrocDBHandler, together with
 * the Forest database.
 */
namespace Forest.Synchronizator
{
    using Common;
    using Common.DB;
    using Forest.Synchronizator.Interfejsy;
    using Forest.Synchronizator.Sfera;
    using System;

    public static class DostawcaConnectorow
    {
        public static ISystemZewnetrznyDbHandler ZwrocDBHandler(SystemZewnetrznyUstawienia ustawienia)
        {
            ISystemZewnetrznyDbHandler syst = null;
            // Settings reach the lookup as given; only ZwrocSferaApi substitutes a default for
            // null settings.
            var rodzaj = SQLServerBrowser.RodzajSystemuZewnetrznego(ustawienia);
            switch (rodzaj)
            {
                case SystemZewnetrzny.Gestor:
                case SystemZewnetrzny.GestorHandel:
                    syst = new GtNavireoDbHandler();
                    break;

                case SystemZewnetrzny.Moria:
                    syst = new MoriaDbHandler();
                    break;

                // Any kind outside the three handled ones throws, so a returned handler is never
                // null.
                default:
                    throw new ArgumentException("Niepoprawny rodzaj systemu zewnętrznego - tworzenie konektora bazy danych");

            }
            return syst;
        }

        public static ISferaAPI ZwrocSferaApi(SystemZewnetrznyUstawienia ustawienia, ForestDB forestDbHandler, ISystemZewnetrznyDbHandler sysZewnDbHandler)
        {
            ISferaAPI syst = null;
            // Null settings fall back to Moria, so an API object is still built without
            // configuration.
            var rodzaj = ustawienia != null ? SQLServerBrowser.RodzajSystemuZewnetrznego(ustawienia) : SystemZewnetrzny.Moria;
            switch (rodzaj)
            {
                case SystemZewnetrzny.Gestor:
                case SystemZewnetrzny.GestorHandel:
                    syst = new GtNavireoSferaApi(forestDbHandler, sysZewnDbHandler);
                    break;

                case SystemZewnetrzny.Moria:
                    syst = new MoriaSferaApi(forestDbHandler, sysZewnDbHandler);
                    break;

                default:
                    throw new ArgumentException("Niepoprawny rodzaj systemu zewnętrznego - tworzenie API do Sfery");
            }
            return syst;
        }
    }
}
