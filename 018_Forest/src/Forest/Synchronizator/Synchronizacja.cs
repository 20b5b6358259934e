/*
 * Copies dictionary data from an external sales system into the Forest database and writes Forest
 * cash documents back to that system. F_synchronizujSlowniki runs the per-dictionary methods in a
 * fixed order and records their progress in an optional SyncRaport, which each step appends a line
 * to. Each dictionary step reads the external list and the Forest list. A F_porownaj* helper
 * splits the rows into inserts, updates and, for payment forms only, deletes, and the step then
 * applies them to m_ForestDB. F_synchronizujDokumentyKasowe logs in through the m_sfera connector,
 * saves each pending cash document, stores the returned id in Forest and always logs out at the
 * end.
 */
using System;
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using Forest.Synchronizator.Interfejsy;
using Forest.Synchronizator.Sfera;
using log4net;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Linq;

using System.Runtime.InteropServices;
using System.Threading;
using Forest.Synchronizator;

namespace Forest.Synchronizator
{
	public partial class Synchronizacja
    {
        /// <summary>
        /// Forest database handler used for every read, write and report update here; the
        /// parameterless constructor leaves it null until SerwerForest is assigned.
        /// </summary>
        private ForestDB m_ForestDB;
        public ForestDB SerwerForest { get { return m_ForestDB; } set { m_ForestDB = value; } }
        /// <summary>
        /// Handler for the external system's database; only the three-argument constructor assigns
        /// it here, and the dictionary steps read their source data from it.
        /// </summary>
        private ISystemZewnetrznyDbHandler m_SystemZewnDB;
        /// <summary>
        /// Login flag exposed through SferaZalogowana; both constructors start it as false.
        /// </summary>
        private bool m_SferaZalogowana;
        /// <summary>
        /// Connector that writes documents into the external system; it is chosen in the
        /// three-argument constructor by the dlaNexo flag.
        /// </summary>
        ISferaAPI m_sfera;
        bool m_sferaZajeta;
        /// <summary>
        /// These static lists and the license status are shared by every Synchronizacja instance in
        /// the process, not held per object.
        /// </summary>
        private static List<int> m_synchronizowaneDokumenty;
        private static List<int> m_dokumentyEksportowaneRecznie = new List<int>();
        private static StatusLicencjiEnum stanLicencji;
        /// <summary>
        /// Lock objects created per instance; no code in this class locks on them.
        /// </summary>
        private object m_lockObject = new object();
        private object eksportDokumentuLock = new object();
        /// <summary>
        /// Leaves m_ForestDB, m_SystemZewnDB and m_sfera null, so the sync methods would fail on
        /// those fields until they are set.
        /// </summary>
        public Synchronizacja()
        {
            m_SferaZalogowana = false;
            m_sferaZajeta = false;
        }
        /// <summary>
        /// Wires both database handlers and picks the document connector: with dlaNexo the
        /// connector comes from DostawcaConnectorow using sysZewnBD.Settings, otherwise it is a
        /// GtNavireoSferaApi built on the same two handlers.
        /// </summary>
        public Synchronizacja(ForestDB forestBD, ISystemZewnetrznyDbHandler sysZewnBD, bool dlaNexo)
        {
            m_ForestDB = forestBD;
            m_SystemZewnDB = sysZewnBD;
            m_SferaZalogowana = false;
			m_sferaZajeta = false;
			if (dlaNexo)
			{
				m_sfera = DostawcaConnectorow.ZwrocSferaApi(sysZewnBD.Settings, m_ForestDB, m_SystemZewnDB);
			}
			else
			{
				m_sfera = new GtNavireoSferaApi(m_ForestDB, m_SystemZewnDB);
			}
        }
        public bool SferaZalogowana
        {
            get { return m_SferaZalogowana; }
            set { m_SferaZalogowana = value; }
        }
        /// <summary>
        /// Reads the external-system connection settings from the Forest database; errors are
        /// reported through wynik rather than thrown.
        /// </summary>
        public SystemZewnetrznyUstawienia F_pobierzUstawieniaSystemuZewn(out Wynik wynik)
        {
            return m_ForestDB.F_zwrocUstawieniaPolaczeniaSysZewn(out wynik);
        }
        /// <summary>
        /// Runs every dictionary step and sets raport.Slowniki to W_realizacji, Wykonany or Blad.
        /// When raport is null, any failure is raised as an exception instead of being reported.
        /// </summary>
        public void F_synchronizujSlowniki(SyncRaport raport)
        {
            if (raport != null)
            {
                raport.Slowniki = SyncStatusEnum.W_realizacji;
                // The W_realizacji status is saved before SlownikiInfo is cleared, and the steps
                // below then append one line each to the empty text.
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                raport.SlownikiInfo = "";
            }
            try
            {
                // The && chain stops at the first step that returns false. For example, if
                // F_synchronizujStawkiVat fails, groups, features, warehouses and the later steps
                // do not run, and only three lines appear in SlownikiInfo.
                if (F_synchronizujWaluty(raport) &&
                    F_synchronizujJednMiary(raport) &&
                    F_synchronizujStawkiVat(raport) &&
                    F_synchronizujGrupyTw(raport) &&
                    F_synchronizujCechyTw(raport) &&
                    F_synchronizujGrupyKh(raport) &&
                    F_synchronizujCechyKh(raport) &&
                    F_synchronizujMagazyny(raport) &&
                    F_synchronizujKategorie(raport) &&
                    F_synchronizujPoziomyCen(raport) &&
                    F_synchronizujFormyPlatnosci(raport) &&
                    F_synchronizujParametry(raport) &&
                    F_synchronizujKasy(raport) &&
                    F_synchronizujParametryNumeracji(raport))
                {
                    if (raport != null)
                    {
                        raport.Slowniki = SyncStatusEnum.Wykonany;
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                }
                else
                {
                    if (raport != null)
                    {
                        raport.Slowniki = SyncStatusEnum.Blad;
                        m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                    }
                    else
                    {
                        // This throw is caught by the catch below, which logs it and, because
                        // raport is null there too, throws it again to the caller.
                        throw new Exception("Błąd inicjalizacji słowników");
                    }
                }
            }
            catch (Exception wyjatek)
            {
                Log.Dopisz("Wystąpił błąd: " + wyjatek.Message);
                if (raport != null)
                {
                    raport.Slowniki = SyncStatusEnum.Blad;
                    // The exception message is appended after the per-step lines already in
                    // SlownikiInfo, not written in their place.
                    raport.SlownikiInfo += wyjatek.Message;
                    m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                }
                else
                {
                    throw wyjatek;
                }
            }
        }

        #region waluty
        /// <summary>
        /// Returns false at once if either read fails, without adding a report line. Write failures
        /// only clear wszystkoOk, so an update error still lets the insert run.
        /// </summary>
        public bool F_synchronizujWaluty(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<string, Waluta> listaWalutSysZewn = new Dictionary<string, Waluta>();
            listaWalutSysZewn = m_SystemZewnDB.F_pobierzDaneWalut(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie danych walut sys zewn: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            Dictionary<string, Waluta> listaWalutForest = m_ForestDB.F_pobierzDaneWalut(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie walut: " + Global.ApplicationName + " " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            List<Waluta> listaDoWstawienia, listaDoAktualizacji;
            // Currencies present only in Forest are neither updated nor removed; the comparison
            // only yields inserts and updates.
            F_porownajWaluty(listaWalutForest, listaWalutSysZewn, out listaDoWstawienia, out listaDoAktualizacji);
            bool wszystkoOk = true;
            if (listaDoAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujWaluty(listaDoAktualizacji, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja walut: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    wszystkoOk = false;
                }
            }
            if (listaDoWstawienia.Count > 0)
            {
                m_ForestDB.F_wstawWaluty(listaDoWstawienia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie walut: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    wszystkoOk = false;
                }
            }
            if (raport != null)
            {
                if (wszystkoOk)
                {
                    raport.SlownikiInfo += "Waluty - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Waluty - Błąd\r\n";
                }
            }
            return wszystkoOk;
        }
        #endregion
        #region dokumenty
        /// <summary>
        /// A null raport makes this a no-op that returns true. Otherwise it exports every cash
        /// document Forest marks for export and returns false on any error or exception, except
        /// thread interruption, which is rethrown.
        /// </summary>
        public bool F_synchronizujDokumentyKasowe(SyncDefinicja definicja, SyncRaport raport)
        {
            if (raport == null)
                return true;
            bool wszystkoOk = true;
            int licznik = 1;
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            raport.DokumentyKasoweInfo = "przygotowywanie...";
            raport.DokumentyKasowe = SyncStatusEnum.W_realizacji;
            var uchwytCzasomierza = Czasomierz.RozpocznijPomiar("Raport");
            // Saves the W_realizacji status before any data is read, so the report shows the run
            // started even if the read below fails.
            m_ForestDB.Synchronizacja_Raport_Popraw(raport);
            uchwytCzasomierza.Zakoncz();
            // The selection uses the definition's export flag for cash settlements and its start
            // date; the dictionary key is the Forest id that gets updated after each save.
            Dictionary<int, PobranieKasowe> listaPobranKasowych = m_ForestDB.F_pobierzDokumentyKasoweDoEksportu(definicja.DokumentyKasowe.EksportRozliczenKasowych, definicja.DokumentyKasowe.DataPoczatkowaDokumentyKasowe, out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie dokumentow kasowych do eksportu: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                raport.DokumentyKasoweInfo = "pobieranie dokumentow kasowych do eksportu: " + wynik.Komunikat + " " + wynik.ZapytanieSQL;
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                // Both early returns happen before the try, so they skip the logout in the finally
                // block; no login has happened yet at that point.
                return false;
            }
            Dictionary<string, Waluta> listaAktualnychKursowWalut = m_ForestDB.F_pobierzAktualneKursyWalut(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie kursów walut: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                raport.DokumentyKasoweInfo = "pobieranie kursów walut: " + wynik.Komunikat + " " + wynik.ZapytanieSQL; ;
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                return false;
            }
            try
            {
                var uchwytCzasomierzaLoguj = Czasomierz.RozpocznijPomiar("Logowanie do Sfery");
                log.Info("dokumenty kasowe - log do sfery");
                // Logs in as the user who ordered the run, using its external id and the password
                // stored in the report.
                F_LogujDoSfery(raport.Zlecajacy.IdZewn, null, raport.ZlecajacyHaslo);
                uchwytCzasomierzaLoguj.Zakoncz();
                foreach (var pobranieKasowe in listaPobranKasowych)
                {
                    // Progress text such as "(3 z 10)" is only set on the report object here; it
                    // is saved to the database in the finally block.
                    raport.DokumentyKasoweInfo = string.Format("Zapis do systemu handlowego ({0} z {1})", licznik++, listaPobranKasowych.Count);
                    PobranieKasowe dok = pobranieKasowe.Value;
                    // The cash register comes from the document if it has one; otherwise the
                    // external system is asked for the register of the ordering user, and that
                    // lookup may return null.
                    int? idKasy = 0;
                    if (dok.IdKasy != null)
                    {
                        idKasy = dok.IdKasy.Value;
                    }
                    else
                    {
                        idKasy = m_SystemZewnDB.PobierzIdKasy(dok.ZlecajacyId);
                    }
                    decimal kurs = 1.0m;
                    // The exchange rate is looked up by the payment-form name, first as written
                    // and then in lower case. For example, "EUR" missing but "eur" present with
                    // Kurs 4.3 gives 4.3. No match, or a rate of 0 or below, leaves 1.0.
                    if (listaAktualnychKursowWalut.ContainsKey(dok.FormaPlatnosci))
                    {
                        kurs = listaAktualnychKursowWalut[dok.FormaPlatnosci].Kurs;
                    }
                    else if (listaAktualnychKursowWalut.ContainsKey(dok.FormaPlatnosci.ToLower()))
                    {
                        kurs = listaAktualnychKursowWalut[dok.FormaPlatnosci.ToLower()].Kurs;
                    }
                    if (kurs <= 0)
                    {
                        kurs = 1.0m;
                    }
                    // A document with no cash register is skipped silently: it is not saved, its
                    // id is not stored, and it still counts toward the exported total.
                    if (idKasy != null)
                    {
                        int id = 0; // id dokumentu
                        // An over-long remark is only logged here; this method sends dok to the
                        // connector unchanged.
                        if (dok.Uwagi.Length > 144)
                        {
                            log.Info("Uwagi do dokumentu są dłuższe niż 144 znaki, nadmiarowe znaki zostaną ucięte");
                        }
                        m_sfera.ZapiszDokumentKasowy(dok, kurs, idKasy.Value, out id);
                        // Stores the id returned by the connector against the Forest document key.
                        // A failure here ends the whole export, but the finally block still saves
                        // the report and logs out.
                        m_ForestDB.F_aktualizujIdDokumentuKasowego(pobranieKasowe.Key, id, out wynik);
                        if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                        {
                            log.Error("ustawianie id pobrania kasowego: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                            raport.DokumentyKasowe = SyncStatusEnum.Blad;
                            raport.DokumentyKasoweInfo = "ustawianie id pobrania kasowego: " + wynik.Komunikat + " " + wynik.ZapytanieSQL; ;
                            wszystkoOk = false;
                            return false;
                        }
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
                raport.DokumentyKasowe = SyncStatusEnum.Przerwane;
                wszystkoOk = false;
                throw;
            }
            catch (ThreadAbortException)
            {
                raport.DokumentyKasowe = SyncStatusEnum.Przerwane;
                wszystkoOk = false;
                throw;
            }
            catch (COMException wyjatekCOM)
            {
                log.Error(string.Format("dokumenty kasowe - wystąpił błąd - {0}", wyjatekCOM));
                raport.DokumentyKasowe = SyncStatusEnum.Blad;
                raport.DokumentyKasoweInfo = GtNavireoSferaApi.TlumaczCOMException(wyjatekCOM);
                wszystkoOk = false;
            }
            catch (Exception wyjatek)
            {
                log.Error(string.Format("dokumenty kasowe - wystąpił błąd - {0}", wyjatek));
                raport.DokumentyKasowe = SyncStatusEnum.Blad;
                raport.DokumentyKasoweInfo = wyjatek.Message;
                wszystkoOk = false;
            }
            finally
            {
                // Wykonany is set only when nothing failed. The count is the number of documents
                // fetched, including any skipped for lacking a cash register.
                if (wszystkoOk)
                {
                    raport.DokumentyKasowe = SyncStatusEnum.Wykonany;
                    log.Info(string.Format("Wyeksportowano {0} dokumentów", listaPobranKasowych.Count));
                    raport.DokumentyKasoweInfo = string.Format("Wyeksportowano {0} dokumentów", listaPobranKasowych.Count);
                }
                var uchwytCzasomierzaR = Czasomierz.RozpocznijPomiar("raport");
                m_ForestDB.Synchronizacja_Raport_Popraw(raport);
                uchwytCzasomierzaR.Zakoncz();
                var uchwytCzasomierzaW = Czasomierz.RozpocznijPomiar("wylogujZeSfery");
                // Logout runs on every path that reached the try block, including failures and
                // rethrown interruptions.
                F_WylogujZeSfery();
                uchwytCzasomierzaW.Zakoncz();
                // Writes the collected timings for this run to the log, with the detail level and
                // minimum duration taken from UstawieniaDodatkowe.
                log.InfoFormat("\n\n{0}\n\n", Czasomierz.ZwrocWyniki(UstawieniaDodatkowe.Instancja.WlaczLogSzczegolowy, UstawieniaDodatkowe.Instancja.MinimalnyCzasLogowanychZdarzen));
            }
            return wszystkoOk;
        }

        #endregion
        #region parametry
        /// <summary>
        /// Copies two settings from the external system into Forest: the NIP check mode and the
        /// rule for contractors added from simplified invoices.
        /// </summary>
        public bool F_synchronizujParametry(SyncRaport raport)
        {
            bool wszystkoOk = true;
            bool wersjaOk = true;
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            ParametrySystemu.TypKontroliNIP kontrolaNip = m_SystemZewnDB.KontrolaNIP(out wynik);
            // The value is stored before wynik is checked, so Forest receives whatever KontrolaNIP
            // returned even when it reported an error.
            m_ForestDB.UstawParametrKontroliNIP(kontrolaNip);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie parametru kontrola NIP: " + Global.ApplicationName + " " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                wszystkoOk = false;
            }
            ParametrySystemu.KontrahenciDlaFSu kontrahentDlaFSu = m_SystemZewnDB.KontrahenciDlaFSUParametr(out wynik);
            m_ForestDB.UstawParametrKontrahenciDlaFSu(kontrahentDlaFSu);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie parametru kontrahenci dodawani z faktur uproszczonych: " + Global.ApplicationName + " " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                wszystkoOk = false;
                // Only a failure reading the second parameter sets wersjaOk to false, which picks
                // the report text that names the required version.
                wersjaOk = false;
            }
            if (raport != null)
            {
                if (wszystkoOk)
                {
                    raport.SlownikiInfo += "Parametry GT - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += wersjaOk ? "Parametry - Błąd" : "Parametry - Błąd (wymagana wersja 1.31)\r\n";
                }
            }

            return wszystkoOk;
        }

        #endregion
        #region kasy
        /// <summary>
        /// Same flow as currencies, but write failures are also sent to Logger, and an empty Forest
        /// list skips the comparison.
        /// </summary>
        public bool F_synchronizujKasy(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<int, Kasa> listaKasSysZewn = new Dictionary<int, Kasa>();
            listaKasSysZewn = m_SystemZewnDB.F_pobierzDaneKas(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie kas sys.zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            Dictionary<int, Kasa> listaKasForest = new Dictionary<int, Kasa>();
            listaKasForest = m_ForestDB.F_pobierzDaneKas(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie kas " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            List<Kasa> listaDoWstawienia = new List<Kasa>(), listaDoAktualizacji = new List<Kasa>();
            // When Forest has no registers yet, every external register is inserted as is; the
            // update list stays empty.
            if (listaKasForest.Count == 0)
            {
                listaDoWstawienia = new List<Kasa>(listaKasSysZewn.Values);
            }
            else
            {
                F_porownajKasy(listaKasForest, listaKasSysZewn, out listaDoWstawienia, out listaDoAktualizacji);
            }
            bool wszystkoOk = true;
            if (listaDoAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujKasy(listaDoAktualizacji, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja kas: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    Logger.F_dopiszInformacje(wynik.Komunikat + " " + wynik.ZapytanieSQL + "bledy podczas aktualizacji kas", true);
                    wszystkoOk = false;
                }
            }
            if (listaDoWstawienia.Count > 0)
            {
                m_ForestDB.F_dodajKasy(listaDoWstawienia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie kas: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    Logger.F_dopiszInformacje(wynik.Komunikat + " " + wynik.ZapytanieSQL + "bledy podczas wstawiania kas", true);
                    wszystkoOk = false;
                }
            }
            if (raport != null)
            {
                if (wszystkoOk)
                {
                    raport.SlownikiInfo += "Kasy - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Kasy - Błąd\r\n";
                }
            }
            return wszystkoOk;
        }
        #endregion
        #region parametry numeracji
        /// <summary>
        /// Fetches the external numbering settings and hands the whole list to Forest in a single
        /// call. It returns false on either error and adds no line to the report.
        /// </summary>
        public bool F_synchronizujParametryNumeracji(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            List<NumeracjaDokumentu> listaParNum = m_SystemZewnDB.F_pobierzParametryNumeracji(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie parametrów numeracji: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            m_ForestDB.F_zmienParametryNumeracji(listaParNum, out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("zmiana parametrów numeracji " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            return true;
        }
        #endregion
        #region metody pomocnicze
        /// <summary>
        /// Matches registers by integer key. An external register missing in Forest goes to the
        /// insert list, and one present in both goes to the update list when the != operator
        /// reports a difference. Registers found only in Forest are left alone.
        /// </summary>
        private void F_porownajKasy(Dictionary<int, Kasa> listaKasForest, Dictionary<int, Kasa> listaKasSysZewn, out List<Kasa> listaDoWstawienia, out List<Kasa> listaDoAktualizacji)
        {
            listaDoWstawienia = new List<Kasa>();
            listaDoAktualizacji = new List<Kasa>();
            foreach (KeyValuePair<int, Kasa> kasa in listaKasSysZewn)
            {
                if (listaKasForest.ContainsKey(kasa.Key))
                {
                    if (kasa.Value != listaKasForest[kasa.Key])
                    {
                        listaDoAktualizacji.Add(kasa.Value);
                    }
                }
                else
                {
                    listaDoWstawienia.Add(kasa.Value);
                }
            }
        }
        #endregion
        #region metody pomocnicze
        /// <summary>
        /// Besides inserts and updates, this step deletes Forest payment forms the external system
        /// no longer has. It then calls AktualizujUstawieniaSynchronizacji whether or not the
        /// writes succeeded.
        /// </summary>
        public bool F_synchronizujFormyPlatnosci(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<int, FormaPlatnosciZewn> listaFormPlatnSysZewn = new Dictionary<int, FormaPlatnosciZewn>();
            listaFormPlatnSysZewn = m_SystemZewnDB.F_pobierzDaneFormPlatnosci(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie danych form platnisci sys zewn: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            Dictionary<int, FormaPlatnosciZewn> listaFormPlatnForest = m_ForestDB.F_pobierzDaneFormPlatnosci(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie form platnosci: " + Global.ApplicationName + " " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            List<FormaPlatnosciZewn> listaDoWstawienia, listaDoAktualizacji;
            List<int> listaDoUsuniecia;
            F_porownajFormyPlatnosci(listaFormPlatnForest, listaFormPlatnSysZewn, out listaDoWstawienia, out listaDoAktualizacji,out listaDoUsuniecia);
            bool wszystkoOk = true;
            // Writes run as update, insert, delete, and a failure in one still lets the next run.
            if (listaDoAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujFormyPlatnosci(listaDoAktualizacji, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja form platnosci: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    wszystkoOk = false;
                }
            }
            if (listaDoWstawienia.Count > 0)
            {
                m_ForestDB.F_wstawFormyPlatnosci(listaDoWstawienia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie form platnosci: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    wszystkoOk = false;
                }
            }
            if(listaDoUsuniecia.Count > 0)
            {
                m_ForestDB.F_usunFormyPlatnosci(listaDoUsuniecia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("usuwanie form platnosci: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    wszystkoOk = false;
                }
            }
            m_ForestDB.AktualizujUstawieniaSynchronizacji();
            if (raport != null)
            {
                if (wszystkoOk)
                {
                    raport.SlownikiInfo += "Formy płatności - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Formy płatności - Błąd\r\n";
                }
            }
            return wszystkoOk;
        }
        /// <summary>
        /// Same matching as for registers, keyed by the currency string; Forest-only currencies
        /// produce no entry.
        /// </summary>
        private void F_porownajWaluty(Dictionary<string, Waluta> listaWalutForest, Dictionary<string, Waluta> listaWalutSysZewn, out List<Waluta> listaDoWstawienia, out List<Waluta> listaDoAktualizacji)
        {
            listaDoWstawienia = new List<Waluta>();
            listaDoAktualizacji = new List<Waluta>();
            foreach (KeyValuePair<string, Waluta> waluta in listaWalutSysZewn)
            {
                if (listaWalutForest.ContainsKey(waluta.Key))
                {
                    if (waluta.Value != listaWalutForest[waluta.Key])
                    {
                        listaDoAktualizacji.Add(waluta.Value);
                    }
                }
                else
                {
                    listaDoWstawienia.Add(waluta.Value);
                }
            }
        }
        /// <summary>
        /// Starts the delete list with every Forest key and removes each key seen on the external
        /// side, so only Forest-only forms remain. For example, Forest {1,2,3} and external {2,4}
        /// give update 2 if it differs, insert 4, and delete 1 and 3.
        /// </summary>
        private void F_porownajFormyPlatnosci(Dictionary<int, FormaPlatnosciZewn> listaWalutForest, Dictionary<int, FormaPlatnosciZewn> listaWalutSysZewn, out List<FormaPlatnosciZewn> listaDoWstawienia, out List<FormaPlatnosciZewn> listaDoAktualizacji, out List<int> listaDoUsuniecia)
        {
            listaDoWstawienia = new List<FormaPlatnosciZewn>();
            listaDoAktualizacji = new List<FormaPlatnosciZewn>();
            listaDoUsuniecia = new List<int>(listaWalutForest.Keys);
            foreach (KeyValuePair<int, FormaPlatnosciZewn> waluta in listaWalutSysZewn)
            {
                if (listaWalutForest.ContainsKey(waluta.Key))
                {
                    if (waluta.Value != listaWalutForest[waluta.Key])
                    {
                        listaDoAktualizacji.Add(waluta.Value);
                    }
                }
                else
                {
                    listaDoWstawienia.Add(waluta.Value);
                }
                listaDoUsuniecia.Remove(waluta.Key);
            }

        }
        #endregion

        /// <summary>
        /// Only inserts units that are new to Forest; existing units are never updated. The
        /// precision of each new unit is capped at 3 before insertion.
        /// </summary>
        public bool F_synchronizujJednMiary(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<string, JednostkaMiary> listaJednMiarySysZewn = new Dictionary<string, JednostkaMiary>();
            listaJednMiarySysZewn = m_SystemZewnDB.F_pobierzDaneJednostek(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie jednostek miary sys zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            Dictionary<string, JednostkaMiary> listaJednMiaryForest = new Dictionary<string, JednostkaMiary>();
            listaJednMiaryForest = m_ForestDB.F_pobierzDaneJednostek(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie jednostek miary " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            List<JednostkaMiary> listaDoWstawienia;
            F_porownajJednMiary(listaJednMiaryForest, listaJednMiarySysZewn, out listaDoWstawienia);
            bool wszystkoOk = true;
            string infInne = "";
            if (listaDoWstawienia.Count > 0)
            {
                List<string> listaZkorygowanych = new List<string>();
                foreach (var jednostkaMiary in listaDoWstawienia)
                {
                    // For example, a unit with PoziomKwantyfikacji 4 is stored with 3 and its name
                    // is added to the note. The note reaches the report only when the insert
                    // succeeds.
                    if (jednostkaMiary.PoziomKwantyfikacji > 3)
                    {
                        jednostkaMiary.PoziomKwantyfikacji = 3;
                        listaZkorygowanych.Add(jednostkaMiary.Nazwa);
                    }
                }
                if (listaZkorygowanych.Count > 0)
                {
                    infInne += "Precyzja jednostek miary o nazwach:\r\n";
                    foreach (var jednNazwa in listaZkorygowanych)
                    {
                        infInne += jednNazwa + "\r\n";
                    }
                    infInne += "została zmniejszona do 3 w celu ich obsługi w systemie Subiekt Sprint.\r\n";
                }
                m_ForestDB.F_wstawJednMiary(listaDoWstawienia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie jedostek miary: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    wszystkoOk = false;
                }
            }
            if (raport != null)
            {
                if (wszystkoOk)
                {
                    raport.SlownikiInfo += "Jednostki miary - Ok\r\n" + infInne;
                }
                else
                {
                    raport.SlownikiInfo += "Jednostki miary - Błąd\r\n";
                }
            }
            return wszystkoOk;
        }
        /// <summary>
        /// Adds each new unit to the Forest dictionary passed in as well, so the caller's Forest
        /// dictionary also holds the external units afterwards.
        /// </summary>
        private void F_porownajJednMiary(Dictionary<string, JednostkaMiary> listaJednMiaryForest, Dictionary<string, JednostkaMiary> listaJednMiarySysZewn, out List<JednostkaMiary> listaDoWstawienia)
        {
            listaDoWstawienia = new List<JednostkaMiary>();
            foreach (KeyValuePair<string, JednostkaMiary> jednMiary in listaJednMiarySysZewn)
            {
                if (!listaJednMiaryForest.ContainsKey(jednMiary.Key))
                {
                    listaDoWstawienia.Add(jednMiary.Value);
                    listaJednMiaryForest.Add(jednMiary.Key, jednMiary.Value);
                }
            }
        }
        #region stawki vat
        /// <summary>
        /// Same flow as cash registers: if Forest has no VAT rates, all external rates are inserted
        /// without comparison; otherwise they are matched by integer key into updates and inserts.
        /// </summary>
        public bool F_synchronizujStawkiVat(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<int, StawkaVat> listaStawekVatSysZewn = new Dictionary<int, StawkaVat>();
            listaStawekVatSysZewn = m_SystemZewnDB.F_pobierzDaneStawekVat(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie stawek vat sys zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            Dictionary<int, StawkaVat> listaStawekVatForest = new Dictionary<int, StawkaVat>();
            listaStawekVatForest = m_ForestDB.F_pobierzDaneStawekVat(out wynik);
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie stawek vat" + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }
            List<StawkaVat> listaDoWstawienia = new List<StawkaVat>(), listaDoAktualizacji = new List<StawkaVat>();
            if (listaStawekVatForest.Count == 0)
            {
                listaDoWstawienia = new List<StawkaVat>(listaStawekVatSysZewn.Values);
            }
            else
            {
                F_porownajStawkiVat(listaStawekVatForest, listaStawekVatSysZewn, out listaDoWstawienia, out listaDoAktualizacji);
            }
            bool wszystkoOk = true;
            // Updates run before inserts. Each failure is logged and clears wszystkoOk, but the
            // next write still runs.
            if (listaDoAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujStawkiVat(listaDoAktualizacji, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja stawek vat : " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    wszystkoOk = false;
                }
            }
            if (listaDoWstawienia.Count > 0)
            {
                m_ForestDB.F_wstawStawkiVat(listaDoWstawienia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie stawek vat: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    wszystkoOk = false;
                }
            }
            if (raport != null)
            {
                if (wszystkoOk)
                {
                    raport.SlownikiInfo += "Stawki VAT - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Stawki VAT - Błąd\r\n";
                }
            }
            return wszystkoOk;
        }
        #endregion
    }

}
