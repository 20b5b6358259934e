/*
 * Gives the data-access class its dictionary and settings operations: deleting a payment form,
 * reading and updating units of measure and currencies, reading and saving barcode reader
 * prefix/suffix characters, and loading the system parameters. Each method opens its own
 * SqlConnection from m_baza.ConnectionString, asks m_zapytaniaHandler for the query text and
 * command type under a fixed lookup name, binds parameters and executes. Any exception is passed
 * with a message and that lookup name to TlumaczWyjatek, and its result is thrown; a finally block
 * closes and disposes the connection on both paths. No connection or reader is shared between
 * methods, and only ZwrocUstawieniaSystemu runs two commands, one after the other on one
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Forest.Obiekty;
using Forest.Common.DB;
using Forest.Urzadzenia.ObiektyUstawien;

namespace SOSDataProvider
{
    /// <summary>
    ///  Obiekt do dostepu do danych. Uzywa do operacji na bazie danych metod zdefiniowanych w obiekcie Bazazapytan
    /// </summary>
    public partial class DbAPI
    {       
        #region dostep bezposredni

        public bool UsunFormePlatnosci(int p)
        {
            SqlConnection polaczenie = null;

            // Assigned just before the lookup so the catch can report which query failed; it is
            // still null if opening the connection fails.
            string nazwa = null;
            try
            {
                polaczenie = new SqlConnection(this.m_baza.ConnectionString);
                polaczenie.Open();
                nazwa = "usunformeplatnosci";
                // F_zwrocZapytanie is called twice, once for the text and once for the command
                // type, so both values come from the entry under the same name.
                SqlCommand komenda = new SqlCommand(
                    m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, polaczenie)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania
                };
                SqlParameter parametr = komenda.Parameters.Add("@symbol", System.Data.SqlDbType.Int);
                parametr.Value = p;
                komenda.ExecuteNonQuery();
                return true;

            }
            catch (Exception e)
            {
                // The exception built by TlumaczWyjatek is thrown in place of e, which is handed
                // to it together with the id and the query name.
                throw this.TlumaczWyjatek("Błąd przy usuwaniu formy płatności o Id=" + p, e, nazwa);
            }

            finally
            {
                // polaczenie stays null if the SqlConnection constructor throws, so the check
                // keeps a NullReferenceException from replacing the translated exception. The
                // finally also runs after return, so the connection closes once the result is
                // ready.
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();//uwolnienie zasobow na stercie
                }
            }

        }

        /// <summary>
        /// Reads every unit of measure from the "jednostkimiary" query into a new list, in reader
        /// order; an empty result gives an empty list, not null.
        /// </summary>
        public List<JednostkaMiary> ZwrocListeJednostekMiary()
        {
            SqlConnection polaczenie = null;
            SqlDataReader czytnik;

            string nazwa = null;
            try
            {
                polaczenie = new SqlConnection(this.m_baza.ConnectionString);
                polaczenie.Open();

                nazwa = "jednostkimiary";

                SqlCommand komenda = new SqlCommand(
                    m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania };
                czytnik = komenda.ExecuteReader();
                List<JednostkaMiary> lista_jm = new List<JednostkaMiary>();

                while (czytnik.Read())
                {
                    // Columns are read by position: 0 and 1 go through the GetString helper as raw
                    // values, while column 2 is read with GetInt32, which throws on a NULL or
                    // non-int column; the catch then wraps that exception.
                    lista_jm.Add(new JednostkaMiary(GetString(czytnik.GetValue(0)), GetString(czytnik.GetValue(1)),
                       czytnik.GetInt32(2)));
                }

                // The reader is closed here only on success; on an exception just the connection
                // close in finally runs.
                czytnik.Close();
                czytnik.Dispose();
                return lista_jm;
            }
            catch (Exception e)
            {
                throw this.TlumaczWyjatek("Błąd przy pobieraniu listy jednostek miary", e, nazwa);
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

        public void PoprawJednostkeMiary(JednostkaMiary jm)
        {

            SqlConnection polaczenie = null;

            string nazwa = null;
            try
            {
                polaczenie = new SqlConnection(this.m_baza.ConnectionString);
                polaczenie.Open();

                nazwa = "zmiendanejednostki";

                SqlCommand komenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, polaczenie)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania
                };
                // Parameter names belong to each query on its own: @symbol is an nvarchar here but
                // an int in UsunFormePlatnosci.
                SqlParameter parametr = komenda.Parameters.Add("@symbol", System.Data.SqlDbType.NVarChar, 10);
                parametr.Value = jm.Jednostka;

                parametr = komenda.Parameters.Add("@nazwa", System.Data.SqlDbType.NVarChar, 50);
                parametr.Value = jm.Nazwa;

                parametr = komenda.Parameters.Add("@kwantyfikacja", System.Data.SqlDbType.Int);
                parametr.Value = jm.PoziomKwantyfikacji;

                komenda.ExecuteNonQuery();
                return;

            }
            catch (Exception e)
            {
                throw this.TlumaczWyjatek("Błąd przy poprawianiu jednostki miary " + jm.Nazwa, e, nazwa);
            }

            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();//uwolnienie zasobow na stercie
                }
            }

        }

        /// <summary>
        /// Loads all currencies; each row is read by column name (symbol, nazwa, Kurs), so only the
        /// column names in the query matter, not their order.
        /// </summary>
        public List<Waluta> ZwrocListeWalut()
        {
            SqlConnection polaczenie = null;
            SqlDataReader czytnik;

            string nazwa = null;

            try
            {
                polaczenie = new SqlConnection(this.m_baza.ConnectionString);
                polaczenie.Open();

                nazwa = "danewalut";

                SqlCommand komenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, polaczenie)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania
                };
                czytnik = komenda.ExecuteReader();

                List<Waluta> Lista = new List<Waluta>();
                while (czytnik.Read())
                {
                    // A NULL Kurs becomes rate 1, e.g. a row with symbol and name but no rate
                    // yields a Waluta with Kurs 1; a non-NULL Kurs is unboxed as decimal and
                    // throws InvalidCastException for any other column type. symbol and nazwa use
                    // ToString, so NULL there becomes an empty string.
                    Lista.Add(new Waluta(czytnik["symbol"].ToString(), czytnik["nazwa"].ToString(),
                        czytnik["Kurs"] != DBNull.Value ? (decimal)czytnik["Kurs"] : 1));
                }

                czytnik.Close();
                czytnik.Dispose();
                return Lista;
            }
            catch (Exception e)
            {
                throw this.TlumaczWyjatek("Błąd przy zwracaniu listy walut", e, nazwa);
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
        /// Writes a currency's symbol (nvarchar 3), name and rate back through the
        /// "zmiendanewaluty" query; the three parameter names must match those in the stored query
        /// text.
        /// </summary>
        public void PoprawWalute(Waluta w)
        {

            SqlConnection polaczenie = null;

            string nazwa = null;
            try
            {
                polaczenie = new SqlConnection(this.m_baza.ConnectionString);
                polaczenie.Open();
                nazwa = "zmiendanewaluty";
                
                SqlCommand komenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, polaczenie)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania
                };
                SqlParameter parametr = komenda.Parameters.Add("@symbol", System.Data.SqlDbType.NVarChar, 3);
                parametr.Value = w.Symbol;

                parametr = komenda.Parameters.Add("@nazwa", System.Data.SqlDbType.NVarChar, 50);
                parametr.Value = w.Nazwa;

                parametr = komenda.Parameters.Add("@kurs", System.Data.SqlDbType.Decimal);
                parametr.Value = w.Kurs;

                komenda.ExecuteNonQuery();
                return;
            }
            catch (Exception e)
            {
                throw this.TlumaczWyjatek("Błąd przy poprawianiu waluty", e, nazwa);
            }

            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();//uwolnienie zasobow na stercie
                }

            }

        }

        #region Ustawienia czytnikow

        /// <summary>
        /// Builds a CzytnikiKodow from the single row of the barcode-settings query, one
        /// CzytnikKodow each for client, product and user codes, each holding two optional
        /// characters and its code type.
        /// </summary>
        public CzytnikiKodow ZwrocUstawieniaCzytnikow()
        {
            SqlConnection polaczenie = null;

            string nazwa = null;

            try
            {
                polaczenie = new SqlConnection(this.m_baza.ConnectionString);
                polaczenie.Open();

                nazwa = "ustawieniakodowkreskowych";

                // No CommandType is set here, so this command runs with the default
                // CommandType.Text whatever the handler's entry holds.
                SqlCommand komenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, polaczenie);

                SqlDataReader czytnik = komenda.ExecuteReader();
                CzytnikiKodow ob_kody = new CzytnikiKodow();
                // The result of Read is not checked; if the query returns no row, the first column
                // access throws InvalidOperationException, which the catch wraps.
                czytnik.Read();
                // Columns come in pairs: 0–1 for the client, 2–3 for the user, 4–5 for the
                // product, which is why the product reads 4 and 5 before the user reads 2 and 3. A
                // NULL gives a null char; otherwise only the first character is kept, so "AB"
                // yields 'A', and an empty string throws IndexOutOfRangeException, wrapped by the
                // catch.
                ob_kody.Klient = new CzytnikKodow(czytnik.IsDBNull(0) ? (char?)null : czytnik.GetString(0)[0],
                   czytnik.IsDBNull(1) ? (char?)null : czytnik.GetString(1)[0], CzytnikKodow.TypKoduEnum.Klient);
                ob_kody.Towar = new CzytnikKodow(czytnik.IsDBNull(4) ? (char?)null : czytnik.GetString(4)[0],
                    czytnik.IsDBNull(5) ? (char?)null : czytnik.GetString(5)[0], CzytnikKodow.TypKoduEnum.Towar);
                ob_kody.Uzytkownik = new CzytnikKodow(czytnik.IsDBNull(2) ? (char?)null : czytnik.GetString(2)[0],
                    czytnik.IsDBNull(3) ? (char?)null : czytnik.GetString(3)[0], CzytnikKodow.TypKoduEnum.Uzytkownik);
                czytnik.Close();
                czytnik.Dispose();
                return ob_kody;
            }
            catch (Exception e)
            {
                throw this.TlumaczWyjatek("Błąd przy pobieraniu ustawień czytników kodów", e, nazwa);
            }

            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();//uwolnienie zasobow na stercie
                }
            }
        }

        /// <summary>
        /// Saves the two characters of each of the three reader settings as six char(1) parameters;
        /// ust and its Klient, Uzytkownik and Towar members are dereferenced while binding, so a
        /// null one throws NullReferenceException, which the catch wraps.
        /// </summary>
        public void ZapiszUstawieniaCzytnikow(CzytnikiKodow ust)
        {

            SqlConnection polaczenie = null;

            string nazwa = null;

            try
            {
                polaczenie = new SqlConnection(this.m_baza.ConnectionString);
                polaczenie.Open();

                nazwa = "zmienustawieniakodowkreskowych";

                SqlCommand komenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, polaczenie)
                {
                    CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwa).TypZapytania
                };

                // Binding order here (client, user, product) differs from the column order read by
                // ZwrocUstawieniaCzytnikow; parameters bind by name, so only the names must match
                // the query.
                SqlParameter parametr = komenda.Parameters.Add("@prefiksKlienta", System.Data.SqlDbType.Char, 1);
                // A null Prefix or Sufix is sent as DBNull.Value, so ADO.NET passes it on as
                // SQL NULL.
                parametr.Value = (object)ust.Klient.Prefix ?? DBNull.Value;

                parametr = komenda.Parameters.Add("@sufiksKlienta", System.Data.SqlDbType.Char, 1);
                parametr.Value = (object)ust.Klient.Sufix ?? DBNull.Value;

                parametr = komenda.Parameters.Add("@prefiksUzytkownika", System.Data.SqlDbType.Char, 1);
                parametr.Value = (object)ust.Uzytkownik.Prefix ?? DBNull.Value;

                parametr = komenda.Parameters.Add("@sufiksUzytkownika", System.Data.SqlDbType.Char, 1);
                parametr.Value = (object)ust.Uzytkownik.Sufix ?? DBNull.Value;

                parametr = komenda.Parameters.Add("@prefiksTowaru", System.Data.SqlDbType.Char, 1);
                parametr.Value = (object)ust.Towar.Prefix ?? DBNull.Value;

                parametr = komenda.Parameters.Add("@sufiksTowaru", System.Data.SqlDbType.Char, 1);
                parametr.Value = (object)ust.Towar.Sufix ?? DBNull.Value;

                komenda.ExecuteNonQuery();
                return;
            }
            catch (Exception e)
            {
                throw this.TlumaczWyjatek("Błąd przy zapisywaniu ustawień czytników kodów", e, nazwa);
            }

            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();//uwolnienie zasobow na stercie
                }

            }

        }
        #endregion

        #region KONTROLA
        /// <summary>
        /// Loads the system parameters from the first row of the "parametrysprzedazy" query, then
        /// the predefined quantities from a second query on the same open connection. Each column
        /// is converted as it is read: a missing column raises IndexOutOfRangeException and a wrong
        /// type or NULL raises InvalidCastException or FormatException, and the catch wraps any of
        /// them under the name of the query running at that moment.
        /// </summary>
        public ParametrySystemu ZwrocUstawieniaSystemu()
        {

            SqlConnection polaczenie = null;

            string nazwa = null;

            try
            {
                polaczenie = new SqlConnection(this.m_baza.ConnectionString);
                polaczenie.Open();

                nazwa = "parametrysprzedazy";

                SqlCommand komenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, polaczenie);
                SqlDataReader czytnik = komenda.ExecuteReader();

                // As in the reader settings, the Read result is ignored; an empty result fails on
                // the first column access.
                czytnik.Read();
                ParametrySystemu ustawienia = new ParametrySystemu();
                // The main price list is built only when cennikglowny is not NULL: a Cennik with
                // that id, the name from cennikglownynazwa and Glowny set to true. With NULL,
                // BiezacyCennikId becomes null and BiezacyCennik is not assigned.
                int? tmp = (czytnik["cennikglowny"] != DBNull.Value) ? (int?)czytnik["cennikglowny"] : null;
                ustawienia.BiezacyCennikId = tmp;
                if(tmp!=null)
                {
                    ustawienia.BiezacyCennik = new Cennik();
                    ustawienia.BiezacyCennik.Id = tmp.Value;
                    ustawienia.BiezacyCennik.Opis = czytnik["cennikglownynazwa"].ToString();
                    ustawienia.BiezacyCennik.Glowny = true;
                }

                // interwaldialogu goes through ToString and Int32.Parse, so any column whose text
                // is an integer works, while NULL becomes an empty string and throws
                // FormatException.
                ustawienia.InterwalDialogu = Int32.Parse(czytnik["interwaldialogu"].ToString());
                // Plain casts like this unbox directly, so the column must hold a bit value; a
                // NULL here throws InvalidCastException.
                ustawienia.ZapisOnLineSprzedazy = (bool)czytnik["TypZapisuDoBazy"];
                ustawienia.FiskalizacjaOnLineSprzedazy = (bool)czytnik["TypWydruku"];
                // Enum casts unbox the column value straight into the enum, which works only when
                // the boxed value has the enum's underlying type.
                ustawienia.Zacheta = (ParametrySystemu.ZachetaNowyDokumentEnum)czytnik["zacheta"];
                ustawienia.ZachetaPoPozycji = (ParametrySystemu.ZachetaNowaPozycjaEnum)czytnik["zachetapopozycji"];
                ustawienia.KontrolaStanowMagazynowych = (ParametrySystemu.KontrolaStanowEnum)czytnik["kontrolastanow"];
                ustawienia.IdentyfikacjaKoduKreskowego = (ParametrySystemu.SposobIdentyfikacjiKoduKreskowegoEnum)czytnik["identyfikacjakodukresk"];
                ustawienia.DomyslnyDokumentUproszczony = (bool)czytnik["DomyslnyUproszczony"];
                Dokument.TypDokumentuEnum domyslnyTyp = (Dokument.TypDokumentuEnum)czytnik["dokumentdomyslny"];
                // With DomyslnyUproszczony true and dokumentdomyslny Faktura the default becomes
                // FakturaUproszczona; the same flag with any other type, or the flag false, keeps
                // the read type. This relies on DomyslnyDokumentUproszczony being set on the line
                // above.
                ustawienia.DomyslnyDokument = ustawienia.DomyslnyDokumentUproszczony && domyslnyTyp == Dokument.TypDokumentuEnum.Faktura
                    ? Dokument.TypDokumentuEnum.FakturaUproszczona
                    : domyslnyTyp;

                ustawienia.DoWazenia = (bool)czytnik["dowazenia"];
                ustawienia.CenaOtwarta = (ParametrySystemu.CenaOtwartaEnum)czytnik["cenaotwarta"];
                ustawienia.AktualizujStanyMagazynowe = (bool)czytnik["stanwyswietlany"];
                ustawienia.TypLogowania = (ParametrySystemu.LogowanieTypEnum)czytnik["typlogowania"];
                ustawienia.TypDologowania = (ParametrySystemu.LogowanieTypEnum)czytnik["typdologowania"];
                ustawienia.ObcinajNieznaczaceCyfryWIlosci = (bool)czytnik["ucinaniezer"];
                ustawienia.KodKreskowyUcinajWiodace = (bool) czytnik["kodkreskowyucinajwiodace"];
                // ToString maps a NULL prefix or suffix to an empty string, so these six fields
                // are never null, unlike the char? values in CzytnikiKodow.
                ustawienia.PrefiksKlienta = czytnik["prefiksklienta"].ToString();
                ustawienia.SufiksKlienta = czytnik["sufiksklienta"].ToString();
                ustawienia.PrefiksUzytkownika = czytnik["prefiksuzytkownika"].ToString();
                ustawienia.SufiksUzytkownika = czytnik["sufiksuzytkownika"].ToString();
                ustawienia.PrefiksTowaru = czytnik["prefikstowaru"].ToString();
                ustawienia.SufiksTowaru = czytnik["sufikstowaru"].ToString();
                ustawienia.UzywajBeepera = (bool)czytnik["beeper"];
                ustawienia.IloscBuforowanychCennikow = (int)czytnik["cennikowwbuforze"];
                // Only the symbol and name of the main currency are read here; its Kurs is left as
                // the Waluta constructor sets it.
                ustawienia.WalutaGlowna = new Waluta();
                ustawienia.WalutaGlowna.Symbol = czytnik["walutaglowna"].ToString();
                ustawienia.WalutaGlowna.Nazwa = czytnik["nazwawaluty"].ToString();
                ustawienia.TrybPracyZmianowej = (ParametrySystemu.TrybPracyZmianowejEnum)czytnik["pracazmianowa"];
                ustawienia.ZamknijAplikacjePoWylogowaniu = (bool)czytnik["zwolnieniestanowiskapowylogowaniu"];
                ustawienia.ZamknijAplikacjePoSesji = (bool)czytnik["zwolnieniestanowiskaposesji"];
                ustawienia.SzufladaOtwarcieMoment = (ParametrySystemu.SzufladaOtwarcieMomentEnum)czytnik["momentszuflada"];

                ustawienia.MozliwoscGraficznegoWydrukuFaktury = (bool)czytnik["MozliwoscWydrukuFaktury"];
                ustawienia.MozliwoscGraficznegoWydrukuParagonu = (bool)czytnik["MozliwoscWydrukuParagonu"];
                ustawienia.MozliwoscTekstowegoWydrukuParagonu = (bool)czytnik["MozliwoscTekstowegoWydrukuParagonu"];
                ustawienia.MozliwoscTekstowegoWydrukuFaktury = (bool)czytnik["MozliwoscTekstowegoWydrukuFaktury"];

                ustawienia.MultiDokumenty = (bool)czytnik["MultiDokumenty"];

                ustawienia.ObslugaPromocji = (ParametrySystemu.ObslugaPromocjiEnum)czytnik["ObslugaPromocji"];
                ustawienia.StrategiaRabatowania = (ParametrySystemu.StrategiaRabatowaniaEnum)czytnik["StrategiaRabatowania"];
                ustawienia.StosowaniePromocji = (ParametrySystemu.StosowaniePromocjiEnum)czytnik["StosowaniePromocji"];
                ustawienia.GenerujAutomatyczniePW = (bool)czytnik["PWautomatyczne"];

                ustawienia.OkresZwroty = (int)czytnik["OkresZwroty"];

                ustawienia.KontrolerSynchronizacji = (ParametrySystemu.KontrolerSynchronizacjiEnum)czytnik["TypArchitektury"];
                ustawienia.TowaryPowiazane = (ParametrySystemu.TowaryPowiazaneEnum)czytnik["TowaryPowiazane"];
                ustawienia.FiskalizacjaMoment = (ParametrySystemu.FiskalizacjaMomentEnum)czytnik["momentfiskalizacja"];

                // SciezkaEdytoraXml is assigned only when not NULL, so a NULL leaves the property
                // at whatever ParametrySystemu holds by default.
                if (!(czytnik["SciezkaEdytoraXml"] is DBNull))
                {
                    ustawienia.SciezkaEdytoraXml = (string)czytnik["SciezkaEdytoraXml"];
                }
                // Boolean.Parse of ToString accepts the "True"/"False" text a bit column yields,
                // and also "true"/"false" text from a string column; a NULL gives an empty string
                // and throws FormatException.
                ustawienia.DrukujFakturyFiskalnie = Boolean.Parse(czytnik["DrukujFakturyFiskalnie"].ToString());
                // These two enum values are parsed from text to int before the cast, so they
                // accept any column whose text is an integer, unlike the unboxing casts above.
                ustawienia.FiskalizujFaktury = (ParametrySystemu.FiskalizacjaFaktur)Int32.Parse(czytnik["FiskalizujFaktury"].ToString());
                ustawienia.FiskalizujFakturyZOpakowaniami = (ParametrySystemu.FakturaZOpakowaniami)Int32.Parse(czytnik["FakturaZOpakowaniami"].ToString());
                ustawienia.FiskalizujParagony = Boolean.Parse(czytnik["FiskalizujParagony"].ToString());
                ustawienia.DomyslnyRabatKwotowy = Boolean.Parse(czytnik["DomyslnyRabatKwotowy"].ToString());

                ustawienia.DodajPozycjeDoFakturyDetalicznej = Boolean.Parse(czytnik["DodajWszystkoFakturaDet"].ToString());
                ustawienia.ZezwalajNaZWdlaFakturyDetalicznej = Boolean.Parse(czytnik["ZezwalajNaZwDlaFsDet"].ToString());
                // (int) unboxes first and the int then converts to the enum, so the column must
                // hold exactly an int; a smallint or tinyint column throws InvalidCastException.
                ustawienia.KontrolaNIP = (ParametrySystemu.TypKontroliNIP)(int)czytnik["KontrolaNIP"];
                // The period is parsed with Int16.Parse, so values outside -32768..32767 throw
                // OverflowException.
                ustawienia.OkresFakturyDetaliczne = Int16.Parse(czytnik["FakturyDetaliczneOkres"].ToString());
                ustawienia.KontrahenciFSu = (ParametrySystemu.KontrahenciDlaFSu)(int)czytnik["KontrahenciFSu"];
                ustawienia.WydrukStornoFiskalizacjaOffline = Boolean.Parse(czytnik["WydrukStornoOffline"].ToString());

                ustawienia.ZezwalajNaZWDoPANiefiskalnego = (ParametrySystemu.ZwrotyDoParagonowNiefiskalnych)(int)czytnik["ZWDoPANiefiskalnego"];
                ustawienia.ZezwalajNaFSDDoPANiefiskalnego = (ParametrySystemu.ZwrotyDoParagonowNiefiskalnych)(int)czytnik["FSDDoPANiefiskalnego"];
                ustawienia.DaneEwidZwrotowWymagane = Boolean.Parse(czytnik["EwidZWWymagana"].ToString());

                ustawienia.FiskalizujIdNabywcyPA = Boolean.Parse(czytnik["IdNabywcyFiskalizacjaPA"].ToString());
                ustawienia.FiskalizujIdNabywcyPAi = Boolean.Parse(czytnik["IdNabywcyFiskalizacjaPAi"].ToString());
                ustawienia.FiskalizujIdNabywcyFS = Boolean.Parse(czytnik["IdNabywcyFiskalizacjaFS"].ToString());
                ustawienia.FiskalizujIdNabywcyFSu = Boolean.Parse(czytnik["IdNabywcyFiskalizacjaFSu"].ToString());

                ustawienia.RodzajSystemuZewn = (int) czytnik["RodzajSystemuZewn"];

                ustawienia.DodatkoweKodyKreskowe = (ParametrySystemu.DodatkoweKodyKresk)(int)czytnik["DodatkoweKodyKreskowe"];
                ustawienia.OplatyDodatkowe = (ParametrySystemu.ObslugaOplatDodatkowych)(int)czytnik["ObslugaOplatDodatkowych"];

                // The only nullable flag: NULL or empty text gives null, otherwise the text is
                // parsed as above, e.g. "True" gives true.
                ustawienia.ZgodaNaWysylanieInformacji = 
                    string.IsNullOrEmpty(czytnik["ZgodaNaWysylanieInformacji"].ToString()) ? (bool?)null : Boolean.Parse(czytnik["ZgodaNaWysylanieInformacji"].ToString());
                // The first reader must be closed before the second command executes on the same
                // connection, since a SqlConnection allows one open reader at a time unless MARS
                // is enabled.
                czytnik.Close();
                czytnik.Dispose();

                ustawienia.PredefiniowaneIlosci = new List<PredefiniowanaIlosc>();
                // nazwa is reassigned, so an exception from here on is reported under the
                // quantities query.
                nazwa = "DefiniowaneIlosciPOS";
                komenda = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwa).Tresc, polaczenie);
                // @idStanowiska is bound to DBNull.Value, so the query receives SQL NULL for it;
                // this command also keeps the default CommandType.Text.
                komenda.Parameters.AddWithValue("@idStanowiska", DBNull.Value);
                czytnik = komenda.ExecuteReader();
                while(czytnik.Read())
                {
                    // Each row's wartosc is unboxed as decimal; with no rows the list stays empty
                    // but not null.
                    ustawienia.PredefiniowaneIlosci.Add(new PredefiniowanaIlosc((decimal)czytnik["wartosc"]));
                }
                czytnik.Close();
                czytnik.Dispose();

                return ustawienia;
            }
            catch (Exception e)
            {
                throw this.TlumaczWyjatek("Błąd przy pobieraniu ustawień systemu", e, nazwa);
            }

            finally
            {
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();//uwolnienie zasobow na stercie
                }

            }

        }

        #endregion

        #endregion
    }
}
