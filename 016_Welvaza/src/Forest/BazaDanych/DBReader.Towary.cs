/*
 * Reads and writes the point-of-sale data held in SQL Server: products and their simplified form,
 * departments with categories, search filters, product groups, users, promotional prices, payments
 * and per-rate VAT totals. Most methods follow one pattern. They set the out Wynik to BezBledu,
 * look up SQL text by key through m_zapytaniaHandler, get a connection from F_zwrocSqlConnection,
 * execute, and map each row into objects. A BrakZapytaniaException or SqlException is turned into
 * a filled Wynik by F_ustawDaneBledu, while parsing and cast errors propagate. The write methods
 * send several rows inside one transaction. The product loaders run a second query for extra
 * barcodes and attach its rows to the products already loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using Forest.Obiekty;
using Forest.Common.DB;

namespace Forest.BazaDanych
{
    /// <summary>
    /// Klasa obslugujaca wszystkie operacje wyboru danych z bazy SQL
    /// </summary>
    public partial class DBReader
    {
        /// <summary>
        /// Metoda zwraca informacje na temat sumy stawek Vat dokumentu
        /// </summary>
        /// <param name="dokument"></param>
        /// <param name="wynik"></param>
        public void F_zapiszWartosciStawekVat(Dokument dokument, out Wynik wynik)
        {
            // Wynik stays BezBledu unless a catch block replaces it. A caller therefore sees
            // success unless the query key was missing or SQL Server raised an error, and other
            // exceptions leave the method without any result.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            // Declared outside the try so the SqlException handler can pass the query text to
            // F_ustawDaneBledu. It is still empty if the connection or lookup fails before the
            // assignment.
            string zapytanieSQL = string.Empty;
            SqlTransaction transakcja = null;
            try
            {
                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Dokument);

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("podsumowanievat").Tresc;

                // All VAT lines share one transaction. If any ExecuteNonQuery throws, Commit is
                // skipped and disposing the uncommitted SqlTransaction in finally rolls it back,
                // so the document's lines are saved all together or not at all.
                transakcja = sql.BeginTransaction();
                // One stored procedure call is made per VAT entry. A document with entries for
                // symbols A, B and an empty symbol makes two calls.
                foreach (Dokument.WartoscStawkiVat wartoscVat in dokument.WartosciStawekVat)
                {
                    // Entries whose symbol is an empty string are not written, and their amounts
                    // are dropped.
                    if (wartoscVat.SymbolVat != string.Empty)
                    {
                        SqlCommand sqlKomenda = new SqlCommand(zapytanieSQL, sql);
                        // A command on a connection with a pending local transaction must be
                        // enlisted explicitly, or SqlClient refuses to execute it.
                        sqlKomenda.Transaction = transakcja;
                        sqlKomenda.CommandType = CommandType.StoredProcedure;

                        sqlKomenda.Parameters.Add("@dokument", SqlDbType.Int);
                        sqlKomenda.Parameters["@dokument"].Value = dokument.Id;

                        // The symbol is declared as NVarChar(20), so a longer input value is
                        // truncated to 20 characters when sent.
                        sqlKomenda.Parameters.Add("@symbolVAT", SqlDbType.NVarChar, 20);
                        sqlKomenda.Parameters["@symbolVAT"].Value = wartoscVat.SymbolVat;

                        sqlKomenda.Parameters.Add("@netto", SqlDbType.Decimal);
                        sqlKomenda.Parameters["@netto"].Value = wartoscVat.WartoscNetto;

                        sqlKomenda.Parameters.Add("@brutto", SqlDbType.Decimal);
                        sqlKomenda.Parameters["@brutto"].Value = wartoscVat.WartoscBrutto;

                        sqlKomenda.Parameters.Add("@vat", SqlDbType.Decimal);
                        sqlKomenda.Parameters["@vat"].Value = wartoscVat.WartoscVat;
                
                        sqlKomenda.ExecuteNonQuery();
                    }
                }

                transakcja.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
            }
            finally
            {
                // After Commit, Dispose only releases the transaction. After a failure, it undoes
                // the rows written so far.
                if (transakcja != null)
                    transakcja.Dispose();
            }
        }

        /// <summary>
        /// Metoda przyjmuja platnosci
        /// </summary>
        /// <param name="wplaty"></param>
        /// <param name="dokumentId"></param>
        /// <param name="wynik"></param>
        public void F_zapiszPlatnosci(SortedDictionary<FormaPlatnosci, decimal> wplaty, int dokumentId, out Wynik wynik)
        {
            SqlTransaction transakcja = null;
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            try
            {
                // Payments use the Wspolny connection, not the Dokument one used for the VAT
                // summary.
                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("przyjmijplatnosc").Tresc;


                // One transaction covers every payment form, so a failure on one form leaves none
                // of the document's payments committed.
                transakcja = sql.BeginTransaction();
                // Keys are visited in the SortedDictionary's order for FormaPlatnosci. Each form
                // gives exactly one call, even when its amount is zero, so a map like {form 1: 50,
                // form 2: 30} produces two calls for the same dokumentId.
                foreach (FormaPlatnosci forma in wplaty.Keys)
                {
                    // The lookup cannot miss, because the key comes from the same dictionary's key
                    // collection.
                    decimal kwota = wplaty[forma];
                    SqlCommand sqlKomenda = new SqlCommand(zapytanieSQL, sql);
                    sqlKomenda.Transaction = transakcja;
                    sqlKomenda.CommandType = CommandType.StoredProcedure;

                    sqlKomenda.Parameters.Add("@dokument", SqlDbType.Int);
                    sqlKomenda.Parameters["@dokument"].Value = dokumentId;

                    sqlKomenda.Parameters.Add("@formaId", SqlDbType.Int);
                    sqlKomenda.Parameters["@formaId"].Value = forma.Id;

                    sqlKomenda.Parameters.Add("@kwota", SqlDbType.Decimal);
                    sqlKomenda.Parameters["@kwota"].Value = kwota;

                    sqlKomenda.Parameters.Add("@kurs", SqlDbType.Decimal);

                    sqlKomenda.ExecuteNonQuery();
                }

                transakcja.Commit();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
            }
            finally
            {
                if (transakcja != null)
                    transakcja.Dispose();
            }
        }

        /// <summary>
        /// Metoda pobiera ceny dla programu promocyjnego
        /// </summary>
        /// <param name="programId"></param>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public SortedDictionary<int?, Cena> F_zwrocCenyZProgramu(int programId, out Wynik wynik)
        {
            // On failure this method returns null rather than an empty map, so callers must check
            // the result or wynik before using it.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            SqlDataReader reader = null;
            try
            {
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("zwroccenyprogramu").Tresc;

                // Prices are keyed by product id. A product id that appears twice in the result
                // makes Add throw ArgumentException, which neither catch block handles.
                SortedDictionary<int?, Cena> ret = new SortedDictionary<int?, Cena>();

                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                SqlCommand komenda = new SqlCommand(zapytanieSQL, sql);
                komenda.Parameters.Add("programId", SqlDbType.Int);
                komenda.Parameters["programId"].Value = programId;
                komenda.CommandType = CommandType.StoredProcedure;

                // The finally block closes the reader even when parsing a row throws.
                reader = komenda.ExecuteReader();

                Cena cena;
                while (reader.Read())
                {
                    cena = new Cena();
                    // Values go through ToString and then Parse in the current culture, so a
                    // decimal such as 12.50 round-trips as "12,50" under a Polish culture. A
                    // DBNull column becomes "" and raises FormatException.
                    cena.TowarId = int.Parse(reader["towarid"].ToString());
                    cena.CenaBruttoPR = decimal.Parse(reader["cenabruttopr"].ToString());
                    cena.Rabat = decimal.Parse(reader["rabat"].ToString());
                    ret.Add(cena.TowarId, cena);
                }

                return ret;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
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
        /// Metoda zwraca towary w kategorii
        /// </summary>
        /// <param name="kategoria"></param>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public List<int> F_zwrocTowaryZKategorii(Kategoria kategoria, out Wynik wynik)
        {
            // Errors here produce an empty list. Callers can iterate without a null check but must
            // read wynik to tell "no products" from a failure.
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            SqlDataReader reader = null;
            try
            {
                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("pobierztowaryzkategorii").Tresc;

                SqlCommand komenda = new SqlCommand(zapytanieSQL, sql);
                // AddWithValue infers the SQL type from the CLR type of kategoria.Id. A null
                // kategoria throws NullReferenceException, which is not caught here.
                komenda.Parameters.AddWithValue("kategoriaid", kategoria.Id);
                komenda.CommandType = CommandType.StoredProcedure;

                reader = komenda.ExecuteReader();
                // The query text is recorded only once the reader has opened, so a successful
                // wynik carries it and a failed one is replaced wholesale in the catch.
                wynik.ZapytanieSQL = zapytanieSQL;
                List<int> towarIds = new List<int>();

                while (reader.Read())
                {
                    // Ids keep the procedure's row order, and repeated ids are kept as they come.
                    int towarId = int.Parse(reader["id"].ToString());
                    towarIds.Add(towarId);
                }

                return towarIds;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return new List<int>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
                return new List<int>();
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
        /// Metoda zwraca towary dla danego filtra
        /// </summary>
        /// <param name="filtr"></param>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public List<int> F_zwrocTowaryZFiltra(TrybWyszukiwania filtr, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            SqlConnection sql = null;
            SqlDataReader reader = null;
            try
            {
                // This method closes and disposes its Nowy connection in finally. Most other
                // methods here use Wspolny and do not dispose the connection themselves.
                sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Nowy);

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("pobierztowaryzfiltra").Tresc;

                SqlCommand komenda = new SqlCommand(zapytanieSQL, sql);
                komenda.Parameters.AddWithValue("filtrId", filtr.Id);
                komenda.CommandType = CommandType.StoredProcedure;

                reader = komenda.ExecuteReader();

                wynik.ZapytanieSQL = zapytanieSQL;

                List<int> towarId = new List<int>();

                while (reader.Read())
                {
                    int id = int.Parse(reader["id"].ToString());
                    towarId.Add(id);
                }

                return towarId;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return new List<int>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
                return new List<int>();
            }
            finally
            {
                // The reader is closed before its connection, because the connection cannot be
                // released cleanly while a reader still holds it.
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }

                if (sql != null)
                {
                    sql.Close();
                    sql.Dispose();
                }
            }
        }

        /// <summary>
        /// Metoda zwraca listę filtrów towarowych
        /// </summary>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public List<TrybWyszukiwania> F_zwrocFiltryTowarowe(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            SqlDataReader reader = null;
            try
            {
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("filtrytowarow").Tresc;

                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                // CommandType stays at its default of Text, so the looked-up text runs as an SQL
                // batch and not as a procedure name.
                SqlCommand komenda = new SqlCommand(zapytanieSQL, sql);
                reader = komenda.ExecuteReader();

                List<TrybWyszukiwania> trybyWyszukiwania = new List<TrybWyszukiwania>();
                while (reader.Read())
                {
                    TrybWyszukiwania tryb = new TrybWyszukiwania();
                    // Every row becomes a filter-type search mode, which callers can tell apart
                    // from other TrybWyszukiwania kinds.
                    tryb.TypWyszukiwania = TrybWyszukiwania.TypWyszukiwaniaEnum.Filtr;

                    tryb.Id = int.Parse(reader["filtrid"].ToString());
                    tryb.Nazwa = reader["nazwa"].ToString();
                    // The object is added before its image is set. Because the list holds a
                    // reference, the later assignment still appears in the returned item.
                    trybyWyszukiwania.Add(tryb);

                    tryb.Zdjecie = F_konwertujNaObraz(reader["zdjecie"]);
                }
                return trybyWyszukiwania;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                // Unlike the product id lookups, this method returns null on error.
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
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
        /// Metoda pobiera działy wraz z kategoriami towarów
        /// </summary>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public List<Dzial> F_zwrocDzialyIKategorieTowarow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            SqlDataReader reader = null;

            try
            {
                // Two queries run in sequence. Departments are loaded first, then categories are
                // attached to them, and categories can only be matched against the list the first
                // pass built.
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("dzialytowarowniepuste").Tresc;

                List<Dzial> dzialy = new List<Dzial>();
                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                SqlCommand komenda = new SqlCommand(zapytanieSQL, sql);
                reader = komenda.ExecuteReader();

                while (reader.Read())
                {
                    Dzial dzial = new Dzial();
                    dzial.Id = int.Parse(reader["id"].ToString());
                    dzial.Nazwa = reader["nazwaDzialu"].ToString();

                    dzial.Priorytet = int.Parse(reader["priorytet"].ToString());
                    dzial.Zdjecie = F_konwertujNaObraz(reader["zdjecie"]);
                    // Color.FromArgb(int) reads the stored integer as packed 32-bit ARGB. For
                    // example, -65536 (0xFFFF0000) gives opaque red, while 255 has zero alpha and
                    // gives fully transparent blue.
                    Color kolor = Color.FromArgb(int.Parse(reader["kolor"].ToString()));
                    dzialy.Add(dzial);
                    dzial.KolorBazowy = kolor;
                }

                // The first reader must be closed before the second ExecuteReader on the same
                // connection. Setting it to null stops finally from closing it again if the second
                // lookup throws.
                reader.Close();
                reader.Dispose();
                reader = null;

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("kategoriedzialow").Tresc;

                // The connection is requested again with the same type, and the second command
                // runs on whatever F_zwrocSqlConnection returns for Wspolny.
                sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                komenda = new SqlCommand(zapytanieSQL, sql);
                reader = komenda.ExecuteReader();

                while (reader.Read())
                {
                    Kategoria kategoria = new Kategoria(Kategoria.TypKategoriiEnum.Kategoria);
                    // bool.Parse works here because a bit column's ToString yields "True" or
                    // "False". A DBNull value would give "" and a FormatException.
                    kategoria.WidocznaNaPasku = bool.Parse(reader["widocznanapasku"].ToString());
                    kategoria.Id = int.Parse(reader["kategoriaid"].ToString());
                    kategoria.Nazwa = reader["nazwa"].ToString();
                    kategoria.Zdjecie = F_konwertujNaObraz(reader["zdjecie"]);
                    // These are direct unboxing casts, so the columns must hold int values. A
                    // DBNull value throws InvalidCastException, which propagates.
                    kategoria.Priorytet = (int)reader["PriorytetKategoria"];
                    kategoria.Domyslna = (Kategoria.DomyslnaKategoria)reader["Domyslne"];

                    //dopasuj kategorie do dzialow
                    // A category with no department is dropped.
                    if (reader["DzialId"] == DBNull.Value)
                        continue;
                    int dzialId = int.Parse(reader["DzialId"].ToString());
                    // Each category scans every department. It is added to every department with a
                    // matching id, and to none if that id was not returned by the first query, in
                    // which case it is silently lost.
                    foreach (Dzial dzial in dzialy)
                    {
                        if (dzial.Id == dzialId)
                            dzial.Kategorie.Add(kategoria);
                    }
                }

                // Departments come back in the first query's order, each holding its categories in
                // the second query's order.
                return dzialy;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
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
        /// Metoda znajduje towar na znajduje elementu powiązanego
        /// </summary>
        /// <param name="towary">Towary, w których muszą się znaleźć towary</param>
        /// <param name="id">Identyfikator towaru</param>
        /// <returns>Towar dopasowany</returns>
        private Towar F_zwrocPowiazanyTowar(List<Towar> towary, int? id)
        {
            // A linear search returns the first product whose Id equals id, or null if none does.
            // Because nullable equality treats null == null as true, callers pass only ids that
            // have a value. Resolving links for n products this way costs about n² comparisons.
            foreach (Towar towar in towary)
            {
                if (towar.Id == id)
                    return towar;
            }

            return null;
        }

        /// <summary>
        /// Metoda pobiera towary w uproszczonej formie
        /// </summary>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public List<TowarUproszczony> F_zwrocTowaryUproszczone(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            ZapytanieSQL obslugaZapytanie = null;
            SqlCommand komenda = null;
            SqlDataReader reader = null;

            try
            {
                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                List<TowarUproszczony> towary = new List<TowarUproszczony>();

                // Column names are cached once by ordinal, so each row maps values by position.
                Dictionary<int, String> kolumny = new Dictionary<int, string>();

                obslugaZapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zwroctowary");
                // If the lookup returns null, the method returns an empty list and wynik still
                // reports success.
                if (obslugaZapytanie == null)
                    return towary;

                komenda = new SqlCommand(obslugaZapytanie.Tresc, sql);
                // The product query may run up to 180 seconds before SqlClient raises a timeout
                // SqlException.
                komenda.CommandTimeout = 180;

                reader = komenda.ExecuteReader();

                for (int i = 0; i < reader.FieldCount; i++)
                    kolumny.Add(i, reader.GetName(i));

                while (reader.Read())
                {
                    TowarUproszczony towar = new TowarUproszczony();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        object wartosc = reader.GetValue(i);
                        string nazwaPola = kolumny[i];
                        // DBNull is turned into null, so F_przypiszWartoscDoPola receives plain
                        // null for empty columns.
                        if (wartosc == DBNull.Value)
                            wartosc = null;

                        // Each value is handed over with its column name, and
                        // F_przypiszWartoscDoPola decides which field receives it.
                        towar.F_przypiszWartoscDoPola(nazwaPola, wartosc);
                    }

                    towary.Add(towar);
                }

                // The product reader is closed so the same connection can run the barcode query.
                reader.Close();
                reader.Dispose();

                #region Obsługa dodatkowych kodów kreskowych
                obslugaZapytanie = m_zapytaniaHandler.F_zwrocZapytanie("dodatkowekodykreskowe");
                komenda = new SqlCommand(obslugaZapytanie.Tresc, sql);
                // CommandBehavior.CloseConnection makes closing this reader, here or in finally,
                // also close the shared connection.
                reader = komenda.ExecuteReader(CommandBehavior.CloseConnection);

                // Codes are grouped per product id. Rows (5,"A"), (5,"B") and (7,"C") give {5: [A,
                // B], 7: [C]}.
                SortedDictionary<int, List<string>> dodatkoweKody = new SortedDictionary<int, List<string>>();

                while (reader.Read())
                {
                    int towarId = int.Parse(reader["towarid"].ToString());
                    string kodKreskowy = reader["kod"].ToString();
                    
                    if (!dodatkoweKody.ContainsKey(towarId))
                        dodatkoweKody.Add(towarId, new List<string>());

                    dodatkoweKody[towarId].Add(kodKreskowy);
                }


                foreach(TowarUproszczony towar in towary)
                {
                    // Extra codes are appended after any codes the first query filled in. Products
                    // without rows keep their list unchanged.
                    if(dodatkoweKody.ContainsKey(towar.Id))
                        towar.KodyKreskowe.AddRange(dodatkoweKody[towar.Id]);
                }
                #endregion

                return towary;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return new List<TowarUproszczony>();
            }
            catch (SqlException ex)
            {
                // The reported text comes from the most recent query object, so a failure in the
                // barcode query reports that query rather than the product one.
                wynik = F_ustawDaneBledu(ex, obslugaZapytanie != null ? obslugaZapytanie.Tresc : string.Empty);
                return new List<TowarUproszczony>();
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }

                // Only the last command created is disposed here.
                if (komenda != null)
                    komenda.Dispose();
            }
        }

        /// <summary>
        /// Metoda pobiera towary
        /// </summary>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public List<Towar> F_zwrocTowary(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            SqlDataReader reader = null;
            try
            {
                // This uses the same "zwroctowary" query as the simplified loader, but maps rows
                // into full Towar objects with computed prices, links between products and
                // barcodes that carry a quantity.
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("zwroctowary").Tresc;

                List<Towar> towary = new List<Towar>();
                Towar towar;

                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                SqlCommand komenda = new SqlCommand(zapytanieSQL, sql);
                komenda.CommandTimeout = 180;

                reader = komenda.ExecuteReader();

                // Column names are captured once, and each row then reads its values by name.
                List<string> kolumny = new List<string>();
                for (int i = 0; i < reader.FieldCount; i++)
                    kolumny.Add(reader.GetName(i));

                while (reader.Read())
                {
                    towar = new Towar();

                    foreach (string str in kolumny)
                    {
                        object wartosc = reader[str];
                        object wartosc2 = reader[str];
                        //eliminujemy pola typy DBNull
                        if (wartosc2 == DBNull.Value)
                            wartosc2 = null;

                        towar.F_przypiszWartoscDoPola(str, wartosc2);
                    }

                    //oblicz ceny 
                    towar.Ceny.CenaBrutto = Przeliczenia.F_wyliczCeneBruttoRabat(towar.Ceny.CenaBruttoPR, towar.Ceny.Rabat);
                    // The order of these price steps matters. CenaNettoPR is derived from the list
                    // gross price and the VAT rate, and the next line derives CenaNetto from that
                    // value, so swapping them would use an outdated net price.
                    towar.Ceny.CenaNettoPR = Przeliczenia.F_wyliczCeneNetto(towar.Ceny.CenaBruttoPR, towar.StawkaVat);
                    towar.Ceny.CenaNetto = Przeliczenia.F_wyliczCeneNettoRabat(towar.Ceny.CenaNettoPR, towar.Ceny.Rabat);

                    towary.Add(towar);
                }

                //przepnij opakowanie i oplatn e recyklingowa
                foreach (Towar towarIter in towary)
                {
                    // Links are resolved only after every row is loaded, because a linked
                    // packaging or recycling fee item can appear later in the result. An id with
                    // no loaded product leaves the link null.
                    if (towarIter.OpakowaniePowiazaneId.HasValue)
                        towarIter.OpakowaniePoziazane = F_zwrocPowiazanyTowar(towary, towarIter.OpakowaniePowiazaneId);

                    if (towarIter.OplataRecyklingowaId.HasValue)
                        towarIter.OplataRecyklingowa = F_zwrocPowiazanyTowar(towary, towarIter.OplataRecyklingowaId);

                }

                //dodatkowe kody kreskowe
                reader.Close();
                // The first reader has to be closed before the next command runs on this
                // connection. Nulling it stops finally from closing it twice if the barcode lookup
                // throws.
                reader.Dispose();
                reader = null;

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("dodatkowekodykreskowe").Tresc;

                sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);
                komenda = new SqlCommand(zapytanieSQL, sql);
                // Closing this reader also closes the connection, because of
                // CommandBehavior.CloseConnection.
                reader = komenda.ExecuteReader(CommandBehavior.CloseConnection);

                SortedDictionary<int, List<Tuple<string, decimal>>> dodatkoweKody = new SortedDictionary<int, List<Tuple<string, decimal>>>();

                while (reader.Read())
                {
                    int towarId = int.Parse(reader["towarid"].ToString());
                    string kodKreskowy = reader["kod"].ToString();
                    // Each code counts as quantity 1. Only in LeadingGTIN mode is the quantity
                    // read from "ilosc", and that column must hold a decimal because it is unboxed
                    // directly.
                    decimal ilosc = 1;
                    if (Ustawienia.Ustawienia.UstawieniaInstance.ParametrySystemu.DodatkoweKodyKreskowe == ParametrySystemu.DodatkoweKodyKresk.LeadingGTIN)
                        ilosc = (decimal)reader["ilosc"];

                    if (!dodatkoweKody.ContainsKey(towarId))
                        dodatkoweKody.Add(towarId, new List<Tuple<string, decimal>>());

                    // In LeadingGTIN mode, rows (5,"A",1) and (5,"B",6) give product 5 the list
                    // [("A",1), ("B",6)]. In any other mode both entries get quantity 1.
                    dodatkoweKody[towarId].Add(new Tuple<string, decimal>(kodKreskowy, ilosc));
                }


                foreach(Towar towarIter in towary)
                {
                    // Id.Value throws InvalidOperationException for a product whose Id is null. A
                    // matched list replaces DodatkoweKodyKreskowe instead of being appended to it.
                    if (dodatkoweKody.ContainsKey(towarIter.Id.Value))
                        towarIter.DodatkoweKodyKreskowe = dodatkoweKody[towarIter.Id.Value];
                }


                return towary;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return new List<Towar>();
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
                return new List<Towar>();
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
        /// Metoda zwraca grupy towarów
        /// </summary>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public List<GrupaTowaru> F_zwrocGrupyTowarow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            SqlDataReader reader = null;
            try
            {
                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("zwrocgrupytowarow").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, sql);

                reader = komenda.ExecuteReader();

                List<GrupaTowaru> grupy = new List<GrupaTowaru>();

                while (reader.Read())
                {
                    GrupaTowaru grupa = new GrupaTowaru();
                    // Columns are read as strings before parsing, so a DBNull id or priority
                    // becomes "" and raises FormatException, which propagates.
                    string idString = reader["id"].ToString();
                    string nazwaString = reader["nazwa"].ToString();
                    string priorytetString = reader["priorytet"].ToString();
                    object zdjecieObiekt = reader["zdjecie"];
                
                    grupa.Id = int.Parse(idString);
                    grupa.Nazwa = nazwaString;
                    grupa.Priorytet = int.Parse(priorytetString);
                    grupa.Zdjecie = F_konwertujNaObraz(zdjecieObiekt);
                
                    grupy.Add(grupa);
                }

                return grupy;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                // Returns null on error, like the other lookup lists in this part except the id
                // lists and the product loaders.
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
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
        /// Metoda testowa
        /// </summary>
        public void xml()
        {
            // Reads an XML file from a fixed local path and inserts its whole content as one row
            // through an Xml-typed parameter. It fills no Wynik and handles no exceptions, so any
            // I/O or SQL error reaches the caller.
            System.IO.Stream fileStream = new System.IO.FileStream("c:\\kkk.xml", System.IO.FileMode.Open);
            SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

            string zapytanieSQL = "insert into testxml values (@cos)";
            SqlCommand  komenda = new SqlCommand(zapytanieSQL, sql);
            komenda.Parameters.Add("cos", SqlDbType.Xml);
            // SqlXml wraps the open stream, so the file content is read when the command executes.
            System.Data.SqlTypes.SqlXml stream = new System.Data.SqlTypes.SqlXml(fileStream);
            komenda.Parameters["cos"].Value = stream;
            komenda.ExecuteNonQuery();
        }

        /// <summary>
        /// Metoda pobiera pracowników
        /// </summary>
        /// <param name="wynik"></param>
        /// <returns></returns>
        public List<Uzytkownik> F_zwrocListeUzytkownikow(out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            SqlDataReader reader = null;
            try
            {
                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("listauzytkownikow").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, sql);

                reader = komenda.ExecuteReader();

                // Users keep the query's row order.
                List<Uzytkownik> pracownicy = new List<Uzytkownik>();

                while (reader.Read())
                {
                    Uzytkownik pracownik = new Uzytkownik();
                    // Text columns go through ToString, so a DBNull value becomes an empty string
                    // rather than null.
                    pracownik.Imie = reader["imie"].ToString();
                    pracownik.Nazwisko = reader["nazwisko"].ToString();
                    pracownik.Id = int.Parse(reader["id"].ToString());
                    pracownik.Login = reader["login"].ToString();
                    pracownik.Haslo = reader["haslo"].ToString();
                    pracownik.Pin = reader["pin"].ToString();
                    pracownik.PokazujBilansPrzyOtwarciu = bool.Parse(reader["sesjalogbilans"].ToString());
                    pracownik.PokazujBilansPrzyZamknieciu = bool.Parse(reader["sesjawylogbilans"].ToString());
                    pracownik.MaksymalnaIloscDokumentow = int.Parse(reader["dokumentymaks"].ToString());

                    //utworz role
                    Rola rola = new Rola();
                    // Each user gets a new Rola instance even when users share a role id, so two
                    // users' roles compare equal only by Id, not by reference.
                    rola.Id = int.Parse(reader["rolaid"].ToString());
                    rola.Nazwa = reader["rolanazwa"].ToString();

                    pracownik.Rola = rola;

                    // decimal.Round(x, 2) uses banker's rounding, so 12.345 becomes 12.34 while
                    // 12.355 becomes 12.36.
                    pracownik.RabatMaksymalnyProcent = decimal.Round(decimal.Parse(reader["rabatmax"].ToString()),2);
                    pracownik.CenaMaksymalnyProcent = decimal.Round(decimal.Parse(reader["cenamax"].ToString()),2);

                    pracownik.PokazujBilansPrzyOtwarciu = bool.Parse(reader["sesjalogbilans"].ToString());
                    pracownik.PokazujBilansPrzyZamknieciu = bool.Parse(reader["sesjawylogbilans"].ToString());

                    pracownik.Zdjecie = F_konwertujNaObraz(reader["zdjecie"]);

                    pracownik.Kod = reader["kod"].ToString();
                    pracownik.NazwaSieciowa = reader["nazwasieciowa"].ToString();

                    object dokumentDomyslny = reader["dokumentdomyslny"];
                    // This is a direct bool cast, so the column must be a non-null bit. DBNull
                    // throws InvalidCastException.
                    bool domyslnyUprosczony = (bool)reader["DomyslnyUproszczony"];

                    // A missing default document leaves the property null. Otherwise the integer
                    // is cast to the enum without a range check, so an undefined number still
                    // produces an enum value.
                    if (dokumentDomyslny == DBNull.Value)
                        pracownik.DokumentDomyslny = null;
                    else
                        pracownik.DokumentDomyslny = (Dokument.TypDokumentuSprzedazyEnum)int.Parse(reader["dokumentdomyslny"].ToString());

                    pracownik.DomyslnyUproszczony = domyslnyUprosczony;

                    object idKasy = reader["IdKasy"];
                    // A default cash register is built only when IdKasy is present. Its name and
                    // symbol then fall back to empty strings, and IdKasy must be stored as int for
                    // the unboxing cast.
                    if (idKasy != System.DBNull.Value){
                        pracownik.DomyslnaKasa = new Kasa();
                        pracownik.DomyslnaKasa.IdKasy = (int)idKasy;
                        pracownik.DomyslnaKasa.Nazwa = reader["NazwaKasy"] != DBNull.Value ? reader["NazwaKasy"].ToString() : string.Empty;
                        pracownik.DomyslnaKasa.Symbol = reader["SymbolKasy"] != DBNull.Value ? reader["SymbolKasy"].ToString() : string.Empty;
                    }
                    else
                        pracownik.DomyslnaKasa = null;

                    pracownicy.Add(pracownik);
                }

                // Returns null on error, so callers must check the result before iterating.
                return pracownicy;
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
                return null;
            }
            catch (SqlException ex)
            {
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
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
        /// Metoda czysci pracownika z sesji
        /// </summary>
        /// <param name="pracownikId"></param>
        /// <param name="wynik"></param>
        public void F_naprawSesje(int pracownikId, out Wynik wynik)
        {
            wynik = new Wynik();
            wynik.RodzajBledu = Wynik.TypBledu.BezBledu;
            string zapytanieSQL = string.Empty;
            try
            {
                SqlConnection sql = F_zwrocSqlConnection(TypSqlConnectionEnum.Wspolny);

                // The procedure runs as a single call with no transaction.
                zapytanieSQL = m_zapytaniaHandler.F_zwrocZapytanie("naprawsesje").Tresc;
                SqlCommand komenda = new SqlCommand(zapytanieSQL, sql);
                komenda.CommandType = CommandType.StoredProcedure;

                komenda.Parameters.Add("@pracownik", SqlDbType.Int,255);
                komenda.Parameters["@pracownik"].Value = pracownikId;
                komenda.Parameters.Add("@czas", SqlDbType.DateTime);
                // DateTime.Now passes this machine's local time, not the database server's clock.
                komenda.Parameters["@czas"].Value = System.DateTime.Now;

                komenda.ExecuteNonQuery();
            }
            catch (BrakZapytaniaException ex)
            {
                wynik = F_ustawDaneBledu(ex);
            }
            catch (SqlException ex)
            {
                // As in the other methods, only SQL errors and a missing query are turned into
                // wynik.
                wynik = F_ustawDaneBledu(ex, zapytanieSQL);
            }
        }
    }
}
