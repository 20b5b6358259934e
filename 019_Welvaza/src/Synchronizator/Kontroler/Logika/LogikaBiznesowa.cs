/*
 * Manages the shop list held in KontekstKontrolera and owns the KontrolerUslugi instance. It loads
 * missing per-shop settings, switches the current shop, and passes that switch to the service. It
 * adds and removes shops while keeping Lp numbered from one. It also combines system parameters
 * into the synchronization definition.
 */
using System;
using System.Collections.Generic;
using Forest.Synchronizacja.Wspolne;
using Synchronizator.Kontroler.DB;
using Forest.Common;
using Forest.Common.DB;
using Synchronizator.Kontroler.Obiekty;
using Forest.Obiekty;

namespace Synchronizator.Kontroler.Logika
{
    public class LogikaBiznesowa
    {
        KontrolerUslugi m_kontrolerUslugi = new KontrolerUslugi();
        public KontrolerUslugi KontrolerUslugi
        {
            get { return m_kontrolerUslugi; }
            set { m_kontrolerUslugi = value; }
        }

        public void F_pobierzParametrySklepu(SklepZUstawieniami sklep)
        {
            // Each part is loaded only while it is null, so repeated calls reuse what is already
            // cached for the shop.
            UstawieniaSklepu ustSklepu = KontekstKontrolera.DaneSklepow[sklep.Guid];
            if (ustSklepu.Zapytania == null)
            {
                ustSklepu.Zapytania = new ZapytaniaHandler();
                DBReader.F_zwrocDBReader().F_pobierzZapytaniaSql(sklep);
            }
            if (ustSklepu.DefinicjaSynchronizacji == null)
            {
                ParametrySystemu parametrySystemu = DBReader.F_zwrocDBReader().F_zwrocParametrySystemu(sklep);
                ustSklepu.DefinicjaSynchronizacji = DBReader.F_zwrocDBReader().F_zwrocParametrySynchronizacji(sklep);
                // The definition read from the database is overlaid with two values from the
                // system parameters.
                ustSklepu.DefinicjaSynchronizacji.EksportSprzedazy.GenerujAutomatyczniePW = parametrySystemu.GenerujAutomatyczniePW;
                ustSklepu.DefinicjaSynchronizacji.KontrolerSynchronizacji = parametrySystemu.KontrolerSynchronizacji;
            }
        }

        /// <summary>
        /// A null shop only clears the current shop; the service is not switched.
        /// </summary>
        public void F_przelaczSklep(SklepZUstawieniami sklep)
        {
            KontekstKontrolera.BiezacySklep = sklep;
            if (sklep != null)
            {
                KontekstKontrolera.BiezaceDaneSklepu = KontekstKontrolera.DaneSklepow[sklep.Guid];
                m_kontrolerUslugi.F_przelaczBaze(sklep.Guid);
            }
        }

        public void F_dodajSklepuDoUslugi()
        {
            // While connected, the loop switches the service through every shop in order, so the
            // last shop in the list ends up current.
            if (m_kontrolerUslugi.Status == KontrolerUslugi.StatusEnum.uruchomiony)
            {
                foreach (SklepZUstawieniami swu in KontekstKontrolera.SklepyForest)
                {
                    F_przelaczSklep(swu);
                }
            }
            KontekstKontrolera.F_ZmienionoUstawieniaSklepow();
        }

        public void F_dodajSklep(SklepZUstawieniami nowySklep)
        {
            // Lp continues the sequence; for example, with three shops the new one gets 4.
            nowySklep.Lp = KontekstKontrolera.SklepyForest.Count + 1;
            KontekstKontrolera.SklepyForest.Add(nowySklep);
            XMLManager.F_zwrocXMLManager().F_zapiszSklepy();
            KontekstKontrolera.F_ZmienionoUstawieniaSklepow();
        }

        public void F_usunSklep(SklepZUstawieniami sklepDoUsuniecia)
        {
            KontekstKontrolera.SklepyForest.Remove(sklepDoUsuniecia);
            KontekstKontrolera.DaneSklepow.Remove(sklepDoUsuniecia.Guid);
            // Renumbers the remaining shops 1 to n. For example, removing the second of three
            // leaves Lp 1 and 2.
            for (int clp = 0; clp < KontekstKontrolera.SklepyForest.Count; clp++)
            {
                KontekstKontrolera.SklepyForest[clp].Lp = (clp + 1);
            }
            F_przelaczSklep(null);
            KontekstKontrolera.F_ZmienionoUstawieniaSklepow();
        }

        /// <summary>
        /// Parametry synchronizacji
        /// </summary>
        public SyncDefinicja F_ZwrocDefinicjeSynchronizacji()
        {
            // The system parameters come from the database even when the definition is read from
            // the running service.
            ParametrySystemu par = DBReader.F_zwrocDBReader().F_zwrocParametrySystemu(KontekstKontrolera.BiezacySklep);
            SyncDefinicja def = m_kontrolerUslugi.ZwrocDefinicjeSynchronizacji();
            def.EksportSprzedazy.GenerujAutomatyczniePW = par.GenerujAutomatyczniePW;
            def.KontrolerSynchronizacji = par.KontrolerSynchronizacji;
            return def;
        }
    }
}
