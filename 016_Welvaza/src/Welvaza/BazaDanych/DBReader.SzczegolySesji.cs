/*
 * Reads device settings and session details from the shared SQL connection into domain objects.
 * Every method follows one pattern: set the out Wynik to no-error, fetch the SQL text by key from
 * m_zapytaniaHandler, run it with a bound parameter, map the first row (or every row) onto an
 * object, and close the reader in finally. A BrakZapytaniaException or SqlException is turned into
 * a Wynik by F_ustawDaneBledu and the method returns null; other exception types are not caught.
 * All commands run on the connection from F_zwrocSqlConnection(Wspolny), so each reader is closed
 * before the next command is issued on it. That constraint drives the step order in the printer
 * lookup, which chains into F_zwrocZnakiSterujace, and in the full session lookup, which runs ten
 * queries to fill one Sesja.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Forest.Obiekty;
using Forest.Presenter.Base;
using Forest.Urzadzenia.ObiektyUstawien;
using System.Windows.Forms;
using System.ServiceProcess;
using Forest.Common.DB;

namespace Forest.BazaDanych
{
    public partial class DBReader
    {
        #region Ustawienia
        #region Urzadzenia
        /// <summary>
        /// Returns the scale serial settings for workstation idStanowiska. Null comes back both
        /// when the workstation has no row (wynik stays BezBledu) and after a caught error (wynik
        /// holds the error), so callers must check wynik.RodzajBledu to tell the two apart.
        /// </summary>
        public WagaUstawienia F_zwrocUstawieniaWagi( 
            Int32 idStanowiska,
            out Wynik wynik )
        {
            // wynik is assigned before the try so the out parameter is set on every exit path,
            // including a normal return of null.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            // Declared outside the try so the SqlException handler can pass the query text to
            // F_ustawDaneBledu; it is still empty if the failure happens before the text is
            // fetched.
            String zapytanie = String.Empty;
            SqlDataReader dr = null;
            try
            {
                // Neither the connection's opening nor its closing happens in this method; it only
                // borrows the connection that F_zwrocSqlConnection returns.
                SqlConnection sqlConnection = F_zwrocSqlConnection( TypSqlConnectionEnum.Wspolny );

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "wagastanowiska" ).Tresc;

                SqlCommand sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                // The workstation id is bound as @posid rather than concatenated into the SQL
                // text.
                sqlCommand.Parameters.AddWithValue( "@posid", idStanowiska );

                dr = sqlCommand.ExecuteReader();
                WagaUstawienia wagaUstawienia = null;

                if ( dr.HasRows )
                {
                    // Only the first row is mapped; any further rows for the same workstation are
                    // ignored.
                    dr.Read();
                    wagaUstawienia = new WagaUstawienia();

                    // Values pass through ToString and Int32.Parse, so a NULL column (which yields
                    // an empty string) or non-numeric text raises a FormatException, which is not
                    // among the caught types and reaches the caller.
                    wagaUstawienia.Id = Int32.Parse( dr["idwagi"].ToString() ); 
                    wagaUstawienia.IloscBitowDanych = Int32.Parse( dr["iloscbitowdanych"].ToString() );
                    // The stored integer is cast straight to the System.IO.Ports enum, e.g. 1
                    // gives StopBits.One and 2 gives StopBits.Two; the cast does not reject a
                    // number outside the enum.
                    wagaUstawienia.IloscBitowStopu = ( System.IO.Ports.StopBits ) Int32.Parse( dr["iloscbitowstopu"].ToString() );
                    wagaUstawienia.KoniecDanych = Int32.Parse( dr["koniecdanych"].ToString() );
                    wagaUstawienia.PoczatekDanych = Int32.Parse( dr["poczatekdanych"].ToString() );
                    // Same direct cast for Parity: 0 gives None, 1 Odd, 2 Even.
                    wagaUstawienia.Parzystosc = ( System.IO.Ports.Parity ) Int32.Parse( dr["parzystosc"].ToString() );
                    wagaUstawienia.PredkoscTransmisji = Int32.Parse( dr["predkosctransmisji"].ToString() );
                    wagaUstawienia.KomendaWazenia = dr["komendawazenia"].ToString();
                    wagaUstawienia.Port = dr["port"].ToString();
                    // Unlike the other columns this value is unboxed directly, so the column must
                    // come back as a non-null bit.
                    wagaUstawienia.WysylanieSekwencyjne = ( Boolean ) dr["WysylanieSekwencyjne"];

                }
                return wagaUstawienia;
            }
            catch ( BrakZapytaniaException bzEx )
            {
                // A missing query has no SQL text to report, so only the exception goes to
                // F_ustawDaneBledu; the SqlException branch also passes the query.
                wynik = F_ustawDaneBledu( bzEx );
                return null;
            }
            catch ( SqlException SqlEx )
            {
                wynik = F_ustawDaneBledu( SqlEx, zapytanie ); 
                return null;
            }
            finally
            {
                // The finally block closes the reader after a normal return as well as after a
                // caught error; the connection itself is left as it was.
                if ( dr != null )
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
        }
        /// <summary>
        /// Same pattern as the scale lookup but maps only the display's port; null means either no
        /// row for the workstation or a caught error, distinguished by wynik.
        /// </summary>
        public WyswietlaczUstawienia F_zwrocUstawieniaWyswietlacza( Int32 idStanowiska, out Wynik wynik )
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            String zapytanie = String.Empty;
            SqlDataReader dr = null;
            try
            {
                SqlConnection sqlConnection = F_zwrocSqlConnection( TypSqlConnectionEnum.Wspolny );

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "wyswietlaczstanowiska" ).Tresc;

                SqlCommand sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.Parameters.AddWithValue( "@posid", idStanowiska );

                dr = sqlCommand.ExecuteReader();
                WyswietlaczUstawienia wyswietlaczUstawienia = null;

                if ( dr.HasRows )
                {
                    dr.Read();
                    wyswietlaczUstawienia = new WyswietlaczUstawienia();
                    // ToString on a NULL port column gives an empty string rather than null.
                    wyswietlaczUstawienia.Port = dr["port"].ToString();
                }
                return wyswietlaczUstawienia;
            }
            catch ( BrakZapytaniaException bzEx )
            {
                wynik = F_ustawDaneBledu( bzEx );
                return null;
            }
            catch ( SqlException SqlEx )
            {
                wynik = F_ustawDaneBledu( SqlEx, zapytanie ); 
                return null;
            }
            finally
            {
                if ( dr != null )
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
        }
        #endregion
        /// <summary>
        /// Loads one set of printer control strings by record id; the four values are kept as the
        /// stored text, and a NULL column becomes an empty string via DBNull.ToString.
        /// </summary>
        public ZnakiSterujace F_zwrocZnakiSterujace( Int32 id, out Wynik wynik )
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            String zapytanie = String.Empty;
            SqlDataReader dr = null;
            try
            {
                SqlConnection sqlConnection = F_zwrocSqlConnection( TypSqlConnectionEnum.Wspolny );

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "kodysterujaceoid" ).Tresc;

                SqlCommand sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.Parameters.AddWithValue( "@id", id );

                dr = sqlCommand.ExecuteReader();
                ZnakiSterujace kodySterujace = null;

                if ( dr.HasRows )
                {
                    dr.Read();
                    kodySterujace = new ZnakiSterujace();

                    kodySterujace.ResetOn = dr["ResetOn"].ToString();
                    kodySterujace.NlqOn = dr["Nlq"].ToString();
                    kodySterujace.CPI17On = dr["CPI17"].ToString();
                    kodySterujace.CPI20On = dr["CPI20"].ToString();
                }
                return kodySterujace;
            }
            catch ( BrakZapytaniaException bzEx )
            {
                wynik = F_ustawDaneBledu( bzEx );
                return null;
            }
            catch ( SqlException SqlEx )
            {
                wynik = F_ustawDaneBledu( SqlEx, zapytanie ); 
                return null;
            }
            finally
            {
                if ( dr != null )
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
        }
        /// <summary>
        /// Loads text-printer settings and then, with a second query on the same connection, the
        /// control codes those settings reference.
        /// </summary>
        public DrukarkaTekstowaUstawienia F_zwrocUstawieniaDrukarkiTekstowej( Int32? idDrukarki, out Wynik wynik )
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            String zapytanie = String.Empty;
            // A missing printer id is not treated as an error: the method returns null with wynik
            // still BezBledu, and no query is run.
            if ( !idDrukarki.HasValue )
                return null;

            SqlDataReader dr = null;
            try
            {
                SqlConnection sqlConnection = F_zwrocSqlConnection( TypSqlConnectionEnum.Wspolny );

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "drukarkatekstowaoid" ).Tresc;

                SqlCommand sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.Parameters.AddWithValue( "@id", idDrukarki );

                dr = sqlCommand.ExecuteReader();
                DrukarkaTekstowaUstawienia drukarkaTekstowaUstawienia = null;

                // Stays -1 only when no row was read; in that case the settings object is null and
                // the control-code lookup below is skipped.
                Int32 drukarkaZnakiSterujaceId = -1;

                if ( dr.HasRows )
                {
                    dr.Read();
                    drukarkaTekstowaUstawienia = new DrukarkaTekstowaUstawienia();

                    drukarkaTekstowaUstawienia.Nazwa = dr["nazwa"].ToString();
                    drukarkaTekstowaUstawienia.Drukarka = dr["Drukarka"].ToString();
                    // Parsed from text, so a NULL or non-numeric value throws a FormatException
                    // that is not caught here.
                    drukarkaTekstowaUstawienia.LiczbaWierszyNaStronie = Int32.Parse( dr["LiczbaWierszyNaStronie"].ToString() );
                    // The stored integer is cast to CPIEnum without a range check.
                    drukarkaTekstowaUstawienia.CPI = (DrukarkaTekstowaUstawienia.CPIEnum)Int32.Parse( dr["cpi"].ToString() );
                    // A bit column converts through ToString to "True" or "False", which
                    // Boolean.Parse accepts; a NULL column gives an empty string, which it
                    // rejects.
                    drukarkaTekstowaUstawienia.NLQ = Boolean.Parse( dr["nlq"].ToString() );
                    drukarkaTekstowaUstawienia.DrukujNapisOryginalKopia = Boolean.Parse( dr["drukujnapisoryginalkopia"].ToString() );
                    // The code-page text stored on the row is used as the key into
                    // StronaKodowa.Slownik.
                    drukarkaTekstowaUstawienia.StronaKodowa = 
                        StronaKodowa.Slownik[dr["StronaKodowa"].ToString()];

                    // The control-code record id is kept and read after this reader is closed,
                    // because the second query needs the connection to itself.
                    drukarkaZnakiSterujaceId = Int32.Parse( dr[ "znakisterujace" ].ToString() );
                }
                //if not closed before F_zwrocZnakiSterujace, receiving error:
                //There is already an open DataReader associated with this Connection which must be closed first.
                if ( dr != null )
                {
                    dr.Close();
                    dr.Dispose();
                    // Setting dr to null keeps the finally block from closing the same reader a
                    // second time.
                    dr = null;
                }

                // The nested call writes its own result into wynik, so an error while reading
                // control codes reaches the caller even though the settings object is still
                // returned, with KodySterujace null.
                if ( drukarkaTekstowaUstawienia != null )
                    drukarkaTekstowaUstawienia.KodySterujace = F_zwrocZnakiSterujace( drukarkaZnakiSterujaceId, out wynik);

                return drukarkaTekstowaUstawienia;
            }
            catch ( BrakZapytaniaException bzEx )
            {
                wynik = F_ustawDaneBledu( bzEx );
                return null;
            }
            catch ( SqlException SqlEx )
            {
                wynik = F_ustawDaneBledu( SqlEx, zapytanie ); 
                return null;
            }
            finally
            {
                if ( dr != null )
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
        }
        #endregion
        #region Sesje
        /// <summary>
        /// Zwraca szczegoly sesji na podstawie jej Id. 
        /// </summary>
        /// <param name="sesjaId"></param>
        /// <param name="wynik"></param>
        public Obiekty.Sesja F_zwrocSzczegolySesji(
            Int32 sesjaId,
            out Wynik wynik )
        {
            // As in the device lookups, wynik starts as BezBledu and is replaced only by the
            // no-session branch or a caught error.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            String zapytanie = String.Empty;
            SqlDataReader dr = null;
            try
            {
                // The session is assembled in stages, each closing its reader before the next
                // command on the shared connection; the Logger lines record which stage was
                // reached.
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły sesji - Etap 1" );
                SqlConnection sqlConnection =
                    F_zwrocSqlConnection( TypSqlConnectionEnum.Wspolny );

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "zwrocdanesesji" ).Tresc;
                SqlCommand sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                // The query texts name stored procedures, so every command here sets
                // StoredProcedure and binds @sesja as its input.
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                dr = sqlCommand.ExecuteReader();
                // If no session matches sesjaId, null is returned with the error in wynik.
                if ( !dr.Read() )
                {
                    wynik.RodzajBledu = Wynik.TypBledu.BladSQL;
                    wynik.Komunikat = "Brak sesji o Id " + sesjaId + ".";
                    wynik.ZapytanieSQL = zapytanie;
                    return null;
                }
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły sesji - Etap 2" );
                Obiekty.Sesja sesja = new Obiekty.Sesja();
                // Id and Otwarcie are unboxed directly and must be non-null; the other three dates
                // map DBNull to a null DateTime?.
                sesja.Id = ( Int32 ) dr["Id"];
                sesja.DataOtwarcia = ( DateTime ) dr["Otwarcie"];
                sesja.DataZamkniecia = dr["Zamkniecie"] == DBNull.Value ? null :
                                                  ( DateTime? ) dr["Zamkniecie"];
                sesja.DataLogowania = dr["Logowanie"] == DBNull.Value ? null :
                                                  ( DateTime? ) dr["Logowanie"];
                sesja.DataWylogowania = dr["Wylogowanie"] == DBNull.Value ? null :
                                                  ( DateTime? ) dr["Wylogowanie"];
                Int32? stanowiskoId = dr["Stanowisko"] == DBNull.Value ? null :
                                                  ( Int32? ) dr["Stanowisko"];
                // A Stanowisko object is created only when the session row carries a workstation
                // id; otherwise the property keeps whatever the Sesja constructor gave it.
                if ( stanowiskoId.HasValue )
                {
                    sesja.Stanowisko = new Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia();
                    sesja.Stanowisko.Id = stanowiskoId.Value;
                    sesja.Stanowisko.Nazwa = dr["StanowiskoNazwa"].ToString();
                    sesja.Stanowisko.NazwaSieciowa = dr["StanowiskoNazwaSieciowa"].ToString();
                }

                // dr still refers to this closed reader until it is reassigned, so a later failure
                // leads finally to call Close again, which has no effect on a closed
                // SqlDataReader.
                dr.Close();
                dr.Dispose();
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły sesji - Etap 3" );

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "sprawdzstansesjisos" ).Tresc;
                sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                // @statusSOS and @komunikat are filled by the procedure; ExecuteNonQuery is enough
                // because no rows are read, and output values are readable once it returns.
                sqlCommand.Parameters.Add( "@statusSOS", System.Data.SqlDbType.Int ).Direction =
                    System.Data.ParameterDirection.Output;
                sqlCommand.Parameters.Add( "@komunikat", System.Data.SqlDbType.NVarChar, 100 ).Direction =
                    System.Data.ParameterDirection.Output;

                sqlCommand.ExecuteNonQuery();

                // A NULL @komunikat becomes an empty string; @statusSOS is unboxed straight into
                // the enum and so must come back as a non-null int.
                sesja.Komunikat = sqlCommand.Parameters["@komunikat"].Value.ToString();
                sesja.StatusSOS = ( Obiekty.Sesja.StatusSesjiSOS )sqlCommand.Parameters["@statusSOS"].Value;

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "zwrocoperatorowsesji" ).Tresc;
                sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                dr = sqlCommand.ExecuteReader();

                // Each row is one user with a role in rodzaj that picks the Sesja property to
                // fill; roles other than the three listed are skipped, and if a role repeats, the
                // last row wins.
                while ( dr.Read() )
                {
                    Obiekty.Uzytkownik uzytkownik = new Obiekty.Uzytkownik();
                    uzytkownik.Id = ( Int32 ) dr["id"];
                    uzytkownik.Imie = dr["imie"].ToString();
                    uzytkownik.Nazwisko = dr["nazwisko"].ToString();
                    switch ( dr["rodzaj"].ToString() )
                    {
                        case "sprzedawca":
                            {
                                sesja.Operator = uzytkownik;
                                break;
                            }
                        case "otwierajacy":
                            {
                                sesja.Otwierajacy = uzytkownik;
                                break;
                            }
                        case "zamykajacy":
                            {
                                sesja.Zamykajacy = uzytkownik;
                                break;
                            }
                    }
                }
                dr.Close();
                dr.Dispose();
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły sesji - Etap 4" );
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "bilanspoczatkowy" ).Tresc;
                sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                dr = sqlCommand.ExecuteReader();
                // Gathers per-payment-form balances from the five balance queries that follow,
                // keyed by FormaId, so all amounts for one form end up on one object.
                Dictionary<Int32, FormaPlatnosciBilans> slownikBilansowe = new Dictionary<Int32, FormaPlatnosciBilans>();
                while ( dr.Read() )
                {
                    Int32 formaId = ( Int32 ) dr["FormaId"];
                    // The first query that returns a given FormaId creates its entry with name and
                    // both currencies; later queries only set their own amount fields, so a form
                    // seen only in bilanspobran still gets a full entry with the other amounts at
                    // their defaults.
                    if ( !slownikBilansowe.ContainsKey( formaId ) )
                    {
                        slownikBilansowe.Add( formaId, new FormaPlatnosciBilans() );
                        slownikBilansowe[formaId].Id = formaId;
                        slownikBilansowe[formaId].Nazwa = dr["FormaPl"].ToString();
                        slownikBilansowe[formaId].Waluta = new Waluta( dr["Waluta"].ToString(), null, 0 );
                        slownikBilansowe[formaId].WalutaGlowna = new Waluta( dr["WalutaGl"].ToString(), null, 0 );
                    }
                    // Amounts are assigned, not added: if this query returns rows (FormaId 2,
                    // Kwota 100) and then (FormaId 2, Kwota 40), Otwarcie ends at 40.
                    slownikBilansowe[formaId].Otwarcie = ( Decimal ) dr["Kwota"];
                    slownikBilansowe[formaId].OtwarcieGlowna = ( Decimal ) dr["KwotaGl"];
                }
                dr.Close();
                dr.Dispose();
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły sesji - Etap 5" );
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "bilansplatnosci" ).Tresc;
                sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                dr = sqlCommand.ExecuteReader();
                while ( dr.Read() )
                {
                    Int32 formaId = ( Int32 ) dr["FormaId"];
                    if ( !slownikBilansowe.ContainsKey( formaId ) )
                    {
                        slownikBilansowe.Add( formaId, new FormaPlatnosciBilans() );
                        slownikBilansowe[formaId].Id = formaId;
                        slownikBilansowe[formaId].Nazwa = dr["FormaPl"].ToString();
                        slownikBilansowe[formaId].Waluta = new Waluta( dr["Waluta"].ToString(), null, 0 );
                        slownikBilansowe[formaId].WalutaGlowna = new Waluta( dr["WalutaGl"].ToString(), null, 0 );
                    }
                    // Typ picks which pair of fields the row fills; for FormaId 1, rows Faktura
                    // 200 and Paragon 50 set Faktury to 200 and Paragony to 50 on the same entry.
                    // A row of any other type only creates the entry if it is new.
                    switch ( ( Dokument.TypDokumentuEnum ) dr["Typ"] )
                    {
                        case Dokument.TypDokumentuEnum.Faktura:
                            {
                                slownikBilansowe[formaId].Faktury = ( Decimal ) dr["Kwota"];
                                slownikBilansowe[formaId].FakturyGlowna = ( Decimal ) dr["KwotaGl"];
                                break;
                            }
                        case Dokument.TypDokumentuEnum.Paragon:
                            {
                                slownikBilansowe[formaId].Paragony = ( Decimal ) dr["Kwota"];
                                slownikBilansowe[formaId].ParagonyGlowna = ( Decimal ) dr["KwotaGl"];
                                break;
                            }
                        case Dokument.TypDokumentuEnum.KFaktura:
                            {
                                slownikBilansowe[formaId].Zwroty = ( Decimal ) dr["Kwota"];
                                slownikBilansowe[formaId].ZwrotyGlowna = ( Decimal ) dr["KwotaGl"];
                                break;
                            }
                        case Dokument.TypDokumentuEnum.FakturaDetaliczna:
                            {
                                slownikBilansowe[formaId].FakturyDetaliczne = ( Decimal ) dr["Kwota"];
                                slownikBilansowe[formaId].FakturyDetaliczneGlowna = ( Decimal ) dr["KwotaGl"];
                                break;
                            }
                    }
                }
                dr.Close();
                dr.Dispose();
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły sesji - Etap 6" );
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "bilanszamknieciasos" ).Tresc;
                sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                dr = sqlCommand.ExecuteReader();
                while ( dr.Read() )
                {
                    Int32 formaId = ( Int32 ) dr["FormaId"];
                    if ( !slownikBilansowe.ContainsKey( formaId ) )
                    {
                        slownikBilansowe.Add( formaId, new FormaPlatnosciBilans() );
                        slownikBilansowe[formaId].Id = formaId;
                        slownikBilansowe[formaId].Nazwa = dr["FormaPl"].ToString();
                        slownikBilansowe[formaId].Waluta = new Waluta( dr["Waluta"].ToString(), null, 0 );
                        slownikBilansowe[formaId].WalutaGlowna = new Waluta( dr["WalutaGl"].ToString(), null, 0 );
                    }
                    // Closing amounts follow the same rule: create the entry if new, then
                    // overwrite this pair of fields.
                    slownikBilansowe[formaId].Zamkniecie = ( Decimal ) dr["Kwota"];
                    slownikBilansowe[formaId].ZamkniecieGlowna = ( Decimal ) dr["KwotaGl"];
                }
                dr.Close();
                dr.Dispose();
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły sesji - Etap 7" );
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "bilansroznicowy" ).Tresc;
                sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                dr = sqlCommand.ExecuteReader();
                while ( dr.Read() )
                {
                    Int32 formaId = ( Int32 ) dr["FormaId"];
                    if ( !slownikBilansowe.ContainsKey( formaId ) )
                    {
                        slownikBilansowe.Add( formaId, new FormaPlatnosciBilans() );
                        slownikBilansowe[formaId].Id = formaId;
                        slownikBilansowe[formaId].Nazwa = dr["FormaPl"].ToString();
                        slownikBilansowe[formaId].Waluta = new Waluta( dr["Waluta"].ToString(), null, 0 );
                        slownikBilansowe[formaId].WalutaGlowna = new Waluta( dr["WalutaGl"].ToString(), null, 0 );
                    }
                    // The difference amounts are read as returned by the procedure, not computed
                    // from the other fields here.
                    slownikBilansowe[formaId].Roznica = ( Decimal ) dr["Kwota"];
                    slownikBilansowe[formaId].RoznicaGlowna = ( Decimal ) dr["KwotaGl"];
                }
                dr.Close();
                dr.Dispose();
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły sesji - Etap 8" );
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "bilanspobran" ).Tresc;
                sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                dr = sqlCommand.ExecuteReader();
                while ( dr.Read() )
                {
                    Int32 formaId = ( Int32 ) dr["FormaId"];
                    if ( !slownikBilansowe.ContainsKey( formaId ) )
                    {
                        slownikBilansowe.Add( formaId, new FormaPlatnosciBilans() );
                        slownikBilansowe[formaId].Id = formaId;
                        slownikBilansowe[formaId].Nazwa = dr["FormaPl"].ToString();
                        slownikBilansowe[formaId].Waluta = new Waluta( dr["Waluta"].ToString(), null, 0 );
                        slownikBilansowe[formaId].WalutaGlowna = new Waluta( dr["WalutaGl"].ToString(), null, 0 );
                    }
                    // Last of the five balance queries; after it, the dictionary holds every
                    // FormaId seen in any of them.
                    slownikBilansowe[formaId].Pobrania = ( Decimal ) dr["Kwota"];
                    slownikBilansowe[formaId].PobraniaGlowna = ( Decimal ) dr["KwotaGl"];
                }
                dr.Close();
                dr.Dispose();
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły sesji - Etap 9" );
                // The dictionary values are copied into a new list, so Bilans is empty rather than
                // null when no balance query returned rows.
                sesja.Bilans = new List<FormaPlatnosciBilans>();
                foreach ( FormaPlatnosciBilans fpb in slownikBilansowe.Values )
                {
                    sesja.Bilans.Add( fpb );
                }
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "przerwysesji" ).Tresc;
                sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                dr = sqlCommand.ExecuteReader();
                // The list is created before reading, so a session without breaks gets an empty
                // list.
                sesja.PrzerwySesji = new List<PrzerwySesji>();
                while ( dr.Read() )
                {
                    PrzerwySesji przerwaSesji = new PrzerwySesji();
                    przerwaSesji.DataWyjscia = ( DateTime ) dr["wyjscie"];
                    // A break that has no return time yet gets a null DataPowrotu; DataWyjscia is
                    // unboxed directly and must be non-null.
                    przerwaSesji.DataPowrotu = dr["powrot"] != DBNull.Value ? ( DateTime? ) dr["powrot"] : null;

                    sesja.PrzerwySesji.Add( przerwaSesji );
                }
                dr.Close();
                dr.Dispose();
                // The last stage uses ExecuteScalar and opens no reader, so dr is cleared to leave
                // finally nothing to close.
                dr = null;

                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "doplatydomanka" ).Tresc;
                sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                // ExecuteScalar gives the first column of the first row, null when there are no
                // rows and DBNull for a NULL value; any result that is not a boxed Decimal becomes
                // zero, e.g. DBNull gives 0 while 12.50 stays 12.50, and an int result would also
                // give 0.
                Object rValue = sqlCommand.ExecuteScalar();
                Decimal doplataDoManka = rValue is Decimal ? ( Decimal )rValue : Decimal.Zero;
                sesja.DoplataDoManka = doplataDoManka;

                // Reached only after all ten queries succeed; any caught error on the way discards
                // the partly built session and returns null.
                return sesja;
            }
            catch ( BrakZapytaniaException bzEx )
            {
                wynik = F_ustawDaneBledu( bzEx );
                return null;
            }
            catch ( SqlException SqlEx )
            {
                wynik = F_ustawDaneBledu( SqlEx, zapytanie ); 
                return null;
            }
            finally
            {
                if ( dr != null )
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
        }
        /// <summary>
        /// Zwraca czesciowe dane wybranej sesji
        /// </summary>
        public Obiekty.Sesja F_zwrocCzescioweSzczegolySesji( 
            Int32 sesjaId,
            out Wynik wynik )
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            String zapytanie = String.Empty;
            SqlDataReader dr = null;
            try
            {
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły częściowe sesji - Etap 1" );
                SqlConnection sqlConnection =
                    F_zwrocSqlConnection( TypSqlConnectionEnum.Wspolny );
                // Runs only the first stage of F_zwrocSzczegolySesji with the same procedure and
                // the same no-session handling, leaving SOS state, operators, balances, breaks and
                // the shortage top-up unset.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie( "zwrocdanesesji" ).Tresc;
                SqlCommand sqlCommand = new SqlCommand( zapytanie, sqlConnection );
                sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                sqlCommand.Parameters.AddWithValue( "@sesja", sesjaId );
                dr = sqlCommand.ExecuteReader();
                if ( !dr.Read() )
                {
                    wynik.RodzajBledu = Wynik.TypBledu.BladSQL;
                    wynik.Komunikat = "Brak sesji o Id " + sesjaId + ".";
                    wynik.ZapytanieSQL = zapytanie;
                    return null;
                }
                Logger.F_loguj( "Zaczynam pobieranie... Szczegóły częściowe sesji - Etap 2" );
                Obiekty.Sesja sesja = new Obiekty.Sesja();
                // Unlike the full lookup, a NULL Id gives 0 instead of an exception; Otwarcie is
                // still unboxed directly and must be non-null.
                sesja.Id = dr["Id"] != DBNull.Value ? ( Int32 ) dr["Id"] : 0;
                sesja.DataOtwarcia = ( DateTime ) dr["Otwarcie"];
                sesja.DataZamkniecia = dr["Zamkniecie"] == DBNull.Value ? null :
                    ( DateTime? ) dr["Zamkniecie"];
                sesja.DataLogowania = dr["Logowanie"] == DBNull.Value ? null :
                    ( DateTime? ) dr["Logowanie"];
                sesja.DataWylogowania = dr["Wylogowanie"] == DBNull.Value ? null :
                    ( DateTime? ) dr["Wylogowanie"];
                Int32? stanowiskoId = dr["Stanowisko"] == DBNull.Value ? null :
                                                  ( Int32? ) dr["Stanowisko"];
                if ( stanowiskoId.HasValue )
                {
                    sesja.Stanowisko = new Forest.Urzadzenia.ObiektyUstawien.StanowiskoUstawienia();
                    sesja.Stanowisko.Id = stanowiskoId.Value;
                    sesja.Stanowisko.Nazwa = dr["StanowiskoNazwa"].ToString();
                    sesja.Stanowisko.NazwaSieciowa = dr["StanowiskoNazwaSieciowa"].ToString();
                }
                // The reader is still open at this return; the finally block closes it after the
                // return value has been captured.
                return sesja;
            }
            catch ( BrakZapytaniaException bzEx )
            {
                wynik = F_ustawDaneBledu( bzEx );
                return null;
            }
            catch ( SqlException SqlEx )
            {
                wynik = F_ustawDaneBledu( SqlEx, zapytanie ); 
                return null;
            }
            finally
            {
                // Also runs after the no-session return above, which leaves its reader open until
                // this point.
                if ( dr != null )
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
        }
        #endregion
    }
}
