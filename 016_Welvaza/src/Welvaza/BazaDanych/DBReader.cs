/*
 * Reads and writes point-of-sale data in SQL Server: payment forms, denominations, search modes,
 * product images and stock, document line items, fiscal state, session operators and opening
 * balances. Almost every method looks up its SQL text by name in m_zapytaniaHandler, which
 * F_pobierzZapytaniaSql fills from the v_ZapytaniaSql view, so that method has to run before the
 * others. Connections come from F_zwrocSqlConnection, which keeps a cached shared connection and a
 * cached document connection and can also open a fresh one. Each method starts its Wynik as
 * BezBledu and turns a BrakZapytaniaException or SqlException into an error Wynik through
 * F_ustawDaneBledu, returning an empty or neutral value. Other exceptions are not caught here and
 * reach the caller, except in F_zwrocFiltrowaneObiekty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using Forest.Obiekty;
using Forest.Ustawienia;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Drawing;
using Forest.Common.DB;

namespace Forest.BazaDanych
{
    public partial class DBReader
    {
        /// <summary>
        /// Builds the full list of payment forms, one per row of the "zwrocformyplatnosci" query,
        /// each with its currency built from the row's code, name and rate.
        /// </summary>
        public List<FormaPlatnosci> F_zwrocFormyPlatnosci(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;

            SqlDataReader dataReader = null;
            try
            {
                // The shared connection stays open after this method returns, so the finally block
                // closes only the reader; the next command on that connection depends on the
                // reader being closed first.
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("zwrocformyplatnosci").Tresc;//SQL
                wynik.ZapytanieSQL = sql;
                SqlCommand command = new SqlCommand(sql, sqlConnection);
                dataReader = command.ExecuteReader();
                List<FormaPlatnosci> formy = new List<FormaPlatnosci>();
                while (dataReader.Read())
                {
                    FormaPlatnosci forma = new FormaPlatnosci();
                    // Every column is read through ToString and then parsed. A NULL column becomes
                    // an empty string, which int.Parse, bool.Parse and decimal.Parse reject with a
                    // FormatException that is not caught here.
                    forma.Id = int.Parse(dataReader["id"].ToString());
                    forma.Priorytet = int.Parse(dataReader["priorytet"].ToString());
                    forma.Nazwa = dataReader["nazwa"].ToString();
                    // bool.Parse accepts the "True"/"False" text that a bit column's boolean gives
                    // through ToString.
                    forma.BilansOtwarciaWidoczna = bool.Parse(dataReader["bilansotwarciawidoczna"].ToString());
                    forma.BilansZamknieciaWidoczna = bool.Parse(dataReader["bilanszamknieciawidoczna"].ToString());
                    forma.Zdjecie = F_konwertujNaObraz(dataReader["zdjecie"]);
                    forma.Skrot = dataReader["skrot"].ToString();
                    forma.MozliwaPlatnosc = bool.Parse(dataReader["mozliwaplatnosc"].ToString());
                    forma.MozliwaReszta = bool.Parse(dataReader["mozliwareszta"].ToString());
                    // Casting an int to an enum does no range check, so a typ number with no
                    // matching member still produces a value.
                    forma.Typ = (FormaPlatnosci.FormaPlatnosciTypEnum)int.Parse(dataReader["typ"].ToString());
                    // decimal.Parse uses the current culture, the same culture ToString used, so
                    // the value round-trips. Rate, name and code are gathered first because Waluta
                    // is built from all three at once.
                    decimal kurs = decimal.Parse(dataReader["kurs"].ToString());
                    string nazwaWaluty = dataReader["nazwawaluty"].ToString();
                    string waluta = dataReader["waluta"].ToString();
                    forma.Waluta = new Waluta(waluta, nazwaWaluty, kurs);
                    formy.Add(forma);
                }
                return formy;
            }
            catch (BrakZapytaniaException brzapEx)
            {
                // On failure the caller gets an empty list, and only wynik tells it apart from a
                // table with no rows.
                wynik = F_ustawDaneBledu(brzapEx);
                return new List<FormaPlatnosci>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                return new List<FormaPlatnosci>();
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads the denominations: each row gives a multiplier and the id of the payment form it
        /// belongs to.
        /// </summary>
        public List<Nominal> F_zwrocNominaly(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            SqlDataReader dataReader = null;
            try
            {
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnominaly").Tresc;//SQL
                wynik.ZapytanieSQL = sql;
                SqlCommand command = new SqlCommand(sql, sqlConnection);
                dataReader = command.ExecuteReader();
                List<Nominal> nominaly = new List<Nominal>();
                while (dataReader.Read())
                {
                    Nominal nominal = new Nominal();
                    // Only the Id of the attached FormaPlatnosci is filled; its other fields keep
                    // their defaults.
                    nominal.FormaPlatnosci = new FormaPlatnosci();
                    nominal.FormaPlatnosci.Id = int.Parse(dataReader["formaid"].ToString());
                    nominal.Mnoznik = decimal.Parse(dataReader["mnoznik"].ToString());
                    nominaly.Add(nominal);
                }
                return nominaly;
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
                return new List<Nominal>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                return new List<Nominal>();
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads every named SQL query into m_zapytaniaHandler. The other methods look their
        /// queries up there, so this must run first.
        /// </summary>
        public void F_pobierzZapytaniaSql(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;

            // Passing false opens the shared connection without the session-id refresh. Because
            // the connection is then already open, a later call that asks for the refresh does not
            // trigger it either.
            SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny, false);
            // The query list is read with fixed SQL because the handler it would otherwise come
            // from is what this method fills.
            sql = "SELECT * FROM v_ZapytaniaSql";
            SqlCommand command = new SqlCommand(sql, sqlConnection);
            SqlDataReader dr = null;
            try
            {
                CommandType commandType = CommandType.Text;
                dr = command.ExecuteReader();
                while (dr.Read())
                {
                    // Names are stored lowercased, so "ZwrocNominaly" and "zwrocnominaly" map to
                    // the same entry.
                    string nazwakey = dr["nazwa"].ToString().ToLower();
                    string procedura = dr["tresc"].ToString();
                    int typ = int.Parse(dr["typ"].ToString());
                    // The numeric type picks how the text is to be executed: 1 is plain SQL, 2 is
                    // a stored procedure name, 3 is a table name.
                    switch (typ)
                    {
                        case 1:
                            commandType = CommandType.Text;
                            break;
                        case 2:
                            commandType = CommandType.StoredProcedure;
                            break;
                        case 3:
                            commandType = CommandType.TableDirect;
                            break;
                        default:
                            MessageBox.Show("nie ma takiego typy zapytania");
                            break;
                    }
                    ZapytanieSQL zapytanie = new ZapytanieSQL();
                    zapytanie.Nazwa = nazwakey;
                    zapytanie.Tresc = procedura;
                    zapytanie.TypZapytania = commandType;
                    // The handler stores a query object that carries its type. Callers in this
                    // class still set CommandType on their own commands.
                    m_zapytaniaHandler.F_dodajZapytanie(nazwakey, zapytanie);
                }
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the stored procedure named by the search mode with the filter text and returns the
        /// id column of every row in order. The int? element type allows no null here, because
        /// every id goes through int.Parse.
        /// </summary>
        public List<int?> F_zwrocFiltrowaneObiekty(TrybWyszukiwania m_aktualnyTryb, string m_zapamietanyFiltr, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            SqlConnection sqlConnection = null;
            SqlDataReader dataReader = null;
            try
            {
                // A fresh connection is used so that this reader does not occupy the shared
                // connection. It is closed in the finally block.
                sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Nowy);
                // The procedure name comes from the "tresc" column loaded by the
                // F_zwrocTrybyWyszukiwania methods, not from the query handler.
                sql = m_aktualnyTryb.ProceduraDB;

                SqlCommand command = new SqlCommand(sql, sqlConnection);
                command.CommandType = CommandType.StoredProcedure;
                // The parameter has a fixed size of 100, so SqlClient cuts a longer filter to its
                // first 100 characters.
                command.Parameters.Add("@search", SqlDbType.NVarChar, 100);
                command.Parameters["@search"].Value = m_zapamietanyFiltr;

                // CloseConnection ties the connection's lifetime to the reader; the explicit Close
                // in finally also covers the case where ExecuteReader fails before a reader
                // exists.
                dataReader = command.ExecuteReader(CommandBehavior.CloseConnection);
                // The query is recorded only after execution succeeds. The error path passes sql
                // to F_ustawDaneBledu directly.
                wynik.ZapytanieSQL = sql;

                List<int?> lista = new List<int?>();
                while (dataReader.Read())
                {
                    int? id = int.Parse(dataReader["id"].ToString());
                    lista.Add(id);
                }
                return lista;
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
                return new List<int?>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                return new List<int?>();
            }
            catch (Exception)
            {
                return new List<int?>();
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads the search modes from the "zwroctrybywyszukiwaniapodmioty" query, one per row,
        /// with procedure name, row file, row class and image.
        /// </summary>
        public List<TrybWyszukiwania> F_zwrocTrybyWyszukiwaniaKlientow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            SqlDataReader dataReader = null;
            try
            {
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("zwroctrybywyszukiwaniapodmioty").Tresc;//SQL
                SqlCommand command = new SqlCommand(sql, sqlConnection);
                // The reader is opened on the shared connection and closed in finally; the
                // connection itself stays open for later calls.
                dataReader = command.ExecuteReader();
                wynik.ZapytanieSQL = sql;

                List<TrybWyszukiwania> lista = new List<TrybWyszukiwania>();
                while (dataReader.Read())
                {
                    TrybWyszukiwania obiekt = new TrybWyszukiwania();
                    obiekt.TypWyszukiwania = TrybWyszukiwania.TypWyszukiwaniaEnum.Towar;
                    obiekt.Nazwa = dataReader["nazwa"].ToString();
                    obiekt.ProceduraDB = dataReader["tresc"].ToString();
                    obiekt.NazwaPlikuWiersza = dataReader["nazwaplikuwiersza"].ToString();
                    obiekt.KlasaWiersza = dataReader["klasawiersza"].ToString();
                    // Replace removes every occurrence of the prefix, so
                    // "OtwarteKontrolki.WierszTowaru" becomes "WierszTowaru".
                    obiekt.KlasaWiersza = obiekt.KlasaWiersza.Replace("OtwarteKontrolki.", string.Empty);
                    // The raw column value, possibly DBNull, goes to F_konwertujNaObraz unchanged.
                    obiekt.Zdjecie = F_konwertujNaObraz(dataReader["zdjecie"]);
                    lista.Add(obiekt);
                }
                return lista;
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
                return new List<TrybWyszukiwania>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                return new List<TrybWyszukiwania>();
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Zwraca listę obiektów typu TrybWyszukiwania dotyczączego towarów
        /// </summary>
        /// <param name="wynik">Wynik z przebiegu zwracania</param>
        public List<TrybWyszukiwania> F_zwrocTrybyWyszukiwaniaTowarow(out Wynik wynik)
        {
            // Uses the same row mapping as F_zwrocTrybyWyszukiwaniaKlientow, but reads the
            // "zwroctrybywyszukiwaniatowary" query.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            SqlDataReader dataReader = null;
            try
            {
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("zwroctrybywyszukiwaniatowary").Tresc;//SQL
                SqlCommand command = new SqlCommand(sql, sqlConnection);
                dataReader = command.ExecuteReader();
                wynik.ZapytanieSQL = sql;

                List<TrybWyszukiwania> lista = new List<TrybWyszukiwania>();
                while (dataReader.Read())
                {
                    TrybWyszukiwania obiekt = new TrybWyszukiwania();
                    obiekt.TypWyszukiwania = TrybWyszukiwania.TypWyszukiwaniaEnum.Towar;
                    obiekt.Nazwa = dataReader["nazwa"].ToString();
                    obiekt.ProceduraDB = dataReader["tresc"].ToString();
                    obiekt.NazwaPlikuWiersza = dataReader["nazwaplikuwiersza"].ToString();
                    obiekt.KlasaWiersza = dataReader["klasawiersza"].ToString();
                    // Strips the same prefix, e.g. "OtwarteKontrolki.X" becomes "X".
                    obiekt.KlasaWiersza = obiekt.KlasaWiersza.Replace("OtwarteKontrolki.", string.Empty);
                    obiekt.Zdjecie = F_konwertujNaObraz(dataReader["zdjecie"]);
                    lista.Add(obiekt);
                }
                return lista;
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
                return new List<TrybWyszukiwania>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                return new List<TrybWyszukiwania>();
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Zwraca zdjęcie towaru
        /// </summary>
        /// <param name="id">Identyfikator towaru</param>
        public Bitmap F_zwrocZdjecieTowaru(int? id, out Wynik wynik)
        {
            // Returns null on a query or SQL error, with the details in wynik.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            try
            {
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("zdjecietowaru").Tresc;//SQL

                SqlCommand command = new SqlCommand(sql, sqlConnection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@idtowaru", SqlDbType.Int);
                command.Parameters["@idtowaru"].Value = id;

                // ExecuteScalar takes the first column of the first row and gives null when the
                // procedure returns no rows. That value goes straight to F_konwertujNaObraz.
                return F_konwertujNaObraz(command.ExecuteScalar());
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                return null;
            }
        }

        /// <summary>
        /// Zwraca liczbę towaru na magazynie
        /// </summary>
        /// <param name="id">Identyfikator towaru</param>
        public decimal F_zwrocStanMagazynowyTowaru(int? id, out Wynik wynik)
        {
            // Calls sp_stanTowaru by its fixed name and reads the stock from the @stan output
            // parameter. Failures return zero, the same as an empty stock, so wynik is the only
            // way to tell the two apart.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            SqlConnection sqlConnection = null;
            try
            {
                // A fresh connection is opened and closed in finally, leaving the shared
                // connection untouched.
                sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Nowy);
                //SQL
                sql = "sp_stanTowaru";

                SqlCommand command = new SqlCommand(sql, sqlConnection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@towarId", SqlDbType.Int);
                command.Parameters["@towarId"].Value = id;

                // The output parameter is declared decimal(18,3), so stock keeps three decimal
                // places, e.g. 12.5 units comes back as 12.500.
                SqlParameter parameter = new SqlParameter();
                parameter.ParameterName = "@stan";
                parameter.SqlDbType = SqlDbType.Decimal;
                parameter.Precision = 18;
                parameter.Scale = 3;
                parameter.Direction = ParameterDirection.Output;
                command.Parameters.Add(parameter);

                // Output parameters are filled only once the command completes, so they are read
                // after ExecuteNonQuery.
                command.ExecuteNonQuery();
                // A NULL output, such as an unknown product, is read as zero stock.
                object stan = command.Parameters["@stan"].Value;
                if (stan == null || stan == DBNull.Value)
                    return decimal.Zero;
                // The value is parsed back from its current-culture text, the same culture
                // ToString produced it in.
                return decimal.Parse(stan.ToString());
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
                if (sqlConnection != null)
                    sqlConnection.Close();
                return decimal.Zero;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                if (sqlConnection != null)
                    sqlConnection.Close();
                return decimal.Zero;
            }
            finally
            {
                if (sqlConnection != null)
                    sqlConnection.Close();
            }
        }

        /// <summary>
        /// The default connection request refreshes the session id whenever the shared connection
        /// has to be opened.
        /// </summary>
        private SqlConnection F_zwrocSqlConnection(TypSqlConnectionEnum typ)
        {
            return F_zwrocSqlConnection(typ, true);
        }

        /// <summary>
        /// Closes the shared connection if it is open and ignores any exception. The next request
        /// for the shared connection reopens it and refreshes the session id.
        /// </summary>
        public void F_rozlaczConnection()
        {
            try
            {
                SqlConnection connection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny, false);
                if (connection.State == ConnectionState.Open)
                    connection.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The shared and document connections are each one cached instance, created on first use
        /// and reopened when their state is not Open. Nowy returns a new open connection that the
        /// caller owns and must close.
        /// </summary>
        private SqlConnection F_zwrocSqlConnection(TypSqlConnectionEnum typ, bool odswiezajSpid)
        {
            switch (typ)
            {
                case TypSqlConnectionEnum.Wspolny:
                    // Both cached connections use the connection string from the settings instance
                    // at the moment they are first created.
                    if (m_sqlConnectionWspolny == null)
                        m_sqlConnectionWspolny = new SqlConnection(Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString);

                    if (m_sqlConnectionWspolny.State != ConnectionState.Open)
                    {
                        m_sqlConnectionWspolny.Open();
                        // The session id is sent only when the connection is actually opened here,
                        // not each time an already open connection is handed out.
                        if (odswiezajSpid)
                            F_aktualizujSpid(m_sqlConnectionWspolny, Kontekst.KontekstInstance.SesjaId);
                    }
                    return m_sqlConnectionWspolny;
                // The document connection is kept apart from the shared one and never gets the
                // session-id refresh.
                case TypSqlConnectionEnum.Dokument:
                    if (m_sqlConnectionDokument == null)
                        m_sqlConnectionDokument = new SqlConnection(Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString);

                    if (m_sqlConnectionDokument.State != ConnectionState.Open)
                        m_sqlConnectionDokument.Open();
                    return m_sqlConnectionDokument;
                case TypSqlConnectionEnum.Nowy:
                    SqlConnection connection = new SqlConnection(Forest.Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString);
                    connection.Open();
                    return connection;
                // An unknown type returns null, and the caller's first use of it would fail.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Zwraca wykorzystane formy płatności na dokumencie
        /// </summary>
        /// <param name="d">Dokument, z którego są formy płatności</param>
        /// <param name="wynik">Wynik z przebiegu zapytania</param>
        /// <returns>Lista obiektów formy płatności, które były użyte na dokumencie</returns>
        public List<FormaPlatnosci> F_zwrocFormyPlatnosci(Dokument d, out Wynik wynik)
        {
            // Returns the distinct payment forms used on a document, each with the amount from its
            // first row. On error it returns null, not an empty list.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            SqlDataReader dataReader = null;
            try
            {
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("platnoscidokumentu2").Tresc;//SQL
                SqlCommand command = new SqlCommand(sql, sqlConnection);
                // The "platnoscidokumentu2" text is run as a stored procedure taking the document
                // id.
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@dokumentId", SqlDbType.Int).Value = d.Id;
                dataReader = command.ExecuteReader();

                List<FormaPlatnosci> formy = new List<FormaPlatnosci>();
                List<int> formyId = new List<int>();
                while (dataReader.Read())
                {
                    FormaPlatnosci formaPlatnosci = new FormaPlatnosci();
                    // Unlike the other readers, this one casts the columns directly. A NULL or a
                    // column of another SQL type raises InvalidCastException, which is not caught
                    // here.
                    formaPlatnosci.Id = (int)dataReader["Id"];

                    // The currency is built with no name, only its code and rate.
                    formaPlatnosci.Waluta = new Waluta(GetString(dataReader["Waluta"]), null, (decimal)dataReader["Kurs"]);

                    formaPlatnosci.Nazwa = GetString(dataReader["Nazwa"]);
                    formaPlatnosci.Typ = (FormaPlatnosci.FormaPlatnosciTypEnum)dataReader["Typ"];
                    formaPlatnosci.Kwota = (decimal)dataReader["Kwota"];
                    // Only the first row for each Id is kept. Rows (Id 1, Kwota 50) then (Id 1,
                    // Kwota 20) give a single form with Kwota 50.
                    if (!formyId.Contains(formaPlatnosci.Id))
                    {
                        formyId.Add(formaPlatnosci.Id);
                        formy.Add(formaPlatnosci);
                    }
                }
                return formy;
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
                // Errors return null, so callers must check for null before iterating.
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                return null;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Usuwa pozyję z bazy
        /// </summary>
        /// <param name="pozycja">Obiekt klasy Pozycja</param>
        public void F_usunPozycjeZBazy(Pozycja pozycja, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            try
            {
                // Deletion goes through the document connection, the same one F_zapiszPozycje uses
                // to insert.
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Dokument);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("UsunPozycjeZBazy").Tresc;//SQL

                SqlCommand command = new SqlCommand(sql, sqlConnection);
                command.CommandType = CommandType.StoredProcedure;
                // The row is identified only by the position's Id.
                command.Parameters.Add("@id", SqlDbType.Int).Value = pozycja.Id;
                command.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
            }
        }

        /// <summary>
        /// Zapisuje pojedynczą pozycję w dokumencie
        /// </summary>
        /// <param name="paragonId">Dokument, z którym połączony jest paragon</param>
        /// <param name="pozycja">Pozycja do zapisania w bazie danych</param>
        public void F_zapiszPozycje(int paragonId, bool fakturaDetaliczna, Pozycja pozycja, out Wynik wynik)
        {
            // Inserts one position with a newly reserved id.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            try
            {
                // The id is reserved and written into pozycja before the insert. If the insert
                // then fails, pozycja still carries the new id.
                int pozycjaId = F_zwrocNoweId("dok_Pozycje", out wynik);
                pozycja.Id = pozycjaId;
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Dokument);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("dodajpozycje").Tresc;//SQL

                SqlCommand command = new SqlCommand(sql, sqlConnection);
                command.CommandType = CommandType.StoredProcedure;
                // Parameters are matched by name to the "dodajpozycje" procedure, and AddWithValue
                // infers each SQL type from the .NET value.
                command.Parameters.AddWithValue("pozycjaId", pozycjaId);
                command.Parameters.AddWithValue("@towarId", pozycja.Towar.Id);
                command.Parameters.AddWithValue("@dokumentId", paragonId);
                // The VAT symbol becomes "npo" for fee-type products and for recycling fees not
                // subject to VAT; every other product sends its own symbol.
                command.Parameters.AddWithValue("@symbolVAT", pozycja.Towar.Typ == Towar.TypTowaru.Oplata || (pozycja.Towar.StanowiOplateRecyklingowa && !pozycja.Towar.OplataPodlegajacaVat) ? "npo" : pozycja.Towar.SymbolVat);
                // Fee-type products send a NULL rate; all others send the product's rate.
                command.Parameters.AddWithValue("@stawkaVAT", pozycja.Towar.Typ == Towar.TypTowaru.Oplata ? (decimal?)null : pozycja.Towar.StawkaVat);
                command.Parameters.AddWithValue("@lp", pozycja.Lp);
                command.Parameters.AddWithValue("@typTwr", pozycja.Towar.F_zwrocTyp());
                command.Parameters.AddWithValue("@cenaNpr", pozycja.CenaNettoPR);
                command.Parameters.AddWithValue("@cenaBpr", pozycja.CenaBruttoPR);
                command.Parameters.AddWithValue("@cenaN", pozycja.CenaNetto);
                command.Parameters.AddWithValue("@cenaB", pozycja.CenaBrutto);

                decimal ilosc = pozycja.Ilosc;
                decimal wartoscRabat = pozycja.WartoscRabatu;
                decimal wartoscN = pozycja.WartoscNetto;
                decimal wartoscB = pozycja.WartoscBrutto;
                decimal wartoscNpr = pozycja.WartoscNettoPrzedRabatem;
                decimal wartoscBpr = pozycja.WartoscBruttoPrzedRabatem;
                decimal wartoscVat = pozycja.WartoscVat;

                // The sign comes from the document currently held in Kontekst, not from paragonId.
                // For a return, quantity 2 and gross value 10.00 are stored as -2 and -10.00, and
                // every other value listed here is negated the same way.
                if (Kontekst.KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.Zwrot)
                {
                    ilosc = -ilosc;
                    wartoscRabat = -wartoscRabat;
                    wartoscN = -wartoscN;
                    wartoscB = -wartoscB;
                    wartoscNpr = -wartoscNpr;
                    wartoscBpr = -wartoscBpr;
                    wartoscVat = -wartoscVat;
                }

                command.Parameters.AddWithValue("@ilosc", ilosc);
                command.Parameters.AddWithValue("@wartoscRabat", wartoscRabat);
                command.Parameters.AddWithValue("@wartoscN", wartoscN);
                command.Parameters.AddWithValue("@wartoscB", wartoscB);
                command.Parameters.AddWithValue("@wartoscNpr", wartoscNpr);
                command.Parameters.AddWithValue("@wartoscBpr", wartoscBpr);
                command.Parameters.AddWithValue("@wartoscVAT", wartoscVat);
                // @wartosc receives the same, possibly negated, gross value as @wartoscB.
                command.Parameters.AddWithValue("@wartosc", wartoscB);
                command.Parameters.AddWithValue("@rabat", pozycja.RabatBazodanowy);

                // Without a description the parameter is left out entirely rather than sent as
                // NULL.
                if (pozycja.Opis != null && pozycja.Opis != string.Empty)
                    command.Parameters.AddWithValue("@opis", pozycja.Opis);

                // -1 means the position corrects nothing and is stored as NULL. Any other value is
                // sent as given.
                if (pozycja.KorygujeLp == -1)
                    command.Parameters.AddWithValue("@korygujeLp", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@korygujeLp", pozycja.KorygujeLp);

                if (pozycja.KorygujeId == -1)
                    command.Parameters.AddWithValue("@korygujeId", DBNull.Value);
                else
                    command.Parameters.AddWithValue("@korygujeId", pozycja.KorygujeId);

                // The retail-invoice flag is sent only when true; when false the parameter is
                // absent.
                if (fakturaDetaliczna)
                    command.Parameters.AddWithValue("@fakturaDetaliczna", 1);

                command.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
            }
        }

        /// <summary>
        /// Usuwa pojedynczą pozycję z paragonu
        /// </summary>
        public bool F_usunPozycje(int paragonId, Pozycja pozycja, out Wynik wynik)
        {
            // Removes a return position and reports success as true, or false with the error in
            // wynik.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            try
            {
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                // This query runs on the shared connection, not the document connection used for
                // inserts.
                sql = m_zapytaniaHandler.F_zwrocZapytanie("usunpozycjezwrotu").Tresc;//SQL

                SqlCommand command = new SqlCommand(sql, sqlConnection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@dokumentId", paragonId);
                // The position is matched by the document id and pozycja.KorygujeLp, not by
                // pozycja.Lp or pozycja.Id.
                command.Parameters.AddWithValue("@lp", pozycja.KorygujeLp);
                command.ExecuteNonQuery();
                return true;
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
                return false;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                return false;
            }
        }

        /// <summary>
        /// Ustawia dany dokument na zafiskalizowany [po udanej fiskalizacji]
        /// </summary>
        public void F_ustawDokumentNaZafiskalizowany(int dokumentId, out Wynik wynik)
        {
            // Marks a document as fiscalised by setting its fiscal state to 1 through the
            // "zmienstanfiskalnydokumentu" procedure.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            try
            {
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("zmienstanfiskalnydokumentu").Tresc;
                SqlCommand command = new SqlCommand(sql, sqlConnection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@dokumentId", dokumentId);
                // The state value is fixed at 1; this method never sends any other value.
                command.Parameters.AddWithValue("@stanFiskalny", 1);
                command.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
            }
        }

        /// <summary>
        /// Zwraca słownik operatorów na każdym stanowisku danej kasy
        /// </summary>
        /// <param name="sesja">Posiadany numer sesji</param>
        /// <param name="wynik">Wynik przebiegu procedury</param>
        /// <returns>Słownik operatorów: kluczem jest nazwa stanowiska (rejestracja, sprzedaz, bilans), a wartością obiekt klasy Operator</returns>
        public SortedDictionary<string, Operator> F_zwrocOperatorowBilansu(int sesja, out Wynik wynik)
        {
            // Maps each workstation kind from the "rodzaj" column to the operator reading from it
            // for the given session. On error it returns an empty dictionary.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            SqlDataReader dataReader = null;
            try
            {
                // SortedDictionary keeps the kinds in sorted key order for callers that iterate
                // it.
                SortedDictionary<string, Operator> operatorzy = new SortedDictionary<string, Operator>();
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("zwrocoperatorowsesji").Tresc;//SQL

                SqlCommand command = new SqlCommand(sql, sqlConnection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@sesja", sesja);
                dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    Operator op = new Operator();
                    op.Id = int.Parse(dataReader["id"].ToString());
                    op.Nazwa = dataReader["nazwa"].ToString();
                    op.Imie = dataReader["imie"].ToString();
                    op.Nazwisko = dataReader["nazwisko"].ToString();
                    string stanowisko = dataReader["rodzaj"].ToString();
                    // Indexer assignment replaces rather than throws, so when two rows share a
                    // kind the last row wins.
                    operatorzy[stanowisko] = op;
                }
                return operatorzy;
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
                return new SortedDictionary<string, Operator>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                return new SortedDictionary<string, Operator>();
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Zwraca bilans otwarcia dla danej sesji
        /// </summary>
        public List<FormaBilansu> F_zwrocBilansSaldoPoczatkowe(int sesja, out Wynik wynik)
        {
            // Lists the opening-balance amounts per payment form for a session, each in its own
            // currency and in the main currency. On error it returns null, not an empty list.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            SqlDataReader dataReader = null;
            try
            {
                List<FormaBilansu> listaFormBilansu = new List<FormaBilansu>();
                SqlConnection sqlConnection = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("bilanspoczatkowy").Tresc;//SQL

                SqlCommand command = new SqlCommand(sql, sqlConnection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@sesja", sesja);
                dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    FormaBilansu f = new FormaBilansu();
                    // Values are parsed from their text form, so a NULL Kwota or KwotaGl raises a
                    // FormatException that is not caught here.
                    f.Id = int.Parse(dataReader["FormaId"].ToString());
                    f.NazwaPlatnosci = dataReader["FormaPl"].ToString();
                    f.Kwota = decimal.Parse(dataReader["Kwota"].ToString());
                    f.Waluta = dataReader["Waluta"].ToString();
                    // Both the amount in the form's own currency and its main-currency equivalent
                    // come from the row. Neither is computed here.
                    f.KwotaWGlownej = decimal.Parse(dataReader["KwotaGl"].ToString());
                    f.WalutaGlowna = dataReader["WalutaGl"].ToString();
                    listaFormBilansu.Add(f);
                }
                return listaFormBilansu;
            }
            catch (BrakZapytaniaException brzapEx)
            {
                wynik = F_ustawDaneBledu(brzapEx);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, sql);
                return null;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }
    }
}
