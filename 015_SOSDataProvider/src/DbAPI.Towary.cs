/*
 * Loads synchronisation report entries, schedules, purchase price levels, product features and
 * groups, search modes, product ids, price lists, stock levels, prices, a product count and
 * contractor features from SQL Server for the DbAPI partial class. Each method opens its own
 * SqlConnection from m_baza.ConnectionString and builds a command, taking the SQL text, and in
 * some methods its command type, from m_zapytaniaHandler by a string key. It then binds any
 * parameters and maps each reader row into a new object. The key is stored in txt before it is
 * used, so a failure is rethrown as the exception TlumaczWyjatek builds with that key. No
 * connection is shared between calls, and each method closes its own in finally. ZwrocIDTowarow
 * does not use a key: it runs the stored procedure named by a search mode, the kind of object
 * ZwrocTrybyWyszukiwaniaTowarow returns.
 */
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        public List<SyncRaport_FS_Wpis> Synchronizacja_Raport_FSU_Zwroc(int raportId)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                // A new connection is made for every call. It is opened here and closed and
                // disposed in finally, whether the read succeeds or throws.
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                // The key is assigned before the lookup, so a failure in the lookup or in
                // execution reports it to TlumaczWyjatek. A failure in Open above still passes
                // null.
                txt = "raportwpisyfsu";

                // F_zwrocZapytanie is called once for the text and again for the command type.
                // Both calls use the same key, so they read the same stored entry.
                SqlCommand sqlZapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                // TypZapytania decides whether the stored text is sent as a statement or as a
                // procedure name.
                sqlZapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(txt).TypZapytania;
                // The parameter name has to match the one the stored query text uses.
                sqlZapytanie.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;
                SqlDataReader czytnik = sqlZapytanie.ExecuteReader();

                List<SyncRaport_FS_Wpis> wyniki = new List<SyncRaport_FS_Wpis>();
                while (czytnik.Read())
                {
                    SyncRaport_FS_Wpis tmpWpis = new SyncRaport_FS_Wpis();

                    // Info goes through GetString, while Id and DokumentId are cast directly. A
                    // NULL in either of those two columns makes the unboxing cast throw, and the
                    // error leaves through the catch below.
                    tmpWpis.Uwagi = GetString(czytnik["Info"]);
                    tmpWpis.Id = (int)czytnik["Id"];
                    tmpWpis.DokumentId = (int)czytnik["DokumentId"];
                    tmpWpis.DokumentNumer = GetString(czytnik["DokumentNumer"]);
                    // The boxed column value is unboxed straight into the enum, so the column must
                    // come back as the enum's underlying type. A NULL or an integer of another
                    // width throws InvalidCastException.
                    tmpWpis.Status = (SyncStatusEnum)czytnik["Status"];
                    tmpWpis.SyncId = raportId;

                    wyniki.Add(tmpWpis);
                }
                // The reader is closed before the connection is closed in finally. By then the
                // list is fully built, so nothing reads from the database after the return.
                czytnik.Close();
                czytnik.Dispose();

                return wyniki;
            }
            catch (Exception e)
            {
                // Every failure is rethrown as the exception TlumaczWyjatek builds from the
                // message, the original exception and the key in txt. This includes casts of
                // unexpected column values.
                throw TlumaczWyjatek("Błąd", e, txt);
            }
            finally
            {
                // polaczenie stays null when the SqlConnection constructor throws, so the check
                // keeps finally from raising a NullReferenceException over the real error.
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }

        /// <summary>
        /// Same flow and mapping as Synchronizacja_Raport_FSU_Zwroc, but under the "raportwpisyfsd"
        /// key. A change to how SyncRaport_FS_Wpis is filled has to be made in both methods.
        /// </summary>
        public List<SyncRaport_FS_Wpis> Synchronizacja_Raport_FSD_Zwroc(int raportId)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                // Only this key differs from the FSU method; the query it names must return the
                // same columns, because the mapping below is identical.
                txt = "raportwpisyfsd";

                SqlCommand sqlZapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                sqlZapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(txt).TypZapytania;
                sqlZapytanie.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;
                SqlDataReader czytnik = sqlZapytanie.ExecuteReader();

                List<SyncRaport_FS_Wpis> wyniki = new List<SyncRaport_FS_Wpis>();

                while (czytnik.Read())
                {
                    SyncRaport_FS_Wpis tmpWpis = new SyncRaport_FS_Wpis();

                    tmpWpis.Uwagi = GetString(czytnik["Info"]);
                    tmpWpis.Id = (int)czytnik["Id"];
                    tmpWpis.DokumentId = (int)czytnik["DokumentId"];
                    tmpWpis.DokumentNumer = GetString(czytnik["DokumentNumer"]);
                    tmpWpis.Status = (SyncStatusEnum)czytnik["Status"];
                    tmpWpis.SyncId = raportId;

                    wyniki.Add(tmpWpis);
                }
                czytnik.Close();
                czytnik.Dispose();

                return wyniki;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Reads WZ report entries under "raportwpisywz" into SyncRaport_WZ_Wpis. Unlike the FS
        /// reports it maps no DokumentId, so the query for this key does not have to return that
        /// column.
        /// </summary>
        public List<SyncRaport_WZ_Wpis> Synchronizacja_Raport_WZ_Zwroc(int raportId)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "raportwpisywz";

                SqlCommand sqlZapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                sqlZapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(txt).TypZapytania;
                sqlZapytanie.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;
                SqlDataReader czytnik = sqlZapytanie.ExecuteReader();

                List<SyncRaport_WZ_Wpis> wyniki = new List<SyncRaport_WZ_Wpis>();
                while (czytnik.Read())
                {
                    SyncRaport_WZ_Wpis tmpWpis = new SyncRaport_WZ_Wpis();

                    // Info, Id, DokumentNumer and Status are the only columns read from the row.
                    // Id and Status must be non-NULL for their casts to succeed.
                    tmpWpis.Uwagi = GetString(czytnik["Info"]);
                    tmpWpis.Id = (int)czytnik["Id"];
                    tmpWpis.DokumentNumer = GetString(czytnik["DokumentNumer"]);
                    tmpWpis.Status = (SyncStatusEnum)czytnik["Status"];
                    tmpWpis.SyncId = raportId;

                    wyniki.Add(tmpWpis);
                }
                czytnik.Close();
                czytnik.Dispose();

                return wyniki;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Reads price-list report entries under "raportwpisycenniki" into SyncRaport_Cenniki_Wpis,
        /// including the old and new percentages and the kind of change.
        /// </summary>
        public List<SyncRaport_Cenniki_Wpis> Synchronizacja_Raport_Cennik_Zwroc(int raportId)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "raportwpisycenniki";

                SqlCommand sqlZapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                sqlZapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(txt).TypZapytania;
                sqlZapytanie.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;
                SqlDataReader czytnik = sqlZapytanie.ExecuteReader();

                List<SyncRaport_Cenniki_Wpis> wyniki = new List<SyncRaport_Cenniki_Wpis>();
                while (czytnik.Read())
                {
                    SyncRaport_Cenniki_Wpis tmpWpis = new SyncRaport_Cenniki_Wpis();

                    tmpWpis.Uwagi = GetString(czytnik["Info"]);
                    tmpWpis.Id = (int)czytnik["Id"];
                    tmpWpis.CennikNazwa = GetString(czytnik["CennikNazwa"]);
                    tmpWpis.CennikId = (int)czytnik["CennikId"];
                    tmpWpis.Status = (SyncStatusEnum)czytnik["Status"];
                    // DBNull cannot be unboxed to decimal?, so the column is compared with
                    // DBNull.Value first. A NULL gives null; any other value must be a boxed
                    // decimal. For example, StaryProcent NULL and NowyProcent 5.00 give null and
                    // 5.00.
                    tmpWpis.StaryProcent = czytnik["StaryProcent"] != DBNull.Value ? (decimal?)czytnik["StaryProcent"] : null;
                    tmpWpis.NowyProcent = czytnik["NowyProcent"] != DBNull.Value ? (decimal?)czytnik["NowyProcent"] : null;
                    // RodzajZmiany is unboxed into the nested enum in the same way as Status, so a
                    // NULL or an integer of another width there throws.
                    tmpWpis.RodzajZmiany = (SyncRaport_Cenniki_Wpis.RodzajZmianyCennika)czytnik["RodzajZmiany"];
                    tmpWpis.SyncId = raportId;

                    wyniki.Add(tmpWpis);
                }
                czytnik.Close();
                czytnik.Dispose();

                return wyniki;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Reads price-change entries under "raportwpisyzmianycen", each naming a price list and a
        /// product with their ids and the old and new prices. No Status or Info column is read, so
        /// this query may omit them.
        /// </summary>
        public List<SyncRaport_ZmianaCeny_Wpis> Synchronizacja_Raport_ZmianaCen_Zwroc(int raportId)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "raportwpisyzmianycen";

                SqlCommand sqlZapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                sqlZapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(txt).TypZapytania;
                sqlZapytanie.Parameters.Add("@syncId", SqlDbType.Int).Value = raportId;
                SqlDataReader czytnik = sqlZapytanie.ExecuteReader();

                List<SyncRaport_ZmianaCeny_Wpis> wyniki = new List<SyncRaport_ZmianaCeny_Wpis>();
                while (czytnik.Read())
                {
                    SyncRaport_ZmianaCeny_Wpis tmpWpis = new SyncRaport_ZmianaCeny_Wpis();

                    tmpWpis.Id = (int)czytnik["Id"];
                    tmpWpis.CennikNazwa = GetString(czytnik["CennikNazwa"]);
                    tmpWpis.CennikId = (int)czytnik["CennikId"];
                    tmpWpis.TowarNazwa = GetString(czytnik["TowarNazwa"]);
                    tmpWpis.TowarId = (int)czytnik["TowarId"];
                    // Either price may be NULL and is then read as null. For example, a row with
                    // StaraCena NULL and NowaCena 12.50 yields null and 12.50.
                    tmpWpis.StaraCena = czytnik["StaraCena"] != DBNull.Value ? (decimal?)czytnik["StaraCena"] : null;
                    tmpWpis.NowaCena = czytnik["NowaCena"] != DBNull.Value ? (decimal?)czytnik["NowaCena"] : null;
                    tmpWpis.SyncId = raportId;

                    wyniki.Add(tmpWpis);
                }
                czytnik.Close();
                czytnik.Dispose();

                return wyniki;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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

        public List<SyncRaport_PA_Wpis> Synchronizacja_Raport_PA_Zwroc(int syncId)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "raportwpisypa";

                SqlCommand sqlZapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                sqlZapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(txt).TypZapytania;
                sqlZapytanie.Parameters.Add("@syncId", SqlDbType.Int).Value = syncId;
                SqlDataReader czytnik = sqlZapytanie.ExecuteReader();

                List<SyncRaport_PA_Wpis> wyniki = new List<SyncRaport_PA_Wpis>();
                while (czytnik.Read())
                {
                    SyncRaport_PA_Wpis tmpWpis = new SyncRaport_PA_Wpis();

                    tmpWpis.Id = (int)czytnik["Id"];
                    tmpWpis.DokumentNumer = GetString(czytnik["DokumentNumer"]);
                    // DokumentId, KontrahentId and Data are nullable on this entry type, so each
                    // is tested against DBNull.Value before the cast. A NULL leaves the property
                    // null, and any other value must match the cast type exactly.
                    tmpWpis.DokumentId = czytnik["DokumentId"] != DBNull.Value ? (int?)czytnik["DokumentId"] : null;
                    tmpWpis.KontrahentNazwa = GetString(czytnik["KontrahentNazwa"]);
                    tmpWpis.KontrahentId = czytnik["KontrahentId"] != DBNull.Value ? (int?)czytnik["KontrahentId"] : null;
                    tmpWpis.Data = czytnik["Data"] != DBNull.Value ? (DateTime?)czytnik["Data"] : null;
                    // Zbiorczy and Status are cast without a DBNull check, so for the method to
                    // succeed these columns must not be NULL.
                    tmpWpis.Zbiorczy = (bool)czytnik["Zbiorczy"];
                    tmpWpis.Status = (SyncStatusEnum)czytnik["Status"];
                    tmpWpis.Uwagi = GetString(czytnik["Info"]);
                    tmpWpis.SyncId = syncId;

                    wyniki.Add(tmpWpis);
                }
                czytnik.Close();
                czytnik.Dispose();

                return wyniki;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Returns the schedules from the "harmonogramy" query. The row with Id -1 is kept only
        /// when zPojedynczym is true. For rows with Ids -1, 3 and 7, true returns all three and
        /// false returns 3 and 7.
        /// </summary>
        public List<SyncHarmonogram> Synchronizacja_ZwrocSlownikHarmonogramow(bool zPojedynczym)
        {
            // Starts as an empty string rather than null, so a failure while opening the
            // connection passes an empty key to TlumaczWyjatek.
            string txt = string.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                txt = "harmonogramy";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, conn);
                // No parameters are bound; the query runs with whatever command type is stored for
                // its key.
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(txt).TypZapytania;

                SqlDataReader reader = cmd.ExecuteReader();

                List<SyncHarmonogram> wyniki = new List<SyncHarmonogram>();

                while (reader.Read())
                {
                    SyncHarmonogram tmpHarmonogram = new SyncHarmonogram();
                    tmpHarmonogram.Id = (int)reader["Id"];
                    // Id is read for every row to apply the filter, but Nazwa only for kept rows.
                    // A NULL name on a skipped -1 row therefore does not throw, while on a kept
                    // row the string cast of DBNull does.
                    if (zPojedynczym || tmpHarmonogram.Id != -1)
                    {
                        tmpHarmonogram.Nazwa = (string)reader["Nazwa"];
                        wyniki.Add(tmpHarmonogram);
                    }
                }

                // The connection is closed here and again in finally. Closing an already closed
                // SqlConnection has no effect, so the second call changes nothing.
                reader.Close();
                conn.Close();

                return wyniki;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Zwraca poziomy cen zakupu
        /// </summary>
        public List<CenaZakupu> ZwrocPoziomyCenZakupu(bool czyMoria)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "poziomycenzakupu";

                // CommandType is left at its default of Text, so the stored text for
                // "poziomycenzakupu" runs as a batch, with @czyMoria bound as a bit.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                cmd.Parameters.Add("@czyMoria", SqlDbType.Bit).Value = czyMoria;
                SqlDataReader czytnik = cmd.ExecuteReader();

                List<CenaZakupu> poziomy = new List<CenaZakupu>();
                while (czytnik.Read())
                {
                    // Each row becomes a CenaZakupu built from the ID and NazwaCenyZkupu columns,
                    // in the order the query returns them. The column names must match exactly as
                    // written here.
                    poziomy.Add(new CenaZakupu((int)czytnik["ID"], GetString(czytnik["NazwaCenyZkupu"])));
                }
                czytnik.Close();
                czytnik.Dispose();

                return poziomy;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Zwraca cechy towarów z bazy danych
        /// </summary>
        /// <returns>lista cech towarów</returns>
        public List<CechaTowaru> ZwrocCechyTowarow()
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "cechytowarow";

                // Runs with no parameters and the default command type, reading the whole feature
                // list in one pass. Each row becomes one CechaTowaru with Id and Nazwa.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                SqlDataReader czytnik = cmd.ExecuteReader();
                List<CechaTowaru> cechy = new List<CechaTowaru>();
                while (czytnik.Read())
                {
                    CechaTowaru cecha = new CechaTowaru();
                    // Id must be a non-NULL int column for this cast.
                    cecha.Id = (int)czytnik["Id"];
                    cecha.Nazwa = GetString(czytnik["Nazwa"]);
                    cechy.Add(cecha);
                }
                czytnik.Close();
                czytnik.Dispose();

                return cechy;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Zwraca grupy towarów z bazy danych
        /// </summary>
        /// <returns>lista grup towarów</returns>
        public List<GrupaTowaru> ZwrocGrupyTowarow()
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "grupytowarow";

                // Same shape as ZwrocCechyTowarow, but under the "grupytowarow" key, producing one
                // GrupaTowaru per row.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                SqlDataReader czytnik = cmd.ExecuteReader();
                List<GrupaTowaru> grupy = new List<GrupaTowaru>();

                while (czytnik.Read())
                {
                    GrupaTowaru grupa = new GrupaTowaru();
                    grupa.Id = (int)czytnik["Id"];
                    grupa.Nazwa = GetString(czytnik["Nazwa"]);
                    grupy.Add(grupa);
                }
                czytnik.Close();
                czytnik.Dispose();

                return grupy;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Zwraca wszystkie tryby wyszukiwania towarów
        /// </summary>
        /// <returns>lista trybow wyszukiwania</returns>
        public List<TrybWyszukiwania> ZwrocTrybyWyszukiwaniaTowarow()
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                // Rows from this key supply the label of each search mode in column nazwa and, in
                // column tresc, the stored procedure name that ZwrocIDTowarow later executes for
                // that mode.
                txt = "zwrocwszystkietrybywyszukiwtowary";


                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);

                SqlDataReader czytnik = cmd.ExecuteReader();
                List<TrybWyszukiwania> tryby = new List<TrybWyszukiwania>();

                while (czytnik.Read())
                {
                    TrybWyszukiwania tryb = new TrybWyszukiwania();
                    tryb.Nazwa = GetString(czytnik["nazwa"]);
                    // The stored procedure name is kept as text on the mode and passed back
                    // unchanged to ZwrocIDTowarow.
                    tryb.ProceduraDB = GetString(czytnik["tresc"]);
                    tryby.Add(tryb);
                }
                czytnik.Close();
                czytnik.Dispose();

                return tryby;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Tworzy liste tylko ID towaru poprzez wykorzystanie procedury wyszukującej towary. 
        /// </summary>
        /// <param name="m_aktualnyTryb">tryb po ktorym szukamy</param>
        /// <param name="m_zapamietanyFiltr">Filtr, po którym szukamy</param>
        public List<int?> ZwrocIDTowarow(TrybWyszukiwania m_aktualnyTryb, string m_zapamietanyFiltr)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                // The procedure name comes from the search mode, not from m_zapytaniaHandler, so
                // this name is what txt reports on failure. A null m_aktualnyTryb throws here, and
                // txt then stays null.
                txt = m_aktualnyTryb.ProceduraDB;


                SqlCommand cmdDay = new SqlCommand(txt, polaczenie);
                // The command always runs as a stored procedure, whatever the mode, so the name
                // must be a procedure that accepts a @search parameter.
                cmdDay.CommandType = CommandType.StoredProcedure;

                // The filter is sent as a varchar parameter of size 100.
                cmdDay.Parameters.Add("@search", SqlDbType.VarChar, 100);
                cmdDay.Parameters["@search"].Value = m_zapamietanyFiltr;

                SqlDataReader czytnik = cmdDay.ExecuteReader();
                List<int?> idsTowarow = new List<int?>();

                while (czytnik.Read())
                {
                    // The id is converted through its string form, so any column type whose text
                    // parses as an int works. For example, 42 or the string "42" both give 42,
                    // while a NULL makes Int32.Parse throw FormatException. Every entry added is
                    // non-null despite the int? element type, and duplicates returned by the
                    // procedure are kept.
                    int? id = Int32.Parse(czytnik["id"].ToString());
                    idsTowarow.Add(id);
                }
                czytnik.Close();
                // The connection is closed here and again in finally; the second Close has no
                // effect.
                polaczenie.Close();
                return idsTowarow;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Zwraca cenniki z bazy danych
        /// </summary>
        /// <returns>zwracamy listę cenników</returns>
        public List<Cennik> ZwrocListeCennikow()
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                // Runs with no parameters and the default command type, building one Cennik per
                // row.
                txt = "nazwycennikow";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                SqlDataReader czytnik = cmd.ExecuteReader();
                List<Cennik> cenniki = new List<Cennik>();

                while (czytnik.Read())
                {
                    Cennik cennik = new Cennik();
                    cennik.Id = (int)czytnik["ID"];
                    cennik.Opis = GetString(czytnik["Nazwa"]);
                    // Glowny must come back as an int. Only the value 1 marks the main price list,
                    // so 0 or 2 both give false.
                    cennik.Glowny = (int)czytnik["Glowny"] == 1;
                    // Waluta is turned into text with ToString rather than GetString, so the
                    // column may be of any type.
                    cennik.Waluta = czytnik["Waluta"].ToString();
                    cenniki.Add(cennik);
                }
                czytnik.Close();
                czytnik.Dispose();

                return cenniki;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Zwraca aktualne stany magazynowe towarów
        /// </summary>
        /// <returns>słownik towarów ze stanami według ID towaru</returns>
        public Dictionary<int, Towar> ZwrocStanyMagazynowe()
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "StanySOS";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                SqlDataReader czytnik = cmd.ExecuteReader();
                // The result is keyed by product Id so callers can look up stock by product.
                // Dictionary.Add throws ArgumentException on a repeated Id, so the query must
                // return each product once.
                var listaStanow = new Dictionary<int, Towar>();
                while (czytnik.Read())
                {
                    var stan = new Towar();
                    stan.Id = (int)czytnik["Id"];
                    // Both stock columns must be non-NULL decimals. A NULL or another numeric type
                    // makes the unboxing cast throw.
                    stan.StanMagazynowy = (decimal)czytnik["Stan"];
                    stan.StanMagazynowySystemZewnetrzny = (decimal)czytnik["StanZewnetrzny"];
                    // Id is read through .Value because it is nullable on Towar. It was set just
                    // above, so it always has a value here.
                    listaStanow.Add(stan.Id.Value, stan);
                }
                czytnik.Close();
                czytnik.Dispose();

                return listaStanow;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Zwraca wszystkie cechy towaru danego ID
        /// </summary>
        /// <param name="towarID">ID towaru</param>
        /// <returns>cechy towaru</returns>
        public List<CechaTowaru> ZwrocCechyTowaru(int towarID)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "cechytowaru";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                // The product id is bound as @id. The rows carry CechaId and CechaNazwa rather
                // than the Id and Nazwa columns of the full feature list.
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = towarID;
                SqlDataReader czytnik = cmd.ExecuteReader();
                List<CechaTowaru> cechy = new List<CechaTowaru>();
                while (czytnik.Read())
                {
                    CechaTowaru cecha = new CechaTowaru();
                    cecha.Id = (int)czytnik["CechaId"];
                    cecha.Nazwa = GetString(czytnik["CechaNazwa"]);
                    cechy.Add(cecha);
                }
                czytnik.Close();
                czytnik.Dispose();

                return cechy;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Zwraca ceny towaru danego ID
        /// </summary>
        /// <param name="towarID">ID towaru</param>
        /// <returns>ceny towaru</returns>
        public List<Cena> ZwrocCenyTowaru(int towarID)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "cenytowaru";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = towarID;
                SqlDataReader czytnik = cmd.ExecuteReader();
                List<Cena> ceny = new List<Cena>();

                while (czytnik.Read())
                {
                    Cena cena = new Cena();
                    // TowarId is taken from the argument, because the rows carry only price-list
                    // and price data.
                    cena.TowarId = towarID;
                    cena.CennikId = (int)czytnik["CennikId"];
                    cena.NazwaCennika = GetString(czytnik["CennikNazwa"]);
                    // CenaNetto, CenaBrutto and ZablokujSynchronizacje are cast without DBNull
                    // checks, so every price row needs values in them. The last must come back as
                    // a bit for the bool cast.
                    cena.CenaNetto = (decimal)czytnik["CenaNetto"];
                    cena.CenaBrutto = (decimal)czytnik["CenaBrutto"];
                    cena.ZablokowanaSynchronizacja = (bool)czytnik["ZablokujSynchronizacje"];
                    ceny.Add(cena);
                }
                czytnik.Close();
                czytnik.Dispose();

                return ceny;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Zwraca liczbę wszystkich towarów w bazie danych
        /// </summary>
        public int ZwrocLiczbeTowarow()
        {
            SqlConnection polaczenie = null;
            string txt = null;


            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "zwrocliczbewszystkichtowarow";


                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(txt).TypZapytania;


                // The count comes back through the @liczbaTw output parameter rather than a result
                // set, so ExecuteNonQuery is enough.
                cmd.Parameters.Add("@liczbaTw", SqlDbType.Int).Direction = ParameterDirection.Output;


                cmd.ExecuteNonQuery();
                // The output value is read only after execution has finished. If the query leaves
                // it unset, Value is DBNull and the int cast throws, which the catch passes to
                // TlumaczWyjatek.
                return (int)cmd.Parameters["@liczbaTw"].Value;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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
        /// Zwraca listę cech kontrahenta dla danego KH ID
        /// </summary>
        /// <param name="khID">ID kontrahenta</param>
        /// <returns>cechy kh</returns>
        public List<CechaKontrahenta> ZwrocCechyKontrahenta(int khID)
        {
            SqlConnection polaczenie = null;
            string txt = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();

                txt = "cechypodmiotu";

                // Same shape as ZwrocCechyTowaru, but under "cechypodmiotu": the contractor id is
                // bound as @id, and CechaKontrahenta objects are built from CechaId and
                // CechaNazwa.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(txt).Tresc, polaczenie);
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = khID;
                SqlDataReader czytnik = cmd.ExecuteReader();
                List<CechaKontrahenta> cechy = new List<CechaKontrahenta>();
                while (czytnik.Read())
                {
                    CechaKontrahenta cecha = new CechaKontrahenta();
                    cecha.Id = (int)czytnik["CechaId"];
                    cecha.Nazwa = GetString(czytnik["CechaNazwa"]);
                    cechy.Add(cecha);
                }
                czytnik.Close();
                czytnik.Dispose();

                return cechy;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, txt);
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

    }
}
