/*
 * Sends warehouse documents of two kinds, plus contractors, from the local database (m_ForestDB)
 * to an external trading system, and checks licences for that link. The two document runs share
 * one path. Each marks its report section as running, resolves the main warehouse id and logs in
 * with F_LogujDoSfery. It then writes every pending document with F_zapiszDoGT and marks it as
 * synchronized, or on failure calls UsunzGTMagazynowy and stores the error. The report and logout
 * are always handled in finally. Both runs hold m_lockObject, so they never overlap each other.
 * Separately, GrupujDokumenty merges receipts into export documents keyed by currency, day,
 * contractor, fiscal state, cash register and issuing person.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using System.Windows.Forms;

using Forest;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator.Interfejsy;

using ADODB;
using DbManLib;

using System.Runtime.InteropServices;

using Forest.Common;
using Forest.Common.DB;

using log4net;
using System.Runtime.CompilerServices;
using Forest.Licencje;

namespace Forest.Synchronizator
{
    public partial class Synchronizacja
    {
        #region private
            /// <summary>
            /// Builds the export list in two passes. Documents for an individual contractor, or
            /// with a buyer id type other than NIE, are added at once, one export document each and
            /// in input order. Every other document goes into a six-level dictionary. The first
            /// document for a key creates a DokumentDoEksportu and later ones are merged into it
            /// with DolaczDokument. The groups are appended after the single documents, in
            /// dictionary enumeration order, which the code does not sort.
            /// </summary>
            private List<Forest.Synchronizacja.Wspolne.DokumentDoEksportu> GrupujDokumenty(List<Forest.Obiekty.Dokument> dokumenty, SyncDefinicja.UstawieniaSprzedazy.OpcjeGrupowaniaParagonow opcje)
            {
                List<DokumentDoEksportu> lista = new List<DokumentDoEksportu>();
                // The levels, from outer to inner, are: currency symbol, calendar day of
                // DataOtwarcia, contractor Id, fiscalized flag, cash register id and issuing
                // person id. The innermost value is the accumulated export document for that key.
                Dictionary<string, Dictionary<DateTime, Dictionary<int, Dictionary<bool, Dictionary<int, Dictionary<int, DokumentDoEksportu>>>>>> grupy = new Dictionary<string, Dictionary<DateTime, Dictionary<int, Dictionary<bool,Dictionary<int,Dictionary<int,DokumentDoEksportu>>>>>>();
                dokumenty.ForEach(delegate(Forest.Obiekty.Dokument dok)
                {
                    bool stan = dok.StanFiskalizacji == Dokument.StanFiskalizacjiDokumentuEnum.Fiskalizowany;
                    // -1 means that this key does not split groups. When opcje selects neither
                    // register option, every document carries -1 here. Two receipts of the same
                    // contractor, day and currency from registers 3 and 5 then form one group.
                    // Under GrupujPoKasie they form two.
                    int idKasy = -1, idOsoby = -1;
                    if (opcje == SyncDefinicja.UstawieniaSprzedazy.OpcjeGrupowaniaParagonow.GrupujPoKasie ||
                        opcje == SyncDefinicja.UstawieniaSprzedazy.OpcjeGrupowaniaParagonow.GrupujPoKasieIPoSamochodzie)
                    {
                        // A document without a cash register gets -1, so under the register
                        // options all register-less documents share one branch.
                        idKasy = dok.Kasa != null ? dok.Kasa.IdKasy : -1;
                    }
                    if (opcje == SyncDefinicja.UstawieniaSprzedazy.OpcjeGrupowaniaParagonow.GrupujPoKasieIPoSamochodzie)
                    {
                        // The issuing person splits groups only under the combined
                        // register-and-person option; under GrupujPoKasie it stays -1.
                        idOsoby = dok.Wystawil.Id;
                    }

                    // These documents are exported one-to-one and skip the voiding check below, so
                    // only documents that would be merged can stop the grouping.
                    if (dok.Kontrahent.Indywidualny || dok.TypNrIdentNabywcy != TypNumeruIdNabywcy.NIE)
                    {
                        lista.Add(new DokumentDoEksportu(dok));
                    }
                    else
                    {
                        // The missing currency and day levels are created first, so the lookups
                        // that follow can index both levels directly. Using .Date drops the time,
                        // so documents opened at 09:00 and 17:30 on the same day share a key.
                        if (!grupy.ContainsKey(dok.Waluta.Symbol)) grupy.Add(dok.Waluta.Symbol, new Dictionary<DateTime, Dictionary<int, Dictionary<bool, Dictionary<int, Dictionary<int, DokumentDoEksportu>>>>>());
                        if (!grupy[dok.Waluta.Symbol].ContainsKey(dok.DataOtwarcia.Date)) grupy[dok.Waluta.Symbol].Add(dok.DataOtwarcia.Date, new Dictionary<int, Dictionary<bool, Dictionary<int, Dictionary<int, DokumentDoEksportu>>>>());

                        // The contractor already has a branch for this currency and day, so the
                        // code walks down the remaining levels. It creates whatever is missing, or
                        // merges into an existing group.
                        if (grupy[dok.Waluta.Symbol][dok.DataOtwarcia.Date].ContainsKey(dok.Kontrahent.Id))
                        {
                            // A voided document in a group throws out of the ForEach and out of
                            // the method. No partial list is returned, and the message tells the
                            // user to undo the voiding or turn off receipt grouping.
                            if (dok.StatusUniewaznienia != StatusUniewaznienia.nie)
                                throw new Exception("Jeden z dokumentów przeznaczonych do zgrupowania został unieważniony - cofnij unieważnienie lub wyłącz parametr \"Grupuj paragony\" w ustawieniach synchronizacji.");

                            if (grupy[dok.Waluta.Symbol][dok.DataOtwarcia.Date][dok.Kontrahent.Id].ContainsKey(stan))
                            {
                                if (grupy[dok.Waluta.Symbol][dok.DataOtwarcia.Date][dok.Kontrahent.Id][stan].ContainsKey(idKasy))
                                {
                                    if (grupy[dok.Waluta.Symbol][dok.DataOtwarcia.Date][dok.Kontrahent.Id][stan][idKasy].ContainsKey(idOsoby))
                                    {
                                        // All six keys match, so the document is merged into the
                                        // existing export document instead of starting a new one.
                                        grupy[dok.Waluta.Symbol][dok.DataOtwarcia.Date][dok.Kontrahent.Id][stan][idKasy][idOsoby].DolaczDokument(dok);
                                    }
                                    else
                                    {
                                        // The cash register is known but this person is new, so a
                                        // separate group starts with this document as its base.
                                        grupy[dok.Waluta.Symbol][dok.DataOtwarcia.Date][dok.Kontrahent.Id][stan][idKasy].Add(idOsoby, new DokumentDoEksportu(dok));
                                    }
                                }
                                else
                                {
                                    // The fiscal state exists but this register does not, so a
                                    // one-entry person dictionary is built and hung under the
                                    // register id.
                                    Dictionary<int,DokumentDoEksportu> d = new Dictionary<int,DokumentDoEksportu>();
                                    d.Add(idOsoby, new DokumentDoEksportu(dok));
                                    grupy[dok.Waluta.Symbol][dok.DataOtwarcia.Date][dok.Kontrahent.Id][stan].Add(idKasy, d);
                                }
                            }
                            else
                            {
                                // This fiscal state is new for the contractor, so the register and
                                // person levels are built bottom-up around a new export document.
                                Dictionary<int, DokumentDoEksportu> 
                                    d = new Dictionary<int,DokumentDoEksportu>();
                                Dictionary<int, Dictionary<int, DokumentDoEksportu>> 
                                    de = new Dictionary<int,Dictionary<int,DokumentDoEksportu>>();
                                d.Add(idOsoby, new DokumentDoEksportu(dok));
                                de.Add(idKasy, d);
                                grupy[dok.Waluta.Symbol][dok.DataOtwarcia.Date][dok.Kontrahent.Id].Add(stan, de);
                            }
                            
                        }
                        else
                        {
                            // This is the first document for this contractor, currency and day.
                            // For a receipt, KumulujPozycje runs on it before it becomes the group
                            // base. Later documents that join the group go through DolaczDokument
                            // instead.
                            if (dok.Typ == Dokument.TypDokumentuEnum.Paragon)
                                DokumentDoEksportu.KumulujPozycje(dok);
                            // The same voiding check applies to the first document, so a voided
                            // document throws whether it starts a group or joins one.
                            if (dok.StatusUniewaznienia != StatusUniewaznienia.nie)
                                throw new Exception("Jeden z dokumentów przeznaczonych do zgrupowania został unieważniony - cofnij unieważnienie lub wyłącz parametr \"Grupuj paragony\" w ustawieniach synchronizacji.");
                            // The three lower levels are built bottom-up (person, then register,
                            // then fiscal state) and hung under the contractor id in one step.
                            Dictionary<bool, Dictionary<int, Dictionary<int, DokumentDoEksportu>>> 
                                ds = new Dictionary<bool,Dictionary<int,Dictionary<int,DokumentDoEksportu>>>();
                            Dictionary<int, Dictionary<int, DokumentDoEksportu>> 
                                df = new Dictionary<int, Dictionary<int, DokumentDoEksportu>>();
                            Dictionary<int, DokumentDoEksportu> 
                                dsa = new Dictionary<int, DokumentDoEksportu>();
                            dsa.Add(idOsoby, new DokumentDoEksportu(dok));
                            df.Add(idKasy, dsa);
                            ds.Add(stan, df);
                            grupy[dok.Waluta.Symbol][dok.DataOtwarcia.Date].Add(dok.Kontrahent.Id, ds);
                        }
                    }
                });
                // Flattens every level and appends each group's single export document after the
                // documents added one-to-one.
                foreach (Dictionary<DateTime, Dictionary<int, Dictionary<bool, Dictionary<int, Dictionary<int, DokumentDoEksportu>>>>> dag in grupy.Values)
                {
                    foreach (Dictionary<int, Dictionary<bool, Dictionary<int, Dictionary<int, DokumentDoEksportu>>>> kon in dag.Values)
                    {
                        foreach (Dictionary<bool, Dictionary<int, Dictionary<int, DokumentDoEksportu>>> ks in kon.Values)
                        {
                            foreach (Dictionary<int, Dictionary<int, DokumentDoEksportu>> ki in ks.Values)
                            {
                                foreach (Dictionary<int, DokumentDoEksportu> os in ki.Values)
                                {
                                    foreach (DokumentDoEksportu de in os.Values)
                                    {
                                        lista.Add(de);
                                    }
                                }
                            }
                        }
                    }
                }
                return lista;
            }
        #endregion

        /// <summary>
        /// Runs one synchronization of stock-take documents while holding m_lockObject. An error on
        /// a single document is recorded in its report entry and the loop goes on. An error before
        /// the loop stops the run and sets the section to Blad. The report is saved and the session
        /// logged out on every exit path.
        /// </summary>
        public void SynchronizujInwentaryzacje(SyncDefinicja definicja, SyncRaport raport)
        {
            lock (m_lockObject)
            {
                try
                {
                    // The placeholder text marks the preparation phase. The finally blocks strip
                    // it from InwentaryzacjaInfo, so it never stays in the saved report.
                    raport.InwentaryzacjaInfo = "przygotowywanie...";
                    raport.Inwentaryzacja = SyncStatusEnum.Wykonywanie;
                    // The running status is saved before any external call, so the report shows
                    // the section as in progress.
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    Wynik wynik;
                    // A missing main warehouse throws here. The outer catch then turns the
                    // exception message into the section's info with status Blad.
                    int? MagID = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
                    if (MagID == null)
                    {
                        throw new Exception("Brak ustawionego magazynu.");
                    }
                    // Login needs the warehouse id and must come before any F_zapiszDoGT call. The
                    // outer finally calls F_WylogujZeSfery even when this login throws.
                    this.F_LogujDoSfery(raport.Zlecajacy.IdZewn, MagID, raport.ZlecajacyHaslo);

                    List<DokumentMagazynowy> inwentaryzacje = m_ForestDB.ZwrocListeInwentaryzacjiDoSynchronizacji();
                    bool wystapilyBledy = false;

                    // This is a 1-based progress counter. The post-increment in the format call
                    // gives "1 z 10", then "2 z 10", and so on.
                    int licznik = 1;

                    foreach (DokumentMagazynowy inwentaryzacja in inwentaryzacje)
                    {
                        // The sleep sits outside the per-document try. A thread interrupt raised
                        // while sleeping therefore skips the per-document handlers and reaches the
                        // outer ThreadInterruptedException catch, which marks the section
                        // Przerwano.
                        Thread.Sleep(1);
                        SyncRaport_Inwentaryzacja_Wpis raportWpis = new SyncRaport_Inwentaryzacja_Wpis(raport.Id,
                            inwentaryzacja.Id, inwentaryzacja.NumerPrzychod, inwentaryzacja.NumerRozchod,
                            SyncStatusEnum.Wykonywanie, null);
                        // A report entry with status Wykonywanie is stored before the attempt. The
                        // finally below overwrites it with the outcome. SynchronizujPrzesorty
                        // passes true to the same calls where this passes false.
                        m_ForestDB.SyncRaport_Inwentaryzacja_NowyWpis(raportWpis, false);

                        try
                        {
                            raport.InwentaryzacjaInfo = String.Format("{0} z {1}", licznik++, inwentaryzacje.Count); 
                            // The document is written to the external system first. It is marked
                            // synchronized locally only after that write returns.
                            this.F_zapiszDoGT(definicja, inwentaryzacja, MagID.Value, true);

                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(inwentaryzacja,
                                DokumentMagazynowy.SyncStatusEnum.sycnhronizowane, null);

                            raportWpis.Status = SyncStatusEnum.Zakonczono;
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            // A partial write is removed from the external system and the entry is
                            // marked Przerwano. The rethrow lets the outer handler mark the whole
                            // section interrupted, and the finally below still saves the entry.
                            this.UsunzGTMagazynowy(inwentaryzacja);
                            raportWpis.Status = SyncStatusEnum.Przerwano;
                            throw;
                        }
                        catch (COMException ex)
                        {
                            // Any document written before the COM error is removed first, so the
                            // stored error state matches the external system.
                            this.UsunzGTMagazynowy(inwentaryzacja);
                            raportWpis.Status = SyncStatusEnum.Blad;
                            // This error code is reported with a fixed text: a document with this
                            // number already exists in the trading system.
                            if (ex.ErrorCode == -2147217527)
                            {
                                raportWpis.Uwagi = "Dokument o podanym numerze już istnieje w systemie handlowym.";
                            }
                            else if (ex.ErrorCode == -2147217568)
                            {
                                // For this error code, the translated COM message is followed by
                                // one line for each product whose stock is too low.
                                raportWpis.Uwagi = Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);

                                //jeżeli pojawił sie wyjatek po stronie gt - wyłapanie ile brakuje żeby wpisać dokument do systemu

                                Wynik wynikZ;
                                // Reads current stock levels for the main warehouse from the
                                // external database, as a map from product id to quantity. MagID
                                // is known to be non-null here.
                                Dictionary<int, decimal> stany = m_SystemZewnDB.F_pobierzStanyMagazynowe(MagID.GetValueOrDefault(), out wynikZ);

                                List<String> brakujaceProdukty = new List<string>();

                                // Only products that appear in both the stock map and the document
                                // are checked. Quantities of every position for one product are
                                // summed. With positions of 4 and 6 and stock of 7, the sum of 10
                                // exceeds 7 and the line ends "brakuje: 3". Products missing from
                                // the stock map are never listed.
                                foreach (var kvp in stany.Where(w => inwentaryzacja.Pozycje.Exists(d => d.TowarId == w.Key)))
                                {
                                    List<DokumentMagazynowyPozycja> pozycjaWInwentaryzacji = inwentaryzacja.Pozycje.Where(d => d.TowarId == kvp.Key).ToList();
                                    if (pozycjaWInwentaryzacji.Count() > 0)
                                    {
                                        decimal ileChcemyWydac = pozycjaWInwentaryzacji.Sum(d => d.Ilosc);
                                        if (ileChcemyWydac > kvp.Value)
                                        {
                                            brakujaceProdukty.Add(pozycjaWInwentaryzacji.First().TowarSymbol + " " + pozycjaWInwentaryzacji.First().TowarNazwa + " brakuje: " + (ileChcemyWydac - kvp.Value).ToString());
                                        }
                                    }
                                }

                                // The shortage lines are appended after the translated message.
                                // When nothing is short, only a newline is added.
                                raportWpis.Uwagi += Environment.NewLine + String.Join(Environment.NewLine, brakujaceProdukty);
                            }
                            else
                            {
                                raportWpis.Uwagi = Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);
                            }
                            // The error state and the remarks are stored on the local document as
                            // well as in the report entry.
                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(inwentaryzacja,
                                DokumentMagazynowy.SyncStatusEnum.blad, raportWpis.Uwagi);
                            wystapilyBledy = true;
                        }
                        catch (System.Exception ex)
                        {
                            // Any other failure removes the partial write and records the
                            // exception message on both the entry and the document.
                            this.UsunzGTMagazynowy(inwentaryzacja);
                            raportWpis.Status = SyncStatusEnum.Blad;
                            raportWpis.Uwagi = ex.Message;
                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(inwentaryzacja,
                                DokumentMagazynowy.SyncStatusEnum.blad, ex.Message);
                            wystapilyBledy = true;
                        }
                        finally
                        {
                            // Runs for every document, including on abort, so each report entry
                            // ends with its final status instead of Wykonywanie.
                            raport.InwentaryzacjaInfo = raport.InwentaryzacjaInfo.Replace("przygotowywanie...", "");
                            m_ForestDB.SyncRaport_Inwentaryzacja_PoprawWpis(raportWpis, false);
                        }
                    }
                    // The section is Blad if any document failed, otherwise Zakonczono. An empty
                    // list gives Zakonczono.
                    raport.Inwentaryzacja = wystapilyBledy ? SyncStatusEnum.Blad : SyncStatusEnum.Zakonczono;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                catch (System.Threading.ThreadInterruptedException)
                {

                    raport.Inwentaryzacja = SyncStatusEnum.Przerwano;
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // The runtime raises ThreadAbortException again at the end of this catch, but
                    // the finally below still saves the report and logs out.
                    raport.Inwentaryzacja = SyncStatusEnum.Przerwano;
                }
                catch (COMException ex)
                {
                    raport.Inwentaryzacja = SyncStatusEnum.Blad;
                    raport.InwentaryzacjaInfo = Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    // This case is logged and its message is formatted through
                    // unauthorizedExceptionMessage, unlike the generic branch.
                    log.Error("inwentaryzacje ", ex);
                    raport.Inwentaryzacja = SyncStatusEnum.Blad;
                    raport.InwentaryzacjaInfo = String.Format(unauthorizedExceptionMessage, ex.Message);
                }
                catch (System.Exception ex)
                {
                    raport.Inwentaryzacja = SyncStatusEnum.Blad;
                    raport.InwentaryzacjaInfo = ex.Message;
                }
                finally
                {
                    // Runs on every exit path: strips the placeholder, saves the section status
                    // and ends the external session.
                    raport.InwentaryzacjaInfo = raport.InwentaryzacjaInfo.Replace("przygotowywanie...", string.Empty);
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    this.F_WylogujZeSfery();
                }
            }
        }

        /// <summary>
        /// Synchronizes sorting documents along the same path as the stock-take run, using the
        /// Przesort fields of the report and true as the entry-kind flag. In its COM error branch
        /// it does not call UsunzGTMagazynowy and adds no stock shortage list. It also logs COM
        /// errors at the outer level.
        /// </summary>
        public void SynchronizujPrzesorty(SyncDefinicja definicja, SyncRaport raport)
        {
            lock (m_lockObject)
            {
                try
                {
                    raport.PrzesortInfo = "przygotowywanie...";
                    raport.Przesort = SyncStatusEnum.Wykonywanie;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    Wynik wynik;
                    int? MagID = m_ForestDB.F_zwrocIdMagazynuGlownego(definicja, out wynik);
                    if (MagID == null)
                    {
                        // The info is cleared before throwing, but the outer catch then sets
                        // PrzesortInfo to the exception message.
                        raport.PrzesortInfo = "";
                        throw new Exception("Brak ustawionego magazynu.");
                    }
                    this.F_LogujDoSfery(raport.Zlecajacy.IdZewn, MagID, raport.ZlecajacyHaslo);

                    List<DokumentMagazynowy> przesorty = m_ForestDB.ZwrocListePrzesortowDoSynchronizacji();
                    bool wystapilyBledy = false;

                    int licznik = 1;

                    foreach (DokumentMagazynowy przesort in przesorty)
                    {
                        // As in the stock-take loop, an interrupt during this sleep skips the
                        // per-document handlers and ends the run as Przerwano.
                        Thread.Sleep(1);
                        SyncRaport_Inwentaryzacja_Wpis raportWpis = new SyncRaport_Inwentaryzacja_Wpis(raport.Id,
                            przesort.Id, przesort.NumerPrzychod, przesort.NumerRozchod,
                            SyncStatusEnum.Wykonywanie, null);
                        m_ForestDB.SyncRaport_Inwentaryzacja_NowyWpis(raportWpis, true);
                        try
                        {
                            raport.PrzesortInfo = String.Format("{0} z {1}", licznik++, przesorty.Count); 
                            this.F_zapiszDoGT(definicja, przesort, MagID.Value, true);

                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(przesort,
                                DokumentMagazynowy.SyncStatusEnum.sycnhronizowane, null);

                            raportWpis.Status = SyncStatusEnum.Zakonczono;
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            this.UsunzGTMagazynowy(przesort);
                            raportWpis.Status = SyncStatusEnum.Przerwano;
                            throw;
                        }
                        catch (COMException ex)
                        {
                            // Only the duplicate-number code gets a fixed text. Every other COM
                            // code goes through TlumaczCOMException without any stock analysis.
                            raportWpis.Status = SyncStatusEnum.Blad;
                            if (ex.ErrorCode == -2147217527)
                            {
                                raportWpis.Uwagi = "Dokument o podanym numerze już istnieje w systemie handlowym.";
                            }
                            else
                            {
                                raportWpis.Uwagi = Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);
                            }
                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(przesort,
                                DokumentMagazynowy.SyncStatusEnum.blad, raportWpis.Uwagi);
                            wystapilyBledy = true;
                        }
                        catch (System.Exception ex)
                        {
                            this.UsunzGTMagazynowy(przesort);
                            raportWpis.Status = SyncStatusEnum.Blad;
                            raportWpis.Uwagi = ex.Message;
                            m_ForestDB.Synchronizacja_UstawDokumentyZsynchronizowaneMag(przesort,
                                DokumentMagazynowy.SyncStatusEnum.blad, ex.Message);
                            wystapilyBledy = true;
                        }
                        finally
                        {
                            // Saves the final entry status for every document, including after an
                            // abort.
                            m_ForestDB.SyncRaport_Inwentaryzacja_PoprawWpis(raportWpis, true);
                        }
                    }
                    raport.Przesort = wystapilyBledy ? SyncStatusEnum.Blad : SyncStatusEnum.Zakonczono;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                catch (System.Threading.ThreadInterruptedException)
                {
                    raport.Przesort = SyncStatusEnum.Przerwano;
                }
                catch (System.Threading.ThreadAbortException)
                {
                    raport.Przesort = SyncStatusEnum.Przerwano;
                }
                catch (COMException ex)
                {
                    log.Error("synchronizacja przesortow ", ex);
                    raport.Przesort = SyncStatusEnum.Blad;
                    raport.PrzesortInfo = Sfera.GtNavireoSferaApi.TlumaczCOMException(ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    log.Error("przesorty ", ex);
                    raport.Przesort = SyncStatusEnum.Blad;
                    raport.PrzesortInfo = String.Format(unauthorizedExceptionMessage, ex.Message);
                }
                catch (System.Exception ex)
                {
                    raport.Przesort = SyncStatusEnum.Blad;
                    raport.PrzesortInfo = ex.Message;
                }
                finally
                {
                    // Whatever status was reached, the placeholder is stripped, the report saved
                    // and the session logged out.
                    raport.PrzesortInfo = raport.PrzesortInfo.Replace("przygotowywanie...", string.Empty); 
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    this.F_WylogujZeSfery();
                }
            }
        }

        /// <summary>
        /// Updates contractors in three steps in fixed order: F_aktualizujKontrahentow,
        /// F_synchronizujPodmioty, then F_eksportujKontrahentow. It takes no lock, and the report
        /// status is set only when a report is given. The info outputs are not read.
        /// </summary>
        public void SynchronizujKontrahentow(SyncDefinicja definicja, SyncRaport raport)
        {
            if (raport != null)
            {
                raport.Kontrahenci = SyncStatusEnum.Wykonywanie;
                raport.KontrahenciInfo = "";
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            }
            string info;
            this.F_aktualizujKontrahentow(raport, out info);
            this.F_synchronizujPodmioty(definicja, raport);
            this.F_eksportujKontrahentow(raport, out info);

        }

        /// <summary>
        /// Adds licence flags to the static stanLicencji with bitwise OR and never clears them, so
        /// flags from earlier calls remain. Which query runs depends on the trading system type.
        /// GT_NAVIREO uses GetErpState, and every other type uses GetLicInfoExt for idProduktuInGT.
        /// </summary>
        private static void OdswiezStatusLicencji(SystemZewnetrznyUstawienia gtUstawienia)
        {
            if (SystemHandlowy.Instancja.Typ != SystemHandlowy.TypEnum.GT_NAVIREO)
            {
                ADODB.Connection cn = null;
                DbManLib.ILicManager m = null;
                // Licencja dla SFERY
                cn = new ADODB.Connection();
                m = new CoLicManagerClass();
                try
                {
                    // The connection string names no database, so the database is passed as
                    // gtUstawienia.Baza to each licence call instead.
                    cn.Open(ConnectionStringForADODB(gtUstawienia), "", "", -1);
                    LicenseInfo lic = new LicenseInfo();
                    lic.lProgID = 8;
                    m.GetLicInfo(cn, gtUstawienia.Baza, ref lic);
                    int dlugoscWersjiUprawnien = lic.bstrRightsVer.Length;
                    int nDemo, nExpired, nRegistered, nRightsOK;
                    m.GetLicInfoExt(cn, gtUstawienia.Baza, idProduktuInGT, out nDemo, out nExpired, out nRegistered, out nRightsOK, 0);
                    // An expired licence adds only Wygasla and returns early. The finally still
                    // releases the manager and closes the connection.
                    if (nExpired == 1)
                    {
                        stanLicencji |= Synchronizacja.StatusLicencjiEnum.Wygasla;
                        return;
                    }
                    if (nDemo == 1)
                        stanLicencji |= Synchronizacja.StatusLicencjiEnum.Demo;

                    if (nRegistered == 1)
                        stanLicencji |= Synchronizacja.StatusLicencjiEnum.Zarejestrowana;

                    if (nRightsOK == 1)
                        stanLicencji |= Synchronizacja.StatusLicencjiEnum.Prawidlowa;

                    LicenseInfo licPl = new LicenseInfo();
                    licPl.lProgID = idProduktuInGT;
                    m.GetLicInfo(cn, gtUstawienia.Baza, ref licPl);
                    return;
                }
                finally
                {

                    // Releasing the COM manager and closing the connection run on every exit path,
                    // including the early return and any thrown COM error.
                    Marshal.ReleaseComObject(m);
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            else
            {
                ADODB.Connection cn = null;
                DbManLib.ILicManager m = null;
                // Licencja dla NAVIREO

                cn = new ADODB.Connection();
                m = new CoLicManagerClass();
                try
                {
                    cn.Open(ConnectionStringForADODB(gtUstawienia), "", "", -1);
                    DbManLib.ErpSubjectState erpSubjectState = m.GetErpState(cn, gtUstawienia.Baza);

                    // Each ERP state adds one flag. esUnknown and any unlisted state leave
                    // stanLicencji unchanged.
                    switch (erpSubjectState)
                    {
                        case DbManLib.ErpSubjectState.esDemoVersion:
                            stanLicencji |= Synchronizacja.StatusLicencjiEnum.Demo;
                            break;
                        case DbManLib.ErpSubjectState.esFullVersion_NotRegistered:
                            stanLicencji |= Synchronizacja.StatusLicencjiEnum.Nowa;
                            break;
                        case DbManLib.ErpSubjectState.esFullVersion_RegisteredOK:
                            stanLicencji |= Synchronizacja.StatusLicencjiEnum.PrawodlowaIZarejestrowana;
                            break;
                        case DbManLib.ErpSubjectState.esUnknown:
                        default:
                            break;
                    }
                }
                finally
                {

                    Marshal.ReleaseComObject(m);
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }


        }

        /// <summary>
        /// Returns true when GetLicInfo completes. A failure in Open or GetLicInfo propagates as an
        /// exception instead of returning false. For GT_NAVIREO it returns true without querying
        /// anything.
        /// </summary>
        public static bool SprawdzCzyJestLicencja(SystemZewnetrznyUstawienia gtUstawienia)
        {
            if (SystemHandlowy.Instancja.Typ != SystemHandlowy.TypEnum.GT_NAVIREO)
            {
                ADODB.Connection cn = null;
                DbManLib.ILicManager m = null;
                // Licencja dla SFERY
                cn = new ADODB.Connection();
                m = new CoLicManagerClass();
                try
                {
                    String str = ConnectionStringForADODB(gtUstawienia); 
                    // The server name is written through log.Error, so it appears at error level
                    // on every check.
                    log.Error("Sprawdzanie licencji PLUS: " + gtUstawienia.Serwer);

                    cn.Open(str, "", "", -1);

                    LicenseInfo licPl = new LicenseInfo();
                    licPl.lProgID = idProduktuInGT;
                    m.GetLicInfo(cn, gtUstawienia.Baza, ref licPl);
                    return true;
                }
                finally
                {

                    Marshal.ReleaseComObject(m);
                    // In ADO, State 0 means closed, so Close is skipped when Open failed and left
                    // the connection unopened.
                    if (cn != null && cn.State != 0)
                    {
                        cn.Close();
                    }
                }
            }
            else
            {
                return true;
                // nie mozna sprawdzic ilosci licencji dla naveirou
            }
        }

        /// <summary>
        /// Builds an OLE DB connection string with no database name. For SQL Server authentication
        /// with user "u" and server " srv ", it yields "Provider=SQLOLEDB.1;UID=u;Server=srv;", and
        /// Pwd is appended only for a non-empty password. Any other mode uses integrated SSPI
        /// security with the server name untrimmed.
        /// </summary>
        private static string ConnectionStringForADODB(SystemZewnetrznyUstawienia gtUstawienia)
        {
            StringBuilder s = new StringBuilder("");
            if (gtUstawienia.AutentykacjaWindowsEnum == RodzajAutentykacji.SQLServer)
            {
                s.Append("Provider=SQLOLEDB.1;");
                s.Append("UID=" + gtUstawienia.Uzytkownik + ";");
                s.Append("Server=" + gtUstawienia.Serwer.Trim() + ";");
                if (gtUstawienia.Haslo != null && gtUstawienia.Haslo.CompareTo("") != 0)
                    s.Append(";Pwd=" + gtUstawienia.Haslo);
            }
            else
            {
                s.Append("Provider=SQLOLEDB.1;Server=" + gtUstawienia.Serwer + ";");
                s.Append("integrated security=SSPI;");
            }
            return s.ToString();
        }

        /// <summary>
        /// The check depends on the licence edition. For the Plus edition, the licence manager
        /// decides from both connection strings and whether the external system is SferaGT. For
        /// other editions, m_sfera must be a GtNavireoSferaApi. In that case the stored licence
        /// data is read, licence counts are fetched for the local database identifier inside a
        /// login and logout pair, and those counts are passed to the same check.
        /// </summary>
        public WynikSprawdzaniaMozliwosciSynchronizacji F_sprawdzMozliwoscSynchronizacji()
        {
            IManagerLicencji licencjaManager = DostawcaManageraLicencji.ManagerLicencji;
            if (licencjaManager.WersjaSprinta == WersjaSprintaEnum.Plus)
            {
                bool czyGTSADlaSFERY = m_SystemZewnDB.Settings.RodzajSystemuZewnetrznego == SystemZewnetrzny.SferaGT;
                return licencjaManager.SprawdzMozliwoscSynchronizacji(m_ForestDB.Settings.ConnectionString, czyGTSADlaSFERY, m_SystemZewnDB.Settings.ConnectionString);
            }
            else
            {
                Sfera.GtNavireoSferaApi apiSfery = m_sfera as Sfera.GtNavireoSferaApi;
                if (apiSfery != null)
                {
                    // The cast throws InvalidCastException if the stored licence data is of
                    // another type.
                    DaneLicencyjneNavireo danelicnavireo = (DaneLicencyjneNavireo)licencjaManager.OdczytajLicencjeZBazyDanych(this.m_ForestDB.Settings.ConnectionString);
                    Guid identyfikatorBazy = danelicnavireo.IdentyfikatorBazyForesta;
                    // Logs in with no user, warehouse or password. The finally guarantees logout
                    // even if the licence query throws.
                    this.F_LogujDoSfery(null, null, null);
                    try
                    {
                        InformacjeLicencyjneNavireo informacjeLicenyjne = apiSfery.ZwrocLiczbeLicencjiNavireo(identyfikatorBazy);
                        return licencjaManager.SprawdzMozliwoscSynchronizacji(m_ForestDB.Settings.ConnectionString, false, informacjeLicenyjne);
                    }
                    finally
                    {
                        this.F_WylogujZeSfery();
                    }
                }
                else
                {
                    // Any other API type is rejected, because the licence counts can only be
                    // fetched through the Navireo API.
                    throw new ArgumentException("Niepoprawne API do Sfery - oczekiwano API Navireo");
                }
            }
        }
    }
}
