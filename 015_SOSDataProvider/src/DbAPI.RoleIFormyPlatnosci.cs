/*
 * Reads and writes roles with their permissions, payment forms with their denominations,
 * connection settings for two external systems, and cash settlements. Each method opens its own
 * SqlConnection from m_baza.ConnectionString and closes it in finally. Every SQL text, and for
 * most commands its CommandType, comes from the shared m_zapytaniaHandler by a lowercase key. That
 * key is also kept in a local, so TlumaczWyjatek is told which step failed. Readers map result
 * columns onto Forest.Obiekty objects, while writers bind typed parameters and reuse one command
 * with a changing value for repeated child rows. Only PoprawRole wraps its statements in a
 * transaction.
 */
#region Zależności

using System; using System.Collections.Generic; using System.Data; using System.Data.SqlClient;
using System.Text; using System.IO; using Forest.Common.DB; using System.Linq;
using Forest.Common;
using Forest.Obiekty;

#endregion

namespace SOSDataProvider
{
    public partial class DbAPI
    {

        #region Publiczne metody

        public int DodajRole(string nazwaRoli, List<Forest.Obiekty.Uprawnienie> uprawnienia, int idUzytkownika)
        {
            SqlConnection dbConnection = null;
            // Reassigned before each command so the error path reports the key of the step that
            // failed; it stays null if opening the connection throws.
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "dodajrole";

                // F_zwrocZapytanie is called twice per command, once for the text and once for the
                // CommandType, both with the same key.
                SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);
                zapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania;

                zapytanie.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = nazwaRoli;
                zapytanie.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = "";
                // The -1 seed only fills the InputOutput slot; after ExecuteNonQuery the
                // procedure's value replaces it and is cast to Int32 below, which throws if that
                // value is NULL.
                zapytanie.Parameters.Add("@id", SqlDbType.Int).Value = -1;
                zapytanie.Parameters["@id"].Direction = ParameterDirection.InputOutput;

                // Prepare relies on the explicit sizes given to the NVarChar parameters above.
                zapytanie.Prepare();
                zapytanie.ExecuteNonQuery();

                Int32 idRoli = (Int32)zapytanie.Parameters["@id"].Value;

                zapytanieTekst = "zmienuprawnienieroli";

                zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);
                zapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania;

                zapytanie.Parameters.Add("@idRoli", SqlDbType.Int).Value = idRoli;
                zapytanie.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = "";
                zapytanie.Parameters.Add("@wylacz", SqlDbType.Bit).Value = false;
                zapytanie.Parameters.Add("@zlecajacy", SqlDbType.Int).Value = idUzytkownika;
                // The parameter is added once and only its value changes per permission, so ids 3
                // and 7 give two executions, first with 3 and then with 7.
                zapytanie.Parameters.Add("idUprawnienia", SqlDbType.Int);

                foreach (Uprawnienie upr in uprawnienia)
                {
                    zapytanie.Parameters["idUprawnienia"].Value = upr.Id;
                    zapytanie.Prepare();
                    zapytanie.ExecuteNonQuery();
                }

