/*
 * Reads reference data, documents and settings from the external trade system's SQL Server
 * database, writes a few updates back, and turns result sets into the program's objects for
 * synchronization. Most methods follow one pattern: look up a named SQL text and its command type
 * in m_zapytaniaHandler, open a new SqlConnection from _settings.ConnectionString, apply the
 * shared command timeout, execute, pass the open SqlDataReader to m_translator and return its
 * result while the connection is still open. In those methods a failure is not thrown: it is
 * turned into a Wynik out parameter through the F_ustawDaneBledu overloads, and the method returns
 * null or a default value. A smaller group has no catch blocks and lets exceptions reach the
 * caller. The only state kept between calls is the query handler, which starts as a
 * default-constructed ZapytaniaHandler and is replaced by the one given to Inicjalizuj. Each
 * database call opens and closes its own connection in a finally block.
 */
using ZenleZa;
using log4net;
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using static Forest.Common.SystemZewnetrzny;

namespace Forest.Synchronizator
{
    /// <summary>
    /// Implements the base handler's data-access members against the SystemZewnetrzny.GT database.
    /// PobierzKolejnyIdDlaPW, F_aktualizujPersonelId and F_powiazZDokumentem are public but are not
    /// overrides, so callers can reach them only through this concrete type.
    /// </summary>
    public class GtNavireoDbHandler : SystemZewnetrznyDbHandlerBase
    {
        #region Pola
        /// <summary>
        /// Klasa obsługująca zapytania systemu GT Navireo
        /// </summary>
        private ZapytaniaHandler m_zapytaniaHandler = new ZapytaniaHandler();
        #endregion

        #region Konstruktor

        /// <summary>
        /// Konstruktor domyślny
        /// </summary>
        public GtNavireoDbHandler()
            : base()
        { }

        #endregion

        #region Przesłaniane metody

        /// <summary>
        /// Stores the handler here before passing it to the base, so this class and the base
        /// resolve query names from the same object. Until this runs, lookups go to the
        /// default-constructed handler from the field initializer.
        /// </summary>
        public override void Inicjalizuj(ZapytaniaHandler zapytaniaHandler)
        {
            m_zapytaniaHandler = zapytaniaHandler;
            base.Inicjalizuj(zapytaniaHandler);
        }

        /// <summary>
        /// Ustalanie danych o błędzie na podstawie wyjątku
        /// </summary>
        /// <param name="exception"> Złapany wyjątek </param>
        /// <returns> Wynik wykonania zapytania na podstawie exceptiona </returns>
        private Wynik F_ustawDaneBledu(BrakZapytaniaException exception)
        {
            // Nie można wykonać zapytania, brak zapytania
            return new Wynik()
            {
                ZapytanieSQL = exception.Zapytanie,
                RodzajBledu = Wynik.TypBledu.BrakZapytania
            };

        }

        /// <summary>
        /// Builds a Wynik from a SqlException. The message gets the inner exception's message
        /// appended after a space when there is one. The SQL text that was being run is recorded as
        /// well; it is empty when the failure came before the text was fetched.
        /// </summary>
        private Wynik F_ustawDaneBledu(SqlException sqlException, string zapytanie)
        {
            Forest.Common.DB.Wynik wynik = new Wynik();
            Exception e = sqlException;
            wynik.Komunikat = e.Message;

            if (e.InnerException != null)
            {
                wynik.Komunikat += " " + e.InnerException.Message;
            }
            wynik.ZapytanieSQL = zapytanie;
            // The severity class alone decides the category. Class 20 is ZerwaneLacze, and every
            // other class, for example a class 16 error raised while running valid-looking text,
            // is reported as BrakPolaczeniaSQL.
            if (sqlException.Class == 20)
            {
                wynik.RodzajBledu = Wynik.TypBledu.ZerwaneLacze;
            }
            else
            {
                wynik.RodzajBledu = Wynik.TypBledu.BrakPolaczeniaSQL;
            }
            return wynik;
        }

        /// <summary>
        /// Metoda do przyjmowania obiektu zawierającego zdefiniowane wyrazenia SQL
        /// </summary>
        /// <param name="zapytaniaHandler"> Obiekt zawierający definicje wyrażeń SQL </param>
        private void F_przyjmijZapytania(ZapytaniaHandler zapytaniaHandler)
        {
            m_zapytaniaHandler = new ZapytaniaHandler();
            // The given handler replaces the field outright. Unlike Inicjalizuj, this does not
            // pass the handler on to the base.
            m_zapytaniaHandler = zapytaniaHandler;
        }

        /// <summary>
        /// Runs the named command WymusRozNrDokumentow through F_WykonajPolecenie. Any error comes
        /// back in wynik rather than as an exception.
        /// </summary>
        public override void F_wymusRozszerzenieNrDokumentow(out Wynik wynik)
        {
            F_WykonajPolecenie("WymusRozNrDokumentow", out wynik);
        }

        /// <summary>
        /// Executes one named non-query command. The SQL text is fetched before the connection is
        /// opened, so a missing name ends in BrakZapytania without touching the database. The row
        /// count from ExecuteNonQuery is discarded, and success shows only as wynik keeping
        /// RodzajBledu Brak.
        /// </summary>
        private void F_WykonajPolecenie(string nazwaZapytaniaSql, out Wynik wynik)
        {
            // The out parameter starts as a no-error result. Each catch block replaces the whole
            // object, so the caller sees either this default or a fully built error.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;

                connection = new SqlConnection(_settings.ConnectionString);

                connection.Open();

                SqlCommand command = new SqlCommand(zapytanie, connection);
                // The handler is asked a second time for the same name to get the command type, so
                // the stored entry decides whether Tresc is run as text or as a stored procedure.
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                // Because the lookup runs before Open, a connection failure here still records the
                // SQL text that was about to run.
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
            }
            finally
            {
                // connection stays null when the query lookup threw, which is why it is checked
                // before closing.
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Derives a three-digit version number from the database's extended properties, with 120
        /// as the fallback when no usable property is found. It has no error result: exceptions
        /// from opening or reading propagate to the caller after the connection is closed.
        /// F_pobierzDaneKodow calls it, so the insert below can also run during a barcode fetch.
        /// </summary>
        public override int F_wersjaBazyDanych()
        {
            SqlConnection connection = null;

            connection = new SqlConnection(_settings.ConnectionString);

            // fn_listextendedproperty with all default arguments lists the database-level extended
            // properties, one row for each name and value pair.
            SqlCommand command = new SqlCommand("SELECT * from ::fn_listextendedproperty(default, default, default, default, default, default, default )", connection);
            // Prepared up front on the same connection. For every tw__Towar id that has no
            // tw_ZmianaTw row yet, it adds one with change number 0 and the current time, so
            // running it again only fills gaps.
            SqlCommand commandInsert = new SqlCommand("INSERT INTO tw_ZmianaTw (twz_TowarId,twz_NrZmiany, twz_CzasModyf) SELECT tw_Id, 0, GETDATE() FROM tw__Towar WHERE tw_Id NOT IN (SELECT twz_TowarId FROM tw_zmianaTw) ", connection);

            command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
            commandInsert.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

            try
            {
                connection.Open();

                SqlDataReader reader = command.ExecuteReader();
                // An empty property list returns 120 at once. A non-empty list with no property
                // named wer leaves the loop and reaches the final return 120.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        string nazwa = reader["name"].ToString();
                        // Only a row named wer passes this condition, so its value is the only one
                        // ever parsed.
                        if ((nazwa != "inspdm")
                            && (nazwa != "inspdmQuattro")
                            && (nazwa == "wer"))
                        {
                            // The value has its dots removed and its first three characters
                            // parsed: 1.21.3 becomes 1213, then 121. A value shorter than three
                            // characters after removing dots makes Substring throw, and a
                            // non-numeric prefix makes int.Parse throw; both propagate.
                            int paramVersion = int.Parse(reader["value"].ToString().Replace(".", "").Substring(0, 3));
                            // The reader is closed before commandInsert runs, because a
                            // SqlConnection without MultipleActiveResultSets cannot run another
                            // command while a reader is open on it.
                            reader.Close();
                            // The gap-filling insert runs only for version 121. If the insert
                            // fails, the method reports 120 instead of throwing.
                            if (paramVersion == 121)
                            {
                                try
                                {
                                    commandInsert.ExecuteNonQuery();
                                }
                                catch (Exception)
                                {
                                    return 120;
                                }
                            }
                            return paramVersion;
                        }
                    }
                }
                else
                {
                    return 120;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                connection.Close();
            }

            return 120;

        }

