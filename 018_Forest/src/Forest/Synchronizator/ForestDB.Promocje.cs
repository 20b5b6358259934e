/*
 * Writes promotion data held in Promocja objects to the Forest database, rewrites their contractor
 * and price-list references from database lookups, and runs a few one-shot maintenance calls.
 * Every method opens its own SqlConnection from settings.ConnectionString, looks up the SQL text
 * and command type by name through m_zapytaniaHandler, applies
 * UstawieniaDodatkowe.Instancja.CommandTimeout, and closes the connection in finally. The insert,
 * delete, update and link-writing methods run a whole list inside one SqlTransaction and roll all
 * of it back on an exception; the lookup, cleanup and numbering methods use no transaction. Errors
 * reach the caller through wynik: each method starts it at TypBledu.Brak and replaces it with
 * F_ustawDaneBledu output when it catches an exception. The two Podmien methods read results and
 * write them into the passed Promocja objects.
 */
using Forest.Common;
using Forest.Obiekty;
using DB = Forest.Common.DB;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace Forest.Synchronizator
{
    /// <summary>
    /// Klasa do wykonywania całkowicie abstrakcyjnych zadań odnoszących się do Forest.BD
    /// </summary>
    public partial class ForestDB
    {

        /// <summary>
        /// Inserts each promotion with ZapiszPromocje, then its goods and goods-group links with
        /// ZapiszTwPromocji, then its contractor and contractor-group links with ZapiszKhPromocji,
        /// all through one SqlCommand inside one transaction. Commit happens only after the whole
        /// list, so a failure on any promotion or link rolls back every promotion written before it
        /// in this call.
        /// </summary>
        internal void F_wstawNowePromocje(List<Promocja> NowePromocjeDoWstawienia, out DB.Wynik wynik)
        {
            // Stays TypBledu.Brak unless a catch replaces it; callers learn of failure from this
            // value rather than from an exception.
            wynik = new DB.Wynik();
            wynik.RodzajBledu = DB.Wynik.TypBledu.Brak;
            SqlConnection sqlConn = null;
            string query = null;
            // Reassigned inside the loop as each query is loaded, so the general catch reports the
            // name of the query that was being prepared or run when the failure happened.
            string zapytanie = "ZapiszPromocje";                    // nazwa zapytania SQL
            // Still null if the connection cannot open or the first query lookup throws, which is
            // why every catch checks it before calling Rollback.
            SqlTransaction transaction = null;

            try
            {
                sqlConn = new SqlConnection(this.settings.ConnectionString);
                sqlConn.Open();
                //instrukcja zapytania SQL
                query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                //Rozpoczynamy transakcję
                transaction = sqlConn.BeginTransaction();
                //Przygotowujemy połączenie
                SqlCommand sqlCommand = new SqlCommand(query, sqlConn, transaction);
                //Przygotowujemy komendę  
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // The timeout applies to each execution separately, not to the whole list, so a
                // long list of promotions and links is limited only per statement.
                sqlCommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                //Wykonujemy pętlę z zapytaniami do promocji
                foreach (var promocja in NowePromocjeDoWstawienia)
                {
                    //instrukcja zapytania SQL
                    zapytanie = "ZapiszPromocje";
                    // The text is fetched again on each pass because the previous pass left
                    // CommandText set to ZapiszKhPromocji; CommandType is never reset, so all
                    // three queries run with the type set from ZapiszPromocje.
                    query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                    //Przygotowujemy komendę  
                    sqlCommand.CommandText = query;

                    //Nadajemy wartości parametrom zapytania
                    //Id
                    int id = promocja.Id;
                    // The same promocja.Id is reused below as @IdPromocja for every link row, so
                    // the header and its links are tied by this caller-supplied id.
                    sqlCommand.Parameters.AddWithValue("@Id", id);
                    //Nazwa
                    string nazwa = promocja.Nazwa;
                    sqlCommand.Parameters.AddWithValue("@Nazwa", nazwa);
                    //Rabat
                    decimal? rabat = promocja.Rabat;
                    // Promocja.Rabat and the cycle fields below (DniTygodnia ... IlePowtorzen) are
                    // not nullable, so these locals always hold a value; only CennikId and the
                    // dates can be empty and go as DBNull.Value, here and in the update.
                    sqlCommand.Parameters.AddWithValue("@Rabat", rabat);
                    //Od
                    DateTime? od = promocja.DataOd;
                    // An empty date is sent as DBNull.Value so the column receives SQL NULL; the
                    // same conversion is used for DataDo, CennikId, PoczatekZCyklu and
                    // KoniecPowtorzen.
                    sqlCommand.Parameters.AddWithValue("@Od", od.HasValue ? (object)od.Value : DBNull.Value);
                    //Do
                    DateTime? Do = promocja.DataDo;
                    sqlCommand.Parameters.AddWithValue("@Do", Do.HasValue ? (object)Do.Value : DBNull.Value);
                    //Nieaktywna
                    bool? nieaktywna = true;
                    // Every promotion is inserted with @Nieaktywna set to true, whatever the
                    // Promocja holds; the update query receives no @Nieaktywna at all.
                    sqlCommand.Parameters.AddWithValue("@Nieaktywna", nieaktywna);
                    //CzyDowGrTw
                    bool czyDowGrTw = promocja.CzyDowolnaGrTw;
                    sqlCommand.Parameters.AddWithValue("@CzyDowGrTw", czyDowGrTw);
                    //CzyDowGrKh
                    bool czyDowGrKh = promocja.CzyDowolnaGrKh;
                    sqlCommand.Parameters.AddWithValue("@CzyDowGrKh", czyDowGrKh);
                    //CennikId
                    int? cennikId = promocja.CennikId;
                    // Holds the bit mask that PodmienIdCennikow builds when it has run on these
                    // objects; a promotion whose price lists matched nothing sends NULL.
                    sqlCommand.Parameters.AddWithValue("@CennikId", cennikId.HasValue ? (object)cennikId.Value : DBNull.Value);
                    //CennikNazwa
                    string cennikNazwa = promocja.CennikNazwa;
                    // Sent unchanged, still as the comma-separated name list that
                    // PodmienIdCennikow parses in its non-GT branch.
                    sqlCommand.Parameters.AddWithValue("@CennikNazwa", cennikNazwa);
                    //OgraniczonaCzasowo
                    bool ograniczonaCzasowo = promocja.OgraniczonaCzasowo;
                    sqlCommand.Parameters.AddWithValue("@OgraniczonaCzasowo", ograniczonaCzasowo);
                    //Interwal
                    int interwal = promocja.Interwal;
                    sqlCommand.Parameters.AddWithValue("@Interwal", interwal);
                    //CalyDzien
                    bool calyDzien = promocja.CalyDzien;
                    sqlCommand.Parameters.AddWithValue("@CalyDzien", calyDzien);
                    //Robocze
                    bool robocze = promocja.Robocze;
                    sqlCommand.Parameters.AddWithValue("@Robocze", robocze);
                    //PoczatekZCyklu
                    DateTime? poczatekZCyklu = promocja.PoczatekZCyklu;
                    sqlCommand.Parameters.AddWithValue("@PoczatekZCyklu", poczatekZCyklu.HasValue ? (object)poczatekZCyklu.Value : DBNull.Value);
                    //CoIle
                    int coIle = promocja.CoIle;
                    sqlCommand.Parameters.AddWithValue("@CoIle", coIle);
                    //DniTygodnia
                    int? dniTygodnia = promocja.DniTygodnia;
                    sqlCommand.Parameters.AddWithValue("@DniTygodnia", dniTygodnia);
                    //DzienMiesiaca
                    int? dzienMiesiaca = promocja.DzienMiesiaca;
                    sqlCommand.Parameters.AddWithValue("@DzienMiesiaca", dzienMiesiaca);
                    //DefinicjaZlozona
                    bool definicjaZlozona = promocja.DefinicjaZlozona;
                    sqlCommand.Parameters.AddWithValue("@DefinicjaZlozona", definicjaZlozona);
                    //DzienPorzadek
                    int? dzienPorzadek = promocja.DzienPorzadek;
                    sqlCommand.Parameters.AddWithValue("@DzienPorzadek", dzienPorzadek);
                    //DzienRodzaj
                    int? dzienRodzaj = promocja.DzienRodzaj;
                    sqlCommand.Parameters.AddWithValue("@DzienRodzaj", dzienRodzaj);
                    //Miesiac
                    int? miesiac = promocja.Miesiac;
                    sqlCommand.Parameters.AddWithValue("@Miesiac", miesiac);
                    //RodzajPowtorzen
                    int rodzajPowtorzen = promocja.RodzajPowtorzen;
                    sqlCommand.Parameters.AddWithValue("@RodzajPowtorzen", rodzajPowtorzen);
                    //IlePowtorzen
                    int? ilePowtorzen = promocja.IlePowtorzen;
                    sqlCommand.Parameters.AddWithValue("@IlePowtorzen", ilePowtorzen);
                    //KoniecPowtorzen
                    DateTime? koniecPowtorzen = promocja.KoniecPowtorzen;
                    sqlCommand.Parameters.AddWithValue("@KoniecPowtorzen", koniecPowtorzen.HasValue ? (object)koniecPowtorzen.Value : DBNull.Value);


                    //Czyszczenie parametrów
                    sqlCommand.ExecuteNonQuery();
                    // The command object is reused for every statement, so its parameters are
                    // cleared right after each execution; without this the next AddWithValue calls
                    // would add a second set of the same names.
                    sqlCommand.Parameters.Clear();


                    #region twgr
                    //instrukcja zapytania SQL
                    zapytanie = "ZapiszTwPromocji";
                    // Goods and goods groups share this one query and are told apart only by
                    // @CzyGrupa: 0 for a single item, 1 for a group.
                    query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                    //Przygotowujemy komendę  
                    sqlCommand.CommandText = query;
                    //Pętla towarów
                    foreach (int towarId in promocja.ListaTw)
                    {
                        // Each link is its own round trip; a promotion with three goods and two
                        // goods groups costs five executions of this query.
                        sqlCommand.Parameters.AddWithValue("@IdPromocja", id);
                        sqlCommand.Parameters.AddWithValue("@IdTowar", towarId);
                        sqlCommand.Parameters.AddWithValue("@CzyGrupa", 0);

                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Parameters.Clear();
                    }
                    //Pętla grup towarowych
                    foreach (int grupaTowarowaId in promocja.ListaGrTw)
                    {
                        // Group ids go into the same @IdTowar parameter that holds goods ids.
                        sqlCommand.Parameters.AddWithValue("@IdPromocja", id);
                        sqlCommand.Parameters.AddWithValue("@IdTowar", grupaTowarowaId);
                        sqlCommand.Parameters.AddWithValue("@CzyGrupa", 1);

                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Parameters.Clear();
                    }
                    #endregion

                    #region khpromocji
                    //instrukcja zapytania SQL
                    zapytanie = "ZapiszKhPromocji";
                    // Contractor links follow the same scheme as goods links, with @IdKontrahent
                    // holding either a contractor id or a contractor-group id.
                    query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                    //Przygotowujemy komendę  
                    sqlCommand.CommandText = query;
                    //Petla kontrahentów
                    foreach (int kontrahentId in promocja.ListaKh)
                    {
                        // The link lists are enumerated without a null check here, so a null list
                        // ends in the general catch and the whole batch is rolled back.
                        sqlCommand.Parameters.AddWithValue("@IdPromocja", id);
                        sqlCommand.Parameters.AddWithValue("@IdKontrahent", kontrahentId);
                        sqlCommand.Parameters.AddWithValue("@CzyGrupa", 0);

                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Parameters.Clear();
                    }
                    //Petla grup kontrahentów
                    foreach (int grkhId in promocja.ListaGrKh)
                    {
                        // @CzyGrupa 1 marks the id as a contractor group.
                        sqlCommand.Parameters.AddWithValue("@IdPromocja", id);
                        sqlCommand.Parameters.AddWithValue("@IdKontrahent", grkhId);
                        sqlCommand.Parameters.AddWithValue("@CzyGrupa", 1);

                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Parameters.Clear();
                    }
                    #endregion
                }

                // dokonuję commit transakcji
                transaction.Commit();
            }
            catch (DB.BrakZapytaniaException exc)
            {
                // Rollback undoes every statement run in this call, including promotions that
                // finished before the failing one.
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                // This overload receives neither the query name nor its text.
                wynik = F_ustawDaneBledu(exc);
                return;
            }
            catch (SqlException sqlExc)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                // The database error is reported with the SQL text last loaded into query, which
                // inside the loop is the text of the statement that failed.
                wynik = F_ustawDaneBledu(sqlExc, query);
                return;
            }
            catch (Exception exc)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                // Any other exception, such as one raised while enumerating the link lists, is
                // reported with the query name instead of its text.
                wynik = F_ustawDaneBledu(exc, zapytanie);
                return;
            }
            finally
            {
                // Also runs after the return statements in the catches; the null check covers a
                // failure in the SqlConnection constructor itself.
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }

        internal void F_usunNowePromocje(List<Promocja> NowePromocjeDoUsuniecia, out DB.Wynik wynik)
        {
            wynik = new DB.Wynik();
            wynik.RodzajBledu = DB.Wynik.TypBledu.Brak;
            SqlConnection sqlConn = null;
            string query = null;
            string zapytanie = "UsunNowePromocje";              // nazwa zapytania SQL
            SqlTransaction transaction = null;

            try
            {
                sqlConn = new SqlConnection(this.settings.ConnectionString);
                sqlConn.Open();
                //instrukcja zapytania SQL
                query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                //Rozpoczynamy transakcję
                transaction = sqlConn.BeginTransaction();
                //Przygotowujemy połączenie
                SqlCommand sqlCommand = new SqlCommand(query, sqlConn, transaction);
                //Przygotowujemy komendę  
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // One command serves the whole list; only its parameters change from one promotion
                // to the next.
                sqlCommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                //Wykonujemy pętlę z zapytaniami do promocji
                foreach (var promocja in NowePromocjeDoUsuniecia)
                {
                    //Nadajemy wartości parametrom zapytania
                    //Id
                    int id = promocja.Id;
                    // The key is sent as @IdPromocja here, while the insert query takes it as @Id.
                    sqlCommand.Parameters.AddWithValue("@IdPromocja", id);

                    //Czyszczenie parametrów
                    sqlCommand.ExecuteNonQuery();
                    // Cleared after each execution so the next promotion adds a fresh @IdPromocja
                    // instead of a second one.
                    sqlCommand.Parameters.Clear();
                }

                // dokonuję commit transakcji
                transaction.Commit();
            }
            catch (DB.BrakZapytaniaException exc)
            {
                if (transaction != null)
                {
                    // After a rollback nothing from this list stays deleted.
                    transaction.Rollback();
                }

                wynik = F_ustawDaneBledu(exc);
                return;
            }
            catch (SqlException sqlExc)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                // Reports the SQL text of UsunNowePromocje, the only query this method runs.
                wynik = F_ustawDaneBledu(sqlExc, query);
                return;
            }
            catch (Exception exc)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                wynik = F_ustawDaneBledu(exc, zapytanie);
                return;
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }

        internal void F_aktualizujNowePromocje(List<Promocja> NowePromocjeDoAktualizacji, out DB.Wynik wynik)
        {
            wynik = new DB.Wynik();
            wynik.RodzajBledu = DB.Wynik.TypBledu.Brak;
            SqlConnection sqlConn = null;
            string query = null;
            string zapytanie = "AktualizujNowePromocje";            // nazwa zapytania SQL
            SqlTransaction transaction = null;

            try
            {
                sqlConn = new SqlConnection(this.settings.ConnectionString);
                sqlConn.Open();
                //instrukcja zapytania SQL
                query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                //Rozpoczynamy transakcję
                transaction = sqlConn.BeginTransaction();
                //Przygotowujemy połączenie
                SqlCommand sqlCommand = new SqlCommand(query, sqlConn, transaction);
                //Przygotowujemy komendę  
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sqlCommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                //Wykonujemy pętlę z zapytaniami do promocji
                foreach (var promocja in NowePromocjeDoAktualizacji)
                {
                    //Nadajemy wartości parametrom zapytania
                    //Id 
                    int id = promocja.Id;
                    // This query entry has to declare @IdPromocja, not the @Id used by
                    // ZapiszPromocje.
                    sqlCommand.Parameters.AddWithValue("@IdPromocja", id);
                    //Nazwa
                    string nazwa = promocja.Nazwa;
                    sqlCommand.Parameters.AddWithValue("@Nazwa", nazwa);
                    //Rabat
                    decimal? rabat = promocja.Rabat;
                    sqlCommand.Parameters.AddWithValue("@Rabat", rabat);
                    //Od
                    DateTime? od = promocja.DataOd;
                    sqlCommand.Parameters.AddWithValue("@Od", od.HasValue ? (object)od.Value : DBNull.Value);
                    //Do
                    DateTime? Do = promocja.DataDo;
                    sqlCommand.Parameters.AddWithValue("@Do", Do.HasValue ? (object)Do.Value : DBNull.Value);
                    //CzyDowGrTw
                    bool czyDowGrTw = promocja.CzyDowolnaGrTw;
                    sqlCommand.Parameters.AddWithValue("@CzyDowGrTw", czyDowGrTw);
                    //CzyDowGrKh
                    bool czyDowGrKh = promocja.CzyDowolnaGrKh;
                    sqlCommand.Parameters.AddWithValue("@CzyDowGrKh", czyDowGrKh);
                    //CennikId
                    int? cennikId = promocja.CennikId;
                    // Same conversion as in the insert: the CennikId mask, or NULL when there is
                    // none.
                    sqlCommand.Parameters.AddWithValue("@CennikId", cennikId.HasValue ? (object)cennikId.Value : DBNull.Value);
                    //CennikNazwa
                    string cennikNazwa = promocja.CennikNazwa;
                    sqlCommand.Parameters.AddWithValue("@CennikNazwa", cennikNazwa);
                    //OgraniczonaCzasowo
                    bool ograniczonaCzasowo = promocja.OgraniczonaCzasowo;
                    sqlCommand.Parameters.AddWithValue("@OgraniczonaCzasowo", ograniczonaCzasowo);
                    //Interwal
                    int interwal = promocja.Interwal;
                    sqlCommand.Parameters.AddWithValue("@Interwal", interwal);
                    //CalyDzien
                    bool calyDzien = promocja.CalyDzien;
                    sqlCommand.Parameters.AddWithValue("@CalyDzien", calyDzien);
                    //Robocze
                    bool robocze = promocja.Robocze;
                    sqlCommand.Parameters.AddWithValue("@Robocze", robocze);
                    //PoczatekZCyklu
                    DateTime? poczatekZCyklu = promocja.PoczatekZCyklu;
                    sqlCommand.Parameters.AddWithValue("@PoczatekZCyklu", poczatekZCyklu.HasValue ? (object)poczatekZCyklu.Value : DBNull.Value);
                    //CoIle
                    int coIle = promocja.CoIle;
                    sqlCommand.Parameters.AddWithValue("@CoIle", coIle);
                    //DniTygodnia
                    int? dniTygodnia = promocja.DniTygodnia;
                    sqlCommand.Parameters.AddWithValue("@DniTygodnia", dniTygodnia);
                    //DzienMiesiaca
                    int? dzienMiesiaca = promocja.DzienMiesiaca;
                    sqlCommand.Parameters.AddWithValue("@DzienMiesiaca", dzienMiesiaca);
                    //DefinicjaZlozona
                    bool definicjaZlozona = promocja.DefinicjaZlozona;
                    sqlCommand.Parameters.AddWithValue("@DefinicjaZlozona", definicjaZlozona);
                    //DzienPorzadek
                    int? dzienPorzadek = promocja.DzienPorzadek;
                    sqlCommand.Parameters.AddWithValue("@DzienPorzadek", dzienPorzadek);
                    //DzienRodzaj
                    int? dzienRodzaj = promocja.DzienRodzaj;
                    sqlCommand.Parameters.AddWithValue("@DzienRodzaj", dzienRodzaj);
                    //Miesiac
                    int? miesiac = promocja.Miesiac;
                    sqlCommand.Parameters.AddWithValue("@Miesiac", miesiac);
                    //RodzajPowtorzen
                    int rodzajPowtorzen = promocja.RodzajPowtorzen;
                    sqlCommand.Parameters.AddWithValue("@RodzajPowtorzen", rodzajPowtorzen);
                    //IlePowtorzen
                    int? ilePowtorzen = promocja.IlePowtorzen;
                    sqlCommand.Parameters.AddWithValue("@IlePowtorzen", ilePowtorzen);
                    //KoniecPowtorzen
                    DateTime? koniecPowtorzen = promocja.KoniecPowtorzen;
                    sqlCommand.Parameters.AddWithValue("@KoniecPowtorzen", koniecPowtorzen.HasValue ? (object)koniecPowtorzen.Value : DBNull.Value);


                    //Czyszczenie parametrów
                    sqlCommand.ExecuteNonQuery();
                    // Cleared after each execution for the same reason as in the insert, since the
                    // command is shared across the list.
                    sqlCommand.Parameters.Clear();
                }

                // dokonuję commit transakcji
                transaction.Commit();
            }
            catch (DB.BrakZapytaniaException exc)
            {
                if (transaction != null)
                {
                    // Undoes the updates of promotions processed earlier in this call as well.
                    transaction.Rollback();
                }

                wynik = F_ustawDaneBledu(exc);
                return;
            }
            catch (SqlException sqlExc)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                // Only one query runs here, so the reported text is always that of
                // AktualizujNowePromocje.
                wynik = F_ustawDaneBledu(sqlExc, query);
                return;
            }
            catch (Exception exc)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                wynik = F_ustawDaneBledu(exc, zapytanie);
                return;
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }

        public void F_AktualizujWstawNowePromocje(List<Promocja> NowePromocjeDoAktualizacji, out DB.Wynik wynik)
        {
            wynik = new DB.Wynik();
            wynik.RodzajBledu = DB.Wynik.TypBledu.Brak;
            SqlConnection sqlConn = null;
            string query = null;
            string zapytanie = "AktualizujWstawNowePromocje";            // nazwa zapytania SQL
            SqlTransaction transaction = null;

            try
            {
                sqlConn = new SqlConnection(this.settings.ConnectionString);
                sqlConn.Open();
                //instrukcja zapytania SQL
                query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                //Rozpoczynamy transakcję
                transaction = sqlConn.BeginTransaction();
                //Przygotowujemy połączenie
                SqlCommand sqlCommand = new SqlCommand(query, sqlConn, transaction);
                //Przygotowujemy komendę  
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sqlCommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // Wykonujemy pętlę z zapytaniami do promocji
                foreach (var promocja in NowePromocjeDoAktualizacji)
                {
                    #region khpromocji
                    //Petla kontrahentów
                    foreach (var kontrahent in promocja.ListaKh)
                    {
                        // Contractor rows carry both flags false.
                        sqlCommand.Parameters.AddWithValue("@IdPromocja", promocja.Id);
                        sqlCommand.Parameters.AddWithValue("@cel", kontrahent);
                        sqlCommand.Parameters.AddWithValue("@czyTow", false);
                        sqlCommand.Parameters.AddWithValue("@czyGr", false);

                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Parameters.Clear();
                    }

                    //Petla grup kontrahentów
                    foreach (var grupakh in promocja.ListaGrKh)
                    {
                        // Contractor-group rows: @czyTow false, @czyGr true.
                        sqlCommand.Parameters.AddWithValue("@IdPromocja", promocja.Id);
                        sqlCommand.Parameters.AddWithValue("@cel", grupakh);
                        sqlCommand.Parameters.AddWithValue("@czyTow", false);
                        sqlCommand.Parameters.AddWithValue("@czyGr", true);

                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Parameters.Clear();
                    }

                    foreach (var towarId in promocja.ListaTw)
                    {
                        // Goods rows: @czyTow true, @czyGr false.
                        sqlCommand.Parameters.AddWithValue("@IdPromocja", promocja.Id);
                        sqlCommand.Parameters.AddWithValue("@cel", towarId);
                        sqlCommand.Parameters.AddWithValue("@czyTow", true);
                        sqlCommand.Parameters.AddWithValue("@czyGr", false);

                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Parameters.Clear();
                    }

                    foreach (var grupatw in promocja.ListaGrTw)
                    {
                        // Goods-group rows carry both flags true.
                        sqlCommand.Parameters.AddWithValue("@IdPromocja", promocja.Id);
                        sqlCommand.Parameters.AddWithValue("@cel", grupatw);
                        sqlCommand.Parameters.AddWithValue("@czyTow", true);
                        sqlCommand.Parameters.AddWithValue("@czyGr", true);

                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Parameters.Clear();
                    }
                    #endregion
                }

                // dokonuję commit transakcji
                transaction.Commit();
            }
            catch (DB.BrakZapytaniaException exc)
            {
                if (transaction != null)
                {
                    // Links already written for earlier promotions in this call are undone too.
                    transaction.Rollback();
                }

                wynik = F_ustawDaneBledu(exc);
                return;
            }
            catch (SqlException sqlExc)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                wynik = F_ustawDaneBledu(sqlExc, query);
                return;
            }
            catch (Exception exc)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                wynik = F_ustawDaneBledu(exc, zapytanie);
                return;
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }
        /// <summary>
        /// Replaces each promotion's contractor ids with the IdKontrahenta values that the
        /// PodmienIdKh query returns for them, with one reader call per contractor. Only the first
        /// row of each result is read and a contractor with no row is dropped, so ListaKh can
        /// shrink: [10, 20] with a row only for 10, say IdKontrahenta 501, ends with ListaKh
        /// cleared and only 501 passed to DodajDoKontrahentow.
        /// </summary>
        public void PodmienIdKh(out DB.Wynik wynik, ref List<Promocja> listaNowychPromocjiZewn)
        {
            wynik = new DB.Wynik();
            wynik.RodzajBledu = DB.Wynik.TypBledu.Brak;
            SqlConnection sqlConn = null;
            string query = null;
            string zapytanie = "PodmienIdKh";

            try
            {
                sqlConn = new SqlConnection(settings.ConnectionString);
                sqlConn.Open();

                // The query text and type are loaded once and reused for every contractor of every
                // promotion.
                query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                SqlCommand sqlCommand = new SqlCommand(query, sqlConn);
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sqlCommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // The method never assigns listaNowychPromocjiZewn, so the caller's list stays the
                // same object and only the promotions in it change.
                foreach (var promocja in listaNowychPromocjiZewn)
                {
                    // Collected separately because ListaKh is being enumerated below and cannot be
                    // cleared until that loop ends.
                    List<int> listaUproszczonaIdKontrahentow = new List<int>();

                    // Promotions with a null or empty ListaKh are left as they are.
                    if (promocja.ListaKh != null && promocja.ListaKh.Count > 0)
                    {
                        //sprawdza id kontrahenta
                        foreach (var kontrahent in promocja.ListaKh)
                        {
                            sqlCommand.Parameters.AddWithValue("@Kh", kontrahent);

                            // Each reader is closed at the end of its pass, before the next
                            // ExecuteReader on the same connection.
                            SqlDataReader reader = sqlCommand.ExecuteReader();
                            if (reader.Read())
                            {
                                // Only the first row counts and further rows for the same
                                // contractor are ignored; the cast expects IdKontrahenta to come
                                // back as int.
                                listaUproszczonaIdKontrahentow.Add((int)reader["IdKontrahenta"]);
                            }

                            sqlCommand.Parameters.Clear();
                            reader.Close();
                        }
                        // A failure before this point leaves the current promotion's ListaKh
                        // untouched, while promotions handled earlier keep their rewritten ids.
                        promocja.ListaKh.Clear();
                        foreach (var item in listaUproszczonaIdKontrahentow)
                        {
                            promocja.DodajDoKontrahentow(item);
                        }
                    }



                }
            }
            catch (DB.BrakZapytaniaException exc)
            {
                // No rollback here: this method opens no transaction.
                wynik = F_ustawDaneBledu(exc);
                return;
            }
            catch (SqlException sqlExc)
            {
                wynik = F_ustawDaneBledu(sqlExc, query);
                return;
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, zapytanie);
                return;
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }


        //zamienia nazwe cennika na id cennika BD(nadawane przez Sprintera)
        internal void PodmienIdCennikow(out DB.Wynik wynik, ref List<Promocja> listaNowychPromocjiZewn, bool czyGT)
        {
            // CennikId is filled as a bit mask, one bit per matched price list, set as 1 <<
            // IdSprint. With czyGT the promotion's ListaIdCennikow numbers are matched against
            // CennikNrGT keys built as "Cennik" plus the number; otherwise the comma-separated
            // CennikNazwa is matched against Nazwa. Bits are ORed onto any value already in
            // CennikId, and a promotion with no match keeps CennikId unchanged, possibly null.
            wynik = new DB.Wynik();
            wynik.RodzajBledu = DB.Wynik.TypBledu.Brak;
            SqlConnection sqlConn = null;
            string query = null;
            string zapytanie = "PobierzTlumaczenieCennikow";

            try
            {
                sqlConn = new SqlConnection(settings.ConnectionString);
                sqlConn.Open();

                query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                SqlCommand sqlCommand = new SqlCommand(query, sqlConn);
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sqlCommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                //pobiera wszystkie cenniki z BD (mają przypisanego IdCennika)
                //Dictionary [ nazwa cennika, id cennika z BD]
                Dictionary<string, int> dictZGryfem = new Dictionary<string, int>();
                // Only one of the two dictionaries is filled, depending on czyGT.
                Dictionary<string, int> dictNazw = new Dictionary<string, int>();
                // The using block closes the reader even when a cast or a dictionary Add throws.
                using (var reader = sqlCommand.ExecuteReader())
                {
                    if (czyGT)
                    {
                        while (reader.Read())
                        {
                            // Rows without IdSprint have no bit to contribute and are skipped.
                            if (reader["IdSprint"] != DBNull.Value)
                            {
                                // Add throws on a repeated CennikNrGT, which ends the method in
                                // the general catch with every CennikId untouched, since
                                // promotions are processed only after all rows are read.
                                dictZGryfem.Add((string)reader["CennikNrGT"], (int)reader["IdSprint"]);
                            }
                        }
                        foreach (var promocja in listaNowychPromocjiZewn)
                        {
                            foreach (var idCennika in promocja.ListaIdCennikow)
                            {
                                // Example: ListaIdCennikow [3] looks up "Cennik3"; if that row has
                                // IdSprint 2, CennikId becomes 0 | 1 << 2 = 4, and a further match
                                // with IdSprint 5 makes it 4 | 32 = 36.
                                if (dictZGryfem.TryGetValue("Cennik" + idCennika, out int idBD))
                                {
                                    // Starting from 0 lets the lifted |= produce a value; a null
                                    // CennikId would stay null.
                                    if (!promocja.CennikId.HasValue)
                                        promocja.CennikId = 0;
                                    // C# masks an int shift count to its low five bits, so
                                    // IdSprint values 0 to 30 give distinct positive bits, 31 sets
                                    // the sign bit and 32 wraps to bit 0.
                                    promocja.CennikId |= 1 << idBD;
                                }
                            }
                        }
                    }
                    else
                    {
                        while (reader.Read())
                        {
                            object nazwa = reader["Nazwa"];
                            object id = reader["IdSprint"];
                            if (nazwa != DBNull.Value && id != DBNull.Value)
                            {
                                // The first row for a given name wins and later rows with the same
                                // name are skipped, unlike the GT branch, where a repeated key
                                // throws.
                                if (nazwa is string key && !dictNazw.ContainsKey(key))
                                {
                                    dictNazw.Add(key, (int)id);
                                }
                            }
                        }
                        foreach (var promocja in listaNowychPromocjiZewn)
                        {
                            // A value like "Detal, Hurt" yields "Detal" and "Hurt"; trimming lets
                            // names written with a space after the comma match. A null CennikNazwa
                            // is treated as an empty string.
                            string[] cenniki = (promocja.CennikNazwa ?? string.Empty).Split(',').Select(n => n.Trim()).ToArray();
                            //sprawdza z jakimi idCennikow jest dany cennik
                            foreach (var cennik in cenniki)
                            {
                                // The lookup is case-sensitive because the dictionary uses the
                                // default string comparer.
                                if (dictNazw.TryGetValue(cennik, out int idBD))
                                {
                                    if (!promocja.CennikId.HasValue)
                                        promocja.CennikId = 0;
                                    // Same bit rule as the GT branch, so one promotion can collect
                                    // several price-list bits.
                                    promocja.CennikId |= 1 << idBD;
                                }
                            }
                        }
                    }
                }

            }
            catch (DB.BrakZapytaniaException exc)
            {
                wynik = F_ustawDaneBledu(exc);
                return;
            }
            catch (SqlException sqlExc)
            {
                wynik = F_ustawDaneBledu(sqlExc, query);
                return;
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, zapytanie);
                return;
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }


        /// <summary>
        /// Runs the WyczyscCennikiPodrzedne query once, with no parameters and no transaction.
        /// </summary>
        internal void F_wyczyscCennikiPodrzedne(out DB.Wynik wynik)
        {
            wynik = new DB.Wynik();
            wynik.RodzajBledu = DB.Wynik.TypBledu.Brak;
            SqlConnection sqlConn = null;
            string query = null;
            string zapytanie = "WyczyscCennikiPodrzedne";

            try
            {
                sqlConn = new SqlConnection(this.settings.ConnectionString);
                sqlConn.Open();
                //instrukcja zapytania SQL
                query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                //Przygotowujemy połączenie
                SqlCommand sqlCommand = new SqlCommand(query, sqlConn);
                //Przygotowujemy komendę  
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sqlCommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // Whatever this statement changes is applied at once, with no transaction to undo
                // it.
                sqlCommand.ExecuteNonQuery();
            }
            catch (DB.BrakZapytaniaException exc)
            {
                wynik = F_ustawDaneBledu(exc);
                return;
            }
            catch (SqlException sqlExc)
            {

                wynik = F_ustawDaneBledu(sqlExc, query);
                return;
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, zapytanie);
                return;
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }


        /// <summary>
        /// Runs the WyczyscNowePromocje query once, with no parameters and no transaction.
        /// </summary>
        internal void F_wyczyscNowePromocje(out DB.Wynik wynik)
        {
            wynik = new DB.Wynik();
            wynik.RodzajBledu = DB.Wynik.TypBledu.Brak;
            SqlConnection sqlConn = null;
            string query = null;
            string zapytanie = "WyczyscNowePromocje";               // nazwa zapytania SQL

            try
            {
                sqlConn = new SqlConnection(this.settings.ConnectionString);
                sqlConn.Open();
                //instrukcja zapytania SQL
                query = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                //Przygotowujemy połączenie
                SqlCommand sqlCommand = new SqlCommand(query, sqlConn);
                //Przygotowujemy komendę  
                sqlCommand.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                sqlCommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // A failure here is reported through wynik; nothing is rolled back.
                sqlCommand.ExecuteNonQuery();
            }
            catch (DB.BrakZapytaniaException exc)
            {
                wynik = F_ustawDaneBledu(exc);
                return;
            }
            catch (SqlException sqlExc)
            {

                wynik = F_ustawDaneBledu(sqlExc, query);
                return;
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, zapytanie);
                return;
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }

        /// <summary>
        /// For each NumeracjaDokumentu, runs either the warehouse or the sales numbering query,
        /// chosen by Magazynowy, with the document type and the two flags as typed parameters. No
        /// transaction is used, so entries processed before a failure stay applied; an empty list
        /// only opens and closes the connection.
        /// </summary>
        internal void F_zmienParametryNumeracji(List<NumeracjaDokumentu> parametry,out DB.Wynik wynik)
        {
            // Empty rather than null because both are set per entry; an error raised before the
            // first entry is reported with these empty values.
            string zapytanie = string.Empty;
            string query = string.Empty;
            SqlConnection sqlConn = null;

            wynik = new DB.Wynik();
            wynik.RodzajBledu = DB.Wynik.TypBledu.Brak;

            try
            {
                sqlConn = new SqlConnection(this.settings.ConnectionString);
                sqlConn.Open();

                
                foreach (NumeracjaDokumentu numeracja in parametry)
                {
                    // The query can differ from one entry to the next, so it is chosen and loaded
                    // again on each pass.
                    zapytanie = numeracja.Magazynowy ? "UstawParametryNumeracjiMagazynowych" : "UstawParametryNumeracjiSprzedazy";
                    var zapytanieSQl =m_zapytaniaHandler.F_zwrocZapytanie(zapytanie);

                    // A new command is built per entry, and query is assigned inline so a
                    // SqlException reports the text of the entry being run.
                    SqlCommand sqlCommand = new SqlCommand(query = zapytanieSQl.Tresc, sqlConn);
                    sqlCommand.CommandType = zapytanieSQl.TypZapytania;
                    sqlCommand.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                    // Explicit Int and Bit types fix the parameter types instead of inferring them
                    // from the values, unlike the AddWithValue calls in the promotion methods.
                    sqlCommand.Parameters.Add("@typ", System.Data.SqlDbType.Int).Value = numeracja.TypDokumentu;
                    sqlCommand.Parameters.Add("@lamPrzezMagazyn", System.Data.SqlDbType.Bit).Value = numeracja.LamanePrzezMagazyn ;
                    sqlCommand.Parameters.Add("@lamPrzezMiesiac", System.Data.SqlDbType.Bit).Value = numeracja.LamanePrzezMiesiac;

                    sqlCommand.ExecuteNonQuery();
                }

            }
            catch (DB.BrakZapytaniaException exc)
            {
                wynik = F_ustawDaneBledu(exc);
                return;
            }
            catch (SqlException sqlExc)
            {

                wynik = F_ustawDaneBledu(sqlExc, query);
                return;
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, zapytanie);
                return;
            }
            finally
            {
                if (sqlConn != null)
                {
                    sqlConn.Close();
                    sqlConn.Dispose();
                }
            }
        }





        /// <summary>
        /// log4net logger named after ForestDB: inside a static field initializer GetCurrentMethod
        /// returns the type's static constructor, whose DeclaringType is this class.
        /// </summary>
        private readonly static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
