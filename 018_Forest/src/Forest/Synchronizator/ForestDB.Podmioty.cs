/*
 * Writes contractor records (Podmiot) from a synchronization batch into the database through named
 * queries that m_zapytaniaHandler looks up by short name. Insert, update and block each open one
 * connection and reuse one SqlCommand, clearing and refilling its parameters for each record. A
 * failure on one record is caught and logged, and the loop goes on, so one bad record does not
 * stop the rest of the batch. When a SyncRaport is passed, each record gets a report entry that
 * starts as "processing" and ends as OK or error, and raport.KontrahenciInfo carries a progress
 * text until the finally clears it. Feature assignment runs all its commands in one transaction,
 * and two private helpers scale photos to thumbnails.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Licencje;

using System.Text;
using System.Xml;

using Forest.Synchronizacja.Wspolne;
using System.Data;
using System.Drawing;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        /// <summary>
        /// Inserts each contractor with the "podmiotyWstaw" query. wynik starts as Poprawny and is
        /// replaced by F_ustawDaneBledu on failure. A failed record only changes wynik when raport
        /// is non-null, so with several failures wynik describes the last one. Setup failures such
        /// as opening the connection or looking up the query end the method through the outer
        /// catches.
        /// </summary>
        public void F_wstawPodmioty(List<Obiekty.Podmiot> listaPodmiotow, SyncRaport raport, out Common.DB.Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Poprawny;

            SqlConnection cnn = null;
            String tekstZapytania = null;
            string skrotNazwyZapytania = "podmiotyWstaw";

            int liczbaPrzetwarzanych = 0;
            int liczbaWszystkie = listaPodmiotow.Count;
            string connetionString = settings.ConnectionString;
            // The licence check runs once per call, before the loop, and its result decides for
            // every record whether the card-code parameters are sent.
            bool uprawnieniaKodKarty = DostawcaManageraLicencji.ManagerLicencji.CzyPosiadaUprawnieniaDoWersji(connetionString, NumerWersji.Id_Wersja_1_09);
            // The warning text is built in advance whether or not it will be needed. It is only
            // written into a report entry when a record has a card code and the licence is
            // missing.
            string ostrzezenieKodKarty = DostawcaManageraLicencji.ManagerLicencji.BrakUprawnienDoWersjiKomunikat(connetionString, NumerWersji.Id_Wersja_1_09, "synchronizacji kodu karty kontrahenta", true);

            try
            {

                cnn = new SqlConnection(connetionString);
                cnn.Open();

                // The query is looked up twice, once for its text and once for its command type. A
                // missing query raises BrakZapytaniaException, which the first outer catch
                // handles.
                tekstZapytania = m_zapytaniaHandler.F_zwrocZapytanie(skrotNazwyZapytania).Tresc;
                SqlCommand sqlCmd = new SqlCommand(tekstZapytania, cnn);
                sqlCmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(skrotNazwyZapytania).TypZapytania;
                sqlCmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // The same sqlCmd serves every record, so the parameter set must be rebuilt from
                // scratch on each pass.
                foreach (Podmiot pd in listaPodmiotow)
                {
                    // The entry is created before the try so the catch can always reach it. When
                    // raport is null it stays a default object and is never saved.
                    SyncRaport_Kontrahent_Wpis raportWpis = new SyncRaport_Kontrahent_Wpis();
                    try
                    {
                        liczbaPrzetwarzanych++;
                        if (raport != null)
                        {
                            raportWpis = new SyncRaport_Kontrahent_Wpis(raport.Id, pd.IdZewn, pd.Akronim, pd.Nazwa, pd.Symbol, SyncRaport_Kontrahent_Wpis.KontrahentSyncEnum.Wstawienie, SyncStatusEnum.Przetwarzanie, null);
                            SyncRaport_Kontrahent_NowyWpis(raportWpis);
                            // Progress text such as "wstawianie 3 z 10", where the counter was
                            // already incremented for the current record.
                            raport.KontrahenciInfo = "wstawianie " + liczbaPrzetwarzanych.ToString() + " z " + liczbaWszystkie.ToString();
                        }
                        // Clear is needed because AddWithValue appends. Without it the previous
                        // record's parameters would remain, and the same names would be added
                        // again.
                        sqlCmd.Parameters.Clear();

                        sqlCmd.Parameters.AddWithValue("@ulica", pd.Adres.Ulica);
                        sqlCmd.Parameters.AddWithValue("@faks", pd.Adres.Faks);
                        sqlCmd.Parameters.AddWithValue("@gmina", pd.Adres.Gmina);
                        sqlCmd.Parameters.AddWithValue("@kod", pd.Adres.Kod);
                        sqlCmd.Parameters.AddWithValue("@miejscowosc", pd.Adres.Miejscowosc);
                        sqlCmd.Parameters.AddWithValue("@nrDomu", pd.Adres.NrDomu);
                        sqlCmd.Parameters.AddWithValue("@nrLokalu", pd.Adres.NrLokalu);
                        sqlCmd.Parameters.AddWithValue("@poczta", pd.Adres.Poczta);
                        sqlCmd.Parameters.AddWithValue("@powiat", pd.Adres.Powiat);
                        sqlCmd.Parameters.AddWithValue("@skrytka", pd.Adres.Skrytka);
                        sqlCmd.Parameters.AddWithValue("@telefon", pd.Adres.Telefon);
                        // Only the voivodeship's Id is sent. An Id of 0 still gets saved, and
                        // after execution it produces a note in the report entry.
                        sqlCmd.Parameters.AddWithValue("@wojewodztwo", pd.Adres.Wojewodztwo.Id);
                        sqlCmd.Parameters.AddWithValue("@akronim", pd.Akronim);
                        sqlCmd.Parameters.AddWithValue("@aktywny", pd.Aktywny);
                        sqlCmd.Parameters.AddWithValue("@bank", pd.Bank);
                        // A null discount is sent as a typed DBNull so that SQL NULL reaches the
                        // query instead of a parameter with no value.
                        sqlCmd.Parameters.Add("@rabat", SqlDbType.Decimal).Value = pd.Rabat != null ? (object)pd.Rabat : DBNull.Value;
                        // A missing issue date follows the same rule: an explicit DateTime
                        // parameter holding DBNull.
                        if (pd.DataWydania == null)
                        {
                            sqlCmd.Parameters.Add("@dataWyd", SqlDbType.DateTime).Value = DBNull.Value;
                        }
                        else
                        {
                            sqlCmd.Parameters.AddWithValue("@dataWyd", pd.DataWydania);
                        }
                        sqlCmd.Parameters.AddWithValue("@detaliczny", pd.Detaliczny);
                        sqlCmd.Parameters.AddWithValue("@email", pd.Email);
                        sqlCmd.Parameters.AddWithValue("@nazwa", pd.Nazwa);
                        sqlCmd.Parameters.AddWithValue("@pracownik", pd.PracownikPodstawowy);
                        sqlCmd.Parameters.AddWithValue("@nip", pd.NIP);
                        sqlCmd.Parameters.AddWithValue("@nrDowodu", pd.NrDowoduOs);
                        sqlCmd.Parameters.AddWithValue("@rachBankowy", pd.NrRachBank);
                        sqlCmd.Parameters.AddWithValue("@opis", pd.Opis);
                        sqlCmd.Parameters.AddWithValue("@organWyd", pd.OrganWydajacy);
                        sqlCmd.Parameters.AddWithValue("@pesel", pd.PESEL);
                        sqlCmd.Parameters.AddWithValue("@www", pd.WWW);
                        // Negative program values are clamped, so -1 is sent as 0 and 3 stays 3.
                        if (pd.Program < 0)
                        {
                            sqlCmd.Parameters.AddWithValue("@program", 0);
                        }
                        else
                        {
                            sqlCmd.Parameters.AddWithValue("@program", pd.Program);
                        }
                        sqlCmd.Parameters.AddWithValue("@regon", pd.REGON);
                        sqlCmd.Parameters.AddWithValue("@symbol", pd.Symbol);
                        // @idZewn takes pd.Id, while the report entry above is built from
                        // pd.IdZewn.
                        sqlCmd.Parameters.AddWithValue("@idZewn", pd.Id);
                        // An output parameter for the new row's id is declared; only the insert
                        // query gets it.
                        sqlCmd.Parameters.Add("@id", SqlDbType.Int);
                        sqlCmd.Parameters["@id"].Direction = ParameterDirection.Output;
                        // The photo is sent as raw bytes. A ZdjecieObj that is not a byte[] makes
                        // the cast throw, and the record ends up in the per-record catch.
                        if (pd.ZdjecieObj == null)
                        {
                            sqlCmd.Parameters.Add("@zdjecie", SqlDbType.Image).Value = DBNull.Value;
                        }
                        else
                        {
                            sqlCmd.Parameters.Add("@zdjecie", SqlDbType.Image).Value = (byte[])pd.ZdjecieObj;
                        }
                        sqlCmd.Parameters.AddWithValue("@centrumKarty", pd.CentrumKarta);
                        sqlCmd.Parameters.AddWithValue("@centrumRaty", pd.CentrumRaty);
                        sqlCmd.Parameters.AddWithValue("@kredytKupiecki", pd.KredytKupiecki);
                        sqlCmd.Parameters.AddWithValue("@czyUproszczony", pd.CzyUproszczony);
                        // Both card parameters carry the same KodKarty value and exist only with
                        // the licence, so the named query must accept their absence.
                        if (uprawnieniaKodKarty)
                        {
                            sqlCmd.Parameters.AddWithValue("@nrkarty", pd.KodKarty);
                            sqlCmd.Parameters.AddWithValue("@kodKarty", pd.KodKarty);
                        }

                        // Runs the insert for this one record, with no transaction. Records saved
                        // before a later failure stay saved.
                        sqlCmd.ExecuteNonQuery();
                        if (raport != null)
                        {
                            raportWpis.Status = SyncStatusEnum.OK;
                            // The status stays OK in both branches; Blad here is only a note. The
                            // voivodeship note takes precedence, so a record with Id 0 and an
                            // unlicensed card code shows only the voivodeship note.
                            if (pd.Adres.Wojewodztwo.Id == 0)
                            {
                                raportWpis.Blad = "Województwo kontrahenta jest spoza podstawowego słownika.";
                            }
                            else if (!String.IsNullOrEmpty(pd.KodKarty) && !uprawnieniaKodKarty)
                            {
                                raportWpis.Blad = ostrzezenieKodKarty;
                            }
                            SyncRaport_Kontrahent_PoprawWpis(raportWpis);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The log message names the contractor by Symbol so that the failed record
                        // can be found.
                        log.Error(("wstawianie kontrahentow - kontrahent " + pd.Symbol), ex);
                        if (raport != null)
                        {
                            raportWpis.Status = SyncStatusEnum.Blad;
                            raportWpis.Blad = ex.Message;
                            SyncRaport_Kontrahent_PoprawWpis(raportWpis);
                            // The per-record error description goes into wynik only inside this
                            // raport check.
                            wynik = F_ustawDaneBledu(ex, "wstawianie kontrahetów");
                        }
                    }

                }
            }
            catch (BrakZapytaniaException exc)
            {
                // Reached when the named query does not exist, before any record is processed.
                wynik = F_ustawDaneBledu(exc);
            }
            catch (SqlException exsql)
            {
                // SQL errors outside the per-record try, such as a failed Open, are reported
                // together with the query text, which may still be null if the failure came before
                // the lookup.
                wynik = F_ustawDaneBledu(exsql, tekstZapytania);
            }
            catch (Exception ex)
            {
                // Other setup failures are reported with the query's short name.
                wynik = F_ustawDaneBledu(ex, skrotNazwyZapytania);
            }
            finally
            {
                // Clears the progress text on both success and failure so no stale "x z y" message
                // remains.
                if (raport != null) raport.KontrahenciInfo = "";
                if (cnn != null)
                {
                    cnn.Close();
                    cnn.Dispose();
                }
            }
        }

        public void F_aktualizujPodmioty(List<Podmiot> listaPodmiotow, SyncRaport raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Poprawny;

            SqlConnection cnn = null;
            String tekstZapytania = null;
            string skrotNazwyZapytania = "podmiotyAktualizuj";

            int liczbaPrzetwarzanych = 0;
            int liczbaWszystkie = listaPodmiotow.Count;
            string connetionString = settings.ConnectionString;
            // As in the insert, the card-code licence is checked once per call for the whole
            // batch.
            bool uprawnieniaKodKarty = DostawcaManageraLicencji.ManagerLicencji.CzyPosiadaUprawnieniaDoWersji(connetionString, NumerWersji.Id_Wersja_1_09);
            string ostrzezenieKodKarty = DostawcaManageraLicencji.ManagerLicencji.BrakUprawnienDoWersjiKomunikat(connetionString, NumerWersji.Id_Wersja_1_09, "synchronizacji kodu karty kontrahenta", true);

            try
            {
                cnn = new SqlConnection(connetionString);
                cnn.Open();
                tekstZapytania = m_zapytaniaHandler.F_zwrocZapytanie(skrotNazwyZapytania).Tresc;
                SqlCommand sqlCmd = new SqlCommand(tekstZapytania, cnn);
                sqlCmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(skrotNazwyZapytania).TypZapytania;
                sqlCmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                foreach (Podmiot pd in listaPodmiotow)
                {
                    SyncRaport_Kontrahent_Wpis raportWpis = new SyncRaport_Kontrahent_Wpis();
                    // Here the counter is incremented outside the try, so it advances for every
                    // record, including one whose report setup throws.
                    liczbaPrzetwarzanych++;
                    try
                    {
                        if (raport != null)
                        {
                            raportWpis = new SyncRaport_Kontrahent_Wpis(raport.Id, pd.IdZewn, pd.Akronim, pd.Nazwa, pd.Symbol, SyncRaport_Kontrahent_Wpis.KontrahentSyncEnum.Aktualizacja, SyncStatusEnum.Przetwarzanie, null);
                            SyncRaport_Kontrahent_NowyWpis(raportWpis);
                            raport.KontrahenciInfo = "aktualizacja " + liczbaPrzetwarzanych.ToString() + " z " + liczbaWszystkie.ToString();
                        }
                        sqlCmd.Parameters.Clear();

                        sqlCmd.Parameters.AddWithValue("@ulica", pd.Adres.Ulica);
                        sqlCmd.Parameters.AddWithValue("@faks", pd.Adres.Faks);
                        sqlCmd.Parameters.AddWithValue("@gmina", pd.Adres.Gmina);
                        sqlCmd.Parameters.AddWithValue("@kod", pd.Adres.Kod);
                        sqlCmd.Parameters.AddWithValue("@miejscowosc", pd.Adres.Miejscowosc);
                        sqlCmd.Parameters.AddWithValue("@nrDomu", pd.Adres.NrDomu);
                        sqlCmd.Parameters.AddWithValue("@nrLokalu", pd.Adres.NrLokalu);
                        sqlCmd.Parameters.AddWithValue("@poczta", pd.Adres.Poczta);
                        sqlCmd.Parameters.AddWithValue("@powiat", pd.Adres.Powiat);
                        sqlCmd.Parameters.AddWithValue("@skrytka", pd.Adres.Skrytka);
                        sqlCmd.Parameters.AddWithValue("@telefon", pd.Adres.Telefon);
                        // The same voivodeship Id rule applies: 0 is sent unchanged and flagged in
                        // the report afterwards.
                        sqlCmd.Parameters.AddWithValue("@wojewodztwo", pd.Adres.Wojewodztwo.Id);
                        sqlCmd.Parameters.AddWithValue("@aktywny", pd.Aktywny);
                        sqlCmd.Parameters.Add("@rabat", SqlDbType.Decimal).Value = pd.Rabat != null ? (object)pd.Rabat : DBNull.Value;
                        sqlCmd.Parameters.AddWithValue("@akronim", pd.Akronim);
                        sqlCmd.Parameters.AddWithValue("@bank", pd.Bank);
                        if (pd.DataWydania == null)
                        {
                            sqlCmd.Parameters.Add("@dataWyd", SqlDbType.DateTime).Value = DBNull.Value;
                        }
                        else
                        {
                            sqlCmd.Parameters.AddWithValue("@dataWyd", pd.DataWydania);
                        }
                        sqlCmd.Parameters.AddWithValue("@detaliczny", pd.Detaliczny);
                        sqlCmd.Parameters.AddWithValue("@email", pd.Email);
                        sqlCmd.Parameters.AddWithValue("@nazwa", pd.Nazwa);
                        sqlCmd.Parameters.AddWithValue("@pracownik", pd.PracownikPodstawowy);
                        sqlCmd.Parameters.AddWithValue("@nip", pd.NIP);
                        sqlCmd.Parameters.AddWithValue("@nrDowodu", pd.NrDowoduOs);
                        sqlCmd.Parameters.AddWithValue("@rachBankowy", pd.NrRachBank);
                        sqlCmd.Parameters.AddWithValue("@opis", pd.Opis);
                        sqlCmd.Parameters.AddWithValue("@organWyd", pd.OrganWydajacy);
                        sqlCmd.Parameters.AddWithValue("@pesel", pd.PESEL);
                        sqlCmd.Parameters.AddWithValue("@www", pd.WWW);
                        if (pd.Program < 0)
                        {
                            sqlCmd.Parameters.AddWithValue("@program", 0);
                        }
                        else
                        {
                            sqlCmd.Parameters.AddWithValue("@program", pd.Program);
                        }
                        sqlCmd.Parameters.AddWithValue("@regon", pd.REGON);
                        sqlCmd.Parameters.AddWithValue("@symbol", pd.Symbol);
                        // The external id comes from pd.Id, the same as in the insert.
                        sqlCmd.Parameters.AddWithValue("@idZewn", pd.Id);
                        if (pd.ZdjecieObj == null)
                        {
                            sqlCmd.Parameters.Add("@zdjecie", SqlDbType.Image).Value = DBNull.Value;
                        }
                        else
                        {
                            sqlCmd.Parameters.Add("@zdjecie", SqlDbType.Image).Value = (byte[])pd.ZdjecieObj;
                        }
                        sqlCmd.Parameters.AddWithValue("@centrumKarty", pd.CentrumKarta);
                        sqlCmd.Parameters.AddWithValue("@centrumRaty", pd.CentrumRaty);
                        sqlCmd.Parameters.AddWithValue("@kredytKupiecki", pd.KredytKupiecki);
                        sqlCmd.Parameters.AddWithValue("@czyUproszczony", pd.CzyUproszczony);
                        if (uprawnieniaKodKarty)
                        {
                            sqlCmd.Parameters.AddWithValue("@nrkarty", pd.KodKarty);
                            sqlCmd.Parameters.AddWithValue("@kodKarty", pd.KodKarty);
                        }

                        // Each update commits on its own. An exception here marks only this record
                        // as failed.
                        sqlCmd.ExecuteNonQuery();
                        if (raport != null)
                        {
                            {
                                raportWpis.Status = SyncStatusEnum.OK;
                                if (pd.Adres.Wojewodztwo.Id == 0)
                                {
                                    raportWpis.Blad = "Województwo kontrahenta jest spoza podstawowego słownika.";
                                }
                                else if (!String.IsNullOrEmpty(pd.KodKarty) && !uprawnieniaKodKarty)
                                {
                                    raportWpis.Blad = ostrzezenieKodKarty;
                                }
                                SyncRaport_Kontrahent_PoprawWpis(raportWpis);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failure is logged per record, and the loop goes on to the next
                        // contractor.
                        log.Error(("aktualizacja kontrahentow - kontrahent " + pd.Symbol), ex);
                        if (raport != null)
                        {
                            raportWpis.Status = SyncStatusEnum.Blad;
                            raportWpis.Blad = ex.Message;
                            SyncRaport_Kontrahent_PoprawWpis(raportWpis);
                            // As in the insert, wynik is overwritten on each failed record only
                            // when a report is present.
                            wynik = F_ustawDaneBledu(ex, "aktualizacja kontrahentów");
                        }
                    }
                }
            }
            catch (BrakZapytaniaException exc)
            {
                wynik = F_ustawDaneBledu(exc);
            }
            catch (SqlException exsql)
            {
                wynik = F_ustawDaneBledu(exsql, tekstZapytania);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, skrotNazwyZapytania);
            }
            finally
            {
                // Progress text is cleared whatever the outcome.
                if (raport != null) raport.KontrahenciInfo = "";
                if (cnn != null)
                {
                    cnn.Close();
                    cnn.Dispose();
                }
            }
        }
        /// <summary>
        /// Blocks contractors with "PodmiotyZablokuj", identifying each one only by its Symbol. The
        /// per-record report and error handling match the insert and update, with a Blokada entry
        /// kind and no extra notes on success.
        /// </summary>
        public void F_zablokujPodmioty(List<Podmiot> listaPodmiotow, SyncRaport raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Poprawny;

            SqlConnection cnn = null;
            String tekstZapytania = null;
            string skrotNazwyZapytania = "PodmiotyZablokuj";

            int liczbaPrzetwarzanych = 0;
            int liczbaWszystkie = listaPodmiotow.Count;
            try
            {
                // The connection string is read directly here, since no licence check needs it.
                cnn = new SqlConnection(settings.ConnectionString);
                cnn.Open();
                tekstZapytania = m_zapytaniaHandler.F_zwrocZapytanie(skrotNazwyZapytania).Tresc;
                SqlCommand sqlCmd = new SqlCommand(tekstZapytania, cnn);
                sqlCmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(skrotNazwyZapytania).TypZapytania;
                sqlCmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;


                foreach (Podmiot pd in listaPodmiotow)
                {
                    liczbaPrzetwarzanych++;
                    SyncRaport_Kontrahent_Wpis raportWpis = new SyncRaport_Kontrahent_Wpis();
                    try
                    {
                        if (raport != null)
                        {
                            raportWpis = new SyncRaport_Kontrahent_Wpis(raport.Id, pd.IdZewn, pd.Akronim, pd.Nazwa, pd.Symbol, SyncRaport_Kontrahent_Wpis.KontrahentSyncEnum.Blokada, SyncStatusEnum.Przetwarzanie, null);
                            SyncRaport_Kontrahent_NowyWpis(raportWpis);
                            raport.KontrahenciInfo = "blokowanie " + liczbaPrzetwarzanych.ToString() + " z " + liczbaWszystkie.ToString();
                        }
                        // Clear matters even with a single parameter. Without it the second record
                        // would add a second @symbol.
                        sqlCmd.Parameters.Clear();
                        // Only Symbol reaches the query, so records with the same Symbol are
                        // treated alike.
                        sqlCmd.Parameters.AddWithValue("@symbol", pd.Symbol);
                        sqlCmd.ExecuteNonQuery();
                        if (raport != null)
                        { raportWpis.Status = SyncStatusEnum.OK; SyncRaport_Kontrahent_PoprawWpis(raportWpis); }
                    }
                    catch (Exception ex)
                    {
                        log.Error(("blokowanie kontrahentow - kontrahent " + pd.Symbol), ex);
                        if (raport != null)
                        {
                            raportWpis.Status = SyncStatusEnum.Blad; raportWpis.Blad = ex.Message; SyncRaport_Kontrahent_PoprawWpis(raportWpis);
                            // A record's failure reaches wynik only when a report is present, as
                            // in the other two methods.
                            wynik = F_ustawDaneBledu(ex, "blokowanie kontrahentów");
                        }
                    }
                }
            }
            catch (BrakZapytaniaException exc)
            {
                wynik = F_ustawDaneBledu(exc);
            }
            catch (SqlException exsql)
            {
                wynik = F_ustawDaneBledu(exsql, tekstZapytania);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, skrotNazwyZapytania);
            }
            finally
            {
                if (raport != null) raport.KontrahenciInfo = "";
                if (cnn != null)
                {
                    cnn.Close();
                    cnn.Dispose();
                }
            }
        }

        /// <summary>
        /// Assigns feature ids to contractors. Each dictionary key is a contractor id, and its list
        /// becomes one XML parameter, so each key produces one command execution. Unlike the
        /// methods above, all executions share one transaction: any exception rolls the whole batch
        /// back, and wynik describes that single error.
        /// </summary>
        public void F_przypiszCechyPodmiotom(Dictionary<int, List<int>> slownikPodmiotCecha, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Poprawny;

            SqlConnection cnn = null;
            String tekstZapytania = null;
            string skrotNazwyZapytania = "PdCechaWstaw";
            // Declared outside the try so that every catch can roll back. It stays null if the
            // failure comes before BeginTransaction, and that case is guarded.
            SqlTransaction transakcja = null;
            try
            {
                cnn = new SqlConnection(settings.ConnectionString);
                cnn.Open();
                tekstZapytania = m_zapytaniaHandler.F_zwrocZapytanie(skrotNazwyZapytania).Tresc;
                // The transaction starts after the query lookup, so a missing query fails before
                // any transaction exists.
                transakcja = cnn.BeginTransaction();
                SqlCommand sqlCmd = new SqlCommand(tekstZapytania, cnn, transakcja);
                sqlCmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(skrotNazwyZapytania).TypZapytania;
                sqlCmd.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // For key 12 with features [3, 7], the XML sent is a PodmiotCecha root holding two
                // elem children with cecha="3" and cecha="7". An empty list gives an empty root.
                foreach (KeyValuePair<int, List<int>> wpis in slownikPodmiotCecha)
                {
                    sqlCmd.Parameters.Clear();

                    StringBuilder sb = new StringBuilder();
                    // An XmlWriter over a StringBuilder writes its declaration with a UTF-16
                    // encoding, which fits the NVarChar parameter below.
                    XmlWriter writer = XmlWriter.Create(sb);
                    //Start of document
                    writer.WriteStartDocument();
                    //Start Node
                    writer.WriteStartElement("PodmiotCecha");
                    //Start Sub Node
                    foreach (int cecha in wpis.Value)
                    {
                        writer.WriteStartElement("elem");
                        // Feature ids are written as their decimal strings, the only data in each
                        // element.
                        writer.WriteAttributeString("cecha", cecha.ToString());
                        writer.WriteEndElement();
                    }
                    //End Root Node
                    writer.WriteEndElement();

                    //End of Document and document is ready
                    writer.Flush();
                    // Close must come before sb.ToString(); otherwise buffered output may be
                    // missing from the string.
                    writer.Close();

                    sqlCmd.Parameters.AddWithValue("@podmiotId", wpis.Key);
                    // The XML parameter is declared as NVarChar with a size of 4000 characters, so
                    // long feature lists run into that size.
                    sqlCmd.Parameters.Add("@XML", SqlDbType.NVarChar, 4000);
                    sqlCmd.Parameters["@XML"].Value = sb.ToString();

                    sqlCmd.ExecuteNonQuery();
                }
                // Commits only after every key has executed, so the assignments are all or
                // nothing.
                transakcja.Commit();
            }
            catch (BrakZapytaniaException exc)
            {
                // Each catch rolls back before recording the error, so no partial assignment stays
                // in the database.
                if (transakcja != null) transakcja.Rollback();
                wynik = F_ustawDaneBledu(exc);
            }
            catch (SqlException exsql)
            {
                if (transakcja != null) transakcja.Rollback();
                wynik = F_ustawDaneBledu(exsql, tekstZapytania);
            }
            catch (Exception ex)
            {
                if (transakcja != null) transakcja.Rollback();
                wynik = F_ustawDaneBledu(ex, skrotNazwyZapytania);
            }
            finally
            {
                if (cnn != null)
                {
                    cnn.Close();
                    cnn.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns an aspect-preserving thumbnail that fits an 80-pixel box. An image with either
        /// side under 80 is returned as the same instance, uncopied, so the caller must tell which
        /// case it got before disposing. Otherwise a new Bitmap owned by the caller is returned.
        /// </summary>
        private Image F_skalujMiniature(Image imgPhoto)
        {
            #region formatowanie
            int sourceWidth = imgPhoto.Width;
            int sourceHeight = imgPhoto.Height;

            // 80 is both the box size and the lower limit checked next.
            int destWidth = 80;


            // For example, 120x60 returns the original because 60 < 80, even though 120 is larger.
            if ((sourceWidth < destWidth) || (sourceHeight < destWidth))
                return imgPhoto;

            //Consider vertical pics
            int destHeight = 80;
            // The longer side becomes 80 and the shorter is scaled by the ratio, truncated. For
            // 400x200 this gives destWidth 80 and destHeight (int)(80 * 0.5) = 40.
            if (sourceWidth > sourceHeight)
            {
                destWidth = destHeight;
                destHeight = (int)(destHeight * ((float)sourceHeight / (float)sourceWidth));
            }
            else
            {
                destHeight = destWidth;
                // For a portrait 200x400, destHeight stays 80 and destWidth becomes (int)(80 *
                // 0.5) = 40.
                destWidth = (int)(destWidth * ((float)sourceWidth / (float)sourceHeight));
            }
            #endregion
            int sourceX = 0, sourceY = 0, destX = 0, destY = 0;
            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            // Each ratio compares the box to the source. Because one box side was truncated, the
            // smaller ratio decides so that the drawing fits inside the bitmap.
            nPercentW = ((float)destWidth / (float)sourceWidth);
            nPercentH = ((float)destHeight / (float)sourceHeight);
            // For 300x200: box 80x53, nPercentW 80/300 ≈ 0.2667, nPercentH 53/200 = 0.265. The
            // height ratio wins, and destX = (80 - 79.5) / 2 rounds to 0.
            if (nPercentH < nPercentW)
            {
                nPercent = nPercentH;
                // Convert.ToInt16 rounds the centring offset to the nearest whole pixel, unlike
                // the (int) casts, which truncate.
                destX = System.Convert.ToInt16((destWidth - (sourceWidth * nPercent)) / 2);
            }
            else
            {
                nPercent = nPercentW;
                destY = System.Convert.ToInt16((destHeight - (sourceHeight * nPercent)) / 2);
            }

            // Continuing 300x200: drawWidth (int)(300 * 0.265) = 79 and drawHeight 53, so the
            // drawing can fall one pixel short of the 80-pixel box.
            int drawWidth = (int)(sourceWidth * nPercent);
            int drawHeight = (int)(sourceHeight * nPercent);

            // The bitmap has exactly the box size and a 24-bit RGB format, whatever format the
            // source had.
            Bitmap bmPhoto = new Bitmap(destWidth, destHeight,
                          System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            // Copying the source DPI keeps the thumbnail's physical size metadata consistent with
            // the original.
            bmPhoto.SetResolution(imgPhoto.HorizontalResolution,
                             imgPhoto.VerticalResolution);
            Graphics grPhoto = Graphics.FromImage(bmPhoto);
            grPhoto.Clear(Color.Transparent);
            grPhoto.InterpolationMode =
                System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            grPhoto.DrawImage(imgPhoto,
                new Rectangle(destX, destY, drawWidth, drawHeight),
                new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight),
                GraphicsUnit.Pixel);

            // The Graphics object is disposed here. The source image is not, because the caller
            // still owns it.
            grPhoto.Dispose();
            return bmPhoto;
        }
        /// <summary>
        /// Decodes a photo from a byte array and re-encodes a thumbnail that fits a 100-pixel box,
        /// in the source's own format. It returns the same array when either side is under 100, and
        /// null when decoding or saving fails, including a null or non-byte[] argument, since the
        /// constructor or cast then throws inside the first try.
        /// </summary>
        private byte[] F_skalujMiniatureByte(Object obiekt)
        {
            System.IO.MemoryStream ms = null;
            Image image = null;
            #region pobieranie Image
            try
            {
                // The stream is closed in the finally only when decoding fails; a decoded image
                // keeps reading from it.
                ms = new System.IO.MemoryStream((byte[])obiekt, true);
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                // Image.FromStream throws for bytes that are not a decodable image; that case is
                // logged and returns null.
                image = Image.FromStream(ms);
            }
            catch (Exception ex)
            {
                // Returning null here lets callers tell an undecodable photo apart from one left
                // unchanged.
                log.Error("skalowanie miniatury ", ex);
                return null;
            }
            finally
            {
                if (ms != null && image == null)
                    ms.Close();
            }
            #endregion

            #region formatowanie
            // From here on, image is known to be non-null, because every decoding failure returned
            // above.
            int sourceWidth = image.Width;
            int sourceHeight = image.Height;

            int destWidth = 100;


            // Returns the caller's own array, not a copy. The decoded image and its stream are not
            // disposed on this path.
            if ((sourceWidth < destWidth) || (sourceHeight < destWidth))
                return (byte[])obiekt;

            //Consider vertical pics
            int destHeight;
            // Unlike the 80-pixel helper, the landscape branch keeps destWidth at 100 and scales
            // only the height. For 1000x500 the box is 100x50.
            if (sourceWidth > sourceHeight)
            {
                destHeight = (int)(destWidth * ((float)sourceHeight / (float)sourceWidth));
            }
            else
            {
                destHeight = destWidth;
                // For a portrait 500x1000, the box becomes 50x100.
                destWidth = (int)(destWidth * ((float)sourceWidth / (float)sourceHeight));
            }
            #endregion

            #region Skalowanie
            int sourceX = 0, sourceY = 0, destX = 0, destY = 0;
            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)destWidth / (float)sourceWidth);
            nPercentH = ((float)destHeight / (float)sourceHeight);
            // For 1000x500 both ratios are 0.1, so the else branch runs with destY 0 and the
            // drawing fills the 100x50 bitmap.
            if (nPercentH < nPercentW)
            {
                nPercent = nPercentH;
                destX = System.Convert.ToInt16((destWidth - (sourceWidth * nPercent)) / 2);
            }
            else
            {
                nPercent = nPercentW;
                destY = System.Convert.ToInt16((destHeight - (sourceHeight * nPercent)) / 2);
            }

            int drawWidth = (int)(sourceWidth * nPercent);
            int drawHeight = (int)(sourceHeight * nPercent);

            // As in F_skalujMiniature, the bitmap is 24-bit RGB at the box size, with the source's
            // resolution copied below.
            Bitmap bmPhoto = new Bitmap(destWidth, destHeight,
                          System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            bmPhoto.SetResolution(image.HorizontalResolution,
                             image.VerticalResolution);
            Graphics grPhoto = Graphics.FromImage(bmPhoto);
            grPhoto.Clear(Color.Transparent);
            grPhoto.InterpolationMode =
                System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            grPhoto.DrawImage(image,
                new Rectangle(destX, destY, drawWidth, drawHeight),
                new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight),
                GraphicsUnit.Pixel);
            #endregion

            try
            {
                ms = new System.IO.MemoryStream();
                // Saving with the source's RawFormat keeps the encoding, so a JPEG comes back as a
                // JPEG. A format the encoder cannot write throws, which is caught here.
                bmPhoto.Save(ms, image.RawFormat);
                // ToArray copies the buffer, so the returned bytes stay valid after the stream is
                // disposed in the finally.
                return ms.ToArray();
            }
            catch (Exception ex)
            {
                log.Error("skalowanie miniatury", ex);
                // A failed save is logged and returns null, the same as a failed decode.
                return null;
            }
            finally
            {
                // The finally runs after the return value has been taken, so disposing the
                // graphics, image, bitmap and stream does not affect the returned array.
                if (grPhoto != null)
                    grPhoto.Dispose();
                if (image != null)
                    image.Dispose();
                if (bmPhoto != null)
                    bmPhoto.Dispose();
                if (ms != null)
                {
                    ms.Dispose();
                    ms.Close();
                }
            }
        }
    }
}
