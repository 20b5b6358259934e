/*
 * Brings lookup data (VAT rates, product groups, contractor groups, product features, contractor
 * features, document categories and warehouses) from the external system database into the Forest
 * database. Each public F_synchronizuj method reads both sides as dictionaries keyed by int id
 * through the shared m_SystemZewnDB and m_ForestDB fields, and stops with false if either read
 * fails. It then gets insert and update lists from its private F_porownaj counterpart and writes
 * updates before inserts. A failed write is logged and turns the result to false without stopping
 * later writes, and an Ok or Błąd line is appended to raport.SlownikiInfo when a report is passed.
 * Entries present only in Forest are never deleted or changed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Forest.Common.XML;
using Forest.Common.DB;
using Forest.Common;
using System.Xml.Serialization;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;

namespace Forest.Synchronizator
{
    public partial class Synchronizacja
    {
        /// <summary>
        /// Splits external VAT rates into new and changed ones by id. Example: external {1:A, 2:B}
        /// against Forest {1:A'} yields update [A] when A != A', and insert [B]. Ids found only in
        /// Forest produce nothing.
        /// </summary>
        private void F_porownajStawkiVat(Dictionary<int, StawkaVat> listaStawekVatForest,
            Dictionary<int, StawkaVat> listaStawekVatSysZewn, out List<StawkaVat> listaDoWstawienia, 
            out List<StawkaVat> listaDoAktualizacji)
        {
            listaDoWstawienia = new List<StawkaVat>();
            listaDoAktualizacji = new List<StawkaVat>();

            // Only the external side is iterated, so the output lists always hold external
            // objects, which carry the values to be written into Forest.
            foreach (KeyValuePair<int, StawkaVat> stawkaVat in listaStawekVatSysZewn)
            {
                if (listaStawekVatForest.ContainsKey(stawkaVat.Key))
                {
                    // Change detection rests entirely on the != operator of StawkaVat, so whatever
                    // that operator compares decides what counts as an update.
                    if (stawkaVat.Value != listaStawekVatForest[stawkaVat.Key])
                    {
                        listaDoAktualizacji.Add(stawkaVat.Value);
                    }
                }
                else
                {
                    listaDoWstawienia.Add(stawkaVat.Value);
                }
            }
        }

        /// <summary>
        /// Synchronizes product groups. The external side is read first, then Forest, and a failure
        /// in either read returns false before anything is written. The wynik instance is replaced
        /// by each call's out value, so every error check below looks only at the call just before
        /// it.
        /// </summary>
        public bool F_synchronizujGrupyTw(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<int, GrupaTowaru> lista1 = new Dictionary<int, GrupaTowaru>();
            lista1 = m_SystemZewnDB.F_pobierzDaneGrupTowarow(out wynik);

            // Nothing is written and no report line is added on a read failure, so a caller with a
            // report sees no entry for this dictionary at all.
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie grup tw sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            Dictionary<int, GrupaTowaru> lista2 = new Dictionary<int, GrupaTowaru>();
            lista2 = m_ForestDB.F_pobierzDaneGrupTw(out wynik);

            // The Forest read is checked separately so the log line names which database failed,
            // using Global.ApplicationName for the Forest side.
            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie grup tw " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            List<GrupaTowaru> listaDoWstawienia = new List<GrupaTowaru>();
            List<GrupaTowaru> listaDoAktualizacji = new List<GrupaTowaru>();

            // With an empty Forest table every external group is inserted and the comparison is
            // skipped. The outcome matches what F_porownajGrupyTw would give, since every key
            // would be missing from Forest.
            if (lista2.Count == 0)
            {
                listaDoWstawienia = new List<GrupaTowaru>(lista1.Values);
            }
            else
            {
                F_porownajGrupyTw(lista2, lista1, out listaDoWstawienia, out listaDoAktualizacji);
            }

            bool czyBezBledow = true;

            // Updates run before inserts. A failure only clears czyBezBledow, so inserts are still
            // attempted after a failed update.
            if (listaDoAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujGrupyTw(listaDoAktualizacji, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja grup tw: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            // Insert errors are logged separately from update errors, and either one alone makes
            // the method return false.
            if (listaDoWstawienia.Count > 0)
            {
                m_ForestDB.F_wstawGrupyTw(listaDoWstawienia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie grup tw: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            // A null report is allowed. The result is still returned, just not recorded in text.
            if (raport != null)
            {
                if (czyBezBledow)
                {
                    raport.SlownikiInfo += "Grupy towarów - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Grupy towarów - Błąd\r\n";
                }
            }
            // True only when both reads and every write that ran reported TypBledu.Brak. It is
            // also true when there was nothing to write.
            return czyBezBledow;
        }

        /// <summary>
        /// Works like the VAT comparison, except that a group whose fields compare equal still
        /// counts as changed when GrupaTowaru.F_porownajZdjeciaObj reports that the two objects'
        /// pictures differ.
        /// </summary>
        private void F_porownajGrupyTw(Dictionary<int, GrupaTowaru> listaGrupTwForest, 
            Dictionary<int, GrupaTowaru> listaGrupTwSysZewn, out List<GrupaTowaru> listaDoWstawienia, 
            out List<GrupaTowaru> listaDoAktualizacji)
        {
            listaDoWstawienia = new List<GrupaTowaru>();
            listaDoAktualizacji = new List<GrupaTowaru>();

            foreach (KeyValuePair<int, GrupaTowaru> grupaTw in listaGrupTwSysZewn)
            {
                if (listaGrupTwForest.ContainsKey(grupaTw.Key))
                {
                    // The picture check is an extra condition, so a group is queued for update if
                    // either the != operator or the picture comparison finds a difference.
                    if (grupaTw.Value != listaGrupTwForest[grupaTw.Key] || 
                        !GrupaTowaru.F_porownajZdjeciaObj(grupaTw.Value, listaGrupTwForest[grupaTw.Key]))
                    {
                        listaDoAktualizacji.Add(grupaTw.Value);
                    }
                }
                else
                {
                    listaDoWstawienia.Add(grupaTw.Value);
                }
            }
        }

        /// <summary>
        /// Synchronizes contractor groups, with the same read, compare, update, insert and report
        /// order as the product group method.
        /// </summary>
        public bool F_synchronizujGrupyKh(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<int, GrupaKontrahenta> lista1 = new Dictionary<int, GrupaKontrahenta>();
            lista1 = m_SystemZewnDB.F_pobierzDaneGrupPodmiotow(out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie grup kh sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            Dictionary<int, GrupaKontrahenta> lista2 = new Dictionary<int, GrupaKontrahenta>();
            lista2 = m_ForestDB.F_pobierzDaneGrupPd(out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie grup kh " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            List<GrupaKontrahenta> listaDoWstawienia = new List<GrupaKontrahenta>();
            List<GrupaKontrahenta> listaDoAktualizacji = new List<GrupaKontrahenta>();

            // There is no empty-Forest shortcut here. The comparison gives the same result anyway,
            // because with an empty Forest dictionary every external entry lands in the insert
            // list.
            F_porownajGrupyKh(lista2, lista1, out listaDoWstawienia, 
                out listaDoAktualizacji);

            bool czyBezBledow = true;

            if (listaDoAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujGrupyKh(listaDoAktualizacji, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja grup kh: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            if (listaDoWstawienia.Count > 0)
            {
                m_ForestDB.F_wstawGrupyKh(listaDoWstawienia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie grup kh: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            if (raport != null)
            {
                if (czyBezBledow)
                {
                    raport.SlownikiInfo += "Grupy kontrahentów - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Grupy kotrahentów - Błąd\r\n";
                }
            }
            return czyBezBledow;
        }

        /// <summary>
        /// Classifies external contractor groups by id. A missing id goes to the insert list, and
        /// an id whose objects differ under != goes to the update list.
        /// </summary>
        private void F_porownajGrupyKh(Dictionary<int, GrupaKontrahenta> listaGrupKhForest,
            Dictionary<int, GrupaKontrahenta> listaGrupKhSysZewn, out List<GrupaKontrahenta> listaDoWstawienia,
            out List<GrupaKontrahenta> listaDoAktualizacji)
        {
            listaDoWstawienia = new List<GrupaKontrahenta>();
            listaDoAktualizacji = new List<GrupaKontrahenta>();

            foreach (KeyValuePair<int, GrupaKontrahenta> grupaKh in listaGrupKhSysZewn)
            {
                if (listaGrupKhForest.ContainsKey(grupaKh.Key))
                {
                    if (grupaKh.Value != listaGrupKhForest[grupaKh.Key])
                    {
                        listaDoAktualizacji.Add(grupaKh.Value);
                    }
                }
                else
                {
                    listaDoWstawienia.Add(grupaKh.Value);
                }
            }
        }

        /// <summary>
        /// Synchronizes product features following the same pattern, with an empty-Forest shortcut
        /// that inserts everything.
        /// </summary>
        public bool F_synchronizujCechyTw(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<int, CechaTowaru> lista1 = new Dictionary<int, CechaTowaru>();
            lista1 = m_SystemZewnDB.F_pobierzDaneCechTowarow(out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie cech tw sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            Dictionary<int, CechaTowaru> lista2 = new Dictionary<int, CechaTowaru>();
            lista2 = m_ForestDB.F_pobierzDaneCechTw(out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie cech tw " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            List<CechaTowaru> listaDoWstawienia = new List<CechaTowaru>();
            List<CechaTowaru> listaDoAktualizacji = new List<CechaTowaru>();

            // With no features in Forest, every external feature is inserted and none is updated.
            if (lista2.Count == 0)
            {
                listaDoWstawienia = new List<CechaTowaru>(lista1.Values);
            }
            else
            {
                F_porownajCechyTw(lista2, lista1, out listaDoWstawienia, out listaDoAktualizacji);
            }

            bool czyBezBledow = true;

            if (listaDoAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujCechyTw(listaDoAktualizacji, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja cech tw: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            // On an insert failure this step also reports the message through
            // Logger.F_dopiszInformacje, in addition to the error log. It is the only step in
            // these methods that does so.
            if (listaDoWstawienia.Count > 0)
            {
                m_ForestDB.F_wstawCechyTw(listaDoWstawienia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    czyBezBledow = false;
                    log.Error("wstawianie cech tw: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    Logger.F_dopiszInformacje($"{wynik.Komunikat} {wynik.ZapytanieSQL}bledy podczas wstawiania cech tw", true);
                }
            }

            if (raport != null)
            {
                if (czyBezBledow)
                {
                    raport.SlownikiInfo += "Cechy towarów - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Cechy towarów - Błąd\r\n";
                }
            }
            return czyBezBledow;
        }

        /// <summary>
        /// Matches external product features to Forest ones by id. Changed ones, judged by !=,
        /// become updates, and absent ones become inserts.
        /// </summary>
        private void F_porownajCechyTw(Dictionary<int, CechaTowaru> listaCechTwForest, Dictionary<int, CechaTowaru> listaCechTwSysZewn, 
            out List<CechaTowaru> listaDoWstawienia, out List<CechaTowaru> listaDoAktualizacji)
        {
            listaDoWstawienia = new List<CechaTowaru>();
            listaDoAktualizacji = new List<CechaTowaru>();

            foreach (KeyValuePair<int, CechaTowaru> cechaTw in listaCechTwSysZewn)
            {
                if (listaCechTwForest.ContainsKey(cechaTw.Key))
                {
                    if (cechaTw.Value != listaCechTwForest[cechaTw.Key])
                    {
                        listaDoAktualizacji.Add(cechaTw.Value);
                    }
                }
                else
                {
                    listaDoWstawienia.Add(cechaTw.Value);
                }
            }
        }

        /// <summary>
        /// Synchronizes contractor features in the same way, including the empty-Forest shortcut.
        /// Its comparison is done by F_porownajCechyKh below.
        /// </summary>
        public bool F_synchronizujCechyKh(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<int, CechaKontrahenta> lista1 = new Dictionary<int, CechaKontrahenta>();
            lista1 = m_SystemZewnDB.F_pobierzDaneCechPodmiotow(out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie cech kh sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            Dictionary<int, CechaKontrahenta> lista2 = new Dictionary<int, CechaKontrahenta>();
            lista2 = m_ForestDB.F_pobierzDaneCechyPd(out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie cech kh " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            List<CechaKontrahenta> listaDoWstawienia = new List<CechaKontrahenta>();
            List<CechaKontrahenta> listaDoAktualizacji = new List<CechaKontrahenta>();

            // If Forest has no contractor features, the external values are copied into a new
            // insert list.
            if (lista2.Count == 0)
            {
                listaDoWstawienia = new List<CechaKontrahenta>(lista1.Values);
            }
            else
            {
                F_porownajCechyKh(lista2, lista1, out listaDoWstawienia, out listaDoAktualizacji);
            }

            bool czyBezBledow = true;

            if (listaDoAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujCechyKh(listaDoAktualizacji, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja cech kh: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            if (listaDoWstawienia.Count > 0)
            {
                m_ForestDB.F_wstawCechyKh(listaDoWstawienia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie cech kh: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            if (raport != null)
            {
                if (czyBezBledow)
                {
                    raport.SlownikiInfo += "Cechy kontrahentów - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Cechy kontrahentów - Błąd\r\n";
                }
            }
            return czyBezBledow;
        }

        /// <summary>
        /// Synchronizes document categories with the same read, compare, update-then-insert and
        /// report sequence.
        /// </summary>
        public bool F_synchronizujKategorie(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<int, KategoriaDokumentu> lista1 = new Dictionary<int, KategoriaDokumentu>();
            lista1 = m_SystemZewnDB.F_pobierzDaneKategorii(out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie kategorii sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            Dictionary<int, KategoriaDokumentu> lista2 = new Dictionary<int, KategoriaDokumentu>();
            lista2 = m_ForestDB.F_pobierzDaneKategorii(out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie kategorii " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            List<KategoriaDokumentu> listaDoWstawienia = new List<KategoriaDokumentu>();
            List<KategoriaDokumentu> listaDoAktualizacji = new List<KategoriaDokumentu>();

            // An empty Forest category table sends every external category to insertion.
            if (lista2.Count == 0)
            {
                listaDoWstawienia = new List<KategoriaDokumentu>(lista1.Values);
            }
            else
            {
                F_porownajKategorie(lista2, lista1, out listaDoWstawienia, out listaDoAktualizacji);
            }

            bool czyBezBledow = true;

            if (listaDoAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujKategorie(listaDoAktualizacji, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja kategorii: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            if (listaDoWstawienia.Count > 0)
            {
                m_ForestDB.F_wstawKategorie(listaDoWstawienia, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie kategorii: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            if (raport != null)
            {
                if (czyBezBledow)
                {
                    raport.SlownikiInfo += "Kategorie - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Kategorie - Błąd\r\n";
                }
            }
            return czyBezBledow;
        }

        /// <summary>
        /// Same id-based split as the other comparisons, applied to contractor features.
        /// </summary>
        private void F_porownajCechyKh(Dictionary<int, CechaKontrahenta> listaCechKhForest, 
            Dictionary<int, CechaKontrahenta> listaCechKhSysZewn, 
            out List<CechaKontrahenta> listaDoWstawienia, out List<CechaKontrahenta> listaDoAktualizacji)
        {
            listaDoWstawienia = new List<CechaKontrahenta>();
            listaDoAktualizacji = new List<CechaKontrahenta>();

            foreach (KeyValuePair<int, CechaKontrahenta> cechaKh in listaCechKhSysZewn)
            {
                if (listaCechKhForest.ContainsKey(cechaKh.Key))
                {
                    if (cechaKh.Value != listaCechKhForest[cechaKh.Key])
                    {
                        listaDoAktualizacji.Add(cechaKh.Value);
                    }
                }
                else
                {
                    listaDoWstawienia.Add(cechaKh.Value);
                }
            }
        }

        /// <summary>
        /// Same id-based split, applied to document categories. Categories removed from the
        /// external system stay in Forest untouched.
        /// </summary>
        private void F_porownajKategorie(Dictionary<int, KategoriaDokumentu> listaKatForest,
            Dictionary<int, KategoriaDokumentu> listaKatSysZewn,
            out List<KategoriaDokumentu> listaDoWstawienia, out List<KategoriaDokumentu> listaDoAktualizacji)
        {
            listaDoWstawienia = new List<KategoriaDokumentu>();
            listaDoAktualizacji = new List<KategoriaDokumentu>();

            foreach (KeyValuePair<int, KategoriaDokumentu> kategoria in listaKatSysZewn)
            {
                if (listaKatForest.ContainsKey(kategoria.Key))
                {
                    if (kategoria.Value != listaKatForest[kategoria.Key])
                    {
                        listaDoAktualizacji.Add(kategoria.Value);
                    }
                }
                else
                {
                    listaDoWstawienia.Add(kategoria.Value);
                }
            }
        }

        /// <summary>
        /// Synchronizes warehouses, which also have addresses and a POS flag. Changed warehouses
        /// get their addresses updated and inserted before the warehouse rows are updated. New
        /// warehouses get their addresses inserted before the warehouse rows. Finally, the POS flag
        /// is changed in the external system for warehouses that Forest marks as POS but the
        /// external side does not.
        /// </summary>
        public bool F_synchronizujMagazyny(SyncRaport raport)
        {
            Wynik wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            Dictionary<int, Magazyn> lista1 = new Dictionary<int, Magazyn>();
            lista1 = m_SystemZewnDB.F_pobierzDaneMagazynow(out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie magazynów sys.zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            Dictionary<int, Magazyn> lista2 = new Dictionary<int, Magazyn>();
            lista2 = m_ForestDB.F_pobierzDaneMagazynow(out wynik);

            if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
            {
                log.Error("pobieranie magazynów " + Global.ApplicationName + ": " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                return false;
            }

            List<Magazyn> listaDoWstawienia = new List<Magazyn>();
            List<Magazyn> listaDoAktualizacji = new List<Magazyn>();
            // Filled only by the comparison, so on the empty-Forest path no POS flags are changed
            // externally.
            List<int> listaIdDoAktualizacjiFlagiPOS = new List<int>();

            if (lista2.Count == 0)
            {
                listaDoWstawienia = new List<Magazyn>(lista1.Values);
            }
            else
            {
                F_porownajMagazyny(lista2, lista1, out listaDoWstawienia, out listaDoAktualizacji, out listaIdDoAktualizacjiFlagiPOS);
            }

            bool czyBezBledow = true;

            // The three address and warehouse calls run in sequence. A failure in one is logged
            // but does not skip the next, so later calls may run after an earlier one failed.
            if (listaDoAktualizacji.Count > 0)
            {
                m_ForestDB.F_aktualizujAdresyMagazynow(listaDoAktualizacji, out wynik);

                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja adresow magazynów przy aktualizacji: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }

                // The list returned by the address insert replaces the working list. That returned
                // list, not the original one, is what F_aktualizujMagazyny receives next.
                listaDoAktualizacji = m_ForestDB.F_wstawAdresyMagazynow(listaDoAktualizacji, out wynik);

                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie adresow magazynów przy aktualizacji: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }

                // Runs after both address calls, so any changes they made to the list objects are
                // in place when the warehouse rows are updated.
                m_ForestDB.F_aktualizujMagazyny(listaDoAktualizacji, out wynik);

                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("aktualizacja magazynów: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            if (listaDoWstawienia.Count > 0)
            {
                // Addresses of new warehouses are inserted first. As with updates, the returned
                // list is what F_wstawMagazyny then writes.
                listaDoWstawienia = m_ForestDB.F_wstawAdresyMagazynow(listaDoWstawienia, out wynik);

                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie adresow magazynów przy wstawianiu: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }

                m_ForestDB.F_wstawMagazyny(listaDoWstawienia, out wynik);

                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("wstawianie magazynów: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            // This is the only write to the external database. It runs after the Forest writes,
            // even if some of them failed.
            if (listaIdDoAktualizacjiFlagiPOS.Count > 0)
            {
                m_SystemZewnDB.F_zmienZnacznikMagazynow(listaIdDoAktualizacjiFlagiPOS, out wynik);
                if (wynik.RodzajBledu != Wynik.TypBledu.Brak)
                {
                    log.Error("zmiana znacznika POS magazynów sys. zewn.: " + wynik.Komunikat + " " + wynik.ZapytanieSQL);
                    czyBezBledow = false;
                }
            }

            if (raport != null)
            {
                if (czyBezBledow)
                {
                    raport.SlownikiInfo += "Magazyny - Ok\r\n";
                }
                else
                {
                    raport.SlownikiInfo += "Magazyny - Błąd\r\n";
                }
            }
            return czyBezBledow;
        }

        /// <summary>
        /// Besides the insert and update lists, this returns the ids whose POS flag is true in
        /// Forest and false in the external system. Example: id 5 with Forest CzyPosowy true and
        /// external false is queued for a flag change. If its fields or address also differ, it is
        /// updated with CzyPosowy forced to true.
        /// </summary>
        private void F_porownajMagazyny(Dictionary<int, Magazyn> listaMagazynowForest, 
            Dictionary<int, Magazyn> listaMagazynowSysZewn, 
            out List<Magazyn> listaDoWstawienia, out List<Magazyn> listaDoAktualizacji,
            out List<int> listaIdDoAktualizaci)
        {
            listaDoWstawienia = new List<Magazyn>();
            listaDoAktualizacji = new List<Magazyn>();
            listaIdDoAktualizaci = new List<int>();

            foreach (KeyValuePair<int, Magazyn> magazyn in listaMagazynowSysZewn)
            {
                if (listaMagazynowForest.ContainsKey(magazyn.Key))
                {
                    // The external flag is saved before the comparison because a later step may
                    // set CzyPosowy to true on this same object. The POS check further down must
                    // see the value as it was read from the external system.
                    var czyPosowySysZewn = magazyn.Value.CzyPosowy;
                    // A warehouse counts as changed when either the objects differ under != or the
                    // Adres values differ under !=, so an address change alone triggers an update.
                    if (magazyn.Value != listaMagazynowForest[magazyn.Key] ||  listaMagazynowForest[magazyn.Key].Adres != magazyn.Value.Adres)
                    {
                        // The external object is changed in place to carry Forest's AdresId, so
                        // the address update and the warehouse update point at the address row
                        // that already exists in Forest.
                        magazyn.Value.AdresId = listaMagazynowForest[magazyn.Key].AdresId;
                        listaDoAktualizacji.Add(magazyn.Value);

                        // The element just added is magazyn.Value itself, so this keeps Forest's
                        // true POS flag on the object being written instead of letting the
                        // external false overwrite it.
                        if (listaMagazynowForest[magazyn.Key].CzyPosowy == true)
                        {
                            listaDoAktualizacji[listaDoAktualizacji.Count - 1].CzyPosowy = true;
                        }
                    }

                    // Checked for every matched warehouse, whether or not it was queued for
                    // update, so an unchanged warehouse can still have its external flag changed.
                    if (listaMagazynowForest[magazyn.Key].CzyPosowy == true && czyPosowySysZewn == false)
                    {
                        listaIdDoAktualizaci.Add(magazyn.Key);
                    }
                }
                else
                {
                    // A warehouse unknown to Forest is inserted as read, with no AdresId taken
                    // from Forest, and its address gets inserted first by the caller.
                    listaDoWstawienia.Add(magazyn.Value);
                }
            }
        }
    }
}
