/*
 * Inserts correcting documents (a header plus its items) into the database and looks up a
 * warehouse receipt document by external id, using statements fetched by name from
 * m_zapytaniaHandler. F_wstawDokumentyKorygujace opens one connection for the whole batch and
 * gives each document its own transaction, so a failed document is rolled back without touching
 * documents already committed. Progress is tracked per document through
 * SyncRaport_Korekty_NowyWpis and SyncRaport_Korekty_PoprawWpis. Both methods catch their errors
 * and turn them into a Wynik through F_ustawDaneBledu, returned in an out parameter, so callers
 * must check wynik rather than expect an exception.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using log4net;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        //- - - - - - -
        // methods
        //- - - - - - -
        /*====================================
        F_wstawDokumentyKorygujace
        ====================================*/
        /// <summary>
        /// wstawianie dokumentow korygujacych
        /// </summary>
        /// <param name="listaDokumentow"></param>
        /// <param name="kto"></param>
        /// <param name="raport"></param>
        /// <param name="wynik"></param>
        public void F_wstawDokumentyKorygujace(List<Dokument> listaDokumentow, int kto,
                                               SyncRaport raport, out Wynik wynik)
        {
            // Sentinel compared with p.StawkaVAT further down: an item whose VAT rate equals -1
            // gets NULL for @vatId, while any other value, including 0, is sent as a rate id.
            int brakJmId = -1;
            // wynik starts as "no error" and is only replaced inside a catch, so a batch that
            // fails with raport == null still returns brak.
            wynik = new Wynik();
            wynik.RodzajBledu = Forest.Common.DB.Wynik.TypBledu.brak; //czy wystapil blad

            //zapytania komend:
            string strDokument = string.Empty;
            // Both statement texts live outside the try so the outer SqlException handler can put
            // them in the error description; they stay empty if the failure happens before lookup.
            string strPozycjaDokumentu = string.Empty;

            //transakcja dla procedury
            SqlTransaction _transaction = null;
            // Declared outside the try so the finally block can close it whatever path is taken.
            SqlConnection con = null;
            //nazwy zapytan do pobrania z bazy
            string nazwaDokZap = "WstawDokKorygujacy";
            string nazwaPozZap = "DodajPozycjeDokKoryg";

            // Errors in connecting, in statement lookup or in creating a report entry land in
            // these outer catches and end the whole batch; errors while writing one document are
            // handled by the inner catch and the loop moves on.
            try
            {
                //open connection i transaction
                con = new SqlConnection(settings.ConnectionString);
                // A single open connection is shared by all documents; transactions are started on
                // it one at a time.
                con.Open();

                //pobranie zapytan
                strDokument = m_zapytaniaHandler.F_zwrocZapytanie(nazwaDokZap).Tresc;
                // F_zwrocZapytanie is called twice per name, once for the text and once for the
                // command type, so the stored definition decides whether it runs as text or as a
                // stored procedure.
                strPozycjaDokumentu = m_zapytaniaHandler.F_zwrocZapytanie(nazwaPozZap).Tresc;
                //pobranie rodzaju zapytan
                System.Data.CommandType typZapytaniaDokumentu =
                                m_zapytaniaHandler.F_zwrocZapytanie(nazwaDokZap).TypZapytania;
                System.Data.CommandType typZapytaniaPozycji =
                                m_zapytaniaHandler.F_zwrocZapytanie(nazwaPozZap).TypZapytania;

                //nowy wpis struktury Raport
                SyncRaport_Korekty_Wpis wpis;


                //przejscie przez wszystkie dokumenty
                foreach (Dokument dokument in listaDokumentow)
                {


                    //sprawdzenie czy dokument ma wybrane pozycje korekt

                    if (dokument.Pozycje.Count > 0)
                    {
                        //nowy wpis
                        wpis = new SyncRaport_Korekty_Wpis(
                            raport.Id,
                            dokument.NumerPelny, 
                            null, 
                            SyncStatusEnum.NieZarejestrowany, 
                            "",
                            SyncRaport_Korekty_Wpis.KierunekEnum.InsERT_CyreRel);
                        //dodawanie do bazy informacji 
                        this.SyncRaport_Korekty_NowyWpis(wpis);
                        


                        // Reached only for documents with at least one item; documents with none
                        // get neither a report entry nor an insert. raport.Id is read when the
                        // entry is built, so raport must be non-null here even though later code
                        // checks it. The entry starts as NieZarejestrowany and is updated to
                        // Poprawny or Bledny.
                        try
                        {
                            //rozpoczecie transakcji
                            _transaction = con.BeginTransaction();

                            //utworzenie komendy na bazie Sfery
                            SqlCommand cDokument = new SqlCommand(strDokument, con, _transaction);
                            // Both commands must carry the active transaction; SqlClient refuses
                            // to run a command on a connection with a pending local transaction
                            // unless it is enlisted.
                            SqlCommand cPozycja = new SqlCommand(strPozycjaDokumentu, con, _transaction);
                            cDokument.CommandType = typZapytaniaDokumentu;
                            // The two commands are created fresh for each document, so parameters
                            // added here never leak between documents.
                            cPozycja.CommandType = typZapytaniaPozycji;
                            //timeout
                            cDokument.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                            cPozycja.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                            //dodanie nagłówka dokumentu do kolekcji parametrów
                            cDokument.Parameters.AddWithValue("@idZewn", dokument.IdZewn);
                            //moze byc null - jak dokument nie posiada powiazania
                            if (dokument.Powiazany != null)
                            {
                                // Powiazany is the linked source document; its external id is
                                // passed, or NULL when there is no link.
                                cDokument.Parameters.AddWithValue("@paragonIdZewn", dokument.Powiazany.IdZewn);
                            }
                            else 
                            {
                                cDokument.Parameters.AddWithValue("@paragonIdZewn", DBNull.Value);
                            }
                            //moze byc null - jak brak wystawiajacego
                            if (dokument.Wystawil.Id == -1)
                            {
                                // Wystawil must not be null; an Id of -1 marks a missing issuer
                                // and is stored as NULL.
                                cDokument.Parameters.AddWithValue("@pracownikId", DBNull.Value);
                            }
                            else
                            {
                                cDokument.Parameters.AddWithValue("@pracownikId", dokument.Wystawil.Id);
                            }
                            cDokument.Parameters.AddWithValue("@nr", dokument.Numer);
                            cDokument.Parameters.AddWithValue("@numerPelny", dokument.NumerPelny);
                            if (dokument.Typ == Dokument.TypDokumentuEnum.ParagonKorygujacy)
                            {
                                // ParagonKorygujacy is sent as type 2 and every other document
                                // type as 4.
                                cDokument.Parameters.AddWithValue("@typ", 2);
                            }
                            else
                            {
                                cDokument.Parameters.AddWithValue("@typ", 4);
                            }
                            cDokument.Parameters.AddWithValue("@dataWystawienia", dokument.DataOtwarcia);
                            cDokument.Parameters.AddWithValue("@waluta", dokument.Waluta.Symbol);
                            cDokument.Parameters.AddWithValue("@kto", kto);
                            cDokument.Parameters.AddWithValue("@netto", dokument.SumaNetto);
                            cDokument.Parameters.AddWithValue("@brutto", dokument.SumaBrutto);
                            // VAT is derived, not read: SumaBrutto 123.00 and SumaNetto 100.00
                            // give @vat = 23.00.
                            cDokument.Parameters.AddWithValue("@vat", dokument.SumaBrutto - dokument.SumaNetto);
                            cDokument.Parameters.AddWithValue("@opWyd", dokument.WartoscOpakowanWydanych);
                            cDokument.Parameters.AddWithValue("@opPrzyj", dokument.WartoscOpakowanPrzyjetych);
                            cDokument.Parameters.AddWithValue("@calkowita", dokument.WartoscCalkowita);
                            cDokument.Parameters.AddWithValue("@cennikNB", dokument.CennikNettoBrutto);
                            //dodanie parametru idDokumentu jako output
                            SqlParameter param = cDokument.Parameters.Add("@dokId", System.Data.SqlDbType.Int);
                            // The statement writes the new header id into this output parameter;
                            // it is read back right after execution and stored in dokument.Id. If
                            // no id comes back, the int cast throws and the document is rolled
                            // back.
                            param.Direction = ParameterDirection.Output;

                            //wykonanie procedury dodającej nagłówek dokumenty
                            cDokument.ExecuteNonQuery();
                            //pobranie id dokumentu
                            dokument.Id = (int)cDokument.Parameters["@dokid"].Value;


                            //3. przejscie przez pozycje każdego dokumentu - dodawanie pozycji
                            //przejscie przez pozycje ktore byly wybrane w aplikacji
                            foreach (Pozycja p in dokument.Pozycje)
                            {
                                    //czyszczenie listy parametrow
                                    cPozycja.Parameters.Clear();
                                    // The item command is reused for every item, so its parameters
                                    // are cleared first; without that, the names from the previous
                                    // item would be added twice.
                                    cPozycja.Parameters.AddWithValue("@dokumentId", dokument.Id);
                                    cPozycja.Parameters.AddWithValue("@towarId", p.Towar.Id);

                                    //jesli brak vatu to wstaw nulla, w przeciwnym razie (nawet jak vat = 0)
                                    //to wstaw stawke vatu
                                    if (p.StawkaVAT == brakJmId)
                                    {
                                        cPozycja.Parameters.AddWithValue("@vatId", DBNull.Value);
                                    }
                                    else
                                    {
                                        // The rate is cast to int for the id parameter; 0 is a
                                        // valid rate here, not "no VAT".
                                        cPozycja.Parameters.AddWithValue("@vatId", (int)p.StawkaVAT);
                                    }
                                    cPozycja.Parameters.AddWithValue("@lp", p.Lp);
                                    cPozycja.Parameters.AddWithValue("@typTwr", p.Towar.Typ);
                                    cPozycja.Parameters.AddWithValue("@ilosc", p.Ilosc);
                                    cPozycja.Parameters.AddWithValue("@opis", p.Opis);
                                    //ceny obliczone z paragonu
                                    cPozycja.Parameters.AddWithValue("@cenaNpr", p.CenaNettoPR);
                                    // Two price pairs are passed: the PR prices computed from the
                                    // receipt and the prices fixed by settings.
                                    cPozycja.Parameters.AddWithValue("@cenaBpr", p.CenaBruttoPR);
                                    //ceny ustalone przez ustawienia
                                    cPozycja.Parameters.AddWithValue("@cenaN", p.CenaNetto);
                                    cPozycja.Parameters.AddWithValue("@cenaB", p.CenaBrutto);
                                    // Discount value is always sent as 0.
                                    cPozycja.Parameters.AddWithValue("@wartoscRabat", 0);
                                    cPozycja.Parameters.AddWithValue("@wartoscN", p.WartoscNetto);
                                    cPozycja.Parameters.AddWithValue("@wartoscB", p.WartoscBrutto);
                                    // The PR value parameters get the same WartoscNetto and
                                    // WartoscBrutto as the plain value parameters.
                                    cPozycja.Parameters.AddWithValue("@wartoscNpr", p.WartoscNetto);
                                    cPozycja.Parameters.AddWithValue("@wartoscBpr", p.WartoscBrutto);
                                    cPozycja.Parameters.AddWithValue("@wartoscVAT", p.WartoscVat);
                                    // @wartosc repeats the gross value. Stock levels are marked
                                    // for change only when the item has a product, that product is
                                    // not a recycling fee, and its type is not Nieewidencjonowany.
                                    cPozycja.Parameters.AddWithValue("@wartosc", p.WartoscBrutto);
                                    cPozycja.Parameters.Add("@modyfikujStany", SqlDbType.Bit).Value =
                                        p.Towar != null &&
                                        p.Towar.StanowiOplateRecyklingowa == false &&
                                        p.Towar.Typ != Towar.TypTowaru.Nieewidencjonowany;

                                    //dodanie parametru PozycjaId jako output
                                    SqlParameter pParam = cPozycja.Parameters.Add("@PozycjaID", SqlDbType.Int);
                                    // The statement expects this output parameter, but its
                                    // returned value is not read here.
                                    pParam.Direction = ParameterDirection.Output;


                                    //wykonanie komendy dodającej pozycję
                                    cPozycja.ExecuteNonQuery();
                            }

                            //4. commit zapisuje zmiany
                            _transaction.Commit();


                            //log
                            if (raport != null)
                            {
                                // Reached only after Commit, so Poprawny means header and all
                                // items were saved.
                                wpis.Status = SyncStatusEnum.Poprawny;
                                this.SyncRaport_Korekty_PoprawWpis(wpis);
                            }

                        }
                        catch (Exception exe)
                        {
                            //5. rollback wraca do stanu sprzed transakcji
                            _transaction.Rollback();
                            // Rollback undoes this document's header and items only; documents
                            // committed in earlier iterations remain, and the loop continues with
                            // the next document.
                            log.Error("wstawianie dokumentow korygujacych - dokument " + dokument.NumerPelny, exe);

                            //log
                            if (raport != null)
                            {
                                // The report entry records the exception message so the failing
                                // document can be identified.
                                wpis.Status = SyncStatusEnum.Bledny;
                                wpis.Blad = exe.Message;
                                this.SyncRaport_Korekty_PoprawWpis(wpis);

                                //zwrocenie informacji o bledzie
                                wynik = F_ustawDaneBledu(exe, "wstaw dokument korygujacy");
                            }

                        }
                    }
                }
            }
            catch (BrakZapytaniaException exe)
            {
                // Raised by the statement lookup; reported without extra context text.
                wynik = F_ustawDaneBledu(exe);
            }
            //błąd bazy danych
            catch (System.Data.SqlClient.SqlException exe)
            {
                // Database errors outside a single document's transaction, such as opening the
                // connection, are reported with both statement texts.
                wynik = F_ustawDaneBledu(exe, strDokument + " lub " + strPozycjaDokumentu);
            }
            catch (Exception exe)
            {
                // Any other failure is reported with the two statement names.
                wynik = F_ustawDaneBledu(exe, nazwaDokZap + " lub " + nazwaPozZap);
            }
            finally
            {
                // con is null only if the SqlConnection constructor itself threw.
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
        }
        /*====================================
        F_PowiazanyDokumentPZ
        ====================================*/
        /// <summary>
        /// zwraca dokument PZ do wmienionego SysZewn
        /// </summary>
        /// <param name="PZidSysZewn"></param>
        /// <returns></returns>
        private DokumentMagazynowy F_PowiazanyDokumentPZ(int PZidSysZewn, out Wynik wynik)
        {
            // Returns a DokumentMagazynowy built from the first row of the SprawdzPZ statement for
            // the given external id, null when no row matches, and also null on any error with the
            // cause in wynik; callers must check wynik to tell "not found" from failure.
            wynik = new Wynik();
            wynik.RodzajBledu = Forest.Common.DB.Wynik.TypBledu.brak; //czy wystapil blad

            string nazwaProceduryPZ = "SprawdzPZ";
            SqlConnection con = null;

            DokumentMagazynowy pzDok = null;
           
            try
            {
                //open connection i transaction
                con = new SqlConnection(settings.ConnectionString);
                // No transaction is used; this is a single read.
                con.Open();

                //utworzenie komendy
                SqlCommand cSprawdzPZ = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProceduryPZ).Tresc, con);
                // As in the insert method, the command type comes from the stored definition,
                // looked up a second time by the same name.
                cSprawdzPZ.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaProceduryPZ).TypZapytania;
                //timeout
                cSprawdzPZ.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                //dodanie parametru
                cSprawdzPZ.Parameters.AddWithValue("@pzIdSysZewn", PZidSysZewn);

                //wykonanie
                SqlDataReader reader = cSprawdzPZ.ExecuteReader();

                //odczytanie
                if (reader.Read())
                {
                    // Only the first row is read; any further rows are ignored.
                    pzDok = new DokumentMagazynowy();
                    pzDok.NumerPrzychod = reader["NumerPelny"].ToString();
                    // Nr is cast straight to int, so a NULL or non-int value throws and ends in
                    // the generic catch, returning null.
                    pzDok.NrPrzychod = (int)reader["Nr"];

                    // NrRoz may be NULL in the database; it is then mapped to a null string
                    // instead of a DBNull text.
                    if (reader["NrRoz"] != DBNull.Value)
                    {
                        pzDok.NrRozPrzychod = reader["NrRoz"].ToString();
                    }
                    else
                    {
                        pzDok.NrRozPrzychod = null;
                    }

                    // The found document is marked Pominiety before it is returned.
                    pzDok.Status = DokumentMagazynowy.SyncStatusEnum.Pominiety;
                }

                
                // The return inside try still runs the finally block, so the connection is closed
                // on every path.
                return pzDok;

            }
            catch (BrakZapytaniaException exe)
            {
                wynik = F_ustawDaneBledu(exe);
                // Every catch returns null, matching the no-row case, and wynik carries the error
                // details.
                return null;
            }
            // błąd bazy danych
            catch (System.Data.SqlClient.SqlException exe)
            {
                // Database errors are reported with the statement name as context.
                wynik = F_ustawDaneBledu(exe, nazwaProceduryPZ);
                return null;
            }
            catch (Exception exe)
            {
                // Other errors get only a generic label as context.
                wynik = F_ustawDaneBledu(exe, "blad");
                return null;
            } //end catch
            finally
            {
                // Closed and disposed whether the lookup succeeded, found nothing, or failed.
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
        }

    }
}
