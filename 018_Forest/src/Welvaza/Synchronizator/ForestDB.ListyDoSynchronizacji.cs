/*
 * Reads warehouse documents waiting for synchronization from SQL Server, and answers a few
 * single-value lookups against the same database. Each database method opens its own SqlConnection
 * from settings.ConnectionString, takes its SQL text by name from m_zapytaniaHandler, and applies
 * the shared CommandTimeout. Each one closes the connection in a finally block, so exceptions
 * reach the caller. The three list methods work in two passes on one connection. First a header
 * query fills a list of DokumentMagazynowy, then one parameterized item query per document fills
 * its Pozycje. They map header rows the same way and differ in the header query name, in the item
 * quantity fields they fill and in whether the supplier gets PracownikPodstawowy.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Forest.Obiekty;
using Forest.Common;
using Forest.Common.DB;

namespace Forest.Synchronizator
{
    public partial class ForestDB
    {
        /// <summary>
        /// Builds the list in two phases on one open connection: first every header from the
        /// "przyjeciadosynchronizacji" query, then the items of each header from
        /// "danepozycjidokmag". An empty header result returns an empty list without executing the
        /// item query, because the loop has nothing to walk. Any SqlException or cast failure
        /// propagates to the caller after the finally block has closed the connection.
        /// </summary>
        public List<DokumentMagazynowy> ZwrocListePrzyjecDoSynchronizacji()
        {
            string zapytanie = String.Empty;
            SqlConnection cn = null;

            try
            {
                #region połączenie i polecenie

                cn = new SqlConnection(settings.ConnectionString);

                cn.Open();

                // The name selects the handler entry. It is looked up twice below, once for the
                // text and once for the command type, so both values come from the same entry.
                zapytanie = "przyjeciadosynchronizacji";

                SqlCommand cmn = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, cn);
                cmn.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                // The timeout comes from the shared UstawieniaDodatkowe singleton, so changing it
                // there affects every command built in this file.
                cmn.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                #endregion

                #region pobranie dokumentów

                // The header reader is read to its end before any item query runs. Without MARS, a
                // SqlConnection carries only one open reader at a time.
                SqlDataReader dr = cmn.ExecuteReader();

                List<DokumentMagazynowy> dokumenty = new List<DokumentMagazynowy>();

                while (dr.Read())
                {
                    DokumentMagazynowy doc = new DokumentMagazynowy();

                    // A NULL category maps to KategoriaDokumentu.Brak rather than to a new object.
                    // NazwaKategorii is read only when IdKategorii has a value.
                    if (dr["IdKategorii"] == DBNull.Value)
                    {
                        doc.Kategoria = KategoriaDokumentu.Brak;
                    }
                    else
                    {
                        doc.Kategoria = new KategoriaDokumentu((int)dr["IdKategorii"], dr["NazwaKategorii"].ToString());
                    }

                    // Id, DataUtworzenia, Status, Wlasny and Typ are unboxed without a DBNull
                    // test, so each must be non-NULL in every row. Unboxing DBNull.Value to a
                    // value type throws InvalidCastException and aborts the whole list.
                    doc.Id = (int)dr["Id"];
                    // Nullable columns are tested against DBNull.Value first. The cast to int?
                    // then unboxes a boxed int, so the column must come back as an SQL int, not
                    // bigint or smallint.
                    doc.IdZewnetrznePrzychod = dr["IdZewnetrznePrzychod"] == DBNull.Value ? null : (int?)dr["IdZewnetrznePrzychod"];
                    doc.IdZewnetrzneRozchod = dr["IdZewnetrzneRozchod"] == DBNull.Value ? null : (int?)dr["IdZewnetrzneRozchod"];
                    // ToString on a NULL column gives an empty string, so these four text fields
                    // never receive null from this code.
                    doc.NumerPrzychod = dr["NumerPrzychod"].ToString();
                    doc.NumerRozchod = dr["NumerRozchod"].ToString();
                    doc.NrRozPrzychod = dr["NrRozPrzychod"].ToString();
                    doc.NrRozRozchod = dr["NrRozRozchod"].ToString();
                    // NULL numbers become 0, so 0 and NULL cannot be told apart afterwards. For
                    // example, a row with NrPrzychod NULL and NrRozchod 7 gives NrPrzychod 0 and
                    // NrRozchod 7.
                    doc.NrPrzychod = dr["NrPrzychod"] == DBNull.Value ? 0 : (int)dr["NrPrzychod"];
                    doc.NrRozchod = dr["NrRozchod"] == DBNull.Value ? 0 : (int)dr["NrRozchod"];
                    // DataZatwierdzenia keeps NULL as null, unlike the two numbers above, which
                    // turn NULL into 0.
                    doc.DataUtworzenia = (DateTime)dr["DataUtworzenia"];
                    doc.DataZatwierdzenia = dr["DataZatwierdzenia"] == DBNull.Value ? (DateTime?)null : (DateTime?)dr["DataZatwierdzenia"];
                    // Only the creator's text from the Utworzyl column is carried, placed into
                    // Imie; this Uzytkownik gets no Id.
                    Uzytkownik utw = new Uzytkownik();
                    utw.Imie = dr["Utworzyl"].ToString();
                    doc.Utworzyl = utw;
                    // Unboxing to the enum needs the column's CLR type to match the enum's
                    // underlying type exactly, because no numeric conversion happens here.
                    doc.Status = (DokumentMagazynowy.SyncStatusEnum)dr["Status"];

                    // The approver, shop warehouse, supplier and source/target warehouse blocks
                    // follow one pattern. A NULL Id column leaves the reference null and its
                    // dependent columns unread; otherwise a new object gets the Id and its text
                    // columns from the same row.
                    int? lzatw = dr["ZatwierdzilId"] == DBNull.Value ? (int?)null : (int?)dr["ZatwierdzilId"];
                    if (lzatw.HasValue)
                    {
                        Uzytkownik zatw = new Uzytkownik();
                        zatw.Id = (int)dr["ZatwierdzilId"];
                        zatw.Imie = GetString(dr["ZatwierdzilImie"]);
                        zatw.Nazwisko = GetString(dr["ZatwierdzilNazwisko"]);
                        doc.Zatwierdzil = zatw;
                    }
                    else
                    {
                        doc.Zatwierdzil = null;
                    }

                    doc.Wlasny = (bool)dr["Wlasny"];

                    int? b = dr["MagazynSklepId"] == DBNull.Value ? (int?)null : (int?)dr["MagazynSklepId"];
                    if (b.HasValue)
                    {
                        doc.MagazynSklep = new Magazyn();
                        doc.MagazynSklep.Id = b.Value;
                        doc.MagazynSklep.Symbol = GetString(dr["MagazynSklepSymbol"]);
                        doc.MagazynSklep.Nazwa = GetString(dr["MagazynSklepNazwa"]);
                    }
                    else
                    {
                        doc.MagazynSklep = null;
                    }

                    int? did = dr["DostawcaId"] == DBNull.Value ? (int?)null : (int?)dr["DostawcaId"];
                    if (did.HasValue)
                    {
                        doc.Dostawca = new Podmiot();
                        doc.Dostawca.Id = did.Value;
                        doc.Dostawca.IdZewn = dr["DostawcaIdZewn"] == DBNull.Value ? (int?)null : (int?)dr["DostawcaIdZewn"];
                        doc.Dostawca.Nazwa = GetString(dr["DostawcaNazwa"]);
                        // Only this list fills PracownikPodstawowy, so only its header query must
                        // return a PracownikPodst column.
                        doc.Dostawca.PracownikPodstawowy = dr["PracownikPodst"].ToString();
                    }
                    else
                    {
                        doc.Dostawca = null;
                    }

                    int? mid = dr["MagazynZrodlowyDocelowyId"] == DBNull.Value ? (int?)null : (int?)dr["MagazynZrodlowyDocelowyId"];
                    if (mid.HasValue)
                    {
                        doc.MagazynZrodlowyDocelowy = new Magazyn();
                        doc.MagazynZrodlowyDocelowy.Id = mid.Value;
                        doc.MagazynZrodlowyDocelowy.Symbol = GetString(dr["MagazynZrodlowyDocelowySymbol"]);
                        doc.MagazynZrodlowyDocelowy.Nazwa = GetString(dr["MagazynZrodlowyDocelowyNazwa"]);
                    }
                    else
                    {
                        doc.MagazynZrodlowyDocelowy = null;
                    }

                    // Typ is unboxed to DokumentMagazynowyEnum under the same exact-type rule as
                    // Status.
                    doc.Typ = (DokumentMagazynowyEnum)dr["Typ"];

                    doc.Uwagi = GetString(dr["Uwagi"]);

                    // Documents keep the order in which the header query returns them, and the
                    // item phase walks them in that same order.
                    dokumenty.Add(doc);
                }

                // Closing the reader frees the connection for the item command below. An open
                // reader would make the first ExecuteReader in the loop throw
                // InvalidOperationException.
                dr.Close();
                dr.Dispose();

                #endregion

                #region pobranie pozycji dokumentów

                // Only the query text is taken for the item command. CommandType stays at
                // SqlCommand's default, Text, so the stored text for this name runs as a batch
                // that refers to @dokId.
                zapytanie = "danepozycjidokmag";

                cmn = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, cn);
                cmn.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // The parameter is added once and its Value is overwritten per document, so one
                // command object serves all item queries. For headers with Id 10 and 11, the query
                // runs with @dokId 10, then with 11.
                cmn.Parameters.Add("@dokId", SqlDbType.Int);

                foreach (DokumentMagazynowy doc in dokumenty)
                {
                    // Pozycje is replaced with a fresh list each time, so a header with no item
                    // rows ends with an empty list rather than null.
                    doc.Pozycje = new List<DokumentMagazynowyPozycja>();

                    cmn.Parameters["@dokId"].Value = doc.Id;

                    dr = cmn.ExecuteReader();

                    while (dr.Read())
                    {
                        DokumentMagazynowyPozycja pozycja = new DokumentMagazynowyPozycja();

                        pozycja.Id = (int)dr["Id"];

                        Towar t = new Towar();
                        // TowarId is unboxed straight to int? without a DBNull test, so a NULL
                        // TowarId throws InvalidCastException. The item query must return a
                        // product id on every row.
                        t.Id = (int?)dr["TowarId"];
                        t.Nazwa = dr["nazwaTowaru"].ToString();
                        t.Symbol = dr["SymbolTowaru"].ToString();
                        t.JednostkaMiary = new JednostkaMiary();
                        t.JednostkaMiary.Jednostka = dr["JednostkaMiary"].ToString();
                        pozycja.Towar = t;
                        // IloscSpodziewana must be a non-NULL SQL decimal. A NULL IloscFaktyczna
                        // stays null, so a missing value stays distinct from 0. In this list they
                        // fill Ilosc and IloscFaktyczna; the other two lists use different fields.
                        pozycja.Ilosc = (decimal)dr["IloscSpodziewana"];
                        pozycja.IloscFaktyczna = dr["IloscFaktyczna"] == DBNull.Value ? (decimal?)null : (decimal?)dr["IloscFaktyczna"];
                        pozycja.Uwagi = dr["Uwagi"].ToString();

                        doc.Pozycje.Add(pozycja);
                    }

                    // Each item reader is closed before the next iteration, so the same command
                    // and connection can execute again for the next document.
                    dr.Close();
                    dr.Dispose();
                }

                #endregion

                // Returning inside try still runs the finally block, so the connection is closed
                // before the caller gets the list.
                return dokumenty;
            }
            finally
            {
                // cn stays null if the SqlConnection constructor throws, for example on a
                // malformed connection string, and the check skips Close in that case. If Open
                // fails, cn is already set and is still closed and disposed.
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// Same two-phase load as the list above, driven by the "przesortydosynchronizacji" header
        /// query. Item quantities go into IloscWgKomputera and IloscWMagazynie, and the supplier
        /// gets no PracownikPodstawowy.
        /// </summary>
        public List<DokumentMagazynowy> ZwrocListePrzesortowDoSynchronizacji()
        {
            string zapytanie = String.Empty;
            SqlConnection cn = null;

            try
            {
                #region połączenie i polecenie

                cn = new SqlConnection(settings.ConnectionString);

                cn.Open();

                zapytanie = "przesortydosynchronizacji";

                SqlCommand cmn = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, cn);
                cmn.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                cmn.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                #endregion

                #region pobranie dokumentów

                SqlDataReader dr = cmn.ExecuteReader();

                List<DokumentMagazynowy> dokumenty = new List<DokumentMagazynowy>();

                while (dr.Read())
                {
                    DokumentMagazynowy doc = new DokumentMagazynowy();

                    if (dr["IdKategorii"] == DBNull.Value)
                    {
                        doc.Kategoria = KategoriaDokumentu.Brak;
                    }
                    else
                    {
                        doc.Kategoria = new KategoriaDokumentu((int)dr["IdKategorii"], dr["NazwaKategorii"].ToString());
                    }

                    doc.Id = (int)dr["Id"];
                    doc.IdZewnetrznePrzychod = dr["IdZewnetrznePrzychod"] == DBNull.Value ? null : (int?)dr["IdZewnetrznePrzychod"];
                    doc.IdZewnetrzneRozchod = dr["IdZewnetrzneRozchod"] == DBNull.Value ? null : (int?)dr["IdZewnetrzneRozchod"];
                    doc.NumerPrzychod = dr["NumerPrzychod"].ToString();
                    doc.NumerRozchod = dr["NumerRozchod"].ToString();
                    doc.NrRozPrzychod = dr["NrRozPrzychod"].ToString();
                    doc.NrRozRozchod = dr["NrRozRozchod"].ToString();
                    doc.NrPrzychod = dr["NrPrzychod"] == DBNull.Value ? 0 : (int)dr["NrPrzychod"];
                    doc.NrRozchod = dr["NrRozchod"] == DBNull.Value ? 0 : (int)dr["NrRozchod"];
                    doc.DataUtworzenia = (DateTime)dr["DataUtworzenia"];
                    doc.DataZatwierdzenia = dr["DataZatwierdzenia"] == DBNull.Value ? (DateTime?)null : (DateTime?)dr["DataZatwierdzenia"];
                    Uzytkownik utw = new Uzytkownik();
                    utw.Imie = dr["Utworzyl"].ToString();
                    doc.Utworzyl = utw;
                    doc.Status = (DokumentMagazynowy.SyncStatusEnum)dr["Status"];

                    int? lzatw = dr["ZatwierdzilId"] == DBNull.Value ? (int?)null : (int?)dr["ZatwierdzilId"];
                    if (lzatw.HasValue)
                    {
                        Uzytkownik zatw = new Uzytkownik();
                        zatw.Id = (int)dr["ZatwierdzilId"];
                        zatw.Imie = GetString(dr["ZatwierdzilImie"]);
                        zatw.Nazwisko = GetString(dr["ZatwierdzilNazwisko"]);
                        doc.Zatwierdzil = zatw;
                    }
                    else
                    {
                        doc.Zatwierdzil = null;
                    }

                    doc.Wlasny = (bool)dr["Wlasny"];

                    int? b = dr["MagazynSklepId"] == DBNull.Value ? (int?)null : (int?)dr["MagazynSklepId"];
                    if (b.HasValue)
                    {
                        doc.MagazynSklep = new Magazyn();
                        doc.MagazynSklep.Id = b.Value;
                        doc.MagazynSklep.Symbol = GetString(dr["MagazynSklepSymbol"]);
                        doc.MagazynSklep.Nazwa = GetString(dr["MagazynSklepNazwa"]);
                    }
                    else
                    {
                        doc.MagazynSklep = null;
                    }

                    // This supplier block reads DostawcaIdZewn and DostawcaNazwa but not
                    // PracownikPodst, so the header query for this list need not return that
                    // column.
                    int? did = dr["DostawcaId"] == DBNull.Value ? (int?)null : (int?)dr["DostawcaId"];
                    if (did.HasValue)
                    {
                        doc.Dostawca = new Podmiot();
                        doc.Dostawca.Id = did.Value;
                        doc.Dostawca.IdZewn = dr["DostawcaIdZewn"] == DBNull.Value ? (int?)null : (int?)dr["DostawcaIdZewn"];
                        doc.Dostawca.Nazwa = GetString(dr["DostawcaNazwa"]);
                    }
                    else
                    {
                        doc.Dostawca = null;
                    }

                    int? mid = dr["MagazynZrodlowyDocelowyId"] == DBNull.Value ? (int?)null : (int?)dr["MagazynZrodlowyDocelowyId"];
                    if (mid.HasValue)
                    {
                        doc.MagazynZrodlowyDocelowy = new Magazyn();
                        doc.MagazynZrodlowyDocelowy.Id = mid.Value;
                        doc.MagazynZrodlowyDocelowy.Symbol = GetString(dr["MagazynZrodlowyDocelowySymbol"]);
                        doc.MagazynZrodlowyDocelowy.Nazwa = GetString(dr["MagazynZrodlowyDocelowyNazwa"]);
                    }
                    else
                    {
                        doc.MagazynZrodlowyDocelowy = null;
                    }

                    doc.Typ = (DokumentMagazynowyEnum)dr["Typ"];

                    doc.Uwagi = GetString(dr["Uwagi"]);

                    dokumenty.Add(doc);
                }

                dr.Close();
                dr.Dispose();

                #endregion

                #region pobranie pozycji dokumentów

                // The item query name is shared by all three lists. Its text must keep returning
                // every column read in all three item loops.
                zapytanie = "danepozycjidokmag";

                cmn = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, cn);
                cmn.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmn.Parameters.Add("@dokId", SqlDbType.Int);

                foreach (DokumentMagazynowy doc in dokumenty)
                {
                    doc.Pozycje = new List<DokumentMagazynowyPozycja>();

                    cmn.Parameters["@dokId"].Value = doc.Id;

                    dr = cmn.ExecuteReader();

                    while (dr.Read())
                    {
                        DokumentMagazynowyPozycja pozycja = new DokumentMagazynowyPozycja();

                        pozycja.Id = (int)dr["Id"];

                        Towar t = new Towar();
                        t.Id = (int?)dr["TowarId"];
                        t.Nazwa = dr["nazwaTowaru"].ToString();
                        t.Symbol = dr["SymbolTowaru"].ToString();
                        t.JednostkaMiary = new JednostkaMiary();
                        t.JednostkaMiary.Jednostka = dr["JednostkaMiary"].ToString();
                        pozycja.Towar = t;
                        // The same two item columns as in the first list land here in
                        // IloscWgKomputera and IloscWMagazynie; a NULL IloscFaktyczna stays null.
                        pozycja.IloscWgKomputera = (decimal)dr["IloscSpodziewana"];
                        pozycja.IloscWMagazynie = dr["IloscFaktyczna"] == DBNull.Value ? (decimal?)null : (decimal?)dr["IloscFaktyczna"];
                        pozycja.Uwagi = dr["Uwagi"].ToString();

                        doc.Pozycje.Add(pozycja);
                    }

                    dr.Close();
                    dr.Dispose();
                }

                #endregion

                return dokumenty;
            }
            finally
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        /// <summary>
        /// The mapping is identical to the method above, with "inwentaryzacjedosynchronizacji" as
        /// the header query; the item query and item fields match that method.
        /// </summary>
        public List<DokumentMagazynowy> ZwrocListeInwentaryzacjiDoSynchronizacji()
        {
            string zapytanie = String.Empty;
            SqlConnection cn = null;

            try
            {
                #region połączenie i polecenie

                cn = new SqlConnection(settings.ConnectionString);

                cn.Open();

                zapytanie = "inwentaryzacjedosynchronizacji";

                SqlCommand cmn = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, cn);
                cmn.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                cmn.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                #endregion

                #region pobranie dokumentów

                SqlDataReader dr = cmn.ExecuteReader();

                List<DokumentMagazynowy> dokumenty = new List<DokumentMagazynowy>();

                while (dr.Read())
                {
                    DokumentMagazynowy doc = new DokumentMagazynowy();

                    if (dr["IdKategorii"] == DBNull.Value)
                    {
                        doc.Kategoria = KategoriaDokumentu.Brak;
                    }
                    else
                    {
                        doc.Kategoria = new KategoriaDokumentu((int)dr["IdKategorii"], dr["NazwaKategorii"].ToString());
                    }

                    doc.Id = (int)dr["Id"];
                    doc.IdZewnetrznePrzychod = dr["IdZewnetrznePrzychod"] == DBNull.Value ? null : (int?)dr["IdZewnetrznePrzychod"];
                    doc.IdZewnetrzneRozchod = dr["IdZewnetrzneRozchod"] == DBNull.Value ? null : (int?)dr["IdZewnetrzneRozchod"];
                    doc.NumerPrzychod = dr["NumerPrzychod"].ToString();
                    doc.NumerRozchod = dr["NumerRozchod"].ToString();
                    doc.NrRozPrzychod = dr["NrRozPrzychod"].ToString();
                    doc.NrRozRozchod = dr["NrRozRozchod"].ToString();
                    doc.NrPrzychod = dr["NrPrzychod"] == DBNull.Value ? 0 : (int)dr["NrPrzychod"];
                    doc.NrRozchod = dr["NrRozchod"] == DBNull.Value ? 0 : (int)dr["NrRozchod"];
                    doc.DataUtworzenia = (DateTime)dr["DataUtworzenia"];
                    doc.DataZatwierdzenia = dr["DataZatwierdzenia"] == DBNull.Value ? (DateTime?)null : (DateTime?)dr["DataZatwierdzenia"];
                    Uzytkownik utw = new Uzytkownik();
                    utw.Imie = dr["Utworzyl"].ToString();
                    doc.Utworzyl = utw;
                    doc.Status = (DokumentMagazynowy.SyncStatusEnum)dr["Status"];

                    int? lzatw = dr["ZatwierdzilId"] == DBNull.Value ? (int?)null : (int?)dr["ZatwierdzilId"];
                    if (lzatw.HasValue)
                    {
                        Uzytkownik zatw = new Uzytkownik();
                        zatw.Id = (int)dr["ZatwierdzilId"];
                        zatw.Imie = GetString(dr["ZatwierdzilImie"]);
                        zatw.Nazwisko = GetString(dr["ZatwierdzilNazwisko"]);
                        doc.Zatwierdzil = zatw;
                    }
                    else
                    {
                        doc.Zatwierdzil = null;
                    }

                    doc.Wlasny = (bool)dr["Wlasny"];

                    int? b = dr["MagazynSklepId"] == DBNull.Value ? (int?)null : (int?)dr["MagazynSklepId"];
                    if (b.HasValue)
                    {
                        doc.MagazynSklep = new Magazyn();
                        doc.MagazynSklep.Id = b.Value;
                        doc.MagazynSklep.Symbol = GetString(dr["MagazynSklepSymbol"]);
                        doc.MagazynSklep.Nazwa = GetString(dr["MagazynSklepNazwa"]);
                    }
                    else
                    {
                        doc.MagazynSklep = null;
                    }

                    int? did = dr["DostawcaId"] == DBNull.Value ? (int?)null : (int?)dr["DostawcaId"];
                    if (did.HasValue)
                    {
                        doc.Dostawca = new Podmiot();
                        doc.Dostawca.Id = did.Value;
                        doc.Dostawca.IdZewn = dr["DostawcaIdZewn"] == DBNull.Value ? (int?)null : (int?)dr["DostawcaIdZewn"];
                        doc.Dostawca.Nazwa = GetString(dr["DostawcaNazwa"]);
                    }
                    else
                    {
                        doc.Dostawca = null;
                    }

                    int? mid = dr["MagazynZrodlowyDocelowyId"] == DBNull.Value ? (int?)null : (int?)dr["MagazynZrodlowyDocelowyId"];
                    if (mid.HasValue)
                    {
                        doc.MagazynZrodlowyDocelowy = new Magazyn();
                        doc.MagazynZrodlowyDocelowy.Id = mid.Value;
                        doc.MagazynZrodlowyDocelowy.Symbol = GetString(dr["MagazynZrodlowyDocelowySymbol"]);
                        doc.MagazynZrodlowyDocelowy.Nazwa = GetString(dr["MagazynZrodlowyDocelowyNazwa"]);
                    }
                    else
                    {
                        doc.MagazynZrodlowyDocelowy = null;
                    }

                    doc.Typ = (DokumentMagazynowyEnum)dr["Typ"];

                    doc.Uwagi = GetString(dr["Uwagi"]);

                    dokumenty.Add(doc);
                }

                dr.Close();
                dr.Dispose();

                #endregion

                #region pobranie pozycji dokumentów

                // Reusing the shared item query means a document id from the inventory header
                // query must match the ids the item query filters on.
                zapytanie = "danepozycjidokmag";

                cmn = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, cn);
                cmn.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                cmn.Parameters.Add("@dokId", SqlDbType.Int);

                foreach (DokumentMagazynowy doc in dokumenty)
                {
                    doc.Pozycje = new List<DokumentMagazynowyPozycja>();

                    cmn.Parameters["@dokId"].Value = doc.Id;

                    dr = cmn.ExecuteReader();

                    while (dr.Read())
                    {
                        DokumentMagazynowyPozycja pozycja = new DokumentMagazynowyPozycja();

                        pozycja.Id = (int)dr["Id"];

                        Towar t = new Towar();
                        t.Id = (int?)dr["TowarId"];
                        t.Nazwa = dr["nazwaTowaru"].ToString();
                        t.Symbol = dr["SymbolTowaru"].ToString();
                        t.JednostkaMiary = new JednostkaMiary();
                        t.JednostkaMiary.Jednostka = dr["JednostkaMiary"].ToString();
                        pozycja.Towar = t;
                        pozycja.IloscWgKomputera = (decimal)dr["IloscSpodziewana"];
                        pozycja.IloscWMagazynie = dr["IloscFaktyczna"] == DBNull.Value ? (decimal?)null : (decimal?)dr["IloscFaktyczna"];
                        pozycja.Uwagi = dr["Uwagi"].ToString();

                        doc.Pozycje.Add(pozycja);
                    }

                    dr.Close();
                    dr.Dispose();
                }

                #endregion

                return dokumenty;
            }
            finally
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        internal void Synchronizacja_DodajDoFst(DokumentMagazynowy d)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal void PobierzDanePoczatkowe()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal bool SlownikiZainicjalizowane()
        {
            string zapytanie = String.Empty;
            SqlConnection cn = null;

            try
            {
                #region połączenie i polecenie

                cn = new SqlConnection(settings.ConnectionString);

                cn.Open();

                zapytanie = "slownikizainicjalizowane";

                SqlCommand cmn = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, cn);
                cmn.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                cmn.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                #endregion

                #region pobranie info

                // @ok gets no input value, so the query must assign it. The command type from the
                // handler must allow an output parameter, as a stored procedure or a batch setting
                // @ok does.
                cmn.Parameters.Add("@ok", SqlDbType.Bit).Direction = ParameterDirection.Output;

                cmn.ExecuteNonQuery();

                // If the query leaves @ok NULL, Value is DBNull.Value and the cast to bool throws
                // InvalidCastException. The method therefore returns only when the flag was set.
                return (bool)cmn.Parameters["@ok"].Value;

                #endregion
            }
            finally
            {
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }

        public bool JestDemo()
        {
            SqlConnection cn = null;

            try
            {
                cn = new SqlConnection(settings.ConnectionString);

                cn.Open();

                // The "demo" entry is looked up by a literal name, twice, for its text and for its
                // command type.
                SqlCommand cmn = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie("demo").Tresc, cn);
                cmn.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("demo").TypZapytania;

                cmn.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // ExecuteScalar returns the first column of the first row, which must be a
                // non-NULL SQL bit for the bool cast. An empty result gives null, and unboxing
                // null throws NullReferenceException.
                return (bool)cmn.ExecuteScalar();
            }
            finally
            {
                cn.Close();
            }
        }

        /// <summary>
        /// Looks up one value by id through the "idzewnkontrahenta" query and treats a missing
        /// value as an error, so a returned int? always has a value.
        /// </summary>
        public int? PobierzIdZewnKontrahenta(int p)
        {
            string zapytanie = String.Empty;
            SqlConnection cn = null;

            try
            {
                #region połączenie i polecenie

                cn = new SqlConnection(settings.ConnectionString);

                cn.Open();

                zapytanie = "idzewnkontrahenta";

                SqlCommand cmn = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, cn);
                cmn.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                cmn.CommandTimeout = UstawieniaDodatkowe.Instancja.CommandTimeout;

                // p is bound as an SQL int to @id; the query text must use that parameter name.
                cmn.Parameters.Add("@id", SqlDbType.Int).Value = p;

                #endregion

                #region pobranie info

                // ExecuteScalar returns null when the query yields no rows and DBNull.Value when
                // the first column of the first row is NULL. Both cases throw below with the
                // message Brak danych kontrahenta. For example, p = 5 with no matching row gives
                // the caller that exception rather than null.
                object o = cmn.ExecuteScalar();

                if (o == null || o == DBNull.Value)
                {
                    throw new Exception("Brak danych kontrahenta.");
                }

                // The unboxing cast accepts only a boxed int, so a bigint or decimal result would
                // throw InvalidCastException.
                return (int?)o;

                #endregion
            }
            finally
            {
                // The finally block runs after the return value or exception is set, so every
                // outcome above closes and disposes the connection.
                if (cn != null)
                {
                    cn.Close();
                    cn.Dispose();
                }
            }
        }
    }
}
