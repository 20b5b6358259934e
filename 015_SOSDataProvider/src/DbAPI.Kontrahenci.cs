/*
 * Reads contractor (podmiot) and document lookup data from SQL Server into domain objects for the
 * partial DbAPI class. Every method follows the same pattern: it opens its own connection from
 * m_baza.ConnectionString, gets SQL text by key from m_zapytaniaHandler.F_zwrocZapytanie, runs it,
 * maps the rows to objects, and closes the connection in finally. Any exception is rethrown
 * through TlumaczWyjatek together with the query key or procedure name. Searching is a two-step
 * flow: ZwrocTrybyWyszukiwania* loads search modes whose ProceduraDB comes from the "tresc"
 * column, and ZwrocIDPodmiotow or ZwrocIDDokumentow then run that value as a stored procedure with
 * a single @search argument.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Forest.Common;
using log4net;
using Forest.Common.DB;
using Forest.Obiekty;

namespace SOSDataProvider
{
    public partial class DbAPI
    {
        #region Klienci

        /// <summary>
        /// Zwraca adres podmiotu nabywcz
        /// </summary>
        /// <param name="khID">ID podmiotu</param>
        /// <returns></returns>
        public Adres ZwrocAdresKontrahenta(int khID)
        {
            // Both locals are declared outside try so that finally can close the connection and
            // catch can report the key. If the constructor or Open fails before the key is
            // assigned, TlumaczWyjatek receives a null key.
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaProcedury = "adrespodmiotu";

                // The SQL text is looked up by key, and CommandType is left at its default, Text,
                // so the stored definition must be an executable statement rather than a bare
                // procedure name.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).Tresc, conn);
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = khID;

                SqlDataReader reader = cmd.ExecuteReader();
                Adres adres = null;

                // An empty result leaves adres null, so callers get null for an unknown id rather
                // than an empty object.
                if (reader.HasRows)
                {
                    adres = new Adres();

                    // Only the first row is read, and any further rows are ignored.
                    reader.Read();

                    // A direct unboxing cast, so Id must be a non-null int column, or an
                    // InvalidCastException is wrapped by the catch below.
                    adres.Id = (int)reader["Id"];
                    adres.Telefon = GetString(reader["Telefon"]);
                    adres.Faks = GetString(reader["Faks"]);
                    adres.Gmina = GetString(reader["Gmina"]);
                    adres.Ulica = GetString(reader["Ulica"]);
                    adres.NrDomu = GetString(reader["NrDomu"]);
                    adres.NrLokalu = GetString(reader["NrLokalu"]);
                    adres.Kod = GetString(reader["Kod"]);
                    adres.Miejscowosc = GetString(reader["Miejscowosc"]);
                    adres.Poczta = GetString(reader["Poczta"]);
                    adres.Skrytka = GetString(reader["Skrytka"]);
                    adres.Powiat = GetString(reader["Powiat"]);

                    // The province is optional. A missing id yields a placeholder Wojewodztwo with
                    // id -1 instead of null, so callers can read adres.Wojewodztwo without a null
                    // check.
                    int? wojewodztwoId = reader["WojewodztwoId"] != DBNull.Value ? (int?)reader["WojewodztwoId"] : (int?)null;
                    if (wojewodztwoId != null)
                    {
                        adres.Wojewodztwo = new Wojewodztwo(wojewodztwoId.Value, reader["Wojewodztwo"].ToString());
                    }
                    else
                    {
                        adres.Wojewodztwo = new Wojewodztwo(-1, String.Empty);
                    }
                }

                // The reader is closed before returning, because the connection it depends on is
                // closed in finally.
                reader.Close();
                reader.Dispose();

                return adres;
            }
            catch (Exception e)
            {
                // The exception is wrapped together with the query key, so the reported error
                // identifies which stored query failed.
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
            }
            finally
            {
                // conn stays null if the SqlConnection constructor throws, for example on a
                // malformed connection string, so this check keeps finally from raising a second
                // exception.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Zwraca wszystkie cechy podmiotów
        /// </summary>
        /// <returns></returns>
        public List<CechaKontrahenta> ZwrocCechyKontrahentow()
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaProcedury = "cechypodmiotow";

                // No parameters are passed. The query runs as Text and returns all features.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).Tresc, conn);

                SqlDataReader reader = cmd.ExecuteReader();
                List<CechaKontrahenta> cechy = new List<CechaKontrahenta>();

                // Rows are mapped one by one into Id and Nazwa. An empty result gives an empty
                // list, never null.
                while (reader.Read())
                {
                    CechaKontrahenta cecha = new CechaKontrahenta();
                    cecha.Id = (int)reader["Id"];
                    cecha.Nazwa = GetString(reader["Nazwa"]);

                    cechy.Add(cecha);
                }

                reader.Close();
                reader.Dispose();

                return cechy;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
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
        /// Zwraca wszystkie grupy podmiotów
        /// </summary>
        /// <returns></returns>
        public List<GrupaKontrahenta> ZwrocGrupyKontrahentow()
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaProcedury = "grupypodmiot";

                // Same flow as the feature list, but it reads groups under the key "grupypodmiot".
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).Tresc, conn);

                SqlDataReader reader = cmd.ExecuteReader();
                List<GrupaKontrahenta> grupy = new List<GrupaKontrahenta>();

                while (reader.Read())
                {
                    GrupaKontrahenta grupa = new GrupaKontrahenta();
                    grupa.Id = (int)reader["Id"];
                    grupa.Nazwa = GetString(reader["Nazwa"]);

                    grupy.Add(grupa);
                }

                reader.Close();
                reader.Dispose();

                return grupy;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);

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
        /// Zwraca wszystkie kategorie dokumentu
        /// </summary>
        /// <returns></returns>
        public List<KategoriaDokumentu> ZwrocKategorieDokumentow()
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaProcedury = "kategoriedokumentow";

                // Same flow again, reading document categories under the key
                // "kategoriedokumentow".
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).Tresc, conn);

                SqlDataReader reader = cmd.ExecuteReader();
                List<KategoriaDokumentu> kategorie = new List<KategoriaDokumentu>();

                while (reader.Read())
                {
                    KategoriaDokumentu kategoria = new KategoriaDokumentu();
                    kategoria.Id = (int)reader["Id"];
                    kategoria.Nazwa = GetString(reader["Nazwa"]);

                    kategorie.Add(kategoria);
                }

                reader.Close();
                reader.Dispose();

                return kategorie;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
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
        /// Zwraca całkowitą liczbę podmiotów na liście
        /// </summary>
        /// <returns></returns>
        public int ZwrocLiczbePodmiotow()
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaProcedury = "zwrocliczbewszystkichpodmiotow";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).Tresc, conn);
                // Unlike the list readers above, this method takes CommandType from the query
                // definition, so the same key can point to either a procedure or text.
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).TypZapytania;
                // The count comes back through this output parameter, not through a result set.
                // That is why ExecuteNonQuery is used.
                cmd.Parameters.Add("@liczbaPd", SqlDbType.Int).Direction = ParameterDirection.Output;
                cmd.ExecuteNonQuery();

                // The output value is available only after execution. If the query leaves it
                // unset, it is DBNull, the cast throws, and the catch wraps the error.
                return (int)cmd.Parameters["@liczbaPd"].Value;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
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
        /// Zwraca listę trybów pobierania informacji o podmiotach
        /// </summary>
        /// <returns></returns>
        public List<TrybWyszukiwania> ZwrocTrybyWyszukiwaniaKontrahentow()
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // The modes are themselves read from the database, so new search options appear
                // without code changes.
                nazwaProcedury = "zwrocwszystkietrybywyszukiwpodmioty";

                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).Tresc, conn);
                SqlDataReader reader = cmd.ExecuteReader();
                List<TrybWyszukiwania> tryby = new List<TrybWyszukiwania>();

                while (reader.Read())
                {
                    TrybWyszukiwania tryb = new TrybWyszukiwania();
                    tryb.Nazwa = GetString(reader["nazwa"]);
                    // The "tresc" text becomes ProceduraDB, which ZwrocIDPodmiotow executes
                    // directly as a stored procedure name.
                    tryb.ProceduraDB = GetString(reader["tresc"]);

                    tryby.Add(tryb);
                }

                reader.Close();
                reader.Dispose();

                return tryby;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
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
        /// Zwraca listę ID, pasujących dla wybranej opcji filtrowania i fumkcji wyszukiwania
        /// </summary>
        /// <param name="m_aktualnyTryb">Tryb, według którego wyszukano ID</param>
        /// <param name="m_zapamietanyFiltr">Klucz wyszukiwania</param>
        /// <returns></returns>
        public List<int?> ZwrocIDPodmiotow(TrybWyszukiwania m_aktualnyTryb, string m_zapamietanyFiltr)
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // The command comes straight from the chosen mode instead of the query handler.
                // The error key is therefore the procedure name, and a null mode throws before any
                // query runs.
                nazwaProcedury = m_aktualnyTryb.ProceduraDB;
                // @search is declared as VarChar(100). A longer filter, say 150 characters, is cut
                // to its first 100 when sent, following the usual ADO.NET Size behaviour.
                SqlCommand cmd = new SqlCommand(nazwaProcedury, conn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = 
                    {
                        {"@search", SqlDbType.VarChar, 100}
                    }
                };

                cmd.Parameters["@search"].Value = m_zapamietanyFiltr;

                SqlDataReader reader = cmd.ExecuteReader();
                List<int?> listaIdPodmiotow = new List<int?>();

                while (reader.Read())
                {
                    // The id is parsed from its text form, so the column may be any type whose
                    // string is an integer. Each value is stored as a non-null int?.
                    int? id = int.Parse(reader["id"].ToString());
                    listaIdPodmiotow.Add(id);
                }

                reader.Close();
                // The connection is closed here and again in finally. Closing an already closed
                // SqlConnection does nothing.
                conn.Close();

                return listaIdPodmiotow;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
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
        /// Zwraca listę podmiotów pod wybranych filtrów
        /// </summary>
        /// <param name="grupa"></param>
        /// <param name="cecha"></param>
        /// <param name="indywidualni"></param>
        /// <param name="forma"></param>
        /// <param name="detalicznosc"></param>
        public Dictionary<int?, Podmiot> ZwrocListePodmiotow(GrupaKontrahenta grupa, CechaKontrahenta cecha,
            bool? indywidualni, bool? forma, bool? detalicznosc)
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaProcedury = "podmiotyfiltrowane";

                // CommandType again comes from the query definition for "podmiotyfiltrowane".
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).TypZapytania;
                // Group and feature ids are always sent, so grupa and cecha must both be non-null.
                // A null argument throws a NullReferenceException, which the catch wraps.
                cmd.Parameters.Add("@programId", SqlDbType.Int).Value = grupa.Id;
                cmd.Parameters.Add("@cechaId", SqlDbType.Int).Value = cecha.Id;

                // Each nullable flag is added only when it has a value. When it has none, the
                // parameter is omitted entirely rather than sent as NULL, and the query's own
                // handling of a missing argument applies.
                if (indywidualni.HasValue == true)
                {
                    cmd.Parameters.Add("@indywidualni", SqlDbType.Bit).Value = indywidualni.Value;
                }

                if (forma.HasValue == true)
                {
                    // The forma flag travels under the name @formaUproszczona.
                    cmd.Parameters.Add("@formaUproszczona", SqlDbType.Int).Value = forma.Value;
                }

                if (detalicznosc.HasValue == true)
                {
                    cmd.Parameters.Add("@detalicznosc", SqlDbType.Bit).Value = detalicznosc.Value;
                }

                SqlDataReader reader = cmd.ExecuteReader();

                Dictionary<int?, Podmiot> listaPodmiotow = new Dictionary<int?, Podmiot>();

                while (reader.Read())
                {
                    Podmiot podmiot = new Podmiot();
                    podmiot.Id = (int)reader["Id"];
                    // IdZewn is optional and stays null when the column is DBNull. Symbol, by
                    // contrast, is always taken through ToString.
                    podmiot.IdZewn = reader["IdZewn"] == DBNull.Value ? (int?)null : (int?)reader["IdZewn"];
                    podmiot.Symbol = reader["Symbol"].ToString();
                    podmiot.Nazwa = GetString(reader["Nazwa"]);
                    podmiot.Akronim = GetString(reader["Akronim"]);
                    podmiot.NIP = GetString(reader["NIP"]);
                    podmiot.NrRachBank = GetString(reader["Rachunek"]);
                    podmiot.Bank = GetString(reader["Bank"]);
                    podmiot.KodKarty = GetString(reader["KodKarty"]);
                    podmiot.NrKarty = GetString(reader["NrKarty"]);
                    podmiot.Opis = GetString(reader["Opis"]);
                    // These bool columns are unboxed directly, so a NULL in any of them makes the
                    // whole call fail through the catch.
                    podmiot.Detaliczny = (bool)reader["CzyDetaliczny"];
                    podmiot.Indywidualny = (bool)reader["Indywidualny"];
                    podmiot.Aktywny = (bool)reader["Aktywny"];
                    podmiot.CentrumKarta = (bool)reader["CentrumKarta"];
                    podmiot.CentrumRaty = (bool)reader["CentrumRaty"];
                    podmiot.Email = GetString(reader["Email"]);
                    podmiot.REGON = GetString(reader["REGON"]);
                    podmiot.PESEL = GetString(reader["PESEL"]);
                    podmiot.NrDowoduOs = GetString(reader["NrDowodu"]);
                    podmiot.DataWydania = reader["DataWydania"] != DBNull.Value ? (DateTime?)reader["DataWydania"] : (DateTime?)null;
                    podmiot.OrganWydajacy = GetString(reader["OrganWyd"]);
                    // The group is built from the joined GrupaId and GrupaNazwa columns. GrupaId
                    // must be non-null.
                    podmiot.Grupa = new GrupaKontrahenta((int)reader["GrupaId"], GetString(reader["GrupaNazwa"]));
                    podmiot.PracownikPodstawowy = reader["PracownikPodst"].ToString();
                    podmiot.KredytKupiecki = (bool)reader["KredytKupiecki"];
                    podmiot.CzyUproszczony = (bool)reader["CzyUproszczony"];

                    // Cennik is assigned only when CennikId is present. Otherwise the property
                    // keeps whatever value a new Podmiot starts with.
                    int? cennikId = reader["CennikId"] != DBNull.Value ? (int?)reader["CennikId"] : (int?)null;
                    if (cennikId != null)
                    {
                        podmiot.Cennik = new Cennik(cennikId.Value, reader["CennikNazwa"].ToString(), false);
                    }

                    // Rabat is nullable, so a missing discount stays null rather than becoming
                    // zero.
                    podmiot.Rabat = reader["Rabat"] == DBNull.Value ? (decimal?)null : (decimal?)reader["Rabat"];

                    // Dictionary.Add throws on a repeated Id. If the query returns the same
                    // contractor twice, the call fails instead of overwriting the entry.
                    listaPodmiotow.Add(podmiot.Id, podmiot);
                }

                reader.Close();
                reader.Dispose();

                return listaPodmiotow;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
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
        /// Zwraca dane podmiotu w szczegółach
        /// </summary>
        /// <param name="id">ID podmiotu</param>
        /// <returns></returns>
        public Podmiot ZwrocDanePodmiotu(int id)
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaProcedury = "danepodmiotu";

                // Reads one contractor by id. Compared with the filtered list, it adds the photo
                // but does not read KredytKupiecki or Rabat.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).Tresc, conn);
                cmd.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).TypZapytania;
                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = id;

                SqlDataReader reader = cmd.ExecuteReader();
                // The object is created before reading. An unknown id therefore returns an empty
                // Podmiot, not null, unlike ZwrocAdresKontrahenta.
                Podmiot podmiot = new Podmiot();

                // Only the first returned row is mapped.
                if (reader.Read())
                {
                    podmiot.Id = (int)reader["Id"];
                    podmiot.IdZewn = reader["IdZewn"] == DBNull.Value ? (int?)null : (int?)reader["IdZewn"];
                    podmiot.Symbol = reader["Symbol"].ToString();
                    podmiot.Nazwa = GetString(reader["Nazwa"]);
                    // The photo column holds image bytes, which are decoded into a Bitmap via a
                    // MemoryStream. A DBNull value leaves Zdjecie null.
                    podmiot.Zdjecie = reader["Zdjecie"] == DBNull.Value ? null : new System.Drawing.Bitmap(new System.IO.MemoryStream((byte[])reader["Zdjecie"]));
                    podmiot.Akronim = GetString(reader["Akronim"]);
                    podmiot.NIP = GetString(reader["NIP"]);
                    podmiot.NrRachBank = GetString(reader["Rachunek"]);
                    podmiot.Bank = GetString(reader["Bank"]);
                    podmiot.KodKarty = GetString(reader["KodKarty"]);
                    podmiot.NrKarty = GetString(reader["NrKarty"]);
                    podmiot.Opis = GetString(reader["Opis"]);
                    podmiot.Detaliczny = (bool)reader["CzyDetaliczny"];
                    podmiot.Indywidualny = (bool)reader["Indywidualny"];
                    podmiot.Aktywny = (bool)reader["Aktywny"];
                    podmiot.CentrumKarta = (bool)reader["CentrumKarta"];
                    podmiot.CentrumRaty = (bool)reader["CentrumRaty"];
                    podmiot.Email = GetString(reader["Email"]);
                    podmiot.REGON = GetString(reader["REGON"]);
                    podmiot.PESEL = GetString(reader["PESEL"]);
                    podmiot.NrDowoduOs = GetString(reader["NrDowodu"]);
                    podmiot.DataWydania = reader["DataWydania"] != DBNull.Value ? (DateTime?)reader["DataWydania"] : (DateTime?)null;
                    podmiot.OrganWydajacy = GetString(reader["OrganWyd"]);
                    podmiot.Grupa = new GrupaKontrahenta((int)reader["GrupaId"], GetString(reader["GrupaNazwa"]));
                    // PracownikPodst goes through ToString rather than GetString, exactly as in
                    // ZwrocListePodmiotow.
                    podmiot.PracownikPodstawowy = reader["PracownikPodst"].ToString();

                    // Same optional price list handling as the list method: Cennik is set only
                    // when CennikId is not DBNull.
                    int? cennikId = reader["CennikId"] != DBNull.Value ? (int?)reader["CennikId"] : (int?)null;
                    if (cennikId != null)
                    {
                        podmiot.Cennik = new Cennik(cennikId.Value, reader["CennikNazwa"].ToString(), false);
                    }
                    podmiot.CzyUproszczony = (bool)reader["CzyUproszczony"];
                }

                reader.Close();
                reader.Dispose();

                return podmiot;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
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
        #endregion

        #region Dokumenty

        /// <summary>
        /// Zwraca listę trybów pobierania
        /// </summary>
        public List<TrybWyszukiwania> ZwrocTrybyWyszukiwaniaDokumentow()
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                nazwaProcedury = "zwrocwszystkietrybywyszukiwdokumenty";
                // Same mode-loading flow as for contractors, under the documents key. Each row's
                // "tresc" becomes the procedure that ZwrocIDDokumentow runs.
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).Tresc, conn);
                SqlDataReader reader = cmd.ExecuteReader();

                List<TrybWyszukiwania> tryby = new List<TrybWyszukiwania>();

                while (reader.Read())
                {
                    TrybWyszukiwania tryb = new TrybWyszukiwania();
                    tryb.Nazwa = GetString(reader["nazwa"]);
                    tryb.ProceduraDB = GetString(reader["tresc"]);

                    tryby.Add(tryb);
                }

                reader.Close();
                reader.Dispose();

                return tryby;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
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
        /// Zwraca listę trybów pobierania - dokumenty magazynowe
        /// </summary>
        /// <returns>Lista trybów pobierania - stan magazynowy</returns>
        public List<TrybWyszukiwania> ZwrocTrybyWyszukiwaniaDokumentowMag()
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // Identical to ZwrocTrybyWyszukiwaniaDokumentow except for the key, which selects
                // the modes for warehouse documents.
                nazwaProcedury = "zwrocwszystkietrybywyszukiwdokumentymag";
                SqlCommand cmd = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(nazwaProcedury).Tresc, conn);
                SqlDataReader reader = cmd.ExecuteReader();

                List<TrybWyszukiwania> tryby = new List<TrybWyszukiwania>();

                while (reader.Read())
                {
                    TrybWyszukiwania tryb = new TrybWyszukiwania();
                    tryb.Nazwa = GetString(reader["nazwa"]);
                    tryb.ProceduraDB = GetString(reader["tresc"]);

                    tryby.Add(tryb);
                }

                reader.Close();
                reader.Dispose();

                return tryby;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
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
        /// Zwraca listę ID, pasujących dla wybranej opcji filtrowania i fumkcji wyszukiwania
        /// </summary>
        /// <param name="trybWyszukiwania">Tryb, według którego wyszukano ID</param>
        /// <param name="kluczWyszukiwania">Klucz wyszukiwania</param>
        /// <param name="magazynowe">Czy dokumenty magazynowe?</param>
        /// <returns>Lista Id dokumentów</returns>
        public List<int?> ZwrocIDDokumentow(TrybWyszukiwania trybWyszukiwania, string kluczWyszukiwania, bool magazynowe)
        {
            SqlConnection conn = null;
            string nazwaProcedury = null;

            try
            {
                conn = new SqlConnection(m_baza.ConnectionString);
                conn.Open();

                // As in ZwrocIDPodmiotow, the procedure name comes from the mode, and @search is
                // limited to VarChar(100).
                nazwaProcedury = trybWyszukiwania.ProceduraDB;
                SqlCommand cmd = new SqlCommand(nazwaProcedury, conn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = 
                    {
                        {"@search", SqlDbType.VarChar, 100}
                    }
                };

                cmd.Parameters["@search"].Value = kluczWyszukiwania;

                SqlDataReader reader = cmd.ExecuteReader();
                List<int?> listaIdDokumentow = new List<int?>();

                while (reader.Read())
                {
                    // Here Id is unboxed directly, so the procedure must return a non-null int
                    // column named Id. ZwrocIDPodmiotow instead parses "id" from text.
                    int? id = (int)reader["Id"];
                    listaIdDokumentow.Add(id);
                }

                reader.Close();
                // Closed early, then closed and disposed again in finally, which has no further
                // effect.
                conn.Close();

                return listaIdDokumentow;
            }
            catch (Exception e)
            {
                throw TlumaczWyjatek("Błąd", e, nazwaProcedury);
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
        #endregion
    }
}
