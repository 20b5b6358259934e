/*
 * Reads sales-system settings, external-system connection settings, clients and predefined
 * quantities from the database, and writes a sales document's type, buyer, description, totals and
 * return data through stored procedures. Each data method follows the same path: it resets `wynik`
 * to BezBledu, asks `F_zwrocSqlConnection` for either the shared (Wspolny) or the document
 * (Dokument) connection, and fetches the SQL text by key from `m_zapytaniaHandler`. It then
 * executes the command and maps the columns it needs. A `BrakZapytaniaException` or `SqlException`
 * is turned into a `Wynik` by one of the two `F_ustawDaneBledu` overloads, and the method returns
 * null or false instead of throwing. Two `F_konwertujNaObraz` overloads turn a byte array column
 * into a `Bitmap`.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Forest.Common;
using Forest.Obiekty;
using System.IO;
using static Forest.Obiekty.Kontekst;
using System.Drawing;

using static Forest.Obiekty.Kategoria;
using Forest.Ustawienia;
using static Forest.Obiekty.Dzial;
using static Forest.Licencje.DostawcaManageraLicencji;
using Forest.Licencje;
using Forest.Common.DB;


namespace Forest.BazaDanych
{
    public partial class DBReader
    {
        /// <summary>
        /// Maps the first row of the "parametrysprzedazy" query onto a new `ParametrySystemu`.
        /// Returns null, with the error in `wynik`, only for a missing query or a `SqlException`.
        /// Parse and cast failures in the mapping are not caught and reach the caller.
        /// </summary>
        public ParametrySystemu F_zwrocParametrySystemu(out Wynik wynik)
        {
            // Callers read success from `wynik`. It starts as BezBledu and is replaced only in the
            // catch blocks, so a returned object always comes with a BezBledu result.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;
            // Declared outside the try so the finally block can close the reader on every exit
            // path, including after an exception.
            SqlDataReader reader = null;

            try
            {
                // Settings come from the shared connection, not the per-document one used by the
                // write methods below.
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("parametrysprzedazy").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, conn);
                // The command's `CommandType` is left as Text, so the stored query text runs as a
                // plain SQL batch.
                reader = cmd.ExecuteReader();
                // Only the first row is read. The result of `Read` is not checked, so the query is
                // expected to return exactly one settings row.
                reader.Read();

                ParametrySystemu parametrySystemu = new ParametrySystemu();

                // The main price list is the only field here that treats DBNull specially. DBNull
                // becomes a null `BiezacyCennikId`, while any value goes through `ToString` and
                // `int.Parse`.
                object res =reader["cennikglowny"];

                if (res != DBNull.Value)
                    parametrySystemu.BiezacyCennikId = int.Parse(reader["cennikglowny"].ToString());
                else
                    parametrySystemu.BiezacyCennikId = null;

                // Most fields are read by converting the column to a string and parsing it. A
                // DBNull value becomes an empty string, and `int.Parse` or `bool.Parse` then
                // throws `FormatException`, which is not caught here. `bool.Parse` accepts "True"
                // and "False" regardless of case, which is what a bit column gives through
                // `ToString`.
                parametrySystemu.InterwalDialogu = int.Parse(reader["interwaldialogu"].ToString());
                parametrySystemu.FiskalizacjaOnLineSprzedazy = bool.Parse(reader["typwydruku"].ToString());
                parametrySystemu.ZapisOnLineSprzedazy = bool.Parse(reader["typzapisudobazy"].ToString());
                // Integer codes are cast straight to enum types. A number with no matching enum
                // member is still accepted and kept as that numeric value.
                parametrySystemu.Zacheta = (ParametrySystemu.ZachetaNowyDokumentEnum)int.Parse(reader["zacheta"].ToString());
                parametrySystemu.ZachetaPoPozycji = (ParametrySystemu.ZachetaNowaPozycjaEnum)int.Parse(reader["zachetapopozycji"].ToString());
                parametrySystemu.KontrolaStanowMagazynowych = (ParametrySystemu.KontrolaStanowEnum)int.Parse(reader["kontrolastanow"].ToString());
                parametrySystemu.ZaokraglanieIlosci = int.Parse(reader["ilosczaokraglanie"].ToString());
                parametrySystemu.IdentyfikacjaKoduKreskowego = (ParametrySystemu.SposobIdentyfikacjiKoduKreskowegoEnum)int.Parse(reader["identyfikacjakodukresk"].ToString());

                // Unlike the parsed fields, this uses a direct unboxing cast. The column must come
                // back as a .NET int (SQL int), or the cast throws `InvalidCastException`.
                Dokument.TypDokumentuEnum dokumentDomyslny = (Dokument.TypDokumentuEnum)reader["dokumentdomyslny"];
                // Unboxed directly as bool, so the column must be a non-null bit.
                parametrySystemu.DomyslnyDokumentUproszczony = (bool)reader["DomyslnyUproszczony"];

                // The stored default document is kept as read unless the simplified flag changes
                // it below.
                parametrySystemu.DomyslnyDokument = dokumentDomyslny;
                // Example: dokumentdomyslny = FakturaSprzedazy and DomyslnyUproszczony = true give
                // FakturaSprzedazyUproszczona. With the flag false, or with any other document
                // type, the value read is kept unchanged.
                if (parametrySystemu.DomyslnyDokumentUproszczony && dokumentDomyslny == Dokument.TypDokumentuEnum.FakturaSprzedazy)
                {
                    parametrySystemu.DomyslnyDokument = Dokument.TypDokumentuEnum.FakturaSprzedazyUproszczona;
                }

                // Text columns use only `ToString`, so DBNull turns into an empty string and no
                // exception is thrown.
                parametrySystemu.NaglowekDokumentu = reader["naglowekdok"].ToString();
                parametrySystemu.AktualizujStanyMagazynowe = bool.Parse(reader["stanwyswietlany"].ToString());
                parametrySystemu.TypLogowania = (ParametrySystemu.LogowanieTypEnum)int.Parse(reader["typlogowania"].ToString());
                parametrySystemu.TypDologowania = (ParametrySystemu.LogowanieTypEnum)int.Parse(reader["typdologowania"].ToString());
                parametrySystemu.ObcinajNieznaczaceCyfryWIlosci = bool.Parse(reader["ucinaniezer"].ToString());
                parametrySystemu.KodKreskowyUcinajWiodace = bool.Parse(reader["kodkreskowyucinajwiodace"].ToString());
                parametrySystemu.PrefiksKlienta = reader["prefiksklienta"].ToString();
                parametrySystemu.SufiksKlienta = reader["sufiksklienta"].ToString();
                parametrySystemu.PrefiksUzytkownika = reader["prefiksuzytkownika"].ToString();
                parametrySystemu.SufiksUzytkownika = reader["sufiksuzytkownika"].ToString();
                parametrySystemu.PrefiksTowaru = reader["prefikstowaru"].ToString();
                parametrySystemu.SufiksTowaru = reader["sufikstowaru"].ToString();
                parametrySystemu.UzywajBeepera = bool.Parse(reader["beeper"].ToString());
                parametrySystemu.IloscBuforowanychCennikow = int.Parse(reader["cennikowwbuforze"].ToString());
                // The main currency is built from two columns into a fresh `Waluta`. Only its
                // symbol and name are set here.
                parametrySystemu.WalutaGlowna = new Waluta();
                parametrySystemu.WalutaGlowna.Symbol = reader["walutaglowna"].ToString();
                parametrySystemu.WalutaGlowna.Nazwa = reader["nazwawaluty"].ToString();
                parametrySystemu.ConnectionTimeout = int.Parse(reader["timeout"].ToString());
                parametrySystemu.CenaOtwarta = (ParametrySystemu.CenaOtwartaEnum)int.Parse(reader["cenaotwarta"].ToString());
                parametrySystemu.DoWazenia = bool.Parse(reader["dowazenia"].ToString());
                parametrySystemu.TrybPracyZmianowej = (ParametrySystemu.TrybPracyZmianowejEnum)int.Parse(reader["pracazmianowa"].ToString());
                parametrySystemu.ZamknijAplikacjePoWylogowaniu = bool.Parse(reader["zwolnieniestanowiskapowylogowaniu"].ToString());
                parametrySystemu.ZamknijAplikacjePoSesji = bool.Parse(reader["zwolnieniestanowiskaposesji"].ToString());
                parametrySystemu.SzufladaOtwarcieMoment = (ParametrySystemu.SzufladaOtwarcieMomentEnum)int.Parse(reader["momentszuflada"].ToString());
                parametrySystemu.FiskalizacjaMoment = (ParametrySystemu.FiskalizacjaMomentEnum)int.Parse(reader["momentfiskalizacja"].ToString());
                parametrySystemu.TowaryPowiazane = (ParametrySystemu.TowaryPowiazaneEnum)int.Parse(reader["towarypowiazane"].ToString());
                parametrySystemu.MozliwoscGraficznegoWydrukuFaktury = bool.Parse(reader["mozliwoscwydrukufaktury"].ToString());
                parametrySystemu.MozliwoscGraficznegoWydrukuParagonu = bool.Parse(reader["mozliwoscwydrukuparagonu"].ToString());
                parametrySystemu.MozliwoscTekstowegoWydrukuParagonu = bool.Parse(reader["MozliwoscTekstowegoWydrukuParagonu"].ToString());
                parametrySystemu.MozliwoscTekstowegoWydrukuFaktury = bool.Parse(reader["MozliwoscTekstowegoWydrukufaktury"].ToString());
                parametrySystemu.MultiDokumenty = bool.Parse(reader["multidokumenty"].ToString());
                parametrySystemu.OkresZwroty = int.Parse(reader["okreszwroty"].ToString());

                // The fiscal printing options for invoices and receipts, read in the same
                // parse-or-cast style as above.
                parametrySystemu.DrukujFakturyFiskalnie = bool.Parse(reader["DrukujFakturyFiskalnie"].ToString());
                parametrySystemu.FiskalizujFaktury = (ParametrySystemu.FiskalizacjaFaktur)int.Parse(reader["FiskalizujFaktury"].ToString());
                parametrySystemu.FiskalizujFakturyZOpakowaniami = (ParametrySystemu.FakturaZOpakowaniami)int.Parse(reader["FakturaZOpakowaniami"].ToString());
                parametrySystemu.FiskalizujParagony = bool.Parse(reader["FiskalizujParagony"].ToString());

                parametrySystemu.DomyslnyRabatKwotowy = bool.Parse(reader["DomyslnyRabatKwotowy"].ToString());
                parametrySystemu.DodajPozycjeDoFakturyDetalicznej = bool.Parse(reader["DodajWszystkoFakturaDet"].ToString());
                parametrySystemu.ZezwalajNaZWdlaFakturyDetalicznej = bool.Parse(reader["ZezwalajNaZwDlaFsDet"].ToString());

                parametrySystemu.KontrolaNIP = (ParametrySystemu.TypKontroliNIP)int.Parse(reader["KontrolaNIP"].ToString());
                parametrySystemu.OkresFakturyDetaliczne = int.Parse(reader["fakturydetaliczneokres"].ToString());

                // The remaining enum fields from here on are unboxed with `(int)`, so each of
                // these columns must be a non-null SQL int.
                parametrySystemu.KontrahenciFSu = (ParametrySystemu.KontrahenciDlaFSu)(int)reader["KontrahenciFSu"];

                parametrySystemu.WydrukStornoFiskalizacjaOffline = bool.Parse(reader["WydrukStornoOffline"].ToString());

                parametrySystemu.ZezwalajNaZWDoPANiefiskalnego = (ParametrySystemu.ZwrotyDoParagonowNiefiskalnych)(int)reader["ZWDoPANiefiskalnego"];
                parametrySystemu.ZezwalajNaFSDDoPANiefiskalnego = (ParametrySystemu.ZwrotyDoParagonowNiefiskalnych)(int)reader["FSDDoPANiefiskalnego"];
                parametrySystemu.DaneEwidZwrotowWymagane = bool.Parse(reader["EwidZWWymagana"].ToString());
                parametrySystemu.FiskalizujIdNabywcyPA = bool.Parse(reader["IdNabywcyFiskalizacjaPA"].ToString());
                parametrySystemu.FiskalizujIdNabywcyPAi = bool.Parse(reader["IdNabywcyFiskalizacjaPAi"].ToString());
                parametrySystemu.FiskalizujIdNabywcyFS = bool.Parse(reader["IdNabywcyFiskalizacjaFS"].ToString());
                parametrySystemu.FiskalizujIdNabywcyFSu = bool.Parse(reader["IdNabywcyFiskalizacjaFSu"].ToString());
                parametrySystemu.ObslugaPromocji = (ParametrySystemu.ObslugaPromocjiEnum)(int)reader["ObslugaPromocji"];
                parametrySystemu.StrategiaRabatowania = (ParametrySystemu.StrategiaRabatowaniaEnum)(int)reader["StrategiaRabatowania"];
                parametrySystemu.StosowaniePromocji = (ParametrySystemu.StosowaniePromocjiEnum)(int)reader["StosowaniePromocji"];
                // Defaults to Brak so that installations without the 2.01 licence never touch the
                // DodatkoweKodyKreskowe column.
                parametrySystemu.DodatkoweKodyKreskowe = ParametrySystemu.DodatkoweKodyKresk.Brak;
                // The licence check uses the connection string from the application settings. The
                // extra barcode column is read only when rights to version 2.01 are granted.
                if (DostawcaManageraLicencji.ManagerLicencji.CzyPosiadaUprawnieniaDoWersji(Ustawienia.Ustawienia.UstawieniaInstance.ConnectionString, NumerWersji.Id_Wersja_2_01))
                {
                    parametrySystemu.DodatkoweKodyKreskowe = (ParametrySystemu.DodatkoweKodyKresk)(int)reader["DodatkoweKodyKreskowe"];
                }
                parametrySystemu.OplatyDodatkowe = (ParametrySystemu.ObslugaOplatDodatkowych)(int)reader["ObslugaOplatDodatkowych"];
                // Three-state value: an empty string, which is also what DBNull gives, maps to
                // null. Otherwise the text is parsed, so "True" gives true and "False" gives
                // false.
                parametrySystemu.ZgodaNaWysylanieInformacji = !string.IsNullOrEmpty(reader["ZgodaNaWysylanieInformacji"].ToString()) ? (bool?)bool.Parse(reader["ZgodaNaWysylanieInformacji"].ToString()) : null;
                return parametrySystemu;
            }
            catch (BrakZapytaniaException exp)
            {
                // The query key was not found. The error kind is BrakZapytania and no settings
                // object is returned.
                wynik = F_ustawDaneBledu(exp);
                return null;
            }
            catch (SqlException sqlExp)
            {
                // The query text is passed along so the error result records which SQL failed.
                wynik = F_ustawDaneBledu(sqlExp, zapytanie);
                return null;
            }
            finally
            {
                // Runs after both the return and the catch paths. The reader is null only when the
                // failure happened before `ExecuteReader` returned.
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs the "anulujdokumentsprzedazy" stored procedure for `dokumentId` on the shared
        /// connection. The outcome is reported only through `wynik`.
        /// </summary>
        public void F_anulujBiezacyDokument(int dokumentId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("anulujdokumentsprzedazy").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, conn);
                // The text from the query handler is treated as a stored procedure name here, not
                // as a SQL batch.
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@dokumentId", dokumentId);
                cmd.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException exp)
            {
                wynik = F_ustawDaneBledu(exp);
            }
            catch (SqlException sqlExp)
            {
                wynik = F_ustawDaneBledu(sqlExp, zapytanie);
            }
        }

        /// <summary>
        /// Builds a new result for a missing query key. It copies only the exception's `Zapytanie`
        /// and sets BrakZapytania, leaving `Komunikat` unset.
        /// </summary>
        private Wynik F_ustawDaneBledu(BrakZapytaniaException exception)
        {
            Wynik wynik = new Wynik();

            wynik.ZapytanieSQL = exception.Zapytanie;
            wynik.RodzajBledu = Wynik.TypBledu.BrakZapytania;

            return wynik;
        }

        /// <summary>
        /// Converts a `SqlException` into a result carrying the server message and the SQL text
        /// that was running.
        /// </summary>
        private Wynik F_ustawDaneBledu(SqlException sqlException, String zapytanie)
        {
            Wynik wynik = new Wynik();

            wynik.Komunikat = sqlException.Message;
            wynik.ZapytanieSQL = zapytanie;

            // SQL Server severity classes 20 and above are fatal errors that normally end the
            // connection, so they are reported as BrakPolaczenia. Lower classes, such as
            // constraint or syntax errors, become BladSQL.
            if (sqlException.Class >= 20)
            {
                wynik.RodzajBledu = Wynik.TypBledu.BrakPolaczenia;
            }
            else
            {
                wynik.RodzajBledu = Wynik.TypBledu.BladSQL;
            }

            return wynik;
        }

        /// <summary>
        /// Updates a document's type, category, simplified flag, related document, description and
        /// contractor in one stored procedure call on the document connection. Returns true
        /// together with the full number the procedure assigns in `nrPelny`. On failure it returns
        /// false, with `nrPelny` left empty and the error in `wynik`.
        /// </summary>
        public Boolean F_zapiszTypIOdbiorceIOpisDokumentu(int dokumentId, int typDokumentu, Dokument powiazany,string opis, Podmiot kontrahent, int? kategoriaDokumentu, Boolean czyUproszczona, out String nrPelny, out Wynik wynik)
        {
            // Out parameters must be assigned before any return, so the number starts empty and
            // stays empty when a catch block returns false.
            nrPelny = string.Empty;
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Dokument);
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zmientypiodbiorcedokumentu").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@dokumentId", dokumentId);
                cmd.Parameters.AddWithValue("@typ", typDokumentu);
                // A null category is passed to AddWithValue as DBNull.Value.
                cmd.Parameters.AddWithValue("@kategoriaId", kategoriaDokumentu.HasValue ? (object)kategoriaDokumentu.Value : DBNull.Value);
                // The flag is sent as an int 1 or 0 rather than as a bool.
                cmd.Parameters.AddWithValue("@czyUproszczona", czyUproszczona ? 1 : 0);
                // Output parameter of up to 64 characters. The procedure writes the full document
                // number into it.
                cmd.Parameters.Add("@nrPelny", SqlDbType.NVarChar, 64);
                cmd.Parameters["@nrPelny"].Direction = ParameterDirection.Output;

                // The related document parameter is added only when one exists. Otherwise it is
                // left out of the call entirely rather than sent as NULL.
                if(powiazany != null)
                {
                    cmd.Parameters.Add("@dokumentPowiazanyId", SqlDbType.Int);
                    cmd.Parameters["@dokumentPowiazanyId"].Value = powiazany.Id;
                }
                // The description is typed as NVarChar(500). A null description is sent as DBNull
                // because a null `Value` would not be sent as a database NULL.
                cmd.Parameters.Add("@opis", SqlDbType.NVarChar,500);
                if (opis == null)
                    cmd.Parameters["@opis"].Value = DBNull.Value;
                else
                    cmd.Parameters["@opis"].Value = opis;

                // A missing contractor is sent as DBNull, which lets the procedure clear the
                // buyer.
                if (kontrahent != null)
                    cmd.Parameters.AddWithValue("@kontrahentId", kontrahent.Id);
                else
                    cmd.Parameters.AddWithValue("@kontrahentId", DBNull.Value);

                cmd.ExecuteNonQuery();
                // Read only after `ExecuteNonQuery`, when output values are filled in. If the
                // procedure leaves the output as NULL, the value is DBNull and `ToString` gives an
                // empty string.
                nrPelny = cmd.Parameters["@nrPelny"].Value.ToString();
                return true;

            }
            catch (BrakZapytaniaException exp)
            {
                wynik = F_ustawDaneBledu(exp);
                return false;
            }
            catch (SqlException sqlExp)
            {
                wynik = F_ustawDaneBledu(sqlExp, zapytanie);
                return false;
            }
        }

        /// <summary>
        /// Sets contractor `khId` on document `dokId` through the "aktualizujkontrahentadokumentu"
        /// stored procedure, using explicitly typed int parameters. Nothing is returned; errors go
        /// into `wynik`.
        /// </summary>
        public void F_aktualizujKontrahenta(int dokId, int khId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Dokument);
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("aktualizujkontrahentadokumentu").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@dokId", SqlDbType.Int).Value = dokId;
                cmd.Parameters.Add("@khId", SqlDbType.Int).Value = khId;
                cmd.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException exp)
            {
                wynik = F_ustawDaneBledu(exp);
            }
            catch (SqlException sqlExp)
            {
                wynik = F_ustawDaneBledu(sqlExp, zapytanie);
            }
        }

        /// <summary>
        /// Runs the "stworznowydokumentsprzedazy" stored procedure for an existing document id,
        /// with the employee, session, shop and optionally the till. Once the call succeeds, it
        /// notifies through `IPresenter` that the document id is set.
        /// </summary>
        public void F_zapiszDokument(int dokumentId, int sesjaId, int pracownikId, int sklepId,int kasaId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Dokument);
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("stworznowydokumentsprzedazy").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@dokumentId", dokumentId);
                cmd.Parameters.AddWithValue("@pracownikId", pracownikId);
                cmd.Parameters.AddWithValue("@sesjaId", sesjaId);
                cmd.Parameters.AddWithValue("@sklepId", sklepId);
                // A till id of zero or less is treated as no till, and the `@idKasy` parameter is
                // then left out.
                if (kasaId>0)    cmd.Parameters.AddWithValue("@idKasy", kasaId);
                // The program id is always sent as a database NULL.
                cmd.Parameters.AddWithValue("@programId", System.DBNull.Value);
                // If this call throws, control jumps to a catch block, so the notification below
                // is raised only after a successful save.
                cmd.ExecuteNonQuery();
                //wysyłamy infomację, że na danym Modelu ustawione jest Id Dokumentu 
                IPresenter.OnPobranoIdDokumentu();
            }
            catch (BrakZapytaniaException exp)
            {
                wynik = F_ustawDaneBledu(exp);
            }
            catch (SqlException sqlExp)
            {
                wynik = F_ustawDaneBledu(sqlExp, zapytanie);
            }
        }

        /// <summary>
        /// Reads the external-system connection settings from the "parametrygt" query into
        /// `UstawieniaGT` using the first row. Returns null with the error in `wynik` for a missing
        /// query or a `SqlException`.
        /// </summary>
        public UstawieniaGT F_zwrocUstawieniaGT(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;
            SqlDataReader reader = null;

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("parametrygt").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, conn);
                reader = cmd.ExecuteReader();
             
                UstawieniaGT ustawienia = new UstawieniaGT();
                
                reader.Read();

                // The autentykacjaSQL column is parsed with `bool.Parse` and stored in
                // `AutentykacjaWindows`.
                ustawienia.AutentykacjaWindows = bool.Parse(reader["autentykacjaSQL"].ToString());
                ustawienia.Baza = reader["Podmiot"].ToString();
                // An empty stored password stays empty. Any other value is passed through
                // `SzyfratorRSA.F_rozkodujCiag` before being stored.
                ustawienia.Haslo = reader["Haslo"].ToString().Length == 0 ? "" : SzyfratorRSA.F_rozkodujCiag(reader["Haslo"].ToString());
                ustawienia.Serwer = reader["Serwer"].ToString();
                ustawienia.Uzytkownik = reader["Uzytkownik"].ToString();
                ustawienia.Nazwa = reader["NazwaSysZewn"].ToString();
       
                return ustawienia;
            }
            catch (BrakZapytaniaException exp)
            {
                wynik = F_ustawDaneBledu(exp);
                return null;
            }
            catch (SqlException sqlExp)
            {
                wynik = F_ustawDaneBledu(sqlExp, zapytanie);
                return null;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns every client row from the "zwrocklientow" query as a `Podmiot`. The
        /// `zUproszczonymi` flag is passed to the query as a parameter. An empty result gives an
        /// empty list, while null means an error described in `wynik`.
        /// </summary>
        public List<Podmiot> F_zwrocPodmioty(Boolean zUproszczonymi, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;
            SqlDataReader reader = null;

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zwrocklientow").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, conn);

                cmd.Parameters.AddWithValue("@zUproszczonymi", zUproszczonymi);

                reader = cmd.ExecuteReader();

                List<Podmiot> podmioty = new List<Podmiot>();
                // Column names are collected once from the result schema and reused for every row,
                // so each `Podmiot` receives every column the query returns.
                List<string> listaKolumn = new List<string>();

                for (int i = 0; i < reader.FieldCount; i++)
                {
                    listaKolumn.Add(reader.GetName(i));
                }

                while (reader.Read())
                {
                    // Each client is built with `new Podmiot(true)`, the same constructor call
                    // used for the single-client lookup below.
                    Podmiot p = new Podmiot(true);

                    foreach (string pole in listaKolumn)
                    {
                        object wartosc = reader[pole];

                        // DBNull is converted to a plain null before assignment, so
                        // `F_przypiszWartoscDoPola` never receives DBNull.
                        if (wartosc == DBNull.Value)
                            wartosc = null;

                        p.F_przypiszWartoscDoPola(pole, wartosc);
                    }

                    podmioty.Add(p);
                }
                return podmioty;
            }
            catch (BrakZapytaniaException exp)
            {
                wynik = F_ustawDaneBledu(exp);
                return null;
            }
            catch (SqlException sqlExp)
            {
                wynik = F_ustawDaneBledu(sqlExp, zapytanie);
                return null;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads the list of predefined quantities from the "definiowaneiloscipOS" query, each with
        /// its id and decimal value. Returns an empty list when there are no rows and null on
        /// error.
        /// </summary>
        public List<PredefiniowanaIlosc> F_zwrocPredefiniowaneIlosci(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;
            SqlDataReader reader = null;

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("definiowaneiloscipOS").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, conn);
                // The workstation parameter is always sent as NULL.
                cmd.Parameters.AddWithValue("@idStanowiska", DBNull.Value);
                reader = cmd.ExecuteReader();

                List<PredefiniowanaIlosc> predefiniowaneIlosci = new List<PredefiniowanaIlosc>();
                while (reader.Read())
                {
                    PredefiniowanaIlosc pi = new PredefiniowanaIlosc();
                    pi.Id = int.Parse(reader["id"].ToString());
                    // The decimal is turned into text and parsed back. `ToString` and
                    // `decimal.Parse` both use the current culture, so the round trip keeps the
                    // value; for example, 0.5 becomes "0,5" under a comma culture and is read back
                    // as 0.5.
                    pi.Wartosc = decimal.Parse(reader["wartosc"].ToString());
                    predefiniowaneIlosci.Add(pi);
                }

                return predefiniowaneIlosci;
            }
            catch (BrakZapytaniaException exp)
            {
                wynik = F_ustawDaneBledu(exp);
                return null;
            }
            catch (SqlException sqlExp)
            {
                wynik = F_ustawDaneBledu(sqlExp, zapytanie);
                return null;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Looks up one client by card number with the "zwrocklienta" query and maps its columns
        /// the same way as `F_zwrocPodmioty`. Null with a BezBledu `wynik` means no client was
        /// found, while null with an error kind means the lookup failed.
        /// </summary>
        public Podmiot F_zwrocPodmiot(String nrKarty, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;
            SqlDataReader reader = null;

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zwrocklienta").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, conn);

                cmd.Parameters.AddWithValue("@klient", nrKarty);
                reader = cmd.ExecuteReader();
                // With no rows, the reader is closed and set to null here, so the finally block
                // skips it. The method returns null without setting an error.
                if (!reader.HasRows)
                {
                    reader.Close();
                    reader.Dispose();
                    reader = null;
                    return null;
                }

                List<string> listaKolumn = new List<string>();

                for (int i = 0; i < reader.FieldCount; i++)
                {
                    listaKolumn.Add(reader.GetName(i));
                }

                // Only the first matching row is mapped. Any further rows returned by the query
                // are ignored.
                reader.Read();

                Podmiot p = new Podmiot(true);
                foreach (string pole in listaKolumn)
                {
                    object wartosc = reader[pole];

                    if (wartosc == DBNull.Value)
                        wartosc = null;

                    p.F_przypiszWartoscDoPola(pole, wartosc);
                }

                return p;
            }
            catch (BrakZapytaniaException exp)
            {
                wynik = F_ustawDaneBledu(exp);
                return null;
            }
            catch (SqlException sqlExp)
            {
                wynik = F_ustawDaneBledu(sqlExp, zapytanie);
                return null;
            }
            finally
            {
                if (reader != null)
                {
                    if (reader != null)
                    {
                        reader.Close();
                        reader.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Decodes a byte array into a new `Bitmap` through a `MemoryStream`. For any other type it
        /// returns null, and `obiekt` must not be null because `GetType` is called on it.
        /// Exceptions from decoding invalid image data are not caught in this overload.
        /// </summary>
        public System.Drawing.Bitmap  F_konwertujNaObraz(object obiekt,bool f)
        {
            if(obiekt.GetType() == typeof(Byte[]))
            {
                byte[] b = (byte[])obiekt;
                MemoryStream ms = new MemoryStream(b, true);
                // Writes the array into its own backing buffer from offset 0, so the bytes stay
                // the same and the stream position ends at the array length.
                ms.Write(b, 0, b.Length);
                // GDI+ expects the source stream to stay open for the bitmap's lifetime, so the
                // decoded image is copied into an independent bitmap before the stream is closed.
                Bitmap bmp;
                using (Bitmap zrodlo = new Bitmap(ms))
                {
                    bmp = new Bitmap(zrodlo);
                }
                // Safe to close only because `bmp` was copied from the decoded image and no longer
                // depends on the stream.
                ms.Close();
                ms.Dispose();
                return bmp;
            }
            return null;	
        }

        /// <summary>
        /// Wrapper around the two-argument overload that turns any decoding exception into null.
        /// The type check here is outside the try, so a null `obiekt` still throws
        /// `NullReferenceException` to the caller.
        /// </summary>
        public Bitmap F_konwertujNaObraz(object obiekt)
        {
            if (obiekt.GetType() == typeof(Byte[]))
            {
                try
                {
                    return F_konwertujNaObraz(obiekt, true);
                }
                catch (Exception)
                {
                    return null;
                }

            }
            return null;
        }

        /// <summary>
        /// Saves a document's totals and, depending on its type, its return data or the receipt
        /// buyer id, using up to three stored procedures on the document connection. Returns true
        /// when every call needed for the type succeeded. Otherwise it returns false with the error
        /// in `wynik`.
        /// </summary>
        public Boolean F_zapiszPodsumowanieDokumentu(Dokument dokument, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanie = string.Empty;

            decimal netto = 0;
            decimal brutto = 0;
            decimal vat = 0;
            decimal opak_wyd = 0;
            decimal opak_przyj = 0;
            decimal calkowita = 0;

            // Net, gross and VAT are the sums over all VAT-rate entries. A document with no
            // entries gives zeros.
            foreach (Dokument.WartoscStawkiVat wartoscStawki in dokument.WartosciStawekVat)
            {
                netto += wartoscStawki.WartoscNetto;
                brutto += wartoscStawki.WartoscBrutto;
                vat += wartoscStawki.WartoscVat;
            }
            opak_wyd = dokument.WartoscOpakowanWydanych;
            opak_przyj = dokument.WartoscOpakowanPrzyjetych;
            // The total is the gross value plus both packaging values. Example: gross entries of
            // 123 and 108, packaging issued 5 and packaging received 2 give a total of 238.
            calkowita = brutto + opak_przyj + opak_wyd;

            // The sign depends on the type of the context's current document, not on the
            // `dokument` argument. For a sales return, all six amounts are negated, so the total
            // of 238 above is saved as -238.
            if (KontekstInstance.BiezacyDokument.Typ == Dokument.TypDokumentuEnum.ZwrotSprzedazy)
            {
                netto = -netto;
                brutto = -brutto;
                vat = -vat;
                opak_wyd = -opak_wyd;
                opak_przyj = -opak_przyj;
                calkowita = -calkowita;
            }

            try
            {
                SqlConnection conn = F_zwrocSqlConnection(TypSqlConnectionEnum.Dokument);
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("podsumowaniedokumentu").Tresc;
                SqlCommand cmd = new SqlCommand(zapytanie, conn);
                cmd.CommandType = CommandType.StoredProcedure;

                // All amounts are sent as SqlDbType.Decimal parameters along with the document id.
                cmd.Parameters.Add("@dokument", SqlDbType.Int);
                cmd.Parameters["@dokument"].Value = dokument.Id;

                cmd.Parameters.Add("@netto", SqlDbType.Decimal);
                cmd.Parameters["@netto"].Value = netto;

                cmd.Parameters.Add("@brutto", SqlDbType.Decimal);
                cmd.Parameters["@brutto"].Value = brutto;

                cmd.Parameters.Add("@vat", SqlDbType.Decimal);
                cmd.Parameters["@vat"].Value = vat;

                cmd.Parameters.Add("@opWyd", SqlDbType.Decimal);
                cmd.Parameters["@opWyd"].Value = opak_wyd;

                cmd.Parameters.Add("@opPrzyj", SqlDbType.Decimal);
                cmd.Parameters["@opPrzyj"].Value = opak_przyj;

                cmd.Parameters.Add("@calkowita", SqlDbType.Decimal);
                cmd.Parameters["@calkowita"].Value = calkowita;

                cmd.ExecuteNonQuery();

                // For a sales return, a second procedure ("zapisdanychzwrotu") stores the return
                // kind, the client's name and the sale date of the related document. `zapytanie`
                // is reassigned before each step, so a `SqlException` reports the step that
                // failed.
                if (dokument.Typ == Dokument.TypDokumentuEnum.ZwrotSprzedazy)
                {
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zapisdanychzwrotu").Tresc;
                    cmd = new SqlCommand(zapytanie, conn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.Add("@dokument", SqlDbType.Int);
                    cmd.Parameters["@dokument"].Value = dokument.Id;

                    cmd.Parameters.Add("@rodzajZwrotu", SqlDbType.Int);
                    cmd.Parameters["@rodzajZwrotu"].Value = (int)dokument.RodzajZwrotu;

                    cmd.Parameters.Add("@imieNazwiskoZwrot", SqlDbType.VarChar);
                    cmd.Parameters["@imieNazwiskoZwrot"].Value = dokument.ImieNazwiskoKlienta;

                    cmd.Parameters.Add("@datSprzedazyZwrot", SqlDbType.DateTime);
                    cmd.Parameters["@datSprzedazyZwrot"].Value =  dokument.DataSprzedazyPowiazanego;

                    cmd.ExecuteNonQuery();
                }

                // A customer return form uses the same "zapisdanychzwrotu" procedure but sends
                // only the document id and the related sale date.
                if (dokument.Typ == Dokument.TypDokumentuEnum.FormularzZwrotuKlienta)
                {
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zapisdanychzwrotu").Tresc;
                    cmd = new SqlCommand(zapytanie, conn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.Add("@dokument", SqlDbType.Int);
                    cmd.Parameters["@dokument"].Value = dokument.Id;
                    
                    cmd.Parameters.Add("@datSprzedazyZwrot", SqlDbType.DateTime);
                    cmd.Parameters["@datSprzedazyZwrot"].Value = dokument.DataSprzedazyPowiazanego;

                    cmd.ExecuteNonQuery();
                }

                // The buyer identification is saved for a receipt when it has no contractor or its
                // contractor is not individual; `||` skips the `Indywidualny` check when
                // `Kontrahent` is null. It sends the id type as an int and the id itself as
                // VarChar.
                if (dokument.Typ == Dokument.TypDokumentuEnum.Paragon && (dokument.Kontrahent == null || !dokument.Kontrahent.Indywidualny))
                {
                    zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zapisidnabywcyparagonu").Tresc;
                    cmd = new SqlCommand(zapytanie, conn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.Add("@dokument", SqlDbType.Int);
                    cmd.Parameters["@dokument"].Value = dokument.Id;
                    
                    cmd.Parameters.Add("@typNrIdent", SqlDbType.Int);
                    cmd.Parameters["@typNrIdent"].Value = (int)dokument.TypNrIdentNabywcy;
                    
                    cmd.Parameters.Add("@idNabywcy", SqlDbType.VarChar);
                    cmd.Parameters["@idNabywcy"].Value = dokument.NrIdentNabywcy;
                    
                    cmd.ExecuteNonQuery();
                }

                // Each statement runs on its own and no transaction is opened here. If a later
                // step fails, false is returned, but the steps already executed have run.
                return true;
            }
            catch (BrakZapytaniaException exp)
            {
                wynik = F_ustawDaneBledu(exp);
                return false;
            }
            catch (SqlException sqlExp)
            {
                wynik = F_ustawDaneBledu(sqlExp, zapytanie);
                return false;
            }

        }

    }
}
