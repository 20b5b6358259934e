/*
 * Keeps a crash-recovery snapshot of the logged-in worker's open receipts and invoices. It also
 * mirrors the sales panel to a customer screen and builds the data dictionaries for cash and
 * document printouts. F_inicjujOdzyskiwanieInformacji must run first, because it sets the restore
 * folder and the file-name prefix that every other snapshot method uses. The snapshot file is
 * named from the database and the login; for database "Baza" and login "kasa1" it is
 * "Baza_kasa1.fst". F_przywrocPunktPrzywracania then either offers the recovery dialog or finds
 * nothing to recover. On every path it finally calls F_podepnijZdarzenia, after which each change
 * to the sale rewrites the whole file through F_serializujDane. Hooking the change events only
 * after this decision keeps the serializer from overwriting a snapshot that has not been read yet.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

using Forest.Obiekty;
using Forest.Kontrolki.Final.Inne;
using Forest.Common.XML;
using Forest.Common;
using MiviNor;
using System.Drawing;
using Forest.Wydruki;


namespace Forest.Presenter.Base
{
    public partial class Presenter : ForestDialog, IPresenterInterface, IMessageFilter
    {
        /// <summary>
        /// Name of the folder, under the common application data directory, that holds one snapshot
        /// file per database and login.
        /// </summary>
        private const string RestoreKatalog = "restore";

        /// <summary>
        /// Inicjuje procedurę odzyskiwania utraconych danych ostatniej sesji pracy z programem
        /// </summary>
        public void F_inicjujOdzyskiwanieInformacji()
        {
            m_sciezka = Global.CommonApplicationDataDirectory + "\\Pos_restore\\";
            // This is the folder that the serializer, the reader and the delete step all combine
            // with the file name.
            m_sciezka = System.IO.Path.Combine(Global.CommonApplicationDataDirectory, RestoreKatalog);
            m_xmlReader = new XMLReader(false);
            // Because the database name is in the prefix, two databases used on one machine keep
            // separate snapshots for the same login.
            m_prefiks = Ustawienia.Ustawienia.UstawieniaInstance.DanePolaczenia.NazwaBazy + "_";
            // Only the login event is hooked here; the sale-change events are hooked later by
            // F_podepnijZdarzenia, once the restore decision has been made.
            Kontekst.IPresenter.PresenterZalogowanoPracownika += IPresenter_PresenterZalogowanoPracownika;
        }

        /// <summary>
        /// A null worker while one was stored means nobody is logged in any more, so the previous
        /// worker's snapshot is deleted and will not be offered again. The stored worker is then
        /// replaced in every case.
        /// </summary>
        private void IPresenter_PresenterZalogowanoPracownika(Uzytkownik pracownik)
        {
            if (pracownik == null && m_pracownik != null)
            {
                F_usunPunktPrzywracania(m_pracownik);
            }
            m_pracownik = pracownik;
        }
        private void IPresenter_PresenterZmianaPracownika(Uzytkownik pracownik)
        {
        }

        /// <summary>
        /// The m_zdarzeniaPodpiete flag makes the hooking happen once, although this method is
        /// reached from the no-file path, the not-recoverable path and both dialog handlers.
        /// Hooking twice would make each change serialize the snapshot twice.
        /// </summary>
        private void F_podepnijZdarzenia()
        {
            if (m_zdarzeniaPodpiete)
                return;
            m_zdarzeniaPodpiete = true;
            // Each of these events has a handler that rewrites the whole snapshot, so the file
            // always reflects the state after the latest change.
            Kontekst.IPresenter.PresenterNowaPozycja += IPresenter_PresenterNowaPozycja;
            Kontekst.IPresenter.PresenterZmianaKlienta += IPresenter_PresenterZmianaKlienta;
            Kontekst.IPresenter.PresenterZmianaTypuDokumentu += IPresenter_PresenterZmianaTypuDokumentu;
            Kontekst.IPresenter.PresenterZmianaRabatuDokumentu += IPresenter_PresenterZmianaRabatuDokumentu;
            Kontekst.IPresenter.PresenterZakonczonoDokument += IPresenter_PresenterZakonczonoDokument;
            Kontekst.IPresenter.PresenterZmianaOpisuDokumentu += IPresenter_PresenterZmianaOpisuDokumentu;
            Kontekst.IPresenter.PresenterPobranoIdDokumentu += IPresenter_PresenterPobranoIdDokumentu;
        }

        private void IPresenter_PresenterZmianaOpisuDokumentu(string opis)
        {
            F_serializujDane();
        }
        private void IPresenter_PresenterZakonczonoDokument(Dokument dokument)
        {
            F_serializujDane();
        }
        private void IPresenter_PresenterZmianaRabatuDokumentu(decimal? rabat)
        {
            F_serializujDane();
        }
        private void IPresenter_PresenterZmianaTypuDokumentu(Dokument.TypDokumentuEnum typ)
        {
            F_serializujDane();
        }
        private void IPresenter_PresenterNowaPozycja(Pozycja pozycja)
        {
            F_serializujDane();
        }
        private void IPresenter_PresenterZmianaKlienta(Podmiot klient)
        {
            F_serializujDane();
        }
        private void IPresenter_PresenterPobranoIdDokumentu()
        {
            F_serializujDane();
        }
        /// <summary>
        /// The file is rewritten from scratch with a root Dokumenty, then IloscDokumentow, then one
        /// Dokument per open receipt or invoice, each holding a Pozycje list. Numbers are written
        /// with ToString() and read back with int/decimal.Parse, so the write and read sides depend
        /// on the same current culture.
        /// </summary>
        private void F_serializujDane()
        {
            // While the current document is a reservation or a sale order, nothing is written and
            // the file keeps its previous contents.
            if (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Rezerwacja)
                return;
            if (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.ZamowienieSprzedazy)
                return;

            // The folder is created on first use, so the later StreamWriter does not fail on a
            // missing directory.
            System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(m_sciezka);
            if (!directoryInfo.Exists)
                directoryInfo.Create();

            // The snapshot belongs to the current worker's login; a different worker at the same
            // station writes a different file.
            string loginPracownika = Kontekst.KontekstInstance.BiezacyPracownik.Login;

            System.IO.StreamWriter plik = null;
            try
            {
                string nazwaPliku = System.IO.Path.Combine(m_sciezka, m_prefiks + loginPracownika + ".fst");
                // Resetting the attributes to Normal lets a file marked read-only be opened for
                // overwriting.
                if (System.IO.File.Exists(nazwaPliku))
                    System.IO.File.SetAttributes(nazwaPliku, System.IO.FileAttributes.Normal);
                // Passing false for append truncates the file, so the old snapshot is replaced
                // rather than extended.
                plik = new System.IO.StreamWriter(nazwaPliku, false);

                System.Xml.XmlWriter xmlTextWriter = System.Xml.XmlWriter.Create(plik);
                xmlTextWriter.WriteStartDocument();
                xmlTextWriter.WriteStartElement("Dokumenty");
                //Ilosc dokuemntow do przywrócenia(paragonow, faktur)
                int iloscDokumentowDoPrzywrocenia = 0;
                // This first pass only counts receipts and invoices. The count must come before
                // the Dokument elements, because every reader loops exactly IloscDokumentow times.
                foreach (int idDokumentu in Kontekst.KontekstInstance.Dokumenty.Keys)
                {
                    StanSprzedazyDokumentu stanSprzedazyDokumentu = Kontekst.KontekstInstance.Dokumenty.GetValue(idDokumentu);
                    Dokument dokument = stanSprzedazyDokumentu.BiezacyDokument;
                    if ((dokument.Typ == Dokument.TypDokumentuEnum.Paragon)
                        || (dokument.Typ == Dokument.TypDokumentuEnum.Faktura))
                        iloscDokumentowDoPrzywrocenia++;
                }
                xmlTextWriter.WriteElementString("IloscDokumentow", iloscDokumentowDoPrzywrocenia.ToString());
                // The second pass uses the same Paragon/Faktura filter as the count, which keeps
                // the number of Dokument elements equal to IloscDokumentow.
                foreach (int idDokumentu in Kontekst.KontekstInstance.Dokumenty.Keys)
                {
                    StanSprzedazyDokumentu stanSprzedazyDokumentu = Kontekst.KontekstInstance.Dokumenty.GetValue(idDokumentu);
                    Dokument dokument = stanSprzedazyDokumentu.BiezacyDokument;
                    if ((dokument.Typ == Dokument.TypDokumentuEnum.Paragon)
                        || (dokument.Typ == Dokument.TypDokumentuEnum.Faktura))
                    {
                        // -1 stands for a document with no contractor; the restore path skips the
                        // contractor lookup for this value.
                        int idKontrahenta = -1;
                        if (dokument.Kontrahent != null)
                            idKontrahenta = dokument.Kontrahent.Id;
                        xmlTextWriter.WriteStartElement("Dokument");

                        //Typ dokumentu
                        xmlTextWriter.WriteElementString("Typ", ((int)dokument.Typ).ToString());
                        //Rabat dokumentu: the current document's is in the context, another's in its entry (saved when it was left)
                        xmlTextWriter.WriteElementString("Rabat", (dokument == Kontekst.KontekstInstance.BiezacyDokument ? Kontekst.KontekstInstance.BiezacyDokumentRabat : stanSprzedazyDokumentu.BiezacyDokumentRabat).ToString());
                        //Uwagi dokumentu
                        xmlTextWriter.WriteElementString("Uwagi", dokument.Uwagi);
                        //Id Kontrahenta dokumentu
                        xmlTextWriter.WriteElementString("KontrahentId", idKontrahenta.ToString());
                        //Uproszczona dokumentu
                        xmlTextWriter.WriteElementString("CzyUproszczony", dokument.CzyUproszczona.ToString());
                        //Id dokumentu
                        xmlTextWriter.WriteElementString("DokumentId", dokument.Id.ToString());

                        //Pozycje
                        xmlTextWriter.WriteStartElement("Pozycje");
                        // Positions have no wrapper element of their own. Readers rely on
                        // IloscPozycji and on the fixed order TowarId, Ilosc, Rabat, CenaBrutto,
                        // Opis for each position.
                        xmlTextWriter.WriteElementString("IloscPozycji", stanSprzedazyDokumentu.BiezacyDokument.Pozycje.Count.ToString());
                        foreach (Pozycja pozycja in stanSprzedazyDokumentu.BiezacyDokument.Pozycje)
                        {
                            xmlTextWriter.WriteElementString("TowarId", pozycja.Towar.Id.ToString());
                            xmlTextWriter.WriteElementString("Ilosc", pozycja.Ilosc.ToString());
                            // The position discount is written from RabatBazodanowy and later
                            // passed back as the discount argument when the position is recreated.
                            xmlTextWriter.WriteElementString("Rabat", pozycja.RabatBazodanowy.ToString());
                            xmlTextWriter.WriteElementString("CenaBrutto", pozycja.CenaBrutto.ToString());
                            xmlTextWriter.WriteElementString("Opis", pozycja.Opis);
                        }
                        xmlTextWriter.WriteEndElement();

                        xmlTextWriter.WriteEndElement();
                    }
                }
                // This closes the root Dokumenty element, which the restore path consumes with its
                // last ReadEndElement.
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.Flush();
                xmlTextWriter.Close();
                plik.Close();
            }
            catch (UnauthorizedAccessException exc)
            {
                // Access-denied and I/O errors are logged and swallowed, so the sale goes on
                // without an updated snapshot. Any other exception is logged and rethrown.
                Logger.F_loguj(exc.ToString());
            }
            catch (System.IO.IOException exc)
            {
                Logger.F_loguj(exc.ToString());
            }
            catch (Exception exc)
            {
                Logger.F_loguj(exc.ToString());
                throw;
            }
            finally
            {
                // eliminacja wyciekania uchwytu
                if (plik != null)
                    plik.Close();
            }
        }

        /// <summary>
        /// A null user is ignored. Otherwise that user's snapshot file is deleted if it exists, and
        /// a missing file is not an error.
        /// </summary>
        private void F_usunPunktPrzywracania(Uzytkownik uzytkownik)
        {
            if (uzytkownik == null)
                return;
            string loginPracownikaKojenego = uzytkownik.Login;
            string nazwaPliku = System.IO.Path.Combine(m_sciezka, m_prefiks + loginPracownikaKojenego + ".fst");
            System.IO.FileInfo plik = new System.IO.FileInfo(nazwaPliku);
            if (plik.Exists)
                plik.Delete();
        }
        /// <summary>
        /// Entry point of recovery for the current worker. Nothing is offered when the snapshot
        /// file is missing or has zero length.
        /// </summary>
        public void F_przywrocPunktPrzywracania()
        {
            string loginPracownika = Kontekst.KontekstInstance.BiezacyPracownik.Login;

            string nazwaPliku = System.IO.Path.Combine(m_sciezka, m_prefiks + loginPracownika + ".fst");
            System.IO.FileInfo plik = new System.IO.FileInfo(nazwaPliku);
            if (!plik.Exists || plik.Length == 0)
            {
                // With nothing to restore, the change events are hooked at once so that the new
                // session starts being recorded.
                F_podepnijZdarzenia();
                return;
            }

            // The dialog's two events choose between rebuilding the documents (OdzyskujDane) and
            // cancelling them (AnulujOdzyskiwanie).
            c_dialogPrzywracania = new PrzywracanieDialog();
            c_dialogPrzywracania.OdzyskujDane += c_dialogPrzywracania_OdzyskujDane;
            c_dialogPrzywracania.AnulujOdzyskiwanie += c_dialogPrzywracania_AnulujOdzyskiwanie;
            F_inicjujDialog(c_dialogPrzywracania);

            // A greyed screenshot of the active dialog is given to the recovery dialog as its
            // picture.
            Bitmap zdjecie = F_zwrocZdjecieKontrolki(c_aktywnyDialog, true);
            zdjecie = Funkcje.F_wyszarzObraz(zdjecie);
            c_dialogPrzywracania.ZdjecieDialogu = zdjecie;

            // The dialog is shown only when CzyMoznaOdzyskac finds a recoverable type. Otherwise
            // the snapshot is deleted and recording starts, just as when there is no file.
            if (CzyMoznaOdzyskac())
                F_wyswietlDialog(c_dialogPrzywracania, true, null, true);
            else
            {
                F_usunPunktPrzywracania(Kontekst.KontekstInstance.BiezacyPracownik);
                F_podepnijZdarzenia();
            }
        }

        /// <summary>
        /// Reads the snapshot in exactly the order the serializer wrote it, because
        /// ReadElementString only moves forward. Every value except DokumentId is read and dropped.
        /// Each saved document id is passed to F_DBanulujOdzyskiwanieDokumentu.
        /// </summary>
        private void c_dialogPrzywracania_AnulujOdzyskiwanie()
        {
            string loginPracownika = Kontekst.KontekstInstance.BiezacyPracownik.Login;
            bool uzywajBeepera = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera;
            Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera = false;
            string nazwaPliku = System.IO.Path.Combine(m_sciezka, m_prefiks + loginPracownika + ".fst");
            try
            {
                using (System.IO.StreamReader plik = new System.IO.StreamReader(nazwaPliku))
                {
                    System.Xml.XmlReader xmlTextReader = System.Xml.XmlReader.Create(plik);
                    xmlTextReader.ReadStartElement("Dokumenty");
                    string wartoscElementu = xmlTextReader.ReadElementString("IloscDokumentow");
                    int iloscDokumentow = int.Parse(wartoscElementu);
                    for (int i = 0; i < iloscDokumentow; i++)
                    {
                        #region odczyt z pliku

                        // This is the same element sequence as in F_serializujDane. Reordering
                        // either side makes ReadElementString throw on an unexpected element name.
                        xmlTextReader.ReadStartElement("Dokument");
                        wartoscElementu = xmlTextReader.ReadElementString("Typ");
                        wartoscElementu = xmlTextReader.ReadElementString("Rabat");
                        wartoscElementu = xmlTextReader.ReadElementString("Uwagi");
                        wartoscElementu = xmlTextReader.ReadElementString("KontrahentId");
                        wartoscElementu = xmlTextReader.ReadElementString("CzyUproszczony");
                        wartoscElementu = xmlTextReader.ReadElementString("DokumentId");
                        int idDokumentu = int.Parse(wartoscElementu);
                        // The cancellation is issued as soon as the id is read, before the
                        // positions of that document are skipped.
                        F_DBanulujOdzyskiwanieDokumentu(idDokumentu);
                        xmlTextReader.ReadStartElement("Pozycje");
                        wartoscElementu = xmlTextReader.ReadElementString("IloscPozycji");
                        int iloscPozycji = int.Parse(wartoscElementu);
                        for (int j = 0; j < iloscPozycji; j++)
                        {
                            wartoscElementu = xmlTextReader.ReadElementString("TowarId");
                            wartoscElementu = xmlTextReader.ReadElementString("Ilosc");
                            wartoscElementu = xmlTextReader.ReadElementString("Rabat");
                            wartoscElementu = xmlTextReader.ReadElementString("CenaBrutto");
                            wartoscElementu = xmlTextReader.ReadElementString("Opis");
                        }
                        xmlTextReader.ReadEndElement();
                        xmlTextReader.ReadEndElement();
                        #endregion
                    }
                }
            }
            catch (Exception exc)
            {
                // A failure to read or cancel leaves this method as an exception, but the finally
                // block still runs first.
                throw exc;
            }
            finally
            {
                // The dialog is closed and recording starts whether or not every document was
                // cancelled.
                c_dialogPrzywracania.F_zamknijDialog();
                F_podepnijZdarzenia();
            }
        }
        /// <summary>
        /// Returns true when the snapshot holds at least one document whose type is neither a sale
        /// order nor a reservation. With IloscDokumentow = 0 the type list stays empty, Any returns
        /// false, and the caller deletes the file. A malformed file makes the parse or read calls
        /// throw after the reader and stream are closed.
        /// </summary>
        private bool CzyMoznaOdzyskac()
        {
            string loginPracownika = Kontekst.KontekstInstance.BiezacyPracownik.Login;
            string nazwaPliku = System.IO.Path.Combine(m_sciezka, m_prefiks + loginPracownika + ".fst");
            System.IO.StreamReader plik = null;
            System.Xml.XmlReader xmlTextReader = null;
            List<Dokument.TypDokumentuEnum> listaTypowDokumentow = new List<Dokument.TypDokumentuEnum>();

            try
            {
                plik = new System.IO.StreamReader(nazwaPliku);
                xmlTextReader = System.Xml.XmlReader.Create(plik);
                xmlTextReader.ReadStartElement("Dokumenty");
                string wartoscElementu = xmlTextReader.ReadElementString("IloscDokumentow");
                int iloscDokumentow = int.Parse(wartoscElementu);
                // Only the Typ of each document is needed here, and the distinct types are
                // collected in listaTypowDokumentow.
                for (int i = 0; i < iloscDokumentow; i++)
                {
                    #region odczyt z pliku
                    xmlTextReader.ReadStartElement("Dokument");
                    wartoscElementu = xmlTextReader.ReadElementString("Typ");
                    int intTyp = int.Parse(wartoscElementu);
                    Dokument.TypDokumentuEnum dokTyp = (Dokument.TypDokumentuEnum)intTyp;
                    if (!listaTypowDokumentow.Contains(dokTyp))
                        listaTypowDokumentow.Add(dokTyp);
                    // The rest of the document is skipped by reading until the reader stands on
                    // the closing Dokument tag. The nested Pozycje closing tag does not stop the
                    // loop because its name differs.
                    while (xmlTextReader.Read())
                    {
                        if (xmlTextReader.NodeType == System.Xml.XmlNodeType.EndElement && xmlTextReader.Name == "Dokument")
                            break;
                    }
                    // This consumes that closing tag, so the next iteration's
                    // ReadStartElement("Dokument") starts at the following element.
                    xmlTextReader.ReadEndElement();
                    #endregion
                }
            }
            finally
            {
                // eliminacja wyciekania uchwytu
                if (xmlTextReader != null)
                    xmlTextReader.Close();
                if (plik != null)
                {
                    plik.Close();
                    plik.Dispose();
                }
            }

            // Since the serializer writes only receipts and invoices, any non-empty snapshot it
            // produced passes this test.
            bool czyMoznaOdzyskac = listaTypowDokumentow.Any(typ => typ != Dokument.TypDokumentuEnum.ZamowienieSprzedazy
                && typ != Dokument.TypDokumentuEnum.Rezerwacja);

            return czyMoznaOdzyskac;
        }
        /// <summary>
        /// Rebuilds each saved document in file order. The first fills the current document, and
        /// each later one opens a new document before its fields and positions are applied. At the
        /// end it switches back to document Lp 0 and sets the final operating state.
        /// </summary>
        private void c_dialogPrzywracania_OdzyskujDane()
        {
            string loginPracownika = Kontekst.KontekstInstance.BiezacyPracownik.Login;
            // The beeper setting is switched off while positions are re-added. The original value
            // is kept in uzywajBeepera and put back after a successful rebuild.
            bool uzywajBeepera = Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera;
            Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera = false;
            string nazwaPliku = System.IO.Path.Combine(m_sciezka, m_prefiks + loginPracownika + ".fst");
            System.IO.StreamReader plik = new System.IO.StreamReader(nazwaPliku);
            try
            {
                System.Xml.XmlReader xmlTextReader = System.Xml.XmlReader.Create(plik);
                xmlTextReader.ReadStartElement("Dokumenty");
                string wartoscElementu = xmlTextReader.ReadElementString("IloscDokumentow");
                int iloscDokumentow = int.Parse(wartoscElementu);

                StanDzialaniaEnum stanDzialania = StanDzialaniaEnum.Sprzedaz;

                for (int i = 0; i < iloscDokumentow; i++)
                {
                    #region odczyt z pliku

                    xmlTextReader.ReadStartElement("Dokument");
                    wartoscElementu = xmlTextReader.ReadElementString("Typ");
                    int intTyp = int.Parse(wartoscElementu);
                    Dokument.TypDokumentuEnum dokTyp = (Dokument.TypDokumentuEnum)intTyp;

                    // The default is true. The question is asked only for invoices and receipts
                    // when online sale fiscalization is enabled, and the answer is passed to every
                    // position of that document.
                    bool czyPonownicFiskalizacje = true;
                    if ((dokTyp == Dokument.TypDokumentuEnum.Faktura || dokTyp == Dokument.TypDokumentuEnum.Paragon)
                        && Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.FiskalizacjaOnLineSprzedazy)
                    {
                        string pytanie = String.Format("Sprawdź, czy odzyskiwany dokument typu {0} był już fiskalizowany. Jeżeli nie, to czy ponowić jego fiskalizację?", dokTyp.ToString());
                        czyPonownicFiskalizacje = (Kontekst.IPresenter.F_wyswietlDialogTakNie(pytanie));
                    }

                    wartoscElementu = xmlTextReader.ReadElementString("Rabat");
                    decimal? rabat = null;
                    // An empty Rabat element means no document discount. A null decimal? is
                    // written by ToString() as an empty string, so it comes back here as "" and
                    // stays null.
                    if (wartoscElementu != null && wartoscElementu != string.Empty)
                        rabat = decimal.Parse(wartoscElementu);
                    wartoscElementu = xmlTextReader.ReadElementString("Uwagi");
                    string uwagi = wartoscElementu;
                    wartoscElementu = xmlTextReader.ReadElementString("KontrahentId");
                    int kontrahentId = int.Parse(wartoscElementu);
                    Podmiot kontrahentDokumentu = null;
                    // For -1 no lookup is made. Otherwise ListaPodmiotow is scanned, the last
                    // entry with a matching Id wins, and an id that is not found leaves the
                    // document without a contractor.
                    if (kontrahentId != -1)
                    {
                        foreach (Podmiot kontrahent in Kontekst.KontekstInstance.ListaPodmiotow)
                        {
                            if (kontrahent.Id == kontrahentId)
                            {
                                kontrahentDokumentu = kontrahent;
                            }
                        }
                    }
                    wartoscElementu = xmlTextReader.ReadElementString("CzyUproszczony");
                    bool czyUproszczona = bool.Parse(wartoscElementu);
                    wartoscElementu = xmlTextReader.ReadElementString("DokumentId");
                    int idDokumentu = int.Parse(wartoscElementu);

                    // The saved id is passed to the same cancel call as in the cancel path. The
                    // document being rebuilt gets its positions added anew below.
                    F_DBanulujOdzyskiwanieDokumentu(idDokumentu);
                    // The first saved document reuses the current document. Each later one needs a
                    // fresh document, or its fields would overwrite the previous one.
                    if (i != 0)
                        F_rozpocznijNowyDokumentZPrzywracania();
                    if (kontrahentDokumentu != null)
                    {
                        Kontekst.KontekstInstance.BiezacyDokument.Kontrahent = kontrahentDokumentu;
                        Kontekst.KontekstInstance.BiezacyKlient = kontrahentDokumentu;
                    }
                    Kontekst.KontekstInstance.BiezacyDokument.CzyUproszczona = czyUproszczona;
                    Kontekst.KontekstInstance.BiezacyDokument.Typ = (Dokument.TypDokumentuEnum)intTyp;
                    Kontekst.KontekstInstance.BiezacyDokument.Uwagi = uwagi;
                    // The document discount goes into the context field that the serializer reads
                    // for the current document.
                    Kontekst.KontekstInstance.BiezacyDokumentRabat = rabat;
                    xmlTextReader.ReadStartElement("Pozycje");
                    wartoscElementu = xmlTextReader.ReadElementString("IloscPozycji");
                    int iloscPozycji = int.Parse(wartoscElementu);
                    // The final state is decided by the first document only: Rabat when it has
                    // positions, Sprzedaz when it has none. The value is applied after all
                    // documents are rebuilt.
                    if (i == 0 && iloscPozycji > 0)
                    {
                        stanDzialania = StanDzialaniaEnum.Rabat;
                    }
                    for (int j = 0; j < iloscPozycji; j++)
                    {
                        wartoscElementu = xmlTextReader.ReadElementString("TowarId");
                        int towarId = int.Parse(wartoscElementu);
                        wartoscElementu = xmlTextReader.ReadElementString("Ilosc");
                        decimal ilosc = decimal.Parse(wartoscElementu);
                        wartoscElementu = xmlTextReader.ReadElementString("Rabat");
                        decimal rabatPozycja = decimal.Parse(wartoscElementu);
                        wartoscElementu = xmlTextReader.ReadElementString("CenaBrutto");
                        decimal? cenaIlosc = decimal.Parse(wartoscElementu);
                        wartoscElementu = xmlTextReader.ReadElementString("Opis");
                        string opis = wartoscElementu;


                        // The grouping is (rabat set and > 0) or rabatPozycja > 0. With rabat 5
                        // and rabatPozycja 0, the saved gross price is replaced by null. With no
                        // document discount and rabatPozycja 0, the saved CenaBrutto is passed on.
                        if (rabat != null && rabat > 0 || rabatPozycja > 0)
                            cenaIlosc = null;

                        // The product is taken from the business logic's buffer by the saved
                        // TowarId.
                        Towar towar = m_logikaBiznesowa.F_zwrocZbuforowanyTowarOId(towarId);
                        // StanDzialania is set to Rabat before each position is added, and it is
                        // replaced by the state computed for the first document once the loop
                        // ends.
                        StanDzialania = StanDzialaniaEnum.Rabat;
                        F_stworzPozycjeIDodajNaParagon(towar, ilosc, -1, -1, rabatPozycja, cenaIlosc, opis, czyPonownicFiskalizacje, false);
                    }
                    // The first call closes Pozycje and the second closes Dokument, in the nesting
                    // order the serializer used.
                    xmlTextReader.ReadEndElement();
                    xmlTextReader.ReadEndElement();

                    #endregion
                }
                xmlTextReader.ReadEndElement();

                plik.Close();
                Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.UzywajBeepera = uzywajBeepera;
                // After all documents are rebuilt, the view returns to the document with Lp 0, the
                // first one restored.
                F_przelaczBiezacyDokumentLp(0);

                StanDzialania = stanDzialania;
            }
            catch (Exception)
            {
                // On failure the file is closed and the exception rethrown. The beeper setting is
                // not put back on this path.
                if (plik != null)
                    plik.Close();
                throw;
            }
            finally
            {
                // Whatever the outcome, recording starts and the recovery dialog closes.
                F_podepnijZdarzenia();
                c_dialogPrzywracania.F_zamknijDialog();
            }
        }

        /// <summary>
        /// The customer screen is created only when the station has EkranKliencki set and more than
        /// one screen is present. It always goes to the second entry of Screen.AllScreens and fills
        /// that screen's working area.
        /// </summary>
        private void F_pokazDrugiEkran()
        {
            Screen[] ekrany = Screen.AllScreens;
            if (Kontekst.KontekstInstance.Stanowisko.EkranKliencki && ekrany.Length > 1)
            {
                Screen drugiEkran = ekrany[1];
                c_drugiEkran = new DrugiEkran();
                // The cashier window size is passed to the customer screen together with its own
                // position and size.
                c_drugiEkran.RozmiarOknaKasjera = this.Size;
                c_drugiEkran.Location = new System.Drawing.Point(drugiEkran.WorkingArea.X, drugiEkran.WorkingArea.Y);
                c_drugiEkran.Size = drugiEkran.WorkingArea.Size;
                c_drugiEkran.Show();

                // From here on, every change on the sales panel refreshes the customer screen
                // through Presenter_ZmianaDanychNaPaneluSprzedazy.
                ZmianaDanychNaPaneluSprzedazy += Presenter_ZmianaDanychNaPaneluSprzedazy;
            }
        }

        /// <summary>
        /// In the sale, discount and return states the panel snapshot is copied. In any other state
        /// the customer screen's picture is cleared.
        /// </summary>
        private void Presenter_ZmianaDanychNaPaneluSprzedazy()
        {
            if (StanDzialania == StanDzialaniaEnum.Sprzedaz ||
                StanDzialania == StanDzialaniaEnum.Rabat || StanDzialania == StanDzialaniaEnum.Zwrot)
            {
                F_ustawZrzutNaDrugimEkranie();
            }
            else
            {
                c_drugiEkran.Zdjecie = null;
            }
        }

        /// <summary>
        /// Does nothing when no customer screen was created.
        /// </summary>
        private void F_ustawZrzutNaDrugimEkranie()
        {
            if (c_drugiEkran != null)
            {
                // Update and DoEvents let the active dialog finish painting, so the captured
                // bitmap shows the latest data.
                c_aktywnyDialog.Update();
                Application.DoEvents();
                Bitmap zrzut = Funkcje.F_zwrocZdjecieKontrolki(c_aktywnyDialog);
                // The capture is cut using Panel1's width plus 4 and the full window height, with
                // offsets 0 and 0, so the customer sees only the left part.
                zrzut = Funkcje.F_wytnijObrazek(zrzut, forestSplitPanel1.Panel1.Width + 4, this.Height, 0, 0);
                c_drugiEkran.Zdjecie = zrzut;
            }
        }

        /// <summary>
        /// A cash withdrawal uses the shared cash printout with the withdrawal title and the label
        /// for the person who took the cash.
        /// </summary>
        public void F_wydrukujPobranieKasowe(List<Nominal> listaNominalow, Uzytkownik zatwierdzajacy, string uwagi)
        {
            F_wydrukujPobranieWplate(listaNominalow, zatwierdzajacy, "Pobranie z kasy", "Pobrał", uwagi);
        }

        /// <summary>
        /// Collects the distinct payment forms of the given denominations, using FormaPlatnosci
        /// equality. The list, the context, the current time, the title, the approver, the role
        /// label and the notes go into the dictionary of the PobraniaKasa printout.
        /// </summary>
        private void F_wydrukujPobranieWplate(List<Nominal> listaNominalow, Uzytkownik zatwierdzajacy, string tytul, string rodzaj, string uwagi)
        {
            List<FormaPlatnosci> listaTypowPlatnosci = new List<FormaPlatnosci>();
            foreach (Nominal nominal in listaNominalow)
            {
                if (!listaTypowPlatnosci.Contains(nominal.FormaPlatnosci))
                {
                    listaTypowPlatnosci.Add(nominal.FormaPlatnosci);
                }
            }

            string connectionString = Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString;
            Kontekst kontekst = Kontekst.KontekstInstance;
            int idStanowiska = kontekst.Stanowisko.StanowiskoId;

            // Stworzenie i wykonanie wydruku
            Dictionary<string, object> slownikDanych = new Dictionary<string, object>();
            slownikDanych["formyPlatnosci"] = listaTypowPlatnosci;
            slownikDanych["kontekst"] = kontekst;
            slownikDanych["data"] = DateTime.Now;
            slownikDanych["tytul"] = tytul;
            slownikDanych["zatwierdzajacy"] = zatwierdzajacy;
            slownikDanych["rodzaj"] = rodzaj;
            slownikDanych["uwagi"] = uwagi;

            F_wykonajWydruk(Obiekty.TypWydruku.PobraniaKasa, slownikDanych);
        }

        /// <summary>
        /// Print errors come back as a returned exception rather than being thrown. A non-null
        /// exception is shown in an error dialog, with its message after the Komunikaty.k58 text.
        /// </summary>
        private void F_wykonajWydruk(TypWydruku typWydruku, IDictionary<string, object> slownikDanych)
        {
            Exception exception = F_PRINTwykonajWydruk(typWydruku, slownikDanych);
            if (exception != null)
                this.F_wyswietlDialogBledu(TypBleduEnum.Blad, Komunikaty.k58 + exception.Message);
        }

        /// <summary>
        /// A cash deposit uses the same printout as a withdrawal, with the deposit title and the
        /// label for the person who paid in.
        /// </summary>
        public void F_wydrukujWplateKasowa(List<Nominal> listaNominalow, Uzytkownik zatwierdzajacy, string uwagi)
        {
            F_wydrukujPobranieWplate(listaNominalow, zatwierdzajacy, "Wpłata do kasy", "Wpłacił", uwagi);
        }

        public void F_wydrukujBiezacyDokument()
        {
            Kontekst kontekst = Kontekst.KontekstInstance;
            Dokument dokument = kontekst.BiezacyDokument;
            this.F_wydrukujDokument(dokument);
        }

        /// <summary>
        /// When no document has been saved yet, nothing is printed and no message is shown.
        /// </summary>
        public void F_wydrukujOstatnioZapisanyDokument()
        {
            Kontekst kontekst = Kontekst.KontekstInstance;
            Dokument dokument = kontekst.OstatnioZapisanyDokument;
            if (dokument != null)
            {
                this.F_wydrukujDokument(dokument);
            }
        }

        /// <summary>
        /// The printout type is chosen from the document. A sale order gives Zamowienie and a
        /// reservation gives Rezerwacja. A receipt gives ParagonNiefiskalny when CzyUproszczona is
        /// set and ParagonFiskalnyDuplikat otherwise. Any other type gives Faktura when there is no
        /// contractor or the contractor is not Indywidualny, and FakturaUproszczona otherwise.
        /// </summary>
        private void F_wydrukujDokument(Dokument dokument)
        {
            TypWydruku typWydruku = TypWydruku.ParagonFiskalnyDuplikat;

            if (dokument.Typ == Dokument.TypDokumentuEnum.ZamowienieSprzedazy)
                typWydruku = TypWydruku.Zamowienie;
            else if (dokument.Typ == Dokument.TypDokumentuEnum.Paragon)
                typWydruku = dokument.CzyUproszczona ? TypWydruku.ParagonNiefiskalny : TypWydruku.ParagonFiskalnyDuplikat;
            else if (dokument.Typ == Dokument.TypDokumentuEnum.Rezerwacja)
                typWydruku = TypWydruku.Rezerwacja;
            else if (dokument.Kontrahent == null || !dokument.Kontrahent.Indywidualny)
                typWydruku = TypWydruku.Faktura;
            else
                typWydruku = TypWydruku.FakturaUproszczona;

            // The chosen type is passed to the two-argument overload, which does the printing.
            F_wydrukujDokument(dokument, typWydruku);
        }

        /// <summary>
        /// Prints the cash opening report with one balance entry per payment form of the current
        /// session, built from Otwarcie and OtwarcieGlowna.
        /// </summary>
        public void F_wydrukujRaportKasowyPoczatkowy()
        {
            Sesja daneSesji = this.F_DBzwrocSzczegolySesji();

            IDictionary<string, object> slownikDanych = new Dictionary<string, object>();
            Kontekst kontekst = Kontekst.KontekstInstance;
            slownikDanych["sklep"] = kontekst.Sklep;
            slownikDanych["data"] = DateTime.Now;
            slownikDanych["daneSesji"] = daneSesji;
            List<PozycjaBilansu> pozycjeOtwarcia = new List<PozycjaBilansu>();
            foreach (FormaPlatnosciBilans formaPlatnosci in daneSesji.Bilans)
            {
                pozycjeOtwarcia.Add(new PozycjaBilansu(formaPlatnosci.Nazwa, formaPlatnosci.Otwarcie, formaPlatnosci.OtwarcieGlowna));
            }
            slownikDanych["pozycjeOtwarcia"] = pozycjeOtwarcia;

            F_wykonajWydruk(Obiekty.TypWydruku.StanOtwarciaKasy, slownikDanych);
        }

        /// <summary>
        /// Prints the closing cash report. DataZamkniecia is set to now on the fetched session
        /// object before it is printed. Each payment form of the balance adds one entry to the
        /// opening, withdrawals, closing-payments and difference lists.
        /// </summary>
        public void F_wydrukujRaportKasowyKoncowy()
        {
            Sesja daneSesji = this.F_DBzwrocSzczegolySesji();
            daneSesji.DataZamkniecia = DateTime.Now;
            Kontekst kontekst = Kontekst.KontekstInstance;

            IDictionary<string, object> slownikDanych = new Dictionary<string, object>();
            slownikDanych["daneSesji"] = daneSesji;
            slownikDanych["sklep"] = kontekst.Sklep;
            slownikDanych["data"] = DateTime.Now;
            List<PozycjaBilansu> pozycjeOtwarcia = new List<PozycjaBilansu>();
            Dictionary<string, PozycjaBilansu> pozycjeDokumenty = new Dictionary<string, PozycjaBilansu>();
            // Three fixed totals add up the main-currency values over all payment forms. For
            // example, two forms with ParagonyGlowna of 100 and 50 give Paragony = 150.
            pozycjeDokumenty.Add("Paragony", new PozycjaBilansu("Paragony"));
            pozycjeDokumenty.Add("Faktury", new PozycjaBilansu("Faktury"));
            pozycjeDokumenty.Add("Zwroty", new PozycjaBilansu("Zwroty"));
            List<PozycjaBilansu> pozycjeDokumentyPoszczegolne = new List<PozycjaBilansu>();
            List<PozycjaBilansu> pozycjePobrania = new List<PozycjaBilansu>();
            List<PozycjaBilansu> pozycjePlatnosci = new List<PozycjaBilansu>();
            List<PozycjaBilansu> pozycjeRoznica = new List<PozycjaBilansu>();
            foreach (FormaPlatnosciBilans formaPlatnosci in daneSesji.Bilans)
            {
                pozycjeOtwarcia.Add(new PozycjaBilansu(formaPlatnosci.Nazwa, formaPlatnosci.Otwarcie, formaPlatnosci.OtwarcieGlowna));
                pozycjeDokumenty["Paragony"].WartoscWalutaSystemowa += formaPlatnosci.ParagonyGlowna;
                pozycjeDokumenty["Faktury"].WartoscWalutaSystemowa += formaPlatnosci.FakturyGlowna;
                pozycjeDokumenty["Zwroty"].WartoscWalutaSystemowa += formaPlatnosci.ZwrotyGlowna;
                // The per-form tally adds receipts, invoices and returns, once in the form's own
                // currency and once in the main currency.
                pozycjeDokumentyPoszczegolne.Add(new PozycjaBilansu(formaPlatnosci.Nazwa,
                    formaPlatnosci.Paragony + formaPlatnosci.Faktury + formaPlatnosci.Zwroty,
                    formaPlatnosci.ParagonyGlowna + formaPlatnosci.FakturyGlowna + formaPlatnosci.ZwrotyGlowna));
                pozycjePobrania.Add(new PozycjaBilansu(formaPlatnosci.Nazwa, formaPlatnosci.Pobrania, formaPlatnosci.PobraniaGlowna));
                pozycjePlatnosci.Add(new PozycjaBilansu(formaPlatnosci.Nazwa, formaPlatnosci.Zamkniecie, formaPlatnosci.ZamkniecieGlowna));
                pozycjeRoznica.Add(new PozycjaBilansu(formaPlatnosci.Nazwa, formaPlatnosci.Roznica, formaPlatnosci.RoznicaGlowna));
            }
            slownikDanych["otwarcie"] = pozycjeOtwarcia;
            slownikDanych["dokumenty"] = new List<PozycjaBilansu>(pozycjeDokumenty.Values);
            slownikDanych["pobrania"] = pozycjePobrania;
            slownikDanych["podliczenie"] = pozycjeDokumentyPoszczegolne;
            slownikDanych["platnosci"] = pozycjePlatnosci;
            slownikDanych["roznica"] = pozycjeRoznica;

            F_wykonajWydruk(TypWydruku.RaportKasyKoncowy, slownikDanych);
        }
    }
}
