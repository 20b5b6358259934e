/*
 * Copies goods from the external trading system's database into the Forest database for branches,
 * then brings feature assignments and barcodes into line. F_syncTowary picks between
 * F_synchronizujTowary and F_synchronizujTowary120. F_synchronizujTowary120 loads both goods sets
 * and uses F_porownajTowary to split them into insert, update and block lists, which it then
 * writes. It then loads feature and barcode data, narrows it using the ids carried over in
 * wszystkieID, and uses F_porownajKody to choose barcode inserts, updates and deletions. Progress
 * text and error messages build up in raport.TowaryInfo, and the status is saved through
 * Synchronizacja_Raport_Popraw.
 */
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator.Interfejsy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Forest.Synchronizator
{
    public partial class Synchronizacja
    {
        /// <summary>
        /// Dla oddzialow - obsluga tabeli 120
        /// </summary>
        /// <param name="definicja"></param>
        /// <param name="raport"></param>
        public void F_synchronizujTowary120(SyncDefinicja definicja, SyncRaport raport)
        {
            // The goods status is set to in progress and saved before any work starts, so the
            // report shows the run while it lasts. TowaryInfo is reset only after that save.
            if (raport != null)
            {
                raport.Towary = SyncStatusEnum.TrwaSynchronizacja;
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                raport.TowaryInfo = "";
            }
            try
            {
                // Dictionaries are synchronized first, with no report, before any goods data is
                // read.
                F_synchronizujSlowniki(null);
                List<string> listaProcedur = null;
                // The mode only decides the procedure name handed to the external fetch, and only
                // the first list entry is ever used. For Zestaw the name is built from the
                // configured set name, so a set named "Promocja" gives "Promocja 1.20". Any
                // unlisted mode falls back to active goods.
                switch (definicja.Towary.Tryb)
                {
                    case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Aktywne:
                        listaProcedur = new List<string> { "Aktywne towary 1.20" };
                        break;
                    case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Cechy:
                        listaProcedur = new List<string> { "Towary z cechami 1.20" };
                        break;
                    case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Grupowanie:
                        listaProcedur = new List<string> { "Towary z grup 1.20" };
                        break;
                    case SyncDefinicja.UstawieniaTowarow.UstawieniaSyncTowarowEnum.Zestaw:
                        listaProcedur = new List<string> { definicja.Towary.Zestaw + " 1.20" };
                        break;
                    default:
                        listaProcedur = new List<string> { "Aktywne towary 1.20" };
                        break;
                }
                // Each later call overwrites wynik through its out parameter, so every check below
                // reads the result of the call just before it.
                Wynik wynik = new Wynik() { RodzajBledu = Wynik.TypBledu.Ok };
                raport.TowaryInfo = "pobieranie danych ...";



                // Keyed by goods id, which is the key the comparison and the later id bookkeeping
                // rely on.
                Dictionary<int, Towar> listaTowarowSysZewn = new Dictionary<int, Towar>();
                //==============================================================
                listaTowarowSysZewn = m_SystemZewnDB.F_pobierzDaneTowarow(listaProcedur[0], out wynik);
                //==============================================================
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("pobieranie towarow sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Towary = SyncStatusEnum.Blad;
                        raport.TowaryInfo = wynik.Komunikat + " " + wynik.ZapytanieSQL + " przerwano synchronizację towarów.";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }
                Dictionary<int, Towar> listaTowarowForest = new Dictionary<int, Towar>();
                //==============================================================
                listaTowarowForest = m_ForestDB.F_pobierzDaneTowarow(out wynik);
                //==============================================================
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("pobieranie towarow " + Forest.Common.Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Towary = SyncStatusEnum.Blad;
                        raport.TowaryInfo = wynik.Komunikat + " " + wynik.ZapytanieSQL + "przerwano synchronizację towarów. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }
                // From here on, failures of single steps do not stop the run. They set bladowe,
                // which decides at the end between Blad and Wykonano.
                bool bladowe = false;
                raport.TowaryInfo = "";
                //Pobór towarów powiązanych
                List<int> niepobraneOperatory = new List<int>();
                // Collects the ids of linked packaging goods that are missing from the downloaded
                // set, each id once. For example, if goods 10 points to packaging 500 and 500 was
                // not downloaded, 500 is queued for a separate fetch.
                foreach (Towar tow in listaTowarowSysZewn.Values)
                {
                    if (tow.OpakowaniePowiazaneId.HasValue && !listaTowarowSysZewn.ContainsKey(tow.OpakowaniePowiazaneId.Value) && !niepobraneOperatory.Contains(tow.OpakowaniePowiazaneId.Value))
                        niepobraneOperatory.Add(tow.OpakowaniePowiazaneId.Value);
                }
                if (niepobraneOperatory.Count > 0)
                {
                    //==============================================================
                    Dictionary<int, Towar> brakujaceTowarySysZewn = m_SystemZewnDB.F_pobierzDaneTowarow(niepobraneOperatory, true, out wynik);
                    //==============================================================
                    if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                    {
                        log.Error("pobieranie towarow powiazanych: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - Błędy podczas pobierania towarów powiązanych. ";
                        bladowe = true;
                    }
                    else
                    {
                        foreach (Towar tow in brakujaceTowarySysZewn.Values)
                        {
                            // Merged linked goods then count like any downloaded goods: they can
                            // be inserted or updated, and their ids go into wszystkieID.
                            listaTowarowSysZewn.Add(tow.Id.Value, tow);
                        }
                    }
                }
                List<Towar> listaDoWstawienia = new List<Towar>();
                List<Towar> listaDoAktualizacji = new List<Towar>();
                List<Towar> listaDoZablokowania = new List<Towar>();
                raport.TowaryInfo += "porównywanie ...";
                // When Forest holds no goods, every external goods item is inserted and nothing is
                // compared, updated or blocked.
                if (listaTowarowForest.Count == 0)
                {
                    //lista towarow do wstawienia = lista towarow z systemu zewnetrznego
                    listaDoWstawienia = new List<Towar>(listaTowarowSysZewn.Values);
                }
                else
                {
                    F_porownajTowary(definicja, listaTowarowForest, listaTowarowSysZewn, out listaDoWstawienia, out listaDoAktualizacji, out listaDoZablokowania);
                }
                // wszystkieID takes a copy of every external id, linked goods included, before the
                // dictionaries are cleared. Ids reported as inserted are later taken out, so the
                // list ends up holding the external ids that were not newly inserted.
                List<int> wszystkieID = new List<int>(listaTowarowSysZewn.Keys);
                // The source dictionaries are emptied and a collection is forced before the
                // writes. The three work lists keep their own references to the Towar objects they
                // still need.
                listaTowarowForest.Clear();
                listaTowarowSysZewn.Clear();
                GC.Collect();
                //==============================================================
                if (listaDoWstawienia.Count > 0)
                {
                    // The ids returned as inserted are processed even when wynik reports an error,
                    // so goods inserted before the failure still leave wszystkieID.
                    List<int> wstawione = m_ForestDB.F_wstawTowary(definicja, listaDoWstawienia, null, 1, listaDoWstawienia.Count, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                    {
                        log.Error("wstawianie towarow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - Błędy podczas wstawiania towarów. ";
                        bladowe = true;
                    }
                    listaDoWstawienia.Clear();
                    // For example, external ids [1,2,3] with [3] inserted leave wszystkieID as
                    // [1,2].
                    foreach (int id in wstawione)
                    {
                        if (wszystkieID.Contains(id))
                            wszystkieID.Remove(id);
                    }
                    wstawione.Clear();
                }
                //==============================================================
                if (listaDoAktualizacji.Count > 0)
                {
                    // A failed update is logged and flagged, and the run continues with blocking.
                    m_ForestDB.F_aktualizujTowary(definicja, listaDoAktualizacji, null, 1, listaDoAktualizacji.Count, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                    {
                        log.Error("aktualizacja towarow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        bladowe = true;
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - Błędy podczas aktualizacji towarów. ";
                    }
                    listaDoAktualizacji.Clear();
                }
                //==============================================================
                if (listaDoZablokowania.Count > 0)
                {
                    // listaDoZablokowania is not cleared here, because the barcode phase below
                    // uses it to exclude blocked goods.
                    m_ForestDB.F_zablokujTowary(listaDoZablokowania, raport, out wynik);
                    if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                    {
                        log.Error("blokowanie towarow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - Błędy podczas blokowania towarów. ";
                        bladowe = true;
                    }
                }
                GC.Collect();
                //==============================================================
                Dictionary<int, List<int>> slownikCechSysZewn = m_SystemZewnDB.F_pobierzDaneTowarCecha(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("pobieranie slownika cech towarow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Towary = SyncStatusEnum.Blad;
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację kodów, przypisywanie cech towarom. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }
                //==============================================================
                raport.TowaryInfo += "aktualizowanie kodów kreskowych...";
                // Each barcode entry is a tuple of the code text, the goods id and a decimal
                // value. F_porownajKody compares all three.
                List<Tuple<string, int, decimal>> slownikKodowSysZewn = m_SystemZewnDB.F_pobierzDaneKodow(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("pobieranie kodów towarow sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Towary = SyncStatusEnum.Blad;
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację kodów, przypisywanie cech towarom. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }
                List<Tuple<string, int, decimal>> slownikKodowForest = m_ForestDB.F_pobierzDaneKodow(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("pobieranie kodow towarow " + Forest.Common.Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    if (raport != null)
                    {
                        raport.Towary = SyncStatusEnum.Blad;
                        raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - przerwano synchronizację kodów, przypisywanie cech towarom. ";
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    return;
                }
                // towaryPrzypisaneCechaForest starts with every goods id from the external feature
                // dictionary. towaryKodyForest holds the goods id of every Forest barcode, with
                // repeats when one goods item has several codes.
                List<int> towaryPrzypisaneCechaForest = new List<int>(slownikCechSysZewn.Keys);
                List<int> towaryKodyForest = new List<int>(slownikKodowForest.Select(t => t.Item2));
                // Every id in wszystkieID is taken out of both lists. The while loops are needed
                // because List.Remove drops only the first match: [5,5,7] with 5 in wszystkieID
                // becomes [7].
                foreach (int idTowaru in wszystkieID)
                {
                    if (towaryPrzypisaneCechaForest.Contains(idTowaru))
                    {
                        while (towaryPrzypisaneCechaForest.Contains(idTowaru))
                            towaryPrzypisaneCechaForest.Remove(idTowaru);
                    }
                    if (towaryKodyForest.Contains(idTowaru))
                    {
                        while (towaryKodyForest.Contains(idTowaru))
                            towaryKodyForest.Remove(idTowaru);
                    }
                }
                // Ids of blocked goods are taken out as well. What is left in each list are ids
                // that are neither in wszystkieID nor blocked.
                foreach (Towar tow in listaDoZablokowania)
                {
                    while (towaryPrzypisaneCechaForest.Contains(tow.Id.Value))
                        towaryPrzypisaneCechaForest.Remove(tow.Id.Value);
                    while (towaryKodyForest.Contains(tow.Id.Value))
                        towaryKodyForest.Remove(tow.Id.Value);
                }
                listaDoZablokowania.Clear();
                // External feature entries for the ids still in the list are dropped. For example,
                // features for {1,2,9} with wszystkieID [1,2] and nothing blocked keep only 1 and
                // 2.
                foreach (int towarDoUsuniecia in towaryPrzypisaneCechaForest)
                {
                    if (slownikCechSysZewn.ContainsKey(towarDoUsuniecia))
                        slownikCechSysZewn.Remove(towarDoUsuniecia);
                }
                //==============================================================
                m_ForestDB.F_przypiszCechyTowarom(slownikCechSysZewn, out wynik);
                // A failed feature assignment only flags the run, and the barcode steps still run.
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("przypisywanie cech towarom: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas przypisania cech towarom. ";
                    bladowe = true;
                }
                List<Tuple<string, int, decimal>> listaKodowDoWstawienia = new List<Tuple<string, int, decimal>>();
                List<Tuple<string, int, decimal>> listaKodowDoAktualizacji = new List<Tuple<string, int, decimal>>();
                List<string> listaKodowDoUsuniecia = new List<string>();
                // towaryKodyForest goes in as the set of goods whose external codes are skipped.
                // wszystkieID goes in as the set of goods for which new codes may be inserted.
                F_porownajKody(slownikKodowSysZewn, slownikKodowForest, towaryKodyForest, wszystkieID, out listaKodowDoWstawienia, out listaKodowDoAktualizacji, out listaKodowDoUsuniecia);
                // The flag is passed to both the barcode insert and the barcode update. If the
                // check fails, the value it returned is still used.
                bool bolParamDodatkowy = m_ForestDB.F_sprawdzParamDodKodyKreskowe(out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("sprawdzanie parametrow dodatkowych kodow kreskowych: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas sprawdzania parametru. ";
                    bladowe = true;
                }
                //==============================================================
                m_ForestDB.F_wstawKody(listaKodowDoWstawienia, bolParamDodatkowy, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("wstawianie kodow towarow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas wstawiania kodów. ";
                    bladowe = true;
                }
                //==============================================================
                m_ForestDB.F_aktualizujKody(listaKodowDoAktualizacji, bolParamDodatkowy, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("aktualizacja kodow towarow: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas aktualizacji kodów. ";
                    bladowe = true;
                }
                //==============================================================
                m_ForestDB.F_usunKody(listaKodowDoUsuniecia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("usuwanie kodow towarow (kody): " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas usuwania kodów. ";
                    bladowe = true;
                }
                //==============================================================
                m_ForestDB.F_usunKody(towaryKodyForest, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Ok)
                {
                    log.Error("usuwanie kodow towarow (id towaru): " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    raport.TowaryInfo += wynik.Komunikat + " " + wynik.ZapytanieSQL + " - błędy podczas usuwania kodów. (2) ";
                    bladowe = true;
                }
                //===========================================================
                raport.TowaryInfo = raport.TowaryInfo.Replace("aktualizowanie kodów kreskowych...", "");
                //===========================================================
                if (raport != null)
                {
                    raport.TowaryInfo = raport.TowaryInfo.Replace("porównywanie ...", "");
                    // bladowe records any non-fatal failure along the way, so a run that completes
                    // but had a step fail still ends as Blad.
                    raport.Towary = bladowe ? SyncStatusEnum.Blad : SyncStatusEnum.Wykonano;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged and, when a report exists, written into it with status
                // Blad. Without a report the exception is thrown on to the caller.
                log.Error("synchronizacja towarów", exc);
                Log.Dopisz("Wystąpił błąd: " + exc.Message);
                if (raport != null)
                {
                    raport.TowaryInfo = raport.TowaryInfo.Replace("porównywanie ...", "");
                    raport.Towary = SyncStatusEnum.Blad;
                    raport.TowaryInfo += exc.Message;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                else
                {
                    throw exc;
                }
            }
        }

        /// <summary>
        /// Zwraca 3 listy: towary do wstawienia, do aktualizacji i do zablokowania
        /// </summary>
        /// <param name="definicja"></param>
        /// <param name="listaTowarowForest"></param>
        /// <param name="listaTowarowSysZewn"></param>
        /// <param name="listaDoWstawienia"></param>
        /// <param name="listaDoAktualizacji"></param>
        /// <param name="listaDoZablokowania"></param>
        private void F_porownajTowary(SyncDefinicja definicja, Dictionary<int, Towar> listaTowarowForest, Dictionary<int, Towar> listaTowarowSysZewn, out List<Towar> listaDoWstawienia, out List<Towar> listaDoAktualizacji, out List<Towar> listaDoZablokowania)
        {
            // Compares by goods id. idTowarowForest starts with every Forest id and loses each id
            // also found externally, so it ends holding goods known only to Forest. For example,
            // Forest {1,2,3} and external {2,4}: 4 is inserted, 2 is compared, and 1 and 3 are
            // candidates for blocking.
            listaDoAktualizacji = new List<Towar>();
            listaDoWstawienia = new List<Towar>();
            List<int> idTowarowForest = new List<int>(listaTowarowForest.Keys);
            foreach (KeyValuePair<int, Towar> para in listaTowarowSysZewn)
            {
                if (listaTowarowForest.ContainsKey(para.Key))
                {
                    // Goods present on both sides are updated when Towar's != operator reports a
                    // difference. When photo sync is on in the definition, they are also updated
                    // when the photo comparison reports a mismatch.
                    if (para.Value != listaTowarowForest[para.Key] || (definicja.Towary.Zdjecia && !Towar.F_porownajZdjeciaObj(para.Value, listaTowarowForest[para.Key])))
                        listaDoAktualizacji.Add(para.Value);
                    idTowarowForest.Remove(para.Key);
                }
                else
                {
                    listaDoWstawienia.Add(para.Value);
                }
            }
            listaDoZablokowania = new List<Towar>();
            foreach (int idTowaruForest in idTowarowForest)
            {
                // Only goods still marked Dostepny are queued, so goods already blocked are not
                // blocked again.
                if (listaTowarowForest[idTowaruForest].Dostepny)
                    listaDoZablokowania.Add(listaTowarowForest[idTowaruForest]);
            }
        }

        /// <summary>
        /// Matches barcodes by their code text. An external code for goods in nieistniejaceTowary
        /// is ignored. A code that already exists in Forest is queued for update when its goods id
        /// or decimal value differs. A new code is queued for insertion only when its goods id is
        /// in towaryIdForest.
        /// </summary>
        private void F_porownajKody(List<Tuple<string, int, decimal>> slownikKodowSysZewn, List<Tuple<string, int, decimal>> slownikKodowForest, List<int> nieistniejaceTowary, List<int> towaryIdForest, out List<Tuple<string, int, decimal>> listaDoWstawienia, out List<Tuple<string, int, decimal>> listaDoAktualizacji, out List<string> listaDoUsuniecia)
        {
            listaDoAktualizacji = new List<Tuple<string, int, decimal>>();
            listaDoWstawienia = new List<Tuple<string, int, decimal>>();
            // Deletion starts with every Forest code and loses each code matched by an accepted
            // external entry. Forest codes whose only external match belongs to ignored goods
            // therefore stay queued for deletion.
            listaDoUsuniecia = new List<string>(slownikKodowForest.Select(t => t.Item1));
            foreach (Tuple<string, int, decimal> t in slownikKodowSysZewn)
            {
                if (!nieistniejaceTowary.Contains(t.Item2))
                {
                    if (slownikKodowForest.Any(tforest => tforest.Item1 == t.Item1)) //kod istnieje w forest
                    {
                        // Any has already confirmed a match, so the lookup finds a tuple. If the
                        // code text appears twice in Forest, only the first occurrence is
                        // compared.
                        Tuple<string, int, decimal> tuple = slownikKodowForest.FirstOrDefault(tforest => tforest.Item1 == t.Item1);
                        if (tuple.Item2 != t.Item2 || tuple.Item3 != t.Item3)
                        {
                            listaDoAktualizacji.Add(new Tuple<string, int, decimal>(t.Item1, t.Item2, t.Item3));
                        }
                        // List.Remove drops one occurrence of the code text per matching external
                        // entry.
                        listaDoUsuniecia.Remove(t.Item1);
                    }
                    else if (towaryIdForest.Contains(t.Item2))
                    {
                        listaDoWstawienia.Add(new Tuple<string, int, decimal>(t.Item1, t.Item2, t.Item3));
                    }
                }
            }
        }

        /// <summary>
        /// HsChico systems always use F_synchronizujTowary. Other systems use it only when the
        /// database version reported is above 120, and otherwise use F_synchronizujTowary120.
        /// </summary>
        public void F_syncTowary(SyncDefinicja definicja, SyncRaport raport)
        {
            try
            {
                if (m_SystemZewnDB.RodzajSystemu == Forest.Common.SystemZewnetrzny.HsChico)
                {
                    F_synchronizujTowary(definicja, raport);
                }
                else if (m_SystemZewnDB.F_wersjaBazyDanych() > 120)
                {
                    F_synchronizujTowary(definicja, raport);
                }
                else
                {
                    F_synchronizujTowary120(definicja, raport);
                }
            }
            catch (Exception)
            {
                // Any exception raised inside the try ends here, whether from the version check or
                // from the chosen sync method. TowaryInfo is then overwritten and
                // F_synchronizujTowary120 runs.
                raport.TowaryInfo = "Wystapił błąd podczas sprawdzania wersji bazy danych systemu hadlowego. Synchronizacja towarów zostanie przeprowadzona mechanizmem z wersji 1.00";
                F_synchronizujTowary120(definicja, raport);
            }
        }
    }
}
