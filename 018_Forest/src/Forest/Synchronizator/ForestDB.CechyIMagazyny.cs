/*
 * Pushes lists of contractor groups, product and contractor features, document categories,
 * warehouses with their addresses, cash registers and price levels into the SQL Server database,
 * one query execution per list element. Each method opens a fresh connection from
 * settings.ConnectionString. It then looks up a named query through m_zapytaniaHandler for both
 * its text and its command type, and reuses one parameterised command, clearing and refilling its
 * parameters for each element. Apart from F_aktualizujGrupyKh, every method wraps its loop in a
 * single transaction, so a list is written entirely or not at all. Caught errors are not rethrown:
 * the out Wynik starts as OK and is replaced through F_ustawDaneBledu, and the connection is
 * closed in finally. F_wstawAdresyMagazynow fills AdresId on warehouses that lack one, and the
 * warehouse insert and update methods send that value as their address parameter.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja;
using Forest.Synchronizator;
using ZenleZa.Mox.Core;
using InsERT.Moria.API;
using InsERT.Moria.Sfera;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        public void F_aktualizujGrupyKh(List<GrupaKontrahenta> listaGrupKh, out Wynik wynik)
        {
            // wynik is set to OK before any work, so an empty list or a loop that finishes without
            // an exception reports success; only a catch block replaces it.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            // zap is declared outside try so the general handler can still name the query when the
            // failure happened before or during the lookup.
            String zap = "grupypdaktualizuj";
            try
            {
                // Each call opens its own connection and closes it in finally, so no connection or
                // command state is shared between these methods or between calls.
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                // Tresc holds the query text. It is kept in log so the SqlException handler can
                // pass on the statement that failed. If opening the connection throws, log is
                // still null when that handler runs.
                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp);
                // The handler supplies the command type, so the same code runs the query either as
                // plain SQL text or as a stored procedure name, provided the parameter names match
                // what the query expects.
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                // The timeout comes from the shared UstawieniaDodatkowe instance rather than from
                // the SqlCommand default, so long batches are limited by that setting.
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var grupa in listaGrupKh)
                {
                    // One command object serves every element. Clearing first stops a second @id
                    // and @nazwa from being added next to the previous element's parameters, which
                    // would make the call fail on duplicate names.
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@id", grupa.Id);
                    cmdTemp.Parameters.AddWithValue("@nazwa", grupa.Nazwa);
                    // The return value, the number of affected rows, is ignored, so an id that
                    // matches no row is not reported as an error.
                    cmdTemp.ExecuteNonQuery();
                }                
            } 
            catch (BrakZapytaniaException ex)
            {
                // A BrakZapytaniaException is passed on with no query text or name, unlike the
                // other two handlers.
                wynik = F_ustawDaneBledu(ex);
            } catch (SqlException ex2)
            {
                // For database errors the query text in log is handed on, so the resulting Wynik
                // can carry the statement that failed.
                wynik = F_ustawDaneBledu(ex2, log);
            } 
            catch (Exception ex3)
            {
                // Any other failure is reported with the query name zap instead, for example a
                // null list reaching the foreach or a null element in it.
                wynik = F_ustawDaneBledu(ex3, zap);                 
            }
            finally
            {
                // connectionTemp stays null when the SqlConnection constructor itself throws, for
                // example on a malformed connection string, hence the check before closing.
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        /// <summary>
        /// Inserts product features with CechyTwWstaw, one execution per element, all inside one
        /// transaction. Either every feature in the list is stored or, at the first exception, the
        /// transaction is rolled back and none of them are.
        /// </summary>
        public void F_wstawCechyTw(List<CechaTowaru> listaCechTw, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "CechyTwWstaw";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                // The transaction begins only after the query text has been read, so a failed
                // lookup leaves trans null and the catch blocks skip Rollback.
                trans = connectionTemp.BeginTransaction();

                // The command is bound to trans because SqlClient refuses to execute a command on
                // a connection with a pending local transaction unless the command carries that
                // transaction.
                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var cecha in listaCechTw)
                {
                    cmdTemp.Parameters.Clear();
                    // The element's own Id is sent as a parameter and nothing is read back, so the
                    // objects in the list are not changed by this call.
                    cmdTemp.Parameters.AddWithValue("@id", cecha.Id);
                    cmdTemp.Parameters.AddWithValue("@nazwa", cecha.Nazwa);
                    cmdTemp.ExecuteNonQuery();
                }
                // Commit runs only after every element has executed, and before finally closes the
                // connection.
                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                // Rollback is guarded because trans is still null when the failure happened while
                // opening the connection or reading the query.
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        public void F_aktualizujCechyTw(List<CechaTowaru> listaCechTw, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "cechytwaktualizuj";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // An empty list still opens a connection and commits an empty transaction, and
                // wynik stays OK.
                foreach (var cecha in listaCechTw)
                {
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@id", cecha.Id);
                    cmdTemp.Parameters.AddWithValue("@nazwa", cecha.Nazwa);
                    cmdTemp.ExecuteNonQuery();
                }
                // Until this commit, every update from the loop is visible only inside this
                // transaction on this connection.
                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        public void F_wstawCechyKh(List<CechaKontrahenta> listaCechKh, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "CechypdWstaw";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                // The query is read before BeginTransaction, so a missing query costs an open and
                // close of the connection and nothing more.
                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var cecha in listaCechKh)
                {
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@id", cecha.Id);
                    cmdTemp.Parameters.AddWithValue("@nazwa", cecha.Nazwa);
                    cmdTemp.ExecuteNonQuery();
                }
                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                // Passing log lets the error result name the statement. For a failure raised by
                // Commit this is still the text of the per-element query.
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        /// <summary>
        /// Inserts document categories with KategorieWstaw. All elements go through one transaction
        /// and are committed together after the loop.
        /// </summary>
        public void F_wstawKategorie(List<KategoriaDokumentu> listaKat, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "KategorieWstaw";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // A null element makes the read of kat.Id throw a NullReferenceException. The
                // general handler catches it after rolling back every row already executed in this
                // call.
                foreach (var kat in listaKat)
                {
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@id", kat.Id);
                    cmdTemp.Parameters.AddWithValue("@nazwa", kat.Nazwa);
                    cmdTemp.ExecuteNonQuery();
                }

                // A failure inside Commit itself lands in the catch blocks, where trans is not
                // null and Rollback is attempted.
                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates contractor features with cechypdaktualizuj. A failure on any element rolls back
        /// the updates of all earlier elements of the same list.
        /// </summary>
        public void F_aktualizujCechyKh(List<CechaKontrahenta> listaCechKh, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "cechypdaktualizuj";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var cecha in listaCechKh)
                {
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@id", cecha.Id);
                    cmdTemp.Parameters.AddWithValue("@nazwa", cecha.Nazwa);
                    cmdTemp.ExecuteNonQuery();
                }
                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                // Whatever F_ustawDaneBledu returns replaces the OK result built at the start, so
                // the caller sees only this error.
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates document categories with kategorieaktualizuj, following the same all-or-nothing
        /// pattern as F_wstawKategorie.
        /// </summary>
        public void F_aktualizujKategorie(List<KategoriaDokumentu> listaKat, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "kategorieaktualizuj";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var kat in listaKat)
                {
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@id", kat.Id);
                    cmdTemp.Parameters.AddWithValue("@nazwa", kat.Nazwa);
                    cmdTemp.ExecuteNonQuery();
                }
                // Committing once per list rather than per element keeps the categories in the
                // database consistent with the whole list the caller passed.
                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        public void F_wstawMagazyny(List<Magazyn> listaMagazynow, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "MagazynyWstaw";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var mag in listaMagazynow)
                {
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@id", mag.Id);
                    cmdTemp.Parameters.AddWithValue("@nazwa", mag.Nazwa);
                    cmdTemp.Parameters.AddWithValue("@symbol", mag.Symbol);
                    // Glowny and CzyPosowy are passed as they are, with their types inferred by
                    // AddWithValue from the values.
                    cmdTemp.Parameters.AddWithValue("@glowny", mag.Glowny);
                    // Opis falls back to an empty string, so the parameter always carries a value
                    // even when the warehouse has no description.
                    cmdTemp.Parameters.AddWithValue("@opis", mag.Opis ?? String.Empty);
                    cmdTemp.Parameters.AddWithValue("@posowy", mag.CzyPosowy);
                    // The parameter name here is @adrId, while F_aktualizujMagazyny sends the same
                    // value as @magAdrId; each name has to match its own stored query.
                    cmdTemp.Parameters.AddWithValue("@adrId", mag.AdresId);
                    cmdTemp.ExecuteNonQuery();
                }

                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates warehouses with magazynyaktualizuj, sending the same seven values as
        /// F_wstawMagazyny under one transaction.
        /// </summary>
        public void F_aktualizujMagazyny(List<Magazyn> listaMagazynow, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "magazynyaktualizuj";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var mag in listaMagazynow)
                {
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@id", mag.Id);
                    cmdTemp.Parameters.AddWithValue("@nazwa", mag.Nazwa);
                    cmdTemp.Parameters.AddWithValue("@symbol", mag.Symbol);
                    cmdTemp.Parameters.AddWithValue("@glowny", mag.Glowny);
                    cmdTemp.Parameters.AddWithValue("@opis", mag.Opis ?? String.Empty);
                    cmdTemp.Parameters.AddWithValue("@posowy", mag.CzyPosowy);
                    // Only the parameter name differs from the insert. A change to either stored
                    // query's parameter must be mirrored in its own method.
                    cmdTemp.Parameters.AddWithValue("@magAdrId", mag.AdresId);
                    cmdTemp.ExecuteNonQuery();
                }

                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates the address rows of warehouses that already have an AdresId, using
        /// AdresSklepuAktualizuj. Warehouses without one are skipped here, and those are exactly
        /// the ones F_wstawAdresyMagazynow inserts, so the two filters split any list between them.
        /// </summary>
        public void F_aktualizujAdresyMagazynow(List<Magazyn> listaMagazynow, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "AdresSklepuAktualizuj";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach(Magazyn mag in listaMagazynow)
                {
                    // The filter checks AdresId, not Adres. A warehouse with an id but a null
                    // Adres throws on the next lines, which the general handler turns into a
                    // rolled-back error result.
                    if (mag.AdresId.HasValue)
                    {
                        cmdTemp.Parameters.Clear();
                        // @id here is the address row's id, not the warehouse's Id.
                        cmdTemp.Parameters.AddWithValue("@id", mag.AdresId);
                        cmdTemp.Parameters.AddWithValue("@ulica", mag.Adres.Ulica);
                        cmdTemp.Parameters.AddWithValue("@nrDomu", mag.Adres.NrDomu);
                        cmdTemp.Parameters.AddWithValue("@nrLokalu", mag.Adres.NrLokalu);
                        cmdTemp.Parameters.AddWithValue("@kod", mag.Adres.Kod);
                        cmdTemp.Parameters.AddWithValue("@miejscowosc", mag.Adres.Miejscowosc);
                        cmdTemp.ExecuteNonQuery();
                    }
                }

                // If no warehouse has an AdresId, no query runs and the empty transaction is
                // committed with wynik left OK.
                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        /// <summary>
        /// Inserts an address row for each warehouse with no AdresId and writes the id produced by
        /// AdresSklepuWstaw back onto that warehouse. On success it returns the same list instance,
        /// so callers can pass the result straight to F_wstawMagazyny or F_aktualizujMagazyny. On
        /// any caught error it returns null, and wynik describes the failure.
        /// </summary>
        public List<Magazyn> F_wstawAdresyMagazynow(List<Magazyn> listaMagazynow, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "AdresSklepuWstaw";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (Magazyn mag in listaMagazynow)
                {
                    // Warehouses that already have an AdresId keep it untouched. In a list of
                    // three where only the second lacks an id, exactly one insert runs and only
                    // the second warehouse changes.
                    if (!mag.AdresId.HasValue)
                    {
                        cmdTemp.Parameters.Clear();
                        cmdTemp.Parameters.AddWithValue("@ulica", mag.Adres.Ulica);
                        cmdTemp.Parameters.AddWithValue("@nrDomu", mag.Adres.NrDomu);
                        cmdTemp.Parameters.AddWithValue("@nrLokalu", mag.Adres.NrLokalu);
                        cmdTemp.Parameters.AddWithValue("@kod", mag.Adres.Kod);
                        cmdTemp.Parameters.AddWithValue("@miejscowosc", mag.Adres.Miejscowosc);
                        // @id is declared as an output Int parameter, and the query must assign
                        // it. Parameters.Clear for the next element removes it, and it is added
                        // again for that element.
                        cmdTemp.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                        cmdTemp.ExecuteNonQuery();
                        // The cast unboxes the output value into int?; a DBNull left there makes
                        // the cast throw and sends control to the general handler. The id is
                        // stored on the caller's object as soon as its row is inserted, before
                        // Commit, so after a rollback the warehouses already processed still hold
                        // ids from the undone inserts.
                        mag.AdresId = (int?)cmdTemp.Parameters["@id"].Value;
                    }
                }
                trans.Commit();
                // The method returns from inside try, and the finally block still closes the
                // connection before control reaches the caller.
                return listaMagazynow;
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
                // null is the failure signal for callers, independent of the error details placed
                // in wynik.
                return null;
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
                return null;
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
                return null;
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates cash registers with kasyaktualizuj. Each is identified by IdKasy and sent with
        /// its symbol, name and description.
        /// </summary>
        public void F_aktualizujKasy(List<Kasa> listaDoAktualizacji, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "kasyaktualizuj";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();

                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var wartosc in listaDoAktualizacji)
                {
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@id", wartosc.IdKasy);
                    cmdTemp.Parameters.AddWithValue("@symbol", wartosc.Symbol);
                    cmdTemp.Parameters.AddWithValue("@nazwa", wartosc.Nazwa);
                    // A missing description is sent as an empty string, the same convention used
                    // by F_dodajKasy and the warehouse methods.
                    cmdTemp.Parameters.AddWithValue("@opis", wartosc.Opis ?? String.Empty );
                    cmdTemp.ExecuteNonQuery();
                }

                // All registers in the list are committed together, so a failing symbol or name on
                // one of them leaves every register in the list unchanged.
                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        public void F_dodajKasy(List<Kasa> listaDoDodania, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "kasydodaj";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();
                // Reading the query before BeginTransaction keeps trans null when the name cannot
                // be resolved, which the catch blocks rely on.
                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var wartosc in listaDoDodania)
                {
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@id", wartosc.IdKasy);
                    cmdTemp.Parameters.AddWithValue("@symbol", wartosc.Symbol);
                    cmdTemp.Parameters.AddWithValue("@nazwa", wartosc.Nazwa);
                    cmdTemp.Parameters.AddWithValue("@opis", wartosc.Opis??String.Empty);
                    cmdTemp.ExecuteNonQuery();
                }

                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }

        public void F_aktualizujPoziomyCen(List<PoziomCen> listaPoziomowCen, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.OK;

            SqlConnection connectionTemp = null;

            string log = null;
            String zap = "poziomyCenGTAktualizuj";
            SqlTransaction trans = null;
            try
            {
                connectionTemp = new SqlConnection(settings.ConnectionString);
                connectionTemp.Open();
                
                log = m_zapytaniaHandler.F_zwrocZapytanie(zap).Tresc;
                trans = connectionTemp.BeginTransaction();

                SqlCommand cmdTemp = new SqlCommand(log, connectionTemp, trans);
                cmdTemp.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zap).TypZapytania;
                cmdTemp.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                foreach (var pozCen in listaPoziomowCen)
                {
                    cmdTemp.Parameters.Clear();
                    cmdTemp.Parameters.AddWithValue("@poleGT", pozCen.NazwaGT);
                    // An empty NazwaCennika means no price list is assigned. For an element whose
                    // NazwaCennika is an empty string, @nazwa and @waluta both go out as
                    // DBNull.Value, whatever Waluta holds. A null NazwaCennika throws here instead
                    // and ends in the general handler with a rollback.
                    if (pozCen.NazwaCennika.Length > 0)
                    {
                        cmdTemp.Parameters.AddWithValue("@nazwa", pozCen.NazwaCennika);
                        cmdTemp.Parameters.AddWithValue("@waluta", pozCen.Waluta);
                    }
                    else
                    {
                        // DBNull.Value is used rather than null so the parameter is sent as SQL
                        // NULL; a plain null value would leave the parameter without a value.
                        cmdTemp.Parameters.AddWithValue("@nazwa", DBNull.Value);
                        cmdTemp.Parameters.AddWithValue("@waluta", DBNull.Value);
                    }
                    // Both branches add the same three parameter names, so the query sees one
                    // signature whether or not a price list is given.
                    cmdTemp.ExecuteNonQuery();
                }

                trans.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex2)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                wynik = F_ustawDaneBledu(ex2, log);
            }
            catch (Exception ex3)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                // Failures that are neither a missing query nor a database error, such as the null
                // NazwaCennika case, are reported with the query name in zap.
                wynik = F_ustawDaneBledu(ex3, zap);
            }
            finally
            {
                if (connectionTemp != null)
                {
                    connectionTemp.Close();
                    connectionTemp.Dispose();
                }
            }
        }
    }
}
