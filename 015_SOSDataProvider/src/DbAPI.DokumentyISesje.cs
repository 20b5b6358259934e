/*
 * Reads and writes document and session records in SQL Server for the partial DbAPI class. Every
 * method opens its own SqlConnection from m_baza.ConnectionString and gets the query text and
 * command type by key from m_zapytaniaHandler.F_zwrocZapytanie. It then binds parameters and
 * executes the command. On any exception it throws whatever TlumaczWyjatek returns for the
 * message, the exception and the current query key. The write methods set a synchronization or
 * invalidation status on Dokument and DokumentMagazynowy rows. The read methods build document
 * lists with their items, session lists, and one fully populated session with operators,
 * per-payment-form balances, breaks and cash withdrawals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Forest.Common.DB;
using Forest.Obiekty;
using log4net;
using Forest.Common;
using Forest.Urzadzenia.ObiektyUstawien;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        public void OdlozDokument(Dokument d)
        {
            // Declared before the try so the catch can pass the query key to TlumaczWyjatek. If
            // Open fails, the key has not been assigned yet and the empty string is reported
            // instead.
            string zapytanie = string.Empty;

            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "ustawdokumentzsynchronizowany";
                // The handler is asked twice for the same key, once for Tresc and once for
                // TypZapytania, so the stored entry decides how Tresc is interpreted (for example,
                // procedure name or SQL text).
                SqlCommand s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc,
                    polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania };
                s.Parameters.Add("@id", SqlDbType.Int).Value = d.Id;
                s.Parameters.Add("@sync", SqlDbType.Int).Value = (int)Dokument.EnumStatusSynchronizacji.Zdublowany;
                // Sizes are explicit: @info is limited to 255 characters and @numer to 30.
                // SqlClient cuts longer input strings to the declared Size.
                s.Parameters.Add("@info", SqlDbType.NVarChar, 255).Value = d.InfoSync;
                s.Parameters.Add("@numer", SqlDbType.NVarChar, 30).Value = d.NumerPelny;
                s.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Every failure, from opening the connection to executing the command, ends here,
                // so callers only ever see the exception built by TlumaczWyjatek.
                throw TlumaczWyjatek("Błąd", ex, zapytanie);
            }
            finally
            {
                // The null check covers a failed SqlConnection constructor. If only Open failed,
                // the object exists, and Close followed by Dispose still runs without error.
                if (polaczenie != null)
                {
                    polaczenie.Close();
                    polaczenie.Dispose();
                }
            }
        }
        /// <summary>
        /// Warehouse-document variant: marks the row Zdublowany and sends both external ids
        /// (receipt and issue side) with an always-empty info text.
        /// </summary>
        public void OdlozDokument(DokumentMagazynowy d)
        {
            string zapytanie = string.Empty;

            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "ustawdokumentzsynchronizowanymag";
                SqlCommand s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc,
                    polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania };
                s.Parameters.Add("@id", SqlDbType.Int).Value = d.Id;
                s.Parameters.Add("@idPrzychod", SqlDbType.Int).Value = d.IdZewnetrznePrzychod;
                s.Parameters.Add("@idRozchod", SqlDbType.Int).Value = d.IdZewnetrzneRozchod;
                // This status value is the only difference from
                // OznaczDoSynchronizacji(DokumentMagazynowy), which runs the same query with the
                // same parameters.
                s.Parameters.Add("@status", SqlDbType.Int).Value = (int)DokumentMagazynowy.EnumStatusSynchronizacji.Zdublowany;
                s.Parameters.Add("@info", SqlDbType.NVarChar, 255).Value = string.Empty;
                s.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanie);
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
        /// Resets a warehouse document to NieSynchronizowany, with the same key and parameter set
        /// as OdlozDokument(DokumentMagazynowy) and an empty info.
        /// </summary>
        public void OznaczDoSynchronizacji(DokumentMagazynowy d)
        {
            string zapytanie = string.Empty;

            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "ustawdokumentzsynchronizowanymag";
                SqlCommand s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc,
                    polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania };
                s.Parameters.Add("@id", SqlDbType.Int).Value = d.Id;
                s.Parameters.Add("@idPrzychod", SqlDbType.Int).Value = d.IdZewnetrznePrzychod;
                s.Parameters.Add("@idRozchod", SqlDbType.Int).Value = d.IdZewnetrzneRozchod;
                s.Parameters.Add("@status", SqlDbType.Int).Value = (int)DokumentMagazynowy.EnumStatusSynchronizacji.NieSynchronizowany;
                s.Parameters.Add("@info", SqlDbType.NVarChar, 255).Value = string.Empty;
                s.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanie);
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
        /// Resets a Dokument to NieSynchronizowany and clears its info text. It also sends the
        /// external id when the document has one.
        /// </summary>
        public void OznaczDoSynchronizacji(Dokument d)
        {
            string zapytanie = string.Empty;

            SqlConnection polaczenie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "ustawdokumentzsynchronizowany";
                SqlCommand s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                s.Parameters.Add("@id", SqlDbType.Int).Value = d.Id;
                // -1 means no external id here. With IdZewn = 42 the command gets @idZewn = 42.
                // With IdZewn = -1 the @idZewn parameter is not added at all, rather than sent as
                // NULL.
                if(d.IdZewn != -1)
                    s.Parameters.Add("@idZewn", SqlDbType.Int).Value = d.IdZewn;
                s.Parameters.Add("@sync", SqlDbType.Int).Value = (int)Dokument.EnumStatusSynchronizacji.NieSynchronizowany;
                s.Parameters.Add("@info", SqlDbType.NVarChar, 255).Value = string.Empty;
                // NumerPelny is sent again with the reset, so the stored full number is written in
                // both the reset and the Zdublowany paths.
                s.Parameters.Add("@numer", SqlDbType.NVarChar, 30).Value = d.NumerPelny;
                s.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanie);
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
        /// Sprawdza bazę pod kątem dokumentów (wybranego typu) które nie zostały zsynchronizowane
        /// </summary>
        /// <param name="typDokumentu">Wybrany typ dokumentu magazynowego.</param>
        /// <returns>true gdy istnieją niezsynchronizowane dokumenty wybranego typu, w przeciwnym razie false.</returns>
        /// <exception cref="System.Exception">Powstaje, gdy wykryto błąd, szczegóły w Exception.InnerException</exception>
        public bool JestDokumentNiezsynchronizowany(DokumentMagazynowyEnum typDokumentu)
        {
            // Declared outside the try so the finally block and the catch can both reach them.
            SqlConnection polaczenie = null;
            string zapytanie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                //sprawdzamy czy są dokumenty wybranego typu które nie zostały zsynchronizowane
                //jęzeli występują zwracamy true ponieważ dokumenty nie zostały zsynchronizowane
                zapytanie = "jestdokumentniezsynchronizowany";
                SqlCommand s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // The enum is passed as its underlying int, so the query must compare against the
                // same numeric values as DokumentMagazynowyEnum.
                s.Parameters.Add("@typ", SqlDbType.Int).Value = (int)typDokumentu;
                s.ExecuteScalar();
                // The scalar is unboxed to int and compared to 1. Any other int gives false. If
                // the query returns no row or NULL, the cast throws, and the caller gets the
                // translated exception instead of false.
                return (int)s.ExecuteScalar() == 1;
             }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanie);
            }
            finally
            {
                if (polaczenie != null)  polaczenie.Close();
            }
        }
        /// <summary>
        /// Writes the int value of status for the document with dok.Id through
        /// "ustawdokumentuniewazniony". No other field of dok is used.
        /// </summary>
        public void UstawStatusUniewaznienia(Dokument dok, StatusUniewaznienia status)
        {
            SqlConnection polaczenie = null;
            string zapytanie = string.Empty;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "ustawdokumentuniewazniony";
                SqlCommand s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania };
                s.Parameters.Add("@id", SqlDbType.Int).Value = dok.Id;
                s.Parameters.Add("@status", SqlDbType.Int).Value = (int)status;
                s.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanie);
            }
            finally
            {
                if (polaczenie != null)
                    polaczenie.Close();
            }
        }
        /// <summary>
        /// Turns the flat rows of "pwautodoprzesortu", one row per item, into DokumentMagazynowy
        /// objects, each with its list of items.
        /// </summary>
        public List<DokumentMagazynowy> ZwrocListePWAutoDoPrzesortu()
        {
            SqlConnection polaczenie = null;
            string zapytanie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "pwautodoprzesortu";
                SqlCommand s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie) {CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania};
                SqlDataReader reader = s.ExecuteReader();
                // Keyed by DokId so rows of one document are merged even when they are not
                // adjacent. Rows (5, A), (7, B), (5, C) give document 5 with items A and C and
                // document 7 with item B.
                var listaDokumentow = new Dictionary<int, DokumentMagazynowy>();
                while (reader.Read())
                {
                    var idDok = (int)reader["DokId"];
                    //Jeżeli nie utworzono obiektu dla bieżącego dokumentu to tworzymy obiekt
                    if (!listaDokumentow.ContainsKey(idDok))
                    {
                        // Header fields (Numer, DataUtworzenia) come from the first row seen for
                        // each DokId. The same columns in later rows of that document are ignored.
                        var doc = new DokumentMagazynowy { Id = idDok, NumerPrzychod = reader["Numer"].ToString(), DataUtworzenia = (DateTime) reader["DataUtworzenia"] };
                        listaDokumentow.Add(idDok, doc);
                    }
                    //Dla każdego wiersza tworzymy pozycję
                    var pozycja = new DokumentMagazynowyPozycja
                    {
                        Towar = new Towar
                        {
                            Id = (int) reader["TowarId"], 
                            Nazwa = reader["TowarNazwa"].ToString(),
                            Symbol = reader["TowarSymbol"].ToString(),
                            JednostkaMiary = new JednostkaMiary(reader["JednostkaMiary"].ToString(), null, 0),
                            StanMagazynowy = (decimal)reader["Stan"],
                            StanMagazynowySystemZewnetrzny = (decimal)reader["StanZewn"],
                            OpakowaniePowiazaneId = reader["Opakowanie"] == DBNull.Value ? (int?) null : (int) reader["Opakowanie"]
                        }, 
                        Ilosc = (decimal) reader["Ilosc"]
                    };
                    //Dla utworzonej pozycji dodajemy rekord do odpowiedniego dokumentu
                    listaDokumentow[idDok].Pozycje.Add(pozycja);
                }
                // The reader is closed before the connection, which the finally block closes
                // whether or not reading succeeded.
                reader.Close();
                //Z utworzonej listy tworzymy listę dokumentów
                var listaOut = new List<DokumentMagazynowy>();
                // Dictionary enumeration order is not guaranteed by contract, so callers should
                // not rely on the output following the row order.
                foreach (var dokument in listaDokumentow.Values)
                {
                    listaOut.Add(dokument);
                }
                return listaOut;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanie);
            }
            finally
            {
                if (polaczenie != null)
                    polaczenie.Close();
            }
        }
        /// <summary>
        /// Returns sessions filtered by user, SOS status and an optional date range. Each session
        /// gets its operator, an optional workstation and the two summary decimals.
        /// </summary>
        public List<Sesja> ZwrocListeSesji(Uzytkownik uzytkownik, Sesja.StatusSesjiSOS stan, DateTime? dataOd, DateTime? dataDo)
        {
            SqlConnection polaczenie = null;
            string zapytanie = null;

            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                zapytanie = "listasesji";
                SqlCommand s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie) { CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania };
                SqlParameter p = s.Parameters.Add("@uzytkownik", SqlDbType.Int);
                // A null uzytkownik leaves the parameter value null instead of an id, so no
                // specific user is sent.
                p.Value = uzytkownik == null ? (int?)null : uzytkownik.Id;
                SqlParameter p2 = s.Parameters.Add("@stan", SqlDbType.Int);
                // Dowolny is not sent as its int value. It becomes a null parameter value, the
                // same as an absent user.
                p2.Value = stan == Sesja.StatusSesjiSOS.Dowolny ? (int?)null : (int)stan;
                // The nullable dates are passed straight through, so a missing bound is sent as a
                // null value rather than a DateTime.
                s.Parameters.Add("@dataOd", SqlDbType.DateTime).Value = dataOd;
                s.Parameters.Add("@dataDo", SqlDbType.DateTime).Value = dataDo;
                SqlDataReader reader = s.ExecuteReader();

                var listaSesji = new List<Sesja>();
                while (reader.Read())
                {
                    Sesja ses = new Sesja();
                    // Columns are read by position, so the select list of "listasesji" must keep
                    // this layout: 0 session id, 1–3 operator id and names, 4–6 workstation id,
                    // name and network name, 7–8 open and close dates, 9 SOS status, 10 message,
                    // 11–12 decimals.
                    ses.Id = reader.GetInt32(0);
                    ses.DataOtwarcia = reader.GetDateTime(7);
                    ses.DataZamkniecia = reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8);
                    int? stan2 = reader.IsDBNull(4) ? (int?)null : reader.GetInt32(4);
                    // Stanowisko is created only when the workstation id is not NULL. Otherwise it
                    // stays at the Sesja default, and columns 5–6 are not read.
                    if (stan2 != null)
                    {
                        ses.Stanowisko = new StanowiskoUstawienia();
                        ses.Stanowisko.Id = stan2.Value;
                        ses.Stanowisko.Nazwa = reader.IsDBNull(5) ? String.Empty : reader.GetString(5);
                        ses.Stanowisko.NazwaSieciowa = reader.IsDBNull(6) ? String.Empty : reader.GetString(6);
                    }
                    ses.Operator = new Uzytkownik();
                    ses.Operator.Id = reader.GetInt32(1);
                    ses.Operator.Imie = reader.IsDBNull(2) ? String.Empty : reader.GetString(2);
                    ses.Operator.Nazwisko = reader.IsDBNull(3) ? String.Empty : reader.GetString(3);

                    // The int is cast to the enum without a range check, so an unknown code
                    // becomes an unnamed StatusSesjiSOS value.
                    ses.StatusSOS = (Sesja.StatusSesjiSOS)reader.GetInt32(9);
                    ses.Komunikat = reader.IsDBNull(10) ? string.Empty : reader.GetString(10);

                    // The two decimals are assigned only when present. A NULL leaves the Sesja
                    // default untouched rather than setting zero.
                    if (!reader.IsDBNull(11)) { ses.dec_BilansSumaRoznica = reader.GetDecimal(11); }
                    if (!reader.IsDBNull(12)) { ses.DoplataDoManka=reader.GetDecimal(12); }
                    listaSesji.Add(ses);
                }
                reader.Close();
                reader.Dispose();
                return listaSesji;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanie);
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
        /// Builds one complete session by running a chain of queries on a single open connection.
        /// The order is: header, SOS state, operators, five balance queries merged per payment
        /// form, breaks, cash withdrawals, then the top-up amount.
        /// </summary>
        public Sesja ZwrocDaneSesji(int sesjaId)
        {
            SqlConnection polaczenie = null;
            string zapytanie = null;
            try
            {
                polaczenie = new SqlConnection(m_baza.ConnectionString);
                polaczenie.Open();
                //CZĘŚĆ PODSTAWOWA
                zapytanie = "zwrocdanesesji";
                SqlCommand s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                s.Parameters.AddWithValue("@sesja", sesjaId);
                SqlDataReader reader = s.ExecuteReader();
                // The result of Read is not checked. For an unknown sesjaId, the first GetInt32
                // throws, and the caller gets the translated exception.
                reader.Read();
                Sesja wynik = new Sesja()
                {
                    Id = reader.GetInt32(0),
                    DataOtwarcia = reader.GetDateTime(1),
                    DataZamkniecia = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),
                    DataLogowania = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                    DataWylogowania = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
                };
                // Workstation columns 5–7 and the till id in column 8 are read only when a
                // workstation id exists. A till object is created only when column 8 is not NULL.
                int? stan = reader.IsDBNull(5) ? (int?)null : reader.GetInt32(5);
                if (stan != null)
                {
                    wynik.Stanowisko = new StanowiskoUstawienia();
                    wynik.Stanowisko.Id = stan.Value;
                    wynik.Stanowisko.Nazwa = reader.IsDBNull(6) ? String.Empty : reader.GetString(6);
                    wynik.Stanowisko.NazwaSieciowa = reader.IsDBNull(7) ? String.Empty : reader.GetString(7);
                    int? kas = reader.IsDBNull(8) ? (int?)null : reader.GetInt32(8);
                    if (kas != null)
                    {
                        wynik.Stanowisko.KasaStanowiska = new Kasa();
                        wynik.Stanowisko.KasaStanowiska.IdKasy = kas.Value;
                    }
                }
                // Each reader is closed before the next command runs on the same connection. A
                // SqlConnection without MARS allows only one open reader, so skipping this would
                // make the next ExecuteReader fail.
                reader.Close();
                reader.Dispose();
                //CZĘŚĆ OGÓLNA GIĄŻONA POWODUJĄCA JEDNAK DODATKOWY SPADEK WYDAJNOŚCI
                zapytanie = "sprawdzstansesjisos";
                s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                s.Parameters.AddWithValue("@sesja", sesjaId);
                s.Parameters.Add("@statusSOS", SqlDbType.Int).Direction = ParameterDirection.Output;
                // Variable-length output parameters need a Size. The message is received as up to
                // 100 characters.
                s.Parameters.Add("@komunikat", SqlDbType.NVarChar, 100).Direction = ParameterDirection.Output;
                s.ExecuteNonQuery();
                // A DBNull output turns into an empty string through ToString. A DBNull
                // @statusSOS, by contrast, makes the enum cast on the next line throw.
                wynik.Komunikat = s.Parameters["@komunikat"].Value.ToString();
                Sesja.StatusSesjiSOS status = (Sesja.StatusSesjiSOS)s.Parameters["@statusSOS"].Value;
                // StatusSOS must be set here, before the balances, because the choice between
                // "bilansroznicowy" and "bilanskoncowy" further down depends on it.
                wynik.StatusSOS = status;
                zapytanie = "zwrocoperatorowsesji";
                s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                s.Parameters.AddWithValue("@sesja", sesjaId);
                reader = s.ExecuteReader();
                while (reader.Read())
                {
                    Uzytkownik uz = new Uzytkownik();
                    uz.Id = reader.GetInt32(2);
                    uz.Imie = reader.IsDBNull(0) ? String.Empty : reader.GetString(0);
                    uz.Nazwisko = reader.IsDBNull(1) ? String.Empty : reader.GetString(1);
                    // Column 4 holds the operator's role in the session. A later row with the same
                    // role overwrites the earlier user. An unrecognized role throws DBException,
                    // which the method's own catch passes through TlumaczWyjatek.
                    switch (reader.GetString(4))
                    {
                        case "sprzedawca":
                            wynik.Operator = uz;
                            break;
                        case "otwierajacy":
                            wynik.Otwierajacy = uz;
                            break;
                        case "zamykajacy":
                            wynik.Zamykajacy = uz;
                            break;
                        default:
                            throw new DBException("Niepoprawny typ operatora sesji: " + reader["rodzaj"].ToString());
                    }
                }
                reader.Close();
                reader.Dispose();
                zapytanie = "bilanspoczatkowy";
                s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                s.Parameters.AddWithValue("@sesja", sesjaId);
                reader = s.ExecuteReader();
                // One entry per payment form id is shared by the five balance queries. The first
                // query to see a form creates its entry with name and currencies, and later
                // queries only fill their own amount fields. A form seen only by "bilanspobran"
                // keeps default opening, payment, closing and difference amounts.
                var bilans = new Dictionary<int, FormaPlatnosciBilans>();
                while (reader.Read())
                {
                    // Layout of "bilanspoczatkowy": 0 form id, 1 name, 2 amount, 3 currency code,
                    // 4 amount in main currency, 5 main currency code.
                    var forma = reader.GetInt32(0);
                    if (!bilans.ContainsKey(forma))
                    {
                        bilans.Add(forma, new FormaPlatnosciBilans());
                        bilans[forma].Id = forma;
                        bilans[forma].Nazwa = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
                        bilans[forma].Waluta = reader.IsDBNull(3) ? null : new Waluta(reader.GetString(3),null,0);
                        bilans[forma].WalutaGlowna = reader.IsDBNull(5) ? null : new Waluta(reader.GetString(5), null, 0);
                    }
                    // Amounts are assigned, not added, so if a form appears in several rows the
                    // last row's values win.
                    bilans[forma].Otwarcie = reader.GetDecimal(2);
                    bilans[forma].OtwarcieGlowna = reader.GetDecimal(4);
                }
                reader.Close();
                reader.Dispose();
                zapytanie = "bilansplatnosci";
                s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                s.Parameters.AddWithValue("@sesja", sesjaId);
                reader = s.ExecuteReader();
                while (reader.Read())
                {
                    // "bilansplatnosci" has an extra leading document-type column, so every other
                    // column is shifted by one compared with the other balance queries.
                    var forma = reader.GetInt32(1);
                    if (!bilans.ContainsKey(forma))
                    {
                        bilans.Add(forma, new FormaPlatnosciBilans());
                        bilans[forma].Id = forma;
                        bilans[forma].Nazwa = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);
                        bilans[forma].Waluta = reader.IsDBNull(4) ? null : new Waluta(reader.GetString(4), null, 0);
                        bilans[forma].WalutaGlowna = reader.IsDBNull(6) ? null : new Waluta(reader.GetString(6), null, 0);
                    }
                    // Only invoices, receipts, receipt returns and retail invoices are mapped.
                    // Rows with any other document type still create the form entry, but their
                    // amounts are dropped.
                    switch ((Dokument.TypDokumentuEnum)reader.GetInt32(0))
                    {
                        case Dokument.TypDokumentuEnum.Faktura:
                            bilans[forma].Faktury = reader.GetDecimal(3);
                            bilans[forma].FakturyGlowna = reader.GetDecimal(5);
                            break;
                        case Dokument.TypDokumentuEnum.Paragon:
                            bilans[forma].Paragony = reader.GetDecimal(3);
                            bilans[forma].ParagonyGlowna = reader.GetDecimal(5);
                            break;
                        case Dokument.TypDokumentuEnum.ParagonZwrot:
                            bilans[forma].Zwroty = reader.GetDecimal(3);
                            bilans[forma].ZwrotyGlowna = reader.GetDecimal(5);
                            break;
                        case Dokument.TypDokumentuEnum.FakturaDetaliczna:
                            bilans[forma].FakturyDetaliczne = reader.GetDecimal(3);
                            bilans[forma].FakturyDetaliczneGlowna = reader.GetDecimal(5);
                            break;

                    }     
                }
                reader.Close();
                reader.Dispose();
                zapytanie = "bilanszamknieciasos";
                s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                s.Parameters.AddWithValue("@sesja", sesjaId);
                reader = s.ExecuteReader();
                while (reader.Read())
                {
                    // "bilanszamknieciasos" uses the same column layout as the opening balance and
                    // fills the closing amounts.
                    var forma = reader.GetInt32(0);
                    if (!bilans.ContainsKey(forma))
                    {
                        bilans.Add(forma, new FormaPlatnosciBilans());
                        bilans[forma].Id = forma;
                        bilans[forma].Nazwa = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
                        bilans[forma].Waluta = reader.IsDBNull(3) ? null : new Waluta(reader.GetString(3), null, 0);
                        bilans[forma].WalutaGlowna = reader.IsDBNull(5) ? null : new Waluta(reader.GetString(5), null, 0);
                    }
                    bilans[forma].Zamkniecie = reader.GetDecimal(2);
                    bilans[forma].ZamkniecieGlowna = reader.GetDecimal(4);
                }
                reader.Close();
                reader.Dispose();
                //W zależności od tego czy jest to sesja różnicowa lub nie stosujemy inny bilans
                if (wynik.StatusSOS == Sesja.StatusSesjiSOS.SesjaGotowaRoznicowa)
                {
                    zapytanie = "bilansroznicowy";
                }
                else
                {
                    zapytanie = "bilanskoncowy";
                }
                s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                s.Parameters.AddWithValue("@sesja", sesjaId);
                reader = s.ExecuteReader();
                while (reader.Read())
                {
                    var forma = reader.GetInt32(0);
                    if (!bilans.ContainsKey(forma))
                    {
                        bilans.Add(forma, new FormaPlatnosciBilans());
                        bilans[forma].Id = forma;
                        bilans[forma].Nazwa = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
                        bilans[forma].Waluta = reader.IsDBNull(3) ? null : new Waluta(reader.GetString(3), null, 0);
                        bilans[forma].WalutaGlowna = reader.IsDBNull(5) ? null : new Waluta(reader.GetString(5), null, 0);
                    }
                    bilans[forma].Roznica = reader.GetDecimal(2);
                    bilans[forma].RoznicaGlowna = reader.GetDecimal(4);
                }
                reader.Close();
                reader.Dispose();
                // Withdrawal totals per payment form, in the same six-column layout as the opening
                // balance.
                zapytanie = "bilanspobran";
                s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                s.Parameters.AddWithValue("@sesja", sesjaId);
                reader = s.ExecuteReader();
                while (reader.Read())
                {
                    var forma = reader.GetInt32(0);
                    if (!bilans.ContainsKey(forma))
                    {
                        bilans.Add(forma, new FormaPlatnosciBilans());
                        bilans[forma].Id = forma;
                        bilans[forma].Nazwa = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
                        bilans[forma].Waluta = reader.IsDBNull(3) ? null : new Waluta(reader.GetString(3), null, 0);
                        bilans[forma].WalutaGlowna = reader.IsDBNull(5) ? null : new Waluta(reader.GetString(5), null, 0);
                    }
                    bilans[forma].Pobrania = reader.GetDecimal(2);
                    bilans[forma].PobraniaGlowna = reader.GetDecimal(4);
                }
                reader.Close();
                reader.Dispose();
                // The merged entries are copied out in the dictionary's enumeration order, so
                // Bilans order is not defined by any of the queries.
                wynik.Bilans = new List<FormaPlatnosciBilans>();
                foreach (var item in bilans.Values)
                {
                    wynik.Bilans.Add(item);
                }
                zapytanie = "przerwysesji";
                s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                s.Parameters.AddWithValue("@sesja", sesjaId);
                reader = s.ExecuteReader();
                wynik.PrzerwySesji = new List<PrzerwySesji>();
                while (reader.Read())
                {
                    // Each break has a required leave time in column 0. A NULL return time is kept
                    // as null.
                    PrzerwySesji przerwa = new PrzerwySesji() { DataWyjscia = reader.GetDateTime(0), DataPowrotu = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1) };
                    wynik.PrzerwySesji.Add(przerwa);
                }
                reader.Close();
                reader.Dispose();
                zapytanie = "pobraniakasowesesji";
                s = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, polaczenie);
                s.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // This query takes its session id as @idSesji, unlike the @sesja name used by the
                // other queries in this method.
                s.Parameters.AddWithValue("@idSesji", sesjaId);
                reader = s.ExecuteReader();
                wynik.PobraniaKasowe = new List<PobranieKasowe>();
                while (reader.Read())
                {
                    // Layout: 0 payment form name, 1 amount, 2 person who ordered it (trimmed), 3
                    // date, 4 notes, 5 conversion rate. The amount, date and rate must not be
                    // NULL, or the Get calls throw.
                    PobranieKasowe pobranie = new PobranieKasowe()
                    {
                        DataPobrania = reader.GetDateTime(3),
                        FormaPlatnosci = reader.IsDBNull(0) ? string.Empty : reader.GetString(0),
                        Kwota = reader.GetDecimal(1),
                        Uwagi = reader.IsDBNull(4) ? string.Empty : reader.GetString(4),
                        Zlecajacy = reader.IsDBNull(2) ? string.Empty : reader.GetString(2).Trim(),
                        Przelicznik = reader.GetDecimal(5)
                    };
                    wynik.PobraniaKasowe.Add(pobranie);
                }
                reader.Close();
                reader.Dispose();
                //obliczenie doplaty do manka/do worka
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("doplatydomanka").Tresc;
                s = new SqlCommand(zapytanie, polaczenie);
                s.CommandType = CommandType.StoredProcedure;
                s.Parameters.AddWithValue("@sesja", sesjaId);
                var result=s.ExecuteScalar();
                // Anything that is not a boxed decimal becomes zero. A NULL or DBNull result gives
                // 0, and so would a value of another numeric type, such as a double.
                wynik.DoplataDoManka=result is decimal ? (decimal)result : Decimal.Zero;

                return wynik;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, zapytanie);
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
