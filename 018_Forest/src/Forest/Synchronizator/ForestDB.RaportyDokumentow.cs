/*
 * Writes SyncRaport entries to a SQL Server database. There are insert methods (NowyWpis) for the
 * Przyjecia, FS, FSU, FSD, WZ, PA, Cennik and ZmianaCeny entry kinds, and update methods
 * (PoprawWpis) for every kind except ZmianaCeny. Each method opens its own SqlConnection from
 * settings.ConnectionString, looks up the command text and command type by name through
 * m_zapytaniaHandler, binds the entry's fields as parameters, runs ExecuteNonQuery and closes the
 * connection in finally. Insert methods copy the output parameter @id into raport.Id, and the
 * update methods send that same Id back as @id to address the row. The WZ and Cennik methods and
 * ZmianaCeny catch BrakZapytaniaException and SqlException into an out Wynik; the others let every
 * exception reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        /// <summary>
        /// Inserts a Przyjecia entry and stores the key returned by the command in raport.Id.
        /// Nothing is caught here, so a connection, lookup or SQL failure propagates to the caller
        /// after the finally block runs.
        /// </summary>
        public void SyncRaport_Przyjecia_NowyWpis(SyncRaport_Przyjecia_Wpis raport)
        {
            String query = string.Empty;
            // Declared outside the try so that the finally block can reach it and close it.
            SqlConnection conn = null;

            try {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                // This name is the key passed to m_zapytaniaHandler; the SQL text itself is not
                // held in this class.
                query = "raportwpisprzyjeciadodaj";

                // The lookup by name runs twice, once for the text and once for the command type.
                // Both values therefore come from whatever the handler returns on each call.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                // The timeout comes from the shared UstawieniaDodatkowe singleton, so every
                // command in this class uses the same limit.
                cmd.CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                // Status is an enum and is sent as its underlying int value.
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                // Unlike the other kinds, @Info here takes raport.Blad and has no fixed size.
                // SqlParameter then takes its size from the string it is given.
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar).Value = raport.Blad;
                // RodzajSynchr is assigned without a cast, so its runtime value must be something
                // the Int parameter accepts.
                cmd.Parameters.Add("@RodzajSync", SqlDbType.Int).Value = raport.RodzajSynchr;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                cmd.Parameters.Add("@ZwrotNumer", SqlDbType.NVarChar, 255).Value = raport.ZwrotNumer;
                cmd.Parameters.Add("@DokumentFstId", SqlDbType.Int).Value = raport.DokumentFstId;
                // An output-only parameter that the query text must assign. Its value is read back
                // once ExecuteNonQuery returns.
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.ExecuteNonQuery();
                // The unboxing cast requires @id to hold an int after execution. That value
                // becomes the key the later PoprawWpis call sends back.
                raport.Id = (int)cmd.Parameters["@id"].Value;
            }
            finally
            {
                // Runs on both success and failure, so the connection opened above is released
                // even when the command throws.
                conn.Close();
            }

        }
        public void SyncRaport_Przyjecia_PoprawWpis(SyncRaport_Przyjecia_Wpis raport)
        {
            String query = String.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                query = "raportwpisprzyjeciapopraw";

                // The object initializer sets CommandType and CommandTimeout just as the separate
                // assignments in the insert method do. It makes the same two lookups by name.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania,
                    CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                // @id is an input here; its value selects the row to change.
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = raport.Id;
                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                // Like the insert, @Info gets Blad with a size inferred from the value, not the
                // 255 limit used by the other kinds.
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar).Value = raport.Blad;
                cmd.Parameters.Add("@RodzajSync", SqlDbType.Int).Value = raport.RodzajSynchr;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                cmd.Parameters.Add("@ZwrotNumer", SqlDbType.NVarChar, 255).Value = raport.ZwrotNumer;
                cmd.Parameters.Add("@DokumentFstId", SqlDbType.Int).Value = raport.DokumentFstId;
                // No output is read back, so the raport object is left as it was.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                // Closes the connection whether or not the update threw; any exception still
                // reaches the caller.
                conn.Close();
            }
        }


        /// <summary>
        /// Inserts an FS entry and copies the new key into raport.Id. The FSU and FSD inserts bind
        /// the same five inputs and differ only in the query name they look up.
        /// </summary>
        public void SyncRaport_FS_NowyWpis(SyncRaport_FS_Wpis raport)
        {
            String query = string.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                query = "raportwpisfsdodaj";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                cmd.CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                // For FS-type entries @Info is filled from Uwagi and given a size of 255. For an
                // input string, that size caps how much text is sent.
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                // DokumentId is bound as a plain int, so the database row links to the document by
                // id as well as by DokumentNumer.
                cmd.Parameters.Add("@DokumentId", SqlDbType.Int).Value = raport.DokumentId;
                // The command must set this output parameter, or the cast below fails.
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.ExecuteNonQuery();
                // The stored key lets SyncRaport_FS_PoprawWpis address this row later.
                raport.Id = (int)cmd.Parameters["@id"].Value;
            }
            finally
            {
                // Always closes the connection; exceptions are not caught and reach the caller.
                conn.Close();
            }

        }
        /// <summary>
        /// Rewrites the FS row whose key is raport.Id. It sends the same fields as the insert and
        /// reads nothing back.
        /// </summary>
        public void SyncRaport_FS_PoprawWpis(SyncRaport_FS_Wpis raport)
        {
            String query = String.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                query = "raportwpisfspopraw";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania,
                    CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                // The key from the earlier insert identifies the row to update.
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = raport.Id;
                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                cmd.Parameters.Add("@DokumentId", SqlDbType.Int).Value = raport.DokumentId;

                // Only the command's side effect matters here; the affected row count is
                // discarded.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }


        /// <summary>
        /// Inserts an FSU entry. It takes the same SyncRaport_FS_Wpis type and parameter set as the
        /// FS insert, but looks up the raportwpisfsudodaj query, so the same object shape can be
        /// stored under either kind.
        /// </summary>
        public void SyncRaport_FSU_NowyWpis(SyncRaport_FS_Wpis raport)
        {
            String query = string.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                query = "raportwpisfsudodaj";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                cmd.CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                cmd.Parameters.Add("@DokumentId", SqlDbType.Int).Value = raport.DokumentId;
                // Output key, assigned by the query and read back after execution.
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.ExecuteNonQuery();
                // Keeps the key for SyncRaport_FSU_PoprawWpis.
                raport.Id = (int)cmd.Parameters["@id"].Value;
            }
            finally
            {
                // Releases the connection on every path; errors propagate.
                conn.Close();
            }

        }
        /// <summary>
        /// Updates the FSU row identified by raport.Id through the raportwpisfsupopraw query, using
        /// the same bindings as the FS update.
        /// </summary>
        public void SyncRaport_FSU_PoprawWpis(SyncRaport_FS_Wpis raport)
        {
            String query = String.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                query = "raportwpisfsupopraw";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania,
                    CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                cmd.Parameters.Add("@id", SqlDbType.Int).Value = raport.Id;
                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                cmd.Parameters.Add("@DokumentId", SqlDbType.Int).Value = raport.DokumentId;

                // No result is read; raport is unchanged.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }


        /// <summary>
        /// Inserts an FSD entry through raportwpisfsddodaj, using the same parameter set as the FS
        /// and FSU inserts.
        /// </summary>
        public void SyncRaport_FSD_NowyWpis(SyncRaport_FS_Wpis raport)
        {
            String query = string.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                query = "raportwpisfsddodaj";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                cmd.CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                cmd.Parameters.Add("@DokumentId", SqlDbType.Int).Value = raport.DokumentId;
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.ExecuteNonQuery();
                // Requires an int in @id after execution; this key is used by
                // SyncRaport_FSD_PoprawWpis.
                raport.Id = (int)cmd.Parameters["@id"].Value;
            }
            finally
            {
                // Closes on every path; exceptions are passed on.
                conn.Close();
            }

        }
        /// <summary>
        /// Updates the FSD row identified by raport.Id through raportwpisfsdpopraw.
        /// </summary>
        public void SyncRaport_FSD_PoprawWpis(SyncRaport_FS_Wpis raport)
        {
            String query = String.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                query = "raportwpisfsdpopraw";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania,
                    CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                cmd.Parameters.Add("@id", SqlDbType.Int).Value = raport.Id;
                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                cmd.Parameters.Add("@DokumentId", SqlDbType.Int).Value = raport.DokumentId;

                // Nothing is read back from the update.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }
        /// <summary>
        /// Inserts a WZ entry and reports failure through wynik instead of throwing.
        /// BrakZapytaniaException and SqlException are turned into an error Wynik; exceptions of
        /// any other type still propagate.
        /// </summary>
        public void SyncRaport_WZ_NowyWpis(SyncRaport_WZ_Wpis raport, out Wynik wynik)
        {
            // Starts as a no-error result, so a caller that sees RodzajBledu equal to Brak knows
            // neither handled exception occurred.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            String nazwaZapytania = string.Empty;
            // Created before the try, so the finally block always has a connection object to
            // close.
            SqlConnection conn = new SqlConnection(settings.ConnectionString);
            try
            {
                conn.Open();
                // The name is assigned only after Open succeeds. A SqlException thrown by Open
                // therefore reaches the handler with nazwaZapytania still holding its initial
                // value.
                nazwaZapytania = "raportwpiswzdodaj";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                cmd.CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                // WZ entries carry no DokumentId, only the number, status and remark.
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.ExecuteNonQuery();
                // Sets raport.Id only on success; on a handled failure raport.Id keeps its
                // previous value and wynik carries the error.
                raport.Id = (int)cmd.Parameters["@id"].Value;

                // Closing here and again in finally is harmless, because SqlConnection.Close can
                // be called on an already closed connection.
                conn.Close();
            }
            catch (BrakZapytaniaException z)
            {
                // Converts the exception into a Wynik through F_ustawDaneBledu, replacing the
                // default no-error result.
                wynik = F_ustawDaneBledu(z);
            }
            catch (SqlException s)
            {
                // Passes the query name along with the SqlException so the resulting Wynik can
                // identify which command failed.
                wynik = F_ustawDaneBledu(s, nazwaZapytania);
            }
            finally
            {
                // Ensures the connection is closed on the error paths, where the Close inside the
                // try was skipped.
                conn.Close();
            }

        }
        /// <summary>
        /// Updates the WZ row identified by raport.Id. Errors are handled through wynik in the same
        /// way as the WZ insert.
        /// </summary>
        public void SyncRaport_WZ_PoprawWpis(SyncRaport_WZ_Wpis raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            String nazwaZapytania = string.Empty;
            SqlConnection conn = new SqlConnection(settings.ConnectionString);
            try
            {
                conn.Open();
                // As in the insert, an Open failure is caught before this name is set.
                nazwaZapytania = "raportwpiswzpopraw";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                cmd.Parameters.Add("@id", SqlDbType.Int).Value = raport.Id;
                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                // No output is read; on success wynik keeps its no-error state.
                cmd.ExecuteNonQuery();

                conn.Close();
            }
            catch (BrakZapytaniaException z)
            {
                // A failed query lookup becomes the returned Wynik.
                wynik = F_ustawDaneBledu(z);
            }
            catch (SqlException s)
            {
                // Each SqlException is reported together with the query name.
                wynik = F_ustawDaneBledu(s, nazwaZapytania);
            }
            finally
            {
                // Closes the connection on every path, including after a handled error.
                conn.Close();
            }

        }


        /// <summary>
        /// Inserts a PA entry. Besides the common fields it binds counterparty name and id, a date
        /// and the Zbiorczy flag. Exceptions are not caught.
        /// </summary>
        public void SyncRaport_PA_NowyWpis(SyncRaport_PA_Wpis raport)
        {
            String query = string.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                query = "raportwpispadodaj";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                cmd.CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                cmd.Parameters.Add("@DokumentId", SqlDbType.Int).Value = raport.DokumentId;
                // Like the other NVarChar inputs, this is capped at 255 characters sent.
                cmd.Parameters.Add("@KontrahentNazwa", SqlDbType.NVarChar, 255).Value = raport.KontrahentNazwa;
                cmd.Parameters.Add("@KontrahentId", SqlDbType.Int).Value = raport.KontrahentId;
                // Sent as SqlDbType.DateTime, so the value must fall within that SQL type's date
                // range.
                cmd.Parameters.Add("@Data", SqlDbType.DateTime).Value = raport.Data;
                // A bool maps directly to the Bit parameter.
                cmd.Parameters.Add("@Zbiorczy", SqlDbType.Bit).Value = raport.Zbiorczy;
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.ExecuteNonQuery();
                // Stores the new key for SyncRaport_PA_PoprawWpis.
                raport.Id = (int)cmd.Parameters["@id"].Value;
            }
            finally
            {
                // Closes on every path; errors reach the caller.
                conn.Close();
            }

        }
        /// <summary>
        /// Updates the PA row identified by raport.Id with the full PA field set, including date
        /// and Zbiorczy.
        /// </summary>
        public void SyncRaport_PA_PoprawWpis(SyncRaport_PA_Wpis raport)
        {
            String query = String.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                query = "raportwpispapopraw";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania,
                    CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                cmd.Parameters.Add("@id", SqlDbType.Int).Value = raport.Id;
                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@DokumentNumer", SqlDbType.NVarChar, 255).Value = raport.DokumentNumer;
                cmd.Parameters.Add("@DokumentId", SqlDbType.Int).Value = raport.DokumentId;
                cmd.Parameters.Add("@KontrahentNazwa", SqlDbType.NVarChar, 255).Value = raport.KontrahentNazwa;
                cmd.Parameters.Add("@KontrahentId", SqlDbType.Int).Value = raport.KontrahentId;
                cmd.Parameters.Add("@Data", SqlDbType.DateTime).Value = raport.Data;
                cmd.Parameters.Add("@Zbiorczy", SqlDbType.Bit).Value = raport.Zbiorczy;

                // Nothing is read back; raport is unchanged.
                cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Inserts a Cennik entry, recording old and new percentages and the kind of change.
        /// Failures from the query lookup or from SQL come back through wynik.
        /// </summary>
        public void SyncRaport_Cennik_NowyWpis(SyncRaport_Cenniki_Wpis raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            String nazwaZapytania = string.Empty;
            SqlConnection conn = new SqlConnection(settings.ConnectionString);
            try
            {
                conn.Open();
                // Set after Open, so a connection failure is reported with the initial, unset
                // name.
                nazwaZapytania = "raportwpiscennikdodaj";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                cmd.CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)raport.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = raport.Uwagi;
                cmd.Parameters.Add("@CennikNazwa", SqlDbType.NVarChar, 255).Value = raport.CennikNazwa;
                cmd.Parameters.Add("@CennikId", SqlDbType.Int).Value = raport.CennikId;
                // Decimal parameters are sent with no precision or scale set here.
                cmd.Parameters.Add("@StaryProcent", SqlDbType.Decimal).Value = raport.StaryProcent;
                cmd.Parameters.Add("@NowyProcent", SqlDbType.Decimal).Value = raport.NowyProcent;
                // RodzajZmiany is an enum and is sent as its int value.
                cmd.Parameters.Add("@RodzajZmiany", SqlDbType.Int).Value = (int)raport.RodzajZmiany;
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.ExecuteNonQuery();
                // On success the new key is stored for SyncRaport_Cennik_PoprawWpis.
                raport.Id = (int)cmd.Parameters["@id"].Value;

                // Closing twice is harmless; finally closes again.
                conn.Close();
            }
            catch (BrakZapytaniaException z)
            {
                // Turns a failed query lookup into the out result.
                wynik = F_ustawDaneBledu(z);
            }
            catch (SqlException s)
            {
                // Reports the SQL error together with the query name.
                wynik = F_ustawDaneBledu(s, nazwaZapytania);
            }
            finally
            {
                // Covers the error paths, where the Close in the try was not reached.
                conn.Close();
            }

        }

        public void SyncRaport_ZmianaCeny_NowyWpis(SyncRaport_ZmianaCeny_Wpis raport, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            String nazwaZapytania = string.Empty;
            SqlConnection conn = new SqlConnection(settings.ConnectionString);
            try
            {
                conn.Open();
                // Set only after Open succeeds, as in the other Wynik-returning methods.
                nazwaZapytania = "raportwpiszmianacenydodaj";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                cmd.CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = raport.SyncId;
                cmd.Parameters.Add("@CennikNazwa", SqlDbType.NVarChar, 255).Value = raport.CennikNazwa;
                cmd.Parameters.Add("@CennikId", SqlDbType.Int).Value = raport.CennikId;
                cmd.Parameters.Add("@TowarNazwa", SqlDbType.NVarChar, 255).Value = raport.TowarNazwa;
                cmd.Parameters.Add("@TowarId", SqlDbType.Int).Value = raport.TowarId;
                // Prices go through SqlDbType.Decimal parameters without an explicit precision or
                // scale.
                cmd.Parameters.Add("@StaraCena", SqlDbType.Decimal).Value = raport.StaraCena;
                cmd.Parameters.Add("@NowaCena", SqlDbType.Decimal).Value = raport.NowaCena;
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                cmd.ExecuteNonQuery();
                // Stores the key from the output parameter; nothing in the methods here uses it
                // again.
                raport.Id = (int)cmd.Parameters["@id"].Value;

                // A second Close in finally has no effect on a closed connection.
                conn.Close();
            }
            catch (BrakZapytaniaException z)
            {
                // A failed query lookup becomes the returned Wynik.
                wynik = F_ustawDaneBledu(z);
            }
            catch (SqlException s)
            {
                // SQL failures carry the query name in the result.
                wynik = F_ustawDaneBledu(s, nazwaZapytania);
            }
            finally
            {
                // Closes the connection on every path.
                conn.Close();
            }

        }
        /// <summary>
        /// Updates the Cennik row identified by wpis.Id with the same fields as the insert. Errors
        /// are returned through wynik.
        /// </summary>
        public void SyncRaport_Cennik_PoprawWpis(SyncRaport_Cenniki_Wpis wpis, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            String nazwaZapytania = string.Empty;
            SqlConnection conn = new SqlConnection(settings.ConnectionString);
            try
            {
                conn.Open();
                nazwaZapytania = "raportwpiscennikpopraw";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania,
                    CommandTimeout = Common.UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                // The key written by SyncRaport_Cennik_NowyWpis selects the row to update.
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = wpis.Id;
                cmd.Parameters.Add("@IdWystapienia", SqlDbType.Int).Value = wpis.SyncId;
                cmd.Parameters.Add("@Status", SqlDbType.Int).Value = (int)wpis.Status;
                cmd.Parameters.Add("@Info", SqlDbType.NVarChar, 255).Value = wpis.Uwagi;
                cmd.Parameters.Add("@CennikNazwa", SqlDbType.NVarChar, 255).Value = wpis.CennikNazwa;
                cmd.Parameters.Add("@CennikId", SqlDbType.Int).Value = wpis.CennikId;
                cmd.Parameters.Add("@StaryProcent", SqlDbType.Decimal).Value = wpis.StaryProcent;
                cmd.Parameters.Add("@NowyProcent", SqlDbType.Decimal).Value = wpis.NowyProcent;
                // The enum is cast to int, matching the insert.
                cmd.Parameters.Add("@RodzajZmiany", SqlDbType.Int).Value = (int)wpis.RodzajZmiany;

                //zakończ
                cmd.ExecuteNonQuery();

                // Closing here and in finally are both harmless.
                conn.Close();
            }
            catch (BrakZapytaniaException z)
            {
                // Converts a query-lookup failure into the out result.
                wynik = F_ustawDaneBledu(z);
            }
            catch (SqlException s)
            {
                // Carries the query name along with the SQL error.
                wynik = F_ustawDaneBledu(s, nazwaZapytania);
            }
            finally
            {
                // Closes the connection on all paths.
                conn.Close();
            }

        }

        /// <summary>
        /// Delegates to the two-argument overload with false as the second argument, so callers can
        /// pass only the document type.
        /// </summary>
        public List<Dokument> ZwrocListeDokumentowDoSynchronizacji(Dokument.TypDokumentuEnum typDokumentuEnum)
        {
            return ZwrocListeDokumentowDoSynchronizacji(typDokumentuEnum, false);
        }
    }
}
