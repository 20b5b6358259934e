/*
 * Reads sales documents, warehouse documents, document lines and payment forms from the shop
 * database and maps each result row into the shared object model. Every method follows the same
 * pattern: open a new SqlConnection from m_baza.ConnectionString, look up the SQL text and command
 * type by a string key through m_zapytaniaHandler.F_zwrocZapytanie, bind parameters, read rows
 * with a SqlDataReader and build objects from them. The key is kept in tresc so that any exception
 * can be rethrown through TlumaczWyjatek together with it, and the finally block closes and
 * disposes the connection on success and on failure. The two list methods map columns by ordinal
 * position, so they depend on the column order the stored query returns; the other three map by
 * column name. UstawFormyPlatnosci returns nothing and instead fills the Dokument passed to it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Forest.Common.DB;
using Forest.Obiekty;


namespace SOSDataProvider
{
    /// <summary>
    ///     Klasa realizująca dostęp do bazy danych sklepu dla synchronizacji.
    /// </summary>
    public partial class DbAPI
    {
        /// <summary>
        /// Returns the documents matching the filters, keyed by document Id. The five basic filters
        /// are always bound, and the others are bound only when they apply. uproszczona is used
        /// only when typ is Paragon, and imienny only when typ is FakturaSprzedaży; otherwise both
        /// are ignored.
        /// </summary>
        public Dictionary<int?, Dokument> ZwrocListeDokumentow(Dokument.TypDokumentuEnum? typ, bool uproszczona, bool imienny,
            DateTime? dataOd, DateTime? dataDo, Dokument.SyncStatusEnum? statusSync, KategoriaDokumentu kategoria,
            StatusUniewaznieniaFiltr? statusUniewaznienia, RodzajZwrotuEnum? rodzajZwrotu, int? pierwszyWiersz, int? ostatniWiersz)
        {
            SqlConnection
                m_cnn = null; //zapamietujemy połączenie na zewnątrz w celu ewentualnego zamknięcia w przypadku wyjątku
            string
                tresc = null; //zapamietujemy treść zapytania na zewnątrz w celu podania jej w opisie wyjątku

            try
            {
                m_cnn = new SqlConnection(m_baza.ConnectionString);
                m_cnn.Open();

                // The key selects the stored query text and is also passed to TlumaczWyjatek if
                // anything below fails.
                tresc = "dokumentyfiltrowane";

                // F_zwrocZapytanie is called twice with the same key, once for the SQL text and
                // once for the command type.
                var cmd2 = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(tresc).Tresc, m_cnn);
                cmd2.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(tresc).TypZapytania;

                cmd2.Parameters.Add("@typ", System.Data.SqlDbType.Int).Value = typ;
                cmd2.Parameters.Add("@dataOd", System.Data.SqlDbType.DateTime).Value = dataOd;
                cmd2.Parameters.Add("@dataDo", System.Data.SqlDbType.DateTime).Value = dataDo;
                cmd2.Parameters.Add("@sync", System.Data.SqlDbType.Int).Value = statusSync != null ? statusSync : null;
                // A null kategoria means no category filter; otherwise only its Id is passed.
                cmd2.Parameters.Add("@kategoria", System.Data.SqlDbType.Int).Value = kategoria != null ? kategoria.Id : (int?) null;

                if (statusUniewaznienia != null) cmd2.Parameters.Add("@statUniewaznienia", System.Data.SqlDbType.Int).Value = (int)statusUniewaznienia;
                if (rodzajZwrotu != null) cmd2.Parameters.Add("@rodzajZwrotu", System.Data.SqlDbType.Int).Value = (int)rodzajZwrotu;
                // Each flag goes only with its own document type; e.g. typ = Paragon and
                // uproszczona = true adds @czyUproszczone = 1 and no @czyImienny at all.
                if (typ != null && typ == Dokument.TypDokumentuEnum.Paragon) cmd2.Parameters.Add("@czyUproszczone", System.Data.SqlDbType.Bit).Value = uproszczona;
                if (typ != null && typ == Dokument.TypDokumentuEnum.FakturaSprzedaży)  cmd2.Parameters.Add("@czyImienny", System.Data.SqlDbType.Bit).Value = imienny;
                // Paging is applied only when both bounds are given; with only pierwszyWiersz set,
                // neither row parameter is added.
                if (pierwszyWiersz != null && ostatniWiersz != null) cmd2.Parameters.Add("@wierszPoczatkowy", System.Data.SqlDbType.Int).Value = (int)pierwszyWiersz;
                if (pierwszyWiersz != null && ostatniWiersz != null) cmd2.Parameters.Add("@wierszKoncowy", System.Data.SqlDbType.Int).Value = (int)ostatniWiersz;

                SqlDataReader rdr = cmd2.ExecuteReader();

                // Documents are keyed by Id, so two rows with the same Id make Add throw
                // ArgumentException, which is then rethrown through TlumaczWyjatek.
                Dictionary<int?, Dokument> result = new Dictionary<int?, Dokument>();
                while (rdr.Read())
                {
                    var dok = new Dokument();
                    // Columns are read by ordinal, so these indexes must match the query's column
                    // order; ordinals 11–13, 18–20, 23–27, 30 and 41 are not read here.
                    dok.Id = rdr.GetInt32(0);
                    // A missing external Id becomes -1, whereas the linked document below uses 0
                    // for the same case.
                    dok.IdZewn = rdr.IsDBNull(1) ? -1 : rdr.GetInt32(1);
                    dok.NumerPelny = rdr.IsDBNull(3) ? string.Empty : rdr.GetString(3);
                    dok.NumerRozszerzenie = rdr.IsDBNull(31) ? string.Empty : rdr.GetString(31);
                    // If column 2 cannot be read as Int32 (the existing comment marks it as a Char
                    // type), the exception is swallowed and Numer keeps the value new Dokument
                    // gave it; a NULL still yields -1.
                    try //typ Char
                    {
                        dok.Numer = rdr.IsDBNull(2) ? -1 : rdr.GetInt32(2);
                    }
                    catch (Exception)
                    { }

                    // The issuer and the counterparty are assigned only when their Id column is
                    // non-NULL, so rows without them leave Wystawil and Kontrahent as new Dokument
                    // set them.
                    if (!rdr.IsDBNull(4))
                    {
                        dok.Wystawil = new Uzytkownik();
                        dok.Wystawil.Id = rdr.GetInt32(4);
                        dok.Wystawil.Imie = rdr.IsDBNull(5) ? string.Empty : rdr.GetString(5);
                        dok.Wystawil.Nazwisko = rdr.IsDBNull(6) ? string.Empty : rdr.GetString(6);
                    }

                    if (!rdr.IsDBNull(7))
                    {
                        dok.Kontrahent = new Podmiot();
                        dok.Kontrahent.Id = rdr.GetInt32(7);
                        dok.Kontrahent.IdZewn = rdr.IsDBNull(8) ? (int?)null : rdr.GetInt32(8);
                        dok.Kontrahent.Nazwa = rdr.IsDBNull(9) ? string.Empty : rdr.GetString(9);
                        dok.Kontrahent.Akronim = rdr.IsDBNull(10) ? string.Empty : rdr.GetString(10);
                    }

                    // Columns 14, 40, 15, 16, 17, 21 and 28 are read without a null check, so a
                    // NULL in any of them makes the Get call throw and fails the whole call.
                    dok.Typ = (Dokument.TypDokumentuEnum) rdr.GetInt32(14);
                    dok.CzyUproszczona = rdr.GetBoolean(40);
                    dok.DataOtwarcia = rdr.GetDateTime(15);
                    dok.SumaNetto = rdr.GetDecimal(16);
                    dok.SumaBrutto = rdr.GetDecimal(17);
                    dok.WartoscCalkowita = rdr.GetDecimal(21);
                    dok.Sync = (Dokument.SyncStatusEnum) rdr.GetInt32(28);
                    dok.InfoSync = rdr.IsDBNull(29) ? string.Empty : rdr.GetString(29);

                    // Only the currency code comes from the row; the other two constructor
                    // arguments are fixed.
                    dok.Waluta = new Waluta(rdr.IsDBNull(22) ? string.Empty : rdr.GetString(22), null, 0);

                    dok.StanFiskalizacji = (Dokument.StanFiskalizacjiDokumentuEnum) rdr.GetInt32(32);
                    dok.PoziomCenyPoleGT = rdr.IsDBNull(33) ? string.Empty : rdr.GetString(33);
                    dok.Uwagi = rdr.IsDBNull(34) ? string.Empty : rdr.GetString(34);

                    if (!rdr.IsDBNull(35))
                    {
                        dok.Powiazany = new Dokument();
                        dok.Powiazany.Id = rdr.GetInt32(35);
                        dok.Powiazany.IdZewn = rdr.IsDBNull(36) ? 0 : rdr.GetInt32(36);
                        dok.Powiazany.NumerPelny = rdr.IsDBNull(37) ? string.Empty : rdr.GetString(37);
                    }

                    // A NULL category Id maps to the shared KategoriaDokumentu.Brak; otherwise the
                    // name in column 39 is read without a null check.
                    if (rdr.IsDBNull(38)) dok.Kategoria = KategoriaDokumentu.Brak;
                    else dok.Kategoria = new KategoriaDokumentu(rdr.GetInt32(38), rdr.GetString(39));

                    dok.StatusUniewaznienia = (StatusUniewaznienia) rdr.GetInt32(42);

                    // Type-specific columns are read only for the matching type: returns read
                    // 43–45, corrections only 45, and sales invoices 46–47. For all other types
                    // these fields are left unset. For returns, column 44 has no null check.
                    if (dok.Typ == Dokument.TypDokumentuEnum.Zwrot)
                    {
                        dok.RodzajZwrotu = (RodzajZwrotuEnum) rdr.GetInt32(43);
                        dok.ImieNazwiskoKlienta = rdr.GetString(44);
                        dok.DataSprzedazyPowiazanego = rdr.IsDBNull(45) ? (DateTime?)null : rdr.GetDateTime(45);
                    }

                    if (dok.Typ == Dokument.TypDokumentuEnum.Korygujaca) dok.DataSprzedazyPowiazanego = rdr.IsDBNull(45) ? (DateTime?)null : rdr.GetDateTime(45);

                    if (dok.Typ == Dokument.TypDokumentuEnum.FakturaSprzedaży)
                    {
                        dok.TypNrIdentNabywcy = (TypNumeruIdNabywcy) rdr.GetInt32(46);
                        dok.NrIdentNabywcy = rdr.IsDBNull(47) ? string.Empty : rdr.GetString(47);
                    }

                    // Each payment amount defaults to 0 when its column is NULL; e.g. a document
                    // paid only in cash gets 0 in the other five.
                    dok.Gotowka = rdr.IsDBNull(48) ? 0.0m : rdr.GetDecimal(48);
                    dok.Karta = rdr.IsDBNull(49) ? 0.0m : rdr.GetDecimal(49);
                    dok.Bon = rdr.IsDBNull(50) ? 0.0m : rdr.GetDecimal(50);
                    dok.Kredyt = rdr.IsDBNull(51) ? 0.0m : rdr.GetDecimal(51);
                    dok.Raty = rdr.IsDBNull(52) ? 0.0m : rdr.GetDecimal(52);
                    dok.Przelew = rdr.IsDBNull(53) ? 0.0m : rdr.GetDecimal(53);

                    result.Add(dok.Id, dok);
                }
                // The reader is closed here only on the success path; the connection is closed in
                // finally in every case.
                rdr.Close();
                rdr.Dispose();
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including one in Open before tresc is set (tresc is then still
                // null), is replaced by the exception TlumaczWyjatek builds from the message, the
                // original exception and the query key.
                throw TlumaczWyjatek("Błąd", ex, tresc);
            }
            finally //się wykona zawsze na końcu
            {
                if (m_cnn != null)
                {
                    m_cnn.Close();
                    m_cnn.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads one sales document by Id and maps its columns by name. It fills fewer fields than
        /// ZwrocListeDokumentow: it sets no CzyUproszczona, no return or buyer fields and no
        /// payment amounts.
        /// </summary>
        public Dokument ZwrocDokument(int id)
        {
            SqlConnection m_cnn = null; //zapamietujemy połączenie na zewnątrz w celu ewentualnego zamknięcia w przypadku wyjątku
            string tresc = null; //zapamietujemy treść zapytania na zewnątrz w celu podania jej w opisie wyjątku

            try
            {
                m_cnn = new SqlConnection(m_baza.ConnectionString);
                m_cnn.Open();

                tresc = "dokument";

                var cmd2 = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(tresc).Tresc, m_cnn) {CommandType = m_zapytaniaHandler.F_zwrocZapytanie(tresc).TypZapytania};

                cmd2.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;

                SqlDataReader rdr = cmd2.ExecuteReader();
                var dok = new Dokument();

                // The result of Read is not checked. When no row matches, the first indexer access
                // below throws, and the caller gets the exception built by TlumaczWyjatek. When
                // several rows match, only the first is used.
                rdr.Read();

                dok.Id = (int)rdr["Id"];
                dok.IdZewn = rdr["IdZewn"] == DBNull.Value ? -1 : (int)rdr["IdZewn"];
                // ToString on DBNull gives an empty string, so NULL text columns map to
                // string.Empty, as the IsDBNull checks do in the list method.
                dok.NumerPelny = rdr["NumerPelny"].ToString();
                dok.NumerRozszerzenie = rdr["NumerRoz"].ToString();
                try //typ Char
                {
                    // The number is parsed from its text form; e.g. "17" gives 17. A NULL (an
                    // empty string) or non-numeric text makes Parse throw, which is swallowed and
                    // leaves Numer unchanged, unlike the -1 that the list method sets.
                    dok.Numer = Int32.Parse(rdr["Nr"].ToString());
                }
                catch (Exception) { }
                
                // Unlike the list method, this method always creates the issuer and casts
                // PracownikId directly, so a NULL there makes the cast throw.
                dok.Wystawil = new Uzytkownik();
                dok.Wystawil.Id = (int)rdr["PracownikId"];
                dok.Wystawil.Imie = GetString(rdr["PracownikImie"]);
                dok.Wystawil.Nazwisko = GetString(rdr["PracownikNazwisko"]);

                if (rdr["PodmiotId"] != DBNull.Value)
                {
                    dok.Kontrahent = new Podmiot { Id = (int) rdr["PodmiotId"] };
                    dok.Kontrahent.IdZewn = rdr["PodmiotIdZewn"] == DBNull.Value ? (int?) null : (int) rdr["PodmiotIdZewn"];
                    dok.Kontrahent.Nazwa = GetString(rdr["PodmiotNazwa"]);
                    dok.Kontrahent.Akronim = GetString(rdr["PodmiotAkronim"]);
                }

                // These direct casts need non-NULL values of the exact SQL types; each enum column
                // must hold an int for the unboxing to succeed.
                dok.Typ = (Dokument.TypDokumentuEnum)rdr["Typ"];
                dok.DataOtwarcia = (DateTime)rdr["DataWystawienia"];
                dok.SumaNetto = (decimal)rdr["WartoscNetto"];
                dok.SumaBrutto = (decimal)rdr["WartoscBrutto"];
                dok.WartoscCalkowita = (decimal)rdr["WartoscCalk"];
                dok.Sync = (Dokument.SyncStatusEnum)rdr["Zsynchronizowany"];
                dok.InfoSync = rdr["SyncInfo"].ToString();

                dok.Waluta = new Waluta(GetString(rdr["Waluta"]), null, 0);

                dok.StanFiskalizacji = (Dokument.StanFiskalizacjiDokumentuEnum)rdr["Fiskalizacja"];
                dok.PoziomCenyPoleGT = rdr["PoziomCenyPoleGT"].ToString();
                dok.Uwagi = rdr["Opis"].ToString();

                if (rdr["KorygujeId"] != DBNull.Value)
                {
                    dok.Powiazany = new Dokument();
                    dok.Powiazany.Id = (int)rdr["KorygujeId"];
                    // As in the list method, a missing external Id of the linked document becomes
                    // 0, not -1.
                    dok.Powiazany.IdZewn = rdr["KorygujeIdZewn"] == DBNull.Value ? 0 : (int)rdr["KorygujeIdZewn"];
                    dok.Powiazany.NumerPelny = rdr["KorygujeNumer"].ToString();
                }

                if (rdr["Kategoria"] == DBNull.Value) dok.Kategoria = KategoriaDokumentu.Brak;
                else dok.Kategoria = new KategoriaDokumentu((int)rdr["Kategoria"], rdr["KategoriaNazwa"].ToString());

                dok.StatusUniewaznienia = (StatusUniewaznienia)rdr["StatusUniewaznienia"];

                rdr.Close();
                rdr.Dispose();
                return dok;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, tresc);
            }
            finally //się wykona zawsze na końcu
            {
                if (m_cnn != null)
                {
                    m_cnn.Close();
                    m_cnn.Dispose();
                }
            }
        }

        ///<summary> Metoda zwraca wszystkie dokumenty albo dany typ dokumentu </summary>
        public Dictionary<int?, DokumentMagazynowy> ZwrocListeDokumentowMag(DokumentMagazynowyEnum? typ, DateTime? dataOd, DateTime? dataDo,
            DokumentMagazynowy.SyncStatusEnum? status, KategoriaDokumentu kategoria, int? pierwszyWiersz, int? ostatniWiersz)
        {
            // Returns warehouse documents keyed by Id. Type, dates, status and category are always
            // bound. Unlike ZwrocListeDokumentow, each row bound is added on its own; e.g.
            // pierwszyWiersz = 1 with ostatniWiersz = null adds only @wierszPoczatkowy.
            SqlConnection m_cnn = null; //zapamietujemy połączenie na zewnątrz w celu ewentualnego zamknięcia w przypadku wyjątku
            string tresc = null; //zapamietujemy treść zapytania na zewnątrz w celu podania jej w opisie wyjątku

            try
            {
                m_cnn = new SqlConnection(m_baza.ConnectionString);
                m_cnn.Open();

                tresc = "dokumentyfiltrowanemag";

                var cmd2 = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(tresc).Tresc, m_cnn);
                cmd2.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(tresc).TypZapytania;

                cmd2.Parameters.Add("@typ", System.Data.SqlDbType.Int).Value = typ;
                cmd2.Parameters.Add("@dataOd", System.Data.SqlDbType.DateTime).Value = dataOd;
                cmd2.Parameters.Add("@dataDo", System.Data.SqlDbType.DateTime).Value = dataDo;
                cmd2.Parameters.Add("@status", System.Data.SqlDbType.Int).Value = status;
                cmd2.Parameters.Add("@kategoria", System.Data.SqlDbType.Int).Value = kategoria != null ? kategoria.Id : (int?) null;

                if (pierwszyWiersz != null) cmd2.Parameters.Add("@wierszPoczatkowy", System.Data.SqlDbType.Int).Value = (int)pierwszyWiersz;
                if (ostatniWiersz != null) cmd2.Parameters.Add("@wierszKoncowy", System.Data.SqlDbType.Int).Value = (int)ostatniWiersz;
                


                SqlDataReader rdr = cmd2.ExecuteReader();

                Dictionary<int?, DokumentMagazynowy> result = new Dictionary<int?, DokumentMagazynowy>();
                while (rdr.Read())
                {
                    var dok = new DokumentMagazynowy();
                    // Columns are read by ordinal and must match the query's column order;
                    // ordinals 7–10, 28 and 30 are not read.
                    dok.Id = rdr.GetInt32(0);
                    dok.Typ = (DokumentMagazynowyEnum)rdr.GetInt32(11);
                    dok.Kategoria = rdr.IsDBNull(1) ? KategoriaDokumentu.Brak : new KategoriaDokumentu(rdr.GetInt32(1), rdr.IsDBNull(2) ? string.Empty : rdr.GetString(2));
                    dok.IdZewnetrznePrzychod = rdr.IsDBNull(3) ? (int?)null : rdr.GetInt32(3);
                    dok.IdZewnetrzneRozchod = rdr.IsDBNull(4) ? (int?)null : rdr.GetInt32(4);
                    dok.NumerPrzychod = rdr.IsDBNull(5) ? string.Empty : rdr.GetString(5);
                    dok.NumerRozchod = rdr.IsDBNull(6) ? string.Empty : rdr.GetString(6);
                    dok.DataUtworzenia = rdr.GetDateTime(12);
                    dok.DataZatwierdzenia = rdr.IsDBNull(13) ? (DateTime?) null : rdr.GetDateTime(13);
                    // Only the creator's first-name column is read; the Id and surname stay unset.
                    dok.Utworzyl = new Uzytkownik { Imie = rdr.IsDBNull(16) ? string.Empty : rdr.GetString(16) };
                    dok.Status = (DokumentMagazynowy.SyncStatusEnum)rdr.GetInt32(14);
                    // The approver depends on status and type. Status Poczatkowa gives null, and
                    // Przesuniecie and WydanieWewnetrzne get a placeholder user with only the name
                    // "(Dokument automatyczny)". Any other type gets the user from columns 17–19,
                    // or an empty Uzytkownik when column 17 is NULL.
                    if (dok.Status != DokumentMagazynowy.SyncStatusEnum.Poczatkowa)
                    {
                        var zatwierdzil = new Uzytkownik();   
                        if (dok.Typ != DokumentMagazynowyEnum.Przesuniecie && dok.Typ != DokumentMagazynowyEnum.WydanieWewnetrzne)
                        {
                            if (!rdr.IsDBNull(17))
                            {
                                zatwierdzil.Id = rdr.GetInt32(17);
                                zatwierdzil.Imie = rdr.IsDBNull(18) ? string.Empty : rdr.GetString(18);
                                zatwierdzil.Nazwisko = rdr.IsDBNull(19) ? string.Empty : rdr.GetString(19);
                            }
                        }
                        else zatwierdzil.Imie="(Dokument automatyczny)";
                        dok.Zatwierdzil = zatwierdzil;
                        
                    }
                    else dok.Zatwierdzil = null;

                    // Column 26 is read without a null check, so a NULL there fails the call.
                    dok.Wlasny = rdr.GetBoolean(26);

                    // The shop warehouse, the supplier and the source/target warehouse are each
                    // built only when their Id column is non-NULL, and are set to null otherwise.
                    int? magSklId = rdr.IsDBNull(23) ? (int?) null : rdr.GetInt32(23);
                    if (magSklId != null)
                    {
                        dok.MagazynSklep = new Magazyn();
                        dok.MagazynSklep.Id = (int)magSklId;
                        dok.MagazynSklep.Symbol = rdr.IsDBNull(24) ? string.Empty : rdr.GetString(24);
                        dok.MagazynSklep.Nazwa = rdr.IsDBNull(25) ? string.Empty : rdr.GetString(25);
                    }
                    else dok.MagazynSklep = null;

                    int? dostId = rdr.IsDBNull(27) ? (int?) null : rdr.GetInt32(27);
                    if (dostId != null)
                    {
                        dok.Dostawca = new Podmiot();
                        dok.Dostawca.Id = (int) dostId;
                        // Only the supplier's Id and acronym are filled; its name is not read.
                        dok.Dostawca.Akronim = rdr.IsDBNull(29) ? string.Empty : rdr.GetString(29);
                    }
                    else dok.Dostawca = null;

                    // magSklId is reused for the source/target warehouse Id from column 20; by
                    // this point the shop warehouse Id has already been copied into MagazynSklep.
                    magSklId = rdr.IsDBNull(20) ? (int?)null : rdr.GetInt32(20);
                    if (magSklId != null)
                    {
                        dok.MagazynZrodlowyDocelowy = new Magazyn();
                        dok.MagazynZrodlowyDocelowy.Id = (int)magSklId;
                        dok.MagazynZrodlowyDocelowy.Symbol = rdr.IsDBNull(21) ? string.Empty : rdr.GetString(21);
                        dok.MagazynZrodlowyDocelowy.Nazwa = rdr.IsDBNull(22) ? string.Empty : rdr.GetString(22);
                    }
                    else dok.MagazynZrodlowyDocelowy = null;

                    dok.Uwagi = rdr.IsDBNull(31) ? string.Empty : rdr.GetString(31);
                    dok.InfoSync = rdr.IsDBNull(15) ? string.Empty : rdr.GetString(15);

                    // Duplicate Ids make Add throw, as in ZwrocListeDokumentow.
                    result.Add(dok.Id, dok);
                }
                rdr.Close();
                rdr.Dispose();
                return result;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, tresc);
            }
            finally //się wykona zawsze na końcu
            {
                if (m_cnn != null)
                {
                    m_cnn.Close();
                    m_cnn.Dispose();
                }
            }
        }

        /// <summary> Zwraca list pozycji dla danego dokumentu </summary>
        public List<Pozycja> ZwrocPozycjeDokumentu(Dokument dok, bool bilansujPozycje)
        {
            // Returns the lines of dok in reader order. dok.Id is read before try, so a null dok
            // throws NullReferenceException directly rather than through TlumaczWyjatek.
            int dokumentId = dok.Id;
            SqlConnection m_cnn = null; //zapamietujemy połączenie na zewnątrz w celu ewentualnego zamknięcia w przypadku wyjątku
            string tresc = null; //zapamietujemy treść zapytania na zewnątrz w celu podania jej w opisie wyjątku

            try
            {
                m_cnn = new SqlConnection(m_baza.ConnectionString);
                m_cnn.Open();

                tresc = "pozycjedokumentu";

                var cmd2 = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(tresc).Tresc, m_cnn) {CommandType = m_zapytaniaHandler.F_zwrocZapytanie(tresc).TypZapytania};
                cmd2.Parameters.Add("@dokumentId", System.Data.SqlDbType.Int).Value = dokumentId;
                // Correcting lines are requested for returns and corrections whatever
                // bilansujPozycje is, and for other types only when it is false; e.g. a Paragon
                // with bilansujPozycje = true sends 0, and with false it sends 1.
                cmd2.Parameters.Add("@pokazKorygujace", System.Data.SqlDbType.Bit).Value =
                    dok.Typ == Dokument.TypDokumentuEnum.Zwrot || dok.Typ == Dokument.TypDokumentuEnum.Korygujaca || !bilansujPozycje;


                SqlDataReader r = cmd2.ExecuteReader();

                var list = new List<Pozycja>();
                while (r.Read())
                {
                        var pozycja = new Pozycja();
                        // Convert.ToInt32 accepts any numeric column type for Lp, while the other
                        // fields use direct casts that need the exact SQL type and a non-NULL
                        // value.
                        pozycja.Lp = Convert.ToInt32(r["Lp"]);
                        pozycja.Id = (int)r["Id"];
                        pozycja.Towar = new Towar();
                        pozycja.Towar.Typ = (Towar.TypTowaru) r["TowarTyp"];
                        pozycja.Towar.Id = (int)r["TowarId"];
                        pozycja.Towar.Typ = (Towar.TypTowaru)r["TowarTyp"];
                        pozycja.Towar.Nazwa = GetString(r["TowarNazwa"]);
                        pozycja.Towar.NazwaFiskalna = GetString(r["TowarNazwaFiskalna"]);
                        pozycja.Towar.JednostkaMiary = new JednostkaMiary(GetString(r["JednostkaMiary"]), null, 3);
                        pozycja.Towar.SymbolVat = r["SymbolVAT"].ToString();

                        // The VAT rate stays null when its column is NULL, while the text columns
                        // become empty strings through DBNull.ToString.
                        pozycja.Towar.StawkaVat = r["StawkaVAT"] != DBNull.Value ? (decimal?)r["StawkaVAT"] : null;
                        pozycja.Towar.VatNazwa = r["VATNazwa"].ToString();
                        pozycja.Towar.PKWiU = r["PKWiU"].ToString();
                        
                        pozycja.Towar.CenaOtwarta = (bool)r["CenaOtwarta"];
                        pozycja.Ilosc = (decimal)r["Ilosc"];
                        pozycja.WartoscRabatu = (decimal)r["WartoscRabat"];
                        pozycja.CenaNettoPR = (decimal) r["CenaNettoPR"];
                        pozycja.CenaBruttoPR = (decimal)r["CenaBruttoPR"];
                        pozycja.CenaNetto = (decimal) r["CenaNetto"];
                        pozycja.CenaBrutto = (decimal) r["CenaBrutto"];
                        pozycja.WartoscNettoPrzedRabatem = (decimal)r["WartoscNettoPR"];
                        pozycja.WartoscBruttoPrzedRabatem = (decimal)r["WartoscBruttoPR"];
                        pozycja.WartoscBrutto = (decimal) r["WartoscBrutto"];
                        pozycja.WartoscNetto = (decimal) r["WartoscNetto"];
                        pozycja.WartoscVat = (decimal) r["WartoscVAT"];

                        // The value is divided by 100 here; e.g. 15 from ProcentRabatu becomes
                        // 0.15.
                        pozycja.RabatBazodanowy = (decimal) r["ProcentRabatu"];
                        pozycja.RabatBazodanowy /= 100m;
                        pozycja.StawkaVatSymbol = r["SymbolVAT"].ToString();

                        pozycja.Towar.StanowiOplateRecyklingowa = (bool)r["StanowiOplateDodatkowa"];
                        pozycja.Towar.OplataPodlegajacaVat = (bool)r["OplataPodlegajacaVat"];
                        pozycja.Opis = r["Opis"].ToString();
                        // A line that refers to another through Koryguje is typed as Zwrot,
                        // otherwise as Wydanie. Without a reference, both KorygujeLp and
                        // KorygujeId are -1, and Koszt stays null when its column is NULL.
                        pozycja.TypPozycji = r["Koryguje"] == DBNull.Value ? Pozycja.TypPozycjiEnum.Wydanie : Pozycja.TypPozycjiEnum.Zwrot;
                        pozycja.Koszt = r["Koszt"] != DBNull.Value ? (decimal?)r["Koszt"] : null;
                        pozycja.KorygujeLp = r["KorygujeLp"] != DBNull.Value ? (int)r["KorygujeLp"] : -1;
                        pozycja.KorygujeId = r["Koryguje"] != DBNull.Value ? (int) r["Koryguje"] : -1;
                        list.Add(pozycja);
                }
                r.Close();
                r.Dispose();
                return list;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, tresc);
            }
            finally //się wykona zawsze na końcu
            {
                if (m_cnn != null)
                {
                    m_cnn.Close();
                    m_cnn.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads the payment forms of dok and stores them in dok.FormyPlatnosci instead of
        /// returning them.
        /// </summary>
        public void UstawFormyPlatnosci(Dokument dok)
        {
            SqlConnection m_cnn = null;
            string tresc = null;

            try
            {
                m_cnn = new SqlConnection(m_baza.ConnectionString);
                m_cnn.Open();

                tresc = "platnoscidokumentu2";

                var cmd2 = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(tresc).Tresc, m_cnn){CommandType = m_zapytaniaHandler.F_zwrocZapytanie(tresc).TypZapytania};
                // A null dok fails here inside try, so it is rethrown through TlumaczWyjatek.
                cmd2.Parameters.Add("@dokumentId", System.Data.SqlDbType.Int).Value = dok.Id;

                SqlDataReader r = cmd2.ExecuteReader();
                // The list is replaced before reading, so earlier entries are discarded; if
                // reading fails midway, dok keeps the partly filled list while the exception
                // propagates.
                dok.FormyPlatnosci = new List<FormaPlatnosci>();
                while (r.Read())
                {
                    var formaPl = new FormaPlatnosci();
                    formaPl.Id = (int)r["Id"];
                    // Unlike the document currency, which gets a fixed 0, this currency takes its
                    // third argument from the Kurs column.
                    formaPl.Waluta = new Waluta(GetString(r["Waluta"]), null, (decimal)r["Kurs"]);
                    formaPl.Nazwa = GetString(r["Nazwa"]);
                    formaPl.Typ = (FormaPlatnosci.FormaPlatnosciTypEnum)r["Typ"];

                    // The linked external form is created only when Powiazana is non-NULL;
                    // PowiazanaTermin must then also be non-NULL for the cast to succeed.
                    if (r["Powiazana"] != DBNull.Value)
                    {
                        formaPl.FormaPlatnosciZewn = new FormaPlatnosciZewn();
                        formaPl.FormaPlatnosciZewn.Id = (int)r["Powiazana"];
                        formaPl.FormaPlatnosciZewn.Termin = (int)r["PowiazanaTermin"];
                    }

                    // Amount, credit form, credit days and voucher kind are cast directly, so each
                    // of them must be non-NULL in every row.
                    formaPl.Kwota = (decimal) r["Kwota"];
                    formaPl.KredytForma = (FormaPlatnosci.KredytKupieckiEnum)r["KredytForma"];
                    formaPl.TerminDni = (int)r["KredytDni"];
                    formaPl.BonEnum = (FormaPlatnosci.EksportSprzedazyBONEnum)r["Bon"];
                    dok.FormyPlatnosci.Add(formaPl);
                }
                r.Close();
                r.Dispose();

                return;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd", ex, tresc);
            }
            finally //się wykona zawsze na końcu
            {
                if (m_cnn != null)
                {
                    m_cnn.Close();
                    m_cnn.Dispose();
                }
            }
        }
    }
}
