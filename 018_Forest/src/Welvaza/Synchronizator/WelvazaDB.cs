/*
 * Reads reference tables, stock levels, users, the main entity with its addresses, contractors,
 * products, barcodes and single values from the store database for synchronisation. Most methods
 * follow the same path: they set the out Wynik to BrakBledu, open their own SqlConnection from
 * settings.ConnectionString, look up the SQL text and command type by name in m_zapytaniaHandler,
 * run it, and hand the SqlDataReader to a matching m_translator method that builds the result. In
 * the methods that query the database, a missing query, a SqlException or any other exception is
 * turned into a Wynik by F_ustawDaneBledu, and the method returns null; F_pobierzDaneKas returns
 * its dictionary instead. Those methods close the connection in finally, so each translator has to
 * finish reading before the method returns, and no connection is shared between calls.
 */
using Forest.Common;
using Forest.Common.DB;
using Forest.Obiekty;
using Forest.Synchronizacja.Wspolne;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Forest.Synchronizator
{
    /// <summary>
    /// Klasa służąca do operacji związanych  bazą danych sklepu (Gestor).
    /// </summary>
    public partial class ForestDB
    {
        // ------------------------------------------------------------------
        #region Pobieranie danych z bazy

        #region Pobieranie tabel slownikowych gestora

        /// <summary>
        /// Metoda służąca do pobierania danych o grupach kontrahentów sklepu z bazy danych.
        /// </summary>
        /// <returns>Zwraca słownik zawierający obiekty klasy GrupaKontrahenta</returns>
        public Dictionary<int, GrupaKontrahenta> F_pobierzDaneGrupPd(out Wynik wynik)
        {
            // Wynik starts as BrakBledu and is replaced only in a catch block, so a non-null
            // dictionary means success; on failure the result is null and wynik carries the error.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // This key is how m_zapytaniaHandler finds the SQL, and it is also passed to
            // F_ustawDaneBledu on SqlException so the error names the query that failed.
            string nazwaZapytaniaSql = "grupyPd";
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                // Opening inside try means an unreachable server or bad connection string surfaces
                // as SqlException and is recorded under the query key instead of escaping to the
                // caller.
                conn.Open();
                // F_zwrocZapytanie is called twice for the same key, once for the text and once
                // for the command type; if the lookup throws BrakZapytaniaException, the first
                // catch records it without a query name.
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                // The timeout comes from the shared UstawieniaDodatkowe singleton, so this query
                // uses the configured limit rather than the SqlCommand default.
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();
                // The translator must read every row here, because the return value is computed
                // before the finally block closes the connection, after which the reader can no
                // longer be read.
                return m_translator.F_przetlumaczGrupyKh(reader1);
            }
            catch (BrakZapytaniaException ex2)
            {
                // The specific BrakZapytaniaException and SqlException catches must stay above the
                // general Exception catch, or C# rejects them as unreachable.
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                // Any other exception, including one thrown inside the translator, is recorded
                // with the fixed label "blad" instead of the query key.
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                // conn is still null if the SqlConnection constructor threw, so the guard keeps
                // finally from throwing a NullReferenceException of its own.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda służąca do pobierania danych o cechach towarów z gestora
        /// </summary>
        /// <returns>Zwraca słownik zawierający obiekty klasy CechaTowaru</returns>
        public Dictionary<int, CechaTowaru> F_pobierzDaneCechTw(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // Same pattern as F_pobierzDaneGrupPd; only the query key and the translator differ.
            string nazwaZapytaniaSql = "cechyTw";

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();
                // F_przetlumaczCechyTw consumes the reader and chooses the int keys of the
                // product-feature dictionary.
                return m_translator.F_przetlumaczCechyTw(reader1);
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda służąca do pobierania danych o cechach podmiotów z gestora
        /// </summary>
        /// <returns>Zwraca słownik zawierający obiekty klasy CechaKontrahenta</returns>
        public Dictionary<int, CechaKontrahenta> F_pobierzDaneCechyPd(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // Query key for contractor features; the rest of the method repeats the shared
            // pattern.
            string nazwaZapytaniaSql = "cechyPd";

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();
                // The contractor-feature dictionary is fully built by F_przetlumaczCechyKh before
                // finally closes the connection.
                return m_translator.F_przetlumaczCechyKh(reader1);
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda służąca do pobierania danych o kategoriach dokumentów z gestora
        /// </summary>
        /// <returns>Zwraca słownik zawierający obiekty klasy Kategoriadokumentu</returns>
        public Dictionary<int, KategoriaDokumentu> F_pobierzDaneKategorii(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // Query key for document categories; a failure returns null with the error in wynik.
            string nazwaZapytaniaSql = "kategorie";

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();
                // F_przetlumaczKategorie decides how rows map to KategoriaDokumentu and which id
                // becomes the key.
                return m_translator.F_przetlumaczKategorie(reader1);
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda służąca do pobierania danych o magazynach z gestora
        /// </summary>
        /// <returns>Zwraca słownik zawierający obiekty klasy Magazyn</returns>
        public Dictionary<int, Magazyn> F_pobierzDaneMagazynow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // Query key for warehouses; the resulting dictionary is what callers can pass, as a
            // list, to F_pobierzStanyMagazynoweZewn.
            string nazwaZapytaniaSql = "magazyny";

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();
                // F_przetlumaczMagazyny consumes the reader and returns the warehouses keyed by
                // int.
                return m_translator.F_przetlumaczMagazyny(reader1);
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda służąca do pobierania danych o kasach z gestora
        /// </summary>
        /// <returns>Zwraca słownik zawierający obiekty klasy Kasa</returns>
        public Dictionary<int, Kasa> F_pobierzDaneKas(out Wynik wynik)
        {
            // The dictionary is created before try and returned after finally, so this method
            // never returns null: on failure the caller gets whatever rows were added before the
            // exception, possibly none, and must check wynik.
            Dictionary<int, Kasa> kasy = new Dictionary<int, Kasa>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            SqlConnection conn = null;
            // com and reader1 are declared outside try so finally can release them in reverse
            // order of creation: reader, command, connection.
            SqlCommand com = null;
            SqlDataReader reader1 = null;
            // The key stays null until the connection is open, so a SqlException from Open is
            // reported to F_ustawDaneBledu with a null query name.
            string nazwaZapytaniaSql = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                nazwaZapytaniaSql = "listakas";
                // No CommandTimeout is assigned here, so this query runs with SqlCommand's default
                // timeout rather than UstawieniaDodatkowe.Instancja.CommandTimeout.
                com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                reader1 = com.ExecuteReader();
                // Rows are mapped by hand here instead of through m_translator, using the column
                // names Id, Nazwa, Symbol and Opis.
                while (reader1.Read())
                {
                    Kasa k = new Kasa();
                    // Direct cast: a DBNull or non-int Id throws InvalidCastException, which the
                    // general catch records, while rows read before it stay in kasy.
                    k.IdKasy = (int)reader1["Id"];
                    // Nullable text columns become string.Empty, so Nazwa, Symbol and Opis of a
                    // returned Kasa are never null.
                    k.Nazwa = reader1["Nazwa"] != DBNull.Value ? reader1["Nazwa"].ToString() : string.Empty;
                    k.Symbol = reader1["Symbol"] != DBNull.Value ? reader1["Symbol"].ToString() : string.Empty;
                    k.Opis = reader1["Opis"] != DBNull.Value ? reader1["Opis"].ToString() : string.Empty;

                    // Add throws ArgumentException on a repeated Id, which stops reading; for ids
                    // 1, 2, 2 the general catch records the error and kasy keeps keys 1 and 2.
                    kasy.Add(k.IdKasy, k);
                }
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
            }
            finally
            {
                // Each resource is checked separately because the exception may have occurred
                // before any of them was created.
                if (reader1 != null)
                {
                    reader1.Close();
                    reader1.Dispose();
                }
                if (com != null)
                {
                    com.Dispose();
                }
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            // Reached after a catch as well, since no catch block returns.
            return kasy;
        }

        #endregion

        #region Pobieranie innych tabel gestora

        /// <summary>
        /// Metoda służąca do pobierania danych o poziomach cen z bazy Gestora
        /// </summary>
        /// <returns>Zwraca słownik zawierający obiekty klasy PoziomCen</returns>
        public Dictionary<string, PoziomCen> F_pobierzDanePoziomowCen(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // Query key for price levels; unlike the other reference tables, the result is keyed
            // by string, with keys chosen by F_przetlumaczPoziomyCen.
            string nazwaZapytaniaSql = "poziomycengt";

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();
                // The translator reads all rows before finally closes the connection.
                return m_translator.F_przetlumaczPoziomyCen(reader1);
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda służąca do pobierania danych o stanach magazynowych z bazy GESTORa
        /// </summary>
        /// <returns>Zwraca pusty słownik stanów</returns>
        public Dictionary<int, int> F_pobierzDaneStanow(out Wynik wynik)
        {
            // No database is queried: the method always returns a new empty dictionary with a
            // success wynik, so callers get zero stock entries.
            Dictionary<int, int> stany = new Dictionary<int, int>();
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            return stany;
        }

        public List<Tuple<int, int, decimal>> F_pobierzStanyMagazynoweZewn(List<Magazyn> magazyny, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            string nazwaZapytaniaSql = "PobierzStanTowaru";

            SqlConnection conn = null;

            try
            {
                // The list is created inside try, so any failure discards tuples already collected
                // from earlier warehouses; with three warehouses, an error on the third loses the
                // first two results too.
                List<Tuple<int, int, decimal>> stany = new List<Tuple<int, int, decimal>>();
                foreach (Magazyn mag in magazyny)
                {
                    // A new connection is opened for each warehouse, and the previous one is
                    // closed first, so at most one is open; the last one is closed in finally.
                    if (conn != null)
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                    conn = new SqlConnection(settings.ConnectionString);
                    conn.Open();
                    SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                    com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                    com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                    // AddWithValue infers the SQL type from mag.Id; the stored query has to use a
                    // parameter named @idMag.
                    com.Parameters.AddWithValue("@idMag", mag.Id);
                    SqlDataReader reader1 = com.ExecuteReader();
                    // The translator output is enumerated into stany within this iteration, before
                    // the next pass closes the connection the reader depends on.
                    foreach (var stan in m_translator.F_przetlumaczStanyMagazynoweZewn(reader1))
                    {
                        stany.Add(stan);
                    }
                }
                // Tuples appear in warehouse order, followed by the translator's row order within
                // each warehouse.
                return stany;
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "błąd");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        #endregion

        #region Pobieranie danych uzytkownikow z systemu handlowego

        /// <summary>
        /// Metoda służąca do pobierania danych o pracownikach z systemu Handlowego
        /// </summary>
        /// <returns>Zwraca słownik zawierający obiekty klasy Uzytkownik</returns>
        public Dictionary<int, Uzytkownik> F_pobierzDaneUzytkownikow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // The first query builds the users; a second query on the same open connection then
            // attaches their permissions.
            string nazwaZapytaniaSql = "Uzytkownicy";

            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();
                // The user dictionary is keyed by the user id that the permission rows refer to
                // through UzytkownikId.
                Dictionary<int, Uzytkownik> uzytkownicy = m_translator.F_przetlumaczUzytkownikow(reader1, 0);

                // The permission query runs only when at least one user was read; a null or empty
                // result is returned as it is, without a second query.
                if (uzytkownicy != null && uzytkownicy.Count > 0)
                {
                    // After this reassignment, a SqlException is reported under
                    // uzytkownicyUprawnienia instead of Uzytkownicy.
                    nazwaZapytaniaSql = "uzytkownicyUprawnienia";
                    com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                    com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                    com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                    reader1 = com.ExecuteReader();

                    // Each row pairs one user with one permission id, so a user with three
                    // permissions appears in three rows.
                    while (reader1.Read())
                    {
                        int idUzytkownika = (int)reader1["UzytkownikId"];
                        int id = (int)reader1["UprawnienieId"];

                        // Permission ids missing from SLOWNIK_UPRAWNIEN are skipped without error;
                        // known ids add the mapped entry to that user's UprawnieniaSystemHandlowy
                        // collection.
                        if (UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN.ContainsKey(id))
                        {
                            // The indexer throws KeyNotFoundException when a permission row names
                            // a user absent from the first query; the general catch then makes the
                            // whole result null.
                            uzytkownicy[idUzytkownika].Uprawnienia.UprawnieniaSystemHandlowy.Add(UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN[id]);
                        }
                    }

                    reader1.Close();
                    reader1.Dispose();
                }
                // The permissions reader has been closed by now, and finally closes the connection
                // after this value is returned.
                return uzytkownicy;
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        #endregion

        #region Pobieranie danych podmiotu

        /// <summary>
        /// Metoda służąca do pobierania danych o gestorze z bazy GESTORa
        /// </summary>
        /// <returns>Zwraca obiekt klasy Podmiot</returns>
        public Podmiot F_pobierzDanePodmiotuGlownego(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // Query key for the main entity; the result is a single Podmiot rather than a
            // dictionary.
            string nazwaZapytaniaSql = "PodmiotGlowny";

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();
                // F_przetlumaczPodmiotGlowny decides what is returned when the query yields zero
                // or several rows.
                return m_translator.F_przetlumaczPodmiotGlowny(reader1);
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda służąca do pobierania danych o adresie z bazy GESTORa
        /// </summary>
        /// <returns>Zwraca obiekt klasy Adres</returns>
        public Adres F_pobierzDaneAdresu(int typ, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            string nazwaZapytaniaSql;
            // typ 0 selects adresCentrali; 1 and every other value select adresSklepu, so typ 7
            // reads the shop address and an unexpected typ never fails.
            switch (typ)
            {
                case (0):
                    {
                        nazwaZapytaniaSql = "adresCentrali";
                        break;
                    }
                case (1):
                    {
                        nazwaZapytaniaSql = "adresSklepu";
                        break;
                    }
                default:
                    {
                        nazwaZapytaniaSql = "adresSklepu";
                        break;
                    }
            }
            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();
                // The address object is built from the reader before finally closes the
                // connection.
                return m_translator.F_przetlumaczAdres(reader1);
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        #endregion

        #region Pobieranie kontrahentów

        /// <summary>
        /// Pobiera podmioty z bazy danych na podstawie wybranego zapytania SQL
        /// </summary>
        /// <param name="nazwaZapytaniaSql">Zapytanie podmiotów stałe, wszystkie lub niestałe</param>
        /// <param name="typKlucza">Enum TypKlucza. Określa jakie id jest używane do komucikacji z bG</param>
        /// <returns>Zwraca słownik podmiotów z kluczem IdBG</returns>
        public Dictionary<int, Podmiot> F_pobierzDanePodmiotow(string nazwaZapytaniaSql, KluczEnum typKlucza, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // Holds the SQL text rather than the key, so a SqlException records the text itself;
            // it stays empty if the failure happens before the lookup, for example in conn.Open.
            string zapytanie = string.Empty;

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                // The caller chooses the query by key, so one method serves every contractor
                // selection stored in the handler.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;
                SqlCommand com = new SqlCommand(zapytanie, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();

                // typKlucza is forwarded to the translator, which decides which identifier becomes
                // the dictionary key.
                Dictionary<int, Podmiot> podmioty = m_translator.F_przetlumaczPodmioty(reader1, typKlucza);

                return podmioty;
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);
                return null;
            }
            catch (Exception ex1)
            {
                // Non-SQL failures are recorded under the caller-supplied key instead of the fixed
                // "blad" label.
                wynik = F_ustawDaneBledu(ex1, nazwaZapytaniaSql);
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        #endregion

        #region Pobieranie towarów

        /// <summary>
        /// Metoda służąca do pobierania danych o towarach z bazy Gestora
        /// </summary>
        /// <returns>Zwraca słownik zawierający obiekty klasy Towar</returns>
        public Dictionary<int, Towar> F_pobierzDaneTowarow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // Query key for the full product list.
            string nazwaZapytaniaSql = "towary";

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // The using block disposes the reader right after the translator returns, before
                // finally closes the connection; the dictionary is already built by then.
                using (SqlDataReader reader1 = com.ExecuteReader())
                {
                    return m_translator.F_przetlumaczTowary(reader1);
                }
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Works like F_pobierzDaneTowarow but runs the query stored under "towary Zmiany" and
        /// builds TowarInfo objects; the key must match the stored name exactly, including the
        /// space.
        /// </summary>
        public Dictionary<int, TowarInfo> F_pobierzIdTowarowSynchro(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            string nazwaZapytaniaSql = "towary Zmiany";

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                using (SqlDataReader reader1 = com.ExecuteReader())
                {
                    // The reader is disposed by using and the connection by finally, in that
                    // order.
                    return m_translator.F_przetlumaczTowaryInfo(reader1);
                }
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        #endregion

        #region Pobieranie kodów kreskowych towarów

        /// <summary>
        /// Metoda służąca do pobierania Kodów kreskowych z bazy GESTORa
        /// </summary>
        /// <returns>Zwraca listę z obiektami w formie - Tuple: kod kreskowy(string), id towaru(int) i wartość(decimal)</returns>
        public List<Tuple<string, int, decimal>> F_pobierzDaneKodow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            // Query key for barcodes.
            string nazwaZapytaniaSql = "kodyKresk";

            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                SqlCommand com = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();

                // The result is a list rather than a dictionary, so no key uniqueness is enforced
                // here; 138 is passed to the translator unchanged.
                return m_translator.F_przetlumaczKodyTw(reader1, 138);
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, nazwaZapytaniaSql);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, "blad");
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs any named query and returns the int ids F_przetlumaczId reads from it; like
        /// F_pobierzDanePodmiotow, it records the SQL text on SqlException and the key on other
        /// failures.
        /// </summary>
        public List<int> F_pobierzId(string nazwaZapytaniaSql, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            string zapytanie = string.Empty;

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                // zapytanie is assigned only after the connection opens, so an Open failure is
                // recorded with an empty text.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;
                SqlCommand com = new SqlCommand(zapytanie, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                SqlDataReader reader1 = com.ExecuteReader();

                return m_translator.F_przetlumaczId(reader1);
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, nazwaZapytaniaSql);
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        public string F_pobierzRozszerzenieDok(string nazwaZapytaniaSql, int dokTyp, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            string zapytanie = string.Empty;

            SqlConnection conn = null;
            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;
                SqlCommand com = new SqlCommand(zapytanie, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                com.Parameters.Clear();
                // The stored query has to use a parameter named @dokTyp; AddWithValue infers its
                // SQL type from the int.
                com.Parameters.AddWithValue("@dokTyp", dokTyp);
                SqlDataReader reader1 = com.ExecuteReader();

                return m_translator.F_przetlumaczString(reader1);
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, nazwaZapytaniaSql);
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        public int? F_zwrocIdCennikaPoziomuCeny(string NazwaGT, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            string nazwaZapytaniaSql = "IdCennikaPoziomuCeny";
            SqlConnection conn = null;
            string zapytanie = string.Empty;

            try
            {
                conn = new SqlConnection(settings.ConnectionString);
                conn.Open();
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).Tresc;
                SqlCommand com = new SqlCommand(zapytanie, conn);
                com.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytaniaSql).TypZapytania;
                com.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                com.Parameters.Clear();
                com.Parameters.AddWithValue("@poleGt", NazwaGT);
                SqlDataReader reader1 = com.ExecuteReader();
                // Only the first row is used and the result of Read is not checked; with no rows,
                // the indexer below throws InvalidOperationException, which the general catch
                // records before returning null.
                reader1.Read();
                int id;
                int? retValue = null;
                // Parsing the text form accepts any column type: an int 12 gives "12" and returns
                // 12, while DBNull gives an empty string, fails to parse and leaves null.
                if (int.TryParse(reader1["Id"].ToString(), out id))
                    retValue = id;
                // The reader is closed before returning, and finally then closes the connection.
                reader1.Close();
                reader1.Dispose();
                return retValue;
            }
            catch (BrakZapytaniaException ex2)
            {
                wynik = F_ustawDaneBledu(ex2);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);
                return null;
            }
            catch (Exception ex1)
            {
                wynik = F_ustawDaneBledu(ex1, nazwaZapytaniaSql);
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Takes the main warehouse id from the sync definition, not from the database; there is no
        /// try block, so a null definicja throws NullReferenceException to the caller, while a null
        /// Magazyn returns null with a success wynik.
        /// </summary>
        public int? F_zwrocIdMagazynuGlownego(SyncDefinicja definicja, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            if (definicja.Magazyn != null)
                return definicja.Magazyn.Id;
            else
                return null;
        }

        #endregion

        #endregion
    }
}
