/*
 * Declares what a synchronizer offers: starting and stopping against a database, switching
 * databases, managing scheduled jobs by their integer id, reading and changing the synchronization
 * definition, synchronizing a single document, and returning settings, log entries and licences.
 */
using System;
using System.Collections.Generic;
using Forest.Common.DB;
using Forest.Synchronizacja.Wspolne;
using Forest.Obiekty;
using Forest.Licencje;

namespace Forest.Common
{
    public interface ISynchronizator
    {
        void InicjujUstawieniaMenedzera(SystemZewnetrznyUstawienia ustawienia);
        void PrzelaczBaze(DBUstawienia ustawienia, string guid);
        void Start(DBUstawienia ustawienia);
        /// <summary>
        /// Besides the database settings, this overload takes the external-system settings and a
        /// guid string, like PrzelaczBaze.
        /// </summary>
        void Start(DBUstawienia ustawienia, SystemZewnetrznyUstawienia gtUstawienia, string guid);
        List<SyncHarmonogram> ZwrocListeZadan();
        int DodajZadanie(SyncHarmonogram zadanie);
        void ModyfikujZadanie(SyncHarmonogram zadanie);
        void UsunZadanie(Int32 zadanieId);
        void PrzerwijWykonywanieZadania(Int32 zadanieId);
        void UruchomZadanieRecznie(Int32 zadanieId, bool kreator);
        SyncRaport ZwrocStanZadania(Int32 zadanieId);
        void Stop();
        SyncDefinicja ZwrocDefinicjeSynchronizacji();
        void ModyfikujDefinicjeSynchronizacji(SyncDefinicja definicja);
        String SynchronizujPojedynczy(Uzytkownik zlecajacy, Dokument d);
        String ZwrocWpisyLogu(Int64 tiki);
        SystemZewnetrznyUstawienia ZwrocUstawieniaSystemuZewnetrznego();
        DBUstawienia ZwrocUstawieniaBazy();
        InformacjeLicencyjneNavireo PobierzLicencjeZNavireo(int liczbaLicencji);
        bool DzialaWModeluCentralnym();
        bool CzyMoznaZablokowacMagazyn(int idMagazynu);
    }
}
