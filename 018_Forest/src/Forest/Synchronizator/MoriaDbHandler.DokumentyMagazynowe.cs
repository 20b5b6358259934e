/*
 * Reads warehouse documents for one warehouse from the Moria system, converts each one into the
 * synchronization module's own document object and returns them keyed by an external id. Flags in
 * definicja.Przyjecia decide which groups of documents are read. Each group queries through one
 * shared UnityAdapter connection, filters by warehouse, date and status, and passes each match to
 * KonwertujDokumentMagazynowy. Every group writes into the same dictionary, and any exception ends
 * the whole call with an error result and no dictionary.
 */
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator.Sfera;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using ZenleZa.Mox.ObiektyBiznesowe;
using ZenleZa.Mox.Runtime.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using DokumentMagazynowy = Forest.Obiekty.DokumentMagazynowy;
using StatusDokumentu = InsERT.Moria.ModelDanych.StatusDokumentu;

namespace Forest.Synchronizator
{
    public partial class MoriaDbHandler : SystemZewnetrznyDbHandlerBase
    {
        /// <summary>
        /// Pobiera dokumenty magazynowe z Moria
        /// </summary>
        /// <param name="definicja">Parametry definicji synchronizacji</param>
        /// <param name="magazyn">Identyfikator magazynu</param>
        /// <param name="wynik">Zwracane wyniki działania metody</param>
        /// <returns>Kolekcja z obiektami konwertowanymi: Key - Id zewnętrzne dokumentu, Value - obiekt modułu synchronizacji reprezentujący dokument magazynowy</returns>
        public override Dictionary<int, DokumentMagazynowy> F_pobierzDokMagazynowe(SyncDefinicja definicja, int magazyn, out Wynik wynik)
        {
            log.Error("Rozpoczęto pobieranie dokumentów magazynowych.");
            // The result starts as "no error" and is replaced only in the catch block, so a caller
            // gets either a filled dictionary with this result or null with an error result.
            wynik = new Wynik { RodzajBledu = Wynik.TypBledu.Brak };
            Dictionary<int, DokumentMagazynowy> nowe = new Dictionary<int, DokumentMagazynowy>();
            // All the flags used below come from this one object, including the PW, RW, MM and WZa
            // switches and the PWRWWZaWystawionePo date threshold.
            var def = definicja.Przyjecia;
            try
            {
                // One connection serves every section below, and a failure here goes straight to
                // the catch.
                UnityAdapter aw = MoriaKonektor.Instance.PolaczZeSfera(_settings, null, null);
                // This section runs when any one of the three PZ-type flags is set; which
                // documents pass is then decided per flag in the filter below.
                if (def.PZ || def.PZa || def.PZv)
                {
                    // Both result sets are cast to the common document type so that one filter can
                    // handle them after Concat.
                    var przyjeciaZewnetrzne = from d in aw.GetObject<IPrzyjeciaZewnetrzne>().Dane.Wszystkie() select d as InsERT.Moria.ModelDanych.DokumentMagazynowy;
                    var dkorekty = from d in aw.GetObject<IKorektyPrzyjecZewnetrznych>().Dane.Wszystkie() select d as InsERT.Moria.ModelDanych.DokumentMagazynowy;
                    // A document passes through one of three branches. One is symbol "PZ" with
                    // PowstalZHandlowego false and def.PZ set. Another is symbol "PV" with
                    // PowstalZHandlowego false and def.PZv set. The last is PowstalZHandlowego
                    // true with a linked DokumentDZ or DokumentKDZ, def.PZa set and an entry date
                    // on or after the threshold. Only that last branch checks the date. For
                    // example, an old "PZ" document still passes when def.PZ is set.
                    var zroDoKsiegowania = przyjeciaZewnetrzne.Concat(dkorekty).Where(dok => dok.MagazynId == magazyn && (
                                                                                (dok.Konfiguracja.Symbol == "PZ"
                                                                                   && !dok.PowstalZHandlowego && def.PZ)
                                                                                 || (dok.Konfiguracja.Symbol == "PV"
                                                                                   && !dok.PowstalZHandlowego && def.PZv)
                                                                                 || (dok.PowstalZHandlowego && (dok.DokumentPowiazany is DokumentDZ || dok.DokumentPowiazany is DokumentKDZ) && def.PZa
                                                                                   && dok.DataWprowadzenia >= def.PWRWWZaWystawionePo)));
                    // Matched against both the receipt and the issue stock effect of the status,
                    // so a document passes if either one holds this value.
                    byte skutekMag = 3;
                    // Voided documents are skipped, and a status with neither effect set is
                    // skipped too. The query is deferred and runs only when this loop enumerates
                    // it.
                    foreach (var dok in zroDoKsiegowania.Where(d => !d.StatusDokumentu.Uniewazniony
                                                                    && ((d.StatusDokumentu.SkutekMagazynowyPrzyjecia.HasValue && d.StatusDokumentu.SkutekMagazynowyPrzyjecia.Value == skutekMag)
                                                                        || (d.StatusDokumentu.SkutekMagazynowyWydania.HasValue && d.StatusDokumentu.SkutekMagazynowyWydania.Value == skutekMag))))
                    {
                        DokumentMagazynowy d = KonwertujDokumentMagazynowy(dok);
                        // The key is taken from the outgoing external id for KPZ results (the only
                        // type the converter gives it to) and from the incoming one otherwise.
                        // Dictionary.Add throws on a duplicate key, and the catch then discards
                        // everything gathered so far.
                        if (d.Typ == DokumentMagazynowyEnum.ZwiekszenieKPZ)
                            nowe.Add((int)d.IdZewnetrzneRozchod, d);
                        else
                            nowe.Add((int)d.IdZewnetrznePrzychod, d);
                    }
                }

                // PW documents are filtered by warehouse and date threshold and drop voided
                // entries, with no stock effect check.
                if (def.PW)
                {
                    var pw = aw.GetObject<IPrzychodyWewnetrzne>().Dane.Wszystkie();
                    var zroDoKsiegowania = from d in pw
                                           select d as InsERT.Moria.ModelDanych.DokumentMagazynowy into dok
                                           where dok.MagazynId == magazyn && dok.DataWprowadzenia >= def.PWRWWZaWystawionePo
                                           select dok;
                    foreach (var dok in zroDoKsiegowania.Where(d => !d.StatusDokumentu.Uniewazniony))
                    {
                        DokumentMagazynowy d = KonwertujDokumentMagazynowy(dok);
                        // Keys from every section share one dictionary, so an id repeated across
                        // sections makes Add throw and the whole call returns null.
                        nowe.Add((int)d.IdZewnetrznePrzychod, d);
                    }
                }

                // RW uses the same warehouse, date and voided filters as PW.
                if (def.RW)
                {
                    var rw = aw.GetObject<IRozchodyWewnetrzne>().Dane.Wszystkie();
                    var zroDoKsiegowania = from d in rw
                                           select d as InsERT.Moria.ModelDanych.DokumentMagazynowy into dok
                                           where dok.MagazynId == magazyn && dok.DataWprowadzenia >= def.PWRWWZaWystawionePo
                                           select dok;
                    foreach (var dok in zroDoKsiegowania.Where(d => !d.StatusDokumentu.Uniewazniony))
                    {
                        DokumentMagazynowy d = KonwertujDokumentMagazynowy(dok);
                        nowe.Add((int)d.IdZewnetrznePrzychod, d);
                    }
                }

                // Transfer documents, both issues and receipts, are filtered by warehouse only,
                // with no date threshold.
                if (def.MM)
                {
                    var mmw = aw.GetObject<IWydaniaMiedzymagazynowe>().Dane.Wszystkie();
                    var mmp = aw.GetObject<IPrzyjeciaMiedzymagazynowe>().Dane.Wszystkie();

                    var zroDoKsiegowaniaWydania = from d in mmw
                                                  select d as InsERT.Moria.ModelDanych.DokumentMagazynowy into dok
                                                  where dok.MagazynId == magazyn
                                                  select dok;
                    var zroDoKsiegowaniaPrzyjecia = from d in mmp
                                                    select d as InsERT.Moria.ModelDanych.DokumentMagazynowy into dok
                                                    where dok.MagazynId == magazyn
                                                    select dok;
                    // Issues are added before receipts, and both use the incoming external id as
                    // the key.
                    foreach (var dok in zroDoKsiegowaniaWydania.Where(d => !d.StatusDokumentu.Uniewazniony))
                    {
                        DokumentMagazynowy d = KonwertujDokumentMagazynowy(dok);
                        nowe.Add((int)d.IdZewnetrznePrzychod, d);
                    }
                    foreach (var dok in zroDoKsiegowaniaPrzyjecia.Where(d => !d.StatusDokumentu.Uniewazniony))
                    {
                        DokumentMagazynowy d = KonwertujDokumentMagazynowy(dok);
                        nowe.Add((int)d.IdZewnetrznePrzychod, d);
                    }
                }

                // WZa takes only external issues created from a commercial document whose linked
                // document is a DokumentKDZ and whose entry date is on or after the threshold.
                if (def.WZa)
                {
                    var wz = aw.GetObject<IWydaniaZewnetrzne>().Dane.Wszystkie();
                    var zroDoKsiegowania = from d in wz
                                           select d as InsERT.Moria.ModelDanych.DokumentMagazynowy into dok
                                           where dok.MagazynId == magazyn &&
                                           dok.PowstalZHandlowego &&
                                           dok.DokumentPowiazany is DokumentKDZ &&
                                           dok.DataWprowadzenia >= def.PWRWWZaWystawionePo
                                           select dok;
                    foreach (var dok in zroDoKsiegowania.Where(d => !d.StatusDokumentu.Uniewazniony))
                    {
                        DokumentMagazynowy d = KonwertujDokumentMagazynowy(dok);
                        nowe.Add((int)d.IdZewnetrznePrzychod, d);
                    }
                }

                log.Error("Zakończono pobieranie dokumentów magazynowych.");
            }
            catch (Exception e)
            {
                // F_ustawDaneBledu turns the exception into the error result, and null is returned
                // in place of whatever was gathered before the failure.
                wynik = F_ustawDaneBledu(e, "Pobieranie dokumentów magazynowych:");
                return null;
            }
            // When no flag is set, or no document matches, the dictionary comes back empty rather
            // than null.
            return nowe;
        }
    }
}
