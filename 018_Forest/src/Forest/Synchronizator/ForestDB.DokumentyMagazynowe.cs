/*
 * Writes warehouse documents from synchronization into the Forest SQL Server database and writes
 * back id and symbol updates. Every query is fetched by name from m_zapytaniaHandler and run on a
 * connection built from settings.ConnectionString. F_wstawDokumentyMagazynowe works through the
 * document list on one open connection, with one transaction per document. For each document it
 * inserts the header, reads the new id from an output parameter, inserts every line with that id
 * and records the outcome in the receipt report. External receipt corrections (ZPZ) are tied to
 * their source PZ, and their negative lines can be split into a generated internal receipt that is
 * appended to the same list and handled later in the same loop. The id and symbol updates run one
 * named query per dictionary pair, and all public methods report errors through the out Wynik
 * built by F_ustawDaneBledu.
 */
#region Code
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using Forest.Common;
using Forest.Common.DB;
using Forest.Synchronizacja.Wspolne;
using Forest.Obiekty;
using Forest.Licencje;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        #region DokMagazynowe

        #region Przyjęcia

        /// <summary>
        /// Wstawia obiekt dokumentu do bazy Forest.
        /// </summary>
        /// <param name="listaDok">lista dokumentów do wstawienia</param>
        /// <param name="wynik">obiekt wyniku zapytania</param>
        public void F_wstawDokumentyMagazynowe(List<DokumentMagazynowy> listaDok, int magazyn, SyncRaport raport, SyncDefinicja definicja, out Wynik wynik)
        {
            // The result starts as "no error" and is replaced only when a failure is caught, or
            // when F_PowiazanyDokumentPZ writes its own result into it.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            // These start empty rather than null so that the outer catch blocks can put them in
            // the error text even when the failure happened before the lookup.
            string insertDokument = string.Empty;
            string insertPozycja = string.Empty;
            string zapytanie = string.Empty;

            // The transaction variable is reused for every document; the connection is opened once
            // and shared by the whole batch.
            SqlTransaction tr = null;
            SqlConnection cn = null;

            //do raportu
            SyncRaport_Przyjecia_Wpis syncWpis = null;
            DokumentMagazynowy dokPowiazany = null;

            // Names under which the header insert, line insert and internal-receipt update queries
            // are looked up.
            string nazwaDokument = "WstawDokMagazynowy";
            string nazwaPozycja = "DodajPozycjeDokMag";
            string nazwaAktualizujPWPowstalych = "UaktualnijPWPowstaleZKPZ";

            try
            {
                string blad = string.Empty;
                cn = new SqlConnection(settings.ConnectionString);

                cn.Open();

                // A query text and its command type are fetched separately for each name, so the
                // same query may be either a stored procedure or plain text.
                insertDokument = m_zapytaniaHandler.F_zwrocZapytanie(nazwaDokument).Tresc;
                insertPozycja = m_zapytaniaHandler.F_zwrocZapytanie(nazwaPozycja).Tresc;
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaAktualizujPWPowstalych).Tresc;

                CommandType typInsertDokument = m_zapytaniaHandler.F_zwrocZapytanie(nazwaDokument).TypZapytania;
                CommandType typInsertPozycja = m_zapytaniaHandler.F_zwrocZapytanie(nazwaPozycja).TypZapytania;
                CommandType typAktualizujPWPowstalych = m_zapytaniaHandler.F_zwrocZapytanie(nazwaAktualizujPWPowstalych).TypZapytania;

                //lista może się powiększać w trakcie przetwarzania (sztuczne PW)
                for (int indeks = 0; indeks < listaDok.Count; indeks++)
                {
                    // Indexing with a re-read Count lets documents appended inside the loop be
                    // processed too; a foreach would throw once the list changes.
                    var dokument = listaDok[indeks];
                    // Reset for every document so that the PZ linked to an earlier correction
                    // cannot leak into the next document.
                    dokPowiazany = null;

                    //wpływ na daty synchronizacyjne na serwerze
                    if (dokument.Typ == DokumentMagazynowyEnum.PrzychodZewnatrzny ||
                        dokument.Typ == DokumentMagazynowyEnum.BuforowaAprowizacja ||
                        dokument.Status == DokumentMagazynowy.SyncStatusEnum.Wszystko)
                    {
                        // This also catches the generated internal receipts, because they are
                        // created with status Wszystko.
                        dokument.DataZatwierdzenia = DateTime.Now;
                    }

                    //jeżeli dokument to ZPZ to pobierz PZ z którego pochodzi
                    if (dokument.Typ == DokumentMagazynowyEnum.PrzychodZewnatrzny)
                    {
                        // ZPZ documents are handled only when the licence covers version 1_09;
                        // otherwise they are skipped with a report entry that carries the licence
                        // manager's message.
                        if (DostawcaManageraLicencji.ManagerLicencji.CzyPosiadaUprawnieniaDoWersji(settings.ConnectionString, NumerWersji.Id_Wersja_1_09))
                        {
                            if (dokument.DoDokId.HasValue)
                            {
                                // This call overwrites wynik with its own result.
                                dokPowiazany = F_PowiazanyDokumentPZ((int)dokument.DoDokId, out wynik);
                            }

                            // With no DoDokId, or when the lookup returns nothing, the correction
                            // is skipped. Its report entry is written with status Sukces and
                            // carries the explanation as the message.
                            if (dokPowiazany == null)
                            {
                                blad = "Nie pobrano dokumentu ZPZ - powiązany dokument PZ nie istnieje, jest niezatwierdzony lub oczekuje na synchronizację.";
                                syncWpis = new SyncRaport_Przyjecia_Wpis(raport.Id, null, dokument.NumerRozchod, dokument.NumerPrzychod, SyncStatusEnum.Sukces, SyncRaport_Przyjecia_Wpis.PrzyjeciaSyncEnum.PZ, blad);
                                this.SyncRaport_Przyjecia_NowyWpis(syncWpis);
                                // The message is cleared so it does not end up on the next
                                // document's success entry.
                                blad = string.Empty;
                                continue;
                            }

                            // The correction's DoDokId becomes the linked PZ's external receipt
                            // id, which is later sent as the correction's own
                            // @idZewnetrznePrzychod.
                            dokPowiazany.IdZewnetrznePrzychod = (int)dokument.DoDokId;
                        }
                        else
                        {
                            blad = DostawcaManageraLicencji.ManagerLicencji.BrakUprawnienDoWersjiKomunikat(settings.ConnectionString, NumerWersji.Id_Wersja_1_09, "pobierania dokumentów ZPZ z systemu handlowego", true);
                            syncWpis = new SyncRaport_Przyjecia_Wpis(raport.Id, null, dokument.NumerRozchod, dokument.NumerPrzychod, SyncStatusEnum.Sukces, SyncRaport_Przyjecia_Wpis.PrzyjeciaSyncEnum.PZ, blad);
                            this.SyncRaport_Przyjecia_NowyWpis(syncWpis);
                            continue;
                        }
                    }

                    //raport przyjec
                    if (raport != null)
                    {
                        // For a ZPZ the report shows the issue number first and the receipt number
                        // second; for every other type the order is reversed.
                        syncWpis = new SyncRaport_Przyjecia_Wpis(raport.Id, null, (dokument.Typ == DokumentMagazynowyEnum.PrzychodZewnatrzny) ? dokument.NumerRozchod : dokument.NumerPrzychod,
                                                                                  (dokument.Typ == DokumentMagazynowyEnum.PrzychodZewnatrzny) ? dokument.NumerPrzychod : dokument.NumerRozchod, SyncStatusEnum.Przetwarzany, SyncRaport_Przyjecia_Wpis.PrzyjeciaSyncEnum.PZ, "");
                        this.SyncRaport_Przyjecia_NowyWpis(syncWpis);
                    }

                    // Failures inside this block affect only the current document: its transaction
                    // is rolled back, the report entry is marked failed and the loop moves on.
                    // Failures before this point end the whole batch in the outer catch.
                    try
                    {
                        // Every command below joins this transaction, so a document's header and
                        // all its lines are committed or rolled back together.
                        tr = cn.BeginTransaction();

                        SqlCommand sqlcommandInsertDokumentMag = new SqlCommand(insertDokument, cn, tr);
                        SqlCommand sqlcommandInsertPozycjeDokumentMag = new SqlCommand(insertPozycja, cn, tr);
                        SqlCommand sqlcommandAktualizujPWPowstalych = new SqlCommand(zapytanie, cn, tr);

                        // The same timeout from UstawieniaDodatkowe applies to all three commands.
                        sqlcommandInsertDokumentMag.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                        sqlcommandInsertPozycjeDokumentMag.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                        sqlcommandAktualizujPWPowstalych.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                        sqlcommandInsertDokumentMag.CommandType = typInsertDokument;
                        sqlcommandInsertPozycjeDokumentMag.CommandType = typInsertPozycja;
                        sqlcommandAktualizujPWPowstalych.CommandType = typAktualizujPWPowstalych;

                        //jeżeli dokument nie jest ZPZ
                        if (dokument.Typ != DokumentMagazynowyEnum.PrzychodZewnatrzny)
                        {
                            // For ordinary documents the receipt-side numbers come from the
                            // document itself; no issue-side parameters are sent.
                            sqlcommandInsertDokumentMag.Parameters.AddWithValue("@idZewnetrznePrzychod", dokument.IdZewnetrznePrzychod);
                            sqlcommandInsertDokumentMag.Parameters.AddWithValue("@numerPrzychod", dokument.NumerPrzychod);
                            sqlcommandInsertDokumentMag.Parameters.AddWithValue("@nrPrzychod", dokument.NrPrzychod);

                            // A document with category Brak is stored without a category.
                            if (dokument.Kategoria == KategoriaDokumentu.Brak)
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@idKategorii", DBNull.Value);
                            else
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@idKategorii", dokument.Kategoria.Id);

                            sqlcommandInsertDokumentMag.Parameters.AddWithValue("@typ", (int)dokument.Typ);
                            sqlcommandInsertDokumentMag.Parameters.AddWithValue("@dataUtworzenia", dokument.DataUtworzenia);
                            sqlcommandInsertDokumentMag.Parameters.AddWithValue("@status", (int)dokument.Status);

                            // An author with id -1 is stored as NULL; any other author is passed
                            // as the full name, not as an id.
                            if (dokument.Utworzyl.Id == -1)
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@utworzyl", DBNull.Value);
                            else
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@utworzyl", dokument.Utworzyl.ImieNazwisko);

                            // The source or target warehouse is passed as its id, or as null when
                            // none is set.
                            sqlcommandInsertDokumentMag.Parameters.AddWithValue("@magazynZrodlowyDocelowy", (dokument.MagazynZrodlowyDocelowy == null) ? null : (int?)dokument.MagazynZrodlowyDocelowy.Id);
                            // The warehouse given by the caller is applied to every document in
                            // the batch.
                            sqlcommandInsertDokumentMag.Parameters.AddWithValue("@magazynSklep", magazyn);

                            // No supplier gives NULL, and supplier id -1 is stored as supplier 1.
                            if (dokument.Dostawca == null)
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@dostawcaId", DBNull.Value);
                            else if (dokument.Dostawca.Id == -1)
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@dostawcaId", 1);
                            else
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@dostawcaId", dokument.Dostawca.Id);

                            // The approval date parameter is added only when a date is set;
                            // otherwise the query runs without it.
                            if (dokument.DataZatwierdzenia != null) sqlcommandInsertDokumentMag.Parameters.AddWithValue("@dataZatwierdzenia", dokument.DataZatwierdzenia);
                            sqlcommandInsertDokumentMag.Parameters.AddWithValue("@wlasny", dokument.Wlasny);
                            sqlcommandInsertDokumentMag.Parameters.AddWithValue("@uwagi", dokument.Uwagi);

                            //jeżeli buforowana i przyjęcie z zewnątrz (pz aprowizacja lub przyjecie zewnętrzne)
                            if ((dokument.Typ == DokumentMagazynowyEnum.BuforowaAprowizacja || dokument.Typ == DokumentMagazynowyEnum.PZ) && dokument.Dostawca.Id == -1)
                                sqlcommandInsertDokumentMag.Parameters.Add("@idKhZGt", SqlDbType.Bit).Value = false;
                            else
                                sqlcommandInsertDokumentMag.Parameters.Add("@idKhZGt", SqlDbType.Bit).Value = (dokument.Typ != DokumentMagazynowyEnum.Nieokreslony &&
                                                                                                               dokument.Typ != DokumentMagazynowyEnum.PrzychodSurowiecKonfekcja &&
                                                                                                               dokument.Typ != DokumentMagazynowyEnum.ProdukcjaKartonPrzyjecie &&
                                                                                                               dokument.Typ != DokumentMagazynowyEnum.ProdukcjaPrzyjecie &&
                                                                                                               dokument.Typ != DokumentMagazynowyEnum.PS);

                            // @id returns the new header id. @idDostawcaForest returns the
                            // supplier id that is read back for provisioning documents after the
                            // lines are inserted.
                            sqlcommandInsertDokumentMag.Parameters.Add("@id", SqlDbType.Int).Direction = System.Data.ParameterDirection.Output;
                            sqlcommandInsertDokumentMag.Parameters.Add("@idDostawcaForest", System.Data.SqlDbType.Int).Direction = System.Data.ParameterDirection.Output;

                            sqlcommandInsertDokumentMag.ExecuteNonQuery();

                            // The new header id is stored on the object and sent as @dokumentId
                            // with every line below.
                            dokument.Id = (int)sqlcommandInsertDokumentMag.Parameters["@id"].Value;

                            if (dokument.Typ == DokumentMagazynowyEnum.ProdukcjaPrzyjecie && dokPowiazany != null && !string.IsNullOrEmpty(dokPowiazany.NumerPrzychod))
                            {
                                sqlcommandAktualizujPWPowstalych.Parameters.AddWithValue("@id", dokument.Id);
                                sqlcommandAktualizujPWPowstalych.Parameters.AddWithValue("@nrRozchod", dokPowiazany.NrPrzychod);
                                sqlcommandAktualizujPWPowstalych.Parameters.AddWithValue("@numerRozchod", dokPowiazany.NumerPrzychod);
                                sqlcommandAktualizujPWPowstalych.ExecuteNonQuery();
                            }

                            foreach (var towar in dokument.Pozycje)
                            {
                                // Services and recycling-fee goods never change stock, even on
                                // incoming documents.
                                Boolean stanowiOplateRecyklingowa = towar.Towar != null && ((towar.Towar.Typ == Towar.TypTowaru.Usluga) || towar.Towar.StanowiOplateRecyklingowa);
                                // Only incoming document types move stock. For example, a PZ line
                                // for a normal product gives modyfikujStanyMagazynowe = true,
                                // while the same product on a non-incoming type gives false.
                                Boolean pozycjaPrzychodujaca = dokument.Typ == DokumentMagazynowyEnum.BuforowaAprowizacja ||
                                                               dokument.Typ == DokumentMagazynowyEnum.PZ ||
                                                               dokument.Typ == DokumentMagazynowyEnum.PrzychodSurowiecKonfekcja ||
                                                               dokument.Typ == DokumentMagazynowyEnum.ProdukcjaKartonPrzyjecie ||
                                                               dokument.Typ == DokumentMagazynowyEnum.ProdukcjaPrzyjecie ||
                                                               dokument.Typ == DokumentMagazynowyEnum.PS;

                                Boolean modyfikujStanyMagazynowe = !stanowiOplateRecyklingowa && pozycjaPrzychodujaca;

                                // The line command is reused for every line, so its parameters
                                // must be cleared; otherwise the same names would be added again.
                                sqlcommandInsertPozycjeDokumentMag.Parameters.Clear();

                                sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@dokumentId", dokument.Id);
                                sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@towarId", towar.TowarId);
                                sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@iloscSpodziewana", towar.Ilosc);

                                // The actual quantity equals the expected quantity for incoming
                                // documents; for other types the parameter is left out.
                                if (pozycjaPrzychodujaca)
                                {
                                    sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@iloscFaktyczna", towar.Ilosc);
                                }

                                sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@jednostkaMiary", towar.JednostkaMiary.Nazwa);
                                sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@modyfikujStanyMagazynowe", modyfikujStanyMagazynowe);

                                sqlcommandInsertPozycjeDokumentMag.Parameters.Add("@PozycjaID", SqlDbType.Int).Direction = System.Data.ParameterDirection.Output;
                                sqlcommandInsertPozycjeDokumentMag.ExecuteNonQuery();
                            }
                        }
                        // jeżeli dokument to ZPZ
                        //ZPZ - sztuczne PW
                        else
                        {
                            // A correction is inserted unless the settings check below says
                            // otherwise.
                            Boolean wstaw = true;
                            // Only corrections that contain at least one negative line go through
                            // the settings check.
                            Boolean sprawdzPozycje = dokument.Pozycje.Any(poz => poz.Ilosc < 0);
                            // Without a definition, negative corrections are treated as "do not
                            // import".
                            var korektyPZ = (definicja != null) ? definicja.Przyjecia.ImportKorektPrzyjeciaZewnetrznego : SyncDefinicja.UstawieniaPrzyjec.ImportKorektPZ.NieImportuj;
                            if (sprawdzPozycje)
                            {
                                switch (korektyPZ)
                                {
                                    // The correction is not inserted, but it still gets a success
                                    // report entry that carries this message.
                                    case SyncDefinicja.UstawieniaPrzyjec.ImportKorektPZ.NieImportuj:
                                        blad = "Dokument korekty przyjęcia zewnętrznego nie został pobrany ponieważ zawiera pozycje przychodujące";
                                        wstaw = false;
                                        break;
                                    
                                    case SyncDefinicja.UstawieniaPrzyjec.ImportKorektPZ.ImportujPozycjeUjemne:
                                        //ustawianie dokProdukcji do ew. utworzenia PW
                                        DokumentMagazynowy PW = new DokumentMagazynowy();
                                        // The generated internal receipt takes the correction's
                                        // issue numbers as its receipt numbers, and the linked
                                        // PZ's receipt numbers as its issue numbers.
                                        PW.Typ = DokumentMagazynowyEnum.ProdukcjaPrzyjecie;
                                        PW.IdZewnetrznePrzychod = dokument.IdZewnetrzneRozchod;
                                        PW.NrPrzychod = dokument.NrRozchod;
                                        PW.NumerPrzychod = dokument.NumerRozchod;
                                        PW.NrRozchod = dokPowiazany.NrPrzychod;
                                        PW.NumerRozchod = dokPowiazany.NumerPrzychod;
                                        PW.Uwagi = String.Format("Sztuczny przychód wewnętrzny utworzony do korekty przyjęcia zewnętrznego nr {0}.", dokument.NumerRozchod);
                                        PW.Utworzyl = dokument.Utworzyl;
                                        PW.DataUtworzenia = dokument.DataUtworzenia;
                                        PW.Zatwierdzil = dokument.Zatwierdzil;
                                        PW.DataZatwierdzenia = dokument.DataZatwierdzenia;
                                        PW.Dostawca = null;
                                        PW.Status = DokumentMagazynowy.SyncStatusEnum.Wszystko;
                                        // Only negative lines are copied, with their signs
                                        // flipped. For example, a correction with lines -3 and 5
                                        // yields a receipt with one line of quantity 3.
                                        PW.Pozycje = new List<DokumentMagazynowyPozycja>(dokument.Pozycje.Where(poz => poz.Ilosc < 0)
                                                                    .Select(p => new DokumentMagazynowyPozycja() { Ilosc = Math.Abs(p.Ilosc),
                                                                                                                   IloscFaktyczna = p.IloscFaktyczna.HasValue ? (decimal?)Math.Abs(p.IloscFaktyczna.Value) : p.IloscFaktyczna,
                                                                                                                   Towar = p.Towar,
                                                                                                                   Uwagi = p.Uwagi }));
                                        
                                        // Appending makes the main loop process this receipt
                                        // later, through the ordinary non-ZPZ path.
                                        listaDok.Add(PW);

                                        //w korektach ZPZ nie mogą być po prostu same ujemne, jeżeli są zmiany to wszystkie pozycje muszą być ujemne
                                        //dodane-przekopiowane do PW
                                        if (dokument.Pozycje.All(p => p.Ilosc < 0))
                                            wstaw = false;
                                        else
                                            wstaw = true;

                                        break;
                                }
                            }

                            // Any setting value not matched by a case above leaves wstaw true, so
                            // the correction is inserted with its non-negative lines.
                            if (wstaw)
                            {
                                // An inserted correction is always stored with status Wszystko.
                                dokument.Status = DokumentMagazynowy.SyncStatusEnum.Wszystko;

                                // The receipt-side identity comes from the linked PZ, and the
                                // issue-side identity comes from the correction itself.
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@idZewnetrznePrzychod", dokPowiazany.IdZewnetrznePrzychod);
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@numerPrzychod", dokPowiazany.NumerPrzychod);
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@nrPrzychod", dokPowiazany.NrPrzychod);

                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@idZewnetrzneRozchod", dokument.IdZewnetrzneRozchod);
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@numerRozchod", dokument.NumerRozchod);
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@nrRozchod", dokument.NrRozchod);

                                if (dokument.Kategoria == KategoriaDokumentu.Brak)
                                    sqlcommandInsertDokumentMag.Parameters.AddWithValue("@idKategorii", DBNull.Value);
                                else
                                    sqlcommandInsertDokumentMag.Parameters.AddWithValue("@idKategorii", dokument.Kategoria.Id);

                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@typ", (int)dokument.Typ);
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@dataUtworzenia", dokument.DataUtworzenia);

                                if (dokument.DataZatwierdzenia != null) sqlcommandInsertDokumentMag.Parameters.AddWithValue("@dataZatwierdzenia", dokument.DataZatwierdzenia);
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@status", (int)dokument.Status);

                                if (dokument.Utworzyl.Id == -1)
                                    sqlcommandInsertDokumentMag.Parameters.AddWithValue("@utworzyl", DBNull.Value);
                                else
                                    sqlcommandInsertDokumentMag.Parameters.AddWithValue("@utworzyl", dokument.Utworzyl.ImieNazwisko);

                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@magazynZrodlowyDocelowy", (dokument.MagazynZrodlowyDocelowy == null) ? null : (int?)dokument.MagazynZrodlowyDocelowy.Id);
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@magazynSklep", magazyn);

                                if (dokument.Dostawca == null)
                                    sqlcommandInsertDokumentMag.Parameters.AddWithValue("@dostawcaId", DBNull.Value);
                                else if (dokument.Dostawca.Id == -1)
                                    sqlcommandInsertDokumentMag.Parameters.AddWithValue("@dostawcaId", 1);
                                else
                                    sqlcommandInsertDokumentMag.Parameters.AddWithValue("@dostawcaId", dokument.Dostawca.Id);

                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@wlasny", dokument.Wlasny);
                                sqlcommandInsertDokumentMag.Parameters.AddWithValue("@uwagi", dokument.Uwagi);
                                // Corrections are always marked with @idKhZGt = true.
                                sqlcommandInsertDokumentMag.Parameters.Add("@idKhZGt", SqlDbType.Bit).Value = true;

                                sqlcommandInsertDokumentMag.Parameters.Add("@id", System.Data.SqlDbType.Int).Direction = System.Data.ParameterDirection.Output;
                                sqlcommandInsertDokumentMag.Parameters.Add("@idDostawcaForest", System.Data.SqlDbType.Int).Direction = System.Data.ParameterDirection.Output;

                                sqlcommandInsertDokumentMag.ExecuteNonQuery();

                                dokument.Id = (int)sqlcommandInsertDokumentMag.Parameters["@id"].Value;

                                foreach (var towar in dokument.Pozycje)
                                {
                                    // Negative lines are skipped here; depending on the setting
                                    // they are either rejected with the document or carried by the
                                    // generated receipt.
                                    if (towar.Ilosc >= 0)
                                    {
                                        Boolean stanowiOplateRecyklingowa = towar.Towar != null && ((towar.Towar.Typ == Towar.TypTowaru.Usluga) || towar.Towar.StanowiOplateRecyklingowa);
                                        // Every stored correction line counts as incoming, so only
                                        // the service or recycling-fee check decides whether stock
                                        // changes.
                                        Boolean pozycjaPrzychodujaca = true;

                                        Boolean modyfikujStanyMagazynowe = !stanowiOplateRecyklingowa && pozycjaPrzychodujaca;

                                        sqlcommandInsertPozycjeDokumentMag.Parameters.Clear();

                                        sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@dokumentId", dokument.Id);
                                        sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@towarId", towar.TowarId);
                                        sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@iloscSpodziewana", towar.Ilosc);

                                        if (pozycjaPrzychodujaca)
                                        {
                                            sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@iloscFaktyczna", towar.Ilosc);
                                        }

                                        sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@jednostkaMiary", towar.JednostkaMiary.Nazwa);
                                        sqlcommandInsertPozycjeDokumentMag.Parameters.AddWithValue("@modyfikujStanyMagazynowe", modyfikujStanyMagazynowe);

                                        sqlcommandInsertPozycjeDokumentMag.Parameters.Add("@PozycjaID", SqlDbType.Int).Direction = System.Data.ParameterDirection.Output;
                                        sqlcommandInsertPozycjeDokumentMag.ExecuteNonQuery();
                                    }
                                }
                            }
                        }

                        //raport przyjec
                        if (raport != null)
                        {
                            // The entry is marked successful together with any message collected
                            // for this document, for example a skipped correction.
                            syncWpis.Status = SyncStatusEnum.Sukces;
                            syncWpis.Blad = blad;
                            this.SyncRaport_Przyjecia_PoprawWpis(syncWpis);
                        }

                        // For provisioning documents the supplier id is replaced with the Forest
                        // supplier id returned by the insert; a NULL result gives 0.
                        if (dokument.Typ == DokumentMagazynowyEnum.Aprowizacja ||
                            dokument.Typ == DokumentMagazynowyEnum.PZAprowizacja)
                        {
                            if (dokument.Dostawca != null)
                                dokument.Dostawca.Id = (sqlcommandInsertDokumentMag.Parameters["@idDostawcaForest"].Value == DBNull.Value) ? 0 : (int)sqlcommandInsertDokumentMag.Parameters["@idDostawcaForest"].Value;
                        }
                        
                        // The commit comes after the report update, so a failing report write
                        // still rolls back this document.
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The log identifies the document by its receipt number.
                        log.Error("wstawianie dokumentow magazynowych - dokument " + dokument.NumerPrzychod, ex);
                        if (tr != null) { tr.Rollback(); }

                        // The out result is set to an error only when a report is supplied; the
                        // loop goes on with the next document either way.
                        if (raport != null)
                        {
                            syncWpis.Status = SyncStatusEnum.Bledny;
                            syncWpis.Blad = ex.Message;
                            this.SyncRaport_Przyjecia_PoprawWpis(syncWpis);

                            wynik = F_ustawDaneBledu(ex, "wstaw dokument magazynowy");
                        }
                    }
                }
            }
            catch (BrakZapytaniaException ex)
            {
                // This error comes from the query lookup, so no SQL text is attached.
                wynik = F_ustawDaneBledu(ex);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // An SQL error outside a single document's block (opening the connection or a
                // report write) stops the rest of the batch. The query texts are attached as
                // context.
                wynik = F_ustawDaneBledu(ex, insertDokument + " lub " + insertPozycja);
            }
            catch (Exception ex)
            {
                // Any other error stops the batch, with the query names attached as context.
                wynik = F_ustawDaneBledu(ex, nazwaDokument + " lub " + nazwaPozycja);
            }
            finally
            {
                // The connection is closed whether the loop finished or stopped early.
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        #endregion

        #region Idki zewnętrzne

        /// <summary>
        /// Aktualizuje id zewnetrzne na id forestu na podstawie podanej listy par id z forestu i id zewnetrznego
        /// </summary>
        /// <param name="nazwaZapytaniaSql">nazwa zapytania updatujacego</param>
        /// <param name="listaId">lista z forestowymi idkami i zewnetrznymi</param>
        /// <param name="wynik">wynik bledu</param>
        public void F_aktualizujIdZewn(string nazwaZapytaniaSql, Dictionary<int, int?> listaId, out Wynik wynik)
        {
            // Runs the named update once for each pair, passing the Forest id as @Id and the
            // external id as @IdZewn. There is no transaction, so if pair three fails, the first
            // two stay updated and the rest are not run. An empty dictionary runs nothing.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            string zapytanie = string.Empty;
            SqlConnection cn = null;

            try
            {
                cn = new SqlConnection(settings.ConnectionString);

                cn.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;

                SqlCommand sqlcommand = new SqlCommand(zapytanie, cn);
                // The command type comes from the query definition, so the same method works for
                // stored procedures and for plain SQL.
                sqlcommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                sqlcommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var para in listaId)
                {
                    // One command is reused for every pair, so its parameters are cleared before
                    // each run.
                    sqlcommand.Parameters.Clear();

                    sqlcommand.Parameters.AddWithValue("@Id", para.Key);
                    // A null external id is sent as DBNull, which clears the stored external id.
                    if (para.Value != null)
                        sqlcommand.Parameters.AddWithValue("@IdZewn", para.Value);
                    else
                        sqlcommand.Parameters.AddWithValue("@IdZewn", DBNull.Value);

                    sqlcommand.ExecuteNonQuery();
                }
            }
            catch (BrakZapytaniaException ex)
            {
                // A missing query definition ends the call before any update runs.
                wynik = F_ustawDaneBledu(ex);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // An SQL failure includes the query text; earlier pairs stay written.
                wynik = F_ustawDaneBledu(ex, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
            }
            finally
            {
                // The connection is released whatever the outcome.
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        #endregion

        #region Symbole

        /// <summary>
        /// Aktualizuje symbole podmiotow na podstawie id.
        /// </summary>
        /// <param name="listaSymboli">id - symbole</param>
        /// <param name="wynik">wynik bledu</param>
        public void F_aktualizujSymbole(Dictionary<int, string> listaSymboli, out Wynik wynik)
        {
            // Writes each symbol under its id with the fixed query SymbolePodmiotowAktualizuj,
            // using one connection and no transaction. A failure stops the remaining pairs and
            // keeps the ones already written.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            string nazwaZapytaniaSql = "SymbolePodmiotowAktualizuj";
            string zapytanie = string.Empty;
            SqlConnection cn = null;

            try
            {
                cn = new SqlConnection(settings.ConnectionString);

                cn.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;

                SqlCommand sqlcommand = new SqlCommand(zapytanie, cn);
                // The command type is taken from the query definition, as in the other update
                // methods.
                sqlcommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                sqlcommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var para in listaSymboli)
                {
                    // Clearing the parameters makes the reused command carry exactly one @Id and
                    // one @Symbol per run.
                    sqlcommand.Parameters.Clear();

                    sqlcommand.Parameters.AddWithValue("@Id", para.Key);
                    sqlcommand.Parameters.AddWithValue("@Symbol", para.Value);

                    sqlcommand.ExecuteNonQuery();
                }
            }
            catch (BrakZapytaniaException ex)
            {
                // A missing query definition is reported without any SQL text.
                wynik = F_ustawDaneBledu(ex);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // An SQL failure includes the query text in the error.
                wynik = F_ustawDaneBledu(ex, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
            }
            finally
            {
                // The connection is closed in every case.
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        #endregion

        #endregion

        #region Metody pomocnicze

        /// <summary>
        /// Turns a database value into a string: both null and DBNull give null, and any other
        /// value must already be a string or the cast throws InvalidCastException.
        /// </summary>
        private static string GetString(object o)
        {
            if (o == null || o == DBNull.Value)
                return null;
            else
                return (string)o;
        }

        /// <summary>
        /// Metoda służy do konwertowania typu danych TimeSpan na obiektowy DateTime
        /// </summary>
        /// <param name="ts">obiekt TimeSpan</param>
        /// <returns></returns>
        private DateTime TimeSpan2DateTime(TimeSpan ts)
        {
            // Puts only the hours, minutes and seconds on the fixed date 1 January 2000, dropping
            // days and milliseconds. For example, 1.02:30:15.500 gives 2000-01-01 02:30:15. A
            // negative TimeSpan gives negative parts, and the DateTime constructor then throws.
            DateTime dt = new DateTime(2000, 1, 1, ts.Hours, ts.Minutes, ts.Seconds);

            return dt;
        }

        #endregion
    }
}
#endregion
