/*
 * Reads named SQL query definitions from the Forest database and uses them to fetch the database
 * version, the automatic PW flag, the external-system connection settings and the system
 * parameters. Each call opens its own short-lived SqlConnection from Settings.ConnectionString.
 * F_pobierzZapytaniaSqlForest fills the shared m_zapytaniaHandler, and the later readers look
 * their statements up in it by name. Initialize, or the lazy load inside
 * F_zwrocUstawieniaPolaczeniaSysZewn, therefore has to run before ZwrocWersjeBazy, CzyGenerowacPW
 * or F_pobierzUstawieniaSystemu. The query loaders and the settings readers catch their failures,
 * report them through an out Wynik built by the F_ustawDaneBledu overloads, and return null where
 * they have a return value. ZwrocWersjeBazy, CzyGenerowacPW and F_testujPolaczenie fall back to
 * fixed values instead.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Forest.Common;
using Forest.Obiekty;
using Forest.Common.DB;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        private readonly object dodajRaportLock = new object();
        #region warstwa komunikacji

        /// <summary>
        /// Connection settings used by every method below to build its SqlConnection, so this must
        /// be assigned before any other member is called.
        /// </summary>
        DBUstawienia settings;

        public DBUstawienia Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        /// <summary>
        /// Builds a BrakZapytania result that carries the query taken from the exception. Komunikat
        /// stays at whatever Wynik starts with.
        /// </summary>
        private Wynik F_ustawDaneBledu(BrakZapytaniaException exception)
        {
            Wynik wynik = new Wynik();
            wynik.ZapytanieSQL = exception.Zapytanie;
            wynik.RodzajBledu = Wynik.TypBledu.BrakZapytania;
            return wynik;
        }

        /// <summary>
        /// Turns a SqlException into a result that holds the exception text, any inner text, and
        /// the query text (or query name) in effect when it failed.
        /// </summary>
        private Wynik F_ustawDaneBledu(System.Data.SqlClient.SqlException sqlException, string zapytanie)
        {
            Wynik wynik = new Wynik();
            wynik.Komunikat = sqlException.Message;
            if (sqlException.InnerException != null)
            {
                // The inner exception message is appended after a space, so one message string
                // holds both levels.
                wynik.Komunikat = wynik.Komunikat + " " + sqlException.InnerException.Message;
            }
            wynik.ZapytanieSQL = zapytanie;
            // Only severity class 20 is reported as a connection error. Any other class, for
            // example 16, counts as an error in the SQL query itself.
            if (sqlException.Class == 20)
            {
                wynik.RodzajBledu = Wynik.TypBledu.BladPolaczenia;
            }
            else
            {
                wynik.RodzajBledu = Wynik.TypBledu.BladZapytaniaSQL;
            }
            return wynik;
        }

        /// <summary>
        /// Utworzenie wyniku ze szczegółami błędu.
        /// </summary>
        /// <param name="exception">Obsługiwany wyjątek.</param>
        /// <param name="log">Dodatkowy komentarz do komunikatu błędu.</param>
        /// <returns>Wynik ze szczegółami obsługiwanego błędu.</returns>
        private Wynik F_ustawDaneBledu(System.Exception exception, string log)
        {
            Wynik wynik = new Wynik();
            // The caller's log text comes first, then a space and the message: log "abc" with
            // message "def" gives "abc def". An inner message, if any, is appended in the same
            // way.
            wynik.Komunikat = log + " " + exception.Message;
            if (exception.InnerException != null)
            {
                wynik.Komunikat = wynik.Komunikat + " " + exception.InnerException.Message;
            }
            // No query text is attached, and the type is BladZapytaniaSQL even when the failure
            // has nothing to do with SQL.
            wynik.ZapytanieSQL = "";
            wynik.RodzajBledu = Wynik.TypBledu.BladZapytaniaSQL;
            return wynik;
        }

        /// <summary>
        /// Inicjuje połączenie z bazą danych Forest.
        /// </summary>
        /// <param name="wynik">Zawiera informację o powodzeniu lub bledzie inicjalizacji połączenia.</param>
        /// <remarks>
        /// Inicjacja połączenia obejmuje:
        /// - dodanie listy zapytań merytorycznych, na których operuje system,
        /// - sprawdzenie wersji bazy danych Forest.
        /// </remarks>
        /// <exception cref="System.Exception">Wyjątek jest generowany przy próbie połączenia z bazą danych o niewłaściwej wersji.</exception>
        public void Initialize(out Wynik wynik)
        {
            // A new Translator replaces any earlier one on every Initialize call.
            m_translator = new Translator();
            // The queries are loaded before the version check because ZwrocWersjeBazy looks up its
            // statement in m_zapytaniaHandler, which this call fills.
            F_pobierzZapytaniaSqlForest(out wynik);

            // Versions are compared as integers with the dots removed. For example, "2.5.1"
            // becomes 251, so the database has to report the same digits in the same order as the
            // required version.
            var wersjaAktualna = int.Parse(Licencje.NumerWersji.Aktualna.WersjaBazy.Replace(".", ""));
            var wersjaBazy = ZwrocWersjeBazy();
            var wersjaBazyInt = int.Parse(wersjaBazy.Replace(".", ""));

            try
            {
                log.Error($"WERSJA BAZY: {wersjaBazy}");
            }
            catch (Exception)
            {
                log.Error("WERSJA BAZY: BŁAD PRZY POBIERANIU");
            }

            // A mismatch ends initialisation with an exception that names the required version.
            // The Wynik from query loading is not consulted before this comparison.
            if (wersjaAktualna != wersjaBazyInt)
                throw new Exception("Niepoprawna wersja bazy, wymagana jest " + Licencje.NumerWersji.Aktualna.WersjaBazy);
        }


        /// <summary>
        /// Zwraca wersję bazy danych z tabeli o pojedynczym rekordzie bazie danych Forest.
        /// </summary>
        /// <returns>Wersja bazy danych</returns>
        public string ZwrocWersjeBazy()
        {
            // The using block disposes the connection on both the success path and the error path.
            using (var connection = new SqlConnection(settings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    // Both the statement and its CommandType come from the "wersjabazy" entry
                    // loaded by F_pobierzZapytaniaSqlForest.
                    string nazwaZap = "wersjabazy";
                    string zapWersja = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).Tresc;
                    var polecenieWersja = new SqlCommand(zapWersja, connection);
                    polecenieWersja.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZap).TypZapytania;
                    // ExecuteScalar returns the first column of the first row, or null when there
                    // are no rows. In that case ToString throws and the catch below supplies the
                    // fallback text.
                    var wersja = polecenieWersja.ExecuteScalar().ToString();

                    return wersja;
                }
                catch (Exception exception)
                {
                    // Any failure, including a missing query, is logged and replaced by a fixed
                    // message rather than rethrown, so the caller receives text that is not a
                    // version number.
                    log.Error($"Pobieranie wersji bazy", exception);
                    return "BŁĄD PRZY POBIERANIU DANYCH";
                }
            }
        }



        /// <summary>
        /// Opens the connection and closes it again without running a query. Success sets
        /// m_isConnected to true; any exception, such as an unreachable server, sets it to false
        /// and is logged with the server and database names.
        /// </summary>
        public bool F_testujPolaczenie(bool krotko)
        {
            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();
                m_isConnected = true;
                return true;
            }
            catch (System.Exception e)
            {
                log.Error("Brak polaczenia z serwerem" + settings.sql_server + " " + settings.database + " ", e);
                m_isConnected = false;
                return false;
            }
            finally
            {
                // The connection is null here only when its constructor threw, so this block
                // closes whatever was opened on both paths.
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                    polaczenie = null;
                }
            }
        }

        /// <summary>
        /// Holds the outcome of the most recent F_testujPolaczenie attempt.
        /// </summary>
        private bool m_isConnected;
        /// <summary>
        /// Named queries from the Forest view, keyed by lower-cased name. Filled by
        /// F_pobierzZapytaniaSqlForest and null until that first runs.
        /// </summary>
        private ZapytaniaHandler m_zapytaniaHandler;

        public void F_pobierzZapytaniaSqlForest(out Wynik wynik)
        {
            // The result starts as BrakBledu and is replaced only inside a catch block.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            string zapytanie = "";

            SqlConnection polaczeniepob = new SqlConnection(settings.ConnectionString);
            polaczeniepob.Open();

            zapytanie = "select * from v_ZapytaniaSqlSynchroForest";

            SqlCommand komendaPob = new SqlCommand(zapytanie, polaczeniepob);
            komendaPob.CommandType = CommandType.Text;
            // The timeout comes from the shared UstawieniaDodatkowe instance instead of the
            // SqlCommand default.
            komendaPob.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
            try
            {
                // The handler is replaced before any row is read. A reload therefore drops the
                // earlier entries, and a failure midway leaves only the rows read up to that
                // point.
                m_zapytaniaHandler = new ZapytaniaHandler();
                string nazwa;
                string tresc;
                int typ;
                CommandType typZapytania = CommandType.Text;
                SqlDataReader readerpob = komendaPob.ExecuteReader();
                while (readerpob.Read())
                {
                    // Names are lower-cased before they are stored, so the stored key does not
                    // depend on how the view spells the name.
                    nazwa = readerpob["nazwa"].ToString().ToLower();
                    tresc = readerpob["tresc"].ToString();
                    // The type column goes through its text form, so a NULL or non-numeric value
                    // makes int.Parse throw FormatException, which ends the load in the general
                    // catch.
                    typ = int.Parse(readerpob["typ"].ToString());
                    // Code 1 maps to Text, 2 to StoredProcedure and 3 to TableDirect. Because
                    // typZapytania is declared outside the loop, an unknown code keeps the
                    // previous row's type: rows with codes 2 then 7 both become StoredProcedure,
                    // and an unknown code on the first row gives Text.
                    switch (typ)
                    {
                        case 1: typZapytania = CommandType.Text; break;
                        case 2: typZapytania = CommandType.StoredProcedure; break;
                        case 3: typZapytania = CommandType.TableDirect; break;
                        default:
                            log.Warn("nieznany typ zapytania " + nazwa);
                            break;
                    }
                    ZapytanieSQL query = new ZapytanieSQL();
                    query.Nazwa = nazwa;
                    query.Tresc = tresc;
                    query.TypZapytania = typZapytania;

                    m_zapytaniaHandler.F_dodajZapytanie(nazwa, query);
                }
                readerpob.Close();
                readerpob.Dispose();
                polaczeniepob.Close();
            }
            catch (BrakZapytaniaException exc)
            {
                // A BrakZapytania failure keeps the query carried by the exception, while the
                // SqlException branch below records the view query and classifies the severity.
                log.Error("brak zapytania " + Global.ApplicationName + " " + zapytanie);
                wynik = F_ustawDaneBledu(exc);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                log.Error("pobieranie zapytan" + Global.ApplicationName, e);
                wynik = F_ustawDaneBledu(e, zapytanie);
            }
            catch (System.Exception e)
            {
                log.Error("pobieranie zapytan" + Global.ApplicationName, e);
                // Any other failure, such as a parse error, is reported with a fixed description
                // and no query text.
                wynik = F_ustawDaneBledu(e, "pobieranie zapytania do " + Global.ApplicationName);
            }
            finally
            {
                if (polaczeniepob != null)
                {
                    polaczeniepob.Close();
                    polaczeniepob.Dispose();
                }
            }
        }

        /// <summary>
        /// Zwraca ustawienie parametru PWAutomatyczne ze sprawdzeniem dostepnosci w bazie danych
        /// </summary>
        public bool CzyGenerowacPW()
        {
            SqlConnection polaczenie = null;

            try
            {
                polaczenie = new SqlConnection(settings.ConnectionString);
                polaczenie.Open();
                // The statement is looked up by name in m_zapytaniaHandler, so the Forest queries
                // must already be loaded.
                string tresc = m_zapytaniaHandler.F_zwrocZapytanie("CzyPWAutomatyczne").Tresc;
                CommandType typZapytania = m_zapytaniaHandler.F_zwrocZapytanie("CzyPWAutomatyczne").TypZapytania;

                SqlCommand polecenie = new SqlCommand(tresc, polaczenie);
                polecenie.CommandType = typZapytania;
                polecenie.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                SqlDataReader wynik = polecenie.ExecuteReader();
                // Only the first row is read. If there is none, reading the column throws and the
                // catch below applies.
                wynik.Read();
                // The direct cast needs the column to arrive as a SQL bit. A NULL value arrives as
                // DBNull and throws InvalidCastException.
                bool czyGenerowacPW = (bool)wynik["PWAutomatyczne"];
                wynik.Close();

                return czyGenerowacPW;
            }
            catch (Exception exception)
            {
                log.Error("PWAutomatyczne", exception);
                // Any failure, including a missing query or an empty result, returns true, so
                // automatic PW generation stays on whenever the setting cannot be read.
                return true;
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

        #endregion

        #region systemy zewnetrzne

        /// <summary>
        /// Builds a separate handler from the external-systems view and hands it to the caller
        /// without touching m_zapytaniaHandler. Rows are mapped exactly as in
        /// F_pobierzZapytaniaSqlForest, including the lower-cased names.
        /// </summary>
        public ZapytaniaHandler F_pobierzZapytaniaSqlSysZewn(out Wynik wynik)
        {
            var zapytaniaHandler = new ZapytaniaHandler();

            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            string zapytanie = "";

            SqlConnection polaczeniepob = new SqlConnection(settings.ConnectionString);
            polaczeniepob.Open();

            zapytanie = "select * from v_ZapytaniaSqlSynchroSysZewn";

            SqlCommand komendaPob = new SqlCommand(zapytanie, polaczeniepob);
            komendaPob.CommandType = CommandType.Text;
            komendaPob.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
            try
            {
                string nazwa;
                string tresc;
                int typ;
                CommandType typZapytania = CommandType.Text;
                SqlDataReader readerpob = komendaPob.ExecuteReader();
                while (readerpob.Read())
                {
                    nazwa = readerpob["nazwa"].ToString().ToLower();
                    tresc = readerpob["tresc"].ToString();
                    typ = int.Parse(readerpob["typ"].ToString());
                    // The same code mapping applies here, and an unknown code again carries over
                    // the previous row's type.
                    switch (typ)
                    {
                        case 1: typZapytania = CommandType.Text; break;
                        case 2: typZapytania = CommandType.StoredProcedure; break;
                        case 3: typZapytania = CommandType.TableDirect; break;
                        default:
                            log.Warn("nieznany typ zapytania" + nazwa);
                            break;
                    }
                    ZapytanieSQL query = new ZapytanieSQL();
                    query.Nazwa = nazwa;
                    query.Tresc = tresc;
                    query.TypZapytania = typZapytania;

                    zapytaniaHandler.F_dodajZapytanie(nazwa, query);
                }
                readerpob.Close();
                readerpob.Dispose();
                polaczeniepob.Close();

                // The handler is returned only after the whole view has been read. Each catch
                // below returns null and leaves the details in wynik.
                return zapytaniaHandler;
            }
            catch (BrakZapytaniaException exc)
            {
                log.Error("brak zapytania" + zapytanie);
                wynik = F_ustawDaneBledu(exc);
                return null;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                log.Error("pobieranie zapytan sys. zewn. ", e);
                wynik = F_ustawDaneBledu(e, zapytanie);
                return null;
            }
            catch (System.Exception e)
            {
                log.Error("pobieranie zapytan sys. zewn. ", e);
                wynik = F_ustawDaneBledu(e, "Błąd podczas pobierania zapytań do systemu handlowego.");
                return null;
            }
            finally
            {
                if (polaczeniepob != null)
                {
                    polaczeniepob.Close();
                    polaczeniepob.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda pobiera ustawienia połączenia z systemem zewnętrznym.
        /// </summary>
        /// <param name="wynik">Zwraca informacje o ewentualnych błędach.</param>
        /// <returns>Gdy udało się pobrać ustawienia - zwraca obiekt SystemZewnetrznyUstawienia z wypełnionymi parametrami połączenia, w przeciwnym wypadku zwraca <see langword="null"/>.</returns>
        public SystemZewnetrznyUstawienia F_zwrocUstawieniaPolaczeniaSysZewn(out Wynik wynik)
        {
            // The Forest queries are loaded on first use. If they are already present, wynik is
            // just reset to BrakBledu.
            if (m_zapytaniaHandler == null)
            {
                F_pobierzZapytaniaSqlForest(out wynik);
            }
            else
            {
                wynik = new Wynik();
                wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;
            }

            SqlConnection polaczeniepob = null;
            string zapytanie = null;

            try
            {
                polaczeniepob = new SqlConnection(settings.ConnectionString);
                polaczeniepob.Open();

                // zapytanie holds the statement text, so a SqlException result records the exact
                // statement that failed.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("parametrygt").Tresc;
                CommandType typZapytania = m_zapytaniaHandler.F_zwrocZapytanie("parametrygt").TypZapytania;

                SqlCommand komendaPob = new SqlCommand(zapytanie, polaczeniepob);
                komendaPob.CommandType = typZapytania;
                komendaPob.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                SqlDataReader readerpob = komendaPob.ExecuteReader();
                SystemZewnetrznyUstawienia polaczenie = new SystemZewnetrznyUstawienia();
                // A single settings row is expected. With no row, the first column access throws
                // InvalidOperationException and the general catch returns null.
                readerpob.Read();
                // bool.Parse reads the text form of the column, so a bit column's "True" or
                // "False" parses and a NULL (empty text) throws FormatException. The
                // autentykacjaSQL value is stored into AutentykacjaWindows as is.
                polaczenie.AutentykacjaWindows = bool.Parse(readerpob["autentykacjaSQL"].ToString());
                polaczenie.Baza = readerpob["Podmiot"].ToString();
                // An empty stored password gives an empty string; otherwise the stored text goes
                // through SzyfratorRSA.F_rozkodujCiag. The same rule applies to HasloSzefa below,
                // where NULL also counts as empty because DBNull's text form is empty.
                polaczenie.Haslo = readerpob["Haslo"].ToString().Length == 0 ? "" : SzyfratorRSA.F_rozkodujCiag(readerpob["Haslo"].ToString());
                polaczenie.Serwer = readerpob["Serwer"].ToString();
                polaczenie.Uzytkownik = readerpob["Uzytkownik"].ToString();
                polaczenie.Nazwa = readerpob["NazwaSysZewn"].ToString();
                string szefHaslo = readerpob["HasloSzefa"].ToString();
                if (string.IsNullOrEmpty(szefHaslo))
                {
                    polaczenie.HasloSzefa = string.Empty;
                }
                else
                {
                    polaczenie.HasloSzefa = SzyfratorRSA.F_rozkodujCiag(szefHaslo);
                }
                // RodzajSystemu must come back as an int. The enum cast does not check the range,
                // so a number without a matching member becomes an unnamed SystemZewnetrzny value.
                polaczenie.RodzajSystemuZewnetrznego = (SystemZewnetrzny)(int)readerpob["RodzajSystemu"];
                readerpob.Close();
                readerpob.Dispose();

                return polaczenie;
            }
            catch (BrakZapytaniaException exc)
            {
                log.Error("brak zapytaniaparametrygt");
                wynik = F_ustawDaneBledu(exc);
                return null;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                log.Error("ustawienia polaczenia sys. zewn. ", e);
                wynik = F_ustawDaneBledu(e, zapytanie);
                return null;
            }
            catch (System.Exception e)
            {
                log.Error("ustawienia polaczenia sys. zewn. ", e);
                wynik = F_ustawDaneBledu(e, "Błąd podczas pobierania parmetrów systemu handlowego.");
                return null;
            }
            finally
            {
                if (polaczeniepob != null)
                {
                    polaczeniepob.Close();
                    polaczeniepob.Dispose();
                }
            }
        }

        #endregion

        #region pobieranie danych

        /// <summary>
        /// Reads the single parameter row into a new ParametrySystemu. It relies on
        /// m_zapytaniaHandler already being filled, because it does not load the queries itself.
        /// </summary>
        public ParametrySystemu F_pobierzUstawieniaSystemu(out Wynik wynik)
        {
            SqlConnection polaczeniepob = null;
            string zapytanie = null;

            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BrakBledu;

            try
            {
                polaczeniepob = new SqlConnection(settings.ConnectionString);
                polaczeniepob.Open();
                // zapytanie holds the query name here, not its text, so a SqlException result
                // records "parametrysprzedazy" as its ZapytanieSQL.
                zapytanie = "parametrysprzedazy";
                // CommandType and CommandTimeout are not set on this command, so the SqlCommand
                // defaults of Text and 30 seconds apply.
                SqlCommand komendaPob = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczeniepob);

                SqlDataReader readerpob = komendaPob.ExecuteReader();
                readerpob.Read();

                ParametrySystemu parametrySystemu = new ParametrySystemu();

                int? cennikpodst;
                // A NULL main price list leaves BiezacyCennik null. Otherwise a Cennik marked
                // Glowny is built from the list's id and name.
                if (readerpob["cennikglowny"] != System.DBNull.Value) cennikpodst = (int?)readerpob["cennikglowny"];
                else cennikpodst = null;
                if (cennikpodst.HasValue)
                {
                    parametrySystemu.BiezacyCennik = new Cennik();
                    parametrySystemu.BiezacyCennik.Id = cennikpodst.Value;
                    parametrySystemu.BiezacyCennik.Opis = readerpob["cennikglownynazwa"].ToString();
                    parametrySystemu.BiezacyCennik.Glowny = true;
                }

                // The interval goes through text and int.Parse, so a NULL or non-numeric value
                // throws FormatException.
                parametrySystemu.InterwalDialogu = int.Parse(readerpob["interwaldialogu"].ToString());
                // The direct casts in this block need exact column types: bit for bool and int for
                // the enums. A NULL or a differently typed column throws InvalidCastException,
                // which ends in the general catch with a null result.
                parametrySystemu.ZapisOnLineSprzedazy = (bool)readerpob["TypZapisuDoBazy"];
                parametrySystemu.FiskalizacjaOnLineSprzedazy = (bool)readerpob["TypWydruku"];

                parametrySystemu.Zacheta = (ParametrySystemu.ZachetaNowyDokumentEnum)readerpob["zacheta"];
                parametrySystemu.ZachetaPoPozycji = (ParametrySystemu.ZachetaNowaPozycjaEnum)readerpob["zachetapopozycji"];
                parametrySystemu.KontrolaStanowMagazynowych = (ParametrySystemu.KontrolaStanowEnum)readerpob["kontrolastanow"];
                parametrySystemu.IdentyfikacjaKoduKreskowego = (ParametrySystemu.SposobIdentyfikacjiKoduKreskowegoEnum)readerpob["identyfikacjakodukresk"];
                parametrySystemu.DomyslnyDokumentUproszczony = (bool)readerpob["DomyslnyUproszczony"];
                var domyslnyTypDokumentu = (Dokument.TypDokumentuEnum)readerpob["dokumentdomyslny"];
                // When the simplified-document flag is set, a default Faktura becomes
                // FakturaUproszczona. Faktura with the flag false stays Faktura, and any other
                // type is kept whatever the flag says.
                parametrySystemu.DomyslnyDokument = (parametrySystemu.DomyslnyDokumentUproszczony && domyslnyTypDokumentu == Dokument.TypDokumentuEnum.Faktura) ?
                    Dokument.TypDokumentuEnum.FakturaUproszczona : domyslnyTypDokumentu;
                parametrySystemu.DoWazenia = (bool)readerpob["dowazenia"];
                parametrySystemu.CenaOtwarta = (ParametrySystemu.CenaOtwartaEnum)readerpob["cenaotwarta"];
                parametrySystemu.AktualizujStanyMagazynowe = (bool)readerpob["stanwyswietlany"];
                parametrySystemu.TypLogowania = (ParametrySystemu.LogowanieTypEnum)readerpob["typlogowania"];
                parametrySystemu.TypDologowania = (ParametrySystemu.LogowanieTypEnum)readerpob["typdologowania"];
                parametrySystemu.ObcinajNieznaczaceCyfryWIlosci = (bool)readerpob["ucinaniezer"];
                parametrySystemu.KodKreskowyUcinajWiodace = (bool)readerpob["kodkreskowyucinajwiodace"];

                // The prefix and suffix strings use ToString, so a NULL column gives an empty
                // string rather than an exception.
                parametrySystemu.PrefiksKlienta = readerpob["prefiksklienta"].ToString();
                parametrySystemu.SufiksKlienta = readerpob["sufiksklienta"].ToString();

                parametrySystemu.PrefiksUzytkownika = readerpob["prefiksuzytkownika"].ToString();
                parametrySystemu.SufiksUzytkownika = readerpob["sufiksuzytkownika"].ToString();

                parametrySystemu.PrefiksTowaru = readerpob["prefikstowaru"].ToString();
                parametrySystemu.SufiksTowaru = readerpob["sufikstowaru"].ToString();

                parametrySystemu.UzywajBeepera = (bool)readerpob["beeper"];

                // This count is unboxed straight to int, so the column must be a SQL int. A
                // smallint or bigint throws InvalidCastException.
                parametrySystemu.IloscBuforowanychCennikow = (int)readerpob["cennikowwbuforze"];

                parametrySystemu.WalutaGlowna = new Waluta();
                parametrySystemu.WalutaGlowna.Symbol = readerpob["walutaglowna"].ToString();
                parametrySystemu.WalutaGlowna.Nazwa = readerpob["nazwawaluty"].ToString();

                parametrySystemu.TrybPracyZmianowej = (ParametrySystemu.TrybPracyZmianowejEnum)readerpob["pracazmianowa"];

                parametrySystemu.ZamknijAplikacjePoWylogowaniu = (bool)readerpob["zwolnieniestanowiskapowylogowaniu"];
                parametrySystemu.ZamknijAplikacjePoSesji = (bool)readerpob["zwolnieniestanowiskaposesji"];

                parametrySystemu.SzufladaOtwarcieMoment = (ParametrySystemu.SzufladaOtwarcieMomentEnum)readerpob["momentszuflada"];

                parametrySystemu.MozliwoscGraficznegoWydrukuFaktury = (bool)readerpob["MozliwoscWydrukuFaktury"];
                parametrySystemu.MozliwoscGraficznegoWydrukuParagonu = (bool)readerpob["MozliwoscWydrukuParagonu"];

                parametrySystemu.MozliwoscTekstowegoWydrukuParagonu = (bool)readerpob["MozliwoscTekstowegoWydrukuParagonu"];
                parametrySystemu.MozliwoscTekstowegoWydrukuFaktury = (bool)readerpob["MozliwoscTekstowegoWydrukuFaktury"];

                parametrySystemu.MultiDokumenty = (bool)readerpob["MultiDokumenty"];
                parametrySystemu.ObslugaPromocji = (ParametrySystemu.ObslugaPromocjiEnum)readerpob["ObslugaPromocji"];

                parametrySystemu.GenerujAutomatyczniePW = (bool)readerpob["PWautomatyczne"];
                parametrySystemu.OkresZwroty = (int)readerpob["OkresZwroty"];

                parametrySystemu.KontrolerSynchronizacji = (ParametrySystemu.KontrolerSynchronizacjiEnum)readerpob["TypArchitektury"];
                parametrySystemu.TowaryPowiazane = (ParametrySystemu.TowaryPowiazaneEnum)readerpob["TowaryPowiazane"];

                parametrySystemu.FiskalizacjaMoment = (ParametrySystemu.FiskalizacjaMomentEnum)readerpob["momentfiskalizacja"];
                // Unlike the ToString reads above, which turn NULL into an empty string, a NULL
                // editor path leaves the property unassigned.
                if (!(readerpob["SciezkaEdytoraXml"] is DBNull))
                {
                    parametrySystemu.SciezkaEdytoraXml = (string)readerpob["SciezkaEdytoraXml"];
                }

                // These values are parsed from text, so a bit column's "True" or "False", or a
                // digit string for the enums, is accepted, while a NULL gives an empty string and
                // throws FormatException.
                parametrySystemu.DrukujFakturyFiskalnie = bool.Parse(readerpob["DrukujFakturyFiskalnie"].ToString());
                parametrySystemu.FiskalizujFaktury = (ParametrySystemu.FiskalizacjaFaktur)int.Parse(readerpob["FiskalizujFaktury"].ToString());
                parametrySystemu.FiskalizujFakturyZOpakowaniami = (ParametrySystemu.FakturaZOpakowaniami)int.Parse(readerpob["FakturaZOpakowaniami"].ToString());
                parametrySystemu.FiskalizujParagony = bool.Parse(readerpob["FiskalizujParagony"].ToString());

                parametrySystemu.DomyslnyRabatKwotowy = bool.Parse(readerpob["DomyslnyRabatKwotowy"].ToString());
                parametrySystemu.DodajPozycjeDoFakturyDetalicznej = bool.Parse(readerpob["DodajWszystkoFakturaDet"].ToString());
                parametrySystemu.ZezwalajNaZWdlaFakturyDetalicznej = bool.Parse(readerpob["ZezwalajNaZwDlaFsDet"].ToString());
                parametrySystemu.KontrolaNIP = (ParametrySystemu.TypKontroliNIP)(int)readerpob["KontrolaNIP"];
                // The value is parsed as a short before widening, so anything outside -32768 to
                // 32767 throws OverflowException and ends in the general catch.
                parametrySystemu.OkresFakturyDetaliczne = (int)short.Parse(readerpob["FakturyDetaliczneOkres"].ToString());
                parametrySystemu.KontrahenciFSu = (ParametrySystemu.KontrahenciDlaFSu)(int)readerpob["KontrahenciFSu"];

                parametrySystemu.WydrukStornoFiskalizacjaOffline = bool.Parse(readerpob["WydrukStornoOffline"].ToString());

                // The two return settings share one enum type but are read from separate columns,
                // each unboxed as int before the enum cast.
                parametrySystemu.ZezwalajNaZWDoPANiefiskalnego = (ParametrySystemu.ZwrotyDoParagonowNiefiskalnych)(int)readerpob["ZWDoPANiefiskalnego"];
                parametrySystemu.ZezwalajNaFSDDoPANiefiskalnego = (ParametrySystemu.ZwrotyDoParagonowNiefiskalnych)(int)readerpob["FSDDoPANiefiskalnego"];
                parametrySystemu.DaneEwidZwrotowWymagane = bool.Parse(readerpob["EwidZWWymagana"].ToString());

                parametrySystemu.FiskalizujIdNabywcyPA = bool.Parse(readerpob["IdNabywcyFiskalizacjaPA"].ToString());
                parametrySystemu.FiskalizujIdNabywcyPAi = bool.Parse(readerpob["IdNabywcyFiskalizacjaPAi"].ToString());
                parametrySystemu.FiskalizujIdNabywcyFS = bool.Parse(readerpob["IdNabywcyFiskalizacjaFS"].ToString());
                parametrySystemu.FiskalizujIdNabywcyFSu = bool.Parse(readerpob["IdNabywcyFiskalizacjaFSu"].ToString());

                parametrySystemu.DodatkoweKodyKreskowe = (ParametrySystemu.DodatkoweKodyKresk)(int)readerpob["DodatkoweKodyKreskowe"];

                parametrySystemu.OplatyDodatkowe = (ParametrySystemu.ObslugaOplatDodatkowych)(int)readerpob["ObslugaOplatDodatkowych"];

                // The consent flag has three states. NULL reads as an empty string and becomes
                // null; any other text is parsed, so "True" gives true and "False" gives false.
                parametrySystemu.ZgodaNaWysylanieInformacji = string.IsNullOrEmpty(readerpob["ZgodaNaWysylanieInformacji"].ToString())
                    ? (bool?)null
                    : bool.Parse(readerpob["ZgodaNaWysylanieInformacji"].ToString());

                readerpob.Close();
                readerpob.Dispose();

                return parametrySystemu;
            }
            catch (BrakZapytaniaException exc)
            {
                // Each catch throws away the partly filled object and returns null, leaving wynik
                // as the only record of what failed.
                log.Error("brak zapytania ustawienia systemu");
                wynik = F_ustawDaneBledu(exc);
                return null;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                log.Error("ustawienia systemu ", e);
                wynik = F_ustawDaneBledu(e, zapytanie);
                return null;
            }
            catch (System.Exception e)
            {
                log.Error("ustawienia systemu ", e);
                wynik = F_ustawDaneBledu(e, "Blad podczas pobierania ustawien systemu");
                return null;
            }
            finally
            {
                if (polaczeniepob != null)
                {
                    polaczeniepob.Close();
                    polaczeniepob.Dispose();
                }
            }
        }

        #endregion

        /// <summary>
        /// Created anew by each Initialize call.
        /// </summary>
        private Translator m_translator;
    }
}
