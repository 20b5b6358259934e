/*
 * Data access for categories and filters, UstawieniaInwentaryzatora settings, promotions, stock
 * held in other warehouses, extra barcodes, ZnakiSterujace sets, the current workstation and
 * archive settings, as methods of the partial DbAPI class. Most methods open their own
 * SqlConnection from m_baza.ConnectionString and fetch the SQL by key through
 * m_zapytaniaHandler.F_zwrocZapytanie, which supplies the text in Tresc and the command type in
 * TypZapytania. They then bind parameters and either run the command or map each reader row to a
 * domain object. The key is stored in query before the command is built, so the catch block can
 * pass it to TlumaczWyjatek with the original exception. The finally block closes the connection
 * whether or not the call failed, and no connection is kept between calls.
 */
namespace SOSDataProvider
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using Forest.Common;
    using Forest.Common.DB;
    using Forest.Obiekty;
    using Forest.Urzadzenia.ObiektyUstawien;

    public partial class DbAPI
    {
        public int DodajKategorie(Kategoria kategoria)
        {
            // PoprawDomyslnoscKategorii runs before this method opens its connection, so it is a
            // separate database step and is not part of the insert command. It is skipped for any
            // category not marked Domyslna.
            if (kategoria.Domyslna == Kategoria.DomyslnaKategoria.Domyslna)
                this.PoprawDomyslnoscKategorii(kategoria);
            SqlConnection conn = null;
            string query = null;
            try
            {
                // query is still null here, so a failure to open the connection reaches
                // TlumaczWyjatek without a query key.
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();
                // The key is assigned before the command is built so that the catch block can
                // report which stored query failed.
                query = kategoria.ZwrocTypKategorii() == Kategoria.TypKategoriiEnum.Kategoria ? "nowakategoria" : "nowyfiltr";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                // F_zwrocZapytanie is called a second time with the same key to read the command
                // type, so the text and the type come from the same entry.
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                // The row id is produced by the query, not by the caller. Kategoria.Id is not read
                // on insert.
                cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Direction = System.Data.ParameterDirection.Output;
                cmd.Parameters.Add("@nazwa", System.Data.SqlDbType.NVarChar, 50).Value = kategoria.Nazwa;
                cmd.Parameters.Add("@typZapytania", System.Data.SqlDbType.Int).Value = kategoria.Typ;
                // Parametr is passed through PrzytnijDo with a limit of 3900, below the declared
                // parameter size of 4000.
                cmd.Parameters.Add("@paramZapytania", System.Data.SqlDbType.NVarChar, 4000).Value = PrzytnijDo(kategoria.Parametr, 3900);
                // The parameter is created without a value, and one of the two branches below
                // always fills it.
                cmd.Parameters.Add("@zdjecie", System.Data.SqlDbType.Image);
                if (kategoria.Zdjecie != null)
                {
                    // The image is re-encoded as PNG whatever its original format, and the stored
                    // column holds the raw PNG bytes from ToArray.
                    MemoryStream s = new MemoryStream();
                    kategoria.Zdjecie.Save(s, ImageFormat.Png);
                    cmd.Parameters["@zdjecie"].Value = s.ToArray();
                }
                else
                {
                    // A missing image is sent as DBNull, so the column becomes NULL rather than an
                    // empty byte array.
                    cmd.Parameters["@zdjecie"].Value = DBNull.Value;
                }
                if (kategoria.ZwrocTypKategorii() == Kategoria.TypKategoriiEnum.Kategoria)
                {
                    // With no Dzial, the @dzialId parameter is left out of the command entirely
                    // rather than sent as NULL, so the query must cope with its absence.
                    if (kategoria.Dzial != null)
                        cmd.Parameters.Add("@dzialId", System.Data.SqlDbType.Int).Value = kategoria.Dzial.Id;
                    cmd.Parameters.Add("@naPasku", System.Data.SqlDbType.Bit).Value = kategoria.WidocznaNaPasku;
                    cmd.Parameters.Add("@priorytetkategorii", System.Data.SqlDbType.Int).Value = kategoria.Priorytet;
                    // Domyslna is an enum and is sent as its integer value through an Int
                    // parameter.
                    cmd.Parameters.Add("@domyslna", System.Data.SqlDbType.Int).Value = kategoria.Domyslna;
                }
                cmd.ExecuteNonQuery();
                // The output value is unboxed straight to int. This throws if the query leaves @id
                // as NULL, and the catch block then translates that exception like any other.
                return (int)cmd.Parameters["@id"].Value;
            }
            catch (Exception ex)
            {
                // Every failure, including SQL errors and cast errors, is rethrown as the result
                // of TlumaczWyjatek with the query key. The original exception is handed over as
                // the inner argument.
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        public void PoprawKategorie(Kategoria kategoria)
        {
            // As in DodajKategorie, default handling runs first on its own, before this update's
            // connection is opened.
            if (kategoria.Domyslna == Kategoria.DomyslnaKategoria.Domyslna)
                this.PoprawDomyslnoscKategorii(kategoria);
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();
                query = kategoria.ZwrocTypKategorii() == Kategoria.TypKategoriiEnum.Kategoria ? "zmienkategorie" : "zmienfiltr";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = kategoria.Id;
                cmd.Parameters.Add("@nazwa", System.Data.SqlDbType.NVarChar, 50).Value = kategoria.Nazwa;
                cmd.Parameters.Add("@typZapytania", System.Data.SqlDbType.Int).Value = kategoria.Typ;
                cmd.Parameters.Add("@paramZapytania", System.Data.SqlDbType.NVarChar, 4000).Value = PrzytnijDo(kategoria.Parametr, 3900);
                // The image parameter is created empty and filled after the category-only block.
                // Parameters are bound by name, so the order in which they are added does not
                // matter.
                cmd.Parameters.Add("@zdjecie", System.Data.SqlDbType.Image);
                if (kategoria.ZwrocTypKategorii() == Kategoria.TypKategoriiEnum.Kategoria)
                {
                    cmd.Parameters.Add("@priorytetkategorii", System.Data.SqlDbType.Int).Value = kategoria.Priorytet;
                    cmd.Parameters.Add("@domyslna", System.Data.SqlDbType.Int).Value = kategoria.Domyslna;
                }

                if (kategoria.Zdjecie != null)
                {
                    MemoryStream s = new MemoryStream();
                    kategoria.Zdjecie.Save(s, ImageFormat.Png);
                    cmd.Parameters["@zdjecie"].Value = s.ToArray();
                }
                else
                {
                    cmd.Parameters["@zdjecie"].Value = DBNull.Value;
                }

                // A second type check adds the remaining category-only parameters. A filter
                // therefore receives none of @priorytetkategorii, @domyslna, @dzialId or @naPasku.
                if (kategoria.ZwrocTypKategorii() == Kategoria.TypKategoriiEnum.Kategoria)
                {
                    // As on insert, a null Dzial omits @dzialId instead of sending NULL.
                    if (kategoria.Dzial != null)
                        cmd.Parameters.Add("@dzialId", System.Data.SqlDbType.Int).Value = kategoria.Dzial.Id;
                    cmd.Parameters.Add("@naPasku", System.Data.SqlDbType.Bit).Value = kategoria.WidocznaNaPasku;
                }

                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Deletes a category or filter by Id. Only the Id is read from the passed object.
        /// </summary>
        public void UsunKategorie(Kategoria kategoria)
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();
                query = kategoria.ZwrocTypKategorii() == Kategoria.TypKategoriiEnum.Kategoria ? "usunkategorie" : "usunfiltr";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                // The parameter name depends on the type, @kategoriaId for a category and @filtrId
                // for a filter, so each delete query must declare the matching name.
                cmd.Parameters.Add(kategoria.ZwrocTypKategorii() == Kategoria.TypKategoriiEnum.Kategoria ? "@kategoriaId" : "@filtrId", System.Data.SqlDbType.Int).Value = kategoria.Id;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Loads the single UstawieniaInwentaryzatora record. Only the first row of the result is
        /// read.
        /// </summary>
        public UstawieniaInwentaryzatora ZwrocUstawieniaInwentaryzatora()
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "ustawieniainwentaryzatora";
                // CommandType is not set here, so SqlCommand keeps its default Text and the stored
                // Tresc is run as SQL text.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                SqlDataReader reader = cmd.ExecuteReader();
                // The result of Read is not examined. If there is no row, the column reads below
                // throw, and the catch block converts that into the translated exception.
                reader.Read();
                UstawieniaInwentaryzatora ust = new UstawieniaInwentaryzatora();
                // ToString on a DBNull column yields an empty string, so a NULL setting arrives as
                // "" rather than null.
                ust.EksportAplikacja = reader["EksportAplikacja"].ToString();
                ust.EksportParametr = reader["EksportParametr"].ToString();
                ust.ImportAplikacja = reader["ImportAplikacja"].ToString();
                ust.ImportParametr = reader["ImportParametr"].ToString();
                reader.Close();
                reader.Dispose();

                return ust;
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes the four UstawieniaInwentaryzatora values back through one command. All four are
        /// declared as NVarChar of length 255.
        /// </summary>
        public void PoprawUstawieniaInwentaryzatora(UstawieniaInwentaryzatora ust)
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "poprawustawieniainwentaryzatora";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                cmd.Parameters.Add("@EksportAplikacja", System.Data.SqlDbType.NVarChar, 255).Value = ust.EksportAplikacja;
                cmd.Parameters.Add("@EksportParametr", System.Data.SqlDbType.NVarChar, 255).Value = ust.EksportParametr;
                cmd.Parameters.Add("@ImportAplikacja", System.Data.SqlDbType.NVarChar, 255).Value = ust.ImportAplikacja;
                cmd.Parameters.Add("@ImportParametr", System.Data.SqlDbType.NVarChar, 255).Value = ust.ImportParametr;

                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Lists, for the given product id, one tuple per row: the warehouse, its stock from
        /// twr_StanMagazynowyZewn and its sync date from mag_sync_Data. Rows come back in the order
        /// the query returns them.
        /// </summary>
        public List<Tuple<Magazyn, decimal, DateTime>> ZwrocListeTowarowZInnychMagazynow(int TowId)
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "PobierzStanyTowaru";
                // The command type is left at the default Text.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.Parameters.Add("@idTowaru", System.Data.SqlDbType.Int).Value = TowId;
                SqlDataReader reader = cmd.ExecuteReader();
                List<Tuple<Magazyn, decimal, DateTime>> lista = new List<Tuple<Magazyn, decimal, DateTime>>();
                while (reader.Read())
                {
                    Adres a = new Adres();
                    // Each address part that is NULL becomes an empty string, so Adres never
                    // carries null text from this query.
                    a.Ulica = reader["adr_Ulica"] == DBNull.Value ? string.Empty : reader["adr_Ulica"].ToString();
                    a.NrDomu = reader["adr_NrDomu"] == DBNull.Value ? string.Empty : reader["adr_NrDomu"].ToString();
                    a.NrLokalu = reader["adr_NrLokalu"] == DBNull.Value ? string.Empty : reader["adr_NrLokalu"].ToString();
                    a.Miejscowosc = reader["adr_Miejscowosc"] == DBNull.Value ? string.Empty : reader["adr_Miejscowosc"].ToString();
                    a.Kod = reader["adr_Kod"] == DBNull.Value ? string.Empty : reader["adr_Kod"].ToString();
                    // Name and symbol use plain ToString, which also turns a NULL into an empty
                    // string.
                    Magazyn m = new Magazyn() { Adres = a, Nazwa = reader["mag_Nazwa"].ToString(), Symbol = reader["mag_Symbol"].ToString() };
                    // Stock and date are cast directly, so a NULL in either column throws
                    // InvalidCastException. The whole call then fails through the catch block
                    // instead of skipping that row.
                    Tuple<Magazyn, decimal, DateTime> t = new Tuple<Magazyn, decimal, DateTime>(m, (decimal)reader["twr_StanMagazynowyZewn"], (DateTime)reader["mag_sync_Data"]);
                    lista.Add(t);
                }

                reader.Close();
                return lista;
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads every promotion returned by the Promocje query, maps all of its scheduling columns
        /// and prepares each object before adding it to the list.
        /// </summary>
        public List<Promocja> Promocje()
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "Promocje";
                // The command type is left at the default Text.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                SqlDataReader reader = cmd.ExecuteReader();
                List<Promocja> promocje = new List<Promocja>();
                while (reader.Read())
                {
                    Promocja p = new Promocja();
                    p.Id = (int)reader["Id"];
                    // When Do or Od is NULL, the property is not assigned and keeps whatever value
                    // Promocja gives it on construction.
                    if (reader["Do"] != DBNull.Value)
                        p.DataDo = (DateTime)reader["Do"];
                    if (reader["Od"] != DBNull.Value)
                        p.DataOd = (DateTime)reader["Od"];
                    p.Nazwa = reader["Nazwa"].ToString();
                    p.Rabat = (decimal)reader["Rabat"];
                    p.Nieaktywna = (bool)reader["Nieaktywna"];
                    // A NULL price-list name is replaced with the marker text
                    // "<niezsynchronizowany>" so the name always holds a string.
                    p.CennikNazwa = reader["CennikNazwa"] == DBNull.Value ? "<niezsynchronizowany>" : (string)reader["CennikNazwa"];
                    p.OgraniczonaCzasowo = (bool)reader["OgraniczonaCzasowo"];
                    p.Interwal = (int)reader["Interwal"];
                    p.CalyDzien = (bool)reader["CalyDzien"];
                    p.Robocze = (bool)reader["Robocze"];
                    // The nullable scheduling dates use Convert.ToDateTime on non-null values and
                    // keep null otherwise. By contrast, the integer and flag columns are cast
                    // directly and throw on NULL.
                    p.PoczatekZCyklu = reader["PoczatekZCyklu"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(reader["PoczatekZCyklu"]);
                    p.CoIle = (int)reader["CoIle"];
                    p.DniTygodnia = (int)reader["DniTygodnia"];
                    p.DzienMiesiaca = (int)reader["DzienMiesiaca"];
                    p.DefinicjaZlozona = (bool)reader["DefinicjaZlozona"];
                    p.DzienPorzadek = (int)reader["DzienPorzadek"];
                    p.DzienRodzaj = (int)reader["DzienRodzaj"];
                    p.Miesiac = (int)reader["Miesiac"];
                    p.RodzajPowtorzen = (int)reader["RodzajPowtorzen"];
                    p.IlePowtorzen = (int)reader["IlePowtorzen"];
                    p.KoniecPowtorzen = reader["KoniecPowtorzen"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(reader["KoniecPowtorzen"]);
                    // StworzOpis and UstawAktywnosc are called only after every field has been
                    // loaded. Any field added to this mapping should be assigned before these two
                    // calls.
                    p.StworzOpis();
                    p.UstawAktywnosc();
                    promocje.Add(p);
                }

                reader.Close();
                return promocje;
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        public List<string> PobierzTowaryPromocji(bool grupa, int id)
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                List<string> lista = new List<string>();

                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "PobierzPromocjeTowary";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                cmd.Parameters.Add("@czyGrupa", System.Data.SqlDbType.Bit).Value = grupa;
                cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // A row flagged dowolna adds the literal text "dowolna" in place of a name.
                    // Callers therefore get that marker string mixed into the list of names.
                    if ((bool)reader["dowolna"])
                    {
                        lista.Add("dowolna");
                    }
                    else
                    {
                        string s = reader["nazwa"].ToString();
                        lista.Add(s);
                    }
                }

                // The reader is not closed explicitly. Closing the connection in the finally block
                // ends it.
                return lista;
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Same shape as PobierzTowaryPromocji, but it reads the query keyed
        /// PobierzPromocjeKontrahenci. Rows flagged dowolna again become the literal text
        /// "dowolna".
        /// </summary>
        public List<string> PobierzKontrahentowPromocji(bool grupa, int id)
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                List<string> lista = new List<string>();

                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "PobierzPromocjeKontrahenci";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                cmd.Parameters.Add("@czyGrupa", System.Data.SqlDbType.Bit).Value = grupa;
                cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    if ((bool)reader["dowolna"])
                    {
                        lista.Add("dowolna");
                    }
                    else
                    {
                        string s = reader["nazwa"].ToString();
                        lista.Add(s);
                    }
                }

                return lista;
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        public void UstawWszystkiePromocje(bool nieaktywna)
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "ZaktualizujWszystkiePromocje";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.Parameters.Add("@nieaktywna", System.Data.SqlDbType.Bit).Value = nieaktywna;

                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        public void ZmienPromocje(int id, bool nieaktywna)
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "ZmienPriorytet";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = id;
                cmd.Parameters.Add("@nieaktywnosc", System.Data.SqlDbType.Bit).Value = nieaktywna;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the extra barcodes of a product, each paired with its kod_Ilosc quantity. Both
        /// columns are cast directly, so a NULL code or quantity throws and the call fails.
        /// </summary>
        public List<Tuple<string, decimal>> DodatkoweKodyKreskowe(int TowId)
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "PobierzDodKKzIlosciami";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.Parameters.Add("@idTowar", System.Data.SqlDbType.Int).Value = TowId;
                SqlDataReader reader = cmd.ExecuteReader();
                List<Tuple<string, decimal>> lista = new List<Tuple<string, decimal>>();
                while (reader.Read())
                {
                    Tuple<string, decimal> tuple = new Tuple<string, decimal>((string)reader["kod_Kod"], (decimal)reader["kod_Ilosc"]);
                    lista.Add(tuple);
                }

                reader.Close();
                return lista;
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Light variant of ZwrocListeTowarowDoKategorii that fills only Id, Nazwa and Symbol of
        /// each Towar. The typKategorii argument picks the Kategoria or the Filtr query.
        /// </summary>
        public List<Towar> ZwrocListeTowarowDoKategoriiUproszczone(bool tylkoNiewybrane, Kategoria.TypKategoriiEnum typKategorii)
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = typKategorii == Kategoria.TypKategoriiEnum.Kategoria ? "TowaryPrzefiltrowaneKategoriaUproszczone" : "TowaryPrzefiltrowaneFiltrUproszczone";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                // The flag is inverted on the way in. For example, tylkoNiewybrane = true sends
                // @wszystkie = 0, and tylkoNiewybrane = false sends 1.
                cmd.Parameters.Add("@wszystkie", System.Data.SqlDbType.Bit).Value = !tylkoNiewybrane;
                SqlDataReader reader = cmd.ExecuteReader();

                List<Towar> towary = new List<Towar>();
                while (reader.Read())
                {
                    Towar t = new Towar();
                    t.Id = (int)reader["Id"];
                    // Nazwa goes through GetString, while Symbol uses plain ToString, which turns
                    // NULL into an empty string.
                    t.Nazwa = this.GetString(reader["Nazwa"]);

                    t.Symbol = reader["Symbol"].ToString();
                    towary.Add(t);
                }

                reader.Close();
                reader.Dispose();
                return towary;
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        public List<Towar> ZwrocListeTowarowDoKategorii(bool tylkoNiewybrane, Kategoria.TypKategoriiEnum typKategorii)
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = typKategorii == Kategoria.TypKategoriiEnum.Kategoria ? "towaryprzefiltrowanekategoria" : "towaryprzefiltrowanefiltr";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                cmd.Parameters.Add("@wszystkie", System.Data.SqlDbType.Bit).Value = !tylkoNiewybrane;
                SqlDataReader reader = cmd.ExecuteReader();

                List<Towar> towary = new List<Towar>();
                while (reader.Read())
                {
                    Towar t = new Towar();
                    t.Id = (int)reader["Id"];
                    t.Kod = this.GetString(reader["Kod"]);
                    t.Nazwa = this.GetString(reader["Nazwa"]);
                    t.NazwaFiskalna = reader["NazwaFiskalna"].ToString();

                    // The Typ column is cast to int and converted to the Towar.TypTowaru enum, so
                    // it must hold an int value.
                    t.Typ = (Towar.TypTowaru)reader["Typ"];

                    t.Symbol = reader["Symbol"].ToString();
                    // A NULL VAT symbol defaults to "zw", and a NULL VAT rate defaults to 0 in the
                    // next line.
                    t.SymbolVat = reader["SymbolVAT"] == DBNull.Value ? "zw" : reader["SymbolVAT"].ToString();
                    t.StawkaVat = reader["VAT"] == DBNull.Value ? 0 : (decimal)reader["VAT"];
                    t.JednostkaMiary.Jednostka = this.GetString(reader["Jednostka"]);
                    t.JednostkaMiary.PoziomKwantyfikacji = (int)reader["PoziomKwant"];
                    t.Grupa = this.GetString(reader["Grupa"]);
                    // A product without a group gets the id of GrupaTowaru.Brak instead of a null
                    // or zero id.
                    if (reader["GrupaId"] == DBNull.Value)
                        t.GrupaId = GrupaTowaru.Brak.Id;
                    else
                        t.GrupaId = (int)reader["GrupaId"];
                    // Stan is cast without a NULL check, while StanZewn falls back to 0 when NULL.
                    t.StanMagazynowy = (decimal)reader["Stan"];
                    t.StanMagazynowySystemZewnetrzny = reader["StanZewn"] == DBNull.Value ? 0 : (decimal)reader["StanZewn"];
                    t.Opis = this.GetString(reader["Opis"]);
                    t.PKWiU = reader["PKWIU"].ToString();
                    t.PLU = reader["plu"].ToString();
                    // The three flags are cast directly from bit columns, so a NULL in any of them
                    // throws and the call fails.
                    t.CenaOtwarta = (bool)reader["cenaotwarta"];
                    t.DoWazenia = (bool)reader["dowazenia"];
                    t.Aktywny = (bool)reader["Aktywny"];
                    towary.Add(t);
                }

                reader.Close();
                reader.Dispose();
                return towary;
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads every row of the kodysterujace query into ZnakiSterujace objects. Each string
        /// column is copied as text, with NULL becoming an empty string through ToString.
        /// </summary>
        public List<ZnakiSterujace> ZwrocZnakiSterujace()
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "kodysterujace";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                SqlDataReader reader = cmd.ExecuteReader();

                List<ZnakiSterujace> sterujace = new List<ZnakiSterujace>();
                while (reader.Read())
                {
                    ZnakiSterujace par = new ZnakiSterujace();
                    par.Id = (int)reader["Id"];
                    par.Nazwa = reader["Nazwa"].ToString();
                    par.ResetOn = reader["ResetOn"].ToString();
                    par.NlqOn = reader["NLQ"].ToString();
                    par.CPI17On = reader["CPI17"].ToString();
                    par.CPI20On = reader["CPI20"].ToString();
                    sterujace.Add(par);
                }

                reader.Close();
                reader.Dispose();
                return sterujace;
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Finds the settings of the workstation this program runs on. Only management (SOS)
        /// workstations are considered (Stanowisko_ZwrocBiezace_POS finds the till's), and the first
        /// match is returned. Returns null when none matches.
        /// </summary>
        public StanowiskoUstawienia Stanowisko_ZwrocBiezace()
        {
            try
            {
                List<StanowiskoUstawienia> listaStanowisk = this.Stanowiska_ZwrocListe(false);
                // The host name is resolved through DNS from "localhost", and the comparison below
                // uses string.Equals, so NazwaSieciowa must match that resolved name exactly,
                // including case.
                string nazwa = System.Net.Dns.GetHostEntry("localhost").HostName;
                foreach (StanowiskoUstawienia stanowisko in listaStanowisk)
                {
                    // A match requires both the host name and the type WagaTowarowa.
                    // Stanowiska_ZwrocListe is called with false, and the list is walked in its
                    // returned order.
                    if (stanowisko.NazwaSieciowa.Equals(nazwa) && stanowisko.TypStanowiska == StanowiskoUstawienia.TypEnum.WagaTowarowa)
                    {
                        // The Waga attached to the station is swapped for the full entry from
                        // Wagi_ZwrocListe that has the same Id. If no entry matches, the original
                        // reference stays as it was.
                        if (stanowisko.Waga != null)
                        {
                            List<WagaUstawienia> waga = this.Wagi_ZwrocListe();
                            foreach (WagaUstawienia item in waga)
                            {
                                if (item.Id == stanowisko.Waga.Id)
                                {
                                    stanowisko.Waga = item;
                                    break;
                                }
                            }
                        }

                        return stanowisko;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                // This method opens no connection of its own, so TlumaczWyjatek receives a null
                // query key. The message also carries ex.Message.
                throw this.TlumaczWyjatek("Wystąpił błąd przy pobieraniu danych stanowiska: " + ex.Message, ex, null);
            }
        }

        /// <summary>
        /// Reads the archive settings from the first row, if there is one. With no row the method
        /// returns null, so callers must handle a null result.
        /// </summary>
        public ParametryArchiwizacji ZwrocParametryArchiwizacji()
        {
            SqlConnection conn = null;
            string query = null;

            try
            {
                conn = new SqlConnection(this.m_baza.ConnectionString);
                conn.Open();

                query = "parametryarchiwizacji";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(query).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(query).TypZapytania;
                SqlDataReader reader = cmd.ExecuteReader();
                ParametryArchiwizacji par = null;
                if (reader.Read())
                {
                    par = new ParametryArchiwizacji();
                    // Automatyczna and SposobNazwa are cast from the column values to their enums,
                    // so each column must hold an int value.
                    par.ArchiwizacjaAutomatyczna = (ParametryArchiwizacji.UruchamianieArchiwizacjiEnum)reader["Automatyczna"];
                    par.LokalizacjaPlikuKopii = reader["LokalizacjaPlikuKopii"].ToString();
                    par.LokalizacjaRobocza = reader["LokalizacjaRobocza"].ToString();
                    par.NazwaPlikuArchiwum = reader["NazwaArchiwum"].ToString();
                    par.Kompresja = (bool)reader["Kompresja"];
                    par.Nadpisywanie = (bool)reader["Nadpisywanie"];
                    par.PokazujOkno = (bool)reader["PokazujOkno"];
                    par.SposobNadawaniaNazwy = (ParametryArchiwizacji.SposobNadawaniaNazwyEnum)reader["SposobNazwa"];
                    par.DodajDateGodzine = (bool)reader["DataGodzina"];
                    par.ZabezpieczenieArchiwumHaslem = (bool)reader["ZabezpieczenieHaslem"];
                    // The password is read and decoded only when ZabezpieczenieHaslem is set.
                    // Otherwise HasloArchiwum keeps its default value from construction.
                    if (par.ZabezpieczenieArchiwumHaslem)
                    {
                        string zakodowane = reader["HasloArchiwum"].ToString();
                        // An empty or NULL stored value becomes string.Empty without calling
                        // SzyfratorRSA. Any other value is passed to F_rozkodujCiag, and a decode
                        // error surfaces through the catch block.
                        if (!string.IsNullOrEmpty(zakodowane))
                            par.HasloArchiwum = SzyfratorRSA.F_rozkodujCiag(zakodowane);
                        else
                            par.HasloArchiwum = string.Empty;
                    }
                }

                reader.Close();
                reader.Dispose();
                return par;
            }
            catch (Exception ex)
            {
                throw this.TlumaczWyjatek("Błąd", ex, query);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }
    }
}
