/*
 * Reads configuration flags from a SQL Server database and writes barcode, external stock, price
 * and price-list data to it for the synchronizer. Every method opens its own connection from
 * settings.ConnectionString, looks up the SQL text and command type by a string code through
 * m_zapytaniaHandler, applies the shared CommandTimeout, and closes the connection in finally.
 * Caught failures are not rethrown: F_ustawDaneBledu turns each one into the out Wynik, which
 * otherwise stays at TypBledu.Brak, so callers must inspect it after every call. Batch methods
 * reuse one command per call and clear its parameters before each element; only the barcode update
 * and the two barcode delete methods wrap their loop in a transaction.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Xml;
using static Forest.Common.DB.Wynik;

namespace Forest.Synchronizator
{
    /// <summary>
    /// Obsługa operacji na bazie danych związanych stricte z Forest
    /// </summary>
    public partial class ForestDB
    {
        #region KodyKreskowe

        /// <summary>
        /// Runs the query stored under sprawdzDodatkoweKodyKreskowe and lets m_translator turn the
        /// reader into a bool. On any caught failure it returns false and fills wynik, so a false
        /// result alone does not tell a negative answer apart from an error; the caller has to
        /// check wynik as well.
        /// </summary>
        public bool F_sprawdzParamDodKodyKreskowe(out Wynik wynik)
        {
            // Start from a no-error result; only the catch blocks replace it.
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "sprawdzDodatkoweKodyKreskowe";
            try
            {
                // A new connection is created for every call; SqlClient pooling reuses the
                // physical connection behind it.
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();
                // The query entry is looked up twice, once for its text and once for its
                // CommandType, so a code can stand for either plain text or a stored procedure.
                var czytnik = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc, polaczenie)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                }.ExecuteReader();

                // The return expression is evaluated before finally runs, so the translator must
                // read everything it needs from the reader here, while the connection is still
                // open.
                return m_translator.F_przetlumaczParametrDodKodKresk(czytnik);
            }
            catch (BrakZapytaniaException bzEx)
            {
                // The specific handlers come before the general Exception handler, which C#
                // requires; a missing query entry therefore ends here instead of in the generic
                // branch.
                wynik = F_ustawDaneBledu(bzEx);
                return false;
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
                return false;
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania);
                return false;
            }
            finally
            {
                // polaczenie is still null when the SqlConnection constructor itself threw, and
                // then there is nothing to close.
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        #endregion KodyKreskowe

        #region Parametry

        /// <summary>
        /// Same flow as F_sprawdzParamDodKodyKreskowe, for the query code
        /// sprawdzAutomatyczneDokumenty and its own translator method. A false result can mean
        /// either the answer read from the database or a caught failure recorded in wynik.
        /// </summary>
        public bool F_sprawdzParamAutomatyczneDokumenty(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "sprawdzAutomatyczneDokumenty";
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();
                var czytnik = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc, polaczenie)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                }.ExecuteReader();

                // The translator consumes the reader before finally closes the connection behind
                // it.
                return m_translator.F_przetlumaczAutomatyczneDokumenty(czytnik);
            }
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
                return false;
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
                return false;
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania);
                return false;
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        #endregion Parametry

        #region Magazyny

        /// <summary>
        /// Runs kodykreskwstaw once for each tuple of (code, product id, quantity) without a
        /// transaction, so each row takes effect as it executes. If the fifth of ten tuples fails,
        /// the first four stay stored, the last six are skipped and wynik records the error. An
        /// empty list opens and closes the connection and executes nothing.
        /// </summary>
        public void F_wstawKody(
            List<Tuple<string, int, decimal>> listaKodow,
            bool czyUwzgledniaIlosc,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            string kodZapytania = null;
            kodZapytania = "kodykreskwstaw";

            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                // Looking up the text inside try routes a missing query code to the
                // BrakZapytaniaException handler, and zapytanie then serves as the context passed
                // along with SQL errors.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;

                var command = new SqlCommand(zapytanie, polaczenie);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var element in listaKodow)
                {
                    // The command is reused for every element, so clearing first keeps the
                    // previous element's parameters from being sent alongside the new ones.
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@kod", element.Item1);
                    command.Parameters.AddWithValue("@towarId", element.Item2);
                    // When quantities are ignored, every code is stored with quantity 1: the tuple
                    // ("A1", 17, 3.5m) sends @ilosc = 1, not 3.5.
                    if (czyUwzgledniaIlosc)
                    {
                        command.Parameters.AddWithValue("@ilosc", element.Item3);
                    }
                    else
                    {
                        command.Parameters.AddWithValue("@ilosc", 1);
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        /// <summary>
        /// Takes the same input as F_wstawKody but runs kodykreskaktualizuj inside one transaction.
        /// Either every row takes effect at Commit, or a failure in any row leads to a rollback in
        /// the catch blocks and none of them remain.
        /// </summary>
        public void F_aktualizujKody(
            List<Tuple<string, int, decimal>> listaKodow,
            bool czyUwzgledniaIlosc,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            string kodZapytania = null;
            kodZapytania = "kodykreskaktualizuj";
            SqlTransaction transakcja = null;

            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;
                // The transaction starts only after the query lookup succeeds, so a missing query
                // code fails before any transaction exists.
                transakcja = polaczenie.BeginTransaction();
                // The command has to be bound to the transaction; SqlClient refuses to execute a
                // command without it on a connection that has a pending local transaction.
                var command = new SqlCommand(zapytanie, polaczenie, transakcja);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var element in listaKodow)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@kod", element.Item1);
                    command.Parameters.AddWithValue("@towarId", element.Item2);
                    if (czyUwzgledniaIlosc)
                    {
                        command.Parameters.AddWithValue("@ilosc", element.Item3);
                    }
                    else
                    {
                        command.Parameters.AddWithValue("@ilosc", 1);
                    }

                    command.ExecuteNonQuery();
                }

                // Commit comes after the whole loop; an exception in any row skips it and goes to
                // a rollback.
                transakcja.Commit();
            }
            catch (BrakZapytaniaException bzEx)
            {
                // transakcja is still null when Open or the query lookup threw, and then there is
                // nothing to roll back.
                if (transakcja != null)
                {
                    transakcja.Rollback();
                }

                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                if (transakcja != null)
                {
                    transakcja.Rollback();
                }

                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                if (transakcja != null)
                {
                    transakcja.Rollback();
                }

                wynik = F_ustawDaneBledu(exc, kodZapytania);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes barcodes by their code value, running kodykreskUsun once for each string in one
        /// transaction, so the whole list is removed or nothing is. Duplicate codes in the list
        /// simply run the delete twice.
        /// </summary>
        public void F_usunKody(
            List<string> listaKodow,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "kodykreskUsun";
            SqlTransaction transakcja = null;

            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;
                transakcja = polaczenie.BeginTransaction();

                var command = new SqlCommand(zapytanie, polaczenie, transakcja);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var element in listaKodow)
                {
                    command.Parameters.Clear();
                    // Only the code is bound; the query identifies rows by @kod alone.
                    command.Parameters.AddWithValue("@kod", element);
                    command.ExecuteNonQuery();
                }

                transakcja.Commit();
            }
            catch (BrakZapytaniaException bzEx)
            {
                if (transakcja != null)
                {
                    transakcja.Rollback();
                }

                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                if (transakcja != null)
                {
                    transakcja.Rollback();
                }

                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                if (transakcja != null)
                {
                    transakcja.Rollback();
                }

                wynik = F_ustawDaneBledu(exc, kodZapytania);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        public void F_usunKody(
            List<int> listaIdTowarow,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "KodyKreskTowarUsun";
            SqlTransaction transakcja = null;

            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;
                transakcja = polaczenie.BeginTransaction();

                var command = new SqlCommand(zapytanie, polaczenie, transakcja);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var element in listaIdTowarow)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@towar", element);
                    command.ExecuteNonQuery();
                }

                transakcja.Commit();
            }
            catch (BrakZapytaniaException bzEx)
            {
                if (transakcja != null)
                {
                    transakcja.Rollback();
                }

                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                if (transakcja != null)
                {
                    transakcja.Rollback();
                }

                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                if (transakcja != null)
                {
                    transakcja.Rollback();
                }

                wynik = F_ustawDaneBledu(exc, kodZapytania);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        public void F_aktualizujStanyMagZewn(
            Dictionary<int, decimal> listaStanowMag,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "StanMagZewnAktualizuj";

            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;

                var command = new SqlCommand(zapytanie, polaczenie);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var element in listaStanowMag)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@stan", element.Value);
                    command.Parameters.AddWithValue("@towar", element.Key);
                    command.ExecuteNonQuery();
                }
            }
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        #endregion Magazyny

        #region Ceny

        public void F_wstawCeny(
            int cennikId,
            List<Cena> listaCen,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "CenyWstaw";
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;

                var command = new SqlCommand(zapytanie, polaczenie);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                for (int i = 0; i < listaCen.Count; i += 50)
                {
                    // Each batch gets a fresh builder and writer, so one document never carries
                    // elements from an earlier batch.
                    StringBuilder tworzonyXml = new StringBuilder();
                    XmlWriter writer = XmlWriter.Create(tworzonyXml);
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Ceny");
                    // j - i < 50 caps the batch size, and j < listaCen.Count stops the last,
                    // shorter batch at the end of the list.
                    for (int j = i; j - i < 50 && j < listaCen.Count; j++)
                    {
                        Cena cena = listaCen[j];
                        writer.WriteStartElement("elem");
                        // Each price becomes one elem element whose attributes carry the product
                        // id, net and gross price and discount, formatted by ToString with the
                        // current culture.
                        writer.WriteAttributeString("towarId", cena.TowarId.ToString());
                        writer.WriteAttributeString("netto", cena.CenaNettoPR.ToString());
                        writer.WriteAttributeString("brutto", cena.CenaBruttoPR.ToString());
                        writer.WriteAttributeString("rabat", cena.Rabat.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    // Flush and Close must run before the builder is read; otherwise buffered
                    // output would be missing from the string.
                    writer.Flush();
                    writer.Close();

                    // Turns commas into dots, so a value formatted as 12,50 under a comma-decimal
                    // culture reaches SQL as 12.50. It rewrites every comma in the document, not
                    // only decimal separators.
                    tworzonyXml.Replace(',', '.');

                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@cennik", cennikId);
                    // @XML is given an explicit nvarchar type with size 4000 instead of the type
                    // AddWithValue would infer.
                    command.Parameters.Add("@XML", SqlDbType.NVarChar, 4000);
                    command.Parameters["@XML"].Value = tworzonyXml.ToString();

                    command.ExecuteNonQuery();
                }
            }
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs CenyAktualizuj once for each price, and after the loop runs CennikAktualizacja once
        /// for the whole price list. Any exception jumps straight to the catch blocks, so the
        /// second command runs only after every row update has succeeded. There is no transaction,
        /// so rows updated before a failure stay changed.
        /// </summary>
        public void F_aktualizujCeny(
            int cennikId,
            List<Cena> listaCen,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            string zapytanie2 = null;
            const string kodZapytania1 = "CenyAktualizuj";
            const string kodZapytania2 = "CennikAktualizacja";
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania1).Tresc;
                zapytanie2 = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania2).Tresc;

                var command = new SqlCommand(zapytanie, polaczenie);
                // Both commands share one open connection and run one after the other, never
                // concurrently.
                var command2 = new SqlCommand(zapytanie2, polaczenie);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania1).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command2.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania2).TypZapytania;
                command2.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (Cena element in listaCen)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@netto", element.CenaNettoPR);
                    command.Parameters.AddWithValue("@brutto", element.CenaBruttoPR);
                    command.Parameters.AddWithValue("@rabat", element.Rabat);
                    // Parameter names must match the stored query text: this query takes
                    // @cennikId, while CennikAktualizacja takes @cennik.
                    command.Parameters.AddWithValue("@cennikId", cennikId);
                    command.Parameters.AddWithValue("@towarId", element.TowarId);
                    command.ExecuteNonQuery();
                }

                // Runs once per call, even when listaCen is empty and no price row was touched.
                command2.Parameters.Clear();
                command2.Parameters.AddWithValue("@cennik", cennikId);
                command2.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania1);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes prices for each product id from price list cennikId, running CenyUsun once per
        /// id with both values bound. There is no transaction, so ids handled before a failure stay
        /// deleted.
        /// </summary>
        public void F_usunCeny(
            int cennikId,
            List<int> listaIdTowarow,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "CenyUsun";
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;

                var command = new SqlCommand(zapytanie, polaczenie);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var element in listaIdTowarow)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@cennikId", cennikId);
                    command.Parameters.AddWithValue("@towarId", element);
                    command.ExecuteNonQuery();
                }
            }
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        /// <summary>
        /// Uses inline SQL instead of the query handler. It copies pzc_Nazwa from the sl_PoziomyCen
        /// row whose pzc_CennikId equals idCennika into cnk_Nazwa of that price list. If no row
        /// matches, nothing is updated and wynik still reports no error.
        /// </summary>
        public void F_AktualizujNazweCennikaNadrzednego(int idCennika, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            var zapytanie = string.Empty;
            zapytanie = "\r\nUPDATE\t_Cennik\r\nSET\t\t_Cennik.cnk_Nazwa = _PoziomCen.pzc_Nazwa\r\nFROM\tcnk__Cenniki _Cennik\r\n\t\tINNER JOIN\r\n\t\tsl_PoziomyCen _PoziomCen\r\n\t\tON _Cennik.cnk_Id = _PoziomCen.pzc_CennikId\r\nWHERE\t_Cennik.cnk_Id = @idCennikaFst;";
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                // No CommandTimeout is set here, so SqlCommand's default applies instead of
                // UstawieniaDodatkowe.Instancja.CommandTimeout.
                var command = new SqlCommand(zapytanie, polaczenie);
                command.CommandType = CommandType.Text;

                command.Parameters.Clear();
                command.Parameters.AddWithValue("@idCennikaFst", idCennika);
                command.ExecuteNonQuery();
            }
            catch (SqlException sqExc)
            {
                // Only SqlException is turned into wynik here; any other exception leaves the
                // method after finally has closed the connection.
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        public int F_wstawCennikNadrzedny(
            Cennik cennik,
            int zlecajacy,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "CennikNadrzednyWstaw";
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;

                var command = new SqlCommand(zapytanie, polaczenie);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                command.Parameters.Clear();
                command.Parameters.AddWithValue("@nazwa", cennik.Opis);
                command.Parameters.AddWithValue("@waluta", cennik.Waluta);
                command.Parameters.AddWithValue("@kto", zlecajacy);
                // @id is declared as an output int; the stored query has to assign it for the
                // value read after execution.
                command.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                command.ExecuteNonQuery();
                // If the query leaves @id unset, its Value is DBNull, the cast throws
                // InvalidCastException, and the general handler returns -1.
                return (int)command.Parameters["@id"].Value;
            }
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
                return -1;
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
                return -1;
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania);
                return -1;
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        public void F_wstawCennikiPodrzedne(
            List<Cennik> listaCennikow,
            string waluta,
            int zlecajacy,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "CennikiPodrzedneWstaw";
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;

                var command = new SqlCommand(zapytanie, polaczenie);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var cennik in listaCennikow)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@nazwa", cennik.Opis);
                    command.Parameters.AddWithValue("@nadrzedny", cennik.Nadrzedny);
                    command.Parameters.AddWithValue("@waluta", cennik.Waluta);
                    command.Parameters.AddWithValue("@grupaPd", cennik.GrupaPd);
                    command.Parameters.AddWithValue("@procent", cennik.RabatPromocji);
                    command.Parameters.AddWithValue("@kto", zlecajacy);
                    command.ExecuteNonQuery();
                }
            }
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs CennikiPodrzedneAktualizuj once for each Cennik with the same values as the insert
        /// except the parent id, which is not bound here. Updates made before a failure remain,
        /// since there is no transaction.
        /// </summary>
        public void F_aktualizujCennikiPodrzedne(
            List<Cennik> listaCennikow,
            string waluta,
            int zlecajacy,
            out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "CennikiPodrzedneAktualizuj";
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;

                var command = new SqlCommand(zapytanie, polaczenie);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var cennik in listaCennikow)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@nazwa", cennik.Opis);
                    command.Parameters.AddWithValue("@waluta", cennik.Waluta);
                    command.Parameters.AddWithValue("@grupaPd", cennik.GrupaPd);
                    command.Parameters.AddWithValue("@procent", cennik.RabatPromocji);
                    command.Parameters.AddWithValue("@kto", zlecajacy);
                    command.ExecuteNonQuery();
                }
            }
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        public void F_usunCennikiPodrzedne(List<int> listaCennikow, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = TypBledu.Brak;
            SqlConnection polaczenie = null;
            string zapytanie = null;
            const string kodZapytania = "CennikiPodrzedneUsun";
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).Tresc;

                var command = new SqlCommand(zapytanie, polaczenie);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(kodZapytania).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var cennik in listaCennikow)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@cennik", cennik);
                    command.ExecuteNonQuery();
                }
            }
            catch (BrakZapytaniaException bzEx)
            {
                wynik = F_ustawDaneBledu(bzEx);
            }
            catch (SqlException sqExc)
            {
                wynik = F_ustawDaneBledu(sqExc, zapytanie);
            }
            catch (Exception exc)
            {
                wynik = F_ustawDaneBledu(exc, kodZapytania);
            }
            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        #endregion Ceny
    }
}
