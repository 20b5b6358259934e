/*
 * Reads and writes session, cash-register and warehouse data in SQL Server for the partial
 * DBReader class. Every query method gets a connection from F_zwrocSqlConnection, looks up its
 * procedure name or SQL text by key in m_zapytaniaHandler, runs a SqlCommand, and maps output
 * parameters or reader rows into Sesja, Magazyn, tuples or strings. Each query method reports
 * problems through an out Wynik. Wynik starts as BezBledu and is replaced by F_ustawDaneBledu only
 * when a BrakZapytaniaException or SqlException is caught. In that case a fallback is returned:
 * null, -1, an empty string, or the rows read so far. F_zwolnijZasoby closes the connection fields
 * and clears the SqlClient pools.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Forest.Obiekty;
using Forest.Ustawienia;
using System.Linq;
using Forest.Urzadzenia;
using Forest.Common.DB;

namespace Forest.BazaDanych
{
    public partial class DBReader
    {
        #region Pola

        /// <summary>
        /// Resolves query keys such as "stansesji" to procedure names or SQL text; each query
        /// method wraps this lookup in a catch for BrakZapytaniaException.
        /// </summary>
        private ZapytaniaHandler m_zapytaniaHandler = new ZapytaniaHandler();

        private Random random = new Random();
        private List<string> m_stackMethods = new List<string>();

        #endregion

        #region Metody publiczne

        /// <summary>
        /// Asks the stansesji procedure for the state of a login at a workstation and turns its
        /// output parameters into a Sesja. Returns null, with Wynik filled, when the query key is
        /// missing or SQL Server raises an error.
        /// </summary>
        public Sesja F_zwrocStanSesji(string login, int idstanowiska, out Wynik wynik)
        {
            // Wynik is only replaced inside the catch blocks, so a caller detects success by
            // RodzajBledu still being BezBledu.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;
            string komunikat = string.Empty;
            DateTime? dataOTwarcia = null;

            try
            {
                int stanSesji;
                int sesja;
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("stansesji").Tresc;

                SqlCommand command = new SqlCommand(sql, conn);
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.Add("@login", SqlDbType.NVarChar, 20);
                command.Parameters["@login"].Value = login;

                command.Parameters.Add("@stanowisko", SqlDbType.Int, 255);
                command.Parameters["@stanowisko"].Value = idstanowiska;

                command.Parameters.Add("@stan", SqlDbType.Int);
                command.Parameters["@stan"].Direction = ParameterDirection.Output;

                command.Parameters.Add("@dataotwarcia", SqlDbType.DateTime, 100);
                command.Parameters["@dataotwarcia"].Direction = ParameterDirection.Output;

                command.Parameters.Add("@komunikat", SqlDbType.NVarChar, 100);
                command.Parameters["@komunikat"].Direction = ParameterDirection.Output;

                command.Parameters.Add("@sesja", SqlDbType.Int);
                command.Parameters["@sesja"].Direction = ParameterDirection.Output;

                // Output parameter values are only populated once the procedure has run, so every
                // read of them must follow this call.
                command.ExecuteNonQuery();

                // The procedure must always set @stan, because this direct cast accepts only an
                // int and not DBNull.
                stanSesji = (int)command.Parameters["@stan"].Value;

                // A NULL @sesja comes back as DBNull, fails the int test and becomes id 0.
                sesja = command.Parameters["@sesja"].Value is int ? (int)command.Parameters["@sesja"].Value : 0;



                // A NULL date turns into an empty string through DBNull.ToString and leaves
                // dataOTwarcia null. Otherwise the text is parsed back in the same current
                // culture, which drops fractions of a second.
                string dataOtwarciaTekst = command.Parameters["@dataotwarcia"].Value.ToString();
                if (dataOtwarciaTekst != string.Empty)
                    dataOTwarcia = DateTime.Parse(dataOtwarciaTekst);

                // A NULL message likewise becomes an empty string.
                komunikat = command.Parameters["@komunikat"].Value.ToString();

                Sesja sesja1 = new Sesja();
                sesja1.Id = sesja;

                // State 0 means no open session, and every nonzero state marks the session open.
                // The switch then picks its kind: 1 and -1 carry only the opening date, while -2
                // and -3 also copy the message. Any other nonzero value leaves the session open
                // with no kind, date or message set.
                if (stanSesji == 0)
                    sesja1.SesjaOtwarta = false;
                else
                {
                    sesja1.SesjaOtwarta = true;
                    switch (stanSesji)
                    {
                        // Every listed case reads dataOTwarcia.Value, so for these states the
                        // procedure must return a date; a null date throws
                        // InvalidOperationException here.
                        case 1:
                            sesja1.DataOtwarcia = dataOTwarcia.Value;
                            sesja1.TypSesjiOtwartej = Sesja.TypSesjiOtwartejEnum.OtwartaTepraz;
                            break;
                        case -1:
                            sesja1.DataOtwarcia = dataOTwarcia.Value;
                            sesja1.TypSesjiOtwartej = Sesja.TypSesjiOtwartejEnum.OtwartaWczesniej;
                            break;
                        case -2:
                            sesja1.TypSesjiOtwartej = Sesja.TypSesjiOtwartejEnum.ZaloWZAlbo_FK;
                            sesja1.DataOtwarcia = dataOTwarcia.Value;
                            sesja1.Komunikat = komunikat;
                            break;
                        case -3:
                            sesja1.TypSesjiOtwartej = Sesja.TypSesjiOtwartejEnum.ZaloWZAlbo_F;
                            sesja1.DataOtwarcia = dataOTwarcia.Value;
                            sesja1.Komunikat = komunikat;
                            break;
                    }
                }

                return sesja1;

            }
            catch (BrakZapytaniaException bk)
            {
                wynik = F_ustawDaneBledu(bk);
                return null;
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
                return null;
            }
        }

        /// <summary>
        /// Runs wylogujzsesji for the given session id, stamped with this machine's local time.
        /// Nothing is returned, so the outcome is known only from Wynik.
        /// </summary>
        public void F_wylogujZSesji(int idSesji, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;


            try
            {

                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("wylogujzsesji").Tresc;

                SqlCommand command = new SqlCommand(sql, conn);
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.Add("@czas", SqlDbType.DateTime);
                command.Parameters["@czas"].Value = DateTime.Now;

                command.Parameters.Add("@sesja", SqlDbType.Int);
                command.Parameters["@sesja"].Value = idSesji;


                command.ExecuteNonQuery();

            }
            catch (BrakZapytaniaException bk)
            {
                wynik = F_ustawDaneBledu(bk);
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
            }
        }

        public int F_logujDoSesji(string login, int stanowisko, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;

            try
            {

                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("logujdosesji").Tresc;

                SqlCommand command = new SqlCommand(sql, conn);
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.Add("@stanowisko", SqlDbType.Int);
                command.Parameters["@stanowisko"].Value = stanowisko;

                command.Parameters.Add("@login", SqlDbType.NVarChar, 20);
                command.Parameters["@login"].Value = login;

                command.Parameters.Add("@czas", SqlDbType.DateTime);
                command.Parameters["@czas"].Value = DateTime.Now;

                command.Parameters.Add("@sesja", SqlDbType.Int);
                command.Parameters["@sesja"].Direction = ParameterDirection.Output;

                command.ExecuteNonQuery();
                // Unlike in F_zwrocStanSesji, the id is cast without a DBNull check, so the
                // procedure must always set @sesja.
                int idsesji = (int)command.Parameters["@sesja"].Value;

                return idsesji;

            }
            catch (BrakZapytaniaException bk)
            {
                wynik = F_ustawDaneBledu(bk);
                return -1;
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);

                return -1;
            }
        }

        /// <summary>
        /// Runs anulujodzyskiwaniedokumentu for one document id; AddWithValue infers an Int
        /// parameter from the int argument.
        /// </summary>
        public void F_anulujOdzyskiwanieDokumentu(int idDokumentu, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("anulujodzyskiwaniedokumentu").Tresc;

                SqlCommand command = new SqlCommand(sql, conn);
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.AddWithValue("@dokId", idDokumentu);

                command.ExecuteNonQuery();

            }
            catch (BrakZapytaniaException bk)
            {
                wynik = F_ustawDaneBledu(bk);
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
            }
        }


        /// <summary>
        /// Fetches a name for the session's id with the nazwazalogowanegostanowiska procedure. ses
        /// must not be null, since ses.Id is read inside the try and a NullReferenceException is
        /// not caught.
        /// </summary>
        public string F_zwrocNazweZalogowanegoStanowiska(Sesja ses, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("nazwazalogowanegostanowiska").Tresc;

                SqlCommand command = new SqlCommand(sql, conn);
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.AddWithValue("@sesjaId", ses.Id);

                // ExecuteScalar yields the first column of the first row: null when there are no
                // rows, DBNull for a NULL value. Both fail the string test and give an empty
                // string, the same value returned after a caught error.
                var wynikSel = command.ExecuteScalar();

                if (wynikSel is string)
                    return wynikSel as string;

                return string.Empty;
            }
            catch (BrakZapytaniaException bk)
            {
                wynik = F_ustawDaneBledu(bk);
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds a text block with one line per row of przewidywanystankasy for the session id.
        /// For example, a row ("Cash", 150.5, "EUR") becomes "Cash: 150.50 EUR" plus CRLF, with the
        /// decimal separator taken from the current culture. An empty result means either no rows
        /// or an error, and only Wynik tells them apart.
        /// </summary>
        public string F_zwrocPrzewidywanyStanKasy(int ses, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;

            SqlConnection conn = null;
            SqlCommand command = null;
            SqlDataReader dataReader = null;
            StringBuilder sb = new StringBuilder();

            try
            {
                conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("przewidywanystankasy").Tresc;

                command = new SqlCommand(sql, conn);
                command.CommandType = CommandType.StoredProcedure;

                command.Parameters.AddWithValue("@idSesji", ses);

                dataReader = command.ExecuteReader();

                while (dataReader.Read())
                {
                    // These casts require NazwaFormy and Waluta to be non-NULL strings and
                    // KwotaPlatnosci a non-NULL decimal.
                    string nazwaFormy = (string)dataReader["NazwaFormy"];
                    decimal kwotaPlatnosci = (decimal)dataReader["KwotaPlatnosci"];
                    string waluta = (string)dataReader["Waluta"];

                    sb.Append(string.Format("{0}: {1:0.00} {2}\r\n", nazwaFormy, kwotaPlatnosci, waluta));
                }
            }
            catch (BrakZapytaniaException bk)
            {
                wynik = F_ustawDaneBledu(bk);
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
            }
            finally
            {
                // Only the reader and command are released here; conn is not closed by this
                // method.
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }

                if (command != null)
                    command.Dispose();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns one tuple per row of PobierzStanyTowaru for a product id: a Magazyn with name,
        /// symbol and address, the external stock quantity, and the warehouse sync date. After a
        /// caught error, the tuples already read are returned.
        /// </summary>
        public List<Tuple<Magazyn, decimal, DateTime>> F_zwrocInneStanyMagazynowe(int twrId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;

            SqlConnection conn = null;
            SqlCommand command = null;
            SqlDataReader dataReader = null;
            List<Tuple<Magazyn, decimal, DateTime>> retList = new List<Tuple<Magazyn, decimal, DateTime>>();


            try
            {
                conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("PobierzStanyTowaru").Tresc;
                command = new SqlCommand(sql, conn);
                command.CommandType = CommandType.Text;

                command.Parameters.AddWithValue("@idTowaru", twrId);
                dataReader = command.ExecuteReader();

                while (dataReader.Read())
                {
                    Adres adres = new Adres();
                    // NULL address columns become empty strings.
                    adres.Ulica = dataReader["adr_Ulica"] == DBNull.Value ? string.Empty : dataReader["adr_Ulica"].ToString();
                    adres.NrDomu = dataReader["adr_NrDomu"] == DBNull.Value ? string.Empty : dataReader["adr_NrDomu"].ToString();
                    adres.NrLokalu = dataReader["adr_NrLokalu"] == DBNull.Value ? string.Empty : dataReader["adr_NrLokalu"].ToString();
                    adres.Miejscowosc = dataReader["adr_Miejscowosc"] == DBNull.Value ? string.Empty : dataReader["adr_Miejscowosc"].ToString();
                    adres.Kod = dataReader["adr_Kod"] == DBNull.Value ? string.Empty : dataReader["adr_Kod"].ToString();

                    Magazyn magazyn = new Magazyn();
                    magazyn.Adres = adres;
                    // Name and symbol have no DBNull test, but DBNull.ToString also yields an
                    // empty string.
                    magazyn.Nazwa = dataReader["mag_Nazwa"].ToString();
                    magazyn.Symbol = dataReader["mag_Symbol"].ToString();
                    // The stock and date casts have no fallback, so a NULL in
                    // twr_StanMagazynowyZewn or mag_sync_Data ends the read with
                    // InvalidCastException.
                    Tuple<Magazyn, decimal, DateTime> tupla = new Tuple<Magazyn, decimal, DateTime>(magazyn,
                        (decimal)dataReader["twr_StanMagazynowyZewn"], (DateTime)dataReader["mag_sync_Data"]);

                    retList.Add(tupla);
                }
            }
            catch (BrakZapytaniaException bk)
            {
                wynik = F_ustawDaneBledu(bk);
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }

                if (command != null)
                    command.Dispose();
            }

            return retList;
        }

        /// <summary>
        /// Lists every warehouse row of danemagazynow. When zMagazynemForesta is false, the
        /// warehouse returned by ZwrocMagazynForesta is left out by matching Id. Example: if that
        /// warehouse has Id 1 and the rows have Ids 1, 2 and 3, false gives 2 and 3, while true
        /// gives all three.
        /// </summary>
        public List<Magazyn> ZwrocListeMagazynow(bool zMagazynemForesta, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;

            SqlConnection conn = null;
            SqlCommand command = null;
            SqlDataReader dataReader = null;
            Magazyn glowny = null;
            if (!zMagazynemForesta)
                glowny = ZwrocMagazynForesta(out wynik);

            List<Magazyn> retList = new List<Magazyn>();

            try
            {
                conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("danemagazynow").Tresc;
                command = new SqlCommand(sql, conn);
                command.CommandType = CommandType.Text;
                dataReader = command.ExecuteReader();

                while (dataReader.Read())
                {
                    Magazyn mag = new Magazyn();
                    // Id, Glowny and Data are cast directly and must not be NULL; Symbol, Nazwa
                    // and Opis turn NULL into empty strings through ToString.
                    mag.Id = (int)dataReader["Id"];
                    mag.Symbol = dataReader["Symbol"].ToString();
                    mag.Nazwa = dataReader["Nazwa"].ToString();
                    mag.Opis = dataReader["Opis"].ToString();
                    mag.Glowny = (bool)dataReader["Glowny"];
                    mag.SynchroData = (DateTime)dataReader["Data"];

                    Adres adres = new Adres();
                    adres.Ulica = dataReader["Ulica"] == DBNull.Value ? string.Empty : dataReader["Ulica"].ToString();
                    adres.NrDomu = dataReader["NrDomu"] == DBNull.Value ? string.Empty : dataReader["NrDomu"].ToString();
                    adres.NrLokalu = dataReader["NrLokalu"] == DBNull.Value ? string.Empty : dataReader["NrLokalu"].ToString();
                    adres.Miejscowosc = dataReader["Miejscowosc"] == DBNull.Value ? string.Empty : dataReader["Miejscowosc"].ToString();
                    adres.Kod = dataReader["Kod"] == DBNull.Value ? string.Empty : dataReader["Kod"].ToString();

                    mag.Adres = adres;

                    // A null glowny, coming from a true flag, no main-warehouse row or a caught
                    // error, lets every row through.
                    if (glowny == null || glowny.Id != mag.Id)
                        retList.Add(mag);
                }

                dataReader.Close();
                dataReader.Dispose();
            }
            catch (BrakZapytaniaException bk)
            {
                wynik = F_ustawDaneBledu(bk);
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }

                if (command != null)
                    command.Dispose();
            }
            return retList;
        }

        /// <summary>
        /// Reads only the first row of MagazynGlowny into a Magazyn that has no address or sync
        /// date. Returns null when there is no row or a query-key or SQL error was caught.
        /// </summary>
        private Magazyn ZwrocMagazynForesta(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;


            SqlConnection conn = null;
            SqlCommand command = null;
            SqlDataReader dataReader = null;
            Magazyn retValue = null;

            try
            {
                conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("MagazynGlowny").Tresc;
                command = new SqlCommand(sql, conn);
                command.CommandType = CommandType.Text;
                dataReader = command.ExecuteReader();

                if (dataReader.Read())
                {
                    retValue = new Magazyn();
                    retValue.Id = (int)dataReader["Id"];
                    retValue.Symbol = dataReader["Symbol"].ToString();
                    retValue.Nazwa = dataReader["Nazwa"].ToString();
                    retValue.Opis = dataReader["Opis"].ToString();
                    retValue.Glowny = (bool)dataReader["Glowny"];
                }
                dataReader.Close();
                dataReader.Dispose();
            }
            catch (BrakZapytaniaException bk)
            {
                wynik = F_ustawDaneBledu(bk);
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }

                if (command != null)
                    command.Dispose();
            }
            return retValue;
        }

        /// <summary>
        /// Returns (code, quantity) pairs from PobierzDodKKzIlosciami for one product id, in reader
        /// order. Both columns must be non-NULL for the casts to succeed, and a caught error
        /// returns the pairs read so far.
        /// </summary>
        public List<Tuple<string, decimal>> F_zwrocDodatkoweKodyKreskowe(int twrId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string sql = string.Empty;

            SqlConnection conn = null;
            SqlCommand command = null;
            SqlDataReader dataReader = null;
            List<Tuple<string, decimal>> retList = new List<Tuple<string, decimal>>();


            try
            {
                conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                sql = m_zapytaniaHandler.F_zwrocZapytanie("PobierzDodKKzIlosciami").Tresc;
                command = new SqlCommand(sql, conn);
                command.CommandType = CommandType.Text;
                command.Parameters.AddWithValue("@idTowar", twrId);
                dataReader = command.ExecuteReader();

                while (dataReader.Read())
                {
                    string kod = (string)dataReader["kod_Kod"];
                    decimal kodIlosc = (decimal)dataReader["kod_Ilosc"];

                    Tuple<string, decimal> tupla = new Tuple<string, decimal>(kod, kodIlosc);

                    retList.Add(tupla);
                }
            }
            catch (BrakZapytaniaException bk)
            {
                wynik = F_ustawDaneBledu(bk);
            }
            catch (SqlException sqlEx)
            {
                wynik = F_ustawDaneBledu(sqlEx, sql);
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }

                if (command != null)
                    command.Dispose();
            }

            return retList;
        }

        /// <summary>
        /// Closes the two connection fields, skipping any that is null, then empties every
        /// SqlClient connection pool in the process, so later opens create new physical
        /// connections.
        /// </summary>
        public void F_zwolnijZasoby()
        {

            if (m_sqlConnectionDokument != null)
                m_sqlConnectionDokument.Close();

            if (m_sqlConnectionWspolny != null)
                m_sqlConnectionWspolny.Close();

            SqlConnection.ClearAllPools();
        }
        #endregion

        #region Enumeratory

        /// <summary>
        /// The kinds of connection F_zwrocSqlConnection can be asked for; every query method above
        /// requests Wspolny.
        /// </summary>
        private enum TypSqlConnectionEnum
        {
            Wspolny,
            Dokument,
            Nowy
        }

        #endregion
    }


}
