/*
 * Partial DbAPI methods that read and write synchronization settings, department and category
 * data, stored images and a document flag in a SQL Server database. Each method opens its own
 * SqlConnection from m_baza.ConnectionString and looks up its SQL text and command type in
 * m_zapytaniaHandler by a key. It binds parameters, executes, and closes the connection in
 * finally. Any failure is rethrown as the exception TlumaczWyjatek builds, together with the query
 * key or text. Adding or updating a department writes the department row and its category links in
 * one transaction. Listing categories takes two passes: it reads all rows first, then runs further
 * commands per category on the same connection.
 */
namespace SOSDataProvider
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using Forest.Obiekty;
    using Forest.Synchronizacja.Wspolne;

    public partial class DbAPI
    {
        //---------------------------------------------------------------
        //                   Karty merytoryczne
        //---------------------------------------------------------------

        public void Synchronizacja_Definicja_Modyfikuj(SyncDefinicja definicja)
        {
            // Passed to TlumaczWyjatek on failure. In this method it holds the query text rather
            // than its key, so errors carry the SQL itself.
            string zapytanie = string.Empty;
            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // The entry is looked up twice under the same key, once for its text and once for
                // its command type. Both must come from the same entry for the command to run as
                // intended.
                zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("ustawsychroobiektowspecjalnych").Tresc;

                SqlCommand polecenie = new SqlCommand(zapytanie,conn);
                polecenie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("ustawsychroobiektowspecjalnych").TypZapytania;
                // Enum modes are sent as their int values, so the stored number depends on the
                // enum's declared order.
                polecenie.Parameters.Add("@typZestawuPodmiotu",SqlDbType.Int).Value = (int)definicja.Kontrahenci.Tryb;
                polecenie.Parameters.Add("@paramZapytaniaPodmiotu",SqlDbType.NVarChar).Value = definicja.Kontrahenci.Parametr;
                polecenie.Parameters.Add("@typZestawuTowaru",SqlDbType.Int).Value = (int)definicja.Towary.Tryb;
                polecenie.Parameters.Add("@synchronizujZdjecia", SqlDbType.Bit).Value = definicja.Towary.Zdjecia;
                polecenie.Parameters.Add("@paramZapytaniaTowaru",SqlDbType.NVarChar).Value = definicja.Towary.Parametr; 
                // A missing main price list sends a database NULL name. Lines 53 to 65 handle missing
                // reference objects the same way, sending database NULL ids.
                polecenie.Parameters.Add("@nazwaZapytaniaCennika",SqlDbType.NVarChar,100).Value = definicja.Cenniki.PoziomGlowny == null ? (object)DBNull.Value : definicja.Cenniki.PoziomGlowny.NazwaGT;
                polecenie.Parameters.Add("@promocje",SqlDbType.Bit).Value = definicja.Cenniki.CennikiPromocyjne;                                                                 
                polecenie.Parameters.Add("@przyjeciaPZa", SqlDbType.Bit).Value = definicja.Przyjecia.PZa;
                polecenie.Parameters.Add("@przyjeciaWZa", SqlDbType.Bit).Value = definicja.Przyjecia.WZa;
                // .Date drops the time of day, so 14:30 on a given day is stored as 00:00 of that
                // day.
                polecenie.Parameters.Add("@PWRWWZaWystawionePo", SqlDbType.DateTime).Value = definicja.Przyjecia.PWRWWZaWystawionePo.Date;             
                polecenie.Parameters.Add("@przyjeciaPZv",SqlDbType.Bit).Value = definicja.Przyjecia.PZv;
                polecenie.Parameters.Add("@przyjeciaPZ",SqlDbType.Bit).Value = definicja.Przyjecia.PZ;
                polecenie.Parameters.Add("@importKPZ",SqlDbType.Int).Value = (int)definicja.Przyjecia.ImportKorektPrzyjeciaZewnetrznego;
                polecenie.Parameters.Add("@przyjeciaPW",SqlDbType.Bit).Value = definicja.Przyjecia.PW;
                polecenie.Parameters.Add("@przyjeciaRW",SqlDbType.Bit).Value = definicja.Przyjecia.RW;
                polecenie.Parameters.Add("przyjeciaMM",SqlDbType.Bit).Value = definicja.Przyjecia.MM;
                polecenie.Parameters.Add("@przyjeciaCena",SqlDbType.Int).Value = definicja.Przyjecia.CenaPZ == null ? (object)DBNull.Value : definicja.Przyjecia.CenaPZ.Id;
                polecenie.Parameters.Add("@inwentaryzacjaCena",SqlDbType.Int).Value = definicja.InwentaryzacjaCena == null ? (object)DBNull.Value : definicja.InwentaryzacjaCena.Id;
                polecenie.Parameters.Add("@paragonyGrupuj",SqlDbType.Int).Value = definicja.EksportSprzedazy.GrupujParagony;
                polecenie.Parameters.Add("@grupowanieOpcje",SqlDbType.Int).Value = (int)definicja.EksportSprzedazy.OpcjeGrupowania;
                polecenie.Parameters.Add("@fakturyDetaliczne",SqlDbType.Int).Value = definicja.EksportSprzedazy.FakturaDetaliczna;
                polecenie.Parameters.Add("@platnikKartaCentrumAut",SqlDbType.Int).Value = definicja.EksportSprzedazy.CentrumAutoryzacjiKarta == null ? (object)DBNull.Value : definicja.EksportSprzedazy.CentrumAutoryzacjiKarta.Id;
                polecenie.Parameters.Add("@platnikBon",SqlDbType.Int).Value = (int)definicja.EksportSprzedazy.Bon;
                polecenie.Parameters.Add("@platBonCentrumAut", SqlDbType.Int).Value = definicja.EksportSprzedazy.CentrumRatalneBON == null ? (object)DBNull.Value : definicja.EksportSprzedazy.CentrumRatalneBON.Id;
                // Always sent as 0, whatever the definition holds.
                polecenie.Parameters.Add("@sprzedazStanyMag",SqlDbType.Int).Value = 0;
                polecenie.Parameters.Add("@PwCena",SqlDbType.Int).Value = definicja.EksportSprzedazy.CenaPW == null ? (object)DBNull.Value : definicja.EksportSprzedazy.CenaPW.Id;
                polecenie.Parameters.Add("@magazyn",SqlDbType.Int).Value = definicja.Magazyn == null ? (object)DBNull.Value : definicja.Magazyn.Id;
                polecenie.Parameters.Add("@usuwanieRaportow", SqlDbType.Int).Value = definicja.UsuwajRaportyCzas;
                polecenie.Parameters.Add("@kredytKupiecki",SqlDbType.Int).Value = definicja.EksportSprzedazy.KredytKupieckiForma == null ? (object)DBNull.Value : definicja.EksportSprzedazy.KredytKupieckiForma.Id;
                polecenie.Parameters.Add("@kredytKupieckiTermin",SqlDbType.Int).Value = definicja.EksportSprzedazy.KredytKupieckiTermin;
                polecenie.Parameters.Add("@kredytKupieckiDni",SqlDbType.Int).Value = definicja.EksportSprzedazy.KredytKupieckiDni;
                polecenie.Parameters.Add("@eksportRozliczen",SqlDbType.Bit).Value = definicja.DokumentyKasowe.EksportRozliczenKasowych;
                // Also truncated to midnight, like the receipt cutoff above.
                polecenie.Parameters.Add("@eksportKPKWWystPo",SqlDbType.DateTime).Value = definicja.DokumentyKasowe.DataPoczatkowaDokumentyKasowe.Date;
                polecenie.Parameters.Add("@wylacznoscMagazynu",SqlDbType.Bit).Value = definicja.WylacznoscMagazynu;
                polecenie.Parameters.Add("@automatyczneDokumenty", SqlDbType.Bit).Value = definicja.Przyjecia.AutomatyczneZatwierdzanieDokumentow;

                // A single execution stores every setting bound above; no result is read back.
                polecenie.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw(TlumaczWyjatek("Błąd", e, zapytanie));
            }
            finally
            {
                // conn stays null if the constructor threw, so the check avoids a
                // NullReferenceException that would hide the original error.
                if (conn != null)
                    conn.Close();
            }
        }//dane

        //---------------------------------------------------------------
        //                   DEFINICJE DOKUMENTÓW SYNCHRONIZACJA
        //---------------------------------------------------------------

        /// <summary>
        /// Zwraca informację, czy synchronizację inwentaryzacji należy wykonac w trybie wewnętrznym (2.1).
        /// Informacja jest ustawiana w bazie i zdejmowana przez odpowiednie metody synchronizacji inwentaryzacji (przy 2.0 QBrorem).
        /// Zwraca true jesli ustawiona jest synchronizacja z inwentaryzacja wewnetrzna, false jesli nie lub jesli synchronizacja nie jest ustawiona
        /// </summary>
        public bool InwentaryzacjaWewnetrznaKonieczna()
        {
            string zapytanie = string.Empty;

            SqlConnection conn = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // Here zapytanie holds the key, not the SQL text, so an error names the query
                // entry.
                zapytanie = "inwentaryzacjawewnetrznakonieczna";

                SqlCommand polecenie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                // The query must assign this Bit output parameter; its value is read only after
                // ExecuteNonQuery returns.
                polecenie.Parameters.Add("@potrzebna", SqlDbType.Bit).Direction = ParameterDirection.Output;
                polecenie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;

                polecenie.ExecuteNonQuery();

                // If the query leaves the output as DBNull, this cast throws InvalidCastException,
                // which then reaches the caller through TlumaczWyjatek.
                return (bool)polecenie.Parameters["@potrzebna"].Value;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);

            }
            finally
            {
                // Unlike most methods here, this one also disposes the connection after closing
                // it.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }//dane

        //---------------------------------------------------------------
        //                   UTILITIES
        //---------------------------------------------------------------

        public List<string> ZwrocListeZestawow(bool kh, bool tw)
        {
            SqlConnection conn = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "zapytaniasynchrozestawy";
                SqlCommand polecenie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                polecenie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // kh takes precedence when both flags are true. When both are false, the command
                // runs with no @typObiektu parameter at all.
                if (kh)
                    polecenie.Parameters.Add("@typObiektu", SqlDbType.NVarChar, 100).Value = "Kontrahent";
                else if (tw)
                    polecenie.Parameters.Add("@typObiektu", SqlDbType.NVarChar, 100).Value = "Towar";

                // Each row contributes its Nazwa column as text. A DBNull name becomes an empty
                // string through ToString, so the list can hold empty entries.
                SqlDataReader r = polecenie.ExecuteReader();
                List<string> wynik = new List<string>();
                while (r.Read())
                {
                    wynik.Add(r["Nazwa"].ToString());
                }
                r.Close();

                return wynik;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }//dane

        /// <summary>
        /// Returns the contractor image stored under id, or null when there is none.
        /// </summary>
        public Image ZwrocZdjecieKontrahenta(int id)
        {
            SqlConnection conn = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "zdjeciepodmiotu";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = id;

                // ExecuteScalar gives the first column of the first row. It returns null when
                // there is no row and DBNull when the column is NULL; both cases yield a null
                // image below.
                object wynik = cmd.ExecuteScalar();

                if (wynik is DBNull || wynik == null)
                    return null;

                // The column must hold binary data for the byte[] cast. The MemoryStream stays
                // open because GDI+ needs a Bitmap's source stream for the bitmap's lifetime.
                return new Bitmap(new MemoryStream((byte[])wynik));
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }//dane

        /// <summary>
        /// Same as ZwrocZdjecieKontrahenta but for a product image; only the query key differs.
        /// </summary>
        public Image ZwrocZdjecieTowaru(int id)
        {
            SqlConnection conn = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "zwroczdjecietowaru";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = id;

                object wynik = cmd.ExecuteScalar();

                if (wynik is DBNull || wynik == null)
                    return null;

                return new Bitmap(new MemoryStream((byte[])wynik));
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }//dane

        /// <summary>
        /// Builds departments with their categories in two passes on one connection. The first pass
        /// reads departments into a dictionary keyed by Id. The second reads category rows and
        /// attaches each to its department.
        /// </summary>
        public List<Dzial> ZwrocListeDzialow()
        {
            SqlConnection conn = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "dzialytowarow";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                SqlDataReader r = cmd.ExecuteReader();

                // A duplicate department Id in the first result makes Dictionary.Add throw
                // ArgumentException.
                Dictionary<int, Dzial> l = new Dictionary<int, Dzial>();
                while (r.Read())
                {
                    Dzial d = new Dzial();
                    d.Kategorie = new List<Kategoria>();
                    d.Id = (int)r["Id"];
                    d.Priorytet = (int)r["Priorytet"];
                    d.Nazwa = r["NazwaDzialu"].ToString();
                    // The stored int is a packed ARGB value, as written by ToArgb in PoprawDzial
                    // and DodajDzial. For example, -65536 (0xFFFF0000) gives opaque red.
                    d.KolorBazowy = Color.FromArgb((int)r["Kolor"]);
                    if (r["Zdjecie"] == DBNull.Value)
                        d.Zdjecie = null;
                    else
                        d.Zdjecie = new Bitmap(new MemoryStream((byte[])r["Zdjecie"]));

                    l.Add(d.Id, d);
                }
                // The reader must be closed before the next command runs on this connection, since
                // a connection allows only one open reader at a time by default.
                r.Close();


                // Reassigning zapytanie makes any error from here on report the category query
                // key.
                zapytanie = "kategoriedzialow";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                r = cmd.ExecuteReader();

                while (r.Read())
                {
                    // These category objects carry only Id, Nazwa and WidocznaNaPasku; images,
                    // queries and contents are not loaded here.
                    Kategoria k = new Kategoria(Kategoria.TypKategoriiEnum.TypKategoriiTowaru);
                    k.Id = (int)r["KategoriaId"];
                    k.Nazwa = r["Nazwa"].ToString();
                    k.WidocznaNaPasku = (bool)r["WidocznaNaPasku"];
                    // Each category is attached to its department through DzialId. A category
                    // with no department is left out; one whose department was not returned by
                    // the first query throws KeyNotFoundException.
                    if (r["DzialId"] == DBNull.Value)
                        continue;
                    l[(int)r["DzialId"]].Kategorie.Add(k);
                }
                r.Close();

                // The list is filled from the dictionary's values; no sorting by Priorytet is done
                // here.
                List<Dzial> wynik = new List<Dzial>();
                foreach (var p in l.Values)
                    wynik.Add(p);
                return wynik;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, zapytanie);
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }//dane

        /// <summary>
        /// Updates an existing department and then inserts a link for each of its categories, all
        /// in one transaction that is committed only after every statement succeeds.
        /// </summary>
        public void PoprawDzial(Dzial d)
        {
            SqlConnection conn = null;
            string zapytanie = null;
            SqlTransaction transakcja = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // On failure, nothing is committed. Closing the connection in finally rolls back
                // the pending transaction.
                transakcja = conn.BeginTransaction();

                zapytanie = "zmiendzial";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                // Each command must be attached to the transaction; SqlClient refuses to execute a
                // command without it while the connection has a pending local transaction.
                cmd.Transaction = transakcja;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = d.Id;
                cmd.Parameters.Add("@priorytet", SqlDbType.Int).Value = d.Priorytet;
                cmd.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = d.Nazwa;
                // The parameter is added without a value and filled next: PNG bytes when there is
                // an image, DBNull otherwise. The image is always re-encoded as PNG, whatever its
                // source format.
                cmd.Parameters.Add("@zdjecie", SqlDbType.Image);
                if (d.Zdjecie != null)
                {
                    MemoryStream memo = new MemoryStream();
                    d.Zdjecie.Save(memo, ImageFormat.Png);
                    cmd.Parameters["@zdjecie"].Value = memo.ToArray();
                }
                else
                    cmd.Parameters["@zdjecie"].Value = DBNull.Value;
                // ToArgb packs the color into one int, which ZwrocListeDzialow turns back into a
                // Color with FromArgb.
                cmd.Parameters.Add("@kolor", SqlDbType.Int).Value = d.KolorBazowy.ToArgb();
                cmd.ExecuteNonQuery();

                zapytanie = "dodajkategoriedodzialu";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.Transaction = transakcja;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Parameters.Add("@dzialId", SqlDbType.Int).Value = d.Id;
                // The parameters are created once and their values replaced for each category, so
                // one command object serves the whole loop.
                cmd.Parameters.Add("@kategoriaId", SqlDbType.Int);
                cmd.Parameters.Add("@naPasku", SqlDbType.Bit);
                cmd.Parameters.Add("@priorytet", SqlDbType.Int);
                // An empty Kategorie list sends no link statements; a null list throws
                // NullReferenceException before the commit.
                foreach (Kategoria k in d.Kategorie)
                {
                    cmd.Parameters["@kategoriaId"].Value = k.Id;
                    cmd.Parameters["@naPasku"].Value = k.WidocznaNaPasku;
                    // Every link is written with priority 0; the category's own Priorytet is not
                    // used.
                    cmd.Parameters["@priorytet"].Value = 0;
                    cmd.ExecuteNonQuery();
                }

                transakcja.Commit();
            }
            catch (Exception e)
            {
                throw(TlumaczWyjatek("Błąd", e, zapytanie));
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }//dane

        public int DodajDzial(Dzial d)
        {
            SqlConnection conn = null;
            string zapytanie = null;
            SqlTransaction transakcja = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                transakcja = conn.BeginTransaction();

                zapytanie = "nowydzial";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.Transaction = transakcja;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // The query must set @id to the new department's key; it is read right after
                // execution.
                cmd.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@priorytet", SqlDbType.Int).Value = d.Priorytet;
                cmd.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = d.Nazwa;
                cmd.Parameters.Add("@zdjecie", SqlDbType.Image);
                if (d.Zdjecie != null)
                {
                    MemoryStream memo = new MemoryStream();
                    d.Zdjecie.Save(memo, ImageFormat.Png);
                    cmd.Parameters["@zdjecie"].Value = memo.ToArray();
                }
                else
                    cmd.Parameters["@zdjecie"].Value = DBNull.Value;
                cmd.Parameters.Add("@kolor", SqlDbType.Int).Value = d.KolorBazowy.ToArgb();
                cmd.ExecuteNonQuery();
                // The cast throws if @id comes back as DBNull. The exception path then rolls back
                // the transaction.
                int id = (int)cmd.Parameters["@id"].Value;

                zapytanie = "dodajkategoriedodzialu";
                cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.Transaction = transakcja;
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // Links use the new Id from the database, not d.Id, which is neither sent nor
                // updated here.
                cmd.Parameters.Add("@dzialId", SqlDbType.Int).Value = id;
                cmd.Parameters.Add("@kategoriaId", SqlDbType.Int);
                cmd.Parameters.Add("@naPasku", SqlDbType.Bit);
                cmd.Parameters.Add("@priorytet", SqlDbType.Int);
                foreach (Kategoria k in d.Kategorie)
                {
                    cmd.Parameters["@kategoriaId"].Value = k.Id;
                    cmd.Parameters["@naPasku"].Value = k.WidocznaNaPasku;
                    cmd.Parameters["@priorytet"].Value = 0;
                    cmd.ExecuteNonQuery();
                }

                transakcja.Commit();

                // The returned Id is the only way the caller learns the new key, since d itself is
                // not changed.
                return id;
            }
            catch (Exception e)
            {
                // Errors from Rollback itself are swallowed, so the caller sees the original
                // failure rather than a rollback error.
                try { if (transakcja != null) transakcja.Rollback(); }
                catch { }
                throw(TlumaczWyjatek("Błąd", e, zapytanie));
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        /// <summary>
        /// Deletes by d.Id alone with one statement and no explicit transaction. Only the Id of the
        /// passed department is used.
        /// </summary>
        public void UsunDzial(Dzial d)
        {
            SqlConnection conn = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                zapytanie = "usundzial";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Parameters.Add("@dzialId", SqlDbType.Int).Value = d.Id;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw(TlumaczWyjatek("Błąd", e, zapytanie));
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        /// <summary>
        /// Returns product categories, optionally only unassigned ones, or product filters. Each
        /// set is filled with its products, features or groups according to its Typ.
        /// </summary>
        public List<Kategoria> ZwrocListeKategorii(bool tylkoNieprzypisane, Kategoria.TypKategoriiEnum typKategorii)
        {
            SqlConnection conn = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // For product categories, tylkoNieprzypisane picks between the unassigned and full
                // queries. Any other type always uses the filter query, and tylkoNieprzypisane has
                // no effect.
                zapytanie = typKategorii == Kategoria.TypKategoriiEnum.TypKategoriiTowaru ?
                    (tylkoNieprzypisane ? "kategorietowarownieprzypisane" : "kategorietowarow") : "filtrytowarow";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                SqlDataReader r = cmd.ExecuteReader();

                List<Kategoria> k = new List<Kategoria>();
                // Keeps each set's raw ParamZapytania keyed by Id for the second pass, which runs
                // after this reader is closed. A duplicate Id makes p.Add throw ArgumentException.
                Dictionary<int, string> p = new Dictionary<int, string>();
                while (r.Read())
                {
                    Kategoria kk = new Kategoria(typKategorii);
                    // The key column differs by type: KategoriaId for product categories and
                    // FiltrId for filters.
                    kk.Id = (int)r[typKategorii == Kategoria.TypKategoriiEnum.TypKategoriiTowaru ? "KategoriaId" : "FiltrId"];
                    kk.Nazwa = r["Nazwa"].ToString();
                    if (r["Zdjecie"] == DBNull.Value)
                        kk.Zdjecie = null;
                    else
                        kk.Zdjecie = new Bitmap(new MemoryStream((byte[])r["Zdjecie"]));
                    // TypZapytania is stored as an int and cast directly to the enum, so its
                    // numbers must match the enum's values.
                    kk.Typ = (Kategoria.UstawieniaZbioruEnum)r["TypZapytania"];
                    kk.ZapytanieSQL = r["Zapytanie"].ToString();
                    // Department, bar visibility, priority and default flag are read only for
                    // product categories; filters leave them at their defaults.
                    if (typKategorii == Kategoria.TypKategoriiEnum.TypKategoriiTowaru)
                    {
                        if (r["DzialId"] != DBNull.Value)
                        {
                            // A minimal Dzial holding only Id and Nazwa, with no categories, image
                            // or color.
                            kk.Dzial = new Dzial();
                            kk.Dzial.Id = (int)r["DzialId"];
                            kk.Dzial.Nazwa = r["DzialNazwa"].ToString();
                        }
                        if (r["WidocznaNaPasku"] != DBNull.Value)
                        {
                            kk.WidocznaNaPasku = (bool)r["WidocznaNaPasku"];
                        }
                        // Unlike DzialId and WidocznaNaPasku, these two columns are cast without a
                        // DBNull check, so a NULL in either one throws.
                        kk.Priorytet = (int)r["PriorytetKategoria"];
                        kk.Domyslna = (Kategoria.DomyslnaKategoria)r["Domyslne"];
                    }
                    k.Add(kk);
                    p.Add(kk.Id, r["ParamZapytania"].ToString());
                }
                r.Close();

                // The full product dictionary is loaded lazily, at most once per call, and only
                // when some set is a TylkoLista. It is then shared by all such sets.
                Dictionary<int?, Towar> w = null;

                // Second pass: each set's contents are filled according to Typ. A Typ not handled
                // by the switch leaves Towary, Cechy and Grupy unset.
                foreach (Kategoria kate in k)
                {
                    switch (kate.Typ)
                    {
                        case Kategoria.UstawieniaZbioruEnum.TylkoLista:
                            if (w == null)
                            {
                                w = ZwrocListeTowarow(Cennik.Dowolny, GrupaTowaru.Dowolna, CechaTowaru.Dowolna, ListaTowarowEnum.wszystkie, StanEnum.wszystkie, null, null);
                            }

                            // ParamZapytania holds comma-separated product ids for a TylkoLista
                            // set. Each id must parse as an int and must exist in the full product
                            // dictionary. An empty string gives an empty list; an id missing from w
                            // throws and aborts the whole listing.
                            string[] lista = p[kate.Id].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            kate.Towary = new List<Towar>();
                            foreach (string l in lista)
                            {
                                // The parsed int converts implicitly to the dictionary's int? key
                                // type.
                                kate.Towary.Add(w[int.Parse(l)]);
                            }
                            break;
                        case Kategoria.UstawieniaZbioruEnum.Cechy:
                            // Here zapytanie holds the SQL text, so an error in this step reports
                            // the text rather than a key.
                            zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                            SqlCommand cmd2 = new SqlCommand(zapytanie, conn);
                            cmd2.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").TypZapytania;
                            cmd2.Parameters.Add("@typobiektu", SqlDbType.Int).Value = 2;//towar
                            cmd2.Parameters.Add("@typZestawu", SqlDbType.Int).Value = 3;//cecha w przypadku zbioru zawierającego cechy, pomijamy typ
                            // The raw stored id text is passed through unchanged; the query turns
                            // it into Id and Nazwa rows.
                            cmd2.Parameters.Add("@idy", SqlDbType.NVarChar).Value = p[kate.Id];
                            r = cmd2.ExecuteReader();
                            kate.Cechy = new List<CechaTowaru>();
                            while (r.Read())
                            {
                                CechaTowaru ct = new CechaTowaru();
                                ct.Id = (int)r["Id"];
                                // The direct string cast throws InvalidCastException if a name
                                // comes back as DBNull.
                                ct.Nazwa = (string)r["Nazwa"];
                                kate.Cechy.Add(ct);
                            }
                            r.Close();
                            r.Dispose();
                            break;
                        // Same lookup query as for features; only @typZestawu differs, and rows
                        // become GrupaTowaru objects.
                        case Kategoria.UstawieniaZbioruEnum.Grupy:
                            zapytanie = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").Tresc;
                            cmd2 = new SqlCommand(zapytanie, conn);
                            cmd2.CommandType = m_zapytaniaHandler.F_zwrocZapytanie("zwrocnazwyzid").TypZapytania;
                            cmd2.Parameters.Add("@typobiektu", SqlDbType.Int).Value = 2;//towar
                            cmd2.Parameters.Add("@typZestawu", SqlDbType.Int).Value = 2;//grupa towarowa
                            cmd2.Parameters.Add("@idy", SqlDbType.NVarChar).Value = p[kate.Id];
                            r = cmd2.ExecuteReader();
                            kate.Grupy = new List<GrupaTowaru>();
                            while (r.Read())
                            {
                                GrupaTowaru ct = new GrupaTowaru();
                                ct.Id = (int)r["Id"];
                                ct.Nazwa = (string)r["Nazwa"];
                                kate.Grupy.Add(ct);
                            }
                            r.Close();
                            r.Dispose();
                            break;

                    }

                }
                // Sets are returned in the order the first query produced them.
                return k;
            }
            catch (Exception e)
            {
                throw(TlumaczWyjatek("Błąd", e, zapytanie));
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }//dane

        /// <summary>
        /// Runs one statement keyed by the document Id; no result or affected row count is checked.
        /// </summary>
        public void UstawZafiskalizowany(int dokumentId)
        {

            SqlConnection conn = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();
                zapytanie = "ustawzafiskalizowany";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = dokumentId;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw(TlumaczWyjatek("Błąd", e, zapytanie));
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }


        }//dane

        /// <summary>
        /// P: string s; int len.  Do sciagania listy Id z bazy (np. filtry towarow, cechy towarow, itd) gdzie lista jest reprezentowana jako tekst
        /// </summary>
        private string PrzytnijDo(string s, int len)
        {
            // A string no longer than len is returned unchanged.
            if (s.Length > len)
            {
                // After cutting to len characters, the text is cut back to the last comma so no
                // partial id survives. For example, "12,345,6789" with len 8 becomes "12,345,6"
                // and then "12,345".
                s = s.Substring(0, len);
                // If the first len characters contain no comma, LastIndexOf returns -1 and
                // Substring throws ArgumentOutOfRangeException. A null s throws before this point.
                return s.Substring(0, s.LastIndexOf(','));
            }
            else
                return s;
        }

        /// <summary>
        /// P: Kategoria kategoria. Ustawia dla podanej domyslnosci kategorie jako nie domyslna (z reguly dane do poprawy towaru, dokumentu, filtra towarowego, itd, z reguly wywolywane przed ustawieniem kategorii domyslnej na doycząca nowej zawartości)
        /// </summary>
        private void PoprawDomyslnoscKategorii(Kategoria kategoria)
        {
            // Uses its own connection with no transaction, so it commits independently of anything
            // the caller does afterwards.
            SqlConnection conn = null;
            string zapytanie = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                zapytanie = "ZerujKategorieDomyslne";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanie).TypZapytania;
                // Only the category's Id is sent; its other fields play no part.
                cmd.Parameters.Add("@kategoria", SqlDbType.Int).Value = kategoria.Id;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw(TlumaczWyjatek("Błąd", e, zapytanie));
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }
    }
}