                return idRoli;
            }
            catch (Exception ex)
            {
                // Any failure, including a null list reaching foreach, is rethrown as whatever
                // TlumaczWyjatek builds from this message, the original exception and the current
                // query key.
                throw TlumaczWyjatek("Błąd przy dodawaniu roli", ex, zapytanieTekst);
            }
            finally
            {
                // The null check covers a failure in the SqlConnection constructor, where there is
                // nothing to close.
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        public void UsunRole(int rolaId)
        {
            SqlConnection dbConnection = null;
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "usunrole";

                SqlCommand zapytanie = 
                    new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection) 
                    {
                        CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania
                    };

                zapytanie.Parameters.Add("@id", SqlDbType.Int).Value = rolaId;
                
                zapytanie.ExecuteNonQuery();                
            }
            catch (Exception ex)
            {
                // The message is empty, so only the exception and the query key identify the
                // failure.
                throw TlumaczWyjatek(String.Empty, ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        public void PoprawRole(int rolaId, List<Forest.Obiekty.Uprawnienie> uprawnienia, int zlecajacy)
        {
            SqlConnection dbConnection = null;
            SqlTransaction oTransaction = null;
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();
                // Every command on this connection must carry this transaction, because SqlCommand
                // refuses to execute on a connection with a pending local transaction when its
                // Transaction property is unset.
                oTransaction = dbConnection.BeginTransaction();

                zapytanieTekst = "usunuprawnieniaroli";

                // najpierw usuwam wszystkie uprawnienia tej roli
                SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);
                zapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania;
                zapytanie.Parameters.Add("@id", SqlDbType.Int).Value = rolaId;
                zapytanie.Transaction = oTransaction;
                zapytanie.ExecuteNonQuery();

                // a potem wprowadzam uprawnienia
                zapytanieTekst = "zmienuprawnienieroli";
                zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);
                zapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania;
                // Set before any execution, for the same reason as on the delete command.
                zapytanie.Transaction = oTransaction;

                zapytanie.Parameters.Add("@idRoli", SqlDbType.Int).Value = rolaId;
                zapytanie.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = "";
                zapytanie.Parameters.Add("@wylacz", SqlDbType.Bit).Value = false;
                zapytanie.Parameters.Add("@zlecajacy", SqlDbType.Int).Value = zlecajacy;
                zapytanie.Parameters.Add("idUprawnienia", SqlDbType.Int);

                foreach (Uprawnienie upr in uprawnienia)
                {
                    zapytanie.Parameters["idUprawnienia"].Value = upr.Id;
                    zapytanie.ExecuteNonQuery();
                }

                // The commit happens only after every link has succeeded; until then the deletion
                // is not durable either.
                oTransaction.Commit();
            }
            catch (Exception ex)
            {
                // Rollback also undoes the deletion, restoring the previous permissions;
                // oTransaction is null only when opening the connection or starting the
                // transaction failed.
                if (oTransaction != null)
                    oTransaction.Rollback();
                throw TlumaczWyjatek("Błąd przy poprawianiu roli o Id=" + rolaId.ToString(), ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns every role row from "role" in query order, reading id, name and description by
        /// column positions 0, 1 and 2, so the query's column order is part of the contract.
        /// </summary>
        public List<Forest.Obiekty.Rola> ZwrocListeRol()
        {
            SqlConnection dbConnection = null;
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "role";

                SqlCommand zapytanie =
                     new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection)
                     {
                         CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania
                     };

                SqlDataReader reader = zapytanie.ExecuteReader();

                List<Rola> listaRol = new List<Rola>();

                while (reader.Read())
                {
                    Rola rola = new Rola();

                    rola.Id = reader.GetInt32(0);
                    // GetValue on a NULL column returns DBNull, whose ToString is the empty
                    // string, so a NULL name or description becomes "" rather than null.
                    rola.Nazwa = reader.GetValue(1).ToString();
                    rola.Opis = reader.GetValue(2).ToString();

                    listaRol.Add(rola);
                }

                // The reader is closed explicitly only on success; on an exception it is left to
                // the connection close in finally.
                reader.Close(); reader.Dispose();

                return listaRol;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy zwracaniu listy ról", ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Columns are read by name, UprawnienieId and UprawnienieNazwa, so column order in
        /// "uprawnieniaroli" does not matter; Opis is not filled here.
        /// </summary>
        public List<Uprawnienie> ZwrocListeUprawnienDlaRoli(int idRoli)
        {
            SqlConnection dbConnection = null;
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "uprawnieniaroli";

                SqlCommand zapytanie =
                    new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection)
                    {
                        CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania
                    };

                zapytanie.Parameters.Add("@rolaId", SqlDbType.Int).Value = idRoli;
                zapytanie.Prepare();

                SqlDataReader reader = zapytanie.ExecuteReader();

                List<Uprawnienie> listaUprawnien = new List<Uprawnienie>();

                while (reader.Read())
                {
                    Uprawnienie upr = new Uprawnienie();

                    // A direct cast, so a NULL UprawnienieId throws and the whole call fails
                    // through TlumaczWyjatek.
                    upr.Id = (Int32)reader["UprawnienieId"];
                    upr.Nazwa = reader["UprawnienieNazwa"].ToString();

                    listaUprawnien.Add(upr);
                }

                reader.Close(); reader.Dispose();

                return listaUprawnien;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu uprawnień roli o Id=" + idRoli.ToString(), ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns all permissions from "uprawnienia", reading id, name and description by
        /// positions 0, 1 and 2; NULL text columns become "".
        /// </summary>
        public List<Uprawnienie> ZwrocListeUprawnien()
        {
            SqlConnection dbConnection = null;
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "uprawnienia";

                SqlCommand zapytanie =
                     new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection)
                     {
                         CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania
                     };

                SqlDataReader reader = zapytanie.ExecuteReader();

                List<Uprawnienie> listaUprawnien = new List<Uprawnienie>();

                while (reader.Read())
                {
                    Uprawnienie upr = new Uprawnienie();

                    upr.Id = reader.GetInt32(0);
                    upr.Nazwa = reader.GetValue(1).ToString();
                    upr.Opis = reader.GetValue(2).ToString();

                    listaUprawnien.Add(upr);
                }

                reader.Close(); reader.Dispose();

                return listaUprawnien;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu listy uprawnień", ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads the communication-server connection settings from "parametrysynchronizatora",
        /// which runs with SqlCommand's default CommandType of Text. A NULL IP in the first row
        /// returns SyncUstawienia.UstawieniaDomyslne in place of the fresh object.
        /// </summary>
        public SyncUstawienia ZwrocUstawieniaPolaczenia_Sync()
        {
            SqlConnection dbConnection = null;
            String zapytanieTekst = null;
            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "parametrysynchronizatora";
                SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);
                SqlDataReader reader = zapytanie.ExecuteReader();
                SyncUstawienia wynik = new SyncUstawienia();

                // Only the first row is used and Read's result is not checked, so with no rows the
                // indexer below throws and the call ends in TlumaczWyjatek.
                reader.Read();
                if (reader["IP"] == DBNull.Value)
                    wynik = SyncUstawienia.UstawieniaDomyslne;
                else
                {
                    wynik.Adres = reader["IP"].ToString();
                    // Port, User and Zaawansowane are cast directly and throw on NULL, while
                    // Domena goes through ToString and turns NULL into "".
                    wynik.Port = (Int32)reader["Port"];
                    wynik.Uzytkownik = (String)reader["User"];
                    wynik.Domena = reader["Domena"].ToString();
                    // An empty or NULL Haslo stays "" without decoding; any other text is passed
                    // to SzyfratorRSA.F_rozkodujCiag.
                    wynik.Haslo = (reader["Haslo"].ToString()).Length == 0 ? "" : SzyfratorRSA.F_rozkodujCiag(reader["Haslo"].ToString());
                    wynik.Zaawansowane = (Boolean)reader["Zaawansowane"];
                }
                reader.Close(); reader.Dispose();

                return wynik;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu ustawień połączenia z serwerem komunikacji", ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads the trading-system connection settings from "parametrygt". A NULL autentykacjasql
        /// in the first row returns SystemZewnetrznyUstawienia.UstawieniaDomyslne. Otherwise the
        /// row is mapped, and two optional columns are looked up by name.
        /// </summary>
        public SystemZewnetrznyUstawienia ZwrocUstawieniaPolaczenia_GT()
        {
            SqlConnection dbConnection = null;
            String zapytanieTekst = null;
            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "parametrygt";
                SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);
                SqlDataReader reader = zapytanie.ExecuteReader();
                SystemZewnetrznyUstawienia wynik = new SystemZewnetrznyUstawienia();

                reader.Read();
                if (reader["autentykacjasql"] == DBNull.Value)
                    wynik = SystemZewnetrznyUstawienia.UstawieniaDomyslne;
                else
                {
                    // The autentykacjasql value is stored unchanged in AutentykacjaWindows.
                    wynik.AutentykacjaWindows = (Boolean)reader["autentykacjasql"];
                    wynik.Baza = reader["Podmiot"].ToString();
                    wynik.Haslo = (reader["Haslo"].ToString()).Length == 0 ? "" : SzyfratorRSA.F_rozkodujCiag(reader["Haslo"].ToString());
                    wynik.Serwer = reader["Serwer"].ToString();
                    wynik.Uzytkownik = reader["Uzytkownik"].ToString();

                    string haslo = string.Empty;
                    // The system kind used when no RodzajSystemu column exists: 1 if the licence
                    // manager reports WersjaSprintaEnum.Sprint, otherwise 2.
                    Int32 wersjaSprinta = Forest.Licencje.DostawcaManageraLicencji.ManagerLicencji.WersjaSprinta == Forest.Licencje.WersjaSprintaEnum.Sprint ? 1 : 2;

                    // HasloSzefa and RodzajSystemu are found by scanning column names, so a result
                    // without them still maps. The names must match exactly, since string.Equals
                    // here is ordinal and case-sensitive. A NULL in either column when present
                    // makes GetString or GetInt32 throw.
                    for (int i = 0; i < reader.FieldCount; i++)
                        if (reader.GetName(i).Equals("HasloSzefa"))
                            haslo = reader.GetString(i);
                        else if (reader.GetName(i).Equals("RodzajSystemu"))
                            wersjaSprinta = reader.GetInt32(i);

                    // A missing column or an empty value leaves HasloSzefa empty; a non-empty
                    // value is decoded with SzyfratorRSA.F_rozkodujCiag.
                    if (string.IsNullOrEmpty(haslo))
                        wynik.HasloSzefa = string.Empty;
                    else
                        wynik.HasloSzefa = SzyfratorRSA.F_rozkodujCiag(haslo);

                    // The integer, for example 1 from the Sprint default or a RodzajSystemu value
                    // of 2, is cast to SystemZewnetrzny, and the cast does not check the range.
                    wynik.RodzajSystemuZewnetrznego = (SystemZewnetrzny)wersjaSprinta;
                }
                reader.Close(); reader.Dispose();

                return wynik;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu ustawień z systemem handlowym", ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Fills fp.Nominaly with every Mnoznik returned by "nominalyformyplatnosci" for fp.Id, in
        /// query order, run as Text.
        /// </summary>
        public void PrzypiszNominalyDoFormyPlatnosci(Forest.Obiekty.FormaPlatnosci fp)
        {
            SqlConnection dbConnection = null;
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "nominalyformyplatnosci";

                SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);

                zapytanie.Parameters.Add("@idFormy", SqlDbType.Int).Value = fp.Id;

                SqlDataReader reader = zapytanie.ExecuteReader();

                // The list is replaced before reading, so no rows gives an empty list. A failure
                // partway leaves fp holding the values read so far, while a failure before this
                // line leaves the previous list untouched.
                fp.Nominaly = new List<decimal>();

                while (reader.Read())
                {
                    // Mnoznik must come back as decimal; a NULL or another type fails the cast.
                    fp.Nominaly.Add((decimal)reader["Mnoznik"]);
                }

                reader.Close(); reader.Dispose();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy przypisywaniu nominałów do formy płatności " + fp.Nazwa, ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns every payment form from "zwrocformyplatnosci", mapping columns by name, decoding
        /// the stored image, and building the currency and, when Powiazana is set, the linked
        /// external form. Nominaly is not filled here; PrzypiszNominalyDoFormyPlatnosci does that
        /// for a single form.
        /// </summary>
        public List<Forest.Obiekty.FormaPlatnosci> ZwrocListeFormPlatnosci()
        {
            // The rate used when Kurs is NULL; the conditional where it is used gives it type
            // decimal.
            const Int32 domyslnyKurs = 1;

            SqlConnection dbConnection = null;
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "zwrocformyplatnosci";

                SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);

                SqlDataReader reader = zapytanie.ExecuteReader();

                List<Forest.Obiekty.FormaPlatnosci> listaFP = new List<Forest.Obiekty.FormaPlatnosci>();

                while (reader.Read())
                {
                    Forest.Obiekty.FormaPlatnosci fp = new Forest.Obiekty.FormaPlatnosci();

                    fp.Id = (Int32)reader["Id"];
                    fp.Skrot = GetString(reader["Skrot"]);
                    fp.Nazwa = GetString(reader["Nazwa"]);
                    fp.MozliwaPlatnosc = (Boolean)reader["MozliwaPlatnosc"];
                    fp.MozliwaReszta = (Boolean)reader["MozliwaReszta"];
                    fp.Priorytet = (Int32)reader["Priorytet"];
                    fp.BilansOtwarciaWidoczna = (Boolean)reader["BilansOtwarciaWidoczna"];
                    fp.BilansZamknieciaWidoczna = (Boolean)reader["BilansZamknieciaWidoczna"];

                    // A NULL Zdjecie gives a null image; otherwise the bytes are wrapped in a
                    // MemoryStream and decoded into a Bitmap, which throws if they are not a
                    // readable image.
                    fp.Zdjecie = reader["Zdjecie"] == DBNull.Value ? null :
                            new System.Drawing.Bitmap(new System.IO.MemoryStream((byte[])(reader["Zdjecie"])));

                    fp.Waluta = new Forest.Obiekty.Waluta(GetString(reader["Waluta"]), "A", reader["Kurs"] == DBNull.Value ? domyslnyKurs : (Decimal)reader["Kurs"]);

                    // Typ, Bon, KredytForma and KredytDni are cast straight from integer columns,
                    // so they must not be NULL, and the enum casts accept values outside the
                    // defined members.
                    fp.Typ = (FormaPlatnosci.FormaPlatnosciTypEnum)((Int32)reader["Typ"]);

                    fp.BonEnum = (FormaPlatnosci.EksportSprzedazyBONEnum)((Int32)reader["Bon"]);

                    // A NULL Powiazana means no linked external form; otherwise its id, name and
                    // type come from the Powiazana columns.
                    if (reader["Powiazana"] == DBNull.Value)
                        fp.FormaPlatnosciZewn = null;
                    else
                    {
                        fp.FormaPlatnosciZewn = new FormaPlatnosciZewn();
                        fp.FormaPlatnosciZewn.Id = (Int32)reader["Powiazana"];
                        fp.FormaPlatnosciZewn.Nazwa = reader["PowiazanaNazwa"].ToString();
                        fp.FormaPlatnosciZewn.Typ = (FormaPlatnosci.FormaPlatnosciTypEnum)((Int32)reader["PowiazanaTyp"]);
                    }

                    fp.KredytForma = (FormaPlatnosci.KredytKupieckiEnum)((Int32)reader["KredytForma"]);
                    fp.TerminDni = (Int32)reader["KredytDni"];

                    listaFP.Add(fp);
                }

                reader.Close(); reader.Dispose();

                return listaFP;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu form płatności", ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        public void F_wprowadzRozliczenieKasowe(int sesjaId, List<Forest.Obiekty.Nominal> nominaly, Forest.Obiekty.Uzytkownik zamykajacy, string uwagi, int? idKasy)
        {
            string procName = string.Empty;
            SqlConnection dbConnection = null;
            SqlCommand cmd = null;
            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                // procName holds the procedure name itself rather than the lookup key, and that
                // name is what the error path reports.
                procName = m_zapytaniaHandler.F_zwrocZapytanie("pobraniekasowenominaly").Tresc;
                cmd = new SqlCommand(procName, dbConnection);
                // CommandType is forced to StoredProcedure here instead of being taken from the
                // handler.
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@sesja", System.Data.SqlDbType.Int);
                cmd.Parameters["@sesja"].Value = sesjaId;

                cmd.Parameters.Add("@zlecajacy", System.Data.SqlDbType.Int);
                cmd.Parameters["@zlecajacy"].Value = zamykajacy.Id;

                cmd.Parameters.Add("@uwagi", System.Data.SqlDbType.NVarChar);
                cmd.Parameters["@uwagi"].Value = uwagi;

                cmd.Parameters.Add("@doplataManko", System.Data.SqlDbType.Bit);
                cmd.Parameters["@doplataManko"].Value = true;

                // When there is no till id, @idKasy is left out of the call entirely rather than
                // being sent as NULL.
                if (idKasy != null)
                {
                    cmd.Parameters.Add("@idKasy", System.Data.SqlDbType.Int);
                    cmd.Parameters["@idKasy"].Value = idKasy;
                }

                StringBuilder xmlArray = new StringBuilder();
                // The writer fills the StringBuilder; it is flushed and closed before the builder
                // is read, or buffered output would be missing.
                System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(xmlArray);

                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("Pobranie");

                // Each Nominal becomes one elem element; for example, form 4 with Mnoznik 10,
                // Kwota 30 and rate 1 gives the attributes forma 4, nominal 10, kwota 30 and kurs
                // 1.
                foreach (Forest.Obiekty.Nominal nominal in nominaly)
                {
                    xmlWriter.WriteStartElement("elem");
                    xmlWriter.WriteAttributeString("forma", nominal.FormaPlatnosci.Id.ToString());

                    // moze sie zdarzyc, ze nominal będzie się zerować gdy jest forma tylko ilosc
                    // a nie jest liczony mnoznik
                    if(nominal.FormaPlatnosci.RodzajWypelniania == Forest.Obiekty.FormaPlatnosci.RodzajWypelnianiaEnum.Mnoznik)
                        xmlWriter.WriteAttributeString("nominal", nominal.Mnoznik.ToString());
                    
                    // For forms not filled by multiplier, the element carries only forma, kwota
                    // and kurs, with no nominal attribute.
                    xmlWriter.WriteAttributeString("kwota", nominal.Kwota.ToString());
                    // The rate comes from the payment form's currency, not from the Nominal
                    // itself.
                    xmlWriter.WriteAttributeString("kurs", nominal.FormaPlatnosci.Waluta.Kurs.ToString());

                    xmlWriter.WriteEndElement(); // elem
                }

                xmlWriter.WriteEndElement(); // Pobranie
                xmlWriter.Flush();
                xmlWriter.Close();

                // Decimal ToString follows the current culture, so under a comma-separator culture
                // 12,50 is written; replacing every comma in the text turns it into 12.50 before
                // it is sent.
                xmlArray.Replace(',', '.');

                // The XML is passed with no length cap, so a settlement with many entries is sent
                // whole.
                cmd.Parameters.Add("@pobraniaXML", System.Data.SqlDbType.NVarChar, -1);
                cmd.Parameters["@pobraniaXML"].Value = xmlArray.ToString();

                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy zapisie wpłaty / wypłaty kasowej", ex, procName);
            }
            finally
            {
                // The command is disposed before the connection is closed; both null checks cover
                // a failure that happens before the object was created.
                if (cmd != null)
                    cmd.Dispose();
                
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }
             
        /// <summary>
        /// Returns the external payment forms from "FormyPlatnosciZewn" run as Text, building
        /// Instytucja only when that column is not NULL.
        /// </summary>
        public List<FormaPlatnosciZewn> ZwrocListeFormPlatnosciZewn()
        {
            SqlConnection dbConnection = null;
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "FormyPlatnosciZewn";

                SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);

                SqlDataReader reader = zapytanie.ExecuteReader();

                List<FormaPlatnosciZewn> listaFP = new List<FormaPlatnosciZewn>();

                while (reader.Read())
                {
                    FormaPlatnosciZewn fp = new FormaPlatnosciZewn();

                    fp.Id = (Int32)reader["Id"];
                    fp.Nazwa = reader["Nazwa"].ToString();
                    fp.Termin = (Int32)reader["Termin"];

                    fp.Typ = (FormaPlatnosci.FormaPlatnosciTypEnum)(Int32)reader["Typ"];

                    Object val = reader["Instytucja"];
                    if (val != DBNull.Value)
                    {
                        // The institution carries only its id and InstytucjaAkronim; the
                        // constructor's second argument is null.
                        fp.Instytucja = new Podmiot((int)val, null);
                        fp.Instytucja.Akronim = reader["InstytucjaAkronim"].ToString();
                    }

                    listaFP.Add(fp);
                }

                reader.Close(); reader.Dispose();

                return listaFP;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy pobieraniu form płatności", ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        public Int32 DodajformePlatnosci(Forest.Obiekty.FormaPlatnosci fp)
        {
            SqlConnection dbConnection = null;
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "dodajformeplatnosci";
                SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);
                zapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania;

                zapytanie.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = fp.Nazwa;
                zapytanie.Parameters.Add("@skrot", SqlDbType.NVarChar, 20).Value = fp.Skrot;
                zapytanie.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = "";
                zapytanie.Parameters.Add("@mozliwaDlaPlatnosci", SqlDbType.Bit).Value = fp.MozliwaPlatnosc;
                zapytanie.Parameters.Add("@priorytet", SqlDbType.Int).Value = fp.Priorytet;
                zapytanie.Parameters.Add("@walutaSymbol", SqlDbType.NVarChar, 3).Value = fp.Waluta.Symbol;
                zapytanie.Parameters.Add("@mozliwaDlaReszty", SqlDbType.Bit).Value = fp.MozliwaReszta;
                zapytanie.Parameters.Add("@bowidoczna", SqlDbType.Bit).Value = fp.BilansOtwarciaWidoczna;
                zapytanie.Parameters.Add("@bzwidoczna", SqlDbType.Bit).Value = fp.BilansZamknieciaWidoczna;
                // A missing linked form is sent as DBNull; the cast to Object gives both branches
                // of the conditional one type.
                zapytanie.Parameters.Add("@powiazana", SqlDbType.Int).Value = fp.FormaPlatnosciZewn == null ? DBNull.Value : (Object)fp.FormaPlatnosciZewn.Id;
                zapytanie.Parameters.Add("@bon", SqlDbType.Int).Value = fp.BonEnum;
                // Added without a value so it can be filled below, once it is known whether the
                // form has an image.
                zapytanie.Parameters.Add("@zdjecie", SqlDbType.Image);
                zapytanie.Parameters.Add("@kredytForma", SqlDbType.Int).Value = fp.KredytForma;
                zapytanie.Parameters.Add("@kredytDni", SqlDbType.Int).Value = fp.TerminDni;
                 

                if (fp.Zdjecie != null)
                {
                    MemoryStream ms = new MemoryStream();
                    // The image is always re-encoded as PNG, whatever format it was loaded from.
                    fp.Zdjecie.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    zapytanie.Parameters["@zdjecie"].Value = ms.ToArray();
                }
                else
                    zapytanie.Parameters["@zdjecie"].Value = DBNull.Value;

                zapytanie.Parameters.Add("@typ", SqlDbType.Int).Value = (Int32)fp.Typ;

                // Output only, so no input value is sent; the cast below throws if the procedure
                // leaves it NULL.
                zapytanie.Parameters.Add("@id", SqlDbType.Int).Direction = ParameterDirection.Output;

                zapytanie.ExecuteNonQuery();

                Int32 noweId = (Int32)zapytanie.Parameters["@id"].Value;

                // jesli zdefiniowano nominaly, to trzeba je jeszcze dodac w bazie danych
                if (fp.Nominaly != null && fp.Nominaly.Count > 0)
                {
                    zapytanieTekst = "dodajnominalformyplatnosci";

                    zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);
                    zapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania;

                    zapytanie.Parameters.Add("@formaplid", SqlDbType.Int).Value = noweId;

                    zapytanie.Parameters.Add("@mnoznik", SqlDbType.Decimal);
                    // Multipliers 0.5, 1 and 2 give three executions with the same @formaplid and
                    // a new @mnoznik each time.
                    foreach (Decimal mnoznik in fp.Nominaly)
                    {
                        zapytanie.Parameters["@mnoznik"].Value = mnoznik;
                        zapytanie.ExecuteNonQuery();
                    }
                }

                return noweId;
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy dodawaniu formy płatności " + fp.Nazwa, ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Updates the payment form identified by fp.Id through "zmiendaneformyplatnosci" with the
        /// same fields as the insert. It then calls "dodajnominalformyplatnosci" once for each
        /// entry in fp.Nominaly. No separate delete of earlier multipliers is issued here.
        /// </summary>
        public void PoprawFormePlatnosci(Forest.Obiekty.FormaPlatnosci fp)
        {
            SqlConnection dbConnection = null;
            String zapytanieTekst = null;

            try
            {
                dbConnection = new SqlConnection(this.m_baza.ConnectionString);
                dbConnection.Open();

                zapytanieTekst = "zmiendaneformyplatnosci";

                SqlCommand zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);
                zapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania;

                zapytanie.Parameters.Add("@id", SqlDbType.Int).Value = fp.Id;
                zapytanie.Parameters.Add("@skrot", SqlDbType.NVarChar, 20).Value = fp.Skrot;
                zapytanie.Parameters.Add("@nazwa", SqlDbType.NVarChar, 50).Value = fp.Nazwa;
                zapytanie.Parameters.Add("@opis", SqlDbType.NVarChar, 255).Value = "";
                zapytanie.Parameters.Add("@mozliwaDlaPlatnosci", SqlDbType.Bit).Value = fp.MozliwaPlatnosc;
                zapytanie.Parameters.Add("@priorytet", SqlDbType.Int).Value = fp.Priorytet;
                zapytanie.Parameters.Add("@walutaSymbol", SqlDbType.NVarChar, 3).Value = fp.Waluta.Symbol;
                zapytanie.Parameters.Add("@mozliwaDlaReszty", SqlDbType.Bit).Value = fp.MozliwaReszta;
                zapytanie.Parameters.Add("@bowidoczna", SqlDbType.Bit).Value = fp.BilansOtwarciaWidoczna;
                zapytanie.Parameters.Add("@bzwidoczna", SqlDbType.Bit).Value = fp.BilansZamknieciaWidoczna;
                zapytanie.Parameters.Add("@powiazana", SqlDbType.Int).Value = fp.FormaPlatnosciZewn == null ? DBNull.Value : (Object)fp.FormaPlatnosciZewn.Id;
                zapytanie.Parameters.Add("@bon", SqlDbType.Int).Value = fp.BonEnum;

                zapytanie.Parameters.Add("@kredytForma", SqlDbType.Int).Value = fp.KredytForma;
                zapytanie.Parameters.Add("@kredytDni", SqlDbType.Int).Value = fp.TerminDni;

                // Unlike the insert, @zdjecie is added inside each branch together with its value;
                // a null image sends DBNull.
                if (fp.Zdjecie != null)
                {
                    MemoryStream ms = new MemoryStream();
                    fp.Zdjecie.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    zapytanie.Parameters.Add("@zdjecie", SqlDbType.Image).Value = ms.ToArray();
                }
                else
                    zapytanie.Parameters.Add("@zdjecie", SqlDbType.Image).Value = DBNull.Value;

                zapytanie.Parameters.Add("@typ", SqlDbType.Int).Value = (Int32)fp.Typ;

                zapytanie.ExecuteNonQuery();

                // jesli zdefiniowano nominaly, to trzeba je jeszcze dodac w bazie danych
                if (fp.Nominaly != null && fp.Nominaly.Count > 0)
                {
                    zapytanieTekst = "dodajnominalformyplatnosci";

                    zapytanie = new SqlCommand(m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).Tresc, dbConnection);
                    zapytanie.CommandType = m_zapytaniaHandler.F_zwrocZapytanie(zapytanieTekst).TypZapytania;

                    zapytanie.Parameters.Add("@formaplid", SqlDbType.Int).Value = fp.Id;

                    zapytanie.Parameters.Add("@mnoznik", SqlDbType.Decimal);
                    // An index loop over the same list; each value gets its own execution against
                    // fp.Id.
                    for (int i = 0; i < fp.Nominaly.Count; i++)
                    {
                        zapytanie.Parameters["@mnoznik"].Value = fp.Nominaly[i];
                        zapytanie.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw TlumaczWyjatek("Błąd przy poprawianiu formy płatności " + fp.Nazwa, ex, zapytanieTekst);
            }
            finally
            {
                if (dbConnection != null)
                {
                    dbConnection.Close();
                    dbConnection.Dispose();
                }
            }
        }

        #endregion
    }
}
