/*
 * Writes synchronised data to the SQL Server database through queries fetched by name from
 * m_zapytaniaHandler: stock rows of other warehouses and their date stamps, stock removals, users
 * with their permissions, blocking of users, podmiotGlowny data and addresses. Every public method
 * opens its own SqlConnection from settings.ConnectionString, runs its commands and closes it in a
 * finally block, so no connection is shared between calls. Each returns an out Wynik that starts
 * as BrakBledu and is replaced by F_ustawDaneBledu only when an exception reaches the outer catch
 * blocks. In the list methods a failing item is logged, and for users also recorded in the sync
 * report, and the loop goes on. Both stock-writing methods call wstawDateStanyInnychMagazynow
 * after their loop, and its result becomes theirs.
 */
using Forest.Common.DB;
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        #region Stany innych magazynow można wstawic lub update'owac

        /// <summary>
        /// Wysłanie listy stanów innych magazynów do bazy
        /// </summary>
        /// <param name="magazyny">Magazyny, dla których zapisywana jest data stanów</param>
        /// <param name="listaStanowMagazynow">Lista stanów (towar, magazyn, ilość)</param>
        /// <param name="raport">Raport z synchronizacji</param>
        /// <param name="wynik">Wynik</param>
        public void F_wstawStanyInnychMagazynow(List<Forest.Obiekty.Magazyn> magazyny, List<Tuple<int, int, decimal>> listaStanowMagazynow, Forest.Synchronizacja.Wspolne.SyncRaport raport, out Wynik wynik)
        {
            // wynik is replaced only by the outer catch blocks. A row whose command throws inside
            // the loop is logged and skipped, so wynik can still say BrakBledu when some stock
            // rows were not saved.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // Declared outside the try so that the finally block can reach it whichever step
            // fails.
            SqlConnection m_connection = null;
            // zapytanie and nazwaZapytania keep the last query text and name fetched, so the outer
            // catch blocks can hand them to F_ustawDaneBledu. Both are still null if opening the
            // connection fails.
            string zapytanie = null;
            string nazwaZapytania = null;

            try
            {
                // One connection is opened for the whole list and every command in the loop runs
                // on it.
                m_connection = new SqlConnection(settings.ConnectionString);
                m_connection.Open();

                // Each tuple is read as (goods id, warehouse id, quantity): Item1 goes to
                // @idTowaru and Item2 to @idMagazynu. For example, (15, 3, 7.5m) sends quantity
                // 7.5 for goods 15 in warehouse 3. An empty list sends nothing, but the date step
                // after the try still runs.
                foreach (Tuple<int, int, decimal> stanMagazynu in listaStanowMagazynow)
                {
                    nazwaZapytania = "ZapiszStanTowaru";
                    // This lookup sits outside the inner try. A BrakZapytaniaException here
                    // therefore stops the whole loop and reaches the outer catch. Rows sent before
                    // that point stay written.
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                    // A new command is built for each row from the same named query, and the
                    // lookup runs twice per row to read the text and the command type.
                    SqlCommand m_cmd = new SqlCommand(zapytanie, m_connection);
                    m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                    m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
                    try
                    {
                        m_cmd.Parameters.Clear();
                        m_cmd.Parameters.AddWithValue("@idMagazynu", stanMagazynu.Item2);
                        m_cmd.Parameters.AddWithValue("@idTowaru", stanMagazynu.Item1);
                        m_cmd.Parameters.AddWithValue("@ilosc", stanMagazynu.Item3);
                        // Any exception from this call, SqlException included, is caught by the
                        // inner catch. The outer SqlException handler only sees failures outside
                        // this block, such as opening the connection.
                        m_cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        // The log entry is the only trace of a failed row. The loop moves on to
                        // the next tuple and wynik is left as it was.
                        log.Error("wstawianie stanów", e);
                    }
                }
            }
            catch (BrakZapytaniaException e)
            {
                // Caught before the broader handlers; F_ustawDaneBledu receives only the exception
                // here, without query text or name.
                wynik = F_ustawDaneBledu(e);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                // F_ustawDaneBledu receives the query text fetched last, or null if the failure
                // came from opening the connection.
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (Exception e)
            {
                // Any other exception is passed with the query name rather than its text.
                wynik = F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                // m_connection stays null if constructing it threw, for example on a malformed
                // connection string, so only a created connection is closed and disposed.
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection.Dispose();
                }
            }

            // Runs only when the stock loop reported no error, so such an error reaches the
            // caller. Otherwise the out parameter carries the outcome of stamping the dates.
            if (wynik.RodzajBledu == Wynik.TypBledu.BrakBledu)
                wstawDateStanyInnychMagazynow(magazyny, out wynik);
        }
        #region Stany innych magazynów można wstawic lub update'owac

        /// <summary>
        /// Aktualizacja listy stanów innych magazynów w bazie
        /// </summary>
        /// <param name="magazyny">Magazyny, dla których zapisywana jest data stanów</param>
        /// <param name="listaStanowMagazynow">Lista stanów (towar, magazyn, ilość)</param>
        /// <param name="raport">Raport z synchronizacji</param>
        /// <param name="wynik">Wynik</param>
        public void F_aktualizujStanyInnychMagazynow(List<Forest.Obiekty.Magazyn> magazyny, List<Tuple<int, int, decimal>> listaStanowMagazynow, Forest.Synchronizacja.Wspolne.SyncRaport raport, out Wynik wynik)
        {
            // The steps match F_wstawStanyInnychMagazynow, with the ZaktualizujStanTowaru query
            // and its own log text; the tuple layout and the rule that failed rows are only logged
            // are the same.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            SqlConnection m_connection = null;
            string zapytanie = null;
            string nazwaZapytania = null;

            try
            {
                m_connection = new SqlConnection(settings.ConnectionString);
                m_connection.Open();

                // An empty list still leads to the date step below, so every warehouse in magazyny
                // is stamped even when no stock row was sent.
                foreach (Tuple<int, int, decimal> stanMagazynu in listaStanowMagazynow)
                {
                    nazwaZapytania = "ZaktualizujStanTowaru";
                    // The lookup is outside the inner try, so a missing ZaktualizujStanTowaru
                    // query ends the loop here and sets wynik through the outer catch.
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                    SqlCommand m_cmd = new SqlCommand(zapytanie, m_connection);
                    m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                    m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
                    try
                    {
                        m_cmd.Parameters.Clear();
                        m_cmd.Parameters.AddWithValue("@idMagazynu", stanMagazynu.Item2);
                        m_cmd.Parameters.AddWithValue("@idTowaru", stanMagazynu.Item1);
                        m_cmd.Parameters.AddWithValue("@ilosc", stanMagazynu.Item3);
                        // Failures of this call stay inside the loop: they are logged below and
                        // the next tuple is processed.
                        m_cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        log.Error("aktualizacja stanów", e);
                    }
                }
            }
            catch (BrakZapytaniaException e)
            {
                wynik = F_ustawDaneBledu(e);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                // Reached only for SQL errors outside the inner try, such as opening the
                // connection; zapytanie may then still be null.
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                // The connection is released here before the date step, which opens a connection
                // of its own.
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection.Dispose();
                }
            }

            // The date step runs only when the update loop above reported no error, so such an
            // error is kept in wynik. Every warehouse in magazyny gets a new date
            // even if some of its rows failed.
            if (wynik.RodzajBledu == Wynik.TypBledu.BrakBledu)
                wstawDateStanyInnychMagazynow(magazyny, out wynik);
        }
        #endregion

        /// <summary>
        /// Stamps each warehouse in magazyny with the current local time through the
        /// DodajDatyStanow query. Both stock methods call it only when their own loop ended without
        /// an outer error, and its wynik replaces theirs.
        /// </summary>
        private void wstawDateStanyInnychMagazynow(List<Forest.Obiekty.Magazyn> magazyny, out Wynik wynik)
        {
            // A fresh Wynik is created here, so an outer failure in this method is the only thing
            // that changes the result the stock methods return.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            SqlConnection m_connection = null;
            string zapytanie = null;
            string nazwaZapytania = null;

            try
            {
                m_connection = new SqlConnection(settings.ConnectionString);
                m_connection.Open();

                // An empty magazyny list sends nothing and leaves wynik as BrakBledu.
                foreach (Forest.Obiekty.Magazyn magazyn in magazyny)
                {
                    nazwaZapytania = "DodajDatyStanow";
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                    SqlCommand m_cmd = new SqlCommand(zapytanie, m_connection);
                    m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                    m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
                    try
                    {
                        // DateTime.Now is read again for each warehouse, so stamps from one call
                        // can differ slightly. They are in the machine's local time zone.
                        DateTime dataWyslania = DateTime.Now;
                        m_cmd.Parameters.Clear();
                        m_cmd.Parameters.AddWithValue("@idMagazynu", magazyn.Id);
                        m_cmd.Parameters.AddWithValue("@data", dataWyslania);
                        m_cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        // A warehouse whose command fails is only logged; the others still get
                        // their date, and wynik stays BrakBledu.
                        log.Error("wstawianie dat stanów", e);
                    }
                }
            }
            catch (BrakZapytaniaException e)
            {
                wynik = F_ustawDaneBledu(e);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                // As in the other methods, only failures outside the inner try arrive here, with
                // the last query text fetched.
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection.Dispose();
                }
            }
        }
        #endregion

        #region Usuwanie stanów towarów z innych magazynów
        /// <summary>
        /// Usuwa stany towarów z innych magazynów
        /// </summary>
        /// <param name="listaStanowMagazynow">Lista stanów (towar, magazyn, ilość) do usunięcia</param>
        /// <param name="raport">Raport synchronizacji</param>
        /// <param name="wynik">Wynik operacji</param>
        public void F_usunStanyInnychMagazynow(List<Tuple<int, int, decimal>> listaStanowMagazynow, Forest.Synchronizacja.Wspolne.SyncRaport raport, out Wynik wynik)
        {
            // Unlike the two methods above, no date step follows, so wynik reflects only failures
            // that reach the outer catch blocks.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            SqlConnection m_connection = null;
            string zapytanie = null;
            string nazwaZapytania = null;

            try
            {
                m_connection = new SqlConnection(settings.ConnectionString);
                m_connection.Open();

                // Only Item1 (goods id) and Item2 (warehouse id) are sent, and Item3 is never
                // read. For example, (15, 3, 0m) and (15, 3, 9m) send the same parameters.
                foreach (Tuple<int, int, decimal> stanMagazynu in listaStanowMagazynow)
                {
                    nazwaZapytania = "UsunStanTowaru";
                    // A missing UsunStanTowaru query stops the loop, because the lookup runs
                    // before the inner try.
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                    SqlCommand m_cmd = new SqlCommand(zapytanie, m_connection);
                    m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                    m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
                    try
                    {
                        m_cmd.Parameters.Clear();
                        m_cmd.Parameters.AddWithValue("@idMagazynu", stanMagazynu.Item2);
                        m_cmd.Parameters.AddWithValue("@idTowaru", stanMagazynu.Item1);
                        // A failed command is logged below and the loop continues with the next
                        // tuple.
                        m_cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        log.Error("usuwanie stanów", e);
                    }
                }
            }
            catch (BrakZapytaniaException e)
            {
                wynik = F_ustawDaneBledu(e);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (Exception e)
            {
                // nazwaZapytania is UsunStanTowaru once the loop has started, and null if the
                // failure came before it.
                wynik = F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection.Dispose();
                }
            }
        }
        #endregion

        #region Wstawianie użytkowników
        /// <summary>
        /// Sends each user with UzytkownicyWstaw, then replaces that user's permissions by clearing
        /// them and inserting every entry of Uprawnienia.UprawnieniaSystemHandlowy. When raport is
        /// given, each user gets a report entry that starts as WTrakcie and ends as Ok or Blad.
        /// </summary>
        public void F_wstawUzytkownikow(List<Forest.Obiekty.Uzytkownik> listaUzytkownikow, Forest.Synchronizacja.Wspolne.SyncRaport raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            SqlConnection m_connection = null;
            string zapytanie = null;
            // nazwaZapytania changes three times per user, so the outer catch sees the name of the
            // query fetched most recently.
            string nazwaZapytania = null;

            try
            {
                m_connection = new SqlConnection(settings.ConnectionString);
                m_connection.Open();

                foreach (Forest.Obiekty.Uzytkownik uzytkownik in listaUzytkownikow)
                {
                    nazwaZapytania = "UzytkownicyWstaw";
                    // Fetched outside the inner try, so a missing UzytkownicyWstaw query stops the
                    // whole list. A missing permission query further down is caught per user
                    // instead.
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                    SqlCommand m_cmd = new SqlCommand(zapytanie, m_connection);
                    m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                    m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
					// A placeholder, so the inner catch always has an entry object. It is replaced
					// and sent to the report only when raport is not null.
					Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis raportWpis = new Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis();

                    try
                    {
                        if (raport != null)
                        { 
                            // The entry is recorded as WTrakcie before any SQL runs. A user whose
                            // commands then throw is therefore left in the report as Blad rather
                            // than missing from it.
                            raportWpis = new Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis(raport.Id, uzytkownik.Id, uzytkownik.ImieNazwisko, Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis.UzytkownikSyncEnum.PobieranieWSTAW, Forest.Synchronizacja.Wspolne.SyncStatusEnum.WTrakcie,null);
                            SyncRaport_Uzytkownik_NowyWpis(raportWpis);
                        }

                        m_cmd.Parameters.Clear();
                        // @id and @idZewn both take uzytkownik.Id, so the same number goes into
                        // both parameters.
                        m_cmd.Parameters.AddWithValue("@id", uzytkownik.Id);
                         m_cmd.Parameters.AddWithValue("@idZewn", uzytkownik.Id);
                          m_cmd.Parameters.AddWithValue("@identyfikator", uzytkownik.Identyfikator);
                        m_cmd.Parameters.AddWithValue("@imie", uzytkownik.Imie);
                        m_cmd.Parameters.AddWithValue("@nazwisko", uzytkownik.Nazwisko);
                        // A user sent by this method always gets status 0;
                        // F_aktualizujUzytkownikow sends uzytkownik.Status instead.
                        m_cmd.Parameters.AddWithValue("@status", 0);
                       
                        m_cmd.Parameters.AddWithValue("@haslo", uzytkownik.HasloZewnetrzne);
                         m_cmd.Parameters.AddWithValue("@haslofst", uzytkownik.Haslo);
                        // DomyslnaKasa may be null. DBNull.Value is used in that case because
                        // SqlClient does not send a plain null Value as SQL NULL.
                        if (uzytkownik.DomyslnaKasa != null)
                        {
                            m_cmd.Parameters.AddWithValue("@idKasy", uzytkownik.DomyslnaKasa.IdKasy);
                        }
                        else
                        {
                            m_cmd.Parameters.AddWithValue("@idKasy", DBNull.Value);
                        }

                        m_cmd.ExecuteNonQuery();

                        //Usunięcie uprawnień
                        nazwaZapytania = "UzytkownicyWyczyscUprawnienia";
                        // Clearing runs before inserting, so the stored permissions end up equal
                        // to the user's list. No transaction spans these commands: if a later
                        // insert throws, the user row and the cleared or partly inserted
                        // permissions stay as written, and the entry is marked Blad.
                        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                        m_cmd = new SqlCommand(zapytanie, m_connection);
                        m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                        m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
                        m_cmd.Parameters.AddWithValue("@uzytkownikId", uzytkownik.Id);
                        m_cmd.ExecuteNonQuery();
                        //Wstawienie uprawnień
                        nazwaZapytania = "UzytkownicyWstawUprawnienie";
                        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                        m_cmd = new SqlCommand(zapytanie, m_connection);
                        m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                        m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
                        m_cmd.Parameters.AddWithValue("@uzytkownikId", uzytkownik.Id);
                        // @uprawnienieId is added once with type Int, and only its Value changes
                        // per permission, so one command serves the whole list. An empty list
                        // leaves the user with no permissions after the clear above.
                        m_cmd.Parameters.Add("@uprawnienieId", System.Data.SqlDbType.Int);
                        foreach (Forest.Obiekty.UprawnienieSystemHandlowy u in uzytkownik.Uprawnienia.UprawnieniaSystemHandlowy)
                        {
                            m_cmd.Parameters["@uprawnienieId"].Value = u.Id;
                            m_cmd.ExecuteNonQuery();
                        }

                        if (raport != null)
                        {
                            // Ok is set only after the user row, the clear and every permission
                            // insert have succeeded.
                            raportWpis.Status = Forest.Synchronizacja.Wspolne.SyncStatusEnum.Ok;
                            SyncRaport_Uzytkownik_PoprawWpis(raportWpis);
                        }
                    }
                    catch (Exception e)
                    {
                        // The failure is logged with the user's name and, when raport is given,
                        // its message is stored in the entry. The loop then moves on, and wynik is
                        // not changed by a per-user failure.
                        log.Error("wstawianie uzytkownikow - uzytkownik " + uzytkownik.ImieNazwisko, e);
                        if (raport != null)
                        {
                            raportWpis.Status = Forest.Synchronizacja.Wspolne.SyncStatusEnum.Blad;
                            raportWpis.Blad = e.Message;
                            SyncRaport_Uzytkownik_PoprawWpis(raportWpis);
                        }
                    }
                }
            }
            catch (BrakZapytaniaException e)
            {
                wynik = F_ustawDaneBledu(e);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                // SQL errors from the per-user commands are caught inside the loop, so this
                // handler sees only failures outside the inner try, such as opening the
                // connection.
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection.Dispose();
                }
            }
        }

        public void F_aktualizujUzytkownikow(List<Forest.Obiekty.Uzytkownik> listaUzytkownikow, Forest.Synchronizacja.Wspolne.SyncRaport raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            SqlConnection m_connection = null;
            string zapytanie = null;
            string nazwaZapytania = null;

            try
            {
                m_connection = new SqlConnection(settings.ConnectionString);
                m_connection.Open();

                foreach (Forest.Obiekty.Uzytkownik uzytkownik in listaUzytkownikow)
                {
                    nazwaZapytania = "Uzytkownicyaktualizacja";
                    // A missing Uzytkownicyaktualizacja query stops the loop for all remaining
                    // users, because this lookup is outside the inner try.
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                    SqlCommand m_cmd = new SqlCommand(zapytanie, m_connection);
                    m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                    m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
					Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis raportWpis = new Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis();

                    try
                    {
                        if (raport != null)
                        {
                            raportWpis = new Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis(raport.Id, uzytkownik.Id, uzytkownik.ImieNazwisko, Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis.UzytkownikSyncEnum.PobieranieAKTUALIZACJA, Forest.Synchronizacja.Wspolne.SyncStatusEnum.WTrakcie, null);
                            SyncRaport_Uzytkownik_NowyWpis(raportWpis);
                        }

                        m_cmd.Parameters.Clear();
                        m_cmd.Parameters.AddWithValue("@id", uzytkownik.Id);
                        m_cmd.Parameters.AddWithValue("@identyfikator", uzytkownik.Identyfikator);
                        m_cmd.Parameters.AddWithValue("@imie", uzytkownik.Imie);
                        m_cmd.Parameters.AddWithValue("@nazwisko", uzytkownik.Nazwisko);
                        m_cmd.Parameters.AddWithValue("@status", uzytkownik.Status);

                        m_cmd.Parameters.AddWithValue("@haslo", uzytkownik.HasloZewnetrzne);
						  m_cmd.Parameters.AddWithValue("@haslofst", uzytkownik.Haslo);
                        // Without DomyslnaKasa, @idKasy is sent as DBNull.Value, as on insertion.
                        if (uzytkownik.DomyslnaKasa != null)
                        {
                            m_cmd.Parameters.AddWithValue("@idKasy", uzytkownik.DomyslnaKasa.IdKasy);
                        }
                        else
                        {
                            m_cmd.Parameters.AddWithValue("@idKasy", DBNull.Value);
                        }

                        m_cmd.ExecuteNonQuery();

                        //Usunięcie uprawnień
                        nazwaZapytania = "UzytkownicyWyczyscUprawnienia";
                        // Permissions are replaced as on insertion: cleared first, then one insert
                        // per entry of UprawnieniaSystemHandlowy.
                        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                        m_cmd = new SqlCommand(zapytanie, m_connection);
                        m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                        m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
                        m_cmd.Parameters.AddWithValue("@uzytkownikId", uzytkownik.Id);
                        m_cmd.ExecuteNonQuery();
                        //Wstawienie uprawnień
                        nazwaZapytania = "UzytkownicyWstawUprawnienie";
                        zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                        m_cmd = new SqlCommand(zapytanie, m_connection);
                        m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                        m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;
                        m_cmd.Parameters.AddWithValue("@uzytkownikId", uzytkownik.Id);
                        m_cmd.Parameters.Add("@uprawnienieId", System.Data.SqlDbType.Int);
                        // uzytkownik.Uprawnienia is read without a null check. An exception here
                        // is caught per user, and the entry is marked Blad after the user row was
                        // already updated.
                        foreach (Forest.Obiekty.UprawnienieSystemHandlowy u in uzytkownik.Uprawnienia.UprawnieniaSystemHandlowy)
                        {
                            m_cmd.Parameters["@uprawnienieId"].Value = u.Id;
                            m_cmd.ExecuteNonQuery();
                        }

                        if (raport != null)
                        {
                            raportWpis.Status = Forest.Synchronizacja.Wspolne.SyncStatusEnum.Ok;
                            SyncRaport_Uzytkownik_PoprawWpis(raportWpis);
                        }
                    }
                    catch (Exception e)
                    {
                        // Logged with the user's name; the loop goes on, and only the report entry
                        // records the error.
                        log.Error("aktualizacja uzytkownikow - uzytkownik " + uzytkownik.ImieNazwisko, e);
                        if (raport != null)
                        {
                            raportWpis.Status = Forest.Synchronizacja.Wspolne.SyncStatusEnum.Blad;
                            raportWpis.Blad = e.Message;
                            SyncRaport_Uzytkownik_PoprawWpis(raportWpis);
                        }
                    }
                }
            }
            catch (BrakZapytaniaException e)
            {
                wynik = F_ustawDaneBledu(e);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (Exception e)
            {
                // nazwaZapytania holds whichever of the three query names was fetched last,
                // possibly from an earlier user.
                wynik = F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection.Dispose();
                }
            }
        }
        #endregion

        #region Blokowanie użytkowników
        /// <summary>
        /// Blokuje użytkowników o podanych ID
        /// </summary>
        /// <param name="listaUzytkownikow">Lista użytkowników do zablokowania</param>
        public void F_zablokujUzytkownikow(List<Forest.Obiekty.Uzytkownik> listaUzytkownikow, Forest.Synchronizacja.Wspolne.SyncRaport raport, Forest.Common.SystemZewnetrzny system, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            SqlConnection m_connection = null;
            string zapytanie = null;
            // The name is set before the try, so every outer catch reports UzytkownicyZablokuj,
            // even when Open fails.
            string nazwaZapytania = "UzytkownicyZablokuj";

            try
            {
                m_connection = new SqlConnection(settings.ConnectionString);
                m_connection.Open();

                // Unlike the insert and update methods, the command is built once before the loop
                // and reused for every user, with Parameters.Clear resetting it each time. A
                // missing query stops the method before any user is processed.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                SqlCommand m_cmd = new SqlCommand(zapytanie, m_connection);
                m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (Forest.Obiekty.Uzytkownik uzytkownik in listaUzytkownikow)
                {
                    // For Traders the flag is set on the caller's object before sending, so @Usun
                    // is true for each user. The change stays on the objects in listaUzytkownikow
                    // even if the command later fails. For other systems, @Usun passes Usuniety as
                    // it came in.
                    if (system == Forest.Common.SystemZewnetrzny.Traders)
                    {    //Traders usuwa użytkownika
                        uzytkownik.Usuniety = true;
                    }

					// A placeholder entry; it is replaced and sent only when raport is not null.
					Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis raportWpis = new Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis();
                    try
                    {
                        if (raport != null)
                        {
                            raportWpis = new Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis(raport.Id, uzytkownik.Id, uzytkownik.ImieNazwisko, Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis.UzytkownikSyncEnum.PobieranieZABLOKUJ, Forest.Synchronizacja.Wspolne.SyncStatusEnum.WTrakcie, null);
                            SyncRaport_Uzytkownik_NowyWpis(raportWpis);
                        }

                        m_cmd.Parameters.Clear();
                        m_cmd.Parameters.AddWithValue("@id", uzytkownik.Id);
                        m_cmd.Parameters.AddWithValue("@Usun", uzytkownik.Usuniety);

                        // A failure of this call is logged and reported below, and the loop
                        // continues with the next user on the same command.
                        m_cmd.ExecuteNonQuery();

                        if (raport != null)
                        {
                             raportWpis.Status = Forest.Synchronizacja.Wspolne.SyncStatusEnum.Ok;
                            SyncRaport_Uzytkownik_PoprawWpis(raportWpis);
                        }
                    }
                    catch (Exception e)
                    {
                        log.Error("blokowanie uzytkownikow - uzytkownik " + uzytkownik.ImieNazwisko, e);
                        if (raport != null)
                        {
                             raportWpis.Status = Forest.Synchronizacja.Wspolne.SyncStatusEnum.Blad;
                             raportWpis.Blad = e.Message;
                            SyncRaport_Uzytkownik_PoprawWpis(raportWpis);
                        }
                    }
                }
            }
            catch (BrakZapytaniaException e)
            {
                wynik = F_ustawDaneBledu(e);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (Exception e)
            {
                // Other exceptions outside the inner try end up here, reported under
                // UzytkownicyZablokuj.
                wynik = F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection.Dispose();
                }
            }
        }
        #endregion

        #region Dane firmy

        /// <summary>
        /// Sends the fields of podmiotGlowny in one PodmiotGlownyAktualizuj command. There is no
        /// per-item loop, so any failure goes straight to the outer catch blocks and sets wynik.
        /// </summary>
        public void F_aktualizujDanePodmiotuGlownego(Forest.Obiekty.Podmiot podmiotGlowny, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            SqlConnection m_connection = null;
            string zapytanie = null;
            string nazwaZapytania = "PodmiotGlownyAktualizuj";

            try
            {
                m_connection = new SqlConnection(settings.ConnectionString);
                m_connection.Open();

                // The lookup runs twice, once for the query text and once for the command type.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                SqlCommand m_cmd = new SqlCommand(zapytanie, m_connection);

                m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                // Properties are passed as they are, with no DBNull.Value substitution, unlike
                // @idKasy in the user methods.
                m_cmd.Parameters.Clear();
                m_cmd.Parameters.AddWithValue("@nazwa", podmiotGlowny.Nazwa);
                m_cmd.Parameters.AddWithValue("@akronim", podmiotGlowny.Akronim);
                m_cmd.Parameters.AddWithValue("@symbol", podmiotGlowny.Symbol);
                m_cmd.Parameters.AddWithValue("@NIP", podmiotGlowny.NIP);
                m_cmd.Parameters.AddWithValue("@nrRachunku", podmiotGlowny.NrRachBank);
                m_cmd.Parameters.AddWithValue("@bank", podmiotGlowny.Bank);
                m_cmd.Parameters.AddWithValue("@email", podmiotGlowny.Email);
                m_cmd.Parameters.AddWithValue("@www", podmiotGlowny.WWW);
                m_cmd.Parameters.AddWithValue("@regon", podmiotGlowny.REGON);
                m_cmd.Parameters.AddWithValue("@idZewn", podmiotGlowny.IdZewn);

                // Only this one statement runs, so wynik covers the whole update.
                m_cmd.ExecuteNonQuery();

            }
            catch (BrakZapytaniaException e)
            {
                wynik = F_ustawDaneBledu(e);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection.Dispose();
                }
            }
        }
        #endregion

        #region Adres

        /// <summary>
        /// Sends the address fields through AdresCentraliAktualizuj in one command.
        /// adres.Wojewodztwo is dereferenced, so it must not be null; if it is, the general catch
        /// reports the failure under the query name.
        /// </summary>
        public void F_aktualizujAdresCentrali(Forest.Obiekty.Adres adres, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            SqlConnection m_connection = null;
            string zapytanie = null;
            string nazwaZapytania = "AdresCentraliAktualizuj";

            try
            {
                m_connection = new SqlConnection(settings.ConnectionString);
                m_connection.Open();

                // A missing AdresCentraliAktualizuj query is caught by the BrakZapytaniaException
                // handler before any command runs.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                SqlCommand m_cmd = new SqlCommand(zapytanie, m_connection);

                m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                m_cmd.Parameters.Clear();
                m_cmd.Parameters.AddWithValue("@telefon", adres.Telefon);
                m_cmd.Parameters.AddWithValue("@faks", adres.Faks);
                m_cmd.Parameters.AddWithValue("@ulica", adres.Ulica);
                m_cmd.Parameters.AddWithValue("@nrdomu", adres.NrDomu);
                m_cmd.Parameters.AddWithValue("@nrlokalu", adres.NrLokalu);
                m_cmd.Parameters.AddWithValue("@kod", adres.Kod);
                m_cmd.Parameters.AddWithValue("@miejscowosc", adres.Miejscowosc);
                m_cmd.Parameters.AddWithValue("@poczta", adres.Poczta);
                // A province with no Id is stored as 0 here. F_wstawAdresSklepu passes a
                // missing Id as NULL instead.
                m_cmd.Parameters.AddWithValue("@wojewodztwo", adres.Wojewodztwo.Id.HasValue ? adres.Wojewodztwo.Id.Value : 0);
                m_cmd.Parameters.AddWithValue("@gmina", adres.Gmina);
                m_cmd.Parameters.AddWithValue("@skrytka", adres.Skrytka);
                m_cmd.Parameters.AddWithValue("@powiat", adres.Powiat);
                // As in the other single-command methods, any failure of this call sets wynik
                // through the outer catch blocks.
                m_cmd.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException e)
            {
                wynik = F_ustawDaneBledu(e);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection.Dispose();
                }
            }
        }

        public void F_wstawAdresSklepu(Forest.Obiekty.Adres adres, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            SqlConnection m_connection = null;
            string zapytanie = null;
            string nazwaZapytania = "AdresSklepuWstaw";
            string zapytanie2 = null;
            string nazwaZapytania2 = "ZmienAdresSklepu";

            try
            {
                m_connection = new SqlConnection(settings.ConnectionString);
                m_connection.Open();

                // Both query texts are fetched before either command runs, so a missing
                // ZmienAdresSklepu query stops the method before the address is inserted.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc;
                zapytanie2 = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania2).Tresc;
                SqlCommand m_cmd = new SqlCommand(zapytanie, m_connection);
                SqlCommand m_cmd2 = new SqlCommand(zapytanie2, m_connection);

                m_cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                m_cmd.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                m_cmd2.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania2).TypZapytania;
                m_cmd2.CommandTimeout = Forest.Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                m_cmd.Parameters.Clear();
                m_cmd.Parameters.AddWithValue("@telefon", adres.Telefon);
                m_cmd.Parameters.AddWithValue("@faks", adres.Faks);
                m_cmd.Parameters.AddWithValue("@ulica", adres.Ulica);
                m_cmd.Parameters.AddWithValue("@nrdomu", adres.NrDomu);
                m_cmd.Parameters.AddWithValue("@nrlokalu", adres.NrLokalu);
                m_cmd.Parameters.AddWithValue("@kod", adres.Kod);
                m_cmd.Parameters.AddWithValue("@miejscowosc", adres.Miejscowosc);
                m_cmd.Parameters.AddWithValue("@poczta", adres.Poczta);
                // Id is nullable. Boxing a null gives null, and ?? turns it into DBNull.Value, so
                // the query receives SQL NULL.
                m_cmd.Parameters.AddWithValue("@wojewodztwo", (object)adres.Wojewodztwo.Id ?? DBNull.Value);
                m_cmd.Parameters.AddWithValue("@gmina", adres.Gmina);
                m_cmd.Parameters.AddWithValue("@skrytka", adres.Skrytka);
                m_cmd.Parameters.AddWithValue("@powiat", adres.Powiat);
                // Declared as an Int output parameter; its Value is filled only after
                // ExecuteNonQuery returns.
                m_cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Direction = System.Data.ParameterDirection.Output;

                m_cmd.ExecuteNonQuery();

                // The cast expects the query to have set @id; if it comes back as DBNull, the cast
                // throws and the general catch handles it. adres.Id is written on the caller's
                // object before the second command runs, so it keeps the new id even if
                // ZmienAdresSklepu fails.
                adres.Id = (int)m_cmd.Parameters["@id"].Value;
                m_cmd2.Parameters.AddWithValue("@idAdresu", adres.Id);
                // The two commands run separately on the same connection, so a failure here leaves
                // the inserted address in place.
                m_cmd2.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException e)
            {
                wynik = F_ustawDaneBledu(e);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                // zapytanie and nazwaZapytania always hold the first query, so errors from
                // ZmienAdresSklepu are also reported under AdresSklepuWstaw.
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (Exception e)
            {
                wynik = F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection.Dispose();
                }
            }
        }
        #endregion
    }
}
