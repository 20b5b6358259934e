/*
 * Reads and writes the Forest database on behalf of the synchronizer, one operation per method.
 * Each method opens its own SqlConnection from settings.ConnectionString and closes it in finally,
 * so no connection or transaction is shared between calls. Most queries are looked up by a key
 * such as "poprawmag" through m_zapytaniaHandler.F_zwrocZapytanie, which supplies both the SQL
 * text and its CommandType. A few statements are written inline instead. Failures reach the caller
 * in three ways depending on the method: the exception propagates, it is logged with a fallback
 * return value (false, 0, -1 or null), or it is turned into an out Wynik by F_ustawDaneBledu.
 */
#region Using
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
#endregion

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        #region METODY

        #region Towary

        /// <summary>
        /// Zwraca dane towaru
        /// </summary>
        /// <param name="symbol">Symbol towaru</param>
        /// <returns>Dane towaru</returns>
        public Towar ZwrocTowar(string symbol)
        {
            // Opened inside try and checked for null in finally, so a failing constructor or Open
            // still reaches the cleanup without a null dereference.
            SqlConnection connection = null;
            String nazwaSekwencji = null;

            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                ///wybieramy treść pierwszego zapytania kolejki
                nazwaSekwencji = "danetowarusymbol";
                // F_zwrocZapytanie is called twice with the same key, once for the SQL text and
                // once for its CommandType; both must describe the same query.
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                command.Parameters.Add("@symbol", SqlDbType.NVarChar, 64).Value = symbol;

                SqlDataReader reader = command.ExecuteReader();

                // Only the first row is used. If nothing matches the symbol, the column reads
                // below throw, and the exception propagates to the caller because this method has
                // no catch.
                reader.Read();

                Towar towar = new Towar();
                // The direct casts require an int Id and an int-compatible Typ column; a DBNull in
                // either throws InvalidCastException.
                towar.Id = (int)reader["Id"];
                towar.Kod = GetString(reader["Kod"]);
                towar.Nazwa = GetString(reader["Nazwa"]);
                // DBNull.ToString() returns an empty string, so a NULL NazwaFiskalna or Symbol
                // becomes "" rather than null.
                towar.NazwaFiskalna = reader["NazwaFiskalna"].ToString();
                towar.Typ = (Towar.TypTowaru)reader["Typ"];
                towar.Symbol = reader["Symbol"].ToString();
                // The single Jednostka column is passed as both of the first two constructor
                // arguments, with 0 as the third.
                towar.JednostkaMiary = new JednostkaMiary(
                    reader["Jednostka"].ToString(),
                    reader["Jednostka"].ToString(),
                    0);

                // The reader is closed on the success path before finally closes the connection
                // that owns it.
                reader.Close();
                reader.Dispose();

                return towar;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        #endregion Towary
        public void CzyscRaporty(DateTime data)
        {
            String nazwaSekwencji = string.Empty;
            SqlConnection connection = null;
            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                nazwaSekwencji = "usunraporty";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                command.Parameters.Add("@data", SqlDbType.DateTime).Value = data;

                command.ExecuteNonQuery();
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Pobiera typ architektury
        /// </summary>
        /// <returns></returns>
        public int ZwrocTypArchitektury()
        {
            String nazwaSekwencji = string.Empty;
            SqlConnection connection = null;
            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                nazwaSekwencji = "typarchitektury";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                // ExecuteScalar returns the first column of the first row. The unboxing cast
                // throws if there is no row, a DBNull, or a non-int value, and nothing here
                // catches it.
                return (int)command.ExecuteScalar();
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Pobranie idyZewn dokumentów sprzedażowych utworzonych podczas synchronizacji
        /// </summary>
        /// <returns></returns>
        public List<int> F_zwrocIdZewnetrzneDokumentow()
        {
            String nazwaSekwencji = string.Empty;
            SqlConnection connection = null;
            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                nazwaSekwencji = "idyZewnetrzneDokumentowSprzedazy";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                SqlDataReader reader = command.ExecuteReader();

                List<int> listaIdyDokumentow = new List<int>();
                // Collects the Id of every returned row in order; an empty result gives an empty
                // list, not null.
                while (reader.Read())
                {
                    listaIdyDokumentow.Add((int)reader["Id"]);
                }

                reader.Close();
                reader.Dispose();

                return listaIdyDokumentow;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Ustawia parametr grupowy w zależności czy korekta jest grupowa czy nie
        /// </summary>
        /// <param name="dok"></param>
        public void F_ustawParametrGrupowy(Dokument dok)
        {
            // Only a correction (KOR) with a linked document whose Id is positive is checked. Any
            // other document returns at once, without opening a connection or touching Grupowy.
            if (dok.Typ == Dokument.TypDokumentuEnum.KOR && dok.Powiazany != null && dok.Powiazany.Id > 0)
            {
                SqlConnection connection = null;

                try
                {

                    connection = new SqlConnection(settings.ConnectionString);
                    connection.Open();

                    String nazwaSekwencji = "sprawdzczygrupowy";
                    SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc, connection);
                    command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania;
                    command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                    // The guard above tests Powiazany.Id, but the query receives Powiazany.IdZewn.
                    command.Parameters.Add("@id", SqlDbType.Int).Value = dok.Powiazany.IdZewn;
                    // Grupowy becomes true only when the scalar is exactly 1; any other int gives
                    // false, and a null result throws on the cast.
                    dok.Powiazany.Grupowy = (int)command.ExecuteScalar() == 1 ? true : false;
                }
                finally
                {
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Wyrównuje stany magazynowe
        /// </summary>
        public void WyrownajStany(SyncRaport raport)
        {
            String nazwaSekwencji = string.Empty;
            SqlConnection connection = null;

            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                nazwaSekwencji = "wyrownajStany";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                // Errors propagate, and the report is only annotated after the statement has
                // succeeded.
                command.ExecuteNonQuery();

                // A null report is allowed. Otherwise a line is appended to ZewnStanyMagInfo and
                // the report is passed to Synchronizacja_Raport_Popraw.
                if (raport != null)
                {
                    raport.ZewnStanyMagInfo += "\nWyrównano stany magazynowe.";
                    Synchronizacja_Raport_Popraw(raport);
                }
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }


        #region Dokumenty

        /// <summary>
        /// Metoda do kontroli dokumentów, zwraca true jeżeli żaden nie jest zsynchronizowany
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool NieJestZsynchronizowany(List<int> list)
        {
            // Returns false at the first document that fails the check, without checking the rest.
            // An empty list returns true, and each id opens its own connection.
            foreach (var l in list)
            {
                if (!this.NieJestZsynchronizowany(l))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Metoda do kontroli dokumentu, zwraca true jeżeli nie jest zsynchronizowany
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool NieJestZsynchronizowany(int p)
        {
            String nazwaSekwencji = string.Empty;
            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                // The count is 1 only when exactly one v_Dokumenty row has this Id with
                // Zsynchronizowany 0 or 2 and Stan 1. For example, id 15 with Zsynchronizowany = 1
                // counts 0, so the query selects 0 and the method returns false.
                SqlCommand command = new SqlCommand("IF ((SELECT COUNT([Zsynchronizowany]) FROM [v_Dokumenty] WHERE [Id]=" + p.ToString() + " AND [Zsynchronizowany] IN (0,2) AND [Stan]=1)=1) SELECT 1 ELSE SELECT 0", connection)
                {
                    CommandType = System.Data.CommandType.Text,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                return (int)command.ExecuteScalar() == 1;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        #endregion

        #region Synchronizator

        /// <summary>
        /// Kasuje wpisy parametrów synchronizacji w przypadku istnienia i ustawia z poziomu synchornizatora
        /// </summary>
        public void AktualizujUstawieniaSynchronizacji()
        {
            String nazwaSekwencji = string.Empty;
            SqlConnection connection = null;
            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                // Calls the stored procedure sp_UstawParametrySync by name, bypassing the query
                // handler, and passes no parameters.
                SqlCommand command = new SqlCommand("sp_UstawParametrySync", connection)
                {
                    CommandType = System.Data.CommandType.StoredProcedure,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                command.ExecuteNonQuery();
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        #endregion

        #region Paragony

        /// <summary>
        /// Zwraca id zewnętrzne paragonu
        /// </summary>
        /// <param name="idWewnParagonu"></param>
        /// <returns></returns>
        public int PobierzIdSystemuZewnetrznego(int idWewnParagonu)
        {
            SqlConnection connection = null;
            String nazwaSekwencji = null;

            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                ///wybieramy treść pierwszego zapytania kolejki
                nazwaSekwencji = "pobierzidsyszewn";
                // No CommandTimeout is set here, so the SqlCommand default of 30 seconds applies
                // rather than UstawieniaDodatkowe.Instancja.CommandTimeout.
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania
                };
                command.Parameters.AddWithValue("@idDokWewn", idWewnParagonu);

                object idZewn = command.ExecuteScalar();
                // There are three outcomes. No row gives null and returns 0. An int returns that
                // id. A DBNull is not null, so the cast throws and the catch returns -1, as it
                // does for any other error.
                return (idZewn != null) ? (int)idZewn : 0;
            }
            catch (Exception e)
            {
                log.Error("Pobieranie idZewn paragonu", e);
                return -1;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }
        #endregion

        #region Parametry

        public void UstawParametrKontroliNIP(ParametrySystemu.TypKontroliNIP wartosc)
        {
            SqlConnection connection = null;
            String nazwaSekwencji = null;

            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                ///wybieramy treść pierwszego zapytania kolejki
                nazwaSekwencji = "ustawparametrkontrolinip";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania
                };
                command.Parameters.AddWithValue("@KontrNip", (int)wartosc);

                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                log.Error("Ustawianie parametru kontroli NIP", e);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        public void UstawParametrKontrahenciDlaFSu(ParametrySystemu.KontrahenciDlaFSu khFsu)
        {
            SqlConnection connection = null;
            String nazwaSekwencji = null;

            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                ///wybieramy treść pierwszego zapytania kolejki
                nazwaSekwencji = "ustawparametrkontrahencifsu";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania
                };
                command.Parameters.AddWithValue("@khFsu", (int)khFsu);

                command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                log.Error("Ustawianie parametru kontrahenci dla faktur uproszczonych", e);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        #endregion

        #region Dokumenty magazynowe

        /// <summary>
        /// Zatwierdza automatycznie dokumenty magazynowe
        /// </summary>
        public void ZatwierdzDokumentyMagazynowe()
        {
            SqlConnection connection = null;
            SqlTransaction transaction = null;
            String nazwaSekwencji = null;

            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();
                // The single statement runs inside a transaction, so a failure partway through the
                // query text can be rolled back as a whole.
                transaction = connection.BeginTransaction();

                nazwaSekwencji = "zatwierdzdokumentymagazynowe";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc, connection)
                {
                    Transaction = transaction,
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania
                };

                ///wykonuje zapytanie
                command.ExecuteNonQuery();

                transaction.Commit();
            }
            catch (Exception e)
            {
                if (transaction != null)
                {
                    try
                    {
                        // Rollback has its own try so that a failing rollback, for example on a
                        // broken connection, does not replace the original error before it is
                        // logged.
                        transaction.Rollback();
                    }
                    catch { }
                }
                // Only the exception message is appended to the log text; the exception object
                // itself is not passed to the logger.
                log.Error("Błąd przy automatycznym zatwierdzaniu dokumentów magazynowych" + e.Message);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs the "ustawsemafor" query with no parameters. Errors are logged without the
        /// exception details and are not rethrown, so the caller cannot tell whether the semaphore
        /// was set.
        /// </summary>
        public void F_ustawSemaforSynchronizacji()
        {
            SqlConnection connection = null;
            SqlCommand command = null;
            ZapytanieSQL zapytanie = null;

            try
            {
                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("ustawsemafor");
                command = new SqlCommand(zapytanie.Tresc, connection);
                command.CommandType = zapytanie.TypZapytania;
                // The command is disposed in finally before the connection is closed.
                command.ExecuteNonQuery();
            }
            catch (SqlException)
            {
                log.Error("Błąd SQL przy ustawianiu semafora synchronizacji");
            }
            catch (Exception)
            {
                log.Error("Nieznany błąd przy ustawianiu semafora synchronizacji");
            }
            finally
            {
                if (command != null)
                    command.Dispose();

                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Counterpart of F_ustawSemaforSynchronizacji that runs "czyscsemafor". Failures are
        /// logged together with the exception text and swallowed.
        /// </summary>
        public void F_wyczyscSemaforSynchronizacji()
        {
            SqlConnection connection = null;
            SqlCommand command = null;
            ZapytanieSQL zapytanie = null;

            try
            {
                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("czyscsemafor");
                command = new SqlCommand(zapytanie.Tresc, connection);
                command.CommandType = zapytanie.TypZapytania;
                command.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                log.Error("Błąd SQL przy ustawianiu semafora synchronizacji\n" + e);
            }
            catch (Exception e)
            {
                log.Error("Nieznany błąd przy ustawianiu semafora synchronizacji\n" + e);
            }
            finally
            {
                if (command != null)
                    command.Dispose();

                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads the semaphore flag through "czyustawionysemafor". A database error also returns
        /// false, so "not set" and "could not check" look the same to the caller.
        /// </summary>
        public bool F_czySemaforSynchronizacjiUstawiony()
        {
            SqlConnection connection = null;
            SqlCommand command = null;
            ZapytanieSQL zapytanie = null;

            try
            {
                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("czyustawionysemafor");
                command = new SqlCommand(zapytanie.Tresc, connection);
                command.CommandType = zapytanie.TypZapytania;
                object flaga = command.ExecuteScalar();

                // Only a boxed bool counts. A bit column arrives as bool, but an int 1, null (no
                // row) or DBNull all give false.
                if (flaga is bool)
                    return (bool)flaga;
                else
                    return false;
            }
            catch (SqlException e)
            {
                log.Error("Błąd SQL przy ustawianiu semafora synchronizacji\n" + e);
                return false;
            }
            catch (Exception e)
            {
                log.Error("Nieznany błąd przy ustawianiu semafora synchronizacji\n" + e);
                return false;
            }
            finally
            {
                if (command != null)
                    command.Dispose();

                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }
        /// <summary>
        /// Runs "ZakonczEdycjeKontrahenta" for pdm.Id and discards the scalar result. A null pdm
        /// throws inside try and is only logged.
        /// </summary>
        public void F_zakonczEdycjeKontrahenta(Podmiot pdm)
        {
            SqlConnection connection = null;
            SqlCommand command = null;
            ZapytanieSQL zapytanie = null;

            try
            {
                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("ZakonczEdycjeKontrahenta");
                command = new SqlCommand(zapytanie.Tresc, connection);
                command.CommandType = zapytanie.TypZapytania;
                command.Parameters.Add("@idKontrahenta", SqlDbType.Int).Value = pdm.Id;
                command.ExecuteScalar();
            }
            catch (SqlException e)
            {
                log.Error("Błąd SQL przy procedurze zakańczania synchronizacji kontrahenta\n" + e);
            }
            catch (Exception e)
            {
                log.Error("Nieznany błąd przy procedurze zakańczania synchronizacji kontrahenta\n" + e);
            }
            finally
            {
                if (command != null)
                    command.Dispose();

                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the first row's values from "ZwrocDaneSklepu" as a pair of string and Guid, or
        /// null after any logged error.
        /// </summary>
        public Tuple<string, Guid> F_zwrocGuidSklepu()
        {
            SqlConnection connection = null;
            SqlCommand command = null;
            ZapytanieSQL zapytanie = null;
            SqlDataReader dr = null;

            try
            {
                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("ZwrocDaneSklepu");
                command = new SqlCommand(zapytanie.Tresc, connection);
                command.CommandType = zapytanie.TypZapytania;
                dr = command.ExecuteReader();
                dr.Read();
                // Reads the string at ordinal 1 and the Guid at ordinal 48. No row, a DBNull or a
                // type mismatch throws, is logged, and leads to the null return below.
                return new Tuple<string, Guid>(dr.GetString(1), dr.GetGuid(48));
            }
            catch (SqlException e)
            {
                log.Error("Błąd SQL pobieraniu danych sklepu\n" + e);
            }
            catch (Exception e)
            {
                log.Error("Nieznany błąd przy pobieraniu danych sklepu\n" + e);
            }
            finally
            {
                // The reader is closed first because it holds the connection, then the command is
                // disposed, then the connection is closed.
                if(dr != null)
                {
                    dr.Close();
                    dr.Dispose();
                }

                if (command != null)
                    command.Dispose();

                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            // Reached only when one of the catch blocks ran, since the try returns on success.
            return null;
        }

        /// <summary>
        /// Updates a warehouse document header and inserts its positions in one transaction. Errors
        /// are not thrown but reported through wynik.
        /// </summary>
        public void PoprawDokumentMagazynowy(DokumentMagazynowy dok, Uzytkownik pracownik, out Wynik wynik)
        {
            // wynik starts as "no error" and is replaced only in the catch blocks.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK;

            SqlConnection connection = null;
            SqlTransaction transakcja = null;

            String nazwaSekwencji = null;
            String zapytanie = String.Empty;

            // For PZ or RW documents, or any document with status Zatwierdzony, DataZatwierdzenia
            // is set to now on the object before the database work. It stays set even if the
            // transaction later fails.
            if(dok.Typ == DokumentMagazynowyEnum.PZ || dok.Typ == DokumentMagazynowyEnum.RW || dok.Status == DokumentMagazynowy.SyncStatusEnum.Zatwierdzony)
            {
                dok.DataZatwierdzenia = DateTime.Now;
            }

            try
            {

                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                // Both commands below run on this transaction, so the header update and every
                // position are committed together or not at all.
                transakcja = connection.BeginTransaction();

                nazwaSekwencji = "poprawmag";
                // zapytanie keeps the SQL text so the SqlException and Exception handlers can pass
                // it to F_ustawDaneBledu.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc;
                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania;
                command.Transaction = transakcja;

                command.Parameters.Add("@id", SqlDbType.Int).Value = dok.Id;
                command.Parameters.Add("@idZewnetrznePrzychod", SqlDbType.Int).Value = dok.IdZewnetrznePrzychod;

                // An Id of -1 means "no category" and is written as DBNull. The (object) cast is
                // needed so both branches of the conditional share one type.
                command.Parameters.Add("@idKategorii", SqlDbType.Int).Value = dok.Kategoria.Id != -1 ? (object)dok.Kategoria.Id : DBNull.Value;
                command.Parameters.Add("@idZewnetrzneRozchod", SqlDbType.Int).Value = dok.IdZewnetrzneRozchod;

                // The two output parameters receive document numbers of up to 30 characters
                // generated by the query.
                command.Parameters.Add("@numerRozchod", SqlDbType.NVarChar, 30).Direction = ParameterDirection.Output;
                command.Parameters.Add("@numerPrzychod", SqlDbType.NVarChar, 30).Direction = ParameterDirection.Output;

                command.Parameters.Add("@typ", SqlDbType.Int).Value = (int)dok.Typ;
                command.Parameters.Add("@dataUtworzenia", SqlDbType.DateTime).Value = dok.DataUtworzenia;
                command.Parameters.Add("@dataZatwierdzenia", SqlDbType.DateTime).Value = dok.DataZatwierdzenia;
                command.Parameters.Add("@status", SqlDbType.Int).Value = (int)dok.Status;
                // The creator is sent as the ImieNazwisko text, while the approver below is sent
                // as an Id.
                command.Parameters.Add("@utworzyl", SqlDbType.NVarChar, 100).Value = dok.Utworzyl.ImieNazwisko;

                // This and the optional parameters below are added only when the related object
                // exists; otherwise the parameter is not sent at all.
                if(dok.Zatwierdzil != null)
                    command.Parameters.Add("@zatwierdzil", SqlDbType.Int).Value = dok.Zatwierdzil.Id;

                if (dok.MagazynZrodlowyDocelowy != null)
                    command.Parameters.Add("@magazynZrodlowyDocelowy", SqlDbType.Int).Value = dok.MagazynZrodlowyDocelowy.Id;

                if (dok.MagazynSklep != null)
                    command.Parameters.Add("@magazynSklep", SqlDbType.Int).Value = dok.MagazynSklep.Id;

                command.Parameters.Add("@wlasny", SqlDbType.Bit).Value = dok.Wlasny;

                if (dok.Dostawca != null)
                    command.Parameters.Add("@dostawcaId", SqlDbType.Int).Value = dok.Dostawca.Id;

                //Oba numery nie moga być puste, sprawdzenie przez jeden z nich
                command.Parameters.Add("@uwagi", SqlDbType.NVarChar, 255).Value = dok.Uwagi == null ? String.Empty : dok.Uwagi;

                // czyNrPrzychod is fixed to false, so @numerPrzychod is never read back into the
                // document.
                Boolean czyNrPrzychod = false;
                // True only when the document is not Zgodny and has no NumerRozchod yet. For
                // example, Zgodny = false with a null NumerRozchod gives true, and the generated
                // number is copied back after execution. Zgodny = true leaves the number
                // untouched.
                Boolean czyNrRozchod = (!dok.Zgodny && String.IsNullOrEmpty(dok.NumerRozchod));

                command.Parameters.Add("@czyNrPrzychod", SqlDbType.Bit).Value = czyNrPrzychod;
                command.Parameters.Add("@czyNrRozchod", SqlDbType.Bit).Value = czyNrRozchod;

                command.Parameters.Add("@pracownikId", SqlDbType.Int).Value = pracownik.Id;

                //wykonuje zapytanie
                command.ExecuteNonQuery();

                if (czyNrPrzychod)
                    dok.NumerPrzychod = command.Parameters["@numerPrzychod"].Value.ToString();

                // An output DBNull becomes an empty string through ToString.
                if (czyNrRozchod)
                    dok.NumerRozchod = command.Parameters["@numerRozchod"].Value.ToString();

                //dodaj pozycje magazynowe
                zapytanie = "dodajpozycjedokmag";
                command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, connection);
                command.Transaction = transakcja;
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // The parameters are created once and only their values change per position.
                // @pozycjaId is output-only and is not read afterwards.
                command.Parameters.Add("@pozycjaId", SqlDbType.Int);
                command.Parameters["@pozycjaId"].Direction = ParameterDirection.Output;

                command.Parameters.Add("@towarId", SqlDbType.Int);
                command.Parameters.Add("@dokumentId", SqlDbType.Int).Value = dok.Id;
                command.Parameters.Add("@iloscSpodziewana", SqlDbType.Decimal);
                command.Parameters.Add("@iloscFaktyczna", SqlDbType.Decimal);
                command.Parameters.Add("@jednostkaMiary", SqlDbType.NVarChar, 10);
                command.Parameters.Add("@uwagi", SqlDbType.NVarChar, 255);
                command.Parameters.Add("@modyfikujStanyMagazynowe", SqlDbType.Bit);

                // Runs one insert per position on the same command and transaction. An exception
                // on any position skips the Commit.
                foreach (DokumentMagazynowyPozycja pozycja in dok.Pozycje)
                {
                    // Stock levels are modified only for goods that are not USLUGA and not a
                    // recycling fee, and only on documents that are not Roboczy. For example, a
                    // USLUGA line on an approved document sends false.
                    command.Parameters["@modyfikujStanyMagazynowe"].Value = pozycja.Towar.Typ != Towar.TypTowaru.USLUGA
                        && pozycja.Towar.StanowiOplateRecyklingowa == false
                        && dok.Status != DokumentMagazynowy.SyncStatusEnum.Roboczy;
                    command.Parameters["@towarId"].Value = pozycja.TowarId;
                    command.Parameters["@iloscSpodziewana"].Value = pozycja.Ilosc;
                    command.Parameters["@iloscFaktyczna"].Value = pozycja.IloscFaktyczna;
                    command.Parameters["@jednostkaMiary"].Value = pozycja.JednostkaMiary.Nazwa;
                    command.Parameters["@uwagi"].Value = pozycja.Uwagi != null ? pozycja.Uwagi : String.Empty;

                    //wykonujemy zapytanie
                    command.ExecuteNonQuery();
                }
                //zatwierdź transakcje
                transakcja.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                // The query-lookup failure is converted without query text, while the other two
                // handlers pass zapytanie.
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);
            }
            finally
            {
                // Closing a connection with an uncommitted SqlTransaction rolls that transaction
                // back, so a failed update leaves no partial rows.
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds new promotions from three queries run one after another on a single connection.
        /// Each reader is closed before the next command, because a connection without MARS allows
        /// only one open reader.
        /// </summary>
        internal List<Promocja> F_pobierzDaneNowychPromocji(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BRAK;

            var promocje = new List<Promocja>();
            // nazwaSekwencji is reassigned before each query, so the general catch reports the key
            // of the step that failed.
            String nazwaSekwencji = "PobierzNowePromocje";

            String zapytanie = String.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(settings.ConnectionString);
                connection.Open();

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc;
                SqlCommand command = new SqlCommand(zapytanie, connection)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).TypZapytania,
                    CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout
                };

                //wykonujemy zapytanie
                SqlDataReader reader = command.ExecuteReader();

                // The translator turns the first result set into the promotion list that the next
                // two steps extend.
                promocje = m_translator.F_przetlumaczNowePromocjeForest(reader);
                reader.Close();

                nazwaSekwencji = "PobierzKontrahentowPromocji";

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc;
                // command2 and command3 set neither CommandType nor CommandTimeout, so they run as
                // Text with the 30-second default.
                SqlCommand command2 = new SqlCommand(zapytanie, connection);

                //wykonujemy zapytanie
                reader = command2.ExecuteReader();

                // The list is passed by ref so the translator can attach the contractors and
                // contractor groups read here to the promotions already built.
                m_translator.F_przetlumaczKontrahentowiGrKhNowychPromocji(ref promocje, reader);
                reader.Close();

                nazwaSekwencji = "PobierzTowaryPromocji";

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaSekwencji).Tresc;
                SqlCommand command3 = new SqlCommand(zapytanie, connection);

                //wykonujemy zapytanie
                reader = command3.ExecuteReader();

                // Attaches products and product groups to the same promotions; the completed list
                // is returned right after.
                m_translator.F_przetlumaczTowaryiGrTwNowychPromocji(ref promocje, reader);

                return promocje;

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);
            }
            catch (Exception ex)
            {
                // The general handler passes the query key rather than the SQL text that the
                // SqlException handler passes.
                wynik = F_ustawDaneBledu(ex, nazwaSekwencji);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            // null is returned only after a caught error, with wynik describing it, so callers
            // must check wynik or null before using the list.
            return null;
        }

        #endregion METODY
    }
}
