/*
 * Reads end-of-session balance reports, session break times, the province and customer-group
 * dictionaries, promotions with their customer and product links, and per-workstation fiscal
 * printer and RS reader settings from the client database. Each public method resets an out Wynik
 * to no-error, takes the shared connection from F_zwrocSqlConnection, gets the query text by key
 * from m_zapytaniaHandler, runs it through a SqlDataReader, maps rows to objects and closes the
 * reader in a finally block. On BrakZapytaniaException or SqlException the method returns null and
 * fills Wynik through F_ustawDaneBledu, while parse, cast and null-reference errors are not caught
 * and reach the caller. Promotions are built in three passes on one connection: header rows first,
 * then customer and product rows attached to those headers by promotion id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO.Ports;
using Forest.Obiekty;
using Forest.Common;
using Forest.Synchronizacja.Wspolne;
using static Forest.Synchronizacja.Wspolne.SyncDefinicja;
using System.Runtime.CompilerServices;
using Forest.Urzadzenia.ObiektyUstawien;
using Forest.Common.DB;

namespace Forest.BazaDanych
{
    // sluzy do odczytywania danych z bazy danych u klienta 
    public partial class DBReader
    {
        // ------------------------------------------------------------------------------------------------------

        public List<FormaBilansu> F_zwrocBilansRoznicowy(int sesja, out Wynik wynik)
        {
            // Wynik starts as no-error and only the catch blocks overwrite it, so a call that
            // returns a list always leaves BezBledu here.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            // Declared outside the try so the SqlException handler can pass the query text to
            // F_ustawDaneBledu; it is still empty if the failure happens before the lookup.
            string zapytanie = string.Empty;
            // Kept outside the try so the finally block can close it; it stays null when the
            // failure happens before ExecuteReader, and the finally block checks for that.
            SqlDataReader data = null;

            try
            {
                List<FormaBilansu> bilans = new List<FormaBilansu>();

                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // Because CommandType is set to StoredProcedure below, the text stored under this
                // key is executed as a procedure name, not as a SQL batch.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("bilansroznicowy").Tresc;
                SqlCommand com = new SqlCommand(zapytanie, conn);
                com.CommandType = CommandType.StoredProcedure;
                // AddWithValue infers the SQL type from the C# int, so @sesja is sent as an int
                // parameter.
                com.Parameters.AddWithValue("@sesja", sesja);
                data = com.ExecuteReader();

                while(data.Read())
                {
                    FormaBilansu forma = new FormaBilansu();

                    // Values go through ToString and then Parse, so a DBNull column becomes an
                    // empty string and Parse throws FormatException, which neither catch block
                    // handles. Decimal text is produced and parsed in the same current culture, so
                    // for example 12.50 becomes "12,50" under a Polish culture and parses back to
                    // 12.50.
                    forma.Id = int.Parse(data["FormaId"].ToString());
                    forma.NazwaPlatnosci = data["FormaPl"].ToString();
                    forma.Kwota = decimal.Parse(data["Kwota"].ToString());
                    forma.Waluta = data["Waluta"].ToString();
                    forma.KwotaWGlownej = decimal.Parse(data["KwotaGl"].ToString());
                    forma.WalutaGlowna = data["WalutaGl"].ToString();

                    bilans.Add(forma);
                }

                // An empty result set gives an empty list rather than null, so null from this
                // method only ever comes from one of the catch blocks.
                return bilans;
                
            }
            catch (BrakZapytaniaException ex)
            {
                // This overload gets no query text, because the lookup that failed produced none.
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                // The query text or procedure name is passed along with the exception so the error
                // data shows which statement failed.
                wynik = F_ustawDaneBledu(ex, zapytanie);

                return null;
            }
            finally
            {
                // Closing the reader frees the shared connection for the next command; with one
                // connection, SqlClient allows only one open reader unless multiple active result
                // sets are enabled.
                if(data != null)
                {
                    data.Close();
                    data.Dispose();
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------

        public List<CzasTrwaniaSesji> F_zwrocCzasyTrwaniaSesji(int sesja, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string zapytanie = string.Empty;
            SqlDataReader data = null;

            try
            {
                List<CzasTrwaniaSesji> czasy = new List<CzasTrwaniaSesji>();

                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // Same pattern as the balance methods: a stored procedure run for one session,
                // here returning one row per break with a leave time and an optional return time.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("przerwysesji").Tresc;
                SqlCommand com = new SqlCommand(zapytanie, conn);
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@sesja", sesja);
                data = com.ExecuteReader();

                while (data.Read())
                {
                    CzasTrwaniaSesji czas = new CzasTrwaniaSesji();

                    // The leave time must not be NULL: a DBNull value would turn into an empty
                    // string and DateTime.Parse would throw. The value is formatted and parsed in
                    // the same current culture, so it round-trips.
                    czas.Wyjscie = DateTime.Parse(data["wyjscie"].ToString());

                    var powrot = data["powrot"];

                    // A NULL return time is mapped to a null Powrot instead of being parsed, so a
                    // row with no return yet does not throw.
                    if(!(powrot == DBNull.Value))
                        czas.Powrot = DateTime.Parse(powrot.ToString());
                    else
                        czas.Powrot = null;

                    czasy.Add(czas);
                }

                return czasy;

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);

                return null;
            }
            finally
            {
                if (data != null)
                {
                    data.Close();
                    data.Dispose();
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------

        public List<BilansDokumentu> F_zwrocBilansSprzedazy(int sesja, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string zapytanie = string.Empty;
            SqlDataReader data = null;

            try
            {
                List<BilansDokumentu> bilans = new List<BilansDokumentu>();

                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // Each row describes one document kind for the session, with its value in its own
                // currency and in the main currency, and its document count.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("bilanssprzedazy").Tresc;
                SqlCommand com = new SqlCommand(zapytanie, conn);
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@sesja", sesja);
                data = com.ExecuteReader();

                while (data.Read())
                {
                    BilansDokumentu dokument = new BilansDokumentu();

                    // Same ToString-then-Parse approach as the other balance methods, so a NULL in
                    // wartosc, wartoscgl, typ or liczbadok throws FormatException out of this
                    // method.
                    dokument.Wartosc = decimal.Parse(data["wartosc"].ToString());
                    dokument.WartoscWGlownej = decimal.Parse(data["wartoscgl"].ToString());
                    dokument.Waluta = data["waluta"].ToString();
                    dokument.WalutaGlowna = data["walutagl"].ToString();
                    dokument.Typ = int.Parse(data["typ"].ToString());
                    dokument.NazwaDokumentu = data["nazwa"].ToString();
                    dokument.IloscDokumentow = int.Parse(data["liczbadok"].ToString());

                    bilans.Add(dokument);
                }

                return bilans;

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);

                return null;
            }
            finally
            {
                if (data != null)
                {
                    data.Close();
                    data.Dispose();
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------

        public List<Wojewodztwo> F_zwrocDaneWojewodztw(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;
            SqlDataReader dataReader = null;

            try
            {
                SqlConnection dzialajacePolaczenie = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // No CommandType is set, so the stored text runs as a plain SQL batch
                // (CommandType.Text, the default), unlike the stored-procedure calls above.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("danewojewodztw").Tresc;
                SqlCommand command = new SqlCommand(zapytanie, dzialajacePolaczenie);

                dataReader = command.ExecuteReader();

                // The list is created only after the reader has opened, so a failure in
                // ExecuteReader never allocates it; an empty table still returns an empty list.
                List<Wojewodztwo> listaWynikow = new List<Wojewodztwo>();

                while (dataReader.Read())
                {
                    var nowyRek = new Wojewodztwo();

                    // Id goes through ToString and int.Parse, so any integer-like column type is
                    // accepted, but a NULL Id throws FormatException.
                    nowyRek.Id = int.Parse(dataReader["Id"].ToString());
                    nowyRek.Nazwa = dataReader["Nazwa"].ToString();

                    listaWynikow.Add(nowyRek);
                }

                return listaWynikow;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);

                return null;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------

        public List<Promocja> F_zwrocDanePromocji(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            // zapytanie holds the lookup key and zapytanieTekst holds the resolved SQL; only the
            // text is passed to F_ustawDaneBledu on SqlException.
            string zapytanie = "PobierzNowePromocje";
            string zapytanieTekst = string.Empty;
            SqlConnection dzialajacePolaczenie = null;
            SqlDataReader dataReader = null;

            try
            {
                dzialajacePolaczenie = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                zapytanieTekst = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                SqlCommand command = new SqlCommand(zapytanieTekst, dzialajacePolaczenie);
                // The command type comes from the query definition, so this first query can be
                // either a procedure or a batch; the two follow-up commands keep the default Text
                // type.
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // The configured timeout applies only to this first command; the commands built
                // later in this method keep SqlCommand's default CommandTimeout.
                command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                dataReader = command.ExecuteReader();

                // The headers must be read first, because the two later passes look up promotions
                // in this list by Id and attach customers and products to them.
                List<Promocja> nowePromocje = F_przetlumaczNowePromocje(dataReader);

                // The header reader is closed before the next ExecuteReader, because the shared
                // connection can hold only one open reader at a time.
                dataReader.Close();
                zapytanie = "PobierzKontrahentowPromocji";
                zapytanieTekst = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                command = new SqlCommand(zapytanieTekst, dzialajacePolaczenie);
                dataReader = command.ExecuteReader();

                // Each row adds a customer or customer-group id to the matching promotion object
                // in place, so the list itself gains no elements here.
                F_przetlumaczKontrahentowiGrKhNowychPromocji(ref nowePromocje, dataReader);

                dataReader.Close();

                zapytanie = "PobierzTowaryPromocji";
                zapytanieTekst = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc;
                command = new SqlCommand(zapytanieTekst, dzialajacePolaczenie);
                dataReader = command.ExecuteReader();

                // This last reader is not closed here; the finally block closes it after the
                // method returns its list.
                F_przetlumaczTowaryiGrTwNowychPromocji(ref nowePromocje, dataReader);

                return nowePromocje;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieTekst);

                return null;
            }
            finally
            {
                // The connection check only matters when F_zwrocSqlConnection itself threw, and in
                // that case the reader is already null, so the reader check decides whether Close
                // runs.
                if (dzialajacePolaczenie != null && dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------

        private List<Promocja> F_przetlumaczNowePromocje(SqlDataReader dane)
        {
            // The reader is read to its end but not closed here; the caller closes it before it
            // runs the next command.
            List<Promocja> nowePromocje = new List<Promocja>();

            while (dane.Read())
            {
                // Direct casts require exact column types: (int) on a bigint column or (decimal)
                // on a float column throws InvalidCastException. Only Nazwa, Rabat, CennikId and
                // the four dates are checked for DBNull (they map to "", 0 or null), so a NULL in
                // any other column throws.
                Promocja nowa = new Promocja()
                {
                    Id = (int)dane["Id"],
                    Nazwa = dane["Nazwa"] == DBNull.Value ? "" : (string)dane["Nazwa"],
                    Rabat = dane["Rabat"] == DBNull.Value ? 0 : (decimal)dane["Rabat"],
                    DataOd = dane["Od"] == DBNull.Value ? null : (DateTime?)Convert.ToDateTime(dane["Od"]),
                    DataDo = dane["Do"] == DBNull.Value ? null : (DateTime?)Convert.ToDateTime(dane["Do"]),
                    Nieaktywna = (bool)dane["Nieaktywna"],
                    CennikId = dane["CennikId"] == DBNull.Value ? null : (int?)dane["CennikId"],
                    OgraniczonaCzasowo = (bool)dane["OgraniczonaCzasowo"],
                    Interwal = (int)dane["Interwal"],
                    CalyDzien = (bool)dane["CalyDzien"],
                    Robocze = (bool)dane["Robocze"],
                    PoczatekZCyklu = dane["PoczatekZCyklu"] == DBNull.Value ? null : (DateTime?)Convert.ToDateTime(dane["PoczatekZCyklu"]),
                    CoIle = (int)dane["CoIle"],
                    DniTygodnia = (int)dane["DniTygodnia"],
                    DzienMiesiaca = (int)dane["DzienMiesiaca"],
                    DefinicjaZlozona = (bool)dane["DefinicjaZlozona"],
                    DzienPorzadek = (int)dane["DzienPorzadek"],
                    DzienRodzaj = (int)dane["DzienRodzaj"],
                    Miesiac = (int)dane["Miesiac"],
                    RodzajPowtorzen = (int)dane["RodzajPowtorzen"],
                    IlePowtorzen = (int)dane["IlePowtorzen"],
                    KoniecPowtorzen = dane["KoniecPowtorzen"] == DBNull.Value ? null : (DateTime?)Convert.ToDateTime(dane["KoniecPowtorzen"]),
                    CzyDowolnaGrKh = (bool)dane["CzyDowolnaGrKh"],
                    CzyDowolnaGrTw = (bool)dane["CzyDowolnaGrTw"]
                };

                nowePromocje.Add(nowa);
            }

            return nowePromocje;
        }

        /// <summary>
        /// Each row links one product id to a promotion: CzyGrupa true sends IdTowar to the product
        /// groups and false sends it to the single products. Find is a linear scan, so 200
        /// promotions and 5000 rows take up to 1,000,000 comparisons. If no promotion in the list
        /// has that IdPromocja, Find returns null and the call throws NullReferenceException, which
        /// F_zwrocDanePromocji does not catch.
        /// </summary>
        private void F_przetlumaczTowaryiGrTwNowychPromocji(ref List<Promocja> nowePromocje, SqlDataReader dane)
        {
            while(dane.Read())
            {
                if((bool)dane["CzyGrupa"])
                    nowePromocje.Find(p => p.Id == (int)dane["IdPromocja"]).DodajDoGrupTowarow((int)dane["IdTowar"]);
                else
                    nowePromocje.Find(p => p.Id == (int)dane["IdPromocja"]).DodajDoTowarow((int)dane["IdTowar"]);                
            }
        }

        /// <summary>
        /// Mirrors the product pass for customers: CzyGrupa picks between customer groups and
        /// single customers, with the same linear lookup by IdPromocja and the same
        /// NullReferenceException when a row names a promotion that is not in the list.
        /// </summary>
        private void F_przetlumaczKontrahentowiGrKhNowychPromocji(ref List<Promocja> nowePromocje, SqlDataReader dane)
        {
            while (dane.Read())
            {
                if ((bool)dane["CzyGrupa"])
                    nowePromocje.Find(p => p.Id == (int)dane["IdPromocja"]).DodajDoGrupKontrahentow((int)dane["IdKontrahent"]);
                else
                    nowePromocje.Find(p => p.Id == (int)dane["IdPromocja"]).DodajDoKontrahentow((int)dane["IdKontrahent"]);
            }
        }

        // ------------------------------------------------------------------------------------------------------

        public List<GrupaKontrahenta> F_zwrocGrupyKontrahentow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;
            SqlDataReader dataReader = null;

            try
            {
                SqlConnection dzialajacePolaczenie = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("ustawieniasynchronizacji").Tresc;
                SqlCommand command = new SqlCommand(zapytanie, dzialajacePolaczenie);
                // The sync settings are read first, because their subject mode decides which of
                // the two group queries runs below.
                command.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("ustawieniasynchronizacji").TypZapytania;

                dataReader = command.ExecuteReader();

                // sprawdzenie ustawien synchronizacji

                dataReader.Read();

                SyncDefinicja syncInfo = new SyncDefinicja();

                // PodmiotParam is kept as text and is only used in the Automatyczni branch, where
                // it becomes the @idy parameter that lists the wanted group ids.
                string param = dataReader["PodmiotParam"].ToString();
                // The boxed column value is unboxed straight to the enum, which works only when
                // the column's CLR type matches the enum's underlying type; any other type throws
                // InvalidCastException.
                syncInfo.Kontrahenci.Tryb = (UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum)dataReader["TypZestawuPodmiotu"];

                // The settings reader is closed before either branch opens its own reader on the
                // same connection.
                dataReader.Close();
                dataReader.Dispose();

                // Modes Nic, Wszystko and Reczni all return the full group list from
                // "grupypodmiot"; only Automatyczni narrows the list to the ids stored in the
                // settings.
                if(syncInfo.Kontrahenci.Tryb == UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Nic ||
                   syncInfo.Kontrahenci.Tryb == UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Wszystko ||
                   syncInfo.Kontrahenci.Tryb == UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Reczni)
                {
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("grupypodmiot").Tresc;
                    command = new SqlCommand(zapytanie, dzialajacePolaczenie);

                    dataReader = command.ExecuteReader();

                    List <GrupaKontrahenta> listaWynikow = new List<GrupaKontrahenta>();

                    while (dataReader.Read())
                    {
                        GrupaKontrahenta nowyRek = new GrupaKontrahenta();

                        // Id is cast directly, but Nazwa goes through ToString, so a NULL name
                        // here becomes an empty string instead of throwing.
                        nowyRek.Id = (int)(dataReader["Id"]);
                        nowyRek.Nazwa = dataReader["Nazwa"].ToString();

                        listaWynikow.Add(nowyRek);
                    }

                    dataReader.Close();
                    dataReader.Dispose();

                    return listaWynikow;
                }
                else if (syncInfo.Kontrahenci.Tryb == UstawieniaKontrahentow.UstawieniaSyncKontrahentowEnum.Automatyczni)
                {
                    // Only in this branch is the query run as a stored procedure with the
                    // configured timeout and three typed parameters.
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                    command = new SqlCommand(zapytanie, dzialajacePolaczenie);
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;
                    
                    // The enum values are cast to int so that the procedure receives plain integer
                    // codes for the object type and the kind of data set.
                    command.Parameters.Add("@typobiektu",SqlDbType.Int).Value = (int)TypObiektuSynchronizacji.Podmiot;
                    command.Parameters.Add("@typZestawu",SqlDbType.Int).Value = (int)TypZestawuDanychSync.IdyGrupyKontrahentow;
                    // No size is given, so SqlClient takes the parameter size from the length of
                    // the param string.
                    command.Parameters.Add("@idy", SqlDbType.NVarChar).Value = param;

                    dataReader = command.ExecuteReader();

                    List<GrupaKontrahenta> listaWynikow = new List<GrupaKontrahenta>();

                    while (dataReader.Read())
                    {
                        GrupaKontrahenta nowyRek = new GrupaKontrahenta();

                        nowyRek.Id = (int)dataReader["Id"];
                        // Unlike the other branch, Nazwa is cast to string, so a NULL name throws
                        // InvalidCastException here instead of becoming "".
                        nowyRek.Nazwa = (string)dataReader["Nazwa"];

                        listaWynikow.Add(nowyRek);
                    }

                    // This reader is left open on return; the finally block closes it.
                    return listaWynikow;
                }

                // jak nie wybrany zaden przypadek
                return null;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);

                return null;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------

        public List<FormaBilansu> F_zwrocBilansPlatnosci(int sesja, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string zapytanie = string.Empty;
            SqlDataReader data = null;

            try
            {
                List<FormaBilansu> bilans = new List<FormaBilansu>();

                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // Same mapping and error handling as F_zwrocBilansRoznicowy; only the query key
                // differs, so a change to the FormaBilansu columns must be made in all four
                // balance readers.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("bilansplatnosci").Tresc;
                SqlCommand com = new SqlCommand(zapytanie, conn);
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@sesja", sesja);
                data = com.ExecuteReader();

                while (data.Read())
                {
                    FormaBilansu forma = new FormaBilansu();

                    forma.Id = int.Parse(data["FormaId"].ToString());
                    forma.NazwaPlatnosci = data["FormaPl"].ToString();
                    forma.Kwota = decimal.Parse(data["Kwota"].ToString());
                    forma.Waluta = data["Waluta"].ToString();
                    forma.KwotaWGlownej = decimal.Parse(data["KwotaGl"].ToString());
                    forma.WalutaGlowna = data["WalutaGl"].ToString();

                    bilans.Add(forma);
                }

                return bilans;

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);

                return null;
            }
            finally
            {
                if (data != null)
                {
                    data.Close();
                    data.Dispose();
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------

        public List<FormaBilansu> F_zwrocBilansPobran(int sesja, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string zapytanie = string.Empty;
            SqlDataReader data = null;

            try
            {
                List<FormaBilansu> bilans = new List<FormaBilansu>();

                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // Same shape as the other FormaBilansu readers, using the query key
                // "bilanspobran"; NULL numeric columns throw FormatException the same way.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("bilanspobran").Tresc;
                SqlCommand com = new SqlCommand(zapytanie, conn);
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@sesja", sesja);
                data = com.ExecuteReader();

                while (data.Read())
                {
                    FormaBilansu forma = new FormaBilansu();

                    forma.Id = int.Parse(data["FormaId"].ToString());
                    forma.NazwaPlatnosci = data["FormaPl"].ToString();
                    forma.Kwota = decimal.Parse(data["Kwota"].ToString());
                    forma.Waluta = data["Waluta"].ToString();
                    forma.KwotaWGlownej = decimal.Parse(data["KwotaGl"].ToString());
                    forma.WalutaGlowna = data["WalutaGl"].ToString();

                    bilans.Add(forma);
                }

                return bilans;

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);

                return null;
            }
            finally
            {
                if (data != null)
                {
                    data.Close();
                    data.Dispose();
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------

        public List<FormaBilansu> F_zwrocBilansSaldoKoncowe(int sesja, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;

            string zapytanie = string.Empty;
            SqlDataReader data = null;

            try
            {
                List<FormaBilansu> bilans = new List<FormaBilansu>();

                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // Same shape as the other FormaBilansu readers, using the query key
                // "bilanskoncowy"; an empty result set returns an empty list.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("bilanskoncowy").Tresc;
                SqlCommand com = new SqlCommand(zapytanie, conn);
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@sesja", sesja);
                data = com.ExecuteReader();

                while (data.Read())
                {
                    FormaBilansu forma = new FormaBilansu();

                    forma.Id = int.Parse(data["FormaId"].ToString());
                    forma.NazwaPlatnosci = data["FormaPl"].ToString();
                    forma.Kwota = decimal.Parse(data["Kwota"].ToString());
                    forma.Waluta = data["Waluta"].ToString();
                    forma.KwotaWGlownej = decimal.Parse(data["KwotaGl"].ToString());
                    forma.WalutaGlowna = data["WalutaGl"].ToString();

                    bilans.Add(forma);
                }

                return bilans;

            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);

                return null;
            }
            finally
            {
                if (data != null)
                {
                    data.Close();
                    data.Dispose();
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------

        public DrukarkaFiskalnaUstawienia F_zwrocUstawieniaDrukarkiFiskalnej(int idStanowiska, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;
            SqlDataReader dataReader = null;

            try
            {
                SqlConnection dzialajacePolaczenie = this.F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // The stored text runs as a plain batch (CommandType.Text, the default) with
                // @posid bound to the workstation id.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("drukarkafiskalnastanowiska").Tresc;
                SqlCommand command = new SqlCommand(zapytanie, dzialajacePolaczenie);
                command.Parameters.AddWithValue("@posid", idStanowiska);

                dataReader = command.ExecuteReader();

                // It stays null when there are no rows, so a null return with wynik still BezBledu
                // means no printer is configured, not an error.
                DrukarkaFiskalnaUstawienia listaWynikow = null;

                // Only the first row is mapped; any further rows for the same workstation are
                // ignored.
                if (dataReader.HasRows == true)
                {
                    dataReader.Read();

                    listaWynikow = new DrukarkaFiskalnaUstawienia();

                    listaWynikow.Id = int.Parse(dataReader["iddrukarki"].ToString());
                    // The direct string cast means a NULL adresserwisu throws InvalidCastException
                    // before Parsuj runs. Columns read with ToString instead become "" on NULL.
                    listaWynikow.AdresSerwisu = AdresSerwisuFiskalizacji.Parsuj((string)dataReader["adresserwisu"]);
                    listaWynikow.NazwaKonfiguracjiFiskalnej = dataReader["nazwakonfiguracjifiskalnej"].ToString();
                    listaWynikow.Protokol = dataReader["Protokol"].ToString();
                    listaWynikow.NazwaUrzadzenia = (string)dataReader["nazwaurzadzenia"];
                    listaWynikow.DrukujNumerSystemowy = (bool)dataReader["NumerSystemowy"];

                    // The int is cast to the enum without any range check, so a stored code that
                    // has no named member still becomes a TypKomunikatuMera value.
                    var wartoscTypuLinii1 = (int)dataReader["TypLinii1"];
                    listaWynikow.TypLinii1 = (DrukarkaFiskalnaUstawienia.TypKomunikatuMera)wartoscTypuLinii1;
                    listaWynikow.DodatkowaLinia1 = dataReader["Linia1"].ToString();

                    var wartoscTypuLinii2 = (int)dataReader["TypLinii2"];
                    listaWynikow.TypLinii2 = (DrukarkaFiskalnaUstawienia.TypKomunikatuMera)wartoscTypuLinii2;
                    listaWynikow.DodatkowaLinia2 = dataReader["Linia2"].ToString();

                    listaWynikow.DrukujRabaty = (bool)dataReader["DrukujRabaty"];

                    // Direct string cast: a NULL value in this column throws InvalidCastException
                    // rather than giving an empty string.
                    listaWynikow.StawkaOplatyRecyklingowej = (string)dataReader["StawkaOplatyRecyklingowej"];
                }

                return listaWynikow;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);

                return null;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------

        public CzytnikRSUstawienia F_zwrocUstawieniaCzytnikaRS(int idStanowiska, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;
            SqlDataReader dataReader = null;

            try
            {
                SqlConnection dzialajacePolaczenie = this.F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // Same single-row pattern as the printer settings: a plain batch with @posid, and
                // null with no error when the workstation has no row.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("czytnikirslista").Tresc;
                SqlCommand command = new SqlCommand(zapytanie, dzialajacePolaczenie);
                command.Parameters.AddWithValue("@posid", idStanowiska);

                dataReader = command.ExecuteReader();

                CzytnikRSUstawienia listaWynikow = null;

                if (dataReader.HasRows == true)
                {
                    dataReader.Read();

                    listaWynikow = new CzytnikRSUstawienia();
                    listaWynikow.Id = int.Parse(dataReader["idwagi"].ToString());
                    listaWynikow.IloscBitowDanych = int.Parse(dataReader["iloscbitowdanych"].ToString());
                    // The stored numbers are cast straight to System.IO.Ports enums: a stored 1
                    // gives StopBits.One and 2 gives StopBits.Two, and for parity 0 gives
                    // Parity.None and 2 gives Parity.Even. Out-of-range numbers are not rejected
                    // here.
                    listaWynikow.IloscBitowStopu = (StopBits)int.Parse(dataReader["iloscbitowstopu"].ToString());
                    listaWynikow.Parzystosc = (Parity)int.Parse(dataReader["parzystosc"].ToString());
                    listaWynikow.PredkoscTransmisji = int.Parse(dataReader["predkosctransmisji"].ToString());
                    // The port name is copied as stored, and a NULL value becomes an empty string
                    // through ToString.
                    listaWynikow.Port = dataReader["port"].ToString();
                }

                return listaWynikow;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanie);

                return null;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                    dataReader.Dispose();
                }
            }
        }
    }
}
