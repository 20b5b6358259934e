/*
 * Reads and writes warehouse data in SQL Server: it corrects and deletes stock documents, lists
 * warehouses, loads goods with prices, features and extra barcodes, and lists fiscal printer
 * settings. Every method opens its own connection from m_baza, gets query text and command type by
 * name from m_zapytaniaHandler, and closes the connection in finally. The name of the query in
 * progress is kept in nazwaZapytania so TlumaczWyjatek can report which step failed. Some methods
 * chain: ZwrocListeMagazynow calls ZwrocMagazynForesta first, the string overload of
 * ZwrocDaneTowaru resolves an id and calls the int overload, and PrzypiszCechyTowarom fills the
 * dictionary that ZwrocListeTowarow returns.
 */
using System;
using Forest.Obiekty;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Forest;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        public void PoprawDokumentMagazynowy(DokumentMagazynowy dok, Uzytkownik pracownik)
        {
            SqlConnection conn = null;
            SqlTransaction transaction = null;
            // Set before each query so the error report names the query that was running when the
            // exception was thrown. It stays null if the connection fails to open.
            string nazwaZapytania = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // Both commands below are enlisted in this transaction, because SqlClient rejects
                // a command on a connection with a pending local transaction unless the command
                // carries that transaction.
                transaction = conn.BeginTransaction();

                nazwaZapytania = "poprawmag";
                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                comm.Transaction = transaction;
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                comm.Parameters.Add("@id", SqlDbType.Int).Value = dok.Id;
                // Nullable ids are sent as DBNull. The (object) cast lets ?? combine an int? with
                // DBNull.
                comm.Parameters.Add("@idZewnetrznePrzychod", SqlDbType.Int).Value = (object)dok.IdZewnetrznePrzychod ?? DBNull.Value;
                // A category Id of -1 is treated as no category and stored as NULL.
                comm.Parameters.Add("@idKategorii", SqlDbType.Int).Value = dok.Kategoria.Id == -1 ? (object)DBNull.Value : dok.Kategoria.Id;
                comm.Parameters.Add("@idZewnetrzneRozchod", SqlDbType.Int).Value = (object)dok.IdZewnetrzneRozchod ?? DBNull.Value;
                // Output parameters through which the query can hand back generated document
                // numbers of up to 30 characters each.
                comm.Parameters.Add("@numerRozchod", SqlDbType.NVarChar, 30).Direction = ParameterDirection.Output;
                comm.Parameters.Add("@numerPrzychod", SqlDbType.NVarChar, 30).Direction = ParameterDirection.Output;
                comm.Parameters.Add("@typ", SqlDbType.Int).Value = (int)dok.Typ;
                comm.Parameters.Add("@dataUtworzenia", SqlDbType.DateTime).Value = dok.DataUtworzenia;
                comm.Parameters.Add("@dataZatwierdzenia", SqlDbType.DateTime).Value = (object)dok.DataZatwierdzenia ?? DBNull.Value;
                comm.Parameters.Add("@status", SqlDbType.Int).Value = (int)dok.Status;
                comm.Parameters.Add("@utworzyl", SqlDbType.NVarChar, 100).Value = dok.Utworzyl.ImieNazwisko;
                // The optional approver, warehouses and supplier are added only when present. When
                // one is absent its parameter is left out entirely rather than sent as NULL.
                if (dok.Zatwierdzil != null)
                {
                    comm.Parameters.Add("@zatwierdzil", SqlDbType.Int).Value = dok.Zatwierdzil.Id;
                }
                if (dok.MagazynZrodlowyDocelowy != null)
                {
                    comm.Parameters.Add("@magazynZrodlowyDocelowy", SqlDbType.Int).Value = dok.MagazynZrodlowyDocelowy.Id;
                }
                if (dok.MagazynSklep != null)
                {
                    comm.Parameters.Add("@magazynSklep", SqlDbType.Int).Value = dok.MagazynSklep.Id;
                }
                comm.Parameters.Add("@wlasny", SqlDbType.Bit).Value = dok.Wlasny;
                if (dok.Dostawca != null)
                {
                    comm.Parameters.Add("dostawcaId", SqlDbType.Int).Value = dok.Dostawca.Id;
                }
                comm.Parameters.Add("@uwagi", SqlDbType.NVarChar, 255).Value = dok.Uwagi ?? String.Empty;
                bool czyNrPrzychod = false; // domyślnie Subiekt Sprint wygeneruje nam numer dokumentu magazynowego
                // A release number is requested only for a document that is not Zgodny and has no
                // NumerRozchod yet. For example, Zgodny false with an empty NumerRozchod gives
                // true. A document that already has a number keeps false, so that number is not
                // overwritten.
                bool czyNrRozchod = (!dok.Zgodny) && String.IsNullOrEmpty(dok.NumerRozchod);
                comm.Parameters.Add("@czyNrPrzychod", SqlDbType.Bit).Value = czyNrPrzychod;
                comm.Parameters.Add("@czyNrRozchod", SqlDbType.Bit).Value = czyNrRozchod;
                comm.Parameters.Add("@pracownikId", SqlDbType.Int).Value = pracownik.Id;
                comm.ExecuteNonQuery();
                if (czyNrPrzychod) 
                {
                    dok.NumerPrzychod = comm.Parameters["@numerPrzychod"].Value.ToString();
                }
                // Read only after ExecuteNonQuery, because output parameter values are available
                // only once the command has run. A NULL output becomes an empty string through
                // ToString.
                if (czyNrRozchod)
                {
                    dok.NumerRozchod = comm.Parameters["@numerRozchod"].Value.ToString();
                }

                // The positions are written with a second command that is reused for every
                // position: the parameters are declared once and only their values change on each
                // pass.
                nazwaZapytania = "dodajpozycjedokmag";
                comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                comm.Transaction = transaction;
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                comm.Parameters.Add("@pozycjaId", SqlDbType.Int);
                comm.Parameters["@pozycjaId"].Direction = ParameterDirection.Output;
                comm.Parameters.Add("@towarId", SqlDbType.Int);
                // The document id is the same for all positions, so it is set once outside the
                // loop.
                comm.Parameters.Add("@dokumentId", SqlDbType.Int).Value = dok.Id;
                comm.Parameters.Add("@iloscSpodziewana", SqlDbType.Decimal);
                comm.Parameters.Add("@iloscFaktyczna", SqlDbType.Decimal);
                comm.Parameters.Add("@jednostkaMiary", SqlDbType.NVarChar, 10);
                comm.Parameters.Add("@uwagi", SqlDbType.NVarChar, 255);
                comm.Parameters.Add("@modyfikujStanyMagazynowe", SqlDbType.Bit);
                // An empty Pozycje list inserts nothing but still commits the header update.
                foreach (DokumentMagazynowyPozycja pozycja in dok.Pozycje)
                {
                    // Stock changes only for goods that are neither a service nor a recycling fee,
                    // and only when the document is not a draft (Roboczy, as 018's copy of this write reads it).
                    comm.Parameters["@modyfikujStanyMagazynowe"].Value = (pozycja.Towar.Typ != Towar.TypTowaru.Usluga) && (pozycja.Towar.StanowiOplateRecyklingowa == false) && (dok.Status != DokumentMagazynowy.SyncStatusEnum.Roboczy);
                    comm.Parameters["@towarId"].Value = pozycja.TowarId;
                    comm.Parameters["@iloscSpodziewana"].Value = pozycja.Ilosc;
                    comm.Parameters["@iloscFaktyczna"].Value = pozycja.IloscFaktyczna;
                    comm.Parameters["@jednostkaMiary"].Value = pozycja.JednostkaMiary.Jednostka;
                    // Null remarks are stored as an empty string, the same as the header's @uwagi.
                    comm.Parameters["@uwagi"].Value = pozycja.Uwagi != null ? pozycja.Uwagi : String.Empty;
                    comm.ExecuteNonQuery();
                }
                // Commit is reached only after every position has succeeded. Any earlier exception
                // skips it and goes to the catch.
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // A failing rollback is swallowed so that the original exception, not the rollback
                // error, is the one translated and thrown.
                if (transaction != null) try { transaction.Rollback(); } catch { };
                // TlumaczWyjatek receives the message, the original exception and the last query
                // name, and its result is thrown in place of the original.
                throw TlumaczWyjatek("Błąd przy poprawianiu dokumentu magazynowego o Id=" + dok.Id.ToString(), ex, nazwaZapytania);
            }
            finally
            {
                // conn is null when the constructor threw, in which case there is nothing to
                // close.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes one stock document by id with a single command and no explicit transaction.
        /// </summary>
        public void UsunDokumentMagazynowy(int id)
        {
            SqlConnection conn = null;
            string nazwaZapytania = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaZapytania = "usundokumentmag";
                // A single statement either succeeds or throws, so no rollback handling is needed
                // here.
                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                comm.Parameters.Add("@id", SqlDbType.Int).Value = id;
                comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy usuwaniu dokumentu magazynowego o Id=" + id.ToString(), ex, nazwaZapytania);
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
        /// Lists warehouses together with their addresses. When zMagazynemForesta is false, the
        /// main warehouse is first fetched by ZwrocMagazynForesta on its own connection and then
        /// left out by Id. When zMagazynemForesta is true, or no main warehouse is found, every row
        /// is returned.
        /// </summary>
        public List<Magazyn> ZwrocListeMagazynow(bool zMagazynemForesta)
        {
            Magazyn magazynGlowny = null;
            if (!zMagazynemForesta)
            {
                magazynGlowny = ZwrocMagazynForesta();
            }
            SqlConnection conn = null;
            string nazwaZapytania = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaZapytania = "danemagazynow";
                // No CommandType is set, so this query runs with SqlCommand's default Text type
                // whatever the handler records for it.
                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                SqlDataReader reader = comm.ExecuteReader();
                List<Magazyn> lista = new List<Magazyn>();
                while (reader.Read())
                {
                    Magazyn magazyn = new Magazyn();
                    magazyn.Id = (int)reader["Id"];
                    magazyn.Symbol = reader["Symbol"].ToString();
                    magazyn.Nazwa = reader["Nazwa"].ToString();
                    magazyn.Opis = reader["Opis"].ToString();
                    magazyn.Glowny = (bool)reader["Glowny"];
                    // Id, Glowny and Data are cast directly and throw on NULL. Opis, like the
                    // other ToString reads, turns NULL into an empty string.
                    magazyn.SynchroData = (DateTime)reader["Data"];

                    Adres adres = new Adres();
                    // Each NULL address part becomes an empty string, so the Adres fields are
                    // never null.
                    adres.Ulica = reader["Ulica"] == DBNull.Value ? String.Empty : reader["Ulica"].ToString();
                    adres.NrDomu = reader["NrDomu"] == DBNull.Value ? String.Empty : reader["NrDomu"].ToString();
                    adres.NrLokalu = reader["NrLokalu"] == DBNull.Value ? String.Empty : reader["NrLokalu"].ToString();
                    adres.Miejscowosc = reader["Miejscowosc"] == DBNull.Value ? String.Empty : reader["Miejscowosc"].ToString();
                    adres.Kod = reader["Kod"] == DBNull.Value ? String.Empty : reader["Kod"].ToString();
                    magazyn.Adres = adres;

                    // jeśli mamy filtr na magazyn główny to nie dodajemy magazynu głównego na liście (tzn. magazynu Forestu) tylko wtedy gdy mamy filtr
                    if (magazynGlowny == null || magazynGlowny.Id != magazyn.Id)
                    {
                        lista.Add(magazyn);
                    }
                }
                reader.Close();
                reader.Dispose();
                return lista;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu listy magazynów", ex, nazwaZapytania);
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
        /// Returns the first row of the MagazynGlowny query as a Magazyn, or null when the query
        /// returns no rows; any further rows are ignored. Only the basic fields are filled, and
        /// Adres and SynchroData are not set here.
        /// </summary>
        public Magazyn ZwrocMagazynForesta()
        {
            SqlConnection conn = null;
            string nazwaZapytania = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaZapytania = "MagazynGlowny";
                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                SqlDataReader reader = comm.ExecuteReader();
                Magazyn magazynGlowny = null;
                if (reader.Read())
                {
                    magazynGlowny = new Magazyn();
                    magazynGlowny.Id = (int)reader["Id"];
                    magazynGlowny.Symbol = reader["Symbol"].ToString();
                    magazynGlowny.Nazwa = reader["Nazwa"].ToString();
                    magazynGlowny.Opis = reader["Opis"].ToString();
                    magazynGlowny.Glowny = (bool)reader["Glowny"];
                }
                reader.Close();
                reader.Dispose();
                return magazynGlowny;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu magazynu Subiekta Sprinta", ex, nazwaZapytania);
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
        /// Attaches features to the given goods and returns them as a list in the dictionary's
        /// enumeration order. The query yields one row per good-and-feature pair, and rows whose
        /// TowarId is not a key of towary are skipped. The Towar objects are changed in place and
        /// features are appended, so calling this twice on the same goods adds each feature twice.
        /// </summary>
        public List<Towar> PrzypiszCechyTowarom(Dictionary<int?, Towar> towary)
        {
            SqlConnection conn = null;
            string nazwaZapytania = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaZapytania = "cechywszystkichtowarow";
                SqlCommand sqlComm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                sqlComm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                SqlDataReader reader = sqlComm.ExecuteReader();
                while (reader.Read())
                {
                    CechaTowaru cecha = new CechaTowaru();
                    cecha.Id = (int)reader["CechaId"];
                    cecha.Nazwa = reader["CechaNazwa"].ToString();
                    int towarId = (int)reader["TowarId"];
                    // towarId converts implicitly to int? for the lookup, so it matches keys built
                    // from Towar.Id such as those produced by ZwrocListeTowarow.
                    if (towary.ContainsKey(towarId))
                    {
                        // ListaCech is created only when a good's first feature arrives, so a good
                        // with no features keeps whatever ListaCech it had, possibly null.
                        if (towary[towarId].ListaCech == null)
                        {
                            towary[towarId].ListaCech = new List<CechaTowaru>();
                        }
                        towary[towarId].ListaCech.Add(cecha);
                    }
                }
                reader.Close();
                reader.Dispose();

                // The list holds the same Towar instances as the dictionary, not copies.
                List<Towar> listaTowarow = new List<Towar>();
                foreach (Towar t in towary.Values)
                {
                    listaTowarow.Add(t);
                }
                return listaTowarow;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy przypisywaniu cech towarom", ex, nazwaZapytania);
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
        /// Returns goods with only Id, Nazwa and Symbol filled, filtered on the same inputs as
        /// ZwrocListeTowarow. cennik, grupa and cecha must be non-null, because their Id is read
        /// directly.
        /// </summary>
        public List<Towar> ZwrocListeTowarowUproszczone(Cennik cennik, GrupaTowaru grupa, CechaTowaru cecha, ListaTowarowEnum mode, StanEnum stanEnum, Towar.TypTowaru? typ, bool? aktywny)
        {
            SqlConnection conn = null;
            string nazwaZapytania = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaZapytania = "TowaryFiltrowaneUproszczone";
                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                comm.Parameters.Add("@cennikId", SqlDbType.Int).Value = cennik.Id;
                comm.Parameters.Add("@grupaId", SqlDbType.Int).Value = grupa.Id;
                comm.Parameters.Add("@cechaId", SqlDbType.Int).Value = cecha.Id;
                // Only doPrzesortu is sent as 1; every other mode, bezOplatDodatkowych included,
                // is sent as 0 here.
                comm.Parameters.Add("@mode", SqlDbType.Int).Value = (mode == ListaTowarowEnum.doPrzesortu ? 1 : 0);
                comm.Parameters.Add("@stan", SqlDbType.Int).Value = (int)stanEnum;
                // A null typ or aktywny adds no parameter at all instead of a NULL value.
                if (typ.HasValue)
                {
                    comm.Parameters.Add("@typ", SqlDbType.Int).Value = (int)typ.Value;
                }
                if (aktywny.HasValue)
                {
                    comm.Parameters.Add("@aktywny", SqlDbType.Bit).Value = aktywny.Value;
                }
                SqlDataReader reader = comm.ExecuteReader();
                List<Towar> towary = new List<Towar>();
                while (reader.Read())
                {
                    Towar t = new Towar();
                    t.Id = (int)reader["Id"];
                    t.Nazwa = GetString(reader["Nazwa"]);
                    t.Symbol = reader["Symbol"].ToString();
                    towary.Add(t);
                }
                reader.Close();
                reader.Dispose();
                return towary;

            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu listy towarów uproszczonych", ex, nazwaZapytania);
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
        /// Loads the goods that match the filters, with full details and prices, keyed by Id so the
        /// result can be passed to PrzypiszCechyTowarom. A repeated Id in the result set makes Add
        /// throw, and that error is translated like any other.
        /// </summary>
        public Dictionary<int?, Towar> ZwrocListeTowarow(Cennik cennik, GrupaTowaru grupa, CechaTowaru cecha, ListaTowarowEnum mode, StanEnum stanEnum, Towar.TypTowaru? typ, bool? aktywny)
        {
            SqlConnection conn = null;
            string nazwaZapytania = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaZapytania = "towaryfiltrowane";
                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                comm.Parameters.Add("@cennikId", SqlDbType.Int).Value = cennik.Id;
                comm.Parameters.Add("@grupaId", SqlDbType.Int).Value = grupa.Id;
                comm.Parameters.Add("@cechaId", SqlDbType.Int).Value = cecha.Id;
                // Mode mapping: bezOplatDodatkowych gives 2, doPrzesortu gives 1, and any other
                // mode gives 0.
                comm.Parameters.Add("@mode", SqlDbType.Int).Value = mode == ListaTowarowEnum.bezOplatDodatkowych ? 2 : (mode == ListaTowarowEnum.doPrzesortu ? 1 : 0);
                comm.Parameters.Add("@stan", SqlDbType.Int).Value = (int)stanEnum;
                if (typ.HasValue)
                {
                    comm.Parameters.Add("@typ", SqlDbType.Int).Value = (int)typ.Value;
                }
                if (aktywny.HasValue)
                {
                    comm.Parameters.Add("@aktywny", SqlDbType.Bit).Value = aktywny.Value;
                }
                SqlDataReader reader = comm.ExecuteReader();
                Dictionary<int?, Towar> towary = new Dictionary<int?, Towar>();
                while (reader.Read())
                {
                    Towar t = new Towar();
                    t.Id = (int)reader["Id"];
                    t.Kod = GetString(reader["Kod"]);
                    t.Nazwa = GetString(reader["Nazwa"]);
                    t.NazwaFiskalna = reader["NazwaFiskalna"].ToString();
                    t.Typ = (Towar.TypTowaru)reader["Typ"];
                    t.Symbol = reader["Symbol"].ToString();
                    // A missing VAT symbol defaults to "zw" and a missing rate to 0.
                    t.SymbolVat = reader["SymbolVAT"] == DBNull.Value ? "zw" : reader["SymbolVAT"].ToString();
                    t.StawkaVat = reader["VAT"] == DBNull.Value ? 0 : (decimal)reader["VAT"];
                    t.JednostkaMiary.Jednostka = GetString(reader["Jednostka"]);
                    t.JednostkaMiary.PoziomKwantyfikacji = (int)reader["PoziomKwant"];
                    t.Grupa = GetString(reader["Grupa"]);
                    // Goods without a group get the Id of GrupaTowaru.Brak rather than a null id.
                    if (reader["GrupaId"] == DBNull.Value)
                    {
                        t.GrupaId = GrupaTowaru.Brak.Id;
                    }
                    else
                    {
                        t.GrupaId = (int)reader["GrupaId"];
                    }
                    // Stan is cast directly, so a NULL stock throws here, while a NULL StanZewn
                    // falls back to 0.
                    t.StanMagazynowy = (decimal)reader["Stan"];
                    t.StanMagazynowySystemZewnetrzny = reader["StanZewn"] == DBNull.Value ? 0 : (decimal)reader["StanZewn"];
                    t.Opis = GetString(reader["Opis"]);
                    t.PKWiU = reader["PKWIU"].ToString();
                    t.PLU = reader["plu"].ToString();
                    t.CenaOtwarta = (bool)reader["cenaotwarta"];
                    t.DoWazenia = (bool)reader["dowazenia"];
                    t.Aktywny = (bool)reader["Aktywny"];
                    // Prices are read only when CenaBrutto is present, and in that case CenaNetto,
                    // Rabat and ZablokowanaCena must be non-NULL as well. Without a gross price,
                    // Ceny is null and CenaZablokowana is not set.
                    if (reader["CenaBrutto"] != DBNull.Value)
                    {
                        t.Ceny = new Cena();
                        t.Ceny.CenaBrutto = (decimal)reader["CenaBrutto"];
                        t.Ceny.CenaNetto = (decimal)reader["CenaNetto"];
                        t.Ceny.Rabat = (decimal)reader["Rabat"];
                        t.CenaZablokowana = (bool)reader["ZablokowanaCena"];
                    }
                    else
                    {
                        t.Ceny = null;
                    }
                    t.OpakowaniePowiazaneId = reader["Opakowanie"] == DBNull.Value ? (int?)null : (int?)reader["Opakowanie"];
                    t.StanowiOplateRecyklingowa = (bool)reader["OplataRecyklingowa"];
                    t.OplataRecyklingowaId = reader["PowiazanaOplata"] == DBNull.Value ? (int?)null : (int?)reader["PowiazanaOplata"];
                    t.OplataPodlegajacaVat = (bool)reader["OplataPodlegajacaVat"] ;
                    // DodatkoweKodyKreskowe runs once per row while this reader is still open, so
                    // a list of N goods costs N extra calls.
                    t.DodatkoweKodyKreskowe = DodatkoweKodyKreskowe(t.Id.Value);
                    towary.Add(t.Id, t);
                }
                reader.Close();
                reader.Dispose();
                return towary;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu listy towarów", ex, nazwaZapytania);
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
        /// Resolves a good's id from a code and hands it to the int overload. Returns null when the
        /// code matches nothing.
        /// </summary>
        public Towar ZwrocDaneTowaru(string kod)
        {
            SqlConnection conn = null;
            string nazwaZapytania = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaZapytania = "idtowaru";
                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                comm.Parameters.AddWithValue("@kod", kod);
                object idTowaru = comm.ExecuteScalar();
                // ExecuteScalar gives null when the query returns no rows and DBNull when the
                // first column is NULL; both mean there is no matching good.
                if (idTowaru == null || idTowaru == DBNull.Value)
                {
                    return null;
                }

                // The int overload opens its own connection while this one is still open. This
                // connection is closed by the finally only after that call returns.
                return ZwrocDaneTowaru((int)idTowaru);
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu danych towaru o kodzie " + kod, ex, nazwaZapytania);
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
        /// Loads one good by id, or returns null when there is no row; if several rows come back,
        /// only the first is used. Unlike ZwrocListeTowarow, this method does not read prices, so
        /// Ceny is not set here.
        /// </summary>
        public Towar ZwrocDaneTowaru(int id)
        {
            SqlConnection conn = null;
            string nazwaZapytania = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaZapytania = "danetowaru";
                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                comm.Parameters.Add("@id", SqlDbType.Int).Value = id;

                SqlDataReader reader = comm.ExecuteReader();
                Towar t = null;
                // HasRows guards the single Read, so an unknown id returns null instead of failing
                // on a missing row.
                if (reader.HasRows)
                {
                    reader.Read();
                    t = new Towar();
                    t.Id = (int)reader["Id"];
                    t.Kod = GetString(reader["Kod"]);
                    t.Nazwa = GetString(reader["Nazwa"]);
                    t.NazwaFiskalna = reader["NazwaFiskalna"].ToString();
                    t.Typ = (Towar.TypTowaru)reader["Typ"];
                    t.Symbol = reader["Symbol"].ToString();                    
                    t.SymbolVat = reader["SymbolVAT"] == DBNull.Value ? "zw" : reader["SymbolVAT"].ToString();
                    t.StawkaVat = reader["VAT"] == DBNull.Value ? 0 : (decimal)reader["VAT"];
                    t.JednostkaMiary.Jednostka = GetString(reader["Jednostka"]);
                    t.JednostkaMiary.PoziomKwantyfikacji = (int)reader["PoziomKwant"];
                    t.Grupa = GetString(reader["Grupa"]);
                    if (reader["GrupaId"] == DBNull.Value) 
                    {
                        t.GrupaId = GrupaTowaru.Brak.Id;
                    }
                    else
                    {
                        t.GrupaId = (int)reader["GrupaId"];
                    }
                    t.StanMagazynowy = (decimal)reader["Stan"];
                    t.StanMagazynowySystemZewnetrzny = reader["StanZewn"] == DBNull.Value ? 0 : (decimal)reader["StanZewn"];
                    t.Opis = GetString(reader["Opis"]);
                    t.PKWiU = reader["PKWIU"].ToString();
                    t.PLU = reader["plu"].ToString();
                    t.CenaOtwarta = (bool)reader["cenaotwarta"];
                    t.DoWazenia = (bool)reader["dowazenia"];
                    t.Aktywny = (bool)reader["Aktywny"];
                    t.StanowiOplateRecyklingowa = (bool)reader["OplataRecyklingowa"];
                    t.OplataPodlegajacaVat = (bool)reader["OplataPodlegajacaVat"];
                    t.OpakowaniePowiazaneId = reader["Opakowanie"] == DBNull.Value ? (int?)null : (int?)reader["Opakowanie"];
                    t.OplataRecyklingowaId = reader["PowiazanaOplata"] == DBNull.Value ? (int?)null : (int?)reader["PowiazanaOplata"];
                    t.DodatkoweKodyKreskowe = DodatkoweKodyKreskowe(id);
                }
                reader.Close();
                reader.Dispose();
                return t;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu danych towaru o Id=" + id.ToString(), ex, nazwaZapytania);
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
        /// Lists fiscal printer settings, one object per row.
        /// </summary>
        public List<Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia> DrukarkiFiskalne_ZwrocListe()
        {
            SqlConnection conn = null;
            string nazwaZapytania = null;
            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaZapytania = "drukarkifiskalnelista";
                SqlCommand comm = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).Tresc, conn);
                comm.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaZapytania).TypZapytania;
                SqlDataReader reader = comm.ExecuteReader();
                List<Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia> lista = new List<Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia>();
                while (reader.Read())
                {
                    Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia u = new Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia();
                    // PobieranieDanych is raised before the properties are set and lowered in the
                    // finally. It is therefore reset even when a cast throws and the exception
                    // leaves the loop.
                    u.PobieranieDanych = true;
                    try
                    {
                        u.Id = (int)reader["IdDrukarkiFisk"];
                        u.NazwaUrzadzenia = reader["NazwaUrzadzenia"].ToString();
                        u.NazwaKonfiguracjiFiskalnej = reader["NazwaKonfiguracjiFiskalnej"].ToString();
                        // The column is cast to string before parsing, so a NULL value throws here
                        // instead of passing null to Parsuj.
                        u.AdresSerwisu = Forest.Urzadzenia.ObiektyUstawien.AdresSerwisuFiskalizacji.Parsuj((string)reader["AdresSerwisu"]);
                        u.Domyslna = (bool)reader["Domyslna"];
                        u.DrukujNumerSystemowy = (bool)reader["NumerSystemowy"];
                        u.DodatkowaLinia1 = reader["Linia1"].ToString();
                        // Line types are stored as int and cast to the TypKomunikatuMera enum. An
                        // int outside the enum's named values is kept without error.
                        int intTypLinii1 = (int)reader["TypLinii1"];
                        u.TypLinii1 = (Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia.TypKomunikatuMera)intTypLinii1;
                        u.DodatkowaLinia2 = reader["Linia2"].ToString();
                        int intTypLinii2 = (int)reader["TypLinii2"];
                        u.TypLinii2 = (Forest.Urzadzenia.ObiektyUstawien.DrukarkaFiskalnaUstawienia.TypKomunikatuMera)intTypLinii2;
                        u.Protokol = reader["Protokol"].ToString();
                        u.DrukujRabaty = (bool)reader["DrukujRabaty"];
                        // This value is cast rather than read with ToString, so, unlike Linia1 or
                        // Protokol, a NULL here throws.
                        u.StawkaOplatyRecyklingowej = (string)reader["StawkaOplatyRecyklingowej"];
                    }
                    finally
                    {
                        u.PobieranieDanych = false;
                    }
                    lista.Add(u);
                }
                reader.Close();
                reader.Dispose();
                return lista;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu listy drukarek fiskalnych", ex, nazwaZapytania);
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
    }
}
