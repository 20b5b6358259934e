/*
 * Loads a set of named SQL commands from the database, then uses them to log users in, read user
 * records with their permissions, and save changes to a user. PobierzZapytaniaSql fills
 * m_zapytaniaHandler from the v_ZapytaniaSql view. Every other method looks up its command text
 * and CommandType there by name, so that load must happen first. Of these methods, only the id
 * overload of ZwrocDaneUzytkownika starts the load itself. Each public method opens its own
 * SqlConnection from m_baza.ConnectionString and closes it in finally. Failures are rethrown
 * through TlumaczWyjatek with the name of the command in use, or as a DBException in the loading
 * method.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Forest.Common.DB;
using System.Windows.Forms;
using System.Data.SqlClient;
using Forest.Common;
using Forest.Common.XML;
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Urzadzenia;
using System.Net;
using System.IO;
using Forest.Synchronizacja.Wspolne;
using Forest.Licencje;
using Forest.Obiekty;
using static Forest.Obiekty.Dokument;
using Forest.Wydruki.BazaDanych;
using System.Data;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        #region Funkcje pomocnicze

        /// <summary>
        /// Pobiera zestaw poleceń SQL z bazy danych.
        /// </summary>
        private void PobierzZapytaniaSql()
        {
            // Clearing the field first makes the null check below always true, so every call
            // rebuilds the whole command set instead of reusing an earlier one.
            m_zapytaniaHandler = null;
            if (m_zapytaniaHandler == null)
            {
                string zapytanie = string.Empty;
                SqlConnection con = null;
                try
                {
                    // If this constructor throws, con stays null, and the catch below reports the
                    // failure as a login-type DBException.
                    con = new SqlConnection(m_baza.ConnectionString);
                    con.Open();
                    zapytanie = "SELECT * FROM v_ZapytaniaSql";
                    SqlCommand cmd = new SqlCommand(zapytanie, con);
                    cmd.CommandType = CommandType.Text;

                    m_zapytaniaHandler = new ZapytaniaHandler();
                    string nazwa;
                    string tresc;
                    int typ;
                    CommandType typZapytania = CommandType.Text;

                    SqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {

                        // Names are stored lowercased, which is why code in this class that probes
                        // m_zapytaniaSql directly lowers its key first.
                        nazwa = reader["nazwa"].ToString().ToLower();
                        // Each loaded command name is also written to the console.
                        Console.WriteLine(nazwa);
                        tresc = reader["tresc"].ToString();
                        // int.Parse throws on an empty or non-numeric typ, which ends the whole
                        // load through the outer catch.
                        typ = int.Parse(reader["typ"].ToString());
                        // Type codes map 1 to Text, 2 to StoredProcedure and 3 to TableDirect. Any
                        // other value sets the partly built handler back to null and aborts the
                        // load, so no command set remains available.
                        switch (typ)
                        {
                            case 1:
                                typZapytania = CommandType.Text;
                                break;
                            case 2:
                                typZapytania = CommandType.StoredProcedure;
                                break;
                            case 3:
                                typZapytania = CommandType.TableDirect;
                                break;
                            default:
                                m_zapytaniaHandler = null;
                                throw new Exception("Nieznany typ zapytania.");
                        }
                        ZapytanieSQL zapytanieSql = new ZapytanieSQL();
                        zapytanieSql.Nazwa = nazwa;
                        zapytanieSql.Tresc = tresc;
                        zapytanieSql.TypZapytania = typZapytania;

                        // Each row becomes one named entry, later resolved by lookups such as
                        // F_zwrocZapytanie("daneuzytkownika").
                        m_zapytaniaHandler.F_dodajZapytanie(nazwa, zapytanieSql);
                    }
                    // The reader is closed before the station commands below because they run on
                    // the same connection, which by default can't run another command while a
                    // reader is open.
                    reader.Close();
                    reader.Dispose();


                    #region Testowe dodanie stanowisk na nie moim sklepie. Oczywiście musi być -1 id sklepu

                    // The host name resolved from localhost identifies this machine, both in the
                    // station lookup and in the names of the inserted stations.
                    string nazwaSieciowa = Dns.GetHostEntry("localhost").HostName;
                    StanowiskoUstawienia sZarzadzania = null;
                    try
                    {
                        // Sprawdzenie istnienia stanowiska zarządzania
                        sZarzadzania = FabrykaDaoWydrukow.StanowiskoDAO.ZwrocStanowiskoZarzadzaniaPoNazwieSieciowej(nazwaSieciowa);
                    }
                    catch (Exception e)
                    {
                        // When the lookup throws, the database version with its dots removed is
                        // compared as a number. For example, "1.02.5" becomes 1025, which is below
                        // 1030, so the method returns quietly with the command set already loaded.
                        // At 1030 or above, the error goes on to the outer catch.
                        if (int.Parse(ZwrocWersjeBazy().Replace(".", "")) < 1030)
                            return;
                        else
                            throw e;
                    }
                    // Both inserts run only when no management station exists for this host name,
                    // so a later call finds the station and adds nothing.
                    if (sZarzadzania == null) // Dodanie stanowisk zarządzania i sprzedaży w wypadku braku istnienia stanowiska zarządzania.
                    {
                        try
                        {
                            #region Dodanie stanowisk
                            // One command is reused for both inserts; only the parameter values
                            // change between the two executions.
                            SqlCommand cmd_pomocnicze = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie("wstawstanowisko").Tresc, con);
                            cmd_pomocnicze.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("wstawstanowisko").TypZapytania;
                            cmd_pomocnicze.Parameters.Add("@nazwa", System.Data.SqlDbType.NVarChar, 255).Value = @"Stanowisko zarządzania sklepem: " + nazwaSieciowa;
                            cmd_pomocnicze.Parameters.Add("@nazwaSieciowa", System.Data.SqlDbType.NVarChar, 255).Value = nazwaSieciowa;
                            // The first row is the management station: @pos is true,
                            // @stanowiskoPOS is false and @id is -1.
                            cmd_pomocnicze.Parameters.Add("@pos", System.Data.SqlDbType.Bit).Value = true;
                            cmd_pomocnicze.Parameters.Add("@stanowiskoPOS", System.Data.SqlDbType.Bit).Value = false;
                            cmd_pomocnicze.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = -1;
                            cmd_pomocnicze.ExecuteNonQuery();

                            // The second row is the sales station. It differs from the first in
                            // its name prefix and in @stanowiskoPOS being true.
                            cmd_pomocnicze.Parameters["@nazwa"].Value = @"Stanowisko sprzedaży: " + nazwaSieciowa;
                            cmd_pomocnicze.Parameters["@nazwaSieciowa"].Value = nazwaSieciowa;
                            cmd_pomocnicze.Parameters["@pos"].Value = true;
                            cmd_pomocnicze.Parameters["@stanowiskoPOS"].Value = true;
                            cmd_pomocnicze.Parameters["@id"].Value = -1;
                            cmd_pomocnicze.ExecuteNonQuery();
                            #endregion
                        }
                        catch (SqlException ex)
                        {
                            // The SqlException is always logged. One whose message contains
                            // "50004" is then swallowed and the load counts as successful; any
                            // other is rethrown to the outer catch.
                            log.Error("Dodawanie stanowisk testowych", ex);
                            if (!ex.Message.Contains("50004"))
                                throw ex;
                        }
                    }
                    #endregion

                }

                #region -> Obsługa wyjątków

                catch (Exception ex)
                {
                    log.Error("PobierzZapytaniaSql", ex);
                    // con is null only if creating the connection failed, and that case becomes a
                    // login-type DBException carrying the view query. Any failure after that
                    // becomes a DBException with the message only.
                    if (con == null)
                    {
                        throw new DBException(ex.Message, "SELECT * FROM v_ZapytaniaSql", Forest.Common.DBException.TypBleduEnum.Logowanie);
                    }
                    throw new DBException(ex.Message);

                }
                #endregion

                #region -> blok finally
                finally
                {
                    // The connection is closed on every exit, including the early return after a
                    // failed station lookup.
                    if (con != null)
                    {
                        con.Close();
                        con.Dispose();
                    }

                }
                #endregion
            }
        }

        /// <summary>
        /// Zwraca informację, czy można zalogować się do systemu POS.
        /// </summary>
        /// <param name="id">Id użytkownika</param>
        /// <param name="haslo">Hasło</param>
        /// <returns>Wynika logowania</returns>
        public bool Loguj(int id, string haslo)
        {
            SqlConnection con = null;
            string zapytanie = null;
            try
            {
                con = new SqlConnection(m_baza.ConnectionString);
                con.Open();
                // The command czypoprawnedanelogowania must be in the loaded set. An unloaded
                // handler or a missing name ends in an exception that is translated below.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("czypoprawnedanelogowania").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("czypoprawnedanelogowania").TypZapytania;
                cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                // The password is never sent as typed: Szyfrator.F_zwrocSkrotMD5 converts it
                // first, so the command compares against the converted value.
                cmd.Parameters.Add("@haslo", SqlDbType.NVarChar, 30).Value = Szyfrator.F_zwrocSkrotMD5(haslo);
                cmd.Parameters.Add("@wynik", System.Data.SqlDbType.Int);
                // @wynik is filled by the command as an output parameter and is read only after
                // ExecuteNonQuery returns.
                cmd.Parameters["@wynik"].Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();
                // Zero means the login is rejected and any other integer means it is accepted. A
                // DBNull output makes the cast throw, which leads to the catch rather than to a
                // false result.
                if ((int)cmd.Parameters["@wynik"].Value == 0)
                {
                    return false;
                }

                return true;

            }

            #region -> Obsługa wyjątków

            catch (Exception ex)
            {
                // Errors are never reported as a false result; they are rethrown with the user id
                // and the command text in use.
                throw TlumaczWyjatek("Błąd przy logowaniu uzytkownika o Id=" + id, ex, zapytanie);
            }
            #endregion

            #region -> blok finally
            finally
            {
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
            #endregion
        }

        /// <summary>
        /// Zwraca string z obiektu object, jeżeli wartość jest równa Dbnull zwracany jest pusty string.
        /// </summary>
        /// <param name="o">Obiekt wartości</param>
        /// <returns></returns>
        private string GetString(object o)
        {
            // A null reference and a database NULL both give an empty string, so callers need no
            // separate DBNull check. For example, DBNull.Value gives "" and 5 gives "5".
            if (o == null || o == DBNull.Value)
                return string.Empty;
            return o.ToString();
        }

        /// <summary>
        /// Pobiera informacje na temat wersji SQL serwera.
        /// </summary>
        /// <returns>Opis wersji serwera SQL</returns>
        public string ZwrocNumerWersjiSerweraSql()
        {
            SqlConnection con = null;
            string zapytanie = null;
            try
            {
                con = new SqlConnection(m_baza.ConnectionString);
                con.Open();
                zapytanie = "NumerWersjiSerweraSql";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                // ExecuteScalar returns the first column of the first row. If the command returns
                // no rows, o is null and ToString throws, and that exception is translated below.
                object o = cmd.ExecuteScalar();
                return o.ToString();

            }

            #region -> Obsługa wyjątków

            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu numeru wersji serwera SQL", ex, zapytanie);
            }
            #endregion

            #region -> blok finally
            finally
            {
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
            #endregion
        }

        /// <summary>
        /// Zwraca listę użytkowników.
        /// </summary>
        /// <param name="tylkoBezSesji">Zwraca użytkowników bez kasjerów</param>
        /// <returns>List użytkowników</returns>
        public List<Uzytkownik> ZwrocListeUzytkownikow(bool tylkoBezSesji)
        {
            // Builds the list in three passes on one connection: the base user rows, then two
            // permission commands per user, then one bulk read of trading-system permissions
            // handed out by user id.
            SqlConnection con = null;
            string zapytanie = null;
            try
            {
                con = new SqlConnection(m_baza.ConnectionString);

                con.Open();
                // tylkoBezSesji chooses between two differently filtered commands. Both must
                // return every column read below.
                zapytanie = tylkoBezSesji ? "listauzytkownikowbezsesji" : "listawszystkichuzytkownikow";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                SqlDataReader reader = cmd.ExecuteReader();
                List<Uzytkownik> l_uzytkownicy = new List<Uzytkownik>();

                while (reader.Read())
                {
                    Uzytkownik u = new Uzytkownik();
                    // The direct casts need non-null Id, Status, SesjaLogBilans, SesjaWylogBilans,
                    // DokumentyMaks, RabatMax, DomyslnyUproszczony and Usuniety. A NULL in any of
                    // them throws and aborts the whole list.
                    u.Id = (int)reader["Id"];
                    u.Login = reader["Login"].ToString();
                    u.Kod = reader["Kod"].ToString();
                    u.Haslo = reader["Haslo"].ToString();
                    u.HasloZewnetrzne = reader["HasloZewn"].ToString();
                    u.Identyfikator = reader["Indentyfikator"].ToString();
                    // Photo bytes are turned into a Bitmap through a MemoryStream, and a NULL
                    // column gives no photo. Bytes that aren't a valid image make the Bitmap
                    // constructor throw, which aborts the whole list.
                    u.Zdjecie = reader["Zdjecie"] != DBNull.Value ? new System.Drawing.Bitmap(new System.IO.MemoryStream((byte[])reader["Zdjecie"])) : null;
                    u.Imie = reader["Imie"].ToString();
                    u.Nazwisko = reader["Nazwisko"].ToString();
                    u.Status = (bool)reader["Status"];
                    u.Pin = reader["Pin"].ToString();
                    u.NazwaSieciowa = reader["NazwaSieciowa"].ToString();
                    u.PokazujBilansPrzyOtwarciu = (bool)reader["SesjaLogBilans"];
                    u.PokazujBilansPrzyZamknieciu = (bool)reader["SesjaWylogBilans"];
                    u.MaksymalnaIloscDokumentow = (int)reader["DokumentyMaks"];
                    // The discount limit is rounded to two decimals; for example, 15.678 becomes
                    // 15.68.
                    u.RabatMaksymalnyProcent = Math.Round((decimal)reader["RabatMax"], 2);
                    // CenaMax is read only when SprawdzWersjeBazyDanych("2.00.0") is true.
                    // Otherwise CenaMaksymalnyProcent keeps its default.
                    if (SprawdzWersjeBazyDanych("2.00.0"))
                        u.CenaMaksymalnyProcent = Math.Round((decimal)reader["CenaMax"], 2);
                    // A non-null value is cast straight to TypDokumentuSprzedazyEnum, so any
                    // stored integer is accepted even without a matching member.
                    if (reader["DokumentDomyslny"] != System.DBNull.Value)
                        u.DokumentDomyslny = (Dokument.TypDokumentuSprzedazyEnum)reader["DokumentDomyslny"];
                    else
                        u.DokumentDomyslny = null;
                    bool dDomyslny = (bool)reader["DomyslnyUproszczony"];
                    u.DomyslnyUproszczony = dDomyslny;
                    // A Rola object is created only when RolaId is set, and its name comes from
                    // RolaNazwa in the same row.
                    int? rolaid = reader["RolaId"] != System.DBNull.Value ? (int?)reader["RolaId"] : null;
                    if (rolaid != null)
                    {
                        u.Rola = new Rola();
                        u.Rola.Id = rolaid.Value;
                        u.Rola.Nazwa = reader["RolaNazwa"].ToString();
                    }
                    // The default till is built the same way from IdKasy, with a missing name or
                    // symbol replaced by an empty string.
                    object idKasy = reader["IdKasy"];
                    if (idKasy != System.DBNull.Value)
                    {
                        u.DomyslnaKasa = new Kasa();
                        u.DomyslnaKasa.IdKasy = (int)idKasy;
                        u.DomyslnaKasa.Nazwa = reader["NazwaKasy"] != System.DBNull.Value ? reader["NazwaKasy"].ToString() : String.Empty;
                        u.DomyslnaKasa.Symbol = reader["SymbolKasy"] != System.DBNull.Value ? reader["SymbolKasy"].ToString() : String.Empty;
                    }
                    else
                        u.DomyslnaKasa = null;

                    u.Usuniety = (bool)reader["Usuniety"];
                    l_uzytkownicy.Add(u);
                }
                reader.Close();
                reader.Dispose();

                // This loop runs two more commands for each user, so round trips grow with the
                // list; for example, 10 users mean 20 extra commands.
                foreach (Uzytkownik u in l_uzytkownicy)
                {
                    zapytanie = "uprawzroliuzytkownika";
                    cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con);
                    cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                    cmd.Parameters.Add("@uzytkownikId", System.Data.SqlDbType.Int).Value = u.Id;
                    cmd.Prepare();

                    reader = cmd.ExecuteReader();
                    // Both lists are replaced, not appended to. Rows with Wlaczone equal to 1 go
                    // to the role list and all others to the removed list, each built from column
                    // 0 as id and column 1 as name.
                    u.Uprawnienia.UprawnieniaRola = new List<Uprawnienie>();
                    u.Uprawnienia.UprawnieniaOdjete = new List<Uprawnienie>();
                    while (reader.Read())
                    {
                        // Wlaczone is cast to int, so the column must come back as a non-null int.
                        if ((int)reader["Wlaczone"] == 1)
                            u.Uprawnienia.UprawnieniaRola.Add(new Uprawnienie(reader.GetInt32(0), reader.GetString(1), null));
                        else
                            u.Uprawnienia.UprawnieniaOdjete.Add(new Uprawnienie(reader.GetInt32(0), reader.GetString(1), null));
                    }
                    reader.Close();
                    reader.Dispose();

                    zapytanie = "dodatkoweuprawuzytkownika";
                    cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con);
                    cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                    cmd.Parameters.Add("@uzytkownikId", System.Data.SqlDbType.Int).Value = u.Id;
                    cmd.Prepare();

                    reader = cmd.ExecuteReader();
                    // Extra permissions granted to the user come from a separate command with the
                    // same id-and-name column layout.
                    u.Uprawnienia.UprawnieniaDodane = new List<Uprawnienie>();
                    while (reader.Read())
                    {
                        u.Uprawnienia.UprawnieniaDodane.Add(new Uprawnienie(reader.GetInt32(0), reader.GetString(1), null));
                    }
                    reader.Close();
                    reader.Dispose();
                }

                #region Pobranie informacji na temat nowych uprawnień

                Dictionary<int, List<UprawnienieSystemHandlowy>> uzytkownikSlownik = new Dictionary<int, List<UprawnienieSystemHandlowy>>();

                // l_uzytkownicy is never null here; the count check only skips the bulk query when
                // the list is empty.
                if (l_uzytkownicy != null && l_uzytkownicy.Count > 0)
                {
                    zapytanie = "uzytkownicyUprawnienia";
                    // One command returns user and permission pairs for all users, using the
                    // configured CommandTimeout. The rows are grouped by user id instead of being
                    // queried per user.
                    reader = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania, CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout }.ExecuteReader();
                    while (reader.Read())
                    {
                        int uzytkownikId = (int)reader["UzytkownikId"];
                        int uprawnienieId = (int)reader["UprawnienieId"];

                        // A user gets a dictionary entry the first time their id appears, even if
                        // none of their permission ids is known, so they end up with an empty
                        // list.
                        if (!uzytkownikSlownik.ContainsKey(uzytkownikId))
                        {
                            uzytkownikSlownik[uzytkownikId] = new List<UprawnienieSystemHandlowy>();
                        }

                        // Ids missing from SLOWNIK_UPRAWNIEN are dropped. For example, rows (7, 3)
                        // and (7, 99) with only 3 known give user 7 a one-item list.
                        if (UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN.ContainsKey(uprawnienieId))
                        {
                            uzytkownikSlownik[uzytkownikId].Add(UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN[uprawnienieId]);
                        }
                    }
                    reader.Close();
                    reader.Dispose();
                }

                foreach (Uzytkownik u in l_uzytkownicy)
                {
                    // Users with no rows get a new empty list, so UprawnieniaSystemHandlowy is
                    // never null after this loop.
                    u.Uprawnienia.UprawnieniaSystemHandlowy = uzytkownikSlownik.ContainsKey(u.Id) ? uzytkownikSlownik[u.Id] : new List<UprawnienieSystemHandlowy>();
                }
                #endregion

                // This call is reached only after all three passes succeed. It receives the
                // connection string from BazaDanych, the Uzytkownik type, a version id and the
                // property name CenaMaksymalnyProcent.
                AbstrakcyjnyManagerLicencji.UstawBlokadeLicencji(BazaDanych.ConnectionString, typeof(Uzytkownik), NumerWersji.Id_Wersja_1_10, new[] { "CenaMaksymalnyProcent" });

                return l_uzytkownicy;
            }

            #region ->Obsługa wyjątków
            catch (Exception ex)
            {
                // A failure in any pass discards the partial list, and the name of the command in
                // use at that moment goes into the translated exception.
                throw TlumaczWyjatek("Błąd przy pobieraniu listy użytkowników", ex, zapytanie);
            }
            #endregion

            #region Blok finnaly
            finally
            {
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
            #endregion
        }

        /// <summary>
        /// Zwraca listę użytkowników.
        /// </summary>        
        /// <returns>List użytkowników</returns>
        public List<Uzytkownik> ZwrocListeUzytkownikowUproszczona()
        {
            // Reads only the identity, login, password, photo, status, PIN and network fields from
            // listawszystkichuzytkownikow. Role, limits, default document, default till and
            // permissions are left unassigned.
            SqlConnection con = null;
            string zapytanie = null;
            // The reader is declared outside the try so that finally can close it both on the
            // normal return and after an exception.
            SqlDataReader reader = null;
            try
            {
                con = new SqlConnection(m_baza.ConnectionString);
                con.Open();
                zapytanie = "listawszystkichuzytkownikow";
                reader = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania }.ExecuteReader();
                List<Uzytkownik> l_uzytkownicy = new List<Uzytkownik>();

                while (reader.Read())
                {
                    Uzytkownik u = new Uzytkownik();
                    u.Id = (int)reader["Id"];
                    u.Login = reader["Login"].ToString();
                    u.Kod = reader["Kod"].ToString();
                    u.Haslo = reader["Haslo"].ToString();
                    u.HasloZewnetrzne = reader["HasloZewn"].ToString();
                    u.Identyfikator = reader["Indentyfikator"].ToString();
                    u.Zdjecie = reader["Zdjecie"] != DBNull.Value ? new System.Drawing.Bitmap(new System.IO.MemoryStream((byte[])reader["Zdjecie"])) : null;
                    u.Imie = reader["Imie"].ToString();
                    u.Nazwisko = reader["Nazwisko"].ToString();
                    u.Status = (bool)reader["Status"];
                    u.Pin = reader["Pin"].ToString();
                    u.NazwaSieciowa = reader["NazwaSieciowa"].ToString();                    
                    u.Usuniety = (bool)reader["Usuniety"];
                    l_uzytkownicy.Add(u);
                }
                // Returning from inside the try still runs finally, which closes the reader first
                // and then the connection.
                return l_uzytkownicy;
            }

            #region ->Obsługa wyjątków
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu listy użytkowników", ex, zapytanie);
            }
            #endregion

            #region Blok finnaly
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
            #endregion
        }

        /// <summary>
        /// Poprawia dane użytkownika.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="zlecajacy">Id użytkownika zlecającego operację</param>
        public void PoprawUzytkownika(Uzytkownik p, int zlecajacy)
        {
            // Writes the user's fields and their permission changes in one transaction, so either
            // all of it is saved or none of it.
            SqlConnection con = null;
            SqlCommand cmd = null;
            SqlTransaction tran = null;
            string zapytanie = null;

            try
            {

                con = new SqlConnection(m_baza.ConnectionString);
                con.Open();
                // Every command below must be given this transaction, because SqlClient rejects a
                // command that lacks it on a connection with a pending local transaction.
                tran = con.BeginTransaction();

                zapytanie = "zmiendaneuzytkownika";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con);
                cmd.Transaction = tran;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                cmd.Parameters.Add("@uzytkownikId", System.Data.SqlDbType.Int).Value = p.Id;
                cmd.Parameters.Add("@status", System.Data.SqlDbType.Bit).Value = p.Status;
                // A photo is sent as PNG bytes, whatever format it was loaded in; no photo sends
                // NULL.
                if (p.Zdjecie != null)
                {
                    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                    p.Zdjecie.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                    cmd.Parameters.Add("@zdjecie", System.Data.SqlDbType.Image).Value = memoryStream.ToArray();
                }
                else
                {
                    cmd.Parameters.Add("@zdjecie", System.Data.SqlDbType.Image).Value = System.DBNull.Value;
                }
                cmd.Parameters.Add("@paramLogBilans", System.Data.SqlDbType.Bit).Value = p.PokazujBilansPrzyOtwarciu;
                cmd.Parameters.Add("@paramWylogBilans", System.Data.SqlDbType.Bit).Value = p.PokazujBilansPrzyZamknieciu;
                cmd.Parameters.Add("@nazwaSieciowa", System.Data.SqlDbType.NVarChar, 80).Value = p.NazwaSieciowa;
                cmd.Parameters.Add("@pin", System.Data.SqlDbType.NVarChar, 30).Value = p.Pin;
                cmd.Parameters.Add("@haslo", System.Data.SqlDbType.NVarChar, 30).Value = p.Haslo;
                cmd.Parameters.Add("@login", System.Data.SqlDbType.NVarChar, 20).Value = p.Login;
                // A missing role or default document type is sent as a database NULL instead of
                // throwing.
                cmd.Parameters.Add("@rolaId", System.Data.SqlDbType.Int).Value = p.Rola == null ? (object)System.DBNull.Value : p.Rola.Id;
                cmd.Parameters.Add("@kod", System.Data.SqlDbType.NVarChar, 20).Value = p.Kod;
                // The enum is sent as its integer value, which ZwrocDaneUzytkownika later casts
                // back to the enum.
                cmd.Parameters.Add("@dokDomyslny", System.Data.SqlDbType.Int).Value = p.DokumentDomyslny == null ? (object)System.DBNull.Value : (int)p.DokumentDomyslny;
                cmd.Parameters.Add("@domyslnyUproszczony", System.Data.SqlDbType.Bit).Value = p.DomyslnyUproszczony;                
                cmd.Parameters.Add("@rabatMax", System.Data.SqlDbType.Decimal).Value = p.RabatMaksymalnyProcent;
                // Unlike the reading methods, this sends @cenaMax without checking
                // SprawdzWersjeBazyDanych.
                cmd.Parameters.Add("@cenaMax", System.Data.SqlDbType.Decimal).Value = p.CenaMaksymalnyProcent;
                cmd.Parameters.Add("@dokmax", System.Data.SqlDbType.Int).Value = p.MaksymalnaIloscDokumentow;                

                cmd.ExecuteNonQuery();

                // The second command writes one permission change per call. Its parameters are
                // created once, and only @uprawnienieId and @wlacz change between calls.
                zapytanie = "zmienuprawnienieuzytkownika";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Transaction = tran;

                cmd.Parameters.Add("@uzytkownikId", System.Data.SqlDbType.Int).Value = p.Id;
                cmd.Parameters.Add("@uprawnienieId", System.Data.SqlDbType.Int);
                cmd.Parameters.Add("@wlacz", System.Data.SqlDbType.Bit).Value = true;
                cmd.Parameters.Add("@zlecajacy", System.Data.SqlDbType.Int).Value = zlecajacy;

                // Added permissions are written with @wlacz true. With an empty list, no call is
                // made.
                foreach (Uprawnienie up in p.Uprawnienia.UprawnieniaDodane)
                {
                    cmd.Parameters["@uprawnienieId"].Value = up.Id;
                    cmd.ExecuteNonQuery();
                }


                // Setting @wlacz to false before the second loop writes every removed permission
                // as switched off. The role permissions in UprawnieniaRola are not written.
                cmd.Parameters["@wlacz"].Value = false;

                foreach (Uprawnienie up in p.Uprawnienia.UprawnieniaOdjete)
                {
                    cmd.Parameters["@uprawnienieId"].Value = up.Id;
                    cmd.ExecuteNonQuery();
                }
                // The commit happens only after the field update and both permission loops have
                // succeeded.
                tran.Commit();
            }

            #region -> Obsługa wyjątków

            catch (Exception ex)
            {
                // tran is null only when the failure happened before BeginTransaction. Otherwise
                // all writes are rolled back before the exception is translated with the user's
                // login.
                if (tran != null)
                    tran.Rollback();
                throw TlumaczWyjatek("Błąd przy poprawianiu danych użytkownika " + p.Login, ex, zapytanie);
            }
            #endregion

            #region -> blok finally
            finally
            {
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
            #endregion
        }

        /// <summary>
        /// Zwraca uzytkownika na podstawie id.
        /// </summary>
        /// <param name="id">Id użytkownika</param>
        /// <returns>Obiek użytkownika</returns>
        public Uzytkownik ZwrocDaneUzytkownika(int id)
        { 
            // This is the only reader here that loads the command set itself when it isn't loaded
            // yet. That load runs outside the try below, so its DBException is passed on
            // untranslated.
            if (m_zapytaniaHandler == null)
                PobierzZapytaniaSql();
           
            SqlConnection con = null;
            string zapytanie = null;
            try
            {               
                con = new SqlConnection(m_baza.ConnectionString);
                con.Open();
                zapytanie = "daneuzytkownika";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                cmd.Parameters.Add("@pracownikid", System.Data.SqlDbType.Int).Value = id;
                cmd.Prepare();

                SqlDataReader reader = cmd.ExecuteReader();
                // The result of Read isn't checked. For an id with no row, the first column access
                // throws, and the caller gets a translated exception rather than null.
                reader.Read();
                Uzytkownik u = new Uzytkownik();

                u.Id = (int)reader["Id"];
                u.Login = reader["Login"].ToString();
                u.Kod = reader["Kod"].ToString();
                u.Haslo = reader["Haslo"].ToString();
                // A failure reading HasloZewn, for example because the column is absent, is
                // ignored and leaves HasloZewnetrzne unassigned.
                try
                {
                    u.HasloZewnetrzne = reader["HasloZewn"].ToString();
                }
                catch { }
                u.Identyfikator = reader["Indentyfikator"].ToString();
                u.Zdjecie = reader["Zdjecie"] != DBNull.Value ? new System.Drawing.Bitmap(new System.IO.MemoryStream((byte[])reader["Zdjecie"])) : null;
                u.Imie = reader["Imie"].ToString();
                u.Nazwisko = reader["Nazwisko"].ToString();
                u.Status = (bool)reader["Status"];
                u.Pin = reader["Pin"].ToString();
                u.NazwaSieciowa = reader["NazwaSieciowa"].ToString();
                u.PokazujBilansPrzyOtwarciu = (bool)reader["SesjaLogBilans"];
                u.PokazujBilansPrzyZamknieciu = (bool)reader["SesjaWylogBilans"];
                // Unlike the list method, RabatMax is taken without rounding, and DokumentyMaks
                // and the default till are not read here.
                u.RabatMaksymalnyProcent = (decimal)reader["RabatMax"];
                if (SprawdzWersjeBazyDanych("2.00.0"))
                    u.CenaMaksymalnyProcent = (decimal)reader["CenaMax"];                
                if (reader["DokumentDomyslny"] != System.DBNull.Value)
                    u.DokumentDomyslny = (Dokument.TypDokumentuSprzedazyEnum)reader["DokumentDomyslny"];
                else
                    u.DokumentDomyslny = null;
                bool dDomyslny = false;
                // DomyslnyUproszczony is read only if the schema table shows the column in the
                // result set; otherwise the value stays false.
                if (reader.GetSchemaTable().Select("ColumnName = 'DomyslnyUproszczony'").Length > 0)
                {
                    dDomyslny = (bool)reader["DomyslnyUproszczony"];
                }
                u.DomyslnyUproszczony = dDomyslny;
                int? rolaid = reader["RolaId"] != System.DBNull.Value ? (int?)reader["RolaId"] : null;
                if (rolaid != null)
                {
                    u.Rola = new Rola();
                    u.Rola.Id = rolaid.Value;
                    u.Rola.Nazwa = reader["RolaNazwa"].ToString();
                }

                // The single-row reader must be closed before the next command runs on this
                // connection.
                reader.Close();
                reader.Dispose();
                zapytanie = "uprawzroliuzytkownika";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                cmd.Parameters.Add("@uzytkownikId", System.Data.SqlDbType.Int).Value = u.Id;
                cmd.Prepare();

                reader = cmd.ExecuteReader();
                // Role and removed permissions are split on Wlaczone in the same way as in
                // ZwrocListeUzytkownikow.
                u.Uprawnienia.UprawnieniaRola = new List<Uprawnienie>();
                u.Uprawnienia.UprawnieniaOdjete = new List<Uprawnienie>();
                while (reader.Read())
                {
                    if ((int)reader["Wlaczone"] == 1)
                        u.Uprawnienia.UprawnieniaRola.Add(new Uprawnienie(reader.GetInt32(0), reader.GetString(1), null));
                    else
                        u.Uprawnienia.UprawnieniaOdjete.Add(new Uprawnienie(reader.GetInt32(0), reader.GetString(1), null));
                }
                reader.Close();
                reader.Dispose();

                zapytanie = "dodatkoweuprawuzytkownika";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                cmd.Parameters.Add("@uzytkownikId", System.Data.SqlDbType.Int).Value = u.Id;
                cmd.Prepare();

                reader = cmd.ExecuteReader();
                u.Uprawnienia.UprawnieniaDodane = new List<Uprawnienie>();
                while (reader.Read())
                {
                    u.Uprawnienia.UprawnieniaDodane.Add(new Uprawnienie(reader.GetInt32(0), reader.GetString(1), null));
                }
                reader.Close();
                reader.Dispose();

                // The name is lowercased because it probes m_zapytaniaSql directly, whose keys
                // were stored lowercased. If the command isn't in the set, this step is skipped
                // and no trading-system permissions are added.
                zapytanie = "uzytkownicyUprawnienia".ToLower();

                if (m_zapytaniaHandler.m_zapytaniaSql.ContainsKey(zapytanie))
                {
                    reader = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania, CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout }.ExecuteReader();
                    // Rows for all users are read, and only those with this user's id and a known
                    // permission id are kept. For example, for id 4 the row (4, 3) is added when 3
                    // is in SLOWNIK_UPRAWNIEN, and the row (5, 3) is skipped.
                    while (reader.Read())
                    {
                        int uzytkownikId = (int)reader["UzytkownikId"];
                        int uprawnienieId = (int)reader["UprawnienieId"];

                        if (uzytkownikId == u.Id && UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN.ContainsKey(uprawnienieId))
                        {
                            // Items are appended to the list already present on the new
                            // Uzytkownik; this method doesn't create that list.
                            u.Uprawnienia.UprawnieniaSystemHandlowy.Add(UprawnienieSystemHandlowy.SLOWNIK_UPRAWNIEN[uprawnienieId]);
                        }
                    }
                    reader.Close();
                    reader.Dispose();
                }

                return u;
            }

            #region -> Obsługa wyjątków

            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu danych użytkownika o Id=" + id, ex, zapytanie);
            }
            #endregion

            #region -> blok finally
            finally
            {
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
            #endregion
        }

        /// <summary>
        /// Zwraca uzytkownika na podstawie loginu.
        /// </summary>
        /// <param name="login">Login użytkownika</param>
        /// <returns>Obiek użytkownika</returns>
        public Uzytkownik ZwrocDaneUzytkownika(string login)
        {
            // Resolves the login to an id and then hands over to the id overload, which loads the
            // full user with its permissions.
            int id = 0;
            SqlConnection con = null;
            string zapytanie = null;
            try
            {   
                con = new SqlConnection(m_baza.ConnectionString);
                con.Open();

                // Unlike the id overload, this one doesn't load the command set first, so
                // m_zapytaniaHandler must already be filled.
                zapytanie = "iduzytkownika";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, con);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                cmd.Parameters.Add("@login", System.Data.SqlDbType.NVarChar, 20).Value = login;
                cmd.Prepare();

                // ExecuteScalar gives null when no user has this login, and unboxing null to int
                // throws. The caller then gets a translated exception that names the login.
                id = (int)cmd.ExecuteScalar();
                
                // The nested call opens its own connection while this one is still open; this one
                // closes in finally after the nested result comes back. An exception from the
                // nested call is translated a second time by the catch below.
                return ZwrocDaneUzytkownika(id);
            }

            #region -> Obsługa wyjątków

            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu danych użytkownika " + login, ex, zapytanie);
            }
            #endregion

            #region -> blok finally
            finally
            {
                if (con != null)
                {
                    con.Close();
                    con.Dispose();
                }
            }
            #endregion
        }        
        #endregion
    }
}