        /// <summary>
        /// Metoda do pobrania informacji o szefie i szefowej
        /// </summary>
        /// <returns> Obiekt z informacjami o użytkowniku </returns>
        public override Obiekty.Uzytkownik F_pobierzDaneUzytkownika(int? userId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // The user id is written into the SQL text and defaults to 1 when userId is null.
            // szef.Id below uses the same default, so the returned object matches the row that was
            // queried.
            string zapytanie = "SELECT [uz_nazwisko] AS [Nazwisko], [uz_Imie] AS [Imie], [uz_Login] AS [Login], [uz_Haslo] AS [Haslo] FROM [pd_Uzytkownik] WHERE [uz_Id] = " + (userId.HasValue ? userId.Value : 1);

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);

                connection.Open();

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = CommandType.Text;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                Uzytkownik szef = new Uzytkownik();
                // The result of Read is not checked. When no user has that id, the column indexer
                // throws InvalidOperationException, and the general catch turns it into an error
                // in wynik and a null return.
                reader.Read();

                szef.Id = userId.HasValue ? userId.Value : 1;
                // ToString on a DBNull column gives an empty string, so a missing first name,
                // surname, login or password becomes empty rather than null.
                szef.Imie = reader["Imie"].ToString();
                szef.Nazwisko = reader["Nazwisko"].ToString();
                szef.Login = reader["Login"].ToString();
                szef.Haslo = reader["Haslo"].ToString();

                reader.Close();
                reader.Dispose();

