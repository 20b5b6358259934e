/*
 * Wraps SQL Server calls for sessions, user permissions, customer records and payment data, and
 * reports query-lookup and database errors through an out Wynik instead of throwing them. Every
 * method starts with a Wynik set to BezBledu and gets a connection from F_zwrocSqlConnection: the
 * Wspolny one, or Dokument for F_zwrocNoweId and F_zmienStanDokumentu. It then looks up the
 * command text by key through m_zapytaniaHandler, binds parameters and runs the command. A
 * BrakZapytaniaException from the lookup or a SqlException from execution replaces wynik with what
 * F_ustawDaneBledu builds, and value-returning methods then return -1, null or an empty
 * collection. Readers are closed in finally blocks, while the connection is left as
 * F_zwrocSqlConnection returned it.
 */
using Forest.Obiekty;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using Forest.Common.DB;

namespace Forest.BazaDanych
{
    /// <summary>
    /// Klasa do odczytu z bazy danych
    /// </summary>
    public partial class DBReader
    {
        #region SQL

        #region I domyślne
     

        /// <summary>
        /// Wprowadza otwierającego sesję
        /// </summary>
        /// <param name="sesjaId">Id sesji</param>
        /// <param name="otwierajacyId">Id otwierającego sesję użytkownika</param>
        /// <param name="wynik">Wynik operacji</param>
        public void F_wprowadzOtwierajacegoSesji(int sesjaId,int otwierajacyId, out Wynik wynik)
        {
            // wynik starts as success and is replaced only inside a catch, so BezBledu means
            // neither caught exception type occurred. Any other exception, such as a
            // NullReferenceException, leaves the method, and no Wynik reaches the caller.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            // Declared outside try so the SqlException handler can pass the command text to
            // F_ustawDaneBledu. If the lookup itself fails, query is still empty, and that path
            // uses the overload that takes no query.
            string query = string.Empty;

            try
            {
                // ExecuteNonQuery needs an open connection and nothing here opens one, so
                // F_zwrocSqlConnection must return a connection that is ready to use.
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // The command text is found by key. A lookup that raises BrakZapytaniaException is
                // handled by the first catch below.
                query = m_zapytaniaHandler.F_zwrocZapytanie("otwierajacysesji").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                // With StoredProcedure, the looked-up text is treated as a procedure name, and the
                // parameters below are matched by name to that procedure's parameters.
                sqlReader.CommandType = CommandType.StoredProcedure;

                // Both parameters are typed Int and take int arguments, which cannot be null, so
                // both are always sent.
                sqlReader.Parameters.Add("@sesja", SqlDbType.Int);
                sqlReader.Parameters["@sesja"].Value = sesjaId;

                sqlReader.Parameters.Add("@otwierajacy", SqlDbType.Int);
                sqlReader.Parameters["@otwierajacy"].Value = otwierajacyId;


                // The affected-row count is ignored; success is judged only by the absence of a
                // SqlException.
                sqlReader.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
            }

        }


        /// <summary>
        /// Zwraca nowe id w tabeli
        /// </summary>
        /// <param name="nazwaTabeli">nazwa tabeli</param>
        /// <param name="wynik">Wynik</param>
        /// <returns>Nowe id</returns>
        public int F_zwrocNoweId(string nazwaTabeli, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            try
            {
                // Uses the Dokument connection, whereas every session method in this class uses
                // Wspolny.
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Dokument);

                query = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnoweid").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                sqlReader.CommandType = CommandType.StoredProcedure;

                // The table name is sent as an NVarChar(255) value, not spliced into SQL text.
                // Which table names are accepted is decided by the procedure.
                sqlReader.Parameters.Add("@nazwaTabeli", SqlDbType.NVarChar, 255);
                sqlReader.Parameters["@nazwaTabeli"].Value = nazwaTabeli;

                sqlReader.Parameters.Add("@id", SqlDbType.Int);
                // Output-only parameter; the procedure writes the allocated id here, and it is
                // read back after execution.
                sqlReader.Parameters["@id"].Direction = ParameterDirection.Output;

                sqlReader.ExecuteNonQuery();

                // If the procedure leaves @id NULL, Value is DBNull and this cast throws
                // InvalidCastException. Neither catch handles that, so it reaches the caller.
                int id = (int)sqlReader.Parameters["@id"].Value;

                return id;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                // -1 signals failure alongside wynik, so a caller must check one of them before
                // using the result as an id.
                return -1;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
                return -1;
            }


        }


