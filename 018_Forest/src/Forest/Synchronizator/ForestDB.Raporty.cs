/*
 * Writes synchronization report records to SQL Server through named queries. Every method opens
 * its own SqlConnection from settings.ConnectionString and fetches the query text and CommandType
 * from m_zapytaniaHandler.F_zwrocZapytanie by a fixed key. It then binds parameters from a report
 * object or plain arguments, runs ExecuteNonQuery, and closes the connection in finally. Each
 * NowyWpis method that takes a report object reads an output @id into raport.Id, and the matching
 * PoprawWpis sends that id back, so on a given object the add must run before the update. Methods
 * with an out Wynik turn BrakZapytaniaException and SqlException into that result through
 * F_ustawDaneBledu; the others let every exception reach the caller.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Forest.Common;
using Forest.Common.DB;
using System.Data.SqlClient;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        #region Obsluga raportow
        /// <summary>
        /// Poprawia informacje o rozpoczetej synchronizacji.
        /// </summary>
        public void Synchronizacja_Raport_Popraw(Forest.Synchronizacja.Wspolne.SyncRaport raport)
        {
            // Sends the whole summary of one synchronization run in a single call, keyed by
            // raport.Id, with an int status and an info string for each area. Nothing is read
            // back, so raport.Id must already be set by the caller. There is no catch block:
            // lookup, connection and SQL errors all reach the caller once finally has closed the
            // connection.
            string nazwaZapytania = string.Empty;
            // conn starts as null so that finally can tell whether a connection was created. If
            // the SqlConnection constructor throws, for example on a malformed connection string,
            // there is nothing to close.
            SqlConnection conn = null;
            try
            {
                // A new connection is opened on every call and no transaction is used. Separate
                // report calls therefore commit on their own, and a failure in a later call leaves
                // earlier writes in place.
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "poprawraport";
                // The text and the CommandType are both looked up under "poprawraport", which
                // means two lookups of the same key. CommandTimeout comes from the shared
                // UstawieniaDodatkowe singleton, so every query in this class has the same limit.
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn)
                {
                    CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = raport.Id;
                // Both dates are bound as SqlDbType.DateTime, whose range starts in 1753. A
                // DateTime.MinValue in either field would fall outside that range and fail when
                // the command is sent.
                command.Parameters.Add("@Data", System.Data.SqlDbType.DateTime).Value = raport.DataSynchronizacji;
                command.Parameters.Add("@DataZakonczenia", System.Data.SqlDbType.DateTime).Value = raport.DataZakonczenia;
                command.Parameters.Add("@ZadanieId", System.Data.SqlDbType.Int).Value = raport.ZadanieSynchronizacjiId;
                command.Parameters.Add("@ZadanieNazwa", System.Data.SqlDbType.NVarChar, 50).Value = raport.ZadanieSynchronizacjiNazwa;
                // Each status is sent as its int value. Changing the numeric value behind a status
                // changes what gets stored.
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                // String values are assigned as they are, and null is not converted to
                // DBNull.Value. With a declared size of 255, SqlClient sends at most 255
                // characters, so a 300-character Info reaches the server as its first 255
                // characters.
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar, 255).Value = raport.Info;
                command.Parameters.Add("@KhStatus", System.Data.SqlDbType.Int).Value = (int)raport.Kontrahenci;
                command.Parameters.Add("@KhInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.KontrahenciInfo;
                command.Parameters.Add("@TwStatus", System.Data.SqlDbType.Int).Value = (int)raport.Towary;
                command.Parameters.Add("@TwInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.TowaryInfo;
                command.Parameters.Add("@CennikiStatus", System.Data.SqlDbType.Int).Value = (int)raport.Cenniki;
                command.Parameters.Add("@CennikiInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.CennikiInfo;
                command.Parameters.Add("@SlownikiStatus", System.Data.SqlDbType.Int).Value = (int)raport.Slowniki;
                // SlownikiInfo is the only info field sized at 1024 characters. Every other info
                // field in this call is capped at 255.
                command.Parameters.Add("@SlownikiInfo", System.Data.SqlDbType.NVarChar, 1024).Value = raport.SlownikiInfo;
                command.Parameters.Add("@UzytkownicyStatus", System.Data.SqlDbType.Int).Value = (int)raport.Uzytkownicy;
                command.Parameters.Add("@UzytkownicyInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.UzytkownicyInfo;
                // @KursyWalutStatus is sent as the constant 0 on every call, whatever raport
                // holds. The matching @KursyWalutInfo text still comes from raport.KursyWalutInfo.
                command.Parameters.Add("@KursyWalutStatus", System.Data.SqlDbType.Int).Value = 0;
                command.Parameters.Add("@KursyWalutInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.KursyWalutInfo;
                command.Parameters.Add("@PrzyjeciaStatus", System.Data.SqlDbType.Int).Value = (int)raport.PrzyjecieTowaru;
                command.Parameters.Add("@PrzyjeciaInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.PrzyjecieTowaruInfo;
                command.Parameters.Add("@FakturyStatus", System.Data.SqlDbType.Int).Value = (int)raport.EksportFaktur;
                command.Parameters.Add("@FakturyInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.EksportFakturInfo;
                command.Parameters.Add("@FakturyDetStatus", System.Data.SqlDbType.Int).Value = (int)raport.EksportFakturDetalicznych;
                command.Parameters.Add("@FakturyDetInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.EksportFakturDetalicznychInfo;
                command.Parameters.Add("@FakturyUprStatus", System.Data.SqlDbType.Int).Value = (int)raport.EksportFakturUproszczonych;
                command.Parameters.Add("@FakturyUprInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.EksportFakturUproszczonychInfo;
                command.Parameters.Add("@ParagonyStatus", System.Data.SqlDbType.Int).Value = (int)raport.EksportParagonow;
                command.Parameters.Add("@ParagonyInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.EksportParagonowInfo;
                command.Parameters.Add("@StanyMagStatus", System.Data.SqlDbType.Int).Value = (int)raport.StanyMagWZ;
                command.Parameters.Add("@StanyMagInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.StanyMagWZInfo;
                command.Parameters.Add("@ZwrotyStatus", System.Data.SqlDbType.Int).Value = (int)raport.Zwroty;
                // Parameters are bound by name. The Status and Info pairs can therefore appear in
                // any order, as they do here for the Zwroty fields.
                command.Parameters.Add("@EksportZwrotowStatus", System.Data.SqlDbType.Int).Value = (int)raport.EksportZwrotow;
                command.Parameters.Add("@ZwrotyInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.ZwrotyInfo;
                command.Parameters.Add("@EksportZwrotowInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.EksportZwrotowInfo;
                command.Parameters.Add("@ZewnStanyMagStatus", System.Data.SqlDbType.Int).Value = (int)raport.ZewnStanyMag;
                command.Parameters.Add("@ZewnStanyMagInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.ZewnStanyMagInfo;
                command.Parameters.Add("@InwentaryzacjaStatus", System.Data.SqlDbType.Int).Value = (int)raport.Inwentaryzacja;
                command.Parameters.Add("@InwentaryzacjaInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.InwentaryzacjaInfo;
                command.Parameters.Add("@DanePodmiotu", System.Data.SqlDbType.Int).Value = (int)raport.DanePodmiotu;
                command.Parameters.Add("@DanePodmiotuInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.DanePodmiotuInfo;
                command.Parameters.Add("@PrzesortStatus", System.Data.SqlDbType.Int).Value = (int)raport.Przesort;
                command.Parameters.Add("@PrzesortInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.PrzesortInfo;
                command.Parameters.Add("@DokumentyKasowe", System.Data.SqlDbType.Int).Value = raport.DokumentyKasowe;
                command.Parameters.Add("@InneStanyMagInfo", System.Data.SqlDbType.NVarChar, 255).Value = raport.InneStanyMagInfo;
                command.Parameters.Add("@InneStanyMagStatus", System.Data.SqlDbType.Int).Value = raport.InneStanyMag;


                // The row count returned by ExecuteNonQuery is discarded, so the caller gets no
                // figure for how many rows changed.
                command.ExecuteNonQuery();

            }
            finally
            {
                // Runs on success and on every exception path. Close is also harmless on a
                // connection that never opened because Open threw.
                if (conn != null)
                    conn.Close();
            }
        }

        /// <summary>
        /// Ustawia raport z statusem przerwany i czasem konca = czas wykonania
        /// </summary>
        public void Raport_UstawPrzerwane(out Wynik wynik)
        {
            // wynik starts flagged as Blad. It is replaced by a fresh Wynik only after
            // ExecuteNonQuery returns, and each catch replaces it with error data, so the caller
            // must inspect it rather than expect an exception.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Blad;

            // Declared and set to empty before try so both catch blocks can use it. If Open fails,
            // the SqlException handler receives the empty name, because the key is assigned only
            // after the connection opens.
            string nazwaZapytania = string.Empty;
            SqlConnection sqlConn = null;
            try
            {
                sqlConn = new SqlConnection(this.settings.ConnectionString);
                sqlConn.Open();

                // The query takes no parameters, so which report rows it marks and what end time
                // it writes are decided entirely by the query text stored under this key.
                nazwaZapytania = "raportustawprzerwane";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConn)
                {
                    CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };


                command.ExecuteNonQuery();
                // Closing here and again in finally is harmless, because SqlConnection.Close may
                // be called on a connection that is already closed.
                sqlConn.Close();
                wynik = new Wynik();
            }
            catch (BrakZapytaniaException e)
            {
                // The two handled exception types become the returned Wynik instead of
                // propagating. Any other exception type still escapes to the caller after finally
                // runs.
                wynik = this.F_ustawDaneBledu(e);
            }
            catch (SqlException e)
            {
                // A SqlException is reported together with the query key, so the error data names
                // the query that failed.
                wynik = this.F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (sqlConn != null)
                    sqlConn.Close();
            }
        }

        #endregion

        #region Numeracja
        /// <summary>
        /// Zmienia numeracje dokumentow PW o podanym rozszerzeniu
        /// </summary>
        /// <param name="nowyNumer">Nowy numer</param>
        /// <param name="rozszerzenie">Rozszerzenie numeracji</param>
        /// <param name="wynik">Operacji</param>
        public void F_ZmienNumeracjePW(int nowyNumer, string rozszerzenie, out Wynik wynik)
        {
            // Follows the same Wynik pattern as Raport_UstawPrzerwane. BrakZapytaniaException and
            // SqlException never reach the caller; they only change wynik.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Blad;

            string nazwaZapytania = string.Empty;
            SqlConnection sqlConn = null;
            try
            {
                sqlConn = new SqlConnection(this.settings.ConnectionString);
                sqlConn.Open();

                nazwaZapytania = "zmiennumeracjedokmagazynowych";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConn)
                {
                    CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                // @typDok is always sent as 5. Only rozszerzenie and nowyNumer change from call to
                // call, so this method always drives the same document type through the shared
                // "zmiennumeracjedokmagazynowych" query.
                command.Parameters.Add("@typDok", SqlDbType.Int).Value = 5;
                // A rozszerzenie longer than 20 characters is cut to its first 20 when sent. A
                // null value is passed through unchanged rather than as DBNull.
                command.Parameters.Add("@rozszerzenie", SqlDbType.NVarChar, 20).Value = rozszerzenie;
                command.Parameters.Add("@nowyNr", SqlDbType.Int).Value = nowyNumer;

                command.ExecuteNonQuery();
                sqlConn.Close();
                wynik = new Wynik();
            }
            catch (BrakZapytaniaException e)
            {
                wynik = this.F_ustawDaneBledu(e);
            }
            catch (SqlException e)
            {
                // The key is already set at this point unless Open failed, in which case the
                // handler gets the empty string.
                wynik = this.F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (sqlConn != null)
                    sqlConn.Close();
            }
        }

        #endregion

        #region RAPORT SPRZEDAZ

        public void SyncRaport_SprzedazFaktury_NowyWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Sprzedaz_Wpis raport, out Wynik wynik)
        {
            wynik = new Wynik();
        }

        public void SyncRaport_SprzedazFaktury_PoprawWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Sprzedaz_Wpis raport, out Wynik wynik)
        {
            wynik = new Wynik();

        }

        #endregion

        #region RAPORT KONTRAHENTOW

        /// <summary>
        /// Dodaje nowy wpis
        /// </summary>
        public void SyncRaport_Kontrahent_NowyWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Kontrahent_Wpis raport)
        {
            // Sends one entry tied to the run raport.SyncId and stores the key returned in @id in
            // raport.Id. SyncRaport_Kontrahent_PoprawWpis later needs that key. There is no catch,
            // so every failure reaches the caller.
            string nazwaZapytania = string.Empty;
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "raportwpiskhdodaj";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                command.CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Add("@IdWystapienia", System.Data.SqlDbType.Int).Value = raport.SyncId;
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                // Capped at 255 characters in this add call. The update call below leaves @Info
                // unsized, so the same Blad text can be stored differently by the two calls.
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar, 255).Value = raport.Blad;
                command.Parameters.Add("@RodzajSync", System.Data.SqlDbType.Int).Value = (int)raport.RodzajSynchr;
                command.Parameters.Add("@SymbolKh", System.Data.SqlDbType.NVarChar, 255).Value = raport.PodmiotSymbol;
                command.Parameters.Add("@AkronimKh", System.Data.SqlDbType.NVarChar, 255).Value = raport.PodmiotAkronim;
                command.Parameters.Add("@NazwaKh", System.Data.SqlDbType.NVarChar, 255).Value = raport.PodmiotNazwa;
                command.Parameters.Add("@IdKh", System.Data.SqlDbType.Int).Value = raport.PodmiotFstId;

                // An output-only parameter that the query must assign. For example, if it sets 42,
                // raport.Id becomes 42 and a later PoprawWpis on the same object sends @id = 42.
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
                // Output values can be read only after ExecuteNonQuery has run. If the query
                // leaves @id unset, its Value is DBNull and this cast throws InvalidCastException
                // after the command has already executed.
                raport.Id = (int)command.Parameters["@id"].Value;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        /// <summary>
        /// Aktualizuje istniejacy rekord
        /// </summary>
        public void SyncRaport_Kontrahent_PoprawWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Kontrahent_Wpis raport)
        {
            // Sends the full entry again under raport.Id and reads nothing back. It must follow a
            // successful SyncRaport_Kontrahent_NowyWpis on the same object, or @id carries
            // whatever raport.Id held before.
            string nazwaZapytania = string.Empty;
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "raportwpiskhpopraw";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn)
                {
                    CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = raport.Id;
                command.Parameters.Add("@IdWystapienia", System.Data.SqlDbType.Int).Value = raport.SyncId;
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                // No size is declared here, so SqlClient sizes @Info from the value. A
                // 300-character Blad is sent whole, whereas the add call would cut it to 255.
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar).Value = raport.Blad;
                command.Parameters.Add("@RodzajSync", System.Data.SqlDbType.Int).Value = (int)raport.RodzajSynchr;
                command.Parameters.Add("@SymbolKh", System.Data.SqlDbType.NVarChar, 255).Value = raport.PodmiotSymbol;
                command.Parameters.Add("@AkronimKh", System.Data.SqlDbType.NVarChar, 255).Value = raport.PodmiotAkronim;
                command.Parameters.Add("@NazwaKh", System.Data.SqlDbType.NVarChar, 255).Value = raport.PodmiotNazwa;
                command.Parameters.Add("@IdKh", System.Data.SqlDbType.Int).Value = raport.PodmiotFstId;

                command.ExecuteNonQuery();
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        #endregion

        #region RAPORT TOWAROW

        /// <summary>
        /// Dodaje nowy wpis
        /// </summary>
        public void SyncRaport_Towar_NowyWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Towar_Wpis raport)
        {
            // Uses the same add pattern for a Towar entry. The key arrives through the output @id
            // and is stored in raport.Id for SyncRaport_Towar_PoprawWpis.
            string nazwaZapytania = string.Empty;
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "raportwpistwdodaj";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                command.CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Add("@IdWystapienia", System.Data.SqlDbType.Int).Value = raport.SyncId;
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                // @Info has no declared size in both Towar calls, so Blad is sent at its full
                // length on add and on update alike.
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar).Value = raport.Blad;
                command.Parameters.Add("@RodzajSync", System.Data.SqlDbType.Int).Value = (int)raport.RodzajSynchr;
                command.Parameters.Add("@SymbolTw", System.Data.SqlDbType.NVarChar, 255).Value = raport.TowarSymbol;
                command.Parameters.Add("@NazwaTw", System.Data.SqlDbType.NVarChar, 255).Value = raport.TowarNazwa;
                command.Parameters.Add("@IdTw", System.Data.SqlDbType.Int).Value = raport.TowarId;

                // If the query leaves this output unassigned, the cast below fails with
                // InvalidCastException after the row work has already run.
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
                raport.Id = (int)command.Parameters["@id"].Value;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        /// <summary>
        /// Aktualizuje istniejacy rekord
        /// </summary>
        public void SyncRaport_Towar_PoprawWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Towar_Wpis raport)
        {
            // Mirrors the Towar add with raport.Id as the key. Call it only after
            // SyncRaport_Towar_NowyWpis has filled raport.Id on this object.
            string nazwaZapytania = string.Empty;
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "raportwpistwpopraw";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn)
                {
                    CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = raport.Id;
                command.Parameters.Add("@IdWystapienia", System.Data.SqlDbType.Int).Value = raport.SyncId;
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar).Value = raport.Blad;
                command.Parameters.Add("@RodzajSync", System.Data.SqlDbType.Int).Value = (int)raport.RodzajSynchr;
                command.Parameters.Add("@SymbolTw", System.Data.SqlDbType.NVarChar, 255).Value = raport.TowarSymbol;
                command.Parameters.Add("@NazwaTw", System.Data.SqlDbType.NVarChar, 255).Value = raport.TowarNazwa;
                command.Parameters.Add("@IdTw", System.Data.SqlDbType.Int).Value = raport.TowarId;

                // No output is read and the row count is ignored, so the call gives no sign of
                // whether raport.Id matched anything.
                command.ExecuteNonQuery();
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        #endregion

        #region RAPORT UZYTKOWNIKOW

        /// <summary>
        /// Dodaje nowy wpis
        /// </summary>
        public void SyncRaport_Uzytkownik_NowyWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis raport)
        {
            // Uses the same add pattern for a Uzytkownik entry, writing the returned @id into
            // raport.Id for the later update.
            string nazwaZapytania = string.Empty;
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "raportwpisuzdodaj";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                command.CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Add("@IdWystapienia", System.Data.SqlDbType.Int).Value = raport.SyncId;
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                // Both Uzytkownik calls cap @Info at 255 characters, so longer Blad text is cut
                // the same way on add and on update.
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar, 255).Value = raport.Blad;
                command.Parameters.Add("@RodzajSync", System.Data.SqlDbType.Int).Value = (int)raport.RodzajSynchr;
                command.Parameters.Add("@uzImieNazwisko", System.Data.SqlDbType.NVarChar, 255).Value = raport.UzytkownikImieNazwisko;
                command.Parameters.Add("@IdUz", System.Data.SqlDbType.Int).Value = raport.UzytkownikId;

                // Must be assigned by the query. A DBNull here makes the cast below throw.
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
                raport.Id = (int)command.Parameters["@id"].Value;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        /// <summary>
        /// Aktualizuje istniejacy rekord
        /// </summary>
        public void SyncRaport_Uzytkownik_PoprawWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Uzytkownik_Wpis raport)
        {
            // Repeats every field of the add call together with raport.Id, so a field left
            // unchanged on the object is simply written again.
            string nazwaZapytania = string.Empty;
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "raportwpisuzpopraw";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn)
                {
                    CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = raport.Id;
                command.Parameters.Add("@IdWystapienia", System.Data.SqlDbType.Int).Value = raport.SyncId;
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar, 255).Value = raport.Blad;
                command.Parameters.Add("@RodzajSync", System.Data.SqlDbType.Int).Value = (int)raport.RodzajSynchr;
                command.Parameters.Add("@uzImieNazwisko", System.Data.SqlDbType.NVarChar, 255).Value = raport.UzytkownikImieNazwisko;
                command.Parameters.Add("@IdUz", System.Data.SqlDbType.Int).Value = raport.UzytkownikId;

                command.ExecuteNonQuery();
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        #endregion

        #region RAPORT WALUTY
        /// <summary>
        /// Tworzy wpis dotyczący aktualizacji waluty
        /// </summary>
        /// <param name="waluta">Zaktualizowana waluta</param>
        /// <param name="syncId">Identyfikator synchronizacji</param>
        /// <param name="wynik">Operacji</param>
        public void SyncRaport_Waluta_NowyWpis(Obiekty.Waluta waluta, int syncId, out Wynik wynik)
        {
            // Takes the currency object and the run id directly instead of a report object, and
            // reports failures through wynik rather than by throwing.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Blad;

            string nazwaZapytania = string.Empty;
            SqlConnection sqlConn = null;
            try
            {
                sqlConn = new SqlConnection(this.settings.ConnectionString);
                sqlConn.Open();

                nazwaZapytania = "raportwpiswalutydodaj";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, sqlConn)
                {
                    CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };
                // @symbol is sized 3, so a longer symbol is sent as its first 3 characters. @nazwa
                // is capped at 50.
                command.Parameters.Add("@symbol", SqlDbType.NVarChar, 3).Value = waluta.Symbol;
                command.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = waluta.Nazwa;
                // Declared as Decimal without precision or scale, so SqlClient infers both from
                // the value of waluta.Kurs.
                command.Parameters.Add("@kurs", SqlDbType.Decimal).Value = waluta.Kurs;
                command.Parameters.Add("@syncId", SqlDbType.Int).Value = syncId;
                

                // Nothing is read back, so the caller gets no key for this entry.
                command.ExecuteNonQuery();
                sqlConn.Close();
                wynik = new Wynik();
            }
            catch (BrakZapytaniaException e)
            {
                wynik = this.F_ustawDaneBledu(e);
            }
            catch (SqlException e)
            {
                // If Open fails, this receives the empty query name, because the key is assigned
                // only after the connection opens.
                wynik = this.F_ustawDaneBledu(e, nazwaZapytania);
            }
            finally
            {
                if (sqlConn != null)
                    sqlConn.Close();
            }
        }
        #endregion


        #region RAPORT INWENTARYZACJA



        /// <summary>
        /// Dodaje nowy wpis 
        /// </summary>
        /// <param name="raport">Raport</param>
        public void SyncRaport_Inwentaryzacja_NowyWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Inwentaryzacja_Wpis raport, bool przesort)
        {
            // Sends one inventory entry together with the przesort flag, which is not part of
            // raport. The key returned in @id is stored in raport.Id for
            // SyncRaport_Inwentaryzacja_PoprawWpis.
            string nazwaZapytania = string.Empty;
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "raportwpisinwentdodaj";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                command.CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Add("@IdWystapienia", System.Data.SqlDbType.Int).Value = raport.SyncId;
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                // Uwagi is sent as @Info with no declared size, so it is not cut at 255 as the
                // other number fields are.
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar).Value = raport.Uwagi;
                command.Parameters.Add("@PWid", System.Data.SqlDbType.Int).Value = raport.PW_Id;
                command.Parameters.Add("@PWnumer", System.Data.SqlDbType.NVarChar, 255).Value = raport.PW_Numer;
                command.Parameters.Add("@RWid", System.Data.SqlDbType.Int).Value = raport.RW_Id;
                command.Parameters.Add("@RWnumer", System.Data.SqlDbType.NVarChar, 255).Value = raport.RW_Numer;
                // The bool maps to SqlDbType.Bit, so true is sent as 1 and false as 0.
                command.Parameters.Add("@przesort", System.Data.SqlDbType.Bit).Value = przesort;

                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Direction = ParameterDirection.Output;
                command.ExecuteNonQuery();
                // If the query leaves @id unset, its Value is DBNull and this cast throws after
                // the query has run.
                raport.Id = (int)command.Parameters["@id"].Value;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        /// <summary>
        /// Aktualizuje istniejacy rekord
        /// </summary>
        /// <param name="raport">Raport</param>
        public void SyncRaport_Inwentaryzacja_PoprawWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Inwentaryzacja_Wpis raport, bool przesort)
        {
            // przesort is not stored on raport, so the caller must pass it on every call. The
            // value sent here is whatever the caller supplies now, whatever value went with the
            // add.
            string nazwaZapytania = string.Empty;
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "raportwpisinwentpopraw";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn)
                {
                    CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = raport.Id;
                command.Parameters.Add("@IdWystapienia", System.Data.SqlDbType.Int).Value = raport.SyncId;
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar).Value = raport.Uwagi;
                command.Parameters.Add("@PWid", System.Data.SqlDbType.Int).Value = raport.PW_Id;
                command.Parameters.Add("@PWnumer", System.Data.SqlDbType.NVarChar, 255).Value = raport.PW_Numer;
                command.Parameters.Add("@RWid", System.Data.SqlDbType.Int).Value = raport.RW_Id;
                command.Parameters.Add("@RWnumer", System.Data.SqlDbType.NVarChar, 255).Value = raport.RW_Numer;
                command.Parameters.Add("@przesort", System.Data.SqlDbType.Bit).Value = przesort;

                // The row count is ignored and nothing is read back. raport.Id must already hold
                // the key from the add call.
                command.ExecuteNonQuery();
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }



        #endregion

        #region RAPORT KORKET
        /// <summary>
        /// Dodaje nowy wpis 
        /// </summary>
        /// <param name="raport">Raport</param>
        public void SyncRaport_Korekty_NowyWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Korekty_Wpis raport)
        {
            // Sends one Korekty entry and stores the key returned in @id in raport.Id, the key
            // that SyncRaport_Korekty_PoprawWpis sends later.
            string nazwaZapytania = string.Empty;
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "raportwpiskorektydodaj";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                command.CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Add("@IdWystapienia", System.Data.SqlDbType.Int).Value = raport.SyncId;
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar, 255).Value = raport.Blad;
                command.Parameters.Add("@idDok", System.Data.SqlDbType.Int).Value = raport.IdKorektyFst;
                command.Parameters.Add("@numerDok", System.Data.SqlDbType.NVarChar, 255).Value = raport.NumerKorekty;

                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Direction = ParameterDirection.Output;
                // Added after the output @id, but binding is by name, so its position in the
                // collection has no effect on the query.
                command.Parameters.Add("@Kierunek", System.Data.SqlDbType.Int).Value = (int)raport.Kierunek;
                command.ExecuteNonQuery();
                raport.Id = (int)command.Parameters["@id"].Value;
                // Closes as soon as the id is read. The second Close in finally is harmless on a
                // connection that is already closed.
                conn.Close();
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        /// <summary>
        /// Poprawia istniejacy wpis 
        /// </summary>
        /// <param name="raport">Raport</param>
        public void SyncRaport_Korekty_PoprawWpis(Forest.Synchronizacja.Wspolne.SyncRaport_Korekty_Wpis raport)
        {
            // Sends all the fields again, including Kierunek, under raport.Id. It must follow
            // SyncRaport_Korekty_NowyWpis on the same object.
            string nazwaZapytania = string.Empty;
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(this.settings.ConnectionString);
                conn.Open();

                nazwaZapytania = "raportwpiskorektypopraw";
                SqlCommand command = new SqlCommand(this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn)
                {
                    CommandType = this.m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };
                command.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = raport.Id;
                command.Parameters.Add("@IdWystapienia", System.Data.SqlDbType.Int).Value = raport.SyncId;
                command.Parameters.Add("@Status", System.Data.SqlDbType.Int).Value = (int)raport.Status;
                // Capped at 255 characters in both Korekty calls, so a longer Blad is cut
                // identically on add and on update.
                command.Parameters.Add("@Info", System.Data.SqlDbType.NVarChar, 255).Value = raport.Blad;
                command.Parameters.Add("@idDok", System.Data.SqlDbType.Int).Value = raport.IdKorektyFst;
                command.Parameters.Add("@numerDok", System.Data.SqlDbType.NVarChar, 255).Value = raport.NumerKorekty;
                command.Parameters.Add("@Kierunek", System.Data.SqlDbType.Int).Value = (int)raport.Kierunek;
                // There is no catch here either, so a failed lookup or SQL error reaches the
                // caller once finally closes the connection.
                command.ExecuteNonQuery();
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

    }
    #endregion
}