                return szef;
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "dane szefa");
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }

            return null;
        }

        public override int? F_pobierzIdCentrum(string nazwaZapytaniaSql, int id, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            SqlConnection connection = null;
            SqlDataReader reader;

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Clear();
                // @khId is the only parameter bound, so the stored text for nazwaZapytaniaSql has
                // to refer to it by exactly that name.
                command.Parameters.AddWithValue("@khId", id);

                reader = command.ExecuteReader();

                int? idCentrum = m_translator.F_przetlumaczId(reader)[0];

                return idCentrum;
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Checks existence by counting kh__Kontrahent rows with the given id, which is embedded in
        /// the SQL as an integer. Only BrakZapytaniaException is caught, returning false. A
        /// SqlException or connection failure reaches the caller after the finally closes the
        /// connection.
        /// </summary>
        public override bool F_istniejeKontrahent(int IdZewn)
        {
            string zapytanie = "SELECT count(*) AS [istnieje] from kh__Kontrahent WHERE kh_ID = " + IdZewn;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);

                connection.Open();

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = CommandType.Text;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();

                // COUNT(*) returns exactly one row, so the loop body runs once: a count above zero
                // gives true, and zero falls through to false.
                while (reader.Read())
                {
                    if (int.Parse(reader["istnieje"].ToString()) > 0)
                    {
                        reader.Close();
                        return true;
                    }
                }
                reader.Close();
                return false;
            }
            catch (BrakZapytaniaException exception)
            {
                return false;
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
        /// Looks up the object id of an address record of type 1 or 2 whose tax number matches,
        /// ignoring dashes on both sides: 123-456-78-90 matches a stored 1234567890. The comparison
        /// uses LIKE, so % or _ in the input act as wildcards. The first row returned wins, and -1
        /// means no match; SqlException is not caught.
        /// </summary>
        public override int F_idZewnPodmiotuZNIPem(string NIP)
        {
            string zapytanie = "SELECT adr_IdObiektu AS [idZewn] from adr__Ewid WHERE adr_TypAdresu IN (1,2)  AND REPLACE(adr_NIP,'-','') LIKE REPLACE(@nip,'-','')";

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);

                connection.Open();

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = CommandType.Text;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // A null NIP is sent as an empty string, which matches only records whose number
                // is empty once dashes are removed. A NULL adr_NIP never matches.
                command.Parameters.AddWithValue("@nip", NIP ?? string.Empty);
                SqlDataReader reader = command.ExecuteReader();

                // The loop returns on its first pass, so it acts as a single if on Read.
                while (reader.Read())
                {
                    int idZewn = int.Parse(reader["idZewn"].ToString());
                    reader.Close();
                    return idZewn;
                }
                reader.Close();
                return -1;
            }
            catch (BrakZapytaniaException)
            {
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

        /// <summary>
        /// Uses the same NIP matching as F_idZewnPodmiotuZNIPem but returns kh_Symbol of a
        /// contractor whose id is among the matching address records. An empty string means no
        /// match. A matching contractor with a NULL symbol also gives an empty string, because
        /// DBNull.ToString() is empty, so the two cases cannot be told apart.
        /// </summary>
        public override string F_symbolPodmiotuZNIPem(string NIP)
        {
            string zapytanie = "SELECT kh_Symbol AS [symbol] FROM kh__Kontrahent WHERE kh_Id IN (SELECT adr_IdObiektu from adr__Ewid WHERE adr_TypAdresu IN (1,2)  AND REPLACE(adr_NIP,'-','') LIKE REPLACE(@nip,'-',''))";

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);

                connection.Open();

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = CommandType.Text;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.AddWithValue("@nip", NIP ?? string.Empty);
                SqlDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    string idZewn = reader["symbol"].ToString();
                    reader.Close();
                    return idZewn;
                }
                reader.Close();
                return "";
            }
            catch (BrakZapytaniaException)
            {
                return "";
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
        /// Metda do pobrania danych walut
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany indentyfikatorem (symbolem) waluty zawierający obiekty reprezentujące walutę </returns>
        public override Dictionary<string, Obiekty.Waluta> F_pobierzDaneWalut(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            // nazwa is both the key into the query handler and the label passed to the general
            // error overload. A non-SQL failure is therefore reported as metadane - waluty rather
            // than as SQL text.
            string nazwa = "metadane - waluty";
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                // The connection is opened before the query lookup, so when opening fails
                // zapytanie is still empty and the SqlException result carries no SQL text.
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                // The translator reads the result set inside the try. The return value is computed
                // before the finally closes the connection, so the translator must finish reading
                // before it returns and must not keep the reader.
                return m_translator.F_przetlumaczWaluty(reader);

            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            // Reached only after a catch block has filled wynik, so a null here comes with an
            // error.
            return null;
        }

        /// <summary>
        /// Metoda do pobrania kursów walut
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany symbolem waluty ze słownikiem indeksowanym datą </returns>
        public override Dictionary<string, Obiekty.Waluta> F_pobierzKursyWalut(out Forest.Common.DB.Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            // Follows the same flow as F_pobierzDaneWalut but uses the query pokrewne - Kursy.
            // F_przetlumaczKursy returns the rates inside Waluta objects keyed by currency string,
            // not as a separate structure.
            string nazwa = "pokrewne - Kursy";
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczKursy(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania jednostek miar
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany nazwa jednostki miary ze słownikiem indeksowanym datą </returns>
        public override Dictionary<string, Obiekty.JednostkaMiary> F_pobierzDaneJednostek(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // Units of measure come from metadane - jednostkimiary. F_przetlumaczJednMiary builds
            // the string-keyed dictionary, so any handling of duplicate keys is the translator's.
            string nazwa = "metadane - jednostkimiary";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczJednMiary(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o stawkach Vat
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem slownika ze słownikiem indeksowanym datą </returns>
        public override Dictionary<int, Obiekty.StawkaVat> F_pobierzDaneStawekVat(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // VAT rates come from metadane - stawkiVat and are keyed by int. The query receives no
            // parameters, so every rate the stored text selects is loaded.
            string nazwa = "metadane - stawkiVat";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczStawkiVat(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania grup towarow
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem grupy towarow ze słownikiem indeksowanym datą </returns>
        public override Dictionary<int, Obiekty.GrupaTowaru> F_pobierzDaneGrupTowarow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // Product groups are read through metadane - grupyTw and keyed by int by
            // F_przetlumaczGrupyTw. On failure, wynik is labelled with this query name.
            string nazwa = "metadane - grupyTw";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczGrupyTw(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        public override Dictionary<int, Obiekty.GrupaKontrahenta> F_pobierzDaneGrupPodmiotow(out Forest.Common.DB.Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // Contractor groups use metadane - grupyKh with the same open, translate and close
            // flow, and the result is keyed by int.
            string nazwa = "metadane - grupyKh";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczGrupyKh(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania cech towarow
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem cechy towarow ze słownikiem indeksowanym datą </returns>
        public override Dictionary<int, Obiekty.CechaTowaru> F_pobierzDaneCechTowarow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // Product features come from metadane - cechyTw. This is the feature list itself; the
            // links between products and features are read separately by F_pobierzDaneTowarCecha.
            string nazwa = "metadane - cechyTw";
            SqlConnection connection = null;
            string zapytanie = string.Empty;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczCechyTw(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania cech kontrahentów
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Metoda zwraca słownik indeksowany identyfikatorem cechy kontrahenta </returns>
        public override Dictionary<int, CechaKontrahenta> F_pobierzDaneCechPodmiotow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // Contractor features come from metadane - cechyKh. Which contractor has which feature
            // is loaded separately by F_pobierzDanePodmiotCecha.
            string nazwa = "metadane - cechyKh";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczCechyKh(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o kategoriach dokumentow
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany idetyfikatorem kategorii ze słownikiem indeksowanym datą </returns>
        public override Dictionary<int, Obiekty.KategoriaDokumentu> F_pobierzDaneKategorii(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // Document categories use metadane - Kategorie and are translated by
            // F_przetlumaczKategorie into an int-keyed dictionary.
            string nazwa = "metadane - Kategorie";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczKategorie(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o magazynach
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany idetyfikatorem magazynu ze słownikiem indeksowanym datą </returns>
        public override Dictionary<int, Obiekty.Magazyn> F_pobierzDaneMagazynow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // Warehouses come from metadane - Magazyny. Per-warehouse address and stock queries
            // elsewhere in this class take these warehouse ids as their @magazyn values.
            string nazwa = "metadane - Magazyny";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczMagazyny(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o kasach
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany idetyfikatorem kasy ze słownikiem indeksowanym datą </returns>
        public override Dictionary<int, Obiekty.Kasa> F_pobierzDaneKas(out Wynik wynik)
        {
            // This method builds the dictionary itself and returns it even after an error. The
            // caller gets an empty or partly filled dictionary together with an error in wynik,
            // not null.
            var tabelaKas = new Dictionary<int, Obiekty.Kasa>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            SqlConnection polaczenie = null;
            SqlCommand command = null;
            SqlDataReader reader = null;
            string zapytanie = null;

            try
            {
                polaczenie = new SqlConnection(_settings.ConnectionString);
                polaczenie.Open();

                // zapytanie holds the query name here, not its SQL text, so a SqlException result
                // records listakas as ZapytanieSQL. If Open fails first, it is still null.
                zapytanie = "listakas";
                // No CommandTimeout is set on this command, so the ADO.NET default of 30 seconds
                // applies instead of the shared setting.
                command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    Forest.Obiekty.Kasa kasa = new Obiekty.Kasa();
                    // The direct (int) cast needs Id to be a non-null int column, or it throws
                    // InvalidCastException. A repeated Id makes Dictionary.Add throw
                    // ArgumentException. Both end in the general catch, and the rows read so far
                    // are kept.
                    kasa.IdKasy = (int)reader["Id"];
                    // NULL name, symbol or description become empty strings, so Kasa text fields
                    // are not null from this path.
                    kasa.Nazwa = reader["Nazwa"] != DBNull.Value ? reader["Nazwa"].ToString() : string.Empty;
                    kasa.Symbol = reader["Symbol"] != DBNull.Value ? reader["Symbol"].ToString() : string.Empty;
                    kasa.Opis = reader["Opis"] != DBNull.Value ? reader["Opis"].ToString() : string.Empty;
                    tabelaKas.Add(kasa.IdKasy, kasa);
                }
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, "blad");
            }
            finally
            {
                // Reader, command and connection are released in reverse order of creation. Each
                // may be null if an earlier step failed, hence the checks.
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
                if (command != null)
                    command.Dispose();
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
            return tabelaKas;
        }

        /// <summary>
        /// Metoda do pobrania informacji o poziomach cen towarow
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany nazwą poziomu ceny towaru ze słownikiem indeksowanym datą </returns>
        public override Dictionary<string, Obiekty.PoziomCen> F_pobierzDanePoziomowCen(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // Price levels come from metadane - poziomycengt through F_przetlumaczPoziomyCenzGT
            // and are keyed by a string rather than an int.
            string nazwa = "metadane - poziomycengt";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczPoziomyCenzGT(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o uzytkownikach
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem z informacjami o danym użytkownku </returns>
        public override Dictionary<int, Obiekty.Uzytkownik> F_pobierzDaneUzytkownikow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string nazwa = "uzytkownicy";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();

                // Users are built first, with 1 given to the translator as its second argument.
                // Permissions are queried only when at least one user came back; otherwise the
                // null or empty dictionary is returned as it is.
                Dictionary<int, Uzytkownik> SlownikUzytkow = m_translator.F_przetlumaczUzytkownikow(reader, 1);
                if (SlownikUzytkow != null && SlownikUzytkow.Count > 0)
                {
                    // nazwa is switched to the second query's name, so an error from this point on
                    // is reported under uzytkownicyUprawnienia.
                    nazwa = "uzytkownicyUprawnienia";
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                    // The second command runs on the same open connection as the first.
                    command = new SqlCommand(zapytanie, connection);
                    command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                    command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                    reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // Each row links a user id to a permission id. Permission ids missing from
                        // UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN are skipped. A user id
                        // missing from SlownikUzytkow throws KeyNotFoundException, which the
                        // general catch turns into a null result.
                        int userId = (int)reader["UzytkownikId"];
                        int idUprawnienia = (int)reader["UprawnienieId"];
                        if (UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN.ContainsKey(idUprawnienia))
                            SlownikUzytkow[userId].Uprawnienia.UprawnieniaSystemHandlowy.Add(UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN[idUprawnienia]);
                    }
                    reader.Close();
                    reader.Dispose();
                }
                return SlownikUzytkow;
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o podmiocie glownym
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Obiekt zawierający informacje o danym podmiocie głównym </returns>
        public override Obiekty.Podmiot F_pobierzDanePodmiotuGlownego(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // Returns a single Podmiot rather than a dictionary: F_przetlumaczPodmiotGlowny turns
            // the result of metadane - PodmiotGlowny into one object, and a null return means a
            // catch block ran.
            string nazwa = "metadane - PodmiotGlowny";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczPodmiotGlowny(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o adresie centrali
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Obiekt zawierający informacje o adresie centrali </returns>
        public override Obiekty.Adres F_pobierzDaneAdresuCentrali(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // Shares F_przetlumaczAdres with F_pobierzDaneAdresuSklepu. The two differ only in the
            // query name and in the @magazyn parameter that the shop query receives.
            string nazwa = "metadane - AdresCentrali";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczAdres(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o adresie sklepu podłączonego do danego magazynu
        /// </summary>
        /// <param name="magazyn"> Identyfikator magazynu </param>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Obiekt zawierający informacje o adresie sklepu </returns>
        public override Obiekty.Adres F_pobierzDaneAdresuSklepu(int magazyn, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwa = "metadane - AdresSklepu";
            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Clear();
                // The warehouse id is bound as @magazyn, and AddWithValue infers an int parameter
                // from the C# int.
                command.Parameters.AddWithValue("@magazyn", magazyn);
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczAdres(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o podmiotach
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem podmiotu </returns>
        public override Dictionary<int, Obiekty.Podmiot> F_pobierzDanePodmiotow(string nazwaZapytaniaSql, SyncDefinicja syncDefinicja, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();

                // Contractors are translated with KluczEnum.IdZewn passed to the translator. The
                // query is named by the caller, so different selections of contractors can share
                // this method.
                return m_translator.F_przetlumaczPodmioty(reader, KluczEnum.IdZewn);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania przypisania do cech kontrahenta
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem cechy kontrahenta ze słownikiem indeksowanym identyfikatorem kontrahenta </returns>
        public override Dictionary<int, List<int>> F_pobierzDanePodmiotCecha(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            // The assignment query takes no parameters, so all contractor-feature links are loaded
            // in one result set and grouped by F_przetlumaczPodmiotCecha.
            string nazwa = "pokrewne - KontrahenciCechy";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczPodmiotCecha(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o towarach
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem towaru z informacjami o towarze </returns>
        public override Dictionary<int, Obiekty.Towar> F_pobierzDaneTowarow(string nazwaZapytaniaSql, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // The reader is wrapped in using, so it is disposed right after the translator
                // returns and before the finally closes the connection.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // F_przetlumaczTowary120 is used whatever query name is passed, so the named
                    // query must return the columns that translator reads.
                    return m_translator.F_przetlumaczTowary120(reader);
                }


            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o towarach
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem towaru z informacjami o towarze </returns>
        public override Dictionary<int, Obiekty.Towar> F_pobierzDaneTowarow(List<int> listaId, bool v120, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwaZap = "";

            // v120 selects both the query name and, further down, the translator, so the two
            // always match. True pairs Wszystkie towary 1.20 with F_przetlumaczTowary120, and
            // false pairs Dane towarow with F_przetlumaczTowary.
            if (v120)
                nazwaZap = "Wszystkie towary 1.20";
            else
                nazwaZap = "Dane towarow";

            SqlConnection connection = null;

            // The filter is built before the try, so a null listaId throws NullReferenceException
            // to the caller instead of being reported in wynik. For ids 5 and 7 the loop gives "
            // WHERE T.[tw_Id] IN (5,7," and the Remove drops the last comma. An empty list makes
            // Remove take the "(" instead, and the server rejects the text, which ends in the
            // SqlException branch.
            StringBuilder warunek = new StringBuilder(" WHERE T.[tw_Id] IN (");
            foreach (var item in listaId)
            {
                warunek.Append(item.ToString());
                warunek.Append(",");
            }
            warunek.Remove(warunek.Length - 1, 1);
            warunek.Append(")");

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).Tresc;
                // The filter is appended to the stored text, so the named query must end where a
                // WHERE clause can follow and must expose tw_Id under the alias T.
                zapytanie += warunek.ToString();
                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                SqlDataReader reader = command.ExecuteReader();

                if (v120)
                {
                    return m_translator.F_przetlumaczTowary120(reader);
                }
                else
                {
                    return m_translator.F_przetlumaczTowary(reader);
                }
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZap);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o towarach
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem towaru z informacjami o towarze </returns>
        public override Dictionary<int, TowarInfo> F_pobierzIdTowarowSynchro(List<int> listaId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwaZap = "Wszystkie towary";

            SqlConnection connection = null;

            // Uses the same id-list technique as F_pobierzDaneTowarow, with the same null and
            // empty-list behaviour. It filters Wszystkie towary on twz_TowarId without a table
            // alias, and rows go through F_przetlumaczTowaryInfo into TowarInfo entries.
            StringBuilder warunek = new StringBuilder(" WHERE [twz_TowarId] IN (");
            foreach (var item in listaId)
            {
                warunek.Append(item.ToString());
                warunek.Append(",");
            }
            warunek.Remove(warunek.Length - 1, 1);
            warunek.Append(")");

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).Tresc;
                zapytanie += warunek.ToString();
                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczTowaryInfo(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZap);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        public override Dictionary<int, TowarInfo> F_pobierzIdTowarowSynchro(string nazwaZapytaniaSql, SyncDefinicja syncDefinicja, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // Runs the caller-named query with no filter or parameters and maps it with
                // F_przetlumaczTowaryInfo. The reader is disposed by the using before the
                // connection closes.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    return m_translator.F_przetlumaczTowaryInfo(reader);
                }
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        public override object F_pobierzZdjecieTowaru(int id, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwa = "Zdjecie towaru";

            SqlConnection connection = null;
            object zdjecie = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // The picture is looked up by @towarId, and only the first row is read.
                command.Parameters.AddWithValue("@towarId", id);

                SqlDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    // The column is returned only when its runtime type is byte[]. NULL arrives as
                    // DBNull and gives null, as does any other type, so a caller can cast a
                    // non-null result to byte[]. When no row exists the method also returns null
                    // while wynik stays Brak.
                    if (reader["Zdjecie"].GetType() == typeof(byte[]))
                    {
                        zdjecie = reader["Zdjecie"];
                    }
                    else
                    {
                        zdjecie = null;
                    }
                    reader.Close();
                    return zdjecie;
                }
                return null;
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania przypisania cech towaru
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem cechy towaru ze słownikiem indeksowanym identyfikatorem towaru </returns>
        public override Dictionary<int, List<int>> F_pobierzDaneTowarCecha(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            // Product-feature links come from pokrewne - TowaryCechy in one parameterless query.
            // F_przetlumaczTowarCecha groups them into lists of int under int keys.
            string nazwa = "pokrewne - TowaryCechy";

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczTowarCecha(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania informacji o kodach kreskowych towarów
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Lista z informacjami o kodach kreskowych </returns>
        public override List<Tuple<string, int, decimal>> F_pobierzDaneKodow(out Wynik wynik)
        {
            // F_wersjaBazyDanych runs before wynik is set and outside the try, so its exceptions
            // propagate to the caller. For version 121 it can insert tw_ZmianaTw rows as a side
            // effect of fetching barcodes.
            int wersja = F_wersjaBazyDanych();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string nazwa = "";
            // Versions above 137 use pokrewne - KodyKresk, and lower ones use the - stary variant:
            // 121 selects the old query, 138 the new one. The same number is passed to
            // F_przetlumaczKodyTw, so the translator knows which query produced the reader.
            if (wersja > 137)
                nazwa = "pokrewne - KodyKresk";
            else
                nazwa = "pokrewne - KodyKresk - stary";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczKodyTw(reader, wersja);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania stanu magazynowego towarow
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem towaru zawierający stan magazynowy towaru </returns>
        public override Dictionary<int, decimal> F_pobierzStanyMagazynowe(int magazyn, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            // Compared with F_zwrocStanyTowarow, which reads stanytowarowdlapw and lets exceptions
            // escape, this path uses pokrewne - StanyMagZewn, passes the warehouse id as an int
            // and reports errors in wynik.
            string nazwa = "pokrewne - StanyMagZewn";

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.AddWithValue("@magazyn", magazyn);
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczStanyMagazynowe(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        public override List<Cennik> F_pobierzCennikiPodrzedne(int poziomCeny, out Forest.Common.DB.Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwa = "pokrewne - promocje";

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // Promotional price lists are read for one price level bound as @poziomCeny, and
                // F_przetlumaczPromocje returns them as a list of Cennik objects.
                command.Parameters.AddWithValue("@poziomCeny", poziomCeny);
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczPromocje(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania cen towarow
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem cenu zawierający wszystkie informacje o danej cenie </returns>
        public override Dictionary<int, Obiekty.Cena> F_pobierzDaneCen(string nazwaZapytaniaSql, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // The caller picks the price query by name. It receives no parameters, and
                // F_przetlumaczCeny builds an int-keyed dictionary of Cena from it.
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczCeny(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania korekt-zwrotów
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem dokumentu zawierający dokumenty korygujące </returns>
        public override Dictionary<int, Obiekty.Dokument> F_pobierzKorektyZwroty(int magazyn, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwa = "dokumentyKorygujace";

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Clear();
                // dokumentyKorygujace is filtered by @magazyn. Its rows become Dokument objects
                // keyed by int through F_przetlumaczDokumentyKorygujace.
                command.Parameters.AddWithValue("@magazyn", magazyn);
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczDokumentyKorygujace(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania pozycji dla dokumentu
        /// </summary>
        /// <param name="dokId"> Identyfikator dokumentu </param>
        /// <param name="typDok"> Typ dokumentu </param>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Lista obiektów zawierająca informację o pozycjach należących do danego dokumentu </returns>
        public override List<Forest.Obiekty.Pozycja> F_pobierzPozycjeDokumentu(int dokId, Dokument.TypDokumentuEnum typDok, bool brutto, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwa = "PozycjeDokSprzedazy";

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Clear();
                // Only @dokument reaches the database. typDok and brutto are passed to
                // F_przetlumaczPozycje together with the reader, not to the query.
                command.Parameters.AddWithValue("@dokument", dokId);


                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczPozycje(reader, typDok, brutto);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania dokumentow magazynowych
        /// </summary>
        public override Dictionary<int, DokumentMagazynowy> F_pobierzDokMagazynowe(SyncDefinicja definicja, int magazyn, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwa = "dokumentyMagazynowe";
            SqlConnection connection = null;

            try
            {
                // definicja.Przyjecia is read inside the try, so a null definicja ends in the
                // general catch and a null result.
                var ustawieniaPrzyjec = definicja.Przyjecia;
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@magazyn", magazyn);
                // Each document-kind flag from the receiving settings becomes its own parameter,
                // @pz through @rw, and the stored query uses these values to choose which kinds to
                // include.
                command.Parameters.AddWithValue("@pz", ustawieniaPrzyjec.PZ);
                command.Parameters.AddWithValue("@pza", ustawieniaPrzyjec.PZa);
                command.Parameters.AddWithValue("@wza", ustawieniaPrzyjec.WZa);
                //pobierz dokumenty wystawione 2 dni przed ustawionym okresem
                command.Parameters.AddWithValue("@PWRWWZaWystawionePo", ustawieniaPrzyjec.PWRWWZaWystawionePo.Date.AddDays(-2));
                command.Parameters.AddWithValue("@pzv", ustawieniaPrzyjec.PZv);
                command.Parameters.AddWithValue("@mm", ustawieniaPrzyjec.MM);
                command.Parameters.AddWithValue("@pw", ustawieniaPrzyjec.PW);
                command.Parameters.AddWithValue("@rw", ustawieniaPrzyjec.RW);
                SqlDataReader reader = command.ExecuteReader();
                // The query gets the cutoff moved back two days, while the translator receives the
                // unshifted date. A setting at any time on day D is sent to SQL as midnight of day
                // D-2, and midnight of day D goes to the translator.
                return m_translator.F_przetlumaczDokumentyMagazynowe(reader, ustawieniaPrzyjec.PWRWWZaWystawionePo.Date);
            }
            catch (BrakZapytaniaException blad)
            {
                wynik = F_ustawDaneBledu(blad);
            }
            catch (SqlException blad)
            {
                wynik = F_ustawDaneBledu(blad, zapytanie);
            }
            catch (Exception blad)
            {
                wynik = F_ustawDaneBledu(blad, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania pozycji dla dokumentów magazynowych
        /// </summary>
        /// <param name="dokId"> Identyfikator dokumentu </param>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Lista obiektów zawierająca informację o pozycjach należących do danego dokumentu </returns>
        public override List<DokumentMagazynowyPozycja> F_pobierzPozycjeDokMagazynowych(int dokId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwa = "PozycjeDokMagazynowych";

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Clear();
                // Warehouse document lines are selected by @dokument, and
                // F_przetlumaczPozycjeMagazynowe turns them into DokumentMagazynowyPozycja
                // objects.
                command.Parameters.AddWithValue("@dokument", dokId);

                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczPozycjeMagazynowe(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Metoda do pobrania aktywnych kontrahentów.
        /// </summary>
        public override List<int> F_pobierzIdAktywnychKh()
        {
            SqlConnection connection = null;
            string zapytanie = string.Empty;
            // Returns the ids from IdAktywnychKontrahentow, or null on any failure. All three
            // catch blocks are empty and there is no out result, so a caller cannot tell a missing
            // query from a connection error and has to treat null as a failure.
            string nazwa = "IdAktywnychKontrahentow";
            try
            {
                // otworz polaczenie
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();

                // ustaw i wykonaj komende
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();

                return m_translator.F_przetlumaczId(reader);

            }
            catch (BrakZapytaniaException)
            {
            }
            catch (SqlException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do aktualizacji informacji o  magazynie
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        public override void F_aktualizujDaneMagazynuGlownego(Adres adresMagazynu, int idMagazynu, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;

            SqlConnection connection = null;
            string zapytanie = string.Empty;

            string nazwa = "aktualizujAdresMagazynu";

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Clear();
                // adresMagazynu is dereferenced inside the try, so a null address ends in the
                // general catch with an error in wynik rather than escaping.
                command.Parameters.AddWithValue("@telefon", adresMagazynu.Telefon);
                command.Parameters.AddWithValue("@faks", adresMagazynu.Faks);
                command.Parameters.AddWithValue("@ulica", adresMagazynu.Ulica);
                command.Parameters.AddWithValue("@nrDomu", adresMagazynu.NrDomu);
                command.Parameters.AddWithValue("@nrLokalu", adresMagazynu.NrLokalu);
                command.Parameters.AddWithValue("@kod", adresMagazynu.Kod);
                command.Parameters.AddWithValue("@miejscowosc", adresMagazynu.Miejscowosc);
                // The province is the only field mapped explicitly: a missing Wojewodztwo object,
                // or one without an Id, sends DBNull. The other fields go through AddWithValue as
                // they are.
                if (adresMagazynu.Wojewodztwo == null || !adresMagazynu.Wojewodztwo.Id.HasValue)
                {
                    command.Parameters.Add("@wojewodztwoId", DBNull.Value);
                }
                else
                {
                    command.Parameters.AddWithValue("@wojewodztwoId", adresMagazynu.Wojewodztwo.Id);
                }
                command.Parameters.AddWithValue("@poczta", adresMagazynu.Poczta);
                command.Parameters.AddWithValue("@gmina", adresMagazynu.Gmina);
                command.Parameters.AddWithValue("@powiat", adresMagazynu.Powiat);
                command.Parameters.AddWithValue("@skrytka", adresMagazynu.Skrytka);
                // @magazyn selects which warehouse the stored statement updates. The affected-row
                // count is not checked, so an unknown id leaves wynik at Brak.
                command.Parameters.AddWithValue("@magazyn", idMagazynu);
                command.ExecuteNonQuery();

            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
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
        /// Oznacza że aktualizowano dane magazynów
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        public override void F_zmienZnacznikMagazynow(List<int> listaMagazynow, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;

            SqlConnection connection = null;
            string zapytanie = string.Empty;

            string nazwa = "AktualizujZnacznikMagazynu";

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // One command is run once per warehouse id, with its parameters cleared each time
                // so that @Id is bound once. There is no transaction: if the third id fails, the
                // first two updates stay and the rest are not attempted. An empty list still opens
                // and closes a connection but runs nothing.
                foreach (var item in listaMagazynow)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@Id", item);
                    command.ExecuteNonQuery();
                }
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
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
        /// Metoda do zwrócenia stanów magazynowych towarów
        /// </summary>
        /// <param name="magazyn"> Identyfikator magazynu </param>
        public override SortedDictionary<int, decimal> F_zwrocStanyTowarow(int magazyn)
        {
            // The connection is created outside the try and there is no catch. Failures from
            // opening, the query lookup, reading or parsing propagate to the caller after the
            // finally closes the connection.
            SqlConnection connection = new SqlConnection(_settings.ConnectionString);
            try
            {
                connection.Open();

                string nazwa = "stanytowarowdlapw";
                // No CommandType or CommandTimeout is applied, so the stored entry runs as plain
                // text with the 30-second default, whatever type it is stored with.
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, connection);
                // The warehouse id goes in as text, so AddWithValue types @magazyn as nvarchar
                // rather than int.
                command.Parameters.AddWithValue("@magazyn", magazyn.ToString());

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    SortedDictionary<int, decimal> stanyMagazynowe = new SortedDictionary<int, decimal>();
                    while (reader.Read())
                    {
                        // Both columns are parsed from their text form. A NULL stan gives an empty
                        // string, and decimal.Parse then throws FormatException.
                        decimal stan = decimal.Parse(reader["stan"].ToString());
                        int towarId = int.Parse(reader["towarid"].ToString());
                        // SortedDictionary keeps the entries ordered by product id. A product
                        // listed twice makes Add throw ArgumentException, which propagates.
                        stanyMagazynowe.Add(towarId, stan);
                    }
                    return stanyMagazynowe;
                }
            }
            finally
            {
                connection.Close();
                connection.Dispose();
            }
        }

        /// <summary>
        /// Metoda do pobrania identyfikatora kasy dla podanego identyfikatora użytkownika.
        /// </summary>
        public override int? PobierzIdKasy(int userId)
        {
            // There are no catch blocks, so a missing idKasy query or a database error reaches the
            // caller; only the connection cleanup is guaranteed.
            string nazwa = string.Empty;
            SqlConnection connection = null;

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();

                nazwa = "idKasy";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Add("@userId", SqlDbType.Int).Value = userId;
                var kasa = command.ExecuteScalar();

                // ExecuteScalar returns null when the query yields no rows and DBNull when the
                // first column is NULL; both mean the user has no till. Any other value must be a
                // boxed int, or the cast throws InvalidCastException.
                if (kasa == null || kasa == DBNull.Value)
                    return null;

                return (int)kasa;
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
        /// Reads one setting through kontrahencifsu and maps it to KontrahenciDlaFSu. Errors are
        /// written into w directly rather than through F_ustawDaneBledu, so a SqlException is
        /// labelled BrakPolaczeniaSQL whatever its severity, and TylkoPrzypisani is still returned.
        /// </summary>
        public override ParametrySystemu.KontrahenciDlaFSu KontrahenciDlaFSUParametr(out Forest.Common.DB.Wynik w)
        {
            w = new Wynik();
            w.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwa = "";
            SqlConnection connection = null;

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();

                nazwa = "kontrahencifsu";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // The SQL text is stored in w before execution, so it is already there if a catch
                // block records an error. It also stays in w on success.
                w.ZapytanieSQL = command.CommandText;
                var strategia = command.ExecuteScalar();

                if (strategia == null || strategia == DBNull.Value)
                {
                    return ParametrySystemu.KontrahenciDlaFSu.TylkoPrzypisani;
                }

                // Only 2 maps to Wszyscy; 0, 1, any other number and a NULL or missing value all
                // give TylkoPrzypisani. A scalar that is not a boxed int throws
                // InvalidCastException and is caught as BrakPolaczeniaSQL.
                switch ((int)strategia)
                {
                    case 0:
                        return ParametrySystemu.KontrahenciDlaFSu.TylkoPrzypisani;
                    case 1:
                        return ParametrySystemu.KontrahenciDlaFSu.TylkoPrzypisani;
                    case 2:
                        return ParametrySystemu.KontrahenciDlaFSu.Wszyscy;
                    default:
                        return ParametrySystemu.KontrahenciDlaFSu.TylkoPrzypisani;

                }
            }
            catch (BrakZapytaniaException exception)
            {
                w.RodzajBledu = Wynik.TypBledu.BrakZapytania;
                w.Komunikat = exception.Message;
            }
            catch (SqlException sqlException)
            {
                w.RodzajBledu = Wynik.TypBledu.BrakPolaczeniaSQL;
                w.Komunikat = sqlException.Message;
            }
            catch (Exception ex)
            {
                w.RodzajBledu = Wynik.TypBledu.BrakPolaczeniaSQL;
                w.Komunikat = ex.Message;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return ParametrySystemu.KontrahenciDlaFSu.TylkoPrzypisani;
        }

        public override ParametrySystemu.TypKontroliNIP KontrolaNIP(out Forest.Common.DB.Wynik w)
        {
            w = new Wynik();
            w.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            string nazwa = "";
            SqlConnection connection = null;

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();

                // Uses the same named query and the same direct error recording as
                // KontrahenciDlaFSUParametr, with Brak as the result on every failure path.
                nazwa = "NIP";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                w.ZapytanieSQL = command.CommandText;
                var strategia = command.ExecuteScalar();

                if (strategia == null || strategia == DBNull.Value)
                {
                    return ParametrySystemu.TypKontroliNIP.Brak;
                }

                int wynik = (int)strategia;
                // Values 0 to 6 are cast straight to TypKontroliNIP, so the enum's numeric values
                // have to match the stored setting. For example 4 becomes (TypKontroliNIP)4, while
                // 7 or -1 becomes Brak.
                if (wynik >= 0 && wynik <= 6)
                {
                    return (ParametrySystemu.TypKontroliNIP)wynik;
                }
                else
                {
                    return ParametrySystemu.TypKontroliNIP.Brak;
                }
            }
            catch (BrakZapytaniaException exception)
            {
                w.RodzajBledu = Wynik.TypBledu.BrakZapytania;
                w.Komunikat = exception.Message;
            }
            catch (SqlException sqlException)
            {
                w.RodzajBledu = Wynik.TypBledu.BrakPolaczeniaSQL;
                w.Komunikat = sqlException.Message;
            }
            catch (Exception ex)
            {
                w.RodzajBledu = Wynik.TypBledu.BrakPolaczeniaSQL;
                w.Komunikat = ex.Message;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return ParametrySystemu.TypKontroliNIP.Brak;
        }

        /// <summary>
        /// Reads the same NIP setting but only reports whether any check is set: a non-zero int
        /// gives true, and zero, NULL or no row give false. There are no catch blocks, so a missing
        /// query or database error propagates.
        /// </summary>
        public override bool KontrolaNIP()
        {
            string zapytanie = string.Empty;
            string nazwa = "";
            SqlConnection connection = null;

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                nazwa = "NIP";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                var strategia = command.ExecuteScalar();

                if (strategia == null || strategia == DBNull.Value)
                {
                    return false;
                }

                return (int)strategia != 0;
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
        /// Metoda do pobrania  wersji bazy
        /// </summary>
        public override string WersjaBazy()
        {
            SqlConnection connection = null;
            string nazwa = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();

                nazwa = "wersjabazy";
                SqlCommand command = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;

                // A NULL result gives an empty string through DBNull.ToString(). A missing row
                // makes ExecuteScalar return null, so ToString throws, and the catch below
                // replaces that with the fixed error text.
                return command.ExecuteScalar().ToString();
            }
            catch (Exception)
            {
                // Every exception becomes this literal text, so a caller can detect failure only
                // by comparing the returned string with it.
                return "BŁAD PRZY POBIERANIU";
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
        /// Metoda do pobrania informacji o formach płatności
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Słownik indeksowany identyfikatorem formy płatności ze słownikiem indeksowanym datą </returns>
        public override Dictionary<int, FormaPlatnosciZewn> F_pobierzDaneFormPlatnosci(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            string zapytanie = string.Empty;
            // Payment forms come from metadane - formyPlatnosci with no parameters and are keyed
            // by int through F_przetlumaczFormyPlatnosci.
            string nazwa = "metadane - formyPlatnosci";

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                return m_translator.F_przetlumaczFormyPlatnosci(reader);
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda do pobrania tablicy stanów magazynowych
        /// </summary>
        /// <param name="wynik"> Wynik wykonania metody </param>
        /// <returns> Lista stanów magazynowych dla podanych magazynów </returns>
        public override List<Tuple<int, int, decimal>> F_pobierzStanyMagazynoweZewn(List<Magazyn> magazyny, int magGlId, out Forest.Common.DB.Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            SqlConnection connection = null;
            string zapytanie = string.Empty;
            string nazwa = "PobierzTabeleStanow";
            var tabelaZbiorcza = new List<Tuple<int, int, decimal>>();
            try
            {
                var tabela = new List<Tuple<int, int, decimal>>();

                // Each warehouse gets its own connection. The previous one is closed and disposed
                // at the top of the next iteration, and the last one by the finally. A null
                // magazyny throws inside the try and is reported by the general catch.
                foreach (Magazyn magazyn in magazyny)
                {
                    if (connection != null)
                    {
                        connection.Close();
                        connection.Dispose();
                    }
                    connection = new SqlConnection(_settings.ConnectionString);
                    connection.Open();
                    // The query text is fetched again on every iteration. @magGlowny carries the
                    // main warehouse id and @magId the current one.
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                    SqlCommand command = new SqlCommand(zapytanie, connection);
                    command.Parameters.Add("@magGlowny", SqlDbType.Int).Value = magGlId;
                    command.Parameters.Add("@magId", SqlDbType.Int).Value = magazyn.Id;
                    // CommandType is forced to Text here instead of the stored type, so the named
                    // entry must hold plain SQL.
                    command.CommandType = CommandType.Text;
                    command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                    SqlDataReader reader = command.ExecuteReader();
                    var zwrot = m_translator.F_przetlumaczStanyMagazynoweZewnGT(reader);

                    // Rows from every warehouse go into one list. An error in any iteration
                    // discards them all and returns null, while an empty magazyny list returns an
                    // empty list without touching the database.
                    foreach (var wiersz in zwrot)
                    {
                        tabelaZbiorcza.Add(wiersz);
                    }
                }

                return tabelaZbiorcza;
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;

        }

        public override decimal StanNaDzien(int towarId, int magId, DateTime data)
        {
            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                // The SQL text comes from the project resources rather than the query handler, and
                // there is no catch, so failures propagate to the caller.
                SqlCommand command = new SqlCommand(Properties.Resources.StanNaDzien, connection);
                // @data is typed Date, so the time part of data is dropped before it reaches the
                // server.
                command.Parameters.Add("@data", SqlDbType.Date).Value = data;
                command.Parameters.Add("@mag", SqlDbType.Int).Value = magId;
                command.Parameters.Add("@tow", SqlDbType.Int).Value = towarId;
                command.CommandType = CommandType.Text;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                var wynik = command.ExecuteScalar();
                // A NULL result gives 0, and any other value must be a boxed decimal. When the
                // query returns no row, ExecuteScalar yields null, which is not DBNull, and the
                // unboxing throws NullReferenceException.
                return (wynik is System.DBNull) ? 0 : (decimal)wynik;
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

        public override string SymbolTowaru(int towId)
        {
            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                // The product id is embedded as an integer. With no matching row, ExecuteScalar
                // returns null and ToString throws NullReferenceException to the caller; a NULL
                // symbol gives an empty string.
                SqlCommand command = new SqlCommand("select tw_Symbol from tw__Towar where tw_Id=" + towId.ToString(), connection);
                command.CommandType = CommandType.Text;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                return command.ExecuteScalar().ToString();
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
        /// Tworzy obiekt reprezentujący parametry systemu handlowego.
        /// </summary>
        public override SuParametr PobierzParametrySystemuHandlowego()
        {
            string nazwa = string.Empty;
            SqlConnection connection = null;

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();

                SqlCommand command = new SqlCommand("SELECT su_PlatOdr AS KredytKupieckiDostepny, su_KredytSpr AS RatyDostepne, su_KartaSpr AS KartaDostepna, su_KartaSprId AS KartaId, su_KredytSprId AS RatyId, su_PrzelewSpr AS PrzelewDostepny FROM su_Parametr", connection);
                command.CommandType = CommandType.Text;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                // SingleRow tells the provider that only the first row is needed. The result of
                // Read is not checked, so an empty su_Parametr makes the indexers below throw
                // InvalidOperationException to the caller.
                SqlDataReader reader = command.ExecuteReader(CommandBehavior.SingleRow);
                reader.Read();
                // The four availability flags are unboxed directly to bool, so those columns must
                // be non-null bit values; a NULL throws InvalidCastException.
                SuParametr parametry = new SuParametr
                {
                    KartaDostepna = (bool)reader["KartaDostepna"],
                    KredytKupieckiDostepny = (bool)reader["KredytKupieckiDostepny"],
                    RatyDostepne = (bool)reader["RatyDostepne"],
                    PrzelewDostepny = (bool)reader["PrzelewDostepny"]
                };

                // The card and instalment ids are optional: DBNull becomes null, and any other
                // value must be a boxed int.
                parametry.KartaId = reader["KartaId"] != DBNull.Value ? (int?)reader["KartaId"] : null;
                parametry.RatyId = reader["RatyId"] != DBNull.Value ? (int?)reader["RatyId"] : null;
                reader.Close();
                reader.Dispose();

                return parametry;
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
        /// Metoda sprawdza czy parametr kredytu kupieckiego jest odptowiednio włączony dla odpowiedniego kontrahenta.
        /// </summary>
        public override bool KredytKupieckiDostepny(int khId)
        {
            string nazwa = string.Empty;
            SqlConnection connection = null;

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();

                SqlCommand command = new SqlCommand("SELECT kh_PlatOdroczone AS KredytKupieckiDostepny FROM kh__Kontrahent WHERE kh_Id=" + khId.ToString(), connection);
                command.CommandType = CommandType.Text;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                object kredytKupieckiWartosc = command.ExecuteScalar();
                // NULL is read as false. A contractor id with no row makes ExecuteScalar return
                // null, which is not DBNull, so the bool unboxing throws NullReferenceException to
                // the caller.
                if (kredytKupieckiWartosc == DBNull.Value)
                    return false;
                else
                    return (bool)kredytKupieckiWartosc;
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

        public int PobierzKolejnyIdDlaPW(int rokWystawienia, int idMagazynu)
        {
            string nazwa = string.Empty;
            SqlConnection connection = null;
            try
            {
                string zapytanie;
                // Computes the next number for dok_Typ 12 documents in a given year: one more than
                // the highest dok_Nr, or 1 when none exist, thanks to ISNULL(...,0). A
                // non-negative idMagazynu limits the search to that warehouse, and a negative one
                // searches all warehouses. If the highest number in the year is 41, the method
                // returns 42.
                if (idMagazynu >= 0)
                    zapytanie = "SELECT ISNULL(MAX(dok_Nr),0) FROM dok__Dokument WHERE dok_Typ = 12 AND YEAR(dok_DataWyst) = @rok AND dok_MagId = @idMag;";
                else
                    zapytanie = "SELECT ISNULL(MAX(dok_Nr),0) FROM dok__Dokument WHERE dok_Typ = 12 AND YEAR(dok_DataWyst) = @rok;";

                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();

                SqlCommand command = new SqlCommand(zapytanie, connection);
                command.CommandType = CommandType.Text;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                command.Parameters.Add("@rok", SqlDbType.Int).Value = rokWystawienia;
                // @idMag is bound in both cases. The all-warehouses text does not refer to it, and
                // SQL Server accepts a parameter that goes unused.
                command.Parameters.Add("@idMag", SqlDbType.Int).Value = idMagazynu;
                object kolejnyNr = command.ExecuteScalar();
                // -1 is returned only when the scalar is not a boxed int. Database errors
                // propagate rather than producing -1.
                if (kolejnyNr is int)
                    return (int)kolejnyNr + 1;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return -1;
        }

        public void F_aktualizujPersonelId(int idDokumentu, int idUzytkownika)
        {
            SqlConnection connection = null;

            try
            {
                // The query is looked up before the connection is opened, so a missing
                // UpdatePersonelId entry throws BrakZapytaniaException without opening a
                // connection. That exception and any SqlException reach the caller, and the
                // affected-row count is ignored.
                var zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("UpdatePersonelId");

                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();

                SqlCommand command = new SqlCommand(zapytanie.Tresc, connection);
                command.CommandType = zapytanie.TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                command.Parameters.Add("@dokumentId", SqlDbType.Int).Value = idDokumentu;
                command.Parameters.Add("@personelId", SqlDbType.Int).Value = idUzytkownika;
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

        public void F_powiazZDokumentem(int idDokumentu, int idPowiazanego, string nrPelnyPowiazanego, DateTime dataWystawieniaPowiazanego)
        {
            SqlConnection connection = null;

            try
            {
                // Stores the related document's id, full number and issue date on one document
                // through UpdatePowiazanyDokument. As in F_aktualizujPersonelId, nothing is caught
                // and the lookup runs before the connection opens.
                var zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("UpdatePowiazanyDokument");

                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();

                SqlCommand command = new SqlCommand(zapytanie.Tresc, connection);
                command.CommandType = zapytanie.TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                command.Parameters.Add("@dokumentId", SqlDbType.Int).Value = idDokumentu;
                command.Parameters.Add("@doDokId", SqlDbType.Int).Value = idPowiazanego;
                // The full number is sent as VarChar with no size set, so ADO.NET sizes the
                // parameter from the string it is given.
                command.Parameters.Add("@doDokNrPelny", SqlDbType.VarChar).Value = nrPelnyPowiazanego;
                command.Parameters.Add("@doDokDataWystawienia", SqlDbType.DateTime).Value = dataWystawieniaPowiazanego;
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

        public override SystemZewnetrzny RodzajSystemu
        {
            // Identifies this handler as SystemZewnetrzny.GT without touching the database.
            get { return SystemZewnetrzny.GT; }
        }

        public override bool CzyMoznaZablokowacMagazyn(int idMagazynu, Guid idSklepu)
        {
            // When the WylacznoscMagazynu setting is off the answer is true and no query runs.
            // Otherwise CzyIstniejeKolumnaPOSIdent is asked first, and without that column the
            // answer is also true. With it, the answer is true only when CzyMoznaZablokowacMagazyn
            // returns exactly the int 0 for this shop and warehouse. Exceptions propagate.
            if (!SyncDefinicja.ZwrocInstancje().WylacznoscMagazynu)
            {
                return true;
            }

            SqlConnection connection = null;
            SqlCommand command = null;
            Forest.Common.DB.ZapytanieSQL zapytanie = null;
            string nazwa = string.Empty;
            string wynikZapytania = string.Empty;
            object wynik = null;
            bool moznaZablokowacMagazyn = true;

            try
            {
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("CzyIstniejeKolumnaPOSIdent");
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                command = new SqlCommand(zapytanie.Tresc, connection);
                command.CommandType = zapytanie.TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                wynik = command.ExecuteScalar();
                // The column counts as present only when the scalar is a boxed int above zero;
                // null, DBNull or any other type counts as absent.
                if (wynik != null && wynik != DBNull.Value && wynik is int && (int)wynik > 0)
                {
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("CzyMoznaZablokowacMagazyn");
                    wynik = null;
                    // The first command is disposed before being replaced, and the finally
                    // disposes whichever command is current, so each is released once.
                    command.Dispose();
                    // The second command keeps the default CommandType Text and the default
                    // timeout, unlike the first one.
                    command = new SqlCommand(zapytanie.Tresc, connection);
                    command.Parameters.Add("@posIdent", SqlDbType.UniqueIdentifier).Value = idSklepu;
                    command.Parameters.Add("@magId", SqlDbType.Int).Value = idMagazynu;
                    wynik = command.ExecuteScalar();
                    // NULL, no row or a non-int value here all mean the warehouse cannot be
                    // locked.
                    moznaZablokowacMagazyn = (wynik != null && wynik != DBNull.Value && wynik is int && (int)wynik == 0);
                }
                return moznaZablokowacMagazyn;
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        public override Tuple<int?, string, string> PobierzIdPrzejetegoMagazynu(Guid idSklepu)
        {
            SqlConnection connection = null;
            SqlCommand command = null;
            Forest.Common.DB.ZapytanieSQL zapytanie = null;
            int? idArtykulu = null;
            string storeName = string.Empty;
            string lockingSystemName = string.Empty;
            string nazwa = string.Empty;
            object wynik = null;

            try
            {
                // Uses the same column check as CzyMoznaZablokowacMagazyn. Without the column, or
                // when no row matches the shop, the result is (null, empty, empty). Exceptions
                // propagate after the command and connection are released.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("CzyIstniejeKolumnaPOSIdent");
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                command = new SqlCommand(zapytanie.Tresc, connection);
                command.CommandType = zapytanie.TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                wynik = command.ExecuteScalar();
                if (wynik != null && wynik != DBNull.Value && wynik is int && (int)wynik > 0)
                {
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("ZnajdzIdZablokowanegoMagazynu");
                    wynik = null;
                    command.Dispose();
                    command = new SqlCommand(zapytanie.Tresc, connection);
                    command.Parameters.Add("@posIdent", SqlDbType.UniqueIdentifier).Value = idSklepu;
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Only the first row is read, by column position. Column 0 must be an
                            // int and columns 1 and 2 strings; NULLs become null and empty
                            // strings.
                            idArtykulu = reader.IsDBNull(0) ? (int?)null : reader.GetInt32(0);
                            storeName = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
                            lockingSystemName = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
                        }
                    }
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }

            return new Tuple<int?, string, string>(idArtykulu, storeName, lockingSystemName);
        }

        public override List<Obiekty.Promocja> F_pobierzDaneNowychPromocji(out Forest.Common.DB.Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;
            List<Promocja> listaPromocji;
            string nazwa = "PobierzNowePromocjeSysZewn";
            string zapytanie = string.Empty;

            SqlConnection connection = null;
            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                // Builds the promotion list in three passes on one connection. The translator
                // first creates the list, then fills in price-list names, and finally products and
                // contractors, each later step updating the list passed by ref. nazwa changes
                // before each step, so an error is reported under the query that failed, and the
                // list is discarded on any failure.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                var command = new SqlCommand(zapytanie, connection);
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania;
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader = command.ExecuteReader();
                listaPromocji = m_translator.F_przetlumaczNowePromocjeSysZewn(reader);
                // Each reader is closed before the next command, because a connection without
                // MultipleActiveResultSets allows only one open reader at a time.
                reader.Close();

                nazwa = "PobierzNazwyCennikowSysZewn";
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                // The follow-up commands keep the default text type and timeout instead of the
                // stored type and the shared timeout.
                var zespolZapytan = new SqlCommand(zapytanie, connection);
                reader = zespolZapytan.ExecuteReader();
                m_translator.F_przetlumaczNazwyCennikow(ref listaPromocji, reader);
                reader.Close();

                nazwa = "PobierzTwKhPromocjiSysZewn";
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                var zespolZapytan2 = new SqlCommand(zapytanie, connection);
                reader = zespolZapytan2.ExecuteReader();
                m_translator.F_przetlumaczTowaryiKontrahentowNowychPromocji(ref listaPromocji, reader);
                return listaPromocji;
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }
            }
            return null;
        }

        public override List<NumeracjaDokumentu> F_pobierzParametryNumeracji(out Wynik wynik)
        {
            var numeracja = new List<NumeracjaDokumentu>();
            string nazwa = "PobierzParametryNumeracji";
            string zapytanie = string.Empty;
            SqlConnection connection = null;
            SqlDataReader reader = null;

            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.Brak;

            try
            {
                connection = new SqlConnection(_settings.ConnectionString);
                connection.Open();
                // Reads one row per document type: column 0 is the type id, and columns 1 and 2
                // fill LamanePrzezMagazyn and LamanePrzezMiesiac. No CommandType or timeout is
                // set, so the stored text runs as plain SQL with the 30-second default.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc;
                SqlCommand command = new SqlCommand(zapytanie, connection);
                reader = command.ExecuteReader();

                while (reader.Read())
                {
                    NumeracjaDokumentu numer = new NumeracjaDokumentu();
                    int typeId = reader.GetInt32(0);
                    numer.LamanePrzezMagazyn = reader.GetBoolean(1);
                    numer.LamanePrzezMiesiac = reader.GetBoolean(2);
                    // przeliczenie typu dokumentu
                    // z wartosci u GT
                    // na wartosc w Stratiatusie
                    // uwaga - tu odpowiednie wartosci u GT ustawia sie przy tworzeniu typow dokumentow w bazie

                    numer.Magazynowy = !(typeId == 2 || typeId == 14);
                    // A row (9, true, false) gives TypEnum.PZ with Magazynowy true, and a row with
                    // type 2 gives FV with Magazynowy false. Types 14 and 35 both map to KF, but
                    // only 14 is non-warehouse. Ids 3 to 8 and any unlisted id keep whatever
                    // TypDokumentu the new object has, and are still added.
                    switch (typeId)
                    {
                        case 2: // FZ
                            numer.TypDokumentu = (int)NumeracjaDokumentu.TypEnum.FV;
                            break;
                        case 14: //FZRR
                            numer.TypDokumentu = (int)NumeracjaDokumentu.TypEnum.KF;
                            break;
                        case 9: // PZ
                            numer.TypDokumentu = (int)NumeracjaDokumentu.TypEnum.PZ;
                            break;
                        case 10: // PZa
                            numer.TypDokumentu = (int)NumeracjaDokumentu.TypEnum.PZa;
                            break;
                        case 11: // WZa
                            numer.TypDokumentu = (int)NumeracjaDokumentu.TypEnum.FV;
                            break;
                        case 12: // PW
                            numer.TypDokumentu = (int)NumeracjaDokumentu.TypEnum.PW;
                            break;
                        case 13: // RW
                            numer.TypDokumentu = (int)NumeracjaDokumentu.TypEnum.RW;
                            break;
                        case 35: // FZRR
                            numer.TypDokumentu = (int)NumeracjaDokumentu.TypEnum.KF;
                            break;
                        // podane u GT - nie wiadomo na co sa
                        case 3:
                        case 4:
                        case 5:
                        case 6: // Proformy
                        case 7:
                        case 8:
                            break;
                    }

                    numeracja.Add(numer);
                }
                // The reader is closed here and again in the finally. A second Close on a
                // SqlDataReader does nothing, so both paths end with it released.
                reader.Close();

                return numeracja;
            }
            catch (BrakZapytaniaException exception)
            {
                wynik = F_ustawDaneBledu(exception);
            }
            catch (SqlException sqlException)
            {
                wynik = F_ustawDaneBledu(sqlException, zapytanie);
            }
            catch (Exception ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwa);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
                if (connection != null)
                {
                    connection.Close();
                    connection.Dispose();
                }

            }
            return null;
        }
    }
}