        #endregion

        #region Kontrahenci

        /// <summary>
        /// Dodaje kontrahenta do bazy danych
        /// </summary>
        /// <param name="podmiot">Podmiot do dodania</param>
        /// <param name="wynik">Wynik operacji</param>
        public void F_wprowadzKontrahenta(Podmiot podmiot, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("wstawpodmiot").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                sqlReader.CommandType = CommandType.StoredProcedure;
                // AddWithValue infers each SQL type from the CLR type of the property, so changing
                // a property's type changes what the procedure receives.
                sqlReader.Parameters.AddWithValue("@nazwa", podmiot.Nazwa);
                sqlReader.Parameters.AddWithValue("@akronim", podmiot.Akronim);
                // An empty Symbol becomes null. SqlClient does not send a parameter whose Value is
                // null, so the procedure sees @symbol as omitted rather than as an empty string.
                // Any other property that is null is dropped the same way.
                sqlReader.Parameters.AddWithValue("@symbol", string.IsNullOrEmpty(podmiot.Symbol)?null:podmiot.Symbol);
                sqlReader.Parameters.AddWithValue("@NIP", podmiot.NIP);
                // podmiot.Adres, and Adres.Wojewodztwo on the @wojewodztwo line, must be non-null.
                // Otherwise a NullReferenceException is thrown, which neither catch handles.
                sqlReader.Parameters.AddWithValue("@ulica", podmiot.Adres.Ulica);
                sqlReader.Parameters.AddWithValue("@nrDomu", podmiot.Adres.NrDomu);
                sqlReader.Parameters.AddWithValue("@nrLokalu", podmiot.Adres.NrLokalu);
                sqlReader.Parameters.AddWithValue("@kod", podmiot.Adres.Kod);
                sqlReader.Parameters.AddWithValue("@miejscowosc", podmiot.Adres.Miejscowosc);
                // Only Wojewodztwo.Id is sent, not the object itself.
                sqlReader.Parameters.AddWithValue("@wojewodztwo", podmiot.Adres.Wojewodztwo.Id);
                sqlReader.Parameters.AddWithValue("@kodKarty", podmiot.KodKarty);
                sqlReader.Parameters.AddWithValue("@program", podmiot.Program);
                sqlReader.Parameters.AddWithValue("@detaliczny", podmiot.Detaliczny);
                sqlReader.Parameters.AddWithValue("@PESEL", podmiot.PESEL);
                sqlReader.Parameters.AddWithValue("@telefon", podmiot.Adres.Telefon);
                sqlReader.Parameters.AddWithValue("@www", podmiot.WWW);
                sqlReader.Parameters.AddWithValue("@email", podmiot.Email);
                sqlReader.Parameters.AddWithValue("@kredytKupiecki", podmiot.KredytKupiecki);
                sqlReader.Parameters.AddWithValue("@czyUproszczony", podmiot.CzyUproszczony);
                sqlReader.Parameters.Add("@id", SqlDbType.Int);
                // Output-only parameter; after execution it holds the key the procedure assigned
                // to the new row.
                sqlReader.Parameters["@id"].Direction = ParameterDirection.Output;

                sqlReader.ExecuteNonQuery();

                // Changes the caller's object: on success podmiot.Id holds the database key. On a
                // caught error this line is skipped and Id keeps its previous value. A NULL @id
                // throws InvalidCastException here, which neither catch handles.
                podmiot.Id = (int)sqlReader.Parameters["@id"].Value;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
            }

        }

        /// <summary>
        /// Zmienia kontrahenta w tabeli
        /// </summary>
        /// <param name="podmiot">Dane nowego podmiotu</param>
        /// <param name="wynik">Wynik operacji</param>
        public void F_zmienKontrahenta(Podmiot podmiot, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("zmienpodmiot").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                sqlReader.CommandType = CommandType.StoredProcedure;


                // @idPdm selects the row to change, so podmiot.Id must already hold a database
                // key, such as the one F_wprowadzKontrahenta writes back. Parameters are matched
                // by name, so their order differing from the insert method has no effect.
                sqlReader.Parameters.AddWithValue("@idPdm", podmiot.Id);
                sqlReader.Parameters.AddWithValue("@nazwa", podmiot.Nazwa);
                sqlReader.Parameters.AddWithValue("@akronim", podmiot.Akronim);
                sqlReader.Parameters.AddWithValue("@NIP", podmiot.NIP);
                sqlReader.Parameters.AddWithValue("@ulica", podmiot.Adres.Ulica);
                sqlReader.Parameters.AddWithValue("@nrDomu", podmiot.Adres.NrDomu);
                sqlReader.Parameters.AddWithValue("@nrLokalu", podmiot.Adres.NrLokalu);
                sqlReader.Parameters.AddWithValue("@kod", podmiot.Adres.Kod);
                sqlReader.Parameters.AddWithValue("@miejscowosc", podmiot.Adres.Miejscowosc);
                sqlReader.Parameters.AddWithValue("@wojewodztwo", podmiot.Adres.Wojewodztwo.Id);
                sqlReader.Parameters.AddWithValue("@program", podmiot.Program);
                sqlReader.Parameters.AddWithValue("@symbol", string.IsNullOrEmpty(podmiot.Symbol) ? null : podmiot.Symbol);
                sqlReader.Parameters.AddWithValue("@detaliczny", podmiot.Detaliczny);
                sqlReader.Parameters.AddWithValue("@PESEL", podmiot.PESEL);
                sqlReader.Parameters.AddWithValue("@telefon", podmiot.Adres.Telefon);
                sqlReader.Parameters.AddWithValue("@kodKarty", podmiot.KodKarty);
                sqlReader.Parameters.AddWithValue("@czyUproszczony", podmiot.CzyUproszczony);
                sqlReader.Parameters.AddWithValue("@www", podmiot.WWW);
                // Unlike F_poprawKontrahenta, this call passes no @kredytKupiecki, so no
                // KredytKupiecki value reaches the zmienpodmiot procedure.
                sqlReader.Parameters.AddWithValue("@email", podmiot.Email);

                sqlReader.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
            }

        }


        /// <summary>
        /// Poprawia kontrahenta w tabeli
        /// </summary>
        /// <param name="podmiot">Podmiot</param>
        /// <param name="wynik">Wynik operacji</param>
        public void F_poprawKontrahenta(Podmiot podmiot, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // Runs poprawpodmiot with @idPdm plus the insert method's input fields, except
                // @symbol, which is not passed. F_zmienKontrahenta, in contrast, passes @symbol
                // and omits @kredytKupiecki.
                query = m_zapytaniaHandler.F_zwrocZapytanie("poprawpodmiot").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                sqlReader.CommandType = CommandType.StoredProcedure;


                // podmiot.Id must already identify an existing row, as in F_zmienKontrahenta.
                // Adres and Adres.Wojewodztwo must be non-null, or a NullReferenceException is
                // thrown that neither catch handles.
                sqlReader.Parameters.AddWithValue("@idPdm", podmiot.Id);
                sqlReader.Parameters.AddWithValue("@nazwa", podmiot.Nazwa);
                sqlReader.Parameters.AddWithValue("@akronim", podmiot.Akronim);
                sqlReader.Parameters.AddWithValue("@NIP", podmiot.NIP);
                sqlReader.Parameters.AddWithValue("@ulica", podmiot.Adres.Ulica);
                sqlReader.Parameters.AddWithValue("@nrDomu", podmiot.Adres.NrDomu);
                sqlReader.Parameters.AddWithValue("@nrLokalu", podmiot.Adres.NrLokalu);
                sqlReader.Parameters.AddWithValue("@kod", podmiot.Adres.Kod);
                sqlReader.Parameters.AddWithValue("@miejscowosc", podmiot.Adres.Miejscowosc);
                sqlReader.Parameters.AddWithValue("@wojewodztwo", podmiot.Adres.Wojewodztwo.Id);
                sqlReader.Parameters.AddWithValue("@kodKarty", podmiot.KodKarty);
                sqlReader.Parameters.AddWithValue("@program", podmiot.Program);
                sqlReader.Parameters.AddWithValue("@detaliczny", podmiot.Detaliczny);
                sqlReader.Parameters.AddWithValue("@PESEL", podmiot.PESEL);
                sqlReader.Parameters.AddWithValue("@telefon", podmiot.Adres.Telefon);
                sqlReader.Parameters.AddWithValue("@www", podmiot.WWW);
                sqlReader.Parameters.AddWithValue("@email", podmiot.Email);
                sqlReader.Parameters.AddWithValue("@kredytKupiecki", podmiot.KredytKupiecki);
                sqlReader.Parameters.AddWithValue("@czyUproszczony", podmiot.CzyUproszczony);
                sqlReader.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
            }

        }

        #endregion

        #region Sesje
        
        /// <summary>
        /// Anuluje otwieranie sesji
        /// </summary>
        /// <param name="sesja">Identyfikator sesji</param>
        /// <param name="login">Login Operatora anulującego otwieranie sesji</param>
        /// <param name="wynik">Wynik operacji</param>
        public void F_anulujOtwarcieSesji(int sesja,string login, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("anulujotwarciesesji").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                sqlReader.CommandType = CommandType.StoredProcedure;


                // Typed NVarChar(255). A null login leaves Value null, so SqlClient does not send
                // @login at all.
                sqlReader.Parameters.Add("@login", SqlDbType.NVarChar, 255);
                sqlReader.Parameters["@login"].Value = login;


                // The session id goes with the operator's login; nothing is read back, so success
                // means only that no SqlException was raised.
                sqlReader.Parameters.Add("@sesja", SqlDbType.Int);
                sqlReader.Parameters["@sesja"].Value = sesja;
                sqlReader.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
            }
        }

      
        #region Uprawnienia

        /// <summary>
        /// Zwraca wszystkie posiadane uprawnienia
        /// </summary>
        /// <param name="wynik">Wynik</param>
        /// <returns>Wszystkie posiadane uprawnienia</returns>
        public List<Uprawnienie> F_zwrocWszystkieUprawnienia(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            // Declared before try so that finally can close it even when ExecuteReader or a row
            // read throws.
            SqlDataReader sqlReader = null;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("uprawnienia").Tresc;

                // CommandType is left at Text, so the looked-up text runs as a SQL batch rather
                // than as a procedure name, and it takes no parameters.
                SqlCommand sqlCommand = new SqlCommand(query, connection);


                sqlReader = sqlCommand.ExecuteReader();

                List<Uprawnienie> lista = new List<Uprawnienie>();
                // Each row becomes one Uprawnienie. An empty result yields an empty list, not
                // null.
                while (sqlReader.Read())
                {
                    Uprawnienie uprawnienie = new Uprawnienie();
                    // DBNull.ToString() returns an empty string, so NULL columns give "" rather
                    // than null. The name is lower-cased with the current culture: for example,
                    // "Admin" becomes "admin".
                    uprawnienie.Nazwa = sqlReader["nazwa"].ToString().ToLower();
                    uprawnienie.Opis = sqlReader["opis"].ToString();
                    uprawnienie.Tytul = sqlReader["tytul"].ToString();
                    lista.Add(uprawnienie);
                }

                return lista;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                // Errors return null, unlike the payment methods below, which return empty
                // collections, so callers must null-check the result here.
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
                return null;
            }
            finally
            {
                // The reader is null when the lookup or ExecuteReader threw. Otherwise it is
                // closed before the method returns; closing it does not close the connection,
                // because no CommandBehavior was given.
                if (sqlReader != null)
                {
                    sqlReader.Close();
                    sqlReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Zwraca listę uprawnień określonego użytkownika
        /// </summary>
        /// <param name="login">Login użytkownika</param>
        /// <param name="wynik">Wynik operacji</param>
        /// <returns>Lista uprawnień użytkownika</returns>
        public List<Uprawnienie> F_zwrocListeUprawnien(string login, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            SqlDataReader sqlReader = null;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("zwrocuprawnienia").Tresc;

                SqlCommand sqlCommand = new SqlCommand(query, connection);
                
                // CommandType stays Text, so the looked-up SQL must itself refer to
                // @nazwaUzytkownika. AddWithValue sends a string login as NVarChar, and a null
                // login is not sent at all.
                sqlCommand.Parameters.AddWithValue("@nazwaUzytkownika", login);
                sqlReader = sqlCommand.ExecuteReader();

                List<Uprawnienie> lista = new List<Uprawnienie>();
                while (sqlReader.Read())
                {
                    Uprawnienie uprawnienie = new Uprawnienie();
                    // Reads the name from column uprawnienie, not nazwa as in
                    // F_zwrocWszystkieUprawnienia. It is lower-cased the same way, so names from
                    // both methods have the same case form.
                    uprawnienie.Nazwa = sqlReader["uprawnienie"].ToString().ToLower();
                    uprawnienie.Opis = sqlReader["opis"].ToString();
                    uprawnienie.Tytul = sqlReader["tytul"].ToString();
                    lista.Add(uprawnienie);
                }

                return lista;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
                return null;
            }
            finally
            {
                if (sqlReader != null)
                {
                    sqlReader.Close();
                    sqlReader.Dispose();
                }
            }
        }



        #endregion

        #region Sesja w bazie danych



        /// <summary>
        /// Ustawia w bazie danych nową sesję
        /// </summary>
        /// <param name="login">Login użytkownika</param>
        /// <param name="wynik">Wynik operacji</param>
        public int F_otworzSesje(string login, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("otworzsesje").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                sqlReader.CommandType = CommandType.StoredProcedure;


                sqlReader.Parameters.Add("@login", SqlDbType.NVarChar, 255);
                sqlReader.Parameters["@login"].Value = login;


                sqlReader.Parameters.Add("@stanowisko", SqlDbType.NVarChar, 255);
                // DBNull.Value sends an explicit SQL NULL; a plain null would leave @stanowisko
                // out of the call entirely.
                sqlReader.Parameters["@stanowisko"].Value = DBNull.Value;
                
                sqlReader.Parameters.Add("@czas", SqlDbType.DateTime);
                // DateTime.Now is this machine's local clock, not server time. F_zakonczSesje and
                // F_zakonczSesjeUzytkownika stamp their times the same way.
                sqlReader.Parameters["@czas"].Value = DateTime.Now;
                sqlReader.Parameters.Add("@sesja", SqlDbType.Int);
                // Output-only parameter through which the procedure returns the new session id.
                sqlReader.Parameters["@sesja"].Direction = ParameterDirection.Output;
             
                sqlReader.ExecuteNonQuery();

                wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
                // A NULL in @sesja throws InvalidCastException here, which neither catch handles.
                // On the caught errors, -1 is returned instead of an id.
                int sesja = (int)sqlReader.Parameters["@sesja"].Value;
                return sesja;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return -1;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
                return -1;
            }
        }

        /// <summary>
        /// Ustanawia połączenie do bazy danych
        /// </summary>
        /// <param name="sesja">Identyfikator sesji</param>
        /// <param name="wynik">Wynik operacji</param>
        public void F_ustanowPolaczenie(int sesja,  out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("ustawpolaczenie").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                sqlReader.CommandType = CommandType.StoredProcedure;

                // Only the session id is sent. The procedure's effect is not checked here: success
                // means only that no SqlException was raised.
                sqlReader.Parameters.Add("@sesja", SqlDbType.Int);
                sqlReader.Parameters["@sesja"].Value = sesja;
                sqlReader.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
            }
        }

        /// <summary>
        /// Zamyka sesję w bazie
        /// </summary>
        /// <param name="sesja">Identyfikator sesji</param>
        /// <param name="wynik">Wynik operacji</param>
        public void F_zakonczSesje(int sesja, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            try
            {

                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("zakonczsesje").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                sqlReader.CommandType = CommandType.StoredProcedure;

                // The end time is the client's local DateTime.Now at the moment of the call, not a
                // server timestamp.
                sqlReader.Parameters.Add("@czas", SqlDbType.DateTime);
                sqlReader.Parameters["@czas"].Value = DateTime.Now;

                sqlReader.Parameters.Add("@sesja", SqlDbType.Int);
                sqlReader.Parameters["@sesja"].Value = sesja;

                sqlReader.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
            }

        }

        /// <summary>
        /// Zkanczza sesję użytkownika w bazie danych
        /// </summary>
        /// <param name="wlascicielSesji">Użytkownik sesji do zakończenia</param>
        /// <param name="zamykajacy">Użytkownik zamykający sesje</param>
        /// <param name="wynik">Wynik operacji</param>
        public void F_zakonczSesjeUzytkownika(Uzytkownik wlascicielSesji, Uzytkownik zamykajacy, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("zakonczsesjeuzytkownika").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                sqlReader.CommandType = CommandType.StoredProcedure;

                // Ends sessions by user rather than by session id: @uzytkownik takes the owner's
                // Id and @zamykajacy the closing user's Id. Both objects must be non-null, or a
                // NullReferenceException is thrown that neither catch handles.
                sqlReader.Parameters.Add("@uzytkownik", SqlDbType.Int);
                sqlReader.Parameters["@uzytkownik"].Value = wlascicielSesji.Id;
                sqlReader.Parameters.Add("@czas", SqlDbType.DateTime);
                sqlReader.Parameters["@czas"].Value = DateTime.Now;
                sqlReader.Parameters.Add("@zamykajacy", SqlDbType.Int);
                sqlReader.Parameters["@zamykajacy"].Value = zamykajacy.Id;

                sqlReader.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
            }
        }
        #endregion

        /// <summary>
        /// Zwraca formy platnosci dokumentu
        /// </summary>
        /// <param name="idDokumentu">Identyfikator dokumentu</param>
        /// <param name="wynik">Wynik operacji</param>
        /// <returns>Formy platnosci dokumentu</returns>
        public SortedDictionary<FormaPlatnosci, decimal> F_zwrocFormyPlatnosciDokumentu(int idDokumentu, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            SqlDataReader sqlReader = null;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("platnoscidokumentu").Tresc;
                // Recorded before execution, so a successful Wynik also carries the SQL that was
                // run. On a caught error, wynik is replaced by F_ustawDaneBledu's result.
                wynik.ZapytanieSQL = query;
                SqlCommand sqlCommand = new SqlCommand(query, connection);
                sqlCommand.CommandType = CommandType.StoredProcedure;

                sqlCommand.Parameters.Add("@dokumentId", SqlDbType.Int);
                sqlCommand.Parameters["@dokumentId"].Value = idDokumentu;

                sqlReader = sqlCommand.ExecuteReader();

                // Keys are compared by the SortedDictionary's default comparer for FormaPlatnosci.
                // Rows whose forms compare equal therefore share one entry, and enumeration
                // follows that ordering.
                SortedDictionary<FormaPlatnosci, decimal> lista = new SortedDictionary<FormaPlatnosci, decimal>();

                while (sqlReader.Read())
                {
                    FormaPlatnosci forma = new FormaPlatnosci();
                    // Values are parsed from their string form. A NULL column becomes "" and
                    // throws FormatException, which neither catch handles.
                    forma.Id = int.Parse(sqlReader["id"].ToString());
                    forma.Priorytet = int.Parse(sqlReader["priorytet"].ToString());
                    forma.Nazwa = sqlReader["nazwa"].ToString();
                    // F_konwertujNaObraz receives the raw column value, which can be DBNull.
                    forma.Zdjecie = F_konwertujNaObraz(sqlReader["zdjecie"]);
                    // decimal's ToString and decimal.Parse both use the current culture, so the
                    // round trip through text keeps the amount.
                    decimal kwota = decimal.Parse(sqlReader["kwota"].ToString());
                    // Several rows for the same form are summed: amounts 10.50 and 4.50 for one
                    // form give a single entry of 15.00.
                    if (lista.ContainsKey(forma))
                    {
                        lista[forma] = lista[forma] + kwota;
                    }
                    else
                        lista.Add(forma, kwota);

                }

                return lista;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                // Errors return an empty dictionary, which looks the same as a document with no
                // payments unless wynik is checked.
                return new SortedDictionary<FormaPlatnosci, decimal>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
                return new SortedDictionary<FormaPlatnosci, decimal>();
            }
            finally
            {
                if (sqlReader != null)
                {
                    sqlReader.Close();
                    sqlReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Zmienia stan dokumentu
        /// </summary>
        /// <param name="dokumentId">Identyfikator dokumentu</param>
        /// <param name="stan">Stan dokumentu</param>
        /// <param name="wynik">Wynik operacji</param>
        public void F_zmienStanDokumentu(int dokumentId, int stan, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            try
            {
                // Uses the Dokument connection, as F_zwrocNoweId does.
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Dokument);

                query = m_zapytaniaHandler.F_zwrocZapytanie("zmienstandokumentu").Tresc;

                SqlCommand sqlReader = new SqlCommand(query, connection);
                sqlReader.CommandType = CommandType.StoredProcedure;

                sqlReader.Parameters.Add("@dokumentId", SqlDbType.Int);
                sqlReader.Parameters["@dokumentId"].Value = dokumentId;
                sqlReader.Parameters.Add("@stan", SqlDbType.Int);
                // The state is passed as a raw int; which values are valid is decided by the
                // procedure.
                sqlReader.Parameters["@stan"].Value = stan;
                sqlReader.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
            }
        }


        /// <summary>
        /// Groups payment-form ids by set id: each row adds its formaplatnosci under its zestaw.
        /// Rows (forma 1, zestaw 3), (2, 3) and (1, 5) give {3: [1, 2], 5: [1]}. Keys come out in
        /// ascending order, list items in row order, and duplicate rows repeat a form. Errors
        /// return an empty dictionary.
        /// </summary>
        public SortedDictionary<int,List<int>> F_zwrocPlatnosciZestawow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            SqlDataReader sqlReader = null;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("formyplatnoscizestawow").Tresc;
                wynik.ZapytanieSQL = query;
                SqlCommand sqlCommand = new SqlCommand(query, connection);

                // CommandType is Text and no parameters are bound, so the looked-up text must be a
                // complete query.
                sqlReader = sqlCommand.ExecuteReader();

                SortedDictionary<int, List<int>> lista = new SortedDictionary<int, List<int>>();

                while (sqlReader.Read())
                {
                    int forma = int.Parse(sqlReader["formaplatnosci"].ToString());
                    int zestaw = int.Parse(sqlReader["zestaw"].ToString());
                    // Creates the list the first time a set id appears, so the Add below always
                    // has a list to add to.
                    if (!lista.ContainsKey(zestaw))
                        lista[zestaw] = new List<int>();
                    lista[zestaw].Add(forma);
                }

                return lista;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return new SortedDictionary<int, List<int>>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
                return new SortedDictionary<int, List<int>>();
            }
            finally
            {
                if (sqlReader != null)
                {
                    sqlReader.Close();
                    sqlReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds one KonfiguracjaZestawu per row of the zestawyplatnosciaktywne query. Nullable
        /// form-id columns become FormaPlatnosci objects that carry only an Id. Errors return an
        /// empty list.
        /// </summary>
        public List<KonfiguracjaZestawu> F_zwrocKonfiguracjePlatnosci(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string query = string.Empty;

            SqlDataReader sqlReader = null;

            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                query = m_zapytaniaHandler.F_zwrocZapytanie("zestawyplatnosciaktywne").Tresc;
                wynik.ZapytanieSQL = query;
                SqlCommand sqlCommand = new SqlCommand(query, connection);

                sqlReader = sqlCommand.ExecuteReader();

                List<KonfiguracjaZestawu> lista = new List<KonfiguracjaZestawu>();
                object wartosc = null;
                while (sqlReader.Read())
                {
                    KonfiguracjaZestawu konfiguracja = new KonfiguracjaZestawu();
                    konfiguracja.Id = int.Parse(sqlReader["id"].ToString());
                    konfiguracja.Nazwa = sqlReader["nazwa"].ToString();
                    konfiguracja.Skrot = sqlReader["skrot"].ToString();

                    // DomyslnaReszta is always created, even when the column is NULL, so callers
                    // must check its Id for -1 rather than checking the reference for null.
                    konfiguracja.DomyslnaReszta = new FormaPlatnosci();
                    wartosc = sqlReader["reszta"].ToString();
                    // A NULL column reads as "" through ToString and gives Id -1. A reszta value
                    // of 4 gives Id 4.
                    if(wartosc.ToString() != string.Empty)
                    konfiguracja.DomyslnaReszta.Id = int.Parse(wartosc.ToString());
                    else
                        konfiguracja.DomyslnaReszta.Id = -1;


                    // Unlike DomyslnaReszta, a NULL here leaves AutoDopelniana unassigned instead
                    // of creating an object with Id -1.
                    wartosc = sqlReader["dopelniana"].ToString();
                    if (wartosc.ToString() != string.Empty)
                    {
                        konfiguracja.AutoDopelniana = new FormaPlatnosci();
                        konfiguracja.AutoDopelniana.Id = int.Parse(wartosc.ToString());
                    }

                    // Same rule as dopelniana: only a non-empty value creates
                    // WypelnianaNaPoczatku.
                    wartosc = sqlReader["wypelniana"].ToString();
                    if (wartosc.ToString() != string.Empty)
                    {
                        konfiguracja.WypelnianaNaPoczatku = new FormaPlatnosci();
                        konfiguracja.WypelnianaNaPoczatku.Id = int.Parse(wartosc.ToString());
                    }

                    // The int is cast to the enum without a range check, so an unknown number
                    // yields an enum value with no named member rather than an error. A NULL
                    // column throws FormatException, which neither catch handles.
                    konfiguracja.WalutaWydawanejReszty = (KonfiguracjaZestawu.WalutaWydawanejResztyEnum)(int.Parse(sqlReader["walutareszty"].ToString()));
                    // bool.Parse accepts the "True" or "False" text that a bit column gives
                    // through ToString. A NULL gives "" and throws FormatException, which neither
                    // catch handles.
                    konfiguracja.Widoczny = bool.Parse(sqlReader["widoczny"].ToString());

                    
                    
                    lista.Add(konfiguracja);
                }

                return lista;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return new List<KonfiguracjaZestawu>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, query);
                return new List<KonfiguracjaZestawu>();
            }
            finally
            {
                if (sqlReader != null)
                {
                    sqlReader.Close();
                    sqlReader.Dispose();
                }
            }
        }

        #endregion

        #endregion
    }
}
